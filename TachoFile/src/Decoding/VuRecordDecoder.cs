using System;
using System.Collections.Generic;
using TachoFile.Raw;

namespace TachoFile.Decoding;

/// <summary>
/// Decodes the records in a VU data file's <see cref="RawVuRecordBlock"/>s.
/// </summary>
internal static class VuRecordDecoder
{
    /// <summary>
    /// Decodes the records of one record-type block. If the block's record-
    /// size field disagrees with <paramref name="expectedSize"/>, an
    /// <see cref="DiagnosticCode.RecordSizeMismatch"/> note is reported and
    /// the block's actual record size is used. Each record is decoded by a
    /// <c>ref</c> reader over its own slice, so a record advancing past its
    /// own bytes is reported as truncation and ends the block.
    /// </summary>
    internal static List<T> Decode<T>(
        RawVuRecordBlock block, int expectedSize, VuRecordReader<T> decodeRecord,
        List<TachoDiagnostic> diagnostics, bool sizeCheckExempt = false)
    {
        var list = new List<T>();

        // A mismatch is only Info. Decoding carries on with the block's own size, so a larger size
        // leaves extra bytes in each record, and a smaller one ends in truncation.
        if (!sizeCheckExempt && block.RecordSize != expectedSize)
        {
            diagnostics.Add(new TachoDiagnostic(DiagnosticSeverity.Info,
                DiagnosticCode.RecordSizeMismatch,
                $"VU record type 0x{block.RecordType:X2} declared record size {block.RecordSize} but expected {expectedSize}; decoding with the actual size.",
                block.Offset, null, block.RecordType));
        }

        for (int i = 0; i < block.RecordCount; i++)
        {
            var r = block.Record(i);
            // An empty slice despite a nonzero record size ends the block without a diagnostic.
            // With a record size of zero, empty slices are still passed to the decoder.
            if (r.IsEmpty && block.RecordSize > 0)
                break;

            var reader = new TachoSpanReader(r.Span);
            try
            {
                list.Add(decodeRecord(ref reader));
            }
            catch (TachoTruncatedException)
            {
                diagnostics.Add(new TachoDiagnostic(DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    $"VU record type 0x{block.RecordType:X2} record #{i} truncated mid-decode.",
                    block.Offset, null, block.RecordType));
                // Later records in the block are skipped, but the records decoded so far are
                // returned.
                break;
            }
        }
        return list;
    }
}

/// <summary>
/// The reader is passed by ref so the decoder's reads advance the caller's reader.
/// </summary>
internal delegate T VuRecordReader<out T>(ref TachoSpanReader reader);

internal delegate T CardRecordReader<out T>(ref TachoSpanReader reader);
