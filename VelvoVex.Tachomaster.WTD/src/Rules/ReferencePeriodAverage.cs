using System;

namespace VelvoVex.Tachomaster.WTD.Rules;

internal static class ReferencePeriodAverage
{
    /// <summary>Average working time per week over the worker's reference period up to the current week (whole 7-day periods).</summary>
    public static decimal? Compute(
        WtdEvaluationInput input, DailyBreakdown breakdown, DateOnly floor, DateOnly ceiling)
    {
        var rp = input.Worker.ReferencePeriod;
        if (rp is null || rp.LengthDays <= 0)
        {
            return null;
        }

        var (from, to) = Bounds(rp, DateOnly.FromDateTime(input.AsOfUtc));
        // To is the Monday of the as-of week and is itself excluded, so the last day counted is
        // the day before it. Both ends must lie within the range that has complete data.
        if (from < floor || to.AddDays(-1) > ceiling)
        {
            return null; // the period lies outside what there is complete data for
        }

        // Both bounds are Mondays, so the day count divides by 7 exactly. The minimum of 1 covers
        // an empty period. For example, 7200 minutes over 2 weeks gives 60.00.
        var weeks = Math.Max(1, (int)Math.Round((to.DayNumber - from.DayNumber) / 7m, MidpointRounding.AwayFromZero));
        return Math.Round(breakdown.WorkAndLeaveMinutes(from, to) / 60m / weeks, 2, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Reference periods are whole 7-day multiples ending at the Monday of the as-of week; a fixed-start
    /// period starts at its most recent occurrence.
    /// </summary>
    internal static (DateOnly From, DateOnly To) Bounds(WtdReferencePeriod rp, DateOnly asOf)
    {
        // For example, 120 days becomes 18 weeks, which is 126 days.
        var period = 7 * (int)Math.Ceiling(rp.LengthDays / 7m); // round up to a whole number of weeks
        var thisMonday = LeaveWeeks.MondayOf(asOf);

        DateOnly from;
        if (rp.FixedStart is { } fixedStart)
        {
            // Period starts are the fixed start plus whole periods; take the most recent one
            from = LeaveWeeks.MondayOf(fixedStart);
            // Stops at the last period start on or before this Monday. A fixed start later than
            // this Monday stays ahead and is clamped below.
            while (from.AddDays(period) <= thisMonday)
            {
                from = from.AddDays(period);
            }
        }
        else
        {
            // Because the period is a whole number of weeks, this equals thisMonday minus the
            // period.
            from = LeaveWeeks.MondayOf(asOf.AddDays(-period));
        }

        // Clamping gives an empty period, which Compute averages over one week.
        if (from > thisMonday)
        {
            from = thisMonday;
        }
        return (from, thisMonday);
    }
}
