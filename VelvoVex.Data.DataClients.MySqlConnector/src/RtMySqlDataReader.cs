using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// Wraps a MySqlDataReader. Each getter ending in N returns null for a NULL column and otherwise
/// reads the column as its plain getter does.
/// </summary>
public class RtMySqlDataReader(MySqlDataReader reader) : IRtMySqlDataReader
{
    private readonly MySqlDataReader _r = reader;

    public int FieldCount => _r.FieldCount;
    public object this[int i] => _r[i];
    public bool Read() => _r.Read();
    public void Close() => _r.Close();
    public void Dispose() => _r.Dispose();
    public bool IsDBNull(int i) => _r.IsDBNull(i);
    public string GetName(int i) => _r.GetName(i);
    public Type GetFieldType(int i) => _r.GetFieldType(i);
    public object GetValue(int i) => _r.GetValue(i);
    public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        => _r.GetBytes(i, fieldOffset, buffer, bufferOffset, length);

    /// <summary>
    /// A column that is not text (a number or a date, say) is read as its value's text, as the
    /// callers expect; the driver itself only reads text columns as strings.
    /// </summary>
    public string GetString(int i)
        => _r.GetValue(i) is var v && v is not string && v is not DBNull ? v.ToString() : _r.GetString(i);
    public bool GetBoolean(int i) => _r.GetBoolean(i);
    public byte GetByte(int i) => _r.GetByte(i);
    public sbyte GetSByte(int i) => _r.GetSByte(i);
    public short GetInt16(int i) => _r.GetInt16(i);
    public ushort GetUInt16(int i) => _r.GetUInt16(i);
    public int GetInt32(int i) => _r.GetInt32(i);
    public uint GetUInt32(int i) => _r.GetUInt32(i);
    public long GetInt64(int i) => _r.GetInt64(i);
    public ulong GetUInt64(int i) => _r.GetUInt64(i);
    public float GetFloat(int i) => _r.GetFloat(i);
    public double GetDouble(int i) => _r.GetDouble(i);
    public decimal GetDecimal(int i) => _r.GetDecimal(i);
    public DateTime GetDateTime(int i) => _r.GetDateTime(i);
    public byte[] GetBlob(int i) => (byte[])_r.GetValue(i);
    /// <summary>
    /// A date read as text (callers CAST it AS CHAR, which keeps a zero date) is taken from its
    /// "yyyy-MM-dd HH:mm:ss" numbers, as the driver does for a date column. The driver refuses a
    /// zero date of a date column, which is read as no valid date.
    /// </summary>
    public IRtMySqlDateTime GetMySqlDateTime(int i)
    {
        try
        {
            return new RtMySqlDateTime(_r.GetValue(i) is string s
                && s.Split('-', ' ', ':', '.').Select(int.Parse).Concat(new int[6]).ToArray() is var p
                ? new MySqlDateTime(p[0], p[1], p[2], p[3], p[4], p[5], 0) : _r.GetMySqlDateTime(i));
        }
        catch (InvalidCastException) when (_r.GetFieldType(i) == typeof(DateTime))
        {
            return new RtMySqlDateTime(new MySqlDateTime());
        }
    }

    public string GetStringN(int i) => _r.IsDBNull(i) ? null : _r.GetString(i);
    public bool? GetBooleanN(int i) => _r.IsDBNull(i) ? null : _r.GetBoolean(i);
    public byte? GetByteN(int i) => _r.IsDBNull(i) ? null : _r.GetByte(i);
    public sbyte? GetSByteN(int i) => _r.IsDBNull(i) ? null : _r.GetSByte(i);
    public short? GetInt16N(int i) => _r.IsDBNull(i) ? null : _r.GetInt16(i);
    public int? GetInt32N(int i) => _r.IsDBNull(i) ? null : _r.GetInt32(i);
    public uint? GetUInt32N(int i) => _r.IsDBNull(i) ? null : _r.GetUInt32(i);
    public long? GetInt64N(int i) => _r.IsDBNull(i) ? null : _r.GetInt64(i);
    public ulong? GetUInt64N(int i) => _r.IsDBNull(i) ? null : _r.GetUInt64(i);
    public float? GetFloatN(int i) => _r.IsDBNull(i) ? null : _r.GetFloat(i);
    public double? GetDoubleN(int i) => _r.IsDBNull(i) ? null : _r.GetDouble(i);
    public decimal? GetDecimalN(int i) => _r.IsDBNull(i) ? null : _r.GetDecimal(i);
    public DateTime? GetDateTimeN(int i) => _r.IsDBNull(i) ? null : _r.GetDateTime(i);
    public byte[] GetBlobN(int i) => _r.IsDBNull(i) ? null : GetBlob(i);
}
