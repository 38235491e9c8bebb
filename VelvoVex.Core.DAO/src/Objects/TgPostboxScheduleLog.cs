/*
 * Maps rows of the tg_postbox_schedule_log table to TgPostboxScheduleLog objects. The public
 * constructor builds an unsaved record without Id or T. Insert stores it and takes Id from the
 * connection's last insert id. Update and the inserts get their SQL from SqlAtt via the SqlName
 * attributes, while Select, SelectList and SelectList_WithJoin run fixed column lists that PopRec
 * reads by ordinal. Results can go into a static per-class cache under "PK_<id>" keys, which
 * AutoCache registers and whose entries lapse after MaxCacheAge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Text;
namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_postbox_schedule_log")]
    public class TgPostboxScheduleLog : IDbCrud
    {
        /// <summary>
        /// Assigned only by the private constructor or by Insert, because the setter is private.
        /// </summary>
        [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
        public int Id { get; private set; }
        /// <summary>
        /// The public constructor does not set it, so it holds default(DateTime) until the row is
        /// read back.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; set; }
        [SqlName("sid")]
        public long Sid { get; set; }
        [SqlName("comp_code_from")]
        public string CompCodeFrom { get; set; }
        [SqlName("comp_code_to")]
        public string CompCodeTo { get; set; }
        [SqlName("code")]
        public string Code { get; set; }
        [SqlName("schedule_out")]
        public string ScheduleOut { get; set; }
        [SqlName("trep_count")]
        public int? TrepCount { get; set; }

        /// <summary>
        /// Prints only the key, for example "[PK Id='7' ]".
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        public override string ToString()
        {
            return $"[TgPostboxScheduleLog Id='{Id}' Sid='{Sid}' CompCodeFrom='{CompCodeFrom}' CompCodeTo='{CompCodeTo}' Code='{Code}' ScheduleOut='{ScheduleOut}' TrepCount='{TrepCount}' ]";
        }

        /// <summary>
        /// Creates a record not yet in the table. Id is 0 until Insert runs.
        /// </summary>
        public TgPostboxScheduleLog(long sid, string compCodeFrom, string compCodeTo, string code, string scheduleOut, int? trepCount)
        {
            this.Sid = sid;
            this.CompCodeFrom = compCodeFrom;
            this.CompCodeTo = compCodeTo;
            this.Code = code;
            this.ScheduleOut = scheduleOut;
            this.TrepCount = trepCount;
        }

        /// <summary>
        /// Used only by PopRec to rebuild a stored row with its Id and T.
        /// </summary>
        TgPostboxScheduleLog(int id, DateTime t, long sid, string compCodeFrom, string compCodeTo, string code, string scheduleOut, int? trepCount)
        {
            this.Id = id;
            this.T = t;
            this.Sid = sid;
            this.CompCodeFrom = compCodeFrom;
            this.CompCodeTo = compCodeTo;
            this.Code = code;
            this.ScheduleOut = scheduleOut;
            this.TrepCount = trepCount;
        }

        /// <summary>
        /// Returns the executed SQL text after running it.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Defaults to SqlAtt.EInsertOption.Ignore.
        /// </summary>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Ignore);
        }

        /// <summary>
        /// Id is read from sql.LastInsertID right after the statement and cast to int, so this must
        /// run on the same connection as the insert.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// With useCache, a fresh cache hit returns without a query. Otherwise it queries and
        /// stores the result, even when the result is null for a missing id. A null item reads back
        /// as null, so a missing id is queried again each time.
        /// </summary>
        public static TgPostboxScheduleLog Select(ISql sql, int id, bool useCache = false)
        {
            if (useCache)
            {
                string cacheKey = $"PK_{id}";
                TgPostboxScheduleLog rec1 = _cache.Get(cacheKey);
                if (rec1 is not null) return rec1;
                rec1 = Select(sql, id);
                _cache.Set(cacheKey, rec1);
                return rec1;
            }

                // The column order here is the order PopRec expects; any change must be made in
                // both places and in the other SELECT lists.
                string query = "SELECT `tg_postbox_schedule_log`.`id`, `tg_postbox_schedule_log`.`t`, `tg_postbox_schedule_log`.`sid`, `tg_postbox_schedule_log`.`comp_code_from`, `tg_postbox_schedule_log`.`comp_code_to`, `tg_postbox_schedule_log`.`code`, `tg_postbox_schedule_log`.`schedule_out`, `tg_postbox_schedule_log`.`trep_count` FROM `tg_postbox_schedule_log` WHERE `tg_postbox_schedule_log`.`id` = " + sql.Esc(id);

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
        /// The where string goes in unchanged after " WHERE ". Null or empty selects the whole
        /// table.
        /// </summary>
        public static List<TgPostboxScheduleLog> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            // SelectFieldList
            string query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// The join string follows "JOIN " unchanged. Only tg_postbox_schedule_log columns are
        /// selected, so rows map through the same PopRec.
        /// </summary>
        public static List<TgPostboxScheduleLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // SelectFieldList_WithTablenamePrefix
            string query = "SELECT `tg_postbox_schedule_log`.`id`, `tg_postbox_schedule_log`.`t`, `tg_postbox_schedule_log`.`sid`, `tg_postbox_schedule_log`.`comp_code_from`, `tg_postbox_schedule_log`.`comp_code_to`, `tg_postbox_schedule_log`.`code`, `tg_postbox_schedule_log`.`schedule_out`, `tg_postbox_schedule_log`.`trep_count` FROM `tg_postbox_schedule_log` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Fills the list inside the reader's using block, then with addResultToCache stores each
        /// record under "PK_&lt;Id&gt;", the key Select looks up.
        /// </summary>
        static List<TgPostboxScheduleLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {

            var buf = new List<TgPostboxScheduleLog>();
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                {
                    buf.Add(PopRec(r));
                }
            }

            if (addResultToCache) {
                foreach (TgPostboxScheduleLog rec in buf) {
                    string cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey,rec);
                };
            }

                return buf;
        }

        /// <summary>
        /// Reads sid with GetInt64 because Sid is a non-nullable long. schedule_out and trep_count
        /// use the N-suffixed readers for their nullable targets.
        /// </summary>
        static TgPostboxScheduleLog PopRec(IRtMySqlDataReader r)
        {
            return new TgPostboxScheduleLog(r.GetInt32(0), r.GetDateTime(1), r.GetInt64(2), r.GetString(3), r.GetString(4), r.GetString(5), r.GetStringN(6), r.GetInt32N(7));
        }

        /// <summary>
        /// Builds one INSERT header per batch and appends rows separated by ", ". It executes each
        /// time the buffer passes the limit, and once more for any remainder. Nothing runs for null
        /// or empty input. Ids are not written back to the items.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgPostboxScheduleLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Ignore)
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
        /// SqlTableName gives the quoted table name. Cache stores CacheRec entries in a dictionary
        /// guarded by locking on that dictionary, and sets MaxCacheAge from AutoCache.RegisterCache
        /// when it is constructed.
        /// </summary>
        public static string SqlTableName { get { return "`tg_postbox_schedule_log`"; } } class Cache : IAutoCache
        {
            public TimeSpan MaxCacheAge { get; set; }
            readonly Dictionary<string, CacheRec> _items = new();
            public Cache()
            {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            /// <summary>
            /// Copies the current entries under the lock and returns the copy, not the live
            /// dictionary.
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
            public string CacheTableName { get { return "tg_postbox_schedule_log"; } }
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
            /// A missing key, a null entry or an expired entry all return null. An expired entry is
            /// replaced with null and stays in the dictionary.
            /// </summary>
            public TgPostboxScheduleLog Get(string cacheKey)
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
            /// The new record is built outside the lock; adding or replacing happens inside it. A
            /// replaced entry starts a new age.
            /// </summary>
            public void Set(string cacheKey, TgPostboxScheduleLog rec)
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
            public TgPostboxScheduleLog Item { get; private set; }
            public object ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            /// <summary>
            /// Grows from Created using UtcNow; Get compares it with MaxCacheAge.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            public CacheRec(string cacheKey, TgPostboxScheduleLog rec)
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
        /// Static, so every caller of this type shares these cached rows and their expiry.
        /// </summary>
        static readonly Cache _cache = new Cache();

        const string SelectFieldList = "SELECT `tg_postbox_schedule_log`.`id`, `tg_postbox_schedule_log`.`t`, `tg_postbox_schedule_log`.`sid`, `tg_postbox_schedule_log`.`comp_code_from`, `tg_postbox_schedule_log`.`comp_code_to`, `tg_postbox_schedule_log`.`code`, `tg_postbox_schedule_log`.`schedule_out`, `tg_postbox_schedule_log`.`trep_count` FROM `tg_postbox_schedule_log`";

        /// <summary>
        /// Table-qualified, backticked column names for building where and join text without
        /// ambiguous columns.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return "`tg_postbox_schedule_log`.`id`"; } }
            public static string T { get { return "`tg_postbox_schedule_log`.`t`"; } }
            public static string Sid { get { return "`tg_postbox_schedule_log`.`sid`"; } }
            public static string CompCodeFrom { get { return "`tg_postbox_schedule_log`.`comp_code_from`"; } }
            public static string CompCodeTo { get { return "`tg_postbox_schedule_log`.`comp_code_to`"; } }
            public static string Code { get { return "`tg_postbox_schedule_log`.`code`"; } }
            public static string ScheduleOut { get { return "`tg_postbox_schedule_log`.`schedule_out`"; } }
            public static string TrepCount { get { return "`tg_postbox_schedule_log`.`trep_count`"; } }
        }
    }
}
