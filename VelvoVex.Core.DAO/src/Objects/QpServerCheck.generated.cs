using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{

    /// <summary>
    /// <para>CREATE TABLE &apos;qp_server_check&apos;</para>
    /// <para>(</para>
    /// <para>  &apos;server_name&apos; varchar(128) NOT NULL,</para>
    /// <para>  &apos;last_auto_check&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;last_auto_check_restart&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;last_force_restart&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;lock_set&apos; tinyint(1) NOT NULL DEFAULT &apos;0&apos;,</para>
    /// <para>  &apos;lock_t&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;lock_author&apos; enum(&apos;force&apos;,&apos;auto&apos;) DEFAULT NULL COMMENT &apos;For futureproofing, design this to track different processes locking queue.&apos;,</para>
    /// <para>  &apos;created&apos; datetime NOT NULL ON UPDATE CURRENT_TIMESTAMP DEFAULT CURRENT_TIMESTAMP,</para>
    /// <para>  &apos;updated&apos; datetime NOT NULL ON UPDATE CURRENT_TIMESTAMP DEFAULT CURRENT_TIMESTAMP,</para>
    /// <para>  PRIMARY KEY (&apos;server_name&apos;)</para>
    /// <para>)</para>
    /// </summary>
    [SqlName("qp_server_check", false, true, false, false, false)]
    public class QpServerCheck : IDbCrud
    {
        #region columns

        /// <summary>
        /// column `server_name`; MySQL data type: `varchar(128)`
        /// </summary>
        [SqlName("server_name", true, true, false, false, false)]
        public string ServerName { get; private set; }
        
        /// <summary>
        /// column `last_auto_check`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("last_auto_check", false, true, false, false, false)]
        public DateTime? LastAutoCheck { get; set; }
        
        /// <summary>
        /// column `last_auto_check_restart`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("last_auto_check_restart", false, true, false, false, false)]
        public DateTime? LastAutoCheckRestart { get; set; }
        
        /// <summary>
        /// column `last_force_restart`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("last_force_restart", false, true, false, false, false)]
        public DateTime? LastForceRestart { get; set; }
        
        /// <summary>
        /// column `lock_set`; MySQL data type: `tinyint(1)`
        /// </summary>
        [SqlName("lock_set", false, true, false, false, false)]
        public bool LockSet { get; set; }
        
        /// <summary>
        /// column `lock_t`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("lock_t", false, true, false, false, false)]
        public DateTime? LockT { get; set; }
        
        /// <summary>
        /// <para>column `lock_author`; MySQL data type: `enum(&apos;force&apos;,&apos;auto&apos;)`</para>
        /// <para>Use accessor LockAuthor to interact with underlying enum type:</para>
        /// <para>System.Enum =&gt; ELockAuthor</para>
        /// <para> &apos;For futureproofing, design this to track different processes locking queue.&apos;</para>
        /// </summary>
        [SqlName("lock_author", false, true, false, false, false)]
        public string _lockAuthor
        {
            // A NULL `lock_author` maps to a null LockAuthor and back, without calling the enum
            // parser.
            get => ((LockAuthor == null) ? null : LockAuthor.GetEnumDescription());
            // Only non-null text is parsed, so rows with no lock author load with LockAuthor null.
            set => LockAuthor = ((value == null) ? (ELockAuthor?)null : (ELockAuthor?)EnumExtension.Parse(typeof(ELockAuthor), value));
        }
        
        /// <summary>
        /// <para>Underlying property for the `lock_author` column which uses MySQL enum type `enum(&apos;force&apos;,&apos;auto&apos;)`</para>
        /// <para> &apos;For futureproofing, design this to track different processes locking queue.&apos;</para>
        /// </summary>
        public ELockAuthor? LockAuthor { get; set; }
        
        /// <summary>
        /// column `created`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
        
        /// <summary>
        /// column `updated`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        #endregion

        #region MySql Data Type Enumerations

        /// <summary>
        /// This enum is a separate type from QpServerCheckAudit.ELockAuthor even though the
        /// literals match. Moving a value between the two needs a cast or the text form.
        /// </summary>
        public enum ELockAuthor
        {
            /// <summary> For futureproofing, design this to track different processes locking queue. </summary>
            [Description("force")]
            force,
            /// <summary> For futureproofing, design this to track different processes locking queue. </summary>
            [Description("auto")]
            auto
        }

        #endregion

        /// <summary>
        /// Overrides the default ToString.
        /// <para>Helpful for debugging/logging type real quick.</para>
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[QpServerCheck ServerName='{0}' LastAutoCheck='{1}' LastAutoCheckRestart='{2}' LastForceRestart='{3}' LockSet='{4}' LockT='{5}' LockAuthor='{6}' ]", ServerName, LastAutoCheck.MyDt(), LastAutoCheckRestart.MyDt(), LastForceRestart.MyDt(), LockSet, LockT.MyDt(), LockAuthor);
        }

        /// <summary>
        /// Returns a string with only the primary key columns.
        /// <para>Helpful for debugging/logging type real quick.</para>
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK ServerName='{0}' ]", ServerName);
        }

        #region constructors

        /// <summary>
        /// Constructor initializes all columns except created/updated with the values provided.
        /// </summary>
        [DebuggerStepThrough]
        public QpServerCheck(string serverName, DateTime? lastAutoCheck, DateTime? lastAutoCheckRestart, DateTime? lastForceRestart, bool lockSet, DateTime? lockT, ELockAuthor? lockAuthor)
        {
            // Created and Updated stay at default(DateTime) here. The table fills them with
            // CURRENT_TIMESTAMP, and the object only sees those values after being reloaded.
            ServerName = serverName;
            LastAutoCheck = lastAutoCheck;
            LastAutoCheckRestart = lastAutoCheckRestart;
            LastForceRestart = lastForceRestart;
            // LockSet, LockT and LockAuthor are stored exactly as given. Nothing in this class
            // keeps the three consistent with each other.
            LockSet = lockSet;
            LockT = lockT;
            LockAuthor = lockAuthor;
        }
        
        /// <summary>
        /// Constructor initializes all columns with the values provided.
        /// </summary>
        [DebuggerStepThrough]
        private QpServerCheck(string serverName, DateTime? lastAutoCheck, DateTime? lastAutoCheckRestart, DateTime? lastForceRestart, bool lockSet, DateTime? lockT, string lockAuthor, DateTime created, DateTime updated)
        {
            // Used only by SelectList, the one path that fills Created and Updated.
            ServerName = serverName;
            LastAutoCheck = lastAutoCheck;
            LastAutoCheckRestart = lastAutoCheckRestart;
            LastForceRestart = lastForceRestart;
            LockSet = lockSet;
            LockT = lockT;
            // Goes through _lockAuthor so null text stays null and other text becomes the enum.
            _lockAuthor = lockAuthor;
            Created = created;
            Updated = updated;
        }

        #endregion

        #region database crud methods

        /// <summary>
        /// Updates an existing record into MySQL database using an UPDATE command.
        /// <para>The auto-generated update query method uses the primary key to update a single record. </para>
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The row is matched on ServerName, which cannot change after construction.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Inserts new record into MySQL database using an INSERT command.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Default);
        }
        
        /// <summary>
        /// Inserts new record into MySQL database using an INSERT command.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Passes true because server_name is supplied by the caller, not generated. A second
            // Insert with the same name collides on the primary key.
            var query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// <para>Selects a single record into an object and returns it.</para>
        /// <para>Returns null if no record found.</para>
        /// <para>Query includes all columns.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static QpServerCheck Select(ISql sql, string serverName)
        {
            // server_name is the primary key, so at most one row matches.
            var where = "server_name = " + sql.Esc(serverName);
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        /// <summary>
        /// <para>Selects a list of objects.</para>
        /// <para>Returns an empty list if no record.</para>
        /// <para>Query includes all columns.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static List<QpServerCheck> SelectList(ISql sql, string where = null)
        {
            var list = new List<QpServerCheck>();
            var query = "SELECT server_name, last_auto_check, last_auto_check_restart, last_force_restart, lock_set, lock_t, lock_author, created, updated FROM qp_server_check";
            // The where text is appended verbatim. Values inside it are the caller's to escape
            // with sql.Esc.
            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
            int ic = 0;
            using (var dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // The column index restarts per row and must follow the SELECT column order.
                    ic = 0;
                    // lock_set (tinyint(1)) is read as a boolean. lock_author uses GetStringN so
                    // NULL arrives as null. created and updated are NOT NULL and use the non-null
                    // getter.
                    var qp_server_check = new QpServerCheck(dr.GetStringN(ic++), dr.GetDateTimeN(ic++), dr.GetDateTimeN(ic++), dr.GetDateTimeN(ic++), dr.GetBoolean(ic++), dr.GetDateTimeN(ic++), dr.GetStringN(ic++), dr.GetDateTime(ic++), dr.GetDateTime(ic++));
                    list.Add(qp_server_check);
                }
            }
            return list;
        }

        /// <summary>
        /// Bulk inserts many QpServerCheck items with an optimized technique to minimize number of INSERT queries.
        /// <para>Optimized for the fastest way to move lots of data with fewest request/response between client/database.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<QpServerCheck> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // A null or empty sequence sends nothing.
            if (items == null || items.Count() == 0) return;           
            var sb = new StringBuilder();
            foreach (var item in items)
            {
                if (sb.Length == 0)
                {
                    // includePrimaryKey defaults to true, since server_name is supplied rather
                    // than generated.
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // if ~1MB query size, exec the query and continue (nothing can exceed ~4M max_allowed_packet)
                if (sb.Length > (1023*1024))
                {
                    // The size check runs after a row is added, so a batch can pass 1,047,552
                    // characters (1023*1024) by one row. Batches already sent stay executed if a
                    // later one fails.
                    sql.ExecNon(sb);
                    // Clearing the builder makes the next row open a new statement with its own
                    // header.
                    sb.Length = 0;
                }
            }
            // exec outstanding records not yet exec'd
            if (sb.Length > 0) { sql.ExecNon(sb); }
        }

        #endregion
    }
}
