/*
 * Maps one row of the tachosys_digicentral_dashboard table, looked up by server, to an object
 * holding a process start time and id, per-category counters, their sum_ counterparts, details of
 * the latest exception and exception tallies by level. Reading goes through SelectList, which runs
 * one SELECT over all columns and passes each row, by position, to the private constructor; Select
 * narrows that to one server. Writing goes the other way: Update, Insert and BulkInsert hand the
 * object to SqlAtt to build statements and run them through ISql. Objects made with the public
 * constructor carry no Created or Updated value until they are read back.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Diagnostics; // DebuggerStepThrough

using System.IO; // Path
using System.Linq;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {
/// <summary>
/// Every data property carries a SqlName with its column name, and SelectList repeats the same
/// names by hand, so renaming a column means changing both the attribute and the SELECT list.
/// </summary>
[SqlName("tachosys_digicentral_dashboard", false, true, false, false, false)]
public class TachosysDigicentralDashboard : IDbCrud {

	/// <summary>
	/// Server is the value Select filters on and the only one ToString_PrimaryKey prints; its
	/// private setter means only a constructor can set it.
	/// </summary>
	[SqlName("server", true, true, false, false, false)]
	public string Server { get; private set; }

	[SqlName("t_start", false, true, false, false, false)]
	public DateTime TStart { get; set; }

	[SqlName("pid", false, true, false, false, false)]
	public UInt32 Pid { get; set; }

	[SqlName("count_device_open", false, true, false, false, false)]
	public ulong CountDeviceOpen { get; set; }

	[SqlName("count_upload_card_gen1", false, true, false, false, false)]
	public ulong CountUploadCardGen1 { get; set; }

	[SqlName("count_upload_card_gen2", false, true, false, false, false)]
	public ulong CountUploadCardGen2 { get; set; }

	[SqlName("count_upload_vu_gen1", false, true, false, false, false)]
	public ulong CountUploadVuGen1 { get; set; }

	[SqlName("count_upload_vu_gen2", false, true, false, false, false)]
	public ulong CountUploadVuGen2 { get; set; }

	[SqlName("count_exception", false, true, false, false, false)]
	public ulong CountException { get; set; }

	[SqlName("count_modes", false, true, false, false, false)]
	public ulong CountModes { get; set; }

	[SqlName("count_dds", false, true, false, false, false)]
	public ulong CountDds { get; set; }

	/// <summary>
	/// The sum_ values are stored and read as their own columns; nothing in this class derives them
	/// from the count_ values.
	/// </summary>
	[SqlName("sum_count_device_open", false, true, false, false, false)]
	public ulong SumCountDeviceOpen { get; set; }

	[SqlName("sum_count_upload_card_gen1", false, true, false, false, false)]
	public ulong SumCountUploadCardGen1 { get; set; }

	[SqlName("sum_count_upload_card_gen2", false, true, false, false, false)]
	public ulong SumCountUploadCardGen2 { get; set; }

	[SqlName("sum_count_upload_vu_gen1", false, true, false, false, false)]
	public ulong SumCountUploadVuGen1 { get; set; }

	[SqlName("sum_count_upload_vu_gen2", false, true, false, false, false)]
	public ulong SumCountUploadVuGen2 { get; set; }

	[SqlName("sum_count_exception", false, true, false, false, false)]
	public ulong SumCountException { get; set; }

	[SqlName("sum_count_modes", false, true, false, false, false)]
	public ulong SumCountModes { get; set; }

	[SqlName("sum_count_dds", false, true, false, false, false)]
	public ulong SumCountDds { get; set; }

	/// <summary>
	/// The last-exception fields and RtcfPort are the nullable ones, and SelectList reads them with
	/// the N-suffixed reader getters.
	/// </summary>
	[SqlName("last_exception_t", false, true, false, false, false)]
	public DateTime? LastExceptionT { get; set; }

	[SqlName("last_exception_message", false, true, false, false, false)]
	public string LastExceptionMessage { get; set; }

	[SqlName("last_exception_stack", false, true, false, false, false)]
	public string LastExceptionStack { get; set; }

	[SqlName("last_exception_serial_no", false, true, false, false, false)]
	public string LastExceptionSerialNo { get; set; }

	[SqlName("rtcf_port", false, true, false, false, false)]
	public int? RtcfPort { get; set; }

	[SqlName("exceptions_error", false, true, false, false, false)]
	public int ExceptionsError { get; set; }

	[SqlName("exceptions_warn", false, true, false, false, false)]
	public int ExceptionsWarn { get; set; }

	[SqlName("exceptions_info", false, true, false, false, false)]
	public int ExceptionsInfo { get; set; }

	/// <summary>
	/// Created has no public setter and is not a parameter of the public constructor, so an object
	/// built in code holds default(DateTime) here until it is read back through SelectList.
	/// </summary>
	[SqlName("created", false, true, false, true, false)]
	public DateTime Created { get; private set; }

	/// <summary>
	/// Unlike Created, Updated has a public setter, but the public constructor still leaves it at
	/// default(DateTime).
	/// </summary>
	[SqlName("updated", false, true, false, false, false)]
	public DateTime Updated { get; set; }

	//**************************************************************************
	// CRUD interface methods
	//**************************************************************************

	[DebuggerStepThrough]
	public override string ToString() {
		// Placeholders 0 to 26 follow property order; Created and Updated are left out, and both
		// dates, including the nullable LastExceptionT, go through MyDt.
		return string.Format("[TachosysDigicentralDashboard " +
				"Server='{0}' " +
				"TStart='{1}' " +
				"Pid='{2}' " +
				"CountDeviceOpen='{3}' " +
				"CountUploadCardGen1='{4}' " +
				"CountUploadCardGen2='{5}' " +
				"CountUploadVuGen1='{6}' " +
				"CountUploadVuGen2='{7}' " +
				"CountException='{8}' " +
				"CountModes='{9}' " +
				"CountDds='{10}' " +
				"SumCountDeviceOpen='{11}' " +
				"SumCountUploadCardGen1='{12}' " +
				"SumCountUploadCardGen2='{13}' " +
				"SumCountUploadVuGen1='{14}' " +
				"SumCountUploadVuGen2='{15}' " +
				"SumCountException='{16}' " +
				"SumCountModes='{17}' " +
				"SumCountDds='{18}' " +
				"LastExceptionT='{19}' " +
				"LastExceptionMessage='{20}' " +
				"LastExceptionStack='{21}' " +
				"LastExceptionSerialNo='{22}' " +
				"RtcfPort='{23}' " +
				"ExceptionsError='{24}' " +
				"ExceptionsWarn='{25}' " +
				"ExceptionsInfo='{26}' " +
				"]", 
                Server,
                TStart.MyDt(),
                Pid,
                CountDeviceOpen,
                CountUploadCardGen1,
                CountUploadCardGen2,
                CountUploadVuGen1,
                CountUploadVuGen2,
                CountException,
                CountModes,
                CountDds,
                SumCountDeviceOpen,
                SumCountUploadCardGen1,
                SumCountUploadCardGen2,
                SumCountUploadVuGen1,
                SumCountUploadVuGen2,
                SumCountException,
                SumCountModes,
                SumCountDds,
                LastExceptionT.MyDt(),
                LastExceptionMessage,
                LastExceptionStack,
                LastExceptionSerialNo,
                RtcfPort,
                ExceptionsError,
                ExceptionsWarn,
                ExceptionsInfo
		);
	}

	[DebuggerStepThrough]
	public string ToString_PrimaryKey() {
		// Prints only Server, the same value Select filters on.
		return string.Format("[PK " +
				"Server='{0}' " +
				"]",
				Server
		);
	}

	/// <summary>
	/// Takes every column except created and updated, for objects made in code rather than read
	/// from the table.
	/// </summary>
	[DebuggerStepThrough]
	public TachosysDigicentralDashboard(string server, DateTime tStart, UInt32 pid, ulong countDeviceOpen, ulong countUploadCardGen1, ulong countUploadCardGen2, ulong countUploadVuGen1, ulong countUploadVuGen2, ulong countException, ulong countModes, ulong countDds, ulong sumCountDeviceOpen, ulong sumCountUploadCardGen1, ulong sumCountUploadCardGen2, ulong sumCountUploadVuGen1, ulong sumCountUploadVuGen2, ulong sumCountException, ulong sumCountModes, ulong sumCountDds, DateTime? lastExceptionT, string lastExceptionMessage, string lastExceptionStack, string lastExceptionSerialNo, int? rtcfPort, int exceptionsError, int exceptionsWarn, int exceptionsInfo ) {
		Server = server;
		TStart = tStart;
		Pid = pid;
		CountDeviceOpen = countDeviceOpen;
		CountUploadCardGen1 = countUploadCardGen1;
		CountUploadCardGen2 = countUploadCardGen2;
		CountUploadVuGen1 = countUploadVuGen1;
		CountUploadVuGen2 = countUploadVuGen2;
		CountException = countException;
		CountModes = countModes;
		CountDds = countDds;
		SumCountDeviceOpen = sumCountDeviceOpen;
		SumCountUploadCardGen1 = sumCountUploadCardGen1;
		SumCountUploadCardGen2 = sumCountUploadCardGen2;
		SumCountUploadVuGen1 = sumCountUploadVuGen1;
		SumCountUploadVuGen2 = sumCountUploadVuGen2;
		SumCountException = sumCountException;
		SumCountModes = sumCountModes;
		SumCountDds = sumCountDds;
		LastExceptionT = lastExceptionT;
		LastExceptionMessage = lastExceptionMessage;
		LastExceptionStack = lastExceptionStack;
		LastExceptionSerialNo = lastExceptionSerialNo;
		RtcfPort = rtcfPort;
		ExceptionsError = exceptionsError;
		ExceptionsWarn = exceptionsWarn;
		ExceptionsInfo = exceptionsInfo;
	}

	// Will create the instance from database. Constructor should be private and 
	// called from Select() and SelectList().
	[DebuggerStepThrough]
	private TachosysDigicentralDashboard(string server, DateTime tStart, UInt32 pid, ulong countDeviceOpen, ulong countUploadCardGen1, ulong countUploadCardGen2, ulong countUploadVuGen1, ulong countUploadVuGen2, ulong countException, ulong countModes, ulong countDds, ulong sumCountDeviceOpen, ulong sumCountUploadCardGen1, ulong sumCountUploadCardGen2, ulong sumCountUploadVuGen1, ulong sumCountUploadVuGen2, ulong sumCountException, ulong sumCountModes, ulong sumCountDds, DateTime? lastExceptionT, string lastExceptionMessage, string lastExceptionStack, string lastExceptionSerialNo, int? rtcfPort, int exceptionsError, int exceptionsWarn, int exceptionsInfo, DateTime created, DateTime updated) {
		Server = server;
		TStart = tStart;
		Pid = pid;
		CountDeviceOpen = countDeviceOpen;
		CountUploadCardGen1 = countUploadCardGen1;
		CountUploadCardGen2 = countUploadCardGen2;
		CountUploadVuGen1 = countUploadVuGen1;
		CountUploadVuGen2 = countUploadVuGen2;
		CountException = countException;
		CountModes = countModes;
		CountDds = countDds;
		SumCountDeviceOpen = sumCountDeviceOpen;
		SumCountUploadCardGen1 = sumCountUploadCardGen1;
		SumCountUploadCardGen2 = sumCountUploadCardGen2;
		SumCountUploadVuGen1 = sumCountUploadVuGen1;
		SumCountUploadVuGen2 = sumCountUploadVuGen2;
		SumCountException = sumCountException;
		SumCountModes = sumCountModes;
		SumCountDds = sumCountDds;
		LastExceptionT = lastExceptionT;
		LastExceptionMessage = lastExceptionMessage;
		LastExceptionStack = lastExceptionStack;
		LastExceptionSerialNo = lastExceptionSerialNo;
		RtcfPort = rtcfPort;
		ExceptionsError = exceptionsError;
		ExceptionsWarn = exceptionsWarn;
		ExceptionsInfo = exceptionsInfo;
		Created = created;
		Updated = updated;
	}

	// Returns the SQL query ran
	[DebuggerStepThrough]
	public string Update(ISql sql) {
		// SqlAtt builds the statement from the object's current property values; it is executed
		// with ExecNon and its text is returned to the caller.
		string query = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(query);
		return query;
	}

	// Returns the SQL query ran
	[DebuggerStepThrough]
	public string Insert(ISql sql) {
		// Delegates with EInsertOption.Regular, the same default BulkInsert uses.
		return Insert(sql, SqlAtt.EInsertOption.Regular);
	}
	// Returns the SQL query ran
	[DebuggerStepThrough]
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
		// The second argument is fixed at true; BulkInsert exposes the matching argument of
		// GetInsertHeader and GetInsertRow as includePrimaryKey.
		string query = SqlAtt.GetInsertQuery(this, true, insertOption);
		sql.ExecNon(query);
		return query;
	}

	[DebuggerStepThrough]
	public static TachosysDigicentralDashboard Select(ISql sql, string server) {
		// The server value goes through sql.Esc before being joined into the condition, and
		// SelectList then places it after WHERE.
		string where = "server = " + sql.Esc(server);
		List<TachosysDigicentralDashboard> items = SelectList(sql, where);
		// No match returns null; if several rows match, the first one the reader yields is
		// returned, since the query has no ORDER BY.
		if (items.Count == 0)
			return null;
		return items[0];
	}

	// Should call the constructor with private access modifier
	[DebuggerStepThrough]
	public static List<TachosysDigicentralDashboard> SelectList(ISql sql, string where=null) {
		List<TachosysDigicentralDashboard> ret = new List<TachosysDigicentralDashboard>();

		// Column order here must match the reader calls below and the private constructor's
		// parameter order, because values are fetched by position, not by name.
		string query = "SELECT "
			+"server, "
			+"t_start, "
			+"pid, "
			+"count_device_open, "
			+"count_upload_card_gen1, "
			+"count_upload_card_gen2, "
			+"count_upload_vu_gen1, "
			+"count_upload_vu_gen2, "
			+"count_exception, "
			+"count_modes, "
			+"count_dds, "
			+"sum_count_device_open, "
			+"sum_count_upload_card_gen1, "
			+"sum_count_upload_card_gen2, "
			+"sum_count_upload_vu_gen1, "
			+"sum_count_upload_vu_gen2, "
			+"sum_count_exception, "
			+"sum_count_modes, "
			+"sum_count_dds, "
			+"last_exception_t, "
			+"last_exception_message, "
			+"last_exception_stack, "
			+"last_exception_serial_no, "
			+"rtcf_port, "
			+"exceptions_error, "
			+"exceptions_warn, "
			+"exceptions_info, "
			+"created, "
			+"updated "
			+"FROM tachosys_digicentral_dashboard";
		// A null or empty where reads every row; otherwise the text is appended as given, so it
		// must be a complete condition without the WHERE keyword.
		if (!string.IsNullOrEmpty(where))
			query += " WHERE " + where;

		int i = 0;
		using (IRtMySqlDataReader rdr = sql.Exec(query)) {
			while (rdr.Read()) {
				// The index restarts at 0 for each row; after the 29 getters it stands at 29, one
				// per selected column.
				i = 0;
				// Created from private constructor
				TachosysDigicentralDashboard createdObject = new TachosysDigicentralDashboard(
					rdr.GetString(i++),
					rdr.GetDateTime(i++),
					rdr.GetUInt32(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetUInt64(i++),
					rdr.GetDateTimeN(i++),
					rdr.GetStringN(i++),
					rdr.GetStringN(i++),
					rdr.GetStringN(i++),
					rdr.GetInt32N(i++),
					rdr.GetInt32(i++),
					rdr.GetInt32(i++),
					rdr.GetInt32(i++),
					rdr.GetDateTime(i++),
					rdr.GetDateTime(i++)
				);
				ret.Add(createdObject);
			}
		}
		// An empty list, never null, is returned when no row matches.
		return ret;
	}

	[DebuggerStepThrough]
	public static void BulkInsert(ISql sql, IEnumerable<TachosysDigicentralDashboard> items, bool includePrimaryKey=true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Regular) {
		// A null or empty sequence returns without touching the database; Count() walks the
		// sequence once before the loop walks it again.
		if (items == null || items.Count() == 0)
			return;

		StringBuilder sb = new StringBuilder();
		foreach (TachosysDigicentralDashboard o in items) {
			// An empty builder means a new statement is starting, either the first one or one
			// after a flush, so the header from GetInsertHeader is written before the row; later
			// rows are joined with a comma.
			if (sb.Length == 0) {
				// First row
				sb.Append(SqlAtt.GetInsertHeader(o, includePrimaryKey, insertOption));
			} else {
				// Continue
				sb.Append(", ");
			}

			// Add row
			sb.Append(SqlAtt.GetInsertRow(o, includePrimaryKey));

			// Send?
			if (sb.Length > 1047552) {
				// The size check runs after a row is appended, so a statement can pass 1047552
				// characters by up to one row. Example: with 1047000 characters held and a next
				// row of 800, the length reaches 1047800, the text is sent here, and the next item
				// starts a fresh header.
				sql.ExecNon(sb);
				// Clearing the length is what makes the next iteration write a new header.
				sb.Length = 0;
			}
		}
		// Sends the rows left after the last flush; skipped when the final row itself triggered a
		// flush.
		if (sb.Length > 0)
			sql.ExecNon(sb);
	}
}
}
