namespace TachoFile.Raw;

/// <summary>
/// Fid and RecordType are null when the diagnostic concerns no particular file or record.
/// </summary>
public sealed record TachoDiagnostic(
    DiagnosticSeverity Severity,
    DiagnosticCode Code,
    string Message,
    int Offset,
    ushort? Fid,
    byte? RecordType);
