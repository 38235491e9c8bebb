/*
 * Gives the UTC Unix milliseconds at which the provider's current local day began, moving one hour
 * later when local midnight falls in a daylight-saving gap.
 */
namespace TMClientWPF.Helpers;

public static class LocalDay
{
    public static long StartUtcMs(TimeProvider timeProvider)
    {
        var zone = timeProvider.LocalTimeZone;
        var localDay = TimeZoneInfo.ConvertTime(timeProvider.GetUtcNow(), zone).Date;
        if (zone.IsInvalidTime(localDay))
        {
            localDay = localDay.AddHours(1);
        }

        return new DateTimeOffset(TimeZoneInfo.ConvertTimeToUtc(localDay, zone), TimeSpan.Zero).ToUnixTimeMilliseconds();
    }
}
