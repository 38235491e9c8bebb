/*
 * Maps rows of the cpc_training_profile_member table to objects and back using MySQL query text,
 * built partly by the shared SqlAtt helpers and partly here. Select, SelectList and
 * SelectList_WithJoin all end in PopRec, which reads columns by position, so every SELECT column
 * list here must keep PopRec's order. Insert, Update and BulkInsert hand the object to SqlAtt to
 * build the statement. A private static cache, registered with AutoCache when the static field is
 * created, holds rows under keys like PK_42. Select and SelectList_Int both use that cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("cpc_training_profile_member", false, true, false, false, false)]
	public class CpcTrainingProfileMember:IDbCrud
	{
		#region Fields
		[SqlName("id", true, true, false, false, true)]
		public int Id {get; private set;}

		[SqlName("profile_id", false, true, false, false, false)]
		public int ProfileId {get; set;}

		[SqlName("comp_code", false, true, false, false, false)]
		public string? CompCode {get; set;}

		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode {get; set;}

		[SqlName("due_by", false, true, false, false, false)]
		public DateTime? DueBy {get; set;}

		[SqlName("complete", false, true, false, false, false)]
		public bool Complete {get; set;}

		[SqlName("course_count", false, true, false, false, false)]
		public int CourseCount {get; set;}

		[SqlName("course_complete", false, true, false, false, false)]
		public int CourseComplete {get; set;}

		[SqlName("deleted", false, true, false, false, false)]
		public bool Deleted {get; set;}

		/// <summary>
		/// The public constructor does not set Created or Updated, so a new object holds
		/// DateTime.MinValue in both until it is read back from the table.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created {get; set;}

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated {get; set;}
		#endregion

		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			// Id is the only key column, so the text carries just it, e.g. [PK Id='42' ].
			return $"[PK Id='{this.Id}' ]";
		}

		[DebuggerStepThrough]
		public override string ToString() {
			// Created and Updated are left out of this text, and DueBy is formatted through
			// MyDate.
			return $"[CpcTrainingProfileMember " +
				$"Id='{this.Id}' " +
				$"ProfileId='{this.ProfileId}' " +
				$"CompCode='{this.CompCode}' " +
				$"MemCode='{this.MemCode}' " +
				$"DueBy='{this.DueBy.MyDate()}' " +
				$"Complete='{this.Complete}' " +
				$"CourseCount='{this.CourseCount}' " +
				$"CourseComplete='{this.CourseComplete}' " +
				$"Deleted='{this.Deleted}' ]"
			;
		}

		/// <summary>
		/// For rows not yet in the table; it takes no id or timestamps, so Insert is what gives the
		/// object its generated Id.
		/// </summary>
		[DebuggerStepThrough]
		public CpcTrainingProfileMember(
			int profileId,
			string? compCode,
			int memCode,
			DateTime? dueBy,
			bool complete,
			int courseCount,
			int courseComplete,
			bool deleted
		) {
			this.ProfileId = profileId;
			this.CompCode = compCode;
			this.MemCode = memCode;
			this.DueBy = dueBy;
			this.Complete = complete;
			this.CourseCount = courseCount;
			this.CourseComplete = courseComplete;
			this.Deleted = deleted;
		}

		/// <summary>
		/// Used by PopRec to rebuild a stored row with every column, including the key and both
		/// timestamps.
		/// </summary>
		[DebuggerStepThrough]
		private CpcTrainingProfileMember(
			int id,
			int profileId,
			string? compCode,
			int memCode,
			DateTime? dueBy,
			bool complete,
			int courseCount,
			int courseComplete,
			bool deleted,
			DateTime created,
			DateTime updated
		) {
			this.Id = id;
			this.ProfileId = profileId;
			this.CompCode = compCode;
			this.MemCode = memCode;
			this.DueBy = dueBy;
			this.Complete = complete;
			this.CourseCount = courseCount;
			this.CourseComplete = courseComplete;
			this.Deleted = deleted;
			this.Created = created;
			this.Updated = updated;
		}

		[DebuggerStepThrough]
		public string Update(ISql sql) {
			// The statement is built entirely by SqlAtt from this object's values, and the same
			// text is returned so callers can log it.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql) {
			return this.Insert(sql, SqlAtt.EInsertOption.None);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			// LastInsertID is read right after ExecNon on the same ISql, so nothing else may
			// insert through it in between; the value is cast to int to fill Id.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			this.Id = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Per-table store of rows by cache key. Entries leave the dictionary only through Flush;
		/// Get blanks expired entries but keeps their keys, so Count includes them.
		/// </summary>
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
			public Cache() {
				// The maximum age comes back from registering with AutoCache, so registration and
				// the age setting happen together when the cache is built.
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items { 
				get {
					lock (_items) {
						// Copies the entries while holding the lock, so callers enumerate a
						// snapshot that later Set or Flush calls do not change.
						List<ICacheRec> items = new List<ICacheRec>(_items.Count);
						foreach (CacheRec rec in _items.Values) {
							items.Add(rec);
						}
						return items;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName => "cpc_training_profile_member";

			public void Flush() {
				lock (_items) {
					_items.Clear();
				}
			}

			public int Count() {
				return _items.Count();
			}

			public CpcTrainingProfileMember? Get(string cacheKey)
			{
				lock (_items) {
					if (_items.ContainsKey(cacheKey) == false) return null;

					CacheRec? rec = _items[cacheKey];
					if (rec == null) return null;
					// An entry younger than MaxCacheAge is returned. An older one is replaced by
					// null, so the key stays and later calls miss until Set writes it again; e.g.
					// with a 5-minute limit, a record set 6 minutes ago returns null.
					if (rec.Age < this.MaxCacheAge) return rec.Item;
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, CpcTrainingProfileMember rec)
			{
				// The record, and with it the time its age counts from, is made before taking the
				// lock; setting an existing key overwrites it and restarts the age.
				CacheRec cacheItem = new CacheRec(cacheKey, rec);
				lock (_items) {
					if (_items.ContainsKey(cacheKey) == false) {
						_items.Add(cacheKey, cacheItem);
					} else {
						_items[cacheKey] = cacheItem;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{this.CacheTableName}' items='{_items.Count}']";
			}
		}
		private static readonly Cache _cache = new Cache(); 

		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public CpcTrainingProfileMember Item { get; private set; }
			public object? ItemAsObject => Item;
			public DateTime Created { get; private set; }
			/// <summary>
			/// Measured against UtcNow, so time-zone or daylight-saving shifts do not change when
			/// an entry expires.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - Created;
			public CacheRec(string cacheKey, CpcTrainingProfileMember rec)
			{
				this.CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}

			public override string ToString()
			{
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}

		[DebuggerStepThrough]
		public static CpcTrainingProfileMember? Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache) {
				// A miss runs the uncached path and stores its result under the same PK_{id} form
				// SelectList_Int uses, e.g. id 42 maps to PK_42.
				string cacheKey = $"PK_{id}";
				CpcTrainingProfileMember? item = _cache.Get(cacheKey);
				if (item != null) return item;
				item = Select(sql, id, false);
				_cache.Set(cacheKey, item);
				return item;
			}
			// The id goes through sql.Esc, and the columns are listed in the order PopRec reads
			// them.
			string query = $"SELECT `cpc_training_profile_member`.`id`, `cpc_training_profile_member`.`profile_id`, `cpc_training_profile_member`.`comp_code`, `cpc_training_profile_member`.`mem_code`, `cpc_training_profile_member`.`due_by`, `cpc_training_profile_member`.`complete`, `cpc_training_profile_member`.`course_count`, `cpc_training_profile_member`.`course_complete`, `cpc_training_profile_member`.`deleted`, `cpc_training_profile_member`.`created`, `cpc_training_profile_member`.`updated` FROM `cpc_training_profile_member` WHERE `cpc_training_profile_member`.`id` = {sql.Esc(id)}";
			using (IRtMySqlDataReader r = sql.Exec(query)) {
				if (r.Read()) {
					return PopRec(r);
				}
			}
			return null;
		}

		/// <summary>
		/// Same columns in the same order as Select and SelectList_WithJoin; changing any list
		/// without PopRec breaks reading by position.
		/// </summary>
		private const string SelectFieldList = "SELECT "
			+ "`cpc_training_profile_member`.`id`"
			+ ", `cpc_training_profile_member`.`profile_id`"
			+ ", `cpc_training_profile_member`.`comp_code`"
			+ ", `cpc_training_profile_member`.`mem_code`"
			+ ", `cpc_training_profile_member`.`due_by`"
			+ ", `cpc_training_profile_member`.`complete`"
			+ ", `cpc_training_profile_member`.`course_count`"
			+ ", `cpc_training_profile_member`.`course_complete`"
			+ ", `cpc_training_profile_member`.`deleted`"
			+ ", `cpc_training_profile_member`.`created`"
			+ ", `cpc_training_profile_member`.`updated`"
			+ " FROM `cpc_training_profile_member`"
		;

		[DebuggerStepThrough]
		public static List<CpcTrainingProfileMember> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
		{
			string? query = SelectFieldList;
			// The where text is appended as given, with no escaping, so callers escape their own
			// values; e.g. "`profile_id` = 5" gives ... FROM `cpc_training_profile_member` WHERE
			// `profile_id` = 5.
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<CpcTrainingProfileMember> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
		{
			// The join text follows the word JOIN, so it must name the other table and its ON
			// clause, e.g. "other_table ON other_table.x =
			// `cpc_training_profile_member`.`profile_id`". Columns are qualified with this table's
			// name so duplicates in the joined table are not ambiguous, and only this table's
			// columns come back.
			string query = "SELECT "+
            "`cpc_training_profile_member`.`id`, "+
            "`cpc_training_profile_member`.`profile_id`, "+
            "`cpc_training_profile_member`.`comp_code`, "+
            "`cpc_training_profile_member`.`mem_code`, "+
            "`cpc_training_profile_member`.`due_by`, "+
            "`cpc_training_profile_member`.`complete`, "+
            "`cpc_training_profile_member`.`course_count`, "+
            "`cpc_training_profile_member`.`course_complete`, "+
            "`cpc_training_profile_member`.`deleted`, "+
            "`cpc_training_profile_member`.`created`, "+
            "`cpc_training_profile_member`.`updated`"+
            " FROM `cpc_training_profile_member` JOIN " + join;
			if (!string.IsNullOrEmpty(@where)) query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<CpcTrainingProfileMember> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<CpcTrainingProfileMember> items = new List<CpcTrainingProfileMember>();
			// All rows are read and the reader disposed before any caching starts.
			using (IRtMySqlDataReader r = sql.Exec(query)) {
				while (r.Read()) {
					items.Add(PopRec(r));
				}
			}
			// Cached results let a later Select with useCache true return these same instances
			// without a query.
			if (addResultToCache) {
				foreach(CpcTrainingProfileMember rec in items) {
					string cacheKey = $"PK_{rec.Id}";
					_cache.Set(cacheKey, rec);
				}
			}
			return items;
		}

		private static CpcTrainingProfileMember PopRec(IRtMySqlDataReader r)
		{
			// Reads by position, so ordinals 0 to 10 must match the column order of every SELECT
			// in this class; due_by is read with GetDateTimeN for its nullable value.
			return new CpcTrainingProfileMember(
				r.GetInt32(0),
				r.GetInt32(1),
				r.GetString(2),
				r.GetInt32(3),
				r.GetDateTimeN(4),
				r.GetBoolean(5),
				r.GetInt32(6),
				r.GetInt32(7),
				r.GetBoolean(8),
				r.GetDateTime(9),
				r.GetDateTime(10)
			);
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingProfileMember> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// Returns at once for null or empty input; Count() walks the sequence once before the
			// loop walks it again.
			if (items == null || items.Count() == 0) return;
			StringBuilder bigQuery = new StringBuilder();
			foreach (CpcTrainingProfileMember item in items) {
				// Each batch begins with the insert header built from its first item; later items
				// add ", " and their row, forming one multi-row INSERT.
				if (bigQuery.Length == 0) {
					bigQuery.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					bigQuery.Append(", ");
				}
				bigQuery.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// The size check runs after a row is added, so a batch is sent once its text
				// passes maxPacketSize - 1024; e.g. with a limit of 10,000 it goes at 8,977
				// characters or more. Clearing the builder makes the next item write a fresh
				// header.
				if (bigQuery.Length > SqlAtt.maxPacketSize - 1024) {
					sql.ExecNon(bigQuery);
					bigQuery.Length = 0;
				}
			}
			// Sends the last batch, which the size check in the loop did not reach.
			if (bigQuery.Length > 0) sql.ExecNon(bigQuery);
		}

		public static string SqlTableName => "`cpc_training_profile_member`";

		/// <summary>
		/// Backtick-quoted, table-qualified column names for building the where and join strings
		/// given to SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static String Id { get { return "`cpc_training_profile_member`.`id`"; } }
			public static String ProfileId { get { return "`cpc_training_profile_member`.`profile_id`"; } }
			public static String CompCode { get { return "`cpc_training_profile_member`.`comp_code`"; } }
			public static String MemCode { get { return "`cpc_training_profile_member`.`mem_code`"; } }
			public static String DueBy { get { return "`cpc_training_profile_member`.`due_by`"; } }
			public static String Complete { get { return "`cpc_training_profile_member`.`complete`"; } }
			public static String CourseCount { get { return "`cpc_training_profile_member`.`course_count`"; } }
			public static String CourseComplete { get { return "`cpc_training_profile_member`.`course_complete`"; } }
			public static String Deleted { get { return "`cpc_training_profile_member`.`deleted`"; } }
			public static String Created { get { return "`cpc_training_profile_member`.`created`"; } }
			public static String Updated { get { return "`cpc_training_profile_member`.`updated`"; } }

		}
	}
}
