/*
 * Maps rows of fl_stream_hits_terminal, keyed by terminal id and stream type, to objects and moves
 * them to and from the database through an ISql connection. SelectList builds the SELECT, reads
 * each row by column position and passes it to the private constructor, and Select narrows that to
 * one key. Objects made with the public constructor are written one at a time with Insert or in
 * batches with BulkInsert. Update writes the current values back, and TDataLast and Tally are the
 * only properties callers can change after construction.
 */
#pragma warning disable 1591

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fl_stream_hits_terminal")]
	public class FlStreamHitsTerminal : IDbCrud
	{
		[SqlName("terminal_id", true, true)]
		public string TerminalId { get; private set; }
		/// <summary>
		/// String form of StreamType for the stream_type column: the getter returns the enum's
		/// description and the setter parses text into StreamType, so the two never disagree.
		/// </summary>
		[SqlName("stream_type", true, true)]
		public string _streamType
		{
			get
			{
				return StreamType.GetEnumDescription();
			}
			set
			{
				this.StreamType = (EFlStreamType) EnumExtension.Parse(typeof(EFlStreamType), value);
			}
		}
		public EFlStreamType StreamType { get; private set; }
		[SqlName("t_data_first", false, true)]
		public DateTime TDataFirst { get; private set; }
		[SqlName("t_data_last", false, true)]
		public DateTime TDataLast { get; set; }
		[SqlName("tally", false, true)]
		public int Tally { get; set; }
		/// <summary>
		/// Set only by the private constructor from a read row; objects built with the public
		/// constructor keep default(DateTime), and ToString leaves this value out.
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[FlStreamHitsTerminal TerminalId='{0}' StreamType='{1}' TDataFirst='{2}' TDataLast='{3}' Tally='{4}' ]",
                TerminalId, StreamType, TDataFirst.MyDt(), TDataLast.MyDt(), Tally);
        }
        
        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK TerminalId='{0}' StreamType='{1}' ]",
                TerminalId, StreamType);
        }
        
        [System.Diagnostics.DebuggerStepThrough]
        public FlStreamHitsTerminal(string terminalId, EFlStreamType streamType, DateTime tDataFirst, DateTime tDataLast, int tally)
        {
            this.TerminalId = terminalId;
            this.StreamType = streamType;
            this.TDataFirst = tDataFirst;
            this.TDataLast = tDataLast;
            this.Tally = tally;
		}
            
        /// <summary>
        /// Used by SelectList: the stream type arrives as column text and goes through the
        /// _streamType setter to become the enum.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private FlStreamHitsTerminal(string terminalId, string streamType, DateTime tDataFirst, DateTime tDataLast, int tally, DateTime created)
        {
            this.TerminalId = terminalId;
            this._streamType = streamType;
            this.TDataFirst = tDataFirst;
            this.TDataLast = tDataLast;
            this.Tally = tally;
            this.Created = created;
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			string query = SqlAtt.GetInsertQuery(this, true);
			sql.ExecNon(query);
			
			return query;
		}
        
		[System.Diagnostics.DebuggerStepThrough]
		public static FlStreamHitsTerminal Select(ISql sql, string terminalId, EFlStreamType streamType)
		{
			// Both key values pass through sql.Esc before joining the WHERE text, and stream_type
			// is matched on the description string, the same form _streamType produces.
			var where = "terminal_id = " + sql.Esc(terminalId) + " AND stream_type = " + sql.Esc(streamType.GetEnumDescription());
			var items = SelectList(sql, where);
			// No match gives null; if several rows match, the first one the reader returns is
			// used, as the query has no ORDER BY.
			if (items.Count == 0) return null;
			return items[0];
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static List<FlStreamHitsTerminal> SelectList(ISql sql, string where = null)
		{
			var items = new List<FlStreamHitsTerminal>();
			var query = "SELECT terminal_id, stream_type, t_data_first, t_data_last, tally, created FROM fl_stream_hits_terminal";
			// The where text is appended as-is, so callers must escape any values inside it; null
			// or empty selects every row.
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			int n = 0;
			using (var rs = sql.Exec(query))
			{
				while (rs.Read())
				{
		            // n restarts at 0 for each row; the reads follow the SELECT column order,
		            // which must also match the private constructor's parameter order.
		            n = 0;
		            var item = new FlStreamHitsTerminal(
                         rs.GetString(n++)
                        ,rs.GetString(n++)
                        ,rs.GetDateTime(n++)
                        ,rs.GetDateTime(n++)
                        ,rs.GetInt32(n++)
                        ,rs.GetDateTime(n++)
		            );
		            items.Add(item);
				}
			}
			return items;
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(ISql sqlPar, IEnumerable<FlStreamHitsTerminal> items, bool includePrimaryKey = true)
		{
			// An empty sequence sends no statement at all.
			if (items.Count() == 0) return;
			
			var sb = new StringBuilder();
			foreach (var item in items)
			{
				// An empty builder opens a new statement with the insert header, and later rows
				// join it after a comma, so three small items give header, row1, row2, row3 in one
				// statement.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				
				// The size check runs after a row is appended, so a statement can pass 1047552
				// characters by up to one row; it is then sent and the builder emptied, and the
				// next item opens a fresh statement with its own header.
				if (sb.Length > 1047552)
				{
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the last, partly filled statement.
			if (sb.Length > 0)
			{
					sqlPar.ExecNon(sb);
			}
		}
	}
}
#pragma warning restore 1591
