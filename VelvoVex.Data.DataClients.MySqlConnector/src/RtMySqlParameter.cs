/*
 * Wraps a MySqlConnector MySqlParameter behind the IRtMySqlParameter interface, so callers can
 * build and read parameters without referencing the driver's types. Every constructor ends at the
 * primary constructor, which stores the wrapped parameter. Every property reads or writes straight
 * through to that parameter, so the wrapper keeps no state of its own. Callers that need the
 * driver object get it back through InternalParameter.
 */
using System.Data;
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

public class RtMySqlParameter(MySqlParameter mySqlParameter) : IRtMySqlParameter
{
    private readonly MySqlParameter _mySqlParameter = mySqlParameter;
    
    /// <summary>
    /// Casts with "as", so asking for a type the wrapped parameter is not yields null instead of
    /// throwing. The collection wrapper calls this with MySqlParameter to unwrap parameters.
    /// </summary>
    public T InternalParameter<T>() where T : class
        => _mySqlParameter as T;

    /// <summary>
    /// Resolves to the (string, object) constructor, so a real MySqlParameter is still created,
    /// with a null name and value, and the properties have an object to forward to.
    /// </summary>
    public RtMySqlParameter() : this(null, null)
    {
    }

    public RtMySqlParameter(string name, object value)
        : this(new MySqlParameter(name, value))
    {
    }

    /// <summary>
    /// Together with the next two constructors this forms a chain. A missing size becomes 0 and a
    /// missing source column becomes an empty string before the MySqlParameter is built.
    /// </summary>
    public RtMySqlParameter(string name, MySqlDbType mySqlDbType)
        : this(name, mySqlDbType, 0)
    {
    }

    public RtMySqlParameter(string name, MySqlDbType mySqlDbType, int size)
        : this(name, mySqlDbType, size, "")
    {
    }

    public RtMySqlParameter(string name, MySqlDbType mySqlDbType, int size, string sourceColumn)
        : this(new MySqlParameter(name, mySqlDbType, size, sourceColumn))
    {
    }

    /// <summary>
    /// Builds the parameter through the four-argument chain first. It then assigns the remaining
    /// settings through this class's own properties, which write to the wrapped parameter, so Value
    /// is set after the type and size are in place.
    /// </summary>
    public RtMySqlParameter(string name, MySqlDbType mySqlDbType, int size, ParameterDirection direction, bool isNullable,
        byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value)
        : this(name, mySqlDbType, size, sourceColumn)
    {
        Direction = direction;
        IsNullable = isNullable;
        Precision = precision;
        Scale = scale;
        SourceVersion = sourceVersion;
        Value = value;
    }

    public DbType DbType
    {
        get => _mySqlParameter.DbType;
        set => _mySqlParameter.DbType = value;
    }

    /// <summary>
    /// Exposes the driver's MySqlDbType enum as a plain int, so the interface needs no
    /// MySqlConnector type. The setter casts any int back without checking that it is a defined
    /// member.
    /// </summary>
    public int MySqlDbType
    {
        get => (int)_mySqlParameter.MySqlDbType;
        set => _mySqlParameter.MySqlDbType = (MySqlDbType)value;
    }

    public ParameterDirection Direction
    {
        get => _mySqlParameter.Direction;
        set => _mySqlParameter.Direction = value;
    }

    public bool IsNullable
    {
        get => _mySqlParameter.IsNullable;
        set => _mySqlParameter.IsNullable = value;
    }

    public byte Precision
    {
        get => _mySqlParameter.Precision;
        set => _mySqlParameter.Precision = value;
    }

    public byte Scale
    {
        get => _mySqlParameter.Scale;
        set => _mySqlParameter.Scale = value;
    }

    public string ParameterName
    {
        get => _mySqlParameter.ParameterName;
        set => _mySqlParameter.ParameterName = value;
    }

    public int Size
    {
        get => _mySqlParameter.Size;
        set => _mySqlParameter.Size = value;
    }

    public string SourceColumn
    {
        get => _mySqlParameter.SourceColumn;
        set => _mySqlParameter.SourceColumn = value;
    }

    public bool SourceColumnNullMapping
    {
        get => _mySqlParameter.SourceColumnNullMapping;
        set => _mySqlParameter.SourceColumnNullMapping = value;
    }

    public DataRowVersion SourceVersion
    {
        get => _mySqlParameter.SourceVersion;
        set => _mySqlParameter.SourceVersion = value;
    }

    public object Value
    {
        get => _mySqlParameter.Value;
        set => _mySqlParameter.Value = value;
    }

    public void ResetDbType()
        => _mySqlParameter.ResetDbType();

    /// <summary>
    /// Creates a new wrapper around the same MySqlParameter instance, so a change made through
    /// either wrapper affects the one shared driver parameter.
    /// </summary>
    public IRtMySqlParameter Clone()
        => new RtMySqlParameter(_mySqlParameter);
}
