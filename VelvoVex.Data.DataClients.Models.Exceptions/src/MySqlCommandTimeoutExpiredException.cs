using System;

namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    //MySql.Data.MySqlClient.MySqlException (0x80004005): Timeout expired.  The timeout period elapsed prior to completion of the operation or the server is not responding.
    //---> System.TimeoutException: The Command Timeout expired before the operation completed.
    public class MySqlCommandTimeoutExpiredException : MySqlExceptionBase
    {
        /// <summary>
        /// This is the inner TimeoutException text shown above, not the outer "Timeout expired"
        /// wording.
        /// </summary>
        public static string IdentifyingText = "The Command Timeout expired before the operation completed";

        public MySqlCommandTimeoutExpiredException(string message, string stackTrace) : base(message, stackTrace)
        { }
    }
}
