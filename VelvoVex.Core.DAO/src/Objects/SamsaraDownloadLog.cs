/*
 * Maps rows of the samsara_download_log MySQL table to SamsaraDownloadLog objects and back. Each
 * download is tagged with an EDownloadType that is stored as text. Reads select a fixed column
 * list and rebuild objects by ordinal in PopRec, while SqlAtt builds insert and update text from
 * the SqlNameAttribute markings. The download_type column is bound to the string property
 * _downloadType, which converts to and from the DownloadType enum, so code works with the enum
 * while the row holds text. A static cache keyed "PK_<id>", registered with AutoCache, can serve
 * Select by id and be filled by SelectList.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	
	[SqlNameAttribute("samsara_download_log", false, true, false, false, false)]
	public class SamsaraDownloadLog : IDbCrud
	{
		/// <summary>
		/// PopRec reads these columns by position, from id at 0 to download_type at 7, and the
		/// inline list in SelectList_WithJoin must stay in the same order.
		/// </summary>
		private const string SelectFieldList = "SELECT `samsara_download_log`.`id`, `samsara_download_log`.`samsara_comp_id`, `samsara_download_log`.`samsara_comp_log_id`, `samsara_download_log`.`comp_code`, `samsara_download_log`.`t`, `samsara_download_log`.`download_id`, `samsara_download_log`.`download_t`, `samsara_download_log`.`download_type` FROM `samsara_download_log`";

		[SqlNameAttribute("id", true, true, false, false, true)] public int Id { get; private set; }

		[SqlNameAttribute("samsara_comp_id", false, true, false, false, false)] public int SamsaraCompId { get; set; }

		[SqlNameAttribute("samsara_comp_log_id", false, true, false, false, false)] public int SamsaraCompLogId { get; set; }

		[SqlNameAttribute("comp_code", false, true, false, false, false)] public string CompCode { get; set; }

		/// <summary>
		/// Not set by the public constructor, so a new record keeps DateTime's default here until
		/// it is read back.
		/// </summary>
		[SqlNameAttribute("t", false, true, false, true, false)] public DateTime T { get; set; }

		[SqlNameAttribute("download_id", false, true, false, false, false)] public string DownloadId { get; set; }

		[SqlNameAttribute("download_t", false, true, false, false, false)] public DateTime DownloadT { get; set; }

		/// <summary>
		/// This string property carries the download_type column's attribute, while DownloadType
		/// carries none; the getter yields the enum's Description, "driver" or "vu".
		/// </summary>
		[SqlNameAttribute("download_type", false, true, false, false, false)]
		public string _downloadType
		{
			get { return DownloadType.GetEnumDescription(); }
			// Column text is converted back to the enum through EnumExtension.Parse with the
			// EDownloadType type.
			set { DownloadType = (EDownloadType) EnumExtension.Parse(typeof(EDownloadType), value); }
		}

		/// <summary>
		/// The Description on each member is the text _downloadType returns, so changing it changes
		/// the column text this property produces.
		/// </summary>
		public enum EDownloadType
		{
			[Description("driver")] driver,
			[Description("vu")] vu
		}

		/// <summary>
		/// The column value reaches this property only through _downloadType.
		/// </summary>
		public EDownloadType DownloadType { get; set; }



		
		[DebuggerStepThrough] public string ToString_PrimaryKey() { return string.Format("[PK Id='{0}' ]", Id); }

		[DebuggerStepThrough] public override string ToString() { return string.Format("[SamsaraDownloadLog Id='{0}' SamsaraCompId='{1}' SamsaraCompLogId='{2}' CompCode='{3}' DownloadId='{4}' DownloadT='{5}' DownloadType='{6}' ]", Id, SamsaraCompId, SamsaraCompLogId, CompCode, DownloadId, DownloadT.MyDt(), DownloadType); }

		/// <summary>
		/// Sets DownloadType from the enum directly; Id and T keep their defaults until Insert and
		/// a later read.
		/// </summary>
		[DebuggerStepThrough] public SamsaraDownloadLog(int samsaraCompId, int samsaraCompLogId, string compCode, string downloadId, DateTime downloadT, EDownloadType downloadType)
		{
			SamsaraCompId = samsaraCompId;
			SamsaraCompLogId = samsaraCompLogId;
			CompCode = compCode;
			DownloadId = downloadId;
			DownloadT = downloadT;
			DownloadType = downloadType;
		}

		/// <summary>
		/// Used only by PopRec. The raw column text is assigned to _downloadType so that it is
		/// parsed into DownloadType while the object is built.
		/// </summary>
		[DebuggerStepThrough] private SamsaraDownloadLog(int id, int samsaraCompId, int samsaraCompLogId, string compCode, DateTime t, string? downloadId, DateTime downloadT, string downloadType)
		{
			Id = id;
			SamsaraCompId = samsaraCompId;
			SamsaraCompLogId = samsaraCompLogId;
			CompCode = compCode;
			T = t;
			DownloadId = downloadId;
			DownloadT = downloadT;
			_downloadType = downloadType;
		}
		
		
		
		/// <summary>
		/// The UPDATE text comes from SqlAtt and the attributed properties, including
		/// _downloadType; it is executed, then returned.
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
			// Taken after ExecNon so the id belongs to the row this call inserted.
			Id = (int)sql.LastInsertID;
			return query;
		}

		[DebuggerStepThrough] public static SamsaraDownloadLog? Select(Data.DataClients.Interface.ISql sql, int id, bool useCache = false)
		{
			// A cached hit returns at once. A miss re-enters with useCache false and caches the
			// result even when it is null, and a cached null leads the next cached call back to
			// the database.
			if(useCache) {
				// See if it's in the cache
				var cacheKey = $"PK_{id}";
				// For id 7 the key is "PK_7", matching the keys SelectList_Int writes.
				SamsaraDownloadLog? foundRec = _cache.Get(cacheKey);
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
			string query = $"{SelectFieldList} WHERE `samsara_download_log`.`id` = {sql.Esc(id)}";
			using(Data.DataClients.Interface.IRtMySqlDataReader r = sql.Exec(query)) {
				// If we found it
				if(r.Read()) {
					// Only the first row read is returned.
					return PopRec(r);
				}
				
				// Nope
				return null;
			}
		}

		/// <summary>
		/// where goes after WHERE verbatim; null or empty selects the whole table.
		/// </summary>
		[DebuggerStepThrough] public static List<SamsaraDownloadLog> SelectList(Data.DataClients.Interface.ISql sql, string where = null, bool addResultToCache = false)
		{
			// Build the query
			string query = SelectFieldList;
			if(!string.IsNullOrEmpty(@where))
				query += $" WHERE {@where}";
			
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		/// <summary>
		/// join follows JOIN verbatim, and since only this table's eight columns are selected,
		/// PopRec's positions still line up.
		/// </summary>
		[DebuggerStepThrough] public static List<SamsaraDownloadLog> SelectList_WithJoin(Data.DataClients.Interface.ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// Build the query
			string query = $"SELECT `samsara_download_log`.`id`, `samsara_download_log`.`samsara_comp_id`, `samsara_download_log`.`samsara_comp_log_id`, `samsara_download_log`.`comp_code`, `samsara_download_log`.`t`, `samsara_download_log`.`download_id`, `samsara_download_log`.`download_t`, `samsara_download_log`.`download_type` FROM `samsara_download_log` JOIN {join}";
			if(!string.IsNullOrEmpty(@where))
				query += $" WHERE {@where}";
			
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		private static List<SamsaraDownloadLog> SelectList_Int(Data.DataClients.Interface.ISql sql, string query, bool addResultToCache)
		{
			// Get the datareader
			List<SamsaraDownloadLog> items = new List<SamsaraDownloadLog>();
			using(Data.DataClients.Interface.IRtMySqlDataReader r = sql.Exec(query)) {

				// Loop through all available rows
				while(r.Read()) {
					// Populate and add the object to the list
					items.Add(PopRec(r));
				}
			}
			
			// Caching a row replaces any older entry with the same id and restarts its age.
			if(addResultToCache) {
				// Add the item to the cache as well
				foreach(SamsaraDownloadLog rec in items) {
					var cacheKey = $"PK_{rec.Id}";
					_cache.Set(cacheKey, rec);
				}
			}

			// And return the list
			return items;
		}

		private static SamsaraDownloadLog PopRec(Data.DataClients.Interface.IRtMySqlDataReader r)
		{
			// Column 7 is read as text and handed on for enum parsing.
			return new SamsaraDownloadLog(r.GetInt32(0), r.GetInt32(1), r.GetInt32(2), r.GetString(3), r.GetDateTime(4), r.GetString(5), r.GetDateTime(6), r.GetString(7));
		}

		[DebuggerStepThrough] public static void BulkInsert(Data.DataClients.Interface.ISql sql, IEnumerable<SamsaraDownloadLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			// Returns without running any SQL for null or empty input.
			if(items == null || items.Count() == 0)
				return;
			
			// Loop through the items
			var statement = new System.Text.StringBuilder();
			// The statement is flushed once it passes 1,047,552 characters (1024 * 1023), and the
			// next row then starts a new header. With 400-character rows, about 2,619 rows go into
			// each statement, and any remainder runs after the loop.
			foreach(SamsaraDownloadLog rec in items) {
				
				// If it's the first row, do the insert header
				if(statement.Length == 0) {
					// The header comes from the first record of each batch, with includePrimaryKey
					// and insertOption passed through.
					statement.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				} else {
					// Later rows in the same batch are comma-separated after the header.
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
		public static string SqlTableName => "`samsara_download_log`";

		/// <summary>
		/// Qualified column names for composing where and join text for the select methods.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id => $"{SqlTableName}.`id`";
			public static string SamsaraCompId => $"{SqlTableName}.`samsara_comp_id`";
			public static string SamsaraCompLogId => $"{SqlTableName}.`samsara_comp_log_id`";
			public static string CompCode => $"{SqlTableName}.`comp_code`";
			public static string T => $"{SqlTableName}.`t`";
			public static string DownloadId => $"{SqlTableName}.`download_id`";
			public static string DownloadT => $"{SqlTableName}.`download_t`";
			public static string DownloadType => $"{SqlTableName}.`download_type`";
		}
		#endregion
		
		#region Cache Stuff
		/// <summary>
		/// One cache per class, shared by all callers.
		/// </summary>
		private static readonly Cache _cache = new Cache();
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			/// <summary>
			/// The age limit comes from AutoCache at registration.
			/// </summary>
			public Cache()
			{
				// Now register this cache
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			/// <summary>
			/// Snapshot taken under the lock; it may include nulls left by expired keys.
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
			public string CacheTableName => "samsara_download_log";

			/// <summary>
			/// Empties every key, so later cached selects go back to the database.
			/// </summary>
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
			/// Returns null for an unknown key, for a key already emptied, or for an entry at or
			/// past MaxCacheAge.
			/// </summary>
			public SamsaraDownloadLog? Get(string cacheKey)
			{
				lock(_items) {
					// Make sure it exists
					if(!_items.ContainsKey(cacheKey))
						return null;
				
					// Grab it
					CacheRec rec = _items[cacheKey];
					// Expired keys keep their slot holding null, as set further down, and this
					// check handles them.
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
			/// Adding or replacing both map the key to a new record whose Created time is now.
			/// </summary>
			public void Set(string cacheKey, SamsaraDownloadLog rec)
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
			public SamsaraDownloadLog Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }

			/// <summary>
			/// Uses UTC against Created; an entry made at 12:00:00 UTC with a 2-minute limit is
			/// served until just before 12:02:00.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - Created;

			public CacheRec(string cacheKey, SamsaraDownloadLog rec)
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
