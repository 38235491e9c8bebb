/*
 * Maps rows of tg_manual_inf_warn_audit, which holds the same fields as tg_manual_inf_warn plus an
 * audit ID, a timestamp and a DML kind. SqlName attributes feed SqlAtt for INSERT and UPDATE. A
 * fixed SELECT feeds a private loading constructor, and Insert stores the generated AuditId. Two
 * nested enums supply the DML kind and the code prefix, converted to and from column text through
 * string twin properties. A small extension class builds a greeting from the key.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Linq;
using System.Collections.Generic;
using System.Text;
namespace VelvoVex.Core.DAO.Objects
{
    #region Extensions

    public static class TgManualInfWarnAudit_Extensions
    {
        /// <summary>
        /// Prefixes the key text, so an object with AuditId 5 gives Hello from [PK AuditId='5' ].
        /// </summary>
        public static string TestHello(this TgManualInfWarnAudit obj)
        {
            return "Hello from " + obj.ToString_PrimaryKey();
        }
    }

    #endregion

    [SqlName("tg_manual_inf_warn_audit")]
    public class TgManualInfWarnAudit : IDbCrud
    {
        #region fields
        /// <summary>
        /// The only key column, generated by the database. Only Insert or the loading constructor
        /// sets it.
        /// </summary>
        [SqlName("audit_id", PrimaryKey: true, AutoIncrement: true)]
        public int AuditId { get; private set; }

        /// <summary>
        /// Flagged CreatedTimeStamp for the mapper. The public constructor leaves it at
        /// default(DateTime).
        /// </summary>
        [SqlName("audit_t", CreatedTimeStamp: true)]
        public DateTime AuditT { get; private set; }

        /// <summary>
        /// Stored as the Description text of AuditDml, which for each member equals its name:
        /// insert, update or delete. The setter parses the text back into the enum.
        /// </summary>
        [SqlName("audit_dml")]
        public string _auditDml { get { return AuditDml.GetEnumDescription();  } set { AuditDml = (EAuditDml) EnumExtension.Parse(typeof(EAuditDml), value);}}
        public EAuditDml AuditDml { get; set; }

        /// <summary>
        /// Same text twin pattern, using the nested ECodePrefix. It is not part of a key here, so
        /// several audit rows can share one prefix and code.
        /// </summary>
        [SqlName("code_prefix")]
        public string _codePrefix { get { return CodePrefix.GetEnumDescription();  } set { CodePrefix = (ECodePrefix) EnumExtension.Parse(typeof(ECodePrefix), value);}}
        public ECodePrefix CodePrefix { get; set; }

        [SqlName("code")]
        public int Code { get; set; }

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        [SqlName("descript")]
        public string Descript { get; set; }

        [SqlName("detailed_descript")]
        public string DetailedDescript { get; set; }

        [SqlName("default_pts")]
        public decimal DefaultPts { get; set; }

        /// <summary>
        /// Nullable here, while the main table's Deleted and IsNoip are plain bools. SelectList
        /// reads both with GetBooleanN.
        /// </summary>
        [SqlName("deleted")]
        public Boolean? Deleted { get; set; }

        [SqlName("mem_code_user")]
        public int MemCodeUser { get; set; }

        [SqlName("is_noip")]
        public Boolean? IsNoip { get; set; }

        [SqlName("rk_metric_item_id")]
        public int? RkMetricItemId { get; set; }

        [SqlName("policy_inf_type_id")]
        public int? PolicyInfTypeId { get; set; }

        [SqlName("policy_inf_value")]
        public string PolicyInfValue { get; set; }

        #endregion

        #region ToString
        public override string ToString()
        {
            return $"[TgManualInfWarnAudit AuditId='{AuditId}' AuditDml='{AuditDml}' CodePrefix='{CodePrefix}' Code='{Code}' CompCode='{CompCode}' Descript='{Descript}' DetailedDescript='{DetailedDescript}' DefaultPts='{DefaultPts}' Deleted='{Deleted}' MemCodeUser='{MemCodeUser}' IsNoip='{IsNoip}' RkMetricItemId='{RkMetricItemId}' PolicyInfTypeId='{PolicyInfTypeId}' PolicyInfValue='{PolicyInfValue}' ]";
        }

        /// <summary>
        /// The audit ID alone identifies the row.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK AuditId='{AuditId}' ]";
        }
        #endregion

        #region Constructors
        /// <summary>
        /// For new audit rows. AuditId and AuditT are left unset, and AuditId stays 0 until Insert
        /// reads the generated ID.
        /// </summary>
        public TgManualInfWarnAudit(EAuditDml auditDml, ECodePrefix codePrefix, int code, string compCode, string descript, string detailedDescript, decimal defaultPts, Boolean? deleted, int memCodeUser, Boolean? isNoip, int? rkMetricItemId, int? policyInfTypeId, string policyInfValue)
        {
            AuditDml = auditDml;
            CodePrefix = codePrefix;
            Code = code;
            CompCode = compCode;
            Descript = descript;
            DetailedDescript = detailedDescript;
            DefaultPts = defaultPts;
            Deleted = deleted;
            MemCodeUser = memCodeUser;
            IsNoip = isNoip;
            RkMetricItemId = rkMetricItemId;
            PolicyInfTypeId = policyInfTypeId;
            PolicyInfValue = policyInfValue;
        }

        /// <summary>
        /// With no access modifier this constructor is private, so only SelectList can build
        /// objects from database text. The DML and prefix strings are parsed through their twin
        /// properties.
        /// </summary>
        TgManualInfWarnAudit(int auditId, DateTime auditT, string auditDml, string codePrefix, int code, string compCode, string descript, string detailedDescript, decimal defaultPts, Boolean? deleted, int memCodeUser, Boolean? isNoip, int? rkMetricItemId, int? policyInfTypeId, string policyInfValue)
        {
            AuditId = auditId;
            AuditT = auditT;
            _auditDml = auditDml;
            _codePrefix = codePrefix;
            Code = code;
            CompCode = compCode;
            Descript = descript;
            DetailedDescript = detailedDescript;
            DefaultPts = defaultPts;
            Deleted = deleted;
            MemCodeUser = memCodeUser;
            IsNoip = isNoip;
            RkMetricItemId = rkMetricItemId;
            PolicyInfTypeId = policyInfTypeId;
            PolicyInfValue = policyInfValue;
        }
        #endregion

        #region Public methods

        public string Update(ISql sql)
        {
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.Default); } 
        /// <summary>
        /// LastInsertID is read right after the INSERT on the same ISql, so it belongs to this row.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, insertOption:insertOption);
            sql.ExecNon(query);
            AuditId = (int) sql.LastInsertID;
            return query;
        }
        #endregion

        #region static Select

        /// <summary>
        /// Returns the row with this audit ID, or null when none exists.
        /// </summary>
        public static TgManualInfWarnAudit Select(ISql sql, int auditId)
        {
            string where = "audit_id = " + sql.Esc(auditId);
            List<TgManualInfWarnAudit> objList = SelectList(sql, where);
            
            if (objList.Count == 0) {
            	return null;
            }
            
            return objList[0];
        }

        /// <summary>
        /// The where text is appended as given after WHERE, so escaping its values is the caller's
        /// job. Null or empty reads every row.
        /// </summary>
        public static List<TgManualInfWarnAudit> SelectList(ISql sql, string where = null)
        {
            List<TgManualInfWarnAudit> objList = new List<TgManualInfWarnAudit>();

            string stringQuery = "SELECT audit_id, audit_t, audit_dml, code_prefix, `code`, comp_code, descript, detailed_descript, default_pts, deleted, mem_code_user, is_noip, rk_metric_item_id, policy_inf_type_id, policy_inf_value FROM tg_manual_inf_warn_audit";

            if (!String.IsNullOrEmpty(where))
                stringQuery += " WHERE " + where;

            int i = 0;
            using (IRtMySqlDataReader dbReader = sql.Exec(stringQuery))
            {
                while (dbReader.Read())
                {
                    // Reader indexes follow the SELECT column order and start again at 0 for every
                    // row.
                    i = 0;
                    var item = new TgManualInfWarnAudit(
                        auditId: dbReader.GetInt32(i++)
                        ,auditT: dbReader.GetDateTime(i++)
                        ,auditDml: dbReader.GetString(i++)
                        ,codePrefix: dbReader.GetString(i++)
                        ,code: dbReader.GetInt32(i++)
                        ,compCode: dbReader.GetString(i++)
                        ,descript: dbReader.GetString(i++)
                        ,detailedDescript: dbReader.GetString(i++)
                        ,defaultPts: dbReader.GetDecimal(i++)
                        ,deleted: dbReader.GetBooleanN(i++)
                        ,memCodeUser: dbReader.GetInt32(i++)
                        ,isNoip: dbReader.GetBooleanN(i++)
                        ,rkMetricItemId: dbReader.GetInt32N(i++)
                        ,policyInfTypeId: dbReader.GetInt32N(i++)
                        ,policyInfValue: dbReader.GetStringN(i++)    
                    );


                    objList.Add(item);
                }
            }

            return objList;
        }
        #endregion

        #region static Static methods

        /// <summary>
        /// Batches like the main table's BulkInsert. A null or empty sequence does nothing, and the
        /// first row of each statement carries the header. A buffer over 1047552 characters is
        /// executed and restarted, and the remainder is flushed at the end.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgManualInfWarnAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();

            foreach (TgManualInfWarnAudit item in items)
            {
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey:includePrimaryKey, insertOption:insertOption));
                else
                    sb.Append(", ");

                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            if (sb.Length > 0)
                sql.ExecNon(sb);
        }
        #endregion

        #region enum

        /// <summary>
        /// Member names and Description texts match, so the text written to audit_dml equals the
        /// names shown.
        /// </summary>
        public enum EAuditDml 
        {
            [System.ComponentModel.Description("insert")]
            insert,

            [System.ComponentModel.Description("update")]
            update,

            [System.ComponentModel.Description("delete")]
            delete
        }
        /// <summary>
        /// The values written to code_prefix by _codePrefix. Description text and name are the same
        /// for all six members.
        /// </summary>
        public enum ECodePrefix 
        {
            [System.ComponentModel.Description("MW")]
            MW,

            [System.ComponentModel.Description("MI")]
            MI,

            [System.ComponentModel.Description("MN")]
            MN,

            [System.ComponentModel.Description("MP")]
            MP,

            [System.ComponentModel.Description("MG")]
            MG,

            [System.ComponentModel.Description("MC")]
            MC
        }
        #endregion
    }
}
