using MySqlConnector;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
#pragma warning disable CS1591
    /// <summary>
    /// Class to manage table im_apache_restart_log.<br/>
    /// </summary>
    [SqlName("im_apache_restart_log")]
    public class ImApacheRestartLog : IDbCrud // TBL: im_apache_restart_log
    {
        /// <summary>
        /// Property for table column id.<br/>
        /// Primary Key (PK)<br/>
        /// Important Primary or Unique Key<br/>
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        /// <summary>
        /// Property for table column t.<br/>
        /// </summary>
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }

        /// <summary>
        /// Property for table column server_name.<br/>
        /// </summary>
        [SqlName("server_name")]
        public string ServerName { get; private set; }

        /// <summary>
        /// Property for table column restart_trigger.<br/>
        /// </summary>
        [SqlName("restart_trigger")]
        public string _restartTrigger { get { return RestartTrigger.GetEnumDescription(); } set { RestartTrigger = (ERestartTrigger)EnumExtension.Parse(typeof(ERestartTrigger), value); } }

        /// <summary>
        /// The Description strings are the values stored in restart_trigger and parsed back by
        /// _restartTrigger. Renaming a description changes what gets written and stops existing
        /// rows from matching.
        /// </summary>
        public enum ERestartTrigger { [Description("named")] named, [Description("auto")] auto }

        /// <summary>
        /// This is the typed value used in code. The query builder sees only the SqlName-mapped
        /// string property _restartTrigger.
        /// </summary>
        public ERestartTrigger RestartTrigger { get; private set; }

        /// <summary>
        /// Property for table column run_from_server.<br/>
        /// </summary>
        [SqlName("run_from_server")]
        public string RunFromServer { get; private set; }

        /// <summary>
        /// Property for table column run_from_cwd.<br/>
        /// </summary>
        [SqlName("run_from_cwd")]
        public string RunFromCwd { get; private set; }

        /// <summary>
        /// Property for table column seconds_to_restart.<br/>
        /// </summary>
        [SqlName("seconds_to_restart")]
        public decimal? SecondsToRestart { get; set; }

        /// <summary>
        /// Property for table column success.<br/>
        /// </summary>
        [SqlName("success")]
        public bool Success { get; set; }

        /// <summary>
        /// ToString is overriden to provide useful debugging information.
        /// </summary>
        /// <returns>A string of the most useful information about this data instance.</returns>
        public override string ToString()
        {
            return $"[ImApacheRestartLog Id='{Id}' ServerName='{ServerName}' RestartTrigger='{RestartTrigger}' RunFromServer='{RunFromServer}' RunFromCwd='{RunFromCwd}' SecondsToRestart='{SecondsToRestart}' Success='{Success}' ]";
        }
        /// <summary>
        /// ToString for the Primary Key are overriden to provide useful debugging information.
        /// </summary>
        /// <returns>A string of the PK information about this data instance.</returns>
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Constructor for ImApacheRestartLog class.
        /// </summary>
        public ImApacheRestartLog(string serverName, ERestartTrigger restartTrigger, string runFromServer, string runFromCwd, decimal? secondsToRestart, bool success)
        {
            // Id and T stay at their defaults here. Insert fills Id from LastInsertID, and T is
            // not insertable.
            this.ServerName = serverName;
            this.RestartTrigger = restartTrigger;
            this.RunFromServer = runFromServer;
            this.RunFromCwd = runFromCwd;
            this.SecondsToRestart = secondsToRestart;
            this.Success = success;
        }

        /// <summary>
        /// Full constructor for ImApacheRestartLog class.
        /// </summary>
        private ImApacheRestartLog(int id, DateTime t, string serverName, string restartTrigger, string runFromServer, string runFromCwd, decimal? secondsToRestart, bool success)
        {
            this.Id = id;
            this.T = t;
            this.ServerName = serverName;
            // Assigning through _restartTrigger parses the stored string into RestartTrigger.
            this._restartTrigger = restartTrigger;
            this.RunFromServer = runFromServer;
            this.RunFromCwd = runFromCwd;
            this.SecondsToRestart = secondsToRestart;
            this.Success = success;
        }

        /// <summary>
        /// Attempt to perform a standard update on the database for this record.
        /// </summary>
        /// <param name="sql">An open sql connection to execute this DAO against.</param>
        /// <returns>The sql query executed.</returns>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this)!;
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Attempt to perform a standard insert on the database for this record.
        /// </summary>
        /// <returns>The sql query executed.</returns>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        /// <summary>
        /// Attempt to perform a standard insert on the database for this record.
        /// </summary>
        /// <returns>The sql query executed.</returns>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string q = SqlAtt.GetInsertQuery(this,false,insertOption)!; // VariableCanInsert Applied
            sql.ExecNon(q);
            // LastInsertID is read straight after the insert on the same ISql, so Id reflects the
            // row just written.
            this.Id = (int)sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// Attempt to select this element in the database and return a single element list of ImApacheRestartLog.
        /// </summary>
        public static ImApacheRestartLog? Select(ISql sql, int id)
        {
            // Matches on the primary key and returns the first row, or null when there is none.
            string where = $"id = " + sql.Esc(id);
            List<ImApacheRestartLog> l = SelectList(sql, where);
            if (l.Count == 0) { return null; }
            return l[0];
        }

        /// <summary>
        /// Attempt to select a list of ImApacheRestartLog records.
        /// </summary>
        public static List<ImApacheRestartLog> SelectList(ISql sql, string? where = null)
        {
            List<ImApacheRestartLog> l = new List<ImApacheRestartLog>();
            string q = "SELECT id, t, server_name, restart_trigger, run_from_server, run_from_cwd, seconds_to_restart, success FROM im_apache_restart_log";
            // The where text is appended unchanged, so any values in it must be escaped by the
            // caller.
            if (!string.IsNullOrEmpty(where)) { q += " WHERE " + where; }
            int col = 0;
            using (var r = sql.Exec(q))
            {
                while(r.Read())
                {
                    col = 0;
                    // The reads follow the SELECT column order and the private constructor's
                    // parameter order. restart_trigger is read as text and parsed in the
                    // constructor, and seconds_to_restart may be null.
                    ImApacheRestartLog rec = new ImApacheRestartLog(r.GetInt32(col++), r.GetDateTime(col++), r.GetString(col++), r.GetString(col++), r.GetString(col++), r.GetString(col++), r.GetDecimalN(col++), r.GetBoolean(col++));
                    l.Add(rec);
                }
            }
            return l;
        }

        /// <summary>
        /// Attempt to perform a bulk insert on the database for an IEnumberable collection of ImApacheRestartLog records.
        /// </summary>
        /// <param name="items">An IEnumerable collection of ImApacheRestartLog Objects.</param>
        /// <param name="includePrimaryKey">True will Include Primary Key Column Name(s) in query, False will not.</param>
        /// <param name="insertOption">Insert Option influences if the header uses INSERT, INSERT IGNORE or REPLACE INTO</param>
        public static void BulkInsert(ISql sql, IEnumerable<ImApacheRestartLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // A null or empty collection returns without running any query. items.Count() and the
            // foreach each enumerate the sequence, so a lazily built sequence is evaluated twice.
            if(items == null || items.Count() == 0) { return; }
            var sb = new StringBuilder();
            foreach(var item in items)
            {
                // The header is added only when the builder is empty, which is for the first item
                // and for the first item after each flush. This makes every batch sent a complete
                // INSERT statement.
                if(sb.Length == 0) { sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption)); }
                else { sb.Append(", "); }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Flushes once the text passes 1047552 characters (1024 × 1023, which is 1 MiB
                // less 1 KiB). The check runs after a row is appended, so a batch can pass the
                // threshold by up to one row.
                if(sb.Length > 1047552) { sql.ExecNon(sb); sb.Length = 0; }
            }
            // Sends the last partial batch, if there is one.
            if(sb.Length > 0) { sql.ExecNon(sb); }
        }
    } // End of Class ImApacheRestartLog
#pragma warning restore CS1591
} // End of Namespace
