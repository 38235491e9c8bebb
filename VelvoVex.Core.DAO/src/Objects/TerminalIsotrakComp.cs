/*
 * Maps one row of the terminal_isotrak_comp table, keyed by comp_code. Each row holds a company's
 * login and endpoint settings plus counters and error state from the latest run. Reads go through
 * SelectList, which runs a fixed SELECT with an optional raw WHERE clause and passes each row's
 * columns in order to the private constructor; Select narrows that to one escaped key. Writes hand
 * the object to SqlAtt to build INSERT or UPDATE text, run it on the given ISql and return that
 * text, while BulkInsert joins many rows into multi-row INSERT statements sent in size-limited
 * batches.
 */
#nullable enable
#pragma warning disable 1591 

namespace VelvoVex.Core.DAO.Objects
{
	using VelvoVex.Data.DataClients.Interface;
	using VelvoVex.Data.DataClients.MySqlConnector;
	using VelvoVex.Foundation.BaseException;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	[SqlName("terminal_isotrak_comp")]
	public class TerminalIsotrakComp : IDbCrud
	{
		[SqlName("comp_code", PrimaryKey: true)]
		public string CompCode { get; private set; }

		[SqlName("is_live")]
		public bool IsLive { get; set; }

		[SqlName("isotrak_user")]
		public string IsotrakUser { get; set; }

		[SqlName("isotrak_pass")]
		public string IsotrakPass { get; set; }

		[SqlName("session_url")]
		public string SessionUrl { get; set; }

		[SqlName("export_url")]
		public string ExportUrl { get; set; }

		[SqlName("collection_url")]
		public string CollectionUrl { get; set; }

		[SqlName("last_run")]
		public DateTime? LastRun { get; set; }

		[SqlName("last_run_veh_count")]
		public int? LastRunVehCount { get; set; }

		[SqlName("last_run_position_count")]
		public int? LastRunPositionCount { get; set; }

		[SqlName("total_runs")]
		public int TotalRuns { get; set; }

		[SqlName("in_error")]
		public bool InError { get; set; }

		[SqlName("last_error_message")]
		public string LastErrorMessage { get; set; }

		[SqlName("last_error_time")]
		public DateTime? LastErrorTime { get; set; }

		[SqlName("created")]
		public DateTime Created { get; private set; }

		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; private set; }


		/// <summary>
		/// IsotrakPass is printed as a fixed mask instead of its value, and Updated is left out.
		/// </summary>
		public override string ToString() => $"[TerminalIsotrakComp CompCode='{CompCode}' IsLive='{IsLive}' IsotrakUser='{IsotrakUser}' IsotrakPass='***' SessionUrl='{SessionUrl}' ExportUrl='{ExportUrl}' CollectionUrl='{CollectionUrl}' LastRun='{LastRun.MyDt()}' LastRunVehCount='{LastRunVehCount}' LastRunPositionCount='{LastRunPositionCount}' TotalRuns='{TotalRuns}' InError='{InError}' LastErrorMessage='{LastErrorMessage}' LastErrorTime='{LastErrorTime.MyDt()}' Created='{Created.MyDt()}' ]";
		public string ToString_PrimaryKey() => $"[PK CompCode='{CompCode}' ]";

		public TerminalIsotrakComp
		(
			string compCode
			, bool isLive
			, string isotrakUser
			, string isotrakPass
			, string sessionUrl
			, string exportUrl
			, string collectionUrl
			, DateTime? lastRun
			, int? lastRunVehCount
			, int? lastRunPositionCount
			, int totalRuns
			, bool inError
			, string lastErrorMessage
			, DateTime? lastErrorTime
			, DateTime created
		)
		{
			CompCode = compCode;
			IsLive = isLive;
			IsotrakUser = isotrakUser;
			IsotrakPass = isotrakPass;
			SessionUrl = sessionUrl;
			ExportUrl = exportUrl;
			CollectionUrl = collectionUrl;
			LastRun = lastRun;
			LastRunVehCount = lastRunVehCount;
			LastRunPositionCount = lastRunPositionCount;
			TotalRuns = totalRuns;
			InError = inError;
			LastErrorMessage = lastErrorMessage;
			LastErrorTime = lastErrorTime;
			Created = created;
		}

		/// <summary>
		/// Used only by SelectList; its parameter order is the column order of that method's
		/// SELECT, ending with updated.
		/// </summary>
		private TerminalIsotrakComp
		(
			string compCode
			, bool isLive
			, string isotrakUser
			, string isotrakPass
			, string sessionUrl
			, string exportUrl
			, string collectionUrl
			, DateTime? lastRun
			, int? lastRunVehCount
			, int? lastRunPositionCount
			, int totalRuns
			, bool inError
			, string lastErrorMessage
			, DateTime? lastErrorTime
			, DateTime created
			, DateTime updated
		)
		{
			CompCode = compCode;
			IsLive = isLive;
			IsotrakUser = isotrakUser;
			IsotrakPass = isotrakPass;
			SessionUrl = sessionUrl;
			ExportUrl = exportUrl;
			CollectionUrl = collectionUrl;
			LastRun = lastRun;
			LastRunVehCount = lastRunVehCount;
			LastRunPositionCount = lastRunPositionCount;
			TotalRuns = totalRuns;
			InError = inError;
			LastErrorMessage = lastErrorMessage;
			LastErrorTime = lastErrorTime;
			Created = created;
			Updated = updated;
		}

		public string Update(ISql sql)
		{
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.INSERT);
		}

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passes true, in the position where BulkInsert passes its includePrimaryKey flag;
			// comp_code is supplied by the caller and no generated key is read back afterwards.
			string q = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(q);
			return q;
		}

		public static TerminalIsotrakComp Select(ISql sql, string compCode)
		{
			// The key is escaped through sql.Esc before being joined into the WHERE text; no match
			// returns null, and of several matches only the first is kept.
			string where = "comp_code = " + sql.Esc(compCode);
			var l = SelectList(sql, where);
			if (l.Count == 0) return null;
			return l[0];
		}

		public static List<TerminalIsotrakComp> SelectList(ISql sql, string where = null)
		{
			List<TerminalIsotrakComp> l = new();

			string q = "SELECT comp_code, is_live, isotrak_user, isotrak_pass, session_url, export_url, collection_url, last_run, last_run_veh_count, last_run_position_count, total_runs, in_error, last_error_message, last_error_time, created, updated FROM terminal_isotrak_comp";

			// where is appended verbatim after WHERE, so any values inside it must already be
			// escaped the way Select does; null or empty returns every row.
			if (!String.IsNullOrEmpty(where))
			{
				q = q + " WHERE " + where;
			}

			int iCol = 0;

			using IRtMySqlDataReader rdr = sql.Exec(q);
			while (rdr.Read())
			{
				// Resetting per row makes the reads walk columns 0 to 15 in SELECT order; a column
				// added to the query must go into the private constructor and this list at the
				// same position.
				iCol = 0;
				TerminalIsotrakComp terminalIsotrakComp = new TerminalIsotrakComp
				(
					rdr.GetString(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetDateTimeN(iCol++)
					, rdr.GetInt32N(iCol++)
					, rdr.GetInt32N(iCol++)
					, rdr.GetInt32(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetDateTimeN(iCol++)
					, rdr.GetDateTime(iCol++)
					, rdr.GetDateTime(iCol++)
				);

				l.Add(terminalIsotrakComp);
			}

			return l;
		}

		public static void BulkInsert(ISql sql, IEnumerable<TerminalIsotrakComp> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.INSERT)
		{
			if (items == null || items.Count() == 0)
			{
				return;
			}

			StringBuilder q = new StringBuilder();
			foreach (TerminalIsotrakComp? tic in items)
			{
				// An empty builder means a new statement, so the first row gets the INSERT header
				// and each later row is joined with a comma.
				if (q.Length == 0)
				{
					q.Append(SqlAtt.GetInsertHeader(tic, includePrimaryKey, insertOption));
				}
				else
				{
					q.Append(", ");
				}

				q.Append(SqlAtt.GetInsertRow(tic, includePrimaryKey));

				// The size check runs after a row is appended, so a statement can pass the limit
				// by one row before it is sent. Clearing the builder makes the next item start a
				// fresh header: with rows A, B, C where B crosses the limit, A and B go in one
				// statement and C in a second.
				if (q.Length > 1047552)
				{
					sql.ExecNon(q);
					q.Length = 0;
				}
			}

			// Sends whatever remains after the last flush; skipped when the final row itself
			// triggered a flush.
			if (q.Length > 0)
			{
				sql.ExecNon(q);
			}
		}


	}
}
#pragma warning restore 1591 

// END OF FILE
