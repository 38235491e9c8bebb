/*
 * Exception type tagged with the static text "Can't replace active reader"; it adds no state
 * beyond MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlCantReplaceActiveReaderException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Can't replace active reader";

        public MySqlCantReplaceActiveReaderException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
