/*
 * Builds the fixed seven-day activity strip from driver-card days. ActivityDayBuckets groups the
 * card's days into DaysShown days in the display zone, given the service's current UTC time;
 * Present then maps each day's spans to segments sized as a percentage of that day, adds a date
 * label and attaches a tooltip clock.
 */
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using TMClientWPF.Helpers;
using TMClientWPF.Models.DipTest;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels;

/// <summary>
/// Turns card-file activity into the seven-day chart the driver sees.
/// </summary>
public static class ActivityChartDays
{
    /// <summary>Always a fixed week, whatever the file holds: the strip never resizes.</summary>
    public const int DaysShown = 7;

    public static List<TmActivityChartItemViewModel> Present(
        IEnumerable<DriverCardActivityDay> cardDays,
        IDisplayTimeService displayTime,
        double dateWidth)
    {
        // A null display service throws; null card days are treated as an empty list.
        ArgumentNullException.ThrowIfNull(displayTime);

        var zone = displayTime.Zone;
        var days = ActivityDayBuckets.Build(cardDays ?? Array.Empty<DriverCardActivityDay>(),
                                            zone, displayTime.UtcNow, DaysShown);

        // Width is span minutes over the day's own minutes: 258 of 1440 gives 17.92%, which Create
        // rounds back to 258 minutes.
        return days.Select(day => new TmActivityChartItemViewModel(
                items: day.Spans.Select(span => ActivityViewModel.Create(
                                           span.Minutes * 100.0 / day.Minutes,
                                           ToActivityType(span.Activity),
                                           day.Minutes))
                                .ToList(),
                date: day.Date.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture),
                dateWidth: dateWidth,
                dayMinutes: day.Minutes,
                tooltipClock: ClockFor(day, zone)))
            .ToList();
    }

    /// <summary>
    /// Any code not listed, including future ones, maps to Unknown.
    /// </summary>
    internal static ActivityType ToActivityType(ActivityTypeCode code) => code switch
    {
        ActivityTypeCode.Rest => ActivityType.Rest,
        ActivityTypeCode.Availability => ActivityType.Availability,
        ActivityTypeCode.Work => ActivityType.Work,
        ActivityTypeCode.Driving => ActivityType.Driving,
        _ => ActivityType.Unknown
    };

    /// <summary>
    /// At or past half a minute before the day's end the clock reads "24:00" (1439.6 of 1440);
    /// otherwise the rounded minute, floored at 0, is added to the day's UTC start and shown in the
    /// zone.
    /// </summary>
    private static Func<double, string> ClockFor(DisplayActivityDay day, TimeZoneInfo zone)
    {
        // Civil time, so the lead-in day's tooltip agrees with the day column above it.
        return minuteOfDay => minuteOfDay >= day.Minutes - 0.5
            ? "24:00"
            : TimeZoneInfo.ConvertTimeFromUtc(day.StartUtc.AddMinutes(Math.Round(Math.Max(0, minuteOfDay))), zone)
                .ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
    }
}
