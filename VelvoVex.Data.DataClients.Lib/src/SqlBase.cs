using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Globalization;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using System.Net.Sockets;
using System.Reflection;
using VelvoVex.Data.DataClients.Models.Exceptions;
using Microsoft.Extensions.Logging;

namespace VelvoVex.Data.DataClients.Lib;

/// <summary>
/// SQL base class
/// </summary>
public abstract class SqlBase : IDisposable
{
    public const string DefaultUser = "webservice";
    public const string DefaultPass = "<password>";
    public const int DefaultPort = 3306;
    public const string DefaultCharset = "latin1";

    private static readonly TimeSpan _maxTimeSpan = new(838, 59, 59);
    private static readonly TimeSpan _minTimeSpan = new(-838, -59, -59);
    private static readonly int _retryBackoffFirst = 0;
    private static readonly int _retryBackoffMax = 8;
    private static readonly HashSet<string> _queryStartWords = new()
    {
        "UPDATE",
        "INSERT",
        "REPLACE",
        "INTO",
        "DELETE",
        "FROM",
        "IGNORE",
        "LOW_PRIORITY",
        "HIGH_PRIORITY",
        "DELAYED",
        "QUICK"
    };

    [Obsolete("Does this serve any useful purpose?")]
    public string version = "2.0";

    protected internal DbConnection? _conn;

    private ILogger<ISql>? _logger;
    
    // set to true if DateTime is passed as "0000-00-00 00:00:00" this will convert it to DateTime.MinValue
    private static bool ConvertZeroDates = false;
    internal static bool ReadDatabaseVersionOnConnect { get; set; } = false;

    /// <summary>
    /// Connection pooling is enabled by default, and the most performant approach
    /// </summary>
    public static bool ConnectionPooling { get; set; } = true;
    
    /// <summary>
    /// The maximum number of connections that will be maintained within the pool
    /// If this limit is reached, queries to obtain a connection will fail
    /// </summary>
    public static int? ConnectionPoolMaxSize { get; set; } = null;
    
    /// <summary>
    /// Connections in the pool reused until this timeout is reached. When this time is reached, the connection is terminated
    /// This may catch connections which could otherwise inadvertently end up in long sleep states (eg. due to client instances failing to dispose
    /// of connections) If they are not so misbehaving/has queries on them, they will simply end up getting closed, but re-localised from the
    /// connection pool as required
    /// </summary>
    public static TimeSpan? ConnectionPoolingTimeout { get; set; } = TimeSpan.FromMinutes(1);

    /// <summary>
    /// Sets the time-zone to UTC on opening a database connection
    /// </summary>
    public static bool SetTimeZoneUtc { get; set; } = true;

    protected internal abstract Type MySqlExceptionType { get; }

    protected internal abstract Type MySqlConversionExceptionType { get; }

    protected internal abstract void ClearPool();

    protected internal abstract void SetConnection(string connectionString);

    public abstract IRtMySqlCommand GetCommand(string query);

    /// <summary>
    /// Apart from constructing the base with supplied parameters, sets the following default properties: 
    /// username = "webservice"
    /// password = <see cref="DefaultPass"/>
    /// port = 3306 (the MySQL Default)
    /// </summary>
    /// <param name="database"></param>
    [DebuggerStepThrough]
    public SqlBase(string server, string database, string charset)
    {
        ConnectInt(server, database, charset: charset);
    }

    [DebuggerStepThrough]
    public SqlBase(string server, string database, string username, string password, int port)
    {
        ConnectInt(server, database, username, password, port, DefaultCharset);
    }

    [DebuggerStepThrough]
    public SqlBase(string server, string database, string username, string password)
    {
        ConnectInt(server, database, username, password, DefaultPort, DefaultCharset);
    }

    [DebuggerStepThrough]
    public SqlBase(string server, string database)
    {
        ConnectInt(server, database, DefaultUser, DefaultPass, DefaultPort, DefaultCharset);
    }

    [DebuggerStepThrough]
    public SqlBase(string server, string database, string charset = DefaultCharset, string user = DefaultUser, string pass = DefaultPass, int port = DefaultPort, int? defaultCommandTimeout = null, int? connectionTimeout = null)
    {
        ConnectInt(server, database, user, pass, port, charset, defaultCommandTimeout, connectionTimeout);
    }

    public SqlBase(SqlBase sqlToClone)
        : this(sqlToClone.Server, sqlToClone.Database, sqlToClone.Charset, sqlToClone.User, sqlToClone.Pass, sqlToClone.Port, null, null)
    {
    }

    /// <summary>
    /// Creates a new SQL helper instance.
    /// </summary>
    public SqlBase() { }

    /// <summary>
    /// Provides access to the MySQL connection object.
    /// </summary>
    public DbConnection Conn
    {
        get { return _conn; }
    }

    public string User { get; private set; }

    public string Pass { get; private set; }

    public string Charset { get; private set; }

    public int Port { get; private set; }
    
    public string Server { get; private set; }
    
    public string Database { get; private set; }

    public ulong ConnectionId { get; private set; }

    public string ConnectionKey => $"{ConnectionId}.{Server}.{Database}";

    public bool IsRridShard => Database.StartsWith("par_rrid_");

    /// <summary>
    /// Represents the connection string used on this connection
    /// </summary>
    public string? ConnectionString { get; private set; }

    /// <summary>
    /// Represents the default command timeout set for this connection
    /// </summary>
    public int? CommandTimeout { get; private set; }
    /// <summary>
    /// Represents the connection timeout set for this connection
    /// </summary>
    public int? ConnectionTimeOut { get; private set; }
    
    /// <summary>
    /// Represents whether a transaction is open using this connection
    /// </summary>
    public bool InTransaction { get; private set; }


    private void PostConnect()
    {
        ConnectionId = Convert.ToUInt64(ExecuteCommandScalar("SELECT CONNECTION_ID()"));

        if (SetTimeZoneUtc)
        {
            ExecuteCommandNonQuery("SET time_zone='UTC'");
        }
    }


    /// <summary>
    /// Prepares the parameter values for this MySqlCommand object.
    /// NOTE; This should only be used when the defined parameters of a command have changed
    /// </summary>
    /// <param name="command"></param>
    public void PrepareCommand(IRtMySqlCommand command)
    {
        if (!PrepareCommandWithReconnection(command))
        {
            throw new Exception("Command preparation triggered a reconnection, requiring that preparation be retried, which is not supported via this overload");
        }
    }

    public bool PrepareCommandWithReconnection(IRtMySqlCommand command)
    {
        try
        {
            command.Prepare();
            return true;
        }
        catch (Exception e) when (e.GetType() == MySqlExceptionType || e is InvalidOperationException || e is SocketException)
        {
            var exc = MySqlExceptionManager.GetExceptionFromMySql(e, "MYSQL:\r\nPreparing:\r\n" + command.CommandText + "\r\n\r\nMessage:\r\n" + e.Message, null);

            if (exc is MySqlInactivityDisconnectionException
                || exc is MySqlEstablishedConnectionWasAbortedException
                || exc is MySqlUnknownPreparedStatementHandlerException
                || exc is MySqlBrokenPipeException
                || exc is MySqlConnectionMustBeOpenCurrentStateIsClosedException
                || exc is MySqlCannotCallPrepareWhenOpenDataReaderException
                || exc is MySqlCantReplaceActiveReaderException)
            {
                _logger.LogWarning($"Sql: Exception while preparing command{Environment.NewLine}Command: {command.CommandText}{Environment.NewLine}Exception: {e.Message}{Environment.NewLine}Reconnection will be attempted");
                exc.ReconnectionRequired = true;
                Reconnect(false, exc);
                return false;
            }

            throw;
        }
    }

    /// <summary>
    /// Executes a predefined command object.
    /// </summary>
    /// <param name="preparedCommand"></param>
    /// <returns></returns>
    public virtual IRtMySqlDataReader ExecPreparedCommand(IRtMySqlCommand preparedCommand) =>
        ExecInternal(preparedCommand.CommandText, preparedCommand);


    /// <summary>
    /// Executes a predefined command object.
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    [Obsolete("For non-DAL queries, use Exec(string query")]
    public virtual IRtMySqlDataReader Exec(IRtMySqlCommand cmd) => 
        ExecInternal(cmd.CommandText, cmd);

    /// <summary>
    /// Executes a provided StringBuilder query.
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    public virtual IRtMySqlDataReader Exec(StringBuilder query) => 
        ExecInternal(query.ToString());

    /// <summary>
    /// Executes a provided string query.
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    public virtual IRtMySqlDataReader Exec(string query) => 
        ExecInternal(query);

    public virtual string? ExecCommandScalar(string query) =>
        ExecuteWithRetry(() => ExecuteCommandScalar(query), query)?.ToString();

    public virtual object? ExecCommandReader(string query)
    {
        object? result = null;
        using (var reader = ExecuteWithRetry(() => ExecuteCommandReader(query), query))
        {
            result = reader.Read() ? reader.GetValue(0) : null;
        }

        return result;
    }

    public virtual int ExecNon(StringBuilder query) => 
        ExecNon(query.ToString());
    
    public virtual int ExecNon(string query) => 
        ExecuteWithRetry(() => ExecuteCommandNonQuery(query), query);
    
    public virtual void ExecPreparedCommandNoResult(IRtMySqlCommand preparedCommand)
    {
        try
        {
            ExecuteWithRetry(() => preparedCommand.ExecuteNonQuery(), preparedCommand.CommandText, preparedCommand.Parameters != null);
        }
        catch (Exception e) when (e.GetType() == MySqlExceptionType || e is InvalidOperationException || e is SocketException)
        {
            string tableNameAffected = GetTableNameFromExecNonQuery(preparedCommand.CommandText);
            var exc = MySqlExceptionManager.GetExceptionFromMySql(e, "MYSQL:\r\n" + preparedCommand.CommandText + "\r\n\r\nMessage:\r\n" + e.Message, tableNameAffected);

            if (exc is not null)
            {
                throw exc;
            }

            throw;
        }
    }

    [Obsolete("For non-DAL queries, use ExecNon(string query)")]
    public virtual void ExecNon(IRtMySqlCommand preparedCommand)
    {
        try
        {
            ExecuteWithRetry(() => preparedCommand.ExecuteNonQuery(), preparedCommand.CommandText, preparedCommand.Parameters != null);
        }
        catch (Exception e) when (e.GetType() == MySqlExceptionType || e is InvalidOperationException || e is SocketException)
        {
            string tableNameAffected = GetTableNameFromExecNonQuery(preparedCommand.CommandText);
            var exc = MySqlExceptionManager.GetExceptionFromMySql(e, "MYSQL:\r\n" + preparedCommand.CommandText + "\r\n\r\nMessage:\r\n" + e.Message, tableNameAffected);

            if (exc is not null)
            {
                throw exc;
            }

            throw;
        }
    }

    public virtual bool ExecScBool(StringBuilder query) => 
        ExecScBool(query.ToString());
    
    public virtual bool ExecScBool(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null || data is DBNull)
        {
	    return false;
	}
	try
	{
	    return (bool) data;
    	}
        catch
	{
	    // try/ continue to convert
	}
        var target = data.ToString();
        
        bool retVal;
        try
        {
            retVal = Convert.ToInt32(target) != 0;
        }
        catch (InvalidCastException)
        {
            retVal = false;
            ReportDefaultValue("InvalidCastException", "execScBool", target, false, query);
        }
 

        return retVal;
    }

    public virtual bool? ExecScBoolN(StringBuilder query) => 
        ExecScBoolN(query.ToString());
    
    public virtual bool? ExecScBoolN(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null)
        {
            return null;
        }
        if (data is DBNull)
        {
            return null;
        }
        try
        {
            return (bool)data;
        }
        catch
        {
            //continue
        }
        var target = data.ToString();
        if (target == string.Empty)
        {
            return null;
        }

        bool retVal;
        try
        {
            retVal = Convert.ToInt32(target) != 0;
        }
        catch (InvalidCastException)
        {
            retVal = false;
            ReportDefaultValue("InvalidCastException", "execScBoolN", target, false, query);
        }
        return retVal;
    }

    /// <summary>
    /// Returns the first result into a DateTime, and returns <see cref="DateTime.MinValue">DateTime.MinValue</see> if no result was read or the result was <see cref="DBNull">DBNull</see>
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    public virtual DateTime ExecScDateTime(StringBuilder query) => 
        ExecScDateTime(query.ToString());

    /// <summary>
    /// Returns the first result into a DateTime
    /// </summary>
    /// <remarks>Returns DateTime.MinValue if no result was read or the result was DBNull</remarks> 
    /// <param name="query"></param>
    /// <returns></returns>
    public virtual DateTime ExecScDateTime(string query)
    {
        using (var data = ExecuteWithRetry(() => ExecuteCommandReader(query), query))
        {
            if (data == null)
            {
                ReportDefaultValue("Failed reader returned as DateTime.MinValue", "execScDateTime", null, DateTime.MinValue, query);
                return DateTime.MinValue;
            }
            if (!data.Read())
            {
                ReportDefaultValue("Missing database record returned as DateTime.MinValue", "execScDateTime", null, DateTime.MinValue, query);
                return DateTime.MinValue;
            }
            if (data.IsDBNull(0))
            {
                ReportDefaultValue("Null database value returned as DateTime.MinValue", "execScDateTime", null, DateTime.MinValue, query);
                data.Close();
                return DateTime.MinValue;
            }

            return data.GetDateTime(0);
        }
    }

    public virtual DateTime? ExecScDateTimeN(StringBuilder query) => 
        ExecScDateTimeN(query.ToString());

    public virtual DateTime? ExecScDateTimeN(string query)
    {
        try
        {
            using (var data = ExecuteWithRetry(() => ExecuteCommandReader(query), query))
            {
                if (data == null) return null;
                if (!data.Read()) return null;
                if (data.IsDBNull(0))
                {
                    data.Close();
                    return null;
                }

                return data.GetDateTime(0);
            }
        }
        catch (Exception e) when (e.GetType() == MySqlExceptionType)
        {
            return null;
        }
    }

    public virtual decimal ExecScDecimal(StringBuilder query) => 
        ExecScDecimal(query.ToString());
 
    public virtual decimal ExecScDecimal(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null || data is DBNull)
        {
            return 0;
        }
        var target = data.ToString();
        decimal retVal;
        try
        {
            retVal = Convert.ToDecimal(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0;
            ReportDefaultValue("InvalidCastException", "execScDecimal", target, 0, query);
        }
        return retVal;
    }

    public virtual decimal? ExecScDecimalN(StringBuilder query) => 
        ExecScDecimalN(query.ToString());
    
    public virtual decimal? ExecScDecimalN(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null)
        {
            return null;
        }
        var target = data.ToString();
        if (target == string.Empty)
        {
            return null;
        }
        decimal retVal;
        try
        {
            retVal = Convert.ToDecimal(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0;
            ReportDefaultValue("InvalidCastException", "execScDecimalN", target, 0, query);
        }
        return retVal;
    }

    public virtual double ExecScDouble(StringBuilder query) => 
        ExecScDouble(query.ToString());
    
    public virtual double ExecScDouble(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null || data is DBNull)
        {
            return 0;
        }
        var target = data.ToString();
        double retVal;
        try
        {
            retVal = Convert.ToDouble(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0;
            ReportDefaultValue("InvalidCastException", "execScDouble", target, 0, query);
        }
        return retVal;
    }
    
    public virtual double? ExecScDoubleN(StringBuilder query) => 
        ExecScDoubleN(query.ToString());
    
    public virtual double? ExecScDoubleN(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null)
        {
            return null;
        }
        var target = data.ToString();
        if (target == string.Empty)
        {
            return null;
        }
        double retVal;
        try
        {
            retVal = Convert.ToDouble(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0;
            ReportDefaultValue("InvalidCastException", "execScDoubleN", target, 0, query);
        }
        return retVal;
    }

    public virtual long ExecScLong(StringBuilder query) => 
        ExecScLong(query.ToString());
    
    public virtual long ExecScLong(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null || data is DBNull)
        {
            return 0;
        }
        var target = data.ToString();
        long retVal;
        try
        {
            retVal = Convert.ToInt64(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0;
            ReportDefaultValue("InvalidCastException", "execScLong", target, 0, query);
        }
        return retVal;
    }
    
    public virtual long? ExecScLongN(StringBuilder query) => 
        ExecScLongN(query.ToString());
    
    public virtual long? ExecScLongN(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null)
        {
            return null;
        }
        var target = data.ToString();
        if (target == string.Empty)
        {
            return null;
        }
        long retVal;
        try
        {
            retVal = Convert.ToInt64(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0;
            ReportDefaultValue("InvalidCastException", "execScLongN", target, 0, query);
        }
        return retVal;
    }

    public virtual int ExecScInt(StringBuilder query) => 
        ExecScInt(query.ToString());
    
    public virtual int ExecScInt(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null || data is DBNull)
        {
            return 0;
        }
        var target = data.ToString();
        int retVal;
        try
        {
            retVal = Convert.ToInt32(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0;
            ReportDefaultValue("InvalidCastException", "execScInt", target, 0, query);
        }
        return retVal;
    }
    
    public virtual int? ExecScIntN(StringBuilder query) => 
        ExecScIntN(query.ToString());
    
    public virtual int? ExecScIntN(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null)
        {
            return null;
        }
        var target = data.ToString();
        if (target == string.Empty)
        {
            return null;
        }
        int retVal;
        try
        {
            retVal = Convert.ToInt32(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0;
            ReportDefaultValue("InvalidCastException", "execScIntN", target, 0, query);
        }
        return retVal;
    }

    public virtual string ExecScString(StringBuilder query) => 
        ExecScString(query.ToString());
    
    public virtual string ExecScString(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        return data?.ToString()
               ?? string.Empty;
    }

    public virtual string? ExecScStringN(StringBuilder query) => 
        ExecScStringN(query.ToString());
    
    public virtual string? ExecScStringN(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        return data?.ToString();
    }
    
    public virtual uint ExecScUInt(StringBuilder query) => 
        ExecScUInt(query.ToString());
    
    public virtual uint ExecScUInt(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null || data is DBNull)
        {
            return 0u;
        }
        var target = data.ToString();
        uint retVal;
        try
        {
            retVal = Convert.ToUInt32(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0u;
            ReportDefaultValue("InvalidCastException", "execScInt", target, 0, query);
        }
        return retVal;


    }

    public virtual uint? ExecScUIntN(StringBuilder query) => 
        ExecScUIntN(query.ToString());

    public virtual uint? ExecScUIntN(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null)
        {
            return null;
        }
        var target = data.ToString();
        if (target == string.Empty)
        {
            return null;
        }
        uint retVal;
        try
        {
            retVal = Convert.ToUInt32(target);
        }
        catch (InvalidCastException)
        {
            retVal =0u;
            ReportDefaultValue("InvalidCastException", "execScIntN", target, 0, query);
        }
        return retVal;

    }
    
    public virtual ulong ExecScULong(StringBuilder query) => 
        ExecScULong(query.ToString());
    
    public virtual ulong ExecScULong(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null || data is DBNull)
        {
            return 0u;
        }
        var target = data.ToString();
        ulong retVal;
        try
        {
            retVal = Convert.ToUInt64(target);
        }
        catch (InvalidCastException)
        {
            retVal = 0u;
            ReportDefaultValue("InvalidCastException", "execScLong", target, 0, query);
        }
        return retVal;


    }

    public virtual ulong? ExecScULongN(StringBuilder query) => 
        ExecScULongN(query.ToString());

    public virtual ulong? ExecScULongN(string query)
    {
        var data = ExecuteWithRetry(() => ExecuteCommandScalar(query), query);
        if (data == null)
        {
            return null;
        }
        var target = data.ToString();
        if (target == string.Empty)
        {
            return null;
        }
        ulong retVal;
        try
        {
            retVal = Convert.ToUInt64(target);
        }
        catch (InvalidCastException)
        {
            retVal =0u;
            ReportDefaultValue("InvalidCastException", "execScLongN", target, 0, query);
        }
        return retVal;

    }

    string? _lastQueryExecuted;

    private IRtMySqlDataReader ExecInternal(string query, IRtMySqlCommand? preparedCommand = null)
    {
        IRtMySqlDataReader? db;
        
        if (preparedCommand is null)
        {
            using (var cmd = GetCommand(query))
            {
                try
                {
                    db = ExecuteWithRetry(() => cmd.ExecuteReader(), query);
                    _lastQueryExecuted = query;
                }
                catch (MySqlThisMySqlConnectionIsAlreadyInUse)
                {
                    _logger.LogError("A data reader may not be correctly disposed, following a query: " + _lastQueryExecuted);
                    db = null;
                    throw;
                }
            }
        }
        else
        {
            db = ExecuteWithRetry(() => preparedCommand.ExecuteReader(), preparedCommand.CommandText, preparedCommand.Parameters != null);
        }
        
        return db;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    private IRtMySqlDataReader ExecuteCommandReader(string query)
    {
        IRtMySqlDataReader retVal;
        using (var cmd = GetCommand(query))
        {
            retVal = cmd.ExecuteReader();
        }
        return retVal;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    private object? ExecuteCommandScalar(string query)
    {
        using var cmd = GetCommand(query);
        return cmd.ExecuteScalar();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="query"></param>
    private int ExecuteCommandNonQuery(string query)
    {
        using var cmd = GetCommand(query);
        return cmd.ExecuteNonQuery();
    }

    protected virtual T? ExecuteWithRetry<T>(Func<T?> process, string query, bool isParameterisedCommand = false)
    {
        T? result = default(T);
        int currentRetryAttempt = _retryBackoffFirst;

        while (true)
        {
            try
            {
                result = process();
            }
            catch (Exception e) when (e.GetType() == MySqlExceptionType || e is InvalidOperationException || e is SocketException)
            {
                string tableNameAffected = GetTableNameFromExecNonQuery(query);
                var exc = MySqlExceptionManager.GetExceptionFromMySql(e, "MYSQL:\r\n" + query + "\r\n\r\nMessage:\r\n" + e.Message, tableNameAffected);
                bool retry = false;
                bool reconnectionNeeded = false;

                if (exc is MySqlThisMySqlConnectionIsAlreadyInUse)
                {
                    retry = false;
                }
                else if (exc is MySqlLockWaitTimeoutException || exc is MySqlDeadlockException || exc is MySqlCommandTimeoutExpiredException)
                {
                    retry = currentRetryAttempt <= _retryBackoffMax;
                }
                else if  (exc is MySqlLostConnectionException
                        || exc is MySqlConnectionMustBeOpenCurrentStateIsClosedException
                        || exc is MySqlInactivityDisconnectionException
                        || exc is MySqlEstablishedConnectionWasAbortedException
                        || exc is MySqlBrokenPipeException
                        || exc is MySqlCantReplaceActiveReaderException)
                {
                    exc.ReconnectionRequired = true;
                    exc.ReprepareRequired = isParameterisedCommand;
                    reconnectionNeeded = true;
                    retry = isParameterisedCommand || currentRetryAttempt > _retryBackoffMax ? false : true;
                }

                string errorMessage = $"Sql: Exception while executing query{Environment.NewLine}Query: {query}{Environment.NewLine}Exception: {e.Message}{Environment.NewLine}";
                errorMessage += (reconnectionNeeded ? "Reconnection will be attempted" : "Reconnection is not required") + Environment.NewLine;

                if (isParameterisedCommand)
                {
                    errorMessage += "Execution will not be retried as the query will require re-preparation";
                }
                else if (currentRetryAttempt > _retryBackoffMax)
                {
                    errorMessage += "Execution will not be retried as the maximum attempts have been exceeded";
                }
                else if (retry)
                {
                    errorMessage += "Execution will be retried";
                }

                if (retry)
                {
                    _logger.LogWarning(errorMessage);
                }
                else
                {
                    _logger.LogError(errorMessage);
                }

                if (reconnectionNeeded || retry)
                {
                    System.Threading.Thread.Sleep(100 * (int)Math.Pow(2, currentRetryAttempt++));
                }

                if (reconnectionNeeded)
                {
                    Reconnect(false, exc);
                }

                if (!retry)
                {
                    if (exc is not null)
                    {
                        throw exc;
                    }
                    else
                    {
                        throw;
                    }
                }

                continue;
            }

            break;
        }

        return result;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(byte i) => 
        esc(i);
    
    /// <summary>
    /// 
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(DateTime dt) => 
        esc(dt);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscDate(DateTime dt) => 
        escDate(dt);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(TimeSpan t) => 
        esc(t);
    
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(short i) => 
        esc(i);
    
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(ushort i) => 
        esc(i);
   
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(int i) => 
        esc(i);
   
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(uint i) => 
        esc(i);
   
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(long i) => 
        esc(i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(ulong i) => 
        esc(i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="b"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(bool b) => 
        esc(b);

    /// <summary>
    /// Escape an object automatically escaping diffrent types.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public string Esc(object o) => 
        esc(o);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(byte[] bytes) => 
        esc(bytes);

    /// <summary>
    /// Escape a string and return the resulting value.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(string s) => 
        esc(s);

    /// <summary>
    /// Short cut escape string.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscS(string s) => 
        escS(s);

    /// <summary>
    /// Shortcut escape object.
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscNotNull(object o) => 
        escNotNull(o);

    /// <summary>
    /// Shortcut escape string.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscNotNull(string s) => 
        escNotNull(s);

    /// <summary>
    /// Shortcut escape decimal.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(decimal i) => 
        esc(i);

    /// <summary>
    /// Shortcut escape float.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(float i) => 
        esc(i);

    /// <summary>
    /// Shortcut escape double.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(double i) => 
        esc(i);

    /// <summary>
    /// Shortcut escape nullable byte.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(byte? i) => 
        esc(i);

    /// <summary>
    /// Shortcut escape nullable date time.
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(DateTime? dt) => 
        esc(dt);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscDate(DateTime? dt) => 
        escDate(dt);
    
    /// <summary>
    /// 
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(TimeSpan? t) => 
        esc(t);
    
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(short? i) => 
        esc(i);
    
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(ushort? i) => 
        esc(i);
   
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(int? i) => 
        esc(i);
   
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(uint? i) => 
        esc(i);
   
    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(long? i) => 
        esc(i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(ulong? i) => 
        esc(i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(bool? s) => 
        esc(s);

    /// <summary>
    /// Shortcut escape nullable decimal.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(decimal? i) => 
        esc(i);

    /// <summary>
    /// Shortcut escape nullable float.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(float? i) => 
        esc(i);

    /// <summary>
    /// Shortcut escape nullable double.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string Esc(double? i) => 
        esc(i);

    /// <summary>
    /// Escape key to a nullable value if not specified (0).
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscKey(uint i) => 
        escKey(i);

    /// <summary>
    /// Escape key to a nullable value if not specified (0).
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscKey(int i) => 
        escKey(i);

    /// <summary>
    /// Escape key to a nullable value if not specified (empty).
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscKey(string s) => 
        escKey(s);

    /// <summary>
    /// Escape date or null.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public string EscDate(string s) => 
        escDate(s);

    
    /// <summary>
    /// Escapes a byte type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(byte i) => 
        " " + i.ToString() + " ";
    
    /// <summary>
    /// Escapes a date time type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    [DebuggerStepThrough]
    public static string esc(DateTime dt) => 
        " '" + dt.ToString("yyyy-MM-dd HH:mm:ss") + "' ";

    /// <summary>
    /// Escapes a date time as date type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    [DebuggerStepThrough]
    public static string escDate(DateTime dt) => 
        " '" + dt.ToString("yyyy-MM-dd") + "' ";

    /// <summary>
    /// Escapes a time span type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    [DebuggerStepThrough]
    public static string esc(TimeSpan t)
    {
        if (t < _minTimeSpan || t > _maxTimeSpan)
            throw new Exception("Overflow attempting to escape TimeSpan value");

        return $"'{t.Days * 24 + t.Hours:00}:{Math.Abs(t.Minutes):00}:{Math.Abs(t.Seconds):00}.{Math.Abs(t.Milliseconds):000}'";
    }

    /// <summary>
    /// Escapes a short type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(short i) => 
        " " + i.ToString() + " ";

    /// <summary>
    /// Escapes a ushort type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(ushort i) => 
        " " + i.ToString() + " ";

    /// <summary>
    /// Escapes an int type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(int i) => 
        " " + i.ToString() + " ";

    /// <summary>
    /// Escapes a uint type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(uint i) => 
        " " + i.ToString() + " ";

    /// <summary>
    /// Escapes a long type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(long i) => 
        " " + i.ToString() + " ";

    /// <summary>
    /// Escapes a ulong type into a string, suitable to be inserted into an SQL command.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(ulong i) => 
        " " + i.ToString() + " ";

    /// <summary>
    /// Escape a boolean type and return a 1 if true else 0.
    /// </summary>
    /// <param name="b"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(bool b) => 
        b ? " 1 " : " 0 ";

    /// <summary>
    /// Escape an object automatically escaping diffrent types.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(object o)
    {
        if (o == null)
        {
            return " NULL ";
        }
        else if (o is DateTime dateTime)
        {
            return " '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
        }
        else if (o is bool boolean)
        {
            return boolean ? " 1 " : " 0 ";
        }
        else if (o is byte[])
        {
            return esc((byte[])o);
        }
        else
        {
            return " '" + escape(Convert.ToString(o, CultureInfo.InvariantCulture)) + "' ";
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(byte[] bytes)
    {
        if (bytes == null) 
            return " NULL ";
        if (bytes.Length == 0) 
            return " '' ";

        var sb = new StringBuilder(" 0x");
        foreach (var b in bytes)
        {
            sb.AppendFormat("{0:X2}", b);
        }
        sb.Append(" ");

        return sb.ToString();
    }

    /// <summary>
    /// Escape a string and return the resulting value.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(string s)
    {
        if (s == null)
        {
            return " NULL ";
        }
        return " '" + escape(s) + "' ";
    }

    /// <summary>
    /// Short cut escape string.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string escS(string s)
    {
        if (s == null)
        {
            return esc(string.Empty);
        }
        return esc(s);
    }

    /// <summary>
    /// Shortcut escape object.
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string escNotNull(object o)
    {
        if (o == null)
        {
            return esc(string.Empty);
        };
        return esc(o);
    }

    /// <summary>
    /// Shortcut escape string.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string escNotNull(string s)
    {
        if (s == null)
        {
            return esc(string.Empty);
        };
        return esc(s);
    }

    /// <summary>
    /// Shortcut escape decimal.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(decimal i)
    {
        return " " + i.ToString(CultureInfo.InvariantCulture) + " ";
    }

    /// <summary>
    /// Shortcut escape float.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(float i)
    {
        return " " + i.ToString(CultureInfo.InvariantCulture) + " ";
    }

    /// <summary>
    /// Shortcut escape double.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(double i)
    {
        return " " + i.ToString(CultureInfo.InvariantCulture) + " ";
    }

    /// <summary>
    /// Shortcut escape nullable byte.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(byte? i)
    {
        return (i.HasValue) ? " " + i.ToString() + " " : " NULL ";
    }
    
    /// <summary>
    /// Shortcut escape nullable date time.
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(DateTime? dt)
    {
        if (dt == null)
        {
            return " NULL ";
        }
        else
        {
            return esc((DateTime)dt);
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string escDate(DateTime? dt)
    {
        if (dt == null)
        {
            return " NULL ";
        }
        else
        {
            return escDate((DateTime)dt);
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(TimeSpan? t)
    {
        if (t == null)
        {
            return " NULL ";
        }
        else
        {
            return esc((TimeSpan)t);
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(short? i) =>
        (i == null) ?
            " NULL " :
            esc((short)i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(ushort? i) =>
        (i == null) ?
            " NULL " :
            esc((ushort)i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(int? i) =>
        (i == null) ?
            " NULL " :
            esc((int)i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(uint? i) => 
        (i == null) ?
            " NULL " :
            esc((uint)i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(long? i) =>
        (i == null) ?
            " NULL " :
            esc((long)i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(ulong? i) =>
        (i == null) ?
            " NULL " :
            esc((ulong)i);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns> 
    [DebuggerStepThrough]
    public static string esc(bool? s) => 
        (s == null) ?
            " NULL " :
            (bool)s ?
                " 1 " :
                " 0 ";

    /// <summary>
    /// Shortcut escape nullable decimal.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(decimal? i)
    {
        return (i == null) ? 
            " NULL " : 
            esc((decimal)i);
    }

    /// <summary>
    /// Shortcut escape nullable float.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(float? i)
    {
        return (i == null) ? 
            " NULL " : 
            esc((float)i);
    }

    /// <summary>
    /// Shortcut escape nullable double.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string esc(double? i)
    {
        return (i == null) ? 
            " NULL " : 
            esc((double)i);
    }

    /// <summary>
    /// Escape key to a nullable value if not specified (0).
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string escKey(uint i)
    {
        return (i == 0) ? 
            " NULL " : 
            esc(i);
    }

    /// <summary>
    /// Escape key to a nullable value if not specified (0).
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string escKey(int i)
    {
        return (i == 0) ? 
            " NULL " : 
            esc(i);
    }

    /// <summary>
    /// Escape key to a nullable value if not specified (empty).
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string escKey(string s)
    {
        if (s == null)
        {
            return " NULL ";
        }
        if (s == string.Empty)
        {
            return " NULL ";
        }
        return esc(s);
    }

    /// <summary>
    /// Escape date or null.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    [DebuggerStepThrough]
    public static string escDate(string s)
    {
        if(s == string.Empty)
        {
            return "NULL";
        }
        return esc(s);
    }

    public object EscParameter(object o) => 
        o;

    public string EscParameter(string s) => 
        escape(s);

    [DebuggerStepThrough]
    private static string escape(object o)
    {
        if (o == null)
            return " NULL ";

        return escape(o.ToString());
    }

    /// <summary>
    /// Escapes quotes, backslashes and quote-like characters in a string.
    /// </summary>
    /// <param name="s">
    /// Inbound string to convert.
    /// </param>
    /// <returns>
    /// Escaped string.
    /// </returns>
    [DebuggerStepThrough]
    private static string escape(string s)
    {
        if (s == null)
            return " NULL ";

        var sb = new StringBuilder(s.Length * 2);

        // we iterate across the strings chars deciding to escape each or not.
        foreach (var c in s)
        {
            // Decide if the char is an escape char or not.
            switch (c)
            {
                case '＇':
                    sb.Append("\\uFF07");
                    break;

                case 'ˈ':
                    sb.Append("\\u02C8");
                    break;

                case 'ʹ':
                    sb.Append("\\u02B9");
                    break;

                case 'ʼ':
                    sb.Append("\\u02BC");
                    break;

                case '\'':
                case '\\':
                    sb.Append(c).Append(c);
                    break;

                case '\"':
                    sb.Append('\\').Append(c);
                    break;

                case '’':
                    sb.Append("''");
                    break;

                default:
                    sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="server"></param>
    /// <param name="database"></param>
    /// <param name="user"></param>
    /// <param name="pass"></param>
    /// <param name="port"></param>
    /// <param name="charset"></param>
    /// <param name="commandTimeout"></param>
    /// <param name="connectionTimeout"></param>
    protected virtual void ConnectInt(string server, string database, string user = "webservice", string pass = DefaultPass, int port = DefaultPort, string charset = "latin1", int? commandTimeout = null, int? connectionTimeout = null)
    {
        using (ILoggerFactory factory = LoggerFactory.Create(loggingBuilder => loggingBuilder.AddConsole()))
        {
            _logger = factory.CreateLogger<ISql>();
        }

        _conn = null;
        User = user;
        Pass = pass;
        Port = port;
        Charset = charset == null ? DefaultCharset : charset;
        Server = server;
        Database = database;
        CommandTimeout = commandTimeout;
        ConnectionTimeOut = connectionTimeout;

        ConnectionString = "user id="     + user     + "; " +
                           "password="    + pass     + "; " +
                           "server="      + server   + "; " +
                           "database="    + database + "; " +
                           "port="        + port     + "; " +
                           "charset="     + charset  + "; " +
                           "SslMode=Preferred; "     +
                           "convert zero datetime=" + ConvertZeroDates + ";";

        if (commandTimeout != null)
            ConnectionString += "DefaultCommandTimeout=" + commandTimeout + ";";

        if (connectionTimeout != null)
            ConnectionString += "ConnectionTimeout=" + connectionTimeout + ";";

        if (!ConnectionPooling)
            ConnectionString += " pooling=false;";
        else
        {
            ConnectionString += " pooling=true;" + 
                                (!ConnectionPoolMaxSize.HasValue ? "" : (" maximumpoolsize=" + ConnectionPoolMaxSize.Value + ";")) + 
                                (!ConnectionPoolingTimeout.HasValue ? "" : $" Connection Lifetime={ConnectionPoolingTimeout.Value.TotalSeconds};");                                                                           
        }

        try
        {
            SetConnection(ConnectionString);
            _conn.Open();
        }
        catch (Exception e)
        {
            throw new Exception(GenerateErrorMessage(e.Message));
        }

        if (_conn == null)
        {
            throw new Exception("Error, MySQL handle is NULL after apparent successful connection.");
        }

        PostConnect();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public virtual bool EnsureConnected() => 
        Reconnect(false, null);

    /// <summary>
    /// 
    /// </summary>
    protected void DisconnectInt()
    {
        if (_conn is null)
        {
            return;
        }

        try
        {
            ClearPool();
            _conn.Close();
        }
        catch
        {
        }

        _conn = null;
    }

    public void ForceDisconnection()
    {
        _conn.Close();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="suppressExceptionOnFailure"></param>
    /// <returns></returns>
    internal bool Reconnect(bool suppressExceptionOnFailure, MySqlExceptionBase? mySqlEx)
    {
        var success = false;
        var attempts = 0;
        const int max_attempts = 5;
        while (!success && attempts < max_attempts)
        {
            try
            {
                DisconnectInt();
            }
            finally
            {
                SetConnection(ConnectionString);
            }
            
            try
            {
                _conn.Open();
                PostConnect();
                success = Convert.ToInt64(ExecuteCommandScalar("SELECT 1")) == 1;
                if (mySqlEx is not null)
                {
                    mySqlEx.ReconnectionSucceeded = true;
                }
                
                _logger.LogInformation("Sql: Reconnection successful");
                
                if (InTransaction)
                {
                    string warning = $"Reconnection was requested, but is not permitted within a transaction";
                    _logger.LogWarning(warning);
                    throw new ReconnectionOccurredDuringTransactionException(warning);
                }
            }
            catch (ReconnectionOccurredDuringTransactionException)
            {
                throw;   // Intended to terminate reconnection
            }
            catch
            {
                attempts++;
                try
                {
                    _conn.Close();
                }
                catch
                {
                }
            }

        }

        if (!success && !suppressExceptionOnFailure)
        {
            throw new Exception(string.Format("Could not re-establish SQL connection: host='{0}', database='{1}', transaction open='{2}'", Server, Database, InTransaction));
        }

        return success;
    }

    /// <summary>
    /// 
    /// </summary>
    [DebuggerStepThrough]
    public void TransactionStart()
    {
        ExecNon("SET AUTOCOMMIT=0");
        ExecNon("START TRANSACTION");
        InTransaction = true;
    }

    /// <summary>
    /// 
    /// </summary>
    [DebuggerStepThrough]
    public void TransactionCommit()
    {
        ExecNon("COMMIT");
        ExecNon("SET AUTOCOMMIT=1");
        InTransaction = false;
    }

    /// <summary>
    /// 
    /// </summary>
    [DebuggerStepThrough]
    public void TransactionRollback()
    {
        try
        {
            ExecNon("ROLLBACK");
            ExecNon("SET AUTOCOMMIT=1");
            InTransaction = false;
        }
        catch
        {
            InTransaction = false;
            Reconnect(false, null);
        }
    }

    /// <summary>
    /// Returns the last insert ID.
    /// </summary>
    /// <returns></returns>
    public long LastInsertID => ExecScLong("SELECT LAST_INSERT_ID()");
    
    public int LastInsertIdInt => ExecScInt("SELECT LAST_INSERT_ID()");

    public uint LastInsertIdUInt => ExecScUInt("SELECT LAST_INSERT_ID()");
    
    public long LastInsertIdLong => ExecScLong("SELECT LAST_INSERT_ID()");
    
    public ulong LastInsertIdULong => ExecScULong("SELECT LAST_INSERT_ID()");

    /// <summary>
    /// enables conversion of '0000-00-00 00:00:00' to DateTime.MinValue
    /// NOTE: Statically sets for all instances...
    /// </summary>
    public static void EnableConvertZeroDates()
    {
        ConvertZeroDates = true;
    }


    [DebuggerStepThrough]
    public static string? GetTableNameFromExecNonQuery(string query)
    {
        string? tableNameAffected = null;
        
        int i = -1;
        int j = query.IndexOf(' ');
        do {
            string? part = (j == -1) ? query.Substring(i + 1) : query.Substring(i+1, (j-i-1));
            
            if (part == string.Empty || _queryStartWords.Contains(part.ToUpper()))
            {
                i = j;
                j = query.IndexOf(' ', j + 1);
            }
            else
            {
                tableNameAffected = part;
                break;
            }
        }
        while (i > -1);

        return tableNameAffected == "SELECT" ? null : tableNameAffected;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="issue"></param>
    /// <param name="method"></param>
    /// <param name="result"></param>
    /// <param name="returnedAs"></param>
    /// <param name="query"></param>
    private void ReportDefaultValue(string issue, string method, string? result, object returnedAs, string query)
    {
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    private string GenerateErrorMessage(string message) => 
        string.Format("{0}{1}  (user={2}&server={3}&database={4}&time={5}&source={6}&pooling={7}&chartset={8})", message, message.EndsWith(".") ? "" : ".", User, Server, Database, DateTime.Now.ToString("yyyy-MM-dd_HH:mm:ss"), System.Environment.MachineName, ConnectionPooling, Charset == null ? DefaultCharset : Charset);

    #region IDisposable Members
    
    /// <summary>
    /// The destructor, just calls Dispose.
    /// </summary>
    ~SqlBase()
    {
        Dispose(false);
    }

    /// <summary>
    /// 
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    bool _disposed;
    
    /// <summary>
    /// Marks this instance as disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            _disposed = true;
        }
    }
    #endregion
}
