/*
 * Represents one row of the waci_ledger table for a single member, together with the static
 * queries that read, rewrite and delete those rows. Properties tagged with SqlName form the column
 * mapping that SqlAtt uses to build insert, update and single-row select queries. The list readers
 * instead use the fixed _selectFields column list and read each column by position. The mem_code,
 * site_no and comp_code columns are taken from the attached WaciMember rather than stored on the
 * row, so Mem must be set before any of them is read. Rows are ordered by their timestamp T, and
 * several deletes pass a start time and the column t to a time-ranged helper.
 */
using MySqlConnector;
using VelvoVex.Core.DAO.BI;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;


namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("waci_ledger")]
    public class WaciLedger : IComparable<WaciLedger>
    {
        /// <summary>
        /// Persisted by name through _authorised, so the enum member names are the strings stored
        /// in the authorised column.
        /// </summary>
        public enum EAuthorised { na, waiting, confirmed, rejected}

        /// <summary>
        /// Stored as a bitmask in inf_not_used through _infNotUsed. The value used is 0, meaning no
        /// bit is set, and the other reasons combine; for example, expired together with
        /// noEmployMap is 1 | 4 = 5.
        /// </summary>
        [Flags]
        public enum EInfNotUsed : uint { used = 0, expired = 1 << 0, pointsUsedZero = 1 << 1, noEmployMap = 1 << 2, notUsingInf = 1 << 3, infDissabled = 1 << 4, unforeseen = 1 << 5}

        [SqlName("id", true)]
        public int Id { get; private set; }

        /// <summary>
        /// The owning member. Every public constructor sets it, and the mem_code, site_no and
        /// comp_code columns read through it.
        /// </summary>
        public WaciMember Mem {  get; private set; }

        /// <summary>
        /// The setter ignores its value, so a mem_code read back from the database is dropped and
        /// the attached Mem stays the only source. The getter throws if Mem is null.
        /// </summary>
        [SqlName("mem_code")]
        public int _memCode { get { return Mem.MemCode; } set { } }

        [SqlName("site_no")]
        public int SiteNo { get { return Mem.SiteNo; } set { } }

        [SqlName("comp_code")]
        public string CompCode { get { return Mem.CompCode; } set { } }

        [SqlName("t")]
        public DateTime T { get; set; }  // from sql

        [SqlName("mem_code_user")]
        public int? MemCodeUser { get; private set; } 

        [SqlName("record_processed")]
        public bool RecordProcessed { get; set; }


        /// <summary>
        /// Enum.Parse throws if the stored text does not name an EAuthorised member exactly.
        /// </summary>
        [SqlName("authorised")]
        public string _authorised { get { return Authorised.ToString(); } set { Authorised = (EAuthorised)Enum.Parse(typeof(EAuthorised), value);  } }
        public EAuthorised Authorised { get; private set; } 


        [SqlName("mem_code_authorised")]
        public int? MemCodeAuthorised { get; private set; } 

        [SqlName("descript")]
        public string Descript { get; set; }

        [SqlName("day_marker")]
        public bool DayMarker { get; private set; }

        [SqlName("employ_map")]
        public bool EmployMap { get; set; }

        [SqlName("employ_map_month_count")]
        public int EmployMapMonthCount { get; set; } = 0;

        [SqlName("points")]
        public decimal Points { get; set; }

        [SqlName("points_used")]
        public decimal PointsUsed { get; set; }


        [SqlName("points_free_used")]
        public decimal? PointsFreeUsed { get; set; }

        [SqlName("points_free_balance")]
        public decimal? PointsFreeBalance { get; set; }

        [SqlName("points_balance_level")]
        public decimal? PointsBalanceLevel { get; set; }

        [SqlName("points_balance_gross")]
        public decimal? PointsBalanceGross { get; set; }

        [SqlName("stage_line_change")]
        public decimal? StageLineChange { get; set; }

        [SqlName("stage_line_current")]
        public decimal? StageLineCurrent { get; set; }

        [SqlName("inf_id")]
        public int? InfId { get; private set; }

        [SqlName("inf_code")]
        public string InfCode { get; private set; }   // from sql

        [SqlName("inf_gfp_type")]
        public string InfGfpType { get; private set; }   // from sql

        [SqlName("inf_gfp_band")]
        public byte? InfGfpBand { get; private set; }   // from sql


        [SqlName("inf_c_expired")]
        public bool InfCExpired { get; private set; }   // from sql

        [SqlName("inf_d_expired")]
        public bool InfDExpired { get; private set; }   // from sql

        /// <summary>
        /// Converts between the flag enum and the unsigned integer column with a plain cast, so
        /// unknown bits survive a round trip.
        /// </summary>
        [SqlName("inf_not_used")]
        public uint _infNotUsed { get { return (uint)InfNotUsed; } set { InfNotUsed = (EInfNotUsed)value; } }
        public EInfNotUsed InfNotUsed { get; set; }

        /// <summary>
        /// Written as the enum name and parsed back with Enum.Parse, so a stored name that is not
        /// an EUnforeseen member throws on load.
        /// </summary>
        [SqlName("inf_unforeseen")]
        public string _infUnforeseen { get { return InfUnforeseen.ToString(); } set { InfUnforeseen = (EUnforeseen)Enum.Parse(typeof(EUnforeseen), value); } }
        public EUnforeseen InfUnforeseen { get; private set; }

        [SqlName("inf_unforeseen_id")]
        public int? InfUnforeseenId { get; private set; }

        [SqlName("clean_months")]
        public int CleanMonths { get; set; }

        [SqlName("clean_months_delta")]
        public int CleanMonthsDelta { get; set; }   // = 1 when clean months was reduce a clean month

        /// <summary>
        /// A database NULL maps to a null InfType and back to NULL on write; any other text must
        /// name an EInfringType member.
        /// </summary>
        [SqlName("inf_type")]
        public string _infType { get { return InfType.HasValue ? InfType.ToString() : null; } set { InfType = value == null ? null : (EInfringType)Enum.Parse(typeof(EInfringType), value); } }
        public EInfringType? InfType { get; private set; }



        [SqlName("parent_ledger_line")]
        public int? ParentLedgerLine { get; private set; }
        /// <summary>
        /// Stays null until AddNewProcedureLnkItem adds the first link.
        /// </summary>
        public List<WaciProcedureAuditLedgerLnk> CreatedProcedureItems;


        /// <summary>
        /// Checks only hour and minute, so 00:00:30 counts as midnight here, while GetDayRecord
        /// also requires zero seconds.
        /// </summary>
        public bool IsMidnight { get { return T.Hour == 0 && T.Minute == 0; } }

        /// <summary>
        /// Not a column; set by CreateOpeningBalance_Empty and LoadOpeningBalance to mark the row
        /// that starts a list built by GetFrom.
        /// </summary>
        public bool OpeningBalance { get; set; }

        public bool DoNotUse { get; set; }

        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[Ledger id='{0}' t='{1}' mem='{2}' inf='{3}' points='{4}' level='{5}' inf='{6}' ]"
                , Id
                , T.MyDt()
                , _memCode
                , InfCode
                , Points
                , StageLineChange == null ? "null" : StageLineCurrent.Value.ToString()
                , InfId == null ? "null" : InfId.Value.ToString()
            );
        }

        [DebuggerStepThrough]
        public string DetailedReport()
        {
            // Starts with a capacity of 1000 characters; the builder grows if the report is
            // longer.
            StringBuilder sb = new StringBuilder(1000);

            AppendReport(sb, "id", Id);
            AppendReport(sb, "mem", Mem);
            AppendReport(sb, "t", T);
            AppendReport(sb, "mem_code_user", MemCodeUser);
            AppendReport(sb, "record_processed", RecordProcessed);
            AppendReport(sb, "authorised", Authorised);
            AppendReport(sb, "mem_code_authorised", MemCodeAuthorised);
            AppendReport(sb, "descript", Descript);
            AppendReport(sb, "day_marker", DayMarker);
            AppendReport(sb, "points", Points);
            AppendReport(sb, "points_used", PointsUsed);
            AppendReport(sb, "points_free_used", PointsFreeUsed);
            AppendReport(sb, "points_free_balance", PointsFreeBalance);
            AppendReport(sb, "points_balance_level", PointsBalanceLevel);
            AppendReport(sb, "points_balance_gross", PointsBalanceGross);
            AppendReport(sb, "stage_line_change", StageLineChange);
            AppendReport(sb, "stage_line_current", StageLineCurrent);
            AppendReport(sb, "inf_id", InfId);
            AppendReport(sb, "inf_code", InfCode);
            AppendReport(sb, "inf_gfp_type", InfGfpType);
            AppendReport(sb, "inf_type", InfType);
            AppendReport(sb, "InfCExpired", InfCExpired);
            AppendReport(sb, "InfDExpired", InfDExpired);
            AppendReport(sb, "parent_ledger_line", ParentLedgerLine);
            // The label text differs from the property name but is only report output.
            AppendReport(sb, "IsMidight", IsMidnight);
            AppendReport(sb, "OpeningBalance", OpeningBalance);
            return sb.ToString();
        }

        /// <summary>
        /// Boxed nullable values that have no value arrive here as null and print as NULL. DateTime
        /// values print as yyyy-MM-dd HH:mm:ss, and every other value uses its own ToString.
        /// </summary>
        private void  AppendReport(StringBuilder sb, string lable, object val)
        {
            if (val == null) val = "NULL";
            else if (val.GetType() == typeof(DateTime)) val = ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss");
            // Right-aligns each label in a 20-character column and ends every entry with CRLF.
            sb.AppendFormat("{0,20} : '{1}'\r\n", lable, val); 
        }

        /// <summary>
        /// Orders only by T, so two rows with the same timestamp compare equal, and their relative
        /// order after a sort is not fixed. Passing a null other throws.
        /// </summary>
        public int CompareTo(WaciLedger other)
        {
            if (this.T > other.T) return 1;
            else if (this.T < other.T) return -1;
            return 0;
        }

        /// <summary>
        /// The column order here must match the ordinals read in the private GetFrom. Columns
        /// missing from this list, such as points_free_balance, points_balance_level and
        /// clean_months, keep their constructor values on rows loaded through it.
        /// </summary>
        private static readonly string _selectFields = "SELECT id, t, mem_code_user, record_processed, authorised, mem_code_authorised, descript, points, points_used, inf_id, inf_code, inf_gfp_type, inf_gfp_band, inf_type, parent_ledger_line, day_marker, inf_c_expired, inf_d_expired, inf_unforeseen, inf_unforeseen_id, employ_map_month_count, inf_not_used, points_free_used, points_balance_gross, stage_line_change, stage_line_current";

        /// <summary>
        /// Only reached through constructor chaining, so Mem is always assigned by the public
        /// constructor that calls it.
        /// </summary>
        private WaciLedger()
        {
            OpeningBalance = false;
            DoNotUse = false;
        }

        /// <summary>
        /// Used as an empty template that SqlAtt fills from a reader in the single-row lookups.
        /// </summary>
        public WaciLedger(WaciMember mem) : this()
        {
            Mem = mem;
            PopUnprocessed();
        }

        /// <summary>
        /// Creates a day-marker row at time t with no infringement data; Id stays 0 until Insert
        /// assigns it.
        /// </summary>
        public WaciLedger(WaciMember mem, DateTime t, string descript) : this()
        {
            Mem = mem;
            PopUnprocessed();
            T = t;
            DayMarker = true;

            Descript = descript;
        }

        /// <summary>
        /// Copies the infringement's identity, type and unforeseen data, and works out both expiry
        /// flags once from maxDataLatency. Points and PointsUsed start at 0, and the row is marked
        /// used with no user or authoriser.
        /// </summary>
        public WaciLedger(WaciMember mem, TgInfringe inf, WaciStage stageTable, string descript, int maxDataLatency) : this()
        {
            bool infCreatedExpired = inf.IsCreatedExpired(maxDataLatency);
            bool infDeletedExpired = inf.IsDeletedExpired(maxDataLatency);

            // Resets the derived fields before the infringement values are assigned, so the
            // assignments below are not overwritten.
            PopUnprocessed();

            Mem = mem;

            T = inf.T;
            MemCodeUser = null;
            Authorised = EAuthorised.na;
            MemCodeAuthorised = null;
            Descript = descript;

            Points = 0;

            PointsUsed = 0;

            InfId = inf.RecId;
            InfCode = inf.Code;
            InfGfpType = inf.GfpType;
            InfGfpBand = inf.GfpBand;
            InfType = inf.InfringType;

            InfCExpired = infCreatedExpired;
            InfDExpired = infDeletedExpired;
            InfNotUsed = EInfNotUsed.used;
            InfUnforeseen = inf.Unforeseen;
            InfUnforeseenId = inf.UnforeseenId;
        }

        /// <summary>
        /// Rebuilds a row from stored columns; the private GetFrom calls it with every value read
        /// by position.
        /// </summary>
        public WaciLedger(WaciMember mem, int id, DateTime t, int? memCodeUser, bool recordProcessed, EAuthorised authorised, int? memCodeAuthorised
            , string descript, decimal points, decimal pointsUsed
            , int? infId, string infCode, string infGfpType, byte? infGfpBand, EInfringType? EInfringType
            , int? parentLedgerLine
            , bool dayMarker
            , bool infCExpired
            , bool infDExpired
            , EUnforeseen infUnforeseen
            , int? infUnforeseenId
            , int employMapMonthCount
            , EInfNotUsed infNotUsed
            , decimal? pointsFreeUsed
            , decimal? pointsBalanceGross
            , decimal? stageLineChange
            , decimal? stageLineCurrent
            ) : this()
        {
            Mem = mem;

            // Must run before the assignments below, since it nulls several of the same
            // properties. PointsFreeBalance and PointsBalanceLevel stay null because this
            // constructor takes no values for them.
            PopUnprocessed();

            Id = id;  // =0 for new not committed entry
            T = t;
            MemCodeUser = memCodeUser;
            RecordProcessed = recordProcessed;
            Authorised = authorised;
            MemCodeAuthorised = memCodeAuthorised;
            Descript = descript;
            Points = points;
            PointsUsed = pointsUsed;
            InfId = infId;
            InfCode = infCode; InfGfpType = infGfpType; InfGfpBand = infGfpBand;
            InfType = EInfringType;
            ParentLedgerLine = parentLedgerLine;
            DayMarker = dayMarker;
            InfCExpired = infCExpired;
            InfDExpired = infDExpired;
            InfUnforeseen = infUnforeseen;
            InfUnforeseenId = infUnforeseenId;
            EmployMapMonthCount = employMapMonthCount;
            InfNotUsed = infNotUsed;
            PointsFreeUsed = pointsFreeUsed;
            PointsBalanceGross = pointsBalanceGross;
            StageLineChange = stageLineChange;
            StageLineCurrent = stageLineCurrent;
        }


        /// <summary>
        /// Puts the row into its unprocessed state: all balance and stage figures are null, all
        /// infringement links are cleared, and it is flagged as used and not unforeseen.
        /// </summary>
        private void PopUnprocessed()
        {
            RecordProcessed = false;
            PointsFreeUsed = null;
            PointsFreeBalance = null;
            PointsBalanceLevel = null;
            PointsBalanceGross = null;
            StageLineChange = null;
            StageLineCurrent = null;
            InfId = null;
            InfCode = null;
            InfType = null;
            InfGfpType = null;
            InfGfpBand = null;
            ParentLedgerLine = null;
            DayMarker = false;
            InfUnforeseen = EUnforeseen.@false;
            InfUnforeseenId = null;
            InfNotUsed = EInfNotUsed.used;
        }

        /// <summary>
        /// Builds an in-memory opening row for a member with no history. It is not inserted, and it
        /// starts with zero usage and gross balance, the given free points and the given stage
        /// line.
        /// </summary>
        public static WaciLedger CreateOpeningBalance_Empty(DateTime t, WaciMember mem, decimal pointsFreeStart, decimal stageLineStart)
        {
            WaciLedger opening = new WaciLedger(mem, t, "New Member Opening Balance");
            opening.OpeningBalance = true;
            opening.RecordProcessed = true;
            opening.DayMarker = true;
            opening.PointsFreeUsed = 0;
            opening.PointsFreeBalance = 0;
            opening.PointsFreeBalance = pointsFreeStart;
            opening.PointsBalanceLevel = 0;

            opening.PointsBalanceGross = 0;
            opening.StageLineChange = 0;
            opening.StageLineCurrent = stageLineStart;
            return opening;
        }

        /// <summary>
        /// Uses the stored day record at dtStart as the opening row. dtStart must be exactly
        /// midnight or GetDayRecord throws, and null is returned when no such row exists.
        /// </summary>
        public static WaciLedger LoadOpeningBalance(ISql sqlPar, WaciMember mem, DateTime dtStart)
        {
            WaciLedger ret = GetDayRecord(sqlPar, mem, dtStart);
            if (ret == null) return null;
            ret.OpeningBalance = true;
            return ret;
        }

        /// <summary>
        /// Must run on the same connection as the insert, because Id is taken from that
        /// connection's last insert id. The cast to int throws or wraps if that id exceeds the int
        /// range.
        /// </summary>
        public void Insert(ISql sqlPar)
        {
            string query = SqlAtt.GetInsertQuery(this, false);
            sqlPar.ExecNon(query);
            Id = (int)sqlPar.LastInsertID;
            // Copies the row's updated column into created right after the insert.
            query = "UPDATE waci_ledger SET created = updated WHERE id = " + Id.ToString();
            sqlPar.ExecNon(query);
        }

        public void Update(ISql sqlPar)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// Skips a link whose InfId is already in the list, so each infringement appears at most
        /// once.
        /// </summary>
        public void AddNewProcedureLnkItem(WaciProcedureAuditLedgerLnk auditLnk)
        {
            if (CreatedProcedureItems == null)
            {
                CreatedProcedureItems = new List<WaciProcedureAuditLedgerLnk>();
                CreatedProcedureItems.Add(auditLnk);
            }
            else
            {
                foreach (WaciProcedureAuditLedgerLnk procLnk in CreatedProcedureItems)
                    if (procLnk.InfId == auditLnk.InfId)  return;
                CreatedProcedureItems.Add(auditLnk);
            }
        }


        /// <summary>
        /// Returns the earliest row for the member, optionally limited by record_processed. When
        /// several rows share the earliest t, which one comes back is up to the database.
        /// </summary>
        public static WaciLedger GetFirstRecord(ISql sqlPar, WaciMember mem,  bool? RecordProcessed = null)
        {
            WaciLedger ret = new WaciLedger(mem);
            // The template instance supplies the column list, and SqlAtt then populates it from
            // the reader.
            string query = "SELECT " + SqlAtt.GetSelectFields(ret, true) + " FROM waci_ledger WHERE mem_code = " + mem.MemCode.ToString();
            if (RecordProcessed != null)
                query += " AND record_processed = " + sqlPar.Esc(RecordProcessed.Value);
            query += " ORDER BY t LIMIT 1";
            using (IRtMySqlDataReader rdr = sqlPar.Exec(query))
            {
                // Returns null when the query yields no row.
                return SqlAtt.PopulateSingle(ret, rdr) ? ret : null;
            }
        }

        /// <summary>
        /// Same as GetFirstRecord but sorted descending, so it returns the latest row.
        /// </summary>
        public static WaciLedger GetLastRecord(ISql sqlPar, WaciMember mem, bool? RecordProcessed = null)
        {
            WaciLedger ret = new WaciLedger(mem);
            string query = "SELECT " + SqlAtt.GetSelectFields(ret, true) + " FROM waci_ledger WHERE mem_code = " + mem.MemCode.ToString();
            if (RecordProcessed != null)
                query += " AND record_processed = " + sqlPar.Esc(RecordProcessed.Value);
            query += " ORDER BY t DESC LIMIT 1";
            using (IRtMySqlDataReader rdr = sqlPar.Exec(query))
            {
                return SqlAtt.PopulateSingle(ret, rdr) ? ret : null;
            }
        }

        /// <summary>
        /// Looks up the member's row whose t equals t exactly.
        /// </summary>
        public static WaciLedger GetDayRecord(ISql sqlPar, WaciMember mem, DateTime t)
        {
            // Rejects any time with a nonzero hour, minute or second; for example, 00:00:01
            // throws.
            if (t.Hour != 0 || t.Minute != 0 || t.Second != 0) throw new Exception("t is not at midnight.  t = '" + t.MyDt() + "'");
            WaciLedger ret = new WaciLedger(mem);
            string query = "SELECT " + SqlAtt.GetSelectFields(ret, true) + " FROM waci_ledger WHERE mem_code = " + mem.MemCode.ToString() + " AND t = " + sqlPar.Esc(t);
            using (IRtMySqlDataReader rdr = sqlPar.Exec(query))
            {
                return SqlAtt.PopulateSingle(ret, rdr) ? ret : null;
            }
        }

        /// <summary>
        /// Returns the latest row strictly before dt, so a row stamped exactly at dt is not
        /// returned.
        /// </summary>
        public static WaciLedger GetBefore(ISql sqlPar, WaciMember mem, DateTime dt)
        {
            WaciLedger ret = new WaciLedger(mem);
            string query = "SELECT " + SqlAtt.GetSelectFields(ret, true) + " FROM waci_ledger WHERE mem_code = " + mem.MemCode.ToString() + " AND t < " + sqlPar.Esc(dt) + " ORDER BY t DESC LIMIT 1";
            using (IRtMySqlDataReader rdr = sqlPar.Exec(query))
            {
                return SqlAtt.PopulateSingle(ret, rdr) ? ret : null;
            }
        }

        /// <summary>
        /// Returns false when no ledger row carries this infringement, and true otherwise, whether
        /// or not anything changed.
        /// </summary>
        public static bool UpdateInfringementOnLedger(ISql sqlPar, TgInfringe inf, int maxDataLatency)
        {
            bool infCreatedExpired = inf.IsCreatedExpired(maxDataLatency);
            bool infDeletedExpired = inf.IsDeletedExpired(maxDataLatency);

            // Not limited to a member, and only the first row read is compared, while the UPDATE
            // below changes every row with this inf_id.
            string query = "SELECT inf_c_expired, inf_d_expired, inf_unforeseen, inf_unforeseen_id, inf_type FROM waci_ledger WHERE inf_id = " + inf.RecId.ToString();
            using (IRtMySqlDataReader rdr = sqlPar.Exec(query))
            {
                if (!rdr.Read()) return false; //no change, such infrigement not in ledger.
                bool cre_exp = rdr.GetBoolean(0);
                bool del_exp = rdr.GetBoolean(1);
                EUnforeseen unforeseen = (EUnforeseen)Enum.Parse(typeof(EUnforeseen), rdr.GetString(2));
                int? unforeseen_id = rdr.GetInt32N(3);
                // A NULL inf_type is compared as an empty string.
                string inf_type = rdr.IsDBNull(4) ? "" : rdr.GetString(4);

                // When every stored value already matches, the method returns without writing.
                if (cre_exp == infCreatedExpired && del_exp == infDeletedExpired && unforeseen == inf.Unforeseen && unforeseen_id == inf.UnforeseenId && inf_type == inf.InfringType.ToString()) return true; //no change, everything is the same in sql quizzed and what we have here is same values
            }

            // Runs after the using block has closed the reader, so the update is issued on the
            // same connection with no reader open.
            query = "UPDATE waci_ledger SET inf_c_expired = " + sqlPar.Esc(infCreatedExpired) + ", inf_d_expired = " + sqlPar.Esc(infDeletedExpired)
                + ", inf_unforeseen = '" + inf.Unforeseen.ToString() + "', inf_unforeseen_id = " + sqlPar.Esc(inf.UnforeseenId)
                + ", inf_type = " + sqlPar.Esc(inf.InfringType.ToString())
                + " WHERE inf_id = " + inf.RecId.ToString();

            sqlPar.ExecNon(query);
            return true;
        }

        /// <summary>
        /// Returns the member's rows with t strictly after dtStart in time order, without an
        /// opening row.
        /// </summary>
        public static List<WaciLedger> GetFrom(ISql sqlPar, WaciMember mem, DateTime dtStart)
        {
            List<WaciLedger> ret = new List<WaciLedger>();
            string query = _selectFields + " FROM waci_ledger WHERE mem_code = " + mem.MemCode.ToString() + " AND t > " + sqlPar.Esc(dtStart);
            query += " ORDER BY t";
            return WaciLedger.GetFrom(sqlPar, query, ret, mem);
        }

        /// <summary>
        /// Puts the opening row first, then appends stored rows strictly after its T and up to
        /// MaxDate inclusive. The strict comparison keeps a stored opening row from appearing
        /// twice.
        /// </summary>
        public static List<WaciLedger> GetFrom(ISql sqlPar, WaciMember mem, WaciLedger openingBalance, DateTime? MaxDate = null)
        {
            List<WaciLedger> ret = new List<WaciLedger>();
            ret.Add(openingBalance);
            string query = _selectFields + " FROM waci_ledger WHERE mem_code = " + mem.MemCode.ToString() + " AND t > " + sqlPar.Esc(openingBalance.T);
            if (MaxDate != null) query += " AND t <= " + sqlPar.Esc(MaxDate.Value);
            query += " ORDER BY t";
            return WaciLedger.GetFrom(sqlPar, query, ret, mem);
        }

        private static List<WaciLedger> GetFrom(ISql sqlPar, string query, List<WaciLedger> lOut, WaciMember mem)
        {
            using (IRtMySqlDataReader rdr = sqlPar.Exec(query))
            {
                while (rdr.Read())
                {
                    // Each column is read by its ordinal in _selectFields, and all enum columns
                    // are parsed by name except inf_not_used, which is cast. An unknown enum name
                    // throws and stops the whole read.
                    WaciLedger ldg = new WaciLedger(mem, id: rdr.GetInt32(0), t: rdr.GetDateTime(1), memCodeUser: rdr.GetInt32N(2), recordProcessed: rdr.GetBoolean(3), authorised: (WaciLedger.EAuthorised)Enum.Parse(typeof(WaciLedger.EAuthorised), rdr.GetString(4))
                        , memCodeAuthorised: rdr.GetInt32N(5)
                        , descript: rdr.GetString(6), points: rdr.GetDecimal(7), pointsUsed: rdr.GetDecimal(8)
                        , infId: rdr.GetInt32N(9), infCode: (rdr.IsDBNull(10) ? null : rdr.GetString(10)), infGfpType: rdr.IsDBNull(11) ? null : rdr.GetString(11), infGfpBand: rdr.GetInt32N(12)==null ? null : (byte?)rdr.GetInt32N(12), EInfringType: (rdr.IsDBNull(13) ? null : (EInfringType?)Enum.Parse(typeof(EInfringType), rdr.GetString(13)))
                        , parentLedgerLine: rdr.GetInt32N(14)
                        , dayMarker: rdr.GetBoolean(15)
                        , infCExpired: rdr.GetBoolean(16)
                        , infDExpired: rdr.GetBoolean(17)
                        , infUnforeseen: (EUnforeseen)Enum.Parse(typeof(EUnforeseen), rdr.GetString(18))
                        , infUnforeseenId: rdr.GetInt32N(19)
                        , employMapMonthCount: rdr.GetInt32(20)
                        , infNotUsed: (EInfNotUsed)rdr.GetUInt32(21)
                        , pointsFreeUsed: rdr.GetDecimalN(22)
                        , pointsBalanceGross: rdr.GetDecimalN(23)
                        , stageLineChange: rdr.GetDecimalN(24)
                        , stageLineCurrent: rdr.GetDecimalN(25)
                        );

                    // Appends to the list the caller passed in, after any rows it already holds.
                    lOut.Add(ldg);
                }

            }
            return lOut;
            
        }

        /// <summary>
        /// Appends the where text to the query unchanged, and an empty or null where selects the
        /// whole table. Every row returned is bound to the given mem, so its mem_code, site_no and
        /// comp_code come from that member, whatever the row stores.
        /// </summary>
        public static List<WaciLedger> SelectList(ISql sqlPar, string where, WaciMember mem)
        {
            List<WaciLedger> ret = new List<WaciLedger>();
            string query = _selectFields + " FROM waci_ledger";
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            return WaciLedger.GetFrom(sqlPar, query, ret, mem);
        }

        /// <summary>
        /// Deletes only the member's day-marker rows. The time handed to the range helper is
        /// dtStart.ZeroSeconds() plus one second.
        /// </summary>
        public static void RemoveDayRecords(ISql sqlPar, WaciMember mem, DateTime dtStart)
        {
            DateTime start = dtStart.ZeroSeconds();

            SqlHelper.ExecuteTimeRangedQuery(sqlPar, "DELETE FROM waci_ledger"
                , "mem_code = " + mem.MemCode.ToString() + " AND day_marker = TRUE"
                , "t", start.AddSeconds(1));
        }

        /// <summary>
        /// Runs three separate deletes over the same time range: rows with a negative
        /// stage_line_change and authorised 'na', rows with clean_months_delta = 1, and rows whose
        /// descript contains CLEAN MONTH. Rows whose stage_line_change is NULL do not match the
        /// first condition.
        /// </summary>
        public static void RemoveDownRecords(ISql sqlPar, WaciMember mem, DateTime dtStart)
        {
            DateTime start = dtStart.ZeroSeconds();

            // The text 'na' matches the name written for EAuthorised.na by _authorised.
            SqlHelper.ExecuteTimeRangedQuery(sqlPar, "DELETE FROM waci_ledger"
                , "mem_code = " + mem.MemCode.ToString() + " AND stage_line_change < 0 AND authorised = 'na'"
                , "t", start.AddSeconds(1));

            SqlHelper.ExecuteTimeRangedQuery(sqlPar, "DELETE FROM waci_ledger"
                , "mem_code = " + mem.MemCode.ToString() + " AND clean_months_delta = 1"
                , "t", start.AddSeconds(1));
            SqlHelper.ExecuteTimeRangedQuery(sqlPar, "DELETE FROM waci_ledger"
                , "mem_code = " + mem.MemCode.ToString() + " AND descript LIKE '%CLEAN MONTH%'"
                , "t", start.AddSeconds(1));
        }

        /// <summary>
        /// Includes rows stamped exactly at dtStart, unlike the strict after-comparisons in
        /// GetFrom.
        /// </summary>
        public static void SetUnprocessed(ISql sqlPar, WaciMember mem, DateTime dtStart)
        {
            string query = "UPDATE waci_ledger SET record_processed = FALSE WHERE mem_code = " + mem.MemCode.ToString() + " AND t >= " + sqlPar.Esc(dtStart);
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// Deletes rows for the member whose infringement id is not among lInfringe; rows with no
        /// inf_id are kept.
        /// </summary>
        public static void RemoveOldInfringements(ISql sqlPar, WaciMember mem, DateTime dtStart, List<TgInfringe> lInfringe)
        {
            // An empty list returns before any query runs, so nothing is removed in that case.
            if (lInfringe.Count == 0) return;

            SqlHelper.ExecuteTimeRangedQuery(sqlPar, "DELETE FROM waci_ledger"
                , "mem_code = " + mem.MemCode.ToString() + " AND inf_id IS NOT NULL AND inf_id NOT IN " + RtConvert.ListToIn(lInfringe)
                , "t", dtStart);
        }

        /// <summary>
        /// Deletes by inf_id alone, so matching rows of any member are removed.
        /// </summary>
        public static void RemoveInfringment(ISql sqlPar, TgInfringe inf)
        {
            string query = "DELETE FROM waci_ledger WHERE inf_id = " + inf.RecId.ToString();
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// Marks every row for this infringement, across all members, as deleted-expired.
        /// </summary>
        public static void SetInfDExpired(ISql sqlPar, TgInfringe inf)
        {
            string query = "UPDATE waci_ledger SET inf_d_expired = TRUE WHERE inf_id = " + inf.RecId.ToString();
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// Deletes all of the member's ledger rows regardless of time.
        /// </summary>
        public static void DeleteAll(ISql sqlPar, int memCode)
        {
            sqlPar.ExecNon("DELETE FROM waci_ledger WHERE mem_code = " + memCode.ToString());
        }
    }
}
