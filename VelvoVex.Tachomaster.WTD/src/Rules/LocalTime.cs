/*
 * Converts between UTC and a time zone's wall-clock time, returning Unspecified kind for local
 * values and Utc for UTC ones.
 */
namespace VelvoVex.Tachomaster.WTD.Rules;

internal static class LocalTime
{
    public static DateTime ToLocal(DateTime utc, TimeZoneInfo tz) =>
        DateTime.SpecifyKind(
            TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), tz),
            DateTimeKind.Unspecified);

    public static DateTime ToUtc(DateTime wall, TimeZoneInfo tz)
    {
        wall = DateTime.SpecifyKind(wall, DateTimeKind.Unspecified);

        TimeSpan offset;
        if (tz.IsAmbiguousTime(wall))
            offset = tz.GetAmbiguousTimeOffsets(wall).Max(); // the later occurrence
        else if (tz.IsInvalidTime(wall))
            offset = tz.GetUtcOffset(wall.AddDays(-1));
        else
            offset = tz.GetUtcOffset(wall);

        return DateTime.SpecifyKind(wall - offset, DateTimeKind.Utc);
    }

    public static DateTime MidnightUtc(DateOnly date, TimeZoneInfo tz) =>
        ToUtc(date.ToDateTime(TimeOnly.MinValue), tz);
}
