using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs3_profile_sum_latest", false, true, false, false, false)]
	public class Dcrs3ProfileSumLatest : IDbCrud
	{
		#region class Cache
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// MaxCacheAge comes from registering with AutoCache, which happens once, when the
				// static _cache field is first initialised.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						List<ICacheRec> result = new List<ICacheRec>(_items.Count);
						foreach (CacheRec item in _items.Values)
						{
							result.Add(item);
						}
						return result;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName => "dcrs3_profile_sum_latest";

			public void Flush()
			{
				lock (_items)
				{
					_items.Clear();
				}
			}

			public int Count()
			{
				return _items.Count();
			}

			public Dcrs3ProfileSumLatest Get(string cacheKey)
			{
				lock (_items)
				{
					// An expired entry is set to null rather than removed, so its key stays in the
					// dictionary and is still counted until a later Set overwrites it or Flush
					// clears it.
					if (!_items.ContainsKey(cacheKey)) return null;
					CacheRec rec = _items[cacheKey];
					if (rec == null) return null;

					// Age is measured from when the record was cached, not from when the row was
					// updated, so a cached row can be up to MaxCacheAge behind the table.
					if (rec.Age < MaxCacheAge)
					{
						return rec.Item;
					}
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, Dcrs3ProfileSumLatest rec)
			{
				// The timestamp is taken here, before the lock, so Age starts when Set is called.
				CacheRec cacheRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cacheRec);
					}
					else
					{
						_items[cacheKey] = cacheRec;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}

		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public Dcrs3ProfileSumLatest Item { get; private set; }
			public object ItemAsObject => Item;
			public DateTime Created { get; private set; }
			public TimeSpan Age => DateTime.UtcNow - Created;

			public CacheRec(string cacheKey, Dcrs3ProfileSumLatest rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public override string ToString()
			{
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}

		#endregion class Cache

		#region Db

		private static readonly Cache _cache = new Cache();
		const string SelectFieldList = "SELECT `dcrs3_profile_sum_latest`.`profile_id`, `dcrs3_profile_sum_latest`.`period`, `dcrs3_profile_sum_latest`.`comp_code`, `dcrs3_profile_sum_latest`.`t`, `dcrs3_profile_sum_latest`.`mem_count`, `dcrs3_profile_sum_latest`.`level_fre_dist`, `dcrs3_profile_sum_latest`.`level_up`, `dcrs3_profile_sum_latest`.`level_down`, `dcrs3_profile_sum_latest`.`created`, `dcrs3_profile_sum_latest`.`updated` FROM `dcrs3_profile_sum_latest`";

		#endregion

		[SqlName("period", true, true, false, false, false)]
		public string _period
		{
			// The description of the enum is what the table stores; the setter parses that text
			// back, so description and enum value must stay one to one.
			get { return Period.GetEnumDescription(); }
			set { Period = (EDcrs3SummaryPeriod)EnumExtension.Parse(typeof(EDcrs3SummaryPeriod), value); }
		}

		public EDcrs3SummaryPeriod Period { get; private set; }
		[SqlName("profile_id", true, true, false, false, false)]
		public int ProfileId { get; private set; }
		[SqlName("comp_code", true, true, false, false, false)]
		public string CompCode { get; private set; }
		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; set; }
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
		/// for users override to print value of primary key
		/// </summary>
		/// <returns></returns>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK ProfileId='{ProfileId}' Period='{Period}' CompCode='{CompCode}' ]";
		}

		/// <summary>
		/// For users override to print business key
		/// </summary>
		/// <returns></returns>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[Dcrs3ProfileSumLatest ProfileId='{ProfileId}' Period='{Period}' CompCode='{CompCode}' T='{T.MyDate()}' MemCount='{MemCount}' LevelFreDist='{LevelFreDist}' LevelUp='{LevelUp}' LevelDown='{LevelDown}' ]";
		}

		/// <summary>
		/// User constructor
		/// </summary>
		[DebuggerStepThrough]
		public Dcrs3ProfileSumLatest(int profileId, EDcrs3SummaryPeriod period, string compCode, DateTime t, int memCount, string levelFreDist, int levelUp, int levelDown)	//User
		{
			ProfileId = profileId;
			Period = period;
			CompCode = compCode;
			T = t;
			MemCount = memCount;
			LevelFreDist = levelFreDist;
			LevelUp = levelUp;
			LevelDown = levelDown;
		}

		/// <summary>
		/// Private machine constructor
		/// </summary>
		[DebuggerStepThrough]
		Dcrs3ProfileSumLatest(int profileId, string period, string compCode, DateTime t, int memCount, string levelFreDist, int levelUp, int levelDown, DateTime created, DateTime updated)	//Machine
		{
			ProfileId = profileId;
			// Assigning through _period parses the stored description into Period.
			_period = period;
			CompCode = compCode;
			T = t;
			MemCount = memCount;
			LevelFreDist = levelFreDist;
			LevelUp = levelUp;
			LevelDown = levelDown;
			Created = created;
			Updated = updated;
		}

		/// <summary>
		/// Update will ask the database to update itself, currently does not allow to update primary key. 
		/// </summary>
		/// <param name="sql"></param>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The key properties have private setters, so the row to update is always the one this
			// instance was read or created with.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Insert value into the database
		/// </summary>
		/// <param name="sql"></param>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Plain);
		}

		/// <summary>
		/// Insert value into the database with option
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="insertOption">includes Plain, InsertIfNot, replaceInto, onDuplicateKeyUpdate</param>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// For query that select a single row and return a single instance of Dcrs3ProfileSumLatest with the data
		/// Return null if no row is found.
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="profileId"></param>
		/// <param name="period"></param>
		/// <param name="compCode"></param>
		/// <param name="useCache">Use data cache</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static Dcrs3ProfileSumLatest Select(ISql sql, int profileId, EDcrs3SummaryPeriod period, string compCode, bool useCache = false)
		{
			if (useCache)
			{
				// The key uses the enum name of the period, not its stored description, and must
				// match the key built in SelectList_Int so rows cached by a list query serve this
				// lookup.
				string cacheKey = $"PK_{profileId}_{period}_{compCode}";
				Dcrs3ProfileSumLatest rec = _cache.Get(cacheKey);
				if (rec != null) return rec;
				// A missing row is cached as a null Item, and Get returns that null like a miss,
				// so lookups for absent rows always go back to the database.
				rec = Select(sql, profileId, period, compCode, false);
				_cache.Set(cacheKey, rec);
				return rec;
			}

			string query = SelectFieldList + " WHERE "
				+ "`dcrs3_profile_sum_latest`.`profile_id` = " + sql.Esc(profileId) + " AND "
				+ "`dcrs3_profile_sum_latest`.`period` = " + sql.Esc(period.GetEnumDescription()) + " AND "
				+ "`dcrs3_profile_sum_latest`.`comp_code` = " + sql.Esc(compCode)
			;
			using (var r = sql.Exec(query))
			{
				if (r.Read())
				{
					return PopRec(r);
				}
			}
			return null;
		}

		/// <summary>
		/// Select many rows and return many instances of Dcrs3ProfileSumLatest
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="where"></param>
		/// <param name="addResultToCache">Use data cache</param>
		[DebuggerStepThrough]
		public static List<Dcrs3ProfileSumLatest> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;
			// The where text is appended as given, with no escaping.
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + @where;
			return SelectList_Int(sql, query, addResultToCache);
		}
		/// <summary>
		/// Select many rows and return many instances of Dcrs3ProfileSumLatest
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="join"></param>
		/// <param name="where"></param>
		/// <param name="addResultToCache">Use data cache</param>
		[DebuggerStepThrough]
		public static List<Dcrs3ProfileSumLatest> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// This repeats SelectFieldList with a JOIN added, so both field lists must be changed
			// together.
			string query = "SELECT `dcrs3_profile_sum_latest`.`profile_id`, `dcrs3_profile_sum_latest`.`period`, `dcrs3_profile_sum_latest`.`comp_code`, `dcrs3_profile_sum_latest`.`t`, `dcrs3_profile_sum_latest`.`mem_count`, `dcrs3_profile_sum_latest`.`level_fre_dist`, `dcrs3_profile_sum_latest`.`level_up`, `dcrs3_profile_sum_latest`.`level_down`, `dcrs3_profile_sum_latest`.`created`, `dcrs3_profile_sum_latest`.`updated` FROM `dcrs3_profile_sum_latest` JOIN " + join;
			if (!string.IsNullOrEmpty(@where)) query += " WHERE " + @where;
			return SelectList_Int(sql, query, addResultToCache);
		}
		private static List<Dcrs3ProfileSumLatest> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var result = new List<Dcrs3ProfileSumLatest>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					result.Add(PopRec(r));
				}
			}
			if (addResultToCache)
			{
				foreach (var item in result)
				{
					// Same key format as Select, so a later Select with useCache finds these rows.
					string cacheKey = $"PK_{item.ProfileId}_{item.Period}_{item.CompCode}";
					_cache.Set(cacheKey, item);
				}
			}
			return result;
		}

		/// <summary>
		/// Populate the list with data from the reader
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
		private static Dcrs3ProfileSumLatest PopRec(IRtMySqlDataReader r)
		{
			// Column indexes follow the order of SelectFieldList and of the inline list in
			// SelectList_WithJoin; reordering either list without changing this breaks every read.
			Dcrs3ProfileSumLatest item = new Dcrs3ProfileSumLatest(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetDateTime(3), r.GetInt32(4), r.GetString(5), r.GetInt32(6), r.GetInt32(7), r.GetDateTime(8), r.GetDateTime(9));
			return item;
		}

		public static string SqlTableName => "`dcrs3_profile_sum_latest`";

		/// <summary>
		/// Insert many rows into database with one insert statement (more efficient)
		/// </summary>
		/// <param name="sql">The database sql item</param>
		/// <param name="items">Collection of type of item</param>
		/// <param name="includePrimaryKey"></param>
		/// <param name="insertOption">includes Plain, InsertIfNot, replaceInto, onDuplicateKeyUpdate</param>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProfileSumLatest> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Plain)
		{
			// Count() enumerates items once here, and the loop enumerates them again.
			if (items == null || items.Count() == 0) return;
			var query = new System.Text.StringBuilder();
			foreach (var item in items)
			{
				// An empty builder means a new statement is starting, so the insert header is
				// written before the first row of each batch.
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Send the query, if is longer then 1023kb (1024*1024 = 1048576)
				if (query.Length > 1047552)
				{
					sql.ExecNon(query);
					// Clearing the builder makes the next row start a fresh statement with its own
					// header.
					query.Length = 0;
				}
			}

			// Sends the rows left after the last full batch; nothing is sent when the last row
			// ended exactly on a flush.
			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}
		}

		/// <summary>
		/// This class contains a list of field names that can be use to create SELECT sql object
		/// </summary>
		public static class SqlFieldNames
		{
			public static string ProfileId => "`dcrs3_profile_sum_latest`.`profile_id`";
			public static string Period => "`dcrs3_profile_sum_latest`.`period`";
			public static string CompCode => "`dcrs3_profile_sum_latest`.`comp_code`";
			public static string T => "`dcrs3_profile_sum_latest`.`t`";
			public static string MemCount => "`dcrs3_profile_sum_latest`.`mem_count`";
			public static string LevelFreDist => "`dcrs3_profile_sum_latest`.`level_fre_dist`";
			public static string LevelUp => "`dcrs3_profile_sum_latest`.`level_up`";
			public static string LevelDown => "`dcrs3_profile_sum_latest`.`level_down`";
			public static string Created => "`dcrs3_profile_sum_latest`.`created`";
			public static string Updated => "`dcrs3_profile_sum_latest`.`updated`";
		}
	}
}
