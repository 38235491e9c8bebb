/*
 * Reads rows of tg_parse_by_member_log_audit, each of which records an insert, update or delete on
 * a log row (LogId) together with a time and a parse state. Rows can be read singly by id, by any
 * where text, or in pages: the paged read returns rows at or above a start id in id order, plus
 * the highest id it read. There is no insert or update, and the only constructor is private and is
 * called by the reader.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
    // tg_parse_by_member_log_audit
    [SqlName("tg_parse_by_member_log_audit")]

    public class TgParseByMemberLogAudit
    {
        // Primary Key
        [SqlName("id", PrimaryKey: true)]
        public ulong Id { get; private set; }

        #region - Not Null -
        [SqlName("log_id")]
        public ulong LogId { get; private set; }
        [SqlName("dml")]
        public string _dml
        {
            // The dml column stores the Description text of EDml, e.g. "update" for EDml.update,
            // and has no null handling.
            get { return Dml.GetEnumDescription(); }
            set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
        }
        public enum EDml
        {
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete
        }
        public EDml Dml { get; private set; }
        /// <summary>
        /// ReadOnly, so a value is only ever read from the row.
        /// </summary>
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }

        [SqlName("parse_state")]
        public string _parseState
        {
            get { return ParseState.GetEnumDescription(); }
            set { ParseState = (EParseState)EnumExtension.Parse(typeof(EParseState), value); }
        }
        public enum EParseState
        {
            [Description("start")]
            start,
            [Description("success")]
            success,
            [Description("fail")]
            fail
        }
        public EParseState ParseState { get; private set; }
        #endregion
        public override string ToString()
        {
            return $"[TgParseByMemberLogAudit Id='{Id}' LogId='{LogId}' Dml='{Dml}' ParseState='{ParseState}' ]";
        }

        /// <summary>
        /// The string columns pass through the underscore setters, so the EDml and EParseState
        /// values are parsed from text here.
        /// </summary>
        private TgParseByMemberLogAudit(ulong id,
                    ulong logId,
                    String dml,
                    DateTime t,
                    String parseState)
        {
            this.Id = id;
            this.LogId = logId;
            this._dml = dml;
            this.T = t;
            this._parseState = parseState;
        }

        public static TgParseByMemberLogAudit Select(ISql sql, int id)
        {
            // The id is appended without Esc. It is an int, so its text is made up only of digits
            // and an optional minus sign.
            var where = "id = " + id.ToString();
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        public static List<TgParseByMemberLogAudit> SelectList(ISql sqlPar, long startPos, out long? maxId, out int recordsRead, int? limit = null)
        {
            // ORDER BY and LIMIT ride inside the where text because SelectList appends it after
            // WHERE. For example, startPos 500 with limit 100 gives "WHERE id >= 500 ORDER BY id
            // LIMIT 100".
            string where = "id >= " + startPos.ToString() + " ORDER BY id";

            if (limit != null)
            {
                where = $"{where} LIMIT {limit}";
            }
            var audToImport = TgParseByMemberLogAudit.SelectList(sqlPar, where);
            recordsRead = audToImport.Count;
            // maxId is null when nothing was read. Because the filter is inclusive (>=), passing
            // maxId back unchanged as startPos would return that row again.
            if (audToImport.Count == 0) maxId = null;
            else maxId = audToImport.Max(x => (long)x.Id);
            return audToImport;
        }
        public static List<TgParseByMemberLogAudit> SelectList(ISql sql, string? where = null)
        {
            var list = new List<TgParseByMemberLogAudit>();

            var sqlSt = @"SELECT id, log_id, dml, t, parse_state FROM tg_parse_by_member_log_audit";

            if (!string.IsNullOrEmpty(where))
            {
                sqlSt += " WHERE " + where;
            }

            // The column order follows the SELECT list: id, log_id, dml, t, parse_state.
            var iCol = 0;
            using (var rdr = sql.Exec(sqlSt))
            {
                while (rdr.Read())
                {
                    iCol = 0;
                    var rec = new TgParseByMemberLogAudit(rdr.GetUInt64(iCol++),
                            rdr.GetUInt64(iCol++),
                            rdr.GetString(iCol++),
                            rdr.GetDateTime(iCol++),
                            rdr.GetString(iCol++));
                    list.Add(rec);
                }
            }
            return list;
        }
    }
}
