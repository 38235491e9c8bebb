using VelvoVex.Data.DataClients.Models.Exceptions;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// QueryRunner class holds static methods to handle specific
/// database operations and handle Sql Exceptions.  
/// 
/// DATABASE CONNECTION SPECIFIC:
/// A command that takes more than a short time to run can be killed by MySQL
/// (e.g. maintenance ALTER) or hit a deadlock or lock wait timeout.
/// Such a query is retried after a pause, up to a maximum number of attempts.
/// </summary>
public static class QueryRunner
{
    #region private vars

    /// <summary>
    /// Each pause between attempts lasts 1000 * 10 = 10000 ms.
    /// </summary>
    private static int _pauseBetweenAttemptsSeconds = 10;

    #endregion

    #region public static methods

    /// <summary>
    /// RunQuery method to be called from your processor.  Handles specific
    /// exceptions related to Sql object, or MySql connection
    /// </summary>
    public static void RunQuery(string server, string database, string query)
    {
        // The query may be sent up to five times, so it must be safe to run again.
        const int MaxAttempts = 5;

        using Sql sql = new Sql
        (
            server,
            database,
            user: SqlConnections.MySqlUser,
            pass: SqlConnections.MySqlPass
        ); 

        // One connection serves every attempt and is disposed on return or throw through the using
        // declaration.
        var attempt = 0;
        var retry = true;
        while (retry)
        {
            attempt++;
            retry = false;

            try
            {
                sql.ExecNon(query);

                MySqlExceptionManager.MarkRetrySuccess(attempt, sql);
            }
            catch (Exception ex)
            {
                // Only deadlocks, lock wait timeouts, broken pipes and active-reader conflicts are
                // retried; anything else is recorded and rethrown.
                if (ex is MySqlDeadlockException or MySqlLockWaitTimeoutException or 
                    MySqlBrokenPipeException or MySqlCantReplaceActiveReaderException)
                {
                    MySqlExceptionManager.Handle((MySqlExceptionBase)ex, attempt,
                        MaxAttempts, sql, "", out retry);
                }
                else
                {
                    MySqlExceptionManager.MarkRetryError(attempt, sql);

                    retry = false;
                }

                if (!retry)
                {
                    throw;
                }

                // This point is reached only when a retry follows, so at most four pauses happen,
                // 40 seconds in total.
                Thread.Sleep(1000*_pauseBetweenAttemptsSeconds);
            }
        }
        // while attempts < MaxAttempts
    }
    #endregion
}
