/*
 * Exception type tagged with text saying this MySqlConnection is already in use; message and stack
 * trace are passed unchanged to MySqlExceptionBase.
 */
namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class MySqlThisMySqlConnectionIsAlreadyInUse : MySqlExceptionBase
    {
        public static string IdentifyingText = "This MySqlConnection is already in use";

        public MySqlThisMySqlConnectionIsAlreadyInUse(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
