using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// <para>CREATE TABLE &apos;qp_server_check_audit&apos;</para>
    /// <para>(</para>
    /// <para>  &apos;audit_id&apos; int NOT NULL AUTO_INCREMENT,</para>
    /// <para>  &apos;t&apos; datetime NOT NULL ON UPDATE CURRENT_TIMESTAMP DEFAULT CURRENT_TIMESTAMP,</para>
    /// <para>  &apos;dml&apos; enum(&apos;insert&apos;,&apos;update&apos;,&apos;delete&apos;) NOT NULL,</para>
    /// <para>  &apos;server_name&apos; varchar(128) DEFAULT NULL,</para>
    /// <para>  &apos;last_auto_check&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;last_auto_check_restart&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;last_force_restart&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;lock_set&apos; tinyint(1) DEFAULT NULL,</para>
    /// <para>  &apos;lock_t&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;lock_author&apos; enum(&apos;force&apos;,&apos;auto&apos;) DEFAULT NULL COMMENT &apos;For futureproofing, design this to track different processes locking queue.&apos;,</para>
    /// <para>  PRIMARY KEY (&apos;audit_id&apos;)</para>
    /// <para>)</para>
    /// </summary>
    [SqlName("qp_server_check_audit", false, true, false, false, false)]
    public class QpServerCheckAudit : IDbCrud
    {
        #region columns

        /// <summary>
        /// column `audit_id`; MySQL data type: `int`
        /// </summary>
        [SqlName("audit_id", true, true, false, false, true)]
        public int AuditId { get; private set; }
        
        /// <summary>
        /// column `t`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }
        
        /// <summary>
        /// <para>column `dml`; MySQL data type: `enum(&apos;insert&apos;,&apos;update&apos;,&apos;delete&apos;)`</para>
        /// <para>Use accessor Dml to interact with underlying enum type:</para>
        /// <para>System.Enum =&gt; EDml</para>
        /// </summary>
        [SqlName("dml", false, true, false, false, false)]
        public string _dml
        {
            // The `dml` column is mapped through this text. The Description values must match
            // insert, update and delete.
            get => Dml.GetEnumDescription();
            // Called from the constructor with the column text read by SelectList.
            set => Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
        }
        
        /// <summary>
        /// <para>Underlying property for the `dml` column which uses MySQL enum type `enum(&apos;insert&apos;,&apos;update&apos;,&apos;delete&apos;)`</para>
        /// </summary>
        public EDml Dml { get; private set; }
        
        /// <summary>
        /// column `server_name`; MySQL data type: `varchar(128)`
        /// </summary>
        [SqlName("server_name", false, true, false, false, false)]
        public string ServerName { get; private set; }
        
        /// <summary>
        /// column `last_auto_check`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("last_auto_check", false, true, false, false, false)]
        public DateTime? LastAutoCheck { get; private set; }
        
        /// <summary>
        /// column `last_auto_check_restart`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("last_auto_check_restart", false, true, false, false, false)]
        public DateTime? LastAutoCheckRestart { get; private set; }
        
        /// <summary>
        /// column `last_force_restart`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("last_force_restart", false, true, false, false, false)]
        public DateTime? LastForceRestart { get; private set; }
        
        /// <summary>
        /// column `lock_set`; MySQL data type: `tinyint(1)`
        /// </summary>
        [SqlName("lock_set", false, true, false, false, false)]
        public bool LockSet { get; private set; }
        
        /// <summary>
        /// column `lock_t`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("lock_t", false, true, false, false, false)]
        public DateTime? LockT { get; private set; }
        
        /// <summary>
        /// <para>column `lock_author`; MySQL data type: `enum(&apos;force&apos;,&apos;auto&apos;)`</para>
        /// <para>Use accessor LockAuthor to interact with underlying enum type:</para>
        /// <para>System.Enum =&gt; ELockAuthor</para>
        /// <para> &apos;For futureproofing, design this to track different processes locking queue.&apos;</para>
        /// </summary>
        [SqlName("lock_author", false, true, false, false, false)]
        public string _lockAuthor
        {
            // NULL column text maps to a null LockAuthor and back, without parsing.
            get => ((LockAuthor == null) ? null : LockAuthor.GetEnumDescription());
            set => LockAuthor = ((value == null) ? (ELockAuthor?)null : (ELockAuthor?)EnumExtension.Parse(typeof(ELockAuthor), value));
        }
        
        /// <summary>
        /// <para>Underlying property for the `lock_author` column which uses MySQL enum type `enum(&apos;force&apos;,&apos;auto&apos;)`</para>
        /// <para> &apos;For futureproofing, design this to track different processes locking queue.&apos;</para>
        /// </summary>
        public ELockAuthor? LockAuthor { get; private set; }

        #endregion

        #region MySql Data Type Enumerations

        /// <summary>
        /// Each Description must equal a literal of the MySQL `dml` enum, and each member name
        /// matches its text.
        /// </summary>
        public enum EDml
        {
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete
        }

        /// <summary>
        /// A separate type from QpServerCheck.ELockAuthor with the same literals. Converting
        /// between them needs a cast or the text form.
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
            return string.Format("[QpServerCheckAudit AuditId='{0}' Dml='{1}' ServerName='{2}' LastAutoCheck='{3}' LastAutoCheckRestart='{4}' LastForceRestart='{5}' LockSet='{6}' LockT='{7}' LockAuthor='{8}' ]", AuditId, Dml, ServerName, LastAutoCheck.MyDt(), LastAutoCheckRestart.MyDt(), LastForceRestart.MyDt(), LockSet, LockT.MyDt(), LockAuthor);
        }

        /// <summary>
        /// Returns a string with only the primary key columns.
        /// <para>Helpful for debugging/logging type real quick.</para>
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK AuditId='{0}' ]", AuditId);
        }

        #region constructors

        /// <summary>
        /// Constructor initializes all columns with the values provided.
        /// </summary>
        [DebuggerStepThrough]
        private QpServerCheckAudit(int auditId, DateTime t, string dml, string serverName, DateTime? lastAutoCheck, DateTime? lastAutoCheckRestart, DateTime? lastForceRestart, bool lockSet, DateTime? lockT, string lockAuthor)
        {
            // The only constructor is private, so instances come only from SelectList. Every
            // property has a private setter, so a loaded audit row cannot be changed through this
            // class.
            AuditId = auditId;
            T = t;
            // Assigning through _dml parses the text into Dml.
            _dml = dml;
            ServerName = serverName;
            LastAutoCheck = lastAutoCheck;
            LastAutoCheckRestart = lastAutoCheckRestart;
            LastForceRestart = lastForceRestart;
            LockSet = lockSet;
            LockT = lockT;
            // Null text stays null, and other text is parsed into the enum.
            _lockAuthor = lockAuthor;
        }

        #endregion

        #region database crud methods

        /// <summary>
        /// Not supported, this table is read-only.
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Always throws, so this class never sends an UPDATE for the table. Callers going
            // through IDbCrud get a plain Exception.
            throw new Exception("Cannot UPDATE, this table is read-only.");
        }

        /// <summary>
        /// Not supported, this table is read-only.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Always throws for INSERT as well. This class has no Insert overload with an insert
            // option and no BulkInsert.
            throw new Exception("Cannot INSERT, this table is read-only.");
        }

        /// <summary>
        /// <para>Selects a single record into an object and returns it.</para>
        /// <para>Returns null if no record found.</para>
        /// <para>Query includes all columns.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static QpServerCheckAudit Select(ISql sql, int auditId)
        {
            // audit_id is the primary key, so at most one row matches.
            var where = "audit_id = " + sql.Esc(auditId);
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
        public static List<QpServerCheckAudit> SelectList(ISql sql, string where = null)
        {
            var list = new List<QpServerCheckAudit>();
            var query = "SELECT audit_id, t, dml, server_name, last_auto_check, last_auto_check_restart, last_force_restart, lock_set, lock_t, lock_author FROM qp_server_check_audit";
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
                    // server_name, the three check and restart times, lock_t and lock_author are
                    // read with the nullable getters. A NULL lock_set is read as false.
                    var qp_server_check_audit = new QpServerCheckAudit(dr.GetInt32(ic++), dr.GetDateTime(ic++), dr.GetString(ic++), dr.GetStringN(ic++), dr.GetDateTimeN(ic++), dr.GetDateTimeN(ic++), dr.GetDateTimeN(ic++), dr.GetBooleanN(ic++) ?? false, dr.GetDateTimeN(ic++), dr.GetStringN(ic++));
                    list.Add(qp_server_check_audit);
                }
            }
            return list;
        }

        #endregion
    }
}
