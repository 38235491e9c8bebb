/*
 * Turns working-time engine findings into display records with a title, and into multi-line detail
 * text. Describe chooses a kind from the finding's runtime type, adds the matching title, and
 * keeps the finding and its evaluation zone on the record. Detail later switches on that stored
 * finding to build its lines. UTC instants go through the display time service, and engine-local
 * rest times are converted from the stored zone, or from the PC zone when none was given.
 * Unrecognised finding types give null from Describe and empty text from Detail.
 */
using System;
using System.Linq;
using TMClientWPF.Models.Wtd;
using TMClientWPF.Service;
using VelvoVex.Tachomaster.WTD;

namespace TMClientWPF.Helpers.Wtd;

/// <summary>
/// Titles and detail text for the infringement list and its expanded view.
/// </summary>
public static class WorkingTimeInfringementText
{
    public const string SixHourRuleTitle = "Work Period Expired";

    public const string NotEnoughBreakTitle = "Insufficient Break";

    public const string NotEnoughRestBetweenShiftsTitle = "Insufficient Break";

    public const string SixHourRuleDetail = "Worked longer than 6 hours straight";

    public const string NightWorkTitle = "24 Hour Work Limit Exceeded";

    public const string WeeklyHoursTitle = "Maximum Weekly Work Exceeded";

    /// <summary>
    /// Lines are joined with this separator only, so the detail text has no trailing line break.
    /// </summary>
    private const string LineBreak = "\n";

    // ---- The two use cases: description (the list) and detail (the expansion) ----

    public static WorkingTimeInfringement? Describe(WtdInfringement infringement) =>
        Describe(infringement, evaluationZone: null);

    /// <summary>
    /// The zone given here is stored on the record and used later by Detail to convert the
    /// rest-between-shifts times; with null, those times are read as PC-local.
    /// </summary>
    public static WorkingTimeInfringement? Describe(WtdInfringement infringement, TimeZoneInfo? evaluationZone)
    {
        ArgumentNullException.ThrowIfNull(infringement);

        // The null arm is cast to a nullable kind so the switch has a nullable type, and unmatched
        // findings end as null rather than throwing.
        var kind = infringement switch
        {
            WorkPeriodExpired => WorkingTimeInfringementKind.SixHourRule,
            InsufficientBreak => WorkingTimeInfringementKind.NotEnoughBreak,
            InsufficientRestBetweenShifts => WorkingTimeInfringementKind.NotEnoughRestBetweenShifts,
            NightWorkLimitExceeded => WorkingTimeInfringementKind.NightWork,
            MaximumWeeklyWorkExceeded => WorkingTimeInfringementKind.WeeklyHours,
            _ => (WorkingTimeInfringementKind?)null
        };

        // The record's time comes from the finding's OccurredAtUtc, and its title comes from
        // TitleOf for the chosen kind.
        return kind is { } k ? new WorkingTimeInfringement(k, infringement.OccurredAtUtc, TitleOf(k), infringement, evaluationZone) : null;
    }

    public static string Detail(this WorkingTimeInfringement infringement, IDisplayTimeService displayTime)
    {
        ArgumentNullException.ThrowIfNull(infringement);
        ArgumentNullException.ThrowIfNull(displayTime);

        // The switch is on the stored finding, not on Kind, so each arm can read that finding's
        // own fields.
        return infringement.Finding switch
        {
            WorkPeriodExpired w => Lines(
                "Period Start: " + DateTimeText(displayTime.FromUtc(w.PeriodStartUtc)),
                "Period End: " + DateTimeText(displayTime.FromUtc(w.PeriodEndUtc)),
                "Period Length: " + HoursMinutes(w.WorkMinutes),
                "Period Allowed: " + HoursMinutes(WtdRuleSet.Mobile.MaxWorkPeriod),
                SixHourRuleDetail),
            InsufficientBreak b => Lines(
                "Total Work: " + HoursMinutes(b.WorkMinutes),
                "Total Break: " + HoursMinutes(b.BreakMinutes),
                "Valid Breaks: " + b.ValidBreaks.ToString(System.Globalization.CultureInfo.InvariantCulture),
                "Short Breaks: " + b.ShortBreaks.ToString(System.Globalization.CultureInfo.InvariantCulture),
                "Break Required: " + HoursMinutes(b.RequiredBreakMinutes)),
            InsufficientRestBetweenShifts c => Lines(
                "Insufficient Rest Between Shifts",
                $"Total Rest: {HoursMinutes(WholeMinutes(c.RestMinutes))}  (-{HoursMinutes(WholeMinutes(c.ShortByMinutes))})",
                "Rest Required: " + HoursMinutes(c.RuleMinutes),
                "Rest Start: " + DateTimeText(FromEngineLocal(c.PreviousShiftEndLocal, infringement.EvaluationZone, displayTime)),
                "Rest End: " + DateTimeText(FromEngineLocal(c.NextShiftStartLocal, infringement.EvaluationZone, displayTime))),
            NightWorkLimitExceeded n => Lines(
                "Start of 24hr: " + DateTimeText(displayTime.FromUtc(n.WindowStartUtc)),
                "End of 24hr: " + DateTimeText(displayTime.FromUtc(n.WindowEndUtc)),
                "Total Work: " + HoursMinutes(n.WorkMinutes),
                "Work Allowed: " + HoursMinutes(n.MaxMinutes)),
            MaximumWeeklyWorkExceeded mww => mww.LeaveMinutes > 0
                ? Lines(WeekEnding(mww), TotalHours(mww), "Including Leave: " + HoursMinutes(WholeMinutes(mww.LeaveMinutes)))
                : Lines(WeekEnding(mww), TotalHours(mww)),
            _ => string.Empty
        };
    }

    /// <summary>
    /// This throws for a kind value outside the five handled ones; Describe only ever passes one of
    /// those five.
    /// </summary>
    private static string TitleOf(WorkingTimeInfringementKind kind) => kind switch
    {
        WorkingTimeInfringementKind.SixHourRule => SixHourRuleTitle,
        WorkingTimeInfringementKind.NotEnoughBreak => NotEnoughBreakTitle,
        WorkingTimeInfringementKind.NotEnoughRestBetweenShifts => NotEnoughRestBetweenShiftsTitle,
        WorkingTimeInfringementKind.NightWork => NightWorkTitle,
        WorkingTimeInfringementKind.WeeklyHours => WeeklyHoursTitle,
        _ => throw new ArgumentOutOfRangeException(nameof(kind), kind, null)
    };

    // Engine-local times are converted from the evaluation zone when known, otherwise from the PC zone.
    private static DateTime FromEngineLocal(DateTime engineLocal, TimeZoneInfo? evaluationZone, IDisplayTimeService displayTime) =>
        evaluationZone is not null ? displayTime.FromZoneLocal(engineLocal, evaluationZone) : displayTime.FromPcLocal(engineLocal);

    // Whole minutes, floored and never negative.
    private static int WholeMinutes(decimal minutes) => (int)Math.Floor(Math.Max(0m, minutes));

    // Whole minutes in hh:mm (no seconds).
    public static string HoursMinutes(int minutes)
    {
        // Negative input is clamped to zero, so -30 gives "00:00".
        var t = Math.Max(0, minutes);
        // The hours field is padded to two digits but not limited, so 125 gives "02:05" and 6000
        // gives "100:00".
        return $"{t / 60:00}:{t % 60:00}";
    }

    // Time followed by the date in dd-MM-yyyy order.
    private static string DateTimeText(DateTime shown) => shown.ToString("HH:mm dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Only the date of WeekSunday is shown, with no zone conversion.
    /// </summary>
    private static string WeekEnding(MaximumWeeklyWorkExceeded mww) => "Week Ending: " + mww.WeekSunday.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Decimal weekly minutes are floored before formatting, so 2890.7 minutes shows as "48:10".
    /// </summary>
    private static string TotalHours(MaximumWeeklyWorkExceeded mww) => "Total Hours: " + HoursMinutes(WholeMinutes(mww.WorkMinutes));

    /// <summary>
    /// The lines are kept in the order they are passed, which sets the order shown in the expanded
    /// view.
    /// </summary>
    private static string Lines(params string[] lines) => string.Join(LineBreak, lines);
}
