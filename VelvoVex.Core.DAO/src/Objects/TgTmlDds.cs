/*
 * Maps rows of tg_tml_dds to objects and back. A row holds a tachograph activity snapshot for one
 * member and terminal at time MwT: the current mode and its length, drive, break and rest
 * counters, the related state, and the odometer. Objects are built either from a
 * TachosysDdsDetail, which is new data to insert, or from a reader row through the long
 * constructor. Each query here selects the same 26 columns in the same order, and SelectSingle_int
 * and SelectList_int pass them by position to that constructor. Insert stores the generated key
 * back into Id, so Update is meant to run on an object that has been inserted or read.
 */
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    ///  Class for: tg_tml_dds
    /// </summary>
    [SqlName("tg_tml_dds")]
    public class TgTmlDds : IComparable<TgTmlDds>
    {
        /// <summary>
        /// tg_tml_dds.id
        /// </summary>
        [SqlName("id", ReadOnly: true)]
        public long Id { get; private set; }
        /// <summary>
        /// tg_tml_dds.terminal_id
        /// </summary>
        [SqlName("terminal_id")]
        public string TerminalId { get; private set; }
        /// <summary>
        /// tg_tml_dds.comp_code
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        /// <summary>
        /// tg_tml_dds.veh_code
        /// </summary>
        [SqlName("veh_code")]
        public string VehCode { get; private set; }
        /// <summary>
        /// tg_tml_dds.mem_code
        /// </summary>
        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        /// <summary>
        /// tg_tml_dds.orig_unit
        /// </summary>
        [SqlName("orig_unit")]
        public string _origUnit { get { return OrigUnit.ToString(); } set { OrigUnit = (EOrigUnit)Enum.Parse(typeof(EOrigUnit), value); } }
        /// <summary>
        /// The enum value behind _origUnit. The string property is the one tagged for SQL, and it
        /// converts with ToString and Enum.Parse. Text that names no EOrigUnit member makes the
        /// setter throw ArgumentException.
        /// </summary>
        public EOrigUnit OrigUnit { get; private set; }
        /// <summary>
        /// tg_tml_dds.orig_unit_ver
        /// </summary>
        [SqlName("orig_unit_ver")]
        public string OrigUnitVer { get; private set; }

        /// <summary>
        /// tg_tml_dds.orig_tacho
        /// </summary>
        [SqlName("orig_tacho")]
        public string _origTacho { get { return OrigTacho.ToString(); } set { OrigTacho = (ETachographType)Enum.Parse(typeof(ETachographType), value); } }
        /// <summary>
        /// The enum value behind _origTacho. It works the same way as OrigUnit, with
        /// ETachographType.
        /// </summary>
        public ETachographType OrigTacho { get; private set; }

        /// <summary>
        /// Server containing the data
        /// </summary>
        [SqlName("orig_server")]
        public string OrigServer { get; private set; }

        /// <summary>
        /// This property has a public setter, so callers can link the row to a source table id
        /// after the object is built.
        /// </summary>
        [SqlName("orig_table_id")]
        public long? OrigTableId { get; set; }

        /// <summary>
        /// tg_tml_dds.mw_t
        /// </summary>
        [SqlName("mw_t")]
        public DateTime MwT { get; private set; }
        /// <summary>
        /// tg_tml_dds.mw_current_mode
        /// </summary>
        [SqlName("mw_current_mode")]
        public string _mwCurrentMode { 
            // A null mode reads back as a null string, so the SQL column can stay NULL instead of
            // holding an enum name.
            get { 
                return MwCurrentMode == null 
                    ? null 
                    : MwCurrentMode.ToString(); 
            } 
            // A null value clears the mode. An empty string is not null here, so it reaches
            // Enum.Parse and throws, unlike the reading constructor, which maps empty text to
            // null.
            set { 
                MwCurrentMode = value == null 
                    ? null 
                    : (ETachoMode?)Enum.Parse(typeof(ETachoMode), value); 
            } 
        }


        public ETachoMode? MwCurrentMode { get; set; }


        /// <summary>
        /// tg_tml_dds.mw_current_mode_t
        /// </summary>
        [SqlName("mw_current_mode_t")]
        public uint? MwCurrentModeLen { get; private set; }
        /// <summary>
        /// tg_tml_dds.mw_cont_drive
        /// </summary>
        [SqlName("mw_cont_drive")]
        public uint? MwContDrive { get; private set; }
        /// <summary>
        /// tg_tml_dds.mw_cont_break
        /// </summary>
        [SqlName("mw_cont_break")]
        public uint? MwContBreak { get; private set; }
        /// <summary>
        /// tg_tml_dds.mw_two_week_drive
        /// </summary>
        [SqlName("mw_two_week_drive")]
        public uint? MwTwoWeekDrive { get; private set; }
        /// <summary>
        /// tg_tml_dds.mw_related_state
        /// </summary>
        [SqlName("mw_related_state")]
        public uint? MwTimeRelatedStateInt { get; private set; }
        /// <summary>
        /// Derived, with no SqlName tag. It casts the stored number to byte before converting it to
        /// the enum, so only the low 8 bits count; for example, 0x1FF becomes 0xFF. Rows read
        /// through the select helpers already hold at most 0x0F here.
        /// </summary>
        public ETimeRelatedState? TimeRelatedStateEnum {
            get {
                if (!MwTimeRelatedStateInt.HasValue) { return null; }
                return (ETimeRelatedState)(byte)MwTimeRelatedStateInt.Value;
            }
        }

        /// <summary>
        /// tg_tml_dds.created
        /// </summary>
        [SqlName("created", ReadOnly: true, CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }
        /// <summary>
        /// tg_tml_dds.do_not_process
        /// </summary>
        [SqlName("do_not_process", false)]
        public bool DoNotProcess { get; set; }
        /// <summary>
        /// tg_tml_dds.odo
        /// </summary>
        [SqlName("odo")]
        public decimal? Odo { get; private set; }

        /// <summary>
        /// tg_tml_dds.mw_daily_drive
        /// </summary>
        [SqlName("mw_daily_drive")]
        public uint? MwDailyDrive { get; set; }
        /// <summary>
        /// tg_tml_dds.mw_weekly_drive
        /// </summary>
        [SqlName("mw_weekly_drive")]
        public uint? MwWeeklyDrive { get; set; }
        /// <summary>
        /// tg_tml_dds.mw_time_until_daily_rest
        /// </summary>
        [SqlName("mw_time_until_daily_rest")]
        public uint? MwTimeUntilDailyRest { get; private set; }
        /// <summary>
        /// tg_tml_dds.mw_time_until_weekly_rest
        /// </summary>
        [SqlName("mw_time_until_weekly_rest")]
        public uint? MwTimeUntilWeeklyRest { get; private set; }
        /// <summary>
        /// tg_tml_dds.mw_minimum_daily_rest
        /// </summary>
        [SqlName("mw_minimum_daily_rest")]
        public uint? MwMinimumDailyRest { get; private set; }
        /// <summary>
        /// tg_tml_dds.mw_minimum_weekly_rest
        /// </summary>
        [SqlName("mw_minimum_weekly_rest")]
        public uint? MwMinimumWeeklyRest { get; private set; }

        /// <summary>
        /// The largest of the current mode length, the continuous drive and the continuous break.
        /// Missing values are skipped, and the result is 0 when all three are null. Example:
        /// MwCurrentModeLen = 30, MwContDrive = 120 and MwContBreak = null give 120. No other
        /// counter takes part.
        /// </summary>
        public uint LongestMetric
        {
            get
            {
                uint longestMetric = 0;
                if (MwCurrentModeLen.HasValue)
                {
                    if (MwCurrentModeLen.Value > longestMetric)
                        longestMetric = MwCurrentModeLen.Value;
                }
                if (MwContDrive.HasValue)
                {
                    if (MwContDrive.Value > longestMetric)
                        longestMetric = MwContDrive.Value;
                }
                if (MwContBreak.HasValue)
                {
                    if (MwContBreak.Value > longestMetric)
                        longestMetric = MwContBreak.Value;
                }
                return longestMetric;
            }
        }

        /// <summary>
        /// Builds a new, not yet stored row from a TachosysDdsDetail. Id stays 0 and Created stays
        /// default(DateTime) until the row is inserted or read again.
        /// </summary>
        public TgTmlDds(TachosysDdsDetail dds
            , string serialNumber
            , string compCode
            , string vehCode
            , int memCode
            , string digiDlVersion
            , long? origTableId = null
            , decimal? odo = null
            , string origServer = "digiCentral"
            )
        {
            // The serial number passed in becomes the terminal id.
            TerminalId = serialNumber;
            CompCode = compCode;
            VehCode = vehCode;
            MemCode = memCode;

            // Objects built this way always record digiDL as their origin unit. Only the version
            // string comes from the caller.
            OrigUnit = EOrigUnit.digiDL;
            OrigUnitVer = digiDlVersion;
            OrigTacho = dds.TypeOfTachograph;
            OrigServer = origServer;

            MwT = dds.T;
            MwCurrentMode = dds.Mode;
            // Each nullable counter keeps null as null, and a present value is cast to uint. The
            // same pattern repeats for every counter below.
            MwCurrentModeLen = dds.Duration == null ? (uint?)null : (uint)dds.Duration.GetValueOrDefault();
            MwContDrive = dds.ContinousDrive == null ? (uint?)null : (uint)dds.ContinousDrive.GetValueOrDefault();
            MwContBreak = dds.CumulativeBreak == null ? (uint?)null : (uint)dds.CumulativeBreak.GetValueOrDefault();
            MwTwoWeekDrive = dds.FortnightlyDrive == null ? (uint?)null : (uint)dds.FortnightlyDrive.GetValueOrDefault();
            MwTimeRelatedStateInt = dds.TimeRelatedState == null ? (uint?)null : (uint)dds.TimeRelatedState.GetValueOrDefault();
            // Rows built from new detail data always start with DoNotProcess set to true. Callers
            // must clear it themselves if the row should be processed.
            DoNotProcess = true;

            MwDailyDrive = dds.DailyDrive == null ? (uint?)null : (uint)dds.DailyDrive.GetValueOrDefault();
            MwWeeklyDrive = dds.WeeklyDrive == null ? (uint?)null : (uint)dds.WeeklyDrive.GetValueOrDefault();
            MwTimeUntilDailyRest = dds.TimeLeftUntilNextDailyRest == null ? (uint?)null : (uint)dds.TimeLeftUntilNextDailyRest.GetValueOrDefault();
            MwTimeUntilWeeklyRest = dds.TimeLeftUntilNextWeeklyRest == null ? (uint?)null : (uint)dds.TimeLeftUntilNextWeeklyRest.GetValueOrDefault();
            MwMinimumDailyRest = dds.MinimumDurationOfNextDailyRest == null ? (uint?)null : (uint)dds.MinimumDurationOfNextDailyRest.GetValueOrDefault();
            MwMinimumWeeklyRest = dds.MinimumDurationOfNextWeeklyRest == null ? (uint?)null : (uint)dds.MinimumDurationOfNextWeeklyRest.GetValueOrDefault();

            OrigTableId = origTableId;
            Odo = odo;
        }
        /// <summary>
        /// Use when reading from database
        /// </summary>
        public TgTmlDds(long id, string terminalId, int memCode
            , string origUnit, string origUnitVer, string origTacho
            , DateTime mwT, string currentMode, uint? currentModeT
            , uint? contDrive, uint? contBreak, uint? twoWeekDrive
            , uint? relatedState, DateTime created, decimal? odo
            , string compCode, string vehCode, string origServer
            , uint? mwDailyDrive, uint? mwWeeklyDrive
            , uint? mwTimeUntilDailyRest, uint? mwTimeUntilWeeklyRest
            , uint? mwMinimumDailyRest, uint? mwMinimumWeeklyRest
            , bool doNotProcess, long? origTableId
            )
        {
            // Reading constructor. The parameter order is the column order used by
            // SelectSingle_int and SelectList_int, so adding a column means changing the SELECT
            // text, the reader calls and this signature together.
            Id = id;
            TerminalId = terminalId;
            MemCode = memCode;
            // Assigning through the string property parses the text into OrigUnit. The assignment
            // to _origTacho two lines below does the same into OrigTacho.
            _origUnit = origUnit;
            OrigUnitVer = origUnitVer;
            _origTacho = origTacho;

            MwT = mwT;
            // A NULL or empty mode column both become a null MwCurrentMode. Any other text must
            // name an ETachoMode member, or Enum.Parse throws.
            if (string.IsNullOrEmpty(currentMode))
            {
                MwCurrentMode = null;
            }
            else
            {
                MwCurrentMode = (ETachoMode)Enum.Parse(typeof(ETachoMode), currentMode);
            }
            MwCurrentModeLen = currentModeT;
            MwContDrive = contDrive;
            MwContBreak = contBreak;
            MwTwoWeekDrive = twoWeekDrive;
            // The value is stored as given. The select helpers have already masked it or turned
            // 0xff into null.
            MwTimeRelatedStateInt = relatedState;
            Created = created;
            DoNotProcess = doNotProcess;
            Odo = odo;
            CompCode = compCode;
            VehCode = vehCode;
            OrigServer = origServer;
            MwDailyDrive = mwDailyDrive;
            MwWeeklyDrive = mwWeeklyDrive;
            MwTimeUntilDailyRest = mwTimeUntilDailyRest;
            MwTimeUntilWeeklyRest = mwTimeUntilWeeklyRest;
            MwMinimumDailyRest = mwMinimumDailyRest;
            MwMinimumWeeklyRest = mwMinimumWeeklyRest;
            OrigTableId = origTableId;
        }
        /// <summary>
        /// Replaces MwT with the result of the RoundNearestMinute extension. TruncateTime below
        /// does the same with ZeroSeconds. Both change only the in-memory value until Update or
        /// Insert runs.
        /// </summary>
        public void RoundTime()
        {
            MwT = MwT.RoundNearestMinute();
        }
        public void TruncateTime()
        {
            MwT = MwT.ZeroSeconds();
        }

        public override string ToString()
        {
            // The placeholders are out of order, so argument {7}, the two-week drive, is printed
            // second. Missing values print as "null", and Odo prints with three decimals, so
            // 1234.5 shows as "1234.500".
            return string.Format("[TgTmlDds id='{0}' 2w='{7}' T='{1}' m='{2}' mT='{3}' dr='{4}' re='{5}' o='{6}' mem='{8}']"
                , Id
                , MwT.MyDt()
                , !MwCurrentMode.HasValue ? "null" : MwCurrentMode.Value.ToString()
                , !MwCurrentModeLen.HasValue ? "null" : MwCurrentModeLen.Value.ToString()
                , !MwContDrive.HasValue ? "null" : MwContDrive.Value.ToString()
                , !MwContBreak.HasValue ? "null" : MwContBreak.Value.ToString()
                , !Odo.HasValue ? "null" : string.Format("{0:0.000}", Odo.Value)
                , !MwTwoWeekDrive.HasValue ? "null" : MwTwoWeekDrive.Value.ToString()
                , MemCode
                );
        }

        /// <summary>
        /// Builds the INSERT from this object's tagged properties. It then reads LastInsertID from
        /// the same sqlPar, so nothing else should run on that connection between the two steps.
        /// </summary>
        public void Insert(ISql sqlPar)
        {
            string s = GetInsertQuery(this);
            sqlPar.ExecNon(s);
            // Get auto generated primary key and save
            Id = sqlPar.LastInsertID;
        }

        /// <summary>
        /// The UPDATE is built from the current property values. Id must already be set, either by
        /// Insert or by a select.
        /// </summary>
        public void Update(ISql sqlPar)
        {
            string s = GetUpdateQuery(this);
            sqlPar.ExecNon(s);
        }

        /// <summary>
        /// Returns the latest row for the member whose MwT is strictly before dt. A row at exactly
        /// dt is excluded, and the result is null when no earlier row exists.
        /// </summary>
        public static TgTmlDds SelectPrevious(ISql sqlPar, int memCode, DateTime dt)
        {
            string query = "SELECT id, terminal_id, mem_code, orig_unit, orig_unit_ver, orig_tacho, mw_t, mw_current_mode, mw_current_mode_t, mw_cont_drive, mw_cont_break, mw_two_week_drive, mw_related_state, created, odo, comp_code, veh_code, orig_server, mw_daily_drive, mw_weekly_drive, mw_time_until_daily_rest, mw_time_until_weekly_rest, mw_minimum_daily_rest, mw_minimum_weekly_rest, do_not_process, orig_table_id"
                + " FROM tg_tml_dds"
                + " WHERE mem_code = " + memCode.ToString()
                + " AND mw_t < " + sqlPar.Esc(dt)
                + " ORDER BY mw_t DESC LIMIT 1"
                ;

            return SelectSingle_int(sqlPar, query);
        }

        /// <summary>
        /// The same lookup as the member-code overload, keyed by terminal id instead.
        /// </summary>
        public static TgTmlDds SelectPrevious(ISql sqlPar, string terminalId, DateTime dt)
        {
            string query = "SELECT id, terminal_id, mem_code, orig_unit, orig_unit_ver, orig_tacho, mw_t, mw_current_mode, mw_current_mode_t, mw_cont_drive, mw_cont_break, mw_two_week_drive, mw_related_state, created, odo, comp_code, veh_code, orig_server, mw_daily_drive, mw_weekly_drive, mw_time_until_daily_rest, mw_time_until_weekly_rest, mw_minimum_daily_rest, mw_minimum_weekly_rest, do_not_process, orig_table_id"
                + " FROM tg_tml_dds"
                + " WHERE terminal_id = " + sqlPar.Esc(terminalId)
                + " AND mw_t < " + sqlPar.Esc(dt)
                + " ORDER BY mw_t DESC LIMIT 1"
                ;

            return SelectSingle_int(sqlPar, query);
        }

        /// <summary>
        /// Reads at most the first row of the query. It returns null when there is none.
        /// </summary>
        private static TgTmlDds SelectSingle_int(ISql sqlPar, string query)
        {
            // Kept outside the try block so the error message can show which id was being read. It
            // is 0 if the failure happens before column 0 is read.
            long id = 0;
            try
            {
                using (var r = sqlPar.Exec(query))
                {
                    if (r.Read())
                    {
                        // Error in tachomaster, src_code = '01'
                        uint? relatedState = r.GetUInt32N(12);
                        if (relatedState != null)
                        {
                            // 0xff means no value. Any other number keeps only its low 4 bits; for
                            // example, 0x23 becomes 3.
                            if (relatedState.Value == 0xff) { relatedState = null; }
                            else { relatedState = (uint)((0x0F) & relatedState); }
                        }

                        id = r.GetInt64(0);
                        // Unlike SelectList_int, this path does not skip rows whose comp_code is
                        // NULL.
                        TgTmlDds ret = new TgTmlDds(id, r.GetString(1), r.GetInt32(2)
                            , r.GetString(3), r.GetString(4), r.GetString(5)
                            , r.GetDateTime(6), r.GetStringN(7), r.GetUInt32N(8)
                            , r.GetUInt32N(9), r.GetUInt32N(10), r.GetUInt32N(11)
                            , relatedState, r.GetDateTime(13), r.GetDecimalN(14)
                            , r.GetStringN(15), r.GetStringN(16), r.GetString(17)
                            , r.GetUInt32N(18), r.GetUInt32N(19), r.GetUInt32N(20)
                            , r.GetUInt32N(21), r.GetUInt32N(22), r.GetUInt32N(23)
                            , r.GetBoolean(24), r.GetInt64N(25)
                            );
                        return ret;
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure in a new exception whose text carries the id, the message, the
                // query and the stack trace. The original exception is not kept as the inner
                // exception.
                throw new Exception($"id='{id}'\r\n{ex.Message}\r\n{query}\r\n{ex.StackTrace}");
            }
        }

        /// <summary>
        /// NOTE: only columns of conditions are checked. it is recommended to have indexes for those fields
        /// </summary>
        public static List<TgTmlDds> SelectList(ISql sqlPar, string where = null)
        {
            // The where text is appended as given after WHERE. Null or empty returns every row, in
            // no stated order.
            string query = "SELECT id, terminal_id, mem_code, orig_unit, orig_unit_ver, orig_tacho, mw_t, mw_current_mode, mw_current_mode_t, mw_cont_drive, mw_cont_break, mw_two_week_drive, mw_related_state, created, odo, comp_code, veh_code, orig_server, mw_daily_drive, mw_weekly_drive, mw_time_until_daily_rest, mw_time_until_weekly_rest, mw_minimum_daily_rest, mw_minimum_weekly_rest, do_not_process, orig_table_id"
                + " FROM tg_tml_dds"
                ;
            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }

            long? maxId = null;
            int recordsRead = 0; // dummy
            // The maximum id and the raw row count are computed but not returned by this overload.
            return SelectList_int(sqlPar, query, ref maxId, out recordsRead);
        }

        /// <summary>
        /// NOTE: only columns of conditions are checked.
        ///  it is recommended to have indexes for those fields
        /// </summary>
        public static List<TgTmlDds> SelectList(ISql sqlPar, string terminalId, DateTime dt0, DateTime dt1, int? limit = null)
        {
            // Returns the rows for one terminal with dt0 <= MwT <= dt1, since BETWEEN includes
            // both ends. They are ordered by MwT ascending and cut to limit rows when one is
            // given.
            int recordsRead = 0; // dummy

            string query = "SELECT id, terminal_id, mem_code, orig_unit, orig_unit_ver, orig_tacho, mw_t, mw_current_mode, mw_current_mode_t, mw_cont_drive, mw_cont_break, mw_two_week_drive, mw_related_state, created, odo, comp_code, veh_code, orig_server, mw_daily_drive, mw_weekly_drive, mw_time_until_daily_rest, mw_time_until_weekly_rest, mw_minimum_daily_rest, mw_minimum_weekly_rest, do_not_process, orig_table_id"
                + " FROM tg_tml_dds"
                + " WHERE terminal_id = " + sqlPar.Esc(terminalId)
                + " AND mw_t BETWEEN " + sqlPar.Esc(dt0) + " AND " + sqlPar.Esc(dt1)
                + " ORDER BY mw_t";

            if (limit != null) { query += " LIMIT " + limit; }

            long? maxId = null;
            return SelectList_int(sqlPar, query, ref maxId, out recordsRead);
        }

        /// <summary>
        /// NOTE: only columns of conditions are checked.
        ///  it is recommended to have indexes for those fields
        /// </summary>
        public static List<TgTmlDds> SelectList(ISql sqlPar, long startPos, out long? maxId, out int recordsRead, int? limit = null)
        {
            // Paging by primary key, starting at startPos inclusive and ordered by id. maxId is
            // the highest id among the returned objects, or null if none were kept. recordsRead
            // counts every row read, including skipped ones. Example: limit 100, with 100 rows
            // read and 2 of them having NULL comp_code, gives recordsRead 100 and a list of 98.
            maxId = null;
            recordsRead = 0;

            string query = "SELECT id, terminal_id, mem_code, orig_unit, orig_unit_ver, orig_tacho, mw_t, mw_current_mode, mw_current_mode_t, mw_cont_drive, mw_cont_break, mw_two_week_drive, mw_related_state, created, odo, comp_code, veh_code, orig_server, mw_daily_drive, mw_weekly_drive, mw_time_until_daily_rest, mw_time_until_weekly_rest, mw_minimum_daily_rest, mw_minimum_weekly_rest, do_not_process, orig_table_id"
                + " FROM tg_tml_dds"
                + " WHERE id >= " + startPos
                + " ORDER BY id";
            if (limit != null) { query += " LIMIT " + limit; }

            return SelectList_int(sqlPar, query, ref maxId, out recordsRead);
        }

        /// <summary>
        /// Shared reader loop for the list queries. maxId is passed by ref and only ever raised, so
        /// a caller that passes a non-null value gets the larger of it and the ids read.
        /// </summary>
        private static List<TgTmlDds> SelectList_int(ISql sqlPar, string query, ref long? maxId, out int recordsRead)
        {
            List<TgTmlDds> l = new List<TgTmlDds>();
            string s;
            long id = 0;
            recordsRead = 0;
            try
            {
                using (var r = sqlPar.Exec(query))
                {
                    while (r.Read())
                    {
                        // Counted before the comp_code check, so skipped rows are still included
                        // in recordsRead.
                        recordsRead++;
                        id = r.GetInt64(0);
                        // Column 15 is comp_code. Rows where it is NULL are left out of both the
                        // list and maxId.
                        s = r.GetStringN(15);
                        // comp_code is null for some reason
                        if (s != null)
                        {
                            // maxId is raised only for rows that are kept.
                            if (maxId == null || id > maxId) { maxId = id; }

                            // Error in tachomaster, src_code = '01'
                            uint? relatedState = r.GetUInt32N(12);
                            if (relatedState != null)
                            {
                                if (relatedState.Value == 0xff) { relatedState = null; }
                                else { relatedState = (uint)((0x0F) & relatedState); }
                            }
                            var obj = new TgTmlDds(id, r.GetString(1), r.GetInt32(2)
                                , r.GetString(3), r.GetString(4), r.GetString(5)
                                , r.GetDateTime(6), r.GetStringN(7), r.GetUInt32N(8)
                                , r.GetUInt32N(9), r.GetUInt32N(10), r.GetUInt32N(11)
                                , relatedState, r.GetDateTime(13), r.GetDecimalN(14)
                                , r.GetStringN(15), r.GetStringN(16), r.GetString(17)
                                , r.GetUInt32N(18), r.GetUInt32N(19), r.GetUInt32N(20)
                                , r.GetUInt32N(21), r.GetUInt32N(22), r.GetUInt32N(23)
                                , r.GetBoolean(24), r.GetInt64N(25)
                                );
                            l.Add(obj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"id='{id}'\r\n{ex.Message}\r\n{query}\r\n{ex.StackTrace}");
            }

            // An empty list is returned when nothing matches or when every row has a NULL
            // comp_code.
            return l;
        }

        /// <summary>
        /// Orders by MwT only, so List.Sort puts snapshots in time order. Two rows with equal MwT
        /// compare as equal whatever their other fields hold.
        /// </summary>
        public int CompareTo(TgTmlDds other)
        {
            return this.MwT.CompareTo(other.MwT);
        }
    }
}
