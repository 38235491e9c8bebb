/*
 * Maps rows of rk_item_mitigation_lnk, keyed by item ledger id and mitigation id, to objects that
 * can be read, inserted, updated and bulk inserted. SelectList runs one SELECT and builds each
 * object by column position through the public constructor. Both Select overloads build a filter
 * on the two key columns and take the first row. Update and Insert pass this object to SqlAtt to
 * build the statement, run it with ExecNon and return the query text. BulkInsert joins many rows
 * into multi-row INSERT statements and sends each one before its text nears SqlAtt.maxPacketSize.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rk_item_mitigation_lnk")]
	public class RkItemMitigationLnk : IDbCrud
	{
		/// <summary>
		/// First half of the composite key; MitigationId is the second half.
		/// </summary>
		[SqlName("item_ledger_id", PrimaryKey: true)]
		public long ItemLedgerId { get; private set; }
		[SqlName("mitigation_id", PrimaryKey: true)]
		public int MitigationId { get; private set; }
		[SqlName("profile_id")]
		public int ProfileId { get; private set; }
		[SqlName("mem_code")]
		public int MemCode { get; private set; }
		/// <summary>
		/// The only property with a public setter, so it is the one value callers can change on a
		/// loaded object before calling Update.
		/// </summary>
		[SqlName("t_mitigation")]
		public DateTime TMitigation { get; set; }

   
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkItemMitigationLnk ItemLedgerId='{ItemLedgerId}' MitigationId='{MitigationId}' ProfileId='{ProfileId}' MemCode='{MemCode}' TMitigation='{TMitigation.MyDt()}' ]";
        }
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK ItemLedgerId='{ItemLedgerId}' MitigationId='{MitigationId}' ]";
        }

        /// <summary>
        /// Parameter order matches the SELECT column order in SelectList, which passes the values
        /// by position.
        /// </summary>
        [DebuggerStepThrough]
        public RkItemMitigationLnk(long itemLedgerId, int mitigationId, int profileId, int memCode, DateTime tMitigation)
        {
            ItemLedgerId = itemLedgerId;
            MitigationId = mitigationId;
            ProfileId = profileId;
            MemCode = memCode;
            TMitigation = tMitigation;
        }

        

// #Region //--------------------------DbCrud Update Insert Methods----------------------------
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Builds the statement from this object and runs it at once; the query text is
            // returned after it has executed.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // The default insert uses EInsertOption.normal; the two-argument overload lets callers
            // pick another option.
            return Insert(sql, SqlAtt.EInsertOption.normal);
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }
// #End Region


// #Region //--------------------------DbCrud Select Methods----------------------------
        [DebuggerStepThrough]
        public static RkItemMitigationLnk Select(ISql sql, long itemLedgerId, int mitigationId)
        {
            string where = $"item_ledger_id = {sql.Esc(itemLedgerId)} AND mitigation_id = {sql.Esc(mitigationId)}";
            List<RkItemMitigationLnk> list = SelectList(sql, where);

            if (list.Count == 0) return null;
            return list[0];
        }
        /// <summary>
        /// Same lookup as the overload above with the arguments swapped. The argument types decide
        /// which overload is called. Two int arguments match neither one better, so the call is
        /// ambiguous, and one argument must be a long.
        /// </summary>
        [DebuggerStepThrough]
        public static RkItemMitigationLnk Select(ISql sql, int mitigationId, long itemLedgerId)
        {
            string where = $"mitigation_id = {sql.Esc(mitigationId)} AND item_ledger_id = {sql.Esc(itemLedgerId)}";
            List<RkItemMitigationLnk> list = SelectList(sql, where);

            if (list.Count == 0) return null;
            return list[0];
        }

        [DebuggerStepThrough]
        public static List<RkItemMitigationLnk> SelectList(ISql sql, string @where = null)
        {
            List<RkItemMitigationLnk> list = new List<RkItemMitigationLnk>();

            string query = $"SELECT item_ledger_id, mitigation_id, profile_id, mem_code, t_mitigation FROM rk_item_mitigation_lnk";
            // A null or empty filter returns all rows; any other text is appended after WHERE
            // exactly as given.
            if (!string.IsNullOrEmpty(where))
                query += " WHERE "+where;
           

            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Reset for each row, so the five reads take ordinals 0 to 4 in SELECT order.
                    i = 0;
                    RkItemMitigationLnk t = new RkItemMitigationLnk(reader.GetInt64(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetDateTime(i++));

                    list.Add(t);
                }
            }

            return list;
        }
        
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<RkItemMitigationLnk> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal)
        {
            // Null or empty input returns before any statement is sent.
            if (items == null || items.Count() == 0) return;

            StringBuilder query = new StringBuilder();

            foreach (RkItemMitigationLnk t in items)
            {
                // The first row of each batch gets the INSERT header. Later rows are joined with a
                // comma, which builds one multi-row VALUES statement.
                if (query.Length == 0)
                    query.Append(SqlAtt.GetInsertHeader(t, includePrimaryKey, insertOption));
                else
                    query.Append(", ");

                query.Append(SqlAtt.GetInsertRow(t, includePrimaryKey));

                // Once the text is longer than the packet size minus 64 KB, the batch runs and the
                // builder is cleared. The next row then starts a new statement with its own
                // header.
                if (query.Length > SqlAtt.maxPacketSize - 64 * 1024) //leave 64K of room for a possible last row.
                {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }
            // Sends the last partial batch. It is skipped when the final row already caused a send
            // and left the builder empty.
            if (query.Length > 0)
                sql.ExecNon(query);
        }
// #End Region

    }
}
