/*
 * Maps rows of the tg_not_using_most_recent_card table to objects and back. New rows come from the
 * public constructor; loaded rows come from PopRec, which reads the columns in the fixed order of
 * SelectFieldList. Insert and Update pass the object to SqlAtt, which builds the SQL text from the
 * SqlName attributes, and then run it on the given ISql. The static Select overloads can consult a
 * private cache keyed by primary key ("PK_") or by the mem_code/t pair ("UK0_"). SelectList can
 * seed that cache by primary key, and the cache registers itself with AutoCache, which supplies
 * the maximum entry age.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


// column name, insert, update, truncate allowed, exclude from insert, primary key
namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_not_using_most_recent_card")]
    public class TgNotUsingMostRecentCard : IDbCrud
    {
        /// <summary>
        /// Column order here is fixed: PopRec reads ordinals 0 to 7 in exactly this sequence, so
        /// adding or reordering columns means changing PopRec too.
        /// </summary>
        private const string SelectFieldList = @"SELECT `tg_not_using_most_recent_card`.`rec_id`, `tg_not_using_most_recent_card`.`mem_code`, `tg_not_using_most_recent_card`.`t`, `tg_not_using_most_recent_card`.`rrid_most_recent`, `tg_not_using_most_recent_card`.`rrid_using`, `tg_not_using_most_recent_card`.`comp_code`, `tg_not_using_most_recent_card`.`site`, `tg_not_using_most_recent_card`.`created` FROM `tg_not_using_most_recent_card`";

        /// <summary>
        /// The private setter means RecId is assigned only by Insert (from the last insert id) and
        /// by the private constructor, so a newly constructed object holds 0 until it is inserted.
        /// </summary>
        [SqlName("rec_id", true, true, false, false, true)]
        public int RecId { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; set; }

        [SqlName("t")]
        public DateTime T { get; set; }

        [SqlName("rrid_most_recent")]
        public int RridMostRecent { get; set; }

        [SqlName("rrid_using")]
        public int RridUsing { get; set; }

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        [SqlName("site")]
        public int Site { get; set; }

        /// <summary>
        /// The public constructor never sets Created, so it holds default(DateTime) unless the
        /// object was loaded from the database.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        public string ToString_PrimaryKey()
        {
            return String.Format("[PK RecId='{0}' ]", RecId);
        }

        public override string ToString()
        {
            // Created is not included in this text, unlike every other column.
            return String.Format("[TgNotUsingMostRecentCard RecId='{0}' MemCode='{1}' T='{2}' RridMostRecent='{3}' RridUsing='{4}' CompCode='{5}' Site='{6}' ]", this.RecId, this.MemCode, this.T.MyDt(), this.RridMostRecent, this.RridUsing, this.CompCode, this.Site);
        }

        public TgNotUsingMostRecentCard(int memCode, DateTime t, int rridMostRecent, int rridUsing, string compCode, int site)
        {
            this.MemCode = memCode;
            this.T = t;
            this.RridMostRecent = rridMostRecent;
            this.RridUsing = rridUsing;
            this.CompCode = compCode;
            this.Site = site;
        }

        /// <summary>
        /// Only PopRec calls this; it is the one path that fills RecId and Created from a stored
        /// row.
        /// </summary>
        private TgNotUsingMostRecentCard(int recId, int memCode, DateTime t, int rridMostRecent, int rridUsing, string compCode, int site, DateTime created)
        {
            this.RecId = recId;
            this.MemCode = memCode;
            this.T = t;
            this.RridMostRecent = rridMostRecent;
            this.RridUsing = rridUsing;
            this.CompCode = compCode;
            this.Site = site;
            this.Created = created;
        }

        public string Update(ISql sql)
        {
            // The query text is returned after execution so callers can log what ran.
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);

            // LastInsertID is read straight after ExecNon on the same ISql, so the object learns
            // the key the database just assigned.
            this.RecId = (int)sql.LastInsertID;
            return q;
        }

        public static TgNotUsingMostRecentCard Select(ISql sql, int recId, bool useCache = false)
        {
            // With caching on, a hit returns the shared cached instance, so changes a caller makes
            // to it are seen by later cached lookups.
            if (useCache)
            {
                string cacheKeyPrimary = String.Format("PK_{0}", recId);
                TgNotUsingMostRecentCard cacheResult = _cache.Get(cacheKeyPrimary);
                if (cacheResult != null)
                    return cacheResult;

                // A missing row is cached as a null Item, but Get returns null for it, so the next
                // cached call queries the database again rather than trusting the miss.
                cacheResult = Select(sql, recId, false);
                _cache.Set(cacheKeyPrimary, cacheResult);
                return cacheResult;
            }

            // The key goes through sql.Esc before being placed in the query text.
            string q = SelectFieldList + " WHERE `tg_not_using_most_recent_card`.`rec_id` = " + sql.Esc(recId);
            using (IRtMySqlDataReader r = sql.Exec(q))
            {
                if (r.Read())
                {
                    return PopRec(r);
                }
                else
                {
                    return null;
                }
            }
        }

        public static TgNotUsingMostRecentCard Select(ISql sql, int memCode, DateTime t, bool useCache = false)
        {
            if (useCache)
            {
                // The "UK0_" prefix keeps these keys apart from "PK_" keys in the single shared
                // dictionary; for example memCode 42 gives a key beginning "UK0_42_" followed by
                // the formatted time.
                string cacheKeyUnique0 = String.Format("UK0_{0}_{1}", memCode, t.MyDt());
                TgNotUsingMostRecentCard cacheResult = _cache.Get(cacheKeyUnique0);
                if (cacheResult != null)
                    return cacheResult;

                cacheResult = Select(sql, memCode, t, false);
                _cache.Set(cacheKeyUnique0, cacheResult);
                return cacheResult;
            }

            // Only the first matching row is read; any further rows with the same mem_code and t
            // are ignored.
            string q = SelectFieldList + " WHERE `tg_not_using_most_recent_card`.`mem_code` = " + sql.Esc(memCode) + " AND `tg_not_using_most_recent_card`.`t` = " + sql.Esc(t) + "";
            using (IRtMySqlDataReader r = sql.Exec(q))
            {
                if (r.Read())
                {
                    return PopRec(r);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The where text is appended verbatim after " WHERE "; a null or empty value leaves the
        /// clause off and returns every row.
        /// </summary>
        public static List<TgNotUsingMostRecentCard> SelectList(ISql sql, string @where = null, bool addResultToCache = false)
        {
            string q = SelectFieldList;
            if (!String.IsNullOrEmpty(@where))
                q = q + " WHERE " + @where;

            return SelectList_Int(sql, q, addResultToCache);
        }

        public static List<TgNotUsingMostRecentCard> SelectList_WithJoin(ISql sql, string join, string @where = null, bool addResultToCache = false)
        {
            // The caller supplies everything after "JOIN", including the join condition. Only this
            // table's columns are selected, so PopRec's ordinals still line up.
            string q = @"SELECT `tg_not_using_most_recent_card`.`rec_id`, `tg_not_using_most_recent_card`.`mem_code`, `tg_not_using_most_recent_card`.`t`, `tg_not_using_most_recent_card`.`rrid_most_recent`, `tg_not_using_most_recent_card`.`rrid_using`, `tg_not_using_most_recent_card`.`comp_code`, `tg_not_using_most_recent_card`.`site`, `tg_not_using_most_recent_card`.`created` FROM `tg_not_using_most_recent_card` JOIN " + join;
            if (!String.IsNullOrEmpty(@where))
                q = q + " WHERE " + @where;

            return SelectList_Int(sql, q, addResultToCache);
        }

        private static List<TgNotUsingMostRecentCard> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var result = new List<TgNotUsingMostRecentCard>();

            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                while (r.Read())
                {
                    result.Add(PopRec(r));
                }
            }

            // Results are cached by primary key only, so a later unique-key Select still misses
            // the cache for these rows.
            if (addResultToCache)
            {
                foreach (var rec in result)
                {
                    string cacheKeyPrimary = String.Format("PK_{0}", rec.RecId);
                    _cache.Set(cacheKeyPrimary, rec);
                }
            }

            return result;
        }

        private static TgNotUsingMostRecentCard PopRec(IRtMySqlDataReader r)
        {
            // Each ordinal matches its position in SelectFieldList, and the values are passed in
            // the private constructor's parameter order.
            return new TgNotUsingMostRecentCard(r.GetInt32(0), r.GetInt32(1), r.GetDateTime(2), r.GetInt32(3), r.GetInt32(4), r.GetString(5), r.GetInt32(6), r.GetDateTime(7));
        }

        public static void BulkInsert(ISql sql, IEnumerable<TgNotUsingMostRecentCard> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // A null or empty sequence returns before any SQL runs.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();
            foreach (TgNotUsingMostRecentCard rec in items)
            {
                // An empty builder means a new statement is starting, so it gets the insert
                // header; later rows are joined with ", " as extra value tuples.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }

                sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

                // Once the text passes 1047552 characters, the batch is sent and the builder
                // cleared, so the next row starts a fresh statement with its own header.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }


            // Sends whatever rows remain after the last size-triggered flush.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
                sb.Length = 0;
            }
        }

        /// <summary>
        /// There is one static instance per class, so every caller of these Select methods shares
        /// the same cache.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        private class Cache : VelvoVex.Data.DataClients.MySqlConnector.IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // The maximum entry age comes from the value AutoCache.RegisterCache returns at
                // registration.
                this.MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // The snapshot is copied under the lock so callers can enumerate without
                        // holding it; entries that Get has set to null are copied as null.
                        var result = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec rec in _items.Values)
                        {
                            result.Add(rec);
                        }
                        return result;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName { get { return "tg_not_using_most_recent_card"; } }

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

            public TgNotUsingMostRecentCard Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        return null;

                    CacheRec rec = _items[cacheKey];
                    if (rec == null)
                        return null;

                    // An entry is served only while it is younger than MaxCacheAge, measured from
                    // when Set created it.
                    if (rec.Age < this.MaxCacheAge)
                        return rec.Item;

                    // An expired entry is replaced with null rather than removed, so its key stays
                    // in the dictionary until Set overwrites it or Flush clears it.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, TgNotUsingMostRecentCard rec)
            {
                // Each Set builds a new CacheRec with a fresh timestamp, so overwriting a key also
                // restarts its age.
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
                return String.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, _items.Count);
            }
        }

        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public TgNotUsingMostRecentCard Item { get; private set; }
            public object ItemAsObject { get { return this.Item; } }

            public DateTime Created { get; private set; }
            /// <summary>
            /// Age uses UtcNow to match the UtcNow timestamp stored in Created.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - this.Created; } }


            public CacheRec(string cacheKey, TgNotUsingMostRecentCard rec)
            {
                this.CacheKey = cacheKey;
                this.Item = rec;
                this.Created = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return String.Format("[CacheItem created='{0}' key='{1}']", this.Created.MyDt(), this.CacheKey);
            }
        }

        public static string SqlTableName { get { return "`tg_not_using_most_recent_card`"; } }

        /// <summary>
        /// Table-qualified, backtick-quoted column names for building the where and join strings
        /// passed to SelectList and SelectList_WithJoin.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string RecId { get { return "`tg_not_using_most_recent_card`.`rec_id`"; } }
            public static string MemCode { get { return "`tg_not_using_most_recent_card`.`mem_code`"; } }
            public static string T { get { return "`tg_not_using_most_recent_card`.`t`"; } }
            public static string RridMostRecent { get { return "`tg_not_using_most_recent_card`.`rrid_most_recent`"; } }
            public static string RridUsing { get { return "`tg_not_using_most_recent_card`.`rrid_using`"; } }
            public static string CompCode { get { return "`tg_not_using_most_recent_card`.`comp_code`"; } }
            public static string Site { get { return "`tg_not_using_most_recent_card`.`site`"; } }
            public static string Created { get { return "`tg_not_using_most_recent_card`.`created`"; } }
        }
    }
}
