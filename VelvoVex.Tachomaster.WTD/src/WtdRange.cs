using VelvoVex.Tachomaster.WTD.Rules;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// Widens a requested date range for evaluation: <c>From</c> is rewound to a Monday at least a week earlier and to
/// the start of any duty period straddling that point, and <c>To</c> is extended to the end of any duty period
/// straddling its midnight.
/// </summary>
public static class WtdRange
{
    /// <summary>
    /// The effective evaluation window for <c>[<paramref name="from"/>, <paramref name="to"/>]</c>: <c>from</c>
    /// rewound (see <see cref="RewoundFromDate"/>) and moved back to the start of a duty period that straddles it,
    /// <c>to</c> moved to the end date of a duty period that straddles its midnight, with the day boundaries taken as
    /// midnight UTC.
    /// </summary>
    public static (DateTime FromUtc, DateOnly To) Rewind(DateOnly from, DateOnly to, IEnumerable<WtdDutyPeriod> dutyPeriods)
    {
        ArgumentNullException.ThrowIfNull(dutyPeriods);

        // Sorting makes FirstOrDefault pick the earliest-starting straddling period.
        var periods = dutyPeriods.OrderBy(d => d.StartUtc).ToList();

        var fromUtc = RewoundFromDate(from).ToDateTime(TimeOnly.MinValue, DateTimeKind.Utc);
        // The comparisons are strict, so a period that starts or ends exactly at midnight does not
        // straddle it and leaves fromUtc alone.
        var straddling = periods.FirstOrDefault(s => s.StartUtc < fromUtc && s.EndUtc > fromUtc);
        if (straddling is not null)
        {
            fromUtc = straddling.StartUtc;
        }

        // This is the midnight that ends To. A period crossing it moves To to that period's end
        // date.
        var toUtc = to.AddDays(1).ToDateTime(TimeOnly.MinValue, DateTimeKind.Utc);
        var responsible = periods.FirstOrDefault(s => s.StartUtc < toUtc && s.EndUtc > toUtc);
        if (responsible is not null)
        {
            to = DateOnly.FromDateTime(responsible.EndUtc);
        }

        return (fromUtc, to);
    }

    /// <summary>
    /// The last Monday strictly before <paramref name="from"/>, minus one further week.
    /// </summary>
    public static DateOnly RewoundFromDate(DateOnly from)
    {
        // This maps DayOfWeek (Sunday = 0) to days since Monday. Wednesday gives 2, so the result
        // is 9 days back. Monday gives 0, which becomes 7, so the result is 14 days back.
        var daysToMonday = ((int)from.DayOfWeek + 6) % 7;
        if (daysToMonday == 0)
        {
            daysToMonday = 7;
        }

        return from.AddDays(-daysToMonday - 7);
    }
}
