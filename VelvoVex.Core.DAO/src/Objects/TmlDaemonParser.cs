/*
 * Maps rows of tml_daemon_parser, looked up by port and name, to objects that record a parser's
 * progress. These hold counts, queue size, delay, thread state, running percentage and the last
 * heartbeat. Created and updated are filled by the database. Insert and Update generate SQL from
 * the SqlName attributes through SqlAtt. Select builds a port and name filter and returns the
 * first row of SelectList. SelectList reads the twelve columns by position into the full
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tml_daemon_parser", false, true, false, false, false)]
    public class TmlDaemonParser
    {
        // *** Fields *** \\

        [SqlName("port", true, true, false, false, false)]
        public int Port { get; set; }

        /// <summary>
        /// Together with Port, this is the value Select filters on.
        /// </summary>
        [SqlName("name", true, true, false, false, false)]
        public string Name { get; set; }

        [SqlName("items_processed", false, true, false, false, false)]
        public int ItemsProcessed { get; set; }

        /// <summary>
        /// Nullable so that a row without a heartbeat can be represented. SelectList reads it with
        /// GetDateTimeN.
        /// </summary>
        [SqlName("last_heartbeat", false, true, false, false, false)]
        public DateTime? LastHeartbeat { get; set; }

        [SqlName("delay_seconds", false, true, false, false, false)]
        public int DelaySeconds { get; set; }

        [SqlName("queue_size", false, true, false, false, false)]
        public int QueueSize { get; set; }

        [SqlName("thread_state", false, true, false, false, false)]
        public string ThreadState { get; set; }

        /// <summary>
        /// Read with GetDecimal, so the column must come back as a decimal type.
        /// </summary>
        [SqlName("running_percent", false, true, false, false, false)]
        public decimal RunningPercent { get; set; }

        [SqlName("kill_count", false, true, false, false, false)]
        public int KillCount { get; set; }

        [SqlName("except_count", false, true, false, false, false)]
        public int ExceptCount { get; set; }

        /// <summary>
        /// Set from the database on read. The shorter constructor leaves Created and Updated at the
        /// default DateTime.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }


        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[TmlDaemonParser Port='{0}' Name='{1}' ItemsProcessed='{2}' LastHeartbeat='{3}' DelaySeconds='{4}' QueueSize='{5}' ThreadState='{6}' RunningPercent='{7}' KillCount='{8}' ExceptCount='{9}' ]", Port, Name, ItemsProcessed, LastHeartbeat.MyDt(), DelaySeconds, QueueSize, ThreadState, RunningPercent, KillCount, ExceptCount);
        }


        // *** Constructors *** \\

        public TmlDaemonParser(int port, string name, int itemsProcessed, DateTime? lastHeartbeat, int delaySeconds, int queueSize, string threadState, decimal runningPercent, int killCount, int exceptCount, DateTime created, DateTime updated)
        {
            // Used by SelectList, with arguments in the same order as the SELECT columns.
            Port = port;
            Name = name;
            ItemsProcessed = itemsProcessed;
            LastHeartbeat = lastHeartbeat;
            DelaySeconds = delaySeconds;
            QueueSize = queueSize;
            ThreadState = threadState;
            RunningPercent = runningPercent;
            KillCount = killCount;
            ExceptCount = exceptCount;
            Created = created;
            Updated = updated;
        }

        /// <summary>
        /// For creating a record, created by SQL's NOW() and updated via an on update trigger
        /// </summary>
        public TmlDaemonParser(int port, string name, int itemsProcessed, DateTime? lastHeartbeat, int delaySeconds, int queueSize, string threadState, decimal runningPercent, int killCount, int exceptCount)
        {
            // Leaves Created and Updated unset. The doc comment above says the database fills
            // them.
            Port = port;
            Name = name;
            ItemsProcessed = itemsProcessed;
            LastHeartbeat = lastHeartbeat;
            DelaySeconds = delaySeconds;
            QueueSize = queueSize;
            ThreadState = threadState;
            RunningPercent = runningPercent;
            KillCount = killCount;
            ExceptCount = exceptCount;
        }


        // *** Methods *** \\

        public string Update(ISql sql)
        {
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        public string Insert(ISql sql)
        {
            // The primary key is included because port and name are supplied by the caller.
            var q = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
            sql.ExecNon(q);
            return q;
        }

        public static TmlDaemonParser Select(ISql sql, int port, string name)
        {
            // port is written as plain text from an int, while name is escaped.
            var w = "port = " + port.ToString()
               + " AND name = " + sql.Esc(name);
            var l = SelectList(sql, w);
            // Returns null when no row matches, otherwise the first row read.
            if (l.Count == 0)
                return null;
            return l[0];
        }

        public static System.Collections.Generic.List<TmlDaemonParser> SelectList(ISql sql, string where = null)
        {
            var l = new System.Collections.Generic.List<TmlDaemonParser>();
            var q = "SELECT port, name, items_processed, last_heartbeat, delay_seconds, queue_size, thread_state, running_percent, kill_count, except_count, created, updated FROM tml_daemon_parser";

            // The where text is appended as given, so values in it must be escaped by the caller.
            if (!string.IsNullOrEmpty(where))
                q += " WHERE " + where;

            int i;
            using (var r = sql.Exec(q))
                while (r.Read())
                {
                    // i is reset for each row, so ordinals 0–11 follow the SELECT column order.
                    // Adding or moving a column requires the same change here and in the
                    // constructor.
                    i = 0;
                    var item = new TmlDaemonParser
                        (
                        r.GetInt32(i++), // Port
                        r.GetString(i++), // Name
                        r.GetInt32(i++), // ItemsProcessed
                        r.GetDateTimeN(i++), // LastHeartbeat
                        r.GetInt32(i++), // DelaySeconds
                        r.GetInt32(i++), // QueueSize
                        r.GetString(i++), // ThreadState
                        r.GetDecimal(i++), // RunningPercent
                        r.GetInt32(i++), // KillCount
                        r.GetInt32(i++), // ExceptCount
                        r.GetDateTime(i++), // Created
                        r.GetDateTime(i++) // Updated
                        );
                    l.Add(item);
                }
            return l;
        }

    }
}
