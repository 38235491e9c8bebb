/*
 * Reads two 2-byte pointers from the head of the payload, then treats the remaining bytes as a
 * circular buffer. Starting at the oldest pointer, it follows a chain of variable-length daily
 * records, stepping forward by each record's own length, and stops after decoding the record at
 * the newest pointer. Each record is copied out with wraparound, so a record split across the
 * buffer end decodes as one contiguous span. A visited-offset set, length bounds and an iteration
 * cap stop malformed chains, and the records decoded up to that point are kept.
 */
using TachoFile.Model;
using TachoFile.Model.Card;
using TachoFile.Raw;

namespace TachoFile.Decoding;

/// <summary>
/// Decodes the card cyclic activity buffer: a pair of oldest/newest record
/// pointers followed by a circular buffer of variable-length daily activity
/// records, walked from the oldest to the newest record.
/// </summary>
internal static class CardCyclicActivityDecoder
{
    /// <summary>
    /// Every loop pass either adds one record or breaks, so the record count reaching this value
    /// after the loop shows that the cap ended the walk.
    /// </summary>
    private const int MaxDailyRecords = 400;
    /// <summary>
    /// Matches the fixed fields read below: 4 length bytes, a 4-byte date, a 2-byte presence
    /// counter and a 2-byte distance.
    /// </summary>
    private const int MinRecordLength = 12;

    internal static CardDriverActivity Decode(ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics)
    {
        var reader = new TachoSpanReader(payload);

        uint oldestPointer;
        uint newestPointer;
        try
        {
            oldestPointer = reader.ReadUInt(2);
            newestPointer = reader.ReadUInt(2);
        }
        catch (TachoTruncatedException)
        {
            diagnostics.Add(new TachoDiagnostic(
                DiagnosticSeverity.Warning,
                DiagnosticCode.TruncatedBlock,
                $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) truncated before its cyclic-buffer pointers could be read.",
                offset: ef.Offset,
                fid: ef.Fid,
                blockType: (byte)ef.BlockType));
            // Callers get null here rather than an empty activity, so they must check for it.
            return null!;
        }

        // Pointer values are offsets into the buffer that follows the two pointer fields, not into
        // the whole payload.
        var data = payload[4..];
        var length = data.Length;
        if (length <= 0)
        {
            return new CardDriverActivity(Array.Empty<CardActivityDailyRecord>());
        }

        var daily = new List<CardActivityDailyRecord>();
        var visited = new HashSet<int>();
        // Reducing modulo the buffer length keeps out-of-range pointers inside the buffer; for
        // example, with a length of 100, a pointer of 130 becomes 30.
        var pointer = (int)(oldestPointer % (uint)length);
        var newest = (int)(newestPointer % (uint)length);

        for (var iteration = 0; iteration < MaxDailyRecords; iteration++)
        {
            // Returning to an offset that was already decoded means the length chain has looped
            // without reaching the newest record.
            if (!visited.Add(pointer))
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.MalformedCyclicBuffer,
                    $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) cyclic buffer pointer loop detected at buffer offset {pointer}.",
                    offset: ef.Offset,
                    fid: ef.Fid,
                    blockType: (byte)ef.BlockType));
                break;
            }

            // The big-endian record length sits at bytes 2–3 of the record and is read with
            // wraparound. At pointer = length - 3 it comes from data[length - 1] and data[0].
            var recordLength = (data[(pointer + 2) % length] << 8) | data[(pointer + 3) % length];
            // A length above the buffer size would make the copy below wrap around and read some
            // bytes twice.
            if (recordLength < MinRecordLength || recordLength > length)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.MalformedCyclicBuffer,
                    $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) cyclic buffer record length {recordLength} at offset {pointer} is outside [{MinRecordLength},{length}].",
                    offset: ef.Offset,
                    fid: ef.Fid,
                    blockType: (byte)ef.BlockType));
                break;
            }

            var record = new byte[recordLength];
            for (var i = 0; i < recordLength; i++)
            {
                record[i] = data[(pointer + i) % length];
            }

            var recordReader = new TachoSpanReader(record);
            try
            {
                recordReader.Skip(4); // previousRecordLength + recordLength (already known)
                var date = recordReader.ReadTimeReal();
                // The BCD digits are decoded in pairs, so bytes 0x01 0x23 give 123.
                var dayPresenceCounter = (ushort)CardBcdHelper.DecodeBcdUInt(recordReader.ReadBytes(2));
                var distance = (ushort)recordReader.ReadUInt(2);
                var activityChanges = new List<ActivityChange>();
                // A lone trailing byte is left unread.
                while (recordReader.Remaining >= 2)
                {
                    activityChanges.Add(recordReader.ReadActivityChange());
                }

                daily.Add(new CardActivityDailyRecord(date, dayPresenceCounter, distance, activityChanges));
            }
            catch (TachoTruncatedException)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) daily record at buffer offset {pointer} truncated mid-decode.",
                    offset: ef.Offset,
                    fid: ef.Fid,
                    blockType: (byte)ef.BlockType));
                break;
            }

            // This check runs after the decode so that the newest record is included in the
            // result.
            if (pointer == newest)
            {
                break;
            }

            // The next record starts right after this one, wrapping at the buffer end. For
            // example, with length 100, pointer 90 and record length 20, the next pointer is 10.
            pointer = (pointer + recordLength) % length;
        }

        if (daily.Count >= MaxDailyRecords)
        {
            diagnostics.Add(new TachoDiagnostic(
                DiagnosticSeverity.Warning,
                DiagnosticCode.MalformedCyclicBuffer,
                $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) cyclic buffer exceeded the {MaxDailyRecords}-record guard without reaching the newest pointer.",
                offset: ef.Offset,
                fid: ef.Fid,
                blockType: (byte)ef.BlockType));
        }

        return new CardDriverActivity(daily);
    }
}
