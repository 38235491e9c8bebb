/*
 * Byte-level record of one TrepId block with its offset, body bytes, and the RawVuRecordBlock and
 * RawVuG1Section lists kept alongside it.
 */
namespace TachoFile.Raw;

/// <summary>Byte-exact record/block model.</summary>
public sealed record RawVuTrep
{
    public required byte TrepId { get; init; }
    public required int Offset { get; init; }
    public required System.ReadOnlyMemory<byte> Body { get; init; }
    public required System.Collections.Generic.IReadOnlyList<RawVuRecordBlock> RecordBlocks { get; init; }
    public required System.Collections.Generic.IReadOnlyList<RawVuG1Section> Sections { get; init; }
}
