using System;
using System.Collections.Generic;
using System.Data;

namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// The parameters of a command.
    /// </summary>
    public interface IRtMySqlParameterCollection : IEnumerable<IRtMySqlParameter>
    {
        IRtMySqlParameter Add(string parameterName, DbType dbType);
        int Add(object value);
        IRtMySqlParameter Add<T>(T parameter);
        IRtMySqlParameter Add(string parameterName, int mySqlDbType);
        IRtMySqlParameter Add(string parameterName, int mySqlDbType, int size);
        void AddRange(Array values);
        IRtMySqlParameter AddWithValue(string parameterName, object value);
        bool Contains(object value);
        bool Contains(string value);
        void CopyTo(Array array, int index);
        void Clear();
        int IndexOf(object value);
        int IndexOf(string parameterName);
        void Insert(int index, object value);
        bool IsFixedSize { get; }
        bool IsReadOnly { get; }
        bool IsSynchronized { get; }
        void Remove(object value);
        void RemoveAt(int index);
        void RemoveAt(string parameterName);
        int Count { get; }
        object SyncRoot { get; }
        IRtMySqlParameter this[int index] { get; set; }
        IRtMySqlParameter this[string name] { get; set; }
    }
}
