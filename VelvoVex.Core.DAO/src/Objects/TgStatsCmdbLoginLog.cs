/*
 * Maps rows of tg_stats_cmdb_login_log, each holding an LDAP user, a timestamp column t, a
 * redirect URL and a server name, to objects, and writes them back. Reads build SQL from
 * SelectFieldList and convert rows through PopRec, which reads the five columns by position, so
 * the select lists and PopRec must stay aligned. Inserts and updates are produced by SqlAtt from
 * the SqlName attributes, and Insert fills the Int32 Id from the database afterwards. Lookups by
 * id can go through a static per-table cache that expires entries by age, and the list queries can
 * fill the same cache.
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
/// Store the login information and redirect URL for someone that logged into CMDB
/// </summary>
[SqlName("tg_stats_cmdb_login_log", false, true, false, false, false)]
public class TgStatsCmdbLoginLog
        :
        IDbCrud
{
        /// <summary>
        /// Column order (id, ldap_user, t, redirect_url, server_name) matches PopRec's reads at
        /// index 0 to 4; keep the column list in SelectList_WithJoin in the same order.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_stats_cmdb_login_log`.`id`, `tg_stats_cmdb_login_log`.`ldap_user`, `tg_stats_cmdb_login_log`.`t`, `tg_stats_cmdb_login_log`.`redirect_url`, `tg_stats_cmdb_login_log`.`server_name` FROM `tg_stats_cmdb_login_log`";
        
        #region "Fields - Primary Key(s)"

        /// <summary>
        /// autonumber primary key
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public Int32                            Id { get; private set; }
        #endregion
        
        #region "Fields - Non-Primary Key(s)"

        /// <summary>
        /// LDAP username (domain\user)
        /// </summary>
        [SqlName("ldap_user", false, true, false, false, false)]
        public string                           LdapUser { get; set; }

        /// <summary>
        /// Date and time of redirect
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime                         T { get; set; }
        
        /// <summary>
        /// What was the URL they were redirected to?
        /// </summary>
        [SqlName("redirect_url", false, true, false, false, false)]
        public string?                          RedirectUrl { get; set; }

        /// <summary>
        /// what was the server name?
        /// </summary>
        [SqlName("server_name", false, true, false, false, false)]
        public string?                          ServerName { get; set; }
        #endregion

        #region "TO STRING"

        /// <summary>
        /// Formats only the key; for example, Id 7 gives "[PK Id='7' ]".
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
        /// Leaves out T, so two entries that differ only in their timestamp print the same.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
        {
                return
                        string.Format
                        (
                                format:     "[TgStatsCmdbLoginLog Id='{0}' LdapUser='{1}' RedirectUrl='{2}' ServerName='{3}' ]",
                                Id,
                                LdapUser,
                                RedirectUrl,
                                ServerName
                        );
        }

        #endregion
        
        #region "Constructors etc."

        /// <summary>
        /// constructor: use typical fields.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public TgStatsCmdbLoginLog(             string                          ldapUser,               string?                        redirectUrl,               string?                        serverName)
        {
                // primary key and autonumber, if present, intentionally does not get set when we create a new object. It is invalid
                LdapUser                        = ldapUser;
                // T is not assigned here, so a new object keeps DateTime.MinValue until the caller
                // sets T before Insert or Update.
                RedirectUrl                     = redirectUrl;
                ServerName                      = serverName;
        }

        /// <summary>
        /// private constructor used when reading a record to populate an object
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private TgStatsCmdbLoginLog(              Int32                          id,        string                          ldapUser,        DateTime                       t,        string?                        redirectUrl,        string?                        serverName)
        {
                // Used only by PopRec, this is the one constructor that sets Id and T from a
                // stored row.
                Id                              = id;
                LdapUser                        = ldapUser;
                T                               = t;
                RedirectUrl                     = redirectUrl;
                ServerName                      = serverName;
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
                
                // SqlAtt builds the statement from this object's current values and attributes;
                // the SQL text that was run is returned.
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
                // The id column is left out so the database assigns it; insertOption is passed to
                // SqlAtt unchanged.
                string query            = SqlAtt.GetInsertQuery(o: this, includePrimaryKey: false, insertOption: insertOption);

                sql.ExecNon(query);
                // LastInsertID is read on the same ISql right after the INSERT and cast to Int32
                // to fill the private-set Id.
                Id                              = (Int32)sql.LastInsertID;
                return query;
        }
        
        /// <summary>
        /// select record from database by primary key (ID)
        /// returns null if not found
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static TgStatsCmdbLoginLog? Select(ISql sql, Int32 id, bool useCache = false)
        {
                // With useCache, the cache is tried first; on a miss, the recursive call with
                // useCache false queries the database once.
                if (useCache)
                {
                        // Keys have the form "PK_" plus the id, so id 7 gives "PK_7";
                        // SelectList_Int writes the same keys.
                        var     pk      = string.Format("PK_{0}", id);
                        var     rec     = _cache.Get(cacheKey: pk);
                        if (rec != null)
                                return  rec;
                        // The result is cached even when it is null. Get cannot tell a cached null
                        // from a miss, so an absent id is queried again on every cached call.
                        rec                     = Select(sql, id, useCache: false);
                        _cache.Set(pk, rec);
                        return rec;
                    
                }
                
                string                          query;
                
                // The id passes through sql.Esc before it is placed in the WHERE clause.
                query                           = string.Concat(new []
                                                        {
                                                                SelectFieldList,
                                                                " WHERE ",
                                                                "`tg_stats_cmdb_login_log`.`id` = ",                                sql.Esc(id)
                                                        });

                using (var     r       = sql.Exec(query))
                {
                        // Only the first row is read, since at most one row can share a
                        // primary-key value.
                        if (r.Read())
                        {
                                return PopRec(r);
                        }

                        // An unknown id gives null; the using block disposes the reader either
                        // way.
                        return                  null;
                }
        }


        /// <summary>
        ///  select list, full options
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static List<TgStatsCmdbLoginLog> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
        {
                // The where text is appended after " WHERE " unchanged and must be a full SQL
                // condition, for example one built from SqlFieldNames.LdapUser with sql.Esc. A
                // null or empty value returns every row.
                string                          query   = SelectFieldList;
                if (!string.IsNullOrEmpty(where))
                        query                   = string.Concat (query," WHERE ",where);
                return                          SelectList_Int(sql, query, addResultToCache);
        }
        
        /// <summary>
        ///  select list, with custom join
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static List<TgStatsCmdbLoginLog> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
        {
                // Only this table's five columns are selected, in the order PopRec expects. The
                // join text directly follows " JOIN ", so it must include the other table and its
                // ON condition.
                string                          query   =
                                                                ("SELECT " +
                                                                "`tg_stats_cmdb_login_log`.`id`, "                                +                    "`tg_stats_cmdb_login_log`.`ldap_user`, "                                +                    "`tg_stats_cmdb_login_log`.`t`, "                                +                    "`tg_stats_cmdb_login_log`.`redirect_url`, "                                +                    "`tg_stats_cmdb_login_log`.`server_name` "                                +                    "FROM `tg_stats_cmdb_login_log`" +" JOIN " +join)
                        ;

                if (!string.IsNullOrEmpty(where))
                        query                   = string.Concat (query," WHERE ",where);
                return                          SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Runs the query for both list methods, builds one object per row through PopRec, and
        /// caches the results only when asked.
        /// </summary>
        private static List<TgStatsCmdbLoginLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
                var     result                  = new List<TgStatsCmdbLoginLog>();
                using (var     r       = sql.Exec(query))
                {
                        while (r.Read())
                        {
                                result.Add(PopRec(r));
                        }
                }
                // Caching runs after the reader is disposed; each row is stored under its "PK_"
                // key, replacing any older entry and restarting its age.
                if (addResultToCache)
                        foreach (var rec in result)
                        {
                                var     pk      = string.Format("PK_{0}", rec.Id);
                                _cache.Set(pk, rec);
                        }
                return                          result;
        }

        /// <summary>
        /// Column 1 is read with GetString because LdapUser is non-nullable, while columns 3 and 4
        /// use GetStringN to match the nullable RedirectUrl and ServerName.
        /// </summary>
        private static TgStatsCmdbLoginLog PopRec(VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader   r)
        {
                return                          new TgStatsCmdbLoginLog(     r.GetInt32(0)
                                                                                , r.GetString(1)
                                                                                , r.GetDateTime(2)
                                                                                , r.GetStringN(3)
                                                                                , r.GetStringN(4)
                                                                        );
        }

        /// <summary>
        /// this allows you to insert many records at once!
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static void BulkInsert(ISql sql, IEnumerable<TgStatsCmdbLoginLog>? items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
                // Count() enumerates the input once before the loop enumerates it again. Null or
                // empty input returns without sending anything.
                if      (items == null || items.Count() == 0)
                        return                          ;

                var     buf     = new      StringBuilder();
                foreach (var o in items)
                {
                        // An empty buffer starts a new statement, so the INSERT header is written
                        // before the first row and again after each flush.
                        if (buf.Length == 0)
                        {
                                buf.Append(SqlAtt.GetInsertHeader(o: o, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
                        }
                        else
                        {
                                // Further rows are appended after ", " into the same multi-row
                                // INSERT.
                                buf.Append(", ");
                        }
                        buf.Append(SqlAtt.GetInsertRow(o: o, includePrimaryKey: includePrimaryKey));

                        // After a row pushes the buffer past 1047552 characters, the statement is
                        // sent and the buffer is cleared; the next row then begins a new header.
                        // With rows of about 200 characters, this happens after roughly 5238 rows.
                        if (buf.Length > 1047552)
                        {
                                sql.ExecNon(buf);
                                buf.Length      = 0;
                        }
                }
                // Sends whatever remains; this is skipped when the final row triggered a flush.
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
                /// Each property returns a backtick-qualified column name, matching the selects,
                /// for use in where and join strings.
                /// </summary>
                public static string                       Id
                {       get { return                "`tg_stats_cmdb_login_log`.`id`"; }
                }
                
                public static string                       LdapUser
                {       get { return                "`tg_stats_cmdb_login_log`.`ldap_user`"; }
                }
                
                public static string                       T
                {       get { return                "`tg_stats_cmdb_login_log`.`t`"; }
                }
                
                public static string                       RedirectUrl
                {       get { return                "`tg_stats_cmdb_login_log`.`redirect_url`"; }
                }
                
                public static string                       ServerName
                {       get { return                "`tg_stats_cmdb_login_log`.`server_name`"; }
                }
        }
        #endregion
        #region "CACHE SYSTEM"
        
        /// <summary>
        /// Keeps this table's cached objects in a dictionary locked on itself. Expired entries are
        /// nulled out on read instead of being deleted.
        /// </summary>
        private         class Cache : IAutoCache
        {
                private readonly                Dictionary<string, CacheRec>        _items          = new Dictionary<string, CacheRec>();
                
                public Cache()
                {
                        // The TimeSpan returned by AutoCache.RegisterCache becomes the expiry age
                        // for every entry in this cache.
                        MaxCacheAge             = AutoCache.RegisterCache(this);
                }
                
                /// <summary>
                /// fetch items (IEnumerable used for debugging)
                /// </summary>
                public IEnumerable<ICacheRec> Items
                {
                        get
                        {
                                // Builds a copy under the lock, so callers can enumerate it while
                                // other threads add or clear entries.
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
                        get { return            "tg_stats_cmdb_login_log"; }
                }

                /// <summary>
                /// flush cache
                /// </summary>
                public void Flush()
                {
                        // Clears every entry, including null placeholders left by expired lookups.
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
                public TgStatsCmdbLoginLog? Get(string cacheKey)
                {
                        lock (_items)
                        {
                                // A key never stored gives null, just like a cleared entry or a
                                // cached null item.
                                if (!_items.ContainsKey(cacheKey))
                                {
                                        return             null;
                                }
                            
                                var     rec     = _items[cacheKey];
                                if (rec         == null)
                                {
                                        return          null;
                                }
                            
                                // An entry is returned while its age is below MaxCacheAge. With a
                                // 5-minute age, an entry set 4 minutes ago is returned, but one
                                // set 5 minutes ago is not.
                                if (rec.Age < MaxCacheAge)
                                {
                                        return rec.Item;
                                }
                            
                                // The expired record is replaced by null, keeping the key in the
                                // dictionary until the next Set or Flush.
                                _items[cacheKey]            = null!;
                                return null;
                        }
                }

                /// <summary>
                /// put into cache
                /// </summary>
                public void Set(string cacheKey, TgStatsCmdbLoginLog? rec)
                {
                        // The record's creation time is taken before the lock is entered, so its
                        // age runs from this call.
                        var     cacheRec        = new    CacheRec(cacheKey, rec);
                        lock (_items)
                        {
                                // Adds the key if it is new; otherwise replaces the old record,
                                // which restarts its age.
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
        /// Wraps a cached object, possibly null, with its key and creation time; Age is recomputed
        /// on every read.
        /// </summary>
        private         class CacheRec : ICacheRec
        {
                public string? CacheKey             { get; private set; }
                public TgStatsCmdbLoginLog?         Item                    { get; private set; }
                public object? ItemAsObject
                {
                        get { return            Item; }
                }

                public DateTime Created             { get; private set; }
                public TimeSpan Age
                {
                        // Created and the current time are both UTC, so the age is not shifted by
                        // daylight-saving changes.
                        get { return            DateTime.UtcNow - Created; }
                }

                public CacheRec(string cacheKey, TgStatsCmdbLoginLog? rec)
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
        /// Built once when the class is first used, which is also when this cache registers itself
        /// with AutoCache.
        /// </summary>
        private static readonly Cache       _cache              = new Cache();                
        #endregion

        #region "SQL TABLE NAME"

        /// <summary>
        /// Backtick-quoted table name for hand-built SQL, such as join text for
        /// SelectList_WithJoin.
        /// </summary>
        public static string SqlTableName
        {
                get { return "`tg_stats_cmdb_login_log`"; }
        }
        #endregion
}
