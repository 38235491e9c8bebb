/*
 * Maps rows of the tg_remote_download_comp_card_miss table to objects and back. A caller builds a
 * new record with the public constructor and saves it with Insert or BulkInsert. Rows come back
 * through SelectList, which calls the private constructor with every column, including the
 * database-managed id and timestamps. Select is a single-row lookup built on SelectList. Update
 * writes a loaded object back through SqlAtt. The SqlName attributes tie each property to its
 * column for the SqlAtt query builders.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_remote_download_comp_card_miss")]
	public class TgRemoteDownloadCompCardMiss : IDbCrud
	{
		[SqlName("id", PrimaryKey: true, AutoIncrement: true)]
		public Int32 Id { get; private set; }
		[SqlName("comp_code")]
		public String CompCode { get; private set; }
		[SqlName("veh_code")]
		public String VehCode { get; private set; }
		[SqlName("terminal_id")]
		public String TerminalId { get; private set; }
		[SqlName("miss_tally")]
		public Int32 MissTally { get; set; }
		[SqlName("created")]
		public DateTime Created { get; private set; }
		[SqlName("updated")]
		public DateTime Updated { get; private set; }

		[DebuggerStepThrough]
		public override String ToString()
		{
			return $"[TgRemoteDownloadCompCardMiss Id='{this.Id}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' TerminalId='{this.TerminalId}' MissTally='{this.MissTally}' ]";
		}
		[DebuggerStepThrough]
		public String ToString_PrimaryKey()
		{
			return $"[PK Id='{this.Id}' ]";
		}
		/// <summary>
		/// Id, Created and Updated keep their defaults here (0 and DateTime.MinValue). Insert later
		/// fills in Id, but Created and Updated stay at their defaults in memory until the row is
		/// read back.
		/// </summary>
		[DebuggerStepThrough]
		public TgRemoteDownloadCompCardMiss (
			String compCode,
			String vehCode,
			String terminalId,
			Int32 missTally)
		{
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.TerminalId = terminalId;
			this.MissTally = missTally;
		}
		/// <summary>
		/// Used only by SelectList. The arguments follow the column order of its SELECT.
		/// </summary>
		[DebuggerStepThrough]
		private TgRemoteDownloadCompCardMiss (
			Int32 id,
			String compCode,
			String vehCode,
			String terminalId,
			Int32 missTally,
			DateTime created,
			DateTime updated)
		{
			this.Id = id;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.TerminalId = terminalId;
			this.MissTally = missTally;
			this.Created = created;
			this.Updated = updated;
		}
		[DebuggerStepThrough]
		public String Update(ISql sql)
		{
			String query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		[DebuggerStepThrough]
		public String Insert(ISql sql)
		{
			String query = SqlAtt.GetInsertQuery(this, false);
			sql.ExecNon(query);
			// The new key is read from sql.LastInsertID right after the statement runs, so no
			// other insert may run on this connection in between.
			Id = (Int32)sql.LastInsertID;
			return query;
		}

		[DebuggerStepThrough]
		public static TgRemoteDownloadCompCardMiss Select(ISql sql, Int32 id)
		{
			// Returns null when no row matches and the first row otherwise.
			String where = "id = " + sql.Esc(id);
			var cs = TgRemoteDownloadCompCardMiss.SelectList(sql, where);
			if (cs.Count == 0)
				return null;
			return cs[0];
		}

		[DebuggerStepThrough]
		public static List<TgRemoteDownloadCompCardMiss> SelectList(ISql sql, String ?where = null)
		{
			List<TgRemoteDownloadCompCardMiss> cs = new List<TgRemoteDownloadCompCardMiss>();
			String query = "SELECT id, comp_code, veh_code, terminal_id, miss_tally, created, updated FROM tg_remote_download_comp_card_miss";
			// A null or empty filter selects the whole table. The filter text is appended as raw
			// SQL, so any values in it must already be formatted, for example with sql.Esc.
			if (!String.IsNullOrEmpty(where))
				query += " WHERE " + where;
			Int32 i = 0;
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					// The ordinal is reset for each row. C# evaluates arguments left to right, so
					// the i++ calls read columns 0 through 6 in SELECT order.
					i = 0;
					TgRemoteDownloadCompCardMiss item = new TgRemoteDownloadCompCardMiss (
						r.GetInt32(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetInt32(i++),
						r.GetDateTime(i++),
						r.GetDateTime(i++));
					cs.Add(item);
				}
			}
			return cs;
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sqlPar, IEnumerable<TgRemoteDownloadCompCardMiss> items, Boolean includePrimaryKey = false)
		{
			// An empty sequence sends no statement. Count() enumerates the items here and again in
			// the loop below.
			if (items.Count() == 0) return;
			const Int32 max_single_query_length = SqlAtt.maxPacketSize - 1024;

			StringBuilder sb = new StringBuilder();
			foreach (TgRemoteDownloadCompCardMiss item in items)
			{
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// The size check runs after a row has been appended, so a statement can exceed the
				// limit by up to one row. Clearing the builder makes the next item start a fresh
				// header.
				if (sb.Length > max_single_query_length)
				{
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the last partial batch, which is anything that stayed under the limit.
			if (sb.Length > 0)
				sqlPar.ExecNon(sb);
		}
	}
}
