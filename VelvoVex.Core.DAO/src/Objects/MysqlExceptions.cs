using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;


namespace VelvoVex.Core.DAO.Objects {
/// <summary>
/// source tables:
/// `mysql_exceptions`
/// </summary>
	[SqlName("mysql_exceptions", false, true, false, false, false)]
	public class MysqlExceptions : IDbCrud {
		// This is the cache that will be used to local cache data,
		// to reduce call volumes to the database
		// use Select_IntoCache to populate and access the cache independently,
		// or use the property true on the SelectList (or another SelectList that supports it), and have the cache managed automatically
		private static readonly Cache _cache = new Cache();

		/// <summary>
		/// RecId has a private setter, so it is set only from a database row or from the insert id
		/// after Insert. A new object holds 0 until then.
		/// </summary>
		[SqlName("rec_id", true, true, false, false, true)]
		public int RecId { get; private set; }

		[SqlName("server", false, true, false, false, false)]
		public string? Server { get; set; }

		[SqlName("t", false, true, false, false, false)]
		public DateTime? T { get; set; }

		[SqlName("attempt", false, true, false, false, false)]
		public int? Attempt { get; set; }

		[SqlName("status", false, true, false, false, false)]
		public string? Status { get; set; }

		[SqlName("calling_method", false, true, false, false, false)]
		public string? CallingMethod { get; set; }

		[SqlName("table_name", false, true, false, false, false)]
		public string? TableName { get; set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public string? CompCode { get; set; }

		[SqlName("exception", false, true, false, false, false)]
		public string? Exception { get; set; }

		[SqlName("message", false, true, false, false, false)]
		public string? Message { get; set; }

		[SqlName("stack_trace", false, true, false, false, false)]
		public string? StackTrace { get; set; }

		[SqlName("additional", false, true, false, false, false)]
		public string? Additional { get; set; }

		/******************* PRIMARY KEY *******************/

		public string ToString_PrimaryKey() {
			// This is the short identity text for a record. An object that has not been inserted
			// shows RecId='0'.
			return $"[PK RecId='{RecId}' ]";
		}

		/*************** STANDARD FUNCTIONS ****************/

		public override string ToString() {
			return $"[MysqlExceptions RecId='{RecId}' Server='{Server}' T='{T.MyDt()}' Attempt='{Attempt}' Status='{Status}' CallingMethod='{CallingMethod}' TableName='{TableName}' CompCode='{CompCode}' Exception='{Exception}' Message='{Message}' StackTrace='{StackTrace}' Additional='{Additional}' ]";
		}

		/// <summary>
		/// Constructor for a new row. RecId stays 0 until Insert fills it in from the database.
		/// </summary>
		public MysqlExceptions(string? server, DateTime? t, int? attempt, string? status, string? callingMethod, string? tableName, string? compCode, string? exception, string? message, string? stackTrace, string? additional) {
			Server = server;
			T = t;
			Attempt = attempt;
			Status = status;
			CallingMethod = callingMethod;
			TableName = tableName;
			CompCode = compCode;
			Exception = exception;
			Message = message;
			StackTrace = stackTrace;
			Additional = additional;
		}

		/// Constructor for creating an Object and populating it from the database
		private MysqlExceptions(int recId, string? server, DateTime? t, int? attempt, string? status, string? callingMethod, string? tableName, string? compCode, string? exception, string? message, string? stackTrace, string? additional) {
			RecId = recId;
			Server = server;
			T = t;
			Attempt = attempt;
			Status = status;
			CallingMethod = callingMethod;
			TableName = tableName;
			CompCode = compCode;
			Exception = exception;
			Message = message;
			StackTrace = stackTrace;
			Additional = additional;
		}


		/* IDbCrud Standard Functions
         * 
         * These functions 
         * - Enable objects to be inserted, updated, selected and deleted
         * - Enable collections of objects to be selected
         */

		/// <summary>
		/// Updates the current object in the db using the give sql connection
		/// </summary>
		/// <returns>
		/// Returns the MySql query string used to update the object
		/// </returns>
		public string Update(ISql sql) {
			string query = SqlAtt.GetUpdateQuery(this);

			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Inserts the current object into the database using the given sql connection
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <returns>
		/// Returns the MySql query string used to insert the object
		/// </returns>
		public string Insert(ISql sql) {
			return Insert(sql, SqlAtt.EInsertOption.kNone);
		}

		/// <summary>
		/// Inserts the current object into the database using the given sql connection
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="insertOption">SQL insert option to use</param>
		/// <returns>
		/// Returns the MySql query string used to insert the object
		/// </returns>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);

			sql.ExecNon(query);
			// The insert id is read straight after the insert on the same sql object, so no other
			// statement may run on it between these two lines. The value is narrowed to int.
			RecId = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Selects an object from the database
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="recId">Unique identifier</param>
		/// <param name="useCache">
		/// Use local in-memory cache to retrieve data?
		/// 
		/// NB: This is cached the SAME as SelectList by object properties
		/// </param>
		/// <returns>
		/// Object populated from the database
		/// </returns>
		public static MysqlExceptions? Select(ISql sql, int recId, bool useCache = false) {
			// Select and SelectList share one cache key format, "PK_{recId}". For example, record
			// 42 is stored under "PK_42" by either path.
			if (useCache) {
				string cacheKey = $"PK_{recId}";

				MysqlExceptions? rec = _cache.Get(cacheKey);
				if (rec != null)
					return rec;

				// This recursive call takes the default useCache = false, so it goes to the
				// database exactly once.
				rec = Select(sql, recId);
				// A missing row is stored as null as well. Get returns null for it, so a missing
				// id is queried again on every call.
				_cache.Set(cacheKey, rec);
				return rec;
			} else {
				string query = "SELECT `mysql_exceptions`.`rec_id`, `mysql_exceptions`.`server`, `mysql_exceptions`.`t`, `mysql_exceptions`.`attempt`, `mysql_exceptions`.`status`, `mysql_exceptions`.`calling_method`, `mysql_exceptions`.`table_name`, `mysql_exceptions`.`comp_code`, `mysql_exceptions`.`exception`, `mysql_exceptions`.`message`, `mysql_exceptions`.`stack_trace`, `mysql_exceptions`.`additional` FROM `mysql_exceptions` WHERE `mysql_exceptions`.`rec_id` = " + sql.Esc(recId);
				using (IRtMySqlDataReader r = sql.Exec(query)) {
					if (r.Read()) {
						// Only the first row is read; any further rows are ignored.
						return PopRec(r);
					} else {
						return null;
					}
				}
			}
		}


		/// <summary>
		/// Selects a list of MysqlExceptions objects from the database
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="where">SQL where condition to filter by, e.g. "column = 1"</param>
		/// <param name="addResultToCache">
		/// A boolean property to specify whether the results from this query should be used to populate the local cache.
		/// 
		/// Use this to manually populate the local cache without running SELECT queries on the database
		/// </param>
		/// <returns>
		/// List of Object populated from the database
		/// </returns>
		public static List<MysqlExceptions> SelectList(ISql sql, string? where = null, bool addResultToCache = false) {
			// The where text is appended after " WHERE " as given. A null or empty where returns
			// the whole table.
			string query = SelectFieldList;

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// Selects a list of MysqlExceptions objects from the database with a specified JOIN
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="join">SQL JOIN condition, e.g. "companies ON file_data.compcode = companies.compcode"</param>
		/// <param name="where">SQL where condition to filter by, e.g. "column = 1"</param>
		/// <param name="addResultToCache">
		/// A boolean property to specify whether the results from this query should be used to populate the local cache.
		/// 
		/// Use this to manually populate the local cache without running SELECT queries on the database
		/// </param>
		/// <returns>
		/// List of Object populated from the database
		/// </returns>
		public static List<MysqlExceptions> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false) {
			// Every column is prefixed with `mysql_exceptions`, so names shared with the joined
			// table stay unambiguous. Only this table's columns are read back, and the where text
			// follows the join text.
			string query = @"SELECT `mysql_exceptions`.`rec_id`, `mysql_exceptions`.`server`, `mysql_exceptions`.`t`, `mysql_exceptions`.`attempt`, `mysql_exceptions`.`status`, `mysql_exceptions`.`calling_method`, `mysql_exceptions`.`table_name`, `mysql_exceptions`.`comp_code`, `mysql_exceptions`.`exception`, `mysql_exceptions`.`message`, `mysql_exceptions`.`stack_trace`, `mysql_exceptions`.`additional` FROM `mysql_exceptions` JOIN " + join;

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<MysqlExceptions> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			List<MysqlExceptions> l = new List<MysqlExceptions>();

			// The reader is disposed before the cache is touched, so the connection is free again
			// while entries are set.
			using (IRtMySqlDataReader r = sql.Exec(query)) {
				while (r.Read()) {
					l.Add(PopRec(r));
				}
			}

			// Populate cache?
			if (addResultToCache) {
				// Each row goes under the same "PK_{RecId}" key that Select uses. It replaces any
				// older entry and restarts that entry's age.
				foreach (MysqlExceptions rec in l) {
					string cacheKey = $"PK_{rec.RecId}";
					_cache.Set(cacheKey, rec);
				}
			}

			return l;
		}

		private static MysqlExceptions PopRec(IRtMySqlDataReader r) {
			// Indexes follow the column order in SelectFieldList. rec_id is read as a non-null
			// int, and every other column may be NULL.
			return new MysqlExceptions(r.GetInt32(0), r.GetStringN(1), r.GetDateTimeN(2), r.GetInt32N(3), r.GetStringN(4), r.GetStringN(5), r.GetStringN(6), r.GetStringN(7), r.GetStringN(8), r.GetStringN(9), r.GetStringN(10), r.GetStringN(11));
		}


		/// <summary>
		/// Bulk [high performance] inserts a list of MysqlExceptions objects into the database
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="items">List of objects to bulk insert</param>
		/// <param name="includePrimaryKey">Include the primary key in the insert statement</param>
		/// <param name="insertOption">SQL insert option to use</param>
		/// <returns>
		/// Void
		/// </returns>
		public static void BulkInsert(
			ISql sql,
			IEnumerable<MysqlExceptions> items,
			bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.kNone) {

			// Nothing to do?
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();

			foreach (MysqlExceptions item in items) {
				// Start a new query
				if (sb.Length == 0) {
					// The header is built from the first item of each batch, so every statement
					// sent starts with its own INSERT header.
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					// Rows joined by commas form one multi-row VALUES list under the current
					// header.
					sb.Append(", ");
				}

				// The size check comes after this append, so a statement can pass 1047552 by one
				// row. For example, at 1047500 characters a 300-character row sends 1047802.
				// Length counts characters, not bytes.
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Once the query passes 1047552 bytes - execute it and build another
				if (sb.Length > 1047552) {
					sql.ExecNon(sb);
					// Clearing the builder makes the next item start a new statement with a fresh
					// header.
					sb.Length = 0;
				}
			}

			// Sends the last partial batch. The builder is empty here only when the final item
			// itself triggered a send.
			if (sb.Length > 0) {
				sql.ExecNon(sb);
			}
		}


		/// <summary>
		/// Table-qualified, backtick-quoted column names for building where and join text for
		/// SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames {
			public static string RecId { get { return $"`mysql_exceptions`.`rec_id`"; } }
			public static string Server { get { return $"`mysql_exceptions`.`server`"; } }
			public static string T { get { return $"`mysql_exceptions`.`t`"; } }
			public static string Attempt { get { return $"`mysql_exceptions`.`attempt`"; } }
			public static string Status { get { return $"`mysql_exceptions`.`status`"; } }
			public static string CallingMethod { get { return $"`mysql_exceptions`.`calling_method`"; } }
			public static string TableName { get { return $"`mysql_exceptions`.`table_name`"; } }
			public static string CompCode { get { return $"`mysql_exceptions`.`comp_code`"; } }
			public static string Exception { get { return $"`mysql_exceptions`.`exception`"; } }
			public static string Message { get { return $"`mysql_exceptions`.`message`"; } }
			public static string StackTrace { get { return $"`mysql_exceptions`.`stack_trace`"; } }
			public static string Additional { get { return $"`mysql_exceptions`.`additional`"; } }
		}

		/// <summary>
		/// This is one static cache per record type, shared by all threads. Get, Set, Flush and
		/// Items lock on the dictionary itself.
		/// </summary>
		private class Cache : IAutoCache {
			private readonly Dictionary<string, CacheRec?> _items = new Dictionary<string, CacheRec?>();

			public Cache() {
				// The age limit is the value AutoCache.RegisterCache returns when the static cache
				// is first created.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items {
				get {
					lock (_items) {
						// Returns a copy taken under the lock, so callers can enumerate it while
						// other threads change the cache.
						List<ICacheRec> l = new List<ICacheRec>(_items.Count);

						foreach (CacheRec rec in _items.Values) {
							l.Add(rec);
						}

						return l;
					}
				}
			}

			public TimeSpan MaxCacheAge {
				get;
				set;
			}

			public string CacheTableName {
				get {
					return "mysql_exceptions";
				}
			}

			public void Flush() {
				lock (_items) {
					_items.Clear();
				}
			}

			public int Count() {
				return _items.Count();
			}

			public MysqlExceptions? Get(string cacheKey) {
				lock (_items) {
					// Doesn't exist in cache? return null
					if (!_items.ContainsKey(cacheKey))
						return null;

					// Get the cache item
					CacheRec? rec = _items[cacheKey];

					// Nothing in the cache? return nulls
					if (rec == null) {
						return null;
					}

					// Cache is still valid?
					// Return the object from cache
					if (rec.Age < MaxCacheAge) {
						// The comparison is strict. With a 5-minute limit, an entry created
						// exactly 5 minutes ago is already expired.
						return rec.Item;
					} else {
						// The cache item has expired - clear it and return null
						_items[cacheKey] = null;
						// An expired entry is nulled rather than removed, so its key stays in the
						// dictionary and still counts in _items.Count.
						return null;
					}
				}
			}

			public void Set(string cacheKey, MysqlExceptions rec) {
				// Add to the cache
				CacheRec cacheRec = new CacheRec(cacheKey, rec);

				// Set always replaces the entry, so setting an existing key again restarts its
				// age.
				lock (_items) {
					if (!_items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, cacheRec);
					} else {
						_items[cacheKey] = cacheRec;
					}
				}
			}

			public override string ToString() {
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}

		private class CacheRec : ICacheRec {
			public CacheRec(string cacheKey, MysqlExceptions rec) {
				CacheKey = cacheKey;
				Item = rec;
				// Creation time is taken in UTC, so Age is not shifted by daylight-saving changes
				// to local time.
				Created = DateTime.UtcNow;
			}

			public string CacheKey { get; private set; }

			public MysqlExceptions Item { get; private set; }

			public object? ItemAsObject {
				get {
					return Item;
				}
			}

			public DateTime Created { get; private set; }

			public TimeSpan Age {
				get {
					return DateTime.UtcNow - Created;
				}
			}

			public override string ToString() {
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}

		/// <summary>
		/// Backtick-quoted table name for building queries outside this class.
		/// </summary>
		public static string SqlTableName { get { return $"`mysql_exceptions`"; } }

		/// <summary>
		/// The column order here fixes the indexes PopRec reads, so the two must change together.
		/// </summary>
		private const string SelectFieldList = @"SELECT `mysql_exceptions`.`rec_id`, `mysql_exceptions`.`server`, `mysql_exceptions`.`t`, `mysql_exceptions`.`attempt`, `mysql_exceptions`.`status`, `mysql_exceptions`.`calling_method`, `mysql_exceptions`.`table_name`, `mysql_exceptions`.`comp_code`, `mysql_exceptions`.`exception`, `mysql_exceptions`.`message`, `mysql_exceptions`.`stack_trace`, `mysql_exceptions`.`additional` FROM `mysql_exceptions`";
	}
}
