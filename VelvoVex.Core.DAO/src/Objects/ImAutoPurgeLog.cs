/*
 * Maps rows of the im_auto_purge_log table, holding a table id, a timestamp, optional day counts
 * and run time, and a deleted-row count. New records are built with the public constructor and
 * written with Insert, which reads back the generated RecId. BulkInsert sends many records as
 * batched multi-row INSERTs through SqlAtt and leaves their RecId unset. Every read goes through
 * SelectList, whose column list must match the private constructor's parameter order. No cache is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;

using VelvoVex.Data.DataClients.MySqlConnector;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("im_auto_purge_log", false, true, false, false, false)]
	public class ImAutoPurgeLog : IDbCrud
	{

        #region Public Properties

        #region RecId
        [SqlName("rec_id", true, true, false, false, true)]
		public int RecId { get; private set; }
        #endregion

        #region AutoPurgeTableId
        /// <summary>
        /// Every property has a private setter, so after construction only Insert changes the
        /// object, by setting RecId. Update therefore writes back the values the object was built
        /// or loaded with.
        /// </summary>
        [SqlName("auto_purge_table_id", false, true, false, false, false)]
		public int AutoPurgeTableId { get; private set; }
        #endregion

        #region T
        /// <summary>
        /// The INSERT constructor does not set T, so it stays default(DateTime) until the record is
        /// read back. ToString omits it.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }
        #endregion

        #region DaysBefore
        [SqlName("days_before", false, true, false, false, false)]
		public decimal? DaysBefore { get; private set; }
        #endregion

        #region DaysAfter
        [SqlName("days_after", false, true, false, false, false)]
		public decimal? DaysAfter { get; private set; }
        #endregion

        #region RunTimeSecs
        [SqlName("run_time_secs", false, true, false, false, false)]
		public decimal? RunTimeSecs { get; private set; }
        #endregion

        #region RowsDeleted
        [SqlName("rows_deleted", false, true, false, false, false)]
		public int RowsDeleted { get; private set; }
        #endregion

		#endregion

        #region Public Methods
        #region ToString
        [DebuggerStepThrough]
		public override string ToString()
		{
			// Null nullable values print as empty quotes, for example DaysBefore=''.
			return $"[ImAutoPurgeLog "+ 
	 			$"RecId='{RecId}' "+
	 			$"AutoPurgeTableId='{AutoPurgeTableId}' "+
	 			$"DaysBefore='{DaysBefore}' "+
	 			$"DaysAfter='{DaysAfter}' "+
	 			$"RunTimeSecs='{RunTimeSecs}' "+
	 			$"RowsDeleted='{RowsDeleted}' " +
			 "]";
		}

        [DebuggerStepThrough]
        public string ToString_PrimaryKey() { return $"[PK RecId='{RecId}' ]"; }
        #endregion

        #region Constructor for INSERT
        /// <summary>
		/// example INSERT
		/// var c = new ImAutoPurgeLog(autoPurgeTableId, daysBefore, daysAfter, runTimeSecs, rowsDeleted);
		/// c.Insert(sql);
		/// </summary>
		[DebuggerStepThrough]
		public ImAutoPurgeLog(int autoPurgeTableId, decimal? daysBefore, decimal? daysAfter, decimal? runTimeSecs, int rowsDeleted)
		{
			AutoPurgeTableId = autoPurgeTableId;
			DaysBefore = daysBefore;
			DaysAfter = daysAfter;
			RunTimeSecs = runTimeSecs;
			RowsDeleted = rowsDeleted;
		}  
		#endregion

        #region Constructor for SELECT

        /// <summary>
        /// example SELECT
        /// var c = Select(sql, id);
        /// </summary>
        [DebuggerStepThrough]
        private ImAutoPurgeLog(int recId, int autoPurgeTableId, DateTime t, decimal? daysBefore, decimal? daysAfter, decimal? runTimeSecs, int rowsDeleted)
        {
            // Called only from SelectList, in the same order as the columns in its SELECT text.
            RecId = recId;
            AutoPurgeTableId = autoPurgeTableId;
            T = t;
            DaysBefore = daysBefore;
            DaysAfter = daysAfter;
            RunTimeSecs = runTimeSecs;
            RowsDeleted = rowsDeleted;
        }
        #endregion

        #region IDbCrud Members

        #region Update
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #endregion

        #region Insert
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }
        #endregion

        #region Insert
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Must run after ExecNon so that LastInsertID refers to this row.
            RecId = (int)sql.LastInsertID;
            return query;
        }
        #endregion
        #endregion
        #endregion

        #region Public Static Methods
        #region SELECT

        #region Select (By Primary Key)
        [DebuggerStepThrough]
        public static ImAutoPurgeLog Select(ISql sql, int recId)
        {
            // Uses the unqualified column name with the escaped key. This text goes to SelectList
            // as its where clause.
            var where = @"rec_id = " + sql.Esc(recId) + "";

            var list = SelectList(sql, where);
            // Returns null when nothing matches, otherwise the first row returned.
            if(list.Count==0)return null;
            return list[0];         
        }
        #endregion

        #region SelectList - every SelectList method eventually leads here
        [DebuggerStepThrough]
        public static List<ImAutoPurgeLog> SelectList(ISql sql, string where = null)
        {
            var retVal = new List<ImAutoPurgeLog>();
            // Unlike the query in ImAutoPurgeEntityPurgeLog, the column names are unquoted and
            // unqualified. Their order must stay in step with the constructor call below.
            var query = @"SELECT rec_id, auto_purge_table_id, t, days_before, days_after, run_time_secs, rows_deleted FROM im_auto_purge_log";
            // The where text is appended as given. Null or empty returns the whole table.
            if (!string.IsNullOrEmpty(where)) query += @" WHERE " + where;

            using (var r = sql.Exec(query))
				while (r.Read()){
            // C# evaluates arguments left to right, so the n++ calls read ordinals 0 through 6 in
            // turn. The counter is reset for each row.
            int n=0;
                // The three nullable decimal columns are read with GetDecimalN. The id, table id
                // and row count use the non-nullable GetInt32.
                var rec = new ImAutoPurgeLog(r.GetInt32(n++), r.GetInt32(n++), r.GetDateTime(n++), r.GetDecimalN(n++), r.GetDecimalN(n++), r.GetDecimalN(n++), r.GetInt32(n++));
                retVal.Add(rec);
            }
            return retVal;
        }
        #endregion

        #endregion

        #region BulkInsert - note this method does NOT update with new Primary Key values
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<ImAutoPurgeLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // No statement is sent for null or empty input.
            if (items == null || items.Count() == 0) return;
            var sb = new StringBuilder();
            foreach (var item in items)
            {
                if (sb.Length == 0) sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else /*     */ sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // A batch is sent once the text passes maxPacketSize minus 1024 characters. The
                // builder is then cleared, so the next item starts a fresh INSERT header.
                if (sb.Length > (SqlAtt.maxPacketSize - 1024))
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            if (sb.Length > 0) sql.ExecNon(sb);
        }
        #endregion
        #endregion
	}
}
