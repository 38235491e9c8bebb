/*
 * Maps rows of the daemon_memory_now table to objects and back by building SQL text and running it
 * through an ISql client. Select, SelectList and SelectList_WithJoin each build a query over the
 * same ten columns and turn every row into an object through PopRec, which reads the columns by
 * position. Insert, Update and BulkInsert get their SQL from the SqlAtt helpers, which work from
 * the SqlName attributes, and Insert copies the generated key back into Id. A single static,
 * lock-guarded cache keyed "PK_<id>" holds records up to an age limit that it gets when it
 * registers with AutoCache; Select with useCache fills it, and so do list selects asked to add
 * their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using MySqlConnector;
using System.Collections;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Represents a record in the daemon_memory_now table
    /// </summary>
    [SqlName("daemon_memory_now")]
    public class DaemonMemoryNow : IDbCrud
    {

        /// <summary>
        /// The column order here is the order PopRec reads by index 0 to 9, so adding or reordering
        /// a column means changing PopRec and the copy of this list in SelectList_WithJoin as well.
        /// </summary>
        private const string SelectFieldList =
            "SELECT " +
            "`daemon_memory_now`.`id`, " +
            "`daemon_memory_now`.`host_name`, " +
            "`daemon_memory_now`.`pid`, " +
            "`daemon_memory_now`.`daemon_name`, " +
            "`daemon_memory_now`.`mem_virt`, " +
            "`daemon_memory_now`.`mem_rss`, " +
            "`daemon_memory_now`.`mem_virt_mean`, " +
            "`daemon_memory_now`.`mem_rss_mean`, " +
            "`daemon_memory_now`.`uptime_mins`, " +
            "`daemon_memory_now`.`ver_mono` " +
            "FROM `daemon_memory_now`";

        /// <summary>
        /// Get/Sets the Id property.
        /// </summary>
        [SqlName("id", PrimaryKey: true, ReadOnly: true)]
        public uint Id { get; private set; }

        /// <summary>
        /// Get/Sets the HostName property.
        /// </summary>
        [SqlName("host_name")]
        public string HostName { get; set; }

        /// <summary>
        /// Get/Sets the Pid property.
        /// </summary>
        [SqlName("pid")]
        public long? Pid { get; set; }

        /// <summary>
        /// Get/Sets the DaemonName property.
        /// </summary>
        [SqlName("daemon_name")]
        public string DaemonName { get; set; }

        /// <summary>
        /// Get/Sets the MemVirt property.
        /// </summary>
        [SqlName("mem_virt")]
        public long MemVirt { get; set; }

        /// <summary>
        /// Get/Sets the MemRss property.
        /// </summary>
        [SqlName("mem_rss")]
        public long MemRss { get; set; }

        /// <summary>
        /// Get/Sets the MemVirtMean property.
        /// </summary>
        [SqlName("mem_virt_mean")]
        public long? MemVirtMean { get; set; }

        /// <summary>
        /// Get/Sets the MemRssMean property.
        /// </summary>
        [SqlName("mem_rss_mean")]
        public long? MemRssMean { get; set; }

        /// <summary>
        /// Get/Sets the UptimeMins property.
        /// </summary>
        [SqlName("uptime_mins")]
        public int UptimeMins { get; set; }

        /// <summary>
        /// Get/Sets the VerMono property.
        /// </summary>
        [SqlName("ver_mono")]
        public string VerMono { get; set; }

        /// <summary>
        /// Returns a string that represents the primary key of the DaemonMemoryNow table
        /// </summary>
		public string ToString_PrimaryKey()
        {
            // Only Id is shown, since it is the primary key column.
            return string.Format("[PK Id='{0}' ]", Id);
        }

        /// <summary>
        /// Returns a string that represents the current row in the daemon_memory_now table
        /// </summary>
		public override string ToString()
        {
            return string.Format("[DaemonMemoryNow Id='{0}' HostName='{1}' Pid='{2}' DaemonName='{3}' MemVirt='{4}' MemRss='{5}' MemVirtMean='{6}' MemRssMean='{7}' UptimeMins='{8}' VerMono='{9}' ]", Id, HostName, Pid, DaemonName, MemVirt, MemRss, MemVirtMean, MemRssMean, UptimeMins, VerMono);
        }

        /// <summary>
        /// Id keeps its default of 0 here; it gets a real value only after Insert reads back the
        /// generated key.
        /// </summary>
        public DaemonMemoryNow(String hostName, long? pid, String daemonName, long memVirt, long memRss, long? memVirtMean, long? memRssMean, int uptimeMins, String verMono)
        {
            HostName = hostName;
            Pid = pid;
            DaemonName = daemonName;
            MemVirt = memVirt;
            MemRss = memRss;
            MemVirtMean = memVirtMean;
            MemRssMean = memRssMean;
            UptimeMins = uptimeMins;
            VerMono = verMono;
        }
        /// <summary>
        /// Used only by PopRec, to rebuild a row read from the database together with its key.
        /// </summary>
        private DaemonMemoryNow(uint id, String hostName, long? pid, String daemonName, long memVirt, long memRss, long? memVirtMean, long? memRssMean, int uptimeMins, String verMono)
        {
            Id = id;
            HostName = hostName;
            Pid = pid;
            DaemonName = daemonName;
            MemVirt = memVirt;
            MemRss = memRss;
            MemVirtMean = memVirtMean;
            MemRssMean = memRssMean;
            UptimeMins = uptimeMins;
            VerMono = verMono;
        }

        public String Update(ISql sql)
        {
            // The statement is built from the SqlName attributes, and the executed SQL text is
            // returned to the caller.
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        public String Insert(ISql sql)
        {
            // The literal 0 converts to the enum value whose number is zero.
            return Insert(sql, 0);
        }

        public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            // The generated key is read back right after the insert so that later Update calls and
            // cache keys use the stored row's id.
            Id = (uint) sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// Execute select command and return the object if found or null if not found.
        /// </summary>
        public static DaemonMemoryNow Select(ISql sql, uint id, bool useCache = false)
        {
            // The cache path stores whatever a direct select returns, null included. Get then
            // hands back that null Item as a miss, so a missing row is queried again on every
            // call.
            if(useCache)
            {
                var key = string.Format("PK_{0}", id);
                var hit = _cache.Get(key);
                if(hit != null)
                    return hit;
                
                hit = Select(sql, id, false);
                _cache.Set(key, hit);
                return hit;
            }

            // The id is passed through sql.Esc before it is joined into the statement text.
            var q = SelectFieldList + 
                    " WHERE `daemon_memory_now`.`id` = " + sql.Esc(id);
            
            using (var r = sql.Exec(q))
            {
                // Only the first row is read; id is the primary key, so at most one row can match.
                if(r.Read())
                    return PopRec(r);
                else
                    return null;
            }
        }
        
        /// <summary>
        /// Execute select command and return the resulting list.
        /// </summary>
        public static List<DaemonMemoryNow> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            var q = SelectFieldList;
            
            // The where text is added as it stands after WHERE, so it may also carry ORDER BY or
            // LIMIT clauses; null or empty returns every row.
            if(!string.IsNullOrEmpty(where))
                q += " WHERE " + where;
                
            return SelectList_Int(sql, q, addResultToCache);
        }
        
        /// <summary>
        /// Execute select command with a custom JOIN clause and return the resulting list.
        /// </summary>
        public static List<DaemonMemoryNow> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The join text follows JOIN as it stands. Only daemon_memory_now columns are
            // selected, so PopRec still sees the same ten columns in the same order.
            var q = "SELECT " +
                    "`daemon_memory_now`.`id`, " +
                    "`daemon_memory_now`.`host_name`, " +
                    "`daemon_memory_now`.`pid`, " +
                    "`daemon_memory_now`.`daemon_name`, " +
                    "`daemon_memory_now`.`mem_virt`, " +
                    "`daemon_memory_now`.`mem_rss`, " +
                    "`daemon_memory_now`.`mem_virt_mean`, " +
                    "`daemon_memory_now`.`mem_rss_mean`, " +
                    "`daemon_memory_now`.`uptime_mins`, " +
                    "`daemon_memory_now`.`ver_mono` " +
                    "FROM `daemon_memory_now` " +
                    "JOIN " + join;
            
            if(!string.IsNullOrEmpty(where))
                q += " WHERE " + where;
                
            return SelectList_Int(sql, q, addResultToCache);
        }

        private static List<DaemonMemoryNow> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var res = new List<DaemonMemoryNow>();

            using (var r = sql.Exec(query))
            {
                while(r.Read())
                    res.Add(PopRec(r));
            }
            
            // Each row is stored under "PK_<id>", replacing any older entry, so a later Select
            // with useCache can be served from memory.
            if(addResultToCache)
            {
                foreach(var item in res)
                {
                    var key = string.Format("PK_{0}", item.Id);
                    _cache.Set(key, item);
                }
            }
            
            return res;
        }

        private static DaemonMemoryNow PopRec(IRtMySqlDataReader r)
        {
            // The N readers are used for the nullable columns pid, mem_virt_mean, mem_rss_mean and
            // ver_mono; the other columns are read with the plain readers.
            return new DaemonMemoryNow(r.GetUInt32(0), r.GetString(1), r.GetInt64N(2), r.GetString(3), r.GetInt64(4), r.GetInt64(5), r.GetInt64N(6), r.GetInt64N(7), r.GetInt32(8), r.GetStringN(9));
        }
        
        public static void BulkInsert(ISql sql, IEnumerable<DaemonMemoryNow> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // Null or empty input sends no statement. Note that Count() walks the sequence once
            // before the loop walks it again.
            if(items == null || items.Count() == 0)
                return;
        
            var sb = new StringBuilder();
            
            foreach(var item in items)
            {
                // An empty builder means a new batch, so that batch starts with the INSERT header;
                // later rows in it are separated by a comma.
                if(sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // A batch is sent once its text passes this length. The row that crosses the limit
                // is still part of that batch, so a statement can run somewhat over it.
                if(sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    // Resetting the length to 0 makes the next item start a fresh statement with
                    // its own header.
                    sb.Length = 0;
                }
            }
            
            // Sends the last, partly filled batch, if there is one.
            if(sb.Length > 0)
                sql.ExecNon(sb);
        }
        
        /// <summary>
        /// Backquoted table name, ready to use when building query text by hand.
        /// </summary>
        public static string SqlTableName
        {
            get { return "`daemon_memory_now`"; }
        }
        
        /// <summary>
        /// Thread safe cache used to store and retrieve DaemonMemoryNow records
        /// </summary>
        private class Cache : IAutoCache
        {
            /// <summary>
            /// A key can map to null once its entry has expired, because Get clears the slot but
            /// leaves the key in place.
            /// </summary>
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
            
            public Cache()
            {
                // AutoCache decides the age limit for this table's entries at registration.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            
            /// <summary>
            /// A copy is taken under the lock so callers can enumerate it without holding the lock;
            /// it includes the null slots left by expired entries.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get 
                { 
                    lock(_items)
                    {
                        var res = new List<ICacheRec>(_items.Count);
                        foreach(var item in _items.Values)
                            res.Add(item);
                        return res;
                    }
                }
            }
            
            public TimeSpan MaxCacheAge { get; set; }
            
            public string CacheTableName { get { return "daemon_memory_now"; } }
            
            public void Flush()
            {
                lock(_items)
                    _items.Clear();
            }
            
            public int Count()
            {
                // Counts keys, including those whose entry was set to null on expiry.
                return _items.Count();
            }
                
            public DaemonMemoryNow Get(string cacheKey)
            {
                lock(_items)
                {
                    if(!_items.ContainsKey(cacheKey))
                        return null;
                    
                    var hit = _items[cacheKey];
                    if(hit == null)
                        return null;
                    // For example, with MaxCacheAge of 5 minutes, an entry 6 minutes old has its
                    // slot set to null and the call returns null, so the caller reads from the
                    // database again.
                    if(hit.Age < MaxCacheAge)
                        return hit.Item;
                    else
                        _items[cacheKey] = null;
                    
                    return null;
                }
            }
            
            public void Set(string cacheKey, DaemonMemoryNow rec)
            {
                // The record is built outside the lock, so its age counts from this moment.
                var toStore = new CacheRec(cacheKey, rec);
            
                lock(_items)
                {
                    if(!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, toStore);
                    else 
                        _items[cacheKey] = toStore;
                }
            }
            
            public override string ToString()
            {
                return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
            }
        }       
        
        /// <summary>
        /// Helper class.
        /// A cache record of DaemonMemoryNow records as stored in the Cache
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string    CacheKey      { get; private set; }
            public DaemonMemoryNow  Item          { get; private set; }
            public object    ItemAsObject  { get { return Item; } }
            public DateTime  Created       { get; private set; }
            /// <summary>
            /// Both timestamps use UTC, so the age is not affected by local clock changes.
            /// </summary>
            public TimeSpan  Age           { get { return DateTime.UtcNow - Created; } }
            
            public CacheRec(string cacheKey, DaemonMemoryNow rec)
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
        
        /// <summary>
        /// One cache is shared by all callers; it is created, and registered with AutoCache, when
        /// this type is first initialised.
        /// </summary>
        private static readonly Cache _cache = new Cache();

		/// <summary>
		/// Help class to reference field names in sql statements
		/// </summary>
		/// <remarks>Used when writing WHERE statements to the select functions</remarks>
		/// <example><code>
		/// SomeClass.SelectList(sql, "bla=XYZ ORDER BY " + SomeClass.SqlFieldNames.SomeProperty + " ASC");
		/// </code></example>
		public static class SqlFieldNames
		{
            /// <summary>
            /// These return fully qualified, backquoted column names for use in WHERE or ORDER BY
            /// text passed to SelectList or SelectList_WithJoin, where a JOIN could otherwise make
            /// a bare column name ambiguous.
            /// </summary>
            public static string Id
            {
                get { return "`daemon_memory_now`.`id`"; }
            }

            public static string HostName
            {
                get { return "`daemon_memory_now`.`host_name`"; }
            }

            public static string Pid
            {
                get { return "`daemon_memory_now`.`pid`"; }
            }

            public static string DaemonName
            {
                get { return "`daemon_memory_now`.`daemon_name`"; }
            }

            public static string MemVirt
            {
                get { return "`daemon_memory_now`.`mem_virt`"; }
            }

            public static string MemRss
            {
                get { return "`daemon_memory_now`.`mem_rss`"; }
            }

            public static string MemVirtMean
            {
                get { return "`daemon_memory_now`.`mem_virt_mean`"; }
            }

            public static string MemRssMean
            {
                get { return "`daemon_memory_now`.`mem_rss_mean`"; }
            }

            public static string UptimeMins
            {
                get { return "`daemon_memory_now`.`uptime_mins`"; }
            }

            public static string VerMono
            {
                get { return "`daemon_memory_now`.`ver_mono`"; }
            }

		}
    }
}
