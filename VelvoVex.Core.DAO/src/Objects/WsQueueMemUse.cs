/*
 * Maps one row of ws_queue_mem_use to a WsQueueMemUse object and back. A row ties a queue id to
 * start and end vir and rss byte counts, their deltas and timing. Select wraps SelectList for one
 * id, and SelectList reads rows by position into the private all-member constructor. Insert and
 * Update run SqlAtt-built SQL on the passed ISql, and BulkInsert batches rows under
 * SqlAtt.maxPacketSize. Only the end-time, duration, end-memory and delta properties have public
 * setters, so they are the values a caller can change on an existing instance before Update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("ws_queue_mem_use", false, true, false, false, false)]
public class WsQueueMemUse : IDbCrud
{
	#region members
	/// <summary>
	///		Primary key
	/// </summary>
	[SqlName("id", true, true, false, false, true)]
	public ulong Id { get; private set; }
	[SqlName("queue_id", false, true, false, false, false)]
	public ulong QueueId { get; private set; }
	/// <summary>
	/// TStart is not a parameter of the public constructor, so a new object holds default(DateTime)
	/// until one is read back through SelectList.
	/// </summary>
	[SqlName("t_start", false, true, false, true, false)]
	public DateTime TStart { get; private set; }
	/// <summary>
	/// TEnd and TSeconds have public setters, and the class never computes TSeconds from TStart and
	/// TEnd. A caller that sets TEnd must fill TSeconds itself before Update if both are to be
	/// stored.
	/// </summary>
	[SqlName("t_end", false, true, false, false, false)]
	public DateTime? TEnd { get; set; }
	[SqlName("t_seconds", false, true, false, false, false)]
	public decimal? TSeconds { get; set; }
	[SqlName("db_host", false, true, false, false, false)]
	public string DbHost { get; private set; }
	[SqlName("p_type", false, true, false, false, false)]
	public string PType { get; private set; }
	[SqlName("attempt", false, true, false, false, false)]
	public Int32 Attempt { get; private set; }
	[SqlName("comp_code", false, true, false, false, false)]
	public string CompCode { get; private set; }
	[SqlName("mem_code", false, true, false, false, false)]
	public Int32? MemCode { get; private set; }
	[SqlName("veh_code", false, true, false, false, false)]
	public string VehCode { get; private set; }
	[SqlName("uptime_mins", false, true, false, false, false)]
	public Int32? UptimeMins { get; private set; }
	[SqlName("thread_id", false, true, false, false, false)]
	public Int32? ThreadId { get; private set; }
	[SqlName("bytes_memory_vir_start", false, true, false, false, false)]
	public Int64 BytesMemoryVirStart { get; private set; }
	[SqlName("bytes_memory_rss_start", false, true, false, false, false)]
	public Int64 BytesMemoryRssStart { get; private set; }
	[SqlName("bytes_memory_vir_end", false, true, false, false, false)]
	public Int64? BytesMemoryVirEnd { get; set; }
	[SqlName("bytes_memory_rss_end", false, true, false, false, false)]
	public Int64? BytesMemoryRssEnd { get; set; }
	/// <summary>
	/// The deltas are stored, not derived, because nothing here subtracts start from end. A caller
	/// setting vir end to 150 with vir start 100 must also set the vir delta to 50 itself.
	/// </summary>
	[SqlName("bytes_memory_vir_delta", false, true, false, false, false)]
	public Int64? BytesMemoryVirDelta { get; set; }
	[SqlName("bytes_memory_rss_delta", false, true, false, false, false)]
	public Int64? BytesMemoryRssDelta { get; set; }
	#endregion

	[System.Diagnostics.DebuggerStepThrough]
	public override string ToString()
		=> $"[WsQueueMemUse Id='{this.Id}' QueueId='{this.QueueId}' TEnd='{this.TEnd.MyDt()}' TSeconds='{this.TSeconds}' DbHost='{this.DbHost}' PType='{this.PType}' Attempt='{this.Attempt}' CompCode='{this.CompCode}' MemCode='{this.MemCode}' VehCode='{this.VehCode}' UptimeMins='{this.UptimeMins}' ThreadId='{this.ThreadId}' BytesMemoryVirStart='{this.BytesMemoryVirStart}' BytesMemoryRssStart='{this.BytesMemoryRssStart}' BytesMemoryVirEnd='{this.BytesMemoryVirEnd}' BytesMemoryRssEnd='{this.BytesMemoryRssEnd}' BytesMemoryVirDelta='{this.BytesMemoryVirDelta}' BytesMemoryRssDelta='{this.BytesMemoryRssDelta}' ]";


	/// <summary>
	///		Primary Key, used in logging
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public string ToString_PrimaryKey()
		=> $"[PK Id='{this.Id}' ]";

	/// <summary>
	///		Constructor of the member values that are not the identity or the start timestamp
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public WsQueueMemUse(ulong queueId, DateTime? tEnd, decimal? tSeconds, string dbHost, string pType, Int32 attempt, string compCode, Int32? memCode, string vehCode, Int32? uptimeMins, Int32? threadId, Int64 bytesMemoryVirStart, Int64 bytesMemoryRssStart, Int64? bytesMemoryVirEnd, Int64? bytesMemoryRssEnd, Int64? bytesMemoryVirDelta, Int64? bytesMemoryRssDelta)
	{
		// Id stays 0 until Insert assigns it, and TStart stays default unless the instance comes
		// from SelectList.
		this.QueueId = queueId;
		this.TEnd = tEnd;
		this.TSeconds = tSeconds;
		this.DbHost = dbHost;
		this.PType = pType;
		this.Attempt = attempt;
		this.CompCode = compCode;
		this.MemCode = memCode;
		this.VehCode = vehCode;
		this.UptimeMins = uptimeMins;
		this.ThreadId = threadId;
		this.BytesMemoryVirStart = bytesMemoryVirStart;
		this.BytesMemoryRssStart = bytesMemoryRssStart;
		this.BytesMemoryVirEnd = bytesMemoryVirEnd;
		this.BytesMemoryRssEnd = bytesMemoryRssEnd;
		this.BytesMemoryVirDelta = bytesMemoryVirDelta;
		this.BytesMemoryRssDelta = bytesMemoryRssDelta;
	}

	/// <summary>
	///		Constructor used by "Select", taking all members
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	private WsQueueMemUse(ulong id, ulong queueId, DateTime tStart, DateTime? tEnd, decimal? tSeconds, string dbHost, string pType, Int32 attempt, string compCode, Int32? memCode, string vehCode, Int32? uptimeMins, Int32? threadId, Int64 bytesMemoryVirStart, Int64 bytesMemoryRssStart, Int64? bytesMemoryVirEnd, Int64? bytesMemoryRssEnd, Int64? bytesMemoryVirDelta, Int64? bytesMemoryRssDelta)
	{
		this.Id = id;
		this.QueueId = queueId;
		this.TStart = tStart;
		this.TEnd = tEnd;
		this.TSeconds = tSeconds;
		this.DbHost = dbHost;
		this.PType = pType;
		this.Attempt = attempt;
		this.CompCode = compCode;
		this.MemCode = memCode;
		this.VehCode = vehCode;
		this.UptimeMins = uptimeMins;
		this.ThreadId = threadId;
		this.BytesMemoryVirStart = bytesMemoryVirStart;
		this.BytesMemoryRssStart = bytesMemoryRssStart;
		this.BytesMemoryVirEnd = bytesMemoryVirEnd;
		this.BytesMemoryRssEnd = bytesMemoryRssEnd;
		this.BytesMemoryVirDelta = bytesMemoryVirDelta;
		this.BytesMemoryRssDelta = bytesMemoryRssDelta;
	}



	/// <returns>
	///		The query that was executed
	/// </returns>
	[System.Diagnostics.DebuggerStepThrough]
	public string Update(Data.DataClients.Interface.ISql sql)
	{
		// Builds the UPDATE from the current values, so the end, duration and delta setters must
		// be called first. The executed text is returned.
		string q = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(q);
		return q;
	}

	/// <returns>
	///		The query to be used by developers
	/// </returns>
	[System.Diagnostics.DebuggerStepThrough]
	public string Insert(Data.DataClients.Interface.ISql sql)
		=> this.Insert(sql, SqlAtt.EInsertOption.Insert);

	/// <summary>
	///		Inserts this object, sets its new ID and returns the query
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public string Insert(Data.DataClients.Interface.ISql sql, SqlAtt.EInsertOption insertOption)
	{
		// The INSERT runs first, and only then is LastInsertID read into Id, so these steps must
		// keep this order.
		string q = SqlAtt.GetInsertQuery(this, false, insertOption);
		sql.ExecNon(q);
		this.Id = (ulong)sql.LastInsertID;
		return q;
	}



	/// <summary>
	///		Passed arguments for the corresponding members
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public static WsQueueMemUse? Select(Data.DataClients.Interface.ISql sql, ulong id)
	{
		// The id goes through sql.Esc before it is placed in the WHERE text handed to SelectList.
		var whereStr = $"id = " + sql.Esc(id);
		var list = WsQueueMemUse.SelectList(sql, whereStr);
		// Returns null when no row has that id, otherwise the first row read.
		return list.Count == 0 ? null : list[0];
	}
	

	/// <summary>
	///		Gets all the database rows back for the corresponding Select and Where Statement combo
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public static List<WsQueueMemUse> SelectList(Data.DataClients.Interface.ISql sql, string? where = null)
	{
		var returnList = new List<WsQueueMemUse>();

		// Reads are positional, so this column list and the constructor arguments below must stay
		// in the same order.
		var query = @"SELECT id, queue_id, t_start, t_end, t_seconds, db_host, p_type, attempt, comp_code, mem_code, veh_code, uptime_mins, thread_id, bytes_memory_vir_start, bytes_memory_rss_start, bytes_memory_vir_end, bytes_memory_rss_end, bytes_memory_vir_delta, bytes_memory_rss_delta FROM ws_queue_mem_use";
		// The where text is appended unescaped. Null or empty reads the whole table.
		if (!string.IsNullOrEmpty(where))
			query += $" WHERE {where}";

		using var reader = sql.Exec(query);
		while (reader.Read())
		{
			// Reset for each row so the first getter always reads id.
			int i = 0;

			// db_host and p_type are read with plain GetString, but comp_code and veh_code use
			// GetStringN. Each nullable numeric or date member also has its own N-suffixed getter.
			WsQueueMemUse insert = new WsQueueMemUse(
				id: reader.GetUInt64(i++),
				queueId: reader.GetUInt64(i++),
				tStart: reader.GetDateTime(i++),
				tEnd: reader.GetDateTimeN(i++),
				tSeconds: reader.GetDecimalN(i++),
				dbHost: reader.GetString(i++),
				pType: reader.GetString(i++),
				attempt: reader.GetInt32(i++),
				compCode: reader.GetStringN(i++),
				memCode: reader.GetInt32N(i++),
				vehCode: reader.GetStringN(i++),
				uptimeMins: reader.GetInt32N(i++),
				threadId: reader.GetInt32N(i++),
				bytesMemoryVirStart: reader.GetInt64(i++),
				bytesMemoryRssStart: reader.GetInt64(i++),
				bytesMemoryVirEnd: reader.GetInt64N(i++),
				bytesMemoryRssEnd: reader.GetInt64N(i++),
				bytesMemoryVirDelta: reader.GetInt64N(i++),
				bytesMemoryRssDelta: reader.GetInt64N(i++)
			);
			returnList.Add(insert);
		}

		return returnList;
	}



	/// <summary>
	///		Simply appends and creates a big inert query
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public static void BulkInsert(Data.DataClients.Interface.ISql sql, IEnumerable<WsQueueMemUse>? items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
	{
		// Nothing is executed for null or empty input.
		if (items == null || items.Count() == 0)
			return;

		StringBuilder query = new StringBuilder();	// DEV-NOTE: for serious long strings, use StringBuilder
		foreach(var item in items) {
			// A header starts each batch, and rows after the first are joined with a comma.
			if (query.Length == 0)
				query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
			else
				query.Append(", ");
			
			query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

			// Checked after appending, so a batch may exceed the threshold by one row. With
			// maxPacketSize 8000 the flush happens once length passes 6976, and clearing Length
			// makes the next item open a new statement.
			if (query.Length > SqlAtt.maxPacketSize - 1024) {
				sql.ExecNon(query);
				query.Length = 0;
			}
		}

		// Flushes whatever rows remain after the loop.
		if (query.Length > 0)
			sql.ExecNon(query);
	}
}
