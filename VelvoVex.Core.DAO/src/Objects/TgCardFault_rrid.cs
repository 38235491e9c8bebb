/*
 * Maps rows keyed by an Int32 Id with a nullable OrigId, using the table name tg_card_fault in its
 * attribute and query, to objects whose properties only the class sets. SqlAtt turns the
 * attributes into UPDATE and INSERT text. SelectList fills the private constructor from a fixed
 * column order. Insert writes a new object and stores LastInsertID, cast to int, as its Id, and
 * BulkInsert sends many objects as multi-row INSERT batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_card_fault")]
    public class TgCardFault_rrid : IDbCrud
    {
        
        /// <summary>
        /// Key column, left out of inserts and filled from LastInsertID afterwards.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public Int32 Id { get; private set; } 
        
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
        /// Nullable; read through GetUInt64N into a UInt64? value.
        /// </summary>
        [SqlName("orig_id")]
        public UInt64? OrigId { get; private set; } 
        
        /// <summary>
        /// ReadOnly for SqlAtt and set only when loading, so a new object keeps default(DateTime).
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; } 

        /// <summary>
        /// Created does not appear in this text.
        /// </summary>
        public override string ToString()
        {
            return $"[TgCardFault_rrid Id='{Id}' EventFaultTypeCode='{EventFaultTypeCode}' EventFaultTypeRange='{EventFaultTypeRange}' " +
                $"BeginTime='{BeginTime.MyDt()}' EndTime='{EndTime.MyDt()}' RegNation='{RegNation}' RegNo='{RegNo}' OrigId='{OrigId}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Creates an unsaved fault, with Id 0 until Insert.
        /// </summary>
        public TgCardFault_rrid(Byte eventFaultTypeCode, Byte eventFaultTypeRange, DateTime beginTime, DateTime? endTime, Byte regNation, String regNo, UInt64? origId)
        {
            EventFaultTypeCode = eventFaultTypeCode;
            EventFaultTypeRange = eventFaultTypeRange;
            BeginTime = beginTime;
            EndTime = endTime;
            RegNation = regNation;
            RegNo = regNo;
            OrigId = origId;
        }

        /// <summary>
        /// Only SelectList builds objects this way, with arguments in column order.
        /// </summary>
        TgCardFault_rrid(Int32 id, Byte eventFaultTypeCode, Byte eventFaultTypeRange, DateTime beginTime, DateTime? endTime, Byte regNation, String regNo, UInt64? origId, DateTime created)
        {
            Id = id;
            EventFaultTypeCode = eventFaultTypeCode;
            EventFaultTypeRange = eventFaultTypeRange;
            BeginTime = beginTime;
            EndTime = endTime;
            RegNation = regNation;
            RegNo = regNo;
            OrigId = origId;
            Created = created;
        }

        /// <summary>
        /// Writes the current values for this Id and returns the SQL that was executed.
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
        /// Id is not sent; afterwards LastInsertID from the same ISql is cast to int and stored.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false
                , insertOption: insertOption);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }

         #region Static Selects
        /// <summary>
        /// Returns the first row for this id, or null when there is none.
        /// </summary>
        public static TgCardFault_rrid Select(ISql sql, int id)
        {
            string where = $"id = {sql.Esc(id)}";
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        public static List<TgCardFault_rrid> SelectList(ISql sql, string where = null)
        {
            List<TgCardFault_rrid> result = new List<TgCardFault_rrid>();

            // Column order here must match the constructor call below, since values are read by
            // index.
            string query = "SELECT id, event_fault_type_code, event_fault_type_range, begin_time, end_time, reg_nation, reg_no, orig_id, created FROM tg_card_fault";
            // Without a where, all rows are read; with one, the text is added after WHERE
            // unchanged.
            if (string.IsNullOrEmpty(where) == false)
            {
                query += " WHERE " + where;
            }

            int v = 0;
            using (var rd = sql.Exec(query))
            {
                while (rd.Read())
                {
                    // Each row starts again at index 0, and the v++ arguments read columns 0 to 8
                    // in order.
                    v = 0;
                    var tgCardFault_rrid = new TgCardFault_rrid(rd.GetInt32(v++), rd.GetByte(v++), rd.GetByte(v++), rd.GetDateTime(v++), rd.GetDateTimeN(v++), rd.GetByte(v++), rd.GetString(v++), rd.GetUInt64N(v++), rd.GetDateTime(v++));
                    result.Add(tgCardFault_rrid);
                }
            }
            return result;
        }
        #endregion // Static Selects

        // Note: Does not contain PK (since auto numbered)
        public static void BulkInsert(ISql sql, IEnumerable<TgCardFault_rrid> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Count() runs through items once before the foreach.
            if (items == null || items.Count() == 0) return;

            StringBuilder bulk = new StringBuilder();

            foreach (var item in items)
            {
                // The header starts each statement; later rows are separated by commas.
                if (bulk.Length == 0)
                {
                    bulk.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
                }
                else
                {
                    bulk.Append(", ");
                }
                bulk.Append(SqlAtt.GetInsertRow(item, includePrimaryKey: includePrimaryKey));

                // Because the check comes after the append, a batch can go one row past 1047552
                // characters; the cleared buffer then opens a new statement.
                if (bulk.Length > 1047552)
                {
                    sql.ExecNon(bulk);
                    bulk.Length = 0;
                }
            }
            // Sends any rows still buffered.
            if (bulk.Length > 0)
            {
                sql.ExecNon(bulk);
            }
        }
    }
}
