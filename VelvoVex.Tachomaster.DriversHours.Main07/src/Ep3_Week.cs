/*
 * Keeps the weekly epoch of the drivers' hours calculation: activity() adds each block's minutes
 * to Drive, Other or Rest, records drive per weekday, stamps the first moment the weekly or
 * fortnightly drive limit is passed, gathers rest into iRestToAllocate and flags a late weekly
 * rest. AllocateWeeklyRest cuts that gathered rest into full or reduced weekly rest periods, each
 * stored through AddCandidateRest in slCandidateWeeklyRest. CheckWeeklyRest then walks forward one
 * Monday at a time, drops candidates older than the two-week window, and tries a fixed list of
 * scenarios on the rest to raise or clear the weekly rest infringement on main.Infringe. The base
 * newEpoch calls NewEpochPreExtra before it overwrites the totals, so the week that just ended is
 * copied into iDriveLast and iRestLast, and then newEpochExtra moves this week's extended-day list
 * to the previous one. RePopulate restores all of this state from a DHXmlSerializer.
 */
using System;
using System.Collections;
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using System.Collections.Generic;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    /// <summary>
    /// Summary description for Ep3_Week.
    /// </summary>
    public class Ep3_Week : Epoch
    {
        internal int iWorkedDays = 0;
        internal int iShortDayRestCount = 0;
        /// <summary>
        /// Drive of the previous week, copied in NewEpochPreExtra; it is added to Drive for the
        /// fortnight check, and a zero value stops both weekly rest infringements from being
        /// raised.
        /// </summary>
        internal int iDriveLast = 0;
        internal int iRestLast = 0;
        /// <summary>
        /// Integer time (same timebase as main.CurrentTimeI) at which the latest allocated weekly
        /// rest ends; it only moves forward, and zero turns off the late weekly rest check in
        /// activity().
        /// </summary>
        internal int iEndLastWeekRestTime = 0;
        internal int iTimeAtStartOfWeek = 0;
        internal ArrayList alWeekMark;
        /// <summary>
        /// Rest minutes gathered by activity() for eOff blocks; AllocateWeeklyRest uses them up and
        /// sets this back to zero.
        /// </summary>
        internal int iRestToAllocate = 0;
        /// <summary>
        /// Monday of the next week that CheckWeeklyRest will test; it moves forward by one week for
        /// each week tested, so no week is tested twice.
        /// </summary>
        internal DateTime dtWeekRestCheck;
        /// <summary>
        /// End of the latest rest period that has been allocated; CheckWeeklyRest tests every week
        /// whose Monday is at or before this time.
        /// </summary>
        internal DateTime dtLastRestAllocated;
        /// <summary>
        /// Moment the fortnightly drive limit was first passed; null means not yet, and once set it
        /// is not overwritten by activity().
        /// </summary>
        internal DateTime? dtFortnightError;
        internal DateTime? dtWeekError;
        /// <summary>
        /// Time the current week epoch began, set in NewEpochPreExtra and passed on with the late
        /// weekly rest infringement.
        /// </summary>
        internal DateTime? StartWeek;

        /// <summary>
        /// Built once, on the first weekly check, and tried in list order; the first scenario whose
        /// chosen rests pass decides the week.
        /// </summary>
        private ArrayList alScenarios;

        /// <summary>
        /// Keys are "S:" plus 100000 minus the length for reduced rests and "L:" plus the start
        /// time for the others, so enumeration puts longer reduced rests first and the other rests
        /// in date order within their prefix.
        /// </summary>
        internal SortedList slCandidateWeeklyRest = new SortedList();

        //  Start-of-day dates of the days with extended daily driving.
        public List<System.DateTime> ExtendedDailyDrivingItems_Prev { get; private set; }
        public List<System.DateTime> ExtendedDailyDrivingItems_This { get; private set; }

        //  Minutes driven on each day of the current week.
        public Int32[] Week_Domestic_Daily_Drive { get; private set; }

        

        //-------------------------------------------------------------------------
        public void CheckExtendedDayListNotNull()
        {
            // Creates only the lists that are missing, so entries already held are kept; the
            // constructor relies on this.
            if( ExtendedDailyDrivingItems_This == null )
            {
                ExtendedDailyDrivingItems_This =  new List<DateTime>();;
            }
            if( ExtendedDailyDrivingItems_Prev == null )
            {
                ExtendedDailyDrivingItems_Prev =  new List<DateTime>();;
            }
        }
        //-------------------------------------------------------------------------
        public Int32 WorkedDays
        {
            get { return iWorkedDays; }
        }

        //-------------------------------------------------------------------------
        public Int32 ExtDayCount
        {
            get
            {
                // Gives zero before the list has been created instead of failing.
                if( ExtendedDailyDrivingItems_This != null )
                {
                    return ExtendedDailyDrivingItems_This.Count;
                }
                return 0;
            }
        }

        //-------------------------------------------------------------------------
        internal override void RePopulate(DHXmlSerializer xml)
        {
            // Restores the week from its serialized form; candidate rests go back in through
            // AddCandidateRest, so their keys are built again and each one is logged to
            // weekRestLog again.
            Drive = xml.Week_Drive;
            Rest = xml.Week_Rest;
            Other = xml.Week_Other;
            EpochNo = xml.Week_EpochNo;
            iWorkedDays = xml.Week_WorkedDays;
            iShortDayRestCount = xml.Week_ShortDayReatCount;
            ActivityExternal = xml.Week_ActivityExternal;
            iDriveLast = xml.Week_DriveLast;
            iRestLast = xml.Week_RestLast;
            iEndLastWeekRestTime = xml.Week_EndLastWeekRestTime;
            iTimeAtStartOfWeek = xml.Week_TimeStartOfWeek;
            iRestToAllocate = xml.Week_RestToAllocate;
            dtWeekRestCheck = xml.Week_Last_Check_Of_Weekly_Rest;
            dtLastRestAllocated = xml.Week_Last_Allocation_Of_Weekly_Rest;
            StartWeek = xml.Week_Start_Week;

            if( xml.Week_ExtendedDailyDriving_Prev == null )
            {
                ExtendedDailyDrivingItems_Prev = new List<DateTime>();
            }
            else
            {
                // The serialized items are copied into a new list, so later adds do not change the
                // serializer's collection.
                ExtendedDailyDrivingItems_Prev = new List<DateTime>( xml.Week_ExtendedDailyDriving_Prev );
            }

            if( xml.Week_ExtendedDailyDriving_This == null )
            {
                ExtendedDailyDrivingItems_This = new List<DateTime>();
            }
            else
            {
                ExtendedDailyDrivingItems_This =
                    new List<DateTime>( xml.Week_ExtendedDailyDriving_This );
            }

            // A missing array becomes seven zeroed days; a present one is shared with the
            // serializer, not copied, because arrays are reference types.
            if( xml.Week_Domestic_Daily_Drive == null )
            {
                Week_Domestic_Daily_Drive =  new Int32[7];
            }
            else
            {
                Week_Domestic_Daily_Drive = xml.Week_Domestic_Daily_Drive;
            }


            // DateTime.MinValue in the serialized data means no error was stamped, so it is turned
            // back into null.
            dtFortnightError = xml.Week_FortnightError;
            if (dtFortnightError == DateTime.MinValue)
                dtFortnightError = null;
            dtWeekError = xml.Week_WeekError;
            if (dtWeekError == DateTime.MinValue)
                dtWeekError = null;

            if (xml.WeekMark == null)
                alWeekMark = new ArrayList();
            else
                alWeekMark = xml.WeekMark;

            // Set when no candidate list was serialized at all, which forces the synthetic rests
            // below.
            var n = false;
            slCandidateWeeklyRest = new SortedList();
            if (xml.CandidateWeeklyRest != null)
                foreach (TWeeklyRest t in xml.CandidateWeeklyRest)
                {
                    t.bLoadedFromXml = true;
                    AddCandidateRest(t);
                }
            else
            {
                n = true;
            }

            // Synthetic rests are added when the data came from another legislation version, when
            // less than one day (1440 minutes) has passed in the integer timebase, or when no
            // candidates were saved; for example, version 7 data saved at CurrentTimeI 2000 with
            // candidates skips this.
            if ((xml.Main_LegislationVersion != 7 || main.CurrentTimeI < 1440) || n)
            {
                //  Ensure the v7.0 CandidateWeeklyRest is viable.
                main.bFirstDayAfterChange = true;
                AddOldRest();
            }

        }

        //-------------------------------------------------------------------------
        private void AddOldRest()
        {
            try
            {
                // Adds two non-compensable candidate rests one minute longer than the minimum
                // weekly rest: one starting an hour before now and one starting eight days and an
                // hour (11520 + 60 minutes) before now, each given in both the integer and the
                // DateTime timebase. Any failure is thrown again as a plain Exception whose
                // message has the current time added.
                TWeeklyRest wr = new TWeeklyRest(
                    main.CurrentTimeI - 60,
                    main.CurrentTimeDt - new TimeSpan(0, 1, 0, 0, 0),
                    Const.cMinWeeklyRest.iValue + 1,
                    main.activityExternal,
                    false,
                    false);

                wr.eWeekCompensation = EWeekCompensation.na;
                AddCandidateRest(wr);

                wr = new TWeeklyRest(
                    main.CurrentTimeI - 11520 - 60,
                    main.CurrentTimeDt - new TimeSpan(8, 1, 0, 0, 0),
                    Const.cMinWeeklyRest.iValue + 1,
                    main.activityExternal,
                    false,
                    false);

                wr.eWeekCompensation = EWeekCompensation.na;
                AddCandidateRest(wr);
            }
            catch (Exception e)
            {
                throw new Exception(
                    e.Message + "\r\n" +
                    "main.CurrentTimeDt = " + main.CurrentTimeDt.ToString("yyyy-MM-dd HH:mm"));
            }
        }

        //-------------------------------------------------------------------------
        private static TimeSpan ts1Sec = new TimeSpan(0, 0, 0, 1, 0);
        private static TimeSpan ts1Week = new TimeSpan(7, 0, 0, 0, 0);
        /// <summary>
        /// The key has to be unique in the SortedList, so on a clash a reduced rest gets a sort
        /// value 0.1 higher and any other rest has its own dtTime pushed one second later,
        /// repeating until free. For example, two reduced rests of 1800 minutes get "S:098200.0"
        /// and then "S:098200.1". Every add is also logged to main.weekRestLog.
        /// </summary>
        private void AddCandidateRest(TWeeklyRest wr)
        {
            double dblTotalMinutes = wr.iLength;
            string s;
            while (true)
            {
                if (wr.isReduced)
                {
                    s = string.Format("S:{0:000000.0}", 100000.0 - dblTotalMinutes);
                }
                else
                {
                    s = string.Format("L:{0}", wr.dtTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                if (!slCandidateWeeklyRest.ContainsKey(s))
                    break;

                if (wr.isReduced)
                {
                    dblTotalMinutes -= 0.1;
                }
                else
                {
                    wr.dtTime += ts1Sec;
                }

            }
            slCandidateWeeklyRest.Add(s, wr);

            main.weekRestLog.add(wr);
        }

        //-------------------------------------------------------------------------
        protected override void NewEpochPreExtra()
        {
            // Runs before the base class overwrites Drive and Rest, so the finished week's totals
            // are what end up in iDriveLast and iRestLast.
            StartWeek = main.CurrentTimeDt;
            iDriveLast = Drive;
            iRestLast = Rest;

            //  If a fortnight remains vulnerable, it becomes core.
            main.domesticHgv.ProvisionalInfToLive(true);

            // The weekday drive counts start again at zero for each new week, which
            // Domestic_FourHoursInWeekDriven relies on.
            for (Int32 i = 0; i < Week_Domestic_Daily_Drive.Length; i++)
            {
                Week_Domestic_Daily_Drive[i] = 0;
            }
        }

        //-------------------------------------------------------------------------
        //  Constructor.
        //-------------------------------------------------------------------------
        public Ep3_Week(
            int iDrive,         //  current value of epoch: DRIVE time
            int iRest,          //  current value of epoch: REST time
            int iOther,         //  current value of epoch: OTHER time
            DriverHours main,   //  parent class
            long activityExternal)  //  activity number to be FERRY or EXTERNAL GROUND
            : base(iDrive, iRest, iOther, main, activityExternal)
        {
            // The base constructor leaves these unset; RePopulate may later replace them with
            // serialized values.
            CheckExtendedDayListNotNull();
            if (Week_Domestic_Daily_Drive == null)
            {
                Week_Domestic_Daily_Drive = new int[7];
            }
        }

        //-------------------------------------------------------------------------
        public void CheckWeeklyRest()
        {
            // On the first call the check starts at the Monday of the current date and the last
            // allocation is taken as now.
            if (dtWeekRestCheck == DateTime.MinValue)
                dtWeekRestCheck = GetMonday(main.CurrentTimeDt);

            if (dtLastRestAllocated == DateTime.MinValue)
                dtLastRestAllocated = main.CurrentTimeDt;

            TimeSpan dsSpan = main.CurrentTimeDt - dtLastRestAllocated;
            // Moves the last allocation forward in whole weeks until it is less than seven days
            // behind now, so weeks with no allocated rest are still tested.
            while (dsSpan.TotalDays >= 7)
            {
                dtLastRestAllocated = dtLastRestAllocated + ts1Week;
                dsSpan = main.CurrentTimeDt - dtLastRestAllocated;
            }

            // Tests each Monday up to and including the last allocation; for example, check on
            // Monday the 1st and last allocation on Wednesday the 10th tests the 1st and the 8th
            // and leaves the check at the 15th.
            while (dtWeekRestCheck <= dtLastRestAllocated)
            {
                CheckWeeklyRest_OneWeek(dtWeekRestCheck);
                dtWeekRestCheck = dtWeekRestCheck + ts1Week;
            }
        }

        //-------------------------------------------------------------------------
        private void CheckWeeklyRest_OneWeek(
            DateTime dtWeekNowBegin)
        {
            int iLongRestCount = 0;
            int iShortRestCount = 0;
            // The test window starts two weeks before the week under test.
            DateTime dtWeekThenBegin = dtWeekNowBegin.AddDays(-14);
            DateTime dtWeekThenEnd = dtWeekNowBegin.AddDays(-7);

            ArrayList alCandidateWeeklyRest2 = new ArrayList();

            //  Remove out-of-range restperiods from CandidateWeeklyRest
            foreach (TWeeklyRest wr in slCandidateWeeklyRest.Values)
            {
                // Candidates that end before the window are marked old, logged and dropped; the
                // others are collected to be put back.
                if (wr.dtEnd < dtWeekThenBegin)
                {
                    wr.bOld = true;
                }
                else
                {
                    wr.bOld = false;
                }

                if (wr.bOld)
                {
                    if (!wr.bUsedForWeeklyRest && wr.isReduced)
                        useOldShortRestAsCompensation(wr);
                    main.weekRestLog.add(wr);
                }
                else
                {
                    alCandidateWeeklyRest2.Add(wr);
                }
            }

            // The list is rebuilt from a separate copy because a SortedList cannot be changed
            // while its Values are being enumerated; rests starting before the week under test are
            // counted as long or short for the infringement message.
            slCandidateWeeklyRest.Clear();
            foreach (TWeeklyRest wr in alCandidateWeeklyRest2)
            {
                if (wr.dtTime < dtWeekNowBegin)
                {
                    if (wr.isReduced)
                        iShortRestCount++;
                    else
                        iLongRestCount++;
                }
                AddCandidateRest(wr);
            }
            alCandidateWeeklyRest2 = null;

            // Seven scenarios are tried in this order, and the loop below stops at the first one
            // that passes.
            if (alScenarios == null)
            {
                alScenarios = new ArrayList();
                alScenarios.Add(new WeekRestScenario(
                    EScenario.mustNot, EScenario.mustNot, EScenario.ignore));
                alScenarios.Add(new WeekRestScenario(
                    EScenario.mustNot, EScenario.maxOne, EScenario.ignore));
                alScenarios.Add(new WeekRestScenario(
                    EScenario.mustNot, EScenario.ignore, EScenario.ignore));
                alScenarios.Add(new WeekRestScenario(
                    EScenario.ignore, EScenario.mustNot, EScenario.must));
                alScenarios.Add(new WeekRestScenario(
                    EScenario.ignore, EScenario.ignore, EScenario.must));
                alScenarios.Add(new WeekRestScenario(
                    EScenario.ignore, EScenario.mustNot, EScenario.ignore));
                alScenarios.Add(new WeekRestScenario(
                    EScenario.ignore, EScenario.ignore, EScenario.ignore));
            }

            // For each scenario the test is cleared and then filled with the candidates that start
            // before the week under test and that the scenario accepts; if none passes, the last
            // scenario's contents stay in the test.
            WeekRestTest alRestInLastTwoWeeks = new WeekRestTest(dtWeekThenBegin);
            foreach (WeekRestScenario sc in alScenarios)
            {
                alRestInLastTwoWeeks.clear();
                foreach (TWeeklyRest wr in slCandidateWeeklyRest.Values)
                {
                    if (wr.dtTime >= dtWeekNowBegin)
                        continue;
                    if (sc.test(wr))
                        alRestInLastTwoWeeks.add(wr);
                }
                if (alRestInLastTwoWeeks.Passed)
                    break;
            }

            // n is first the minutes from the week start to now and then the integer time of the
            // week start.
            int n = (int)main.CurrentTimeDt.Subtract(dtWeekNowBegin).TotalMinutes;
            n = main.CurrentTimeI - n;

            // Integer division by 10080 minutes makes this true for week starts below 20160, so
            // the first two weeks of the timebase never raise a weekly rest infringement.
            bool bStartOfLegislation = (n / (7 * 24 * 60) <= 1);

            if (!bStartOfLegislation && !alRestInLastTwoWeeks.Passed)
            {
                //  Raise an error flag if not already raised.
                if (iDriveLast != 0)    //  Legacy upgrades create drive == iDriveLast == 0
                {
                    // Only a failed test outside those first weeks reaches this; an empty test for
                    // the window is recorded in place of the failed one.
                    main.Infringe.WeekRest_Infringe(dtWeekNowBegin, dtWeekThenBegin, iLongRestCount, iShortRestCount);
                    main.alWeekRestTests.Add(new WeekRestTest(dtWeekThenBegin));
                }

            }
            else
            {
                if (!bStartOfLegislation)
                {
                    // The passing test is recorded only outside the first weeks, but its rests are
                    // marked as used and compensation is accounted in every passing case.
                    main.alWeekRestTests.Add(alRestInLastTwoWeeks);
                }
                alRestInLastTwoWeeks.setUsedForRest();
                restCompensationAccounting();

                //  Clear any error flag.
                main.Infringe.WeekRest_SetValid();
            }
        }

        //-------------------------------------------------------------------------
        internal static DateTime GetMonday(DateTime dt)
        {
            // Drops the time of day, then steps back (DayOfWeek − 1) mod 7 days; Sunday gives 0 −
            // 1 + 7 = 6 days back, Wednesday gives 2.
            DateTime t = new DateTime(dt.Year, dt.Month, dt.Day);
            int n = (int)t.DayOfWeek; //  Sunday is zero, not seven
            n = n - 1;
            if (n < 0) n = n + 7;
            t = t.AddDays(-n);
            return t;
        }

        //-------------------------------------------------------------------------
        private int GetMaxOutstandingCompensation()
        {
            // Finds the shortest reduced candidate; its shortfall from a full weekly rest is
            // returned only when it reaches the reduced minimum, otherwise zero.
            int iLength = 0;
            foreach (TWeeklyRest wr in slCandidateWeeklyRest.Values)
            {
                if (wr.isReduced)
                {
                    if (iLength == 0 || wr.iLength < iLength)
                        iLength = wr.iLength;
                }
            }

            if (iLength >= Const.cMinWeeklyRestReduced.iValue)
            {
                return Const.cMinWeeklyRest.iValue - iLength;
            }

            return 0;
        }

        //-------------------------------------------------------------------------
        public void AllocateWeeklyRest()
        {
            //  Only used for first end of a FERRY or EXTERNAL GROUND.
            if (main.modePrev.eNormal != EDrive.eOff ||
                main.modeThis.eNormal == EDrive.eOff)
                return;

            //  allow for compensation left over from an earlier incomplete rest
            int iCompensation = GetMaxOutstandingCompensation();

            //  dtRestAllocate marks the start of the weekly rest time
            //  period.  Then increments in function
            //  allocatePossibleWeeklyRestPeriod as periods are recognised
            DateTime dtRestAllocate = main.CurrentTimeDt.AddMinutes(-iRestToAllocate);
            //  iTimeRestAllocate mirrors dtRestAllocate in a timebase-independent count.
            int iTimeRestAllocate = main.CurrentTimeI - iRestToAllocate;

            //  weekRestStats logs statistical info about the weekly rest period(s)
            TWeekRestStats weekRestStats = new TWeekRestStats();
            // One statistics entry is logged per allocation, covering the whole rest before it is
            // cut up.
            weekRestStats.startRest = dtRestAllocate;
            weekRestStats.weekRestLength = iRestToAllocate;
            main.weekRestStats.add(weekRestStats);

            // Cuts the rest into periods placed one after another, using the compensation C found
            // once above, a full rest F and a reduced rest R. A reduced period comes first when
            // the rest is at least F+C+R, less than 2(F+C), and the end of a leading F+C period
            // falls in another Monday week from the end of the rest. Otherwise F+C, F or R is
            // taken, in that order of preference.
            while (iRestToAllocate >= Const.cMinWeeklyRestReduced.iValue)
            {
                int iRestPeriod;
                int iMinWeeklyRest = Const.cMinWeeklyRest.iValue;
                int iMinReducedWeeklyRest = Const.cMinWeeklyRestReduced.iValue;

                //  If we have found broken rest then allocate a reduced
                //  amount.
                if (iRestToAllocate >= iMinWeeklyRest + iMinReducedWeeklyRest + iCompensation &&
                    iRestToAllocate < (iMinWeeklyRest + iCompensation) * 2 &&
                    isWeekBroken(dtRestAllocate.AddMinutes(iMinWeeklyRest + iCompensation), dtRestAllocate.AddMinutes(iRestToAllocate)))
                {
                    iRestPeriod = iMinReducedWeeklyRest;
                }
                else if (iRestToAllocate >= iMinWeeklyRest + iCompensation)
                {
                    iRestPeriod = iMinWeeklyRest + iCompensation;
                }
                else if (iRestToAllocate >= iMinWeeklyRest)
                {
                    iRestPeriod = iMinWeeklyRest;
                }
                else if (iRestToAllocate >= iMinReducedWeeklyRest)
                {
                    iRestPeriod = iMinReducedWeeklyRest;
                }
                else
                {
                    break;
                }

                // A remainder that could not form a reduced rest is joined to this period; for
                // example, F+C+R/2 left gives one period of that whole length.
                if( (iRestToAllocate - iRestPeriod) < Const.cMinWeeklyRestReduced.iValue)
                {
                    iRestPeriod = iRestToAllocate;
                }
                // The period's start is the end of the previous one, kept in step in both the
                // DateTime and the integer timebase.
                allocatePossibleWeeklyRestPeriod(
                    iRestPeriod,
                    dtRestAllocate,
                    iTimeRestAllocate);  //  MARK rest time
                iRestToAllocate -= iRestPeriod;
                dtRestAllocate = dtRestAllocate.AddMinutes(iRestPeriod);
                iTimeRestAllocate += iRestPeriod;

            }

            // Any leftover below the reduced minimum is thrown away; on the early return above,
            // rest keeps adding up instead.
            iRestToAllocate = 0;

        }


        //-------------------------------------------------------------------------
        internal void IncExtendedDayCount(DateTime tStartOfDay, DateTime tNow)
        {
            // A day that started before tMon while tNow is at or after it goes into the previous
            // list while that list has fewer than three entries, and into this week's list
            // otherwise; every other day goes into this week's list.
            DateTime tMon = tNow.GetPrevMonday();
            if ((tStartOfDay < tMon) && (tNow >= tMon))
            {
                if (ExtendedDailyDrivingItems_Prev.Count < 3)
                {
                    ExtendedDailyDrivingItems_Prev.Add(tStartOfDay);
                }
                else
                {
                    ExtendedDailyDrivingItems_This.Add(tStartOfDay);
                }
            }
            else
            {
                ExtendedDailyDrivingItems_This.Add(tStartOfDay);
            }

        }

        //-------------------------------------------------------------------------
        private bool isWeekBroken(DateTime dt0, DateTime dt1)
        {
            // True when the two times fall in different Monday-to-Sunday weeks according to
            // GetMonday.
            dt0 = GetMonday(dt0);
            dt1 = GetMonday(dt1);
            return (dt0 != dt1);
        }

        //-------------------------------------------------------------------------
        private string sMin(int iMin)
        {
            // For example, 135 gives "135m = 2:15".
            return
                string.Format("{0}m = {1}:{2:00}", iMin, iMin / 60, iMin % 60);
        }

        //-------------------------------------------------------------------------
        //  Callback from Epoch.Drive.activity
        //
        //  Intercept some special cases as they occur, to take some of
        //  the heavy code load out of Epoch.Drive.
        //-------------------------------------------------------------------------
        public override void activity(EDrive drive, int iMinutes, ECrew crew, DateTime dt)
        {
            // On the first day with no candidates yet, synthetic rests are added so the first
            // weekly check has something to test.
            if ((slCandidateWeeklyRest.Count == 0) &&
                (main.CurrentTimeI < (24 * 60)))
            {
                //  At start, ensure validity of CandidateWeeklyRest
                AddOldRest();
            }

            switch (drive)
            {
                case EDrive.eOn:

                    //  Domestic HGV disapplies if no vehicle change ("no time off duty")
                    if (main.Scope != EScope.HgvDomestic)
                    {
                        Drive += iMinutes;

                        // Each weekday's count is kept separately; once it passes 240 minutes, the
                        // provisional call is made again on every later drive that day.
                        Int32 dayOfWeek = DriverHours.GetIntDayOfWeek(main.CurrentTimeDt);
                        Week_Domestic_Daily_Drive[dayOfWeek] += iMinutes;
                        if (Week_Domestic_Daily_Drive[dayOfWeek] > (4 * 60))
                        {
                            //  Uncested fortnights become core.
                            main.domesticHgv.ProvisionalInfToLive(false);
                        }
                    }

                    break;

                case EDrive.eOther:
                    Other += iMinutes;
                    break;

                case EDrive.eOff:
                    Rest += iMinutes;
                    break;

            }

            // When work resumes after an off period and the previous activity's Ferry length is at
            // least 4320 minutes, every unmatched compensation becomes matched.
            if ((drive != EDrive.eOff) &&
                (main.modePrev.eNormal == EDrive.eOff) &&
                (main.activityLengthPrev.Ferry >= 4320))
            {
                //  Flag all outstanding compensation as satisfied

                foreach (TWeeklyRest wr in slCandidateWeeklyRest.Values)
                {
                    if (wr.eWeekCompensation == EWeekCompensation.unmatched)
                    {
                        wr.eWeekCompensation = EWeekCompensation.matched;
                    }
                }
            }


            if (drive == EDrive.eOn)
            {
                // Each error time is stamped only once, at the first crossing: it lies (limit −
                // Drive before this block) minutes after CurrentTimeDt; for example, limit 100,
                // Drive 90 then a 20-minute block gives CurrentTimeDt + 10.
                if (Drive > Const.cMaxWeekDrive.iValue && !dtWeekError.HasValue)
                    dtWeekError = main.CurrentTimeDt.AddMinutes(iMinutes - Drive + Const.cMaxWeekDrive.iValue);
                if (Drive + iDriveLast > Const.cMaxDriveFort.iValue && !dtFortnightError.HasValue)
                    dtFortnightError = main.CurrentTimeDt.AddMinutes(iMinutes - Drive - iDriveLast + Const.cMaxDriveFort.iValue);
            }

            if (drive == EDrive.eOff)
            {
                // These minutes wait here until AllocateWeeklyRest cuts them into weekly rest
                // periods.
                iRestToAllocate += iMinutes;
            }

            //  Flag a late weekly rest if work resumes more than the
            //  allowed number of days after the end of the last weekly rest,
            //  provided Drive>0 and iEndLastWeekRestTime!=0.
            if (iEndLastWeekRestTime != 0 &&
                drive != EDrive.eOff &&
                Drive > 0)
            {
                int iNow = main.CurrentTimeI;
                // iNow is the minutes from the end of the last weekly rest to the end of this
                // block, measured against the limit of cMaxDayCountWeek days.
                iNow = iNow - iEndLastWeekRestTime + iMinutes;
                if (iNow > (Const.cMaxDayCountWeek.iValue * ((24 * 60))))
                {
                    // iOver can be negative when the limit is passed inside this block; for
                    // example, being 30 minutes short of the limit at CurrentTimeI with a
                    // 60-minute block gives iOver −30 and an overrun start 30 minutes after
                    // CurrentTimeDt.
                    int iOver = main.CurrentTimeI - iEndLastWeekRestTime;
                    iOver = iOver - (Const.cMaxDayCountWeek.iValue * ((24 * 60)));
                    DateTime dtOverStart = main.CurrentTimeDt.AddMinutes(-iOver);
                    if (iDriveLast != 0)    //  Legacy upgrades create drive == iDriveLast == 0
                    {
                        main.Infringe.WeekRestLate_Infringe(dtOverStart, iNow, StartWeek);
                    }

                }
            }
        }

        //-------------------------------------------------------------------------
        private void allocatePossibleWeeklyRestPeriod(
            int iLength,            //  size of period in minutes
            DateTime dtStartRest,   //  start of period DateTime value
            int iStartRest)         //  start of period integer value (also minutes)
        {

            // The candidate is keyed by AddCandidateRest, which may move its dtTime on by seconds;
            // dt1 is worked out from the start passed in, not from the stored time.
            TWeeklyRest tWeeklyRest = new TWeeklyRest();

            DateTime dt1 = dtStartRest.AddMinutes(iLength);

            tWeeklyRest.dtTime = dtStartRest;
            tWeeklyRest.iLength = iLength;
            tWeeklyRest.iTime = iStartRest;
            tWeeklyRest.activityExternal = main.activityExternal - 1;
            AddCandidateRest(tWeeklyRest);

            // Extending the last allocation makes CheckWeeklyRest test the weeks up to the end of
            // this period.
            if (dt1 > dtLastRestAllocated)
                dtLastRestAllocated = dt1;

            // A later rest end moves the late-rest baseline forward and clears the late-rest flag;
            // an earlier one changes neither.
            if (iStartRest + iLength > iEndLastWeekRestTime)
            {
                iEndLastWeekRestTime = iStartRest + iLength;
                main.Infringe.WeekRestLate_SetValid();
            }

        }

        //-------------------------------------------------------------------------
        private void restCompensationAccounting()
        {
            int iLength;
            // Collects rests that were used for weekly rest and are not yet accounted, ordered by
            // start time.
            SortedList slRest = new SortedList();

            //  Copy used reduced weeklyRest slCandidateWeeklyRest to slRest
            //  in ascending date order.
            foreach (TWeeklyRest wr in slCandidateWeeklyRest.Values)
            {
                if (!wr.bCompensationAccounted && wr.bUsedForWeeklyRest)
                {
                    slRest.Add(wr.dtTime, wr);
                }
            }
            if (slRest.Count == 0)
                return;

            foreach (TWeeklyRest wr in slRest.Values)
            {
                iLength = Const.cMinWeeklyRest.iValue - wr.iLength;

                // Only rests shorter than a full weekly rest are marked as accounted; full-length
                // ones stay unmarked and are picked up again on later calls.
                if (iLength > 0)
                {
                    //  This weekly rest was shorter than a full length rest
                    wr.setCompensationAccounted(true);
                }
            }
        }

        //-------------------------------------------------------------------------
        private void useOldShortRestAsCompensation(TWeeklyRest wr)
        {
        }



        //-------------------------------------------------------------------------
        //
        //
        //  ABSTRACT METHODS IMPLEMENTATION
        //
        //
        //
        //-------------------------------------------------------------------------
        //  Called by base class Epoch.new to extend functionality by
        //  implementing initialization, if any
        //-------------------------------------------------------------------------
        override protected void newEpochExtra()
        {
            // Runs after the base class has set the new totals; this week's extended days become
            // the previous week's, and a new empty list starts.
            iWorkedDays = 0;
            ExtendedDailyDrivingItems_Prev = ExtendedDailyDrivingItems_This;
            ExtendedDailyDrivingItems_This = new List<DateTime>();
        }

        //-------------------------------------------------------------------------
        //  Called by base class Epoch.reset to extend functionality by
        //  resetting class extension, if any
        //-------------------------------------------------------------------------
        override protected void resetExtras()
        {
            // Clears the counters only; the extended-day lists, the candidate rests and the error
            // stamps are left as they are.
            iWorkedDays = 0;
            iDriveLast = 0;
            iRestLast = 0;
        }

        //-------------------------------------------------------------------------
        public override Int32 getExcessDrive()
        {
            // This epoch reports no excess drive or rest of its own.
            return 0;
        }
        //-------------------------------------------------------------------------
        public override Int32 getExcessRest()
        {
            return 0;
        }

        //-------------------------------------------------------------------------
        //  Return true if more than four hours drive is recognised in any
        //  day in this week (from Monday, midnight to Sunday, midnight
        //
        //-------------------------------------------------------------------------
        public Boolean Domestic_FourHoursInWeekDriven()
        {
            // True as soon as any one weekday of the current week has more than 240 minutes of
            // recorded drive.
            foreach (Int32 i in Week_Domestic_Daily_Drive)
            {
                if (i > (4 * 60))
                {
                    return true;
                }
            }

            return false;
        }

        //
        //  end of ABSTRACT METHODS IMPLEMENTATION
        //

    }
}
