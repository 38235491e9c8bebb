using PCSC;

namespace TMClientWPF.Models.Card
{
    /// <summary>
    /// The outcome of one card transaction attempt. <see cref="ResetDetected"/> distinguishes an
    /// attempt that failed because the card (or reader) was reset from one that failed for any other
    /// reason — only the former is worth a recovery and a retry.
    /// </summary>
    public readonly struct ResetOutcome
    {
        public bool Succeeded { get; }

        public bool ResetDetected { get; }

        private ResetOutcome(bool succeeded, bool resetDetected)
        {
            Succeeded = succeeded;
            ResetDetected = resetDetected;
        }

        public static ResetOutcome Success() => new(true, false);

        /// <summary>
        /// Passing false marks a definite failure, which Run never retries.
        /// </summary>
        public static ResetOutcome Failed(bool wasReset) => new(false, wasReset);
    }

    /// <summary>
    /// The card/reader reset-recovery loop, kept apart so it can be tested without card hardware:
    /// a reset is a recoverable condition to restart from.
    /// </summary>
    public static class CardResetRecovery
    {
        /// <summary>
        /// True when the error reports that the card was reset.
        /// </summary>
        public static bool IsRecoverableReset(SCardError error) => error == SCardError.ResetCard;

        /// <summary>
        /// Runs <paramref name="attempt"/>; on a detected reset (and only then) performs one
        /// <paramref name="recover"/> and retries, up to
        /// <paramref name="maxRetries"/>. Returns true on success, false when the attempt finished
        /// unsuccessfully (definite failure, or a detected reset persisting through every retry).
        /// </summary>
        public static bool Run(int maxRetries, System.Func<ResetOutcome> attempt,
                               System.Func<bool> recover, System.Action<int>? onReset = null)
        {
            // Null checks come before any attempt. onReset may be null.
            System.ArgumentNullException.ThrowIfNull(attempt);
            System.ArgumentNullException.ThrowIfNull(recover);

            // The first attempt is not a retry. Total attempts can reach maxRetries + 1, and a
            // maxRetries of 0 or less gives exactly one.
            ResetOutcome outcome = attempt();
            if (outcome.Succeeded)
            {
                return true;
            }
            if (!outcome.ResetDetected)
            {
                return false;
            }

            // With maxRetries 2, there are at most 2 recoveries and 3 attempts.
            for (int attemptNumber = 1; attemptNumber <= maxRetries; attemptNumber++)
            {
                // The callback receives the 1-based retry number and is called before recover
                // runs.
                onReset?.Invoke(attemptNumber);
                // A failed recovery ends the loop without another attempt.
                if (!recover())
                {
                    return false;
                }

                outcome = attempt();
                if (outcome.Succeeded)
                {
                    return true;
                }
                // A failure that is not a reset stops retrying at once.
                if (!outcome.ResetDetected)
                {
                    return false;
                }
            }

            // Reached only when a reset persisted through every retry.
            return false;
        }
    }
}
