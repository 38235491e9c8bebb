/*
 * Maps rows of im_link_overflow_log, which have a database-assigned id and are also looked up by
 * server name, period and time, and adds a per-type in-memory cache and batched multi-row inserts.
 * Period is stored as its enum Description text through the _period property, which carries the
 * period column marking. All reads go through the shared column list and PopRec. With useCache
 * set, the Select overloads try the cache under a "PK_" or "UK0_" key, and on a miss call
 * themselves with caching off and store what they got. The cache registers with AutoCache when
 * built, which supplies MaxCacheAge, and entries at or past that age are dropped on read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects {
	[SqlName("im_link_overflow_log", false, true, false, false, false)]
	public class ImLinkOverflowLog : IDbCrud {


		// --- fields

		[SqlName("id", true, true, false, false, true)]
		public ulong Id { get; private set; }

		[SqlName("server_name", false, true, false, false, false)]
		public string ServerName { get; set; }

		/// <summary>
		/// The getter writes the Description text of Period, and the setter parses text back
		/// through EnumExtension.Parse; since each Description equals its member name, "hour" maps
		/// to EPeriod.hour and back.
		/// </summary>
		[SqlName("period", false, true, false, false, false)]
		public string _period {
			get { return Period.GetEnumDescription(); }
			set { Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value); }
		}
		/// <summary>
		/// Period itself has no SqlName marking; the period column is reached through _period.
		/// </summary>
		public EPeriod Period { get; set; }

		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; set; }

		[SqlName("listen_overflows", false, true, false, false, false)]
		public long ListenOverflows { get; set; }

		[SqlName("listen_drops", false, true, false, false, false)]
		public long ListenDrops { get; set; }

		[SqlName("listen_overflows_delta", false, true, false, false, false)]
		public long? ListenOverflowsDelta { get; set; }

		[SqlName("listen_drops_delta", false, true, false, false, false)]
		public long? ListenDropsDelta { get; set; }


		// --- public methods

		public string ToString_PrimaryKey() {
			return $"[PK Id='{Id}' ]";
		}


		public override string ToString() {
			return $"[ImLinkOverflowLog Id='{Id}' ServerName='{ServerName}' Period='{Period}' T='{T.MyDt()}' ListenOverflows='{ListenOverflows}' ListenDrops='{ListenDrops}' ListenOverflowsDelta='{ListenOverflowsDelta}' ListenDropsDelta='{ListenDropsDelta}' ]";
		}


		// --- constructors

		public ImLinkOverflowLog(string serverName, EPeriod period, DateTime t, long listenOverflows, long listenDrops, long? listenOverflowsDelta, long? listenDropsDelta) {
			ServerName = serverName;
			Period = period;
			T = t;
			ListenOverflows = listenOverflows;
			ListenDrops = listenDrops;
			ListenOverflowsDelta = listenOverflowsDelta;
			ListenDropsDelta = listenDropsDelta;
		}


		/// <summary>
		/// Used by PopRec: the period arrives as stored text and goes through the _period setter to
		/// become an EPeriod.
		/// </summary>
		private ImLinkOverflowLog(ulong id, string serverName, string period, DateTime t, long listenOverflows, long listenDrops, long? listenOverflowsDelta, long? listenDropsDelta) {
			Id = id;
			ServerName = serverName;
			_period = period;
			T = t;
			ListenOverflows = listenOverflows;
			ListenDrops = listenDrops;
			ListenOverflowsDelta = listenOverflowsDelta;
			ListenDropsDelta = listenDropsDelta;
		}


		// --- Update / Insert

		public string Update(ISql sql) {
			var sqlQueryString = SqlAtt.GetUpdateQuery(this);
			var recordsAffected = sql.ExecNon(sqlQueryString);
			return sqlQueryString;
		}

		/// <summary>
		/// Item is inserted into the database. ID will be updated to the ID assigned by MySQL.
		/// </summary>
		public string Insert(ISql sql) {
			// Delegates to the two-argument overload with EInsertOption.Default.
			return Insert(sql, SqlAtt.EInsertOption.Default);
		}

		/// <summary>
		/// Item is inserted into the database. ID will be updated to the ID assigned by MySQL.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			var sqlQueryString = SqlAtt.GetInsertQuery(this, false, insertOption);
			var recordsAffected = sql.ExecNon(sqlQueryString);
			// Id is overwritten with sql.LastInsertID read right after ExecNon on the same ISql
			// instance, and cast to ulong.
			Id = (ulong)sql.LastInsertID;
			return sqlQueryString;
		}


		// --- select with PK

		public static ImLinkOverflowLog Select(ISql sql, ulong id, bool useCache = false) {
			// --- check the cache first

			if(useCache) {
				// For id 42 the key is "PK_42", the same form SelectList_Int writes, so list
				// results can serve later id lookups.
				var cacheKey3 = $"PK_{id}";
				ImLinkOverflowLog itemCache3 = _cache.Get(cacheKey3);
				if(itemCache3 != null) return itemCache3;
				// cache miss
				itemCache3 = Select(sql, id, false);
				_cache.Set(cacheKey3, itemCache3);
				return itemCache3;
			}


			// --- get from database
			string query = SelectFieldList + $" WHERE {SqlFieldNames.Id} = {sql.Esc(id)}";
			using(var r = sql.Exec(query)) {
				// Only the first row read is returned; null is returned when the reader has no
				// rows.
				if(r.Read()) {
					return PopRec(r);
				}
			}
			return null;
		}


		// --- select with UNIQUE CONSTRAINT

		public static ImLinkOverflowLog Select(ISql sql, string serverName, EPeriod period, DateTime t, bool useCache = false) {
			// --- check the cache first

			if(useCache) {
				// For server "web1" and period hour the key begins "UK0_web1_hour_" followed by
				// t's MyDt text; the enum formats by member name here. SelectList_Int never fills
				// these keys, so only this method does.
				var cacheKey0 = $"UK0_{serverName}_{period}_{t.MyDt()}";
				ImLinkOverflowLog itemCache0 = _cache.Get(cacheKey0);
				if(itemCache0 != null) return itemCache0;
				// cache miss
				itemCache0 = Select(sql, serverName, period, t, false);
				_cache.Set(cacheKey0, itemCache0);
				return itemCache0;
			}


			// --- get from database
			string query = SelectFieldList + $" WHERE {SqlFieldNames.ServerName} = {sql.Esc(serverName)} AND {SqlFieldNames.Period} = {sql.Esc((object)period)} AND {SqlFieldNames.T} = {sql.Esc(t)}";
			using(var r = sql.Exec(query)) {
				if(r.Read()) {
					return PopRec(r);
				}
			}
			return null;
		}


		// --- select LIST

		const string SelectFieldList = "SELECT `im_link_overflow_log`.`id`, `im_link_overflow_log`.`server_name`, `im_link_overflow_log`.`period`, `im_link_overflow_log`.`t`, `im_link_overflow_log`.`listen_overflows`, `im_link_overflow_log`.`listen_drops`, `im_link_overflow_log`.`listen_overflows_delta`, `im_link_overflow_log`.`listen_drops_delta` FROM `im_link_overflow_log`";

		public static List<ImLinkOverflowLog> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
			string query = SelectFieldList;
			// An empty or null where returns every row.
			if(!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			return SelectList_Int(sql, query, addResultToCache);
		}

		public static List<ImLinkOverflowLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
			// The join text follows JOIN as given; the selected columns stay those of
			// im_link_overflow_log, so PopRec reads the same positions.
			string query = "SELECT `im_link_overflow_log`.`id`, `im_link_overflow_log`.`server_name`, `im_link_overflow_log`.`period`, `im_link_overflow_log`.`t`, `im_link_overflow_log`.`listen_overflows`, `im_link_overflow_log`.`listen_drops`, `im_link_overflow_log`.`listen_overflows_delta`, `im_link_overflow_log`.`listen_drops_delta` FROM `im_link_overflow_log` JOIN " + join;
			if(!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			return SelectList_Int(sql, query, addResultToCache);
		}


		private static List<ImLinkOverflowLog> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			List<ImLinkOverflowLog> outList = new List<ImLinkOverflowLog>();
			using(var r = sql.Exec(query)) {
				while(r.Read()) {
					outList.Add(PopRec(r));
				}
			}
			// --- add to cache if wanted
			if(addResultToCache) {
				foreach(var rec in outList) {
					var cacheKey1 = $"PK_{rec.Id}";
					_cache.Set(cacheKey1, rec);
				}
			}
			return outList;
		}

		private static ImLinkOverflowLog PopRec(IRtMySqlDataReader r) {
			int idx = 0;
			// Columns are read by position, id at 0 through listen_drops_delta at 7; GetInt64N is
			// used for the two nullable delta columns.
			return new ImLinkOverflowLog(r.GetUInt64(idx++), r.GetString(idx++), r.GetString(idx++), r.GetDateTime(idx++), r.GetInt64(idx++), r.GetInt64(idx++), r.GetInt64N(idx++), r.GetInt64N(idx++));
		}


		public static void BulkInsert(ISql sql, IEnumerable<ImLinkOverflowLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default) {
			// Count() enumerates the sequence once before the loop enumerates it again; an empty
			// or null sequence returns without running a query.
			if(items == null || items.Count() == 0) return;
			var sbQuery = new StringBuilder();
			foreach(var item in items) {
				// The first item of each batch writes the INSERT header, and later items are
				// joined with ", ", forming one multi-row statement.
				if(sbQuery.Length == 0) {
					sbQuery.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					sbQuery.Append(", ");
				}
				sbQuery.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// The check runs after a row is appended, so a batch can pass 1047552 characters
				// by up to one row; it is then run and cleared, and the next item starts a fresh
				// header.
				if(sbQuery.Length > 1047552) { // max length of a query is 1048576
					sql.ExecNon(sbQuery);
					sbQuery.Length = 0;
				}
			}
			// Rows left after the last full batch are sent here.
			if(sbQuery.Length > 0) {
				sql.ExecNon(sbQuery);
			}
		}


		// --- cache

		static readonly Cache _cache = new Cache();

		class Cache : IAutoCache {
			public Cache() {
				// MaxCacheAge comes from what AutoCache.RegisterCache returns for this cache.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}


			// --- fields

			readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public IEnumerable<ICacheRec> Items {
				get {
					// Items hands out a copy made under the lock, so callers can iterate while
					// other threads Set or Flush.
					lock(_items) {
						var res = new List<ICacheRec>(_items.Count);
						foreach(var item in _items.Values) {
							res.Add(item);
						}
						return res;
					}
				}
			}


			// --- properties

			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName { get { return "im_link_overflow_log"; } }


			// --- methods

			public void Flush() {
				lock(_items) {
					_items.Clear();
				}
			}

			public int Count() {
				return _items.Count();
			}

			public ImLinkOverflowLog Get(string cacheKey) {
				lock(_items) {
					if(!_items.ContainsKey(cacheKey)) return null;
					var hit = _items[cacheKey];
					// A key can map to null after an expired read, and this case counts as a miss.
					if(hit == null) return null; // simple de-reference

					// --- see how old it is
					if(hit.Age < MaxCacheAge) {
						return hit.Item;
					} else {
						// there was a hit but it's to old.
						_items[cacheKey] = null; // simple de-reference
						return null;
					}
				}
			}

			public void Set(string cacheKey, ImLinkOverflowLog rec) {
				// Created is stamped here at Set time, so the age counts from the last store, not
				// from the database read.
				CacheRec cacheRecNew = new CacheRec(cacheKey, rec);
				lock(_items) {
					if(!_items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, cacheRecNew);
					} else {
						_items[cacheKey] = cacheRecNew;
					}
				}
			}

			public override string ToString() {
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}

		class CacheRec : ICacheRec {
			public string CacheKey { get; private set; }
			public ImLinkOverflowLog Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Age is UtcNow minus Created, both in UTC, so local clock offset changes do not
			/// affect it.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			public CacheRec(string cacheKey, ImLinkOverflowLog rec) {
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public override string ToString() {
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}

		// --- SQL field name constants 

		public static class SqlFieldNames {
			/// <summary>
			/// Each name is table-qualified, for example `im_link_overflow_log`.`id`, matching the
			/// qualified column list used in the Select where clauses.
			/// </summary>
			public static string Id { get { return $"{SqlTableName}.`id`"; } }
			public static string ServerName { get { return $"{SqlTableName}.`server_name`"; } }
			public static string Period { get { return $"{SqlTableName}.`period`"; } }
			public static string T { get { return $"{SqlTableName}.`t`"; } }
			public static string ListenOverflows { get { return $"{SqlTableName}.`listen_overflows`"; } }
			public static string ListenDrops { get { return $"{SqlTableName}.`listen_drops`"; } }
			public static string ListenOverflowsDelta { get { return $"{SqlTableName}.`listen_overflows_delta`"; } }
			public static string ListenDropsDelta { get { return $"{SqlTableName}.`listen_drops_delta`"; } }
		}

		public static string SqlTableName { get { return "`im_link_overflow_log`"; } }


		/// <summary>
		/// The Description strings are the text written to and read from the period column.
		/// </summary>
		public enum EPeriod {

			[Description("min1")]
			min1,

			[Description("min10")]
			min10,

			[Description("hour")]
			hour,

			[Description("day")]
			day,

			[Description("week")]
			week,

			[Description("month")]
			month,

			[Description("year")]
			year
		}
	}
}
