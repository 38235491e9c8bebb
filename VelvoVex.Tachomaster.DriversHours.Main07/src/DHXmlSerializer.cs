using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using VelvoVex.Core.DAO;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    /// <summary>
    /// The object that is holding the state of Drivers Hours
    /// Every public variable is serderd off and saved to be persisted over cold starts
    /// </summary>
    public class DHXmlSerializer : IDhStateDocument
    {
        #region Main
        /// <summary>
        /// XmlSerializer writes only public fields and public properties with both get and set. A
        /// member's name is its element name, so renaming one makes older saved XML load with that
        /// member at its default.
        /// </summary>
        public EDrive Main_LastDrive { get; set; }      // mode state from previous call
        public EDrive Main_ThisDrive { get; set; }      // mode state from this call
        public ECrew Main_LastDriveCrew { get; set; }   // Single/Multi man state from previous call
        public ECrew Main_ThisDriveCrew { get; set; }   // Single/Multi man state from this call
        public UInt32 Main_Alarms { get; set; }   
        public DateTime Main_DateTime { get; set; }     // dateTime   (to local UK universal time mins)
        public int Main_TimeAbs { get; set; }           // The number of universal minutes since Y0
        public int Main_RestThisActivity { get; set; }  // The total rest gross in current activity
        public int Main_RestThisActivityValid { get; set; } // The total rest counting valid type of rets only
        public int Main_RestChangeValid { get; set; }       // delta of ActivityValid from last mode
        public int Main_ActivityLength { get; set; }    // length of activity
        public EScope Main_scope { get; set; }          // current scope selected inside TLS
        public ECrew Main_crew { get; set; }            // current single/multi inside TLS
        public int Main_LegislationVersion { get; set; }// day and week rest version
        public EFerryFlag Main_FerryFlag { get; set; }          // ferry flags to move 'normal' rest to break mathces
        public DateTime? Main_FerryCurrentStart { get; set; }   // The time this activity entered the current ferry mode
        public int Main_FerryGrossTime { get; set; }            // The gross rest up to now - to re-set Main_rest to on exit of 'ferry' flags state
        public int Main_FerryFlagCount { get; set; }            // when is count of maximum periods that apply during a ferry 
        public ETachoMode Main_TrueMode { get; set; }           // The true mode latched from entry into ferry crossing within DMDE - used to kick current mode exit from ferry mode
        public ETachoMode Main_TrueModeLast { get; set; }       // The last true mode latched from entry into ferry crossing within DMDE - used to kick current mode exit from ferry mode
        public VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.CardSlotNumberCode Main_Slot { get; set; }      //  card insterted into drive (when removed usually == -1)
        public VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.CardSlotNumberCode Main_SlotLast { get; set; }  // previous call's golal Card state
        #endregion

        #region Activity
        public int Activity_24hTimeDrive { get; set; }          // drive time
        public int Activity_24hTimeRestValid { get; set; }      // time resting and valid
        public int Activity_24hTimeRestInvalid { get; set; }    // time resting but not valid
        public int Activity_24hTimeOther { get; set; }          // Work or PowerUP
        public int Activity_24hTimeSum { get; set; }            // total time

        public int Activity_LastRest { get; set; }
        public int Activity_LastRestValid { get; set; }
        public int Activity_RestCount { get; set; }

        /// <summary>
        /// XmlArrayItem gives the element type of the untyped ArrayList. An item of any other type
        /// makes Serialize throw.
        /// </summary>
        [XmlArrayItem(typeof(VelvoVex.Tachomaster.DriversHours.Main07.Activity))]
        public ArrayList Activity_ActivitesUsed = new ArrayList();
        /// <summary>
        /// A private field is never written or read by XmlSerializer, whatever its attribute. It is
        /// always an empty list after ReadFile or ReadString.
        /// </summary>
        [XmlArrayItem(typeof(VelvoVex.Tachomaster.DriversHours.Main07.Activity))]
        private ArrayList Activity_ActivitesSpare = new ArrayList();
        #endregion

        #region Period
        public int Period_Drive { get; set; }
        public int Period_Rest { get; set; }
        public int Period_BreakSum { get; set; }
        public int Period_BreakSumPrev { get; set; }
        public int Period_BreakMax { get; set; }
        public int Period_BreakMaxPrev { get; set; }
        public int Period_PoaSum { get; set; }
        public int Period_PoaMax { get; set; }
        public int Period_WorkSum { get; set; }
        public int Period_WorkMax { get; set; }
        public int Period_DriveMax { get; set; }
        public int Period_RestAllocatable { get; set; }
        public int Period_Other { get; set; }
        public DateTime Period_StartPeriod { get; set; }
        public Int64 Period_ActivityExternal { get; set; }
        public EPeriodStage Period_Stage { get; set; }
        public bool Period_DriveTooLongFired { get; set; }
        public DateTime? Period_DtPrev { get; set; }
        public VelvoVex.Tachomaster.DriversHours.Base.src.DhPeriod Period_Prev { get; set; }
        public VelvoVex.Tachomaster.DriversHours.Base.src.DhPeriod Period_Now { get; set; }
        #endregion

        #region Day
        public int  Day_Drive;  //in minutes
        public int  Day_Rest;   //in minutes
        public int  Day_Other;  //in minutes
        public int  Day_EpochNo;
        public VelvoVex.Tachomaster.DriversHours.Base.EDayType Day_Type;
        public int  Day_StartOfDay;                 // mins
        public DateTime Day_StartOfDayDt;           // the actual date and time of the start of the drivers day
        public DateTime Day_StartOfPrevDayDt;       // the actual date and time of the start of the previous drivers day
        public UInt64  Day_RestActivityId;          // used for extended day - the rest activity that is placed before the extended driving activity
        public bool Day_WorkingDay;                 // UK ony - if this day is a working day 
        public UInt64 Day_NewDayRestPointer;
        public Int64 Day_ActivityExternal;          // common to the values in the common activity log - used to capture the start of the activity, and the longest and dates of it
        public int Day_DriveLast;                   // drive time in the previous day - required for daily drive alarms
        public int Day_RestLast;                    // drive time in the previous day - required for daily drive alarms
        public Int64 Day_ActivityExternalLast;      // common to the values in the common activity log - used to capture the start of the activity, and the longest and dates of it
        public UInt64 Day_SplitRestPointer;
        public bool? Day_MultiManning;              // Is the current mode in the day for Multima or single man P2004 state
        public VelvoVex.Tachomaster.DriversHours.Base.Message Day_M_RestTooLateInfringement;  // Message where infringeTime is 22:00 Dt.time is time of Infringement
        public VelvoVex.Tachomaster.DriversHours.Base.Message Day_M_NoDayRest;   // Message where infringeTime is either (>= 21:00 << 24:00) or (<=30:00)
        public VelvoVex.Tachomaster.DriversHours.Base.Message Day_M_DriveExceeded;
        public EDayRestSimple Day_LastRestType;
        public DateTime Day_StartDailyRest;             // dateTime   the start of the current dailyt rest
        public DateTime Day_DissableRestFromRemoval;    // dateTime   the start of the current dailyt rest
        public DateTime Day_StartLastDailyRest;         // dateTime   the start of the previous day's rest

        // max day length
        public int Day_MaxDayLength;

        // longest rests
        public int Day_LongestRestIn24h;            //in minutes  -shows longest rest number in the current day period
        public int Day_LongestRestIn24hProv;        //in minutes
        public int Day_LongestRestIn30h;            //in minutes
        public int Day_LongestRestIn30hProv;        //in minutes
        public DateTime Day_LongestRestIn24h_t;             // The start of the current longest rest
        public DateTime Day_LongestRestIn24hProv_t;         // The start of the current longest rest
        public DateTime Day_LongestRestIn30h_t;             // The start of the current longest rest
        public DateTime Day_LongestRestIn30hProv_t;         // The start of the current longest rest
        #endregion

        #region Week
        public int Week_Drive;
        public int Week_Rest;
        public int Week_Other;
        public int Week_EpochNo;
        public int Week_ExtDayCount;                // number of extended drive days this week
        public int Week_WorkedDays;                 // Number of worked days in the week - this is used for the unbound day handling at the datasheet bouondary

        public int Week_ShortDayReatCount;          // The number of short rests this week
        public int Week_WeeklyRestTaken;            // time in minutes
        public int Week_WeeklyRestTakenLast;        // time in minutes

        public int Week_WeekShortRestComensationPointer;
        public Int64 Week_ActivityExternal;         // common to the values in the common activity log - used to capture the start of the activity, and the longest and dates of it
        public int Week_RestLast;                   // Rest  in the previous day - required for daily disallowence threshold alarms
        public int Week_DriveLast;                  // drive time in the previous day - required for daily drive alarms

        public int Week_EndLastWeekRestTime;        // Time at the END of the last week rest - used for fortnight error
        public int Week_TimeStartOfWeek;            // Used in alarm determination for fortnight and week errors
        public DateTime? Week_Start_Week;           // Used in the week seperator code only
        public int Week_RestToAllocate;            //to be calculated at the end when 45h (Week_Start) + x easeier to use UK time (will interfere with EU week rest in the future!!)

        /// <summary>
        /// DateTime.MinValue is the value held until an error time is stored.
        /// </summary>
        public DateTime Week_FortnightError = DateTime.MinValue;   // if a fortnight rest error - this is the time it accurred
        public DateTime Week_WeekError = DateTime.MinValue;        // if a week rest error - this is the time it occrred

        public bool Week_ExtDayResetOnNextValidRest;
        public DateTime Week_Last_Check_Of_Weekly_Rest = DateTime.MinValue;
        public DateTime Week_Last_Allocation_Of_Weekly_Rest = DateTime.MinValue;

        /// <summary>
        /// Starts as a zero-length array, not null, so a new document can be enumerated without a
        /// null check.
        /// </summary>
        public VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats[] Week_RestStats = new VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats[0];

        [XmlArrayItem(typeof(UInt64))]
        public ArrayList ShortRest;
        [XmlArrayItem(typeof(VelvoVex.Tachomaster.DriversHours.Main07.TWeekMark))]
        public ArrayList WeekMark;
        [XmlArrayItem(typeof(VelvoVex.Tachomaster.DriversHours.Main07.TWeeklyRest))]
        public ArrayList CandidateWeeklyRest;

        /// <summary>
        /// These arrays are also null until assigned.
        /// </summary>
        public DateTime[] Week_ExtendedDailyDriving_Prev;
        public DateTime[] Week_ExtendedDailyDriving_This;
        public int[] Week_Domestic_Daily_Drive;     // <index 0> is 'Prev' week (when now not in a week) <index 1> is for 'New'Week (when now < 28 days)
        #endregion


        #region Infringe
        public DateTime Infringe_dtDayRest;
        public bool Infringe_bDayRest;
        public DateTime Infringe_dtWeekRest;
        public bool Infringe_bWeekRest;
        public DateTime Infringe_dtFortDrive;
        public bool Infringe_bFortDrive;
        public DateTime Infringe_dtWeekDrive;
        public bool Infringe_bWeekDrive;
        public DateTime Infringe_dtDayDrive;
        public bool Infringe_bDayDrive;
        public bool Infringe_bDomesticDrive;
        public bool Infringe_bDomesticDuty;
        public bool Infringe_bPeriodRestInfringe;
        public VelvoVex.Tachomaster.DriversHours.Base.Message Infringe_DomesticDutyM;
        #endregion

        #region Domestic - Psv
        // These documents contain not live state - they are simply struct which we can use to save off the state - for persisting over power cyle states
        // They are populated or used when required - throuh a 'Get'  or 'Set' method
        // They need to be used as scetch pads - to populate/recover - within the instance of 'DomesticPsv' and 'DomesticHgv'
        public DomesticPsvXml DomesticPsv;

        /* HGV required collection of the 'Duty' messages to persist them accross the 14hour duty periods.  In the HGV version
         * the infringing Duty must strattle the 14 hr boundary - and it must have been worked for over 10 hours.  If these condition emaintain 
         * then the infringement can place the set in breach - and this must remain over the call (even of the prosses is killed and restarted) and so must persist*/
        public List<VelvoVex.Tachomaster.DriversHours.Base.Message> Domestic_ProvisionalDuty;
        #endregion

        #region Info log
        public List<TgDhDayRestLog> InfoLogNewDay = new List<TgDhDayRestLog>();
        #endregion
    
        /// <summary>
        /// Replaces any existing file at sFileName rather than appending to it.
        /// </summary>
        public void WriteFile(string sFileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DHXmlSerializer));
            TextWriter writer = new StreamWriter(sFileName);
            serializer.Serialize(writer, this);
            writer.Close();
        }
        /// <summary>
        /// Returns the whole document as a string. On failure the caller gets a plain Exception
        /// carrying only the outer and inner message text, not the original exception type.
        /// </summary>
        public string WriteString()
        {
            
            try
            {
                var serializer = new XmlSerializer(typeof(DHXmlSerializer));
                var writer = new StringWriter();
                serializer.Serialize(writer, this);

                return (writer.ToString());
            }
            catch(Exception ex)
            {
                // XmlSerializer wraps the real cause in an InvalidOperationException. The inner
                // message is the one that names the failing member or type.
                string exStr = ex.Message;
                if (null != ex.InnerException)
                {
                    exStr += "\r\n\r\n";
                    exStr += ex.InnerException.Message;
                }
                throw new Exception(exStr);
            }

        }

        /// <summary>
        /// FileMode.Open throws if the file does not exist. That exception has no inner exception,
        /// so it is rethrown without being recorded.
        /// </summary>
        public static DHXmlSerializer ReadFile(string sFileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DHXmlSerializer));
            // The handlers do nothing, so unknown elements and attributes are skipped. Members
            // missing from the XML keep their constructor defaults.
            serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
            serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);

            try
            {
                using (FileStream fileStream = new FileStream(sFileName, FileMode.Open))
                {
                    return (DHXmlSerializer)serializer.Deserialize(fileStream);
                }
            }
            catch (Exception ex)
            {
                // Only the wrapped inner cause is recorded. The bare throw rethrows the original
                // exception with its stack trace.
                var inner = ex.InnerException;
                if (null != inner)
                {
                    VelvoVex.Foundation.BaseException.RTException.AddException(inner);
                }
                throw;
            }

        }
        /// <summary>
        /// Same rules as ReadFile. The serializer is built inside the try, so a failure to build it
        /// goes through the same recording path.
        /// </summary>
        public static DHXmlSerializer ReadString(string sXML)
        {

            try
            {
                var serializer = new XmlSerializer(typeof(DHXmlSerializer));
                serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
                serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);

                StringReader stringReader = new StringReader(sXML);
                return (DHXmlSerializer)serializer.Deserialize(stringReader);
            }
            catch (Exception ex)
            {
                var inner = ex.InnerException;
                if (null != inner)
                {
                    VelvoVex.Foundation.BaseException.RTException.AddException(inner);
                }
                throw;
            }

        }


        private static void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
        }

        private static void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
        }

    }
}
