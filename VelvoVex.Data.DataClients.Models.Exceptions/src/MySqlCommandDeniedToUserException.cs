/*
 * Exception type tagged with the lowercase text fragment "command denied to user"; construction is
 * delegated to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlCommandDeniedToUserException : MySqlExceptionBase
    {
        public static string IdentifyingText = "command denied to user";

        public MySqlCommandDeniedToUserException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
