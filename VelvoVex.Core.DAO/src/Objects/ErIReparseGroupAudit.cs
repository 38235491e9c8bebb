/*
 * Maps rows of er_i_reparse_group_audit. Each row holds an operation kind from EDml (insert,
 * update or delete) plus a group id, company code, period start, group stage and mysql_user value.
 * It follows the same read and write pattern as the other mapped types, with three differences:
 * the key is a ulong, the timestamp T is filled only when a row is read back, and Select escapes
 * the id through sql.Esc before building the filter. DebuggerStepThrough on the members makes the
 * debugger step over them.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("er_i_reparse_group_audit", false, true, false, false, false)]
    public class ErIReparseGroupAudit
    {
        [SqlName("id", true, true, false, false, false)]
        public ulong Id { get; private set; }

        /// <summary>
        /// T has a private setter and only the row-reading constructor sets it. An entry built with
        /// the public constructor keeps the DateTime default in T.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }

        [SqlName("dml", false, true, false, false, false)]
        public string _dml { get => Dml.GetEnumDescription(); set => Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
        public EDml Dml { get; private set; }

        [SqlName("group_id", false, true, false, false, false)]
        public int GroupId { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("p_start", false, true, false, false, false)]
        public DateTime PStart { get; private set; }

        [SqlName("group_stage", false, true, false, false, false)]
        public string _groupStage { get => GroupStage.GetEnumDescription(); set => GroupStage = (EGroupStage)EnumExtension.Parse(typeof(EGroupStage), value); }
        public EGroupStage GroupStage { get; private set; }

        [SqlName("mysql_user", false, true, false, false, false)]
        public string MysqlUser { get; private set; }


        [DebuggerStepThrough]
        public override string ToString() => string.Format
        (
            $"[{nameof(ErIReparseGroupAudit)} {nameof(Id)}='{{0}}' {nameof(Dml)}='{{1}}' {nameof(GroupId)}='{{2}}' {nameof(CompCode)}='{{3}}' {nameof(PStart)}='{{4}}' {nameof(GroupStage)}='{{5}}' {nameof(MysqlUser)}='{{6}}' ]",
            Id, Dml, GroupId, CompCode, PStart.MyDt(), GroupStage, MysqlUser
        );

        /// <summary>
        /// Each member's Description matches its own name, so the stored text for an operation is
        /// the same lowercase word whether it comes from the description or the name.
        /// </summary>
        public enum EDml
        {
            [System.ComponentModel.Description("insert")]
            insert,

            [System.ComponentModel.Description("update")]
            update,

            [System.ComponentModel.Description("delete")]
            delete
        }

        #region Constructors

        /// <summary>
        /// Creates an unsaved audit entry. Id stays 0 until Insert assigns it.
        /// </summary>
        [DebuggerStepThrough]
        public ErIReparseGroupAudit(
            EDml dml,
            int groupId,
            string compCode,
            DateTime pStart,
            EGroupStage groupStage,
            string mysqlUser
        )
        {
            Dml = dml;
            GroupId = groupId;
            CompCode = compCode;
            PStart = pStart;
            GroupStage = groupStage;
            MysqlUser = mysqlUser;
        }
        /// <summary>
        /// Called only from SelectList. The dml and group_stage values arrive as strings and are
        /// parsed through _dml and _groupStage.
        /// </summary>
        [DebuggerStepThrough]
        private ErIReparseGroupAudit(
            ulong id,
            DateTime t,
            string dml,
            int groupId,
            string compCode,
            DateTime pStart,
            string groupStage,
            string mysqlUser
        )
        {
            Id = id;
            T = t;
            _dml = dml;
            GroupId = groupId;
            CompCode = compCode;
            PStart = pStart;
            _groupStage = groupStage;
            MysqlUser = mysqlUser;
        }

        #endregion

        #region Data Operation

        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Insert);
            sql.ExecNon(query);
            // The generated key is read after ExecNon and cast to ulong to match the unsigned Id.
            Id = (ulong)sql.LastInsertID;
            return query;
        }

        // Where
        [DebuggerStepThrough]
        public static ErIReparseGroupAudit Select(ISql sql, ulong id)
        {
            // Unlike the other mapped types, the id passes through sql.Esc before it is placed in
            // the filter after id =.
            string where = $"{nameof(id)} = {sql.Esc(id)}";
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            else return list[0];
        }
        [DebuggerStepThrough]
        public static System.Collections.Generic.List<ErIReparseGroupAudit> SelectList(ISql sql, string where = null)
        {
            var list = new System.Collections.Generic.List<ErIReparseGroupAudit>();

            const string query =
                "SELECT " +
                    "id, " +
                    "t, " +
                    "dml, " +
                    "group_id, " +
                    "comp_code, " +
                    "p_start, " +
                    "group_stage, " +
                    "mysql_user " +
                "FROM er_i_reparse_group_audit";

            // A null or empty where selects every audit row; any other text follows WHERE
            // unchanged.
            string q = string.IsNullOrEmpty(where) ? query : $"{query} WHERE {where}";

            int i = 0;
            using (var reader = sql.Exec(q))
                while (reader.Read())
                {
                    // i restarts for each row, and left-to-right evaluation reads columns 0 to 7
                    // in constructor order, starting with GetUInt64 for the unsigned id.
                    i = 0;
                    var row = new ErIReparseGroupAudit
                    (
                        reader.GetUInt64(i++),
                        reader.GetDateTime(i++),
                        reader.GetString(i++),
                        reader.GetInt32(i++),
                        reader.GetString(i++),
                        reader.GetDateTime(i++),
                        reader.GetString(i++),
                        reader.GetString(i++)
                    );
                    list.Add(row);
                }

            return list;
        }

        #endregion
    }
}
