/*
 * Maps rows of webfleet_comp, each holding a company code, account credentials, fetch flags and
 * run statistics. The public constructor builds a new record without RecId and Updated, Insert
 * writes it and stores the generated RecId, and Select and SelectList read rows back through a
 * private constructor in SELECT column order. Only the four run-statistic properties have public
 * setters, so a caller can change them on a loaded object and then call Update, which has SqlAtt
 * build the statement from the whole object.
 */
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("webfleet_comp")]
    public class WebfleetComp
    {

        [SqlName("rec_id", PrimaryKey: true)]
        public   int     RecId { get; private set; }

        [SqlName("comp_code")]
        public   string     CompCode { get; private set; }

        [SqlName("is_live")]
        public   bool     IsLive { get; private set; }

        [SqlName("wf_account")]
        public   string     WfAccount { get; private set; }

        [SqlName("wf_user")]
        public   string     WfUser { get; private set; }

        [SqlName("wf_pass")]
        public   string     WfPass { get; private set; }

        [SqlName("wf_api_key")]
        public   string     WfApiKey { get; private set; }

        [SqlName("get_lat_lon")]
        public   bool     GetLatLon { get; private set; }

        [SqlName("get_wtd")]
        public   bool     GetWtd { get; private set; }

        /// <summary>
        /// Public setter, like LastWtdCount, LastTermCount and TotalRuns below; every other
        /// property is set only by the constructors or by Insert.
        /// </summary>
        [SqlName("last_run")]
        public DateTime     LastRun { get; set; }

        [SqlName("last_wtd_count")]
        public int     LastWtdCount { get; set; }

        [SqlName("last_term_count")]
        public int     LastTermCount { get; set; }

        [SqlName("total_runs")]
        public int     TotalRuns { get; set; }

        /// <summary>
        /// Only the private row-reading constructor sets this; an object from the public
        /// constructor holds default(DateTime), DateTime.MinValue, until it is read back.
        /// </summary>
        [SqlName("updated")]
        public DateTime     Updated { get; private set; }

        /// <summary>
        /// WfPass and WfApiKey print as *** instead of their values; LastRun is formatted through
        /// MyDt.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return $"[WebfleetComp RecId='{RecId}' CompCode='{CompCode}' IsLive='{IsLive}' WfAccount='{WfAccount}' WfUser='{WfUser}' WfPass='***' " +
                   $"WfApiKey='***' GetLatLon='{GetLatLon}' GetWtd='{GetWtd}' LastRun='{LastRun.MyDt()}' " +
                   $"LastWtdCount='{LastWtdCount}' LastTermCount='{LastTermCount}' TotalRuns='{TotalRuns}' ]";
        }


		#region Constructors & Inialisers


        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this and the other marked members
        /// instead of into them. RecId stays 0 until Insert sets it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public  WebfleetComp( string     compCode,     bool     isLive,     string     wfAccount,     string     wfUser,     string     wfPass, 
                               string     wfApiKey, bool     getLatLon, bool     getWtd,     DateTime     lastRun, int     lastWtdCount,     int    lastTermCount, 
                              int totalRuns)
        {
            this.CompCode = compCode;
            this.IsLive = isLive;
            this.WfAccount = wfAccount;
            this.WfUser = wfUser;
            this.WfPass = wfPass;
            this.WfApiKey = wfApiKey;
            this.GetLatLon = getLatLon;
            this.GetWtd = getWtd;
            this.LastRun = lastRun;
            this.LastWtdCount = lastWtdCount;
            this.LastTermCount = lastTermCount;
            this.TotalRuns = totalRuns;
        }


        /// <summary>
        /// Parameter names repeat the property names, so this. is what reaches the properties; the
        /// parameter order matches the column order in SelectList.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private WebfleetComp(int RecId, string CompCode, bool IsLive, string WfAccount, string WfUser, string WfPass, 
                               string     WfApiKey, bool GetLatLon, bool GetWtd, DateTime LastRun, int     LastWtdCount,     int     LastTermCount, 
                              int     TotalRuns, DateTime Updated)
        {
            this.RecId = RecId;
            this.CompCode = CompCode;
            this.IsLive = IsLive;
            this.WfAccount = WfAccount;
            this.WfUser = WfUser;
            this.WfPass = WfPass;
            this.WfApiKey = WfApiKey;
            this.GetLatLon = GetLatLon;
            this.GetWtd = GetWtd;
            this.LastRun = LastRun;
            this.LastWtdCount = LastWtdCount;
            this.LastTermCount = LastTermCount;
            this.TotalRuns = TotalRuns;
            this.Updated = Updated;
        }


        #endregion  // Constructors & Inialisers


        #region ORM Tools


        /// <summary>
        /// Builds the UPDATE text from this object, runs it and returns the text; RecId carries the
        /// PrimaryKey mark in its SqlName attribute.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        /// <summary>
        /// Reads LastInsertID from the same ISql after executing and narrows it to int into RecId.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false);
            sql.ExecNon(query);
            RecId = (int)sql.LastInsertID;
            return query;
        }


        /// <summary>
        /// The id goes through sql.Esc before being joined into "rec_id = ..."; no match gives
        /// null, otherwise the first row.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static WebfleetComp Select(ISql sql, int recId)
        {
            string query = "rec_id = " + sql.Esc(recId);
            List<WebfleetComp> list = SelectList(sql, query);
            if (list.Count == 0)
            {
                return null;
            }

            return list[0];
        }


        /// <summary>
        /// where is raw SQL appended after WHERE; null or empty returns every row of the table.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<WebfleetComp> SelectList(ISql sql, string where=null)
        {
            var returnValue = new List<WebfleetComp>();


            string query = "SELECT rec_id, comp_code, is_live, wf_account, wf_user, wf_pass, wf_api_key, "+
                          "get_lat_lon, get_wtd, last_run, last_wtd_count, last_term_count, total_runs, "+
                          "updated FROM webfleet_comp";

            if (!String.IsNullOrEmpty(where))
                query += " WHERE " + where;

            // Reset to 0 for each row so every row starts reading at column 0.
            int index = 0;
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    index = 0;
                    // Fourteen reads in SELECT order ending with updated, all with the non-N
                    // readers.
                    var obj = new WebfleetComp(    reader.GetInt32(index++),    reader.GetString(index++),    reader.GetBoolean(index++),
                        reader.GetString(index++),    reader.GetString(index++),    reader.GetString(index++),    reader.GetString(index++),
                        reader.GetBoolean(index++),    reader.GetBoolean(index++),     reader.GetDateTime(index++),  reader.GetInt32(index++),
                        reader.GetInt32(index++),    reader.GetInt32(index++),    reader.GetDateTime(index++));
                    returnValue.Add(obj);
                }
            }

            return returnValue;
        }

        #endregion // ORM Tools

    }
}
