using System;

namespace TMClientWPF.Models.DipTest
{
    /// <summary>
    /// The 56-day analysis window.
    /// </summary>
    public static class DipTestWindow
    {
        /// <summary>Number of calendar days examined.</summary>
        public const int Days = 56;

        /// <summary>The start of the window — today minus <see cref="Days"/> days.</summary>
        public static DateTime FirstDay(DateTime today)
        {
            // The time of day is dropped first, so the result is always midnight. Counting today,
            // the window spans 57 calendar dates.
            return today.Date.AddDays(-Days);
        }
    }
}
