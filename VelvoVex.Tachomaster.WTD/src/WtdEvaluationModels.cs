using System;
using System.Collections.Generic;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>Everything <see cref="WtdEvaluator.Evaluate"/> needs.</summary>
public sealed record WtdEvaluationInput(
    DateTime FromUtc,
    DateOnly To,
    DateTime AsOfUtc,
    TimeZoneInfo CompanyTimeZone,
    WtdWorkerProfile Worker,
    IReadOnlyList<WtdActivity> Activities,
    IReadOnlyList<WtdDutyPeriod> DutyPeriods,
    IReadOnlyList<WtdLeaveDay> Leave,
    /// <summary>
    /// Company-local dates in [To-70, To] that have at least one work activity or
    /// unworked leave. Used to decide whether a 7-day window that is missing outright
    /// can have been a rest week (no record data to tell from).
    /// </summary>
    IReadOnlySet<DateOnly> WeeksWithWork,
    /// <summary>
    /// Where the worker's rest clock should start from when there is no leave to
    /// confirm duty ended. For a driver parked at a hotel the worker row's movement
    /// timestamps are NULL, so without this the clock would run from <c>FromUtc</c>
    /// and report breaks a driver legitimately took during the evaluated window.
    ///
    /// Null means the worker has demonstrably been off duty since before
    /// <c>FromUtc</c> — the caller fell back to it.
    /// </summary>
    DateTime? LatestShiftEndUtc,
    WtdOptions Options);

/// <summary>
/// One row per date. LeaveMinutes is decimal, unlike the other totals, so leave can hold
/// part-minutes. InfringementCounts maps each code to its count for that date.
/// </summary>
public sealed record WtdDailyTotals(
    DateOnly Date,
    int WorkMinutes,
    int BreakMinutes,
    int PoaMinutes,
    decimal LeaveMinutes,
    IReadOnlyDictionary<WtdInfringementCode, int> InfringementCounts);

public sealed record WtdEvaluationResult(
    IReadOnlyList<WtdInfringement> Infringements,
    IReadOnlyList<WtdDailyTotals> DailyTotals,
    /// <summary>
    /// Computed over the evaluated window only. Undefined when
    /// <see cref="WtdRuleSet.RollingAverageWeeklyHoursLimit"/> is null.
    /// </summary>
    decimal? AverageWeeklyHoursInReferencePeriod)
{
    /// <summary>
    /// A shared instance with no findings, no daily rows and a null average. The lists are
    /// zero-length rather than null, so callers can enumerate them without checks.
    /// </summary>
    public static WtdEvaluationResult Empty { get; } = new(
        Infringements: Array.Empty<WtdInfringement>(),
        DailyTotals: Array.Empty<WtdDailyTotals>(),
        AverageWeeklyHoursInReferencePeriod: null);
}
