/*
 * Maps rows of the im_auto_purge_entity_purge_log table to objects and back. Each record holds a
 * host, database and table name, two where-clause strings, a deleted-row count, a duration and
 * chunk settings. Writes go through SqlAtt, which builds INSERT and UPDATE text from the SqlName
 * attributes, and Insert then copies the generated key into Id. Reads add conditions to
 * SelectFieldList and turn each row into an object through PopRec, whose column indexes must
 * follow that field list. Select by key and SelectList can share a private static Cache keyed
 * "PK_{Id}", whose entry lifetime is set by AutoCache when the cache registers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("im_auto_purge_entity_purge_log", false, true, false, false, false)]
	public class ImAutoPurgeEntityPurgeLog : IDbCrud
	{

        #region Public Static Strings
        
        /// <summary>
        /// The column order here is the contract PopRec relies on: id is ordinal 0 and created is
        /// ordinal 12. Inserting, removing or reordering a column means changing the matching
        /// GetXxx(index) call in PopRec.
        /// </summary>
        private const string SelectFieldList = "SELECT " +
                "`im_auto_purge_entity_purge_log`.`id`, " +
                "`im_auto_purge_entity_purge_log`.`table_id`, " +
                "`im_auto_purge_entity_purge_log`.`db_host`, " +
                "`im_auto_purge_entity_purge_log`.`db_name`, " +
                "`im_auto_purge_entity_purge_log`.`table_name`, " +
                "`im_auto_purge_entity_purge_log`.`entity_where`, " +
                "`im_auto_purge_entity_purge_log`.`time_where`, " +
                "`im_auto_purge_entity_purge_log`.`rows_deleted`, " +
                "`im_auto_purge_entity_purge_log`.`deletion_seconds`, " +
                "`im_auto_purge_entity_purge_log`.`chunked_delete`, " +
                "`im_auto_purge_entity_purge_log`.`chunked_days`, " +
                "`im_auto_purge_entity_purge_log`.`chunked_count`, " +
                "`im_auto_purge_entity_purge_log`.`created` " +
            "FROM `im_auto_purge_entity_purge_log`";
        #endregion

        #region Public Properties

        #region Id
        /// <summary>
        /// Id has a private setter, so it is assigned only by the SELECT constructor or by Insert
        /// reading the connection's last insert id. An object made with the public constructor
        /// keeps Id 0 until Insert runs.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }
        #endregion

        #region TableId
        [SqlName("table_id", false, true, false, false, false)]
		public int TableId { get; set; }
        #endregion

        #region DbHost
        [SqlName("db_host", false, true, false, false, false)]
		public string DbHost { get; set; }
        #endregion

        #region DbName
        [SqlName("db_name", false, true, false, false, false)]
		public string DbName { get; set; }
        #endregion

        #region TableName
        [SqlName("table_name", false, true, false, false, false)]
		public string TableName { get; set; }
        #endregion

        #region EntityWhere
        [SqlName("entity_where", false, true, false, false, false)]
		public string EntityWhere { get; set; }
        #endregion

        #region TimeWhere
        [SqlName("time_where", false, true, false, false, false)]
		public string TimeWhere { get; set; }
        #endregion

        #region RowsDeleted
        [SqlName("rows_deleted", false, true, false, false, false)]
		public int RowsDeleted { get; set; }
        #endregion

        #region DeletionSeconds
        [SqlName("deletion_seconds", false, true, false, false, false)]
		public decimal DeletionSeconds { get; set; }
        #endregion

        #region ChunkedDelete
        [SqlName("chunked_delete", false, true, false, false, false)]
		public bool ChunkedDelete { get; set; }
        #endregion

        #region ChunkedDays
        [SqlName("chunked_days", false, true, false, false, false)]
		public int? ChunkedDays { get; set; }
        #endregion

        #region ChunkedCount
        [SqlName("chunked_count", false, true, false, false, false)]
		public int? ChunkedCount { get; set; }
        #endregion

        #region Created
        /// <summary>
        /// The INSERT constructor never assigns Created, so a new object holds default(DateTime)
        /// until it is loaded through Select or SelectList. ToString leaves it out.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }
        #endregion

		#endregion

        #region Public Methods
        #region ToString
        [DebuggerStepThrough]
        public string ToString_PrimaryKey() { return $"[PK Id='{Id}' ]"; }

        [DebuggerStepThrough]
		public override string ToString()
		{
			// A null ChunkedDays or ChunkedCount interpolates as an empty string, so it prints as
			// ChunkedDays=''.
			return $"[ImAutoPurgeEntityPurgeLog "+ 
	 			$"Id='{Id}' "+
	 			$"TableId='{TableId}' "+
	 			$"DbHost='{DbHost}' "+
	 			$"DbName='{DbName}' "+
	 			$"TableName='{TableName}' "+
	 			$"EntityWhere='{EntityWhere}' "+
	 			$"TimeWhere='{TimeWhere}' "+
	 			$"RowsDeleted='{RowsDeleted}' "+
	 			$"DeletionSeconds='{DeletionSeconds}' "+
	 			$"ChunkedDelete='{ChunkedDelete}' "+
	 			$"ChunkedDays='{ChunkedDays}' "+
	 			$"ChunkedCount='{ChunkedCount}' " +
			 "]";
		}
		#endregion

		#region Constructor for INSERT
		/// <summary>
		/// example INSERT
		/// var c = new ImAutoPurgeEntityPurgeLog(tableId, dbHost, dbName, tableName, entityWhere, timeWhere, rowsDeleted, deletionSeconds, chunkedDelete, chunkedDays, chunkedCount);
		/// c.Insert(sql);
		/// </summary>
		[DebuggerStepThrough]
		public ImAutoPurgeEntityPurgeLog(int tableId, string dbHost, string dbName, string tableName, string entityWhere, string timeWhere, int rowsDeleted, decimal deletionSeconds, bool chunkedDelete, int? chunkedDays, int? chunkedCount){
			// Every column except Id and Created is taken from the caller. Id comes from Insert
			// and Created from the SELECT constructor.
			TableId = tableId;
			DbHost = dbHost;
			DbName = dbName;
			TableName = tableName;
			EntityWhere = entityWhere;
			TimeWhere = timeWhere;
			RowsDeleted = rowsDeleted;
			DeletionSeconds = deletionSeconds;
			ChunkedDelete = chunkedDelete;
			ChunkedDays = chunkedDays;
			ChunkedCount = chunkedCount;
		}  
		#endregion

        #region Constructor for SELECT

        /// <summary>
        /// example SELECT
        /// var c = Select(sql, id);
        /// </summary>
        [DebuggerStepThrough]
        private ImAutoPurgeEntityPurgeLog(int id, int tableId, string dbHost, string dbName, string tableName, string entityWhere, string timeWhere, int rowsDeleted, decimal deletionSeconds, bool chunkedDelete, int? chunkedDays, int? chunkedCount, DateTime created)
        {
            // Only PopRec calls this. It is the one path that sets Created and a nonzero Id
            // without a database insert.
            Id = id;
            TableId = tableId;
            DbHost = dbHost;
            DbName = dbName;
            TableName = tableName;
            EntityWhere = entityWhere;
            TimeWhere = timeWhere;
            RowsDeleted = rowsDeleted;
            DeletionSeconds = deletionSeconds;
            ChunkedDelete = chunkedDelete;
            ChunkedDays = chunkedDays;
            ChunkedCount = chunkedCount;
            Created = created;
        }
        #endregion

        #region IDbCrud Members

        #region Update
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // SqlAtt builds the UPDATE from this object's attributes and current property values.
            // The SQL text is returned after it runs.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #endregion

        #region Insert
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Same as the two-argument overload with EInsertOption.Normal.
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }
        #endregion

        #region Insert
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // This must follow ExecNon, because LastInsertID reflects the insert that just ran on
            // this connection. BulkInsert does not do this step.
            Id = (int)sql.LastInsertID;
            return query;
        }
        #endregion
        #endregion
        #endregion

        #region Public Static Methods
        #region SELECT

        #region Select (By Primary Key)
        /// <summary>
        /// The cache is static, so every caller in the process shares it. Entries are stored by
        /// reference, and a cached object changed by one caller is seen by the others.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        [DebuggerStepThrough]
        public static ImAutoPurgeEntityPurgeLog Select(ISql sql, int id, bool useCache = false)
        {
            string cacheKey;

            if (useCache)
            {
                // For id 42 the key is "PK_42", the same form SelectList_Int uses when it fills
                // the cache.
                cacheKey = $"PK_{id}";
                var cacheRec = _cache.Get(cacheKey);
                // Returns the stored instance when an entry exists and is younger than
                // MaxCacheAge.
                if (cacheRec != null) return cacheRec;
                // The recursive call passes false, so it goes to the database. If no row exists,
                // null is cached as the item, and later cached lookups return null and query
                // again.
                cacheRec = Select(sql, id, false);
                _cache.Set(cacheKey, cacheRec);
                return cacheRec;
            }

            // The key is escaped through sql.Esc and compared against the table-qualified column
            // name.
            var query = SelectFieldList + " WHERE " + 
                SqlFieldNames.Id + " = " + sql.Esc(id) + "";

            // Reads one row at most and returns null when the query yields none. The reader is
            // disposed when the using block ends.
            using (var r = sql.Exec(query))
                return r.Read() ? PopRec(r) : null;
        }
        #endregion

        #region SelectList
        [DebuggerStepThrough]
        public static List<ImAutoPurgeEntityPurgeLog> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            var query = SelectFieldList;
            // The where text is appended as given, with no escaping. Null or empty selects every
            // row of the table.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }
        #endregion

        #region SelectList_WithJoin
        [DebuggerStepThrough]
        public static List<ImAutoPurgeEntityPurgeLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The caller supplies everything after JOIN, such as the table and its ON clause. The
            // selected columns stay this table's thirteen, so PopRec ordinals still line up.
            var query = SelectFieldList + " JOIN " + join;
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }
        #endregion

        #region SelectList_Int - every SelectList method eventually leads here
        private static List<ImAutoPurgeEntityPurgeLog> SelectList_Int(ISql sql, String query, bool addResultToCache)
        {
            var recs = new List<ImAutoPurgeEntityPurgeLog>();

            // All rows are read and the reader is disposed before any caching happens.
            using (var r = sql.Exec(query))
                while (r.Read()
                    ) recs.Add(PopRec(r));

            // Each loaded record replaces any existing entry with the same key and gets a fresh
            // age.
            if (addResultToCache)
                foreach (var rec in recs)
                {
                    var cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey, rec);
                }
            return recs;
        }
        #endregion

        #region _private _PopRec
        /// <summary>
        /// Ordinals 0 to 12 follow SelectFieldList. Only chunked_days and chunked_count are read
        /// with the nullable GetInt32N.
        /// </summary>
        private static ImAutoPurgeEntityPurgeLog PopRec(IRtMySqlDataReader r)
        {
            return new ImAutoPurgeEntityPurgeLog(

            r.GetInt32(0), r.GetInt32(1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetString(5), r.GetString(6), r.GetInt32(7), r.GetDecimal(8), r.GetBoolean(9), r.GetInt32N(10), r.GetInt32N(11), r.GetDateTime(12));
        }
		#endregion
		#endregion

        #region BulkInsert - note this method does NOT update with new Primary Key values
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<ImAutoPurgeEntityPurgeLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // Null or empty input sends no statement. Count() walks the sequence once before the
            // loop walks it again.
            if (items == null || items.Count() == 0) return;
            var sb = new StringBuilder();
            foreach (var item in items)
            {
                // A header is written only at the start of each batch. Later rows in the same
                // batch are joined with ", ", giving one multi-row INSERT per batch.
                if (sb.Length == 0) sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else /*     */ sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // The batch is sent once it passes maxPacketSize minus 1024 characters. With a
                // limit of 4096 it is sent after the row that takes it past 3072, so that row is
                // part of the batch.
                if (sb.Length > (SqlAtt.maxPacketSize - 1024))
                {
                    sql.ExecNon(sb);
                    // Clearing the builder makes the next item start a new header.
                    sb.Length = 0;
                }
            }
            // Sends whatever rows remain after the last full batch.
            if (sb.Length > 0) sql.ExecNon(sb);
        }
        #endregion
        #endregion

        #region MySql Static Properties
        public static string SqlTableName { get { return "`im_auto_purge_entity_purge_log`"; } }

        #region SqlFieldNames
        /// <summary>
        /// Table-qualified, backquoted column names, for building where and join text passed to
        /// SelectList or SelectList_WithJoin.
        /// </summary>
        public static class SqlFieldNames
        {
            #region Id
            public static string Id { get { return "`im_auto_purge_entity_purge_log`.`id`"; } }
            #endregion

            #region TableId
            public static string TableId { get { return "`im_auto_purge_entity_purge_log`.`table_id`"; } }
            #endregion

            #region DbHost
            public static string DbHost { get { return "`im_auto_purge_entity_purge_log`.`db_host`"; } }
            #endregion

            #region DbName
            public static string DbName { get { return "`im_auto_purge_entity_purge_log`.`db_name`"; } }
            #endregion

            #region TableName
            public static string TableName { get { return "`im_auto_purge_entity_purge_log`.`table_name`"; } }
            #endregion

            #region EntityWhere
            public static string EntityWhere { get { return "`im_auto_purge_entity_purge_log`.`entity_where`"; } }
            #endregion

            #region TimeWhere
            public static string TimeWhere { get { return "`im_auto_purge_entity_purge_log`.`time_where`"; } }
            #endregion

            #region RowsDeleted
            public static string RowsDeleted { get { return "`im_auto_purge_entity_purge_log`.`rows_deleted`"; } }
            #endregion

            #region DeletionSeconds
            public static string DeletionSeconds { get { return "`im_auto_purge_entity_purge_log`.`deletion_seconds`"; } }
            #endregion

            #region ChunkedDelete
            public static string ChunkedDelete { get { return "`im_auto_purge_entity_purge_log`.`chunked_delete`"; } }
            #endregion

            #region ChunkedDays
            public static string ChunkedDays { get { return "`im_auto_purge_entity_purge_log`.`chunked_days`"; } }
            #endregion

            #region ChunkedCount
            public static string ChunkedCount { get { return "`im_auto_purge_entity_purge_log`.`chunked_count`"; } }
            #endregion

            #region Created
            public static string Created { get { return "`im_auto_purge_entity_purge_log`.`created`"; } }
            #endregion
        }
		#endregion
		#endregion

		#region class Cache : IAutoCache
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string,CacheRec>();

            /// <summary>
            /// AutoCache.RegisterCache returns the maximum age this cache uses. Get compares each
            /// entry's age against it.
            /// </summary>
            public Cache() { MaxCacheAge = AutoCache.RegisterCache(this); } // Register this Cache with AutoCache

            /// <summary>
            /// Returns a copy taken under the lock, so callers can enumerate it while other threads
            /// change the cache. Slots cleared on expiry appear as null.
            /// </summary>
            public IEnumerable<ICacheRec> Items { get { lock (_items) { var retVal = new List<ICacheRec>(_items.Count); foreach (var val in _items.Values) retVal.Add(val); return retVal; } } }
            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName { get { return "im_auto_purge_entity_purge_log"; } }

            public void Flush() { lock(_items )_items.Clear(); }
            /// <summary>
            /// Counts keys, including expired slots that Get set to null.
            /// </summary>
            public int Count() { return _items.Count(); }

            public ImAutoPurgeEntityPurgeLog Get(string cacheKey) 
            {
                lock ( _items )
                { 
                    if(!( _items.ContainsKey ( cacheKey ) )) return null;
                    var retValRec = _items [ cacheKey ];
                    if (retValRec == null) return null;
                    // With MaxCacheAge of 5 minutes, a 4-minute-old entry is returned. A
                    // 6-minute-old one falls through and is cleared.
                    if (retValRec.Age < MaxCacheAge) return retValRec.Item;
                    // The key stays in the dictionary with a null value rather than being removed.
                    // A later Set replaces it.
                    _items [ cacheKey ] = null;
                    return null;
                }
            }
            public void Set(string cacheKey, ImAutoPurgeEntityPurgeLog rec) 
            {
                // The CacheRec is stamped with the current UTC time before the lock is taken, so
                // every Set restarts the entry's age.
                var newRec = new CacheRec(cacheKey, rec);
                lock ( _items )
                { 
                    if(!( _items.ContainsKey(cacheKey))) _items.Add(cacheKey, newRec); 
                    else _items[cacheKey] = newRec;
                }
            }
            public override string ToString() { return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']"; }
        }
        #endregion

        #region class CacheRec : ICacheRec
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public ImAutoPurgeEntityPurgeLog Item { get; private set; }
            public object ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            /// <summary>
            /// Created and the current time are both UTC, so the age is not affected by the local
            /// time zone.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, ImAutoPurgeEntityPurgeLog rec) 
            { 
                CacheKey = cacheKey; 
                Item = rec; 
                Created = DateTime.UtcNow;
            }
            public override string ToString() { return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']"; }
        }
        #endregion
    }
}
