/*
 * Carries a single boolean status, fixed when the message is constructed.
 */
namespace TMClientWPF.Messages
{
    internal class HeartbeatStatusMessage
    {
        public HeartbeatStatusMessage(bool status)
        {
            Status = status;
        }

        public bool Status { get; }
    }
}
