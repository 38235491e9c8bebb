/*
 * Maps tg_api_keys rows to TgApiKeys objects and keeps a static in-process cache for this type.
 * The two Select overloads look up by id or by api_key; with useCache they check the cache first,
 * and on a miss they run the uncached query and store whatever it returns. SelectList and
 * SelectList_WithJoin build text on the shared SelectFieldList and hand it to SelectList_Int,
 * which turns rows into objects through PopRec and can add them to the cache under their id keys.
 * The cache registers itself with AutoCache when it is built and takes its MaxCacheAge from that
 * call; entries at or past that age are treated as misses. Insert, Update and BulkInsert follow
 * the same SqlAtt pattern as the other table objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;
using srt = global::VelvoVex.Data.DataClients.MySqlConnector;
namespace VelvoVex.Core.DAO.Objects
{
    [srt.SqlName("tg_api_keys")]
    public class TgApiKeys : IDbCrud
    {
        /// <summary>
        /// Every column is table-qualified, so the text still works when a JOIN brings in columns
        /// with the same names. The column order must match the reads in PopRec.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_api_keys`.`id`, `tg_api_keys`.`api_key`, `tg_api_keys`.`is_external`, `tg_api_keys`.`comp_code`, `tg_api_keys`.`application`, `tg_api_keys`.`created` FROM `tg_api_keys`";

        [srt.SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        /// <summary>
        /// These setters are public, unlike Id, so callers can change fields before calling Update.
        /// </summary>
        [srt.SqlName("api_key")]
        public string ApiKey { get; set; }

        [srt.SqlName("is_external")]
        public bool IsExternal { get; set; }

        [srt.SqlName("comp_code")]
        public string CompCode { get; set; }

        [srt.SqlName("application")]
        public string Application { get; set; }

        /// <summary>
        /// Marked ReadOnly and not taken by the public constructor, so a new object holds
        /// default(DateTime) here until it is read back from the table.
        /// </summary>
        [srt.SqlName("created", ReadOnly: true)]
        public DateTime Created { get; set; }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // Created is not included in this text.
            return $"[TgApiKeys Id='{Id}' ApiKey='{ApiKey}' IsExternal='{IsExternal}' CompCode='{CompCode}' Application='{Application}' ]";
        }

        /// <summary>
        /// Builds a record that is not yet stored. Id stays 0 until Insert sets it.
        /// </summary>
        [DebuggerStepThrough]
	    public TgApiKeys(string apiKey, bool isExternal, string compCode, string application)
	    {
            ApiKey = apiKey;
            IsExternal = isExternal;
            CompCode = compCode;
            Application = application;
        }

	    /// <summary>
	    /// Typically only used for popRec
	    /// </summary>
        [DebuggerStepThrough]
	    private TgApiKeys(int id, string apiKey, bool isExternal, string compCode, string application, DateTime created)
	    {
            Id = id;
            ApiKey = apiKey;
            IsExternal = isExternal;
            CompCode = compCode;
            Application = application;
            Created = created;
        }


        /// <summary>
	    /// Updates the DB with this record using primary or unique key as WHERE clause
	    /// </summary>
        [DebuggerStepThrough]
        public string Update(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            string query = srt.SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
	    /// Inserts the DB with this record filling any auto inc or timestamp fields
	    /// </summary>
        [DebuggerStepThrough]
        public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            return Insert(sql, srt.SqlAtt.EInsertOption.Error);
        }

        [DebuggerStepThrough]
	    public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql, srt.SqlAtt.EInsertOption insertOption)
        {
            // The primary key is left out of the statement so the database assigns it.
            string query = srt.SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption: insertOption);
            sql.ExecNon(query);
            // Stores the assigned key, cast to int, on this instance.
            Id = (int)sql.LastInsertID;
            return query;
        }


	    /// <see cref="Select(VelvoVex.Data.DataClients.Interface.ISql,string,bool)"/>
	    /// <returns>null if no record matched</returns>
        [DebuggerStepThrough]
        public static TgApiKeys Select(VelvoVex.Data.DataClients.Interface.ISql sql, int id, bool useCache = false)
        {
            // col: Id
            if (useCache) {
                // Id lookups use keys such as PK_42 for id 42. SelectList_Int writes the same key
                // format, so rows it caches also serve this lookup.
                string cacheKey = $"PK_{id}";
                TgApiKeys cacheRec = _cache.Get(cacheKey);
                // Get returns null on a miss, on a stale entry and on a stored null result alike,
                // so all three cases fall through to the database.
                if (cacheRec != null) {
                    return cacheRec;
                }
                cacheRec = Select(sql, id, useCache: false);
                // The result is stored even when no row matched. Get hands that null back, and
                // this method treats it as a miss, so a missing id is queried every time.
                _cache.Set(cacheKey, cacheRec);
                return cacheRec;
            }

            string where = "`tg_api_keys`.`id` = "+sql.Esc(id);
            string query = SelectFieldList + $" WHERE {where}";
            using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query)) {
                // Only the first row is read; id is the primary key.
                if (reader.Read()) {
                    return PopRec(reader);
                } else {
                    return null;
                }
            }
        }

	    /// <returns>null if no record matched</returns>
        [DebuggerStepThrough]
        public static TgApiKeys Select(VelvoVex.Data.DataClients.Interface.ISql sql, string apiKey, bool useCache = false)
        {
            // col: ApiKey
            if (useCache) {
                // Api key lookups use the UK0_ prefix. Only this method writes such keys, so rows
                // loaded through SelectList are not found here.
                string cacheKey = $"UK0_{apiKey}";
                TgApiKeys cacheRec = _cache.Get(cacheKey);
                if (cacheRec != null) {
                    return cacheRec;
                }
                cacheRec = Select(sql, apiKey, useCache: false);
                _cache.Set(cacheKey, cacheRec);
                return cacheRec;
            }

            string where = "`tg_api_keys`.`api_key` = "+sql.Esc(apiKey);
            string query = SelectFieldList + $" WHERE {where}";
            using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query)) {
                if (reader.Read()) {
                    // Only the first matching row is returned.
                    return PopRec(reader);
                } else {
                    return null;
                }
            }
        }


	    /// <param name="where">Don't include "WHERE" prefix</param>
	    /// <returns>Empty List if no matches found</returns>
        [DebuggerStepThrough]
	    public static List<TgApiKeys> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql, string where = null, bool addResultToCache = false)
        {
            // Null or empty where returns the whole table.
            string query = SelectFieldList;
            if (!string.IsNullOrEmpty(where)) {
                query += " WHERE "+ where;
            }
            return SelectList_Int(sql, query, addResultToCache);
        }

	    /// <param name="where">Don't include "WHERE" prefix</param>
	    /// <returns>Empty List if no matches found</returns>
        [DebuggerStepThrough]
	    public static List<TgApiKeys> SelectList_WithJoin(VelvoVex.Data.DataClients.Interface.ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
            // The join text is inserted as given, for example "other_table ON ..." gives "... FROM
            // `tg_api_keys` JOIN other_table ON ...". Only tg_api_keys columns are read back.
            query += $" JOIN {join}";
            if (!string.IsNullOrEmpty(where)) {
                query += " WHERE "+ where;
            }
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
	    /// Execute the query and add results to the cache.
	    /// </summary>
        private static List<TgApiKeys> SelectList_Int(VelvoVex.Data.DataClients.Interface.ISql sql, string query, bool addResultToCache)
        {
            List<TgApiKeys> items = new List<TgApiKeys>();

            using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query)) {
                while (reader.Read()) {
                    TgApiKeys rec = PopRec(reader);
                    items.Add(rec);
                }
            }

            // Each row is cached under its PK_ key. Any existing entry for that key is replaced,
            // which restarts its age.
            if (addResultToCache) {
                foreach (TgApiKeys item in items)
                {
                    string cacheKey = $"PK_{item.Id}";
                    _cache.Set(cacheKey, item);
                }
            }

            return items;
        }

        private static TgApiKeys PopRec(VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader r)
        {
            int colIx = 0;
            // Reads the six columns in SelectFieldList order. comp_code and application are read
            // with GetStringN, while api_key uses GetString.
            TgApiKeys rec = new TgApiKeys(r.GetInt32(colIx++), r.GetString(colIx++), r.GetBoolean(colIx++), r.GetStringN(colIx++), 
                        r.GetStringN(colIx++), r.GetDateTime(colIx++));
            return rec;
        }

        [DebuggerStepThrough]
	    public static void BulkInsert(VelvoVex.Data.DataClients.Interface.ISql sql, IEnumerable<TgApiKeys> items, bool includePrimaryKey = false, srt.SqlAtt.EInsertOption insertOption = srt.SqlAtt.EInsertOption.Error)
	    {
            // Same batching as the other table objects: a null or empty sequence sends nothing.
            if (items == null || items.Count() == 0) {
                return;
            }

	        StringBuilder sb = new StringBuilder();
            foreach (TgApiKeys item in items)
            {
	            if (sb.Length == 0) {
	                sb.Append(srt.SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
	            } else {
	                sb.Append(", ");
	            }
	            sb.Append(srt.SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The statement is sent once it passes SqlAtt.maxPacketSize less 1024, and the
                // next row starts a new INSERT header.
                if (sb.Length > SqlAtt.maxPacketSize - 1024) {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            } // foreach

            // Sends the final partial batch, if any.
            if (sb.Length > 0) {
                sql.ExecNon(sb);
            }
        } // BulkInsert

        /// <summary>
        /// A single static instance serves every caller in the process. Building it during type
        /// setup also registers it with AutoCache.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        
        /// <summary>
        /// Returns the table name wrapped in backquotes, in the same form SelectFieldList uses.
        /// </summary>
        public static string SqlTableName => "`tg_api_keys`";

    
		/// <summary>
		/// Maps cache key strings to timestamped entries. Items, Flush, Get and Set all lock on the
		/// dictionary before touching it.
		/// </summary>
		private class Cache : IAutoCache
		{
			readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // The registration call returns the maximum age that Get uses to decide whether an
                // entry is still fresh.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get {
                    lock (_items) {
                        // Copies the entries under the lock so callers can enumerate the list
                        // without holding it. Null values left behind by Get are copied as well.
                        List<ICacheRec> list = new List<ICacheRec>(_items.Count);
                        foreach (var c in _items.Values) {
                            list.Add(c);
                        }
                        return list;
                    }
                }
            }

            /// <summary>
            /// Maximum age of any item in the cache.
            /// </summary>
            public TimeSpan MaxCacheAge { get; set; }

            #region IAutoCache members

			public string CacheTableName => "tg_api_keys";

			public void Flush()
			{
				lock (_items) {
					// Removes every entry, for both PK_ and UK0_ keys.
					_items.Clear();
				}
			}

			public int Count()
			{
				return _items.Count();
			}

            /// <summary>
            /// Retrieves a value from the cache. Null is return on a cache miss.
            /// May also return null if the maximum cache item time is exceeded, in which case that item is nulled.
            /// </summary>
            public TgApiKeys Get(string cacheKey)
            {
                lock (_items) {
                    if (!_items.ContainsKey(cacheKey)) {
                        return null;
                    }
                    
                    CacheRec rec = _items[cacheKey];
                    // A null slot is one that Get marked as expired earlier.
                    if (rec == null) {
                        return null;
                    } 
                    // The age must be strictly below MaxCacheAge. For example, with a 5-minute
                    // limit a 6-minute-old entry fails this check.
                    if (rec.Age < MaxCacheAge) {
                        return rec.Item;
                    }

                    // The key stays in the dictionary with a null value; the next Set for that key
                    // overwrites it.
                    _items[cacheKey] = null; // Remove out-of-date item
                    return null;
                }
            }

            public void Set(string cacheKey, TgApiKeys rec)
            {
                // The timestamp is taken before the lock is acquired, so the entry's age starts
                // from when Set was called.
                CacheRec cacheRec = new CacheRec(cacheKey, rec);
                lock (_items) {
                    // Adds a new key, or otherwise replaces the existing entry and resets its
                    // timestamp.
                    if (!_items.ContainsKey(cacheKey)) {
                        _items.Add(cacheKey, cacheRec);
                        return;
                    }

                    _items[cacheKey] = cacheRec;
                }
            }

			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
            #endregion IAutoCache members
		} // Cache

        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public TgApiKeys Item { get; private set; }

            public object ItemAsObject => Item;

            public DateTime Created { get; private set; }

            /// <summary>
            /// Worked out from UtcNow on every read, so it keeps growing until the entry is
            /// replaced.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Created;

            public CacheRec(string cacheKey, TgApiKeys rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                // UTC is used to match the Age calculation.
                Created = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }
        }

	    /// <summary>
	    /// Inner class used to hold specific named SQL fields, useful for SQL joins etc.
	    /// Note these are generated in order of ColIx and not in Sql name order
	    /// </summary>
        public static class SqlFieldNames
        {
        /// <summary>Sql name: `id`</summary>
        public static string Id { get; } = "`tg_api_keys`.`id`";

        /// <summary>Sql name: `api_key`</summary>
        public static string ApiKey { get; } = "`tg_api_keys`.`api_key`";

        /// <summary>Sql name: `is_external`</summary>
        public static string IsExternal { get; } = "`tg_api_keys`.`is_external`";

        /// <summary>Sql name: `comp_code`</summary>
        public static string CompCode { get; } = "`tg_api_keys`.`comp_code`";

        /// <summary>Sql name: `application`</summary>
        public static string Application { get; } = "`tg_api_keys`.`application`";

        /// <summary>Sql name: `created`</summary>
        public static string Created { get; } = "`tg_api_keys`.`created`";

        }
} //Class

}
