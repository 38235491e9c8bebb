using System;
using System.Collections.Generic;

namespace TMClientWPF.Models.DipTest
{
    /// <summary>The ordered activities for one calendar day.</summary>
    public class DriverCardActivityDay
    {
        /// <summary>
        /// The list is stored as passed and is not sorted here, so activity order is whatever the
        /// caller built.
        /// </summary>
        public DriverCardActivityDay(DateTime activityRecordDate, List<DriverCardActivity> activities)
        {
            ActivityRecordDate = activityRecordDate;
            Activities         = activities;
        }

        /// <summary>The calendar day this record is for.</summary>
        public DateTime ActivityRecordDate { get; }

        /// <summary>The activities recorded on that day, in order.</summary>
        public List<DriverCardActivity> Activities { get; }
    }
}
