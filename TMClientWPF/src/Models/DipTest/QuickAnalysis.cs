using System;

namespace TMClientWPF.Models.DipTest
{
    /// <summary>
    /// The headline figures the Dip Test turns the DDD files into.
    /// </summary>
    public class QuickAnalysis
    {
        /// <param name="restRemainingRequired">
        ///     Rest still required; <c>null</c> when none is outstanding.
        /// </param>
        public QuickAnalysis(DateTime lastActivityTime, TimeSpan driveAvailableToday, TimeSpan driveAvailableTomorrow,
                             TimeSpan driveAvailableFortnight, bool driven910HoursThisWeek, 
                             int shortDailyRestsThisWeek, TimeSpan? restRemainingRequired = null, 
                             bool weeklyRestDue = false)
        {
            // The last two arguments are optional. Leaving them out means no rest outstanding and
            // weekly rest not due.
            LastActivityTime      = lastActivityTime;
            DriveAvailableToday   = driveAvailableToday;
            DriveAvailableTomorrow    = driveAvailableTomorrow;
            DriveAvailableFortnight = driveAvailableFortnight;
            Driven910HoursThisWeek  = driven910HoursThisWeek;
            ShortDailyRestsThisWeek = shortDailyRestsThisWeek;
            // Null and TimeSpan.Zero are distinct values here. The documented meaning of "none
            // outstanding" belongs to null.
            RestRemainingRequired   = restRemainingRequired;
            WeeklyRestDue           = weeklyRestDue;
        }

        /// <summary>Time of the last recorded activity.</summary>
        public DateTime LastActivityTime { get; }

        /// <summary>Driving time still available today.</summary>
        public TimeSpan DriveAvailableToday { get; }

        /// <summary>Driving time available tomorrow.</summary>
        public TimeSpan DriveAvailableTomorrow { get; }

        /// <summary>Driving time still available in the current fortnight.</summary>
        public TimeSpan DriveAvailableFortnight { get; }

        /// <summary>Whether extended daily driving has been used this week.</summary>
        public bool Driven910HoursThisWeek { get; }

        /// <summary>Number of reduced daily rests taken this week.</summary>
        public int ShortDailyRestsThisWeek { get; }

        /// <summary>
        /// Rest still required, or null when none is outstanding.
        /// </summary>
        public TimeSpan? RestRemainingRequired { get; }

        /// <summary>
        /// True when a weekly rest is due.
        /// </summary>
        public bool WeeklyRestDue { get; }
    }
}
