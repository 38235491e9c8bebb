using System;

namespace TachoFile.Raw;

/// <summary>
/// A single statically-laid-out section inside a VU Gen1 TREP body (Appendix 2 section 3.4.3.1).
/// Unlike VU Gen2's self-describing <see cref="RawVuRecordBlock"/>, a Gen1 section carries no
/// per-section type byte: the enclosing TREP's fixed ordering and length are what identify it,
/// so the decoder knows the expected <see cref="Kind"/> and <see cref="RecordSize"/> up front.
/// </summary>
/// <param name="Kind">The semantic section identity implied by the enclosing TREP's ordering.</param>
/// <param name="Offset">Absolute offset of this section's first byte (its <c>Record_Nr</c> count, when present).</param>
/// <param name="RecordSize">
/// Width of one record in bytes as defined by Appendix 2 section 3.4.3.1 TREP 01-05. <c>0</c> means the
/// section is a single fixed-size singleton with no leading <c>Record_Nr</c> count.
/// </param>
/// <param name="RecordCount">Number of records declared by the section's <c>Record_Nr</c> bytes; <c>1</c> for a singleton.</param>
/// <param name="Payload">Either the bytes that followed the <c>Record_Nr</c> count, or <c>RecordCount * RecordSize</c> bytes of singleton data, exactly as they appear on the wire without a re-encoding pass.</param>
public sealed record RawVuG1Section
{
    public required VuG1SectionKind Kind { get; init; }
    public required int Offset { get; init; }
    public required int RecordSize { get; init; }
    /// <summary>
    /// Keeps the declared count even when Payload was cut short, so it can exceed the number of
    /// records actually present.
    /// </summary>
    public required int RecordCount { get; init; }
    public required ReadOnlyMemory<byte> Payload { get; init; }

    /// <summary>Returns the raw bytes of record <paramref name="i"/> (0-based), or an empty slice if out of range.</summary>
    public ReadOnlyMemory<byte> Record(int i)
    {
        // Singleton sections store RecordSize 0, so this always returns empty for them; use
        // Payload directly instead.
        if (RecordSize <= 0 || i < 0)
        {
            return ReadOnlyMemory<byte>.Empty;
        }

        int start = i * RecordSize;
        if (start >= Payload.Length)
        {
            return ReadOnlyMemory<byte>.Empty;
        }

        // After truncation the last record may be short. With RecordSize 31 and a 40-byte payload,
        // record 0 is 31 bytes, record 1 is 9 bytes and record 2 is empty.
        int length = Math.Min(RecordSize, Payload.Length - start);
        return Payload.Slice(start, length);
    }
}
