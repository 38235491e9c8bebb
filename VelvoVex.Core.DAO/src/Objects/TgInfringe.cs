/*
 * Maps rows of the tg_infringe table to objects and back. Rows are read in two ways: SelectList
 * runs an explicit column list and passes the three enum columns as raw strings to the private
 * all-field constructor, while Select builds a key-only object and lets SqlAtt fill it. Writing
 * goes through SqlAtt-generated queries, and Insert then copies the connection's last insert id
 * into RecId. SetProcessed flags a batch of rows in one UPDATE, and SetUniqueSeconds rewrites the
 * in-memory times so that no two items in a list share the same second.
 */
using System;
using System.Text;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_infringe", false, true)]
    public class TgInfringe
    {
        /// <summary>Database field: rec_id<summary>
        [SqlName("rec_id", true, true)]
        public int RecId { get; private set; }
        /// <summary>Database field: story_rec_id<summary>
        [SqlName("story_rec_id", false, true)]
        public ulong StoryRecId { get; private set; }
        /// <summary>Database field: comp_code<summary>
        [SqlName("comp_code", false, true)]
        public string CompCode { get; private set; }
        /// <summary>Database field: mem_code<summary>
        [SqlName("mem_code", false, true)]
        public int MemCode { get; private set; }
        /// <summary>Database field: t<summary>
        [SqlName("t", false, true)]
        public DateTime T { get; private set; }
        /// <summary>Database field: code<summary>
        [SqlName("code", false, true)]
        public string Code { get; private set; }
        /// <summary>Database field: gfp_type<summary>
        [SqlName("gfp_type", false, true)]
        public string GfpType { get; private set; }
        /// <summary>Database field: gfp_band<summary>
        [SqlName("gfp_band", false, true)]
        public byte? GfpBand { get; private set; }
        /// <summary>Database field: gfp_points<summary>
        [SqlName("gfp_points", false, true)]
        public decimal? GfpPoints { get; private set; }
        /// <summary>Database field: gfp_value<summary>
        [SqlName("gfp_value", false, true)]
        public decimal? GfpValue { get; private set; }
        /// <summary>Database field: extra<summary>
        [SqlName("extra", false, true)]
        public string Extra { get; private set; }
        /// <summary>Database field: veh_code<summary>
        [SqlName("veh_code", false, true)]
        public string VehCode { get; private set; }
        /// <summary>Database field: infring_type<summary>
        [SqlName("infring_type", false, true)]
        public string _infringType
        {
            // The getter writes the enum member name, so the column holds names such as the
            // member's identifier rather than its number.
            get { return InfringType.ToString(); }
            // Enum.Parse is case-sensitive and throws for a name that is not a member of
            // EInfringType, so a row with an unknown infring_type makes the constructor, and with
            // it SelectList, throw.
            set { InfringType = (EInfringType)Enum.Parse(typeof(EInfringType), value); }
        }
        /// <summary>
        /// Only the string property above carries the column attribute; this typed value is what
        /// callers read and what the public constructor sets.
        /// </summary>
        public EInfringType InfringType { get; private set; }
        /// <summary>Database field: duty<summary>
        [SqlName("duty", false, true)]
        public int? Duty { get; private set; }
        /// <summary>Database field: site<summary>
        [SqlName("site", false, true)]
        public int? Site { get; private set; }
        /// <summary>Database field: deleted<summary>
        [SqlName("deleted", false, true)]
        public bool Deleted { get; set; }
        /// <summary>Database field: delete_t<summary>
        [SqlName("delete_t", false, true)]
        public DateTime? DeleteT { get; set; }
        /// <summary>Database field: rec_id_at_delete<summary>
        [SqlName("rec_id_at_delete", false, true)]
        public int? RecIdAtDelete { get; private set; }
        /// <summary>Database field: created<summary>
        [SqlName("created", false, true)]
        public DateTime Created { get; private set; }
        /// <summary>Database field: last_update<summary>
        [SqlName("last_update", false, true, false, true)]
        public DateTime LastUpdate { get; private set; }
        /// <summary>Database field: summarised<summary>
        [SqlName("summarised", false, true)]
        public bool Summarised { get; private set; }
        /// <summary>Database field: summarised_gfp<summary>
        [SqlName("summarised_gfp", false, true)]
        public bool SummarisedGfp { get; private set; }
        /// <summary>Database field: summarised_waci<summary>
        [SqlName("summarised_waci", false, true)]
        public bool SummarisedWaci { get; private set; }
        /// <summary>Database field: summarised_risk<summary>
        [SqlName("summarised_risk", false, true)]
        public bool SummarisedRisk { get; private set; }
        /// <summary>Database field: unforeseen<summary>
        [SqlName("unforeseen", false, true)]
        public string _unforeseen
        {
            // The value is written as the enum description and read back from that description.
            get { return Unforeseen.GetEnumDescription(); }
            set { Unforeseen = (EUnforeseen)EnumExtension.Parse(typeof(EUnforeseen), value); }
        }
        /// <summary>
        /// As with InfringType, the column attribute sits on the string property above, so the
        /// database sees the description text and not this enum value.
        /// </summary>
        public EUnforeseen Unforeseen { get; private set; }
        /// <summary>Database field: unforeseen_id<summary>
        [SqlName("unforeseen_id", false, true)]
        public int? UnforeseenId { get; private set; }
        /// <summary>Database field: msi<summary>
        [SqlName("msi", false, true)]
        public string _msi
        {
            get { return Msi.GetEnumDescription(); }
            // Msi follows the same pattern as Unforeseen: stored as the enum description and
            // parsed back from that description when the row is loaded.
            set { Msi = (EMsi)EnumExtension.Parse(typeof(EMsi), value); }
        }
        public EMsi Msi { get; private set; }
        /// <summary>Database field: relaxed_reg<summary>
        [SqlName("relaxed_reg", false, true)]
        public int? RelaxedReg { get; private set; }

        public override string ToString()
        {
            // Date fields are formatted through MyDt, and LastUpdate is left out of the text.
            return string.Format("[TgInfringe RecId='{0}' StoryRecId='{1}' CompCode='{2}' MemCode='{3}' T='{4}' Code='{5}' GfpType='{6}' GfpBand='{7}' GfpPoints='{8}' GfpValue='{9}' Extra='{10}' VehCode='{11}' InfringType='{12}' Duty='{13}' Site='{14}' Deleted='{15}' DeleteT='{16}' RecIdAtDelete='{17}' Created='{18}' Summarised='{19}' SummarisedGfp='{20}' SummarisedWaci='{21}' SummarisedRisk='{22}' Unforeseen='{23}' UnforeseenId='{24}' Msi='{25}' RelaxedReg='{26}']", RecId, StoryRecId, CompCode, MemCode, T.MyDt(), Code, GfpType, GfpBand, GfpPoints, GfpValue, Extra, VehCode, InfringType, Duty, Site, Deleted, DeleteT.MyDt(), RecIdAtDelete, Created.MyDt(), Summarised, SummarisedGfp, SummarisedWaci, SummarisedRisk, Unforeseen, UnforeseenId, Msi, RelaxedReg);
        }

        public bool IsCreatedExpired(int maxDataLatency)
        {
            // True when the record was created more than maxDataLatency days after its time T. For
            // example, T at 08:00 and Created at 20:00 two days later gives 2.5 days, so a limit
            // of 2 returns true and a limit of 3 returns false. The test is strict, and a Created
            // earlier than T gives a negative span and so false.
            return (this.Created - this.T).TotalDays > maxDataLatency;
        }
        public bool IsDeletedExpired(int maxDataLatency)
        {
            // A row with no DeleteT never counts as expired; otherwise the same strict day test is
            // applied to the gap between DeleteT and T.
            return (this.DeleteT == null) ? false : ((this.DeleteT - this.T).Value.TotalDays > maxDataLatency);
        }

        /// <summary>
        /// Constructor for TgInfringe for when only the primary key is known
        /// </summary>
        private TgInfringe(int recId)
        {
            // Every other property stays at its default here; Select relies on
            // SqlAtt.PopulateSingle to fill them from the row.
            this.RecId = recId;
        }

        /// <summary>
        /// Constructor for TgInfringe for when all fields other than primary key are known
        /// </summary>
        public TgInfringe(ulong storyRecId, string compCode, int memCode, DateTime t, string code, string gfpType, byte? gfpBand, decimal? gfpPoints, decimal? gfpValue, string extra, string vehCode, EInfringType infringType, int? duty, int? site, bool deleted, DateTime? deleteT, int? recIdAtDelete, DateTime created, DateTime lastUpdate, bool summarised, bool summarisedGfp, bool summarisedWaci, bool summarisedRisk, EUnforeseen unforeseen, int? unforeseenId, EMsi msi, int? relaxedReg)
        {
            // RecId is not taken here and stays 0 until Insert stores the generated id.
            this.StoryRecId = storyRecId;
            this.CompCode = compCode;
            this.MemCode = memCode;
            this.T = t;
            this.Code = code;
            this.GfpType = gfpType;
            this.GfpBand = gfpBand;
            this.GfpPoints = gfpPoints;
            this.GfpValue = gfpValue;
            this.Extra = extra;
            this.VehCode = vehCode;
            this.InfringType = infringType;
            this.Duty = duty;
            this.Site = site;
            this.Deleted = deleted;
            this.DeleteT = deleteT;
            this.RecIdAtDelete = recIdAtDelete;
            this.Created = created;
            this.LastUpdate = lastUpdate;
            this.Summarised = summarised;
            this.SummarisedGfp = summarisedGfp;
            this.SummarisedWaci = summarisedWaci;
            this.SummarisedRisk = summarisedRisk;
            this.Unforeseen = unforeseen;
            this.UnforeseenId = unforeseenId;
            this.Msi = msi;
            this.RelaxedReg = relaxedReg;
        }

        /// <summary>
        /// Constructor for TgInfringe for when all fields are known
        /// </summary>
        private TgInfringe(int recId, ulong storyRecId, string compCode, int memCode, DateTime t, string code, string gfpType, byte? gfpBand, decimal? gfpPoints, decimal? gfpValue, string extra, string vehCode, string infringType, int? duty, int? site, bool deleted, DateTime? deleteT, int? recIdAtDelete, DateTime created, DateTime lastUpdate, bool summarised, bool summarisedGfp, bool summarisedWaci, bool summarisedRisk, string unforeseen, int? unforeseenId, string msi, int? relaxedReg)
        {
            // The enum columns arrive as raw database strings, so they are assigned through the
            // string properties, which parse them.
            this.RecId = recId;
            this.StoryRecId = storyRecId;
            this.CompCode = compCode;
            this.MemCode = memCode;
            this.T = t;
            this.Code = code;
            this.GfpType = gfpType;
            this.GfpBand = gfpBand;
            this.GfpPoints = gfpPoints;
            this.GfpValue = gfpValue;
            this.Extra = extra;
            this.VehCode = vehCode;
            // Parsing happens at this assignment, so an unrecognised infring_type throws while the
            // row is being built.
            this._infringType = infringType;
            this.Duty = duty;
            this.Site = site;
            this.Deleted = deleted;
            this.DeleteT = deleteT;
            this.RecIdAtDelete = recIdAtDelete;
            this.Created = created;
            this.LastUpdate = lastUpdate;
            this.Summarised = summarised;
            this.SummarisedGfp = summarisedGfp;
            this.SummarisedWaci = summarisedWaci;
            this.SummarisedRisk = summarisedRisk;
            // Goes through the description parse, so the stored text must match an EUnforeseen
            // description.
            this._unforeseen = unforeseen;
            this.UnforeseenId = unforeseenId;
            this._msi = msi;
            this.RelaxedReg = relaxedReg;
        }

        /// <summary>
        /// Update the database with the contents of this class. The database ID must match one in the database
        /// </summary>
        public void Update(ISql sql)
        {
            // Deleted and DeleteT are the only publicly settable properties, so they are the
            // values a caller can change before calling Update.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
        }
        /// <summary>
        /// Insert this class into the database, updating the class with the generated database ID
        /// </summary>
        public void Insert(ISql sql)
        {
            // The second argument is false here, unlike the points class, and the generated id is
            // read back afterwards instead of being sent.
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Insert);
            sql.ExecNon(query);
            // Read straight after the insert, since a later insert on the same connection would
            // replace the last insert id.
            this.RecId = (int)sql.LastInsertID;
        }

        /// <summary>Returns a TgInfringe populated with data from the database. Null if not found</summary>
        public static TgInfringe Select(ISql sql, int id)
        {
            // Only RecId is set, which gives SqlAtt the key it needs to build the select for a
            // single row.
            TgInfringe obj = new TgInfringe(id);
            string query = SqlAtt.GetSelectQuery(obj);
            using (var rdr = sql.Exec(query))
            {
                // PopulateSingle returning false means no row matched, and the caller gets null;
                // the reader is disposed on either path.
                if (SqlAtt.PopulateSingle(obj, rdr))
                    return obj;
                else
                    return null;
            }
        }
        /// <summary>Returns a List of TgInfringe populated with data from the database</summary>
        public static List<TgInfringe> SelectList(ISql sql, string where = null)
        {
            List<TgInfringe> list = new List<TgInfringe>();
            // The column order here must match the indexes read below; adding or moving a column
            // means changing both the list and every index after it.
            string query = "SELECT rec_id, story_rec_id, comp_code, mem_code, t, code, gfp_type, gfp_band, gfp_points, gfp_value, extra, veh_code, infring_type, duty, site, deleted, delete_t, rec_id_at_delete, created, last_update, summarised, summarised_gfp, summarised_waci, summarised_risk, unforeseen, unforeseen_id, msi, relaxed_reg FROM tg_infringe";
            // The where text is appended as is, so any values in it must already be escaped by the
            // caller, as sql.Esc is used in the points class.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // GfpType, GfpBand, GfpPoints, GfpValue, VehCode, Duty, Site, DeleteT,
                    // RecIdAtDelete, UnforeseenId and RelaxedReg are read with the nullable
                    // getters; the remaining columns use the plain getters.
                    TgInfringe tgInfringe = new TgInfringe(
                        /*RecId*/ rdr.GetInt32(0),
                        /*StoryRecId*/ rdr.GetUInt64(1),
                        /*CompCode*/ rdr.GetString(2),
                        /*MemCode*/ rdr.GetInt32(3),
                        /*T*/ rdr.GetDateTime(4),
                        /*Code*/ rdr.GetString(5),
                        /*GfpType*/ rdr.GetStringN(6),
                        /*GfpBand*/ rdr.GetByteN(7),
                        /*GfpPoints*/ rdr.GetDecimalN(8),
                        /*GfpValue*/ rdr.GetDecimalN(9),
                        /*Extra*/ rdr.GetString(10),
                        /*VehCode*/ rdr.GetStringN(11),
                        /*InfringType*/ rdr.GetString(12),
                        /*Duty*/ rdr.GetInt32N(13),
                        /*Site*/ rdr.GetInt32N(14),
                        /*Deleted*/ rdr.GetBoolean(15),
                        /*DeleteT*/ rdr.GetDateTimeN(16),
                        /*RecIdAtDelete*/ rdr.GetInt32N(17),
                        /*Created*/ rdr.GetDateTime(18),
                        /*LastUpdate*/ rdr.GetDateTime(19),
                        /*Summarised*/ rdr.GetBoolean(20),
                        /*SummarisedGfp*/ rdr.GetBoolean(21),
                        /*SummarisedWaci*/ rdr.GetBoolean(22),
                        /*SummarisedRisk*/ rdr.GetBoolean(23),
                        /*Unforeseen*/ rdr.GetString(24),
                        /*UnforeseenId*/ rdr.GetInt32N(25),
                        /*Msi*/ rdr.GetString(26),
                        /*RelaxedReg*/ rdr.GetInt32N(27));
                    if (tgInfringe != null)
                        list.Add(tgInfringe);
                }
            }
            // An empty list is returned when no rows match.
            return list;
        }


        /// <summary>
        /// Set the items in the list processed
        /// </summary>
        public static void SetProcessed(ISql sqlPar, List<TgInfringe> l)
        {
            // An empty list returns early because an empty IN () clause would not be valid SQL.
            if (l.Count == 0) return;
            // Only summarised_waci is set; the other summarised flags and the objects in memory
            // are left unchanged.
            var setProcessed = new StringBuilder("UPDATE tg_infringe SET summarised_waci = TRUE WHERE rec_id IN (");
            for (int i = 0; i < l.Count; i++)
            {
                var inf = l[i];
                if (i != 0) setProcessed.Append(",");
                // Ids are joined with commas, so items with RecId 5 and 9 produce IN (5,9), all
                // sent in one statement.
                setProcessed.Append(inf.RecId);
            }
            setProcessed.Append(")");
            sqlPar.ExecNon(setProcessed.ToString());
        }

        /// <summary>
        /// Works only on the objects in the given list and writes nothing to the database;
        /// uniqueness holds within this list alone, and list order decides which item keeps the
        /// default second.
        /// </summary>
        public static void SetUniqueSeconds(List<TgInfringe> infItems, int defaultSeconds)
        {
            //HashSet to store the infringement times already used
            HashSet<DateTime> uniqueInfringements = new HashSet<DateTime>();

            foreach (var inf in infItems)
            {

                // Seconds are replaced by defaultSeconds and milliseconds are dropped, so
                // defaultSeconds must lie between 0 and 59 or the DateTime constructor throws. The
                // rebuilt value no longer carries the original DateTimeKind.
                inf.T = new DateTime(inf.T.Year, inf.T.Month, inf.T.Day, inf.T.Hour, inf.T.Minute, defaultSeconds);

                // Each clash moves the time on by one second. With defaultSeconds 30 and three
                // items at 10:15, the results are 10:15:30, 10:15:31 and 10:15:32.
                while (uniqueInfringements.Contains(inf.T))
                {
                    // Bumping can roll into the next minute, so 10:15:59 becomes 10:16:00 and can
                    // then push a later item in that minute further along.
                    inf.T = inf.T.AddSeconds(1);
                }

                // Stores the final time so that later items in the list avoid it too.
                uniqueInfringements.Add(inf.T);
            }
        }
    }
}
