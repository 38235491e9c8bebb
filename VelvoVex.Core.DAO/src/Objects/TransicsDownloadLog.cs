/*
 * Maps rows of the transics_download_log table to objects and back. Select methods build SELECT
 * text with one fixed column order, and PopRec reads each row by position in that order. Insert
 * and Update build their SQL from the current property values and return it. Insert also reads the
 * new id back into Id. A private per-type cache, keyed "PK_{id}", answers Select when useCache is
 * true and is filled by the list selects when addResultToCache is set. Entries expire once they
 * are older than the MaxCacheAge that AutoCache.RegisterCache returns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("transics_download_log")]
    public class TransicsDownloadLog : IDbCrud
    {
        /// <summary>
        /// Id has a private setter, so it changes only when the row constructor reads a row or when
        /// Insert stores the last insert id. It stays 0 on objects made with the public constructor
        /// until Insert runs.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        [SqlName("transics_comp_id")]
        public int TransicsCompId { get; set; }

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        /// <summary>
        /// Trigger: t - auto insert current date
        /// </summary>
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; set; }

        [SqlName("file_name")]
        public string FileName { get; set; }

        /// <summary>
        /// Nullable because PopRec reads this column with GetInt32N, so a NULL in the database
        /// becomes null here.
        /// </summary>
        [SqlName("transics_id")]
        public int? TransicsId { get; set; }

        [SqlName("download_t")]
        public DateTime DownloadT { get; set; }

        /// <summary>
        /// String view of DownloadType for the download_type column. The getter returns the enum's
        /// Description text ("driver" or "vu"), and the setter parses such text back into the enum.
        /// </summary>
        [SqlName("download_type")]
        public string _downloadType
        {
            get { return DownloadType.GetEnumDescription() ; }
            set { DownloadType = (EDownloadType)EnumExtension.Parse(typeof(EDownloadType), value); }
        }
        /// <summary>
        /// The enum holds the value, and _downloadType is computed from it, so the two never
        /// disagree.
        /// </summary>
        public EDownloadType DownloadType { get; set; }

        #region ToString, ToString_PrimaryKey

        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // T is left out of this text, while every other mapped property is listed.
            return $"[TransicsDownloadLog Id='{Id}' TransicsCompId='{TransicsCompId}' CompCode='{CompCode}' FileName='{FileName}' TransicsId='{TransicsId}' DownloadT='{DownloadT.MyDt()}' DownloadType='{DownloadType}' ]";
        }
        #endregion // ToString, ToString_PrimaryKey

        #region Constructors

        #region Constructor - TransicsDownloadLog(int transicsCompId, string compCode, string fileName, int? transicsId, DateTime downloadT, EDownloadType downloadType)
        /// <summary>
        /// Constructor for new records: Id stays 0 and T keeps its default, since the attribute
        /// marks the column read-only.
        /// </summary>
        [DebuggerStepThrough]
        public TransicsDownloadLog(int transicsCompId, string compCode, string fileName, int? transicsId, DateTime downloadT, EDownloadType downloadType)
        {
            TransicsCompId = transicsCompId;
            CompCode = compCode;
            FileName = fileName;
            TransicsId = transicsId;
            DownloadT = downloadT;
            DownloadType = downloadType;
        }
        #endregion // Constructor - TransicsDownloadLog(int transicsCompId, string compCode, string fileName, int? transicsId, DateTime downloadT, EDownloadType downloadType)

        #region Constructor - TransicsDownloadLog(int id, int transicsCompId, string compCode, DateTime t, string fileName, int? transicsId, DateTime downloadT, string downloadType)
        /// <summary>
        /// Used only by PopRec to rebuild a stored row, which is why it also takes id and t. The
        /// download type comes in as the raw column text.
        /// </summary>
        [DebuggerStepThrough]
        private TransicsDownloadLog(int id, int transicsCompId, string compCode, DateTime t, string fileName, int? transicsId, DateTime downloadT, string downloadType)
        {
            Id = id;
            TransicsCompId = transicsCompId;
            CompCode = compCode;
            T = t;
            FileName = fileName;
            TransicsId = transicsId;
            DownloadT = downloadT;
            // Assigning through _downloadType parses the stored text, for example "vu", into
            // EDownloadType.vu.
            _downloadType = downloadType;
        }
        #endregion // Constructor - TransicsDownloadLog(int id, int transicsCompId, string compCode, DateTime t, string fileName, int? transicsId, DateTime downloadT, string downloadType)

        #endregion // Constructors

        #region Update, Insert

        /// <summary>
        /// UPDATE query with current values on the object
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The query is built from all current property values and returned so callers can log
            // it.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// INSERT query with current values on the object
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Default);
        }

        /// <summary>
        /// Insert the values from this object, to the database
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Id is read from sql.LastInsertID right after ExecNon on the same ISql, so nothing
            // else should run on that connection in between.
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }

        #endregion // Update, Insert

        #region  SelectXXX Methods

        /// <summary>
        /// Select a TransicsDownloadLog from the database, from a primary key
        /// </summary>
        [DebuggerStepThrough]
        public static TransicsDownloadLog Select(ISql sql, int id, bool useCache = false)
        {
            // Cached path: for id 5 the key is "PK_5". On a miss it calls itself with useCache
            // false to query the database, then stores the result.
            if (useCache)
            {
                var key = $"PK_{id}";
                var rec = _cache.Get(key);
                if (rec != null) return rec;
                rec = Select(sql, id, false);
                // A null result is stored as well, but Get treats a null entry as a miss, so an id
                // with no row is queried again on every call.
                _cache.Set(key, rec);
                return rec;
            }

            string query = SelectFieldList + $" WHERE `transics_download_log`.`id` = " + sql.Esc(id);
            // Only the first row is read; the WHERE is on the primary key, so at most one row is
            // expected.
            using (var r = sql.Exec(query))
                if (r.Read()) {
                    return PopRec(r);
                }
            return null;
        }

        /// <summary>
        /// Select a list of  TransicsDownloadLog from the database
        /// </summary>
        [DebuggerStepThrough]
        public static List<TransicsDownloadLog> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            // where is raw SQL text and is appended unchanged after " WHERE ". SqlFieldNames gives
            // qualified column names for building it.
            string query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Select a list of  TransicsDownloadLog from the database, with a JOIN
        /// </summary>
        [DebuggerStepThrough]
        public static List<TransicsDownloadLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // Uses the same column list as SelectFieldList so PopRec's positions still match. join
            // is placed right after "JOIN", so it must carry the table name and its ON condition.
            string query = "SELECT `transics_download_log`.`id`, `transics_download_log`.`transics_comp_id`, `transics_download_log`.`comp_code`, `transics_download_log`.`t`, `transics_download_log`.`file_name`, `transics_download_log`.`transics_id`, `transics_download_log`.`download_t`, `transics_download_log`.`download_type` FROM `transics_download_log` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Shared reader loop for both list selects. Rows are materialised before any caching
        /// happens.
        /// </summary>
        private static List<TransicsDownloadLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var list = new List<TransicsDownloadLog>();
            using (var r = sql.Exec(query))
                while (r.Read())
                    list.Add(PopRec(r));
            
            // Each row is cached under "PK_{Id}", replacing any older entry and restarting its
            // age.
            if (addResultToCache)
            {
                foreach (var item in list) {
                    var key = $"PK_{item.Id}";
                    _cache.Set(key, item);
                }
            }
            return list;
        }

        /// <summary>
        /// Column indexes 0 to 7 follow the SELECT order: id, transics_comp_id, comp_code, t,
        /// file_name, transics_id, download_t, download_type. Reordering either SELECT string
        /// without changing this breaks the mapping. file_name and transics_id use the N readers.
        /// </summary>
        private static TransicsDownloadLog PopRec(IRtMySqlDataReader r)
        {
            return new TransicsDownloadLog(
                r.GetInt32(0),
                r.GetInt32(1),
                r.GetString(2),
                r.GetDateTime(3),
                r.GetStringN(4),
                r.GetInt32N(5),
                r.GetDateTime(6),
                r.GetString(7)
                );
        }
        #endregion  // SelectXXX Methods

        #region  BulkInsert

        /// <summary>
        /// Insert a list of TransicsDownloadLog into a database
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TransicsDownloadLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // Count() enumerates items once before the loop does. A null or empty input sends no
            // query.
            if (items == null || items.Count() == 0)
                return;

            var sb = new StringBuilder();

            // Builds multi-row INSERT statements: one header, then rows joined by ", ". An empty
            // builder means a new statement has to start.
            foreach (var rec in items)
            {
                //insert the values from this object into the database
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

                // The batch is sent once the text passes 1047552 characters (1023 × 1024), so a
                // batch can run over that limit by one row. Resetting the length makes the next
                // row start a fresh header.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            // Sends whatever is left below the limit; the flush above may already have emptied it.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }
        #endregion  // BulkInsert

        #region   SqlFieldNames

        /// <summary>
        /// Backtick-quoted, table-qualified column names, so where and join text passed to the list
        /// selects stays unambiguous.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return "`transics_download_log`.`id`"; } }
            public static string TransicsCompId { get { return "`transics_download_log`.`transics_comp_id`"; } }
            public static string CompCode { get { return "`transics_download_log`.`comp_code`"; } }
            public static string T { get { return "`transics_download_log`.`t`"; } }
            public static string FileName { get { return "`transics_download_log`.`file_name`"; } }
            public static string TransicsId { get { return "`transics_download_log`.`transics_id`"; } }
            public static string DownloadT { get { return "`transics_download_log`.`download_t`"; } }
            public static string DownloadType { get { return "`transics_download_log`.`download_type`"; } }
        }
        #endregion   // SqlFieldNames
        public static string SqlTableName { get { return "`transics_download_log`"; } }

        #region DownloadType:

        /// <summary>
        /// The Description texts are the strings stored in download_type and read back by
        /// _downloadType.
        /// </summary>
        public enum EDownloadType
        {
            [Description("driver")]
            driver,
            [Description("vu")]
            vu,
        }
        #endregion // DownloadType:

        /// <summary>
        /// Its column order must match the indexes PopRec reads.
        /// </summary>
        private const string SelectFieldList = "SELECT `transics_download_log`.`id`, `transics_download_log`.`transics_comp_id`, `transics_download_log`.`comp_code`, `transics_download_log`.`t`, `transics_download_log`.`file_name`, `transics_download_log`.`transics_id`, `transics_download_log`.`download_t`, `transics_download_log`.`download_type` FROM `transics_download_log`";

        #region Cache

        /// <summary>
        /// Cache to save the data in the server memory 
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// The constructor registers this instance with AutoCache and takes its maximum age from
        /// the return value. Because _cache is static readonly, this happens once, when the type is
        /// first initialised.
        /// </summary>
        private class Cache : IAutoCache
        {
            public Cache()
            {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            public System.TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName { get { return "transics_download_log"; } }

            /// <summary>
            /// Keyed by "PK_{id}". Flush, Items, Get and Set lock on this dictionary.
            /// </summary>
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            #region IAutoCache Members

            /// <summary>
            /// Clears every entry, so the next cached Select goes to the database.
            /// </summary>
            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }

            /// <summary>
            /// Returns a copy taken under the lock, so callers can enumerate it without holding the
            /// lock. It can contain null entries for keys that Get has expired.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        var list = new List<ICacheRec>(_items.Count);
                        foreach (var rec in _items.Values)
                            list.Add(rec);
                        return list;
                    }
                }
            }

            /// <summary>
            /// Counts keys, including those whose entry Get set to null on expiry.
            /// </summary>
            public int Count()
            {
                return _items.Count();
            }
            #endregion

            /// <summary>
            /// Returns null when the key is absent, when its entry is null, or when the entry's age
            /// has reached MaxCacheAge. For example, with a 10-minute limit an 11-minute-old entry
            /// returns null. An expired entry is replaced by null, but the key is kept.
            /// </summary>
            public TransicsDownloadLog Get(string cacheKey)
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
            /// The record, stamped with the current UTC time, is built before taking the lock. An
            /// existing key is overwritten, which also replaces a null left by expiry.
            /// </summary>
            public void Set(string cacheKey, TransicsDownloadLog rec)
            {
                var rec1 = new CacheRec(cacheKey, rec);

                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, rec1);
                    else
                        _items[cacheKey] = rec1;
                }
            }
            
            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }

        /// <summary>
        /// Pairs a cached object with its key and its UTC creation time. Age is computed on each
        /// read as DateTime.UtcNow minus Created.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public TransicsDownloadLog Item { get; private set; }
            public object ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, TransicsDownloadLog rec)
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
        #endregion  // Cache
    }
}
