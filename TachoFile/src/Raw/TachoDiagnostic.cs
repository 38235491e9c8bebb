/*
 * Diagnostic with severity, code, message and offset, optionally tagged with a Fid and record
 * type.
 */
namespace TachoFile.Raw;

public sealed record TachoDiagnostic(
    DiagnosticSeverity Severity,
    DiagnosticCode Code,
    string Message,
    int Offset,
    ushort? Fid = null,
    byte? RecordType = null)
{
    /// <summary>
    /// Overload taking non-nullable values that stores blockType as RecordType.
    /// </summary>
    public TachoDiagnostic(DiagnosticSeverity severity, DiagnosticCode code, string message, int offset, ushort fid, byte blockType)
        : this(severity, code, message, offset, (ushort?)fid, blockType) { }
}
