/*
 * Maps rows of the rk_item_training_lnk_audit table to read-only objects. SelectList runs a fixed
 * SELECT, optionally filtered by a condition from the caller, and builds one object per row
 * through the private constructor; Select wraps it for a single audit_id. Every property has a
 * private setter and is assigned only in that constructor, so an object holds exactly the row it
 * was read from. Both IDbCrud write methods throw, so the type is used only for reading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rk_item_training_lnk_audit", false, true, false, false, false)]
    public class RkItemTrainingLnkAudit : IDbCrud
    {
        [SqlName(@"audit_id", true, true, false, false, true)]
        public int AuditId { get; private set; }

        [SqlName(@"audit_t", false, true, false, true, false)]
        public DateTime AuditT { get; private set; }

        [SqlName(@"audit_dml", false, true, false, false, false)]
        public string _auditDml
        {
            get
            {
                return AuditDml.GetEnumDescription();
            }
            set
            {
                AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value);
            }
        }

        public EAuditDml AuditDml { get; private set; }

        public enum EAuditDml
        {
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete
        }

        [SqlName(@"training_course_id", false, true, false, false, false)]
        public int TrainingCourseId { get; private set; }

        [SqlName(@"metric_item_id", false, true, false, false, false)]
        public int MetricItemId { get; private set; }

        [SqlName(@"profile_id", false, true, false, false, false)]
        public int ProfileId { get; private set; }

        [SqlName(@"mysql_user", false, true, false, false, false)]
        public string MysqlUser { get; private set; }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // AuditT is not part of this text.
            return string.Format(
@"[RkItemTrainingLnkAudit AuditId='{0}' AuditDml='{1}' TrainingCourseId='{2}' MetricItemId='{3}' ProfileId='{4}' MysqlUser='{5}' ]",
                    AuditId, AuditDml, TrainingCourseId, MetricItemId, ProfileId, MysqlUser);
        }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format(@"[PK AuditId='{0}' ]", AuditId);
        }

        #region Constructors
        [DebuggerStepThrough]
        private RkItemTrainingLnkAudit(int auditId, DateTime auditT, string auditDml, int trainingCourseId, int metricItemId, int profileId, string mysqlUser)
        {
            this.AuditId = auditId;
            this.AuditT = auditT;
            this._auditDml = auditDml;
            this.TrainingCourseId = trainingCourseId;
            this.MetricItemId = metricItemId;
            this.ProfileId = profileId;
            this.MysqlUser = mysqlUser;
        }
        #endregion

        #region ORM
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Both write members always throw before touching sql, so a caller going through
            // IDbCrud gets an exception instead of a query string.
            throw new Exception("Cannot UPDATE, this table is read-only.");
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            throw new Exception("Cannot INSERT, this table is read-only.");
        }

        [DebuggerStepThrough]
        public static RkItemTrainingLnkAudit Select(ISql sql, int auditId)
        {
            // The id passes through sql.Esc before it goes into the condition; if several rows
            // matched, only the first one read is returned, and null means no row matched.
            string where = @"audit_id = " + sql.Esc(auditId);
            List<RkItemTrainingLnkAudit> list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        [DebuggerStepThrough]
        public static List<RkItemTrainingLnkAudit> SelectList(ISql sql, string where = null)
        {
            List<RkItemTrainingLnkAudit> list = new List<RkItemTrainingLnkAudit>();
            string query = @"SELECT audit_id, audit_t, audit_dml, training_course_id, metric_item_id, profile_id, mysql_user FROM rk_item_training_lnk_audit";
            // The condition is appended verbatim after WHERE, so it must be valid SQL on this
            // table's columns; null or empty selects every row.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

            int i = 0;
            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // The column index restarts at zero for each row; C# evaluates constructor
                    // arguments left to right, so each i++ reads the next column in the order the
                    // SELECT lists them, and that order must match the constructor's parameters.
                    i = 0;
                    RkItemTrainingLnkAudit temp = new RkItemTrainingLnkAudit
                    (
                        rdr.GetInt32(i++), // audit_id
                        rdr.GetDateTime(i++), // audit_t
                        rdr.GetString(i++), // audit_dml
                        rdr.GetInt32(i++), // training_course_id
                        rdr.GetInt32(i++), // metric_item_id
                        rdr.GetInt32(i++), // profile_id
                        rdr.GetString(i++) // mysql_user
                    );
                    list.Add(temp);
                }
            }
            return list;
    }
        #endregion
    }
}
