/*
 * Holds a title and a message text for an alert, both fixed at construction and stored as given.
 */
namespace TMClientWPF.Messages
{
    public class DisplayAlertMessage
    {
        public DisplayAlertMessage(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; }
        public string Message { get; }
    }
}
