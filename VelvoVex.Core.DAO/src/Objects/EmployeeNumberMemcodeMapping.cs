/*
 * Maps rows of employee_number_memcode_mapping, keyed by employee number plus mem code, to objects
 * and reads and writes them through an ISql connection, with an optional in-process cache. Select
 * by key can consult that cache under keys of the form PK_{employeeNumber}_{memCode} and fill it
 * on a miss. SelectList and SelectList_WithJoin both go through SelectList_Int and PopRec and can
 * seed the same keys. The cache is one static instance per process, registered with AutoCache, and
 * guarded by a lock on its dictionary.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using MySqlConnector;
using System.Xml.Serialization;


using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	// =================== Table employee_number_memcode_mapping ===================
	
	[SqlName("employee_number_memcode_mapping", false, true, false, false, false)]
	public class EmployeeNumberMemcodeMapping
		: IDbCrud
	{
		// -------------------- Database Columns ------------------
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }
		/// <summary>
		/// Part of the key together with MemCode; both have private setters, so a mapping's key is
		/// fixed once it is built.
		/// </summary>
		[SqlName("employee_number", true, true, false, false, false)]
		public long? EmployeeNumber { get; private set; }
		[SqlName("mem_code", true, true, false, false, false)]
		public int MemCode { get; private set; }
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }

		// -------------------- Constructors ------------------
		public string ToString_PrimaryKey()
			=> $"[PK  EmployeeNumber='{this.EmployeeNumber}' MemCode='{this.MemCode}' ]";

		public override string ToString()
			=> $"[EmployeeNumberMemcodeMapping CompCode='{this.CompCode}' EmployeeNumber='{this.EmployeeNumber}' MemCode='{this.MemCode}' ]";

		public EmployeeNumberMemcodeMapping
		(
			string compCode
			, long? employeeNumber
			, int memCode
		)
		{
			this.CompCode = compCode;
			this.EmployeeNumber = employeeNumber;
			this.MemCode = memCode;
		}

		private EmployeeNumberMemcodeMapping
		(
			string compCode
			, long? employeeNumber
			, int memCode
			, DateTime created
		)
		{
			this.CompCode = compCode;
			this.EmployeeNumber = employeeNumber;
			this.MemCode = memCode;
			this.Created = created;
		}

		// -------------------- SELECT ------------------

		const string SelectFieldList =
			"SELECT `employee_number_memcode_mapping`.`comp_code`, `employee_number_memcode_mapping`.`employee_number`, `employee_number_memcode_mapping`.`mem_code`, `employee_number_memcode_mapping`.`created` FROM `employee_number_memcode_mapping`";

		/// <summary>Updates database with values of this after the last select or update</summary>
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>Insert values of this into database</summary>
		public string Insert(ISql sql)
			=> this.Insert(sql, SqlAtt.EInsertOption.Normal);

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		public static EmployeeNumberMemcodeMapping Select(ISql sql, Int64? employeeNumber, int memCode, bool useCache = false)
		{
			if (useCache)
			{
				// Example: employee number 1234 and mem code 5 give "PK_1234_5"; a null employee
				// number gives "PK__5".
				string cacheKey = $"PK_{employeeNumber}_{memCode}";
				EmployeeNumberMemcodeMapping ans = _cache.Get(cacheKey);
				if (ans != null)
					return ans;

				// On a miss the uncached branch runs and its result is stored even when it is
				// null; Get treats a null entry as absent, so a key with no row is queried again
				// on each call.
				ans = Select(sql, employeeNumber, memCode, false);
				_cache.Set(cacheKey, ans);
				return ans;
			}
			else
			{
				string query = "SELECT `employee_number_memcode_mapping`.`comp_code`, `employee_number_memcode_mapping`.`employee_number`, `employee_number_memcode_mapping`.`mem_code`, `employee_number_memcode_mapping`.`created` FROM `employee_number_memcode_mapping`"
					+ " WHERE `employee_number_memcode_mapping`.`employee_number` = " + sql.Esc(employeeNumber)
					+ " AND `employee_number_memcode_mapping`.`mem_code` = " + sql.Esc(memCode);

				// Only the first row the reader returns is used; when there is no row the method
				// falls through to return null.
				using (IRtMySqlDataReader r = sql.Exec(query))
					if (r.Read())
						return PopRec(r);
			}
			return null;
		}

		public static List<EmployeeNumberMemcodeMapping> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;
			if (!String.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// join is placed right after JOIN as given, so it must carry the joined table and its
		/// condition; where is appended the same way as in SelectList.
		/// </summary>
		public static List<EmployeeNumberMemcodeMapping> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			string query = "SELECT `employee_number_memcode_mapping`.`comp_code`, `employee_number_memcode_mapping`.`employee_number`, `employee_number_memcode_mapping`.`mem_code`, `employee_number_memcode_mapping`.`created` FROM `employee_number_memcode_mapping` JOIN " + join;
			if (!String.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<EmployeeNumberMemcodeMapping> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<EmployeeNumberMemcodeMapping> ans = new List<EmployeeNumberMemcodeMapping>();

			using (IRtMySqlDataReader r = sql.Exec(query))
				while (r.Read())
					ans.Add(PopRec(r));
			// With addResultToCache every returned row is stored under the same key format Select
			// uses, replacing any earlier entry, so later cached Selects for those keys hit these
			// rows.
			if (addResultToCache)
				foreach (EmployeeNumberMemcodeMapping rec in ans)
				{
					string cacheKey = $"PK_{rec.EmployeeNumber}_{rec.MemCode}";
					_cache.Set(cacheKey, rec);
				}
			return ans;
		}

		/// <summary>
		/// Reads columns by position: comp_code, employee_number (nullable), mem_code, created.
		/// </summary>
		private static EmployeeNumberMemcodeMapping PopRec(IRtMySqlDataReader r)
			=> new EmployeeNumberMemcodeMapping(r.GetString(0), r.GetInt64N(1), r.GetInt32(2), r.GetDateTime(3));

		////////////////////////////////////////
		//   static helpers
		////////////////////////////////////////

		public static void BulkInsert(ISql sql, IEnumerable<EmployeeNumberMemcodeMapping> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// Count() enumerates the sequence once before the loop walks it again; null or empty
			// input executes nothing.
			if (items == null || items.Count() == 0)
				return;

			StringBuilder query = new StringBuilder();
			foreach (var item in items)
			{
				if (query.Length == 0)
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					query.Append(", ");

				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Past 983,040 characters (1024*1024 - 64*1024) the statement is executed and
				// cleared, and the next item begins a new header from GetInsertHeader.
				if (query.Length > 1024L * 1024 - 64 * 1024)
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}
			if (query.Length > 0)
				sql.ExecNon(query);
		}

		public static string SqlTableName { get { return @"`employee_number_memcode_mapping`"; } }

		/// <summary>
		/// Backtick-quoted, table-qualified column names for building the where and join text
		/// passed to SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string CompCode { get { return @"`employee_number_memcode_mapping`.`comp_code`"; } }
			public static string EmployeeNumber { get { return @"`employee_number_memcode_mapping`.`employee_number`"; } }
			public static string MemCode { get { return @"`employee_number_memcode_mapping`.`mem_code`"; } }
			public static string Created { get { return @"`employee_number_memcode_mapping`.`created`"; } }
		}

		/// <summary>
		/// Static, so every caller in the process shares this one cache for the table.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		private class Cache : VelvoVex.Data.DataClients.MySqlConnector.IAutoCache
		{
			public IEnumerable<VelvoVex.Data.DataClients.MySqlConnector.ICacheRec> Items
			{
				get { lock (this._items) { List<VelvoVex.Data.DataClients.MySqlConnector.ICacheRec> ans = new List<VelvoVex.Data.DataClients.MySqlConnector.ICacheRec>(this._items.Count); foreach (CacheRec rec in this._items.Values) ans.Add(rec); return ans; } }
			}
			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName
				{ get { return "employee_number_memcode_mapping"; } }
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			/// <summary>
			/// The maximum age is whatever AutoCache.RegisterCache returns when this cache
			/// registers itself.
			/// </summary>
			public Cache()
				{ this.MaxCacheAge = VelvoVex.Data.DataClients.MySqlConnector.AutoCache.RegisterCache(this); }

			public void Flush()
			{
				lock (this._items)
					_items.Clear();
			}

			public int Count()
				{ return this._items.Count(); }

			public EmployeeNumberMemcodeMapping Get(string cacheKey)
			{ 
				lock (this._items)
				{
					if (!this._items.ContainsKey(cacheKey))
						return null;

					CacheRec rec = this._items[cacheKey];
					if (rec == null)
						return null;
					// An entry of MaxCacheAge or older is nulled in place rather than removed, so
					// the key stays in the dictionary until Set overwrites it.
					if (rec.Age < MaxCacheAge)
						return rec.Item;

					this._items[cacheKey] = null;
					return null;
				}
			}

			/// <summary>
			/// The record and its UtcNow timestamp are built before taking the lock; adding or
			/// replacing an entry restarts its age.
			/// </summary>
			public void Set(string cacheKey, EmployeeNumberMemcodeMapping rec)
			{
				CacheRec cacheRec = new CacheRec(cacheKey, rec);

				lock (this._items)
				{
					if (!this._items.ContainsKey(cacheKey))
						this._items.Add(cacheKey, cacheRec);
					else
						this._items[cacheKey] = cacheRec;
				}
			}

			public override string ToString() {
				return $"[Cache tableName='{this.CacheTableName}' items='{this._items.Count}']";
			}
		}

		private class CacheRec : VelvoVex.Data.DataClients.MySqlConnector.ICacheRec
		{
			public string CacheKey { get; private set; }
			public EmployeeNumberMemcodeMapping Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Age is measured against UtcNow, matching the UtcNow stamp taken in the constructor,
			/// so local clock offsets do not change expiry.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - this.Created; } }


			public CacheRec(string cacheKey, EmployeeNumberMemcodeMapping rec)
			{
				CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}

			public override string ToString()
				{ return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']"; }
		}
	} // class EmployeeNumberMemcodeMapping
	// ================= End Table employee_number_memcode_mapping ==================
}
