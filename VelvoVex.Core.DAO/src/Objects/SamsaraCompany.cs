using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

// https://developers.samsara.com/reference/hours-of-service

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// Tracks one company's sync runs. The setters are public so callers can change run counters
	/// and error state in place and then call Update.
	/// </summary>
	[SqlName("samsara_company")]
	public class SamsaraCompany : IDbCrud
	{
		/// <summary>	Gets the identifier. </summary>
		[SqlName("id", PrimaryKey: true, AutoIncrement: true)]
		public int Id { get; private set; }

		/// <summary>	Gets the comporate code. </summary>
		[SqlName("comp_code")]
		public string CompCode { get; set; }

		/// <summary>	Gets a value indicating whether this is live or sandbox. </summary>
		[SqlName("is_live")]
		public bool IsLive { get; set; }

		/// <summary>	Gets the API key last used for the company. </summary>
		[SqlName("api_key")]
		public string ApiKey { get; set; }

		/// <summary>	Gets the time of the last run. </summary>
		[SqlName("last_run")]
		public DateTime? LastRun { get; set; }   // last run time stamp

		/// <summary>	Gets the number of total runs. </summary>
		[SqlName("total_runs")]
		public int TotalRuns { get; set; }

		/// <summary>	Gets a value indicating whether the last run errored. </summary>
		[SqlName("in_error")]
		public bool InError { get; set; }

		/// <summary>	Gets the last error message if in error. </summary>
		[SqlName("last_error")]
		public string LastError { get; set; }

		/// <summary>	Gets the number of drivers last downloaded. </summary>
		[SqlName("last_driver_download_count")]
		public int LastDriverDownloadCount { get; set; }

		/// <summary>	Gets the number of VUs last downloaded. </summary>
		[SqlName("last_vu_download_count")]
		public int LastVuDownloadCount { get; set; }

		/// <summary>	Gets the time created. </summary>
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; set; }

		/// <summary>	Gets the time last updated. </summary>
		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; set; }

		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{Id}' ]";
		}

		public override string ToString()
		{
			return $"[SamsaraCompany Id='{Id}' CompCode='{CompCode}' IsLive='{IsLive}' ApiKey='{ApiKey}' LastRun='{LastRun.MyDt()}' TotalRuns='{TotalRuns}' InError='{InError}' LastError='{LastError}' LastDriverDownloadCount='{LastDriverDownloadCount}' LastVuDownloadCount='{LastVuDownloadCount}' ]";
		}

		/// <summary>
		/// Use this for new rows. Id, Created and Updated stay at their defaults until Insert sets
		/// Id or the row is selected.
		/// </summary>
		public SamsaraCompany(string compCode, bool isLive, string apiKey, DateTime? lastRun, int totalRuns, bool inError, string lastError, int lastDriverDownloadCount, int lastVuDownloadCount)
		{
			CompCode = compCode;
			IsLive = isLive;
			ApiKey = apiKey;
			LastRun = lastRun;
			TotalRuns = totalRuns;
			InError = inError;
			LastError = lastError;
			LastDriverDownloadCount = lastDriverDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
		}

		private SamsaraCompany(int id, string compCode, bool isLive, string apiKey, DateTime? lastRun, int totalRuns, bool inError, string lastError, int lastDriverDownloadCount, int lastVuDownloadCount, DateTime created, DateTime updated)
		{
			Id = id;
			CompCode = compCode;
			IsLive = isLive;
			ApiKey = apiKey;
			LastRun = lastRun;
			TotalRuns = totalRuns;
			InError = inError;
			LastError = lastError;
			LastDriverDownloadCount = lastDriverDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
			Created = created;
			Updated = updated;
		}

		/// <summary>	Update the 'this' item in the database. Returns the query. </summary>
		/// <param name="sql">	The SQL. </param>
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>	Insert the 'this' item into the database. Returns the query. </summary>
		/// <param name="sql">	The SQL.</param>
		/// <returns>	A string.</returns>
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.None);
		}

		/// <summary>	Insert the 'this' item into the database. Returns the query. </summary>
		/// <param name="sql">	The SQL.</param>
		/// <returns>	A string.</returns>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// Stores the generated key so Update and the cache key use the real id.
			Id = (int) sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// One static cache is shared by every caller of this type.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		/// <summary>	Select a single object specified by the primary key. Returns null is not found. </summary>
		/// <param name="sql">		The SQL. </param>
		/// <param name="id">	The id. </param>
		/// <returns>	SamsaraCompany </returns>
		public static SamsaraCompany Select(ISql sql, int id, bool useCache = false)
		{
			// On a miss, this does a plain select and stores the result. When no row exists it
			// stores null, and Get then returns that null Item as a miss, so an absent id queries
			// the database every time.
			if (useCache)
			{
				// For example, id 42 gives the key "PK_42". SelectList_Int must build keys the
				// same way.
				string cacheKey = $"PK_{id }";
				SamsaraCompany cacheRec = _cache.Get(cacheKey);
				if (cacheRec != null)
					return cacheRec;

				SamsaraCompany sqlSelectResult = Select(sql, id, false);
				_cache.Set(cacheKey, sqlSelectResult);
				return sqlSelectResult;
			}

			string query = SelectFieldList + " WHERE `samsara_company`.`id` = " + sql.Esc(id);
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				// Only the first row is read because id is the primary key.
				if (r.Read())
					return PopRec(r);
				return null;
			}
		}

		/// <summary>
		/// The column order must match the ordinals 0 to 11 in PopRec.
		/// </summary>
		const string SelectFieldList = "SELECT `samsara_company`.`id`, `samsara_company`.`comp_code`, `samsara_company`.`is_live`, `samsara_company`.`api_key`, `samsara_company`.`last_run`, `samsara_company`.`total_runs`, `samsara_company`.`in_error`, `samsara_company`.`last_error`, `samsara_company`.`last_driver_download_count`, `samsara_company`.`last_vu_download_count`, `samsara_company`.`created`, `samsara_company`.`updated` FROM `samsara_company`";

		/// <summary>	Select a list of SamsaraCompanyious objects. </summary>
		/// <param name="sql">		The SQL. </param>
		/// <param name="where">	(Optional) A filter for the WHERE portion of the sql query. </param>
		/// <returns>	System.Collections.Generic.List&lt;SamsaraCompany&gt; </returns>
		public static List<SamsaraCompany> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;
			if (!string.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			return SelectList_Int(sql, query, addResultToCache);
		}

		public static List<SamsaraCompany> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// This repeats SelectFieldList's columns and must stay in the same order for PopRec.
			// The join text goes right after JOIN, so the caller supplies the table and its ON
			// clause.
			string query = $"SELECT `samsara_company`.`id`, `samsara_company`.`comp_code`, `samsara_company`.`is_live`, `samsara_company`.`api_key`, `samsara_company`.`last_run`, `samsara_company`.`total_runs`, `samsara_company`.`in_error`, `samsara_company`.`last_error`, `samsara_company`.`last_driver_download_count`, `samsara_company`.`last_vu_download_count`, `samsara_company`.`created`, `samsara_company`.`updated` FROM `samsara_company` JOIN {join}";
			if (!string.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<SamsaraCompany> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<SamsaraCompany> result = new List<SamsaraCompany>();

			using (IRtMySqlDataReader r = sql.Exec(query.ToString()))
			{
				while (r.Read())
				{
					var rec = PopRec(r);
					result.Add(rec);
				}
			}

			// Each row is cached under its own PK_ key, so a later Select with useCache can be
			// served without a query.
			if (addResultToCache)  // add the result to the cache
			{
				foreach (var item in result)
				{
					string cacheKey = $"PK_{item.Id}";
					_cache.Set(cacheKey, item);
				}
			}

			return result;
		}

		private static SamsaraCompany PopRec(IRtMySqlDataReader r)
		{
			// Reads by ordinal. Only last_run is read as nullable.
			var rec = new SamsaraCompany(
					r.GetInt32(0) // id
					, r.GetString(1) // comp_code
					, r.GetBoolean(2) // is_live
					, r.GetString(3) // api_key
					, r.GetDateTimeN(4) // last_run
					, r.GetInt32(5) // total_runs
					, r.GetBoolean(6) // in_error
					, r.GetString(7) // last_error
					, r.GetInt32(8) // last_driver_download_count
					, r.GetInt32(9) // last_vu_download_count
					, r.GetDateTime(10) // created
					, r.GetDateTime(11) // updated
					);
			return rec;
		}

		/// <summary>
		/// Same batching as the other BulkInsert methods: one header per batch and a flush near 1
		/// MiB.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<SamsaraCompany> items, bool includePrimaryKey = false
			, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				if (sb.Length > 1047552) // under 1M (it's unclear what really the limit is)
				{
					sql.ExecNon(sb);
					sb.Length = 0;   // reset builder
				}
			}

			if (sb.Length > 0)
				sql.ExecNon(sb);
		}

		public static string SqlTableName
		{
			get { return "`samsara_company`"; }
		}

		/// <summary>
		/// Backquoted, table-qualified names for building where and join clauses. The trailing
		/// comments give each column's database type.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id // int(10) unsigned
			{
				get { return "`samsara_company`.`id`"; }
			}
			public static string CompCode // varchar(12)
			{
				get { return "`samsara_company`.`comp_code`"; }
			}
			public static string IsLive // tinyint(1)
			{
				get { return "`samsara_company`.`is_live`"; }
			}
			public static string ApiKey // varchar(32)
			{
				get { return "`samsara_company`.`api_key`"; }
			}
			public static string LastRun // datetime
			{
				get { return "`samsara_company`.`last_run`"; }
			}
			public static string TotalRuns // int(10) unsigned
			{
				get { return "`samsara_company`.`total_runs`"; }
			}
			public static string InError // tinyint(1)
			{
				get { return "`samsara_company`.`in_error`"; }
			}
			public static string LastError // text
			{
				get { return "`samsara_company`.`last_error`"; }
			}
			public static string LastDriverDownloadCount // int(10) unsigned
			{
				get { return "`samsara_company`.`last_driver_download_count`"; }
			}
			public static string LastVuDownloadCount // int(10) unsigned
			{
				get { return "`samsara_company`.`last_vu_download_count`"; }
			}
			public static string Created // datetime
			{
				get { return "`samsara_company`.`created`"; }
			}
			public static string Updated // datetime
			{
				get { return "`samsara_company`.`updated`"; }
			}
		}

		class Cache : IAutoCache
		{
			public Cache()
			{
				// The registration returns the maximum age that entries may reach.
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}

			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						// Returns a copy made under the lock, so callers can enumerate it while
						// other threads call Set or Flush.
						var result = new List<ICacheRec>(_items.Count);
                        foreach (var item in _items.Values)
                        {
							result.Add(item);
                        }
						return result;
                    }
				}
			}

			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName
			{
				get { return "samsara_company"; }
			}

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

			public SamsaraCompany Get(string cacheKey)
			{
				lock (_items)
				{
					if (_items.ContainsKey(cacheKey) == false)
						return null;

					CacheRec rec = _items[cacheKey];
					if (rec == null)
						return null;

					// Age is measured from when the entry was set, and reading it does not refresh
					// it. With a five-minute limit, an entry set at 10:00 is served until 10:05.
					if (rec.Age < MaxCacheAge)
						return rec.Item;

					// The key is kept but its value becomes null. A later Get returns null through
					// the null check, and a Set replaces it.
					_items[cacheKey] = null;  // too old, remove it
					return null;
				}
			}

			public void Set(string cacheKey, SamsaraCompany rec)
			{
				CacheRec c = new CacheRec(
					cacheKey, rec
					);

				lock (_items)
				{
					// Adds or replaces the entry. Replacing it restarts its age.
					if (_items.ContainsKey(cacheKey) == false)
					{
						_items.Add(cacheKey, c);
					}
					else
					{
						_items[cacheKey] = c;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}

		class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }

			public SamsaraCompany Item { get; private set; }

			public object ItemAsObject
			{
				get { return Item; }
			}

			public DateTime Created { get; private set; }

			public TimeSpan Age
			{
				// UtcNow keeps ages unaffected by local time changes such as daylight saving.
				get { return DateTime.UtcNow - Created; }
			}

			public CacheRec(
				string cacheKey, SamsaraCompany rec
				)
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
	}
}
