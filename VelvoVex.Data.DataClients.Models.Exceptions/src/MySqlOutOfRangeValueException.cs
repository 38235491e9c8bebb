/*
 * Exception type tagged with the text "Out of range value for column", with no instance fields of
 * its own.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlOutOfRangeValueException : MySqlExceptionBase
    {
        public static string IdentifyingText = "Out of range value for column";

        public MySqlOutOfRangeValueException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
