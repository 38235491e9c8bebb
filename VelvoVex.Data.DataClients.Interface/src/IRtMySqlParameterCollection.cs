/*
 * Holds the parameters of one command: add one by name and value, count them, enumerate them, or
 * get and replace one by position.
 */
using System.Collections.Generic;

namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// The parameters of a command.
    /// </summary>
    public interface IRtMySqlParameterCollection : IEnumerable<IRtMySqlParameter>
    {
        IRtMySqlParameter AddWithValue(string parameterName, object value);
        int Count { get; }
        IRtMySqlParameter this[int index] { get; set; }
    }
}
