/*
 * Models one continuous run of a single driver state, with lengths in minutes, as held in the
 * rolling day list. Each instance keeps a working length and start that the day list trims, next
 * to the full length and first start, plus an id from a shared static counter. Static helpers
 * convert between EActivity and EDrive, so a caller can test whether an incoming EDrive slice
 * continues the current run before merging it into that run.
 */
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    public class Activity
    {
        /// <summary>
        /// Returns null-tolerant debug text in the short form, which cuts the activity name to five
        /// characters and leaves out id and external reference.
        /// </summary>
        public static string ShowActivity(Activity a)
        {
            if (a == null)
                return "[Act null=\"True\"]";

            return a.ToString(false);
        }
        /// <summary>
        /// Holds the next id to hand out. Ids start at 1, so 0 is left free to mean "no activity"
        /// where ids are stored elsewhere.
        /// </summary>
        static UInt64 iCount = 1;
        static readonly object oIdLock = new object();

        public EActivity activity;
        /// <summary>
        /// Working length in minutes. The day list shortens it when the 24-hour window cuts into
        /// the head of this run.
        /// </summary>
        public int iTime;
        /// <summary>
        /// Full length, including minutes already trimmed off. Merges add to both lengths, so
        /// iOrigTime - iTime is the amount trimmed so far.
        /// </summary>
        public int iOrigTime;
        /// <summary>
        /// Working start, on the owner's minute scale. Trimming moves it forward by the same amount
        /// it cuts from iTime, so iStartTime + iTime still marks the end.
        /// </summary>
        public int iStartTime;
        /// <summary>
        /// Start as first recorded; the day list's trimming does not move it.
        /// </summary>
        public int iStartTimeOrig;
        // time of any duty event change withing this daily activity, null if no duty change    
        public int? iDutyChangeTime;
        public UInt64 id;
        public Int64 activityExternal;
        public EDutyEvent dutyEvent;
        /// <summary>
        /// Holds the slices merged into this run after the first one, each with its own length and
        /// POA flag. The split-rest checks scan these in order.
        /// </summary>
        public List<Activity> SubActivities;
        // flag if this rest activity was converted from POA
        public Boolean RestConvertedFromPOA;

        /// <summary>
        /// Leaves id and all times at 0; only the argument constructor draws an id.
        /// </summary>
        public Activity()
        {
            SubActivities = new List<Activity>();
        }

        [DebuggerStepThrough]
        public bool IsRest()
        {
            if (activity == EActivity.restInvalid ||
                activity == EActivity.restValid)
                return true;

            return false;
        }

        static string T2t(int mins)
        {
            TimeSpan ts = TimeSpan.FromMinutes(mins);
            // Hours come from TotalHours, so they can exceed 23: 135 gives 02:15 and 1500 gives
            // 25:00.
            return string.Format("{0:00}:{1:00}", (int)ts.TotalHours, ts.Minutes);
        }

        public override string ToString()
        {
            string act = this.activity.ToString();
            return string.Format("[Act act=\"{0}\" id=\"{1}\" len=\"{2,4}\" len_h=\"{3}\" len_orig=\"{4,4}\" len_orig_h=\"{5}\" t_start=\"{6,5}\" duty=\"{7}\"]",
                act,
                this.id,
                this.iTime, T2t(this.iTime),
                this.iOrigTime, T2t(this.iOrigTime),
                this.iStartTime,
                this.dutyEvent
                );
        }

        public string ToString(Boolean bLong)
        {
            string act = this.activity.ToString();
            // In the short form, names longer than five characters are cut, so restValid shows as
            // restV.
            if (act.Length > 5 && !bLong)
                act = act.Substring(0, 5);

            string s = string.Format("[Act act=\"{0}\" len=\"{1,4}\" len_h=\"{2}\" len_orig=\"{3,4}\" len_orig_h=\"{4}\" t_start=\"{5,5}\" duty=\"{6}\"",
                act,
                this.iTime, T2t(this.iTime),
                this.iOrigTime, T2t(this.iOrigTime),
                this.iStartTime,
                this.dutyEvent
                );
            if (bLong)
                s += string.Format(" id=\"{0}\"  extern=\"{1}\"", this.id, this.activityExternal);
            s += "]";
            return s;
        }

        public EDrive AsEDrive()
        {
            // Both rest kinds map to EDrive.rest; any value not listed throws.
            switch (this.activity)
            {
                case EActivity.drive:
                    return EDrive.driving;
                case EActivity.other:
                    return EDrive.available;
                case EActivity.restInvalid:
                case EActivity.restValid:
                    return EDrive.rest;
                case EActivity.outOfScope:
                    return EDrive.outOfScope;
                default:
                    throw (new Exception("Unhandled Enumerator: " + this.activity.ToString()));
            }
        }

        static UInt64 GetNextId()
        {
            // The lock makes the read and the increment one step, so concurrent constructors get
            // distinct ids.
            lock (oIdLock)
            {
                UInt64 ret = iCount;
                iCount++;
                return ret;
            }
        }

        public Activity(EActivity activity, int iTime, int iStartTime, Int64 activityExternal, EDutyEvent dutyEvent, Boolean restConvertedFromPOA)
        {
            this.activity = activity;
            this.iTime = iTime;
            this.iOrigTime = iTime;
            // Both lengths start equal and both starts start equal; only later trimming makes them
            // differ.
            this.iStartTime = this.iStartTimeOrig = iStartTime;
            this.activityExternal = activityExternal;
            this.id = GetNextId();
            this.dutyEvent = dutyEvent;
            this.iDutyChangeTime = null;
            this.RestConvertedFromPOA = restConvertedFromPOA;
            this.SubActivities = new List<Activity>();
        }

        static public EActivity GetActivityType(EDrive drive)
        {
            // Rest always maps to restValid, so a restInvalid run converted to EDrive and back
            // comes out as restValid.
            switch (drive)
            {
                case EDrive.driving:
                    return EActivity.drive;
                case EDrive.available:
                    return EActivity.other;
                case EDrive.rest:
                    return EActivity.restValid;
                case EDrive.outOfScope:
                    return EActivity.outOfScope;
                default:
                    throw (new Exception(String.Format("Unhandled event '{0}'", drive)));
            }
        }

        static public Boolean IsSame(EActivity a1, EActivity a2)
        {
            if (a1 == a2)
                return true;

            return false;
        }

        static public Boolean IsSame(EActivity a1, EDrive a2)
        {
            // outOfScope and any unlisted value fall through to false, even when compared against
            // EDrive.outOfScope. As a result, AddActivity starts a new run for every out-of-scope
            // slice.
            switch (a1)
            {
                case EActivity.drive: return a2 == EDrive.driving;
                case EActivity.other: return a2 == EDrive.available;
                case EActivity.restValid:
                case EActivity.restInvalid: return a2 == EDrive.rest;
            }

            return false;
        }
    }
}
