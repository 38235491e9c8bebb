/*
 * Wraps a MySqlParameterCollection behind IRtMySqlParameterCollection and forwards each call to
 * it. Methods that return a parameter wrap the driver's MySqlParameter in a new RtMySqlParameter
 * on every call. Methods that accept one unwrap it through InternalParameter. The driver
 * collection therefore stays the only store, and wrappers are never cached. Object-typed overloads
 * pass their argument through unchanged and leave it to the driver to decide what it accepts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

public class RtMySqlParameterCollection(MySqlParameterCollection mySqlParameterCollection) : IRtMySqlParameterCollection
{
    private readonly MySqlParameterCollection _mySqlParameterCollection = mySqlParameterCollection;
    
    public IRtMySqlParameter Add(string parameterName, System.Data.DbType dbType)
        => new RtMySqlParameter(_mySqlParameterCollection.Add(parameterName, dbType));

    public int Add(object value)
        => _mySqlParameterCollection.Add(value);

    /// <summary>
    /// Accepts any T but only succeeds for an IRtMySqlParameter. The wrapped driver parameter is
    /// added, and the returned wrapper is a new one, not the argument itself. Anything else,
    /// including null, raises InvalidCastException.
    /// </summary>
    public IRtMySqlParameter Add<T>(T parameter)
    {
        if (parameter is IRtMySqlParameter parameter1)
            return new RtMySqlParameter(_mySqlParameterCollection.Add(parameter1.InternalParameter<MySqlParameter>()));
        throw new InvalidCastException();
    }

    /// <summary>
    /// Casts the int type code to MySqlDbType without a range check, matching the int-based
    /// MySqlDbType property on RtMySqlParameter.
    /// </summary>
    public IRtMySqlParameter Add(string parameterName, int mySqlDbType)
        => new RtMySqlParameter(_mySqlParameterCollection.Add(parameterName, (MySqlDbType) mySqlDbType));

    public IRtMySqlParameter Add(string parameterName, int mySqlDbType, int size)
        => new RtMySqlParameter(_mySqlParameterCollection.Add(parameterName, (MySqlDbType)mySqlDbType, size));

    public void AddRange(Array values)
        => _mySqlParameterCollection.AddRange(values);

    public IRtMySqlParameter AddWithValue(string parameterName, object value)
        => new RtMySqlParameter(_mySqlParameterCollection.AddWithValue(parameterName, value));

    public bool Contains(object value)
        => _mySqlParameterCollection.Contains(value);

    public bool Contains(string value)
        => _mySqlParameterCollection.Contains(value);

    public void CopyTo(Array array, int index)
        => _mySqlParameterCollection.CopyTo(array, index);

    public void Clear()
        => _mySqlParameterCollection.Clear();

    /// <summary>
    /// Delegates to the explicit generic enumerator, so non-generic enumeration also yields wrapped
    /// parameters rather than raw MySqlParameter objects.
    /// </summary>
    public IEnumerator GetEnumerator()
        => ((IEnumerable<IRtMySqlParameter>)this).GetEnumerator();

    /// <summary>
    /// Cast and Select are lazy, so each item is wrapped when enumeration reaches it, and every
    /// pass makes new wrappers. Comparing items by reference across two passes will not find
    /// matches.
    /// </summary>
    IEnumerator<IRtMySqlParameter> IEnumerable<IRtMySqlParameter>.GetEnumerator()
        => _mySqlParameterCollection.Cast<MySqlParameter>()
            .Select(p => (IRtMySqlParameter)new RtMySqlParameter(p))
            .GetEnumerator();

    public int IndexOf(object value)
        => _mySqlParameterCollection.IndexOf(value);

    public int IndexOf(string parameterName)
        => _mySqlParameterCollection.IndexOf(parameterName);

    public void Insert(int index, object value)
        => _mySqlParameterCollection.Insert(index, value);

    public bool IsFixedSize => _mySqlParameterCollection.IsFixedSize;

    public bool IsReadOnly => _mySqlParameterCollection.IsReadOnly;

    public bool IsSynchronized
        => _mySqlParameterCollection.IsSynchronized;

    public void Remove(object value)
        => _mySqlParameterCollection.Remove(value);

    public void RemoveAt(int index)
        => _mySqlParameterCollection.RemoveAt(index);

    public void RemoveAt(string parameterName)
        => _mySqlParameterCollection.RemoveAt(parameterName);

    public int Count => _mySqlParameterCollection.Count;

    public object SyncRoot => _mySqlParameterCollection.SyncRoot;

    /// <summary>
    /// The getter wraps on every read, so two reads of the same index return different wrappers
    /// over one driver parameter. The setter unwraps through InternalParameter, and a null value
    /// throws before anything reaches the driver.
    /// </summary>
    public IRtMySqlParameter this[int index]
    {
        get => new RtMySqlParameter(_mySqlParameterCollection[index]);
        set => _mySqlParameterCollection[index] = value.InternalParameter<MySqlParameter>();
    }

    /// <summary>
    /// Behaves like the integer indexer, wrapping on read and unwrapping on write, but looks
    /// parameters up by name.
    /// </summary>
    public IRtMySqlParameter this[string name]
    {
        get => new RtMySqlParameter(_mySqlParameterCollection[name]);
        set => _mySqlParameterCollection[name] = value.InternalParameter<MySqlParameter>();
    }
}
