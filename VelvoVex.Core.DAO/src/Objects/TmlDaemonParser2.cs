/*
 * Maps rows of the tml_daemon_parser_2 table to TmlDaemonParser2 objects and back. SelectList runs
 * a fixed SELECT, optionally narrowed by a WHERE fragment from the caller, and builds one object
 * per row through the private constructor. Select builds that fragment from the four identifying
 * columns and returns the first match or null. Insert and Update get their SQL from GetInsertQuery
 * and GetUpdateQuery, run it through the given ISql, and return the statement text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tml_daemon_parser_2", false, true, false, false, false)]
	public class TmlDaemonParser2
	{
		/// <summary>
		/// Hostname, DbHost, DbName and Name are the four columns Select filters on together; their
		/// setters are private, so after construction they change only through a constructor.
		/// </summary>
		[SqlName("hostname", true, true, false, false, false)]
		public String Hostname { get; private set; }

		[SqlName("db_host", true, true, false, false, false)]
		public String DbHost { get; private set; }

		[SqlName("db_name", true, true, false, false, false)]
		public String DbName { get; private set; }

		[SqlName("name", true, true, false, false, false)]
		public String Name { get; private set; }

		/// <summary>
		/// The counters and status fields below have public setters, so a caller can change them on
		/// a loaded object before calling Update.
		/// </summary>
		[SqlName("items_processed", false, true, false, false, false)]
		public Int32 ItemsProcessed { get; set; }

		[SqlName("last_heartbeat", false, true, false, false, false)]
		public DateTime? LastHeartbeat { get; set; }

		[SqlName("delay_seconds", false, true, false, false, false)]
		public Int32 DelaySeconds { get; set; }

		[SqlName("queue_size", false, true, false, false, false)]
		public Int32 QueueSize { get; set; }

		[SqlName("thread_state", false, true, false, false, false)]
		public String ThreadState { get; set; }

		[SqlName("running_percent", false, true, false, false, false)]
		public Decimal RunningPercent { get; set; }

		[SqlName("kill_count", false, true, false, false, false)]
		public Int32 KillCount { get; set; }

		[SqlName("except_count", false, true, false, false, false)]
		public Int32 ExceptCount { get; set; }

		/// <summary>
		/// Created and Updated are filled only by the private constructor from a row read in
		/// SelectList; an object built with a public constructor keeps default(DateTime) for both.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			// Created and Updated are left out of this text.
			return String.Format("[TmlDaemonParser2 Hostname='{0}' DbHost='{1}' DbName='{2}' Name='{3}' ItemsProcessed='{4}' LastHeartbeat='{5}' DelaySeconds='{6}' QueueSize='{7}' ThreadState='{8}' RunningPercent='{9}' KillCount='{10}' ExceptCount='{11}' ]", Hostname, DbHost, DbName, Name, ItemsProcessed, LastHeartbeat.MyDt(), DelaySeconds, QueueSize, ThreadState, RunningPercent, KillCount, ExceptCount);
		}

		/// <summary>
		/// Leaves every string null, every number zero and LastHeartbeat null.
		/// </summary>
		public TmlDaemonParser2()
		{
		}

		public TmlDaemonParser2(String hostname, String dbHost, String dbName, String name, Int32 itemsProcessed, DateTime? lastHeartbeat, Int32 delaySeconds, Int32 queueSize, String threadState, Decimal runningPercent, Int32 killCount, Int32 exceptCount)
		{
			this.Hostname = hostname;
			this.DbHost = dbHost;
			this.DbName = dbName;
			this.Name = name;
			this.ItemsProcessed = itemsProcessed;
			this.LastHeartbeat = lastHeartbeat;
			this.DelaySeconds = delaySeconds;
			this.QueueSize = queueSize;
			this.ThreadState = threadState;
			this.RunningPercent = runningPercent;
			this.KillCount = killCount;
			this.ExceptCount = exceptCount;
		}

		private TmlDaemonParser2(String hostname, String dbHost, String dbName, String name, Int32 itemsProcessed, DateTime? lastHeartbeat, Int32 delaySeconds, Int32 queueSize, String threadState, Decimal runningPercent, Int32 killCount, Int32 exceptCount, DateTime created, DateTime updated)
		{
			this.Hostname = hostname;
			this.DbHost = dbHost;
			this.DbName = dbName;
			this.Name = name;
			this.ItemsProcessed = itemsProcessed;
			this.LastHeartbeat = lastHeartbeat;
			this.DelaySeconds = delaySeconds;
			this.QueueSize = queueSize;
			this.ThreadState = threadState;
			this.RunningPercent = runningPercent;
			this.KillCount = killCount;
			this.ExceptCount = exceptCount;
			this.Created = created;
			this.Updated = updated;
		}

		/// <summary>
		/// Returns the SQL text it just ran; there is no try/catch, so any exception from ExecNon
		/// reaches the caller.
		/// </summary>
		public string Update(ISql sql)
		{
			string q = this.GetUpdateQuery();
			sql.ExecNon(q);
			return q;
		}

		public string Insert(ISql sql)
		{
			// Unlike TmlForecastError.Insert, this passes true to GetInsertQuery and reads no
			// generated key back afterwards.
			string q = this.GetInsertQuery(true);
			sql.ExecNon(q);
			return q;
		}

		public static TmlDaemonParser2 Select(ISql sql, String hostname, String dbHost, String dbName, String name)
		{
			// Each value goes through sql.Esc before concatenation, and the fragment is then
			// handed to SelectList, which appends it as the WHERE clause.
			string where = "hostname = " + sql.Esc(hostname) + " AND " +
						   "db_host = " + sql.Esc(dbHost) + " AND " +
						   "db_name = " + sql.Esc(dbName) + " AND " +
						   "name = " + sql.Esc(name);

			// The query has no ORDER BY, so if several rows match, the first one the reader
			// returns wins; no match gives null rather than an exception.
			List<TmlDaemonParser2> l = TmlDaemonParser2.SelectList(sql, where);
			if (l.Count == 0)
				return null;
			return l[0];
		}

		public static List<TmlDaemonParser2> SelectList(ISql sql, string where = null)
		{
			List<TmlDaemonParser2> list = new List<TmlDaemonParser2>();

			string q = "SELECT hostname, db_host, db_name, name, items_processed, last_heartbeat, delay_seconds, queue_size, thread_state, running_percent, kill_count, except_count, created, updated FROM tml_daemon_parser_2";
			// The where text is appended verbatim with no escaping; null or empty returns every
			// row in the table.
			if (!string.IsNullOrEmpty(where))
				q = q + " WHERE " + where;

			Int32 i = 0;
			// The using block disposes the reader even if a Get call throws partway through the
			// rows.
			using (IRtMySqlDataReader dataReader = sql.Exec(q))
				while (dataReader.Read())
				{
					// i restarts at 0 for each row, and C# evaluates arguments left to right, so
					// the indexes run 0 to 13 in SELECT-list order. For example, index 5 is
					// last_heartbeat, read with GetDateTimeN so it can be null. Reordering either
					// the SELECT columns or the constructor parameters breaks this mapping.
					i = 0;
					TmlDaemonParser2 obj = new TmlDaemonParser2(dataReader.GetString(i++), dataReader.GetString(i++), dataReader.GetString(i++), dataReader.GetString(i++), dataReader.GetInt32(i++), dataReader.GetDateTimeN(i++), dataReader.GetInt32(i++), dataReader.GetInt32(i++), dataReader.GetString(i++), dataReader.GetDecimal(i++), dataReader.GetInt32(i++), dataReader.GetInt32(i++), dataReader.GetDateTime(i++), dataReader.GetDateTime(i++));
					list.Add(obj);
				}

			return list;
		}
	}
}
