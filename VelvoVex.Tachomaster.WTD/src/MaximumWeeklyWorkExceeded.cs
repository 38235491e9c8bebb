using System;
using System.Collections.Generic;
using System.Globalization;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// Weekly maximum working time exceeded for the week identified by <see cref="WeekSunday"/>.
/// </summary>
public sealed record MaximumWeeklyWorkExceeded(
    DateTime OccurredAtUtc,
    decimal WorkMinutes,
    DateOnly WeekSunday,
    decimal LeaveMinutes)
    : WtdInfringement(WtdInfringementCode.MWW, OccurredAtUtc)
{
    /// <summary>
    /// The invariant culture keeps the week date as yyyy-MM-dd whatever the thread's culture. Work
    /// and leave stay decimal minutes.
    /// </summary>
    protected override IEnumerable<KeyValuePair<string, string>> LegacyDetails() => new[]
    {
        Kv("work", WorkMinutes),
        Kv("sunday", WeekSunday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
        Kv("leave", LeaveMinutes),
    };
}
