/*
 * Exception type tagged with text about the server disconnecting the client for inactivity; all
 * its state lives in MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlInactivityDisconnectionException : MySqlExceptionBase
    {
        public static string IdentifyingText = "The client was disconnected by the server because of inactivity";

        public MySqlInactivityDisconnectionException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
