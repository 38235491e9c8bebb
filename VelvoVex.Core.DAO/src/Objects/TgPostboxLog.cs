/*
 * Maps rows of the tg_postbox_log table to TgPostboxLog objects and back. Objects come from two
 * places: the public constructor, which leaves Id and T unset until an insert or a read, and the
 * private constructor, which PopRec calls for each row a reader returns. SqlAtt builds the insert
 * and update SQL from the SqlName attributes on the class and its properties. Selects use
 * hand-written column lists, and PopRec depends on their column order. A static per-class cache
 * keyed "PK_<id>" is filled by Select with useCache and by list selects with addResultToCache; its
 * entries expire after the age AutoCache returns when the cache registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Text;
namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_postbox_log")]
    public class TgPostboxLog : IDbCrud
    {
        /// <summary>
        /// Auto-increment primary key. It has a private setter, so it is assigned only by the
        /// row-reading constructor or by Insert, from the connection's last insert id.
        /// </summary>
        [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
        public int Id { get; private set; }
        /// <summary>
        /// Not set by the public constructor, so a new object keeps default(DateTime) until it is
        /// re-read from the table. ToString leaves it out.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; set; }
        [SqlName("comp_code_from")]
        public string CompCodeFrom { get; set; }
        [SqlName("comp_code_to")]
        public string CompCodeTo { get; set; }
        [SqlName("user_mem_code")]
        public int UserMemCode { get; set; }
        [SqlName("client_id")]
        public int ClientId { get; set; }
        [SqlName("ip_address")]
        public string IpAddress { get; set; }
        [SqlName("tg_microlise_id")]
        public long? TgMicroliseId { get; set; }
        [SqlName("size")]
        public int? Size { get; set; }
        [SqlName("extern_reference")]
        public string ExternReference { get; set; }

        /// <summary>
        /// Formats only the primary key, for example "[PK Id='42' ]".
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        public override string ToString()
        {
            return $"[TgPostboxLog Id='{Id}' CompCodeFrom='{CompCodeFrom}' CompCodeTo='{CompCodeTo}' UserMemCode='{UserMemCode}' ClientId='{ClientId}' IpAddress='{IpAddress}' TgMicroliseId='{TgMicroliseId}' Size='{Size}' ExternReference='{ExternReference}' ]";
        }

        /// <summary>
        /// Builds a record that is not yet stored. Id stays 0 and T stays default until Insert or a
        /// later select fills them.
        /// </summary>
        public TgPostboxLog(string compCodeFrom, string compCodeTo, int userMemCode, int clientId, string ipAddress, long? tgMicroliseId, int? size, string externReference)
        {
            this.CompCodeFrom = compCodeFrom;
            this.CompCodeTo = compCodeTo;
            this.UserMemCode = userMemCode;
            this.ClientId = clientId;
            this.IpAddress = ipAddress;
            this.TgMicroliseId = tgMicroliseId;
            this.Size = size;
            this.ExternReference = externReference;
        }

        /// <summary>
        /// Private, so a fully populated object, including Id and T, can only come from PopRec.
        /// </summary>
        TgPostboxLog(int id, DateTime t, string compCodeFrom, string compCodeTo, int userMemCode, int clientId, string ipAddress, long? tgMicroliseId, int? size, string externReference)
        {
            this.Id = id;
            this.T = t;
            this.CompCodeFrom = compCodeFrom;
            this.CompCodeTo = compCodeTo;
            this.UserMemCode = userMemCode;
            this.ClientId = clientId;
            this.IpAddress = ipAddress;
            this.TgMicroliseId = tgMicroliseId;
            this.Size = size;
            this.ExternReference = externReference;
        }

        /// <summary>
        /// Builds the update statement from this object's attribute-mapped properties, runs it and
        /// returns the SQL text so callers can log it.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Uses SqlAtt.EInsertOption.Ignore when no option is given.
        /// </summary>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Ignore);
        }

        /// <summary>
        /// Runs the insert, then copies sql.LastInsertID into Id. The statement and the
        /// LastInsertID read must therefore use the same connection with no other insert between
        /// them. The value is narrowed to int by the cast.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Loads one row by primary key, or returns null when no row matches. With useCache the
        /// cache is checked first, and on a miss the uncached path runs and its result is stored. A
        /// missing row is stored as a null item, which Get returns as null, so the next cached call
        /// queries the table again.
        /// </summary>
        public static TgPostboxLog Select(ISql sql, int id, bool useCache = false)
        {
            if (useCache)
            {
                string cacheKey = $"PK_{id}";
                TgPostboxLog rec1 = _cache.Get(cacheKey);
                if (rec1 is not null) return rec1;
                rec1 = Select(sql, id);
                _cache.Set(cacheKey, rec1);
                return rec1;
            }

                // The id is passed through sql.Esc before being appended. The column order here
                // must match the ordinals PopRec reads.
                string query = "SELECT `tg_postbox_log`.`id`, `tg_postbox_log`.`t`, `tg_postbox_log`.`comp_code_from`, `tg_postbox_log`.`comp_code_to`, `tg_postbox_log`.`user_mem_code`, `tg_postbox_log`.`client_id`, `tg_postbox_log`.`ip_address`, `tg_postbox_log`.`tg_microlise_id`, `tg_postbox_log`.`size`, `tg_postbox_log`.`extern_reference` FROM `tg_postbox_log` WHERE `tg_postbox_log`.`id` = " + sql.Esc(id);

            using (var r = sql.Exec(query))
            {
            if (r.Read()) 
                {
                return PopRec(r);
                }
            return null; 
            }
        }

        /// <summary>
        /// The where text is appended verbatim after " WHERE ". Null or empty returns every row in
        /// the table.
        /// </summary>
        public static List<TgPostboxLog> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            // SelectFieldList
            string query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// The join text follows "JOIN " verbatim and may carry its own ON clause. Only this
        /// table's columns are selected, so PopRec's ordinals still line up. SqlFieldNames gives
        /// qualified column names for composing join and where strings.
        /// </summary>
        public static List<TgPostboxLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // SelectFieldList_WithTablenamePrefix
            string query = "SELECT `tg_postbox_log`.`id`, `tg_postbox_log`.`t`, `tg_postbox_log`.`comp_code_from`, `tg_postbox_log`.`comp_code_to`, `tg_postbox_log`.`user_mem_code`, `tg_postbox_log`.`client_id`, `tg_postbox_log`.`ip_address`, `tg_postbox_log`.`tg_microlise_id`, `tg_postbox_log`.`size`, `tg_postbox_log`.`extern_reference` FROM `tg_postbox_log` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Reads every row into a list before the reader is disposed, then optionally caches each
        /// record under "PK_&lt;Id&gt;", the same key Select uses. This lets a list query warm the
        /// cache for later single-row lookups.
        /// </summary>
        static List<TgPostboxLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {

            var buf = new List<TgPostboxLog>();
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                {
                    buf.Add(PopRec(r));
                }
            }

            if (addResultToCache) {
                foreach (TgPostboxLog rec in buf) {
                    string cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey,rec);
                };
            }

                return buf;
        }

        /// <summary>
        /// Reads by ordinal in the exact order of the SELECT lists above. The N-suffixed readers
        /// feed the nullable parameters for tg_microlise_id, size and extern_reference.
        /// </summary>
        static TgPostboxLog PopRec(IRtMySqlDataReader r)
        {
            return new TgPostboxLog(r.GetInt32(0), r.GetDateTime(1), r.GetString(2), r.GetString(3), r.GetInt32(4), r.GetInt32(5), r.GetString(6), r.GetInt64N(7), r.GetInt32N(8), r.GetStringN(9));
        }

        /// <summary>
        /// Joins items into multi-row insert statements. The first item after an empty buffer
        /// writes the header, and each later item is prefixed with ", ". For example, three small
        /// items produce header+row1, ", "+row2, ", "+row3, run as one ExecNon at the end. Insert
        /// ids are not copied back into the items. A null or empty sequence does nothing.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgPostboxLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Ignore)
        {
            if (items == null || items.Count() == 0)
                return;

            var sb = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");

                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // see limit https://github.com/mysql/mysql-server/blob/5c9a1fc5e6c371467c85ea85aea689627059d4c3/sql/packet/packet.h#L87
                // 1024*1024 == 1048576
                if (sb.Length > 1047552)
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

        /// <summary>
        /// SqlTableName is the backticked table name for hand-built SQL. Cache is a lock-guarded
        /// dictionary of CacheRec keyed by string; its maximum age comes from registering with
        /// AutoCache in the constructor.
        /// </summary>
        public static string SqlTableName { get { return "`tg_postbox_log`"; } } class Cache : IAutoCache
        {
            public TimeSpan MaxCacheAge { get; set; }
            readonly Dictionary<string, CacheRec> _items = new();
            public Cache()
            {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            /// <summary>
            /// Returns a copy of the values taken under the lock, so callers can enumerate it while
            /// other threads change the cache.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        List<ICacheRec> l = new(_items.Count);
                        foreach (CacheRec c in _items.Values)
                            l.Add(c);
                        return l;
                    }
                }
            }
            public string CacheTableName { get { return "tg_postbox_log"; } }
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
            /// Returns the item only while its age is below MaxCacheAge. An expired entry is
            /// overwritten with null rather than removed, so the key stays present and later calls
            /// return null until Set replaces it.
            /// </summary>
            public TgPostboxLog Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        return null;

                    var rec = _items[cacheKey];
                    if (rec == null)
                        return null;

                    if (rec.Age < MaxCacheAge)
                        return rec.Item;

                    _items[cacheKey] = null;
                    return null;
                }
            }
            /// <summary>
            /// Insert-or-replace. Replacing creates a new CacheRec, so the entry's age restarts
            /// from now.
            /// </summary>
            public void Set(string cacheKey, TgPostboxLog rec)
            {
                var r = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, r);
                    else
                        _items[cacheKey] = r;
                }
            }
            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }
        class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public TgPostboxLog Item { get; private set; }
            public object ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            /// <summary>
            /// Measured against UtcNow, matching Created, so local clock offset changes do not
            /// affect expiry.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            public CacheRec(string cacheKey, TgPostboxLog rec)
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
        /// <summary>
        /// One cache shared by all callers in the process, created on first use of the class's
        /// static members.
        /// </summary>
        static readonly Cache _cache = new Cache();

        const string SelectFieldList = "SELECT `tg_postbox_log`.`id`, `tg_postbox_log`.`t`, `tg_postbox_log`.`comp_code_from`, `tg_postbox_log`.`comp_code_to`, `tg_postbox_log`.`user_mem_code`, `tg_postbox_log`.`client_id`, `tg_postbox_log`.`ip_address`, `tg_postbox_log`.`tg_microlise_id`, `tg_postbox_log`.`size`, `tg_postbox_log`.`extern_reference` FROM `tg_postbox_log`";

        public static class SqlFieldNames
        {
            public static string Id { get { return "`tg_postbox_log`.`id`"; } }
            public static string T { get { return "`tg_postbox_log`.`t`"; } }
            public static string CompCodeFrom { get { return "`tg_postbox_log`.`comp_code_from`"; } }
            public static string CompCodeTo { get { return "`tg_postbox_log`.`comp_code_to`"; } }
            public static string UserMemCode { get { return "`tg_postbox_log`.`user_mem_code`"; } }
            public static string ClientId { get { return "`tg_postbox_log`.`client_id`"; } }
            public static string IpAddress { get { return "`tg_postbox_log`.`ip_address`"; } }
            public static string TgMicroliseId { get { return "`tg_postbox_log`.`tg_microlise_id`"; } }
            public static string Size { get { return "`tg_postbox_log`.`size`"; } }
            public static string ExternReference { get { return "`tg_postbox_log`.`extern_reference`"; } }
        }
    }
}
