/*
 * Maps rows to objects keyed by an Int32 Id with a nullable UInt64 OrigId, using the table name
 * tg_card_event in its attribute and SELECT. SqlAtt reads the attributes to write UPDATE and
 * INSERT text, while SelectList reads its columns by position into the private constructor. Insert
 * stores a new object and copies the database's LastInsertID into Id, cast to int. BulkInsert
 * sends many objects as batched multi-row INSERTs.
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
    public class TgCardEvent_rrid : IDbCrud
    {
        
        /// <summary>
        /// Primary key; inserts leave it out, and Insert fills it from LastInsertID.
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
        /// Nullable: SelectList reads it with GetUInt64N, which fills a UInt64? parameter.
        /// </summary>
        [SqlName("orig_id")]
        public UInt64? OrigId { get; private set; } 
        
        /// <summary>
        /// Marked ReadOnly for SqlAtt; only the private constructor sets it, so an unsaved object
        /// holds default(DateTime).
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; } 

        /// <summary>
        /// Created is not part of this text.
        /// </summary>
        public override string ToString()
        {
            return $"[TgCardEvent_rrid Id='{Id}' EventFaultTypeCode='{EventFaultTypeCode}' EventFaultTypeRange='{EventFaultTypeRange}' " +
                $"BeginTime='{BeginTime.MyDt()}' EndTime='{EndTime.MyDt()}' RegNation='{RegNation}' RegNo='{RegNo}' OrigId='{OrigId}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Makes an unsaved object: Id stays 0 and Created stays default(DateTime) until Insert and
        /// a later select.
        /// </summary>
        public TgCardEvent_rrid(Byte eventFaultTypeCode, Byte eventFaultTypeRange, DateTime beginTime, DateTime? endTime, Byte regNation, String regNo, UInt64? origId)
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
        /// SelectList is the only caller, and the parameters follow the SELECT column order.
        /// </summary>
        TgCardEvent_rrid(Int32 id, Byte eventFaultTypeCode, Byte eventFaultTypeRange, DateTime beginTime, DateTime? endTime, Byte regNation, String regNo, UInt64? origId, DateTime created)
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
        /// Builds the statement from the current values and the Id key, runs it, and returns its
        /// text.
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
        /// Id is not sent. LastInsertID is read on the same ISql right after ExecNon and cast to
        /// int to fit Id.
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
        /// Gives the first match for the id, or null if there is none.
        /// </summary>
        public static TgCardEvent_rrid Select(ISql sql, int id)
        {
            string where = $"id = {sql.Esc(id)}";
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        public static List<TgCardEvent_rrid> SelectList(ISql sql, string where = null)
        {
            List<TgCardEvent_rrid> result = new List<TgCardEvent_rrid>();

            // Nine columns, read back by index, so their order must match the private constructor.
            string query = "SELECT id, event_fault_type_code, event_fault_type_range, begin_time, end_time, reg_nation, reg_no, orig_id, created FROM tg_card_event";
            // A null or empty where means no filter; any other text is appended unchanged and must
            // be a whole condition.
            if (string.IsNullOrEmpty(where) == false)
            {
                query += " WHERE " + where;
            }

            int v = 0;
            using (var rd = sql.Exec(query))
            {
                while (rd.Read())
                {
                    // Back to column 0 for each row; the v++ arguments run left to right, 0
                    // through 8.
                    v = 0;
                    var tgCardEvent_rrid = new TgCardEvent_rrid(rd.GetInt32(v++), rd.GetByte(v++), rd.GetByte(v++), rd.GetDateTime(v++), rd.GetDateTimeN(v++), rd.GetByte(v++), rd.GetString(v++), rd.GetUInt64N(v++), rd.GetDateTime(v++));
                    result.Add(tgCardEvent_rrid);
                }
            }
            return result;
        }
        #endregion // Static Selects

        // Note: Does not contain PK (since auto numbered)
        public static void BulkInsert(ISql sql, IEnumerable<TgCardEvent_rrid> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Count() enumerates items once before the foreach does.
            if (items == null || items.Count() == 0) return;

            StringBuilder bulk = new StringBuilder();

            foreach (var item in items)
            {
                // Only the first row of each statement gets the header; the rest follow a comma.
                if (bulk.Length == 0)
                {
                    bulk.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
                }
                else
                {
                    bulk.Append(", ");
                }
                bulk.Append(SqlAtt.GetInsertRow(item, includePrimaryKey: includePrimaryKey));

                // The check follows the append, so a statement can run one row past 1047552
                // characters. Emptying the buffer makes the next row open a new statement.
                if (bulk.Length > 1047552)
                {
                    sql.ExecNon(bulk);
                    bulk.Length = 0;
                }
            }
            // Flushes the remainder, or the only batch when the limit was never reached.
            if (bulk.Length > 0)
            {
                sql.ExecNon(bulk);
            }
        }
    }
}
