/*
 * Maps rows of the rk_item_mitigation_audit table to objects that can only be read. SelectList is
 * the only path that creates instances. It runs one SELECT, reads each row by column position and
 * passes the values to the private constructor; Select narrows that to one audit id. Three
 * string-backed properties turn database text into the enum properties through
 * EnumExtension.Parse, and back into text through GetEnumDescription. Update and Insert always
 * throw, so these objects are never written back through them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rk_item_mitigation_audit")]
    public class RkItemMitigationAudit : IDbCrud
    {
        /// <summary>
        /// Primary key, set only from the database row. It is marked auto-increment and read-only,
        /// so its value comes from the table, not from callers.
        /// </summary>
        [SqlName("audit_id", PrimaryKey: true, ReadOnly: true, AutoIncrement: true)]
        public int AuditId { get; private set; }
        [SqlName("audit_t", ReadOnly: true)]
        public DateTime AuditT { get; private set; }
        /// <summary>
        /// String form of AuditDml that the column maps to. Reading it gives the enum's description
        /// text, and writing it parses the text into AuditDml, so both properties always describe
        /// the same value.
        /// </summary>
        [SqlName("audit_dml", ReadOnly: true)]
        public string _auditDml { get { return AuditDml.GetEnumDescription(); } set { AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value); } }
        public EAuditDml AuditDml { get; private set; }
        [SqlName("id")]
        public int Id { get; private set; }
        [SqlName("profile_id")]
        public int ProfileId { get; private set; }
        [SqlName("metric_item_id")]
        public int MetricItemId { get; private set; }
        [SqlName("mem_code")]
        public int MemCode { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        /// <summary>
        /// Same string-to-enum bridge as _auditDml, here backing ProvType; EProvType defines the
        /// single member training.
        /// </summary>
        [SqlName("prov_type")]
        public string _provType { get { return ProvType.GetEnumDescription(); } set { ProvType = (EProvType)EnumExtension.Parse(typeof(EProvType), value); } }
        public EProvType ProvType { get; private set; }
        [SqlName("prov_id")]
        public long ProvId { get; private set; }
        [SqlName("t_from")]
        public DateTime TFrom { get; private set; }
        /// <summary>
        /// The only DateTime column read with GetDateTimeN, which matches its nullable type.
        /// </summary>
        [SqlName("t_to")]
        public DateTime? TTo { get; private set; }
        [SqlName("mitigation_action")]
        public string _mitigationAction { get { return MitigationAction.GetEnumDescription(); } set { MitigationAction = (EMitigationAction)EnumExtension.Parse(typeof(EMitigationAction), value); } }
        public EMitigationAction MitigationAction { get; private set; }
        /// <summary>
        /// Points and percent are both nullable and are read with GetDecimalN, so a row may carry
        /// either one, both or neither.
        /// </summary>
        [SqlName("mitigation_points")]
        public decimal? MitigationPoints { get; private set; }
        [SqlName("mitigation_percent")]
        public decimal? MitigationPercent { get; private set; }
        [SqlName("mysql_user")]
        public string MysqlUser { get; private set; }


        /// <summary>
        /// Builds one line of debug text from the fields, formatting TFrom and TTo with MyDt.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkItemMitigationAudit AuditId='{AuditId}' AuditDml='{AuditDml}' Id='{Id}' ProfileId='{ProfileId}' MetricItemId='{MetricItemId}' MemCode='{MemCode}' CompCode='{CompCode}' ProvType='{ProvType}' ProvId='{ProvId}' TFrom='{TFrom.MyDt()}' TTo='{TTo.MyDt()}' MitigationAction='{MitigationAction}' MitigationPoints='{MitigationPoints}' MitigationPercent='{MitigationPercent}' MysqlUser='{MysqlUser}' ]";
        }
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK AuditId='{AuditId}' ]";
        }

        /// <summary>
        /// The constructor is private, so instances come only from SelectList. The audit_dml,
        /// prov_type and mitigation_action strings are assigned through the underscore properties,
        /// which parse them into enums. The parameter order must match the SELECT column order,
        /// because SelectList passes the columns by position.
        /// </summary>
        [DebuggerStepThrough]
        RkItemMitigationAudit(int auditId, DateTime auditT, string auditDml, int id, int profileId, int metricItemId, int memCode, string compCode, string provType, long provId, DateTime tFrom, DateTime? tTo, string mitigationAction, decimal? mitigationPoints, decimal? mitigationPercent, string mysqlUser)
        {
            AuditId = auditId;
            AuditT = auditT;
            _auditDml = auditDml;
            Id = id;
            ProfileId = profileId;
            MetricItemId = metricItemId;
            MemCode = memCode;
            CompCode = compCode;
            _provType = provType;
            ProvId = provId;
            TFrom = tFrom;
            TTo = tTo;
            _mitigationAction = mitigationAction;
            MitigationPoints = mitigationPoints;
            MitigationPercent = mitigationPercent;
            MysqlUser = mysqlUser;
        }


// #Region //--------------------------DbCrud Update Insert Methods----------------------------
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Satisfies IDbCrud but always throws, so any caller that updates through the
            // interface must expect an exception for this type.
            throw new Exception("Cannot UPDATE, this table is read-only.");
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Like Update, inserting through IDbCrud always throws for this type.
            throw new Exception("Cannot INSERT, this table is read-only.");
        }
// #End Region

// #Region //--------------------------DbCrud Select Methods----------------------------
        [DebuggerStepThrough]
        public static RkItemMitigationAudit Select(ISql sql, int auditId)
        {
            // audit_id is the primary key, so this filter matches at most one row; the id still
            // passes through sql.Esc before it goes into the text.
            string where = $"audit_id = {sql.Esc(auditId)}";
            List<RkItemMitigationAudit> list = SelectList(sql, where);

            // An audit id with no row gives an empty list, so this returns null rather than
            // throwing.
            if (list.Count == 0) return null;
            return list[0];
        }

        [DebuggerStepThrough]
        public static List<RkItemMitigationAudit> SelectList(ISql sql, string @where = null)
        {
            List<RkItemMitigationAudit> list = new List<RkItemMitigationAudit>();

            // This column order is the contract with the constructor call below: sixteen columns,
            // read at ordinals 0 to 15.
            string query = "SELECT audit_id, audit_t, audit_dml, id, profile_id, metric_item_id, mem_code, comp_code, prov_type, prov_id, t_from, t_to, mitigation_action, mitigation_points, mitigation_percent, mysql_user FROM rk_item_mitigation_audit";
            // A null or empty filter selects every audit row. Any other text is appended after
            // WHERE exactly as given, so callers build and escape it themselves.
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;


            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Reset for each row. C# evaluates arguments left to right, so each i++ moves
                    // to the next column in SELECT order: audit_id at 0, audit_t at 1, through
                    // mysql_user at 15.
                    i = 0;
                    RkItemMitigationAudit t = new RkItemMitigationAudit(
                        reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetString(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetString(i++), reader.GetString(i++), reader.GetInt64(i++), reader.GetDateTime(i++), reader.GetDateTimeN(i++), reader.GetString(i++), reader.GetDecimalN(i++), reader.GetDecimalN(i++), reader.GetString(i++)
                        );

                    list.Add(t);
                }
            }

            return list;
        }
// #End Region

// #Region //--------------------------Enumerations----------------------------
        public enum EAuditDml
        {
            /// <summary>
            /// Each description text equals its member name, so GetEnumDescription returns the
            /// member name itself.
            /// </summary>
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete,
        }
        /// <summary>
        /// Only one provider type is defined, and _provType parses the prov_type text into it.
        /// </summary>
        public enum EProvType
        {
            [Description("training")]
            training,
        }
// #End Region       
    }
}
