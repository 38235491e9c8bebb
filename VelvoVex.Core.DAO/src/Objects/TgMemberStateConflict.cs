using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

// ReSharper disable once CheckNamespace
namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_member_state_conflict", false, true, false, false, false)]
    public class TgMemberStateConflict : IDbCrud
    {
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        [SqlName("mem_code", false, true, false, false, false)]
        public Int32 MemCode { get; set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public String CompCode { get; set; }

        [SqlName("t_start", false, true, false, false, false)]
        public DateTime TStart { get; set; }

        [SqlName("t_end", false, true, false, false, false)]
        public DateTime? TEnd { get; set; }

        [SqlName("card_no", false, true, false, false, false)]
        public String CardNo { get; set; }

        [SqlName("member_state_member", false, true, false, false, false)]
        public Int32 MemberStateMember { get; set; }

        [SqlName("member_state_conflict", false, true, false, false, false)]
        public Int32 MemberStateConflict { get; set; }

        [SqlName("tg_card_img_rec_id_conflict", false, true, false, false, false)]
        public Int64 TgCardImgRecIdConflict { get; set; }

        [SqlName("ws_queue_rec_id", false, true, false, false, false)]
        public Int64? WsQueueRecId { get; set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }

        /// <summary>Primary key description</summary>
        public String ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>ctor</summary>
        public TgMemberStateConflict(Int32 memCode, String compCode, DateTime tStart, DateTime? tEnd, String cardNo, Int32 memberStateMember, Int32 memberStateConflict, Int64 tgCardImgRecIdConflict, Int64? wsQueueRecId)
        {
            // Id stays 0 and Created stays default. Insert fills Id, and only the database
            // constructor sets Created.
            MemCode = memCode;
            CompCode = compCode;
            TStart = tStart;
            TEnd = tEnd;
            CardNo = cardNo;
            MemberStateMember = memberStateMember;
            MemberStateConflict = memberStateConflict;
            TgCardImgRecIdConflict = tgCardImgRecIdConflict;
            WsQueueRecId = wsQueueRecId;
        }

        /// <summary>Create from DB</summary>
        /// <param name="created"></param>
        /// <param name="wsQueueRecId"></param>
        /// <param name="tgCardImgRecIdConflict"></param>
        // ReSharper disable once MemberCanBePrivate.Local
        private TgMemberStateConflict(Int32 id, Int32 memCode, String compCode, DateTime tStart, DateTime? tEnd, String cardNo, Int32 memberStateMember, Int32 memberStateConflict, Int64 tgCardImgRecIdConflict, Int64? wsQueueRecId, DateTime created)
        {
            // Used by PopRec. Argument order follows the column order of SelectFieldList.
            Id = id;
            MemCode = memCode;
            CompCode = compCode;
            TStart = tStart;
            TEnd = tEnd;
            CardNo = cardNo;
            MemberStateMember = memberStateMember;
            MemberStateConflict = memberStateConflict;
            TgCardImgRecIdConflict = tgCardImgRecIdConflict;
            WsQueueRecId = wsQueueRecId;
            Created = created;
        }

        /// <summary>Override object.ToString()</summary>
        public override String ToString()
        {
            return $"[TgMemberStateConflict Id='{this.Id}' MemCode='{this.MemCode}' CompCode='{this.CompCode}' TStart='{this.TStart.MyDt()}' TEnd='{this.TEnd.MyDt()}' CardNo='{this.CardNo}' MemberStateMember='{this.MemberStateMember}' MemberStateConflict='{this.MemberStateConflict}' TgCardImgRecIdConflict='{this.TgCardImgRecIdConflict}' WsQueueRecId='{this.WsQueueRecId}' ]";
        }

        /// <summary> Insert a new TgMemberStateConflict record. The new Id will be stored the value of this new instance's Id</summary>
        /// <param name="sql">database connection to use</param>
        /// <returns>SQL that does the insert</returns>
        public String Insert(ISql sql)
        {
            // Plain INSERT. The overload below takes the other insert options.
            return Insert(sql, SqlAtt.EInsertOption.Insert);
        }

        /// <summary>Insert a new TgMemberStateConflict record. The new Id will be stored the value of this new instance's Id</summary>
        /// <param name="sql">database connection to use</param>
        /// <returns>SQL that does the insert</returns>
        public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Read right after ExecNon on the same connection, so it is this insert's id. Created
            // keeps its default until the record is read back.
            Id = (Int32)sql.LastInsertID;
            return query;
        }

        /// <summary>Update a TgMemberStateConflict record</summary>
        /// <param name="sql">database connection to use</param>
        /// <returns>SQL that does the update</returns>
        public String Update(ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        #region Static functions

        /// <summary>Select one TgMemberStateConflict record from the DB</summary>
        /// <param name="sql">The database to query</param>
        /// <returns>NULL if no record found</returns>
        public static TgMemberStateConflict Select(ISql sql, Int32 id, Boolean useCache = false)
        {
            if(useCache)
            {
                // Cached data
                var cacheKey = $"PK_{id}";
                // The "PK_" and "UK0_" prefixes let both lookups share one dictionary. The same
                // number used as an id and as a card image id maps to two separate entries.
                var cacheRec = _cache.Get(cacheKey);
                if(cacheRec != null)
                    return cacheRec;

                // Runs the uncached branch of this same overload because useCache defaults to
                // false. A null result is stored too, but Get returns a null Item as a miss, so a
                // missing id goes to the database on every call.
                cacheRec = Select(sql, id);
                _cache.Set(cacheKey, cacheRec);

                return cacheRec;
            }

            // Interpolating only a const keeps this a compile-time constant.
            const String requestedColumns = $"{SelectFieldList}";
            // Not cached data
            var query = $"{requestedColumns} WHERE {SqlFieldNames.Id} = {sql.Esc(id)}";
            using(var r = sql.Exec(query))
            {
                // Only the first row is read, because id is the primary key.
                if(r.Read())
                    return PopRec(r);
            }

            return null;
        }

        /// <summary>Select one TgMemberStateConflict record from the DB UNIQUE KEY</summary>
        /// <param name="sql">The database to query</param>
        /// <returns>NULL if no record found</returns>
        public static TgMemberStateConflict Select(ISql sql, Int64 tgCardImgRecIdConflict, Boolean useCache = false)
        {
            // Only an Int64 argument reaches this overload. An int value, such as a literal, binds
            // to the Int32 primary-key overload above, so lookups by tg_card_img_rec_id_conflict
            // must pass a long.
            if(useCache)
            {
                // Cached data
                var cacheKey = $"UK0_{tgCardImgRecIdConflict}";
                var cacheRec = _cache.Get(cacheKey);
                if(cacheRec != null)
                    return cacheRec;

                // Runs the uncached branch of this same Int64 overload. As with the primary key, a
                // missing row is cached as a null Item and is queried again on the next call.
                cacheRec = Select(sql, tgCardImgRecIdConflict);
                _cache.Set(cacheKey, cacheRec);

                return cacheRec;
            }

            const String requestedColumns = $"{SelectFieldList}";
            // Not cached data
            var query = $"{requestedColumns} WHERE {SqlFieldNames.TgCardImgRecIdConflict} = {sql.Esc(tgCardImgRecIdConflict)}";
            using(var r = sql.Exec(query))
            {
                // Only the first row is read, since this column is looked up as a unique key.
                if(r.Read())
                    return PopRec(r);
            }

            return null;
        }

        /// <summary>Select list of TgMemberStateConflict records from database</summary>
        /// <param name="sql">database connection to use</param>
        /// <param name="where">Extra things to tack onto the expression - like a where clause</param>
        /// <param name="addResultToCache">Add the result records to the cache</param>
        /// <returns>list TgMemberStateConflict records</returns>
        public static List<TgMemberStateConflict> SelectList(ISql sql, String where = null, Boolean addResultToCache = false)
        {
            var query = SelectFieldList;

            // where goes in after WHERE, so it must not include the keyword. Null or empty returns
            // every row of the table.
            if(!String.IsNullOrEmpty(where))
                query += $" WHERE {where}";

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>Select list of TgMemberStateConflict records from database</summary>
        /// <param name="sql">database connection to use</param>
        /// <param name="join">Inner join query additions</param>
        /// <param name="where">Where clause additions</param>
        /// <param name="addResultToCache">Add the result records to the cache</param>
        /// <returns>list TgMemberStateConflict records</returns>
        public static List<TgMemberStateConflict> SelectList_WithJoin(ISql sql, String join, String where = null, Boolean addResultToCache = false)
        {
            // The join text follows JOIN directly, so it must name the table and its ON condition.
            // Both join and where are inserted verbatim, so any values in them must be escaped by
            // the caller, as Select does with sql.Esc.
            var query = $"{SelectFieldList} JOIN {join}";

            if(!String.IsNullOrEmpty(where))
                query += $" WHERE {where}";

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>Select list of TgMemberStateConflict records from database</summary>
        /// <param name="sql">database connection to use</param>
        /// <returns>list TgMemberStateConflict records - or empty list</returns>
        private static List<TgMemberStateConflict> SelectList_Int(ISql sql, String query, Boolean addResultToCache)
        {
            // Returns an empty list, never null, when nothing matches.
            var list = new List<TgMemberStateConflict>();

            using(var r = sql.Exec(query))
            {
                while(r.Read())
                {
                    list.Add(PopRec(r));
                }
            }

            if(addResultToCache)
            {
                foreach(var rec in list)
                {
                    // Lists fill only PK_ keys, so a later lookup by tg_card_img_rec_id_conflict
                    // still queries the database. Each Set overwrites an existing entry and
                    // restarts its age.
                    var cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey, rec);
                }
            }

            return list;
        }


        /// <summary>
        /// sql parameter ordinals that have to match the ordinals in the SelectList functions
        /// </summary>
        public static class SqlFieldNames
        {
            /// <summary>
            /// Names are table-qualified so they stay unambiguous in SelectList_WithJoin, where the
            /// joined table may have columns such as id.
            /// </summary>
            public static String Id { get { return "`tg_member_state_conflict`.`id`"; } }

            public static String MemCode { get { return "`tg_member_state_conflict`.`mem_code`"; } }

            public static String CompCode { get { return "`tg_member_state_conflict`.`comp_code`"; } }

            public static String TStart { get { return "`tg_member_state_conflict`.`t_start`"; } }

            public static String TEnd { get { return "`tg_member_state_conflict`.`t_end`"; } }

            public static String CardNo { get { return "`tg_member_state_conflict`.`card_no`"; } }

            public static String MemberStateMember { get { return "`tg_member_state_conflict`.`member_state_member`"; } }

            public static String MemberStateConflict { get { return "`tg_member_state_conflict`.`member_state_conflict`"; } }

            public static String TgCardImgRecIdConflict { get { return "`tg_member_state_conflict`.`tg_card_img_rec_id_conflict`"; } }

            public static String WsQueueRecId { get { return "`tg_member_state_conflict`.`ws_queue_rec_id`"; } }

            public static String Created { get { return "`tg_member_state_conflict`.`created`"; } }
       }

        /// <summary>
        /// The select fields and the order they are popped
        /// </summary>
        private const String SelectFieldList = "SELECT `tg_member_state_conflict`.`id`, `tg_member_state_conflict`.`mem_code`, `tg_member_state_conflict`.`comp_code`, `tg_member_state_conflict`.`t_start`, `tg_member_state_conflict`.`t_end`, `tg_member_state_conflict`.`card_no`, `tg_member_state_conflict`.`member_state_member`, `tg_member_state_conflict`.`member_state_conflict`, `tg_member_state_conflict`.`tg_card_img_rec_id_conflict`, `tg_member_state_conflict`.`ws_queue_rec_id`, `tg_member_state_conflict`.`created` FROM `tg_member_state_conflict`";

        /// <summary>Pop a TgMemberStateConflict record from the current row of a DB query</summary>
        /// <param name="r">open SQL query with current row on a TgMemberStateConflict record</param>
        /// <returns>populated record</returns>
        private static TgMemberStateConflict PopRec(IRtMySqlDataReader r)
        {
            // This has to match the order and number of columns in query.
            return new TgMemberStateConflict(r.GetInt32(0), r.GetInt32(1), r.GetString(2), r.GetDateTime(3), r.GetDateTimeN(4), r.GetString(5), r.GetInt32(6), r.GetInt32(7), r.GetInt64(8), r.GetInt64N(9), r.GetDateTime(10));
        }

        #endregion Static functions

        #region Insert bulk

        /// <summary>Convert object to a SQL bulk insert batch string.</summary>
        /// <param name="sql">database connection to use</param>
        /// <param name="items">items to bulk insert to database</param>
        /// <param name="includePrimaryKey">also bulk insert the primary key values. TRUE = ID's will be set from database. FALSE = ID's will NOT be set from the database</param>
        /// <param name="insertOption">Insert, replace or insert ignore kind of insert</param>
        public static void BulkInsert(ISql sql, IEnumerable<TgMemberStateConflict> items, Boolean includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
        {
            // Count() walks items once before the loop walks it again, so a lazily built sequence
            // is evaluated twice. Null or empty input executes nothing.
            if(items == null || items.Count<TgMemberStateConflict>() == 0)
                return;

            var bulkInsertSql = new StringBuilder();

            foreach(var vv in items)
            {
                // The buffer is empty for the first item and again right after each flush. So
                // every chunk starts with its own header and is a complete INSERT statement.
                if(bulkInsertSql.Length == 0)
                {
                    // First row - setup sql insert header
                    bulkInsertSql.Append(SqlAtt.GetInsertHeader(vv, includePrimaryKey, insertOption));
                }
                else
                    bulkInsertSql.Append(", ");

                bulkInsertSql.Append(SqlAtt.GetInsertRow(vv, includePrimaryKey));

                // Insert the data in chunks of ~1MB to avoid 'Packet larger than max_allowed_packet' exceptions and to speed up execution
                if(bulkInsertSql.Length > SqlAtt.maxPacketSize - 2 * 1024)   // 2kb of 'overhead'
                {
                    sql.ExecNon(bulkInsertSql);
                    // Clearing the buffer in place reuses it. The next row then goes through the
                    // header branch.
                    bulkInsertSql.Length = 0;
                }
            }

            // Sends the last chunk, which is below the threshold.
            if(bulkInsertSql.Length > 0)
            {
                sql.ExecNon(bulkInsertSql);
            }
        }

        #endregion Insert bulk

        #region Auto Generated cache code

        /// <summary>SQL Table name (if any)</summary>
        public static String SqlTableName { get { return "`tg_member_state_conflict`"; } }

        /// <summary>Cache for this class's records</summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// Cache manager specific to this class's access methods
        /// </summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<String, CacheRec> _items = new Dictionary<String, CacheRec>();

            /// <summary>Constructor</summary>
            public Cache()
            {
                // The age limit is the value returned when this cache registers with AutoCache.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>Direct access to the rec items</summary>
             public IEnumerable<ICacheRec> Items { get { lock(_items) { var n = new List<ICacheRec>(_items.Count); foreach(var kv in _items) n.Add(kv.Value); return n; } } }

            /// <summary>Maximum age of cached data</summary>
            public TimeSpan MaxCacheAge { get; set; }

            /// <summary>Table name for this cached data</summary>
            public String CacheTableName { get { return "tg_member_state_conflict"; } }

            /// <summary>Remove all cache records</summary>
            public void Flush()
            {
                lock(_items)
                {
                    _items.Clear();
                }
            }

            /// <summary>Count of records in the cache</summary>
            public Int32 Count()
            {
                return _items.Count();
            }

            /// <summary>Get a cached TgMemberStateConflict value by key and StartTime</summary>
            /// <param name="cacheKey">the key representing the record - could be the PK, or FK for lists, could be UK fields</param>
            /// <returns>TgMemberStateConflict or NULL if not cached or old</returns>
            public TgMemberStateConflict Get(String cacheKey)
            {
                lock(_items)
                {
                    if(!_items.ContainsKey(cacheKey))
                        return null;

                    var rec = _items[cacheKey];
                    if(rec == null)
                        return null;

                    // Age counts from DateTime.UtcNow at Set time. In this class an entry expires
                    // only here, when it is read after MaxCacheAge.
                    if(rec.Age < MaxCacheAge)
                        return rec.Item;

                    // Expired entries are set to null, not removed, so the key stays. Count and
                    // Items still include such slots, and Items can yield null values. The next
                    // Set on the key replaces the slot.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            /// <summary>Add TgMemberStateConflict to the cache</summary>
            /// <param name="cacheKey">the key representing the record - could be the PK, or FK for lists, could be UK fields</param>
            /// <param name="rec">TgMemberStateConflict record to save in the cache</param>
            public void Set(String cacheKey, TgMemberStateConflict rec)
            {
                var r = new CacheRec(cacheKey, rec);

                lock(_items)
                {
                    // Replaces any existing entry for the key, including a null slot left by
                    // expiry.
                    if(!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, r);
                    else
                        _items[cacheKey] = r;
                }
            }

            /// <summary>Override object.ToString()</summary>
            public override String ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }

        /// <summary>
        /// TgMemberStateConflict cache entry
        /// </summary>
        private class CacheRec : ICacheRec
        {
            /// <summary>The cache item's key</summary>
            public String CacheKey { get; private set; }

            /// <summary>cached item</summary>
            public TgMemberStateConflict Item { get; private set; }

            /// <summary>cached item as a generic</summary>
            public Object ItemAsObject { get { return this.Item; } }

            /// <summary>When was the record created?</summary>
            public DateTime Created { get; private set; }

            /// <summary>Age of the record being cached</summary>
            public TimeSpan Age { get { return DateTime.UtcNow - this.Created; } }

            /// <summary>ctor</summary>
            public CacheRec(String cacheKey, TgMemberStateConflict rec)
            { this.CacheKey = cacheKey; this.Item = rec; this.Created = DateTime.UtcNow; }

            /// <summary>Override object.ToString()</summary>
            public override String ToString()
            {
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }
        }

        #endregion Auto Generated cache code
    }
}
