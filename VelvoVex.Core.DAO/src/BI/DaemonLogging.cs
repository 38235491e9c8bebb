/*
 * Records a daemon's heartbeat in the daemon_processing table and flags daemons that have gone
 * quiet. DaemonLogging.WriteLog checks argument lengths and hands over to
 * DaemonProcessing.WriteLog, which finds or inserts the row for the daemon, entity and process,
 * refreshes it, and then sweeps every row in the table. A row whose age since t_last exceeds its
 * seconds_to_fail is set stale and copied to daemon_processing_audit, and a stale row that reports
 * in again is reset and audited too. All diagnostics go through DaemonLogging.log, which prints
 * only when LogToConsole is set.
 */
using System;
using System.Diagnostics;
using VelvoVex.Data.DataClients.MySqlConnector;
//----------------------------------------------------------------------------------------------------------------------
// Daemon-Process-Logging. Used in stages of development, live preview, and live, to ensure
// Daemons are working.
//----------------------------------------------------------------------------------------------------------------------
namespace VelvoVex.Core.DAO.BI
{
    //------------------------------------------------------------------------------------------------------------------
    //
    //  DaemonLogging. For creation of an entry in daemon_processing.
    //
    //------------------------------------------------------------------------------------------------------------------
    public static class DaemonLogging
    {
        //--------------------------------------------------------------------------------------------------------------
        //
        // DaemonLogging members.
        //
        // - Controls.
        //
        public static bool ReportTimings = false;
        /// <summary>
        /// Gates every diagnostic line from both classes, including the full SQL text of each
        /// heartbeat UPDATE; when false, log returns before formatting anything.
        /// </summary>
        public static bool LogToConsole = false;
        //
        // - State
        //
        private static Process _process = Process.GetCurrentProcess();
        //--------------------------------------------------------------------------------------------------------------
        //
        // DaemonLogging public interface.
        //
        // - Daemon startup
        public static void WriteLog(Sql sqlNdb, string daemonName, string entityName, string processName, string version)
        {

            // Length checks run before any database work, so a rejected name leaves the table
            // untouched; a null name throws NullReferenceException here rather than the message
            // shown.
            if (entityName.Length > 20)
                throw new Exception("Parameter 'entityName' must be 20 or less characters.");

            if (daemonName.Length > 50)
                throw new Exception("Parameter 'daemonname' must be 50 or less characters.");

            if (processName.Length > 50)
                throw new Exception("Parameter 'processName' must be 50 or less characters.");

            log("NDB Connected");

            DaemonProcessing.WriteLog(sqlNdb, daemonName, entityName, processName, version);
        }
        //--------------------------------------------------------------------------------------------------------------
        //
        // WriteLog formating
        [DebuggerStepThrough]
        public static void log(string format, params object[] args)
        {
            if (LogToConsole == false)
            {
                return;
            }


            // The caller's text is spliced into the prefix first, and Console.WriteLine fills its
            // placeholders afterwards. So log("Item={0}", 5) prints the local time stamp, then "|
            // DAEMON-LOGGING |", then "Item=5".
            format = string.Format("{0} | DAEMON-LOGGING | {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), format);
            Console.WriteLine(format, args);
        }
    }
    //
    // Instance of database DaemonProcessing.
    internal class DaemonProcessing
    {
        //--------------------------------------------------------------------------------------------------------------
        //
        // DaemonProcessing members.
        //
        // - Properties
        //
        public int Id { get; private set; }

        /// <summary>
        /// Stale value as read when the row was found, before this run's update; Update uses it to
        /// decide whether to audit the row's recovery.
        /// </summary>
        public bool Stale { get; private set; }

        public string Daemon { get; private set; }

        public string EntityName { get; private set; }

        public string ProcessName { get; private set; }
        //
        // - Construction
        //
        public DaemonProcessing(int id, bool stale, string daemon, string entity, string processName)
        {
            Id = id;
            Stale = stale;
            Daemon = daemon;
            EntityName = entity;
            ProcessName = processName;
        }
        //
        // - Presentation
        //
        public override string ToString()
        {
            return string.Format("[DaemonProcessing id='{0}' stale='{1}' daemon='{2}' entity='{3}' process='{4}' ]", Id, Stale, Daemon, EntityName, ProcessName);
        }
        //--------------------------------------------------------------------------------------------------------------
        //
        // Daemon Process Logging public interface.
        //
        // - Daemon startup
        internal static void WriteLog(Sql sqlNdb, string daemon, string entityName, string process, string version)
        {
            // The row must exist before Update can target its id. The sweep runs after Update has
            // set this daemon's t_last to NOW(), so the calling daemon's own row has an age near
            // zero when it is checked.
            DaemonProcessing id = CheckLogExists(sqlNdb, daemon, entityName, process, Environment.UserName);
            Update(sqlNdb, daemon, entityName, process, Environment.UserName, id, version);
            CheckForStale(sqlNdb);
        }
        //--------------------------------------------------------------------------------------------------------------
        //
        // Daemon Process private implentation.
        //
        // - Old/new record check.
        private static DaemonProcessing CheckLogExists(Sql sqlNdb, string daemon, string entityName, string process, string user)
        {
            string sql;
            // A row is matched by daemon, comp_code and process only, not by user, so the same
            // daemon run by another user updates the same row; only the first matching row is
            // used.
            sql = "SELECT id, stale FROM daemon_processing WHERE daemon = " + Sql.esc(daemon) + " AND comp_code = " + Sql.esc(entityName) + " AND process = " + Sql.esc(process);
            using (var rs = sqlNdb.Exec(sql))
            {
                if (rs.Read())
                {
                    return new DaemonProcessing(rs.GetInt32(0), rs.GetBoolean(1), daemon, entityName, process);
                }
            }

            var mu = BI.Objects.MemoryUse.GetMemoryUse();

            // A new row starts with t_last = NOW() and stale FALSE, and a missing build time is
            // written as SQL NULL; the version column is left to Update, which runs straight
            // after.
            sql = "INSERT INTO daemon_processing (daemon, comp_code, process, t_last, stale, server_name, server_pid, bytes_memory_vir, bytes_memory_rss, user_name, t_start, t_build) VALUES " +
                                          "(" + Sql.esc(daemon) + "," + Sql.esc(entityName) + "," + Sql.esc(process) + ",NOW()," + "FALSE" + "," + Sql.esc(Helpers.Environ.ServerName) + "," + Helpers.Environ.ProcessId.ToString() + "," + mu.TotalBytes.ToString() + "," + mu.ResidentBytes.ToString() + "," + Sql.esc(user) + "," + Sql.esc(Helpers.Environ.StartTime.ToUniversalTime()) + "," + (!Helpers.Environ.BuildTime.HasValue ? "NULL" : Sql.esc(Helpers.Environ.BuildTime.Value.ToUniversalTime())) + ")"
                                          ;
            sqlNdb.ExecNon(sql);

            // The new row has never been stale, so Update writes no audit record for it.
            return new DaemonProcessing((int)sqlNdb.LastInsertID, false, daemon, entityName, process);
        }
        //
        //
        private static void CheckForStale(Sql sqlNdb)
        {
            // Ids are collected while reading and changed only after the reader's using block has
            // closed, so the UPDATE and audit statements never run while the result set is still
            // open.
            var lWriteAudit = new System.Collections.Generic.List<int>();
            // Age is worked out by the database from its own clock, and every row in the table is
            // checked, not just the caller's.
            string sql = "SELECT id, seconds_to_fail, UNIX_TIMESTAMP(NOW()) - UNIX_TIMESTAMP(t_last), stale FROM daemon_processing";
            using (var rs = sqlNdb.Exec(sql))
            {
                while (rs.Read())
                {
                    var id = rs.GetInt32(0);
                    var failSeconds = rs.GetInt32(1);
                    var ageSeconds = rs.GetInt32(2);
                    var staleFlag = rs.GetBoolean(3);

                    log("Item={0} Age={1} FailAt={2} Stale_Flag={3}", id, ageSeconds, failSeconds, staleFlag);

                    // The test is strictly greater: with seconds_to_fail 300, an age of 300 is
                    // still healthy and 301 queues the row. Rows already stale are not queued
                    // again, so each stale spell gets one audit record from this sweep.
                    if (ageSeconds > failSeconds)
                    {
                        if (staleFlag == false)
                        {
                            log("  => Set Stale=True");
                            lWriteAudit.Add(id);
                        }
                    }
                    else if (staleFlag == true)
                    {
                        // Only logged here; the flag goes back to FALSE when that daemon next
                        // reports in through Update.
                        log("  => Set Stale=False");
                    }
                }
            }

            foreach (int id in lWriteAudit)
            {
                sql = "UPDATE daemon_processing SET stale = TRUE WHERE id = " + id.ToString();
                log("  {0}", sql);
                sqlNdb.ExecNon(sql);
                WriteAudit(sqlNdb, id);
            }
        }
        //
        //
        private static void WriteAudit(Sql sqlNdb, int id)
        {
            // Copies the row's current state into daemon_processing_audit, and writes nothing if
            // the id no longer exists. The INSERT text is built while the reader is open and
            // executed after it is disposed.
            string sql = "SELECT id, stale, server_name, server_pid, t_last, bytes_memory_vir, bytes_memory_rss, ignore_at_night, seconds_to_fail, is_live, t_start FROM daemon_processing WHERE id = " + id.ToString();
            using (var rs = sqlNdb.Exec(sql))
            {
                if (rs.Read() == false)
                {
                    return;
                }

                sql = string.Format("INSERT INTO daemon_processing_audit (daemon_id, stale, server_name, server_pid, t_last, bytes_memory_vir, bytes_memory_rss, ignore_at_night, seconds_to_fail, is_live, t_start) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10})", Sql.esc(rs.GetInt32(0)), Sql.esc(rs.GetBoolean(1)), Sql.esc(rs.GetStringN(2)), Sql.esc(rs.GetInt32N(3)), Sql.esc(rs.GetDateTime(4)), Sql.esc(rs.GetInt64N(5)), Sql.esc(rs.GetInt64N(6)), Sql.esc(rs.GetBoolean(7)), Sql.esc(rs.GetInt32(8)), Sql.esc(rs.GetBoolean(9)), Sql.esc(rs.GetDateTimeN(10)));
            }

            sqlNdb.ExecNon(sql);
        }
        //
        // NOTE: Pass user because when the processes is a service, there currently is no known way of detecting the
        // 'current' user, only the user context service that runs as.
        private static void Update(Sql sqlNdb, string daemon, string compCode, string process, string user, DaemonProcessing id, string version)
        {
            var mu = BI.Objects.MemoryUse.GetMemoryUse();

            // Every heartbeat resets stale to FALSE and overwrites host, process id, memory, user,
            // start time, version and build time with this process's values.
            string sql = "UPDATE daemon_processing " +
                         "SET t_last = NOW(), stale = FALSE, " +
                         " server_name = " + Sql.esc(Helpers.Environ.ServerName) + ", " +
                         " server_pid = " + Helpers.Environ.ProcessId.ToString() + ", " +
                         " bytes_memory_vir = " + mu.TotalBytes.ToString() + ", " +
                         " bytes_memory_rss = " + mu.ResidentBytes.ToString() + ", " +
                         " user_name = " + Sql.esc(user) + ", " +
                         " t_start = " + Sql.esc(Helpers.Environ.StartTime.ToUniversalTime()) + ", " +
                         " version = " + Sql.esc(version) + ", " +
                         " t_build = " + (!Helpers.Environ.BuildTime.HasValue ? "NULL" : Sql.esc(Helpers.Environ.BuildTime.Value.ToUniversalTime())) +
                         " WHERE id = " + id.Id.ToString()
                         ;

            log(sql);

            // Errors whose message contains "Timeout" get up to three attempts, 10 seconds apart:
            // tries 1 and 2 sleep and loop, and a third timeout is rethrown, so at most 20 seconds
            // are spent waiting. Other errors are rethrown at once. WriteAudit sits inside the
            // try, so a timeout there repeats the UPDATE too.
            int iTries = 0;
            while (true) { 
                iTries++;
                try
                {
                    sqlNdb.ExecNon(sql);
                    // Only a row that was stale before this run is audited, which records its
                    // recovery with the stale flag now FALSE.
                    if (id.Stale)
                        WriteAudit(sqlNdb, id.Id);
                    break;
                }
                catch (Exception x)
                {
                    if (x.Message.Contains("Timeout")) {
                        if (iTries < 3) { 
                            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(10));
                            continue;
                        }
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Routes through DaemonLogging.log, so output follows the same LogToConsole switch.
        /// </summary>
        private static void log(string format, params object[] args)
        {
            DaemonLogging.log(format, args);
        }
        //--------------------------------------------------------------------------------------------------------------
    }
}
