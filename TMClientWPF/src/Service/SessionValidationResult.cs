/*
 * Immutable result of a session check, holding the outcome and session information that
 * ValidateSessionAsync fills only for Valid.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public sealed class SessionValidationResult
{
    public SessionValidationResult(SessionValidationOutcome outcome, SessionInfo info)
    {
        Outcome = outcome;
        Info = info;
    }

    public SessionValidationOutcome Outcome { get; }

    public SessionInfo Info { get; }
}
