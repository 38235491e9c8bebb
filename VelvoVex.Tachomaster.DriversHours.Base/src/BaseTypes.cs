/*
 * Defines the shared driver-hours building blocks: a time-ordered rest-interruption record, an
 * abstract rule engine, epoch totals and alarm messages. The engine takes activities through
 * Activity and exposes results through abstract metric, epoch and state members. Engines collect
 * alarms as Message objects in AlarmsItems, and MessageList.IntAlarms folds their codes into one
 * bit mask. Each Message carries an alarm code, a time, an optional GFP and an ExtraDetails
 * string. That string holds "name=value" or bare "name" entries joined by "&", which the helper
 * methods parse and rewrite in place; the msi severity is one such entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using VelvoVex.Core.DAO;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Foundation.BaseException;
using VelvoVex.Tachomaster.DriversHours.Base.Relaxation;
using VelvoVex.Tachomaster.DriversHours.Base.src;
using VelvoVex.Tachomaster.DriversHours.Base.src.gfp;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Tachomaster.DriversHours.Base
{
    /// <summary>
    /// A point where a daily rest is interrupted or resumes, with a gross length in minutes and an
    /// interruption number. Instances sort by time alone, so two items at the same instant compare
    /// equal whatever their event.
    /// </summary>
    public class DailyRestInterruption : IComparable<DailyRestInterruption>
    {
        public enum EEvent { start, stop };

        public DateTime T
        {
            get;
            private set;
        }

        public EEvent FerryEvent
        {
            get;
            private set;
        }

        public DailyRestInterruption(DateTime dt, EEvent eEvent, int grossLen, int interruptNo)
        {
            T = dt;
            FerryEvent = eEvent;
            GrossLen = grossLen;
            InterruptNo = interruptNo;
        }

        /// <summary>
        /// Truncates the span to whole minutes: 90 minutes 40 seconds gives a GrossLen of 90.
        /// </summary>
        public DailyRestInterruption(DateTime dt, EEvent eEvent, TimeSpan grossLen, int interruptNo)
        {
            T = dt;
            FerryEvent = eEvent;
            GrossLen = (int)grossLen.TotalMinutes;
            InterruptNo = interruptNo;
        }

        public int GrossLen
        {
            get;
            private set;
        }
        public int InterruptNo
        {
            get;
            private set;
        }


        public override string ToString()
        {
            return string.Format("[TDailyRestInteruption T='{1}' Event='{0}' GrossLen='{2}' No='{3}']", this.FerryEvent, this.T.MyDtMin(), this.GrossLen, this.InterruptNo);
        }

        public int CompareTo(DailyRestInterruption other)
        {
            return T.CompareTo(other.T);
        }
    }

    /// <summary>
    /// Derived engines accept activities and supply every metric, epoch and state member; the base
    /// itself owns only the alarm list, the ferry/train onset list and the two events.
    /// </summary>
    public abstract class DriverHoursBase
    {
        public abstract void Activity(EDrive drive, int iMinutes, ECrew crew, long activityExternal, ERuleType eRuleType, bool ferryFlag, String compCode, int memCode, EDutyEvent dutyEvent, CardSlotNumberCode slot, ETachoMode tachoMode, bool restConvertedFromPOA = false);
       
        /// <summary>
        /// Short overload that forwards with an empty company code, member code 0, no duty event,
        /// slot 0 and manual-entry tacho mode, keeping the rest-from-POA flag.
        /// </summary>
        public void Activity(EDrive drive, int iMinutes, ECrew crew, long activityExternal, ERuleType ruleType, bool ferryFlag, bool restConvertedFromPOA)
        { 
            Activity(drive, iMinutes, crew, activityExternal, ruleType, ferryFlag, String.Empty, 0, EDutyEvent.none, 0, ETachoMode.ManualEntry, restConvertedFromPOA);
        }

        public EScope Scope;
        public DateTime CurrentTimeDt;

        public abstract void EndRun();

        /// <summary>
        /// Created empty with each instance; the base never fills or sorts it.
        /// </summary>
        public List<DailyRestInterruption> FerryTrainOnsetItems = new List<DailyRestInterruption>();

        public abstract int Metric_DriveAvailableToday
        {
            get;
        }

        public abstract int Metric_DailyDriveDaysAvailable
        {
            get;
        }

        public abstract int Metric_DriveAvailableTomorrow
        {
            get;
        }

        public abstract int Metric_DriveAvailableFortnight
        {
            get;
        }
        
        public abstract int Metric_WeekRestRequiredThisWeek
        {
            get;
        }
  
        public abstract int Metric_LongDaysWorkedThisWeek
        {
            get;
        }

        public abstract int Metric_ShortDayRestTakenThisWeek
        {
            get;
        }

        public abstract int Metric_DriveAvailableThisWeek
        {
            get;
        }

        public abstract DateTime? Metric_StartOfDay
        {
            get;
        }

        public abstract DateTime? Metric_StartOfPeriod
        {
            get;
        }

        public abstract int Metric_MinsDrivenPeriod
        {
            get;
        }

        public abstract int Metric_MinsDrivenDay
        {
            get;
        }
        
        public abstract int Metric_MinsDrivenWeek
        {
            get;
        }
        
        public abstract int Metric_MinsDrivenFortnight
        {
            get;
        }
        
        public abstract int Metric_DriveAvailablePeriod
        {
            get;
        }

        public abstract int Metric_DHDayTodayMax
        {
            get;
        }

        public abstract int Metric_DHDayTodayTaken
        {
            get;
        }

        public MessageList AlarmsItems;

        public DriverHoursBase()
        {
            // Created here so derived engines can add alarms without a null check.
            this.AlarmsItems = new MessageList();
        }

        public event Events.PeriodEndEventHandler PeriodEndEvent;

        public virtual void OnPeriodEnd(Events.PeriodEndEventArgs e)
        {
            // The null-conditional call means raising the event with no subscriber does nothing
            // instead of throwing.
            PeriodEndEvent?.Invoke(this, e);
        }

        public event Events.OutOfScopeEventHandler OutOfScopeEvent;

        public virtual void OnOutOfScope(Events.OutOfScopeEventArgs e)
        {
            OutOfScopeEvent?.Invoke(this, e);
        }

        public abstract void State2File(String sFileName);
        public abstract string State2String();
        public abstract VelvoVex.Core.DAO.Objects.IDhStateDocument State2StateInterface();

        public abstract EpochBase Epoch_Day
        {
            get;
        }

        public abstract EpochBase Epoch_Week
        {
            get;
        }

        public abstract int MeanWeekRestLength
        {
            get;
        }

        /// <summary>
        /// Used by WeekView to display tick mark on week-bar where end of week is.
        /// </summary>
        public abstract int MeanWeekRestInterval
        {
            get;
        }

        public abstract IWeekRestTest[] WeekRestTests
        {
            get;
        }

        public abstract uint Metric_DriveMaxToday
        {
            get;
        }

        public abstract uint Metric_DriveMaxPeriod
        {
            get;
        }

        public abstract void AddPeriodStarts(ForcePeriodStarts fps);

        public abstract DateTime[] ExtendedDailyDrivingItems_Prev
        {
            get;
        }

        public abstract DateTime[] ExtendedDailyDrivingItems_This
        {
            get;
        }
    }

    /// <summary>
    /// Plain totals of drive, rest and other plus an external activity id. Setters are protected,
    /// so only derived classes change the totals, and EpochNo stays 0 unless a derived class sets
    /// it.
    /// </summary>
    public class EpochBase
    {

        public EpochBase(int drive, int rest, int other, long activityExternal)
        {
            this.Drive = drive;
            this.Rest = rest;
            this.Other = other;
            ActivityExternal = activityExternal;
        }

        public override string ToString()
        {
            return String.Format("[EpochBase Drive='{0}' Rest='{1}' Other='{2}' ActivityExternal='{3}']", Drive, Rest, Other, ActivityExternal);
        }

        public int Drive
        {
            get;
            protected set;
        }

        public int Rest
        {
            get;
            protected set;
        }

        public int Other
        {
            get;
            protected set;
        }

        public int EpochNo
        {
            get;
            protected set;
        }

        public long ActivityExternal { get; set; }
    }


    /// <summary>
    /// Wraps a List&lt;Message&gt;; enumeration, Count, Add and Clear all pass straight to it.
    /// </summary>
    public class MessageList : IEnumerable<Message>
    {

        List<Message> messageItems = new List<Message>();

        /// <summary>
        /// Returns the internal list itself, so adding or removing through the result changes this
        /// MessageList.
        /// </summary>
        public List<Message> Get()
        {
            return messageItems;
        }

        public IEnumerator<Message> GetEnumerator()
        {
            return messageItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return messageItems.GetEnumerator();
        }

        public int Count { get { return this.messageItems.Count; } }

        public void Add(Message m)
        {
            this.messageItems.Add(m);
        }

        public void Clear()
        {
            this.messageItems.Clear();
        }

        /// <summary>
        /// Folds every message code together with bitwise OR. Codes 0x1, 0x4 and 0x4 give 0x5, so
        /// repeats and order make no difference, and an empty list gives 0.
        /// </summary>
        public uint IntAlarms
        {
            get
            {
                uint u = 0;
                foreach (Message m in this.messageItems)
                {
                    u |= (uint)m.Code;
                }

                return u;
            }
        }
    }

    public class Message
    {
        /// <summary>
        /// Name of the ExtraDetails entry that stores the severity written by SetMsi.
        /// </summary>
        private static readonly string _msiToken = "msi";

        public DateTime T
        {
            get;
            set;
        }

        

        public EAlarm Code
        {
            get;
            set;
        }

        public string ExtraDetails
        {
            get;
            set;
        }

        public GFP Gfp
        {
            get;
            set;
        }

        public DateTime? TDataStart
        {
            get;
            set;
        }

        public DateTime? TDataEnd
        {
            get;
            set;
        }

        public Message()
        {
        }

        /// <summary>
        /// Constructors taking a GFP type and band build a GFP with null points and value. Every
        /// constructor except the parameterless one starts TDataStart and TDataEnd as null.
        /// </summary>
        public Message(DateTime t, EAlarm message, string extraDetails, string gfpType, byte gfpBand)
        {
            this.T = t;
            this.Code = message;
            this.ExtraDetails = extraDetails;
            this.Gfp = new GFP(gfpType, gfpBand, null, null);
            this.TDataStart = this.TDataEnd = null;
        }

        public Message(DateTime t, EAlarm message, string extraDetails, GFP gfp)
        {
            this.T = t;
            this.Code = message;
            this.ExtraDetails = extraDetails;
            this.Gfp = gfp;
            this.TDataStart = this.TDataEnd = null;
        }

        public Message(DateTime t, EAlarm message, string gfpType, byte gfpBand)
        {
            this.T = t;
            this.Code = message;
            this.Gfp = new GFP(gfpType, gfpBand, null, null);
            this.ExtraDetails = String.Empty;
            this.TDataStart = this.TDataEnd = null;
        }

        public Message(DateTime t, EAlarm message, string extraDetails)
        {
            this.T = t;
            this.Code = message;
            this.ExtraDetails = extraDetails;
            this.Gfp = null;
            this.TDataStart = this.TDataEnd = null;
        }

        public Message(DateTime t, EAlarm message)
        {
            this.T = t;
            this.Code = message;
            this.ExtraDetails = String.Empty;
            this.Gfp = null;
            this.TDataStart = this.TDataEnd = null;
        }

        /// <summary>
        /// Moves T by the span; a negative span moves it earlier.
        /// </summary>
        public void IncTime(TimeSpan timeSpan)
        {
            T += timeSpan;
        }

        public override string ToString()
        {
            // Goes through GetMsi, so an msi entry other than 1 or 2 makes ToString throw.
            return String.Format("[M t='{0}' i='{1}' gfp='{2}' ex='{3}' tD0='{4}' tD1='{5}' msi='{6}']",
                this.T.ToString("yyyy-MM-dd HH:mm"),
                this.Code, this.Gfp,
                this.ExtraDetails,
                (!this.TDataStart.HasValue) ? "null" : this.TDataStart.Value.ToString("yyyy-MM-dd HH:mm"),
                (!this.TDataEnd.HasValue) ? "null" : this.TDataEnd.Value.ToString("yyyy-MM-dd HH:mm"),
                    GetMsi()
                    );
        }

        /// <summary>
        /// Passes a ready-made string, so the date is stored as six digits yyMMdd. Passing the
        /// DateTime itself to AddAmendExtraDetail would instead store ten digits yyMMddHHmm via
        /// ObjectToString.
        /// </summary>
        public void AddAmendExtraDetail_date(string name, DateTime val)
        {
            AddAmendExtraDetail(name, val.ToString("yyMMdd"));
        }

        /// <summary>
        /// If extra details already contain name, then will update.
        /// </summary>
        public void AddAmendExtraDetail(string name, object val)
        {
            // GetExtraDetails returns null both when the name is absent and when it is a bare
            // flag, so either case falls through to a plain append.
            var existing = GetExtraDetails(name);
            var newValStr = ObjectToString(val);

            if (existing != null)
            {
                // An identical value leaves the string untouched.
                if (existing == newValStr) // Do nothing
                    return;

                // Drops every entry with this name before appending, so the name ends up once, at
                // the end.
                RemoveExtraDetail(name); // Remove it.
            }

            AddExtraDetail(name, val); // Add it
        }

        /// <summary>
        /// Marker type that routes AddExtraDetail to the bare-name form, which writes the name with
        /// no '='.
        /// </summary>
        public class NoValue { public override string ToString() {return "";}}

        public void AddExtraDetail(string name, IEnumerable<Relaxation.RelaxationMetricValue> relaxedRegs)
        {
            // Null or empty input writes just the name as a flag. Otherwise the ids are comma
            // joined: RelaxIds 3 and 7 give "name=3,7".
            if (relaxedRegs == null || relaxedRegs.Count() == 0)
            {
                AddExtraDetail(name, new NoValue());
                return;
            }

            var cs = relaxedRegs.Select(x => x.RelaxId.ToString()).ToArray();
            var val = string.Join(",", cs);
            AddExtraDetail(name, val);
        }

        /// <summary>
        /// Same shape for plain integers: 2, 5 and 9 give "name=2,5,9", and null or empty input
        /// writes the bare name.
        /// </summary>
        public void AddExtraDetail(string name, IEnumerable<int> relaxedRegs)
        {
            if (relaxedRegs == null || relaxedRegs.Count() == 0)
            {
                AddExtraDetail(name, new NoValue());
                return;
            }

            var cs = relaxedRegs.Select(x => x.ToString()).ToArray();
            var val = string.Join(",", cs);
            AddExtraDetail(name, val);
        }

        public void AddExtraDetail(string name, NoValue noVal)
        {
            AddExtraDetail(name);
        }

        /// <summary>
        /// Adds the "&amp;" separator only when text already exists, so the first entry has no
        /// leading separator. Names and values are not escaped, so an '&amp;' or '=' inside them is
        /// read back as separate parts.
        /// </summary>
        public void AddExtraDetail(string name)
        {
            if (!string.IsNullOrEmpty(this.ExtraDetails))
                this.ExtraDetails += "&";

            this.ExtraDetails += name;
        }

        /// <summary>
        /// Does not look for an existing entry: adding the same name twice keeps both, and
        /// GetExtraDetails then reads the first.
        /// </summary>
        public void AddExtraDetail(string name, object val)
        {
            if (!string.IsNullOrEmpty(this.ExtraDetails))
                this.ExtraDetails += "&";

            this.ExtraDetails += String.Format("{0}={1}", name, this.ObjectToString(val));
        }

        /// <summary>
        /// Dates written here are six digits yyMMdd, with no time part.
        /// </summary>
        public void AddExtraDetail_date(string name, DateTime val)
        {
            if (!string.IsNullOrEmpty(this.ExtraDetails))
                this.ExtraDetails += "&";

            this.ExtraDetails += String.Format("{0}={1}", name, val.ToString("yyMMdd"));
        }

        /// <summary>
        /// Converts a value to stored text: a DateTime becomes ten digits yyMMddHHmm, and a type
        /// whose name mentions RelaxationMetricValue becomes its RelaxIds comma joined. Anything
        /// else uses ToString.
        /// </summary>
        private string ObjectToString(object val)
        {
            string ObjectToString_Int()
            {
                if (val.GetType() == typeof(DateTime))
                {
                    return ((DateTime)val).ToString("yyMMddHHmm");
                }

                // Matches on the type-name text, so a collection such as
                // List<RelaxationMetricValue> is caught here. The cast then requires the value to
                // be an IEnumerable of that type.
                if (val.GetType().ToString().Contains("RelaxationMetricValue"))
                {
                    IEnumerable<RelaxationMetricValue> xs = (IEnumerable<RelaxationMetricValue>)val;
                    var cs = xs.Select(x => x.RelaxId.ToString()).ToArray();
                    return string.Join(",", cs);
                }

                return val.ToString();
            }

            var o = ObjectToString_Int();

            // If the text still names RelaxationMetricValue, for example a collection type's
            // default ToString, the problem is recorded through RTException and an empty value is
            // stored instead.
            if (o.Contains("RelaxationMetricValue")) // DEBUGGING CODE
            {
                RTException.AddException(string.Format("Error, pass to Sam:\r\nval.GetType()='{0}'\r\ntypeof(IEnumerable<RelaxationMetricValue>)='{1}'\r\nval='{2}'",
val.GetType(), typeof(IEnumerable<RelaxationMetricValue>), val));
                return "";
            }

            return o;
        }

        public string GetExtraDetails(string name)
        {
            return GetExtraDetails(this.ExtraDetails, name);
        }

        /// <summary>
        /// Only works for basic flags, not o BacktoBackOkForHire="a&b" style extra details.
        /// </summary>
        public void RemoveExtraDetail(string name)
        {
            // The substring test is only a quick exit. Matching below is on the exact name before
            // '=', and every entry with that name is removed.
            if (ExtraDetails == null || !ExtraDetails.Contains(name))
                return; // Not found

            var newDetails = ExtraDetails.Split('&').Where(x => x.Split('=')[0] != name).ToArray();
            this.ExtraDetails = string.Join("&", newDetails);
        }

        /// <summary>
        /// Returns the value of the first entry with this name, and a bare flag gives null. Only
        /// the part between the first and second '=' is returned, so "a=b=c" yields "b" for "a".
        /// </summary>
        public static string GetExtraDetails(string extraDetails, string name)
        {
            if (extraDetails == null)
                return null;

            string[] split = extraDetails.Split('&');

            foreach (var s in split)
            {
                string[] split2 = s.Split('=');

                if (split2[0] == name)
                {
                    if (split2.Length > 1)
                        return split2[1];

                    return null;
                }
            }

            return null;
        }

        

        /// <summary>
        /// Unlike GetExtraDetails, this reports true for bare flags as well as for name=value
        /// entries.
        /// </summary>
        public bool IsExtraDetails(string name)
        {
            if (this.ExtraDetails == null)
                return false;

            string[] split = this.ExtraDetails.Split('&');

            foreach (var s in split)
            {
                string[] split2 = s.Split('=');

                if (split2[0] == name)
                {
                    return true;
                }
            }

            return false;
        }

        public void AddGfp(GFP gfp)
        {
            this.Gfp = gfp;
        }

        /// <summary>
        /// Requires Gfp to be set first; the lookup uses this message's code and time.
        /// </summary>
        public void AddGfpPointsValue(ISql sqlMain, string compCode)
        {
            if (this.Gfp == null)
                throw new Exception("Message.Gfp is NULL.  Cannot lookup points and value.");

            this.Gfp.SetPointsAndValue(sqlMain, this, compCode);
        }

        public void AddGfp(string gfpType, byte gfpBand)
        {
            this.Gfp = new GFP(gfpType, gfpBand, null, null);
        }

        /// <summary>
        /// Assumes that null-proofing has been applied.   Eg: tech->GetSoftInfringeCode(), WEKB#1
        /// </summary>
        public void SetMsi(EMsi msi)
        {
            // Removing first keeps at most one msi entry. None, or any other value, leaves it
            // removed, which GetMsi reads back as None.
            RemoveExtraDetail(_msiToken);

            int msiInt = 0;
            switch (msi)
            {
                // Severe is stored as msi=1 and Minor as msi=2.
                case EMsi.Severe: msiInt = 1; break;
                case EMsi.Minor: msiInt = 2; break;
                default: return; // Don't specify it.  Equivalent to none.
            }

            AddExtraDetail(_msiToken, msiInt);
        }

        public EMsi GetMsi()
        {
            return GetMsi(ExtraDetails);
        }

        /// <summary>
        /// Will return EMsi.None by implication if none specified in the extra details.
        /// </summary>
        public static EMsi GetMsi(string extraDetails)
        {
            // An absent msi entry and a bare "msi" flag both give None; any value other than 1 or
            // 2 throws.
            var msiStr = GetExtraDetails(extraDetails, _msiToken);

            if (string.IsNullOrEmpty(msiStr))
                return EMsi.None;

            switch (msiStr)
            {
                case "1" : return EMsi.Severe;
                case "2" : return EMsi.Minor;
                default: throw new Exception("Bad value for msi token: '"+msiStr+"'");
            }
        }
    }
}
