/*
 * Turns holiday, sick and maternity leave within the evaluation range into paid minutes per ISO
 * week, using LeaveWeekConverter for each week. It also records each leave day's minutes in the
 * DailyBreakdown.
 */
using System.Globalization;

namespace VelvoVex.Tachomaster.WTD.Rules;

internal static class LeaveWeeks
{
    private static readonly WtdLeaveType[] CountedTypes =
    [
        WtdLeaveType.Holiday,
        WtdLeaveType.Sick,
        WtdLeaveType.Maternity,
    ];

    public readonly record struct IsoWeek(int Year, int Week)
    {
        public static IsoWeek Of(DateTime date) =>
            new IsoWeek(ISOWeek.GetYear(date), ISOWeek.GetWeekOfYear(date));

        public static IsoWeek Of(DateOnly date) =>
            Of(date.ToDateTime(TimeOnly.MinValue));
    }

    /// <summary>
    /// Converts the counted leave days into per-week paid minute totals,
    /// keyed by ISO week.
    ///
    /// Each leave day's minutes (eight hours per full day) are also recorded in the breakdown.
    /// </summary>
    public static Dictionary<IsoWeek, decimal> Build(WtdEvaluationInput input, DailyBreakdown breakdown)
    {
        var to = input.To;

        // The range start is compared as local midnight against FromUtc, and the end inclusively
        // as a date. Sorting before grouping keeps each week in date order, so week[0] is the
        // earliest day and index i lines up with converted.Durations[i].
        var weeks = input.Leave
            .Where(l => CountedTypes.Contains(l.Type))
            .Where(l => l.Date.ToDateTime(TimeOnly.MinValue) >= input.FromUtc && l.Date <= to)
            .OrderBy(l => l.Date)
            .GroupBy(l => IsoWeek.Of(l.Date));

        var result = new Dictionary<IsoWeek, decimal>();

        foreach (var group in weeks)
        {
            var week = group.ToList();
            var monday = MondayOf(week[0].Date);
            var sunday = monday.AddDays(6);

            // The week's rest days and whether it had work are passed as delegates, so they are
            // only worked out if the converter asks for them.
            var converted = LeaveWeekConverter.ConvertWeek(
                week.Select(r => new LeaveEntry(r.Date.DayOfWeek, r.DurationDays)).ToList(),
                () => input.Leave
                    .Where(l => l.Type == WtdLeaveType.RestDay && l.Date >= monday && l.Date <= sunday).Select(l => l.Date.DayOfWeek),
                () => input.WeeksWithWork.Contains(monday),
                input.Worker.AnyLeaveDayCompany);

            result[group.Key] = converted.LengthMinutes;

            for (int i = 0; i < week.Count; i++)
                breakdown.AddLeave(week[i].Date, converted.Durations[i] * 480m);
        }

        return result;
    }

    /// <summary>
    /// Steps back to Monday: for Sunday (0) it goes back (0+6)%7 = 6 days, and for Wednesday (3) it
    /// goes back 2.
    /// </summary>
    public static DateOnly MondayOf(DateOnly date) =>
        date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
}
