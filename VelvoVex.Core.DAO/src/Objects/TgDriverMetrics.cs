/*
 * Holds one driver's driving-time figures as a row of tg_driver_metrics, with the SqlName
 * attributes giving table and column names and SqlAtt building the insert, update and select
 * queries from an instance. Three parallel sets of figures, prefixed card, tml and dds, each carry
 * available and maximum drive time, time driven, period and day starts, the current activity and a
 * time-related state, while MetricsBest records which set is preferred. Enum values reach the
 * database through underscore-named wrapper properties that convert to and from a string or byte
 * column, so code works with the typed property and persistence with the wrapper. Select creates
 * an instance keyed on the member code, lets SqlAtt fill it from one row and returns null when
 * none is found. SetVehRtid writes a single column by member code without loading the row.
 */
using System;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// mem_code is the only member marked as primary key, so the table holds at most one row per
    /// member code.
    /// </summary>
    [SqlName("tg_driver_metrics")]
    public class TgDriverMetrics
    {
        #region OBJ ATTS

        /// <summary>
        /// Select passes its memCode through the constructor before building the query, which is
        /// how the lookup key reaches SqlAtt.
        /// </summary>
        [SqlName("mem_code", PrimaryKey: true)]
        public int MemCode { get; private set; }

        /// <summary>
        /// Select constructs its instance with null here, so this can be null.
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        /// <summary> 'card', 'tml', 'dds' </summary>
        public EMetricsSource MetricsBest { get; set; }
        /// <summary>
        /// Stores MetricsBest as its member name, e.g. EMetricsSource.tml is written as "tml".
        /// Enum.Parse is case-sensitive, so "Tml" throws, and unlike the other enum wrappers there
        /// is no null check, so a null value throws as well.
        /// </summary>
        [SqlName("metrics_best")]
        public string _metricsBest 
            { 
                get
                {
                    return MetricsBest.ToString();;
                }
                set 
                {
                    MetricsBest = (EMetricsSource) Enum.Parse(typeof(EMetricsSource), value);
                } 
            }

        [SqlName("metrics_best_not_dds_reason")]
        public string MetricsBestNotDdsReason { get; set; }

        /// <summary>
        /// Each source's figures are nullable, so a missing figure stays null instead of reading as
        /// zero.
        /// </summary>
        [SqlName("card_drive_available_period")]
        public uint?    CardDriveAvailablePeriod { get; set; }

        [SqlName("card_drive_available_today")]
        public uint? CardDriveAvailableToday { get; set; }

        [SqlName("card_drive_available_tomorrow")]
        public uint? CardDriveAvailableTomorrow { get; set; }

        [SqlName("card_drive_available_week")]
        public uint? CardDriveAvailableWeek { get; set; }

        [SqlName("card_drive_available_fortnight")]
        public uint? CardDriveAvailableFortnight { get; set; }


        [SqlName("card_drive_max_today")]
        public uint? CardDriveMaxToday { get; set; }
        [SqlName("card_drive_max_period")]
        public uint? CardDriveMaxPeriod { get; set; }

        [SqlName("card_long_days_worked_this_week")]
        public uint? CardLongDaysWorkedThisWeek { get; set; }
        [SqlName("card_short_day_rest_taken_this_week")]
        public uint? CardShortDayRestTakenThisWeek { get; set; }

        [SqlName("card_start_of_day")]
        public DateTime? CardStartOfDay { get; set; }
        [SqlName("card_start_of_period")]
        public DateTime? CardStartOfPeriod { get; set; }

        [SqlName("card_mins_driven_period")]
        public uint? CardMinsDrivenPeriod { get; set; }
        [SqlName("card_mins_driven_day")]
        public uint? CardMinsDrivenDay { get; set; }
        [SqlName("card_mins_driven_week")]
        public uint? CardMinsDrivenWeek { get; set; }
        [SqlName("card_mins_driven_fortnight")]
        public uint? CardMinsDrivenFortnight { get; set; }

        [SqlName("card_dh_day_today_max")]
        public uint? CardDhDayTodayMax { get; set; }
        [SqlName("card_dh_day_today_taken")]
        public uint? CardDhDayTodayTaken { get; set; }

        /// <summary>
        /// Null passes through in both directions; other text must exactly match an ETachoMode
        /// member name or Enum.Parse throws. The wrapper has no storage of its own, so setting it
        /// or CardCurrentAct changes the same value.
        /// </summary>
        [SqlName("card_current_act")]
        public string _cardCurrentAct
        {
            get
            {
                return CardCurrentAct?.ToString();
            }
            set
            {
                if (value == null)
                    CardCurrentAct = null;
                else
                    CardCurrentAct = (ETachoMode)Enum.Parse(typeof(ETachoMode), value);

            }
        }
        public ETachoMode? CardCurrentAct { get; set; }

        /// <summary>
        /// Start time and length of the current card activity; ToString prints these with
        /// CardCurrentAct.
        /// </summary>
        [SqlName("card_current_act_t")]
        public DateTime? CardCurrentActT { get; set; }
        [SqlName("card_current_act_t_len")]
        public uint? CardCurrentActLen { get; set; }

        /// <summary>
        /// Stores the numeric value of CardTimeRelatedState in a byte column. A byte with no
        /// matching member is cast as is and not rejected.
        /// </summary>
        [SqlName("card_time_related_state")]
        public byte? _cardTimeRelatedState
        {
            get
            {
                ETimeRelatedState? x = CardTimeRelatedState;
                return x == null ? null : (byte?)x;
            }
            set
            {
                if (value == null)
                    CardTimeRelatedState = null;
                else
                    CardTimeRelatedState = (ETimeRelatedState)value;
            }
        }
        public ETimeRelatedState? CardTimeRelatedState { get; set; }


        /// <summary>
        /// Also written directly by SetVehRtid, which bypasses this object.
        /// </summary>
        [SqlName("tml_veh_rtid")]
        public int? TmlVehRtid { get; set; }

        /// <summary>
        /// Same null-preserving, case-sensitive name conversion as the current-activity wrappers,
        /// for ETerminalType.
        /// </summary>
        [SqlName("tml_terminal_type")]
        public string _tmlTerminalType
        {
            get
            {
                return TmlTerminalType?.ToString();
            }
            set
            {
                if (value == null)
                    TmlTerminalType = null;
                else
                    TmlTerminalType = (ETerminalType)Enum.Parse(typeof(ETerminalType), value);

            }
        }
        public ETerminalType? TmlTerminalType { get; set; }


        [SqlName("tml_terminal_id")]
        public string TmlTerminalId { get; set; }

        [SqlName("tml_version")]
        public string TmlVersion { get; set; }

        /// <summary>
        /// Nullable, so the column can hold unknown as well as true or false.
        /// </summary>
        [SqlName("tml_good")]
        public bool? TmlGood { get; set; }

        [SqlName("tml_drive_available_period")]
        public uint?    TmlDriveAvailablePeriod { get; set; }

        [SqlName("tml_drive_available_today")]
        public uint? TmlDriveAvailableToday { get; set; }

        [SqlName("tml_drive_available_tomorrow")]
        public uint? TmlDriveAvailableTomorrow { get; set; }

        [SqlName("tml_drive_available_week")]
        public uint? TmlDriveAvailableWeek { get; set; }

        [SqlName("tml_drive_available_fortnight")]
        public uint? TmlDriveAvailableFortnight { get; set; }


        [SqlName("tml_drive_max_today")]
        public uint? TmlDriveMaxToday { get; set; }
        [SqlName("tml_drive_max_period")]
        public uint? TmlDriveMaxPeriod { get; set; }

        [SqlName("tml_long_days_worked_this_week")]
        public uint? TmlLongDaysWorkedThisWeek { get; set; }
        [SqlName("tml_short_day_rest_taken_this_week")]
        public uint? TmlShortDayRestTakenThisWeek { get; set; }

        [SqlName("tml_start_of_day")]
        public DateTime? TmlStartOfDay { get; set; }
        [SqlName("tml_start_of_period")]
        public DateTime? TmlStartOfPeriod { get; set; }

        [SqlName("tml_mins_driven_period")]
        public uint? TmlMinsDrivenPeriod { get; set; }
        [SqlName("tml_mins_driven_day")]
        public uint? TmlMinsDrivenDay { get; set; }
        [SqlName("tml_mins_driven_week")]
        public uint? TmlMinsDrivenWeek { get; set; }
        [SqlName("tml_mins_driven_fortnight")]
        public uint? TmlMinsDrivenFortnight { get; set; }

        [SqlName("tml_dh_day_today_max")]
        public uint? TmlDhDayTodayMax { get; set; }
        [SqlName("tml_dh_day_today_taken")]
        public uint? TmlDhDayTodayTaken { get; set; }

        /// <summary>
        /// Converts TmlCurrentAct to and from its member name; null stays null.
        /// </summary>
        [SqlName("tml_current_act")]
        public string _tmlCurrentAct
        {
            get
            {
                return TmlCurrentAct?.ToString();
            }
            set
            {
                if (value == null)
                    TmlCurrentAct = null;
                else
                    TmlCurrentAct = (ETachoMode)Enum.Parse(typeof(ETachoMode), value);

            }
        }
        public ETachoMode? TmlCurrentAct { get; set; }

        [SqlName("tml_current_act_t")]
        public DateTime? TmlCurrentActT { get; set; }
        [SqlName("tml_current_act_t_len")]
        public uint? TmlCurrentActLen { get; set; }

        /// <summary>
        /// Maps the tml_time_related_state column to TmlTimeRelatedState by numeric value; null
        /// stays null.
        /// </summary>
        [SqlName("tml_time_related_state")]
        public byte? _tmpTimeRelatedState
        {
            get
            {
                ETimeRelatedState? x = TmlTimeRelatedState;
                return x == null ? null : (byte?)x;
            }
            set
            {
                if (value == null)
                    TmlTimeRelatedState = null;
                else
                    TmlTimeRelatedState = (ETimeRelatedState)value;
            }
        }
        public ETimeRelatedState? TmlTimeRelatedState { get; set; }




        /// <summary>
        /// 'manual', 'auto', 'recovered'
        /// </summary>
        [SqlName("dds_drive_period_started_by")]
        public string _DdsDrivePeriodStartedBy
        {
            // A null column gives null; other text must exactly match one of the member names
            // listed above or Enum.Parse throws.
            get
            {
                return DdsDrivePeriodStartedBy?.ToString();
            }
            set
            {
                if (value == null)
                    DdsDrivePeriodStartedBy = null;
                else
                    DdsDrivePeriodStartedBy = (EDdsDrivePeriodStartedBy)Enum.Parse(typeof(EDdsDrivePeriodStartedBy), value);

            }
        }
        public EDdsDrivePeriodStartedBy? DdsDrivePeriodStartedBy { get; set; }

        /// <summary>
        /// Nullable flag, so unknown is kept apart from false.
        /// </summary>
        [SqlName("dds_missing")]
        public bool? DdsMissing { get; set; }

        [SqlName("dds_drive_available_period")]
        public uint?    DdsDriveAvailablePeriod { get; set; }

        [SqlName("dds_drive_available_today")]
        public uint? DdsDriveAvailableToday { get; set; }

        [SqlName("dds_drive_available_tomorrow")]
        public uint? DdsDriveAvailableTomorrow { get; set; }

        [SqlName("dds_drive_available_week")]
        public uint? DdsDriveAvailableWeek { get; set; }

        [SqlName("dds_drive_available_fortnight")]
        public uint? DdsDriveAvailableFortnight { get; set; }


        [SqlName("dds_drive_max_today")]
        public uint? DdsDriveMaxToday { get; set; }
        [SqlName("dds_drive_max_period")]
        public uint? DdsDriveMaxPeriod { get; set; }

        [SqlName("dds_long_days_worked_this_week")]
        public uint? DdsLongDaysWorkedThisWeek { get; set; }
        [SqlName("dds_short_day_rest_taken_this_week")]
        public uint? DdsShortDayRestTakenThisWeek { get; set; }

        [SqlName("dds_start_of_day")]
        public DateTime? DdsStartOfDay { get; set; }
        [SqlName("dds_start_of_period")]
        public DateTime? DdsStartOfPeriod { get; set; }

        [SqlName("dds_mins_driven_period")]
        public uint? DdsMinsDrivenPeriod { get; set; }
        [SqlName("dds_mins_driven_day")]
        public uint? DdsMinsDrivenDay { get; set; }
        [SqlName("dds_mins_driven_week")]
        public uint? DdsMinsDrivenWeek { get; set; }
        [SqlName("dds_mins_driven_fortnight")]
        public uint? DdsMinsDrivenFortnight { get; set; }

        [SqlName("dds_dh_day_today_max")]
        public uint? DdsDhDayTodayMax { get; set; }
        [SqlName("dds_dh_day_today_taken")]
        public uint? DdsDhDayTodayTaken { get; set; }

        /// <summary>
        /// Converts DdsCurrentAct to and from its member name; null stays null.
        /// </summary>
        [SqlName("dds_current_act")]
        public string _ddsCurrentAct
        {
            get
            {
                return DdsCurrentAct?.ToString();
            }
            set
            {
                if (value == null)
                    DdsCurrentAct = null;
                else
                    DdsCurrentAct = (ETachoMode)Enum.Parse(typeof(ETachoMode), value);

            }
        }
        public ETachoMode? DdsCurrentAct { get; set; }

        [SqlName("dds_current_act_t")]
        public DateTime? DdsCurrentActT { get; set; }
        [SqlName("dds_current_act_t_len")]
        public uint? DdsCurrentActLen { get; set; }

        /// <summary>
        /// Maps dds_time_related_state to DdsTimeRelatedState by numeric value, with the same
        /// unchecked cast as the card and tml wrappers.
        /// </summary>
        [SqlName("dds_time_related_state")]
        public byte? _ddsTimeRelatedState
        {
            get
            {
                ETimeRelatedState? x = DdsTimeRelatedState;
                return x == null ? null : (byte?)x;
            }
            set
            {
                if (value == null)
                    DdsTimeRelatedState = null;
                else
                    DdsTimeRelatedState = (ETimeRelatedState)value;
            }
        }
        public ETimeRelatedState? DdsTimeRelatedState { get; set; }


        /// <summary>
        /// Marked ReadOnly for SqlAtt, and no code in this class assigns them, so they stay at
        /// DateTime.MinValue until a populate fills them.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }
        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        #endregion OBJ ATTS

        #region OBJ NONPERSISTENT

        /// <summary>  shortened EU24 time</summary>
        public uint? Tmp_MwTimeUntilDailyRest { get; set; }

        #endregion OBJ NONPERSISTENT


        /// <summary>
        /// The member names are the stored text of metrics_best, so renaming a member changes what
        /// _metricsBest writes and makes existing rows fail to parse.
        /// </summary>
        public enum EMetricsSource { card, tml, dds };


        /// <summary>
        /// A new instance prefers the card source, and every per-source figure starts as null.
        /// </summary>
        public TgDriverMetrics(int memCode, string compCode)
        {
            MemCode = memCode;
            CompCode = compCode;
            MetricsBest = EMetricsSource.card;
            Tmp_MwTimeUntilDailyRest = null;
        }

        /// <summary>
        /// Shows only the member code, the preferred source and each source's current activity,
        /// start time and length. A fresh instance for member 5 gives best='card' with
        /// 'null,null,null' for all three sources.
        /// </summary>
        public override String ToString()
        {
            return string.Format("[TgDriverMetrics mem='{0}' best='{1}' " +
                "cardT='{2},{3},{4}' tmlT='{5},{6},{7}' ddsT='{8},{9},{10}' ]"
                , MemCode, MetricsBest.ToString()
                , CardCurrentAct == null ? "null" : CardCurrentAct.Value.ToString()
                , CardCurrentActT == null ? "null" : CardCurrentActT.Value.MyDtMin()
                , CardCurrentActLen == null ? "null" : CardCurrentActLen.Value.ToString()

                , TmlCurrentAct == null ? "null" : TmlCurrentAct.Value.ToString()
                , TmlCurrentActT == null ? "null" : TmlCurrentActT.Value.MyDtMin()
                , TmlCurrentActLen == null ? "null" : TmlCurrentActLen.Value.ToString()


                , DdsCurrentAct == null ? "null" : DdsCurrentAct.Value.ToString()
                , DdsCurrentActT == null ? "null" : DdsCurrentActT.Value.MyDtMin()
                , DdsCurrentActLen == null ? "null" : DdsCurrentActLen.Value.ToString()
            );
        }

        #region GENERIC

        /// <summary>
        /// The whole statement is built from this instance's current values before it is executed;
        /// nothing is returned.
        /// </summary>
        public void Insert(ISql sqlPar)
        {
            string query = SqlAtt.GetInsertQuery(this, true);
            sqlPar.ExecNon(query);
        }
        /// <summary>
        /// Returns the exact query text that was executed, so a caller can see what was written.
        /// </summary>
        public string Update(ISql sqlPar)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sqlPar.ExecNon(query);

            return query;
        }

        #endregion GENERIC

        /// <summary>
        /// The source passed in is used as given and need not equal MetricsBest.
        /// </summary>
        public TgDriverMetricShort GetShort(EMetricsSource source)
        {
            return new TgDriverMetricShort(this, source);
        }

        #region SELECTS

        /// <summary>
        /// The instance is created with null for the company code, so only memCode feeds the query.
        /// PopulateSingle's result decides between returning the filled instance and null, and the
        /// using block disposes the reader on both paths.
        /// </summary>
        public static TgDriverMetrics Select(ISql sqlPar, int memCode)
        {
            TgDriverMetrics r = new TgDriverMetrics(memCode, null);

            string query = SqlAtt.GetSelectQuery(r);
            using (IRtMySqlDataReader reader = sqlPar.Exec(query))
            {
                if (SqlAtt.PopulateSingle(r, reader))
                    return r;
                else
                    return null;
            }
        }

        #endregion SELECTS





        /// <summary>
        /// Only the first character, upper-cased, decides the mode: "driving" and "D" both give
        /// drive, and "a" or "Pause" give poa. Null or empty input throws, and any other first
        /// letter throws with the full string in the message.
        /// </summary>
        public static ETachoMode GetModeFromString(string modeString)
        {
            if (string.IsNullOrEmpty(modeString))
                throw new Exception("Please pass some mode.");
            char c = modeString.ToUpper()[0];
            switch (c)
            {
            case 'D' : return ETachoMode.drive;
            case 'R' : return ETachoMode.rest;
            case 'W' : return ETachoMode.work;

            case 'A' : return ETachoMode.poa;
            case 'P' : return ETachoMode.poa;
            
            default  : throw new Exception(String.Format("Unknown mode string: '{0}'", modeString));
            }
        }



        /// <summary>
        /// Builds the statement from the two values directly, writing the literal NULL when vehRtid
        /// has no value; for member 12 and null the text is "UPDATE tg_driver_metrics SET
        /// tml_veh_rtid = NULL WHERE mem_code = 12". An instance loaded earlier still holds its old
        /// TmlVehRtid.
        /// </summary>
        public static void SetVehRtid(ISql sqlPar, int memCode, int? vehRtid)
        {
            string query = $"UPDATE tg_driver_metrics SET tml_veh_rtid = {vehRtid?.ToString() ?? "NULL"} WHERE mem_code = {memCode}";
            sqlPar.ExecNon(query);
        }
    }
}
