/*
 * Defines the row reader that ISql.Exec returns. SelectList calls Read in a while loop and pulls
 * each column by its zero-based position in the SELECT list. The reader is IDisposable, and
 * SelectList holds it in a using block for the whole read.
 */
using System;

namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// Forward-only reader over a query result. The getters ending in N return null for a NULL
    /// column; the others read the column as its type.
    /// </summary>
    public interface IRtMySqlDataReader : IDisposable
    {
        int FieldCount { get; }
        object this[int i] { get; }
        bool Read();
        void Close();
        bool IsDBNull(int i);
        string GetName(int i);
        Type GetFieldType(int i);
        object GetValue(int i);
        long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length);

        string GetString(int ord);
        bool GetBoolean(int ord);
        byte GetByte(int i);
        sbyte GetSByte(int i);
        short GetInt16(int i);
        ushort GetUInt16(int i);
        int GetInt32(int ord);
        uint GetUInt32(int i);
        long GetInt64(int ord);
        ulong GetUInt64(int i);
        float GetFloat(int i);
        double GetDouble(int i);
        decimal GetDecimal(int i);
        DateTime GetDateTime(int ord);
        byte[] GetBlob(int i);
        IRtMySqlDateTime GetMySqlDateTime(int i);

        /// <summary>
        /// string and byte[] can already hold null, so GetStringN and GetBlobN have the same return
        /// types as GetString and GetBlob. Only the name marks how they handle a NULL column.
        /// </summary>
        string GetStringN(int i);
        bool? GetBooleanN(int i);
        byte? GetByteN(int ord);
        sbyte? GetSByteN(int i);
        short? GetInt16N(int i);
        int? GetInt32N(int ord);
        uint? GetUInt32N(int i);
        long? GetInt64N(int i);
        ulong? GetUInt64N(int i);
        float? GetFloatN(int i);
        double? GetDoubleN(int i);
        decimal? GetDecimalN(int i);
        DateTime? GetDateTimeN(int ord);
        byte[] GetBlobN(int i);
    }
}
