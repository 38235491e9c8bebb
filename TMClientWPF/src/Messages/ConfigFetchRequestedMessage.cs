/*
 * Carries no data; receiving this type is the entire request.
 */
namespace TMClientWPF.Messages
{
    internal class ConfigFetchRequestedMessage
    {
    }
}
