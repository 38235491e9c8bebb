/*
 * Exception type tagged with text about an established connection aborted by software on the host
 * machine; message and stack trace go unchanged to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlEstablishedConnectionWasAbortedException : MySqlExceptionBase
    {
        public static string IdentifyingText = "An established connection was aborted by the software in your host machine";

        public MySqlEstablishedConnectionWasAbortedException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
