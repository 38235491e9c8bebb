/*
 * Maps rows of the im_db_replication_log MySQL table to objects and reads and writes them through
 * an ISql connection: single-row insert and update, key lookup, filtered or joined list selects,
 * and batched multi-row inserts. Rows are identified by DbHost plus T, and that pair also forms
 * the key of a static in-process cache shared by every caller. The cache is used only when Select
 * is called with useCache or a list select is asked to add its results. Entries expire by age
 * against MaxCacheAge, which comes from registering the cache with AutoCache. Every select path
 * reads the same nine columns in the same order, and PopRec depends on that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Diagnostics;
namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("im_db_replication_log")]
    public class ImDbReplicationLog : IDbCrud
    {
        #region Cache
        /// <summary>
        /// One cache instance for the whole process, built on first use of the type, so it is
        /// registered with AutoCache once and is shared by all threads and connections.
        /// </summary>
        static readonly Cache _cache = new Cache();
  
        class Cache : IAutoCache
        {
            /// <summary>
            /// Keys have the form "PK_{dbHost}_{t.MyDt()}". A value can be null after Get finds an
            /// expired entry, because the slot is nulled rather than removed.
            /// </summary>
            readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
                
            public Cache()	
            {
                // The expiry limit is whatever AutoCache.RegisterCache returns for this cache; the
                // public setter lets it be changed afterwards.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
    
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // Copies the values under the lock, so callers enumerate a snapshot that
                        // later Set or Flush calls do not change; slots nulled by expiry come
                        // through as null.
                        List<ICacheRec> result = new List<ICacheRec>(_items.Count);
                        foreach (var x in _items.Values)
                            result.Add(x);
                        return result;
                    }
                }
            }
            
            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName
            {
                get
                {
                    return "im_db_replication_log";
                }
            }
            
            public void Flush()
            {
                lock(_items)
                    _items.Clear();
            }
            
            public int Count()
            {
                // Counts every key, including slots that Get has already nulled after expiry.
                return _items.Count();
            }
        
            /// <summary>
            /// Returns null for an unknown key, for a slot already nulled, and for an entry whose
            /// age has reached MaxCacheAge. Example: with a 5 minute limit, an entry set 6 minutes
            /// ago fails the Age check, its slot is set to null and the caller gets null.
            /// </summary>
            public ImDbReplicationLog Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        return null;
                        
                    CacheRec recCached = _items[cacheKey];
                    if (recCached == null)
                        return null;
                        
                    if (recCached.Age < MaxCacheAge)
                        return recCached.Item;
                        
                    _items[cacheKey] = null;
                    return null;
                }	
            }	
            
            public void Set(string cacheKey, ImDbReplicationLog rec)
            {
                // The record and its creation time are built before the lock is taken, so the
                // entry's age counts from this moment.
                CacheRec recTemp = new CacheRec(cacheKey, rec);
                
                lock (_items)
                {
                    // A new key is added; an existing key, whether live, expired or nulled, is
                    // replaced, which restarts its age.
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, recTemp);
                        return;
                    }

                    _items[cacheKey] = recTemp;
                }
            }

            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }
        
        /// <summary>
        /// Pairs a cached row with its key and its creation time. Item may be null when a lookup
        /// found no row, and Get then returns null as for a miss.
        /// </summary>
        class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public ImDbReplicationLog Item { get; private set; }
                
            public object ItemAsObject
            {
                get
                {
                    return Item;
                }
            }
            public DateTime Created { get; private set; }
            
            /// <summary>
            /// Both sides are in UTC, so local clock or time zone shifts do not change the age.
            /// </summary>
            public TimeSpan Age 
            {
                get
                {
                    return DateTime.UtcNow - Created;
                } 
            }
            
            public CacheRec(string cacheKey, ImDbReplicationLog rec)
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

        #region SqlFieldNames
        /// <summary>
        /// Column names qualified by table and quoted in backticks, for building where or join
        /// clauses in which a bare column name could be ambiguous.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string DbHost { get { return "`im_db_replication_log`.`db_host`"; } }
            public static string T { get { return "`im_db_replication_log`.`t`"; } }
            public static string DbState { get { return "`im_db_replication_log`.`db_state`"; } }
            public static string SecondsBehindMaster { get { return "`im_db_replication_log`.`seconds_behind_master`"; } }
            public static string SecondsBehindMasterDelta { get { return "`im_db_replication_log`.`seconds_behind_master_delta`"; } }
            public static string SecondsBehindMasterDeltaPerMin { get { return "`im_db_replication_log`.`seconds_behind_master_delta_per_min`"; } }
            public static string MaxMemCode { get { return "`im_db_replication_log`.`max_mem_code`"; } }
            public static string Dbms04TimeCounter { get { return "`im_db_replication_log`.`dbms_04_time_counter`"; } }
            public static string RatePercent { get { return "`im_db_replication_log`.`rate_percent`"; } }
        }
        #endregion

        /// <summary>
        /// The column order here fixes the ordinals 0 to 8 that PopRec reads.
        /// </summary>
        private const string SelectFieldList = "SELECT `im_db_replication_log`.`db_host`, `im_db_replication_log`.`t`, `im_db_replication_log`.`db_state`, `im_db_replication_log`.`seconds_behind_master`, `im_db_replication_log`.`seconds_behind_master_delta`, `im_db_replication_log`.`seconds_behind_master_delta_per_min`, `im_db_replication_log`.`max_mem_code`, `im_db_replication_log`.`dbms_04_time_counter`, `im_db_replication_log`.`rate_percent` FROM `im_db_replication_log`";

        #region Constructors
        
        [DebuggerStepThrough]
        public ImDbReplicationLog(string dbHost,DateTime t,string dbState,int? secondsBehindMaster,decimal? secondsBehindMasterDelta,decimal? secondsBehindMasterDeltaPerMin,int? maxMemCode,ulong? dbms04TimeCounter,decimal? ratePercent)
        {
            // The constructor is the only place DbHost and T can be set, since their setters are
            // private; this keeps the key of a loaded row fixed.
            DbHost=dbHost;
            T=t;
            DbState=dbState;
            SecondsBehindMaster=secondsBehindMaster;
            SecondsBehindMasterDelta=secondsBehindMasterDelta;
            SecondsBehindMasterDeltaPerMin=secondsBehindMasterDeltaPerMin;
            MaxMemCode=maxMemCode;
            Dbms04TimeCounter=dbms04TimeCounter;
            RatePercent=ratePercent;
        }
        #endregion

        #region Properties
        /// <summary>
        /// DbHost and T together are the key used by Select's WHERE clause, by the cache key and by
        /// ToString_PrimaryKey.
        /// </summary>
        [SqlName("db_host", true, true)]
        public string DbHost{get; private set;}
        [SqlName("t", true, true)]
        public DateTime T{get; private set;}
        [SqlName("db_state", false, true)]
        public string DbState{get; set;}
        [SqlName("seconds_behind_master", false, true)]
        public int? SecondsBehindMaster{get; set;}
        [SqlName("seconds_behind_master_delta", false, true)]
        public decimal? SecondsBehindMasterDelta{get; set;}
        [SqlName("seconds_behind_master_delta_per_min", false, true)]
        public decimal? SecondsBehindMasterDeltaPerMin{get; set;}
        [SqlName("max_mem_code", false, true)]
        public int? MaxMemCode{get; set;}
        [SqlName("dbms_04_time_counter", false, true)]
        public ulong? Dbms04TimeCounter{get; set;}
        [SqlName("rate_percent", false, true)]
        public decimal? RatePercent{get; set;}
        
        #endregion

        #region ToString / PrimaryKey

        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK DbHost='{DbHost}' T='{T.MyDt()}' ]";
        }

        [DebuggerStepThrough]
        public override string ToString() 
        {
            return $"[ImDbReplicationLog DbHost='{DbHost}' T='{T.MyDt()}' DbState='{DbState}' SecondsBehindMaster='{SecondsBehindMaster}' SecondsBehindMasterDelta='{SecondsBehindMasterDelta}' SecondsBehindMasterDeltaPerMin='{SecondsBehindMasterDeltaPerMin}' MaxMemCode='{MaxMemCode}' Dbms04TimeCounter='{Dbms04TimeCounter}' RatePercent='{RatePercent}' ]";
        }
        #endregion

        #region Update
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // SqlAtt builds the statement from this object's attributed properties. The executed
            // text is returned so callers can log it.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #endregion
        #region Insert        
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Delegates with no insert option.
            return Insert(sql, SqlAtt.EInsertOption.None);
        }
    
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }
        #endregion

        #region Select
        
        //Select db table row from MySql DB table im_db_replication_log
        [DebuggerStepThrough]        
        public static ImDbReplicationLog Select(ISql sql, string dbHost,DateTime t, bool useCache = false)
        {
            // With useCache the method tries the cache first and, on a miss, calls itself with
            // useCache false to read the database.
            string cacheKey;
            if (useCache)
            {
                cacheKey = $"PK_{dbHost}_{t.MyDt()}";
                var recCached = _cache.Get(cacheKey);
                if (recCached != null)
                    return recCached;
                
                recCached = Select(sql, dbHost,t, useCache: false);
                // A missing row is stored too, as an entry whose Item is null; Get returns that
                // null, so the next cached call queries the database again.
                _cache.Set(cacheKey, recCached);
                return recCached;
            }
            
            // Both key values go through sql.Esc before being placed in the statement.
            string query = "SELECT `im_db_replication_log`.`db_host`, `im_db_replication_log`.`t`, `im_db_replication_log`.`db_state`, `im_db_replication_log`.`seconds_behind_master`, `im_db_replication_log`.`seconds_behind_master_delta`, `im_db_replication_log`.`seconds_behind_master_delta_per_min`, `im_db_replication_log`.`max_mem_code`, `im_db_replication_log`.`dbms_04_time_counter`, `im_db_replication_log`.`rate_percent` FROM `im_db_replication_log` WHERE `im_db_replication_log`.`db_host` = " + sql.Esc(dbHost) + " AND `im_db_replication_log`.`t` = " + sql.Esc(t) + "";
            
            using IRtMySqlDataReader r = sql.Exec(query);
            // Only the first row is read, because the key is expected to match at most one row.
            // Null means no match.
            if (r.Read())
                return PopRec(r);
            return null;
        }
    
        //Select list of rows from table im_db_replication_log
        [DebuggerStepThrough]
        public static List<ImDbReplicationLog> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + @where;
            return SelectList_Int(sql, query, addResultToCache);
        }
        
        //Load list of ImDbReplicationLog using join from other tables
        [DebuggerStepThrough]
        public static List<ImDbReplicationLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The join text follows "JOIN" unchanged, so it must carry the other table and its ON
            // condition.
            string query = "SELECT `im_db_replication_log`.`db_host`, `im_db_replication_log`.`t`, `im_db_replication_log`.`db_state`, `im_db_replication_log`.`seconds_behind_master`, `im_db_replication_log`.`seconds_behind_master_delta`, `im_db_replication_log`.`seconds_behind_master_delta_per_min`, `im_db_replication_log`.`max_mem_code`, `im_db_replication_log`.`dbms_04_time_counter`, `im_db_replication_log`.`rate_percent` FROM `im_db_replication_log` JOIN " + join;
            if (!String.IsNullOrEmpty(where))
                query += " WHERE " + @where;
            return SelectList_Int(sql, query, addResultToCache);
        }
        /// <summary>
        /// Reads every row into the list first and caches afterwards, so the reader is finished
        /// before any cache work.
        /// </summary>
        private static List<ImDbReplicationLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            List<ImDbReplicationLog> lst = new List<ImDbReplicationLog>();
            using IRtMySqlDataReader r = sql.Exec(query);
            while (r.Read())
                lst.Add(PopRec(r));
            if (!addResultToCache)
                return lst;
            
            foreach (ImDbReplicationLog rec in lst)
            {
                // Same key format as Select, so rows cached by a list load answer later single-row
                // cached lookups until they expire.
                string cacheKey = $"PK_{rec.DbHost}_{rec.T.MyDt()}";
                _cache.Set(cacheKey, rec);
            }
            return lst;
        }

        private static ImDbReplicationLog PopRec(IRtMySqlDataReader r)
        {
            // Columns 0 to 2 are read with non-null getters; the N-suffixed getters for 3 to 8
            // return null for SQL NULL.
            return new ImDbReplicationLog
                (
                    r.GetString(0),
                    r.GetDateTime(1),
                    r.GetString(2),
                    r.GetInt32N(3),
                    r.GetDecimalN(4),
                    r.GetDecimalN(5),
                    r.GetInt32N(6),
                    r.GetUInt64N(7),
                    r.GetDecimalN(8)
                );
        }
        #endregion

        #region BulkInsert
        //Insert a batch of records in one operation
        [DebuggerStepThrough]
        public static void BulkInsert(
            ISql sql, 
            IEnumerable<ImDbReplicationLog> items, 
            bool includePrimaryKey = true, 
            SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Null or empty input returns without running any statement.
            if (items == null || items.Count() == 0)
                return;

            //Ühes lausendis saab operatsiooni teha kuni 1MB andmetega;
            //Limitiks panen 1MB ühe sisetamise korral;
            StringBuilder query = new StringBuilder();            
            
            // Each batch is one multi-row INSERT. The header is written when the builder is empty,
            // and later rows are added after a comma.
            foreach (ImDbReplicationLog item in items)
            {
                //Query header
                if (query.Length == 0)
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    query.Append(", ");
                
                //Query data row
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                
                //Limiit 1MB
                if (query.Length > SqlAtt.maxPacketSize - 1024)
                {
                    // The size check runs after a row is appended, so the row that crosses
                    // maxPacketSize minus 1024 is sent in this batch. The margin keeps such a
                    // batch under maxPacketSize as long as one row is shorter than 1024
                    // characters. Length counts characters, not bytes.
                    sql.ExecNon(query);
                    // Emptying the builder makes the next item write a fresh header and start a
                    // new batch.
                    query.Length = 0;
                }
            }
            
            //Let's commit final batch
            if (query.Length > 0)
                sql.ExecNon(query);
        }

        #endregion

        #region Sql table name
        public static string SqlTableName
        {
            get
            {
                // The table name already carries backticks, ready to be placed into SQL text.
                return "`im_db_replication_log`";
            }
        }
        #endregion
    }
}
