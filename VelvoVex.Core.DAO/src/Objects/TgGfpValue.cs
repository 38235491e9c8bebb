/*
 * Maps rows of the tg_gfp_value table, keyed by band and start time, to objects and back. Reads go
 * through Select, SelectList or SelectList_WithJoin, which build SQL from SelectFieldList and turn
 * each reader row into an object with PopRec. Writes go through Insert, Update and BulkInsert,
 * which hand query building to SqlAtt. A static cache shared by Select and the list methods is
 * keyed by "PK_" plus band and formatted start time, and expires entries by age using a limit it
 * gets when it registers with AutoCache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {


	[SqlName("tg_gfp_value", false, true, false, false, false)]
	public class TgGfpValue : IDbCrud {
		// -------------------------------------
		#region Constructor/destructor/init/readonly


		private const string SelectFieldList = "SELECT `tg_gfp_value`.`gfp_band`, `tg_gfp_value`.`t_from`, `tg_gfp_value`.`gfp_value` FROM `tg_gfp_value`";

		/// <summary>
		/// The key properties have private setters, so an object's band and start time cannot
		/// change after construction; only GfpValue is settable.
		/// </summary>
		[DebuggerStepThrough]
		public TgGfpValue(byte gfpBand, DateTime tFrom, decimal gfpValue) {
			GfpBand = gfpBand;
			TFrom = tFrom;
			GfpValue = gfpValue;
		}


		#endregion
		// -------------------------------------
		#region Public properties set/get


		[SqlName("gfp_band", true, true, false, false, false)]
		public byte GfpBand { get; private set; }
	
		/// <summary>
		/// Together with GfpBand, this is the only property whose first SqlName flag is true; the
		/// pair is what ToString_PrimaryKey prints and what the cache key is built from.
		/// </summary>
		[SqlName("t_from", true, true, false, false, false)]
		public DateTime TFrom { get; private set; }
	
		[SqlName("gfp_value", false, true, false, false, false)]
		public decimal GfpValue { get; set; }
		
		#endregion
		// -------------------------------------
		#region Public methods


		[DebuggerStepThrough]
		public override string ToString() {
			return string.Format("[TgGfpValue GfpBand='{0}' TFrom='{1}' GfpValue='{2}' ]", GfpBand, TFrom.MyDate(), GfpValue);
		}

		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return string.Format("[PK GfpBand='{0}' TFrom='{1}' ]", GfpBand, TFrom.MyDate());
		}

		/// <summary>
		/// Builds the statement from the attributes via SqlAtt, executes it, and returns the
		/// executed query text.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql) {
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql) {
			return Insert(sql, SqlAtt.EInsertOption.Insert);
		}

		/// <summary>
		/// Passes true as the second GetInsertQuery argument, unlike TgGnss, which passes false and
		/// reads the generated id back; insertOption is forwarded unchanged.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			var query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}


		#endregion
		// -------------------------------------
		#region Public static methods


		[DebuggerStepThrough]
		public static TgGfpValue Select(ISql sql, byte gfpBand, DateTime tFrom, bool useCache = false) {
			// With useCache set, the cache is checked first. On a miss, the method calls itself
			// with useCache false and stores the result even when it is null. A stored null item
			// reads back as null from Get, so a key with no row is queried again on every call.
			if(useCache) {
				var key = string.Format("PK_{0}_{1}", gfpBand, tFrom.MyDate());
				var cRec = _cache.Get(key);
				if(cRec != null)
					return cRec;
				cRec = Select(sql, gfpBand, tFrom);
				_cache.Set(key, cRec);
				return cRec;
			}
			
			// Both values go through sql.Esc before concatenation; only the first row is read, and
			// any further matching rows are ignored.
			var query = SelectFieldList + " WHERE " + 
				"`tg_gfp_value`.`gfp_band` = " + sql.Esc(gfpBand) + " AND `tg_gfp_value`.`t_from` = " + sql.Esc(tFrom);
			using(var r = sql.Exec(query)) {
				if(r.Read())
					return PopRec(r);
				return null;
			}
		}	

		[DebuggerStepThrough]
		public static List<TgGfpValue> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
			var query = SelectFieldList;
			// where is raw SQL appended after WHERE; null or empty selects the whole table.
			if(!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}	

		[DebuggerStepThrough]
		public static List<TgGfpValue> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
			// join follows JOIN verbatim, while the selected columns stay the three of
			// tg_gfp_value, so the PopRec indexes remain valid.
			var query = SelectFieldList + " JOIN" + 
				" " + join;
			if(!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<TgGfpValue> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			var list = new List<TgGfpValue>();
			using(var r = sql.Exec(query)) {
				while(r.Read())
					list.Add(PopRec(r));
			}
			// Cache keys use the same format as Select, so rows loaded here are later found by
			// Select with useCache true; an existing entry for the same key is replaced.
			if(addResultToCache) 
				foreach(var itm in list) {
					var key = string.Format("PK_{0}_{1}", itm.GfpBand, itm.TFrom.MyDate());
					_cache.Set(key, itm);
				}
			return list;
		}

		private static TgGfpValue PopRec(IRtMySqlDataReader r) {
			return new TgGfpValue(r.GetByte(0), r.GetDateTime(1), r.GetDecimal(2));
		}


		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgGfpValue> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert) {
			// Null or empty input returns without touching the database.
			if(items == null || items.Count() == 0)
				return;

			var sb = new StringBuilder();
			foreach(var itm in items) {
				// The first row of each batch opens it with the INSERT header built from that
				// item; later rows are joined with commas into one multi-row statement.
				if(sb.Length == 0) 
					sb.Append(SqlAtt.GetInsertHeader(itm, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(itm, includePrimaryKey));

				// Once the builder passes this many characters, the batch is executed and the
				// builder cleared, so the next item starts a new header; a batch can therefore
				// exceed the limit by one row.
				const uint maxGrowth = 1047552;
				if(sb.Length > maxGrowth) {		// exec and start over
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the remaining rows, if any.
			if(sb.Length > 0)
				sql.ExecNon(sb);
		}


		#endregion
		// -------------------------------------
		#region Sql static names
		/// <summary>
		/// This class provides static access to table and field names.
		/// </summary>
		public static class SqlFieldNames {
			public static string GfpBand { get { return "`tg_gfp_value`.`gfp_band`"; } }
			public static string TFrom { get { return "`tg_gfp_value`.`t_from`"; } }
			public static string GfpValue { get { return "`tg_gfp_value`.`gfp_value`"; } }
		}

		/// <summary>
		/// Returns the SQL name of the table. Usable when specifying naked SQL calls with other Table.Fields
		/// </summary>
		public static string SqlTableName { get { return "`tg_gfp_value`"; } }
		#endregion
		// -------------------------------------
		#region Cache

		static readonly Cache _cache = new Cache();

		/// <summary>
		/// Entries are held in a dictionary guarded by a lock on that same dictionary; AutoCache
		/// sees them through Items, MaxCacheAge and Flush.
		/// </summary>
		private class Cache: IAutoCache {
			readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache() {
				// Registration happens when the static _cache field is initialized, and the
				// returned span becomes the expiry limit used by Get.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}


			public IEnumerable<ICacheRec> Items {
				get { 
					lock(_items) {
						// Returns a copy taken under the lock, so callers can enumerate while
						// other threads call Set; expired keys appear as null entries.
						var list = new List<ICacheRec>(_items.Count);
						foreach(var itm in _items.Values)
							list.Add(itm);
						return list;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName {
				get { return "tg_gfp_value"; }
			}

			public void Flush() {
				lock(_items) 
					_items.Clear();
			}

			public int Count() {
				return _items.Count();
			}
			
			public TgGfpValue Get(string cacheKey) {
				lock(_items) {
					if(!_items.ContainsKey(cacheKey))
						return null;
					var cRec = _items[cacheKey];
					if(cRec == null) 
						return null;
					// An entry younger than MaxCacheAge is returned. An older one is overwritten
					// with null instead of being removed, so the key stays in the dictionary and
					// Count still includes it.
					if(cRec.Age < MaxCacheAge) 
						return cRec.Item;
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, TgGfpValue rec) {
				// The record is created before the lock is taken, and its Created time starts the
				// age used for expiry.
				var cRec = new CacheRec(cacheKey, rec);
				lock(_items) {
					if(!_items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, cRec);
						return;
					}
					_items[cacheKey] = cRec;
				}
			}

			public override string ToString() {
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}

		private class CacheRec: ICacheRec {
			public CacheRec(string cacheKey, TgGfpValue rec) {
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public string CacheKey { get; private set; }
			public TgGfpValue Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Measured in UTC against Created, so time-zone or daylight-saving changes do not
			/// shift expiry.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			public override string ToString() {
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}
		
		#endregion
		// -------------------------------------
	}
}
