/*
 * Maps rows of the tg_spec_cond_oos_duty_linkage table, each pairing an oos_id with a duty_id, to
 * objects, and writes them back. Every read builds SQL from SelectFieldList and turns each row
 * into an object through PopRec, which reads columns by position, so the select lists and PopRec
 * must stay in step. Writes are built by SqlAtt from the SqlName attributes on the class and its
 * properties. One static cache for the table, keyed by strings such as "PK_5" or "UK0_3_7", serves
 * Select calls made with useCache and can be filled by the list queries. A new object has Id 0
 * until Insert reads back the generated key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients;

#nullable enable
namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Spcifies the relationship of a Special Condition OOS to the Driving Hours Work Plans and Tachograph Rules (Duties) the Special Condition OOS are applicable to.
/// This table is needed because special condition OOS can have more than one OOS code, so more relationship conditions are needed.
/// </summary>
[SqlName("tg_spec_cond_oos_duty_linkage", false, true, false, false, false)]
public class TgSpecCondOosDutyLinkage
        :
        IDbCrud
{
        /// <summary>
        /// Column order here (id, oos_id, duty_id) is the order PopRec reads by index 0, 1 and 2.
        /// Adding or reordering a column means changing PopRec and the column list in
        /// SelectList_WithJoin as well.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_spec_cond_oos_duty_linkage`.`id`, `tg_spec_cond_oos_duty_linkage`.`oos_id`, `tg_spec_cond_oos_duty_linkage`.`duty_id` FROM `tg_spec_cond_oos_duty_linkage`";
        
        #region "Fields - Primary Key(s)"

        /// <summary>
        /// This is probably a unique autonumber. You will probably not need to change it.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public UInt64                           Id { get; private set; }
        #endregion
        
        #region "Fields - Non-Primary Key(s)"

        /// <summary>
        /// This will generally point to the Out of Service condition code like Driving Hours Violation Notice (88)
        /// </summary>
        [SqlName("oos_id", false, true, false, false, false)]
        public UInt64                           OosId { get; set; }

        /// <summary>
        /// This will point to the Work Plan or Tachograph Rule that is applicable
        /// </summary>
        [SqlName("duty_id", false, true, false, false, false)]
        public UInt64                           DutyId { get; set; }
        #endregion

        #region "TO STRING"

        /// <summary>
        /// Formats only the key; for example, Id 12 gives "[PK Id='12' ]".
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public string ToString_PrimaryKey()
        {
                return
                        string.Format
                        (
                                format:     "[PK Id='{0}' ]",
                                arg0:       Id
                        );
        }

        /// <summary>
        /// Shows every stored column; for example, "[ Id='12' OosId='4' DutyId='3' ]". Id reads 0
        /// on an object that has not been inserted yet.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
        {
                return
                        string.Format
                        (
                                format:     "[ Id='{0}' OosId='{1}' DutyId='{2}' ]",
                                arg0:       Id,
                                arg1:       OosId,
                                arg2:       DutyId
                        );
        }

        #endregion
        
        #region "Constructors etc."

        /// <summary>
        /// constructor: use typical fields.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public TgSpecCondOosDutyLinkage(        UInt64                          oosId,          UInt64                          dutyId)
        {
                // primary key and autonumber, if present, intentionally does not get set when we create a new object. It is invalid
                this.OosId                      = oosId;
                this.DutyId                     = dutyId;
        }

        /// <summary>
        /// private constructor used when reading a record to populate an object
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private TgSpecCondOosDutyLinkage(        UInt64                          id,        UInt64                          oosId,        UInt64                          dutyId)
        {
                // Besides Insert, this is the only place Id is assigned, because its setter is
                // private; PopRec is its only caller.
                Id                              = id;
                OosId                           = oosId;
                DutyId                          = dutyId;
        }
        #endregion

        #region "CRUD operations (create / read / update / delete)"
        
        /// <summary>
        /// update object
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public string Update(ISql sql)
        {
                string                          query;
                
                // SqlAtt builds the statement from this object's current property values and
                // attributes; the same SQL text is returned after it has run.
                query                           = SqlAtt.GetUpdateQuery(this);
                sql.ExecNon(query);
                return                          query;
        }

        /// <summary>
        /// insert object and read back its autonumber primary key
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public string Insert(ISql sql)
        {
                // Delegates to the full overload with EInsertOption.None.
                return                          Insert(sql, SqlAtt.EInsertOption.None);
        }

        /// <summary>
        /// insert object and read back its autonumber primary key
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
                // Passing includePrimaryKey false leaves id out of the INSERT so the database
                // assigns the autonumber; insertOption goes to SqlAtt unchanged.
                string query            = SqlAtt.GetInsertQuery(o: this, includePrimaryKey: false, insertOption: insertOption);

                sql.ExecNon(query);
                // LastInsertID is read from the same ISql right after the INSERT and cast to
                // UInt64 to fill the otherwise read-only Id.
                Id                              = (UInt64)sql.LastInsertID;
                return query;
        }
        
        /// <summary>
        /// select record from database by primary key (ID)
        /// returns null if not found
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static TgSpecCondOosDutyLinkage? Select(ISql sql, UInt64 id, bool useCache = false)
        {
                // With useCache, the cache is checked first; on a miss, the recursive call with
                // useCache false runs the query exactly once.
                if (useCache)
                {
                        // Primary-key entries use "PK_" plus the id, so id 42 gives "PK_42".
                        // SelectList_Int stores under the same form, so both paths share entries.
                        var     pk      = string.Format("PK_{0}", id);
                        var     rec     = _cache.Get(cacheKey: pk);
                        if (rec != null)
                                return  rec;
                        // The database result is stored even when it is null. Because Get also
                        // returns null for a stored null, a row that does not exist is queried
                        // again on every cached call.
                        rec                     = Select(sql, id, useCache: false);
                        _cache.Set(pk, rec);
                        return rec;
                    
                }
                
                string                          query;
                
                // The id goes through sql.Esc before it is joined into the WHERE clause.
                query                           = string.Concat(new []
                                                        {
                                                                SelectFieldList,
                                                                " WHERE ",
                                                                "`tg_spec_cond_oos_duty_linkage`.`id` = ",                                sql.Esc(id)
                                                        });

                using (var     r       = sql.Exec(query))
                {
                        // Only the first row is read; id is the primary key, so at most one row
                        // can match.
                        if (r.Read())
                        {
                                return PopRec(r);
                        }

                        // No matching row gives null; the using block disposes the reader on both
                        // return paths.
                        return                  null;
                }
        }

/// <summary>
/// select record from database by unique key (oos_id, duty_id)
/// returns null if not found
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
public static TgSpecCondOosDutyLinkage? Select(        ISql            sql,        UInt64          oosId,        UInt64          dutyId, bool useCache = false)
{                
        // Same cache pattern as the primary-key Select, but in its own key space.
        if (useCache)
        {
                // Keys look like "UK0_3_7" for oosId 3 and dutyId 7. Only this method fills them,
                // never SelectList, so one row can be cached under both a PK_ key and a UK0_ key
                // with different ages.
                var     uk0     = $"UK0_{oosId}_{dutyId}";
                var     rec     = _cache.Get(cacheKey: uk0);
                if (rec != null)
                        return  rec;
                rec                     = Select(sql, oosId, dutyId, useCache: false);
                _cache.Set(uk0, rec);
                return rec;
        }                
        string          query;
        
        // Both ids are escaped and joined with AND, so a row matches only when both columns are
        // equal; the first row read is returned.
        query                           = string.Concat(SelectFieldList, " WHERE ", "`tg_spec_cond_oos_duty_linkage`.`oos_id` = ",                   sql.Esc(oosId),           " AND ", "`tg_spec_cond_oos_duty_linkage`.`duty_id` = ",                    sql.Esc(dutyId));

        using (var     r       = sql.Exec(query))
        {
                if (r.Read())
                {
                        return PopRec(r);
                }

                return          null;
        }
}        

        /// <summary>
        ///  select list, full options
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static List<TgSpecCondOosDutyLinkage> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
        {
                // The where text is appended after " WHERE " as given, so it must be a complete
                // SQL condition, for example one built from SqlFieldNames.OosId and sql.Esc. A
                // null or empty value selects the whole table.
                string                          query   = SelectFieldList;
                if (!string.IsNullOrEmpty(where))
                        query                   = string.Concat (query," WHERE ",where);
                return                          SelectList_Int(sql, query, addResultToCache);
        }
        
        /// <summary>
        ///  select list, with custom join
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static List<TgSpecCondOosDutyLinkage> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
        {
                // Only this table's three columns are selected, in SelectFieldList order, so
                // PopRec still reads the right positions. The join text follows " JOIN " directly
                // and must name the other table and its ON condition.
                string                          query   =
                                                                ("SELECT " +
                                                                "`tg_spec_cond_oos_duty_linkage`.`id`, "                                +                    "`tg_spec_cond_oos_duty_linkage`.`oos_id`, "                                +                    "`tg_spec_cond_oos_duty_linkage`.`duty_id` "                                +                    "FROM `tg_spec_cond_oos_duty_linkage`" +" JOIN " +join)
                        ;

                if (!string.IsNullOrEmpty(where))
                        query                   = string.Concat (query," WHERE ",where);
                return                          SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Shared by both list methods: it runs the query, builds one object per row through
        /// PopRec, then optionally caches the results.
        /// </summary>
        private static List<TgSpecCondOosDutyLinkage> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
                var     result                  = new List<TgSpecCondOosDutyLinkage>();
                using (var     r       = sql.Exec(query))
                {
                        while (r.Read())
                        {
                                result.Add(PopRec(r));
                        }
                }
                // Caching happens after the reader is closed, and only under "PK_" keys. Each Set
                // replaces any older entry for the same id and restarts its age.
                if (addResultToCache)
                        foreach (var rec in result)
                        {
                                var     pk      = string.Format("PK_{0}", rec.Id);
                                _cache.Set(pk, rec);
                        }
                return                          result;
        }

        /// <summary>
        /// Reads columns 0 to 2 as unsigned 64-bit values and passes them to the private
        /// constructor, so Id comes from the row.
        /// </summary>
        private static TgSpecCondOosDutyLinkage PopRec(VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader   r)
        {
                return                          new TgSpecCondOosDutyLinkage(     r.GetUInt64(0)
                                                                                , r.GetUInt64(1)
                                                                                , r.GetUInt64(2)
                                                                        );
        }

        /// <summary>
        /// this allows you to insert many records at once!
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static void BulkInsert(ISql sql, IEnumerable<TgSpecCondOosDutyLinkage>? items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
                // Count() walks the sequence once before the loop walks it again. Null or empty
                // input returns without touching the database.
                if      (items == null || items.Count() == 0)
                        return                          ;

                var     buf     = new      StringBuilder();
                foreach (var o in items)
                {
                        // An empty buffer marks the start of a statement, so the INSERT header is
                        // written before the first row and again after each flush.
                        if (buf.Length == 0)
                        {
                                buf.Append(SqlAtt.GetInsertHeader(o: o, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
                        }
                        else
                        {
                                // Later rows are joined with ", " to form one multi-row INSERT.
                                buf.Append(", ");
                        }
                        buf.Append(SqlAtt.GetInsertRow(o: o, includePrimaryKey: includePrimaryKey));

                        // Once the buffer passes 1047552 characters (1023 × 1024), the statement
                        // runs and the buffer is emptied. The check comes after a row is appended,
                        // so one statement can exceed the limit by a single row. With rows of
                        // about 100 characters, a flush comes after roughly 10475 rows.
                        if (buf.Length > 1047552)
                        {
                                sql.ExecNon(buf);
                                buf.Length      = 0;
                        }
                }
                // Sends the rows left over; this is skipped when the last row triggered a flush
                // and left the buffer empty.
                if (buf.Length > 0)
                {
                        sql.ExecNon(buf);
                }
        }
        #endregion


        #region SqlFieldNames
        
        /// <summary>
        /// returns SQL fragment that is just this field name with name of table and back-ticks we can use it for where conditions etc.
        /// </summary>
        public static class SqlFieldNames
        {
                /// <summary>
                /// Returns the same backtick-qualified names used in the selects, for building the
                /// where and join strings passed to SelectList and SelectList_WithJoin.
                /// </summary>
                public static string                       Id
                {       get { return                "`tg_spec_cond_oos_duty_linkage`.`id`"; }
                }
                
                public static string                       OosId
                {       get { return                "`tg_spec_cond_oos_duty_linkage`.`oos_id`"; }
                }
                
                public static string                       DutyId
                {       get { return                "`tg_spec_cond_oos_duty_linkage`.`duty_id`"; }
                }
        }
        #endregion
        #region "CACHE SYSTEM"
        
        /// <summary>
        /// Holds this table's cached objects in a dictionary, guarded by a lock on the dictionary
        /// itself. Entries expire by age rather than being removed.
        /// </summary>
        private         class Cache : IAutoCache
        {
                private readonly                Dictionary<string, CacheRec>        _items          = new Dictionary<string, CacheRec>();
                
                public Cache()
                {
                        // RegisterCache registers this instance with AutoCache, and the TimeSpan
                        // it returns becomes the expiry age for every entry.
                        MaxCacheAge             = AutoCache.RegisterCache(this);
                }
                
                /// <summary>
                /// fetch items (IEnumerable used for debugging)
                /// </summary>
                public IEnumerable<ICacheRec> Items
                {
                        get
                        {
                                // Copies the values under the lock, so the caller gets a list it
                                // can enumerate while other threads change the cache.
                                lock (_items)
                                {
                                        var             ret             = new List<ICacheRec>(_items.Count);
                                        foreach (var rec in _items.Values)
                                        {
                                                ret.Add(rec);
                                        }
                                        return ret;
                                }
                        }
                }

                /// <summary>
                /// max age to keep caches alive
                /// </summary>
                public TimeSpan MaxCacheAge     { get; set; }

                /// <summary>
                /// table name so we know which table you are referring to if someone runs a global cache flush or something
                /// </summary>
                public string CacheTableName
                {
                        get { return            "tg_spec_cond_oos_duty_linkage"; }
                }

                /// <summary>
                /// flush cache
                /// </summary>
                public void Flush()
                {
                        // Removes every entry, including the null placeholders left by expired
                        // lookups.
                        lock (_items)
                                _items.Clear();
                }

                /// <summary>
                /// count what is in cache
                /// </summary>
                public int Count()
                {
                        return _items.Count();
                }

                /// <summary>
                /// get from cache
                /// </summary>
                public TgSpecCondOosDutyLinkage? Get(string cacheKey)
                {
                        lock (_items)
                        {
                                // A key that was never stored gives null, just as a cleared entry
                                // or a cached null item does.
                                if (!_items.ContainsKey(cacheKey))
                                {
                                        return             null;
                                }
                            
                                var     rec     = _items[cacheKey];
                                if (rec         == null)
                                {
                                        return          null;
                                }
                            
                                // Entries are valid while strictly younger than MaxCacheAge. With
                                // a 10-minute age, an entry set 9 minutes ago is returned, but one
                                // set exactly 10 minutes ago is not.
                                if (rec.Age < MaxCacheAge)
                                {
                                        return rec.Item;
                                }
                            
                                // An expired entry is replaced by null rather than removed, so the
                                // key stays in the dictionary until a later Set or Flush.
                                _items[cacheKey]            = null!;
                                return null;
                        }
                }

                /// <summary>
                /// put into cache
                /// </summary>
                public void Set(string cacheKey, TgSpecCondOosDutyLinkage? rec)
                {
                        // The record's timestamp is taken before the lock is entered, so its age
                        // counts from this call.
                        var     cacheRec        = new    CacheRec(cacheKey, rec);
                        lock (_items)
                        {
                                // Adds a new key or replaces the existing record, which resets its
                                // age.
                                if (!_items.ContainsKey(cacheKey))
                                {
                                        _items.Add(cacheKey, cacheRec);
                                        return;
                                }
                                _items[cacheKey]        = cacheRec;                                
                        }
                }
                
                public override string ToString()
                {
                        return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
                }
        }
        
        /// <summary>
        /// Pairs a cached object, possibly null, with its key and creation time; Age is recomputed
        /// on each read.
        /// </summary>
        private         class CacheRec : ICacheRec
        {
                public string? CacheKey             { get; private set; }
                public TgSpecCondOosDutyLinkage?   Item                    { get; private set; }
                public object? ItemAsObject
                {
                        get { return            Item; }
                }

                public DateTime Created             { get; private set; }
                public TimeSpan Age
                {
                        // Both Created and the current time are UTC, so daylight-saving shifts do
                        // not change the age.
                        get { return            DateTime.UtcNow - Created; }
                }

                public CacheRec(string cacheKey, TgSpecCondOosDutyLinkage? rec)
                {
                        CacheKey                = cacheKey;
                        Item                    = rec;
                        Created                 = DateTime.UtcNow;
                }

                public override string ToString()
                {
                        return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
                }
        }
        
        /// <summary>
        /// Created once when the class is first used, which is also when this cache registers with
        /// AutoCache.
        /// </summary>
        private static readonly Cache       _cache              = new Cache();                
        #endregion

        #region "SQL TABLE NAME"

        /// <summary>
        /// Backtick-quoted table name for building SQL by hand, such as the join text passed to
        /// SelectList_WithJoin.
        /// </summary>
        public static string SqlTableName
        {
                get { return "`tg_spec_cond_oos_duty_linkage`"; }
        }
        #endregion
}
