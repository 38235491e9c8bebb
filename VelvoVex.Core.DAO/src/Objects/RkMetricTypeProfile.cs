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
    /// Object for table rk_metric_type_profile
    /// </summary>
    [SqlName("rk_metric_type_profile")]
    public class RkMetricTypeProfile
    {
        /// <summary>
        /// PRIMARY KEY, set by constructor
        /// </summary>
        [SqlName("profile_id", PrimaryKey: true)]
        public int ProfileId {get; private set;}

        /// <summary>
        /// PRIMARY KEY, set by constructor
        /// </summary>
        [SqlName("metric_type_id", PrimaryKey: true)]
        public int MetricTypeId {get; private set;}

        /// <summary>
        /// In use
        /// </summary>
        [SqlName("in_use")]
        public bool InUse { get; set; }

        /// <summary>
        /// Weight
        /// </summary>
        [SqlName("weight")]
        public decimal Weight { get; set; }

        /// <summary>
        /// Life time
        /// </summary>
        [SqlName("life_time")]
        public string LifeTime { get; set; }

        /// <summary>
        /// String representation
        /// </summary>
        ///
        /// <returns>This objects string</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Weight is printed with three decimals, for example 1.5 as 1.500. Only the text is
            // formatted; the stored value is unchanged.
            return $"[RkMetricTypeProfile profile='{ProfileId}' type='{MetricTypeId}' in_use='{InUse}' weight='{Weight:0.000}' life='{LifeTime}' ]";
        }

        /// <summary>
        /// For selecting to check if exists
        /// </summary>
        public RkMetricTypeProfile(int profileId, int metricTypeId)
        {
            // Key-only object. SelectInjected passes one of these to GetSelectQuery and
            // PopulateSingle.
            this.ProfileId = profileId;
            this.MetricTypeId = metricTypeId;
        }

        /// <summary>
        /// Empty public constructor
        /// </summary>
        public RkMetricTypeProfile() { }

        /// <summary>
        /// Normal constructor
        /// </summary>
        private RkMetricTypeProfile(int profileId, int metricTypeId, bool inUse, decimal weight, string lifeTime)
        {
            this.ProfileId = profileId;
            this.MetricTypeId = metricTypeId;
            this.InUse = inUse;
            this.Weight = weight;
            this.LifeTime = lifeTime;
        }

        #region SQL Functions ------------------------------------------------------

        /// <summary>
        /// SQL UPDATE for this primary key
        /// </summary>
        public void Update(ISql sqlPar)
        {
            // UPDATE rk_metric_type_profile SET (exclude primary key)
            string query = SqlAtt.GetUpdateQuery(this);
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// SQL INSERT entry into database
        /// </summary>
        /// <param name="sqlPar"></param>
        public void Insert(ISql sqlPar)
        {
            // INSERT INTO rk_metric_type_profile (include primary key)
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// SQL SELECT entry into database
        /// </summary>
        public static RkMetricTypeProfile? Select(ISql sqlPar, int profileId, int metricTypeId)
        {
            // The Tuple order must stay profile first, then metric type, because SelectInjected
            // unpacks it as Item1 and Item2.
            return RepoSingleton.Instance.InjectSelect(SelectInjected, sqlPar, new Tuple<int, int>(profileId, metricTypeId), false);
        }

        /// <summary>
        /// SQL SELECT list based on constraint, null means get all.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="where">constraint</param>
        /// <alters>None</alters>
        /// <returns>A List of objects</returns>
        public static List<RkMetricTypeProfile> SelectList(ISql sqlPar, string? where = null)
        {
            return RepoSingleton.Instance.InjectSelectList(SelectListInjected, sqlPar, where, false).ToList();
        }

        private static RkMetricTypeProfile? SelectInjected(ISql sqlPar, object id, bool useCache)
        {
            Tuple<int, int> tup = (Tuple<int, int>)id;  // PK profile_id AND metric_type_id
            // This object carries only the key into GetSelectQuery. PopulateSingle then fills it
            // from the reader, and null is returned when PopulateSingle reports false.
            var obj = new RkMetricTypeProfile(tup.Item1, tup.Item2);

            string sqlQuery = SqlAtt.GetSelectQuery(obj);
            // The using declaration keeps the reader open until the method returns, which is after
            // PopulateSingle has read it.
            using var reader = sqlPar.Exec(sqlQuery);

            if (SqlAtt.PopulateSingle(obj, reader))
                 return obj;
            else return null;
        }

        private static List<RkMetricTypeProfile> SelectListInjected(ISql sqlPar, string? where, bool addToCache)
        {
            List<RkMetricTypeProfile> objList = new List<RkMetricTypeProfile>();

            // (1) query
            string query = "SELECT profile_id, metric_type_id, in_use, weight, life_time FROM " + "rk_metric_type_profile";
            // where is appended verbatim after WHERE, so any values inside it must already be
            // escaped. A null or empty where returns every row.
            if (!string.IsNullOrEmpty(where)) {
                query = query + " WHERE " + where;
            }

            // (2) db result
            using var resultReader = sqlPar.Exec(query);

            // (3) read contents of result
            while (resultReader.Read()) {
                // columns for 1 grid, (profile_id, metric_type_id, in_use, weight, life_time)
                var obj = new RkMetricTypeProfile(resultReader.GetInt32(0), resultReader.GetInt32(1), resultReader.GetBoolean(2), resultReader.GetDecimal(3), resultReader.GetString(4));
                // The reader ordinals 0 to 4 above are fixed and must follow the SELECT column
                // order.
                objList.Add(obj);
            }

            return objList;
        }
        #endregion SQL Functions ------------------------------------------------
    }
}
