/*
 * Immutable pair of a member creation outcome and the server's problem detail text, which may be
 * null.
 */
namespace TMClientWPF.Service;

public sealed class MemberCreationResult
{
    public MemberCreationResult(MemberCreationOutcome outcome, string detail)
    {
        Outcome = outcome;
        Detail = detail;
    }

    public MemberCreationOutcome Outcome { get; }

    public string Detail { get; }
}
