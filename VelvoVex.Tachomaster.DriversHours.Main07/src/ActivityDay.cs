/*
 * Keeps a rolling, oldest-first list of merged activity runs covering about the last 24 hours,
 * with running minute totals per kind. Those totals are updated on every add and on every trim.
 * AddActivity either extends the tail run or appends a new one, then cuts from the head until the
 * list fits a window ending at the owner's current time plus the new length. The daily-rest
 * pointers change only in FindDayRestFlags, and the last-rest pointer also in AccountAdd, so they
 * reflect the list as of those calls. The split-rest checks scan the same list against limits from
 * Const.
 */
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Text;
using LinqChunk;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    public class ActivityDay : IEnumerable<Activity>
    {
        /// <summary>
        /// Index 0 is the head that trimming cuts; the last item is the tail that new minutes
        /// extend.
        /// </summary>
        List<Activity> _actItems = new();

        // accounting
        int _drive24h;
        /// <summary>
        /// Together with _drive24h and _other24h, these hold the minutes per kind currently inside
        /// the window. Out-of-scope time goes into none of them, and each total is clamped at zero
        /// when reduced.
        /// </summary>
        int _rest24h;
        int _other24h;
        /// <summary>
        /// Original length of the most recently appended or extended rest run, kept even after that
        /// run is trimmed.
        /// </summary>
        int _lastRestTime;
        /// <summary>
        /// Number of rest runs in the list. It rises when a rest run is appended and falls when one
        /// is dropped from the head.
        /// </summary>
        int _restCount;

        /// <summary>
        /// Three hours in minutes. It is the smallest non-POA stretch that lets a POA-converted
        /// rest count for a split, and the offset used to find where a left rest's last three hours
        /// begin.
        /// </summary>
        private const int _3_HOURS = 180;

        Activity _actDayRestLong;
        Activity _actDayRestShortFirst;
        Activity _actDayRestShortLast;
        Activity _actLastRest;
        Activity _actDayRestDoubleManned;

        DriverHours _main;

        public int Count
        {
            get
            {
                return _actItems.Count;
            }
        }

        internal ActivityDay(DriverHours main)
        {
            _main = main;
        }

        [DebuggerStepThrough]
        public IEnumerator GetEnumerator()
        {
            return _actItems.GetEnumerator();
        }

        /// <summary>
        /// Restores only the counters from saved state. The list is filled separately through
        /// AddActivity(Activity), which bypasses accounting.
        /// </summary>
        internal void RePop(DHXmlSerializer xml)
        {
            _drive24h = xml.Activity_24hTimeDrive;
            _rest24h = xml.Activity_24hTimeRestValid;
            _other24h = xml.Activity_24hTimeOther;
            _lastRestTime = xml.Activity_LastRest;
            _restCount = xml.Activity_RestCount;
        }

        /// <summary>
        /// Appends the activity as is, with no merging, no trimming and no change to totals or rest
        /// count.
        /// </summary>
        internal void AddActivity(Activity a)
        {
            _actItems.Add(a);
        }

        internal void FlushActivities()
        {
            // Clears the list only; totals, rest count and rest pointers keep their values.
            _actItems.Clear();
        }

        internal void AddActivity(EDrive drive,
            int length,
            Int64 activityExternal,
            EDutyEvent dutyEvent,
            Boolean restConvertedFromPOA)
        {
            Activity actTail = this.GetTailActivity();

            Debug.WriteLine("Adding activity " + drive.ToString() + " , of length " + length.ToString() + " ----------------------------------");
            // A new run starts when the list is empty or when the kind differs from the tail's.
            if (actTail == null || !Activity.IsSame(actTail.activity, drive))
            {
                // New one
                actTail = new Activity(Activity.GetActivityType(drive),
                    length,
                    _main.CurrentTimeI,
                    activityExternal,
                    dutyEvent,
                    restConvertedFromPOA);

                if (actTail.activity == EActivity.restValid ||
                    actTail.activity == EActivity.restInvalid)
                    _restCount++;

                // A duty change is marked on the new run only when a run precedes it, the new
                // event is set, and it differs from that run's event.
                if (_actItems.Count > 0)
                    if (dutyEvent != EDutyEvent.notSet)
                        if (_actItems.Last().dutyEvent != dutyEvent)
                            actTail.iDutyChangeTime = _main.CurrentTimeI;

                _actItems.Add(actTail);
            }
            else
            {
                // Continuing
                actTail.iTime += length;
                // Both lengths grow by the slice, which keeps iOrigTime - iTime equal to the
                // minutes trimmed so far.
                actTail.iOrigTime += length;

                EActivity eActivity = Activity.GetActivityType(drive);
                // Records the slice with its own POA flag, so the split checks can tell converted
                // rest from genuine rest inside the merged run.
                actTail.SubActivities.Add(new Activity(eActivity, length, _main.CurrentTimeI, activityExternal, dutyEvent, restConvertedFromPOA));

                // An event of notSet never overrides the run's duty event.
                if (dutyEvent != EDutyEvent.notSet)
                {
                    if (actTail.dutyEvent != dutyEvent)
                    {
                        actTail.dutyEvent = dutyEvent;
                        actTail.iDutyChangeTime = _main.CurrentTimeI;
                    }
                }
            }

            // In both branches only the new slice's minutes are added to the totals.
            AccountAdd(actTail, length);

            // 24hr shift logic
            int iOldestAllowed = _main.CurrentTimeI + length - (60 * 24);
            // The window is 24 hours ending at current time plus length. For example, current time
            // 2000 and length 60 give an oldest allowed minute of 620.
            actTail = this.GetTailActivity();       // should be the same as actTail
            int iRestLenx = actTail.iTime;
            // A valid rest tail longer than the long daily rest moves the window start earlier by
            // the excess. A 700-minute tail against 660 moves it 40 minutes earlier, so older runs
            // are kept 40 minutes longer.
            if (actTail.activity == EActivity.restValid && iRestLenx > Const.CONST_MIN_DAY_REST_LONG)
            {
                iRestLenx = Const.CONST_MIN_DAY_REST_LONG;
                int iRedundant = actTail.iTime - iRestLenx;
                iOldestAllowed = iOldestAllowed - iRedundant;
            }

            Activity actHead = GetHeadActivity();
            // Drops whole runs that end at or before the window start, then trims the first run
            // that crosses it. A head starting at 500 with 200 minutes, against a window start of
            // 620, loses 120 minutes and keeps 80 from 620.
            while (actHead != null)
            {
                if (iOldestAllowed <= actHead.iStartTime)
                    break;
                // else
                int iOverflow = iOldestAllowed - actHead.iStartTime;
                if (iOverflow >= actHead.iTime)
                {
                    if (actHead.activity == EActivity.restValid ||
                        actHead.activity == EActivity.restInvalid)
                        _restCount--;

                    AccountDec(actHead);
                    _actItems.RemoveAt(0);

                    actHead = GetHeadActivity();    // next in chain
                    continue;
                }
                // else
                actHead.iTime -= iOverflow;
                actHead.iStartTime += iOverflow;
                AccountDecPart(actHead, iOverflow);
                break;
            }
        }

        public Activity GetTailActivity()
        {
            if (_actItems.Count > 0)
                return _actItems[_actItems.Count - 1];
            return null;
        }

        public Activity GetTailActivityInScope()
        {
            // Skips out-of-scope runs from the end. Returns null when the list is empty or holds
            // only out-of-scope runs.
            if (_actItems.Count == 0)
                return null;

            for (int i = _actItems.Count - 1; i >= 0; i--)
            {
                Activity act = _actItems[i];
                if (act.activity != EActivity.outOfScope)
                    return act;
            }

            return null;
        }

        public Activity GetHeadActivity()
        {
            if (_actItems.Count > 0)
                return _actItems[0];
            return null;
        }

        public Activity TailActivity
        {
            get
            {
                return GetTailActivity();
            }
        }

        public void FindDayRestFlags(Boolean bDebug)
        {
            // All five pointers are cleared first, so any pointer with no qualifying rest stays
            // null.
            _actDayRestLong = null;
            _actDayRestShortFirst = null;
            _actDayRestShortLast = null;
            _actLastRest = null;
            _actDayRestDoubleManned = null;

            foreach (Activity act in _actItems)
            {
                if (act.IsRest())
                {
                    _actLastRest = act;

                    // Uses original lengths, so a rest partly cut off by the window still
                    // qualifies. Long and ShortLast end on the latest qualifying rest and
                    // ShortFirst on the earliest; the double-manned limit has the same value as
                    // the short one.
                    if (act.iOrigTime >= Const.cMinDayRestLong.iValue)
                        _actDayRestLong = act;
                    if (act.iOrigTime >= Const.cMinDayRestShort.iValue && _actDayRestShortFirst == null)
                        _actDayRestShortFirst = act;
                    if (act.iOrigTime >= Const.cMinDayRestShort.iValue)
                        _actDayRestShortLast = act;

                    if (act.iOrigTime >= Const.cMultiManMinDayRest.iValue)
                        _actDayRestDoubleManned = act;
                }
            }
        }

        public string ShowAll(string pre)
        {
            StringBuilder s = new StringBuilder();
            foreach (Activity act in _actItems)
                if (s.Length != 0)
                    s.Append("\r\n" + pre + act.ToString(false));
                else
                    s.Append(pre + act.ToString(false));
            return s.ToString();
        }

        string ShowAct(Activity a)
        {
            if (a == null)
                return "NULL";

            return string.Format("Id: {0} Extern: {1}", a.id, a.activityExternal);
        }

        public Boolean IsAnySplitRestPossible()
        {
            // Only working length and working start are tested, against the last 900 minutes and
            // the minimum for the first split part.
            int iMaxStart = _main.CurrentTimeI - 900;        // only rest starting within the last 900 minutes

            foreach (Activity act in _actItems)
            {
                if (!act.IsRest())
                    continue;

                // A POA-converted rest counts only if its merged slices hold a stretch of adjacent
                // non-POA slices totalling at least three hours. The run's own first slice is not
                // in SubActivities, so it does not count toward that total.
                if (act.RestConvertedFromPOA)
                {
                    // Recent Standard: 3 hours of rest can be split
                    bool splittable = act.SubActivities
                        .ChunkBy(activity => activity.RestConvertedFromPOA)
                        .Any(chunk => !chunk.Key && chunk.Sum(activity => activity.iTime) >= _3_HOURS);
                    if (!splittable)
                        continue;
                }

                if (act.iStartTime >= iMaxStart &&
                    act.iTime >= Const.cMinSplitRest1.iValue)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs a first rest with a later second rest. The first must be at least the first split
        /// minimum by original length and must originally start on or after StartOfDay. The second
        /// must be at least the second split minimum and must end, at that minimum, within
        /// maxDayLegth of StartOfDay. Both loops go in list order, so the earliest left rest with a
        /// match wins. On false both outputs are null.
        /// </summary>
        public Boolean IsNewSplitRestPossible(UInt64 prevSplitRest, out Activity actNewSplitRest1, out Activity actNewSplitRest2,
            Activity actTail, DateTime StartOfDay, int maxDayLegth)
        {
            // Don't forget - you can NOT have two overlapping yet different regular split rests!
            // This would just mean the LEFT-most split pair is the right one!
            int iStartOfDay = _main.ConvertDateTime2ITime(StartOfDay);

            foreach (Activity actLeft in _actItems)
            {
                if (!actLeft.IsRest())
                    continue;

                if (actLeft.RestConvertedFromPOA)
                {
                    // recent standard: 3 hours of rest can be split
                    bool splittable = actLeft.SubActivities
                        .ChunkBy(activity => activity.RestConvertedFromPOA)
                        .Any(chunk => !chunk.Key && chunk.Sum(activity => activity.iTime) >= _3_HOURS);
                    if (!splittable)
                        continue;
                }

                int iLastExtTimeOfLeftRest;
                // Recovers the left rest's original start, because trimming moved iStartTime
                // forward by exactly iOrigTime - iTime. For example, start 150 with 250 of 300
                // minutes left gives 100.
                if (actLeft.iOrigTime == actLeft.iTime)
                    iLastExtTimeOfLeftRest = actLeft.iStartTime;
                else
                    iLastExtTimeOfLeftRest = actLeft.iStartTime - (actLeft.iOrigTime - actLeft.iTime);

                if (actLeft.iOrigTime >= Const.cMinSplitRest1.iValue && actLeft.iStartTimeOrig >= iStartOfDay)
                {
                    foreach (Activity actRight in _actItems)
                    {
                        if (!actRight.IsRest())
                            continue;

                        if (actRight.RestConvertedFromPOA)
                        {
                            // recent standard: 3 hours of rest can be split
                            bool splittable = actRight.SubActivities
                                .ChunkBy(activity => activity.RestConvertedFromPOA)
                                .Any(chunk => !chunk.Key && chunk.Sum(activity => activity.iTime) >= _3_HOURS);
                            if (!splittable)
                                continue;
                        }

                        // Only rests that start after the left rest can be the second part.
                        if (actRight.iStartTime <= actLeft.iStartTime)
                            continue;

                        // Example: a right rest starting at 600 with a day start of 0 passes only
                        // if maxDayLegth is at least 1140.
                        if (actRight.iOrigTime >= Const.cMinSplitRest2.iValue &&
                            (actRight.iStartTime + Const.cMinSplitRest2.iValue - iStartOfDay) <= maxDayLegth)
                        {
                            // no point having duplicities
                            if (prevSplitRest != 0 && actRight.id == prevSplitRest)
                                continue;

                            // we can do this with simple and elegant test, because we KNOW that this is
                            // the second rest - split pair and now it is time to decide whether to do "interchange
                            // logic with this pair - or not for now.
                            if (actTail != null && actTail.id != actRight.id)
                                continue;

                            // do we have enough rest-time after left-rest to make or have made a split?
                            int iTest = iLastExtTimeOfLeftRest + actLeft.iOrigTime - _3_HOURS;
                            // iTest is the minute at which the left rest's last three hours begin.
                            // The pair is rejected if that minute lies before the end of the last
                            // daily rest held by the owner's Day.
                            if (_main.ConvertITime2DateTime(iTest) < _main.Day.EndLastDailyRest)
                                continue;

                            actNewSplitRest1 = actLeft;
                            actNewSplitRest2 = actRight;
                            return true;
                        }
                    }
                }
            }

            actNewSplitRest1 = actNewSplitRest2 = null;
            return false;
        }

        public Boolean IsSplitRestValid(UInt64 prevSplitRest)
        {
            // Zero means no stored split rest. Otherwise the result is true only while the run
            // with that id is still in the window.
            if (prevSplitRest == 0)
                return false;

            foreach (Activity act in _actItems)
            {
                if (act.id == prevSplitRest)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sums adjacent rest runs whose start falls in [iStart, iEnd], cutting each rest at iEnd.
        /// For example, a rest from 100 lasting 100 with iEnd 150 adds 50. The running sum is
        /// compared with the maximum only when a non-rest run inside the range is reached, and that
        /// comparison also resets the sum.
        /// </summary>
        public int LongestRest(int iStart, int iEnd)
        {
            int iRestTime = 0;
            int iMaxRest = 0;
            foreach (Activity a in _actItems)
            {
                if (a.iStartTime >= iStart && a.iStartTime <= iEnd)
                {
                    if (a.IsRest())
                    {
                        int i = a.iTime;
                        int over = a.iStartTime + a.iTime - iEnd;
                        if (over > 0)
                            i -= over;
                        
                        iRestTime += i;
                    }
                    else
                    {
                        if (iRestTime > iMaxRest)
                            iMaxRest = iRestTime;
                        iRestTime = 0;
                    }
                }
            }
            return iMaxRest;
        }

        // account helpers
        // ***************
        private void AccountAdd(Activity act, int iTime)
        {
            switch (act.activity)
            {
                case EActivity.drive:
                    _drive24h += iTime;
                    break;
                case EActivity.other:
                    _other24h += iTime;
                    break;
                case EActivity.restValid:
                case EActivity.restInvalid:
                    _rest24h += iTime;
                    // A rest addition also records the run's original length and the run itself as
                    // the last rest.
                    _lastRestTime = act.iOrigTime;
                    _actLastRest = act;
                    break;
            }
        }

        private void AccountDec(Activity act)
        {
            AccountDecPart(act, act.iTime);
        }

        private void AccountDecPart(Activity act, int iTime)
        {
            switch (act.activity)
            {
                case EActivity.drive:
                    _drive24h -= iTime;
                    break;
                case EActivity.other:
                    _other24h -= iTime;
                    break;
                case EActivity.restValid:
                case EActivity.restInvalid:
                    _rest24h -= iTime;
                    break;
            }

            // Each total is clamped at zero, so a decrement larger than the recorded total leaves
            // zero rather than a negative value.
            if (_drive24h < 0)
                _drive24h = 0;
            if (_other24h < 0)
                _other24h = 0;
            if (_rest24h < 0)
                _rest24h = 0;
        }

        // explicit functions
        // ***************
        IEnumerator<Activity> IEnumerable<Activity>.GetEnumerator()
        {
            return _actItems.GetEnumerator();
        }

        // rw values
        // ***************
        public int Time24hDrive
        {
            get { return _drive24h; }
        }

        public int Time24hRestValid
        {
            get { return _rest24h; }
        }

        public int Time24hOther
        {
            get { return _other24h; }
        }

        public int Time24hSum
        {
            // Out-of-scope minutes are not included, so this sum can be less than the window
            // length.
            get { return _drive24h + _rest24h + _other24h; }
        }

        public int RestLast
        {
            get { return _lastRestTime; }
        }

        public int RestCount
        {
            get { return _restCount; }
        }

        public Activity ActDayRestLong
        {
            get { return _actDayRestLong; }
            // These pointer setters discard the value; the pointers change only through
            // FindDayRestFlags and, for the last rest, AccountAdd.
            set { }
        }

        public Activity ActDayRestShortFirst
        {
            get { return _actDayRestShortFirst; }
            set { }
        }

        public Activity ActDayRestShortLast
        {
            get { return _actDayRestShortLast; }
            set { }
        }

        public Activity ActLastRest
        {
            get { return _actLastRest; }
            set { }
        }

        public Activity ActDayRestDoubleManned
        {
            get { return _actDayRestDoubleManned; }
            set { }
        }
    }
}
