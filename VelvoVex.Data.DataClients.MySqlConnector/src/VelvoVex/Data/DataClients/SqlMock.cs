/*
 * Wraps the base Sql client so that whenever its connect hook runs, it logs in with a fixed
 * read-only account. Executions go through the base retry logic. MySQL, socket and
 * invalid-operation failures are mapped through MySqlExceptionManager. A command-denied error
 * becomes a default return value rather than an exception, so refused statements pass quietly.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.Models;
using VelvoVex.Data.DataClients.Models.Exceptions;
using System.Net.Sockets;

namespace VelvoVex.Data.DataClients;

public class SqlMock : MySqlConnector.Sql
{

    #region constructors 

    public SqlMock(string server, string database) : base(server, database) { }
    public SqlMock(string server, string database, string charset) : base(server, database, charset) { }
    public SqlMock(string server, string database, string username, string password) : base(server, database, username, password) { }
    public SqlMock(string server, string database, string username, string password, int port) : base(server, database, username, password, port) { } 

    public SqlMock
    (
        string server,
        string database,
        string charset = "latin1",
        string user = "webservice",
        string pass = "<password>",
        int port = DefaultPort,
        int? defaultCommandTimeout = null,
        int? connectionTimeout = null
    ) : base(server, database, charset, user, pass, port, defaultCommandTimeout, connectionTimeout) { }

    #endregion

    #region protected methods 
    
    protected override void ConnectInt
    (
        string server,
        string database,
        string user = "webservice",
        string pass = "<password>",
        int port = DefaultPort,
        string charset = "latin1",
        int? commandTimeout = null,
        int? connectionTimeout = null
    )
    {
        const string
            roUser = "dba_ro",
            roPass = "<read-only-password>";

        // The user and pass arguments are discarded here. Server, database, port, charset and both
        // timeouts pass through unchanged.
        base.ConnectInt(server, database, roUser, roPass, port, charset, commandTimeout, connectionTimeout);
    }
    
    #endregion

    #region ExecuteWithRetry

    protected override T ExecuteWithRetry<T>(Func<T> process, string query, bool isParameterisedCommand = false)
    {
        try
        {
            return base.ExecuteWithRetry(process, query);
        }
        catch (Exception e) when (e is MySqlException or InvalidOperationException or SocketException)
        {
            // The table name is taken from the query text so the exception manager can attach it
            // when it classifies the error.
            var tableName = SqlBase.GetTableNameFromExecNonQuery(query);
            var exception = MySqlExceptionManager.GetExceptionFromMySql(e, $"MYSQL:\r\n{query}\r\n\r\nMessage:\r\n{e.Message}", tableName);

            if (exception is MySqlCommandDeniedToUserException)
            {
                // For a reference T this returns null, and for an int row count it returns 0.
                return default;
            }

            // A bare throw rethrows the original exception with its stack trace, not the mapped
            // exception.
            throw;
        }
    }

    #endregion
}
