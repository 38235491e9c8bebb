/*
 * Maps rows of the tg_manual_inf_warn table to objects and back. The SqlName attributes let the
 * SqlAtt helper build INSERT and UPDATE statements, while reads go through a fixed SELECT. A new
 * row starts from the public constructor without Code. Insert writes it and then takes Code from
 * the connection's last insert ID. Loaded rows come from SelectList through the full constructor.
 * The two Select overloads narrow SelectList with a WHERE clause and keep the first row, and
 * BulkInsert packs many objects into multi-row INSERT statements.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_manual_inf_warn")]
    public class TgManualInfWarn : IDbCrud
    {
        #region fields
        /// <summary>
        /// Joins prefix and number into one string. string.Format calls ToString on the enum, so it
        /// uses the member name, not the Description text that _codePrefix writes to the column. A
        /// member named MW with Code 12 gives MW12.
        /// </summary>
        public string FullCode
        {
            get { return string.Format("{0}{1}", (object)CodePrefix, (object)Code); }
        }

        /// <summary>
        /// The column attribute sits on this string twin instead of on CodePrefix, so the mapper
        /// reads and writes text. The getter turns the enum into its Description, and the setter
        /// parses the text back through EnumExtension.Parse. Together with Code it forms the key.
        /// </summary>
        [SqlName("code_prefix", PrimaryKey: true)]
        public string _codePrefix { get { return CodePrefix.GetEnumDescription();  } set { CodePrefix = (ECodePrefix) EnumExtension.Parse(typeof(ECodePrefix), value);}}
        public ECodePrefix CodePrefix { get; set; }

        /// <summary>
        /// Only the loading constructor or Insert can fill Code. Objects built for new rows keep 0
        /// until they are inserted.
        /// </summary>
        [SqlName("code", PrimaryKey: true, AutoIncrement: true)]
        public int Code { get; private set;}

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        [SqlName("descript")]
        public string Descript { get; set; }

        [SqlName("detailed_descript")]
        public string DetailedDescript { get; set; }

        [SqlName("default_pts")]
        public decimal DefaultPts { get; set; }

        [SqlName("deleted")]
        public Boolean Deleted { get; set; }

        [SqlName("mem_code_user")]
        public int MemCodeUser { get; set; }

        [SqlName("is_noip")]
        public Boolean IsNoip { get; set; }

        [SqlName("rk_metric_item_id")]
        public int? RkMetricItemId { get; private set; }

        [SqlName("policy_inf_type_id")]
        public int? PolicyInfTypeId { get; private set; }

        [SqlName("policy_inf_value")]
        public string PolicyInfValue { get; private set; }

        [SqlName("created")]
        public DateTime Created { get; private set; }

        /// <summary>
        /// Flagged ReadOnly for the mapper. The constructor for new rows never sets it, so it stays
        /// default(DateTime) until the row is read back.
        /// </summary>
        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        [SqlName("policy_start")]
        public DateTime PolicyStart { get; private set; }

        #endregion

        #region ToString
        public override string ToString()
        {
            return $"[TgManualInfWarn CodePrefix='{CodePrefix}' Code='{Code}' CompCode='{CompCode}' Descript='{Descript}' DetailedDescript='{DetailedDescript}' DefaultPts='{DefaultPts}' Deleted='{Deleted}' MemCodeUser='{MemCodeUser}' IsNoip='{IsNoip}' RkMetricItemId='{RkMetricItemId}' PolicyInfTypeId='{PolicyInfTypeId}' PolicyInfValue='{PolicyInfValue}', Created='{Created.MyDt()}', PolicyStart='{PolicyStart.MyDt()}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK CodePrefix='{CodePrefix}' Code='{Code}' ]";
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Builds a row that is not yet stored. Code and Updated are left unset, so Code is 0 until
        /// Insert assigns the generated value.
        /// </summary>
        public TgManualInfWarn(ECodePrefix codePrefix, string compCode, string descript, string detailedDescript, decimal defaultPts, Boolean deleted, int memCodeUser, Boolean isNoip, int? rkMetricItemId, int? policyInfTypeId, string policyInfValue, DateTime created, DateTime policyStart)
        {
            CodePrefix = codePrefix;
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
            Created = created;
            PolicyStart = policyStart;
        }

        /// <summary>
        /// Rebuilds a stored row for SelectList. The prefix arrives as column text and goes through
        /// _codePrefix so that it is parsed into the enum.
        /// </summary>
        public TgManualInfWarn(string codePrefix, int code, string compCode, string descript, string detailedDescript, decimal defaultPts, Boolean deleted, int memCodeUser, Boolean isNoip, int? rkMetricItemId, int? policyInfTypeId, string policyInfValue, DateTime created, DateTime updated, DateTime policyStart)
        {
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
            Created = created;
            Updated = updated;
            PolicyStart = policyStart;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Runs the UPDATE that SqlAtt derives from this object's attributes and returns the
        /// executed SQL text.
        /// </summary>
        public string Update(ISql sql)
        {
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.Default); } 
        /// <summary>
        /// LastInsertID is read right after ExecNon on the same ISql, so it belongs to this INSERT.
        /// A generated value of 57 sets Code to 57. The one-argument overload passes
        /// EInsertOption.Default.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, insertOption:insertOption);
            sql.ExecNon(query);
            Code = (int) sql.LastInsertID;
            return query;
        }
        #endregion

        #region static Select

        /// <summary>
        /// Matches both key columns, with values passed through sql.Esc. It returns null when
        /// nothing matches, otherwise the first row.
        /// </summary>
        public static TgManualInfWarn Select(ISql sql, ECodePrefix codePrefix, int code)
        {
            string where = "code_prefix = " + sql.Esc(codePrefix) + " AND code = " + sql.Esc(code);
            List<TgManualInfWarn> list = SelectList(sql, where);
            
            if (list.Count == 0) {
            	return null;
            }
            
            return list[0];
        }

        /// <summary>
        /// Company code and policy type are not the key, so several rows may match. With no ORDER
        /// BY, the row returned is whichever the database yields first, and null when none match.
        /// </summary>
        public static TgManualInfWarn Select(ISql sql, string compCode, int? policyInfTypeId)
        {
            string where = "comp_code = " + sql.Esc(compCode) + " AND policy_inf_type_id = " + sql.Esc(policyInfTypeId);
            List<TgManualInfWarn> list = SelectList(sql, where);
            
            if (list.Count == 0) {
            	return null;
            }
            
            return list[0];
        }

        /// <summary>
        /// The where text is appended verbatim after WHERE, so callers must escape any values in
        /// it. A null or empty where reads the whole table.
        /// </summary>
        public static List<TgManualInfWarn> SelectList(ISql sql, string where = null)
        {
            List<TgManualInfWarn> objList = new List<TgManualInfWarn>();

            // This column order defines the reader indexes below, so adding or moving a column
            // means changing both together.
            string stringQuery = "SELECT code_prefix, `code`, comp_code, descript, detailed_descript, default_pts, deleted, mem_code_user, is_noip,  rk_metric_item_id, policy_inf_type_id, policy_inf_value, created, updated, policy_start FROM tg_manual_inf_warn";

            if (!String.IsNullOrEmpty(where))
                stringQuery += " WHERE " + where;

            int i = 0;
            using (IRtMySqlDataReader dbReader = sql.Exec(stringQuery))
            {
                while (dbReader.Read())
                {
                    // The index restarts at 0 for each row and each getter advances it by one.
                    // Columns behind nullable properties use the N getters.
                    i = 0;
                    var item = new TgManualInfWarn(
                        codePrefix: dbReader.GetString(i++)
                        ,code: dbReader.GetInt32(i++)
                        ,compCode: dbReader.GetString(i++)
                        ,descript: dbReader.GetString(i++)
                        ,detailedDescript: dbReader.GetString(i++)
                        ,defaultPts: dbReader.GetDecimal(i++)
                        ,deleted: dbReader.GetBoolean(i++)
                        ,memCodeUser: dbReader.GetInt32(i++)
                        ,isNoip: dbReader.GetBoolean(i++)
                        ,rkMetricItemId: dbReader.GetInt32N(i++)
                        ,policyInfTypeId: dbReader.GetInt32N(i++)
                        ,policyInfValue: dbReader.GetStringN(i++)
                        ,created: dbReader.GetDateTime(i++)
                        ,updated: dbReader.GetDateTime(i++)
                        ,policyStart: dbReader.GetDateTime(i++)
                    );

                    objList.Add(item);
                }
            }

            return objList;
        }
        #endregion

        #region static Static methods

        /// <summary>
        /// An empty or null sequence returns before any SQL runs. includePrimaryKey goes to both
        /// the header and each row, so their column lists line up.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgManualInfWarn> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();

            foreach (TgManualInfWarn item in items)
            {
                // An empty buffer means a new statement begins, so it gets the INSERT header. Each
                // later row in that statement is preceded by a comma.
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey:includePrimaryKey, insertOption:insertOption));
                else
                    sb.Append(", ");

                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Once the buffer passes 1047552 characters it is executed and cleared, so the
                // next item starts a new statement with its own header. The check runs after a row
                // is added, so a statement can exceed the limit by one row.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            // Sends the last partial batch. This is skipped when the final row has just triggered
            // a flush.
            if (sb.Length > 0)
                sql.ExecNon(sb);
        }
        #endregion
    }
}
