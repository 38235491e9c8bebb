/*
 * Maps one row of the ws_queue_log table to a WsQueueLog object and back, keeping each column in a
 * property tagged with its column name. Select narrows SelectList to one id. SelectList builds the
 * SELECT text, appends an optional raw WHERE clause and reads each row by position into the
 * private all-member constructor. Insert and Update turn the current property values into SQL
 * through SqlAtt and run it on the passed ISql. Insert then copies the connection's last insert id
 * into Id, and BulkInsert packs many objects into multi-row INSERT statements sized against
 * SqlAtt.maxPacketSize.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("ws_queue_log", false, true, false, false, false)]
public class WsQueueLog : IDbCrud
{
	#region members
	/// <summary>
	/// Each member carries a Description text, such as re_q for reQ or fail_sorted for failSorted.
	/// These texts, not the member names, are what _state converts through GetEnumDescription and
	/// EnumExtension.Parse.
	/// </summary>
	public enum EState : Int32 	
	{
		[System.ComponentModel.Description("queue")] queue = 0, [System.ComponentModel.Description("re_q")] reQ = 1, [System.ComponentModel.Description("live")] live = 2, [System.ComponentModel.Description("pass")] pass = 3, [System.ComponentModel.Description("fail")] fail = 4, [System.ComponentModel.Description("kill")] kill = 5, [System.ComponentModel.Description("fail_sorted")] failSorted = 6, 	
	}

	/// <summary>
	///		Primary key
	/// </summary>
	[SqlName("id", true, true, false, false, true)]
	public ulong Id { get; private set; }
	/// <summary>
	/// _state is the column-mapped text form of State and has no storage of its own. Reading it
	/// converts State and writing it replaces State, so the two cannot disagree.
	/// </summary>
	[SqlName("state", false, true, false, false, false)]
	public string _state
	{
		get => State.GetEnumDescription();
		set => State = (EState)EnumExtension.Parse(typeof(EState), value);
	}	
	public EState State { get; private set; }

	[SqlName("p", false, true, false, false, false)]
	public SByte P { get; private set; }
	[SqlName("p_type", false, true, false, false, false)]
	public string PType { get; private set; }
	[SqlName("img_id", false, true, false, false, false)]
	public ulong ImgId { get; private set; }
	[SqlName("code", false, true, false, false, false)]
	public string Code { get; private set; }
	[SqlName("blob_length", false, true, false, false, false)]
	public Int32 BlobLength { get; private set; }
	[SqlName("card_no", false, true, false, false, false)]
	public string CardNo { get; private set; }
	[SqlName("comp_code", false, true, false, false, false)]
	public string CompCode { get; private set; }
	[SqlName("site", false, true, false, false, false)]
	public Int32 Site { get; private set; }
	[SqlName("dt_start", false, true, false, false, false)]
	public DateTime? DtStart { get; private set; }
	[SqlName("db_host", false, true, false, false, false)]
	public string DbHost { get; private set; }
	[SqlName("qp_server", false, true, false, false, false)]
	public string QpServer { get; private set; }
	[SqlName("ts_queue", false, true, false, false, false)]
	public Single TsQueue { get; private set; }
	[SqlName("ts_write_blob", false, true, false, false, false)]
	public Single TsWriteBlob { get; private set; }
	[SqlName("ts_parse_time", false, true, false, false, false)]
	public Single TsParseTime { get; private set; }
	[SqlName("ts_fail_time", false, true, false, false, false)]
	public Single TsFailTime { get; private set; }
	[SqlName("except_message", false, true, false, false, false)]
	public string ExceptMessage { get; private set; }
	[SqlName("trace", false, true, false, false, false)]
	public string Trace { get; private set; }
	/// <summary>
	/// T is not a parameter of the public constructor, so a newly built object keeps
	/// default(DateTime) here until an instance is produced by SelectList.
	/// </summary>
	[SqlName("t", false, true, false, true, false)]
	public DateTime T { get; private set; }
	[SqlName("client_id", false, true, false, false, false)]
	public Int32? ClientId { get; private set; }
	#endregion

	[System.Diagnostics.DebuggerStepThrough]
	public override string ToString()
		=> $"[WsQueueLog Id='{this.Id}' State='{this.State}' P='{this.P}' PType='{this.PType}' ImgId='{this.ImgId}' Code='{this.Code}' BlobLength='{this.BlobLength}' CardNo='{this.CardNo}' CompCode='{this.CompCode}' Site='{this.Site}' DtStart='{this.DtStart.MyDt()}' DbHost='{this.DbHost}' QpServer='{this.QpServer}' TsQueue='{this.TsQueue}' TsWriteBlob='{this.TsWriteBlob}' TsParseTime='{this.TsParseTime}' TsFailTime='{this.TsFailTime}' ExceptMessage='{this.ExceptMessage}' Trace='{this.Trace}' ClientId='{this.ClientId}' ]";


	/// <summary>
	///		Primary Key, used in logging
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public string ToString_PrimaryKey()
		=> $"[PK Id='{this.Id}' ]";

	/// <summary>
	///		Constructor of the member values that are not the identity or the timestamp
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public WsQueueLog(EState state, SByte p, string pType, ulong imgId, string code, Int32 blobLength, string cardNo, string compCode, Int32 site, DateTime? dtStart, string dbHost, string qpServer, Single tsQueue, Single tsWriteBlob, Single tsParseTime, Single tsFailTime, string exceptMessage, string trace, Int32? clientId)
	{
		this.State = state;
		this.P = p;
		this.PType = pType;
		this.ImgId = imgId;
		this.Code = code;
		this.BlobLength = blobLength;
		this.CardNo = cardNo;
		this.CompCode = compCode;
		this.Site = site;
		this.DtStart = dtStart;
		this.DbHost = dbHost;
		this.QpServer = qpServer;
		this.TsQueue = tsQueue;
		this.TsWriteBlob = tsWriteBlob;
		this.TsParseTime = tsParseTime;
		this.TsFailTime = tsFailTime;
		this.ExceptMessage = exceptMessage;
		this.Trace = trace;
		this.ClientId = clientId;
	}

	/// <summary>
	///		Constructor used by "Select", taking all members
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	private WsQueueLog(ulong id, string state, SByte p, string pType, ulong imgId, string code, Int32 blobLength, string cardNo, string compCode, Int32 site, DateTime? dtStart, string dbHost, string qpServer, Single tsQueue, Single tsWriteBlob, Single tsParseTime, Single tsFailTime, string exceptMessage, string trace, DateTime t, Int32? clientId)
	{
		this.Id = id;
		this._state = state;
		this.P = p;
		this.PType = pType;
		this.ImgId = imgId;
		this.Code = code;
		this.BlobLength = blobLength;
		this.CardNo = cardNo;
		this.CompCode = compCode;
		this.Site = site;
		this.DtStart = dtStart;
		this.DbHost = dbHost;
		this.QpServer = qpServer;
		this.TsQueue = tsQueue;
		this.TsWriteBlob = tsWriteBlob;
		this.TsParseTime = tsParseTime;
		this.TsFailTime = tsFailTime;
		this.ExceptMessage = exceptMessage;
		this.Trace = trace;
		this.T = t;
		this.ClientId = clientId;
	}



	/// <returns>
	///		The query that was executed
	/// </returns>
	[System.Diagnostics.DebuggerStepThrough]
	public string Update(Data.DataClients.Interface.ISql sql)
	{
		// The query is built from the property values at call time, so changes must be made before
		// calling Update. The text is returned after it runs.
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
		// The INSERT runs on the same ISql whose LastInsertID is read next.
		string q = SqlAtt.GetInsertQuery(this, false, insertOption);
		sql.ExecNon(q);
		// Id is taken from sql.LastInsertID only after the INSERT has executed, so these two steps
		// must stay in this order.
		this.Id = (ulong)sql.LastInsertID;
		return q;
	}



	/// <summary>
	///		Passed arguments for the corresponding members
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public static WsQueueLog? Select(Data.DataClients.Interface.ISql sql, ulong id)
	{
		// The id goes through sql.Esc, so id 42 gives the clause id = followed by Esc's text for
		// 42, which SelectList uses as its WHERE.
		var whereStr = $"id = " + sql.Esc(id);
		var list = WsQueueLog.SelectList(sql, whereStr);
		// An id with no row gives null. If several rows matched, only the first one read is
		// returned.
		return list.Count == 0 ? null : list[0];
	}
	

	/// <summary>
	///		Gets all the database rows back for the corresponding Select and Where Statement combo
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public static List<WsQueueLog> SelectList(Data.DataClients.Interface.ISql sql, string? where = null)
	{
		var returnList = new List<WsQueueLog>();

		// Values are read by position, not by name, so this column order must match the order of
		// the reader calls below.
		var query = @"SELECT id, state, p, p_type, img_id, code, blob_length, card_no, comp_code, site, dt_start, db_host, qp_server, ts_queue, ts_write_blob, ts_parse_time, ts_fail_time, except_message, trace, t, client_id FROM ws_queue_log";
		// The where text is appended after WHERE exactly as given, with no escaping. A null or
		// empty string selects every row.
		if (!string.IsNullOrEmpty(where))
			query += $" WHERE {where}";

		using var reader = sql.Exec(query);
		while (reader.Read())
		{
			// i restarts at 0 for each row and advances once per argument, so the k-th SELECT
			// column feeds the k-th argument. A new column must be added at the same spot in both
			// lists.
			int i = 0;

			// N-suffixed getters feed dt_start, except_message, trace and client_id, while the
			// other columns use the plain getters.
			WsQueueLog insert = new 
			(
				id: reader.GetUInt64(i++),
				state: reader.GetString(i++),
				p: reader.GetSByte(i++),
				pType: reader.GetString(i++),
				imgId: reader.GetUInt64(i++),
				code: reader.GetString(i++),
				blobLength: reader.GetInt32(i++),
				cardNo: reader.GetString(i++),
				compCode: reader.GetString(i++),
				site: reader.GetInt32(i++),
				dtStart: reader.GetDateTimeN(i++),
				dbHost: reader.GetString(i++),
				qpServer: reader.GetString(i++),
				tsQueue: reader.GetFloat(i++),
				tsWriteBlob: reader.GetFloat(i++),
				tsParseTime: reader.GetFloat(i++),
				tsFailTime: reader.GetFloat(i++),
				exceptMessage: reader.GetStringN(i++),
				trace: reader.GetStringN(i++),
				t: reader.GetDateTime(i++),
				clientId: reader.GetInt32N(i++)
			);

			returnList.Add(insert);
		}

		return returnList;
	}



	/// <summary>
	///		Simply appends and creates a big inert query
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public static void BulkInsert(Data.DataClients.Interface.ISql sql, IEnumerable<WsQueueLog>? items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
	{
		// Null or empty input returns before any query is built or run.
		if (items == null || items.Count() == 0)
			return;

		StringBuilder query = new StringBuilder();	// DEV-NOTE: for serious long strings, use StringBuilder
		foreach(var item in items) {
			// An empty buffer means a new statement is starting, so the header is written once per
			// batch. Every later row is joined to the previous one with a comma.
			if (query.Length == 0)
				query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
			else
				query.Append(", ");
			
			// The same includePrimaryKey is passed to header and row, so the column list and the
			// value lists line up.
			query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

			// The size test runs after the row is added, so a batch can pass the limit by up to
			// one row. With maxPacketSize 10000 the threshold is 8976, and a buffer at 8900 plus a
			// 200-character row reaches 9100 and is sent. Resetting Length to 0 makes the next
			// item open a fresh statement with its own header.
			if (query.Length > SqlAtt.maxPacketSize - 1024) {
				sql.ExecNon(query);
				query.Length = 0;
			}
		}

		// Sends the last partial batch. It is skipped only when the final row itself triggered a
		// flush.
		if (query.Length > 0)
			sql.ExecNon(query);
	}
}
