/*
 * Holds one remote-download event per row of tg_remote_download_log and reads and writes it
 * through SqlAtt-generated SQL. Each enum property has a string twin (_system, _eventType,
 * _eventTrigger) carrying the SqlName column mapping. The twin's getter returns the member's
 * Description text through GetEnumDescription, and its setter converts text back through a Parse
 * extension. New events are built with the public constructor and saved with Insert or BulkInsert,
 * both of which accept an SqlAtt.EInsertOption. Loaded rows go through the private constructor,
 * which fills the enums through the string setters.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_remote_download_log")]
    public class TgRemoteDownloadLog : IDbCrud
    {
        /// <summary>
        /// For digiCentral and falconFc01 the Description text differs from the member name. Code
        /// that compares stored column text must use these strings, not ToString().
        /// </summary>
        public enum EEventType
        {
            [Description("authent")]
            authent,
            [Description("download")]
            download
        }
        public enum ESystem
        {
            [Description("digi_central")]
            digiCentral,
            [Description("tmgw")]
            tmgw,
            [Description("falcon_fc01")]
            falconFc01
        }
        public enum EEventTrigger
        {
            [Description("begin")]
            begin,
            [Description("success")]
            success,
            [Description("error")]
            error
        }
        [SqlName("rec_id", PrimaryKey: true, AutoIncrement: true)]
        public Int32 RecId { get; private set; }
        [SqlName("comp_code")]
        public String CompCode { get; private set; }
        [SqlName("veh_code")]
        public String VehCode { get; private set; }
        [SqlName("t")]
        public DateTime T { get; private set; }
        /// <summary>
        /// Only System is nullable. A null enum gives a null string here, and a null string sets
        /// the enum back to null.
        /// </summary>
        [SqlName("system")]
        public String? _system
        {
            get { return this.System?.GetEnumDescription(); }
            set
            {
                if (value == null)
                    this.System = null;
                else
                    this.System = (ESystem)typeof(ESystem).Parse(value);
            }
        }
        public ESystem? System { get; private set; }
        [SqlName("event_type")]
        public String _eventType
        {
            // Returns the Description text, such as "download", rather than the member name.
            get { return this.EventType.GetEnumDescription(); }
            set { this.EventType = (EEventType)typeof(EEventType).Parse(value); }
        }
        public EEventType EventType { get; private set; }
        [SqlName("event_trigger")]
        public String _eventTrigger
        {
            // Every setter runs the Parse extension on the text, so it must match what the getter
            // produces.
            get { return this.EventTrigger.GetEnumDescription(); }
            set { this.EventTrigger = (EEventTrigger)typeof(EEventTrigger).Parse(value); }
        }
        public EEventTrigger EventTrigger { get; private set; }
        [SqlName("mem_code")]
        public Int32? MemCode { get; private set; }
        [SqlName("request_id")]
        public Int32? RequestId { get; private set; }
        [SqlName("task_id")]
        public Int32? TaskId { get; private set; }
        [SqlName("errors")]
        public String? Errors { get; private set; }
        [SqlName("tg_microlise")]
        public Int64? TgMicrolise { get; private set; }
        /// <summary>
        /// RecId and T are included so that logged entries can be told apart.
        /// </summary>
        [DebuggerStepThrough]
        public override String ToString()
        {
            return $"[TgRemoteDownloadLog RecId='{this.RecId}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' T='{this.T.MyDt()}' System='{this.System}' EventType='{this.EventType}' EventTrigger='{this.EventTrigger}' MemCode='{this.MemCode}' RequestId='{this.RequestId}' TaskId='{this.TaskId}' Errors='{this.Errors}' TgMicrolise='{this.TgMicrolise}' ]";
        }
        [DebuggerStepThrough]
        public String ToString_PrimaryKey()
        {
            return $"[PK RecId='{this.RecId}' ]";
        }
        /// <summary>
        /// RecId stays 0 until Insert assigns it from LastInsertID.
        /// </summary>
        [DebuggerStepThrough]
        public TgRemoteDownloadLog(
            String compCode,
            String vehCode,
            DateTime t,
            ESystem? system,
            EEventType eventType,
            EEventTrigger eventTrigger,
            Int32? memCode,
            Int32? requestId,
            Int32? taskId,
            String? errors,
            Int64? tgMicrolise)
        {
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.T = t;
            this.System = system;
            this.EventType = eventType;
            this.EventTrigger = eventTrigger;
            this.MemCode = memCode;
            this.RequestId = requestId;
            this.TaskId = taskId;
            this.Errors = errors;
            this.TgMicrolise = tgMicrolise;
        }
        /// <summary>
        /// The three event columns arrive as raw strings and go through the _system, _eventType and
        /// _eventTrigger setters. Column-to-enum parsing therefore happens in one place, and a
        /// value those setters cannot parse makes the row fail to load.
        /// </summary>
        [DebuggerStepThrough]
        private TgRemoteDownloadLog(
            Int32 recId,
            String compCode,
            String vehCode,
            DateTime t,
            String? system,
            String eventType,
            String eventTrigger,
            Int32? memCode,
            Int32? requestId,
            Int32? taskId,
            String? errors,
            Int64? tgMicrolise)
        {
            this.RecId = recId;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.T = t;
            this._system = system;
            this._eventType = eventType;
            this._eventTrigger = eventTrigger;
            this.MemCode = memCode;
            this.RequestId = requestId;
            this.TaskId = taskId;
            this.Errors = errors;
            this.TgMicrolise = tgMicrolise;
        }
        [DebuggerStepThrough]
        public String Update(ISql sql)
        {
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        /// <summary>
        /// Same as calling the overload with EInsertOption.regular.
        /// </summary>
        [DebuggerStepThrough]
        public String Insert(ISql sql)
        {
            return this.Insert(sql, SqlAtt.EInsertOption.regular);
        }
        [DebuggerStepThrough]
        public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            String query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // The key comes from sql.LastInsertID on the same connection, read straight after the
            // statement runs.
            this.RecId = (Int32)sql.LastInsertID;
            return query;
        }
        [DebuggerStepThrough]
        public static TgRemoteDownloadLog? Select(ISql sql, Int32 recId)
        {
            String where = "rec_id = " + sql.Esc(recId);
            var cs = TgRemoteDownloadLog.SelectList(sql, where);
            if (cs.Count == 0)
                return null;
            return cs[0];
        }
        [DebuggerStepThrough]
        public static List<TgRemoteDownloadLog> SelectList(ISql sql, String? where = null)
        {
            List<TgRemoteDownloadLog> cs = new List<TgRemoteDownloadLog>();
            String query = "SELECT rec_id, comp_code, veh_code, t, system, event_type, event_trigger, mem_code, request_id, task_id, errors, tg_microlise FROM tg_remote_download_log";
            // The filter is appended after WHERE as raw SQL. Null or empty selects the whole
            // table.
            if (!String.IsNullOrEmpty(where))
                query += " WHERE " + where;
            Int32 i = 0;
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                {
                    // The ordinal restarts at 0 for each row. Left-to-right argument evaluation
                    // keeps the 12 reads in the same order as the SELECT list.
                    i = 0;
                    TgRemoteDownloadLog item = new TgRemoteDownloadLog(
                        r.GetInt32(i++),
                        r.GetString(i++),
                        r.GetString(i++),
                        r.GetDateTime(i++),
                        r.GetStringN(i++),
                        r.GetString(i++),
                        r.GetString(i++),
                        r.GetInt32N(i++),
                        r.GetInt32N(i++),
                        r.GetInt32N(i++),
                        r.GetStringN(i++),
                        r.GetInt64N(i++));
                    cs.Add(item);
                }
            }
            return cs;
        }
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql,
            IEnumerable<TgRemoteDownloadLog> items,
            Boolean includePrimaryKey = false,
            SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.regular)
        {
            // A null or empty sequence returns without touching the database.
            if (items == null || items.Count() == 0) return;
            const Int32 max_single_query_length = SqlAtt.maxPacketSize - 1024;

            StringBuilder sb = new StringBuilder();
            foreach (TgRemoteDownloadLog item in items)
            {
                // insertOption only shapes the header, and a header is written at the start of
                // every batch, so each flushed statement carries the same option.
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The flush happens after a row pushes the text past maxPacketSize minus 1024. A
                // statement can therefore overrun that mark by up to one row, and the cleared
                // builder starts the next batch with a new header.
                if (sb.Length > max_single_query_length)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Sends whatever rows are left after the last full batch.
            if (sb.Length > 0)
                sql.ExecNon(sb);
        }
    }
}
