namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// The fixed numeric parameters the WTD evaluator compares against (durations in minutes).
/// </summary>
/// <remarks>
/// One set applies to mobile workers and one to everyone else.
/// </remarks>
public sealed record WtdRuleSet(
    int ValidBreakLength,
    int MaxWorkPeriod,
    int? MaxPerWeek,
    int AvgPerWeek,
    int NoBreakPeriod,
    int ShortWorkPeriod,
    int ShortWorkBreakRequired,
    int LongWorkBreakRequired,
    int DefaultNightHours,
    int EndDutyThreshold,
    int ShiftGap,
    int NightStartHour,
    int NightEndHour,
    int? RestBetweenShifts)
{
    /// <summary>Parameters for mobile workers (includes the weekly working-time limit).</summary>
    public static WtdRuleSet Mobile { get; } = new(
        ValidBreakLength: 15,
        MaxWorkPeriod: 360,
        MaxPerWeek: 3600,
        AvgPerWeek: 2880,
        NoBreakPeriod: 360,
        ShortWorkPeriod: 540,
        ShortWorkBreakRequired: 30,
        LongWorkBreakRequired: 45,
        DefaultNightHours: 10,
        EndDutyThreshold: 300,
        ShiftGap: 660,
        NightStartHour: 0,
        NightEndHour: 4,
        RestBetweenShifts: null);

    /// <summary>Parameters for everyone else.</summary>
    public static WtdRuleSet NonMobile { get; } = new(
        ValidBreakLength: 20,
        MaxWorkPeriod: 360,
        MaxPerWeek: null,
        AvgPerWeek: 2880,
        NoBreakPeriod: 360,
        ShortWorkPeriod: 540,
        ShortWorkBreakRequired: 20,
        LongWorkBreakRequired: 20,
        DefaultNightHours: 0,
        EndDutyThreshold: 180,
        ShiftGap: 660,
        NightStartHour: 0,
        NightEndHour: 6,
        RestBetweenShifts: 660);

    /// <summary>The rule set that applies to a worker, by whether they are a mobile worker.</summary>
    public static WtdRuleSet For(bool isMobileWorker) => isMobileWorker ? Mobile : NonMobile;
}
