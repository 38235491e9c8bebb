/*
 * Carries one ActivityLogKind value, which is set at construction and cannot change afterwards.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Messages
{
    public class ActivityRecordedMessage
    {
        public ActivityLogKind Kind { get; }

        public ActivityRecordedMessage(ActivityLogKind kind)
        {
            Kind = kind;
        }
    }
}
