/*
 * Holds one record block's type, record size, count, offset and raw record bytes, and slices out
 * single fixed-size records on demand.
 */
namespace TachoFile.Raw;

/// <summary>Losslessly decoded VU record block.</summary>
public sealed record RawVuRecordBlock
{
    public required byte RecordType { get; init; }
    public required int RecordSize { get; init; }
    public required int RecordCount { get; init; }
    public required int Offset { get; init; }
    public required System.ReadOnlyMemory<byte> Records { get; init; }

    /// <summary>Zero-copy window onto the i-th raw record. Out-of-range index returns empty.</summary>
    public System.ReadOnlyMemory<byte> Record(int i)
    {
        // A non-positive size would place every record at start zero or before it, so it yields
        // empty instead of slicing.
        if (this.RecordSize <= 0 || i < 0)
        {
            return System.ReadOnlyMemory<byte>.Empty;
        }

        var start = i * this.RecordSize;
        if (start >= this.Records.Length)
        {
            return System.ReadOnlyMemory<byte>.Empty;
        }

        // A trailing partial record is clipped: size 10 over 25 bytes gives index 2 a slice of 5
        // bytes.
        var length = System.Math.Min(this.RecordSize, this.Records.Length - start);
        return this.Records.Slice(start, length);
    }
}
