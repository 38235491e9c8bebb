/*
 * Maps two MySQL tables to C# objects and builds a dated points history for a ledger type score.
 * KronosPunch and KronosWtdLeaveMapping each read rows through a fixed column list whose order
 * PopRec depends on. They write through INSERT and UPDATE text generated by SqlAtt and sent via
 * ISql, and keep an optional static per-type cache keyed by primary key, with an age limit
 * supplied by AutoCache. LedgerTypeScore runs in one of two modes chosen by its constructor. It is
 * either built from a start score plus added mitigation entries and printed with GetFullJson, or
 * loaded from that JSON and queried with GetMitigatedAt; a null PtsStart marks the loaded mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using Newtonsoft.Json;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

// ReSharper disable RedundantNameQualifier


namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Row object for the kronos_punch table, identified by an int Id that the database generates.
    /// Objects made with the public constructor have Id 0 until Insert copies the generated value
    /// back. Created keeps its default value on such an object, since Insert copies back only the
    /// id.
    /// </summary>
    [SqlName("kronos_punch")]
    public class KronosPunch : IDbCrud
    {
        #region custom field selects
        #endregion

        #region normal sql stuff
        /// <summary>
        /// PopRec reads columns by position in this order, from 0 for id to 5 for created.
        /// SelectList_WithJoin repeats the same list in its own string, so a new column has to be
        /// added in all three places.
        /// </summary>
        private const string SelectFieldList = "SELECT `kronos_punch`.`id`, `kronos_punch`.`comp_code`, `kronos_punch`.`person_number`, `kronos_punch`.`in_punch`, `kronos_punch`.`out_punch`, `kronos_punch`.`created` FROM `kronos_punch`";

        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        [SqlName("person_number")]
        public Int64? PersonNumber { get; set; }

        [SqlName("in_punch")]
        public DateTime? InPunch { get; set; }

        [SqlName("out_punch")]
        public DateTime? OutPunch { get; set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return String.Format("[PK Id='{0}' ]", Id);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return String.Format("[KronosPunch Id='{0}' CompCode='{1}' PersonNumber='{2}' InPunch='{3}' OutPunch='{4}' ]", Id, CompCode, PersonNumber, InPunch.MyDt(), OutPunch.MyDt());
        }

        /// <summary>
        /// Builds an unsaved punch; Id stays 0 until Insert assigns it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public KronosPunch(
            string compCode,
            Int64? personNumber,
            DateTime? inPunch,
            DateTime? outPunch
            )
        {
            CompCode = compCode;
            PersonNumber = personNumber;
            InPunch = inPunch;
            OutPunch = outPunch;
        }

        /// <summary>
        /// Called from PopRec to rebuild a stored row, including the read-only Id and the Created
        /// value.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private KronosPunch(
            int id,
            string compCode,
            Int64? personNumber,
            DateTime? inPunch,
            DateTime? outPunch,
            DateTime created
            )
        {
            Id = id;
            CompCode = compCode;
            PersonNumber = personNumber;
            InPunch = inPunch;
            OutPunch = outPunch;
            Created = created;
        }

        /// <summary>
        /// Generates the UPDATE text from the SqlName-attributed properties of this object, runs
        /// it, and returns the executed SQL text.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Update(
            ISql sql
            )
        {
            string query = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(query);

            return query;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(
            ISql sql
            )
        {
            return Insert(sql, SqlAtt.EInsertOption.normal);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(
            ISql sql,
            SqlAtt.EInsertOption insertOption
            )
        {
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);

            sql.ExecNon(query);
            // Id takes sql.LastInsertID right after the statement runs, cast to int, so ids beyond
            // int range would not fit.
            Id = (int)sql.LastInsertID;

            return query;
        }

        /// <summary>
        /// Reads one row by id, or returns null when no row matches. With useCache the static cache
        /// is tried first under the key "PK_&lt;id&gt;", so id 42 uses "PK_42". A miss falls
        /// through to the uncached path and stores whatever that returned.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static KronosPunch Select(
            ISql sql,
            int id,
            bool useCache = false
            )
        {
            if (useCache)
            {
                string cacheKey = string.Format("PK_{0}", id);

                KronosPunch r = _cache.Get(cacheKey);
                if (r != null) return r;

                // Calling again with useCache false runs the real query, so this path recurses
                // only once.
                r = Select(sql, id, false);

                // A null result for a missing row is stored too, but Get returns null for it, so
                // later calls still query the database.
                _cache.Set(cacheKey, r);

                return r;
            }

            // The id goes through sql.Esc, unlike the where strings given to the list methods.
            string query = SelectFieldList + " WHERE `kronos_punch`.`id` = " + sql.Esc(id);

            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                // Only the first returned row is used.
                return (r.Read()) ? PopRec(r) : null;
            }
        }

        /// <summary>
        /// Loads every row, or only those matching where, which is appended after WHERE as raw SQL
        /// text; SqlFieldNames gives the column names to use in it. A null or empty where means no
        /// filter. With addResultToCache each row also goes into the by-id cache.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<KronosPunch> SelectList(
            ISql sql,
            string where = null,
            bool addResultToCache = false
            )
        {
            string query = SelectFieldList;

            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Works like SelectList but appends join after the JOIN keyword, so join must supply the
        /// joined table and its ON condition. Only kronos_punch columns are selected, each
        /// table-qualified so that same-named columns in the joined table do not clash. Rows
        /// repeated by the join come back as repeated objects.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<KronosPunch> SelectList_WithJoin(
            ISql sql,
            string join,
            string where = null,
            bool addResultToCache = false
            )
        {
            string query = "SELECT `kronos_punch`.`id`, `kronos_punch`.`comp_code`, `kronos_punch`.`person_number`, `kronos_punch`.`in_punch`, `kronos_punch`.`out_punch`, `kronos_punch`.`created` FROM `kronos_punch` JOIN " + join;

            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Shared runner for both list methods. It reads every row through PopRec and closes the
        /// reader, then optionally caches each row under its "PK_&lt;id&gt;" key, replacing any
        /// older entry and restarting its age.
        /// </summary>
        private static List<KronosPunch> SelectList_Int(
            ISql sql,
            string query,
            bool addResultToCache
            )
        {
            List<KronosPunch> items = new List<KronosPunch>();

            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                while (r.Read())
                {
                    items.Add(PopRec(r));
                }
            }

            if (addResultToCache)
            {
                foreach (KronosPunch rec in items)
                {
                    string cacheKey = string.Format("PK_{0}", rec.Id);

                    _cache.Set(cacheKey, rec);
                }
            }

            return items;
        }

        /// <summary>
        /// Maps the current reader row by position in SelectFieldList order. The N getters read the
        /// nullable columns, while id and created are read as non-null values.
        /// </summary>
        private static KronosPunch PopRec(
            IRtMySqlDataReader r
            )
        {
            return new KronosPunch(
                r.GetInt32(0),
                r.GetStringN(1),
                r.GetInt64N(2),
                r.GetDateTimeN(3),
                r.GetDateTimeN(4),
                r.GetDateTime(5)
                );
        }

        /// <summary>
        /// Inserts many rows as multi-row INSERT statements. The first row after an empty buffer
        /// writes the INSERT header from SqlAtt, and later rows append ", " plus their values.
        /// After each row, once the buffer passes SqlAtt.maxPacketSize - 1024 characters it is
        /// executed and cleared, so the next row starts a fresh statement. A flushed statement can
        /// therefore pass that limit by at most one row. Generated ids are not copied back to the
        /// objects.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static void BulkInsert(
            ISql sql,
            IEnumerable<KronosPunch> items,
            bool includePrimaryKey = false,
            SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal
            )
        {
            if (items == null) return;
            // Null or empty input sends nothing; Count() enumerates the sequence once before the
            // loop enumerates it again.
            if (items.Count() == 0) return;

            StringBuilder sb = new StringBuilder();

            foreach (var i in items)
            {
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }

                sb.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));

                if (sb.Length > SqlAtt.maxPacketSize - 1024)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            // Sends the final partial statement; this is skipped when the last row happened to
            // trigger a flush.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        #endregion

        #region low level cache stuff
        /// <summary>
        /// One cache for this type, shared by all callers and threads and created when the class is
        /// first used.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// Keyed store of recently read punches, reached by AutoCache through IAutoCache. Get
        /// treats entries at or past MaxCacheAge as misses.
        /// </summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // Registering with AutoCache returns the age limit this cache applies.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Returns a copy taken under the lock, so callers enumerate a snapshot rather than the
            /// live dictionary.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        List<ICacheRec> items = new List<ICacheRec>(_items.Count);
                        foreach (var item in _items.Values)
                        {
                            items.Add(item);
                        }

                        return items;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName
            {
                get
                {
                    return "kronos_punch";
                }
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

            /// <summary>
            /// Returns the cached row only while its age is strictly below MaxCacheAge; an entry
            /// exactly at the limit counts as stale.
            /// </summary>
            public KronosPunch Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey)) return null;

                    var r = _items[cacheKey];

                    if (r == null) return null;

                    if (r.Age < MaxCacheAge)
                    {
                        return r.Item;
                    }

                    // The key stays in the dictionary with a null value, and the null check above
                    // treats it as a miss until Set replaces it.
                    _items[cacheKey] = null; // remove aged item
                    return null;
                }
            }

            /// <summary>
            /// Stamps a new CacheRec with the current UTC time before taking the lock, then adds or
            /// replaces the key, so setting an existing key again restarts its age.
            /// </summary>
            public void Set(string cacheKey, KronosPunch rec)
            {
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
                return string.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, _items.Count);
            }
        }

        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }

            public KronosPunch Item { get; private set; }

            public object ItemAsObject { get { return Item; } }

            public DateTime Created { get; private set; }

            /// <summary>
            /// Measured in UTC against Created, so local clock shifts such as daylight saving do
            /// not change an entry's age.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, KronosPunch rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }
        #endregion

        #region Other Static Stuff
        /// <summary>
        /// Backtick-quoted table name for callers composing raw join or where text.
        /// </summary>
        public static string SqlTableName
        {
            get
            {
                return "`kronos_punch`";
            }
        }
        #endregion

        /// <summary>
        /// Fully qualified, backtick-quoted column names matching SelectFieldList, for where and
        /// join strings that stay unambiguous when tables are joined.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return "`kronos_punch`.`id`"; } }
            public static string CompCode { get { return "`kronos_punch`.`comp_code`"; } }
            public static string PersonNumber { get { return "`kronos_punch`.`person_number`"; } }
            public static string InPunch { get { return "`kronos_punch`.`in_punch`"; } }
            public static string OutPunch { get { return "`kronos_punch`.`out_punch`"; } }
            public static string Created { get { return "`kronos_punch`.`created`"; } }
        }
    }
}

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Row object for kronos_wtd_leave_mapping, whose identity is all three string columns
    /// together. There is no generated id, so Insert reads nothing back, and the properties are set
    /// only through the constructor.
    /// </summary>
    [SqlName("kronos_wtd_leave_mapping")]
    public class KronosWtdLeaveMapping : IDbCrud
    {
        #region custom field selects
        #endregion

        #region normal sql stuff
        /// <summary>
        /// PopRec reads positions 0 to 2 in this column order.
        /// </summary>
        private const string SelectFieldList = "SELECT `kronos_wtd_leave_mapping`.`comp_code`, `kronos_wtd_leave_mapping`.`wtd_leave_type`, `kronos_wtd_leave_mapping`.`kronos_leave_type` FROM `kronos_wtd_leave_mapping`";

        [SqlName("comp_code", true)]
        public string CompCode { get; private set; }

        [SqlName("wtd_leave_type", true)]
        public string WtdLeaveType { get; private set; }

        [SqlName("kronos_leave_type", true)]
        public string KronosLeaveType { get; private set; }

        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return String.Format("[PK CompCode='{0}' WtdLeaveType='{1}' KronosLeaveType='{2}' ]", CompCode, WtdLeaveType, KronosLeaveType);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return String.Format("[KronosWtdLeaveMapping CompCode='{0}' WtdLeaveType='{1}' KronosLeaveType='{2}' ]", CompCode, WtdLeaveType, KronosLeaveType);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public KronosWtdLeaveMapping(
            string compCode,
            string wtdLeaveType,
            string kronosLeaveType
            )
        {
            CompCode = compCode;
            WtdLeaveType = wtdLeaveType;
            KronosLeaveType = kronosLeaveType;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Update(
            ISql sql
            )
        {
            string query = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(query);

            return query;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(
            ISql sql
            )
        {
            return Insert(sql, SqlAtt.EInsertOption.normal);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(
            ISql sql,
            SqlAtt.EInsertOption insertOption
            )
        {
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);

            // No LastInsertID is read, because the caller supplies every key value.
            sql.ExecNon(query);

            return query;
        }

        /// <summary>
        /// Looks up one mapping by its three key values, or returns null. The cache key joins the
        /// values with underscores, so ("A","B","C") gives "PK_A_B_C". A miss queries with useCache
        /// false and stores the result, including null.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static KronosWtdLeaveMapping Select(
            ISql sql,
            string compCode,
            string wtdLeaveType,
            string kronosLeaveType,
            bool useCache = false
            )
        {
            if (useCache)
            {
                string cacheKey = string.Format("PK_{0}_{1}_{2}", compCode, wtdLeaveType, kronosLeaveType);

                KronosWtdLeaveMapping r = _cache.Get(cacheKey);
                if (r != null) return r;

                r = Select(sql, compCode, wtdLeaveType, kronosLeaveType, false);

                _cache.Set(cacheKey, r);

                return r;
            }

            // Each key value passes through sql.Esc before being placed in the query.
            string query = SelectFieldList + " WHERE `kronos_wtd_leave_mapping`.`comp_code` = " + sql.Esc(compCode) + " AND `kronos_wtd_leave_mapping`.`wtd_leave_type` = " + sql.Esc(wtdLeaveType) + " AND `kronos_wtd_leave_mapping`.`kronos_leave_type` = " + sql.Esc(kronosLeaveType);

            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                return (r.Read()) ? PopRec(r) : null;
            }
        }

        /// <summary>
        /// Same contract as KronosPunch.SelectList: where is raw SQL placed after WHERE, and a null
        /// or empty where returns all rows.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<KronosWtdLeaveMapping> SelectList(
            ISql sql,
            string where = null,
            bool addResultToCache = false
            )
        {
            string query = SelectFieldList;

            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// The join text follows the JOIN keyword verbatim and must carry the joined table and its
        /// condition; only this table's three columns are returned.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<KronosWtdLeaveMapping> SelectList_WithJoin(
            ISql sql,
            string join,
            string where = null,
            bool addResultToCache = false
            )
        {
            string query = "SELECT `kronos_wtd_leave_mapping`.`comp_code`, `kronos_wtd_leave_mapping`.`wtd_leave_type`, `kronos_wtd_leave_mapping`.`kronos_leave_type` FROM `kronos_wtd_leave_mapping` JOIN " + join;

            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Caches each row under the same three-part key that Select builds, so a later cached
        /// Select for that row is served from memory.
        /// </summary>
        private static List<KronosWtdLeaveMapping> SelectList_Int(
            ISql sql,
            string query,
            bool addResultToCache
            )
        {
            List<KronosWtdLeaveMapping> items = new List<KronosWtdLeaveMapping>();

            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                while (r.Read())
                {
                    items.Add(PopRec(r));
                }
            }

            if (addResultToCache)
            {
                foreach (KronosWtdLeaveMapping rec in items)
                {
                    string cacheKey = string.Format("PK_{0}_{1}_{2}", rec.CompCode, rec.WtdLeaveType, rec.KronosLeaveType);

                    _cache.Set(cacheKey, rec);
                }
            }

            return items;
        }

        /// <summary>
        /// All three columns are read with GetString, so each is read as a non-nullable string.
        /// </summary>
        private static KronosWtdLeaveMapping PopRec(
            IRtMySqlDataReader r
            )
        {
            return new KronosWtdLeaveMapping(
                r.GetString(0),
                r.GetString(1),
                r.GetString(2)
                );
        }

        /// <summary>
        /// Uses the same batching as KronosPunch.BulkInsert. includePrimaryKey defaults to true
        /// here because the key columns listed in ToString_PrimaryKey are all of the row's columns.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static void BulkInsert(
            ISql sql,
            IEnumerable<KronosWtdLeaveMapping> items,
            bool includePrimaryKey = true,
            SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal
            )
        {
            if (items == null) return;
            if (items.Count() == 0) return;

            StringBuilder sb = new StringBuilder();

            foreach (var i in items)
            {
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }

                sb.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));

                if (sb.Length > SqlAtt.maxPacketSize - 1024)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        #endregion

        #region low level cache stuff
        /// <summary>
        /// A separate static cache from KronosPunch's, reporting this table's name.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        List<ICacheRec> items = new List<ICacheRec>(_items.Count);
                        foreach (var item in _items.Values)
                        {
                            items.Add(item);
                        }

                        return items;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName
            {
                get
                {
                    return "kronos_wtd_leave_mapping";
                }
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

            public KronosWtdLeaveMapping Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey)) return null;

                    var r = _items[cacheKey];

                    if (r == null) return null;

                    // As in KronosPunch's cache, an entry whose age equals MaxCacheAge is already
                    // stale.
                    if (r.Age < MaxCacheAge)
                    {
                        return r.Item;
                    }

                    _items[cacheKey] = null; // remove aged item
                    return null;
                }
            }

            public void Set(string cacheKey, KronosWtdLeaveMapping rec)
            {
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
                return string.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, _items.Count);
            }
        }

        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }

            public KronosWtdLeaveMapping Item { get; private set; }

            public object ItemAsObject { get { return Item; } }

            public DateTime Created { get; private set; }

            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, KronosWtdLeaveMapping rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }
        #endregion

        #region Other Static Stuff
        public static string SqlTableName
        {
            get
            {
                return "`kronos_wtd_leave_mapping`";
            }
        }
        #endregion

        public static class SqlFieldNames
        {
            public static string CompCode { get { return "`kronos_wtd_leave_mapping`.`comp_code`"; } }
            public static string WtdLeaveType { get { return "`kronos_wtd_leave_mapping`.`wtd_leave_type`"; } }
            public static string KronosLeaveType { get { return "`kronos_wtd_leave_mapping`.`kronos_leave_type`"; } }
        }
    }
}


namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Dated points history for one score. The (DateTime, decimal) constructor plus AddMitigation
    /// build it, and GetFullJson prints it as a JSON array of objects with "t" and "pts". The
    /// string constructor reads such an array back for GetMitigatedAt. PtsStart is non-null only in
    /// the built mode, and the mode checks in the methods rely on that.
    /// </summary>
    public class LedgerTypeScore
    {
        /// <summary>
        /// Pairs of date and points. In the built mode they hold the values passed to
        /// AddMitigation, and the list stays null until the first call; in the loaded mode they
        /// hold the printed history.
        /// </summary>
        private List<TPts> _mitigationDecrements;

        public DateTime TStart { get; private set; }
        public decimal? PtsStart { get; private set; }

        /// <summary>
        /// Truncates tStart to its date so it compares equal with the date-only entries that
        /// AddMitigation stores.
        /// </summary>
        public LedgerTypeScore(DateTime tStart, decimal ptsStart)
        {
            TStart = tStart.Date;
            PtsStart = ptsStart;
        }

        /// <summary>
        /// Loads a history in GetFullJson's format. It throws when the array is empty. TStart
        /// becomes the first entry after sorting, and PtsStart stays null to mark this mode.
        /// </summary>
        public LedgerTypeScore(string json)
        {
            TPts[] ptsList = JsonConvert.DeserializeObject<TPts[]>(json);
            
            _mitigationDecrements = new List<TPts>(ptsList);
            // Sorted with TPts's default ordering; GetMitigatedAt scans from the end and treats
            // the list as being in this order.
            _mitigationDecrements.Sort();

            if (_mitigationDecrements == null || _mitigationDecrements.Count == 0)
                throw new Exception("Json input contains no records: " + json);

            TStart = _mitigationDecrements[0].T;
            PtsStart = null;
        }

        /// <summary>
        /// Get the current score as of a given time, based on
        /// history of mitigation.
        /// </summary>
        public decimal? GetMitigatedAt(DateTime t)
        {
            // Loaded mode only; a score built from a start value throws here.
            if (PtsStart != null) throw new Exception("This method can't be called when not created from Json.");

            if (_mitigationDecrements == null || _mitigationDecrements.Count == 0) return null;

            // Only the date part of t counts, matching the date-only strings in the JSON.
            t = t.Date;

            // Scans from the last entry back and returns the first one dated on or before t. With
            // entries (day 1, 80) and (day 5, 60), t on day 3 returns 80 and day 5 or later
            // returns 60. A t before day 1 falls through to null.
            for (int i = _mitigationDecrements.Count - 1; i >= 0; i--)
            {
                var mr = _mitigationDecrements[i];

                if (mr.T <= t)
                    return mr.Pts;
            }

            return null;
        }

        /// <summary>
        /// Get the current mitigated score.  This is the
        /// score as of the end of the mitigation history.
        /// </summary>
        public decimal? GetMitigatedScore()
        {
            // Works in either mode and returns the Pts of the last stored entry, or null when
            // there are none. In the built mode the list is sorted only once GetFullJson has run.
            if (_mitigationDecrements == null || _mitigationDecrements.Count == 0) return null;

            return _mitigationDecrements.LastOrDefault().Pts;
        }

        public override string ToString()
        {
            // PtsStart prints empty in the loaded mode, where it is null, and MitItems is 0 before
            // any entries exist.
            string toRet = string.Format("[LegerTypeScore TStart='{0}' PtsStart='{1:0.0}' MitItems='{2}']", TStart.MyDate(), PtsStart, _mitigationDecrements == null ? 0 : _mitigationDecrements.Count());

            return toRet;
        }

        /// <summary>
        /// Add a new entry during the mitigation process.
        /// </summary>
        public void AddMitigation(DateTime t, decimal ptsDecrement)
        {
            // Truncated to a date so several calls on one day share a date, which
            // AppliedMitigation uses to keep one value per day.
            t = t.Date;

            if (_mitigationDecrements == null)
                _mitigationDecrements = new List<TPts>();

            // Appended unsorted; GetFullJson sorts before printing.
            _mitigationDecrements.Add(new TPts(t, ptsDecrement));
        }

        /// <summary>
        /// Print the score as Json.
        /// </summary>
        public string GetFullJson(decimal weight = 1.0M, bool capToMax = false)
        {
            // Built mode only; a loaded score has no start value to print.
            if (PtsStart == null) throw new Exception("This method can't be called when created from Json.");
            if (_mitigationDecrements == null || _mitigationDecrements.Count == 0)
            {
                // With no entries this prints a single-element array with the weighted start;
                // PtsStart 50 and weight 0.5 print pts "25.0".
                return "[" + Json(TStart, PtsStart.Value * weight, capToMax) + "]";
            }

            // Sorting here rather than in AddMitigation lets entries be added in any order.
            _mitigationDecrements.Sort();

            List<TPts> applied = AppliedMitigation();

            // weight scales every printed value, including the start, and capToMax then limits
            // each weighted value to 100.
            var jarray = applied.Select(x => Json(x.T, x.Pts * weight, capToMax)).ToArray();

            return "[" + string.Join(",", jarray) + "]";
        }

        /// <summary>
        /// Calculate the mitigation (for printing).
        /// </summary>
        private List<TPts> AppliedMitigation()
        {
            if (_mitigationDecrements == null) throw new Exception("No mitigation items?");


            List<TPts> toRet = new List<TPts>();

            // Starts from the start pair. PtsStart.Value is non-null here because GetFullJson
            // checked it before calling.
            DateTime curT = TStart;
            decimal curPts = PtsStart.Value;

            foreach (var mr in _mitigationDecrements)
            {
                // A pair is emitted only when the date moves on, so each date appears once. The
                // first entry for a date supplies that date's value, later entries for it are
                // ignored, and an entry dated on TStart never replaces the start value. For
                // example, start (day 0, 10) with entries (day 2, 3), (day 2, 5), (day 4, 1) gives
                // (day 0, 10), (day 2, 3), (day 4, 1).
                if (curT != mr.T)
                {
                    toRet.Add(new TPts(curT, curPts));

                    curT = mr.T;
                    // The entry's Pts is taken as it stands; this loop subtracts nothing from
                    // curPts.
                    curPts = mr.Pts;
                }
            }

            // Emits the last pending pair, which the loop itself never adds.
            toRet.Add(new TPts(curT, curPts));

            return toRet;
        }

        /// <summary>
        /// Subtracts dec from pts in place and clamps the result at zero, so pts 5 and dec 8 leave
        /// pts 0. The caller's variable and the return value both hold the result.
        /// </summary>
        private decimal DecPts(ref decimal pts, decimal dec)
        {
            pts -= dec;

            if (pts < 0) pts = 0;

            return pts;
        }

        /// <summary>
        /// Formats one history entry with t as yyyy-MM-dd and pts as a quoted string with one
        /// decimal place. Both use the invariant culture, so the output does not depend on the
        /// machine's locale. With capToMax, 150 prints as "100.0"; 12.34 prints as "12.3".
        /// </summary>
        public static string Json(DateTime t, decimal pts, bool capToMax = false)
        {
            if (capToMax && pts > 100M) pts = 100M;

            return $@"{{""t"":""{t.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}"",""pts"":""{pts.ToString("0.0", CultureInfo.InvariantCulture)}""}}";
        }
    }
}
