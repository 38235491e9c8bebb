/*
 * Maps rows of the im_tgm_stats table to objects and back, with insert, update, lookup by id or by
 * the (parse_hour, parse_state) pair, list queries with an optional join, and batched bulk
 * inserts. All reads build their SELECT from the same column list and turn each row into an object
 * through PopRec, which reads columns by position. One private static cache is shared by every
 * caller in the process. The single-row selects use it only when useCache is true, and list
 * selects add to it only when addResultToCache is true. The cache registers itself with AutoCache
 * when it is created, and that call supplies the maximum age of its entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Hourly parsing statistics aggregated by parse state.
    /// </summary>
    [SqlName("im_tgm_stats")]
    public class ImTgmStats : IDbCrud
    {
        /// <summary>
        /// PopRec reads these columns by index 0 to 7 in this exact order, so adding or reordering
        /// a column means changing both places.
        /// </summary>
        private const string SelectFieldList =
            "SELECT `im_tgm_stats`.`id`, `im_tgm_stats`.`parse_hour`, `im_tgm_stats`.`parse_state`, `im_tgm_stats`.`parse_count`, `im_tgm_stats`.`parse_sum_seconds`, `im_tgm_stats`.`using_tasks`, `im_tgm_stats`.`created`, `im_tgm_stats`.`updated` FROM `im_tgm_stats`";

        #region --- object's properties declaration ---

        /// <summary>
        /// This field is mandatory part of table Primary Key
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("parse_hour")]
        public DateTime ParseHour { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("parse_state")]
        public string ParseState { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("parse_count")]
        public int ParseCount { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("parse_sum_seconds")]
        public decimal ParseSumSeconds { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("using_tasks")]
        public bool UsingTasks { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; set; }

        #endregion

        #region --- object's supporting functions ---

        /// <summary>
        /// Returns primary key in human readable form
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Returns full object description on one line
        /// </summary>
        public override string ToString()
        {
            return
                $"[ImTgmStats Id='{Id}' ParseHour='{ParseHour.MyDt()}' ParseState='{ParseState}' ParseCount='{ParseCount}' ParseSumSeconds='{ParseSumSeconds}' UsingTasks='{UsingTasks}' ]";
        }

        /// <summary>
        /// 'new object' constructor
        /// </summary>
        public ImTgmStats(DateTime parseHour, string parseState, int parseCount, decimal parseSumSeconds, bool usingTasks)
        {
            // Id stays 0 until Insert sets it, and Created and Updated keep their default values,
            // so an object built here is only ready for Insert.
            ParseHour = parseHour;
            ParseState = parseState;
            ParseCount = parseCount;
            ParseSumSeconds = parseSumSeconds;
            UsingTasks = usingTasks;
        }

        /// <summary>
        /// 'read from Db' constructor
        /// </summary>
        private ImTgmStats(int id, DateTime parseHour, string parseState, int parseCount, decimal parseSumSeconds, bool usingTasks, DateTime created, DateTime updated)
        {
            // Only PopRec calls this, passing the values in the order they appear in the column
            // list.
            Id = id;
            ParseHour = parseHour;
            ParseState = parseState;
            ParseCount = parseCount;
            ParseSumSeconds = parseSumSeconds;
            UsingTasks = usingTasks;
            Created = created;
            Updated = updated;
        }

        #endregion

        #region --- Insert, Update, Delete, Select ---

        /// <summary>
        /// Saves current object into the Db
        /// </summary>
        public string Update(ISql sql)
        {
            // The query text that was run is returned so the caller can log it.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Inserts current net object to the database
        /// </summary>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.TableDefault);
        }

        /// <summary>
        /// Inserts current net object to the database
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);

            // Id comes from the connection's last insert ID, read straight after the insert, so no
            // other statement may run on this ISql in between. The new record is not added to the
            // cache.
            Id = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Static, so one cache instance serves the whole process; it is created when the type is
        /// first used, and that also registers it with AutoCache.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// Selects record from table im_tgm_stats by a Primary Key
        /// </summary>
        public static ImTgmStats Select(ISql sql, int id, bool useCache = false)
        {
            // On a hit the cached object itself is returned, so every caller gets the same
            // reference and changing it changes what later callers see. On a miss the call repeats
            // without the cache and stores the result even when it is null; Get treats a null Item
            // as a miss, so ids that are not in the table are queried again on every call.
            if (useCache)
            {
                var cacheKey = $"PK_{id}";
                var fromCache = _cache.Get(cacheKey);
                if (fromCache != null)
                {
                    return fromCache;
                }

                var d = Select(sql, id);
                _cache.Set(cacheKey, d);
                return d;
            }

            const string selectFieldList =
                "SELECT `im_tgm_stats`.`id`, `im_tgm_stats`.`parse_hour`, `im_tgm_stats`.`parse_state`, `im_tgm_stats`.`parse_count`, `im_tgm_stats`.`parse_sum_seconds`, `im_tgm_stats`.`using_tasks`, `im_tgm_stats`.`created`, `im_tgm_stats`.`updated` FROM `im_tgm_stats`";
            var query = selectFieldList + " WHERE `im_tgm_stats`.`id` = " + sql.Esc(id);
            using (var r = sql.Exec(query))
            {
                // Only the first row is read; id is the primary key, so there is at most one.
                return r.Read() ? PopRec(r) : null;
            }
        }

        /// <summary>
        /// Selects record from table im_tgm_stats by a unique key
        /// </summary>
        public static ImTgmStats Select(ISql sql, DateTime parseHour, string parseState, bool useCache = false)
        {
            if (useCache)
            {
                // These unique-key entries are separate from the PK_ entries, so the same row can
                // be cached twice, and a later update to one copy leaves the other unchanged.
                var dtKey =
                    $"UK0_{parseHour.MyDt()}_{parseState}";
                var fromCache = _cache.Get(dtKey);
                if (fromCache != null)
                {
                    return fromCache;
                }

                var d = Select(sql, parseHour, parseState);
                _cache.Set(dtKey, d);
                return d;
            }

            const string selectFieldList =
                "SELECT `im_tgm_stats`.`id`, `im_tgm_stats`.`parse_hour`, `im_tgm_stats`.`parse_state`, `im_tgm_stats`.`parse_count`, `im_tgm_stats`.`parse_sum_seconds`, `im_tgm_stats`.`using_tasks`, `im_tgm_stats`.`created`, `im_tgm_stats`.`updated` FROM `im_tgm_stats`";
            // Both values go through sql.Esc, unlike the raw where text that SelectList accepts.
            var query = selectFieldList + " WHERE `im_tgm_stats`.`parse_hour` = " + sql.Esc(parseHour)
                + " AND `im_tgm_stats`.`parse_state` = " + sql.Esc(parseState);
            using (var r = sql.Exec(query))
            {
                return r.Read() ? PopRec(r) : null;
            }
        }

        /// <summary>
        /// Selects list of records from im_tgm_stats by a custom WHERE
        /// </summary>
        public static List<ImTgmStats> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            // The where text is appended as it is, so callers must escape any values themselves,
            // for example with sql.Esc and the names from SqlFieldNames.
            var query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Selects list of records from im_tgm_stats by a custom JOIN ... WHERE
        /// </summary>
        public static List<ImTgmStats> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The caller supplies the table and its ON condition, for example "other ON other.x =
            // `im_tgm_stats`.`id`"; only the im_tgm_stats columns are selected, so PopRec's
            // indexes still match.
            var query = SelectFieldList + " JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        private static List<ImTgmStats> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var ret = new List<ImTgmStats>();
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                {
                    ret.Add(PopRec(r));
                }
            }

            // Only PK_ keys are filled here, so later lookups by parse hour and state will not
            // find these rows in the cache.
            if (addResultToCache)
            {
                foreach (var item in ret)
                {
                    var cacheKey = $"PK_{item.Id}";
                    _cache.Set(cacheKey, item);
                }
            }

            return ret;
        }

        private static ImTgmStats PopRec(IRtMySqlDataReader r)
        {
            return new ImTgmStats(r.GetInt32(0), r.GetDateTime(1), r.GetString(2), r.GetInt32(3), r.GetDecimal(4), r.GetBoolean(5), r.GetDateTime(6), r.GetDateTime(7));
        }

        /// <summary>
        /// Bulk insert
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<ImTgmStats> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.TableDefault)
        {
            // Count() walks the sequence once before the loop walks it again, so a lazily built
            // sequence is evaluated twice.
            if (items == null || items.Count() == 0)
                return;

            var queryBuilder = new StringBuilder();
            foreach (var item in items)
            {
                // An empty builder means a new statement starts here, so the INSERT header is
                // written for the first item and again after every flush.
                if (queryBuilder.Length == 0)
                {
                    queryBuilder.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    queryBuilder.Append(", ");
                }

                queryBuilder.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // 1047552 is 1024 × 1023 characters, which is 1 MiB less 1 KiB. The check runs
                // after a row has been appended, so a statement can exceed the threshold by one
                // row before it is sent and the builder is cleared.
                if (queryBuilder.Length > 1047552)    // 1M is usually the limit
                {
                    sql.ExecNon(queryBuilder);
                    queryBuilder.Length = 0;    // clear content
                }
            }

            // Sends the rows left over after the last flush; this is skipped when the final row
            // triggered a flush and emptied the builder.
            if (queryBuilder.Length > 0)
            {
                sql.ExecNon(queryBuilder);
            }
        }

        /// <summary>
        /// Sql table name to query against
        /// </summary>
        public static string SqlTableName => "`im_tgm_stats`";

        #endregion

        #region --- related classes ---

        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // AutoCache decides the maximum age, and this object stays registered with it for
                // the life of the process.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    // A copy is built under the lock so callers can enumerate it without holding
                    // the lock; entries that Get has expired are null values and appear in the
                    // list as nulls.
                    lock (_items)
                    {
                        var list = new List<ICacheRec>(_items.Count);
                        foreach (var item in _items.Values)
                        {
                            list.Add(item);
                        }
                        return list;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName => "im_tgm_stats";

            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }

            public int Count()
            {
                // This runs without the lock and also counts expired keys whose value is now null.
                return _items.Count();
            }

            public ImTgmStats Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        return null;

                    var ci = _items[cacheKey];
                    if (ci == null)
                        return null;

                    // An entry is returned only while it is younger than MaxCacheAge; with a
                    // 5-minute limit, an entry set 6 minutes ago is replaced by null and the call
                    // returns null, while the key itself stays in the dictionary.
                    if (ci.Age < MaxCacheAge)
                        return ci.Item;

                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, ImTgmStats rec)
            {
                // The record is timestamped when it is created, so overwriting a key resets its
                // age.
                var ci = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, ci);
                        return;
                    }

                    _items[cacheKey] = ci;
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

            public ImTgmStats Item { get; private set; }

            public object ItemAsObject => Item;

            public DateTime Created { get; private set; }

            /// <summary>
            /// Both Created and the current time are taken from UtcNow, so a change to the local
            /// time zone does not shift the age.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Created;

            public CacheRec(string cacheKey, ImTgmStats rec)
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

        /// <summary>
        /// Quoted, table-qualified column names for building the where and join strings passed to
        /// SelectList and SelectList_WithJoin.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id => "`im_tgm_stats`.`id`";
            public static string ParseHour => "`im_tgm_stats`.`parse_hour`";
            public static string ParseState => "`im_tgm_stats`.`parse_state`";
            public static string ParseCount => "`im_tgm_stats`.`parse_count`";
            public static string ParseSumSeconds => "`im_tgm_stats`.`parse_sum_seconds`";
            public static string UsingTasks => "`im_tgm_stats`.`using_tasks`";
            public static string Created => "`im_tgm_stats`.`created`";
            public static string Updated => "`im_tgm_stats`.`updated`";
        }
    }
}
