using VelvoVex.Tachomaster.WTD.Rules;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// Evaluates Working Time Directive infringements, daily totals and the reference-period average for a driver over a
/// date range.
/// </summary>
public sealed class WtdEvaluator : IWtdEvaluator
{
    /// <summary>
    /// Runs the checks and builds the result. The daily accumulator is filled while the checks run,
    /// so totals and the average are read only after every check has finished.
    /// </summary>
    public WtdEvaluationResult Evaluate(WtdEvaluationInput input)
    {
        ArgumentNullException.ThrowIfNull(input);
        ArgumentNullException.ThrowIfNull(input.Worker);
        ArgumentNullException.ThrowIfNull(input.CompanyTimeZone);
        ArgumentNullException.ThrowIfNull(input.Options);

        var rules = WtdRuleSet.For(input.Worker.IsMobileWorker);
        var daily = new DailyBreakdown();

        var workingSet = WorkingSetBuilder.Build(input);
        var weeklyTotals = LeaveWeeks.Build(input, daily);

        var found = new List<WtdInfringement>();
        found.AddRange(WorkPeriodExpiredCheck.Run(workingSet, rules));
        found.AddRange(InsufficientBreakCheck.Run(workingSet, rules, daily));
        found.AddRange(RestBetweenShiftsCheck.Run(input, rules));
        found.AddRange(NightWorkCheck.Run(input, rules));
        found.AddRange(MaximumWeeklyWorkCheck.Run(workingSet, input, rules, weeklyTotals));

        // The guard filter is lazy and runs at ToList. Sorting by time, then code, gives a stable
        // order when two infringements share a timestamp.
        var infringements = ApplyGuards(found, input).OrderBy(i => i.OccurredAtUtc).ThenBy(i => i.Code).ToList();

        var (floor, ceiling) = CoveredDays(input);
        var dailyTotals = daily.ToTotals(floor, ceiling, infringements);

        var referenceAverage = ReferencePeriodAverage.Compute(input, daily, floor, ceiling);

        return new WtdEvaluationResult(infringements, dailyTotals, referenceAverage);
    }

    /// <summary>
    /// When enabled, drops infringements that occur more than one minute after the latest shift end.
    /// </summary>
    private static IEnumerable<WtdInfringement> ApplyGuards(IEnumerable<WtdInfringement> found, WtdEvaluationInput input)
    {
        if (input.Options.ApplyLatestShiftEndGuard && input.LatestShiftEndUtc is { } latest)
        {
            // The cut-off is inclusive. With a latest shift end of 17:00:00, an infringement at
            // 17:01:00 is kept and one at 17:01:01 is dropped.
            var cutOff = latest.AddMinutes(1);
            found = found.Where(i => i.OccurredAtUtc <= cutOff);
        }

        return found;
    }

    /// <summary>
    /// The covered <c>[from, to]</c> days: From's date, rolled forward a day when From is past midnight, up to To.
    /// </summary>
    internal static (DateOnly CoveredFrom, DateOnly CoveredTo) CoveredDays(WtdEvaluationInput input)
    {
        var covered = DateOnly.FromDateTime(input.FromUtc);

        // A From at 05:30 on a Monday makes Tuesday the first covered day, so the partial first
        // day is left out of totals and the average. A From at exactly midnight keeps Monday.
        if (input.FromUtc.TimeOfDay != TimeSpan.Zero)
        {
            covered = covered.AddDays(1);
        }

        return (covered, input.To);
    }
}

/// <summary>Evaluates a worker's period against the Working Time Directive.</summary>
public interface IWtdEvaluator
{
    WtdEvaluationResult Evaluate(WtdEvaluationInput input);
}
