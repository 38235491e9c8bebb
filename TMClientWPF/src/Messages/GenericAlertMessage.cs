/*
 * Bundles an RtStatus, a message text and an integer duration for an alert. All three are stored
 * as given, with no range or null check on any of them.
 */
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Messages
{
    public class GenericAlertMessage
    {
        public GenericAlertMessage(RtStatus status, string message, int duration)
        {
            Status = status;
            Message = message;
            Duration = duration;
        }

        public RtStatus Status { get; }
        public string Message { get; }
        public int Duration { get; }
    }
}
