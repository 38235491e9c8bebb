/*
 * Carries a caller-supplied DateTime, stored unchanged and read-only, with no conversion of its
 * Kind.
 */
namespace TMClientWPF.Messages
{
    public class ApiSyncSucceededMessage
    {
        public ApiSyncSucceededMessage(DateTime occurredAtLocal)
        {
            OccurredAtLocal = occurredAtLocal;
        }

        public DateTime OccurredAtLocal { get; }
    }
}
