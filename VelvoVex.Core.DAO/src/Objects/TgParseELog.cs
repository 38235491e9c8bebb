/*
 * Maps one row of the tg_parse_e_log table to an object and runs its database round trips through
 * an ISql connection. Rows are read back by SelectList, which runs a fixed column list and passes
 * each reader row by position into the private constructor, so the column order and that
 * constructor's parameter order must stay aligned. Select is a single-key wrapper over SelectList.
 * New rows are built with the public constructor, which leaves Id and Created unset, and Insert
 * fills Id from the connection's last insert id afterwards. Update, Insert and BulkInsert leave
 * the building of SQL text to SqlAtt.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Diagnostics.Contracts;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;



namespace VelvoVex.Core.DAO.Objects
{
	//**********************************************************
	// Class TgParseELog:
	//**********************************************************

	[SqlName("tg_parse_e_log", false, true, false, false, false)]
	public class TgParseELog: IDbCrud
	{
		#region Data members

		#region Keys

		/// <summary>
		/// Primary key, Auto increment, not null
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }

		#endregion Keys

		/// <summary>
		/// DEFAULT CURRENT_TIMESTAMP, not null
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		/// <summary>
		/// not null
		/// Original type: int(11)
		/// </summary>
		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; private set; }

		/// <summary>
		/// Original type: bigint(20)
		/// </summary>
		[SqlName("queue_id", false, true, false, false, false)]
		public long? QueueId { get; private set; }

		/// <summary>
		/// Call start time;  date-time-type, not null
		/// </summary>
		[SqlName("t_start", false, true, false, false, false)]
		public DateTime TStart { get; private set; }

		/// <summary>
		/// Original type: datetime
		/// </summary>
		[SqlName("payload_before_start_date", false, true, false, false, false)]
		public DateTime? PayloadBeforeStartDate { get; set; }

		/// <summary>
		/// Original type: datetime
		/// </summary>
		[SqlName("payload_before_finish_date", false, true, false, false, false)]
		public DateTime? PayloadBeforeFinishDate { get; set; }

		/// <summary>
		/// Original type: datetime
		/// </summary>
		[SqlName("payload_after_start_date", false, true, false, false, false)]
		public DateTime? PayloadAfterStartDate { get; set; }

		/// <summary>
		/// Original type: datetime
		/// </summary>
		[SqlName("payload_after_finish_date", false, true, false, false, false)]
		public DateTime? PayloadAfterFinishDate { get; set; }

		/// <summary>
		/// Original type: int(11)
		/// </summary>
		[SqlName("payment_data_week_additions", false, true, false, false, false)]
		public int? PaymentDataWeekAdditions { get; set; }

		/// <summary>
		/// Original type: datetime
		/// </summary>
		[SqlName("payload_force_start_date", false, true, false, false, false)]
		public DateTime? PayloadForceStartDate { get; set; }

		/// <summary>
		/// Original type: datetime
		/// </summary>
		[SqlName("payload_force_finish_date", false, true, false, false, false)]
		public DateTime? PayloadForceFinishDate { get; set; }

		/// <summary>
		/// Time in sec for e-download run (UTC &lt;&gt; UTC) Original type: decimal(7,1)
		/// </summary>
		[SqlName("parser_run_time_sec", false, true, false, false, false)]
		public decimal? ParserRunTimeSec { get; set; }

		/// <summary>
		/// Misc flags up to size of uint64: ((1ull&lt;&lt;chStartBlink) |(2ull&lt;&lt;chStartSteady) |(4ull&lt;&lt;chBlinkSteady) |(8ull&lt;&lt;chLongDistance) |(16ull&lt;&lt;chHighImpedance) |(32ull&lt;&lt;chHardwareError) |(64ull&lt;&lt;chIgnitionOn) |(128ull&lt;&lt;chIgnitionOff) |(256ull&lt;&lt;chVuPaper) |(512ull&lt;&lt;chSpeed0notNull) |(1024ull&lt;&lt;chNewDriverCard) |(2048ull&lt;&lt;chOldDriverCard) |(4096ull&lt;&lt;p1FormatIncorrect) |(8192ull &lt;&lt; p2MonthIncorrect) |(16384ull &lt;&lt; p3DriverBlocked) |(32768ull &lt;&lt; p4DriverWp) |(65536ull &lt;&lt; p5DriverNotFound) |(131072ull &lt;&lt; p6DriverLogicError) |(262144ull &lt;&lt; p7VuLogicError) |(524288ull &lt;&lt; p810DDAttempt) |(2097152ull &lt;&lt; p9ChSessions) |(4194304ull &lt;&lt; q10WpSessions) |(8388608ull &lt;&lt; q11VuSessions) |(16777216ull &lt;&lt; q17WrongData) |(33554432ull &lt;&lt; q20FileLength) |(67108864ull &lt;&lt; q25CardComms)) 
		/// </summary>
		[SqlName("flags", false, true, false, false, false)]
		public uint Flags { get; set; }

		/// <summary>
		/// Original type: text
		/// </summary>
		[SqlName("parser_call_dates", false, true, false, false, false)]
		public string ParserCallDates { get; set; }
		#endregion Data members

		#region Generated methods

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			// Created is not part of this text, while every other column value is; date-time
			// values are formatted through MyDt.
			return string.Format("[TgParseELog Id='{0}' MemCode='{1}' QueueId='{2}' TStart='{3}' PayloadBeforeStartDate='{4}' PayloadBeforeFinishDate='{5}' PayloadAfterStartDate='{6}' PayloadAfterFinishDate='{7}' PaymentDataWeekAdditions='{8}' PayloadForceStartDate='{9}' PayloadForceFinishDate='{10}' ParserRunTimeSec='{11}' Flags='{12}' ParserCallDates='{13}' ]", Id, MemCode, QueueId, TStart.MyDt(), PayloadBeforeStartDate.MyDt(), PayloadBeforeFinishDate.MyDt(), PayloadAfterStartDate.MyDt(), PayloadAfterFinishDate.MyDt(), PaymentDataWeekAdditions, PayloadForceStartDate.MyDt(), PayloadForceFinishDate.MyDt(), ParserRunTimeSec, Flags, ParserCallDates);
		}

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			// Only the auto-increment Id identifies a row, so the key text holds just that value;
			// it reads 0 for an object made with the public constructor that has not been inserted
			// yet.
			return string.Format("[PK Id='{0}' ]", Id);
		}

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public TgParseELog(int memCode, long? queueId, DateTime tStart, DateTime? payloadBeforeStartDate, DateTime? payloadBeforeFinishDate, DateTime? payloadAfterStartDate, DateTime? payloadAfterFinishDate, int? paymentDataWeekAdditions, DateTime? payloadForceStartDate, DateTime? payloadForceFinishDate, decimal? parserRunTimeSec, uint flags, string parserCallDates)
		{
			// Id and Created are not parameters, so they keep their defaults (0 and
			// DateTime.MinValue). Insert later assigns Id, but Created keeps its default on this
			// object; only a row read back through SelectList carries the database's value.
			MemCode = memCode;
			QueueId = queueId;
			TStart = tStart;
			PayloadBeforeStartDate = payloadBeforeStartDate;
			PayloadBeforeFinishDate = payloadBeforeFinishDate;
			PayloadAfterStartDate = payloadAfterStartDate;
			PayloadAfterFinishDate = payloadAfterFinishDate;
			PaymentDataWeekAdditions = paymentDataWeekAdditions;
			PayloadForceStartDate = payloadForceStartDate;
			PayloadForceFinishDate = payloadForceFinishDate;
			ParserRunTimeSec = parserRunTimeSec;
			Flags = flags;
			ParserCallDates = parserCallDates;
		}


		//==========================================================
		/// <summary>
		/// This is normally hidden and instead Load should be used.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private TgParseELog(int id, DateTime created, int memCode, long? queueId, DateTime tStart, DateTime? payloadBeforeStartDate, DateTime? payloadBeforeFinishDate, DateTime? payloadAfterStartDate, DateTime? payloadAfterFinishDate, int? paymentDataWeekAdditions, DateTime? payloadForceStartDate, DateTime? payloadForceFinishDate, decimal? parserRunTimeSec, uint flags, string parserCallDates)
		{
			// SelectList calls this to rebuild a stored row, including the database-assigned Id
			// and Created that the public constructor cannot set; its parameters follow the SELECT
			// column order exactly.
			Id = id;
			Created = created;
			MemCode = memCode;
			QueueId = queueId;
			TStart = tStart;
			PayloadBeforeStartDate = payloadBeforeStartDate;
			PayloadBeforeFinishDate = payloadBeforeFinishDate;
			PayloadAfterStartDate = payloadAfterStartDate;
			PayloadAfterFinishDate = payloadAfterFinishDate;
			PaymentDataWeekAdditions = paymentDataWeekAdditions;
			PayloadForceStartDate = payloadForceStartDate;
			PayloadForceFinishDate = payloadForceFinishDate;
			ParserRunTimeSec = parserRunTimeSec;
			Flags = flags;
			ParserCallDates = parserCallDates;
		}


		//==========================================================
		/// <summary>
		/// Update this entire row
		/// </summary>
		/// <returns>SQL query</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The query is built from the current property values and executed before it is
			// returned, so if ExecNon throws, the exception reaches the caller and no text is
			// returned.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}


		//==========================================================
		/// <summary>
		/// Performs an INSERT in the database
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Behaves the same as the two-argument overload called with the Normal insert option.
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		//==========================================================
		/// <summary>
		/// Performs an INSERT in the database
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The false argument is the same value that BulkInsert uses by default for
			// includePrimaryKey.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// Reads the id generated by the insert that just ran on this connection, so no other
			// statement may run on sql between ExecNon and this line; the value is cast to int to
			// fit Id.
			Id = (int)sql.LastInsertID;
			return query;
		}


		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static TgParseELog Select(ISql sql, int id)
		{
			// The id goes through sql.Esc before it is joined into the WHERE text.
			string where = "id = " + sql.Esc(id);
			List<TgParseELog> tgParseELogs = SelectList(sql, where);
			// Returns null when no row matches, and otherwise the first row returned.
			if (tgParseELogs.Count == 0) { return null; }
			return tgParseELogs[0];
		}

		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static List<TgParseELog> SelectList(ISql sql, string where = null)
		{
			List<TgParseELog> list = new List<TgParseELog>();
			string query = "SELECT id, created, mem_code, queue_id, t_start, payload_before_start_date, payload_before_finish_date, payload_after_start_date, payload_after_finish_date, payment_data_week_additions, payload_force_start_date, payload_force_finish_date, parser_run_time_sec, flags, parser_call_dates FROM tg_parse_e_log";
			// The where text is appended as given after WHERE, so callers must escape any values
			// in it themselves, as Select does with sql.Esc; a null or empty where reads the whole
			// table.
			if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
			int n = 0;
			using (IRtMySqlDataReader dataReader = sql.Exec(query))
				while (dataReader.Read())
				{
					// n is reset for every row so each reader call takes the next ordinal in the
					// SELECT list: 0 is id, 1 is created, and so on through 14 for
					// parser_call_dates.
					n = 0;
					// The N-suffixed getters are used for the columns whose properties have
					// nullable types (long?, DateTime?, int?, decimal?); the other columns use the
					// plain getters.
					TgParseELog item = new TgParseELog(
						dataReader.GetInt32(n++), 
						dataReader.GetDateTime(n++), 
						dataReader.GetInt32(n++), 
						dataReader.GetInt64N(n++), 
						dataReader.GetDateTime(n++), 
						dataReader.GetDateTimeN(n++), 
						dataReader.GetDateTimeN(n++), 
						dataReader.GetDateTimeN(n++), 
						dataReader.GetDateTimeN(n++), 
						dataReader.GetInt32N(n++), 
						dataReader.GetDateTimeN(n++), 
						dataReader.GetDateTimeN(n++), 
						dataReader.GetDecimalN(n++), 
						dataReader.GetUInt32(n++), 
						dataReader.GetString(n++)
					);
					list.Add(item);
				}
			// An empty list is returned when no row matches.
			return list;
		}


		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgParseELog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// Null or empty input returns without touching the database; Count() may walk the
			// sequence once here before the loop walks it again.
			if (items == null || items.Count() == 0) return;

			StringBuilder query = new StringBuilder();

			foreach (TgParseELog item in items)
			{
				// An empty builder means a new statement is starting, so the header is written
				// first; later rows are joined to it with commas into one multi-row INSERT.
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Once the text is longer than SqlAtt.maxPacketSize minus 512 characters, the
				// statement is sent and the builder is cleared, so the next item starts a fresh
				// header. For example, if three items are passed and the text first crosses the
				// limit after the second row, two statements run: the header with rows 1 and 2,
				// then the header with row 3. The check comes after the append, so a sent
				// statement can be somewhat longer than the threshold.
				if (query.Length > SqlAtt.maxPacketSize - 512) // arbitrary buffer: (MySQL default buffer: 1048576 - the query overhead)
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}
			// Sends the rows left over that did not reach the threshold.
			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}

		}
		#endregion Generated methods


	}
}
