/*
 * Exception type for a deadlock, tagged with text advising a transaction restart; it adds nothing
 * to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlDeadlockException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Deadlock found when trying to get lock; try restarting transaction";

        public MySqlDeadlockException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
