/*
 * Maps rows of the tg_card_fault table, with the same columns and keys as the event table, to
 * objects that only the class can change. SqlAtt reads the SqlName attributes for update and
 * insert text. SelectList reads a fixed column list by position through the private constructor.
 * Insert sets RecId from the key the database assigned, and BulkInsert packs many objects into
 * batched multi-row INSERTs.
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
    public class TgCardFault : IDbCrud
    {
        
        /// <summary>
        /// Key column; Insert leaves it out and then reads the new value from LastInsertID.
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
        
        /// <summary>
        /// Nullable; GetDateTimeN reads it so an empty column becomes null.
        /// </summary>
        [SqlName("end_time")]
        public DateTime? EndTime { get; private set; } 
        
        [SqlName("reg_nation")]
        public Byte RegNation { get; private set; } 
        
        [SqlName("reg_no")]
        public String RegNo { get; private set; } 
        
        /// <summary>
        /// ReadOnly for SqlAtt, and only set when a row is loaded, so a new object carries
        /// default(DateTime).
        /// </summary>
        [SqlName("last_update", ReadOnly: true)]
        public DateTime LastUpdate { get; private set; } 

        /// <summary>
        /// LastUpdate is left out of this text.
        /// </summary>
        public override string ToString()
        {
            return $"[TgCardFault RecId='{RecId}' Rrid='{Rrid}' EventFaultTypeCode='{EventFaultTypeCode}' " +
                $"EventFaultTypeRange='{EventFaultTypeRange}' BeginTime='{BeginTime.MyDt()}' EndTime='{EndTime.MyDt()}' " +
                $"RegNation='{RegNation}' RegNo='{RegNo}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK RecId='{RecId}' ]";
        }

        /// <summary>
        /// For new faults: RecId remains 0 until Insert sets it.
        /// </summary>
        public TgCardFault(Int32 rrid, Byte eventFaultTypeCode, Byte eventFaultTypeRange, DateTime beginTime, DateTime? endTime, Byte regNation, String regNo)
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
        /// Used by SelectList only, with parameters in SELECT column order.
        /// </summary>
        TgCardFault(Int64 recId, Int32 rrid, Byte eventFaultTypeCode, Byte eventFaultTypeRange, DateTime beginTime, DateTime? endTime, Byte regNation, String regNo, DateTime lastUpdate)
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
        /// The SET values and key condition come from the attributes and current properties; the
        /// executed text is returned.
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
        /// With includePrimaryKey false, RecId is not sent. It is then taken from LastInsertID on
        /// the same ISql, with nothing run in between.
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
        /// Returns the first loaded row for the key, or null when nothing matches.
        /// </summary>
        public static TgCardFault Select(ISql sql, Int64 recId)
        {
            string where = $"rec_id = {sql.Esc(recId)}";
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        public static List<TgCardFault> SelectList(ISql sql, string where = null)
        {
            List<TgCardFault> result = new List<TgCardFault>();

            // Read by position, so adding or moving a column means changing the constructor call
            // below as well.
            string query = "SELECT rec_id, rrid, event_fault_type_code, event_fault_type_range, begin_time, end_time, reg_nation, reg_no, last_update FROM tg_card_fault";
            // An empty where loads every row; otherwise it is added after WHERE exactly as given.
            if (string.IsNullOrEmpty(where) == false)
            {
                query += " WHERE " + where;
            }

            int v = 0;
            using (var rd = sql.Exec(query))
            {
                while (rd.Read())
                {
                    // Each row restarts at column 0; left-to-right argument evaluation makes v++
                    // walk columns 0 to 8.
                    v = 0;
                    var tgCardFault = new TgCardFault(rd.GetInt64(v++), rd.GetInt32(v++), rd.GetByte(v++), rd.GetByte(v++), rd.GetDateTime(v++), rd.GetDateTimeN(v++), rd.GetByte(v++), rd.GetString(v++), rd.GetDateTime(v++));
                    result.Add(tgCardFault);
                }
            }
            return result;
        }
        #endregion // Static Selects

        // Note: Does not contain PK (since auto numbered)
        public static void BulkInsert(ISql sql, IEnumerable<TgCardFault> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Count() makes an extra pass over items before the loop.
            if (items == null || items.Count() == 0) return;

            StringBuilder bulk = new StringBuilder();

            foreach (var item in items)
            {
                // A fresh buffer gets the INSERT header; each further row is preceded by ", ".
                if (bulk.Length == 0)
                {
                    bulk.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
                }
                else
                {
                    bulk.Append(", ");
                }
                bulk.Append(SqlAtt.GetInsertRow(item, includePrimaryKey: includePrimaryKey));

                // The length check runs after each append, so one statement may exceed 1047552
                // characters by a single row; after sending, the next row begins a new header.
                if (bulk.Length > 1047552)
                {
                    sql.ExecNon(bulk);
                    bulk.Length = 0;
                }
            }
            // Sends the final batch left in the buffer.
            if (bulk.Length > 0)
            {
                sql.ExecNon(bulk);
            }
        }
    }
}
