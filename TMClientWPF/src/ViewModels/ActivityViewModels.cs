using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using TMClientWPF.Helpers;
using TMClientWPF.Models;
using TMClientWPF.Service;
using System.Windows.Media;
using TMClientWPF.Resources.Controls;

namespace TMClientWPF.ViewModels;

/// <summary>
/// One segment of a day's strip, as shared by the DIP review and the RoadSide
/// activity strip. <see cref="Hours"/> is the segment's width as a percentage
/// of the day; <see cref="Minutes"/> is the underlying duration, kept so the
/// segment can name itself ("Driving", 258 min rather than 4h 18m) and so the
/// strip can be summed back to the day total.
/// </summary>
public class ActivityViewModel : ObservableObject
{
    public double Hours { get; init; }
    /// <summary>
    /// A segment built without a Type counts as Driving.
    /// </summary>
    public ActivityType Type { get; init; } = ActivityType.Driving;
    /// <summary>
    /// The duration label appears only for driving, work, or any segment at least 7% wide.
    /// </summary>
    public int Minutes { get; init; }

    public string Name => Type switch
    {
        ActivityType.Driving => "Driving",
        ActivityType.Work => "Other Work",
        ActivityType.Availability => "Available",
        ActivityType.Rest => "Rest",
        _ => "Unknown"
    };

    /// <summary>
    /// Total duration (<c>12h 34m</c>) when the segment is big enough to name
    /// the time inside it, otherwise empty.
    /// </summary>
    public string Time =>
        Hours > double.Epsilon && (Hours >= 7 || Type == ActivityType.Driving || Type == ActivityType.Work)
            ? $"{Math.Floor(Minutes / 60.0):00}h {Minutes % 60:00}m"
            : string.Empty;

    /// <summary>
    /// Minutes are recovered from the percentage and rounded per segment, e.g. 17.9167% of 1440
    /// gives 258. The segments can therefore sum to a minute or so off the day total.
    /// </summary>
    public static ActivityViewModel Create(double hours, ActivityType activityType, int totalMinutes)
        => new() { Hours = hours, Type = activityType, Minutes = (int)Math.Round(hours / 100.0 * totalMinutes) };

    /// <summary>The segment's share of the day, in percent (the chart's name for <see cref="Hours"/>).</summary>
    public double Length => Hours;

    public ActivityType Activity => Type;

    public Color Colour => Type switch
    {
        ActivityType.Driving => ActivityColours.Drive,
        ActivityType.Work => ActivityColours.Work,
        ActivityType.Availability => ActivityColours.Availability,
        ActivityType.Rest => ActivityColours.Rest,
        _ => Colors.Gray
    };

    public string Tooltip => string.IsNullOrEmpty(Time) ? Name : $"{Name} {Time}";

    /// <summary>Bar height on the distribution chart: driving tallest, rest lowest.</summary>
    public HorizontalDistributionChart.DistributionItemHeight Height => Type switch
    {
        ActivityType.Driving => HorizontalDistributionChart.DistributionItemHeight.Full,
        ActivityType.Work => HorizontalDistributionChart.DistributionItemHeight.ThreeQuarter,
        ActivityType.Availability => HorizontalDistributionChart.DistributionItemHeight.Half,
        _ => HorizontalDistributionChart.DistributionItemHeight.Quarter
    };
}

/// <summary>
/// One day on the activity strip: its segments, its axis date, and the text
/// shown when the driver hovers it.
/// </summary>
public class TmActivityChartItemViewModel : ObservableObject
{
    public TmActivityChartItemViewModel(List<ActivityViewModel> items, string date, double dateWidth, int dayMinutes, Func<double, string> tooltipClock)
    {
        // The day's length and clock travel with its segments, so the tooltip can map a cursor to
        // a time.
        TmActivityCollection = new TmActivityChartCollectionViewModel(items, dayMinutes, tooltipClock);
        Date = date;
        DateWidth = dateWidth;
    }

    public TmActivityChartCollectionViewModel TmActivityCollection { get; set; }
    public string Date { get; set; }
    public double DateWidth { get; set; }

    // The day as the results page reads it.
    public string DayLabelText => Date;
    public List<ActivityViewModel> Data => TmActivityCollection.Items.ToList();
    public int DayMinutes => TmActivityCollection.DayMinutes;
    public Func<double, string> ClockAt => TmActivityCollection.TooltipClock;
}

/// <summary>
/// A day's segments plus its size on the hover tooltip.
/// </summary>
public class TmActivityChartCollectionViewModel : ObservableObject
{
    public TmActivityChartCollectionViewModel(List<ActivityViewModel> items, int dayMinutes, Func<double, string> tooltipClock)
    {
        // The list is copied, so later changes to the caller's list do not reach the strip.
        Items = new ObservableCollection<ActivityViewModel>(items);
        DayMinutes = dayMinutes;
        TooltipClock = tooltipClock;
    }

    public ObservableCollection<ActivityViewModel> Items { get; set; }

    /// <summary>
    /// How long the day is, for turning a cursor position into a clock time.
    /// 0 &lt; <c>DayMinutes</c>.
    /// </summary>
    public int DayMinutes { get; set; }

    /// <summary>
    /// Clock time at a minute into this day. Injected rather than assumed:
    /// civil time, or time local to the vehicle when its card is at hand.
    /// </summary>
    public Func<double, string> TooltipClock { get; set; }
}

/// <summary>
/// A single row on the driver's recent-activity list: a time and a label shown beside it.
/// </summary>
public class ActivityRowViewModel
{
    public ActivityRowViewModel(ActivityEntry entry, IDisplayTimeService displayTime)
    {
        ArgumentNullException.ThrowIfNull(entry);
        ArgumentNullException.ThrowIfNull(displayTime);

        // Converted to display time first, so the row agrees with the rest of the screen.
        Time = displayTime.FromUtc(entry.OccurredAtUtc).ToString("HH:mm");
        Title = entry.Title;
        // A null detail becomes empty, so HasDetail is false and nothing shows under the title.
        Detail = entry.Detail ?? string.Empty;
    }

    /// <summary>The time the activity happened, in display time.</summary>
    public string Time { get; }

    /// <summary>The label shown beside the time, e.g. "Data downloaded".</summary>
    public string Title { get; }

    /// <summary>
    /// Optional supporting text shown under the title, e.g. what was downloaded. Empty when
    /// there is nothing to add beyond the title.
    /// </summary>
    public string Detail { get; }

    /// <summary>True when there is supporting text to show under the title.</summary>
    public bool HasDetail => !string.IsNullOrWhiteSpace(Detail);
}

public class AgencyViewModel
{
    public AgencyViewModel(string? agency, int? recId)
    {
        Description = agency;
        Id = recId;
    }

    public string? Description { get; set; }
    public int? Id { get; set; }
}
