/*
 * Holds the title and message text for a confirmation prompt. It also holds a caller-chosen
 * identifier of the same kind that AlertConfirmationMessage carries, so a response can name the
 * prompt it answers.
 */
namespace TMClientWPF.Messages
{
    public class DisplayConfirmationMessage
    {
        public DisplayConfirmationMessage(string title, string message, string uniqueIdentifier)
        {
            Title = title;
            Message = message;
            UniqueIdentifier = uniqueIdentifier;
        }

        public string Title { get; }
        public string Message { get; }
        public string UniqueIdentifier { get; }
    }
}
