/*
 * Maps rows of tg_contested_infringe, keyed by five columns, to objects and puts a time-limited
 * in-memory cache in front of reads. Select looks up one record by all five key values, optionally
 * checking the cache first and storing whatever the database returns. SelectList reads many rows,
 * optionally with a JOIN, and can place every result in the same cache. Both read paths share
 * SelectFieldList and PopRec, so their column order must match the constructor, and Insert and
 * BulkInsert include the key columns by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("tg_contested_infringe", false, true, false)]
    public class TgContestedInfringe : IDbCrud {

        /// <summary>
        /// Columns are qualified with the table name so they stay unambiguous when the JOIN
        /// overload of SelectList adds another table; their order is the order in which PopRec
        /// reads them.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_contested_infringe`.`mem_code`, `tg_contested_infringe`.`t`, `tg_contested_infringe`.`time_inf`, `tg_contested_infringe`.`infringe`, `tg_contested_infringe`.`infringe_wtd`, `tg_contested_infringe`.`reason` FROM `tg_contested_infringe`";

        /// <summary>
        /// The five properties with true as the first SqlName argument are the same five that
        /// ToString_PrimaryKey prints and that Select filters on.
        /// </summary>
        [SqlName("mem_code", true, true, false)]
        public Int32 MemCode { get; private set; }

        [SqlName("t", true, true, false)]
        public DateTime T { get; private set; }

        [SqlName("time_inf", true, true, false)]
        public DateTime? Time_inf { get; private set; }

        [SqlName("infringe", true, true, false)]
        public UInt64 Infringe { get; private set; }

        [SqlName("infringe_wtd", true, true, false)]
        public String Infringe_wtd { get; private set; }

        /// <summary>
        /// Reason is the only property with a public setter, so callers can change it on a loaded
        /// record.
        /// </summary>
        [SqlName("reason", false, true, false)]
        public String Reason { get; set; }

        public string ToString_PrimaryKey() {
            return string.Format("[PK MemCode='{0}' T='{1}' Time_inf='{2}' Infringe='{3}' Infringe_wtd='{4}']", MemCode, T.Date, Time_inf, Infringe, Infringe_wtd);
        }

        public override String ToString() {
            return string.Format("[TgContestedInfringe MemCode='{0}' T='{1}' Time_inf='{2}' Infringe='{3}' Infringe_wtd='{4}' Reason='{5}' ]", MemCode, T.Date, Time_inf, Infringe, Infringe_wtd, Reason);
        }

        public TgContestedInfringe(System.Int32 memCode, System.DateTime t, System.DateTime? time_inf, System.UInt64 infringe, System.String infringe_wtd, System.String reason) {
            MemCode = memCode;
            T = t;
            Time_inf = time_inf;
            Infringe = infringe;
            Infringe_wtd = infringe_wtd;
            Reason = reason;
        }

        public string Update(VelvoVex.Data.DataClients.Interface.ISql sql) {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql) {
            return Insert(sql, default(SqlAtt.EInsertOption));
        }

        /// <summary>
        /// Passes true to GetInsertQuery, matching BulkInsert's default includePrimaryKey here, and
        /// reads no generated id back because every key value comes from the caller.
        /// </summary>
        public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql, SqlAtt.EInsertOption insertOption) {
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// With useCache the method builds a key such as
        /// PK_42_&lt;date&gt;_&lt;time_inf&gt;_7_&lt;infringe_wtd&gt; for memCode 42 and infringe
        /// 7. It returns a fresh cached record if there is one; otherwise it calls itself with
        /// useCache false and stores the result, even when that result is null.
        /// </summary>
        public static TgContestedInfringe Select(VelvoVex.Data.DataClients.Interface.ISql sql, int memCode, DateTime t, DateTime? time_inf, UInt64 infringe, string infringe_wtd, bool useCache = false) {
            if (useCache) {
                string cacheKey = string.Format("PK_{0}_{1}_{2}_{3}_{4}", memCode, t.MyDate(), time_inf, infringe, infringe_wtd);
                TgContestedInfringe cacheObj = _cache.Get(cacheKey);

                if (cacheObj != null)
                    return cacheObj;

                cacheObj = Select(sql, memCode, t, time_inf, infringe, infringe_wtd, false);
                _cache.Set(cacheKey, cacheObj);
                return cacheObj;
            }

            // Every key column is compared for equality; infringe_wtd has no SqlFieldNames entry,
            // so its qualified name is written out here.
            string where = SqlFieldNames.MemCode + " = " + sql.Esc(memCode) +
                    " AND " + SqlFieldNames.T + " = " + sql.Esc(t) +
                    " AND " + SqlFieldNames.TimeInf + " = " + SqlBase.esc(time_inf) +
                    " AND " + SqlFieldNames.Infringe + " = " + sql.Esc(infringe) +
                    " AND `tg_contested_infringe`.`infringe_wtd` = " + SqlBase.esc(infringe_wtd);

            string query = SelectFieldList + " WHERE " + where;

            // Only the first matching row is read, and null is returned when there is none.
            using (var r = sql.Exec(query)) {
                if (r.Read())
                    return PopRec(r);
            }

            return null;
        }

        public static List<TgContestedInfringe> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql, string where = null, bool addResultToCache = false) {
            string query = SelectFieldList;

            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        public static List<TgContestedInfringe> SelectList(ISql sql, string join, string where = null, bool addResultToCache = false) {
            string query = SelectFieldList + " JOIN " + join;

            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Reads every row through PopRec. If asked, it then stores each record under a PK_ key
        /// built from its own five key values, replacing any entry already there.
        /// </summary>
        private static List<TgContestedInfringe> SelectList_Int(ISql sql, string query, bool addResultToCache) {
            var data = new List<TgContestedInfringe>();

            using (var r = sql.Exec(query)) {
                while (r.Read()) {
                    data.Add(PopRec(r));
                }
            }

            if (addResultToCache) {
                foreach (var i in data) {
                    string cacheKey = string.Format("PK_{0}_{1}_{2}_{3}_{4}", i.MemCode, i.T.Date, i.Time_inf, i.Infringe, i.Infringe_wtd);
                    _cache.Set(cacheKey, i);
                }
            }

            return data;
        }

        /// <summary>
        /// Reads the six columns by position, in SelectFieldList order.
        /// </summary>
        private static TgContestedInfringe PopRec(IRtMySqlDataReader r) {
            int inc = 0;

            TgContestedInfringe res = new TgContestedInfringe(
                    r.GetInt32(inc++), // mem_code
                    r.GetDateTime(inc++), // t
                    r.GetDateTime(inc++), // time_inf
                    r.GetUInt64(inc++), // infringe
                    r.GetString(inc++), // infringe_wtd
                    r.GetString(inc++) // reason
                );
            return res;
        }

        /// <summary>
        /// Uses the same batching as the other record types: rows follow one insert header,
        /// separated by commas, and the batch is sent and restarted whenever its text exceeds
        /// maxPacketSize minus 1024 characters. A null or empty input sends nothing.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgContestedInfringe> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = default(SqlAtt.EInsertOption)) {
            if (items == null || items.Count() == 0)
                return;

            StringBuilder query = new StringBuilder();

            foreach (var i in items) {
                if (query.Length == 0)
                    query.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));
                else
                    query.Append(", ");

                query.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));

                if (query.Length > SqlAtt.maxPacketSize - 1024) {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }

            if (query.Length > 0)
                sql.ExecNon(query);
        }

        public static string SqlTableName {
            get { return "`tg_contested_infringe`"; }
        }

        /// <summary>
        /// One cache is shared by all calls in the process; its constructor registers it with
        /// AutoCache, which supplies the maximum record age.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        private class Cache : IAutoCache {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache() {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Copies the records into a new list while holding the lock, so callers can enumerate
            /// the snapshot without blocking Get or Set.
            /// </summary>
            public IEnumerable<ICacheRec> Items {
                get {
                    lock (_items) {
                        List<ICacheRec> list = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec r in _items.Values) {
                            list.Add(r);
                        }
                        return list;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName { get { return "tg_contested_infringe"; } }

            public void Flush() {
                lock (_items) {
                    _items.Clear();
                }
            }

            public int Count() {
                return _items.Count();
            }

            /// <summary>
            /// A missing key, or a key whose entry is null, yields null. A record younger than
            /// MaxCacheAge yields its item. An older one is replaced by null under the same key and
            /// yields null, so the caller falls back to the database.
            /// </summary>
            public TgContestedInfringe Get(string cacheKey) {
                lock (_items) {
                    if (!_items.ContainsKey(cacheKey))
                        return null;

                    CacheRec r = _items[cacheKey];

                    if (r == null)
                        return null;

                    if (r.Age < MaxCacheAge)
                        return r.Item;

                    // Expire record
                    _items[cacheKey] = null;
                    return null;
                }
            }

            /// <summary>
            /// Each call stamps a new creation time, so storing a key again restarts its age.
            /// </summary>
            public void Set(string cacheKey, TgContestedInfringe rec) {
                CacheRec r = new CacheRec(cacheKey, rec);
                lock (_items) {
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, r);
                    else
                        _items[cacheKey] = r;
                }
            }

            public override string ToString() {
                return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
            }

        }

        private class CacheRec : ICacheRec {
            public string CacheKey { get; private set; }

            public TgContestedInfringe Item { get; private set; }
            public object ItemAsObject { get { return Item; } }

            public DateTime Created { get; private set; }

            /// <summary>
            /// Both sides are UTC, so local clock changes such as daylight saving do not shift the
            /// age.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, TgContestedInfringe rec) {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString() {
                return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }

        /// <summary>
        /// Table-qualified column names for building WHERE clauses, in the same form Select uses.
        /// </summary>
        public static class SqlFieldNames {
            public static string MemCode { get { return "`tg_contested_infringe`.`mem_code`"; } }
            public static string T { get { return "`tg_contested_infringe`.`t`"; } }
            public static string TimeInf { get { return "`tg_contested_infringe`.`time_inf`"; } }
            public static string Infringe { get { return "`tg_contested_infringe`.`infringe`"; } }
            public static string Reason { get { return "`tg_contested_infringe`.`reason`"; } }
        }
    }
}
