/*
 * Binds the shared SqlBase logic to the MySqlConnector driver. Its overrides name MySqlException
 * as the error type, create a MySqlConnection from a connection string, build commands on that
 * connection and clear its pool. The constructors only forward to SqlBase. Disposal, whether
 * explicit or from the finalizer, clears the pool and closes the connection once while ignoring
 * errors, then lets the base class do its own cleanup.
 */
using System;
using System.Data.Common;
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Data.DataClients.MySqlConnector;

public class Sql : SqlBase, ISql
{
    private bool _disposed;

    public Sql()
    {
    }

    public Sql(string server, string database, string charset)
        : base(server, database, charset)
    {
    }

    public Sql(string server, string database, string username, string password, int port)
        : base(server, database, username, password, port)
    {
    }

    public Sql(string server, string database, string username, string password)
        : base(server, database, username, password)
    {
    }

    public Sql(string server, string database)
        : base(server, database)
    {
    }

    public Sql(string server, string database, string charset = "latin1",
        string user = DefaultUser,
        string pass = DefaultPass, int port = DefaultPort,
        int? defaultCommandTimeout = null, int? connectionTimeout = null)
        : base(server, database, charset, user, pass, port,
            defaultCommandTimeout, connectionTimeout)
    {
    }

    /// <summary>
    /// Passes on the server, database, charset, user, password and port only; command and
    /// connection timeouts set on the source are not passed along.
    /// </summary>
    public Sql(Sql sqlToClone)
        : base(sqlToClone.Server, sqlToClone.Database, sqlToClone.Charset,
            sqlToClone.User, sqlToClone.Pass, sqlToClone.Port)
    {
    }

    protected override Type MySqlExceptionType
        => typeof (MySqlException);

    /// <summary>
    /// The same MySqlException type serves for both general and conversion errors.
    /// </summary>
    protected override Type MySqlConversionExceptionType
        => typeof (MySqlException);

    /// <summary>
    /// Clears the driver's pool that holds this connection, so other idle pooled connections that
    /// share its connection string are dropped as well.
    /// </summary>
    protected override void ClearPool()
        => MySqlConnection.ClearPool((MySqlConnection)_conn);

    protected override void SetConnection(string connectionString)
        => _conn = new MySqlConnection(connectionString);
    
    /// <summary>
    /// The command is bound to the current _conn, so it needs SetConnection to have run first.
    /// </summary>
    public override IRtMySqlCommand GetCommand(string query)
        => new RtMySqlCommand(query, (MySqlConnection) _conn);

    ~Sql()
    {
        Dispose(false);
    }

    protected override void Dispose(bool disposing)
    {
        // The _disposed flag makes any later call skip the connection cleanup, but base.Dispose
        // still runs on every call.
        if (!_disposed)
        {
            if (_conn != null)
            {
                try
                {
                    // The pool is cleared before the connection closes. An exception from either
                    // is discarded, and _conn is set to null anyway, so this cleanup never throws.
                    ClearPool();
                    _conn.Close();
                }
                catch { /* swallow any exceptions */ }
                _conn = null;
            }
            _disposed = true;
        }

        base.Dispose(disposing);
    }
}
