using TachoFile.Raw;

namespace TachoFile;

/// <summary>
/// The format-agnostic result of parsing a tachograph image: which kind of file it is and the decoded
/// contents. Concrete subtypes carry the per-format decoded shape.
/// </summary>
public abstract class TachoImage
{
    /// <summary>
    /// private protected limits derivation to this assembly, so outside code cannot add its own
    /// image kinds.
    /// </summary>
    private protected TachoImage(TachoFileKind kind, RawTachoFile raw, IReadOnlyList<TachoDiagnostic> diagnostics)
    {
        Kind = kind;
        Raw = raw;
        Diagnostics = diagnostics;
    }

    /// <summary>The detected file kind.</summary>
    public TachoFileKind Kind { get; }

    /// <summary>The raw, format-agnostic header/record structure the decoded image came from.</summary>
    public RawTachoFile Raw { get; }

    /// <summary>
    /// Non-fatal problems encountered while decoding individual records (truncated records, out-of-range
    /// indexes, unreadable fields). The decoder keeps what it can decode rather than failing the whole
    /// image.
    /// </summary>
    public IReadOnlyList<TachoDiagnostic> Diagnostics { get; }

    /// <summary>
    /// Parses a tachograph image from its raw bytes: reads and frames the record structure, detects the file
    /// kind, and decodes the contents.
    /// </summary>
    /// <exception cref="ArgumentException">The buffer is empty.</exception>
    public static TachoImage Parse(ReadOnlyMemory<byte> data)
    {
        // Rejected before framing, so an empty buffer gives an argument error rather than a
        // truncation error.
        if (data.IsEmpty)
        {
            throw new ArgumentException("Input buffer must not be empty.", nameof(data));
        }

        RawTachoFile raw = RawTachoReader.Read(data);
        // Every kind other than DriverCard goes to the vehicle-unit path.
        return raw.Kind == TachoFileKind.DriverCard
            ? DriverCardImage.Decode(raw)
            : VehicleUnitImage.Create(raw);
    }
}
