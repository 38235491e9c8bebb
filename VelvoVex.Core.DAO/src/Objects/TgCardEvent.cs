/*
 * Maps rows of the tg_card_event table to objects whose properties only the class itself can set,
 * and turns them back into SQL. SqlAtt reads the SqlName attributes to build UPDATE and INSERT
 * text. SelectList lists its columns by hand and reads them by position into the private
 * constructor. An object made with the public constructor has RecId 0 until Insert stores it and
 * copies back the key the database assigned. BulkInsert joins many objects into multi-row INSERT
 * statements sent in batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_card_event")]
    public class TgCardEvent : IDbCrud
    {
        
        /// <summary>
        /// Marked as primary key, and left out of inserts by Insert, so its value comes back
        /// through LastInsertID.
        /// </summary>
        [SqlName("rec_id", PrimaryKey: true)]
        public Int64 RecId { get; private set; } 
        
        [SqlName("rrid")]
        public Int32 Rrid { get; private set; } 
        
        [SqlName("event_fault_type_code")]
        public Byte EventFaultTypeCode { get; private set; } 
        
        [SqlName("event_fault_type_range")]
        public Byte EventFaultTypeRange { get; private set; } 
        
        [SqlName("begin_time")]
        public DateTime BeginTime { get; private set; } 
        
        [SqlName("end_time")]
        public DateTime? EndTime { get; private set; } 
        
        [SqlName("reg_nation")]
        public Byte RegNation { get; private set; } 
        
        [SqlName("reg_no")]
        public String RegNo { get; private set; } 
        
        /// <summary>
        /// Marked ReadOnly for SqlAtt, and only the private constructor sets it, so a new object
        /// holds default(DateTime) here.
        /// </summary>
        [SqlName("last_update", ReadOnly: true)]
        public DateTime LastUpdate { get; private set; } 

        /// <summary>
        /// LastUpdate is not part of this text.
        /// </summary>
        public override string ToString()
        {
            return $"[TgCardEvent RecId='{RecId}' Rrid='{Rrid}' EventFaultTypeCode='{EventFaultTypeCode}' " +
                $"EventFaultTypeRange='{EventFaultTypeRange}' BeginTime='{BeginTime.MyDt()}' EndTime='{EndTime.MyDt()}' " +
                $"RegNation='{RegNation}' RegNo='{RegNo}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK RecId='{RecId}' ]";
        }

        /// <summary>
        /// Builds an unsaved row: RecId stays 0 and LastUpdate stays default(DateTime).
        /// </summary>
        public TgCardEvent(Int32 rrid, Byte eventFaultTypeCode, Byte eventFaultTypeRange, DateTime beginTime, DateTime? endTime, Byte regNation, String regNo)
        {
            Rrid = rrid;
            EventFaultTypeCode = eventFaultTypeCode;
            EventFaultTypeRange = eventFaultTypeRange;
            BeginTime = beginTime;
            EndTime = endTime;
            RegNation = regNation;
            RegNo = regNo;
        }

        /// <summary>
        /// Only SelectList calls this, and its parameter order must match the SELECT column order.
        /// </summary>
        TgCardEvent(Int64 recId, Int32 rrid, Byte eventFaultTypeCode, Byte eventFaultTypeRange, DateTime beginTime, DateTime? endTime, Byte regNation, String regNo, DateTime lastUpdate)
        {
            RecId = recId;
            Rrid = rrid;
            EventFaultTypeCode = eventFaultTypeCode;
            EventFaultTypeRange = eventFaultTypeRange;
            BeginTime = beginTime;
            EndTime = endTime;
            RegNation = regNation;
            RegNo = regNo;
            LastUpdate = lastUpdate;
        }

        /// <summary>
        /// SqlAtt builds the statement from the current property values and the key attribute, and
        /// the executed text is returned.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }
        /// <summary>
        /// RecId is not sent because includePrimaryKey is false, and LastInsertID is read from the
        /// same ISql straight after ExecNon.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false
                , insertOption: insertOption);
            sql.ExecNon(query);
            RecId = sql.LastInsertID;
            return query;
        }

         #region Static Selects
        /// <summary>
        /// Returns the first row SelectList finds for the key, or null when none matches.
        /// </summary>
        public static TgCardEvent Select(ISql sql, Int64 recId)
        {
            string where = $"rec_id = {sql.Esc(recId)}";
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        public static List<TgCardEvent> SelectList(ISql sql, string where = null)
        {
            List<TgCardEvent> result = new List<TgCardEvent>();

            // Rows are read by index, so this column list and the private constructor's parameters
            // must stay in the same order.
            string query = "SELECT rec_id, rrid, event_fault_type_code, event_fault_type_range, begin_time, end_time, reg_nation, reg_no, last_update FROM tg_card_event";
            // A null or empty where reads the whole table; anything else is appended as is, so it
            // must be a full SQL condition.
            if (string.IsNullOrEmpty(where) == false)
            {
                query += " WHERE " + where;
            }

            int v = 0;
            using (var rd = sql.Exec(query))
            {
                while (rd.Read())
                {
                    // Resets to 0 for each row. C# evaluates the v++ arguments left to right, so
                    // they read columns 0 to 8 in order.
                    v = 0;
                    var tgCardEvent = new TgCardEvent(rd.GetInt64(v++), rd.GetInt32(v++), rd.GetByte(v++), rd.GetByte(v++), rd.GetDateTime(v++), rd.GetDateTimeN(v++), rd.GetByte(v++), rd.GetString(v++), rd.GetDateTime(v++));
                    result.Add(tgCardEvent);
                }
            }
            return result;
        }
        #endregion // Static Selects

        // Note: Does not contain PK (since auto numbered)
        public static void BulkInsert(ISql sql, IEnumerable<TgCardEvent> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Count() enumerates the sequence once before the loop enumerates it again.
            if (items == null || items.Count() == 0) return;

            StringBuilder bulk = new StringBuilder();

            foreach (var item in items)
            {
                // An empty buffer starts a new statement and gets the header; later rows are
                // joined with ", ".
                if (bulk.Length == 0)
                {
                    bulk.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
                }
                else
                {
                    bulk.Append(", ");
                }
                bulk.Append(SqlAtt.GetInsertRow(item, includePrimaryKey: includePrimaryKey));

                // The size is checked after a row is appended, so a batch can pass 1047552
                // characters by one row. Clearing the buffer makes the next row start a new
                // statement with its own header.
                if (bulk.Length > 1047552)
                {
                    sql.ExecNon(bulk);
                    bulk.Length = 0;
                }
            }
            // Sends what is left. For example, three short rows never reach the limit and all go
            // out here in one statement.
            if (bulk.Length > 0)
            {
                sql.ExecNon(bulk);
            }
        }
    }
}
