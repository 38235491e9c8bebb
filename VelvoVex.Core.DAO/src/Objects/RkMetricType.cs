using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Object for table rk_metric_type
    /// </summary>
    [SqlName("rk_metric_type")]
    public class RkMetricType
    {
        /// <summary>
        /// PRIMARY KEY
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        [SqlName("service")]
        public string Service { get; set; }

        [SqlName("descript")]
        public string Descript { get; set; }

        [SqlName("default_weight")]
        public decimal DefaultWeight { get; set; }

        [SqlName("life_time")]
        public string LifeTime { get; set; }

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
        /// Source type as stored in the database
        /// </summary>
        [SqlName("source_type")]
        public string _sourceType
        {
            // source_type is stored as the Description text. The getter and setter convert between
            // that text and SourceType.
            get { return EnumExtension.GetEnumDescription(SourceType); }
            set { SourceType = (ESourceType)EnumExtension.Parse(typeof(ESourceType), value); }
        }

        /// <summary>
        /// Source type
        /// </summary>
        public ESourceType SourceType { get; set; }

        /// <summary>
        /// String representation
        /// </summary>
        /// <returns>This objects string</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkMetricType Id='{Id}' Service='{this.Service}' Descript='{Descript}' DefaultWeight='{DefaultWeight}' LifeTime='{LifeTime}' SourceType='{SourceType}' ]";
        }

        /// <summary>
        /// Empty public constructor
        /// </summary>
        public RkMetricType() { }

        /// <summary>
        /// Constructor with primary key only
        /// </summary>
        public RkMetricType(int id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Normal constructor
        /// </summary>
        public RkMetricType(int id, string service, string descript, decimal defaultWeight, string lifeTime, DateTime created, DateTime updated, string sourceType)
        {
            this.Id = id;
            this.Service = service;
            this.Descript = descript;
            this.DefaultWeight = defaultWeight;
            this.LifeTime = lifeTime;
            this.Created = created;
            this.Updated = updated;
            // Assigned through _sourceType so that the stored text is parsed into SourceType.
            this._sourceType = sourceType;
        }

        #region SQL Functions ------------------------------------------------------

        /// <summary>
        /// SQL UPDATE for this primary key
        /// </summary>
        /// <returns>The executed query</returns>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// SQL INSERT entry into database (exclude primary key), Id takes the new value
        /// </summary>
        /// <returns>The executed query</returns>
        public string Insert(ISql sql)
        {
            // The key is left out so the database assigns it. Id is then taken from LastInsertID
            // and cast to int.
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false);
            sql.ExecNon(query);
            // Read straight after the insert on the same ISql, so that it refers to this row.
            Id = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// SQL SELECT entry from database
        /// </summary>
        public static RkMetricType? Select(ISql sql, int id)
        {
            // An int formats to digits only, so it is spliced without Esc. No matching row gives
            // null.
            string where = "id = " + id.ToString();
            List<RkMetricType> list = SelectList(sql, where);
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
        public static List<RkMetricType> SelectList(ISql sql, string? where = null)
        {
            List<RkMetricType> objList = new List<RkMetricType>();

            string query = "SELECT id, service, descript, default_weight, life_time, created, updated, source_type FROM rk_metric_type";
            if (!string.IsNullOrEmpty(where)) {
                // where is appended verbatim after WHERE. A null or empty where returns every row.
                query = query + " WHERE " + where;
            }

            int col = 0;
            using (var reader = sql.Exec(query)) {
                while (reader.Read()) {
                    // col restarts per row. The argument order must match the SELECT list, with
                    // created and updated placed before source_type.
                    col = 0;
                    var obj = new RkMetricType(reader.GetInt32(col++), reader.GetString(col++), reader.GetString(col++), reader.GetDecimal(col++), reader.GetString(col++), reader.GetDateTime(col++), reader.GetDateTime(col++), reader.GetString(col++));
                    objList.Add(obj);
                }
            }
            return objList;
        }

        /// <summary>
        /// Ids of the metric items of this type
        /// </summary>
        public List<int> GetItems(ISql sqlMain)
        {
            List<int> items = new List<int>();
            // Uses the current Id. On an object built by the empty constructor, Id is 0 until
            // Insert has run.
            string query = "SELECT id FROM rk_metric_item WHERE metric_type = " + Id.ToString();
            using (var reader = sqlMain.Exec(query)) {
                while (reader.Read()) {
                    items.Add(reader.GetInt32(0));
                }
            }
            return items;
        }
        #endregion SQL Functions ------------------------------------------------

        /// <summary>
        /// Source of the metric
        /// </summary>
        public enum ESourceType
        {
            /// <summary>
            /// The @ prefix lets the C# keyword event be used as a member name. The stored text is
            /// the Description value.
            /// </summary>
            [Description("event")]
            @event,
            [Description("day_survey")]
            daySurvey,
        }
    }
}
