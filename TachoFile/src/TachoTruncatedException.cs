namespace TachoFile;

/// <summary>
/// Thrown by <see cref="TachoSpanReader"/> when a read would extend past the end of the underlying
/// buffer.
/// </summary>
public sealed class TachoTruncatedException : Exception
{
    /// <summary>Byte offset (from the start of the underlying span) where the read was attempted.</summary>
    public int Position { get; }

    /// <summary>Number of bytes the read asked for.</summary>
    public int RequestedBytes { get; }

    /// <summary>
    /// Position is the offset before the failed read. Because Take throws before advancing, it
    /// equals the reader's Position at that moment.
    /// </summary>
    public TachoTruncatedException(int position, int requestedBytes)
        : base($"Attempted to read {requestedBytes} byte(s) at position {position}, but the buffer does not have that many bytes remaining.")
    {
        Position = position;
        RequestedBytes = requestedBytes;
    }
}
