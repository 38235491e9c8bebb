namespace TachoFile.Raw;

/// <summary>
/// Severity assigned to a parse diagnostic.
/// </summary>
public enum DiagnosticSeverity
{
    /// <summary>
    /// Observational note; the parse still proceeded normally
    /// (e.g. an unknown FID that was skipped over).
    /// </summary>
    Info,

    /// <summary>
    /// The parse proceeded but something looked suspicious (e.g. a
    /// truncated block, or unexpected bytes).
    /// </summary>
    Warning,

    /// <summary>
    /// The parse could not proceed at all.
    /// </summary>
    Error,
}
