/*
 * Maps rows of the samsara_company_log MySQL table to SamsaraCompanyLog objects and back. Reads
 * build SQL from a fixed column list and turn each reader row into an object through PopRec, whose
 * ordinals follow that list. Writes pass the object to SqlAtt, which builds INSERT and UPDATE text
 * from the SqlNameAttribute markings on the class and its properties. Select by id can go through
 * a static per-class cache keyed "PK_<id>". SelectList can also fill that cache, and its entries
 * expire after an age AutoCache hands back when the cache registers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	
	[SqlNameAttribute("samsara_company_log", false, true, false, false, false)]
	public class SamsaraCompanyLog : IDbCrud
	{
		/// <summary>
		/// Column order here is what PopRec reads by ordinal: id is 0, samsara_comp_id is 1, and so
		/// on up to last_vu_download_count at 7. SelectList_WithJoin repeats the same list inline,
		/// so the two must change together.
		/// </summary>
		private const string SelectFieldList = "SELECT `samsara_company_log`.`id`, `samsara_company_log`.`samsara_comp_id`, `samsara_company_log`.`comp_code`, `samsara_company_log`.`t`, `samsara_company_log`.`in_error`, `samsara_company_log`.`last_error`, `samsara_company_log`.`last_driver_download_count`, `samsara_company_log`.`last_vu_download_count` FROM `samsara_company_log`";

		/// <summary>
		/// The private setter means Id is filled only by the row constructor on reads and by Insert
		/// from the last insert id.
		/// </summary>
		[SqlNameAttribute("id", true, true, false, false, true)] public int Id { get; private set; }

		[SqlNameAttribute("samsara_comp_id", false, true, false, false, false)] public int SamsaraCompId { get; set; }

		[SqlNameAttribute("comp_code", false, true, false, false, false)] public string CompCode { get; set; }

		/// <summary>
		/// The public constructor does not set T, so a new object holds DateTime's default here
		/// until it is read back from the database.
		/// </summary>
		[SqlNameAttribute("t", false, true, false, true, false)] public DateTime T { get; set; }

		[SqlNameAttribute("in_error", false, true, false, false, false)] public bool InError { get; set; }

		[SqlNameAttribute("last_error", false, true, false, false, false)] public string LastError { get; set; }

		[SqlNameAttribute("last_driver_download_count", false, true, false, false, false)] public int LastDriverDownloadCount { get; set; }

		[SqlNameAttribute("last_vu_download_count", false, true, false, false, false)] public int LastVuDownloadCount { get; set; }



		
		[DebuggerStepThrough] public string ToString_PrimaryKey() { return string.Format("[PK Id='{0}' ]", Id); }

		[DebuggerStepThrough] public override string ToString() { return string.Format("[SamsaraCompanyLog Id='{0}' SamsaraCompId='{1}' CompCode='{2}' InError='{3}' LastError='{4}' LastDriverDownloadCount='{5}' LastVuDownloadCount='{6}' ]", Id, SamsaraCompId, CompCode, InError, LastError, LastDriverDownloadCount, LastVuDownloadCount); }

		/// <summary>
		/// Builds a record for insertion, with Id and T left at their defaults; Id gets a value
		/// only after Insert runs.
		/// </summary>
		[DebuggerStepThrough] public SamsaraCompanyLog(int samsaraCompId, string compCode, bool inError, string lastError, int lastDriverDownloadCount, int lastVuDownloadCount)
		{
			SamsaraCompId = samsaraCompId;
			CompCode = compCode;
			InError = inError;
			LastError = lastError;
			LastDriverDownloadCount = lastDriverDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
		}

		/// <summary>
		/// Called only by PopRec to rebuild a database row, which is why it also takes Id and T.
		/// </summary>
		[DebuggerStepThrough] private SamsaraCompanyLog(int id, int samsaraCompId, string compCode, DateTime t, bool inError, string? lastError, int lastDriverDownloadCount, int lastVuDownloadCount)
		{
			Id = id;
			SamsaraCompId = samsaraCompId;
			CompCode = compCode;
			T = t;
			InError = inError;
			LastError = lastError;
			LastDriverDownloadCount = lastDriverDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
		}
		
		
		
		/// <summary>
		/// SqlAtt builds the UPDATE text from this object's attributed properties; the text is
		/// executed and then returned to the caller.
		/// </summary>
		[DebuggerStepThrough] public string Update(Data.DataClients.Interface.ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough] public string Insert(Data.DataClients.Interface.ISql sql) { return Insert(sql, SqlAtt.EInsertOption.insert); }

		[DebuggerStepThrough] public string Insert(Data.DataClients.Interface.ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// Read after ExecNon so that LastInsertID refers to the insert just executed.
			Id = (int)sql.LastInsertID;
			return query;
		}

		[DebuggerStepThrough] public static SamsaraCompanyLog? Select(Data.DataClients.Interface.ISql sql, int id, bool useCache = false)
		{
			// With the cache on, a hit is returned at once. On a miss the method calls itself with
			// useCache false and stores whatever comes back, null included. A stored null comes
			// back from Get as null, so a later cached call for a missing id queries the database
			// again.
			if(useCache) {
				// See if it's in the cache
				var cacheKey = $"PK_{id}";
				// For id 42 the key is "PK_42", the same form SelectList_Int uses, so entries
				// filled by either path serve the other.
				SamsaraCompanyLog? foundRec = _cache.Get(cacheKey);
				if(foundRec != null) {
					return foundRec;
				}
				
				// It's not in the cache.  Now call the non cache search
				foundRec = Select(sql, id, useCache: false);
				
				// And add it to the cache
				_cache.Set(cacheKey, foundRec);
				
				return foundRec;
			}
			
			// Not checking the cache.  See if it's in the database
			string query = $"{SelectFieldList} WHERE `samsara_company_log`.`id` = {sql.Esc(id)}";
			using(Data.DataClients.Interface.IRtMySqlDataReader r = sql.Exec(query)) {
				// If we found it
				if(r.Read()) {
					// Only the first row read is turned into an object.
					return PopRec(r);
				}
				
				// Nope
				return null;
			}
		}

		/// <summary>
		/// where is appended verbatim after WHERE, so it must be complete SQL, for example built
		/// from SqlFieldNames; null or empty returns every row.
		/// </summary>
		[DebuggerStepThrough] public static List<SamsaraCompanyLog> SelectList(Data.DataClients.Interface.ISql sql, string where = null, bool addResultToCache = false)
		{
			// Build the query
			string query = SelectFieldList;
			if(!string.IsNullOrEmpty(@where))
				query += $" WHERE {@where}";
			
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		/// <summary>
		/// join is placed verbatim after JOIN, with any ON clause it needs. Only this table's
		/// columns are selected, so PopRec's ordinals still hold.
		/// </summary>
		[DebuggerStepThrough] public static List<SamsaraCompanyLog> SelectList_WithJoin(Data.DataClients.Interface.ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// Build the query
			string query = $"SELECT `samsara_company_log`.`id`, `samsara_company_log`.`samsara_comp_id`, `samsara_company_log`.`comp_code`, `samsara_company_log`.`t`, `samsara_company_log`.`in_error`, `samsara_company_log`.`last_error`, `samsara_company_log`.`last_driver_download_count`, `samsara_company_log`.`last_vu_download_count` FROM `samsara_company_log` JOIN {join}";
			if(!string.IsNullOrEmpty(@where))
				query += $" WHERE {@where}";
			
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		private static List<SamsaraCompanyLog> SelectList_Int(Data.DataClients.Interface.ISql sql, string query, bool addResultToCache)
		{
			// Get the datareader
			List<SamsaraCompanyLog> items = new List<SamsaraCompanyLog>();
			using(Data.DataClients.Interface.IRtMySqlDataReader r = sql.Exec(query)) {

				// Loop through all available rows
				while(r.Read()) {
					// Populate and add the object to the list
					items.Add(PopRec(r));
				}
			}
			
			// Each returned row is cached under its own "PK_<id>" key, which replaces any entry
			// already there and restarts its age.
			if(addResultToCache) {
				// Add the item to the cache as well
				foreach(SamsaraCompanyLog rec in items) {
					var cacheKey = $"PK_{rec.Id}";
					_cache.Set(cacheKey, rec);
				}
			}

			// And return the list
			return items;
		}

		private static SamsaraCompanyLog PopRec(Data.DataClients.Interface.IRtMySqlDataReader r)
		{
			// Ordinals 0 to 7 follow SelectFieldList, and each column's type must suit the getter
			// used for it.
			return new SamsaraCompanyLog(r.GetInt32(0), r.GetInt32(1), r.GetString(2), r.GetDateTime(3), r.GetBoolean(4), r.GetString(5), r.GetInt32(6), r.GetInt32(7));
		}

		[DebuggerStepThrough] public static void BulkInsert(Data.DataClients.Interface.ISql sql, IEnumerable<SamsaraCompanyLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			// Null or empty input returns without touching the database.
			if(items == null || items.Count() == 0)
				return;
			
			// Loop through the items
			var statement = new System.Text.StringBuilder();
			// Rows are joined into multi-row statements. Once the text passes 1024 * 1023 =
			// 1,047,552 characters it is executed and cleared, so the next row sees Length 0 and
			// starts a new header. Rows of about 500 characters therefore flush roughly every
			// 2,096 rows, and any remainder runs after the loop.
			foreach(SamsaraCompanyLog rec in items) {
				
				// If it's the first row, do the insert header
				if(statement.Length == 0) {
					statement.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				} else {
					// Every row after the first in a batch follows a comma, after the header that
					// the first row wrote.
					statement.Append(", ");
				}

				// Add this row
				statement.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));
				
				// Are we close to 1MB?!
				if(statement.Length > 1024 * 1023) {
					// Execute it
					sql.ExecNon(statement);
					
					// Reset the string
					statement.Length = 0;
				}
			}
			
			// Is there anything left
			if(statement.Length > 0) {
				// Execute it
				sql.ExecNon(statement);
			}
		}

		#region SQL Helpers
		public static string SqlTableName => "`samsara_company_log`";

		/// <summary>
		/// Fully qualified, backquoted column names for building the where and join strings passed
		/// to SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id => $"{SqlTableName}.`id`";
			public static string SamsaraCompId => $"{SqlTableName}.`samsara_comp_id`";
			public static string CompCode => $"{SqlTableName}.`comp_code`";
			public static string T => $"{SqlTableName}.`t`";
			public static string InError => $"{SqlTableName}.`in_error`";
			public static string LastError => $"{SqlTableName}.`last_error`";
			public static string LastDriverDownloadCount => $"{SqlTableName}.`last_driver_download_count`";
			public static string LastVuDownloadCount => $"{SqlTableName}.`last_vu_download_count`";
		}
		#endregion
		
		#region Cache Stuff
		/// <summary>
		/// A single cache shared by all callers of this class, created with the class's static
		/// state.
		/// </summary>
		private static readonly Cache _cache = new Cache();
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			/// <summary>
			/// RegisterCache returns the maximum age an entry may reach before Get treats it as
			/// expired.
			/// </summary>
			public Cache()
			{
				// Now register this cache
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			/// <summary>
			/// Returns a copy made under the lock, so it can be enumerated while the cache changes;
			/// it can contain null values for expired keys.
			/// </summary>
			public IEnumerable<ICacheRec> Items {
				get
				{
					lock(_items) {
						List<ICacheRec> items = new List<ICacheRec>(_items.Count);
						foreach(CacheRec rec in _items.Values) {
							items.Add(rec);
						}

						return items;
					}
				}
			}
			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName => "samsara_company_log";

			public void Flush()
			{
				lock(_items) {
					_items.Clear();
				}
			}

			public int Count()
			{
				return _items.Count();
			}

			/// <summary>
			/// Returns null for an unknown key, for a key emptied by an earlier expiry, and for an
			/// entry that has reached MaxCacheAge.
			/// </summary>
			public SamsaraCompanyLog? Get(string cacheKey)
			{
				lock(_items) {
					// Make sure it exists
					if(!_items.ContainsKey(cacheKey))
						return null;
				
					// Grab it
					CacheRec rec = _items[cacheKey];
					// A key whose entry expired keeps its slot holding null, as set below, and
					// this check catches it.
					if(rec == null) {
						return null;
					}
				
					// Make sure it's not too old
					if(rec.Age < MaxCacheAge) {
						// It's good.  Just return it
						return rec.Item;
					}

					// Remove it from the cache
					_items[cacheKey] = null;
				
					// Return null
					return null;
				}
			}

			/// <summary>
			/// The CacheRec is built outside the lock. Adding and replacing both leave the key
			/// mapped to this new record, whose Created time restarts expiry.
			/// </summary>
			public void Set(string cacheKey, SamsaraCompanyLog rec)
			{
				CacheRec cacheRec = new CacheRec(cacheKey, rec);
				lock(_items) {
					if(!_items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, cacheRec);
					} else {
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
			public SamsaraCompanyLog Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }

			/// <summary>
			/// Measured in UTC against Created. With a MaxCacheAge of 5 minutes, an entry created
			/// at 10:00:00 UTC is served until just before 10:05:00.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - Created;

			public CacheRec(string cacheKey, SamsaraCompanyLog rec)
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
		#endregion	
	}
}
