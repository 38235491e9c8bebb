using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// One row per key K with values T and I. Reads can go through a per-process cache.
    /// </summary>
    [SqlName("im_dbms_04_time")]
    public class ImDbms04Time : IDbCrud
    {
        /// <summary>
        /// Shared by every Select and SelectList call in this process. Its constructor registers it
        /// with AutoCache when the type is first used.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        /// <summary>Timestamp is 6 digits</summary>
        [SqlName("k", PrimaryKey: true)] public int K { get; private set; }
        [SqlName("t")] public DateTime T { get; set; }
        [SqlName("i")] public ulong I { get; set; }


        public string ToString_PrimaryKey() { return $"[PK K='{K}' ]"; }

        public override string ToString() { return $"[ImDbms04Time K='{K}' T='{T.MyDt()}' I='{I}' ]"; }

        /// <summary>New object.</summary>
        /// <param name="k">Timestamp is 6 digits</param>
        public ImDbms04Time(int k,DateTime t,ulong i)
        {
            K = k;
            T = t;
            I = i;
        }
        /// <summary>Updates database table record with data from this instance. NOTE: The primary key only is used to determine which record is update, it is NOT updated.</summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        /// <summary>Inserts a new record into the database table with data from this instance.</summary>
        public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.None); }
       /// <summary> Inserts a new record into the database table with data from this instance.</summary>
        public string Insert(ISql sql,SqlAtt.EInsertOption insertOption)
        {
            // K is supplied by the caller, so nothing is read back after the insert.
            string query = SqlAtt.GetInsertQuery(this, true, insertOption: insertOption);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>Selects a single object from the database instance.</summary>
        /// <param name="useCache">Setting this flag means that this object will be stored in cache for a limited time. So any edits should be made with useCache=false or directly to the database.</param>
        public static ImDbms04Time? Select(ISql sql, int k, bool useCache = false)
        {
            if (useCache)
            {
                string cacheKey = $"PK_{k}";
                var retrievedRecFromCache= _cache.Get(cacheKey);
                // A cached null, meaning the row was absent, looks the same as a miss, so absent
                // keys reach the database on every call.
                if (retrievedRecFromCache != null) { return retrievedRecFromCache; }
                // Recursing with useCache false runs the real query, so the lookup logic lives in
                // one place.
                retrievedRecFromCache = Select(sql, k, false);
                // Stores the result even when it is null. This replaces any expired slot and
                // restarts its age.
                _cache.Set(cacheKey, retrievedRecFromCache);
                return retrievedRecFromCache;
            }
            string where = $"`im_dbms_04_time`.`k` = {sql.Esc(k)}";
            string query = $"{SelectFieldList} WHERE {where}";
            using var rd = sql.Exec(query);
            // Only the first row is read, since K is the primary key.
            if (rd.Read()) { return PopRec(rd); } else { return null; }
        }
        /// <summary>Selects a list of objects from the database instance.</summary>
        /// <param name="where">This is the where clause or where statement for example [UserName = 'JohnSmith']</param>
        /// <param name="addResultToCache">Setting this flag means the results will be stored in cache for a limited time. So any edits should be made with useCache=false or directly to the database.</param>
        public static List<ImDbms04Time> SelectList(ISql sql, string? where = null,bool addResultToCache=false)
        {
            var fields = SelectFieldList;
            // The where text is appended verbatim, so any values in it must already be escaped.
            if (!string.IsNullOrEmpty(where)) { fields = $"{fields} WHERE {where}"; }
            return SelectList_Int(sql, fields, addResultToCache);
        }
        /// <summary>Selects a list of objects from the database instance.</summary>
        /// <param name="join">This is the join between database tables for example [`user` ON (`user`.'hire_date' = '2017-07-09']. Please note that fields in join can only come from tables and views defined within this dao.</param>
        /// <param name="where">This is the where clause or where statement for example [UserName = 'JohnSmith']</param>
        /// <param name="addResultToCache">Setting this flag means the results will be stored in cache for a limited time. So any edits should be made with useCache=false or directly to the database.</param>
        public static List<ImDbms04Time> SelectList_WithJoin(ISql sql, string join, string? where = null,bool addResultToCache=false)
        {
            // Every column is table-qualified so it stays unambiguous once another table is
            // joined. The join text is appended as given.
            var fields = "SELECT `im_dbms_04_time`.`k`, `im_dbms_04_time`.`t`, `im_dbms_04_time`.`i` FROM `im_dbms_04_time` JOIN " + join;
            if (!string.IsNullOrEmpty(where)) { fields = $"{fields} WHERE {where}"; }
            return SelectList_Int(sql, fields, addResultToCache);
        }
        private static List<ImDbms04Time> SelectList_Int(ISql sql, string query,bool addResultToCache)
        {
            var retObjs = new List<ImDbms04Time>();
            using (var rd = sql.Exec(query))
            {
                while (rd.Read()) { retObjs.Add(PopRec(rd)); }
            }
            if (addResultToCache) {
                foreach (var obj in retObjs) {
                    // Must use the same "PK_{k}" format as Select, or cached list results will
                    // never be hit.
                    string cacheKey = $"PK_{obj.K}";
                    _cache.Set(cacheKey,obj);
                }
            }
            return retObjs;
        }
        private static ImDbms04Time PopRec(IRtMySqlDataReader r)
        {
            // Column positions 0, 1, 2 must match the k, t, i order in both SELECT strings.
            return new ImDbms04Time(r.GetInt32(0)  ,r.GetDateTime(1)  ,r.GetUInt64(2)  );
        }


        /// <summary>This method is an optimized routine for inserting many rows into a database table. Internally it creates queries that insert many rows at once for very fast inserts.</summary>
        /// <param name="items">List of items to be inserted. If more than one item is included then insert queries with multiple items will be sent.</param>
        /// <param name="includePrimaryKey">If true all primary key fields defined with [SqlName] will be included, else they will be ignored.</param>
        /// <param name="insertOption">None=Normal insert query, Ignore=Incomplete rows will be inserted, Update=If a row already exists that matches on one of the primary key or unique fields then the other fields in that row will be updated with the new insert values.</param>
        public static void BulkInsert(ISql sql, IEnumerable<ImDbms04Time> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Null or empty input sends nothing. Count() enumerates items before the loop
            // enumerates them again.
            if (items == null || items.Count() == 0) { return; }
            var sb = new StringBuilder();
            foreach (var rec in items)
            {
                if (sb.Length == 0) { sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey,insertOption: insertOption)); } else { sb.Append(", "); }
                sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));
                // The check runs after a row is appended, so one statement can pass 1047552
                // characters by up to a row and its separator.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    // Resetting the length makes the next row start a new statement with its own
                    // header.
                    sb.Length = 0;
                }
            }
            // Sends whatever remains after the last flush.
            if (sb.Length > 0) { sql.ExecNon(sb); }
        }
        public static string SqlTableName { get { return "`im_dbms_04_time`";} }
        public static class SqlFieldNames
        {
            public static string K { get { return "`im_dbms_04_time`.`k`"; } }
            public static string T { get { return "`im_dbms_04_time`.`t`"; } }
            public static string I { get { return "`im_dbms_04_time`.`i`"; } }
        }

        private const string SelectFieldList = "SELECT `im_dbms_04_time`.`k`, `im_dbms_04_time`.`t`, `im_dbms_04_time`.`i` FROM `im_dbms_04_time`"; // NOTE: When table has join query then backtick around table names are must be included>

        /// <summary>This in-memory cache is not shared amongst instances of the application. Allowing multiple application instances to run to improve performance. Also this allows hot-swapping a new version of the application.</summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string,CacheRec> _items = new Dictionary<string,CacheRec>();
            public Cache()
            {
                // The lifetime comes from AutoCache registration rather than being fixed here.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            public IEnumerable<ICacheRec> Items { get {
                lock (_items)
                {
                    // Returns a copy made under the lock, so callers can enumerate it while Set
                    // and Flush run.
                    var ret = new List<ICacheRec>(_items.Count);
                    foreach (var rec in _items.Values) { ret.Add(rec); }
                    return ret;
                }
            } }
            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName { get { return "im_dbms_04_time"; } }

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
            public ImDbms04Time? Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey)) { return null; }
                    var rec = _items[cacheKey];
                    // Slots hold null after expiry, because expired entries are nulled rather than
                    // removed.
                    if (rec == null) { return null; }
                    // With a MaxCacheAge of 5 minutes, an entry created 6 minutes ago fails this
                    // test and is cleared.
                    if (rec.Age < MaxCacheAge) { return rec.Item;}
                    // The key stays in the dictionary, so Count and ToString still include expired
                    // slots.
                    _items[cacheKey] = null;
                    return null;
                }
            }
            public void Set(string cacheKey,ImDbms04Time? rec)
            {
                // The timestamp is taken here, before the lock, and that moment is when the
                // entry's age starts.
                var cacheRec = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    // Overwriting an existing key replaces its record and restarts its age.
                    if (!_items.ContainsKey(cacheKey)) { _items.Add(cacheKey, cacheRec);}else { _items[cacheKey] = cacheRec; }
                }
            }
            public override string ToString() { return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']"; }
        }
        private class CacheRec :ICacheRec
        {
            public string CacheKey { get; private set; }
            public ImDbms04Time? Item { get; private set; }
            public object? ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            /// <summary>
            /// Measured in UTC against Created, so local clock offsets do not shift expiry.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            public CacheRec(string cacheKey,ImDbms04Time? rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }
            public override string ToString() { return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']"; }
        }
    }
    
}
