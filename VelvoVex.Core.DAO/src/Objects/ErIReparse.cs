/*
 * Maps one row of the er_i_reparse table to an object and back. The public constructor builds a
 * new record in memory, Insert writes it and copies the generated key into Id, and Update writes
 * the current property values back. SelectList reads rows through the private constructor, which
 * takes raw column values in SELECT order and passes the two enum columns through their string
 * properties; Select narrows that to one id. In memory the type and status are held as enums in
 * ReparseType and ReparseStatus, while the table only sees the string forms exposed by
 * _reparseType and _reparseStatus.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    using EReparseType = VelvoVex.Core.DAO.Objects.RkReparseComplete.EReparseType;
    /// <summary>
    /// Only properties carrying SqlName correspond to columns. ReparseType and ReparseStatus carry
    /// none, so they reach the table solely through their string twins below.
    /// </summary>
    [SqlName("er_i_reparse", false, true, false, false, false)]
    public class ErIReparse
    {
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("reparse_type", false, true, false, false, false)]
        public string _reparseType { get => ReparseType.GetEnumDescription(); set => ReparseType = (EReparseType)EnumExtension.Parse(typeof(EReparseType), value); }
        public EReparseType ReparseType { get; private set; }

        [SqlName("mem_code", false, true, false, false, false)]
        public int? MemCode { get; private set; }

        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; private set; }

        [SqlName("p_start", false, true, false, false, false)]
        public DateTime PStart { get; private set; }

        [SqlName("reparse_status", false, true, false, false, false)]
        public string _reparseStatus { get => ReparseStatus.GetEnumDescription(); set => ReparseStatus = (EReparseStatus)EnumExtension.Parse(typeof(EReparseStatus), value); }
        /// <summary>
        /// Unlike ReparseType, this has a public setter, so a loaded record's status can be changed
        /// and then saved with Update through _reparseStatus.
        /// </summary>
        public EReparseStatus ReparseStatus { get; set; }

        /// <summary>
        /// Length limit kept alongside FailMessage. Neither the FailMessage setter nor the
        /// constructors apply it, so this class stores a longer value as given.
        /// </summary>
        public static readonly int FailMessageLength = 300;
        [SqlName("fail_message", false, true, false, false, false)]
        public string FailMessage { get; set; }

        [SqlName("reparse_group_id", false, true, false, false, false)]
        public int? ReparseGroupId { get; private set; }

        [SqlName("system_name", false, true, false, false, false)]
        public string SystemName { get; private set; }

        [SqlName("system_user", false, true, false, false, false)]
        public string SystemUser { get; private set; }

        [SqlName("descript", false, true, false, false, false)]
        public string Descript { get; private set; }

        /// <summary>
        /// TStart, TEnd and TSRun are nullable and publicly settable, so they can be filled after
        /// construction and written with Update.
        /// </summary>
        [SqlName("t_start", false, true, false, false, false)]
        public DateTime? TStart { get; set; }

        [SqlName("t_end", false, true, false, false, false)]
        public DateTime? TEnd { get; set; }

        [SqlName("ts_run", false, true, false, false, false)]
        public decimal? TSRun { get; set; }

        /// <summary>
        /// Created and Updated are assigned only by the row-reading constructor. On an object built
        /// with the public constructor they stay at the DateTime default until the row is read
        /// back.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// The interpolation only substitutes the nameof names; the doubled braces come out as {0}
        /// to {14} placeholders for string.Format. TSRun uses 0.000, so 1.5 prints as 1.500, and a
        /// null TSRun prints as empty text.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString() => string.Format
        (
            $"[{nameof(ErIReparse)} {nameof(Id)}='{{0}}' {nameof(CompCode)}='{{1}}' {nameof(ReparseType)}='{{2}}' {nameof(MemCode)}='{{3}}' {nameof(VehCode)}='{{4}}' " +
            $"{nameof(PStart)}='{{5}}' {nameof(ReparseStatus)}='{{6}}' {nameof(FailMessage)}='{{7}}' {nameof(ReparseGroupId)}='{{8}}' {nameof(SystemName)}='{{9}}' " +
            $"{nameof(SystemUser)}='{{10}}' {nameof(Descript)}='{{11}}', {nameof(TStart)}='{{12}}' {nameof(TEnd)}='{{13}}' {nameof(TSRun)}='{{14:0.000}}']",
            Id, CompCode, ReparseType, MemCode, VehCode, PStart.MyDate(), ReparseStatus, FailMessage, ReparseGroupId, SystemName, SystemUser, Descript, TStart.MyDt(), TEnd.MyDt(), TSRun
        );

        #region Constructors

        /// <summary>
        /// Builds an unsaved record. Id stays 0 until Insert sets it, and Created and Updated stay
        /// at their defaults until the row is read back.
        /// </summary>
        public ErIReparse(
            string compCode,
            EReparseType reparseType,
            int? memCode,
            string vehCode,
            DateTime pStart,
            EReparseStatus reparseStatus,
            string failMessage,
            int? reparseGroupId,
            string systemName,
            string systemUser,
            string descript,
            DateTime? tStart,
            DateTime? tEnd,
            decimal? tsRun
        )
        {
            CompCode = compCode;
            ReparseType = reparseType;
            MemCode = memCode;
            VehCode = vehCode;
            PStart = pStart;
            ReparseStatus = reparseStatus;
            FailMessage = failMessage;
            ReparseGroupId = reparseGroupId;
            SystemName = systemName;
            SystemUser = systemUser;
            Descript = descript;
            TStart = tStart;
            TEnd = tEnd;
            TSRun = tsRun;
        }
        /// <summary>
        /// Used only by SelectList. Parameters follow the SELECT column order, in which created and
        /// updated come before t_start, t_end and ts_run. The type and status arrive as strings and
        /// are assigned through _reparseType and _reparseStatus, so parsing sets the enum
        /// properties.
        /// </summary>
        private ErIReparse(
            int id,
            string compCode,
            string reparseType,
            int? memCode,
            string vehCode,
            DateTime pStart,
            string reparseStatus,
            string failMessage,
            int? reparseGroupId,
            string systemName,
            string systemUser,
            string descript,
            DateTime created,
            DateTime updated,
            DateTime? tStart,
            DateTime? tEnd,
            decimal? tsRun)
        {
            Id = id;
            CompCode = compCode;
            _reparseType = reparseType;
            MemCode = memCode;
            VehCode = vehCode;
            PStart = pStart;
            _reparseStatus = reparseStatus;
            FailMessage = failMessage;
            ReparseGroupId = reparseGroupId;
            SystemName = systemName;
            SystemUser = systemUser;
            Descript = descript;
            Created = created;
            Updated = updated;
            TStart = tStart;
            TEnd = tEnd;
            TSRun = tsRun;
        }

        #endregion

        #region Data Operation

        /// <summary>
        /// SqlAtt produces the query text from this object; it is executed without reading any
        /// results and then returned to the caller.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Insert);
            sql.ExecNon(query);
            // LastInsertID is read right after ExecNon so that it refers to this insert, then
            // narrowed to int to fit Id.
            Id = (int)sql.LastInsertID;
            return query;
        }

        // Where
        public static ErIReparse Select(ISql sql, int id)
        {
            // nameof(id) yields the literal text id, so an id of 42 produces the filter id = 42.
            // When no row matches, Select returns null rather than throwing.
            string where = $"{nameof(id)} = {id}";
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            else return list[0];
        }
        public static System.Collections.Generic.List<ErIReparse> SelectList(ISql sql, string where = null)
        {
            var list = new System.Collections.Generic.List<ErIReparse>();

            const string query =
                "SELECT " +
                    "id, " +
                    "comp_code, " +
                    "reparse_type, " +
                    "mem_code, " +
                    "veh_code, " +
                    "p_start, " +
                    "reparse_status, " +
                    "fail_message, " +
                    "reparse_group_id, " +
                    "system_name, " +
                    "system_user, " +
                    "descript, " +
                    "created, " +
                    "updated, " +
                    "t_start, " +
                    "t_end, " +
                    "ts_run " +
                "FROM er_i_reparse";

            // A null or empty filter reads the whole table; any other text is appended verbatim
            // after WHERE.
            string q = string.IsNullOrEmpty(where) ? query : $"{query} WHERE {where}";

            int i = 0;
            using (var reader = sql.Exec(q))
                while (reader.Read())
                {
                    // i is reset for each row. C# evaluates arguments left to right, so each i++
                    // walks columns 0 to 16 in the same order as the constructor parameters.
                    // Adding or moving a column means changing the SELECT list and this argument
                    // list together.
                    i = 0;
                    // The N getters are used for the nullable columns mem_code, veh_code,
                    // fail_message, reparse_group_id, t_start, t_end and ts_run; all other columns
                    // use plain getters.
                    var row = new ErIReparse
                    (
                        reader.GetInt32(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetInt32N(i++),
                        reader.GetStringN(i++),
                        reader.GetDateTime(i++),
                        reader.GetString(i++),
                        reader.GetStringN(i++),
                        reader.GetInt32N(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetDateTime(i++),
                        reader.GetDateTime(i++),
                        reader.GetDateTimeN(i++),
                        reader.GetDateTimeN(i++),
                        reader.GetDecimalN(i++)
                    );
                    list.Add(row);
                }

            // The using block has disposed the reader before the list is returned. An empty result
            // gives an empty list, not null.
            return list;
        }

        #endregion
    }
}
