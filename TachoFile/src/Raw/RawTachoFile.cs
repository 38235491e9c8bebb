/*
 * Bundles a file's kind and source bytes with its card blocks, Treps and diagnostics as read-only
 * lists.
 */
using System;
using System.Collections.Generic;

namespace TachoFile.Raw;

public sealed record RawTachoFile {
    public required TachoFileKind Kind { get; init; }
    public required ReadOnlyMemory<byte> Source { get; init; }
    public required IReadOnlyList<RawCardEf> CardEfs { get; init; }
    public required IReadOnlyList<RawVuTrep> Treps { get; init; }
    public required IReadOnlyList<TachoDiagnostic> Diagnostics { get; init; }
}
