/*
 * Empty signal message; only its type matters, as it holds no data.
 */
namespace TMClientWPF.Messages
{
    internal class InstanceConfigUpdatedMessage
    {
    }
}
