/*
 * Abstract base for the MySQL exception types: it stores the message and a separate stack-trace
 * string, wraps the message in a new inner Exception, and carries settable context fields plus
 * reconnect and reprepare flags that start false.
 */
using System;

namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public abstract class MySqlExceptionBase : Exception
    {
        /// <summary>
        /// These hide, not override, the Exception members, so an Exception-typed reference returns
        /// the runtime trace instead of this string.
        /// </summary>
        public string Message { get; private set; }
        public string StackTrace { get; private set; }
        public string LoggingErrorMessage { get; set; }
        public string CallingMethod { get; set; }
        public string TableName { get; set; }
        public string CompanyCode { get; set; }
        public string Additional { get; set; }
        public bool ReconnectionRequired { get; set; }
        public bool ReconnectionSucceeded { get; set; }
        public bool ReprepareRequired { get; set; }
        public MySqlExceptionBase() : base() { }
        public MySqlExceptionBase(string message, string stackTrace) : base(message, new Exception(message))
        {
            LoggingErrorMessage = null;
            Message = message;
            StackTrace = stackTrace;
        }
    }
}
