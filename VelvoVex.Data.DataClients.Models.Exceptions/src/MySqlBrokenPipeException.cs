/*
 * Exception type tagged with the static text "Broken pipe"; it only forwards message and stack
 * trace to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlBrokenPipeException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Broken pipe";

        public MySqlBrokenPipeException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
