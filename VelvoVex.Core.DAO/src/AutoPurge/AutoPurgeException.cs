/*
 * Exception for auto-purge failures; the second constructor builds its message with string.Format
 * from a composite format and arguments.
 */
using System;

namespace VelvoVex.Core.DAO.AutoPurge
{
    public class AutoPurgeException : Exception
    {
        public AutoPurgeException(string message) : base(message)
        {
        }

        public AutoPurgeException(string format, params object[] args) 
            : base(string.Format(format, args))
        {
        }
    }
}
