using VelvoVex.Core.DAO.Helpers;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Object for table rk_metric_item_profile
    /// </summary>
    [SqlName("rk_metric_item_profile")]
    public class RkMetricItemProfile : IDbCrud
    {
        /// <summary>Query length at which a bulk insert is flushed</summary>
        private const int MaxBulkQueryLength = 1047552;

        /// <summary>
        /// PRIMARY KEY, set by constructor
        /// </summary>
        [SqlName("profile_id", PrimaryKey: true)]
        public int ProfileId { get; private set; }

        /// <summary>
        /// PRIMARY KEY, set by constructor
        /// </summary>
        [SqlName("metric_item_id", PrimaryKey: true)]
        public int MetricItemId { get; private set; }

        /// <summary>
        /// Code
        /// </summary>
        [SqlName("code")]
        public string Code { get; set; }

        /// <summary>
        /// Points
        /// </summary>
        [SqlName("points")]
        public decimal Points { get; set; }

        /// <summary>
        /// Illegal
        /// </summary>
        [SqlName("illegal")]
        public bool Illegal { get; set; }

        /// <summary>
        /// In use
        /// </summary>
        [SqlName("in_use")]
        public bool InUse { get; set; }

        /// <summary>
        /// Life time
        /// </summary>
        [SqlName("life_time")]
        public string? LifeTime { get; set; }

        /// <summary>
        /// Mitigation action as stored in the database
        /// </summary>
        [SqlName("mitigation_action")]
        public string _mitigationAction
        {
            // The column holds the enum's Description text, not its member name or number. This
            // getter turns MitigationAction into that text so that inserts and updates write it.
            get { return EnumExtension.GetEnumDescription(MitigationAction); }
            // Rows are loaded through this setter, so the stored text has to map to a member of
            // EMitigationAction.
            set { MitigationAction = (EMitigationAction)EnumExtension.Parse(typeof(EMitigationAction), value); }
        }

        /// <summary>
        /// Mitigation action
        /// </summary>
        public EMitigationAction MitigationAction { get; set; }

        /// <summary>
        /// Mitigation points
        /// </summary>
        [SqlName("mitigation_points")]
        public decimal? MitigationPoints { get; set; }

        /// <summary>
        /// Mitigation percent
        /// </summary>
        [SqlName("mitigation_percent")]
        public decimal? MitigationPercent { get; set; }

        /// <summary>
        /// Created, set by the database
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        /// <summary>
        /// Updated, set by the database
        /// </summary>
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// String representation
        /// </summary>
        /// <returns>This objects string</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkMetricItemProfile ProfileId='{ProfileId}' MetricItemId='{MetricItemId}' Code='{Code}' Points='{Points}' Illegal='{Illegal}' InUse='{InUse}' LifeTime='{LifeTime}' MitigationAction='{MitigationAction}' MitigationPoints='{MitigationPoints}' MitigationPercent='{MitigationPercent}' ]";
        }

        /// <summary>
        /// Primary key as string
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK ProfileId='{ProfileId}' MetricItemId='{MetricItemId}' ]";
        }

        /// <summary>
        /// For selecting to check if exists
        /// </summary>
        internal RkMetricItemProfile(int profileId, int metricItemId)
        {
            this.ProfileId = profileId;
            this.MetricItemId = metricItemId;
        }

        /// <summary>
        /// Normal constructor
        /// </summary>
        [DebuggerStepThrough]
        public RkMetricItemProfile(int profileId, int metricItemId, string code, decimal points, bool illegal, bool inUse, string? lifeTime, EMitigationAction mitigationAction, decimal? mitigationPoints, decimal? mitigationPercent)
        {
            this.ProfileId = profileId;
            this.MetricItemId = metricItemId;
            this.Code = code;
            this.Points = points;
            this.Illegal = illegal;
            this.InUse = inUse;
            this.LifeTime = lifeTime;
            this.MitigationAction = mitigationAction;
            this.MitigationPoints = mitigationPoints;
            this.MitigationPercent = mitigationPercent;
        }

        /// <summary>
        /// Constructor from a database row
        /// </summary>
        [DebuggerStepThrough]
        private RkMetricItemProfile(int profileId, int metricItemId, string code, decimal points, bool illegal, bool inUse, string? lifeTime, string mitigationAction, decimal? mitigationPoints, decimal? mitigationPercent, DateTime created, DateTime updated)
        {
            this.ProfileId = profileId;
            this.MetricItemId = metricItemId;
            this.Code = code;
            this.Points = points;
            this.Illegal = illegal;
            this.InUse = inUse;
            this.LifeTime = lifeTime;
            // Assigning the string property rather than MitigationAction makes the stored
            // description text get parsed into the enum.
            this._mitigationAction = mitigationAction;
            this.MitigationPoints = mitigationPoints;
            this.MitigationPercent = mitigationPercent;
            this.Created = created;
            this.Updated = updated;
        }

        #region SQL Functions ------------------------------------------------------

        /// <summary>
        /// SQL UPDATE for this primary key
        /// </summary>
        /// <returns>The executed query</returns>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// SQL INSERT entry into database
        /// </summary>
        /// <returns>The executed query</returns>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // default passes the EInsertOption member whose value is zero.
            return Insert(sql, default);
        }

        /// <summary>
        /// SQL INSERT entry into database (include primary key)
        /// </summary>
        /// <returns>The executed query</returns>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The composite key comes from the constructor, so the key columns are included in the
            // INSERT.
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// SQL SELECT entry from database
        /// </summary>
        [DebuggerStepThrough]
        public static RkMetricItemProfile? Select(ISql sql, int profileId, int metricItemId)
        {
            Tuple<int, int> key = new Tuple<int, int>(profileId, metricItemId);
            // The single-object id parameter is why the two key parts travel as a Tuple.
            // SelectInjected unpacks them in this same order: profile first, metric item second.
            return RepoSingleton.Instance.InjectSelect(SelectInjected, sql, key, false);
        }

        private static RkMetricItemProfile? SelectInjected(ISql sql, object id, bool useCache)
        {
            Tuple<int, int> tup = (Tuple<int, int>)id;  // PK profile_id AND metric_item_id
            // Both key parts go through Esc before they are spliced into the WHERE text.
            string where = "profile_id = " + sql.Esc(tup.Item1) + " AND metric_item_id = " + sql.Esc(tup.Item2);
            return SelectList(sql, where).FirstOrDefault();
        }

        /// <summary>
        /// SQL SELECT list based on constraint, null means get all.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="where">constraint</param>
        /// <returns>A List of objects</returns>
        [DebuggerStepThrough]
        public static List<RkMetricItemProfile> SelectList(ISql sql, string? where = null)
        {
            // ToList hands the caller a list of its own.
            return RepoSingleton.Instance.InjectSelectList(SelectListInjected, sql, where, false).ToList();
        }

        private static List<RkMetricItemProfile> SelectListInjected(ISql sql, string? where, bool addToCache)
        {
            List<RkMetricItemProfile> objList = new List<RkMetricItemProfile>();

            string query = "SELECT profile_id, metric_item_id, code, points, illegal, in_use, life_time, mitigation_action, mitigation_points, mitigation_percent, created, updated FROM rk_metric_item_profile";
            // where is appended verbatim after WHERE, so any values inside it must already be
            // escaped. A null or empty where returns every row.
            if (!string.IsNullOrEmpty(where)) {
                query = query + " WHERE " + where;
            }

            int col = 0;
            using (var reader = sql.Exec(query)) {
                while (reader.Read()) {
                    // col restarts at zero for each row. C# evaluates the arguments left to right,
                    // so col++ walks the SELECT list in order. Any change to the column list has
                    // to be made in the SELECT and in this constructor call together.
                    col = 0;
                    var obj = new RkMetricItemProfile(reader.GetInt32(col++), reader.GetInt32(col++), reader.GetString(col++), reader.GetDecimal(col++), reader.GetBoolean(col++), reader.GetBoolean(col++), reader.GetStringN(col++), reader.GetString(col++), reader.GetDecimalN(col++), reader.GetDecimalN(col++), reader.GetDateTime(col++), reader.GetDateTime(col++));
                    objList.Add(obj);
                }
            }
            return objList;
        }

        /// <summary>
        /// SQL INSERT of many entries, split into several queries when long
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<RkMetricItemProfile> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = default)
        {
            // A null or empty sequence returns without sending any query.
            if (items == null || items.Count() == 0) {
                return;
            }

            StringBuilder query = new StringBuilder();
            foreach (RkMetricItemProfile item in items) {
                // Each batch starts with the INSERT header built from its own first item. Later
                // rows in the batch are appended as comma-separated value tuples.
                if (query.Length == 0) {
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                } else {
                    query.Append(", ");
                }
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The length is checked after a row is appended, so a batch can exceed the limit
                // by one row before it is sent. Example: at 1,047,500 characters, a 100-character
                // row brings it to 1,047,600, which is over 1,047,552 and is flushed.
                if (query.Length > MaxBulkQueryLength) {
                    sql.ExecNon(query);
                    // Emptying the builder makes the next item start a fresh header.
                    query.Length = 0;
                }
            }
            // Sends the last partial batch. It is skipped when the final row has just triggered a
            // flush.
            if (query.Length > 0) {
                sql.ExecNon(query);
            }
        }
        #endregion SQL Functions ------------------------------------------------
    }
}
