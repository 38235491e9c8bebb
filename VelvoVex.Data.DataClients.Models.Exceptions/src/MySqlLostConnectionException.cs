/*
 * Exception type tagged with the text "Lost connection to MySQL server"; it only forwards its
 * arguments to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlLostConnectionException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Lost connection to MySQL server";

        public MySqlLostConnectionException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
