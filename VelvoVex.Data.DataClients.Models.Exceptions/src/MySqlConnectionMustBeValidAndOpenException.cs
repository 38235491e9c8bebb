/*
 * Exception type tagged with the text "Connection must be valid and open"; message and stack trace
 * pass straight to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlConnectionMustBeValidAndOpenException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Connection must be valid and open";

        public MySqlConnectionMustBeValidAndOpenException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
