/*
 * Maps rows of tml_daemon, looked up by host and port, to objects holding a process id and start
 * time. Created and updated are filled by the database. Insert and Update generate SQL from the
 * SqlName attributes through SqlAtt. Select builds a host and port filter and returns the first
 * row of SelectList, which reads the columns by position.
 */
using System;
using System.Diagnostics;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tml_daemon", false, true, false, false, false)]
    public class TmlDaemon
    {
        // *** Fields *** \\

        [SqlName("host", true, true, false, false, false)]
        public string Host { get; set; }

        [SqlName("port", true, true, false, false, false)]
        public int Port { get; set; }

        [SqlName("pid", false, true, false, false, false)]
        public int Pid { get; set; }

        [SqlName("t_start", false, true, false, false, false)]
        public DateTime TStart { get; set; }

        /// <summary>
        /// Created and Updated have private setters. Of the two constructors, only the full one,
        /// which SelectList uses, sets them.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }


        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[TmlDaemon Host='{0}' Port='{1}' Pid='{2}' TStart='{3}' ]", Host, Port, Pid, TStart.MyDt());
        }


        // *** Constructors *** \\

        public TmlDaemon(string host, int port, int pid, DateTime tStart, DateTime created, DateTime updated)
        {
            Host = host;
            Port = port;
            Pid = pid;
            TStart = tStart;
            Created = created;
            Updated = updated;
        }

        /// <summary>
        /// For creating a record, created by SQL's NOW() and updated via an on update trigger
        /// </summary>
        public TmlDaemon(string host, int port, int pid, DateTime tStart)
        {
            // Created and Updated keep the default DateTime in this constructor.
            Host = host;
            Port = port;
            Pid = pid;
            TStart = tStart;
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
            // The primary key is included because host and port are supplied by the caller rather
            // than generated.
            var q = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
            sql.ExecNon(q);
            return q;
        }

        public static TmlDaemon Select(ISql sql, string host, int port)
        {
            // host is escaped, while port is an int written as plain text.
            var w = "host = " + sql.Esc(host)
               + " AND port = " + port.ToString();
            var l = SelectList(sql, w);
            // Returns null when nothing matches. If several rows match, the first one read is
            // returned.
            if (l.Count == 0)
                return null;
            return l[0];
        }

        public static System.Collections.Generic.List<TmlDaemon> SelectList(ISql sql, string where = null)
        {
            var l = new System.Collections.Generic.List<TmlDaemon>();
            var q = "SELECT host, port, pid, t_start, created, updated FROM tml_daemon";

            // The where text is appended as given, so values inside it must be escaped by the
            // caller.
            if (!string.IsNullOrEmpty(where))
                q += " WHERE " + where;

            int i;
            using (var r = sql.Exec(q))
                while (r.Read())
                {
                    // i is reset for each row, so ordinals 0–5 follow the SELECT column order.
                    // Reordering that list requires reordering these reads to match.
                    i = 0;
                    var item = new TmlDaemon
                        (
                        r.GetString(i++), // Host
                        r.GetInt32(i++), // Port
                        r.GetInt32(i++), // Pid
                        r.GetDateTime(i++), // TStart
                        r.GetDateTime(i++), // Created
                        r.GetDateTime(i++) // Updated
                        );
                    l.Add(item);
                }
            return l;
        }
    }
}
