using TachoFile.Raw;

namespace TachoFile.Decoding;

/// <summary>
/// Shared driver for the many card files that are just "a rad-block header
/// followed by N fixed-size records" arrays. Centralizes the repeatedly
/// duplicated physical-order loop, the unused-slot skip, and the
/// truncation/trailing diagnostics (one copy, definite/diagnosable paths).
/// </summary>
internal static class CardArrayDecoder
{
    /// <summary>
    /// Decodes a linear array of <paramref name="recordSize"/>-byte records, stopping at
    /// a partial tail (truncation) and reporting leftover trailing bytes. A record slot
    /// is skipped, not decoded, when the byte at
    /// <paramref name="unusedProbeSkip"/> within the slot is zero across
    /// <paramref name="unusedProbeLength"/> bytes — the tachograph spec's "unused slot"
    /// sentinel for records that haven't been written yet.
    /// </summary>
    internal static List<T> DecodeArray<T>(
        ReadOnlySpan<byte> payload,
        int headerBytes,
        int recordSize,
        int unusedProbeSkip,
        int unusedProbeLength,
        CardRecordReader<T> decodeRecord,
        RawCardEf ef,
        List<TachoDiagnostic> diagnostics)
    {
        var items = new List<T>();
        var reader = new TachoSpanReader(payload);

        // A zero header size skips the length check, so decoding starts at the first byte.
        if (headerBytes > 0)
        {
            // A payload shorter than its header yields an empty list and one truncation warning,
            // with no record attempted.
            if (reader.Remaining < headerBytes)
            {
                AddTruncated(ef, diagnostics);
                return items;
            }

            reader.Skip(headerBytes);
        }

        // Only whole slots are decoded; a shorter tail falls through to the trailing-byte report
        // below.
        while (reader.Remaining >= recordSize)
        {
            // The whole slot is skipped so the reader stays on the next slot boundary.
            if (reader.PeekZeroRange(unusedProbeSkip, unusedProbeLength))
            {
                reader.Skip(recordSize);
                continue;
            }

            try
            {
                // Later slots are found only by the reader's position, so decodeRecord has to
                // advance it by exactly one slot.
                items.Add(decodeRecord(ref reader));
            }
            catch (TachoTruncatedException)
            {
                // Records decoded before the truncation are still returned.
                AddTruncated(ef, diagnostics);
                return items;
            }
        }

        // Leftover bytes are reported as Info rather than a warning, because every full record was
        // still read.
        if (reader.Remaining > 0)
        {
            AddTrailingMismatch(reader.Remaining, recordSize, ef, diagnostics);
        }

        return items;
    }

    /// <summary>
    /// Decodes a fixed-size ring/circular array: a <paramref name="headerBytes"/>-byte
    /// rad-block header followed by <c>N</c> = (payload length - header) /
    /// <paramref name="recordSize"/> slots. The header is a big-endian
    /// <b>slot index</b> pointing at the newest record; records are stored
    /// consecutively starting at slot 0.
    ///
    /// <para>The newest record is at physical slot <c>d</c>; logical order is
    /// oldest-first, i.e. slot <c>d + 1</c>, wrapping around to slot <c>0</c>
    /// after the final slot <c>N - 1</c>. This reordering is a safe no-op for a
    /// genuinely empty ring (every slot unused → nothing to decode either way),
    /// so it's applied unconditionally.</para>
    /// </summary>
    internal static List<T> DecodeRingArray<T>(
        ReadOnlySpan<byte> payload,
        int headerBytes,
        int recordSize,
        int unusedProbeSkip,
        int unusedProbeLength,
        CardRecordReader<T> decodeRecord,
        RawCardEf ef,
        List<TachoDiagnostic> diagnostics)
    {
        if (payload.Length < headerBytes)
        {
            // A payload shorter than its header yields an empty list, because the newest-record
            // pointer cannot be read.
            AddTruncated(ef, diagnostics);
            return new List<T>();
        }

        var headerReader = new TachoSpanReader(payload);
        // With no header, d is 0, so slot 1 is treated as the oldest record.
        var d = headerBytes > 0 ? headerReader.ReadUInt(headerBytes) : 0u;

        var body = payload[headerBytes..];
        var recordCount = body.Length / recordSize;
        // For example, a 35-byte body with 10-byte records gives 3 slots and 5 trailing bytes.
        var trailing = body.Length - (recordCount * recordSize);

        if (recordCount == 0)
        {
            // Nothing to reorder — fall back to the plain linear decode.
            return DecodeArray(
                payload,
                headerBytes,
                recordSize,
                unusedProbeSkip,
                unusedProbeLength,
                decodeRecord,
                ef,
                diagnostics);
        }

        // An out-of-range pointer cannot place the oldest record, so the slots are decoded in
        // stored order with a warning.
        if (d >= (uint)recordCount)
        {
            diagnostics.Add(new TachoDiagnostic(
                DiagnosticSeverity.Warning,
                DiagnosticCode.InvalidRingPointer,
                $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) newest-record pointer {d} is out of range for {recordCount} physical record(s); falling back to physical order.",
                offset: ef.Offset,
                fid: ef.Fid,
                blockType: (byte)ef.BlockType));

            return DecodeArray(
                payload,
                headerBytes,
                recordSize,
                unusedProbeSkip,
                unusedProbeLength,
                decodeRecord,
                ef,
                diagnostics);
        }

        var items = new List<T>(recordCount);
        // For example, with N = 5 and d = 2, slots are read in the order 3, 4, 0, 1, 2.
        var start = (int)((d + 1u) % (uint)recordCount);

        for (var i = 0; i < recordCount; i++)
        {
            var physicalIndex = (start + i) % recordCount;
            // Each slot gets its own reader over exactly recordSize bytes, so a decoder cannot
            // read into the neighbouring slot.
            var record = body.Slice(physicalIndex * recordSize, recordSize);
            var reader = new TachoSpanReader(record);

            // Unused slots are dropped without disturbing the order of the remaining records.
            if (reader.PeekZeroRange(unusedProbeSkip, unusedProbeLength))
            {
                continue;
            }

            try
            {
                items.Add(decodeRecord(ref reader));
            }
            catch (TachoTruncatedException)
            {
                // Should be unreachable (each record is exactly recordSize),
                // but follow the same contract as the linear decoder.
                AddTruncated(ef, diagnostics);
                break;
            }
        }

        // Trailing bytes are reported only after every whole slot has been decoded.
        if (trailing > 0)
        {
            AddTrailingMismatch(trailing, recordSize, ef, diagnostics);
        }

        return items;
    }

    private static void AddTruncated(RawCardEf ef, List<TachoDiagnostic> diagnostics)
        => diagnostics.Add(new TachoDiagnostic(
            DiagnosticSeverity.Warning,
            DiagnosticCode.TruncatedBlock,
            $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) truncated while decoding a record.",
            offset: ef.Offset,
            fid: ef.Fid,
            blockType: (byte)ef.BlockType));

    private static void AddTrailingMismatch(int trailingBytes, int recordSize, RawCardEf ef, List<TachoDiagnostic> diagnostics)
        => diagnostics.Add(new TachoDiagnostic(
            DiagnosticSeverity.Info,
            DiagnosticCode.RecordSizeMismatch,
            $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) has {trailingBytes} trailing byte(s) that don't form a full {recordSize}-byte record.",
            offset: ef.Offset,
            fid: ef.Fid,
            blockType: (byte)ef.BlockType));
}
