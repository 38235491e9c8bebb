/*
 * Exception type for an exceeded lock wait timeout, tagged with text advising a transaction
 * restart; state lives in MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlLockWaitTimeoutException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Lock wait timeout exceeded; try restarting transaction";

        public MySqlLockWaitTimeoutException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
