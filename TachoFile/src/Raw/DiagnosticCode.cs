namespace TachoFile.Raw;

/// <summary>
/// Diagnostic categories for a tachograph file parsing warning or error.
/// </summary>
public enum DiagnosticCode
{
    /// <summary>
    /// Values are implicit, so inserting a member renumbers those after it.
    /// </summary>
    TruncatedBlock,
    UnknownFid,
    UnknownRecordType,
    UnknownTrep,
    UnexpectedBytes,
    MalformedCyclicBuffer,

    /// <summary>
    /// A VU block's declared record size differs from the expected size.
    /// </summary>
    RecordSizeMismatch,
    EmptyFile,
    InvalidRingPointer,
    DamagedDataStructure,
    BadCompression,
    ContainerTruncated,
}
