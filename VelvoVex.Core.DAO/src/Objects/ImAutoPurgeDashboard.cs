/*
 * Maps rows of the im_auto_purge_dashboard table to objects and back: SqlAtt builds insert and
 * update SQL from this object, while the select methods build their own SELECT text from
 * SelectFieldList and turn each row into an object through PopRec, which reads columns by
 * position. Lookups by id or by db_host can go through a static in-memory cache that is registered
 * with AutoCache, which supplies its maximum age. On a cache miss, the uncached select runs and
 * its result is stored, even when that result is null. BulkInsert turns many objects into
 * multi-row INSERT statements and sends them in batches bounded by text length.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace VelvoVex.Core.DAO.Objects
{
#pragma warning disable CS1591
    [SqlName("im_auto_purge_dashboard")]
    public class ImAutoPurgeDashboard : IDbCrud // TBL: im_auto_purge_dashboard
    {
        // ====================================
        // Public Properties
        // ====================================
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        [SqlName("db_host")]
        public string DbHost { get; set; }

        [SqlName("all_table_count")]
        public int AllTableCount { get; set; }

        /// <summary>
        /// The four text and number columns from live_db_name to live_table_pass_count are
        /// nullable, so PopRec reads them with GetStringN and GetInt32N, while db_host and
        /// all_table_count are read with the non-null getters.
        /// </summary>
        [SqlName("live_db_name")]
        public string? LiveDbName { get; set; }

        [SqlName("live_table_name")]
        public string? LiveTableName { get; set; }

        [SqlName("live_table_id")]
        public int? LiveTableId { get; set; }

        [SqlName("live_table_no")]
        public int? LiveTableNo { get; set; }

        [SqlName("live_table_pass_no")]
        public int? LiveTablePassNo { get; set; }

        [SqlName("live_table_pass_count")]
        public int? LiveTablePassCount { get; set; }

        /// <summary>
        /// Created and Updated are filled only by the private constructor when a row is read, so an
        /// object built with the public constructor keeps default(DateTime) in both until it is
        /// selected again.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; set; }

        // ------------------------------------
        // Public Static Class Parts
        // ------------------------------------
        public static string SqlTableName { get { return "`im_auto_purge_dashboard`"; } }
        /// <summary>
        /// The column order here must match the positional indices 0 to 10 in PopRec.
        /// SelectList_WithJoin repeats the same list, so adding or moving a column means changing
        /// all three places.
        /// </summary>
        private const string SelectFieldList = "SELECT `im_auto_purge_dashboard`.`id`, `im_auto_purge_dashboard`.`db_host`, `im_auto_purge_dashboard`.`all_table_count`, `im_auto_purge_dashboard`.`live_db_name`, `im_auto_purge_dashboard`.`live_table_name`, `im_auto_purge_dashboard`.`live_table_id`, `im_auto_purge_dashboard`.`live_table_no`, `im_auto_purge_dashboard`.`live_table_pass_no`, `im_auto_purge_dashboard`.`live_table_pass_count`, `im_auto_purge_dashboard`.`created`, `im_auto_purge_dashboard`.`updated` FROM `im_auto_purge_dashboard`";
        /// <summary>
        /// These table-qualified, backtick-quoted names are meant for the where and join text
        /// passed to SelectList and SelectList_WithJoin, so a column such as id stays unambiguous
        /// when another table is joined.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return "`im_auto_purge_dashboard`.`id`"; } }
            public static string DbHost { get { return "`im_auto_purge_dashboard`.`db_host`"; } }
            public static string AllTableCount { get { return "`im_auto_purge_dashboard`.`all_table_count`"; } }
            public static string LiveDbName { get { return "`im_auto_purge_dashboard`.`live_db_name`"; } }
            public static string LiveTableName { get { return "`im_auto_purge_dashboard`.`live_table_name`"; } }
            public static string LiveTableId { get { return "`im_auto_purge_dashboard`.`live_table_id`"; } }
            public static string LiveTableNo { get { return "`im_auto_purge_dashboard`.`live_table_no`"; } }
            public static string LiveTablePassNo { get { return "`im_auto_purge_dashboard`.`live_table_pass_no`"; } }
            public static string LiveTablePassCount { get { return "`im_auto_purge_dashboard`.`live_table_pass_count`"; } }
            public static string Created { get { return "`im_auto_purge_dashboard`.`created`"; } } 
            public static string Updated { get { return "`im_auto_purge_dashboard`.`updated`"; } } 
        }
        /// <summary>
        /// One static cache serves the whole class across threads and holds entries under two key
        /// styles: "PK_{id}" from the id lookup and SelectList_Int, and "UK0_{dbHost}" from the
        /// db_host lookup.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
            /// <summary>
            /// AutoCache.RegisterCache hands this cache to the shared cache registry and returns
            /// the age after which Get treats an entry as stale.
            /// </summary>
            public Cache()
            { MaxCacheAge = AutoCache.RegisterCache(this); }

            /// <summary>
            /// Items copies the values into a new list while holding the lock, so a caller can walk
            /// the result while other threads keep calling Set or Flush.
            /// </summary>
            public IEnumerable<ICacheRec> Items { get { lock(_items){
                List<ICacheRec> lic = new List<ICacheRec>(_items.Count);
                foreach(CacheRec ci in _items.Values) { lic.Add(ci); }
                return lic;
            } } }
            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName { get { return "im_auto_purge_dashboard"; } }
            public void Flush() { lock (_items) { _items.Clear(); } }
            public int Count() { return _items.Count(); }

            /// <summary>
            /// Get returns null in three cases: the key is missing, the key holds a null marker, or
            /// the entry is stale. For example, with MaxCacheAge at 5 minutes, an entry set 6
            /// minutes ago returns null. A stored null record also comes back as null, so callers
            /// cannot tell it from a miss.
            /// </summary>
            public ImAutoPurgeDashboard? Get(string cacheKey) { lock(_items) {
                if(!_items.ContainsKey(cacheKey)) { return null; }
                var cacheRec = _items[cacheKey]; 
                if(cacheRec == null) { return null; }
                if(cacheRec.Age < MaxCacheAge) { return cacheRec.Item; }
                // Expiry keeps the key but replaces the entry with null, and later Gets return
                // null until Set stores a fresh entry.
                _items[cacheKey] = null!;
                return null;
            } }
            /// <summary>
            /// The entry is built before taking the lock, and its age counts from that moment.
            /// Setting a key again replaces the entry and so restarts its age.
            /// </summary>
            public void Set(string cacheKey, ImAutoPurgeDashboard? rec) { 
                var cacheRec = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey)) { _items.Add(cacheKey, cacheRec); }
                    else { _items[cacheKey] = cacheRec; }
                }
            }
            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }
        private class CacheRec : ICacheRec
        {
            public CacheRec(string cacheKey, ImAutoPurgeDashboard? rec)
            { CacheKey = cacheKey; Item = rec; Created = DateTime.UtcNow; }
            public string CacheKey {get;private set;}
            public ImAutoPurgeDashboard? Item { get; private set; }
            public object? ItemAsObject { get { return Item; } }
            public DateTime Created {get;private set;}
            /// <summary>
            /// Age uses UtcNow against a UtcNow creation time, so local clock zone shifts do not
            /// make entries look older or younger.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            public override string ToString()
            {
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }
        }
        // ====================================

        // ------------------------------------
        // Debug 
        // ------------------------------------
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }
        public override string ToString()
        {
            return $"[ImAutoPurgeDashboard Id='{Id}' DbHost='{DbHost}' AllTableCount='{AllTableCount}' LiveDbName='{LiveDbName}' LiveTableName='{LiveTableName}' LiveTableId='{LiveTableId}' LiveTableNo='{LiveTableNo}' LiveTablePassNo='{LiveTablePassNo}' LiveTablePassCount='{LiveTablePassCount}' ]";
        }
        // ------------------------------------

        // ------------------------------------
        // Public Constructors
        // ------------------------------------
        public ImAutoPurgeDashboard(string dbHost, int allTableCount, string? liveDbName, string? liveTableName, int? liveTableId, int? liveTableNo, int? liveTablePassNo, int? liveTablePassCount)
        {
            this.DbHost = dbHost;
            this.AllTableCount = allTableCount;
            this.LiveDbName = liveDbName;
            this.LiveTableName = liveTableName;
            this.LiveTableId = liveTableId;
            this.LiveTableNo = liveTableNo;
            this.LiveTablePassNo = liveTablePassNo;
            this.LiveTablePassCount = liveTablePassCount;
        }
        /// <summary>
        /// Only PopRec calls this constructor, passing the eleven columns in SelectFieldList order.
        /// </summary>
        private ImAutoPurgeDashboard(int id, string dbHost, int allTableCount, string? liveDbName, string? liveTableName, int? liveTableId, int? liveTableNo, int? liveTablePassNo, int? liveTablePassCount, DateTime created, DateTime updated)
        {
            this.Id = id;
            this.DbHost = dbHost;
            this.AllTableCount = allTableCount;
            this.LiveDbName = liveDbName;
            this.LiveTableName = liveTableName;
            this.LiveTableId = liveTableId;
            this.LiveTableNo = liveTableNo;
            this.LiveTablePassNo = liveTablePassNo;
            this.LiveTablePassCount = liveTablePassCount;
            this.Created = created;
            this.Updated = updated;
        }
        // ------------------------------------

        // ------------------------------------
        // Public Dao Execution Methods
        // ------------------------------------
        /// <summary>
        /// Attempt to perform a standard update on the database for this record.
        /// </summary>
        /// <returns>The sql query executed.</returns>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this)!;
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Attempt to perform a standard insert on the database for this record.
        /// </summary>
        /// <returns>The sql query executed.</returns>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        /// <summary>
        /// Attempt to perform a standard insert on the database for this record with some extra options applied.
        /// </summary>
        /// <param name="insertOption">Insert Option influences if the header uses INSERT, INSERT IGNORE or REPLACE INTO</param>
        /// <returns>The sql query executed.</returns>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The insert runs first, and Id is then taken from the connection's LastInsertID and
            // cast to int, so this object carries its new key after the call.
            string q = SqlAtt.GetInsertQuery(this, false, insertOption)!;
            sql.ExecNon(q);
            this.Id = (int)sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// With useCache, id 42 uses the key "PK_42". On a miss, the method calls itself with
        /// useCache false and caches the result. If no row exists, null is cached, and the next
        /// cached call queries the database again.
        /// </summary>
        public static ImAutoPurgeDashboard? Select(ISql sql, int id, bool useCache = false)
        {
            if (useCache)
            {
                string cacheKey = $"PK_{id}";
                var cached = _cache.Get(cacheKey);
                if (cached != null) { return cached; }
                cached = Select(sql, id, false);
                _cache.Set(cacheKey, cached);
                return cached;
            }
            string where = $"`im_auto_purge_dashboard`.`id` = " + sql.Esc(id);
            using (var r = sql.Exec(SelectFieldList + " WHERE " + where))
            {
                // Only the first row is read; the reader is disposed by the using block whether or
                // not a row was found.
                if (r.Read()) { return PopRec(r); }
            }
            return null;
        }
        /// <summary>
        /// With useCache, db_host "db1" uses the key "UK0_db1". A record found here is not also
        /// stored under its "PK_" key. If several rows share the host, only the first row the
        /// database returns is used.
        /// </summary>
        public static ImAutoPurgeDashboard? Select(ISql sql, string dbHost, bool useCache = false)
        {
            if (useCache)
            {
                string cacheKey = $"UK0_{dbHost}";
                var cached = _cache.Get(cacheKey);
                if (cached != null) { return cached; }
                cached = Select(sql, dbHost, false);
                _cache.Set(cacheKey, cached);
                return cached;
            }
            string where = $"`im_auto_purge_dashboard`.`db_host` = " + sql.Esc(dbHost);
            using (var r = sql.Exec(SelectFieldList + " WHERE " + where))
            {
                if (r.Read()) { return PopRec(r); }
            }
            return null;
        }

        /// <summary>
        /// The where text is appended as given after " WHERE ", so callers must escape any values
        /// themselves, for example with sql.Esc. A null or empty where selects every row.
        /// </summary>
        public static List<ImAutoPurgeDashboard> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
        {
            string q = SelectFieldList;
            if (!string.IsNullOrEmpty(where)) { q += " WHERE " + where; }
            return SelectList_Int(sql, q, addResultToCache);
        }
    
    
        /// <summary>
        /// The join text follows "JOIN " directly, so it must carry the joined table and its ON
        /// condition. Only this table's columns are selected, so a join that matches several rows
        /// per record returns duplicate objects.
        /// </summary>
        public static List<ImAutoPurgeDashboard> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
        {
            string q = "SELECT `im_auto_purge_dashboard`.`id`, `im_auto_purge_dashboard`.`db_host`, `im_auto_purge_dashboard`.`all_table_count`, `im_auto_purge_dashboard`.`live_db_name`, `im_auto_purge_dashboard`.`live_table_name`, `im_auto_purge_dashboard`.`live_table_id`, `im_auto_purge_dashboard`.`live_table_no`, `im_auto_purge_dashboard`.`live_table_pass_no`, `im_auto_purge_dashboard`.`live_table_pass_count`, `im_auto_purge_dashboard`.`created`, `im_auto_purge_dashboard`.`updated` FROM `im_auto_purge_dashboard` JOIN "+join;
            if (!string.IsNullOrEmpty(where)) { q += " WHERE " + where; }
            return SelectList_Int(sql, q, addResultToCache);
        }
    
        /// <summary>
        /// When addResultToCache is true, each loaded record is stored under its "PK_" key, which
        /// replaces older entries and restarts their age. db_host keys are left unchanged.
        /// </summary>
        private static List<ImAutoPurgeDashboard> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            List<ImAutoPurgeDashboard> l = new List<ImAutoPurgeDashboard>();
            using (var r = sql.Exec(query))
            {
                while(r.Read()) { l.Add(PopRec(r)); }
            }
            if (addResultToCache)
            {
                foreach (var rec in l) { _cache.Set($"PK_{rec.Id}", rec); }
            }
            return l;
        }

        /// <summary>
        /// The indices are fixed positions in SelectFieldList. db_host is read with GetString
        /// rather than the nullable getter.
        /// </summary>
        private static ImAutoPurgeDashboard PopRec(IRtMySqlDataReader r)
        {
            return new ImAutoPurgeDashboard(r.GetInt32(0), r.GetString(1), r.GetInt32(2), r.GetStringN(3), r.GetStringN(4), r.GetInt32N(5), r.GetInt32N(6), r.GetInt32N(7), r.GetInt32N(8), r.GetDateTime(9), r.GetDateTime(10));
        }

        /// <summary>
        /// Attempt to perform a bulk insert on the database for an IEnumberable collection of ImAutoPurgeDashboard records.
        /// </summary>
        /// <param name="items">An IEnumerable collection of ImAutoPurgeDashboard Objects.</param>
        /// <param name="includePrimaryKey">True will Include Primary Key Column Name(s) in query, False will not.</param>
        /// <param name="insertOption">Insert Option influences if the header uses INSERT, INSERT IGNORE or REPLACE INTO</param>
        public static void BulkInsert(ISql sql, IEnumerable<ImAutoPurgeDashboard> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // Count() walks the sequence once here and the foreach walks it again, so a lazily
            // built sequence is evaluated twice.
            if(items == null || items.Count() == 0) { return; }
            var sb = new StringBuilder();
            foreach(var item in items)
            {
                // A header is written only when the buffer is empty, which happens at the start
                // and again after each flushed batch. Every later row is joined with ", " into the
                // same statement.
                if(sb.Length == 0) { sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption)); }
                else { sb.Append(", "); }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The length check runs after a row is appended, so a statement can exceed 1047552
                // characters by one row before it is executed and the buffer cleared.
                if(sb.Length > 1047552) { sql.ExecNon(sb); sb.Length = 0; }
            }
            // Any rows still buffered after the loop, including a single batch that never reached
            // the threshold, are sent as one final statement.
            if(sb.Length > 0) { sql.ExecNon(sb); }
        }
    } // End of Class
#pragma warning restore CS1591
} // End of Namespace
