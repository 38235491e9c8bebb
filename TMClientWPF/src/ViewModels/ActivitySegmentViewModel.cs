using System;

namespace TMClientWPF.ViewModels;

/// <summary>
/// One activity-period block on the timeline bar: positioned by its start
/// minute, sized by its length, with a tooltip naming the activity and its
/// clock span.
/// </summary>
public class ActivitySegmentViewModel
{
    public ActivityType Activity { get; }
    public double StartMinute { get; }
    public double Minutes { get; }
    public string Tooltip { get; }

    public ActivitySegmentViewModel(ActivityType activity, double startMinute, double minutes, Func<double, string>? clockAt = null)
    {
        Activity = activity;
        StartMinute = startMinute;
        Minutes = minutes;
        // A caller-supplied formatter replaces FormatClock for both ends of the span.
        var clock = clockAt ?? FormatClock;
        Tooltip = $"{Describe(activity)} {clock(startMinute)}–{clock(startMinute + minutes)}";
    }

    /// <summary>
    /// Unlisted activity values fall through to "Unknown" rather than throwing.
    /// </summary>
    internal static string Describe(ActivityType activity) => activity switch
    {
        ActivityType.Driving => "Drive",
        ActivityType.Work => "Other work",
        ActivityType.Availability => "Period of availability",
        ActivityType.Rest => "Rest",
        _ => "Unknown",
    };

    internal static string FormatClock(double minuteOfDay)
    {
        // Clamped to 0–1440 before rounding, so 1439.6 rounds to 1440 and shows "24:00", while 605
        // shows "10:05".
        int m = (int)Math.Round(Math.Clamp(minuteOfDay, 0, 1440));
        return m >= 1440 ? "24:00" : $"{m / 60:00}:{m % 60:00}";
    }
}
