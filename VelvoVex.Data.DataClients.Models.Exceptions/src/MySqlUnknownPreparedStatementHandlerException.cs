/*
 * Exception type tagged with the text "Unknown prepared statement handler"; construction simply
 * hands message and stack trace to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlUnknownPreparedStatementHandlerException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Unknown prepared statement handler";

        public MySqlUnknownPreparedStatementHandlerException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
