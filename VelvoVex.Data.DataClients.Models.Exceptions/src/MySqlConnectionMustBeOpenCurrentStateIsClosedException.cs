/*
 * Exception type tagged with text saying a connection must be Open while its state is Closed;
 * construction is delegated to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlConnectionMustBeOpenCurrentStateIsClosedException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Connection must be Open; current state is Closed";

        public MySqlConnectionMustBeOpenCurrentStateIsClosedException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
