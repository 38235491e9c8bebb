using System.Collections.Generic;
using System.Linq;
using TMClientWPF.Helpers;

namespace TMClientWPF.ViewModels
{
    /// <summary>
    /// One full 1440-minute day as a horizontal stack of proportional segments.
    /// Built from that day's <see cref="ActivitySegmentViewModel"/>
    /// records; a day may have zero segments (rendered as an empty bar).
    /// </summary>
    public class DayActivityBarViewModel
    {
        internal const int MinutesInADay = 1440;

        /// <summary>The day's label, e.g. "28 Mar".</summary>
        public string Label { get; }

        /// <summary>The day's segments (read-only for the inspector panel).</summary>
        public List<ActivitySegmentViewModel> Segments { get; }

        /// <summary>The day's Driving total, formatted, e.g. "5h30m"; "—" when the day has no segments.</summary>
        public string DriveTotal { get; }

        public DayActivityBarViewModel(string label, List<ActivitySegmentViewModel> segments)
        {
            Label = label;
            // A null list becomes empty, so Segments is never null and DriveTotal shows "—".
            Segments = segments ?? new List<ActivitySegmentViewModel>();
            double driveMinutes = Segments
                .Where(segment => segment.Activity == ActivityType.Driving)
                .Sum(segment => segment.Minutes);
            // False when there are no segments or every segment is Unknown.
            HasData = Segments.Any(segment => segment.Activity != ActivityType.Unknown);
            // "—" only for zero segments; a day with segments but no driving formats 0 minutes.
            // Example: driving segments of 240 and 90 sum to 330 minutes.
            DriveTotal = Segments.Count == 0 ? "—" : TachographUtilities.FormatDuration(driveMinutes);
        }

        public bool HasData { get; }
    }
}
