/*
 * Carries a boolean response with the string identifier it belongs to; both are set once in the
 * constructor and are read-only afterwards.
 */
namespace TMClientWPF.Messages
{
    internal class AlertConfirmationMessage
    {
        public AlertConfirmationMessage(string uid, bool response)
        {
            UniqueIdentifier = uid;
            Response = response;
        }

        public string UniqueIdentifier { get; }
        public bool Response { get; }
    }
}
