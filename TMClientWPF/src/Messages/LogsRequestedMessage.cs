/*
 * Carries no data; the type itself is the request.
 */
namespace TMClientWPF.Messages
{
    internal class LogsRequestedMessage
    {
    }
}
