using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Models.Exceptions;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// Provides a template for running processes.  This allows us to apply
/// particular logic like catching errors and retrying.
/// 
/// PROCESSING:
/// This is a type of process runner commonly used to execute queries or set of queries
/// that we know could be run into a deadlock and that should be wrapped
/// up in a transaction within our SQL Exceptions tables.  It takes a list of your
/// Sql objects within the using statement.
/// 
/// EXAMPLE:
/// List<Sql> sqlObjects = new List<Sql>();
///       var sql = new Sql(Fodb.HyperlinkUrls, _datasetName)
///       
///       sqlObjects.add(sql); 
///       [...add as many as you need here that deal with the processes within the transaction]  
///       
///       var sqlExceptions = new Sql(Fodb.HyperlinkUrlExceptions, _datasetName);
///       
///       ProcessRunner.RunInTransaction(() =>
///       { 
///           [...your queries here...]
///       }, sqlObjects, sqlExceptions);
///       
/// </summary>
public class ProcessRunner
{
    #region statics 

    /// <summary>
    /// By default there are 10 attempts with a 5000 ms pause handed to the exception manager.
    /// </summary>
    private static readonly int _defaultMaxAttempts = 10,
                                _defaultSleepBeforeRetryMs = 5 * 1000;

    #endregion

    #region public methods


    /// <summary>
    /// Runs a process in the context of a SQL transaction.
    /// Uses default max attempts and sleep before retry.
    /// </summary>
    public static void RunInTransaction(Action process, List<ISql> transactionSqls, ISql sqlExceptions, string logInfo = null)
    {
        RunInTransaction(process, transactionSqls, sqlExceptions, logInfo, _defaultMaxAttempts, _defaultSleepBeforeRetryMs);
    }
    
    /// <summary>
    /// Runs a process in the context of a SQL transaction.
    /// Uses supplied max attempts and sleep before retry.
    /// </summary>
    public static void RunInTransaction
    (
        Action process,
        List<ISql> transactionSqls,
        ISql sqlExceptions,
        string logInfo,
        int maxAttempts,
        int sleepBeforeRetryMs
    )
    {
        int attempt = 0;
        bool retry = true;

        while (retry)
        {
            try
            {
                attempt++;
                // Cleared at the start of each attempt; only the catch block sets it again.
                retry = false;

                // Every entry must be a Sql instance, because of the casts. The process may run up
                // to maxAttempts times, so it must be repeatable.
                foreach (var t in transactionSqls)
                {
                    ((Sql)t).TransactionStart();
                }

                process();

                foreach (var t in transactionSqls)
                {
                    ((Sql)t).TransactionCommit();
                }

                // Records the attempt number that finally succeeded in the exceptions table.
                MySqlExceptionManager.MarkRetrySuccess(attempt, sqlExceptions);
            }
            catch (Exception ex)
            {
                foreach (var t in transactionSqls)
                {
                    // Any exception, whether from starting, from the process or from a commit,
                    // rolls back every listed connection before the error is classified.
                    t.TransactionRollback();
                }

                // Sql object has already successfully reconnected.
                // Please re-attempt transaction in the same thread that we just rolled back.
                if (ex is ReconnectionOccurredDuringTransactionException && attempt < maxAttempts)
                {
                    // A reconnection retries at once, with no pause and without going through
                    // Handle, while attempt is below maxAttempts.
                    retry = true;
                    continue;
                }
                else if (ex is
                        MySqlLockWaitTimeoutException or 
                        MySqlDeadlockException or 
                        MySqlCommandTimeoutExpiredException or
                        MySqlLostConnectionException or
                        MySqlConnectionMustBeOpenCurrentStateIsClosedException or
                        MySqlInactivityDisconnectionException or
                        MySqlEstablishedConnectionWasAbortedException or
                        MySqlBrokenPipeException or 
                        MySqlCantReplaceActiveReaderException)
                {
                   // Handle receives the pause and decides through out retry whether another
                   // attempt follows.
                   var exception = (MySqlExceptionBase)ex;

                   MySqlExceptionManager.Handle(exception, 
                        attempt, 
                        maxAttempts, 
                        sqlExceptions, 
                        logInfo, 
                        sleepBeforeRetryMs,
                        out retry);
                }
                else
                {
                   // Errors that cannot be retried are recorded and rethrown at the first attempt.
                   MySqlExceptionManager.MarkRetryError(attempt, sqlExceptions);

                   retry = false;
                }

                if (!retry)
                {
                    // A bare throw keeps the original exception and its stack trace.
                    throw;
                }
            }
        }
    }
    
    #endregion
}
