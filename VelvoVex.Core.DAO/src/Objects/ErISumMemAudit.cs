/*
 * Maps the er_i_sum_mem_audit table. Its rows hold the same op_id, mem_code, site_no, p_start,
 * sum_inf, consec_inf and comp_code columns as er_i_sum_mem, plus audit_id, audit_t, audit_dml and
 * submitted. In memory, audit_dml is the EAuditDml enum, and it reaches the column as its
 * Description text through the _auditDml property, which the reading constructor also uses.
 * Single-row Insert stores the generated audit_id back on the object, while BulkInsert packs many
 * objects into multi-row INSERT statements. Select and SelectList read each row by position in the
 * order of the SELECT list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("er_i_sum_mem_audit", false, true, false, false, false)]
    public class ErISumMemAudit : IDbCrud
    {
        /// <summary>
        /// Each member's Description is the exact text written to audit_dml and the text _auditDml
        /// parses back into the enum.
        /// </summary>
        public enum EAuditDml
        {
            [System.ComponentModel.Description("insert")]
            insert,
            [System.ComponentModel.Description("update")]
            update,
            [System.ComponentModel.Description("delete")]
            delete,
        }


        /// <summary>
        /// PRIMARY
        /// </summary>

        #region PRIMARY_KEY
        [SqlName("audit_id", true, true, false, false, true)]
        public int AuditId { get; private set; }
        #endregion


        #region NOT_NULL_DEFAULT_TIMESTAMP_COLUMN
        /// <summary>
        /// Set only when a row is read back; new objects keep default(DateTime) here.
        /// </summary>
        [SqlName("audit_t", false, true, false, true, false)]
        public DateTime AuditT { get; private set; }
        #endregion


        #region NOT_NULL_FIELD
        /// <summary>
        /// The SqlName attribute is on this string wrapper rather than on AuditDml, so the column
        /// is bound to the Description text; for example, EAuditDml.update maps to "update". The
        /// setter performs the reverse mapping.
        /// </summary>
        [SqlName("audit_dml", false, true, false, false, false)]
        public string _auditDml
        {
            get => AuditDml.GetEnumDescription();
            set => AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value);
        }
        /// <summary>
        /// Holds the actual value but has no SqlName of its own, so only _auditDml links it to the
        /// column.
        /// </summary>
        public EAuditDml AuditDml { get; private set; }
        #endregion


        #region NOT_NULL_FIELD
        [SqlName("comp_code_op_id", false, true, false, false, false)]
        public string CompCodeOpId { get; private set; }
        #endregion


        #region NOT_NULL_FIELD
        [SqlName("comp_code_site_no", false, true, false, false, false)]
        public string CompCodeSiteNo { get; private set; }
        #endregion


        #region NOT_NULL_FIELD
        [SqlName("op_id", false, true, false, false, false)]
        public int OpId { get; private set; }
        #endregion
        #region NOT_NULL_FIELD
        [SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; private set; }
        #endregion
        #region NOT_NULL_FIELD
        [SqlName("site_no", false, true, false, false, false)]
        public int SiteNo { get; private set; }
        #endregion
        #region NOT_NULL_FIELD
        [SqlName("p_start", false, true, false, false, false)]
        public DateTime PStart { get; private set; }
        #endregion

        #region NOT_NULL_FIELD
        [SqlName("sum_inf", false, true, false, false, false)]
        public int SumInf { get; private set; }
        #endregion


        #region NOT_NULL_FIELD
        [SqlName("consec_inf", false, true, false, false, false)]
        public int ConsecInf { get; private set; }
        #endregion


        #region NOT_NULL_FIELD
        [SqlName("submitted", false, true, false, false, false)]
        public bool Submitted { get; private set; }
        #endregion

        #region TOSTRING
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
        {
            return String.Format("[ErISumMemAudit AuditId='{0}' AuditDml='{1}' CompCodeOpId='{2}' CompCodeSiteNo='{3}' OpId='{4}' MemCode='{5}' SiteNo='{6}' PStart='{7}' SumInf='{8}' ConsecInf='{9}' Submitted='{10}' ]"
                , AuditId
                , AuditDml
                , CompCodeOpId
                , CompCodeSiteNo
                , OpId
                , MemCode
                , SiteNo
                , PStart.MyDt()
                , SumInf
                , ConsecInf
                , Submitted
                );
        }

        /// <summary>
        /// Shows only the key, which is 0 on an object that has not been inserted yet.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public string ToString_PrimaryKey()
        {
            return String.Format("[PK AuditId='{0}' ]"
                , AuditId
            );
        }
        #endregion

        #region CONSTRUCTOR_NEW
        /// <summary>
        /// Leaves AuditId at 0 and AuditT at default(DateTime): Insert fills AuditId, and AuditT is
        /// filled only by reading the row back.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public ErISumMemAudit(EAuditDml auditDml, string compCodeOpId, string compCodeSiteNo, int opId, int memCode, int siteNo, DateTime pStart, int sumInf, int consecInf, bool submitted)
        {
            AuditDml = auditDml;
            CompCodeOpId = compCodeOpId;
            CompCodeSiteNo = compCodeSiteNo;
            OpId = opId;
            MemCode = memCode;
            SiteNo = siteNo;
            PStart = pStart;
            SumInf = sumInf;
            ConsecInf = consecInf;
            Submitted = submitted;

        }
        #endregion
        #region CONSTRUCTOR_FROM_DB
        [System.Diagnostics.DebuggerStepThrough()]
        private ErISumMemAudit(int auditId, DateTime auditT, string auditDml, string compCodeOpId, string compCodeSiteNo, int opId, int memCode, int siteNo, DateTime pStart, int sumInf, int consecInf, bool submitted)
        {
            AuditId = auditId;
            AuditT = auditT;
            // Assigning through the string property parses the stored text into AuditDml.
            _auditDml = auditDml;
            CompCodeOpId = compCodeOpId;
            CompCodeSiteNo = compCodeSiteNo;
            OpId = opId;
            MemCode = memCode;
            SiteNo = siteNo;
            PStart = pStart;
            SumInf = sumInf;
            ConsecInf = consecInf;
            Submitted = submitted;

        }
        #endregion

        #region UPDATE
        [System.Diagnostics.DebuggerStepThrough()]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #endregion
        #region INSERT
        [System.Diagnostics.DebuggerStepThrough()]
        public string Insert(ISql sql)
        {
            // Same as the two-argument overload with EInsertOption.Normal.
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }
        [System.Diagnostics.DebuggerStepThrough()]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Passes false as the second argument, as ErISubmissionError.Insert does, then takes
            // AuditId from LastInsertID once the statement has run.
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            AuditId = (int)sql.LastInsertID;

            return query;
        }
        #endregion

        #region SELECT
        [System.Diagnostics.DebuggerStepThrough()]
        public static ErISumMemAudit Select(ISql sql, int auditId)
        {
            // audit_id is escaped with sql.Esc; no match returns null, and with several matches
            // only the first is used.
            string where = "audit_id = " + sql.Esc(auditId);
            List<ErISumMemAudit> results = SelectList(sql, where);
            if (results.Count == 0)
                return null;
            return results[0];
        }

        /// <summary>
        /// The where text is appended unchanged after WHERE and must already be a valid, escaped
        /// condition; null or empty reads the whole table.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static List<ErISumMemAudit> SelectList(ISql sql, string where = null)
        {
            List<ErISumMemAudit> results = new List<ErISumMemAudit>();
            string query = "SELECT audit_id, audit_t, audit_dml, comp_code_op_id, comp_code_site_no, op_id, mem_code, site_no, p_start, sum_inf, consec_inf, submitted FROM er_i_sum_mem_audit";

            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            int i;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Positions 0 to 11 follow the SELECT list and the private constructor's
                    // parameter order; position 2 is audit_dml as text and position 11 is read as
                    // a boolean.
                    i = 0;
                    ErISumMemAudit retVal = new ErISumMemAudit(
                    reader.GetInt32(i++),
                    reader.GetDateTime(i++),
                    reader.GetString(i++),
                    reader.GetString(i++),
                    reader.GetString(i++),
                    reader.GetInt32(i++),
                    reader.GetInt32(i++),
                    reader.GetInt32(i++),
                    reader.GetDateTime(i++),
                    reader.GetInt32(i++),
                    reader.GetInt32(i++),
                    reader.GetBoolean(i++)
                    );
                    results.Add(retVal);
                }
            }
            return results;
        }
        #endregion


        #region BULK INSERT
        /// <summary>
        /// Writes the items as one or more multi-row INSERT statements instead of one statement per
        /// object; no item gets an AuditId, because LastInsertID is never read here.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static void BulkInsert(ISql sql, IEnumerable<ErISumMemAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // Null or empty input returns before any SQL runs; Count() enumerates items here, and
            // the loop below enumerates them a second time.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();

            foreach (ErISumMemAudit item in items)
            {
                // An empty builder means a new statement, so the header comes from the current
                // item, and each later row in the same statement is preceded by a comma.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }

                // includePrimaryKey is passed to both the header and every row so that their
                // column lists match.
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // The length is checked after a row is appended, so a statement can exceed this
                // limit by up to one row. For example, with a 200-character header and
                // 400-character rows joined by two-character separators, the builder holds
                // 1,047,408 characters after 2,605 rows and 1,047,810 after 2,606, so it flushes
                // after row 2,606.
                const int cMaxInsertSize = 1047552;
                if (sb.Length > cMaxInsertSize)
                {
                    sql.ExecNon(sb);
                    // With the builder empty again, the next item starts a new statement with its
                    // own header.
                    sb.Length = 0;   // this clears the string builder
                }
            }

            // Sends the last partial statement; if the final row caused a flush, the builder is
            // empty and no extra call is made.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }
        #endregion BULK INSERT

    }


}
