/*
 * Carries a session id and an optional hash, which defaults to null. The private setters stop code
 * outside this class from changing either value.
 */
namespace TMClientWPF.Messages
{
    internal class LoginMessage
    {
        public LoginMessage(string sessionId, string? hash = null)
        {
            SessionId = sessionId;
            Hash = hash;
        }

        public string SessionId { get; private set; }
        public string Hash { get; private set; }
    }
}
