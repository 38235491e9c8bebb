/*
 * Draws a horizontal track of activity segments as grid columns sized by each segment's minutes,
 * and rebuilds the whole grid whenever the Segments list is replaced. Each segment becomes a
 * border whose background is looked up by resource key from its activity type, so colours follow
 * theme changes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Resources.Controls;

public partial class ActivityTrack : UserControl
{
    private const string DriveBrushKey = "ActivityDriveBrush";
    private const string WorkBrushKey = "ActivityWorkBrush";
    private const string AvailabilityBrushKey = "ActivityAvailabilityBrush";
    private const string RestBrushKey = "ActivityRestBrush";
    private const string UnknownBrushKey = "ThemeControlBorderBrush";

    public static readonly DependencyProperty SegmentsProperty =
        DependencyProperty.Register(
            nameof(Segments),
            typeof(IReadOnlyList<ActivitySegmentViewModel>),
            typeof(ActivityTrack),
            new PropertyMetadata(null, OnSegmentsChanged));

    public IReadOnlyList<ActivitySegmentViewModel>? Segments
    {
        get => (IReadOnlyList<ActivitySegmentViewModel>?)GetValue(SegmentsProperty);
        set => SetValue(SegmentsProperty, value);
    }

    public ActivityTrack()
    {
        InitializeComponent();

        // This is a resource reference rather than a fixed brush, so the rest colour follows the
        // theme; it is also what shows when the segment list is null or empty.
        TrackRoot.SetResourceReference(BackgroundProperty, RestBrushKey);
    }

    private static void OnSegmentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ActivityTrack)d).Rebuild();
    }

    private void Rebuild()
    {
        // Both collections are cleared first, so column indexes stay aligned with children when
        // the new list is shorter than the old one.
        SegmentContainer.ColumnDefinitions.Clear();
        SegmentContainer.Children.Clear();

        var segments = Segments;
        if (segments is null || segments.Count == 0)
            return;

        for (int i = 0; i < segments.Count; i++)
        {
            var segment = segments[i];

            SegmentContainer.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(System.Math.Max(0, segment.Minutes), GridUnitType.Star),
            });

            var segmentElement = new Border
            {
                ToolTip = segment.Tooltip,
            };
            segmentElement.SetResourceReference(Border.BackgroundProperty, BrushKeyFor(segment.Activity));

            Grid.SetColumn(segmentElement, i);
            SegmentContainer.Children.Add(segmentElement);
        }
    }

    /// <summary>
    /// Unrecognised activity values fall back to the border brush key.
    /// </summary>
    internal static string BrushKeyFor(ActivityType activity) => activity switch
    {
        ActivityType.Driving => DriveBrushKey,
        ActivityType.Work => WorkBrushKey,
        ActivityType.Availability => AvailabilityBrushKey,
        ActivityType.Rest => RestBrushKey,
        _ => UnknownBrushKey,
    };
}
