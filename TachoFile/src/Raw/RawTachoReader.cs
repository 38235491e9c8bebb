/*
 * Splits a tachograph download held in memory into raw, undecoded structures made of slices of the
 * input: Read sniffs the kind from the first two bytes, then hands the same buffer and one shared
 * diagnostics list to the card EF walker, the VU Gen1 TREP walker or the VU Gen2 TREP walker. Each
 * returned element stores a slice of the input plus its absolute offset, so later decoding works
 * on the original buffer. Malformed input is reported through diagnostics: each walker keeps what
 * it already decoded, then resyncs to a later 0x76 tag or stops. Every loop step moves forward and
 * iteration caps bound the walks, keeping the work linear in the input length.
 */
using System;
using System.Collections.Generic;

namespace TachoFile.Raw;

public static class RawTachoReader
{
    // Upper bounds on structural walking. Exceeding any of these is treated as a corrupt /
    // adversarial input: the walk stops and a warning is emitted, but everything already decoded
    // (and the overall bounded O(N) complexity) is preserved.
    private const int MaxCardBlocks = 200_000;
    /// <summary>
    /// Shared by the Gen1 and Gen2 outer TREP walks; each counts its own loop steps, resync steps
    /// included.
    /// </summary>
    private const int MaxTrepIterations = 100_000;
    /// <summary>
    /// Counted per TREP body: ReadVuGen2RecordBlocks starts its counter at zero on every call.
    /// </summary>
    private const int MaxRecordBlocksPerTrep = 200_000;
    private const int MaxG1TrepIterations = 100_000;

    /// <summary>
    /// Inclusive range of Gen2 record types the walker recognises; types outside it are still
    /// sliced by their declared sizes but draw an Info diagnostic.
    /// </summary>
    private const byte MinKnownRecordType = 0x01;
    private const byte MaxKnownRecordType = 0x24;
    /// <summary>
    /// TREP id whose body is a fixed two-byte value instead of record blocks; ReadVuGen2Treps
    /// special-cases it.
    /// </summary>
    private const byte DownloadInterfaceVersionTrepId = 0x00;

    /// <summary>
    /// Walks a driver card file as a back-to-back sequence of EFs, each a 5-byte header (2-byte
    /// big-endian FID, 1-byte block type, 2-byte big-endian length) followed by that many payload
    /// bytes. Each header yields one RawCardEf whose payload is a slice of data; the walk ends at
    /// end of input, at a truncated header or payload, or at the block cap, with a diagnostic for
    /// each early stop.
    /// </summary>
    private static IReadOnlyList<RawCardEf> ReadCardEfs(ReadOnlyMemory<byte> data, List<TachoDiagnostic> diagnostics)
    {
        ReadOnlySpan<byte> span = data.Span;
        var ef = new List<RawCardEf>();
        int offset = 0;
        int iterations = 0;

        while (offset < span.Length)
        {
            // The post-increment lets MaxCardBlocks + 1 steps run before this trips; entries
            // gathered so far are kept.
            if (iterations++ > MaxCardBlocks)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.UnexpectedBytes,
                    $"Exceeded maximum card block count ({MaxCardBlocks}); stopping walk.",
                    offset));
                break;
            }

            // Fewer than 5 bytes cannot hold an FID, type and length, so the tail is reported and
            // dropped rather than read out of range.
            if (offset + 5 > span.Length)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    "File ended before a full 5-byte EF header could be read.",
                    offset));
                break;
            }

            // Example: header bytes 05 01 00 00 0A give FID 0x0501, raw type 0x00 and length 10,
            // so the payload spans offset+5 up to offset+15.
            ushort fid = (ushort)((span[offset] << 8) | span[offset + 1]);
            byte rawType = span[offset + 2];
            int length = ReadBigEndian(span, offset + 3, 2);

            int payloadOffset = offset + 5;
            int remaining = span.Length - payloadOffset;
            // A declared length beyond the buffer is clamped to the bytes that remain; the partial
            // payload is still recorded before the walk stops below.
            bool truncated = length > remaining;
            int available = truncated ? Math.Max(remaining, 0) : length;
            ReadOnlyMemory<byte> payload = data.Slice(payloadOffset, available);
            // The raw type byte is cast without a range check, so unlisted values pass through as
            // unnamed enum values.
            var blockType = (CardBlockType)rawType;

            // In a card-to-card transfer each data block (Gen1, appendix 2 section 3.4.7.5, and
            // Gen2, section 3.4.10.5) carries the figure 3/5 certificate - the EF's CardSignature -
            // as its *immediately following* block, whose payload is that whole certificate. The two
            // are one logical unit (the signed data + its RSA signature), so attach the certificate
            // to the EF it signs rather than leaving it as an unrelated, unlabelled "block 0x07/0x08".
            // A signature block that does not directly follow a same-FID data block - e.g. the
            // simplified Gen1/Gen2 private-key export block - stays as its own element.
            RawCardEf? signedBy = null;
            var isSignatureBlock = blockType is CardBlockType.Gen1Signature or CardBlockType.Gen2Signature;
            if (isSignatureBlock && ef.Count > 0)
            {
                // Only the immediately preceding entry is a candidate: it must be a data block
                // (type 0 or Gen2Data), have the same FID, and have Generation 1 for a
                // Gen1Signature or 2 for a Gen2Signature.
                RawCardEf prev = ef[^1];
                int expectedGeneration = blockType == CardBlockType.Gen1Signature ? 1 : 2;
                if ((prev.BlockType is 0 or CardBlockType.Gen2Data)
                    && prev.Fid == fid
                    && prev.Generation == expectedGeneration)
                {
                    signedBy = prev;
                }
            }

            // The signature block is still added as its own entry; when paired, SignedData points
            // at the data EF it directly follows.
            var entry = new RawCardEf
            {
                Fid = fid,
                BlockType = blockType,
                Offset = offset,
                Payload = payload,
                SignedData = signedBy,
            };
            ef.Add(entry);

            // Truncation can only happen on the final bytes, so the walk ends here instead of
            // computing a next offset past the buffer.
            if (truncated)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    $"EF {fid:X4} (type {rawType:X2}) declared length {length} but only {available} bytes remained.",
                    offset,
                    fid,
                    rawType));
                break;
            }

            // Advances by header plus payload; with length 0 the step is still 5 bytes, so the
            // loop always moves forward.
            offset = payloadOffset + available;
        }

        return ef;
    }

    /// <summary>
    /// Classifies input by its first two bytes only: anything not starting with 0x76, including
    /// empty input, counts as a driver card; after a 0x76, a second byte of 0x01 gives VuGen1, 0x31
    /// gives VuGen2V2, and any other value or a missing second byte gives VuGen2. Example: 76 31
    /// returns VuGen2V2.
    /// </summary>
    public static TachoFileKind SniffKind(ReadOnlySpan<byte> data)
    {
        if (data.Length == 0 || data[0] != 0x76)
        {
            return TachoFileKind.DriverCard;
        }

        if (data.Length < 2)
        {
            return TachoFileKind.VuGen2;
        }

        return data[1] switch
        {
            0x01 => TachoFileKind.VuGen1,
            0x31 => TachoFileKind.VuGen2V2,
            _ => TachoFileKind.VuGen2,
        };
    }

    /// <summary>
    /// Rejects empty input with a single Error diagnostic, otherwise dispatches on SniffKind. The
    /// diagnostics list is created once and passed by reference to the chosen walker, so the
    /// returned Diagnostics holds every entry that walker added; CardEfs is filled only for driver
    /// cards and Treps only for VU files.
    /// </summary>
    public static RawTachoFile Read(ReadOnlyMemory<byte> data)
    {
        if (data.Length == 0)
        {
            return new RawTachoFile
            {
                Kind = TachoFileKind.DriverCard,
                Source = data,
                CardEfs = [],
                Treps = [],
                Diagnostics =
                [
                    new TachoDiagnostic(
                        DiagnosticSeverity.Error,
                        DiagnosticCode.EmptyFile,
                        "Input buffer was empty.",
                        0),
                ],
            };
        }

        var kind = SniffKind(data.Span);
        var diagnostics = new List<TachoDiagnostic>();

        // VuGen2 and VuGen2V2 both land in the default arm and share the Gen2 record-block walker.
        return kind switch
        {
            TachoFileKind.DriverCard => new RawTachoFile
            {
                Kind = kind,
                Source = data,
                CardEfs = ReadCardEfs(data, diagnostics),
                Treps = [],
                Diagnostics = diagnostics,
            },
            TachoFileKind.VuGen1 => new RawTachoFile
            {
                Kind = kind,
                Source = data,
                CardEfs = [],
                Treps = ReadVuGen1Treps(data, diagnostics),
                Diagnostics = diagnostics,
            },
            _ => new RawTachoFile
            {
                Kind = kind,
                Source = data,
                CardEfs = [],
                Treps = ReadVuGen2Treps(data, diagnostics),
                Diagnostics = diagnostics,
            },
        };
    }

    /// <summary>
    /// Decodes a big-endian unsigned integer using exactly <paramref name="length"/> bytes
    /// starting at <paramref name="offset"/> (VU Gen2 Count, NumberRecords, LengthOfRecord; DDD Data.Length).</summary>
    private static int ReadBigEndian(ReadOnlySpan<byte> span, int offset, int length)
    {
        // Shifts in one byte at a time, most significant first: bytes 01 2C give (0x01 << 8) |
        // 0x2C = 300. Every caller here passes 1 or 2 bytes, so the result stays within 0 to
        // 65535; callers must ensure offset + length lies inside span.
        int result = 0;
        for (int i = 0; i < length; i++)
        {
            result = (result << 8) | span[offset + i];
        }

        return result;
    }

    /// <summary>
    /// Finds the next <c>76</c> byte at or after <paramref name="from"/>, used to resync after
    /// unrecognized bytes inside a VU file (appendix 2 section 3.4.3.1's <c>76</c> Tag). Returns -1 if none remains.
    /// </summary>
    private static int ScanForTrepTag(ReadOnlySpan<byte> span, int from)
    {
        // Matches the tag byte alone, without looking at the id byte after it, unlike
        // ResyncToKnownG1Trep.
        for (int i = from; i < span.Length; i++)
        {
            if (span[i] == 0x76)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Walks a VU Gen1 download as TREPs of a 0x76 tag, a 1-byte id and a body whose shape comes
    /// from G1TrepLayouts instead of length fields. Known ids are read section by section with
    /// ReadVuG1Sections; unknown ids and stray bytes are skipped by resyncing to the next 0x76
    /// followed by a known id. Gen1 TREPs carry their data in Sections and leave RecordBlocks
    /// empty.
    /// </summary>
    private static IReadOnlyList<RawVuTrep> ReadVuGen1Treps(ReadOnlyMemory<byte> data, List<TachoDiagnostic> diagnostics)
    {
        ReadOnlySpan<byte> span = data.Span;
        var treps = new List<RawVuTrep>();
        int offset = 0;
        int iterations = 0;

        while (offset < span.Length)
        {
            if (iterations++ > MaxTrepIterations)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.UnexpectedBytes,
                    $"Exceeded maximum TREP count ({MaxTrepIterations}); stopping walk.",
                    offset));
                break;
            }

            // Both tag and id are needed before dispatch; a single trailing byte ends the walk.
            if (offset + 2 > span.Length)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    "File ended before a full 2-byte TREP tag could be read.",
                    offset));
                break;
            }

            if (span[offset] != 0x76)
            {
                // Resync starts at the current offset, which holds a byte other than 0x76, so any
                // match lies strictly later and the loop advances; with no candidate the offset
                // becomes span.Length.
                var (newOffset, resynced) = ResyncToKnownG1Trep(span, offset);
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.UnexpectedBytes,
                    "Expected VU Gen1 TREP tag 0x76 but found other bytes; resyncing.",
                    offset,
                    null,
                    span[offset]));
                offset = newOffset;
                if (!resynced)
                {
                    break;
                }

                continue;
            }

            byte trepId = span[offset + 1];
            int start = offset;

            // Without a layout the body length cannot be known, so the body is skipped; resync
            // starts after the tag and id so this same tag is not matched again.
            if (!G1TrepLayouts.TryGetValue(trepId, out var layout))
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.UnknownTrep,
                    $"VU Gen1 TREP id 0x{trepId:X2} has no known static layout; skipping.",
                    start,
                    null,
                    trepId));
                var (skipTo, resynced) = ResyncToKnownG1Trep(span, offset + 2);
                offset = skipTo;
                if (!resynced)
                {
                    break;
                }

                continue;
            }

            // end is where the last section stopped, either after the full layout or where a
            // section ran out of bytes; the body slice covers everything from just after the id
            // byte up to end.
            IReadOnlyList<RawVuG1Section> sections = ReadVuG1Sections(data, offset + 2, layout, diagnostics, out int end);
            treps.Add(new RawVuTrep
            {
                TrepId = trepId,
                Offset = start,
                Body = data.Slice(offset + 2, end - (offset + 2)),
                RecordBlocks = [],
                Sections = sections,
            });
            // No check here that a 0x76 follows; if the layout did not line up with the data, the
            // next iteration's tag check reports it and resyncs.
            offset = end;
        }

        return treps;
    }

    /// <summary>
    /// Reads one Gen1 TREP body following its known static layout (see <see cref="G1TrepLayouts"/>).
    /// Stops cleanly at the first unexpected byte - typically the <c>76</c> tag of the next TREP - or
    /// at end of data. Never throws.
    /// </summary>
    private static IReadOnlyList<RawVuG1Section> ReadVuG1Sections(
        ReadOnlyMemory<byte> data,
        int start,
        IReadOnlyList<G1LayoutEntry> layout,
        List<TachoDiagnostic> diagnostics,
        out int end)
    {
        ReadOnlySpan<byte> span = data.Span;
        var sections = new List<RawVuG1Section>();
        int offset = start;

        foreach ((int countByteLength, int recordLength, VuG1SectionKind kind) in layout)
        {
            // Singleton section: exactly recordLength bytes with no count prefix, stored with
            // RecordSize 0 and RecordCount 1, for example the two 194-byte certificates that open
            // TREP 0x01.
            if (countByteLength == 0)
            {
                int remaining = span.Length - offset;
                bool truncated = recordLength > remaining;
                int length = truncated ? Math.Max(remaining, 0) : recordLength;
                sections.Add(new RawVuG1Section
                {
                    Kind = kind,
                    Offset = offset,
                    RecordSize = 0,
                    RecordCount = 1,
                    Payload = data.Slice(offset, length),
                });
                offset += length;
                // After a short singleton the offset already sits at end of data, and the
                // remaining layout entries are abandoned.
                if (truncated)
                {
                    diagnostics.Add(new TachoDiagnostic(
                        DiagnosticSeverity.Warning,
                        DiagnosticCode.TruncatedBlock,
                        $"VU Gen1 section {kind} declared {recordLength} bytes but only {length} remained.",
                        offset - length));
                    break;
                }

                continue;
            }

            int sectionOffset = offset;
            int remainingForCount = span.Length - offset;
            // A count field cut off by end of file still yields an empty section of this kind so
            // its position is recorded, then the layout is abandoned.
            if (countByteLength > remainingForCount)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    $"VU Gen1 section {kind} count bytes truncated at end of file.",
                    offset));
                sections.Add(new RawVuG1Section
                {
                    Kind = kind,
                    Offset = sectionOffset,
                    RecordSize = recordLength,
                    RecordCount = 0,
                    Payload = ReadOnlyMemory<byte>.Empty,
                });
                offset = span.Length;
                break;
            }

            // The count is 1 or 2 bytes wide per the layout; for example TREP 0x04 count bytes 00
            // 03 with 64-byte records ask for 192 payload bytes.
            int count = ReadBigEndian(span, offset, countByteLength);
            offset += countByteLength;
            // Multiplied as long so the product cannot overflow before it is compared with the
            // bytes that remain.
            long wanted = (long)recordLength * count;
            int available = span.Length - offset;
            // A short payload keeps the bytes that exist while RecordCount still reports the
            // declared count, so the count can exceed Payload.Length / RecordSize.
            bool payloadTruncated = wanted > available;
            int payloadLength = payloadTruncated ? Math.Max(available, 0) : (int)wanted;
            sections.Add(new RawVuG1Section
            {
                Kind = kind,
                Offset = sectionOffset,
                RecordSize = recordLength,
                RecordCount = count,
                Payload = data.Slice(offset, payloadLength),
            });
            offset += payloadLength;
            if (payloadTruncated)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    $"VU Gen1 section {kind} declared {wanted} bytes ({count} × {recordLength}) but only {payloadLength} remained.",
                    sectionOffset));
                break;
            }
        }

        // end is the offset just past the last byte consumed, which the caller uses as the start
        // of the next TREP.
        end = offset;
        return sections;
    }

    /// <summary>
    /// Advances until the next <c>76</c> tag immediately followed by a known Gen1 TREP id.
    /// Returns <c>span.Length</c> if no further candidate exists.
    /// </summary>
    private static (int Offset, bool Resynced) ResyncToKnownG1Trep(ReadOnlySpan<byte> span, int from)
    {
        // Each candidate needs two bytes, so a 0x76 in the final byte is never returned; the id
        // must also be a key of G1TrepLayouts, which is stricter than a bare tag scan.
        for (int i = from; i + 1 < span.Length; i++)
        {
            if (span[i] == 0x76 && G1TrepLayouts.ContainsKey(span[i + 1]))
            {
                return (i, true);
            }
        }

        // Returning span.Length with false lets callers move their offset to the end and stop.
        return (span.Length, false);
    }

    /// <summary>
    /// Walks a VU Gen2 download as TREPs of a 0x76 tag, a 1-byte id and a body of self-describing
    /// record blocks, or for id 0x00 a fixed two-byte value. Bytes other than a tag between TREPs
    /// are reported and skipped to the next 0x76 of any id. Gen2 TREPs leave Sections empty.
    /// </summary>
    private static IReadOnlyList<RawVuTrep> ReadVuGen2Treps(ReadOnlyMemory<byte> data, List<TachoDiagnostic> diagnostics)
    {
        ReadOnlySpan<byte> span = data.Span;
        var treps = new List<RawVuTrep>();
        int offset = 0;
        int iterations = 0;

        while (offset < span.Length)
        {
            if (iterations++ > MaxTrepIterations)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.UnexpectedBytes,
                    $"Exceeded maximum TREP count ({MaxTrepIterations}); stopping walk.",
                    offset));
                break;
            }

            // Resync scans from the next byte, so at least one byte is consumed; with no further
            // tag the remaining bytes are left unread and the walk ends.
            if (span[offset] != 0x76)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.UnexpectedBytes,
                    "Expected VU TREP tag 0x76 but found other bytes; resyncing.",
                    offset,
                    null,
                    span[offset]));
                int next = ScanForTrepTag(span, offset + 1);
                if (next < 0)
                {
                    break;
                }

                offset = next;
                continue;
            }

            if (offset + 1 >= span.Length)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    "File ended after the TREP tag byte, before the id byte.",
                    offset));
                break;
            }

            byte id = span[offset + 1];
            int start = offset;
            int header = offset + 2;

            // PP.1.4.4.2 (76 00): a 2-byte fixed-value TREP with no Count or Data.Length fields.
            if (id == DownloadInterfaceVersionTrepId)
            {
                int available = span.Length - header;
                // Takes up to two bytes; with one byte left the body is that single byte and a
                // warning is added, but the TREP is still recorded.
                int length = available >= 2 ? 2 : Math.Max(available, 0);
                if (available < 2)
                {
                    diagnostics.Add(new TachoDiagnostic(
                        DiagnosticSeverity.Warning,
                        DiagnosticCode.TruncatedBlock,
                        "DownloadInterfaceVersion TREP (76 00) expected 2 value bytes but file ended early.",
                        start,
                        null,
                        id));
                }

                treps.Add(new RawVuTrep
                {
                    TrepId = id,
                    Offset = start,
                    Body = data.Slice(header, length),
                    RecordBlocks = [],
                    Sections = [],
                });
                offset = header + length;
                continue;
            }

            // The record-block reader never returns an end below header, so the offset advances at
            // least past the tag and id on every step.
            IReadOnlyList<RawVuRecordBlock> recordBlocks = ReadVuGen2RecordBlocks(data, header, diagnostics, out int end);
            treps.Add(new RawVuTrep
            {
                TrepId = id,
                Offset = start,
                Body = data.Slice(header, end - header),
                RecordBlocks = recordBlocks,
                Sections = [],
            });
            offset = end;
        }

        return treps;
    }

    /// <summary>
    /// Reads the self-describing <c>NS.x.3.6</c> record blocks that make up a VU Gen2 TREP body.
    /// Stops cleanly at the next TREP tag (<c>76</c>) or at end of data. Never throws; malformed
    /// or truncated blocks are reported as diagnostics with whatever bytes remain preserved.
    /// </summary>
    private static IReadOnlyList<RawVuRecordBlock> ReadVuGen2RecordBlocks(
        ReadOnlyMemory<byte> data,
        int start,
        List<TachoDiagnostic> diagnostics,
        out int end)
    {
        ReadOnlySpan<byte> span = data.Span;
        var blocks = new List<RawVuRecordBlock>();
        int offset = start;
        int iterations = 0;

        while (offset < span.Length)
        {
            // A 0x76 in record-type position ends this TREP's body; known record types stop at
            // 0x24, so this byte is taken as the next TREP tag.
            if (span[offset] == 0x76)
            {
                break;
            }

            // After the cap the body is abandoned and the offset jumps to the next 0x76 or end of
            // data; alreadyReported suppresses ResyncOrEnd's own warning because one was just
            // added.
            if (iterations++ > MaxRecordBlocksPerTrep)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.UnexpectedBytes,
                    $"Exceeded maximum record block count ({MaxRecordBlocksPerTrep}) within a TREP; resyncing.",
                    offset));
                offset = ResyncOrEnd(span, offset, diagnostics, alreadyReported: true);
                break;
            }

            // Fewer than five bytes cannot form a type, size and count header, so they are
            // reported and marked consumed.
            if (offset + 5 > span.Length)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.UnexpectedBytes,
                    "Trailing bytes at end of file do not form a full VU record block header and are not a TREP tag.",
                    offset));
                offset = span.Length;
                break;
            }

            // Header layout: 1-byte record type, 2-byte big-endian record size, 2-byte big-endian
            // record count. Example: 05 00 1C 00 02 declares two 28-byte records, 56 payload
            // bytes.
            byte recordType = span[offset];
            int recordSize = ReadBigEndian(span, offset + 1, 2);
            int numberRecords = ReadBigEndian(span, offset + 3, 2);

            // Unknown types only add an Info entry: the declared sizes are still used to find the
            // next block, so walking continues.
            if (recordType is < MinKnownRecordType or > MaxKnownRecordType)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Info,
                    DiagnosticCode.UnknownRecordType,
                    $"VU record type 0x{recordType:X2} is outside the known 0x01-0x24 range; block preserved.",
                    offset,
                    null,
                    recordType));
            }

            int payloadOffset = offset + 5;
            // long avoids int overflow: 65535 × 65535 is 4,294,836,225, beyond int.MaxValue, and
            // such a value simply reads as truncated.
            long wanted = (long)recordSize * numberRecords;
            int remaining = span.Length - payloadOffset;
            bool truncated = wanted > remaining;
            int available = truncated ? Math.Max(remaining, 0) : (int)wanted;

            blocks.Add(new RawVuRecordBlock
            {
                RecordType = recordType,
                RecordSize = recordSize,
                RecordCount = numberRecords,
                Offset = offset,
                Records = data.Slice(payloadOffset, available),
            });

            if (truncated)
            {
                diagnostics.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    $"VU record block type 0x{recordType:X2} declared {wanted} bytes but only {available} remained.",
                    offset,
                    null,
                    recordType));
                // A truncated block consumes the rest of the buffer, so the outer walk ends after
                // this TREP.
                offset = span.Length;
                break;
            }

            // Zero size or zero count still advances past the 5-byte header, so each step makes
            // progress.
            offset = payloadOffset + available;
        }

        end = offset;
        return blocks;
    }

    /// <summary>
    /// Returns the next 0x76 at or after from, or span.Length when none exists, adding a warning in
    /// that second case only when the caller has not already reported the problem.
    /// </summary>
    private static int ResyncOrEnd(ReadOnlySpan<byte> span, int from, List<TachoDiagnostic> diagnostics, bool alreadyReported)
    {
        int next = ScanForTrepTag(span, from);
        if (next >= 0)
        {
            return next;
        }

        if (!alreadyReported)
        {
            diagnostics.Add(new TachoDiagnostic(
                DiagnosticSeverity.Warning,
                DiagnosticCode.UnexpectedBytes,
                "No further TREP tag found while resyncing; treating remainder as consumed.",
                from));
        }

        return span.Length;
    }

    /// <summary>
    /// Per appendix 2, only TREPs 01-05 exist in a VU Gen1 data download, and each follows a
    /// fixed, statically-known ordering and length - appendix 15 section 4.4.4.3 confirms the implied
    /// structure: "the necessary defined length of each Input_Data (e.g. Certificate structure of
    /// fixed length)". Every variable-length section is prefixed with an explicit Record_Nr count.
    /// Table of count-width (0 = fixed-size singleton), record length, and semantic kind per section,
    /// in wire order, for each TREP.
    /// </summary>
    private static readonly IReadOnlyDictionary<byte, IReadOnlyList<G1LayoutEntry>> G1TrepLayouts =
        new Dictionary<byte, IReadOnlyList<G1LayoutEntry>>
        {
            [0x01] =
            [
                new G1LayoutEntry(0, 194, VuG1SectionKind.MemberStateCertificate),
                new G1LayoutEntry(0, 194, VuG1SectionKind.VuCertificate),
                new G1LayoutEntry(0, 32, VuG1SectionKind.VinAndRegistration),
                new G1LayoutEntry(0, 4, VuG1SectionKind.CurrentDateTime),
                new G1LayoutEntry(0, 8, VuG1SectionKind.DownloadablePeriod),
                new G1LayoutEntry(0, 1, VuG1SectionKind.CardSlotsStatus),
                new G1LayoutEntry(0, 58, VuG1SectionKind.DownloadActivity),
                new G1LayoutEntry(1, 98, VuG1SectionKind.CompanyLocks),
                new G1LayoutEntry(1, 31, VuG1SectionKind.ControlActivity),
                new G1LayoutEntry(0, 128, VuG1SectionKind.Signature),
            ],
            [0x02] =
            [
                new G1LayoutEntry(0, 4, VuG1SectionKind.DateOfDay),
                new G1LayoutEntry(0, 3, VuG1SectionKind.OdometerMidnight),
                new G1LayoutEntry(2, 129, VuG1SectionKind.CardIw),
                new G1LayoutEntry(2, 2, VuG1SectionKind.ActivityChanges),
                new G1LayoutEntry(1, 28, VuG1SectionKind.Places),
                new G1LayoutEntry(2, 5, VuG1SectionKind.SpecificConditions),
                new G1LayoutEntry(0, 128, VuG1SectionKind.Signature),
            ],
            [0x03] =
            [
                new G1LayoutEntry(1, 82, VuG1SectionKind.Faults),
                new G1LayoutEntry(1, 83, VuG1SectionKind.Events),
                new G1LayoutEntry(0, 9, VuG1SectionKind.OverSpeedingControl),
                new G1LayoutEntry(1, 31, VuG1SectionKind.OverSpeedingEvents),
                new G1LayoutEntry(1, 98, VuG1SectionKind.TimeAdjustments),
                new G1LayoutEntry(0, 128, VuG1SectionKind.Signature),
            ],
            [0x04] =
            [
                new G1LayoutEntry(2, 64, VuG1SectionKind.SpeedBlocks),
                new G1LayoutEntry(0, 128, VuG1SectionKind.Signature),
            ],
            [0x05] =
            [
                new G1LayoutEntry(0, 116, VuG1SectionKind.VuIdentification),
                new G1LayoutEntry(0, 20, VuG1SectionKind.SensorPaired),
                new G1LayoutEntry(1, 167, VuG1SectionKind.Calibrations),
                new G1LayoutEntry(0, 128, VuG1SectionKind.Signature),
            ],
        };

    /// <summary>
    /// CountByteLength 0 marks a fixed-size singleton of RecordLength bytes; 1 or 2 gives the width
    /// of the big-endian record count that precedes count × RecordLength bytes. ReadVuG1Sections
    /// deconstructs each entry in wire order.
    /// </summary>
    private readonly record struct G1LayoutEntry(int CountByteLength, int RecordLength, VuG1SectionKind Kind);
}
