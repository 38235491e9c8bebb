/*
 * Maps rows of the rr_max_driver_data_log table to objects and back. PopRec builds instances from
 * reader rows in the column order of SelectFieldList, while Insert, Update and BulkInsert turn
 * instances into SQL through SqlAtt and run it on the given ISql. One static Cache, shared by
 * every caller of the class, holds records under keys of the form PK_{id}. Select reads and fills
 * it when useCache is set, and SelectList fills it when addResultToCache is set. Entries expire
 * after MaxCacheAge, which the cache gets when it registers with AutoCache. SqlFieldNames gives
 * table-qualified column names for building where clauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rr_max_driver_data_log")]
    public partial class RrMaxDriverDataLog : IDbCrud
    {
        /// <summary>
        /// Column order here fixes the ordinals 0 to 5 that PopRec reads, so adding or moving a
        /// column means changing PopRec and the copied list in SelectList_WithJoin as well.
        /// </summary>
        private const string SelectFieldList = "SELECT `rr_max_driver_data_log`.`id`, `rr_max_driver_data_log`.`image_rec_id`, `rr_max_driver_data_log`.`mem_code`, `rr_max_driver_data_log`.`date_passed`, `rr_max_driver_data_log`.`source`, `rr_max_driver_data_log`.`created` FROM `rr_max_driver_data_log`";
        /// <summary>
        /// Static, so a single cache instance, registered once in its constructor, serves the whole
        /// class.
        /// </summary>
        private static readonly Cache _cache = new ();

        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        [SqlName("image_rec_id")]
        public long ImageRecId { get; set; }

        [SqlName("mem_code")]
        public int MemCode { get; set; }

        [SqlName("date_passed")]
        public string DatePassed { get; set; }

        [SqlName("source")]
        public string Source { get; set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        public override string ToString()
        {
            return $"[RrMaxDriverDataLog Id='{Id}' ImageRecId='{ImageRecId}' MemCode='{MemCode}' DatePassed='{DatePassed}' Source='{Source}' ]";
        }

        /// <summary>
        /// Builds a record that is not stored yet: Id stays 0 until Insert sets it, and Created is
        /// not set here.
        /// </summary>
        public RrMaxDriverDataLog(long imageRecId, int memCode, string datePassed, string source)
        {
            ImageRecId = imageRecId;
            MemCode = memCode;
            DatePassed = datePassed;
            Source = source;
        }

        /// <summary>
        /// Used only by PopRec to rebuild a stored row, including Id, whose setter is private.
        /// </summary>
        private RrMaxDriverDataLog(int id, long imageRecId, int memCode, string datePassed, string source, DateTime created)
        {
            Id = id;
            ImageRecId = imageRecId;
            MemCode = memCode;
            DatePassed = datePassed;
            Source = source;
            Created = created;
        }

        public string Update(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }
        
        public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);

            sql.ExecNon(query);
            // Reads the key of the just-inserted row back into Id so the object carries its stored
            // key.
            Id = (int) sql.LastInsertID;

            return query;
        }

        public static RrMaxDriverDataLog? Select(VelvoVex.Data.DataClients.Interface.ISql sql, int id, bool useCache = false)
        {
            string cacheKey;
            RrMaxDriverDataLog? rec;
            
            // A cache hit returns the cached object itself, so changes a caller makes to it are
            // seen by later cache readers. A miss runs the uncached query and stores the result
            // even when it is null; because Get turns a stored null item into null, ids with no
            // row are queried again on every call.
            if (useCache)
            {
                // For id 42 the key is PK_42, the same form SelectList_Int uses, so list loads
                // with caching can serve later single lookups.
                cacheKey = $"PK_{id}";
                rec = _cache.Get(cacheKey);
                if (rec != null) return rec;                
                rec = Select(sql, id, false);
                
                _cache.Set(cacheKey, rec);
                return rec;
            }
            
            var query = SelectFieldList + $" WHERE `rr_max_driver_data_log`.`id` = " + sql.Esc(id);

            using var results = sql.Exec(query);
            // Only the first row is read; no row gives null.
            if (results.Read())
            {
                return PopRec(results);
            }

            return null;
        }

        public static List<RrMaxDriverDataLog> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql
            , string? where = null
            , bool addResultToCache = false)
        {
            var query = SelectFieldList;
            // where is appended verbatim after WHERE, so values in it must already be escaped by
            // the caller, as Select does with sql.Esc; null or empty selects every row.
            if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
            return SelectList_Int(sql, query, addResultToCache);
        }

        public static List<RrMaxDriverDataLog> SelectList_WithJoin(VelvoVex.Data.DataClients.Interface.ISql sql, string join
            , string? where = null
            , bool addResultToCache = false)
        {
            // The join text, including any ON condition, is appended verbatim after JOIN; only
            // this table's columns are selected so PopRec can read the rows.
            var query = $"SELECT `rr_max_driver_data_log`.`id`, `rr_max_driver_data_log`.`image_rec_id`, `rr_max_driver_data_log`.`mem_code`, `rr_max_driver_data_log`.`date_passed`, `rr_max_driver_data_log`.`source`, `rr_max_driver_data_log`.`created` FROM `rr_max_driver_data_log` JOIN {join}";
            if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
            return SelectList_Int(sql, query, addResultToCache);
        }

        private static List<RrMaxDriverDataLog> SelectList_Int(VelvoVex.Data.DataClients.Interface.ISql sql, string query, bool addResultToCache)
        {
            var list = new List<RrMaxDriverDataLog>();

            using (var results = sql.Exec(query))
            {
                while (results.Read())
                {
                    var rec = PopRec(results);
                    list.Add(rec);
                }
            }

            // Caching runs after the reader is disposed, and overwrites any entry with the same
            // key, which restarts its age.
            if (addResultToCache)
            {
                foreach (var rec in list)
                {
                    var cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey, rec);
                }
            }

            return list;
        }

        /// <summary>
        /// Reads by ordinal, so the query must list id, image_rec_id, mem_code, date_passed, source
        /// and created in that order.
        /// </summary>
        private static RrMaxDriverDataLog PopRec(VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader r)
        {
            return new RrMaxDriverDataLog(r.GetInt32(0)
                , r.GetInt64(1)
                , r.GetInt32(2)
                , r.GetString(3)
                , r.GetString(4)
                , r.GetDateTime(5)
                );
        }

        public static void BulkInsert(VelvoVex.Data.DataClients.Interface.ISql sql
            , IEnumerable<RrMaxDriverDataLog>? items
            , bool includePrimaryKey = false
            , SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None
            )
        {
            // Null or empty input returns without touching the database; Count() walks the
            // sequence once and the foreach walks it again.
            if (items == null || items.Count() == 0) return;
            var query = new StringBuilder();

            foreach (var item in items)
            {
                // An empty builder means a new statement: its first row gets the insert header
                // from SqlAtt, and later rows are joined with commas into one multi-row insert.
                if (query.Length == 0) query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else query.Append(", ");
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // The length check runs after a row is added, so a statement can pass 1047552
                // characters by up to one row; clearing the builder makes the next item start a
                // fresh statement with its own header.
                if (query.Length > 1047552)
                {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }

            // Sends the rows left after the last flush. Ids are not read back, so the items keep
            // their current Id values.
            if (query.Length > 0)
            {
                sql.ExecNon(query);
            }
        }

        public static string SqlTableName
        {
            get { return "`rr_max_driver_data_log`"; }
        }
    }

    public partial class RrMaxDriverDataLog
    {
        /// <summary>
        /// Keeps CacheRec entries in a dictionary, locking on the dictionary itself; each entry
        /// records its creation time and age is checked only when it is read.
        /// </summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
            
            public Cache()
            {
                // The value returned by AutoCache.RegisterCache becomes the age limit that Get
                // compares against.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    // Returns a copy made under the lock, so callers can enumerate it while other
                    // threads change the cache.
                    lock (_items)
                    {
                        var items = new List<ICacheRec>(_items.Count);

                        foreach (var rec in _items.Values)
                        {
                            items.Add(rec);
                        }

                        return items;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName
            {
                get { return "rr_max_driver_data_log"; }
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

            public RrMaxDriverDataLog? Get(string cacheKey)
            {
                lock (_items)
                {
                    // A miss has three causes: no key, a slot already cleared, or an entry at
                    // least MaxCacheAge old.
                    if (!_items.ContainsKey(cacheKey)) return null;
                    var rec = _items[cacheKey];
                    if (rec == null) return null;

                    if (rec.Age < MaxCacheAge) return rec.Item;
                    // An expired entry is set to null rather than removed, so the key stays and
                    // later Gets stop at the null check.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, RrMaxDriverDataLog? rec)
            {
                // The CacheRec, and with it the age clock, is created before taking the lock;
                // setting an existing key replaces its entry, including one cleared by expiry.
                var cRec = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, cRec);
                        return;
                    }

                    _items[cacheKey] = cRec;
                }
            }

            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        } // End Cache Class.

        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public RrMaxDriverDataLog? Item { get; private set; }
            public object? ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            /// <summary>
            /// Both Created and the current time are UTC, so the difference is a plain elapsed
            /// time.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, RrMaxDriverDataLog? rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }
        } // End Cache Rec class.
    }

    public partial class RrMaxDriverDataLog
    {
        /// <summary>
        /// Table-qualified, backquoted column names for where or join text; for example
        /// SqlFieldNames.MemCode + " = 5" gives `rr_max_driver_data_log`.`mem_code` = 5.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return "`rr_max_driver_data_log`.`id`"; } }
            public static string ImageRecId { get { return "`rr_max_driver_data_log`.`image_rec_id`"; } }
            public static string MemCode { get { return "`rr_max_driver_data_log`.`mem_code`"; } }
            public static string DatePassed { get { return "`rr_max_driver_data_log`.`date_passed`"; } }
            public static string Source { get { return "`rr_max_driver_data_log`.`source`"; } }
            public static string Created { get { return "`rr_max_driver_data_log`.`created`"; } }
        }
    }
}
