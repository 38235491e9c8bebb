/*
 * Models the outcome of a working-time check: a kind-tagged infringement list wrapped in a result
 * that also records whether the check could run at all.
 */
using VelvoVex.Tachomaster.WTD;

namespace TMClientWPF.Models.Wtd;

public enum WorkingTimeInfringementKind
{
    DailyWorkingPeriod,
    WeeklyWorkingTime,
    DriveTimeWithoutInterruption,
    ShortBreak,
    WeeklyRest,
    AdditionalWeeklyRest,
    OutOfScope,
    SixHourRule,
    NotEnoughBreak,
    NotEnoughRestBetweenShifts,
    NightWork,
    WeeklyHours
}

public sealed record WorkingTimeInfringement(
    WorkingTimeInfringementKind Kind,
    DateTime OccurredAtUtc,
    string Title,
    WtdInfringement Finding,
    TimeZoneInfo? EvaluationZone = null);

public sealed class WorkingTimeCheckResult
{
    /// <summary>
    /// Private, so results come only from Found or the shared NotAvailable instance.
    /// </summary>
    private WorkingTimeCheckResult(bool available, IReadOnlyList<WorkingTimeInfringement> infringements)
    {
        Available = available;
        Infringements = infringements;
    }

    public bool Available { get; }

    public IReadOnlyList<WorkingTimeInfringement> Infringements { get; }

    public static WorkingTimeCheckResult Found(IReadOnlyList<WorkingTimeInfringement> infringements)
    {
        // Available is true even for an empty list, which keeps "checked, nothing found" apart
        // from NotAvailable; a null list throws instead.
        return new WorkingTimeCheckResult(
            true,
            infringements ?? throw new ArgumentNullException(nameof(infringements)));
    }

    public static WorkingTimeCheckResult NotAvailable { get; } = new(false, Array.Empty<WorkingTimeInfringement>());
}
