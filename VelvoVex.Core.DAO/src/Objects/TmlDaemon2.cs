/*
 * Maps rows of tml_daemon_2, looked up by hostname, to objects holding a process id and start
 * time. Created and updated are filled by the database. Insert and Update generate SQL from the
 * SqlName attributes through SqlAtt. Select filters on the escaped hostname and returns the first
 * row of SelectList, which reads the columns by position.
 */
using System;
using System.Diagnostics;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Hostname has a private setter, so it can be set only through the constructors. The
    /// parameterless constructor leaves it null.
    /// </summary>
    [SqlName("tml_daemon_2", false, true, false, false, false)]
    public class TmlDaemon2
    {
        // *** Fields *** \\

        [SqlName("hostname", true, true, false, false, false)]
        public string Hostname { get; private set; }

        [SqlName("pid", false, true, false, false, false)]
        public int Pid { get; set; }

        [SqlName("t_start", false, true, false, false, false)]
        public DateTime TStart { get; set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }


        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[TmlDaemon2 Hostname='{0}' Pid='{1}' TStart='{2}' ]", Hostname, Pid, TStart.MyDt());
        }


        // *** Constructors *** \\

        public TmlDaemon2()
        {

        }

        /// <summary>
        /// For creating a record, created by SQL's NOW() and updated via an on update trigger
        /// </summary>
        public TmlDaemon2(string hostname, int pid, DateTime tStart)
        {
            // Created and Updated keep the default DateTime here.
            Hostname = hostname;
            Pid = pid;
            TStart = tStart;
        }

        /// <summary>
        /// Private constructor used by SelectList to carry the stored created and updated values.
        /// </summary>
        TmlDaemon2(string hostname, int pid, DateTime tStart, DateTime created, DateTime updated)
        {
            Hostname = hostname;
            Pid = pid;
            TStart = tStart;
            Created = created;
            Updated = updated;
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
            // The primary key is included because the hostname is supplied by the caller.
            var q = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
            sql.ExecNon(q);
            return q;
        }

        public static TmlDaemon2 Select(ISql sql, string hostname)
        {
            // Returns null when no row matches, otherwise the first row read.
            var w = "hostname = " + sql.Esc(hostname);
            var l = SelectList(sql, w);
            if (l.Count == 0)
                return null;
            return l[0];
        }

        public static System.Collections.Generic.List<TmlDaemon2> SelectList(ISql sql, string where = null)
        {
            var l = new System.Collections.Generic.List<TmlDaemon2>();
            var q = "SELECT hostname, pid, t_start, created, updated FROM tml_daemon_2";

            // The where text is appended as given, so values in it must be escaped by the caller.
            if (!string.IsNullOrEmpty(where))
                q += " WHERE " + where;

            int i;
            using (var r = sql.Exec(q))
                while (r.Read())
                {
                    // i is reset for each row, so ordinals 0–4 follow the SELECT column order.
                    i = 0;
                    var item = new TmlDaemon2
                        (
                        r.GetString(i++), // Hostname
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
