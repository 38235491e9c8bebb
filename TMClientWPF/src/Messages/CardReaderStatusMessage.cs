/*
 * Carries a card reader status plus optional detail. Each constructor sets Status and a different
 * subset of the other properties. Anything a constructor does not set keeps its default: null for
 * Message and 0 for the numbers.
 */
namespace TMClientWPF.Messages
{
    public class CardReaderStatusMessage
    {
        public CardReaderStatusMessage(CardReaderStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Constructor for progress updates
        /// </summary>
        public CardReaderStatusMessage(CardReaderStatus status, double readProgress)
        {
            Status = status;
            ReadProgress = readProgress;
        }


        /// <summary>
        /// Progress as an absolute count and its maximum, held apart from ReadProgress, which stays
        /// 0 when this constructor is used.
        /// </summary>
        public CardReaderStatusMessage(CardReaderStatus status, double prog, double max)
        {
            Status = status;
            Prog = prog;
            Max = max;
        }

        public CardReaderStatusMessage(CardReaderStatus status, string message, double readProgress = 0)
        {
            Status = status;
            Message = message;
            ReadProgress = readProgress;
        }

        public CardReaderStatus Status { get; }
        public string? Message { get; }

        /// <summary>
        /// Percentage of read completion (0.0 to 100.0)
        /// </summary>
        public double ReadProgress { get; }

        public double Prog { get; }
        public double Max { get; }
    }
}
