/*
 * Runs a driver's hours check over a stream of tachograph activities. Activity screens out
 * out-of-scope time, and Activity_int records the rule type and lets FerryTrain re-issue an
 * activity as two recursive calls. An activity that runs past Monday midnight is split by NewWeek,
 * and ActivityParse feeds each piece into the period, day and week epochs and the domestic HGV and
 * PSV checks before it moves the clock on. CurrentTimeDt and the minute counter iTimeAbs move
 * together only through IncrementTime, which throws if they drift apart. State is read from and
 * written to a DHXmlSerializer document, and the Metric properties derive remaining drive time by
 * clamping daily, weekly and fortnightly caps.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Base.src.FerryTrain;
using VelvoVex.Tachomaster.DriversHours.Base.src;
using VelvoVex.Tachomaster.DriversHours.Base.Events;
using VelvoVex.Tachomaster.DriversHours.Base.Relaxation;

using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using VelvoVex.Tachomaster.DriversHours.Main07.src;
using System.Reflection.Metadata;


namespace VelvoVex.Tachomaster.DriversHours.Main07
{        		
    /// <summary>
    /// Summary description for DriverHours.
    /// </summary>
    public class DriverHours:DriverHoursBase
    {
        
        public static readonly DateTime RulesetOverwriteChangeCutoff = new DateTime(2024, 06, 01);
        /// <summary>
        /// Settable through the second and third constructors; the first constructor leaves this
        /// default in place.
        /// </summary>
        public DateTime MultiManningReducedRestRuleFloor {get; set;} = new DateTime(2023, 01, 01);

        /// <summary>
        /// Holds at most one entry, because UpdateRuleType clears it before every add; the value is
        /// the time at which that rule type was last seen.
        /// </summary>
        private Dictionary<ERuleType, DateTime> RuleTypes {  get; } = new Dictionary<ERuleType, DateTime>();

        /// <summary>
        /// Shared by all instances: every constructor adds one and nothing here subtracts, so it
        /// counts instances created, not instances alive.
        /// </summary>
        static int iUseCounter = 0;
        public static int UseCounter{
            get { return iUseCounter; }
        }

        internal DomesticHgv domesticHgv;

        internal ActivityDay activities;        

        internal Ep1_Period ePeriod;
        internal Ep2_Day eDay;
        internal Ep3_Week eWeek;

        internal ActMode modePrev = new ActMode();
        internal ActMode modeThis = new ActMode();
        internal ActLength activityLengthThis = new ActLength();
        internal ActLength activityLengthPrev = new ActLength();

        /// <summary>
        /// Minutes of Daily rest in the current unbroken run of Daily activities; it resets to zero
        /// on any other activity.
        /// </summary>
        internal int iRestThisActivity;
        internal bool bFirstPeriodThisWeek;

        internal ECrew crew;
        internal long activityExternal;
        internal long activityExternalPrev;
        /// <summary>
        /// Alarm bits from before the latest top-level activity, saved just before AlarmsItems is
        /// cleared.
        /// </summary>
        internal uint iPrevAlarms = 0;

        public readonly Infringments Infringe;

        public string CompCode{get;internal set;}
        public int MemCode{get;internal set;}
        internal DomesticPsv domesticPsv;
        internal RelaxationCache relaxationCache;

        /// <summary>
        /// Returns RelaxationCache.NullData rather than null when no cache was supplied, so callers
        /// can use the result without a null check.
        /// </summary>
        public RelaxationMetricValue[] GetRelaxedReg(ERelaxationMetric metric, DateTime tInf)
        {
            if (relaxationCache == null)
            {
                return RelaxationCache.NullData;
            }
            return relaxationCache.GetMetrics(metric, tInf);
        }

        /// <summary>Navigate the current alarms, wherever they are.  All implmentations are expected to set the Infringement flags.</summary>
        public MessageList GetAlarms()
        {
            return AlarmsItems;
        }

        // Properties from Base

        public EDrive CurrentActivity
        {
            get { return modeThis.eNormal; }
        }

        public Ep1_Period EpPeriod
        {
            get { return ePeriod; }
        }

        public Epoch EpDay
        {
            get { return eDay; }
        }

        public Epoch EpWeek
        {
            get { return eWeek; }
        }

        public DHXmlSerializer GetState()
        {
            return PopulateStateFromDriversHours();
        }

        internal WeekRestStats weekRestStats = new WeekRestStats();


        internal PeriodEndLog periodEndLog = new PeriodEndLog();

        private bool firstActAfterStart = true;

        public WeekRestLog weekRestLog = new WeekRestLog();

        public TgDhDayRestLogItems dayRestLog = new TgDhDayRestLogItems();
        internal ShortRestRegister shortRestRegister = new ShortRestRegister();
        internal bool bFirstDayAfterChange = false;

        internal ArrayList alWeekRestTests = new ArrayList();

        #region "Test Functions"

        public ActivityDay Activities
        {
            get { return activities; }
        }

        public int CurrentTimeI
        {
            get { return iTimeAbs; }
        }

        public void SetTime(int iTime)
        {
            // Moves only iTimeAbs; CurrentTimeDt is left alone, so callers must set both together
            // to keep the two clocks matched.
            iTimeAbs = iTime;
        }
        public void ClearDown()
        {
            // Empties the activity list only; epochs, time and infringements are left as they are.
            activities.FlushActivities();
        }
        
        public Ep2_Day Day
        {
            get { return eDay; }
        }

        #endregion

        #region "Inherited"

        public override EpochBase Epoch_Day
        {
            get { return eDay; }
        }

        public override EpochBase Epoch_Week
        {
            get { return eWeek; }
        }

        public override DateTime[] ExtendedDailyDrivingItems_Prev
        {
            // Returns a new array each time, so changes to the result do not reach the week epoch.
            get { return eWeek.ExtendedDailyDrivingItems_Prev.ToArray(); }
        }

        public override DateTime[] ExtendedDailyDrivingItems_This
        {
            get { return eWeek.ExtendedDailyDrivingItems_This.ToArray(); }
        }

        #endregion

        #region "ITIME"

        [DebuggerStepThrough()] 
        internal DateTime ConvertITime2DateTime(int iTime)
        {
            // Anchors on the current time pair: with iTimeAbs 5000 at 10:00, iTime 4940 gives diff
            // -60 and so 09:00.
            int diff = iTime - iTimeAbs;
            return CurrentTimeDt.AddMinutes(diff);
        }

        [DebuggerStepThrough()]
        internal int ConvertDateTime2ITime(DateTime dt)
        {
            // Any seconds part is cut off by the int cast, so 10:00:59 against a 10:00 clock maps
            // to the same minute as 10:00.
            TimeSpan tsDiff = dt - CurrentTimeDt;
            return iTimeAbs + (int)tsDiff.TotalMinutes;
        }

        #endregion

        #region "Instances"

        /// <summary>
        /// The -1 and MinValue sentinels make IncrementTime skip its drift check on the first
        /// increment after construction.
        /// </summary>
        private int iLastTime = -1;
        private DateTime dtLastTime = DateTime.MinValue;
        
        public FerryTrainParse FerryTrain;
        /// <summary>
        /// Stays null unless a constructor is given one; it is passed on to FerryTrain.DoLogic for
        /// each activity.
        /// </summary>
        public InterruptedDailyRestCandidate_Collection InteruptDailyRestCandidcateCollection;

        /// <summary>
        /// Absolute minute counter that must move in step with CurrentTimeDt; IncrementTime is the
        /// only place that advances both.
        /// </summary>
        internal int iTimeAbs;

        internal CardSlotNumberCode slot;
        internal CardSlotNumberCode slotLast;
        internal ETachoMode trueMode;
        internal ETachoMode trueModeLast;

        /// <summary>This update method works on the principle, of overwriting the rule only when there
        /// is a change.  Previously this method worked on the basis of a simple timestamp codified in the
        /// DriversHoursBase abstract class.  It couldn't tell the difference between different activities
        /// from the same rule that arrived a long time apart, versus different rules arriving in quick
        /// sucession.  We think the rule change was to accomdate ADR and possibly other rules that should
        /// be ignoed by DH.  I suppose this could easily switch back if we can find a way to handle this
        /// ADR issue differently.  The underlying grid on the display was uncontroled, so we can use the
        /// grid as we please.  However this is technically a change to the API.  For now, as long as the
        /// update method from the grid selects a particular time scope, we can separate the issue and
        /// gain back the old behaviour.
        /// Previously...
        /// UpdateRuleType(eRuleType);
        /// Now...
        /// </summary>
        /// <param name="ruleType"></param>
        public void UpdateRuleType(ERuleType ruleType, DateTime lastSeen, EDrive currentActivity)
        {
            // RuleTypes is written only here and None is never stored, so the first test is always
            // true and an incoming None is always dropped. Any other type replaces the single
            // stored entry together with its last-seen time. The currentActivity argument does not
            // affect the result.
            if (!RuleTypes.ContainsKey(ERuleType.None) && 
                ruleType == ERuleType.None)
            {
                return;
            }
            
            RuleTypes.Clear();
            RuleTypes.Add(ruleType, lastSeen);
        }

        /// <summary>
        /// True only when the stored rule type is the one asked for and it was last seen at or
        /// after minScope; lastSeen comes from CurrentTimeDt at the start of each activity.
        /// </summary>
        public bool HasRuleTypeInScope(ERuleType ruleType, DateTime minScope)
        {
            if (!RuleTypes.ContainsKey(ruleType))
            {
                return false;
            }

            if (RuleTypes[ruleType] < minScope)
            {
                return false;
            }

            return true;
        }
                
        /// <summary>
        /// As RuleTypes never holds more than one entry, the ordering always picks that entry, so
        /// this gives the same answer as ContainsKey.
        /// </summary>
        [Obsolete("Phase this out as we work out the scope for each infringement")]
        public bool HasRuleTypeOld(ERuleType ruleType)
        {
            if (RuleTypes.ContainsKey(ruleType))
            {
                var latest = RuleTypes.OrderByDescending(t => t.Value).First().Key;
                if (latest == ruleType)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Constructors 

        /// <summary>
        /// Restores a driver from a parsed state document. The Infringe object must exist before
        /// SetupFerryTrain runs, because the ferry events are wired straight to it. This overload
        /// leaves MultiManningReducedRestRuleFloor at its default and
        /// InteruptDailyRestCandidcateCollection null.
        /// </summary>
        public DriverHours(string compCode, int memCode, DHXmlSerializer doc, 
                           RelaxationCache relaxationCache,
                           ForcePeriodStarts fps = null) :
            base()
        {
            CompCode = compCode;
            MemCode = memCode;
            _fps = fps;
            this.relaxationCache = relaxationCache;

            this.activities = new ActivityDay(this);
            this.ePeriod = new Ep1_Period(this, _fps);
            this.eDay = new Ep2_Day(0, 0, 0, this, 0);
            this.eWeek = new Ep3_Week(0, 0, 0, this, 0);

            this.Infringe = new Infringments(this);
            this.domesticHgv = new DomesticHgv(this);
            this.domesticPsv = new DomesticPsv(this);

            AlarmsItems.Clear();
            PopulateDriversHoursFromState(doc);
            SetupFerryTrain(doc);            
            iUseCounter++;
        }

        

        /// <summary>
        /// Same restore as the document overload, except that the state comes as an XML string
        /// parsed by DHXmlSerializer.ReadString, and the multi-manning floor and the
        /// interrupted-rest candidates can be given.
        /// </summary>
        public DriverHours(string compCode, int memCode, string xmlStateDocument,
            RelaxationCache relaxationCache,  DateTime multiManningReducedRestRuleFloor, 
            ForcePeriodStarts fps = null, InterruptedDailyRestCandidate_Collection interuptDailyRestCandidcateCollection = null):
            base()
        {
            this._fps = fps;
            this.InteruptDailyRestCandidcateCollection = interuptDailyRestCandidcateCollection;
            CompCode = compCode;
            MemCode = memCode;
            this.relaxationCache = relaxationCache;
            this.MultiManningReducedRestRuleFloor = multiManningReducedRestRuleFloor;

            this.activities = new ActivityDay(this);
            this.ePeriod = new Ep1_Period(this, _fps);
            this.eDay = new Ep2_Day(0, 0, 0, this, 0);
            this.eWeek = new Ep3_Week(0, 0, 0, this, 0);

            this.Infringe = new Infringments(this);
            this.domesticHgv = new DomesticHgv(this);
            this.domesticPsv = new DomesticPsv(this);

            AlarmsItems.Clear();

            DHXmlSerializer doc = DHXmlSerializer.ReadString(xmlStateDocument);
            PopulateDriversHoursFromState(doc);
            SetupFerryTrain(doc);
            iUseCounter++;
        }

        /// <summary>
        /// Starts a fresh driver at dtStart with no saved state; iTimeAbs keeps its default of
        /// zero, so minute 0 maps to dtStart.
        /// </summary>
        public DriverHours(string compCode, int memCode, DateTime dtStart, 
            DateTime multiManningReducedRestRuleFloor, RelaxationCache relaxationCache, 
            ForcePeriodStarts fps = null,
            InterruptedDailyRestCandidate_Collection interuptDailyRestCandidcateCollection = null):
            base()
        {

            CompCode = compCode;
            MemCode = memCode;
            this._fps = fps;
            InteruptDailyRestCandidcateCollection = interuptDailyRestCandidcateCollection;
            CurrentTimeDt = dtStart;

            this.relaxationCache = relaxationCache;

            this.MultiManningReducedRestRuleFloor = multiManningReducedRestRuleFloor;

            this.Infringe = new Infringments(this);
            this.activities = new ActivityDay(this);
            this.ePeriod = new Ep1_Period(this, _fps);
            this.eDay = new Ep2_Day(0, 0, 0, this, 0);
            this.eWeek = new Ep3_Week(0, 0, 0, this, 0);

            this.domesticHgv = new DomesticHgv(this);
            this.domesticPsv = new DomesticPsv(this);

            AlarmsItems.Clear();

            iUseCounter++;
            // Runs after Infringe is built, because the ferry-train events added here call into
            // it.
            SetupFerryTrain(null);
        }


        /// <summary>
        /// A null document creates an empty FerryTrainParse; otherwise the ferry state is read from
        /// the document. Either way, each of its three infringement events is routed to the
        /// matching daily-rest interruption method on Infringe.
        /// </summary>
        private void SetupFerryTrain(DHXmlSerializer doc)
        {
            if (doc == null)
            {
                FerryTrain = new FerryTrainParse(FerryTrainOnsetItems, MemCode);
            }
            else
            {
                FerryTrain = new FerryTrainParse(FerryTrainOnsetItems, doc, MemCode);
            }
            

            FerryTrain.Infrinement_TooManyTimes += (s, e) =>
            {
                Infringe.DailyRestInterruption_TooManyTimes(e.T, e.I.Value);
            };

            FerryTrain.Infrinement_TooLong += (s, e) =>
            {
                Infringe.DailyRestInterruption_TooLong(e.T, e.I.Value);
            };

            FerryTrain.Infrinement_Both += (s, e) =>
            {
                Infringe.DailyRestInterruption_Both(e.T, e.I.Value, e.J.Value);
            };
        }

        #endregion

        /// <summary>
        /// Alarms are cleared first, so after EndRun AlarmsItems holds only what the period end-run
        /// and the outstanding domestic PSV alarms raise.
        /// </summary>
        public override void EndRun()
        {
            AlarmsItems.Clear();
            this.ePeriod.EndRun();
            domesticPsv.FireOutstandingAlarms();
        }

        /// <summary>
        /// Forced period starts, handed to Ep1_Period when it is built; AddPeriodStarts can replace
        /// this later.
        /// </summary>
        ForcePeriodStarts _fps;
        /// <summary>
        /// Remembers whether the previous activity was out of scope, so the OutOfScope event fires
        /// once on entry and once on exit, not on every activity.
        /// </summary>
        bool OutOfScope = false;


        /// <summary>
        /// Set by NewWeek, and honoured in Activity_int on the first later activity that is not
        /// Daily rest, so the weekly-rest check waits until a run of daily rest has ended.
        /// </summary>
        bool checkWeeklyRestNeeded;




        /// <summary>
        /// Entry point for one activity. When Scope is OutOfScope the time is booked as Other and
        /// only the clock moves; otherwise any pending out-of-scope state is closed and the work
        /// goes to Activity_int. compCode and memCode are used only in its error message.
        /// </summary>
        public override void Activity(EDrive drive, int iMinutes, ECrew crew, long activityExternal,
                                      ERuleType eRuleType, bool ferryFlag, string compCode,
                                      int memCode, EDutyEvent dutyEvent , CardSlotNumberCode slot,
                                      ETachoMode tachoMode, bool restConvertedFromPOA = false)
        {           
            // Out-of-scope time is added to the activity list as Other, and the day epoch is told
            // to start out-of-scope handling only on the first such activity.
            void DoOutOfScope()
            {
                this.activities.AddActivity(EDrive.Other, iMinutes, activityExternal, dutyEvent, restConvertedFromPOA);
                if (!OutOfScope)
                {
                    this.eDay.StartOutOfScope(tachoMode, restConvertedFromPOA);
                    OnOutOfScope(new OutOfScopeEventArgs(this, true));
                }
                OutOfScope = true;
                DateTime to = CurrentTimeDt.AddMinutes(iMinutes);

                if (to.Date != CurrentTimeDt.Date)
                {

                    // Finds the Monday of the week that holds `to`: DayOfWeek counts Sunday as 0,
                    // so Sunday gives -1, which becomes 6. Going from Sunday 22:00 for 180 minutes
                    // gives `to` Monday 01:00, offset 0, and a Monday of that same date.
                    int days_offset = (int)to.DayOfWeek - 1;
                    if (days_offset < 0) { days_offset += 7; }
                    DateTime new_monday = to.Date.Subtract(new TimeSpan(days_offset, 0, 0, 0)).Date;
                    // The activity crosses Monday midnight only if it starts before it and ends at
                    // or after it; the split then goes through NewWeek, which moves the clock
                    // itself, so IncrementTime is skipped here.
                    if (to >= new_monday && CurrentTimeDt < new_monday)
                    {
                        //We have cross a weekend boundary into the forbidden zone.
                        NewWeek(new_monday, to, drive, iMinutes, restConvertedFromPOA);
                        return;
                    }
                }
                // Reached when no Monday was crossed: only the clock moves, and the epochs get
                // nothing for this time.
                IncrementTime(iMinutes);
            }

            if (Scope == EScope.OutOfScope)
            {
                DoOutOfScope();
                return;
            }
            else
            {
                if (OutOfScope)
                {
                    OnOutOfScope(new OutOfScopeEventArgs(this, false));
                    OutOfScope = false;
                }
            }

            //do the job
            Activity_int(drive, iMinutes, crew, activityExternal, eRuleType, ferryFlag, compCode, memCode, dutyEvent,
                         false, slot, tachoMode, restConvertedFromPOA);
        }

        /// <summary>
        /// Rejects negative lengths, records the rule type and gives FerryTrain the first look at
        /// the activity. A recall from it replaces this activity with two recursive calls whose
        /// lengths come from the recall. Otherwise the activity is split at Monday midnight if
        /// needed and handed to ActivityParse.
        /// </summary>
        private void Activity_int(EDrive drive, int iMinutes, ECrew crew, long activityExternal, 
                                  ERuleType eRuleType, bool ferryFlag, string compCode, int memCode, 
                                  EDutyEvent dutyEvent, bool recursiveCall, CardSlotNumberCode slot, ETachoMode tachoMode, bool restConvertedFromPOA)
        {
            if (iMinutes < 0){                
                throw new
                Exception(string.Format("Bad activity passed with time of {0} minutes.\r\nDrive = {1}, crew = {2}, activity = {3}\r\ncompCode = {4}, memCode = {5}", 
                    iMinutes,drive,crew,activityExternal,compCode,memCode));
            }

            // keep line up to date with ruleset kind
            UpdateRuleType(eRuleType, CurrentTimeDt, drive);                        
            // The recursive calls made for a ferry recall pass true here, so alarms raised by the
            // first part are not wiped by the second.
            if (!recursiveCall)
            {
                iPrevAlarms = AlarmsItems.IntAlarms;
                AlarmsItems.Clear();
            }

            var recall = FerryTrain.DoLogic(ferryFlag, drive, iMinutes, CurrentTimeDt, InteruptDailyRestCandidcateCollection);
            // The two recursive calls pass false as the ferry flag, and the original length is not
            // processed again after them.
            if (recall != null)
            {
                //This simpley relaunches the current activity up to two times.
                //Perhaps this would be better implemented as a call-back function.
                Activity_int(drive, recall.Minutes_Call1, crew, activityExternal, eRuleType, false, compCode, memCode, dutyEvent, true ,
                              slot, tachoMode, restConvertedFromPOA);

                Activity_int(drive, recall.Minutes_Call2, crew, activityExternal, eRuleType, false, compCode, memCode, dutyEvent, true ,
                              slot, tachoMode, restConvertedFromPOA);

                return;
            }

            //Normal processing
            this.crew = crew;
            // The previous external id is kept before being replaced, so a state write can still
            // tell which activity came before.
            activityExternalPrev = this.activityExternal;
            this.activityExternal = activityExternal;
            DateTime to = CurrentTimeDt.AddMinutes(iMinutes);

            // An activity that ends on the same calendar date it starts cannot cross Monday
            // midnight, so the week test runs only when the date changes.
            if (to.Date != CurrentTimeDt.Date)
            {                            
                int days_offset = (int)to.DayOfWeek - 1;
                if (days_offset < 0) { days_offset += 7; }
                DateTime new_monday = to.Date.Subtract(new TimeSpan(days_offset, 0, 0, 0));
                // Rebuilding from year, month and day drops any time of day, so new_monday is
                // exactly Monday 00:00.
                new_monday = new DateTime(new_monday.Year, new_monday.Month, new_monday.Day);
                // Only the Monday of the week holding `to` is used as the split point, so a single
                // activity gives at most one week rollover here.
                if (to >= new_monday && CurrentTimeDt < new_monday)
                {
                    //We have cross a weekend boundary into the forbidden zone.
                    NewWeek(new_monday, to, drive, iMinutes, restConvertedFromPOA);
                    return;
                }
            }

            ActivityParse(drive, iMinutes, crew, dutyEvent , slot , tachoMode, false, restConvertedFromPOA);
            // The NewWeek path returns above, so a check flagged there runs on a later call.
            if (checkWeeklyRestNeeded && drive != EDrive.Daily)
            {
                eWeek.CheckWeeklyRest();
                checkWeeklyRestNeeded = false;
            }
        }

        /// <summary>
        /// Splits one activity at Monday midnight and rolls the week between the two halves. For
        /// Sunday 22:00 plus 180 minutes ending at Monday 01:00, minsBeforeWeekend is 60, the
        /// minutes on or after Monday 00:00 despite its name. So 120 minutes go to the old week,
        /// the week epoch restarts, and the last 60 go to the new week. Both halves reuse the
        /// stored crew, slot and trueMode fields and pass a zero duty event.
        /// </summary>
        private void NewWeek(DateTime dtMonday, DateTime endDt, EDrive drive, int iMinutes, bool restConvertedFromPOA)
        {

            //Legislation is based on a week (Monday-Sunday)
            //To reflect this our week epoch and day expoch, have to rollover before we do this activity.                        
            int minsBeforeWeekend = (int)endDt.Subtract(dtMonday).TotalMinutes;

            //undo the time increment that will still take place outside this
            //parse, so that we can make sure we split the activity around the weekend
            //boundary.

            checkWeeklyRestNeeded = true;
            // This first half runs before the week errors are read, so driving in it can still set
            // dtWeekError or dtFortnightError for the week that is closing.
            ActivityParse(drive, iMinutes - minsBeforeWeekend, crew, 0 , slot , trueMode, true, restConvertedFromPOA);
            // Domestic PSV week start runs after the old week's time has been booked and before
            // the new week begins.
            domesticPsv.DoWeekStart();

            //create vioaltion if detected
            if (eWeek.dtWeekError.HasValue)
            {
                Infringe.WeekDrive_Infringe(this, eWeek.dtWeekError.Value, eWeek.Drive, eWeek.StartWeek);
            }
            if (eWeek.dtFortnightError.HasValue)
            {
                // The fortnight infringement is dated from seven days before StartWeek, so it
                // covers both weeks; it stays null if StartWeek has no value.
                DateTime? firstSunday = null;
                if (eWeek.StartWeek.HasValue)
                {
                    firstSunday = eWeek.StartWeek.Value.AddDays(-7);
                }
                Infringe.FortnightDrive_Infringe(this, eWeek.dtFortnightError.Value, eWeek.Drive + eWeek.iDriveLast, firstSunday);
            }
            // The errors are cleared once reported, so they are not raised again at the next
            // rollover.
            eWeek.dtWeekError = null;
            eWeek.dtFortnightError = null;

            
            
            //Setup things from the start of a week
            eWeek.newEpoch(0, 0, 0, activityExternal);
            // The new week starts at the current absolute minute, which by now is Monday 00:00
            // because the first half has moved the clock.
            eWeek.iTimeAtStartOfWeek = iTimeAbs;
            // Set just before the second half so that its ActivityParse sees a first period of the
            // week; ActivityParse clears it again at its end.
            bFirstPeriodThisWeek = true;

            //Do the remainder of the of the activity (after monday)
            ActivityParse(drive, minsBeforeWeekend, crew, 0 , slot , trueMode, false, restConvertedFromPOA);

        }

        /// <summary>
        /// Applies one piece of activity. It shifts the current modes to previous, runs the
        /// start-of-day checks against the state before this activity, appends the activity,
        /// updates the running lengths, and feeds the period, day, week and domestic checks at the
        /// activity's start time. The clock moves on only after all of them have run.
        /// </summary>
        private void ActivityParse(EDrive drive, int iMinutes, ECrew crew, EDutyEvent dutyEvent , CardSlotNumberCode slot, ETachoMode tachoMode, bool completeWeekAct, bool restConvertedFromPOA)
        {
            if (iMinutes < 0)
            {
                throw new Exception("Denied request to decrement time by " + iMinutes.ToString() + " minutes.");
            }

            
            // Previous modes must be copied before the current ones are overwritten; the length
            // counters below compare the two to spot a change of activity.
            this.modePrev.eNormal = this.modeThis.eNormal;
            this.modePrev.eFerry = this.modeThis.eFerry;
            this.modePrev.eCrew = this.modeThis.eCrew;

            this.modeThis.eNormal = drive;
            // The ferry mode is FerryTrain's view of the drive value, so day-epoch and
            // activity-list handling can differ from the plain mode used for period and week.
            this.modeThis.eFerry = FerryTrain.GetActivity(drive);
            this.modeThis.eCrew = crew;            

            trueModeLast = trueMode;
            trueMode = tachoMode;            
            slotLast = this.slot;
            this.slot = slot;
            
            // On the very first activity, a co-driving crew is copied into the previous mode so
            // that the start is not read as a change of crew.
            if (crew == ECrew.CoDrive && modePrev.eCrew != crew && firstActAfterStart == true)
            {
                modePrev.eCrew = crew;
            }

            // A zero external id means that epoch has not yet taken one, so the first activity
            // seen fills it in for both week and day.
            if (eWeek.ActivityExternal == 0)
            {
                eWeek.ActivityExternal = activityExternal;
            }
            if (eDay.ActivityExternal == 0)
            {
                eDay.ActivityExternal = activityExternal;
            }

            // Events that can take place at the start of a new day.
            // Note:  These will all be called on the first parse after
            // a midnight boundery of some kind..  

            eWeek.AllocateWeeklyRest(); 
            // These start-of-day checks run before the new activity is added or fed to the epochs,
            // so they judge the day as it stood up to now.
            eDay.CalcLongestRestInDay(iMinutes);
            eDay.CheckDayLength();
            eDay.CheckAndTakeDailyRest(tachoMode, restConvertedFromPOA);

            // The activity list takes the ferry mode, not the plain drive value.
            activities.AddActivity(this.modeThis.eFerry, iMinutes, activityExternal, dutyEvent, restConvertedFromPOA);

            //set once so that we can check if rest has crossed 24 hours for a daily rest
            if (drive == EDrive.Daily)
            {
                // Adds up consecutive Daily activities, so two Daily pieces of 600 and 300 minutes
                // give 900; any other activity resets it to zero.
                iRestThisActivity += iMinutes;
            }else{
                iRestThisActivity = 0;
            }

            //Set to specify the length of activity.  Bah
            if (this.modeThis.eNormal == this.modePrev.eNormal)
            {
                // Same mode as before extends the run: Drive 30 then Drive 20 gives 50. A
                // following Rest 15 then moves 50 into Prev and starts This at 15.
                activityLengthThis.Normal = activityLengthThis.Normal + iMinutes;
            }
            else
            {
                activityLengthPrev.Normal = activityLengthThis.Normal;
                activityLengthThis.Normal = iMinutes;
            }
            //Set to specify the length of activity.  Bah
            if (this.modeThis.eFerry == this.modePrev.eFerry)
            {
                activityLengthThis.Ferry = activityLengthThis.Ferry + iMinutes;
            }
            else
            {
                activityLengthPrev.Ferry = activityLengthThis.Ferry;
                activityLengthThis.Ferry = iMinutes;
            }

            //All the periods have been setup, we can now feed this new activity into them.
            ePeriod.AddActivity(this.modeThis.eNormal, iMinutes, CurrentTimeDt, tachoMode);
            // The day epoch takes the ferry mode while period and week take the plain mode; all
            // are given CurrentTimeDt, which is still the start of this activity.
            eDay.activity(this.modeThis.eFerry, iMinutes, crew, CurrentTimeDt);
            eWeek.activity(this.modeThis.eNormal, iMinutes, crew, CurrentTimeDt);
            domesticHgv.CheckDomestic(iMinutes);
            domesticPsv.Activity(this.modeThis.eNormal, iMinutes, crew, CurrentTimeDt);
                        
            // Moving the clock last means every check above sees the start time, and the next
            // activity starts where this one ends.
            IncrementTime(iMinutes);
            // Cleared after every parse, so it is true only during the first parse after a week
            // rollover.
            bFirstPeriodThisWeek = false;
            firstActAfterStart = false;
        }

        /// <summary>
        /// Moves CurrentTimeDt and iTimeAbs on by the same minutes, then checks both against the
        /// values from the last increment. Any gap other than iMinutes throws, so time changed
        /// elsewhere between increments shows up here. Negative input is refused before anything
        /// changes.
        /// </summary>
        private void IncrementTime(int iMinutes)
        {
            if (iMinutes < 0) throw new Exception("Cannot decrement time: iMinutes = " + iMinutes.ToString());

            this.CurrentTimeDt += TimeSpan.FromMinutes(iMinutes);
            this.iTimeAbs += iMinutes;
            
            // A value of -1 means no increment has happened yet on this instance, so there is
            // nothing to compare with.
            if (iLastTime != -1 && iTimeAbs - iLastTime != iMinutes)
            {
                throw new Exception("Time error.  Last: " + iLastTime.ToString()
                        + ", This: " + iTimeAbs.ToString()
                        + ", Diff: " + (iTimeAbs - iLastTime).ToString()
                        + ", Expected: " + iMinutes.ToString());
            }

            if (dtLastTime != DateTime.MinValue)
            {
                TimeSpan tsDiff = CurrentTimeDt.Subtract(dtLastTime);
                // The cast drops fractions of a minute, so only whole-minute differences are
                // compared.
                if ((int)tsDiff.TotalMinutes != iMinutes)
                {
                    throw new Exception("Time error.  Last: " + dtLastTime.ToString("yyyy-MM-dd HH:mm")
                        + ", This: " + this.CurrentTimeDt.ToString("yyyy-MM-dd HH:mm")
                        + ", Diff: " + tsDiff.TotalMinutes.ToString()
                        + ", Expected: " + iMinutes.ToString());
                }
            }

            // Both sentinels are refreshed last, so the next call compares against the state this
            // call leaves behind.
            this.iLastTime = iTimeAbs;
            this.dtLastTime = this.CurrentTimeDt;
        }

        internal string GetTime()
        {
            return DriverHours.GetTime(this.CurrentTimeI);
        }
        /// <summary>
        /// Splits an absolute minute into weeks (10080 minutes), days (1440) and hours: 11530 gives
        /// 1 week, leaving 1450, which is 1 day and 10 minutes, so "1w1d00h10m".
        /// </summary>
        internal static string GetTime(int t)
        {                        
            int w = t / 10080; t = t % 10080;
            int d = t / 1440; t = t % 1440;
            int h = t / 60; t = t % 60; 
            return string.Format("{0}w{1}d{2:00}h{3:00}m",w,d,h,t);                        
        }

        #region "Metrics"

        public override int Metric_DailyDriveDaysAvailable
        {
            //Implementation of DailyDriveDaysAvailable disabled until the DD files are loaded.
            get
            {
                // Always zero here.
                return 0;
            }
        }

        /// <summary>
        /// Starts from the normal daily cap once the week's extended-day count has reached its
        /// maximum, otherwise from the extended cap, and subtracts today's driving. The result is
        /// cut to the week and fortnight allowances and never goes below zero. For example, 120
        /// left for the day against 90 left in the week gives 90.
        /// </summary>
        public override int Metric_DriveAvailableToday
        {
            get
            {
                int tmp;
                if (eWeek.ExtDayCount >= Const.cMaxExtDriveCount.iValue)
                {
                    tmp = Const.cMaxDriveDay.iValue - eDay.Drive;
                }
                else
                {
                    tmp = Const.cMaxDriveDayExt.iValue - eDay.Drive;
                }

                int iDriveAvailableThisWeek = this.Metric_DriveAvailableThisWeek;
                if (tmp > iDriveAvailableThisWeek) tmp = iDriveAvailableThisWeek;

                int iDriveAvailableFortnight = this.Metric_DriveAvailableFortnight;
                if (tmp > iDriveAvailableFortnight) tmp = iDriveAvailableFortnight;

                if (tmp < 0) tmp = 0;
                return tmp;
            }
        }

        /// <summary>
        /// Same cap choice as Metric_DriveAvailableToday but without subtracting today's driving,
        /// so it is the most the day could allow, still limited by the week and fortnight and
        /// floored at zero before the cast to uint.
        /// </summary>
        public override uint Metric_DriveMaxToday
        {
            get
            {
                int tmp;
                if (eWeek.ExtDayCount >= Const.cMaxExtDriveCount.iValue)
                {
                    tmp = Const.cMaxDriveDay.iValue;
                }
                else
                {
                    tmp = Const.cMaxDriveDayExt.iValue;
                }

                int iDriveAvailableThisWeek = this.Metric_DriveAvailableThisWeek;
                if (tmp > iDriveAvailableThisWeek) tmp = iDriveAvailableThisWeek;

                int iDriveAvailableFortnight = this.Metric_DriveAvailableFortnight;
                if (tmp > iDriveAvailableFortnight) tmp = iDriveAvailableFortnight;

                if (tmp < 0) tmp = 0;
                return (uint)tmp;
            }
        }

        /// <summary>
        /// Built the same way as Metric_DriveMaxToday: the day cap limited by what remains this
        /// week and fortnight, with nothing taken off for tomorrow's driving.
        /// </summary>
        public override int Metric_DriveAvailableTomorrow
        {
            get
            {
                int tmp;
                if (eWeek.ExtDayCount >= Const.cMaxExtDriveCount.iValue)
                {
                    tmp = Const.cMaxDriveDay.iValue;
                }
                else
                {
                    tmp = Const.cMaxDriveDayExt.iValue;
                }

                int iDriveAvailableThisWeek = this.Metric_DriveAvailableThisWeek;
                if (tmp > iDriveAvailableThisWeek) tmp = iDriveAvailableThisWeek;

                int iDriveAvailableFortnight = this.Metric_DriveAvailableFortnight;
                if (tmp > iDriveAvailableFortnight) tmp = iDriveAvailableFortnight;

                if (tmp < 0) tmp = 0;
                return tmp;
            }
        }

        /// <summary>
        /// Week cap minus driving so far this week, then cut to the fortnight allowance, since the
        /// fortnight total can run out first.
        /// </summary>
        public override int Metric_DriveAvailableThisWeek
        {
            get
            {
                int tmp = Const.cMaxWeekDrive.iValue - eWeek.Drive;
                int iNextWeekMaxDrive = this.Metric_DriveAvailableFortnight;
                if (tmp > iNextWeekMaxDrive)
                {
                    tmp = iNextWeekMaxDrive;
                }
                if (tmp < 0) tmp = 0;
                return tmp;
            }
        }        

        public override int Metric_DriveAvailableFortnight
        {
            get
            {
                int iNextWeekMaxDrive;
                // Counts last week's driving (iDriveLast) plus this week's against the fortnight
                // cap and floors the result at zero.
                iNextWeekMaxDrive = Const.cMaxDriveFort.iValue - eWeek.iDriveLast - eWeek.Drive;
                if (iNextWeekMaxDrive < 0) iNextWeekMaxDrive = 0;
                return iNextWeekMaxDrive;
            }
        }

        public override int Metric_WeekRestRequiredThisWeek
        {
            get
            {
                return 0;
            }
        }

        public override int Metric_LongDaysWorkedThisWeek
        {
            get
            {
                return eWeek.ExtDayCount;
            }
        }

        public override int Metric_ShortDayRestTakenThisWeek
        {
            get
            {
                return eWeek.iShortDayRestCount;
            }
        }

        public override DateTime? Metric_StartOfDay
        {
            get
            {
                // MinValue marks a day that has not started, and it is reported as null.
                if (eDay.StartOfDay == DateTime.MinValue)
                {
                    return null;
                }
                else
                {
                    return eDay.StartOfDay;
                }
            }
        }

        public override DateTime? Metric_StartOfPeriod
        {
            get
            {
                // MinValue marks a period that has not started, and it is reported as null.
                if (ePeriod.StartPeriod == DateTime.MinValue)
                {
                    return null;
                }
                else
                {
                    return ePeriod.StartPeriod;
                }
            }
        }

        public EDayStartEvent DayStartEvent
        {
            get { return eDay.DayStartEvent; }
        }

        public override int Metric_MinsDrivenPeriod
        {
            get { return ePeriod.Drive; }
        }

        public override int Metric_MinsDrivenDay
        {
            get { return eDay.Drive; }
        }

        public override int Metric_MinsDrivenWeek
        {
            get { return eWeek.Drive; }
        }

        public override int Metric_MinsDrivenFortnight
        {
            // The fortnight is last week's stored driving plus the current week's driving.
            get { return eWeek.iDriveLast + eWeek.Drive; }
        }

        public override int Metric_DriveAvailablePeriod
        {
            get
            {
                // Period cap minus driving in this period, floored at zero, then cut to what is
                // still available today.
                int iChecKt = Const.cMaxDrivePeriod.iValue - ePeriod.Drive;

                if (iChecKt < 0) iChecKt = 0;

                int iDriveThisDayMax = this.Metric_DriveAvailableToday;

                if (iChecKt > iDriveThisDayMax)
                {
                    return iDriveThisDayMax;
                }
                else
                {
                    return iChecKt;
                }
            }
        }

        public override uint Metric_DriveMaxPeriod
        {
            get
            {
                // Reads Metric_DriveMaxToday twice, so the daily cap is worked out twice per call.
                uint max = (uint)Const.cMaxDrivePeriod.iValue;
                if (max > this.Metric_DriveMaxToday) max = this.Metric_DriveMaxToday;
                return max;
            }
        }

        public override int Metric_DHDayTodayMax
        {
            // Whole minutes only; any seconds in MaxDayLength are cut off by the cast.
            get { return (int)(eDay.MaxDayLength.TotalMinutes); }
        }

        public override int Metric_DHDayTodayTaken
        {
            // Sums the three day counters, so it counts rest as well as driving and other work.
            get { return eDay.Rest + eDay.Drive + eDay.Other; }
        }

        #endregion

        #region "Public Statics"

        [DebuggerStepThrough()] internal string TimeConvert(int t)
        {
            // Shifts the current time by the difference between t and iTimeAbs; t 60 minutes back
            // gives the time one hour earlier, formatted as "yyyy-MM-dd HH:mm".
            TimeSpan timeSpan = new TimeSpan(0, 0, t - this.iTimeAbs, 0, 0);
            return (this.CurrentTimeDt + timeSpan).ToString("yyyy-MM-dd HH:mm");
        }

        [DebuggerStepThrough()] internal static string TimeNice(int minutes)
        {
            TimeSpan tmp = new TimeSpan(0, 0, minutes, 0, 0);
            // Hours are not wrapped at 24: 135 minutes gives "2:15" and 1500 gives "25:00".
            return string.Format("{0:0}:{1:00}", (int)tmp.TotalHours, tmp.Minutes);
        }

        [DebuggerStepThrough()] internal static string TimeNice(TimeSpan ts)
        {
            return string.Format("{0:0}:{1:00}", (int)ts.TotalHours, ts.Minutes);
        }

        [DebuggerStepThrough()] public static int GetIntDayOfWeek(DateTime dt)
        {
            int i = (int)dt.DayOfWeek;
            // Renumbers the week from Monday: Monday is 0, and Sunday, which DateTime counts as 0,
            // becomes 6.
            if (i == 0) i = 6; //move sunday up to be 6.
            else i--;
            return i;
        }

        #endregion

        public override int MeanWeekRestInterval
        {
            get
            {
                return weekRestStats.getAverageInterval;
            }
        }

        public override int MeanWeekRestLength
        {
            get
            {
                return weekRestStats.getAverageLength;
            }
        }

        public override IWeekRestTest[] WeekRestTests
        {
            get
            {                
                // ArrayList.ToArray with a type throws InvalidCastException if any element is not
                // an IWeekRestTest.
                return (IWeekRestTest[])alWeekRestTests.ToArray(typeof(IWeekRestTest));
            }
        }

        public PeriodEnd[] PeriodEnds
        {
            get
            {
                return periodEndLog.Items;
            }
        }

        #region "STATE FILE - Serialize and Deserialise"

        //Serialise 
        public override void State2File(string sFileName)
        {            
            DHXmlSerializer doc = PopulateStateFromDriversHours();
            doc.WriteFile(sFileName);
        }

        public override string State2String()
        {
            DHXmlSerializer doc = PopulateStateFromDriversHours();
            return doc.WriteString();
        }

        public override VelvoVex.Core.DAO.Objects.IDhStateDocument State2StateInterface()
        {
            return PopulateStateFromDriversHours();

        }

        #endregion

        /// <summary>
        /// Only the stored field changes; Ep1_Period was built with the earlier value in the
        /// constructor.
        /// </summary>
        public override void AddPeriodStarts(ForcePeriodStarts fps)
        {
            _fps = fps;
        }

        /// <summary>
        /// Writes straight into the week epoch's counter, replacing the count built up from
        /// processed activities.
        /// </summary>
        public void SetShortWeekCount(int count)
        {
            eWeek.iShortDayRestCount = count;
        }



        #region populate state

        /// <summary>
        /// Restores the driver from a state document: modes, clocks and scope first, then the
        /// epochs, the activity list and the logs. Activities that start after the saved absolute
        /// time are skipped. The last activity kept is noted as the tail, with its start and end
        /// turned into dates from the document's clock.
        /// </summary>
        private void PopulateDriversHoursFromState(DHXmlSerializer doc)
        {
            //things directly in the logic
            this.modePrev.eNormal = doc.Main_LastDrive;
            this.modeThis.eNormal = doc.Main_ThisDrive;

            // Ferry modes are seeded from the plain drive values, and both length counters below
            // from the single saved length.
            this.modePrev.eFerry = doc.Main_LastDrive;
            this.modeThis.eFerry = doc.Main_ThisDrive;

            this.modePrev.eCrew = doc.Main_LastDriveCrew;
            this.modeThis.eCrew = doc.Main_ThisDriveCrew;

            // Both clock values are set before the epochs are repopulated, and they become the
            // baseline for the next IncrementTime.
            this.CurrentTimeDt = doc.Main_DateTime;
            this.SetTime(doc.Main_TimeAbs);
            
            this.iRestThisActivity = doc.Main_RestThisActivity;

            this.activityLengthThis.Ferry = doc.Main_ActivityLength;
            this.activityLengthThis.Normal = doc.Main_ActivityLength;            

            this.Scope = doc.Main_scope;
            
            this.crew = doc.Main_crew;

            this.trueMode = doc.Main_TrueMode;
            this.trueModeLast = doc.Main_TrueModeLast;

            this.slot = doc.Main_Slot;
            this.slotLast = doc.Main_SlotLast;
            

            this.EpWeek.RePopulate(doc);
            this.EpDay.RePopulate(doc);
            this.EpPeriod.DeSerialize(doc);
            domesticHgv.PopulateFromXml(doc);            
            // Flushes first so that activities already held are not mixed with the restored ones.
            this.activities.FlushActivities();            
            foreach (Activity activity in doc.Activity_ActivitesUsed)
            {
                // Only activities starting at or before the saved absolute time are taken back.
                if (activity.iStartTime <= doc.Main_TimeAbs)
                {
                    activities.AddActivity(activity);
                }
            }

            if (activities.Count>0)
            {

                TailXmlActivity = activities.Last();
                // The tail start is the document time moved by the tail's original start minus the
                // saved absolute time: a start 90 minutes before Main_TimeAbs gives 90 minutes
                // before Main_DateTime, and the end adds the tail's original length.
                TailXmlActivityStart = doc.Main_DateTime.AddMinutes(TailXmlActivity.iStartTimeOrig - doc.Main_TimeAbs);
                TailXmlActivityEnd = TailXmlActivityStart.Value.AddMinutes(TailXmlActivity.iOrigTime);
            }
            else
            {
                TailXmlActivity = null;
                TailXmlActivityStart = null;
                TailXmlActivityEnd = null;                
            }
            
            // Runs after the kept activities are in the list.
            this.activities.RePop(doc);
            this.Infringe.Xml2Class(doc);
            this.dayRestLog.SetItems(doc.InfoLogNewDay);
            this.shortRestRegister.alShortRest = doc.ShortRest;
            this.domesticPsv.setXml(doc.DomesticPsv);
            this.weekRestStats.data = doc.Week_RestStats;
        }

        /// <summary>
        /// Set only while restoring from a document; null when the document yields no activities,
        /// and never set by the fresh-start constructor.
        /// </summary>
        public Activity TailXmlActivity { get; private set; }
        public DateTime? TailXmlActivityStart { get; private set; }
        public DateTime? TailXmlActivityEnd { get; private set; }

        /* Create State File For Storage */        
        public DHXmlSerializer PopulateStateFromDriversHours()
        {
            // Run before any serialising, since the extended-day lists are read through Count and
            // ToArray below.
            eWeek.CheckExtendedDayListNotNull();

            DHXmlSerializer doc = new DHXmlSerializer();




            doc.Main_LastDrive = this.modePrev.eNormal;
            doc.Main_ThisDrive = this.modeThis.eNormal;
            doc.Main_LastDriveCrew = this.modePrev.eCrew;
            doc.Main_ThisDriveCrew = this.modeThis.eCrew;
            // The current alarm bits are saved, though the restore path does not read Main_Alarms
            // back.
            doc.Main_Alarms = this.AlarmsItems.IntAlarms;
            doc.Main_DateTime = this.CurrentTimeDt;
            doc.Main_TimeAbs = this.CurrentTimeI;
            doc.Main_RestThisActivity = this.iRestThisActivity;
            // These valid flags, like the other fixed zeros in this method, are always written as
            // zero rather than taken from state.
            doc.Main_RestThisActivityValid = 0;
            doc.Main_RestChangeValid = 0;            
            doc.Main_ActivityLength = this.activityLengthThis.Normal;
            doc.Main_scope = this.Scope;                       
            doc.Main_crew = this.crew;            
            doc.Main_Slot = this.slot;
            doc.Main_SlotLast = this.slotLast;
            doc.Main_TrueMode = this.trueMode;
            doc.Main_TrueModeLast = this.trueModeLast;

            // Ferry-train state goes in through FerryTrainParse, which the document constructors
            // read back in SetupFerryTrain.
            this.FerryTrain.PopulateToXml(doc);




            doc.Main_LegislationVersion = 7;
            doc.Week_Drive = this.EpWeek.Drive;
            doc.Week_Rest = this.EpWeek.Rest;
            doc.Week_Other = this.EpWeek.Other;
            doc.Week_EpochNo = this.EpWeek.EpochNo;
            // The extended-day count is taken from the length of this week's list, not from a
            // separate counter.
            doc.Week_ExtDayCount = eWeek.ExtendedDailyDrivingItems_This.Count;
            doc.Week_WorkedDays= eWeek.iWorkedDays;
            doc.Week_ShortDayReatCount = eWeek.iShortDayRestCount;
            doc.Week_WeeklyRestTaken = 0;
            doc.Week_WeeklyRestTakenLast = 0;
            doc.Week_WeekShortRestComensationPointer = 0;            
            doc.Week_ActivityExternal = eWeek.ActivityExternal;
            doc.Week_DriveLast = eWeek.iDriveLast;
            doc.Week_RestLast = eWeek.iRestLast;
            doc.Week_EndLastWeekRestTime = eWeek.iEndLastWeekRestTime;
            doc.Week_TimeStartOfWeek = eWeek.iTimeAtStartOfWeek;
            doc.Week_RestToAllocate = eWeek.iRestToAllocate;
            doc.Week_Last_Check_Of_Weekly_Rest = eWeek.dtWeekRestCheck;
            doc.Week_Last_Allocation_Of_Weekly_Rest = eWeek.dtLastRestAllocated;
            // Null errors are stored as DateTime.MinValue, because these document fields take a
            // plain date.
            doc.Week_FortnightError = eWeek.dtFortnightError ?? DateTime.MinValue;
            doc.Week_WeekError =  eWeek.dtWeekError ?? DateTime.MinValue;
            doc.Week_RestStats = weekRestStats.data;            
            doc.Week_Start_Week = eWeek.StartWeek;                        
            doc.Week_ExtendedDailyDriving_Prev = eWeek.ExtendedDailyDrivingItems_Prev.ToArray();
            doc.Week_ExtendedDailyDriving_This = eWeek.ExtendedDailyDrivingItems_This.ToArray();
            doc.Week_Domestic_Daily_Drive = eWeek.Week_Domestic_Daily_Drive;




            doc.Day_Drive = this.EpDay.Drive;
            doc.Day_Rest = this.EpDay.Rest;
            doc.Day_Other = this.EpDay.Other;            
            doc.Day_EpochNo = this.EpDay.EpochNo;
            doc.Day_Type = this.eDay.dayType;
            // Day start is saved both as an absolute minute, converted against the current clock,
            // and as a date.
            doc.Day_StartOfDay = this.ConvertDateTime2ITime(eDay.StartOfDay);
            doc.Day_StartOfDayDt = eDay.StartOfDay;
            doc.Day_StartOfPrevDayDt = eDay.StartOfPrevDay;
            doc.Day_RestActivityId = eDay.iDayRestActivityId;
            doc.Day_WorkingDay = eDay.bWorkingDay;
            doc.Day_NewDayRestPointer = eDay.iNewDayRestPointer;
            doc.Day_ActivityExternal = eDay.ActivityExternal;
            doc.Day_DriveLast = eDay.iDriveLast;
            doc.Day_RestLast = eDay.iRestLast;
            doc.Day_ActivityExternalLast = eDay.activityExternalLast;
            doc.Day_SplitRestPointer = eDay.iSplitRestPointer;
            doc.Day_MultiManning = eDay.MultiManningDay;
            doc.Day_M_RestTooLateInfringement = eDay.mRestTooLate;
            doc.Day_M_NoDayRest = eDay.mRestTooShort;
            doc.Day_M_DriveExceeded = eDay.mDailyDriveExceeded;
            doc.Day_LastRestType = eDay.eLastDayRest;
            doc.Day_StartDailyRest = eDay.dtStartDailyRest;
            doc.Day_DissableRestFromRemoval = eDay.dtDissableRestFromRemoval;
            doc.Day_StartLastDailyRest = eDay.dtStartLastDailyRest;
            doc.Day_MaxDayLength = (int)eDay.MaxDayLength.TotalMinutes;
            doc.Day_LongestRestIn24h =  eDay.iLongestRestIn24h;
            doc.Day_LongestRestIn24hProv =  eDay.iLongestRestIn24hProv;
            doc.Day_LongestRestIn30h =  eDay.iLongestRestIn30h;
            doc.Day_LongestRestIn30hProv =  eDay.iLongestRestIn30hProv;
            doc.Day_LongestRestIn24h_t =  eDay.dtLongestRestIn24h;
            doc.Day_LongestRestIn24hProv_t =  eDay.dtLongestRestIn24hProv;
            doc.Day_LongestRestIn30h_t =  eDay.dtLongestRestIn30h;
            doc.Day_LongestRestIn30hProv_t =  eDay.dtLongestRestIn30hProv;



            // The period epoch writes its own fields, matching DeSerialize on restore.
            this.EpPeriod.Serialise(doc);




            doc.Activity_24hTimeDrive = activities.Time24hDrive;
            doc.Activity_24hTimeRestValid = activities.Time24hRestValid;
            doc.Activity_24hTimeRestInvalid = 0;
            doc.Activity_24hTimeOther = activities.Time24hOther;
            doc.Activity_24hTimeSum = activities.Time24hSum;
            doc.Activity_LastRest = activities.RestLast;
            doc.Activity_LastRestValid = 0;
            doc.Activity_RestCount = activities.RestCount;

            //create xml doc from the activity list
            foreach (Activity activity in activities)
            {
                // Every activity still held is written, in list order.
                doc.Activity_ActivitesUsed.Add(activity);
            }



            Infringe.Class2Xml(doc);



            doc.InfoLogNewDay = this.dayRestLog.GetList();                        
            doc.ShortRest = shortRestRegister.alShortRest;
            
            // Candidate weekly rests are written as the values of the week's candidate collection,
            // in the order that collection gives them.
            doc.CandidateWeeklyRest = new ArrayList();
            foreach (TWeeklyRest tWeeklyRest in eWeek.slCandidateWeeklyRest.Values)
            {
                doc.CandidateWeeklyRest.Add(tWeeklyRest);
            }

            doc.DomesticPsv = domesticPsv.getXml();
            domesticHgv.PopulateToXml(doc);

            return doc;
        }

        #endregion

        #region Functions added for ferry train implementation

        /// <summary>
        /// Rebuilds a start date for each held activity. Returns null, not an empty list, when no
        /// activities are held.
        /// </summary>
        public IEnumerable<IDrivingData> GetActivityArray()
        {
            List<IDrivingData> arr = new List <IDrivingData>();

            if (this.Activities.Count == 0)
            {
                return null;
            }

            // The first activity's date is the current time minus the minutes since its original
            // start: now at minute 5000 with the first start at 4400 means 600 minutes back.
            int iDiff = this.iTimeAbs - this.activities.First().iStartTimeOrig;
            DateTime dtScan = this.CurrentTimeDt.AddMinutes(-iDiff);
            
            foreach (Activity act in this.activities)
            {
                arr.Add(new SmallAct(act.AsEDrive(), dtScan ));
                // Each next start is the previous start plus that activity's original length, so
                // the entries run on with no gaps from the first start.
                dtScan += TimeSpan.FromMinutes(act.iOrigTime);
            }
            return arr;
        }

        #endregion
    }
}
