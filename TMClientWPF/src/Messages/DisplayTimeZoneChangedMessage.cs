/*
 * Positional record carrying one zone id string; records compare by value, so equal ids give equal
 * messages.
 */
namespace TMClientWPF.Messages
{
    public sealed record DisplayTimeZoneChangedMessage(string ZoneId);
}
