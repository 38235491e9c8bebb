/*
 * Tracks one driver's working day while tachograph activities are replayed. It adds up drive, rest
 * and other minutes, decides when a qualifying daily rest closes the day, and raises or completes
 * the daily-driving, rest-too-late and rest-too-short infringement messages. Each activity goes
 * through activity(), which adds minutes, marks the day as worked and checks the driving limit.
 * CheckAndTakeDailyRest and CheckDayLength then look for a long, split, short or double-manned
 * rest and for an overrun of the allowed day length, while CalcLongestRestInDay keeps the longest
 * rest seen inside the 24- and 30-hour windows. When a rest qualifies, NewDay completes the open
 * messages, may withdraw the previous reduced rest, logs the day rest, starts a new epoch and
 * period and clears the per-day state. Most state is shared through main with the week counters,
 * the activity list, the infringement engine and the logs, and RePopulate restores the saved
 * fields from the serializer.
 */
using System;
using System.Linq;
using System.Text;
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Base.src;
using VelvoVex.Tachomaster.DriversHours.Base.Relaxation;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    /// <summary>
    /// Day-level epoch. Drive, Rest, Other, EpochNo and ActivityExternal come from the base class.
    /// Every decision here also reads or writes state on main, so the order in which the caller
    /// invokes activity, CalcLongestRestInDay, CheckDayLength and CheckAndTakeDailyRest decides
    /// which values each method sees.
    /// </summary>
    public class Ep2_Day : Epoch
    {
        /// <summary>
        /// All of these integer durations are minutes, matching the integer time line used by
        /// main.CurrentTimeI: _1_HOUR is 60, _9_HOURS is 540, _11_HOURS is 660, _24_HOURS is 1440
        /// and _30_HOURS is 1800.
        /// </summary>
        public const int _1_HOUR = 1 * 60;
        public const int _2_HOURS = 2 * 60;
        public const int _6_HOURS = 6 * 60;
        public const int _9_HOURS = 9 * 60;
        public const int _11_HOURS = 11 * 60;
        public const int _24_HOURS = 24 * 60; //minutes
        public const int _30_HOURS = 30 * 60; //minutes

        /// <summary>
        /// The only values CheckDayLength assigns to MaxDayLength: 21 and 19 hours for a
        /// multi-manned day, and 15 and 13 hours otherwise.
        /// </summary>
        private static readonly TimeSpan ts21h = TimeSpan.FromHours(21);
        private static readonly TimeSpan ts19h = TimeSpan.FromHours(19);
        private static readonly TimeSpan ts15h = TimeSpan.FromHours(15);
        private static readonly TimeSpan ts13h = TimeSpan.FromHours(13);

        /// <summary>
        /// Set back to the enum's zero value at every new epoch. CheckLengthDayDrive moves it from
        /// NORMAL to EXTENDED or EXCEEDED as Drive grows, and only EXCEEDED fires the daily driving
        /// infringement.
        /// </summary>
        internal EDayType dayType = 0;
        /// <summary>
        /// Becomes true on the first in-scope drive or work of the day, so main.eWeek.iWorkedDays
        /// is incremented at most once between resets.
        /// </summary>
        internal bool bWorkingDay = false;
        internal ulong iNewDayRestPointer = 0;
        /// <summary>
        /// Recomputed on every CheckAndTakeDailyRest call as CurrentTimeI &lt; 1440, so it is true
        /// only within the first 24 hours of the replay time line. While it is true, IsValidRest
        /// accepts rests without the timing checks and no rest infringements are raised.
        /// </summary>
        bool bFirstEverDay = false;
        /// <summary>
        /// Id and kind of the activity already accepted as the current day rest. IsValidRest
        /// accepts the same activity again only when both match, so a different activity placed at
        /// the same id under another rest kind is checked again.
        /// </summary>
        internal ulong iDayRestActivityId = 0;
        internal EDayRestSimple eLastDayRest = EDayRestSimple.rNull;
        /// <summary>
        /// Snapshot of the previous epoch, taken by NewEpochPreExtra. iRestLast is added to Rest
        /// when a rest infringement is raised, so the rest that closed the previous epoch is
        /// counted too.
        /// </summary>
        internal int iDriveLast = 0;
        internal long activityExternalLast = 0;
        internal int iRestLast = 0;

        /// <summary>
        /// Id of the second part of the split rest in use, or 0 when none. IsSplitRestValid and
        /// IsNewSplitRestPossible start from it.
        /// </summary>
        internal ulong iSplitRestPointer = 0;
        /// <summary>
        /// Three states: null while undecided, true once CheckMultiManning sees crew mode as the
        /// ferry mode stops, and false once over an hour of single-crew driving is seen. NewDay
        /// sets it back to null. Every reader treats null as not multi-manned.
        /// </summary>
        internal bool? MultiManningDay = null;
        /// <summary>
        /// Each of these three messages is raised at most once per day. While one is non-null the
        /// code amends it instead of creating another, and NewDay completes and then clears all
        /// three.
        /// </summary>
        internal Message mRestTooLate;
        internal Message mRestTooShort;
        internal Message mDailyDriveExceeded;
        private EDayStartEvent eDayStartEvent;
        /// <summary>
        /// Copy of dtStartDailyRest taken when the day rolled over. EndLastDailyRest adds the
        /// minimum rest length to it.
        /// </summary>
        internal DateTime dtStartLastDailyRest;
        /// <summary>
        /// Longest rest in minutes inside the 24- and 30-hour windows from StartOfDay. The plain
        /// field holds the best completed rest; the Prov field holds the rest still running.
        /// CalcLongestRestInDay moves Prov into the plain field when the rest ends or the window
        /// closes.
        /// </summary>
        internal int iLongestRestIn24h;
        internal int iLongestRestIn24hProv;
        internal int iLongestRestIn30h;
        internal int iLongestRestIn30hProv;
        /// <summary>
        /// Set by activity when a ferry-mode rest of at least 1440 minutes is seen.
        /// CheckAndTakeDailyRest then starts an rAfterWeekly day at the first call where the driver
        /// is no longer resting, and clears the flag.
        /// </summary>
        public bool bNewDayByWeekChangeNeed;

        /// <summary>
        /// Moved to the first in-scope drive or work of the day by activity. DateTime.MinValue
        /// marks a day carried out of scope, and CheckDayLength treats it as zero elapsed time.
        /// </summary>
        internal DateTime StartOfDay = DateTime.MinValue;
        internal DateTime StartOfPrevDay = DateTime.MinValue;
        /// <summary>
        /// Recomputed on each CheckDayLength pass that gets past its early returns, and saved as
        /// whole minutes.
        /// </summary>
        public TimeSpan MaxDayLength = TimeSpan.Zero;
        /// <summary>
        /// End time of the latest non-rest activity, which is when a following rest starts. NewDay
        /// sets it to MinValue after copying it to dtStartLastDailyRest and using it to clear the
        /// period-end log.
        /// </summary>
        internal DateTime dtStartDailyRest = DateTime.MinValue;
        /// <summary>
        /// Holds the NewDay time at which a previous reduced rest was withdrawn. While StartOfDay
        /// still equals it, PrevReducedRestSatisfiedByThisRest returns false, so one day cannot
        /// cancel two reduced rests.
        /// </summary>
        internal DateTime dtDissableRestFromRemoval = DateTime.MinValue;

        /// <summary>
        /// Start times of the rests counted in the matching minute fields above. MinValue means no
        /// rest has been recorded.
        /// </summary>
        internal DateTime dtLongestRestIn24h = DateTime.MinValue;
        internal DateTime dtLongestRestIn24hProv = DateTime.MinValue;
        internal DateTime dtLongestRestIn30h = DateTime.MinValue;
        internal DateTime dtLongestRestIn30hProv = DateTime.MinValue;

        //------------------------------------
        public EDayStartEvent DayStartEvent { get { return this.eDayStartEvent; } }
        public EDayType DayType { get { return this.dayType; } }

        /// <summary>
        /// Restores the day's state from a saved serializer. It copies the fields first and then
        /// normalises them, because the later steps work on the values just copied.
        /// </summary>
        internal override void RePopulate(DHXmlSerializer xml)
        {
            this.Drive = xml.Day_Drive;
            this.Rest = xml.Day_Rest;
            this.Other = xml.Day_Other;
            this.EpochNo = xml.Day_EpochNo;

            this.dayType = xml.Day_Type;
            // Newer saves carry the start of day as a DateTime. Otherwise the integer minute time
            // is converted through main.
            if (xml.Day_StartOfDayDt != DateTime.MinValue)
            {
                this.StartOfDay = xml.Day_StartOfDayDt;
            }
            else { this.StartOfDay = main.ConvertITime2DateTime(xml.Day_StartOfDay); }
            this.StartOfPrevDay = xml.Day_StartOfPrevDayDt;
            this.iDayRestActivityId = xml.Day_RestActivityId;
            this.eLastDayRest = xml.Day_LastRestType;
            this.iSplitRestPointer = xml.Day_SplitRestPointer;
            this.bWorkingDay = xml.Day_WorkingDay;
            this.iNewDayRestPointer = xml.Day_NewDayRestPointer;

            this.ActivityExternal = xml.Day_ActivityExternal;
            this.iDriveLast = xml.Day_DriveLast;
            this.iRestLast = xml.Day_RestLast;

            this.activityExternalLast = xml.Day_ActivityExternalLast;
            this.MultiManningDay = xml.Day_MultiManning;

            this.mRestTooLate = xml.Day_M_RestTooLateInfringement;
            this.mRestTooShort = xml.Day_M_NoDayRest;
            this.mDailyDriveExceeded = xml.Day_M_DriveExceeded;
            this.dtStartDailyRest = xml.Day_StartDailyRest;
            this.dtDissableRestFromRemoval = xml.Day_DissableRestFromRemoval;
            this.dtStartLastDailyRest = xml.Day_StartLastDailyRest;
            // The saved value is in whole minutes, so any seconds part of MaxDayLength is lost on
            // the way back.
            this.MaxDayLength = TimeSpan.FromMinutes(xml.Day_MaxDayLength);
            iLongestRestIn24h = xml.Day_LongestRestIn24h;
            iLongestRestIn24hProv = xml.Day_LongestRestIn24hProv;
            iLongestRestIn30h = xml.Day_LongestRestIn30h;
            iLongestRestIn30hProv = xml.Day_LongestRestIn30hProv;
            dtLongestRestIn24h = xml.Day_LongestRestIn24h_t;
            dtLongestRestIn24hProv = xml.Day_LongestRestIn24hProv_t;
            dtLongestRestIn30h = xml.Day_LongestRestIn30h_t;
            dtLongestRestIn30hProv = xml.Day_LongestRestIn30hProv_t;

            // NewDay calls ExtraDetails.Contains on these messages, so a null details string is
            // replaced by an empty one to keep that call from throwing.
            if (this.mRestTooLate != null && this.mRestTooLate.ExtraDetails == null) { this.mRestTooLate.ExtraDetails = string.Empty; }
            if (this.mRestTooShort != null && this.mRestTooShort.ExtraDetails == null) { this.mRestTooShort.ExtraDetails = string.Empty; }
            if (this.mDailyDriveExceeded != null && this.mDailyDriveExceeded.ExtraDetails == null) { this.mDailyDriveExceeded.ExtraDetails = string.Empty; }

            // A state saved under a different legislation version may not share this rest
            // bookkeeping, so the accepted day-rest identity is cleared and the next IsValidRest
            // call checks every candidate again.
            if(xml.Main_LegislationVersion != 7)
            {
                this.iDayRestActivityId = 0;
                this.eLastDayRest = EDayRestSimple.rNull;
            }
        }

        /// <summary>
        /// A fresh day starts at the replay's current time. The base class receives the initial
        /// counters and the owning DriverHours.
        /// </summary>
        public Ep2_Day(int iDrive, int iRest, int iOther, DriverHours main, long activityExternal)
            : base(iDrive, iRest, iOther, main, activityExternal)
        {
            this.StartOfDay = main.CurrentTimeDt;
        }
       
        //******************************************************************************************************

        public void NewDay(EDayStartEvent eEvent, ETachoMode tachoMode)
        {
            // Closes the current day and opens the next one. The open rest messages are completed
            // first, while StartOfDay, dtStartDailyRest and the longest-rest trackers still
            // describe the day that is ending, because all of them are reset further down. Only
            // messages with no GFP yet are touched, so a message is finished once.
            bool isMultiManning = this.MultiManningDay != null && this.MultiManningDay.Value;
            //get actual value for workingDayLength: 
            if (this.mRestTooLate != null && this.mRestTooLate.Gfp == null)
            {
                // Minutes from the start of the day to the start of the closing rest. For example,
                // a day starting at 06:00 with the rest starting at 20:30 gives 870.
                var workingDayLength = (int)(this.dtStartDailyRest - this.StartOfDay).TotalMinutes;
                this.mRestTooLate.AddExtraDetail("a_day", workingDayLength);

                // r_req is the required rest in minutes, stored on the message when it was raised
                // and read back here.
                var restRequired = TimeSpan.FromMinutes(Convert.ToInt32(this.mRestTooLate.GetExtraDetails("r_req")));
                int? longestRest = null;
                DateTime longestRestStart = DateTime.MinValue;
                TimeSpan restShortBy;

                // An r_short that is already stored, for example on a message restored by
                // RePopulate, is reused so that the shortfall is not worked out again from
                // trackers that may have changed.
                if (this.mRestTooLate.ExtraDetails.Contains("r_short"))
                {//recalc
                    restShortBy = TimeSpan.FromMinutes(Convert.ToInt32(this.mRestTooLate.GetExtraDetails("r_short")));
                }
                else
                {
                    if (isMultiManning)
                    {
                        longestRest = iLongestRestIn30h;
                        longestRestStart = dtLongestRestIn30h;
                    }
                    else
                    {
                        longestRest = iLongestRestIn24h;
                        longestRestStart = dtLongestRestIn24h;
                    }

                    // When the longest rest in the window started after the infringement time, the
                    // shortfall is how late it began. For example, an infringement at 21:00 and a
                    // longest rest starting at 22:30 give 90 minutes. Without such a rest, the
                    // whole requirement is the shortfall.
                    if (longestRestStart > this.mRestTooLate.T)
                    {
                        restShortBy = longestRestStart - this.mRestTooLate.T;
                        if (restShortBy > restRequired) restShortBy = restRequired; //that possible, overnight is continues time
                    }
                    else
                    {
                        restShortBy = restRequired;
                    }

                    this.mRestTooLate.AddExtraDetail("r_short", (int)restShortBy.TotalMinutes);
                }

                // Sets the GFP band from the shortfall. The 90 minutes from the example above is
                // over one hour and no more than two, so it gives band 2.
                CalculateGFPForRestTooLate(this.mRestTooLate, restShortBy, isMultiManning);

                // A relaxed requirement R counts as applied when the working day ended by 1440 - R
                // minutes after the start, or when the longest rest began by then and lasted at
                // least R. For example, R = 600 gives a limit of 840, so a working day of 800
                // minutes qualifies.
                bool HasBeenRelaxationApplied(int relaxedDailyRestRequirement)
                {
                    int maxStartOffset = _24_HOURS - relaxedDailyRestRequirement;
                    if (workingDayLength <= maxStartOffset)
                        return true;
                    if (longestRest.HasValue && (int)(longestRestStart - this.StartOfDay).TotalMinutes <= maxStartOffset &&
                        longestRest >= relaxedDailyRestRequirement)
                        return true;
                    return false;
                }

                // Only when no rlx detail is stored yet: the relaxation values in force at the
                // infringement time are fetched, and those with a value that
                // HasBeenRelaxationApplied accepts are stored on the message.
                if (!this.mRestTooLate.IsExtraDetails("rlx"))
                {//recalc relaxation flags
                    RelaxationMetricValue[] vals = main.GetRelaxedReg(ERelaxationMetric.DailyRestRequirement, mRestTooLate.T);
                    var distinctValueCount = vals.Count();
                    if (distinctValueCount > 0)
                    {
                        var valsTemp = vals.Where(x => x.Val.HasValue && HasBeenRelaxationApplied(x.Val.Value));
                        this.mRestTooLate.AddAmendExtraDetail("rlx", valsTemp);
                    }
                }
            }

            // For the rest-too-short message, the working-day length is stored in the same way
            // before the shortfall is worked out.
            if (this.mRestTooShort != null && this.mRestTooShort.Gfp == null)
            {
                var workingDayLength = (int)(this.dtStartDailyRest - this.StartOfDay).TotalMinutes;
                this.mRestTooShort.AddExtraDetail("a_day", workingDayLength);

                var restRequired = TimeSpan.FromMinutes(Convert.ToInt32(this.mRestTooShort.GetExtraDetails("r_req")));
                // Despite its name, this holds the longest rest in the 30- or 24-hour window, not
                // a shortfall. It is stored as l_rest the first time and stays 0 on later passes,
                // once l_rest is already present.
                int restShortBy = 0;
                if (!this.mRestTooShort.ExtraDetails.Contains("l_rest"))
                {
                    restShortBy = isMultiManning ? iLongestRestIn30h : iLongestRestIn24h;
                    this.mRestTooShort.AddExtraDetail("l_rest", restShortBy);
                }

                TimeSpan restShort = TimeSpan.Zero;
                // With a longest rest just recorded, the shortfall is the requirement minus that
                // rest. For example, 540 - 420 gives 120 minutes. The cap keeps it no larger than
                // the requirement. Otherwise the stored r_short is read back.
                if (restShortBy != 0 && this.mRestTooShort.ExtraDetails.Contains("r_req"))
                {
                    restShort = (restRequired - TimeSpan.FromMinutes(restShortBy));
                    if (restShort > restRequired) restShort = restRequired;
                    this.mRestTooShort.AddExtraDetail("r_short", (int)restShort.TotalMinutes);
                }
                else
                { //recalc
                    restShort = new TimeSpan(0, Convert.ToInt32(this.mRestTooShort.GetExtraDetails("r_short")), 0);
                }

                CalculateGFPForRestTooLate(this.mRestTooShort, restShort, isMultiManning);
            }

            // Earliest end of the rest that closes this day: 11 hours after it starts for a
            // long-rest start, and 9 hours for any other start.
            var dtLastShortestRest = this.dtStartDailyRest + (eEvent == EDayStartEvent.rLong ? TimeSpan.FromHours(11) : TimeSpan.FromHours(9));

            // When the current day began with a reduced rest and the new rest would end within one
            // day of the previous day's start, that earlier reduced rest is withdrawn. The
            // short-rest count drops by one, never below zero, its day-rest log entry is removed,
            // and removal is blocked for the day that starts now.
            if (this.PrevReducedRestSatisfiedByThisRest(dtLastShortestRest))
            {
                this.main.eWeek.iShortDayRestCount = this.main.eWeek.iShortDayRestCount == 0 ? 0 : this.main.eWeek.iShortDayRestCount - 1;
                this.main.dayRestLog.RemoveLast();
                this.dtDissableRestFromRemoval = this.main.CurrentTimeDt;

                //Justify the long day
                eEvent = PrevReducedRest(eEvent);
                if (IsReducedRest(eEvent))
                {
                    eEvent = EDayStartEvent.rShortWithLongCredit;
                    this.main.eWeek.iShortDayRestCount = this.main.eWeek.iShortDayRestCount == 0 ? 0 : this.main.eWeek.iShortDayRestCount - 1;
                }
            }

            // The outgoing start becomes the previous start, so the next reduced-rest check
            // measures from it. The ferry/train tracker restarts at the new day.
            this.StartOfPrevDay = this.StartOfDay;
            this.StartOfDay = main.CurrentTimeDt;
            this.eDayStartEvent = eEvent;
            this.main.FerryTrain.Reset(this.StartOfDay);
            //retain set start dialy rest (time of the end of daily rest) for last day.
            if (dtStartDailyRest != DateTime.MinValue)
            {
                // Period-end entries recorded during the rest that just finished are dropped, and
                // the rest's start is kept for EndLastDailyRest.
                this.main.periodEndLog.RemoveBetween(dtStartDailyRest, this.main.CurrentTimeDt);
                this.dtStartLastDailyRest = this.dtStartDailyRest;
            }
            this.dtStartDailyRest = DateTime.MinValue;

            // The rest is logged against the window of the day it closes. For example, with a
            // previous day starting at 06:00, that window ends at 06:00 the next day, or at 12:00
            // when multi-manned.
            var dtEndOfThisDayRest = this.StartOfPrevDay + (isMultiManning ? TimeSpan.FromHours(30) : TimeSpan.FromHours(24));
            var dayRest = this.main.dayRestLog.AddLog(this.eDayStartEvent, main.activities.RestLast, main.CurrentTimeDt, main.activityExternal, main.CurrentTimeI, this.StartOfPrevDay, dtEndOfThisDayRest, isMultiManning);
            // Starts the new day's epoch with zero drive, rest and other minutes, then runs the
            // quality check on the day-rest log entry just created.
            this.newEpoch(0, 0, 0, this.main.activityExternal);
            //End of Rest written.
            QualityControl_CheckDailyRestEndedInValidCandidateInterruptable(main.CurrentTimeDt, dayRest);

            // A new period opens at the new StartOfDay, marked as ended by a new day start.
            this.main.ePeriod.NewPeriod(0, StartOfDay, ActivityExternal, DhPeriod.EEndBy.rNewDayStart, tachoMode);

            // Clears the rest, daily-drive and domestic drive infringement states and drops the
            // three messages, so the new day can raise its own. The multi-manning decision and
            // both longest-rest trackers also start again.
            main.Infringe.DayRest_SetValid();
            mRestTooLate = null;
            mRestTooShort = null;
            mDailyDriveExceeded = null;
            main.Infringe.DayDrive_SetValid();
            main.Infringe.DomesticDriveHgv_SetValid();
            main.Infringe.DomesticDrivePsv_SetValid();
            main.bFirstDayAfterChange = false;
            this.MultiManningDay = null;
            iLongestRestIn24h = iLongestRestIn24hProv = 0;
            iLongestRestIn30h = iLongestRestIn30hProv = 0;
            dtLongestRestIn24h = dtLongestRestIn24hProv = DateTime.MinValue;
            dtLongestRestIn30h = dtLongestRestIn30hProv = DateTime.MinValue;
        }


        /// <summary>
        /// Diagnostic only: appends a report to the candidate collection's RestErrorLog when a
        /// logged daily rest of at least 11 hours ended at a time that no candidate daily-rest
        /// period contains. builderInner refers to that log, so the appends write straight into it.
        /// Any exception is passed to the shared exception store and never reaches NewDay.
        /// </summary>
        private void QualityControl_CheckDailyRestEndedInValidCandidateInterruptable(DateTime endRestTime, TgDhDayRestLog dayRest)
        {
            //ERROR -- end time of rest not within the candidate range
            try
            {
                // Checks are skipped when there is no candidate collection, when the rest is under
                // 11 hours, and when the rest began before the first activity the collection saw.
                if (this.main.InteruptDailyRestCandidcateCollection == null) return;
                if (dayRest.Length.TotalHours < 11) return;
                if (dayRest.T < this.main.InteruptDailyRestCandidcateCollection.TFirstAct) return; //never got our foot in the door

                var builderInner = new StringBuilder();
                if (!this.main.InteruptDailyRestCandidcateCollection.IsInCandidateDailyRest(endRestTime))
                {
                    builderInner = this.main.InteruptDailyRestCandidcateCollection.RestErrorLog;
                    // Reports already in the log are separated from the new one by a dashed line.
                    if (builderInner.Length > 0)
                    {
                        builderInner.AppendLine();
                        builderInner.AppendLine("-----------------------------------------");
                        builderInner.AppendLine();
                    }
                    builderInner.AppendFormat("Error with daily rest.  End of rest is not within a candidate daily rest period.\r\n" +
                        "  CompCode:       '{0}'\r\n  MemCode:        '{1}'\r\n  Acts Parsed:    '{2}' -> '{3}'\r\n  Test Date:      '{4}' ** This one missed **\r\n  Daily Rest:     '{5}' -> '{6}'\r\n" +
                        "  Daily Rest Log: {7}\r\n",
                        this.main.CompCode, this.main.MemCode, this.main.InteruptDailyRestCandidcateCollection.TFirstAct.MyDtMin(), this.main.InteruptDailyRestCandidcateCollection.TLastAct.MyDtMin(), endRestTime.MyDtMin(), dayRest.T.MyDtMin(), (dayRest.T + dayRest.Length).MyDtMin(), dayRest);
                    builderInner.AppendLine();
                    builderInner.AppendLine("Candidate Daily Rest Periods:");
                    // Every candidate period is listed under the report, so the missed end time
                    // can be compared with the available windows.
                    foreach (var cadidateRest in this.main.InteruptDailyRestCandidcateCollection)
                    {
                        builderInner.AppendFormat("  {0}\r\n", cadidateRest);
                    }
                    builderInner.AppendLine("");
                }
            }
            catch(Exception experr) 
            {
                VelvoVex.Foundation.BaseException.RTException.AddException(experr);
            }
        }


        /// <summary>
        /// True only when the current day began with a reduced rest and the given rest end lies no
        /// more than one day after the previous day's start. For example, a previous day starting
        /// Monday 06:00 and a rest ending Tuesday 05:00 gives 23 hours and returns true.
        /// </summary>
        private bool PrevReducedRestSatisfiedByThisRest(DateTime endDailyRest)
        {
            // Blocks a second withdrawal on the day created by the NewDay call that withdrew one.
            if (this.StartOfDay == this.dtDissableRestFromRemoval) return false;
            TimeSpan dayLength = endDailyRest - this.StartOfPrevDay;
            if (this.IsReducedRest(eDayStartEvent) && dayLength.TotalDays <= 1)
                return true;

            return false;
        }

        /// <summary>
        /// Steps a reduced-rest start event back one level. sShortRest and every other event are
        /// returned unchanged.
        /// </summary>
        private EDayStartEvent PrevReducedRest(EDayStartEvent eEvent)
        {
            switch (eEvent)
            {
                case EDayStartEvent.rSecondShortRest:
                    return EDayStartEvent.sShortRest;
                case EDayStartEvent.rThirdShortRest:
                    return EDayStartEvent.rSecondShortRest;
                case EDayStartEvent.rJunkShortRest:
                    return EDayStartEvent.rThirdShortRest;
                default:
                    return eEvent;
            }
        }

        /// <summary>
        /// Exactly four start events count as reduced: the first, second, third and excess short
        /// rests. Long, split-credit, multi-manned and after-weekly starts do not.
        /// </summary>
        private bool IsReducedRest(EDayStartEvent dayStart)
        {
            if (dayStart == EDayStartEvent.rJunkShortRest || dayStart == EDayStartEvent.sShortRest || dayStart == EDayStartEvent.rSecondShortRest || dayStart == EDayStartEvent.rThirdShortRest)
                return true;
            return false;
        }

        /// <summary>
        /// Adds one activity block to the day. The counters follow main.modeThis.eNormal rather
        /// than the drive argument, while the drive argument only decides whether the daily-rest
        /// start moves.
        /// </summary>
        public override void activity(EDrive drive, int minutes, ECrew crew, DateTime dt)
        {
            bool isMultiManning = this.MultiManningDay != null && this.MultiManningDay.Value;
            // The first non-zero external activity id is kept for each day, and so is the one from
            // the previous epoch.
            if (this.ActivityExternal == 0)
                this.ActivityExternal = this.main.activityExternal;
            if (this.activityExternalLast == 0)
                this.activityExternalLast = this.main.activityExternal;

            // Any non-rest block pushes the possible rest start to its end. For example, work at
            // 14:00 for 30 minutes sets 14:30.
            if (drive != EDrive.REST)
                this.dtStartDailyRest = dt.AddMinutes(minutes);
            // A ferry-mode rest of 24 hours or more asks CheckAndTakeDailyRest to start an
            // after-weekly day once resting stops.
            if (drive == EDrive.REST && this.main.activityLengthThis.Ferry >= _24_HOURS)
                this.bNewDayByWeekChangeNeed = true;

            switch (this.main.modeThis.eNormal)
            {
                // Driving counts only in scope. Other work is always added to Other, but only
                // in-scope work marks the day as worked and moves StartOfDay to this activity.
                case EDrive.DRIVE:
                    if (this.main.Scope != EScope.OUT_OF_SCOPE)
                    {
                        this.Drive += minutes;
                        if (!this.bWorkingDay)
                        {
                            this.bWorkingDay = true;
                            this.main.eWeek.iWorkedDays++;
                            this.StartOfDay = this.main.CurrentTimeDt;
                        }
                    }
                    break;
                case EDrive.WORK:
                    this.Other += minutes;
                    if (this.main.Scope != EScope.OUT_OF_SCOPE && !this.bWorkingDay)
                    {
                        this.bWorkingDay = true;
                        this.main.eWeek.iWorkedDays++;
                        this.StartOfDay = this.main.CurrentTimeDt;
                    }
                    break;
                case EDrive.REST:
                    this.Rest += minutes;
                    break;
            }

            // The daily driving limit is checked after every driving block, including out-of-scope
            // ones, which leave Drive unchanged.
            if (this.main.modeThis.eNormal == EDrive.DRIVE)
                this.CheckLengthDayDrive(minutes, isMultiManning);
        }

        /// <summary>
        /// Classifies the day by its driving total. The first time Drive passes the normal limit,
        /// the day becomes EXTENDED while the week still has extended days left, and the week's
        /// count is increased. Otherwise, or once the extended limit is passed, the day becomes
        /// EXCEEDED.
        /// </summary>
        private void CheckLengthDayDrive(int iMinutes, bool isMultiManning)
        {
            DateTime dtInfringe = this.main.CurrentTimeDt;

            if (this.dayType == EDayType.NORMAL && this.Drive > Const.cMaxDriveDay.iValue)
            {
                if (this.main.eWeek.ExtDayCount < Const.cMaxExtDriveCount.iValue)
                {
                    this.main.eWeek.IncExtendedDayCount(this.main.eDay.StartOfDay, this.main.CurrentTimeDt);
                    this.dayType = EDayType.EXTENDED;
                }
                else
                {
                    // Moves the infringement time back to the minute where the limit was crossed.
                    // With limit L and a 60-minute block taking Drive to L+40, the time becomes
                    // the current time plus 60 + L - (L+40), which is 20 minutes.
                    dtInfringe = dtInfringe.AddMinutes(iMinutes + Const.cMaxDriveDay.iValue - this.Drive);
                    this.dayType = EDayType.EXCEEDED;
                }
            }

            if (this.dayType == EDayType.EXTENDED && this.Drive > Const.cMaxDriveDayExt.iValue)
            {
                dtInfringe = dtInfringe.AddMinutes(iMinutes + Const.cMaxDriveDayExt.iValue - this.Drive);
                this.dayType = EDayType.EXCEEDED;
            }

            // Once EXCEEDED, every later driving block on the same day fires again, and the
            // existing message is amended.
            if (this.dayType == EDayType.EXCEEDED)
                this.FireDailyDrivingInfringe(dtInfringe, isMultiManning);
        }

        /// <summary>
        /// Raises the daily driving message the first time, then updates its overrun, drive total,
        /// GFP and most-serious flag on later calls. Nothing happens while a ferry-mode rest of at
        /// least 9 hours continues from the previous block.
        /// </summary>
        private void FireDailyDrivingInfringe(DateTime dtInfringeTime, bool isMultiManning)
        {
            if (this.main.modeThis.eFerry == EDrive.REST && this.main.modePrev.eFerry == EDrive.REST && this.main.activityLengthThis.Ferry >= _9_HOURS)
                return;

            // The overrun is measured against the limit that applies this week, and it is never
            // negative.
            int minsOver = this.Drive - this.GetMaxDailyDriveTime();
            if (minsOver < 0)
                minsOver = 0;

            bool isMostSerious = GetMostSeriousInfringement(minsOver, this.GetMaxDailyDriveTime(), this.GetLongestRest(isMultiManning));

            if (this.mDailyDriveExceeded == null)
            {
                this.mDailyDriveExceeded = this.main.Infringe.DailyDrivingLimitExceeded_Infringe(dtInfringeTime, this.Drive, this.Rest, this.activityExternalLast,
                    minsOver, this.StartOfDay, isMostSerious, this.main.eWeek.ExtDayCount);
                return;
            }

            // Updates are applied only to driving that falls within 24 hours of the start of the
            // day.
            if (dtInfringeTime < this.StartOfDay.AddHours(24))
            {
                Extensions.CalculateGfpForDayDriveInfringe(this.mDailyDriveExceeded, minsOver);
                this.mDailyDriveExceeded.AddAmendExtraDetail("over", minsOver);
                this.mDailyDriveExceeded.AddAmendExtraDetail("drive", this.Drive);
                this.mDailyDriveExceeded.SetMsi(isMostSerious ? EMsi.MSI : EMsi.NONE);
            }
        }

        /// <summary>
        /// Finds out if the current Day is a 'MultiManned' day and assigns 'this.MultiManningDay' appropriately.
        /// </summary>
        private void CheckMultiManning()
        {
            // Decides the multi-manning state from the slot of the last card and the previous
            // modes. With the card in the driver slot, the check needs the previous ferry mode to
            // be DRIVE. In the co-driver slot it needs the last true mode to be ferry/train. Any
            // other slot throws.
            bool isCrewModeJustWhenFerryStopped = false;
            switch (this.main.slotLast)
            {
                case CardSlotNumberCode.DRIVER:
                    if (this.main.modePrev.eFerry == EDrive.DRIVE) isCrewModeJustWhenFerryStopped = true;
                    break;
                case CardSlotNumberCode.CO_DRIVER:
                    if (this.main.trueModeLast == ETachoMode.MODE_FERRY_TRAIN) isCrewModeJustWhenFerryStopped = true;
                    break;
                default:
                    throw new Exception("Unhandled slotLast: '" + this.main.slotLast.ToString() + "'");
            }

            //if We Have Just Stopped the Ferry in Crew Mode and this.MultiManningDay is NULL then the Day is: MultiManning
            if (isCrewModeJustWhenFerryStopped)
            {
                // A crew-mode stop can only settle an undecided day as multi-manned. It never
                // overrides an earlier false.
                if (this.main.modePrev.eCrew == ECrew.CREW && this.MultiManningDay == null)
                    this.MultiManningDay = true;
            }

            bool bDoesDayHaveCrew = false;
            // More than an hour of activity in total, with the previous block driving
            // single-crewed, marks the day as not multi-manned. This holds even if it had been set
            // to true, so one qualifying single-crew drive settles the day as single-manned.
            if ((this.MultiManningDay == null || this.MultiManningDay.Value) &&
                this.Drive + this.Rest + this.Other > Ep2_Day._1_HOUR && this.main.modePrev.eCrew == ECrew.SINGLE
                && this.main.modePrev.eFerry == EDrive.DRIVE
                )
            { bDoesDayHaveCrew = true; }

            if (bDoesDayHaveCrew)
                this.MultiManningDay = false;
        }

        /// <summary>
        /// Checks to see if the passed activity can be flagged as a DayRest activity and takes appropriate action
        /// </summary>
        /// <param name="actCandidateRest">The candidate DayRest activity</param>
        /// <param name="bShortRest">Is a candidate short DayRest activity</param>
        /// <param name="iValidRestTime">The necessary length in minutes, actCandidateRest must be in order to be a DayRest activity</param>
        /// <param name="iDayLength">The length in minutes of the days driving</param>
        /// <param name="bRestTooLate">Returned flag, set when Rest is late</param>
        /// <param name="bTooManyShortRest">Returned flag, set when too many short Rests have been take</param>
        /// <returns>True if actCandidateRest can be flagged as an actual DayRest activity</returns>
        private bool IsValidRest(Activity actCandidateRest, bool bShortRest,
            int iValidRestTime, int iDayLength, ref bool bRestTooLate, ref bool bTooManyShortRest, EDayRestSimple eRestType, ETachoMode tachoMode)
        {
            // Checks are applied in order: no candidate, the rest already accepted, the short-rest
            // allowance, the first-day exemption, the calendar window, and then the 24-hour
            // completion test. bTooManyShortRest is only ever set here, never cleared, so the
            // caller starts it at false.
            bRestTooLate = false;
            if (actCandidateRest == null)
                return false;

            //if this is the current Day Rest then it's already been verified as being valid
            //the mode flag checks for situations where activities have been inserted into the Rest's pointer location
            if (actCandidateRest.id == this.iDayRestActivityId && this.iDayRestActivityId != 0 && this.eLastDayRest == eRestType)
                return true;

            // With the reduced-rest allowance used up, a short rest is accepted only if it would
            // withdraw the previous reduced rest. The point iStartTime + iTime - iOrigTime is
            // turned into a DateTime by shifting CurrentTimeDt by its distance from CurrentTimeI,
            // and 9 hours are added to give the rest end tested.
            if (bShortRest && this.main.eWeek.iShortDayRestCount >= Const.cMaxShortDayRestCount.iValue)
            {
                int actRestEndtime = actCandidateRest.iStartTime + actCandidateRest.iTime - actCandidateRest.iOrigTime;
                DateTime dtStartOfRestWindow = this.main.CurrentTimeDt.AddMinutes(actRestEndtime - this.main.CurrentTimeI);
                DateTime dtEndOfRestWindow = dtStartOfRestWindow.AddMinutes(_9_HOURS);
                if (!this.PrevReducedRestSatisfiedByThisRest(dtEndOfRestWindow))
                {
                    bTooManyShortRest = true;
                    return false;
                }
            }

            if (bFirstEverDay)
                return true; //first ever DayRest after a card change is exempt from these checks

            // Current times inside a fixed, hard-coded calendar window are accepted without the
            // timing check.
            if (this.main.CurrentTimeDt.Year == 2007 && this.main.CurrentTimeDt.Month == 4 && this.main.CurrentTimeDt.Day < 13)
                return true;

            if (!this.CheckRestCompletesWithin24hours(actCandidateRest, iValidRestTime, iDayLength, ref bRestTooLate, tachoMode)) return false;

            return true;
        }

        /// <summary>
        /// Checks to see if the passed activity can be flagged as a DayRest activity
        /// </summary>
        /// <param name="actCandidateRest">The candidate DayRest activity</param>
        /// <param name="iValidRestTime">The necessary length in minutes, actMaybeRest must be in order to be a DayRest activity</param>
        /// <param name="iDayLength">The length in minutes of the days driving</param>
        /// <param name="bRestTooLate">Returned flag, set if and only if the function returns false because actCandidateRest is too late to be a Rest</param>
        /// <returns>True if actCandidateRest can be flagged as an actual DayRest activity</returns>
        protected bool CheckRestCompletesWithin24hours(Activity actCandidateRest, int iValidRestTime, int iDayLength, ref bool bRestTooLate, ETachoMode tachoMode)
        {
            // StartOfDay is converted onto the integer minute time line so it can be compared with
            // activity times.
            int replayActivityStartItime = main.ConvertDateTime2ITime(this.StartOfDay);
            int iDistanceToDayEnd = this.main.CurrentTimeI - replayActivityStartItime;
            // For example, an allowed day of 1440 gives 1980. After a day-rest infringement has
            // been raised and more time than that has passed, any candidate whose iOrigTime is at
            // least 540 minutes is accepted.
            int iRegulationDayLength = iDayLength + _9_HOURS; //legislation says this is the day length
            if (main.Infringe.DayRestInfringe && iDistanceToDayEnd > iRegulationDayLength && actCandidateRest.iOrigTime >= _9_HOURS)
                return true; //when the driver has not taken a day rest when their day length is all over, we infringe, when we convert the day it is gone.

            var actEnd = actCandidateRest.iStartTime + actCandidateRest.iTime - actCandidateRest.iOrigTime;
            // The latest acceptable point is the start plus the allowed day minus the required
            // rest. For example, a start of 360, a day of 1440 and a requirement of 660 give 1140:
            // an actEnd of 1100 passes, and 1200 sets bRestTooLate.
            var latestRestEnd = replayActivityStartItime + iDayLength - iValidRestTime;

            if (replayActivityStartItime > actEnd) return true; //if rest ends before the day starts, it is not our worry
            if (actEnd <= latestRestEnd) return true;

            bRestTooLate = true;
            return false;
        }

        /// <summary>
        /// Keeps the closing drive, rest and external id of the epoch that is ending, for the rest
        /// totals and messages of the next day.
        /// </summary>
        protected override void NewEpochPreExtra()
        {
            this.iDriveLast = this.Drive;
            this.iRestLast = this.Rest;
            this.activityExternalLast = this.main.activityExternal;
        }
        /// <summary>
        /// On a reset the day restarts at the current time, untyped and not yet worked, and
        /// provisional domestic HGV infringements are promoted through ProvisionalInfToLive.
        /// </summary>
        protected override void resetExtras()
        {
            this.StartOfDay = main.CurrentTimeDt;
            this.dayType = 0;
            this.bWorkingDay = false;
            this.main.domesticHgv.ProvisionalInfToLive(false);
        }

        protected override void newEpochExtra()
        { //Wouldn't have anything to do at a Rest because the new day will have only just started
            this.StartOfDay = main.CurrentTimeDt;
            this.dayType = 0;
            this.bWorkingDay = false;
        }

        public override int getExcessDrive()
        { //should never be called, though there isn't a sensible value
            return 0;
        }

        public override int getExcessRest()
        { //should never be called, though there isn't a sensible value
            return 0;
        }

        /// <summary>
        /// Passes endInScope as true, so the daily-rest search runs even while rest continues from
        /// the previous block.
        /// </summary>
        public void StartOutOfScope(ETachoMode tachoMode, bool restConvertedFromPOA)
        {
            this.CheckAndTakeDailyRest(tachoMode, restConvertedFromPOA, true);
        }

        /// <summary>
        /// Looks for a rest that ends the day and starts the next day when one is found. The order
        /// matters: a reduced weekly rest resets the short-rest count, a pending after-weekly day
        /// is started, then a double-manned rest (before the rule floor), then long, split and
        /// short rests are tried. A rest too short infringement is raised when a driving day finds
        /// no rest. NewDay runs only when the qualifying rest is the latest in-scope activity, and
        /// at most once per call.
        /// </summary>
        public void CheckAndTakeDailyRest(ETachoMode tachoMode, bool restConvertedFromPOA, bool endInScope = false)
        {
            bool bReducedDayTaken = false;

            // When a rest of at least the reduced weekly length has just ended, the short-rest
            // count restarts. bReducedDayTaken then stops a short rest found in this same call
            // from being counted.
            if (this.main.modeThis.eNormal != EDrive.REST && this.main.modePrev.eNormal == EDrive.REST)
            {
                if (this.main.iRestThisActivity >= Const.cMinWeeklyRestReduced.iValue)
                {
                    this.main.eWeek.iShortDayRestCount = 0;
                    bReducedDayTaken = true;
                }
            }
            // The after-weekly day takes priority, and the rest of the search is skipped for this
            // call.
            if (this.main.modeThis.eFerry != EDrive.REST && this.bNewDayByWeekChangeNeed)
            { //Existing day, it has previously been flagged as a new day, so start it when we're not resting
                this.main.eDay.NewDay(EDayStartEvent.rAfterWeekly, tachoMode);
                this.bNewDayByWeekChangeNeed = false;
                return;
            }

            bool bRestTooLate = false;
            bool bTooManyShortDayRests = false;
            bool bNoDayRestFound = true;
            bool bNewDayDone = false;

            if (this.main.CurrentTimeI < Ep2_Day._24_HOURS)
                this.bFirstEverDay = true;
            else
                this.bFirstEverDay = false;

            // During continuous rest the search is skipped, unless it was called from
            // StartOutOfScope.
            if (this.main.modeThis.eFerry == EDrive.REST && this.main.modePrev.eFerry == EDrive.REST)
                if (endInScope == false)
                    return; //save processing at the standard call

            // The candidate rest flags are refreshed first, because every ActDayRest property read
            // below depends on them.
            this.main.activities.FindDayRestFlags(false);

            Activity actLast = this.main.activities.GetTailActivityInScope(); //last activity either ODO or PI pre-odo

            // Days that start before the floor use the older double-manned rule below. Later
            // multi-manned days follow the normal long, split and short search with a 30-hour
            // window.
            bool multiReducedRestRuleActive = this.StartOfDay >= this.main.MultiManningReducedRestRuleFloor;
            bool isMultiManningDay = this.MultiManningDay != null && this.MultiManningDay.Value;

            // For example, a multi-manned day passes 1800 as the allowed day length to
            // IsValidRest, and any other day passes 1440.
            int maxRestRequired = isMultiManningDay ? Ep2_Day._30_HOURS : Ep2_Day._24_HOURS;

            if (isMultiManningDay && !multiReducedRestRuleActive)
            {
                Activity actRestCandidate = this.main.activities.ActDayRestDoubleManned;
                if (this.IsValidRest(actRestCandidate, false,
                    Const.cMultiManMinDayRest.iValue, maxRestRequired, ref bRestTooLate, ref bTooManyShortDayRests, EDayRestSimple.rCrew, tachoMode))
                {
                    this.iSplitRestPointer = 0;
                    this.eLastDayRest = EDayRestSimple.rCrew;
                    // A valid double-manned rest that is not the latest activity returns without a
                    // new day, so a later call can start the day when it is.
                    if (actRestCandidate.id == actLast.id)
                        this.NewDay(EDayStartEvent.rMultiMan, tachoMode);
                    return;
                }

                // With no valid double-manned rest, the day-rest state is cleared and one rest too
                // short message is raised with detail t = 3. It requires 540 minutes while short
                // rests remain and 660 once they are used up, and gives no longest-rest value.
                this.iDayRestActivityId = 0;
                this.eLastDayRest = EDayRestSimple.rNull;
                this.iSplitRestPointer = 0;
                if (!this.bFirstEverDay)
                    if (this.mRestTooShort == null)
                    {
                        var restRequired = this.main.eWeek.iShortDayRestCount < Const.CONST_MAX_SHORT_DAY_REST_COUNT ? Ep2_Day._9_HOURS : Ep2_Day._11_HOURS;
                        this.mRestTooShort = this.main.Infringe.DayRest_Infringe_RestTooShort(this.main.CurrentTimeDt, this.Drive, this.Rest + this.iRestLast,
                            this.activityExternalLast, bTooManyShortDayRests, restRequired, this.StartOfDay, null);

                        if (this.mRestTooShort != null)
                            this.mRestTooShort.AddExtraDetail("t", 3);
                    }
                return;
            }

            if (this.IsValidRest(this.main.activities.ActDayRestLong, false,
                Const.cMinDayRestLong.iValue, maxRestRequired, ref bRestTooLate, ref bTooManyShortDayRests, EDayRestSimple.rLong, tachoMode))
            {
                // A valid long rest stops the infringement below unless the last accepted rest was
                // a short rest, in which case only starting a new day from it does.
                if (this.eLastDayRest != EDayRestSimple.rShort)
                    bNoDayRestFound = false;

                if (this.main.activities.ActDayRestLong.id == actLast.id && !bNewDayDone)
                {
                    this.NewDay(EDayStartEvent.rLong, tachoMode);
                    bNewDayDone = true;
                    this.eLastDayRest = EDayRestSimple.rLong;
                    this.iSplitRestPointer = 0;
                    bNoDayRestFound = false;
                }
            }
            // A split rest that is already accepted and still valid also counts as the day rest.
            if (this.main.activities.IsSplitRestValid(this.iSplitRestPointer))
            {
                bNoDayRestFound = false;
            }
            Activity actRestSplitPart1;
            Activity actRestSplitPart2;
            // A newly completed split rest starts the day as a short rest with long credit, and
            // its second part becomes the accepted day rest and the split pointer.
            if (this.main.activities.IsNewSplitRestPossible(this.iSplitRestPointer, out actRestSplitPart1, out actRestSplitPart2, actLast, this.StartOfDay, maxRestRequired))
            {
                bNewDayDone = true;
                bNoDayRestFound = false;
                this.NewDay(EDayStartEvent.rShortWithLongCredit, tachoMode);
                this.iDayRestActivityId = actRestSplitPart2.id;
                this.eLastDayRest = EDayRestSimple.rSplit;
                this.iSplitRestPointer = actRestSplitPart2.id;
            }
            // Short rests are counted only when they start a new day. The count chooses the start
            // event: 1 gives sShortRest, 2 the second, 3 the third, and anything else
            // rJunkShortRest. If bReducedDayTaken kept the count at 0, the default branch is
            // taken.
            if (this.IsValidRest(this.main.activities.ActDayRestShortLast, true,
                Const.cMinDayRestShort.iValue, maxRestRequired, ref bRestTooLate, ref bTooManyShortDayRests, EDayRestSimple.rShort, tachoMode))
            {
                bNoDayRestFound = false;
                if (this.main.activities.ActDayRestShortLast.id == actLast.id && !bNewDayDone)
                {
                    bNewDayDone = true;

                    if (!bReducedDayTaken)
                        this.main.eWeek.iShortDayRestCount++;

                    this.main.shortRestRegister.takeShortRest((ulong)this.ActivityExternal); //register that this short rest has been taken

                    switch (this.main.eWeek.iShortDayRestCount)
                    {
                        case 1:
                            this.NewDay(EDayStartEvent.sShortRest, tachoMode);
                            break;
                        case 2:
                            this.NewDay(EDayStartEvent.rSecondShortRest, tachoMode);
                            break;
                        case 3:
                            this.NewDay(EDayStartEvent.rThirdShortRest, tachoMode);
                            break;
                        default:
                            this.NewDay(EDayStartEvent.rJunkShortRest, tachoMode);
                            break;
                    }

                    this.iDayRestActivityId = this.main.activities.ActDayRestShortLast.id;
                    this.eLastDayRest = EDayRestSimple.rShort;
                    this.iSplitRestPointer = 0; //split rest already flagged as DayRest or this function wouldn't have been called

                }
            }

            // Nothing more to do when a rest was found or the day had no driving.
            if (!bNoDayRestFound || this.Drive == 0) return;

            //no activity found for DayRest, this is important because we NewDay'ed after found a valid set of flags
            //let us clean up to make sure all flags are clear
            this.iDayRestActivityId = 0;
            this.iSplitRestPointer = 0;
            this.eLastDayRest = EDayRestSimple.rNull;

            //driver had chance to take DayRest but failed to do so, infringe for too short rest
            if (!this.bFirstEverDay)
                if (this.mRestTooShort == null)
                {
                    // Unlike the double-manned branch, the requirement comes from the short and
                    // long minimum constants, and the longest rest of the day is passed to the
                    // message, which is tagged t = 4.
                    var restRequired = this.main.eWeek.iShortDayRestCount < Const.CONST_MAX_SHORT_DAY_REST_COUNT ? Const.cMinDayRestShort.iValue : Const.cMinDayRestLong.iValue;
                    int longestRestInDay = this.GetLongestRest(isMultiManningDay);

                    this.mRestTooShort = this.main.Infringe.DayRest_Infringe_RestTooShort(this.main.CurrentTimeDt, this.Drive, this.Rest + this.iRestLast,
                        this.activityExternalLast, bTooManyShortDayRests, restRequired, this.StartOfDay, longestRestInDay);

                    if (this.mRestTooShort != null)
                        this.mRestTooShort.AddExtraDetail("t", 4);
                }
        }


        /// <summary>
        /// Raises the rest-too-late message when the time since the start of the day goes past the
        /// allowed day length. It does nothing while the previous ferry mode was rest, and nothing
        /// once the message exists, after the multi-manning state has been updated.
        /// </summary>
        public void CheckDayLength() //ODO and PI
        {
            // This is read before CheckMultiManning runs, so a decision made in this call takes
            // effect from the next call onwards.
            bool isMultiManningDay = this.MultiManningDay != null && this.MultiManningDay.Value;

            if (this.main.modePrev.eFerry == EDrive.REST)
                return;

            CheckMultiManning();

            if (this.mRestTooLate != null) return;

            bool multiReducedRestRuleAcive = this.StartOfDay >= this.main.MultiManningReducedRestRuleFloor;

            this.MaxDayLength = TimeSpan.Zero;

            TimeSpan timeSinceStartOfDay = this.main.CurrentTimeDt - this.StartOfDay;
            if (this.StartOfDay == DateTime.MinValue) timeSinceStartOfDay = TimeSpan.Zero; //carried out of scope

            // The limits are tried in this order: 19 or 21 hours for multi-manned days, then 15
            // hours while short rests remain or a split is possible, then 13 hours. TimeSpan.Hours
            // is the whole-hour part, so 15 h 59 min reads as 15. Each step only raises a lower
            // limit, so a 15-hour limit is never cut back to 13.
            if (isMultiManningDay)
            {
                this.MaxDayLength = this.main.eWeek.iShortDayRestCount >= Const.CONST_MAX_SHORT_DAY_REST_COUNT && multiReducedRestRuleAcive
                    ? Ep2_Day.ts19h //Reg 8/8  PSV
                    : Ep2_Day.ts21h; //Reg 8/7  PSV
            }
            if (this.main.eWeek.iShortDayRestCount < Const.CONST_MAX_SHORT_DAY_REST_COUNT && timeSinceStartOfDay.Hours <= 15 && this.MaxDayLength.Hours < 15)
            {
                this.MaxDayLength = Ep2_Day.ts15h;//Article 4/3 not PSV
            }
            if (this.main.activities.IsAnySplitRestPossible() && timeSinceStartOfDay.Hours <= 15 && this.MaxDayLength.Hours < 15)
            {
                this.MaxDayLength = Ep2_Day.ts15h;//Article 4/3 not PSV
            }
            if (timeSinceStartOfDay.Hours <= 13 && this.MaxDayLength.Hours < 13)
            {
                this.MaxDayLength = Ep2_Day.ts13h;//Article 4/2
            }

            // When the elapsed time has already passed each test, the limit is set from the day's
            // conditions alone. The single & here gives the same result as &&.
            if (this.MaxDayLength == TimeSpan.Zero)
            { //an approriate condition to set Max Day Length has not happened, so must be that a High Risk short day rest has been taken
                if (isMultiManningDay)
                {
                    this.MaxDayLength = this.main.eWeek.iShortDayRestCount >= Const.CONST_MAX_SHORT_DAY_REST_COUNT & multiReducedRestRuleAcive
                        ? Ep2_Day.ts19h
                        : Ep2_Day.ts21h;
                }
                else if (main.eWeek.iShortDayRestCount < Const.CONST_MAX_SHORT_DAY_REST_COUNT)
                { this.MaxDayLength = Ep2_Day.ts15h; }
                else
                { this.MaxDayLength = Ep2_Day.ts13h; }
            }
            // For example, a 15-hour limit and 14 hours elapsed return at this point without a
            // message.
            if (timeSinceStartOfDay <= this.MaxDayLength) return;

            if (this.bFirstEverDay) return;


            if (this.Drive == 0 && this.main.modeThis.eFerry != EDrive.DRIVE)
                return; //never drove, have a rest

            // The drive total is passed to the message as the day length, and it is at least 1
            // when the driver is driving right now with no counted drive.
            int dayLengthTemp = this.Drive;
            if (this.main.modeThis.eFerry == EDrive.DRIVE && dayLengthTemp == 0)
                dayLengthTemp = 1;

            DateTime dtLongestRest;
            int iLongestRest;

            // 540 minutes is required while short rests remain, otherwise 660.
            int restRequired = this.main.eWeek.iShortDayRestCount < Const.CONST_MAX_SHORT_DAY_REST_COUNT ? Ep2_Day._9_HOURS : Ep2_Day._11_HOURS;


            //Lastly if we're checking for a violation, check and apply any relaxed regulations
            void RelaxedRegulastion()
            {
                // Uses dtLongestRest and iLongestRest from CheckDayLength, which are assigned
                // before the only call to this function. Relaxations are stored only when a rest
                // longer than the short minimum began after the infringement. A value V is kept
                // when the late start is no more than cMinDayRestLong - V minutes.
                TimeSpan restShortBy;
                RelaxationMetricValue[] vals = this.main.GetRelaxedReg(ERelaxationMetric.DailyRestRequirement, this.mRestTooLate.T);
                var distinctValueCount = vals.Count();

                if (distinctValueCount == 0) return;

                bool restShortWorthCheck = false;

                if (dtLongestRest > this.mRestTooLate.T)
                {
                    restShortBy = dtLongestRest - this.mRestTooLate.T;
                    //worthwhile regulation situation
                    if (iLongestRest > Const.cMinDayRestShort.iValue)
                        restShortWorthCheck = true;
                }
                else //no rest
                {
                    restShortBy = TimeSpan.FromMinutes(restRequired);
                }

                if (!restShortWorthCheck) return; //relaxation regulation not worth checking against
                var valsTemp = vals.Where(z => z.Val != null && (int)restShortBy.TotalMinutes <= Const.cMinDayRestLong.iValue - z.Val);

                this.mRestTooLate.AddAmendExtraDetail("rlx", valsTemp);
            }

            // Picks the longer of the completed and the running 24-hour rest, and takes the
            // running one on a tie.
            if (this.iLongestRestIn24h > this.iLongestRestIn24hProv)
            { iLongestRest = this.iLongestRestIn24h; dtLongestRest = this.dtLongestRestIn24h; }
            else
            { iLongestRest = this.iLongestRestIn24hProv; dtLongestRest = this.dtLongestRestIn24hProv; }

            DateTime dtMaxDayEnd = this.StartOfDay + this.MaxDayLength;
            TimeSpan longestRestEndInDay = dtLongestRest.AddMinutes(iLongestRest) - this.StartOfDay;
            // The message is skipped only for a longest rest of at least 6 hours, but below the
            // requirement, that ends more than 24 hours after the start of the day. For example,
            // 420 of 540 minutes ending 25 hours in raises nothing. Otherwise the message is dated
            // at the end of the allowed day and tagged t = 2.
            if (iLongestRest < _6_HOURS || iLongestRest >= restRequired || longestRestEndInDay.TotalHours <= 24)
            {
                this.mRestTooLate = this.main.Infringe.DayRest_Infringe_RestTooLate(dtMaxDayEnd, dayLengthTemp, this.Rest + this.iRestLast,
                    this.activityExternalLast, (int)this.MaxDayLength.TotalMinutes, restRequired, this.StartOfDay);

                if (this.mRestTooLate != null)
                {
                    this.mRestTooLate.AddExtraDetail("t", 2);
                    RelaxedRegulastion();
                }
            }
        }

        /// <summary>
        /// Sets a GFP band only on a message that has none, labelled M for a crew day and D
        /// otherwise. Over 120 minutes short gives 3, over 60 gives 2, over 15 gives 1, and
        /// anything else gives 0. For example, 61 minutes gives band 2 and 15 minutes gives 0.
        /// </summary>
        public static void CalculateGFPForRestTooLate(Message m, TimeSpan restShortBy, bool dayWithCrew)
        {
            if (m == null)
                return;
            if (m.Gfp != null)
                return;

            string type = dayWithCrew ? "M" : "D";
            var restValue = (int)restShortBy.TotalMinutes;

            if (restValue > Ep2_Day._2_HOURS)
            {
                m.AddGfp(type, 3);
            }
            else if (restValue > Ep2_Day._1_HOUR)
            {
                m.AddGfp(type, 2);
            }
            else if (restValue > 15)
            {
                m.AddGfp(type, 1);
            } 
            else { m.AddGfp(type, 0); }
        }

        /// <summary>
        /// Adds a block of minutes to the running rest of the 24- and 30-hour windows, counting
        /// only the part that still fits inside each window. For example, 22 hours after the start
        /// of the day, a 180-minute rest adds 120 minutes to the 24-hour window and 180 to the
        /// 30-hour window.
        /// </summary>
        internal void CalcLongestRestInDay(int iMinutes)
        {
            var currentDriveDay = this.main.CurrentTimeDt - this.StartOfDay;

            //now these track what the legislation actually says we should be considering.
            var infillMinuntes24 = (int)(TimeSpan.FromHours(24) - currentDriveDay).TotalMinutes;
            var infillMinuntes30 = (int)(TimeSpan.FromHours(30) - currentDriveDay).TotalMinutes;

            if (infillMinuntes24 > 0)
            {
                var temp24 = iMinutes < infillMinuntes24 ? iMinutes : infillMinuntes24;
                // Rest to rest extends the running rest. Rest ending promotes it to the best rest
                // if it is longer and clears it. A new rest replaces the running value and start
                // time.
                if (this.main.modePrev.eFerry == EDrive.REST)  //continue
                {
                    if (this.main.modeThis.eFerry == EDrive.REST) //continue
                    {
                        this.iLongestRestIn24hProv += temp24;
                        if (dtLongestRestIn24hProv == DateTime.MinValue) dtLongestRestIn24hProv = this.main.CurrentTimeDt;
                    }
                    else //transfer
                    {
                        if (this.iLongestRestIn24hProv > this.iLongestRestIn24h)
                        {
                            this.iLongestRestIn24h = this.iLongestRestIn24hProv;
                            this.dtLongestRestIn24h = this.dtLongestRestIn24hProv;
                        }

                        this.iLongestRestIn24hProv = 0;
                        this.dtLongestRestIn24hProv = DateTime.MinValue;
                    }
                }
                else if (this.main.modeThis.eFerry == EDrive.REST)  //begun or continue
                {
                    this.iLongestRestIn24hProv = temp24;
                    this.dtLongestRestIn24hProv = this.main.CurrentTimeDt;
                }
            }
            else if (this.iLongestRestIn24hProv != 0 && this.iLongestRestIn24hProv > this.iLongestRestIn24h)
            {
                this.iLongestRestIn24h = this.iLongestRestIn24hProv;
                this.dtLongestRestIn24h = this.dtLongestRestIn24hProv;
                this.iLongestRestIn24hProv = 0;
                this.dtLongestRestIn24hProv = DateTime.MinValue;
            }


            if (infillMinuntes30 > 0)
            {
                var temp30 = iMinutes < infillMinuntes30 ? iMinutes : infillMinuntes30;
                if (this.main.modePrev.eFerry == EDrive.REST)  //continue
                {
                    if (this.main.modeThis.eFerry == EDrive.REST) //continue
                    {
                        this.iLongestRestIn30hProv += temp30;

                        if (this.dtLongestRestIn30hProv == DateTime.MinValue) this.dtLongestRestIn30hProv = this.main.CurrentTimeDt;
                    }
                    else //transfer
                    {

                        if (this.iLongestRestIn30hProv > this.iLongestRestIn30h)
                        {
                            this.iLongestRestIn30h = this.iLongestRestIn30hProv;
                            this.dtLongestRestIn30h = this.dtLongestRestIn30hProv;
                        }

                        this.iLongestRestIn30hProv = 0;
                        this.dtLongestRestIn30hProv = DateTime.MinValue;
                    }
                }
                else if (this.main.modeThis.eFerry == EDrive.REST)  //begun or continue
                {
                    this.iLongestRestIn30hProv = temp30;
                    this.dtLongestRestIn30hProv = this.main.CurrentTimeDt;
                }
            }
            else if (this.iLongestRestIn30hProv != 0 && this.iLongestRestIn30hProv > this.iLongestRestIn30h)
            {
                this.iLongestRestIn30h = this.iLongestRestIn30hProv;
                this.dtLongestRestIn30h = this.dtLongestRestIn30hProv;
                this.iLongestRestIn30hProv = 0;
                this.dtLongestRestIn30hProv = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Returns the longer of the completed and the running rest for the 30-hour window on
        /// multi-manned days and the 24-hour window otherwise. Both values are minutes.
        /// </summary>
        private int GetLongestRest(bool isMultiManning)
        {
            if (isMultiManning)
            {
                if (this.iLongestRestIn30h <= this.iLongestRestIn30hProv)
                    return this.iLongestRestIn30hProv;
                else
                    return this.iLongestRestIn30h;
            }
            else
            {
                if (this.iLongestRestIn24h <= this.iLongestRestIn24hProv)
                    return this.iLongestRestIn24hProv;
                else
                    return this.iLongestRestIn24h;
            }
        }
        /// <summary>
        /// The extended limit applies while the week still has extended days left, or when the
        /// latest extended-driving item falls on the current metric day. Otherwise the normal limit
        /// applies.
        /// </summary>
        private int GetMaxDailyDriveTime()
        {
            int maxDriveTime;
            if (this.main.eWeek.ExtDayCount < Const.cMaxExtDriveCount.iValue)
                maxDriveTime = Const.cMaxDriveDayExt.iValue;
            else
                if (this.main.ExtendedDailyDrivingItems_This.Last().Date == this.main.Metric_StartOfDay.Value.Date)
                maxDriveTime = Const.cMaxDriveDayExt.iValue;
            else maxDriveTime = Const.cMaxDriveDay.iValue;

            return maxDriveTime;
        }
        /// <summary>
        /// Most serious when the overrun is at least half the limit and the longest rest is under
        /// 45 minutes. For example, a 600-minute limit needs an overrun of 300.
        /// </summary>
        private static bool GetMostSeriousInfringement(int minsOver, int maxDriveTime, int longestRestInDay)
        {
            var minMinsOverForMSI = maxDriveTime / 2;
            return ((minsOver >= minMinsOverForMSI) && longestRestInDay < 45);
        }

        /// <summary>
        /// Writes a formatted line to the console.
        /// </summary>
        private void log(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        #region UTIL
        /// <summary>
        /// Gets the time at which the last active rest period ended
        /// </summary>
        public DateTime EndLastDailyRest
        {
            // Adds 11 hours after a long rest and 9 hours after any other kind, including split,
            // crew and none.
            get
            { 
                if (this.eLastDayRest == EDayRestSimple.rLong)
                    return this.dtStartLastDailyRest.AddHours(11);
                else
                    return this.dtStartLastDailyRest.AddHours(9);
            }
        }
        #endregion
    }
}
