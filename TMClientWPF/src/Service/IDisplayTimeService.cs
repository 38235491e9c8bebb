/*
 * Converts times into the chosen display time zone from UTC, from the PC's local time or from
 * another zone, and reports now and today in that zone; SetZoneAsync changes the zone.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public interface IDisplayTimeService : IService
{
    TimeZoneInfo Zone { get; }
    string? ZoneId { get; }
    IReadOnlyList<DisplayTimeZoneOption> Options { get; }
    DateTime FromUtc(DateTime utc);
    DateTime? FromUtc(DateTime? utc);
    DateTime FromUtc(DateTimeOffset instant);
    DateTime FromPcLocal(DateTime pcLocal);
    DateTime FromZoneLocal(DateTime local, TimeZoneInfo zone);
    DateTime Now { get; }
    DateTime UtcNow { get; }
    DateTime Today { get; }
    Task SetZoneAsync(string? zoneId);
}
