//------ This file was machine generated. Don't manually amend it! ------
#pragma warning disable 1591    // Missing XML Comment warning

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects {
	/// <summary>
	/// Sql Data Mapper for Table <c>audit_id_by_company</c>
	/// </summary>
	[ SqlName("audit_id_by_company") ]
	public class AuditIdByCompany : IDbCrud {

		/// <summary>
		/// Sql Field Names
		/// </summary>
		public static class SqlFieldNames {
			public static string CompCode {
				get {
					return "`audit_id_by_company`.`comp_code`";
				}
			}
			public static string Member {
				get {
					return "`audit_id_by_company`.`member`";
				}
			}
			public static string Vehicle {
				get {
					return "`audit_id_by_company`.`vehicle`";
				}
			}
			public static string Site {
				get {
					return "`audit_id_by_company`.`site`";
				}
			}
			public static string WtdWorker {
				get {
					return "`audit_id_by_company`.`wtd_worker`";
				}
			}
			public static string Created {
				get {
					return "`audit_id_by_company`.`created`";
				}
			}
			public static string Updated {
				get {
					return "`audit_id_by_company`.`updated`";
				}
			}
		}


		/// <summary>
		/// Column order here must match the ordinals PopRec reads (0 comp_code through 6 updated);
		/// reordering or inserting a column shifts every value read.
		/// </summary>
		private const string SelectFieldList =
				    "SELECT `audit_id_by_company`.`comp_code`, `audit_id_by_company`.`member`, `audit_id_by_company`.`vehicle`, " +
					"`audit_id_by_company`.`site`, `audit_id_by_company`.`wtd_worker`, `audit_id_by_company`.`created`, " +
					"`audit_id_by_company`.`updated` FROM `audit_id_by_company`";


		// Cache
		private static readonly Cache _cache = new Cache();


		#region Cache
		/// <summary>
		/// Per-table cache shared by all instances. Keys are "PK_" plus the comp code, e.g.
		/// "PK_ABC". AutoCache.RegisterCache supplies the expiry age at construction.
		/// </summary>
		private class Cache : IAutoCache {
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache() {
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			/// <summary>
			/// Returns a copy taken under the lock, so callers can enumerate while other threads
			/// Set or Flush. Expired entries are stored as null, so the copy can contain nulls.
			/// </summary>
			public IEnumerable<ICacheRec> Items {
				get {
					lock ( _items ) {
						var arr = new List<ICacheRec>(_items.Count);
						foreach ( var r in _items.Values ) {
							arr.Add(r);
						}
						return arr;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName {
				get {
					return "audit_id_by_company";
				}
			}

			public void Flush() {
				lock ( _items ) {
					_items.Clear();
				}
			}

			public int Count() {
				return _items.Count();
			}

			/// <summary>
			/// Returns null for an unknown key, a null-marked key or an entry older than
			/// MaxCacheAge.
			/// </summary>
			public AuditIdByCompany Get(string cacheKey) {
				lock ( _items ) {
					if ( !_items.ContainsKey(cacheKey) ) {
						return null;
					}
					var c = _items[cacheKey];
					if ( c == null ) {
						return null;
					}
					if ( c.Age < MaxCacheAge ) {
						return c.Item;
					}
					// An expired entry is nulled rather than removed, so its key stays in the
					// dictionary until Set overwrites it or Flush clears it.
					_items[cacheKey] = null;
					return null;
				}
			}

			/// <summary>
			/// The record is built before taking the lock. Its age is counted from this moment, and
			/// replacing an existing key restarts that key's age.
			/// </summary>
			public void Set(string cacheKey, AuditIdByCompany rec) {
				var c = new CacheRec(cacheKey, rec);
				lock ( _items ) {
					if ( !_items.ContainsKey(cacheKey) ) {
						_items.Add(cacheKey, c);
						return;
					}
					_items[cacheKey] = c;
				}
			}

			public override string ToString() {
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}

		}

		private class CacheRec : ICacheRec {
			public string CacheKey { get; private set; }

			public AuditIdByCompany Item { get; private set; }

			public object ItemAsObject {
				get { return Item; }
			}

			public DateTime Created { get; private set; }

			/// <summary>
			/// Both ends use UtcNow, so local clock offset changes do not alter expiry.
			/// </summary>
			public TimeSpan Age {
				get { return DateTime.UtcNow - Created; }
			}

			public CacheRec(string cacheKey, AuditIdByCompany rec) {
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public override string ToString() {
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}

		}
		#endregion

		/// <summary>
		/// Comp Code
		/// Primary Key
		/// </summary>
		[ SqlName("comp_code", true, true, false) ]
		public string CompCode { get; private set; }

		/// <summary>
		/// Member
		/// </summary>
		[ SqlName("member", false, true, false) ]
		public long? Member { get; set; }

		/// <summary>
		/// Vehicle
		/// </summary>
		[ SqlName("vehicle", false, true, false) ]
		public long? Vehicle { get; set; }

		/// <summary>
		/// Site
		/// </summary>
		[ SqlName("site", false, true, false) ]
		public long? Site { get; set; }

		/// <summary>
		/// WTD Worker
		/// </summary>
		[ SqlName("wtd_worker", false, true, false) ]
		public long? WtdWorker { get; set; }

		/// <summary>
		/// Created
		/// </summary>
		[ SqlName("created", false, true, false, true, false) ]
		public DateTime Created { get; set; }

		/// <summary>
		/// Updated
		/// </summary>
		[ SqlName("updated", false, true, false, true, false) ]
		public DateTime Updated { get; set; }

		//----------- Standard overides ------------//

		[System.Diagnostics.DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return string.Format("[PK CompCode='{0}' ]", CompCode);
		}

		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString() {
			return string.Format("[AuditIdByCompany CompCode='{0}' Member='{1}' Vehicle='{2}' Site='{3}' WtdWorker='{4}' ]", CompCode, Member, Vehicle, Site, WtdWorker);
		}

		//----------- Constructors ------------//

		/// <summary>
		/// Standard Constructor
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public AuditIdByCompany(string compCode, long? member, long? vehicle, long? site, long? wtdWorker) {
			// Created and Updated stay at default(DateTime) here. Only objects built by PopRec
			// carry the database values.
			CompCode = compCode;
			Member = member;
			Vehicle = vehicle;
			Site = site;
			WtdWorker = wtdWorker;
		}

		/// <summary>
		/// Base Constructor
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private AuditIdByCompany(string compCode, long? member, long? vehicle, long? site, long? wtdWorker, DateTime created, DateTime updated) {
			CompCode = compCode;
			Member = member;
			Vehicle = vehicle;
			Site = site;
			WtdWorker = wtdWorker;
			Created = created;
			Updated = updated;
		}

		//----------- Instance Methods ------------//

		/// <summary>
		/// Update Table <c>audit_id_by_company</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <returns>The SQL executed</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql) {
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		/// <summary>
		/// Insert into Table <c>audit_id_by_company</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <returns>The SQL executed</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql) {
			return Insert(sql, SqlAtt.EInsertOption.Insert);
		}

		/// <summary>
		/// Insert into Table <c>audit_id_by_company</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="insertOption">Insert option, Insert or Replace</param>
		/// <returns>The SQL executed</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			// The primary key is always sent because CompCode is supplied by the caller, and no
			// insert id is read back.
			var q = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(q);
			return q;
		}

		//----------- Static Methods ------------//

		/// <summary>
		/// Single select on Table <c>audit_id_by_company</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="compCode">Primary Key item</param>
		/// <param name="useCache">Return a cached copy if available</param>
		/// <returns>Found object</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static AuditIdByCompany Select(ISql sql, string compCode, bool useCache = false) {
			// On a miss this calls itself without the cache and stores the result even when it is
			// null. Get treats a stored null item as a miss, so a company with no row is queried
			// again on every call.
			if ( useCache ) {
				var cacheKey = string.Format("PK_{0}", compCode);
				var item = _cache.Get(cacheKey);
				if ( item != null ) {
					return item;
				}
				item = Select(sql, compCode);
				_cache.Set(cacheKey, item);
				return item;
			}
			// The key value goes through sql.Esc; it is the only escaped input in this class's
			// selects.
			var q = SelectFieldList +
					" WHERE `audit_id_by_company`.`comp_code` = " + sql.Esc(compCode);
			using ( var dr = sql.Exec(q) ) {
				if ( dr.Read() ) {
					return PopRec(dr);
				}
			}
			return null;
		}

		/// <summary>
		/// Multi row select on Table <c>audit_id_by_company</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="where">SQL where clause</param>
		/// <param name="addResultToCache">If true then any retrieved items will be cached</param>
		/// <returns>List of found objects</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static List<AuditIdByCompany> SelectList(ISql sql, String where = null, bool addResultToCache = false) {
			var q = SelectFieldList;
			if ( !string.IsNullOrEmpty(where) ) {
                // The where text is appended as raw SQL, so any values in it must already be
                // escaped by the caller.
                q = q + " WHERE " + where;
			}
			return SelectList_Int(sql, q, addResultToCache);
		}

		/// <summary>
		/// Multi row select with JOINs on Table <c>audit_id_by_company</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="join">The join part of an SQL query</param>
		/// <param name="where">SQL where clause</param>
		/// <param name="addResultToCache">If true then any retrieved items will be cached</param>
		/// <returns>List of found objects</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static List<AuditIdByCompany> SelectList_WithJoin(ISql sql, string join, String where = null, bool addResultToCache = false) {
			// Same column list as SelectFieldList with "JOIN " plus the caller's text. The join
			// must supply the table and its ON clause. Columns stay table-qualified so joined
			// tables cannot shadow them, and their order must still match PopRec.
			var q = "SELECT `audit_id_by_company`.`comp_code`, `audit_id_by_company`.`member`, `audit_id_by_company`.`vehicle`, " +
					"`audit_id_by_company`.`site`, `audit_id_by_company`.`wtd_worker`, `audit_id_by_company`.`created`, " +
					"`audit_id_by_company`.`updated` FROM `audit_id_by_company` JOIN " + join;
			if ( !string.IsNullOrEmpty(@where) ) {
				q = q + " WHERE " + @where;
			}
			return SelectList_Int(sql, q, addResultToCache);
		}

		private static List<AuditIdByCompany> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			var arr = new List<AuditIdByCompany>();
			using ( var dr = sql.Exec(query) ) {
				while ( dr.Read() ) {
					arr.Add(PopRec(dr));
				}
			}
			// Rows are cached under the same "PK_" key that Select uses, so a later Select with
			// useCache hits them.
			if ( addResultToCache ) {
				foreach ( var rec in arr ) {
					var key = string.Format("PK_{0}", rec.CompCode);
					_cache.Set(key, rec);
				}
			}
			return arr;
		}

		/// <summary>
		/// Columns 1 to 4 are read as nullable longs; comp_code and the two timestamps must be
		/// non-null.
		/// </summary>
		private static AuditIdByCompany PopRec(IRtMySqlDataReader r) {
			return new AuditIdByCompany(r.GetString(0), r.GetInt64N(1), r.GetInt64N(2), r.GetInt64N(3), r.GetInt64N(4), r.GetDateTime(5), r.GetDateTime(6));
		}

		//----------- Bulk Methods ------------//

		/// <summary>
		/// Bulk insert
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="items">Items to insert</param>
		/// <param name="includePrimaryKey">Is primary key inserted?</param>
		/// <param name="insertOption">Insert option, Insert or Replace</param>
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<AuditIdByCompany> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert) {
			if ( items == null || items.Count() == 0 ) {
				return;
			}

			// Builds one multi-row INSERT. The header is written only when the buffer is empty,
			// which is true for the first row and again after each flush.
			var sb = new StringBuilder();
			foreach ( var item in items ) {
				if ( sb.Length == 0 ) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// The size is checked after a row is appended, so a statement can exceed 1047552
				// characters by one row before it is sent.
				if ( sb.Length > 1047552 ) {
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the last partial batch. With exactly one flush at the final row, the buffer is
			// already empty and nothing more is sent.
			if ( sb.Length > 0 ) {
				sql.ExecNon(sb);
			}
		}

		/// <summary>
		/// SQL Table Name
		/// </summary>
		public static string SqlTableName {
			get {
				return "`audit_id_by_company`";
			}
		}
	}
}
#pragma warning restore 1591
