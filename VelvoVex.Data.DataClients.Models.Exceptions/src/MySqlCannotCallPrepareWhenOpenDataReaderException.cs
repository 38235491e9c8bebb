/*
 * Exception type tagged with static text about calling Prepare while a DataReader is still open on
 * the same connection; its constructor just forwards message and stack trace.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlCannotCallPrepareWhenOpenDataReaderException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Cannot call Prepare when there is an open DataReader for this command's connection; it must be closed first";

        public MySqlCannotCallPrepareWhenOpenDataReaderException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
