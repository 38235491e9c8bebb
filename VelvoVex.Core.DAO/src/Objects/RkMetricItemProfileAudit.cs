/*
 * Turns rows of rk_metric_item_profile_audit into objects that can be read but not written back.
 * Each row holds an id, a change time, a kind of change and a copy of the metric item profile
 * columns. SelectList builds the query with an optional raw WHERE text, reads the columns by
 * position and hands each row to the private constructor. Select adds an escaped id filter and
 * returns the first match or null. Update and Insert always throw. The two enum columns travel as
 * description text through the underscore-prefixed properties.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Object for read-only table rk_metric_item_profile_audit
    /// </summary>
    [SqlName("rk_metric_item_profile_audit")]
    public class RkMetricItemProfileAudit : IDbCrud
    {
        /// <summary>
        /// PRIMARY KEY
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        /// <summary>
        /// Time of change
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }

        /// <summary>
        /// Kind of change as stored in the database
        /// </summary>
        [SqlName("dml")]
        public string _dml
        {
            // Gives the Description text of Dml, so EDml.update becomes "update", the form the dml
            // column holds.
            get { return EnumExtension.GetEnumDescription(Dml); }
            // Parses the column text back into EDml, which lets the constructor assign the raw
            // string it read.
            set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
        }

        /// <summary>
        /// Kind of change
        /// </summary>
        public EDml Dml { get; private set; }

        [SqlName("profile_id")]
        public int ProfileId { get; private set; }

        [SqlName("metric_item_id")]
        public int MetricItemId { get; private set; }

        [SqlName("code")]
        public string Code { get; private set; }

        [SqlName("points")]
        public decimal Points { get; private set; }

        [SqlName("illegal")]
        public bool Illegal { get; private set; }

        [SqlName("in_use")]
        public bool InUse { get; private set; }

        /// <summary>
        /// May be null because SelectList reads it with GetStringN. It is the only copied column
        /// here with a public setter.
        /// </summary>
        [SqlName("life_time")]
        public string? LifeTime { get; set; }

        /// <summary>
        /// Mitigation action as stored in the database
        /// </summary>
        [SqlName("mitigation_action")]
        public string _mitigationAction
        {
            // Gives the Description text of MitigationAction, the form stored in the
            // mitigation_action column.
            get { return EnumExtension.GetEnumDescription(MitigationAction); }
            set { MitigationAction = (EMitigationAction)EnumExtension.Parse(typeof(EMitigationAction), value); }
        }

        /// <summary>
        /// Mitigation action
        /// </summary>
        public EMitigationAction MitigationAction { get; private set; }

        [SqlName("mitigation_points")]
        public decimal? MitigationPoints { get; private set; }

        [SqlName("mitigation_percent")]
        public decimal? MitigationPercent { get; private set; }

        /// <summary>
        /// String representation
        /// </summary>
        /// <returns>This objects string</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Only T goes through MyDt. Every other value uses its default string formatting.
            return $"[RkMetricItemProfileAudit Id='{Id}' Dml='{Dml}' T='{T.MyDt()}' ProfileId='{ProfileId}' MetricItemId='{MetricItemId}' Code='{Code}' Points='{Points}' Illegal='{Illegal}' InUse='{InUse}' LifeTime='{LifeTime}' MitigationAction='{MitigationAction}' MitigationPoints='{MitigationPoints}' MitigationPercent='{MitigationPercent}' ]";
        }

        /// <summary>
        /// Primary key as string
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Constructor from a database row
        /// </summary>
        [DebuggerStepThrough]
        private RkMetricItemProfileAudit(int id, DateTime t, string dml, int profileId, int metricItemId, string code, decimal points, bool illegal, bool inUse, string? lifeTime, string mitigationAction, decimal? mitigationPoints, decimal? mitigationPercent)
        {
            this.Id = id;
            this.T = t;
            // Going through _dml parses the text into Dml instead of storing the string.
            this._dml = dml;
            this.ProfileId = profileId;
            this.MetricItemId = metricItemId;
            this.Code = code;
            this.Points = points;
            this.Illegal = illegal;
            this.InUse = inUse;
            this.LifeTime = lifeTime;
            // Going through _mitigationAction parses the stored text into MitigationAction in the
            // same way.
            this._mitigationAction = mitigationAction;
            this.MitigationPoints = mitigationPoints;
            this.MitigationPercent = mitigationPercent;
        }

        #region SQL Functions ------------------------------------------------------

        /// <summary>
        /// Not allowed, the table is read-only
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Throws a plain Exception, so code that calls Update through IDbCrud must not pass
            // this type.
            throw new Exception("Cannot UPDATE, this table is read-only.");
        }

        /// <summary>
        /// Not allowed, the table is read-only
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Throws for the same reason as Update. There is no insert path for this table.
            throw new Exception("Cannot INSERT, this table is read-only.");
        }

        /// <summary>
        /// SQL SELECT entry from database
        /// </summary>
        [DebuggerStepThrough]
        public static RkMetricItemProfileAudit? Select(ISql sql, int id)
        {
            // The id passes through sql.Esc before it is joined into the WHERE text.
            string where = "id = " + sql.Esc(id);
            List<RkMetricItemProfileAudit> list = SelectList(sql, where);
            // No row gives null. If the query returned several rows, only the first would be used.
            if (list.Count == 0) {
                return null;
            }
            return list[0];
        }

        /// <summary>
        /// SQL SELECT list based on constraint, null means get all.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="where">constraint</param>
        /// <returns>A List of objects</returns>
        [DebuggerStepThrough]
        public static List<RkMetricItemProfileAudit> SelectList(ISql sql, string? where = null)
        {
            List<RkMetricItemProfileAudit> objList = new List<RkMetricItemProfileAudit>();

            // The column order must match the constructor's parameter order, because each row is
            // read by index, from id at 0 to mitigation_percent at 12.
            string query = "SELECT id, t, dml, profile_id, metric_item_id, code, points, illegal, in_use, life_time, mitigation_action, mitigation_points, mitigation_percent FROM rk_metric_item_profile_audit";
            // A null or empty where leaves out the WHERE clause, and every row of the table comes
            // back.
            if (!string.IsNullOrEmpty(where)) {
                query = query + " WHERE " + where;
            }

            int col = 0;
            using (var reader = sql.Exec(query)) {
                while (reader.Read()) {
                    // col is reset for each row so that reading starts again at column 0.
                    col = 0;
                    // Only life_time and the two mitigation numbers use the N readers that allow
                    // NULL. The other columns are read as if they are never NULL.
                    var obj = new RkMetricItemProfileAudit(reader.GetInt32(col++), reader.GetDateTime(col++), reader.GetString(col++), reader.GetInt32(col++), reader.GetInt32(col++), reader.GetString(col++), reader.GetDecimal(col++), reader.GetBoolean(col++), reader.GetBoolean(col++), reader.GetStringN(col++), reader.GetString(col++), reader.GetDecimalN(col++), reader.GetDecimalN(col++));
                    objList.Add(obj);
                }
            }
            return objList;
        }
        #endregion SQL Functions ------------------------------------------------

        /// <summary>
        /// Kind of change recorded
        /// </summary>
        public enum EDml
        {
            /// <summary>
            /// The Description texts must match the values stored in the dml column, because
            /// parsing and writing both go through them.
            /// </summary>
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete,
        }
    }
}
