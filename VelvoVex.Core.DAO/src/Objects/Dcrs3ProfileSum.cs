/*
 * Maps rows of the dcrs3_profile_sum table to Dcrs3ProfileSum objects and back. Reads go through
 * Select, SelectList or SelectList_WithJoin, which all query the same ten columns and hand each
 * row to PopRec to fill the private constructor by column position. Writes build SQL from the
 * object for Update, Insert and BulkInsert and run it on the given ISql. A static Cache,
 * registered with AutoCache and keyed by the four fields Select matches on, can be read through by
 * Select and filled by the list queries.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs3_profile_sum", false, true, false, false, false)]
	public class Dcrs3ProfileSum: IDbCrud
	{
		/// <summary>
		/// Column order here fixes the positions PopRec reads (0 to 9); the query strings in Select
		/// and SelectList_WithJoin repeat this list and must keep the same order.
		/// </summary>
		private const string SelectFieldList = "SELECT `dcrs3_profile_sum`.`profile_id`, `dcrs3_profile_sum`.`period`, `dcrs3_profile_sum`.`comp_code`, `dcrs3_profile_sum`.`t`, `dcrs3_profile_sum`.`mem_count`, `dcrs3_profile_sum`.`level_fre_dist`, `dcrs3_profile_sum`.`level_up`, `dcrs3_profile_sum`.`level_down`, `dcrs3_profile_sum`.`created`, `dcrs3_profile_sum`.`updated` FROM `dcrs3_profile_sum`";

		/// <summary>
		/// String form of Period for the database column: reading gives the enum's description, and
		/// writing parses that text back into the enum through EnumExtension.Parse.
		/// </summary>
		[SqlName("period", true, true, false, false, false)]
		public string _period {
			get => this.Period.GetEnumDescription();
			set => this.Period = (EDcrs3SummaryPeriod)EnumExtension.Parse(typeof(EDcrs3SummaryPeriod), value);
		}

		/// <summary>
		/// mapping to db via _period
		/// </summary>
		public EDcrs3SummaryPeriod Period { get; private set; }

		[SqlName("profile_id", true, true, false, false, false)]
		public int ProfileId { get; private set; }

		[SqlName("comp_code", true, true, false, false, false)]
		public string CompCode { get; private set; }

		[SqlName("t", true, true, false, false, false)]
		public DateTime T { get; private set; }

		[SqlName("mem_count", false, true, false, false, false)]
		public int MemCount { get; set; }

		[SqlName("level_fre_dist", false, true, false, false, false)]
		public string LevelFreDist { get; set; }

		[SqlName("level_up", false, true, false, false, false)]
		public int LevelUp { get; set; }

		[SqlName("level_down", false, true, false, false, false)]
		public int LevelDown { get; set; }

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; set; }


		/// <summary>
		/// Formats only the four fields that Select matches in its WHERE clause.
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return $"[PK ProfileId='{this.ProfileId}' Period='{this.Period}' CompCode='{this.CompCode}' T='{this.T.MyDate()}' ]";
		}


		[DebuggerStepThrough]
		public override string ToString() {
			return $"[Dcrs3ProfileSum ProfileId='{this.ProfileId}' Period='{this.Period}' CompCode='{this.CompCode}' T='{this.T.MyDate()}' MemCount='{this.MemCount}' LevelFreDist='{this.LevelFreDist}' LevelUp='{this.LevelUp}' LevelDown='{this.LevelDown}' ]";
		}


		/// <summary>
		/// Constructor for new records; Created and Updated keep their DateTime defaults here.
		/// </summary>
		[DebuggerStepThrough]
		public Dcrs3ProfileSum(int profileId, EDcrs3SummaryPeriod period, string compCode, DateTime t, int memCount, string levelFreDist, int levelUp, int levelDown) {
			this.ProfileId = profileId;
			this.Period = period;
			this.CompCode = compCode;
			this.T = t;
			this.MemCount = memCount;
			this.LevelFreDist = levelFreDist;
			this.LevelUp = levelUp;
			this.LevelDown = levelDown;
		}

		/// <summary>
		/// Used by PopRec: period arrives as the stored text and goes through _period to become the
		/// enum, and Created and Updated are restored from the row.
		/// </summary>
		[DebuggerStepThrough]
		private Dcrs3ProfileSum(int profileId, string period, string compCode, DateTime t, int memCount, string levelFreDist, int levelUp, int levelDown, DateTime created, DateTime updated) {
			this.ProfileId = profileId;
			this._period = period;
			this.CompCode = compCode;
			this.T = t;
			this.MemCount = memCount;
			this.LevelFreDist = levelFreDist;
			this.LevelUp = levelUp;
			this.LevelDown = levelDown;
			this.Created = created;
			this.Updated = updated;
		}

		/// <summary>
		/// Runs the statement from GetUpdateQuery and returns its text; the cache is not touched,
		/// so a cached copy of this row stays as it was until it ages out or is replaced.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql) {
			var query = this.GetUpdateQuery();
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql) {
			return this.Insert(sql, SqlAtt.EInsertOption.Standard);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			var query = this.GetInsertQuery(true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// With useCache, a miss re-enters this method with useCache false and stores whatever
		/// comes back; a missing row is stored with a null Item, so Get keeps returning null for it
		/// and each later call queries again.
		/// </summary>
		[DebuggerStepThrough]
		public static Dcrs3ProfileSum Select(ISql sql, int profileId, EDcrs3SummaryPeriod period, string compCode, DateTime t, bool useCache = false) {
			if (useCache) {
				// This key format must match the one in SelectList_Int so entries stored by either
				// path are found by the other; period is formatted here by its enum name, not the
				// description used in SQL.
				var cacheKey = $"PK_{profileId}_{period}_{compCode}_{t.MyDate()}";
				var result = _cache.Get(cacheKey);
				if (result != null) {
					return result;
				}
				result = Select(sql, profileId, period, compCode, t, false);
				_cache.Set(cacheKey, result);
				return result;
			}

			var query = "SELECT `dcrs3_profile_sum`.`profile_id`, `dcrs3_profile_sum`.`period`, `dcrs3_profile_sum`.`comp_code`, `dcrs3_profile_sum`.`t`, `dcrs3_profile_sum`.`mem_count`, `dcrs3_profile_sum`.`level_fre_dist`, `dcrs3_profile_sum`.`level_up`, `dcrs3_profile_sum`.`level_down`, `dcrs3_profile_sum`.`created`, `dcrs3_profile_sum`.`updated` FROM `dcrs3_profile_sum` WHERE `dcrs3_profile_sum`.`profile_id` = " + sql.Esc(profileId) + " AND `dcrs3_profile_sum`.`period` = " + sql.Esc(period.GetEnumDescription()) + " AND `dcrs3_profile_sum`.`comp_code` = " + sql.Esc(compCode) + " AND `dcrs3_profile_sum`.`t` = " + sql.Esc(t);
			using IRtMySqlDataReader r = sql.Exec(query);
			// Only the first row is read; no match gives null.
			return r.Read() ? PopRec(r) : null;
		}

		[DebuggerStepThrough]
		public static List<Dcrs3ProfileSum> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
			var query = SelectFieldList;
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<Dcrs3ProfileSum> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
			var query = "SELECT `dcrs3_profile_sum`.`profile_id`, `dcrs3_profile_sum`.`period`, `dcrs3_profile_sum`.`comp_code`, `dcrs3_profile_sum`.`t`, `dcrs3_profile_sum`.`mem_count`, `dcrs3_profile_sum`.`level_fre_dist`, `dcrs3_profile_sum`.`level_up`, `dcrs3_profile_sum`.`level_down`, `dcrs3_profile_sum`.`created`, `dcrs3_profile_sum`.`updated` FROM `dcrs3_profile_sum` JOIN " + join;
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// The reader is disposed before caching starts; with addResultToCache each row is stored
		/// under the same key form Select uses, replacing any older entry.
		/// </summary>
		private static List<Dcrs3ProfileSum> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			var result = new List<Dcrs3ProfileSum>();
			using (IRtMySqlDataReader r = sql.Exec(query)) {
				while (r.Read()) {
					result.Add(PopRec(r));
				}
			}

			if (addResultToCache) {
				foreach (var rec in result) {
					var cacheKey = $"PK_{rec.ProfileId}_{rec.Period}_{rec.CompCode}_{rec.T.MyDate()}";
					_cache.Set(cacheKey, rec);
				}
			}
			return result;
		}

		private static Dcrs3ProfileSum PopRec(IRtMySqlDataReader r) {
			return new Dcrs3ProfileSum(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetDateTime(3), r.GetInt32(4), r.GetString(5), r.GetInt32(6), r.GetInt32(7), r.GetDateTime(8), r.GetDateTime(9));
		}

		/// <summary>
		/// Builds multi-row INSERT statements: the first row of each batch gets the header, later
		/// rows are joined by commas, and once the text passes maxQueryLength the batch is sent and
		/// the builder cleared. Example, ignoring the header: with a limit of 3072 and
		/// 200-character rows, fifteen rows make 3028 characters, the sixteenth makes 3230 and
		/// triggers the send.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProfileSum> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Standard) {
			// A null or empty sequence sends nothing.
			if (items == null || items.Count() == 0) {
				return;
			}
			var maxQueryLength = SqlAtt.maxPacketSize - 1024;
			var sb = new StringBuilder();
			foreach (var item in items) {
				if (sb.Length == 0) {
					sb.Append(item.GetInsertHeader(includePrimaryKey, insertOption));
				} else {
					sb.Append(", ");
				}
				sb.Append(item.GetInsertRow(includePrimaryKey));
				if (sb.Length > maxQueryLength) {
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the last partial batch; skipped when the final row had just triggered a send.
			if (sb.Length > 0) {
				sql.ExecNon(sb);
			}
		}

		public static string SqlTableName => $"`{"dcrs3_profile_sum"}`";
		/// <summary>
		/// One cache for the type, shared by all callers; its dictionary is guarded by locking on
		/// _items.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			/// <summary>
			/// Returns a list copied under the lock, so callers can enumerate it while the cache
			/// changes.
			/// </summary>
			public IEnumerable<ICacheRec> Items {
				get {
					lock (_items) {
						var result = new List<ICacheRec>(_items.Count);
						foreach (var rec in _items.Values) {
							result.Add(rec);
						}
						return result;
					}
				}
			}

			/// <summary>
			/// Registering with AutoCache also supplies MaxCacheAge.
			/// </summary>
			public Cache() {
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName => "dcrs3_profile_sum";


			public void Flush() {
				lock (_items) {
					_items.Clear();
				}
			}

			public int Count() {
				return _items.Count();
			}

			/// <summary>
			/// Returns the item only while its age is under MaxCacheAge; an expired record has its
			/// slot set to null rather than removed, so the key stays until Set replaces it or
			/// Flush clears it.
			/// </summary>
			public Dcrs3ProfileSum Get(string cacheKey) {
				lock (_items) {
					if (!_items.ContainsKey(cacheKey)) {
						return null;
					}
					var cacheRec = _items[cacheKey];
					if (cacheRec == null) {
						return null;
					}
					if (cacheRec.Age < this.MaxCacheAge) {
						return cacheRec.Item;
					}
					_items[cacheKey] = null;
					return null;
				}
			}

			/// <summary>
			/// The record and its timestamp are made before taking the lock; setting an existing
			/// key overwrites it and restarts its age.
			/// </summary>
			public void Set(string cacheKey, Dcrs3ProfileSum rec) {
				var cacheRec = new CacheRec(cacheKey, rec);
				lock (_items) {
					if (!_items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, cacheRec);
					} else {
						_items[cacheKey] = cacheRec;
					}
				}
			}

			public override string ToString() {
				return $"[Cache tableName='{this.CacheTableName}' items='{_items.Count}']";
			}
		}

		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public Dcrs3ProfileSum Item { get; private set; }
			public object ItemAsObject => this.Item;
			public DateTime Created { get; private set; }
			/// <summary>
			/// Both sides use UtcNow, so the age does not shift with local clock changes.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - this.Created;

			public CacheRec(string cacheKey, Dcrs3ProfileSum rec) {
				this.CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}

			public override string ToString() {
				return $"[CacheItem created='{this.Created.MyDt()}' key='{this.CacheKey}']";
			}
		}

		/// <summary>
		/// Table-qualified column names for building the where and join text passed to SelectList
		/// and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string ProfileId => "`dcrs3_profile_sum`.`profile_id`";
			public static string Period => "`dcrs3_profile_sum`.`period`";
			public static string CompCode => "`dcrs3_profile_sum`.`comp_code`";
			public static string T => "`dcrs3_profile_sum`.`t`";
			public static string MemCount => "`dcrs3_profile_sum`.`mem_count`";
			public static string LevelFreDist => "`dcrs3_profile_sum`.`level_fre_dist`";
			public static string LevelUp => "`dcrs3_profile_sum`.`level_up`";
			public static string LevelDown => "`dcrs3_profile_sum`.`level_down`";
			public static string Created => "`dcrs3_profile_sum`.`created`";
			public static string Updated => "`dcrs3_profile_sum`.`updated`";
		}
	}
}
