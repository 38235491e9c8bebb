/*
 * Tracks weekly rests that fell short of Const.cMinWeeklyRest.iValue in a fixed set of iMax slots,
 * each holding the minutes still owed. addToBeCompensated fills a free slot.
 * compensatePreviousReduced later spends the surplus of a longer rest on open slots through
 * removeSingleComp, which marks the matched rest in main.weekRestLog and frees the slot.
 * testRestCompensationTakenInTime reports slots left open too long to main.Infringe. A slot is
 * open only while its compType is toBeQualified, and setUnused returns it to the free pool.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Tachomaster.DriversHours.Base;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    public class RestCompensation
    {
        internal DriverHours main;
        public static int iMax = 14;
        /// <summary>
        /// The array is sized from iMax as it stands when the instance is created, and its slots
        /// are reused rather than replaced.
        /// </summary>
        public RestCompensationPeriod[] restCompPeriods = new RestCompensationPeriod[iMax];

        /// <summary>
        /// Requires a non-null main, which supplies the current time, the weekly rest log, the week
        /// check date and the infringement sink; this constructor also creates every slot object.
        /// </summary>
        public RestCompensation(DriverHours main)
        {
            if (main == null)
                throw new Exception("parameter 'main' is null!");

            this.main=main;
            for (int i = 0; i < iMax; i++)
                restCompPeriods[i]=new RestCompensationPeriod();
        }

        /// <summary>
        /// Leaves main unset and the array's slots null; only the other constructor creates slot
        /// objects.
        /// </summary>
        public RestCompensation()
        {
        }

        /// <summary>
        /// Total minutes still owed, summed over open slots only.
        /// </summary>
        public int OutstandingWeekCompensation
        {
            get
            {
                int ret = 0;
                foreach (RestCompensationPeriod rcp in restCompPeriods)
                    if (rcp.compType == ERestCompensationType.toBeQualified)
                        ret += rcp.iLength;
                return ret;
            }
        }

        public void addToBeCompensated(TWeeklyRest wr)
        {
            // The shortfall is in minutes: a rest 300 minutes under Const.cMinWeeklyRest.iValue
            // records 300.
            int newLen = Const.cMinWeeklyRest.iValue - wr.iLength;
            // Takes the first free slot and returns; if all iMax slots are open, the shortfall is
            // not recorded.
            foreach (RestCompensationPeriod rcp in restCompPeriods)
                if (rcp.compType == ERestCompensationType.unused)
                {
                    // iStart keeps the rest's iTime, which is the key WeekRestLog uses, so
                    // removeSingleComp can later find this rest by it.
                    rcp.iStart = wr.iTime;
                    rcp.iLength = newLen;
                    rcp.compType = ERestCompensationType.toBeQualified;
                    rcp.tStart = wr.dtTime;
                    rcp.activityExternal = wr.activityExternal;
                    return;
                }            
        }
        public void clearAll()
        {
            foreach (RestCompensationPeriod rcp in restCompPeriods)
                rcp.setUnused();
        }
        public int Count
        {
            get
            {
                int count = 0;
                foreach (RestCompensationPeriod rcp in restCompPeriods)
                    if (rcp.compType == ERestCompensationType.toBeQualified)
                        count++;
                return count;
            }
        }

        /// <summary>
        /// Spends the part of wr beyond a base length on open slots, one slot per removeSingleComp
        /// call, and returns whether any slot was matched.
        /// </summary>
        public bool compensatePreviousReduced(TWeeklyRest wr)
        {
            bool changesdone = false;

            int compLen;
            DateTime dtCompTime;
            if (wr.bUsedForWeeklyRest)
            {
                // From the day of the weekly rest,
                // 12 hours driven must be found,
                // to complete 24:00 hours of driving.
                dtCompTime = wr.dtTime.AddMinutes(Const.cMinWeeklyRest.iValue);
                compLen = wr.iLength - Const.cMinWeeklyRest.iValue;
            }
            else
            {
                // From the day of the regular weekly rest,
                // 9 hours must be found
                // _after_ the weekly rest of 45 hour.
                dtCompTime = wr.dtTime.AddMinutes(9 * 60);
                // Example: a 900-minute rest not used for weekly rest starts looking 540 minutes
                // in and has 360 minutes to give.
                compLen = wr.iLength - 9 * 60;
            }

            if (compLen <= 0)
                return false;

            // Each match shrinks compLen and moves dtCompTime forward by the matched length; with
            // 360 to give, a 200-minute match leaves 160, searched from 200 minutes later. The
            // loop ends on the first call that matches nothing, or once compLen reaches zero.
            int removedLen = 0;
            do
            {
                removedLen=removeSingleComp(compLen, dtCompTime);
                if (removedLen != 0)
                {
                    compLen -= removedLen;
                    dtCompTime = dtCompTime.AddMinutes(removedLen);
                    changesdone = true;
                }
            } while (removedLen != 0 && compLen > 0);
            return changesdone;
        }


        /// <summary>
        /// Matches at most one open slot against iCompLen minutes available from dtCompTime and
        /// returns that slot's length, or 0 if none fits or main.CurrentTimeI is below 1440.
        /// </summary>
        public int removeSingleComp(int iCompLen, DateTime dtCompTime)
        {
            if (main.CurrentTimeI < 1440)
                return 0;
            if (iCompLen <= 0)
                return 0;

            List<RestCompensationPeriod> candidates = findRCPInRange(dtCompTime, iCompLen);

            if (candidates.Count == 0)
                return 0;

            // Runs only once some candidate exists, and clears every dayRest slot even if no
            // candidate is chosen below.
            removeOldDayRestCompensation();
           
            RestCompensationPeriod rcpLongestNext = null;
            // A slot fits if it ends no later than dtCompTime and owes no more than iCompLen;
            // among those, the one with the smallest iStart wins.
            foreach (RestCompensationPeriod rcp in candidates)
                if (dtCompTime >= rcp.tStart.AddMinutes(rcp.iLength)
                    && rcp.iLength <= iCompLen)
                    if (rcpLongestNext == null || rcpLongestNext.iStart > rcp.iStart)
                        rcpLongestNext = rcp;
            
            if (rcpLongestNext == null)
                return 0;

            var ret = rcpLongestNext.iLength;
            // The slot's iStart is the weekly rest's log key, so the original short rest is
            // flagged as matched.
            main.weekRestLog.setCompensated(rcpLongestNext.iStart, EWeekCompensation.matched);
            rcpLongestNext.setUnused();
            return ret;
        }

        /// <summary>
        /// Marks all day rest compensation periods as unused.
        /// </summary>
        private void removeOldDayRestCompensation()
        {
            foreach (RestCompensationPeriod rcp in restCompPeriods)
                if (rcp.compType == ERestCompensationType.dayRest)
                    rcp.setUnused();
        }

        /// <summary>
        /// Candidates are open slots whose Ep3_Week.GetMonday(tStart) plus ts4weeks is not after
        /// the window end dtComp + iCompLen.
        /// </summary>
        private List<RestCompensationPeriod> findRCPInRange(DateTime dtComp, int iCompLen)
        {
            List <RestCompensationPeriod> ret = new List<RestCompensationPeriod>();
            DateTime dtCompEnd = dtComp.AddMinutes(iCompLen);
            foreach (RestCompensationPeriod rcp in restCompPeriods)
                if (rcp.compType == ERestCompensationType.toBeQualified)
                {
                    DateTime rcpBeg = Ep3_Week.GetMonday(rcp.tStart) + ts4weeks;
                    if (dtCompEnd < rcpBeg)
                    {
                        //nothing to do
                    }
                    else
                    {
                        ret.Add(rcp);
                    }
                }
            return ret;
        }

        static TimeSpan ts4weeks = new TimeSpan(28, 0, 0);

        /// <summary>
        /// dtCheckComp lies 28 days before main.eWeek.dtWeekRestCheck. Every open slot that starts
        /// earlier is reported with dtBeg, 7 days before the check, as reference; its weekly rest
        /// is marked infringe, and the slot is freed.
        /// </summary>
        public void testRestCompensationTakenInTime()
        {
            DateTime dtBeg = main.eWeek.dtWeekRestCheck.AddDays(-7);
            DateTime dtCheckComp = dtBeg.AddDays(-21);

            int iCountCompParticipants = 0;
            foreach (RestCompensationPeriod rcp in restCompPeriods)
                if (rcp.compType == ERestCompensationType.toBeQualified)
                    iCountCompParticipants++;

            if (iCountCompParticipants == 0)
                return;

            foreach (RestCompensationPeriod rcp in restCompPeriods)
                if (rcp.compType == ERestCompensationType.toBeQualified)
                    if (rcp.tStart < dtCheckComp)
                    {
                        main.Infringe.RestCompensation_Infringe(dtBeg, rcp.activityExternal, rcp.tStart, rcp.iLength);
                        // mark the associated week rest
                        foreach (TWeeklyRest wr in main.weekRestLog.log.Values)
                            if (wr.activityExternal == rcp.activityExternal)
                            {
                                wr.eWeekCompensation = EWeekCompensation.infringe;
                                break;
                            }
                        rcp.setUnused();
                    }

        }

    }

    public class RestCompensationPeriod
    {
        public ERestCompensationType compType = ERestCompensationType.unused;
        public int iLength;
        public int iStart;
        public DateTime tStart;
        public Int64 activityExternal;
        public RestCompensationPeriod(int iTime,
            int iStart,
            ERestCompensationType compType,
            DateTime tStart, Int64 activityExternal, TWeeklyRest wr)
        {
            this.iStart = iStart;
            this.compType = compType;
            this.tStart = tStart;
            this.activityExternal = activityExternal;
        }
        public RestCompensationPeriod()
        {
            setUnused();
        }

        /// <summary>
        /// Writes an XML-like tag; an unused slot prints only its type, as &lt;RCP Type="unused"
        /// /&gt;.
        /// </summary>
        public override string ToString()
        {
            string ret = "<RCP Type=\"" + compType.ToString() + "\"";
            if (compType == ERestCompensationType.unused)
                ret += " />";
            else
                ret += string.Format(" Start=\"{0}\" Length=\"{1}\" />",
                    tStart.ToString("yyyy-MM-dd HH:mm"),
                    iLength);
           return ret;
        }

        /// <summary>
        /// Clears every field, returning the slot to the pool that addToBeCompensated draws from.
        /// </summary>
        public void setUnused()
        {
            iLength = iStart = 0;
            compType = ERestCompensationType.unused;
            activityExternal = 0;
            tStart = DateTime.MinValue;
        }
    }
}
