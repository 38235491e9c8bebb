/*
 * Pairs a VuReaderServiceStatus value with message text. Note that the constructor takes the text
 * first and the status second.
 */
namespace TMClientWPF.Messages
{
    internal class VuReaderServiceStatusMessage
    {
        public VuReaderServiceStatusMessage(string message, VuReaderServiceStatus status)
        {
            Message = message;
            Status = status;
        }

        public string Message { get; }
        public VuReaderServiceStatus Status { get; }
    }
}
