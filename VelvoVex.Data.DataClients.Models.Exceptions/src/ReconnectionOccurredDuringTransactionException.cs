/*
 * Plain exception with the three conventional constructors; it derives from Exception directly, so
 * handlers catching MySqlExceptionBase do not catch it and it has none of those flags.
 */
using System;

namespace VelvoVex.Data.DataClients.Models.Exceptions
{
    public class ReconnectionOccurredDuringTransactionException : Exception
    {
        public ReconnectionOccurredDuringTransactionException()
        {
        }

        public ReconnectionOccurredDuringTransactionException(string message)
            : base(message)
        {
        }

        public ReconnectionOccurredDuringTransactionException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
