/*
 * Maps rows of the tg_parse_by_member_log table to objects and back. The public constructor builds
 * a new row in memory, Insert writes it and stores the generated id, and Update writes the current
 * values back. SelectList reads rows through the private constructor, whose parameter order must
 * match the SELECT column list. Enum-backed columns are held as enums, and the underscore-prefixed
 * string properties translate them to and from their Description text for storage. BulkInsert
 * packs many rows into multi-row INSERT statements.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    // tg_parse_by_member_log
    // ECrudOptions.DbCrud generates all select insert update BulkInsert methods for this class
    [SqlName("tg_parse_by_member_log")]
    public class TgParseByMemberLog : IDbCrud
    {
        // Primary Key
        [SqlName("id", PrimaryKey: true)]
        public UInt64 Id { get; private set; }
        #region - Not Null -
        [SqlName("mem_code")]
        public Int32 MemCode { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        #endregion
        #region - Nullable -
        [SqlName("ws_queue_id")]
        public UInt64? WsQueueId { get; private set; }
        [SqlName("tg_img")]
        public long? TgImg { get; private set; }
        /// <summary>
        /// TStart has no nullable type, so every row read or built must carry a start time.
        /// </summary>
        [SqlName("t_start")]
        public DateTime TStart { get; private set; }
        [SqlName("t_end")]
        public DateTime? TEnd { get; set; }
        [SqlName("t_run_seconds")]
        public decimal? TRunSeconds { get; set; }
        [SqlName("t_start_parse_passed")]
        public DateTime? TStartParsePassed { get; private set; }
        [SqlName("t_start_parse")]
        public DateTime? TStartParse { get; set; }
        [SqlName("parse_type")]
        public string _parseType
        {
            // Null ParseType becomes a null column; otherwise the Description text is stored, e.g.
            // EParseType.wtd becomes "wtd".
            get { return ParseType == null ? null : ((EParseType)ParseType).GetEnumDescription(); }
            // Null text gives a null ParseType; any other text is parsed back into an EParseType
            // through EnumExtension.Parse.
            set { ParseType = value == null ? null : (EParseType)EnumExtension.Parse(typeof(EParseType), value); }
        }
        public enum EParseType
        {
            [Description("full")]
            full,
            [Description("wtd")]
            wtd
        }
        /// <summary>
        /// Private setter: this value is only set through the public constructor or through
        /// _parseType when a row is read.
        /// </summary>
        public EParseType? ParseType { get; private set; }
        [SqlName("parse_state")]
        public string _parseState
        {
            // Unlike parse_type there is no null branch here, and SelectList reads this column
            // with GetString, so a value is always expected.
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
        /// <summary>
        /// Publicly settable, so the state can move from start to success or fail on an existing
        /// record before Update.
        /// </summary>
        public EParseState ParseState { get; set; }
        [SqlName("end_act")]
        public string _endAct
        {
            // Same null-to-null mapping as parse_type, applied to the ETachoMode enum.
            get { return EndAct == null ? null : ((ETachoMode)EndAct).GetEnumDescription(); }
            set { EndAct = value == null ? null : (ETachoMode)EnumExtension.Parse(typeof(ETachoMode), value); }
        }

        public ETachoMode? EndAct { get; set; }
        [SqlName("end_act_t")]
        public DateTime? EndActT { get; set; }
        [SqlName("end_on_duty")]
        public bool? EndOnDuty { get; set; }
        [SqlName("end_slot")]
        public byte? EndSlot { get; set; }
        [SqlName("end_story_rec_id")]
        public long? EndStoryRecId { get; set; }
        [SqlName("source")]
        public string _source
        {
            // Like parse_state there is no null handling, and SelectList reads this column with
            // the non-nullable GetString.
            get { return Source.GetEnumDescription(); }
            set { Source = (ESource)EnumExtension.Parse(typeof(ESource), value); }
        }
        public enum ESource
        {
            [Description("card")]
            card,
            [Description("wtd")]
            wtd,
            [Description("vt")]
            vt,
            [Description("reparse")]
            reparse
        }
        public ESource Source { get; set; }
        [SqlName("mysql_user")]
        public string MysqlUser { get; private set; }
        [SqlName("server_name")]
        public string ServerName { get; private set; }
        [SqlName("calling_code")]
        public string CallingCode { get; private set; }
        #endregion
        #region - Created/Updated -
        /// <summary>
        /// Marked ReadOnly, and only the private reading constructor assigns these, so a record
        /// built with the public constructor keeps default(DateTime) here.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }
        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }
        #endregion
        public override string ToString()
        {
            // Dates go through MyDt, including the nullable ones, so the text stays consistent for
            // logs.
            return $"[TgParseByMemberLog Id='{Id}' MemCode='{MemCode}' CompCode='{CompCode}' WsQueueId='{WsQueueId}' TgImg='{TgImg}' TStart='{TStart.MyDt()}' TEnd='{TEnd.MyDt()}' TRunSeconds='{TRunSeconds}' TStartParsePassed='{TStartParsePassed.MyDt()}' TStartParse='{TStartParse.MyDt()}' ParseType='{ParseType}' ParseState='{ParseState}' EndAct='{EndAct}' EndActT='{EndActT.MyDt()}' EndOnDuty='{EndOnDuty}' EndSlot='{EndSlot}' EndStoryRecId='{EndStoryRecId}' Source='{Source}' MysqlUser='{MysqlUser}' ServerName='{ServerName}' CallingCode='{CallingCode}' ]";
        }
        // Primary Key =============================================================
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }
        /// <summary>
        /// Builds a new row that is not yet stored: Id stays 0 until Insert assigns it, and Created
        /// and Updated are left unset.
        /// </summary>
        public TgParseByMemberLog(Int32 memCode, string compCode, UInt64? wsQueueId, long? tgImg, DateTime tStart, DateTime? tEnd, decimal? tRunSeconds, DateTime? tStartParsePassed, DateTime? tStartParse, EParseType? parseType, EParseState parseState, ETachoMode? endAct, DateTime? endActT, bool? endOnDuty, byte? endSlot, long? endStoryRecId, ESource source, string mysqlUser, string serverName, string callingCode)
        {
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.WsQueueId = wsQueueId;
            this.TgImg = tgImg;
            this.TStart = tStart;
            this.TEnd = tEnd;
            this.TRunSeconds = tRunSeconds;
            this.TStartParsePassed = tStartParsePassed;
            this.TStartParse = tStartParse;
            this.ParseType = parseType;
            this.ParseState = parseState;
            this.EndAct = endAct;
            this.EndActT = endActT;
            this.EndOnDuty = endOnDuty;
            this.EndSlot = endSlot;
            this.EndStoryRecId = endStoryRecId;
            this.Source = source;
            this.MysqlUser = mysqlUser;
            this.ServerName = serverName;
            this.CallingCode = callingCode;
        }
        /// <summary>
        /// Used only by SelectList. Enum columns arrive as raw strings and are routed through the
        /// underscore setters, so text-to-enum parsing happens in one place. The parameter order
        /// must match the SELECT column order.
        /// </summary>
        private TgParseByMemberLog(UInt64 id, Int32 memCode, string compCode, UInt64? wsQueueId, long? tgImg, DateTime tStart, DateTime? tEnd, decimal? tRunSeconds, DateTime? tStartParsePassed, DateTime? tStartParse, String parseType, String parseState, String endAct, DateTime? endActT, bool? endOnDuty, byte? endSlot, long? endStoryRecId, String source, string mysqlUser, string serverName, string callingCode, DateTime created, DateTime updated)
        {
            this.Id = id;
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.WsQueueId = wsQueueId;
            this.TgImg = tgImg;
            this.TStart = tStart;
            this.TEnd = tEnd;
            this.TRunSeconds = tRunSeconds;
            this.TStartParsePassed = tStartParsePassed;
            this.TStartParse = tStartParse;
            // Assigning the string property, not ParseType, is what converts the stored text into
            // the enum.
            this._parseType = parseType;
            this._parseState = parseState;
            this._endAct = endAct;
            this.EndActT = endActT;
            this.EndOnDuty = endOnDuty;
            this.EndSlot = endSlot;
            this.EndStoryRecId = endStoryRecId;
            this._source = source;
            this.MysqlUser = mysqlUser;
            this.ServerName = serverName;
            this.CallingCode = callingCode;
            this.Created = created;
            this.Updated = updated;
        }

        /// <summary>
        /// The statement is built from the object's current values and executed, and its text is
        /// returned to the caller.
        /// </summary>
        public string Update(ISql sql)
        {
            string sqlSt = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlSt);
            return sqlSt;
        }
        public string Insert(ISql sql)
        {
            // Plain INSERT is the default option.
            return Insert(sql, SqlAtt.EInsertOption.Insert);
        }
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The false flag matches BulkInsert's includePrimaryKey argument, so id is left out of
            // the statement and assigned by the database.
            string sqlSt = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(sqlSt);
            // LastInsertID must be read right after ExecNon on the same ISql, so that it refers to
            // this insert.
            Id = (UInt64)sql.LastInsertID;
            return sqlSt;
        }

        public static TgParseByMemberLog Select(ISql sql, UInt64 id)
        {
            // The id is passed through sql.Esc before it is placed in the WHERE text.
            var where = $"id = {sql.Esc(id)}";
            var list = SelectList(sql, where);
            // Returns null when no row matches; otherwise it returns the first row read.
            if (list.Count == 0) return null;
            return list[0];
        }
        /// <summary>
        /// The where text is appended raw after WHERE, so callers must escape any values
        /// themselves, as Select does. A null or empty where reads the whole table.
        /// </summary>
        public static List<TgParseByMemberLog> SelectList(ISql sql, string? where = null)
        {
            var list = new List<TgParseByMemberLog>();
            var sqlSt = @"SELECT id, mem_code, comp_code, ws_queue_id, tg_img, t_start, t_end, t_run_seconds, t_start_parse_passed, t_start_parse, parse_type, parse_state, end_act, end_act_t, end_on_duty, end_slot, end_story_rec_id, source, mysql_user, server_name, calling_code, created, updated FROM tg_parse_by_member_log";

            if (!string.IsNullOrEmpty(where))
            {
                sqlSt += " WHERE " + where;
            }

            var iCol = 0;
            using (var rdr = sql.Exec(sqlSt))
            {
                while (rdr.Read())
                {
                    // iCol is reset for each row. Each getter takes the next column, so column 0
                    // (id) goes to GetUInt64 and column 10 (parse_type) goes to GetStringN. The
                    // getters must stay in step with the SELECT list and the private constructor.
                    iCol = 0;
                    var rec = new TgParseByMemberLog(rdr.GetUInt64(iCol++),
                            rdr.GetInt32(iCol++),
                            rdr.GetString(iCol++),
                            rdr.GetUInt64N(iCol++),
                            rdr.GetInt64N(iCol++),
                            rdr.GetDateTime(iCol++),
                            rdr.GetDateTimeN(iCol++),
                            rdr.GetDecimalN(iCol++),
                            rdr.GetDateTimeN(iCol++),
                            rdr.GetDateTimeN(iCol++),
                            rdr.GetStringN(iCol++),
                            rdr.GetString(iCol++),
                            rdr.GetStringN(iCol++),
                            rdr.GetDateTimeN(iCol++),
                            rdr.GetBooleanN(iCol++),
                            rdr.GetByteN(iCol++),
                            rdr.GetInt64N(iCol++),
                            rdr.GetString(iCol++),
                            rdr.GetStringN(iCol++),
                            rdr.GetStringN(iCol++),
                            rdr.GetStringN(iCol++),
                            rdr.GetDateTime(iCol++),
                            rdr.GetDateTime(iCol++));
                    list.Add(rec);
                }
            }
            return list;
        }
        public static void BulkInsert(ISql sql, IEnumerable<TgParseByMemberLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
        {
            // A null or empty sequence runs no statement. Count() enumerates items once before the
            // loop enumerates it again.
            if (items == null || items.Count() == 0) return;
            var query = new StringBuilder();
            foreach (var item in items)
            {
                // The first row of each batch is written after the INSERT header, and every later
                // row is joined with a comma.
                if (query.Length == 0)
                {
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    query.Append(", ");
                }
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The limit is 1023 * 1024 = 1,047,552 characters. If one row takes the buffer to
                // 1,050,000, that batch is executed and cleared, and the next item starts a fresh
                // header. A statement can therefore pass the limit by up to one row.
                if (query.Length > 1023 * 1024)
                {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }

            // Runs whatever rows remain after the last full batch.
            if (query.Length > 0) sql.ExecNon(query);
        }
    }
}
