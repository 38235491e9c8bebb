/*
 * Maps rows of the tg_vu_event_last_card_session table to objects and back. Reads use hand-written
 * SELECT text decoded by PopRec. Writes use INSERT and UPDATE text generated by SqlAtt and run
 * through an ISql connection. Single-row Selects can go through a private static cache, keyed by
 * primary key or by the comp_code, veh_code and begin_time triple; the cache registers with
 * AutoCache when the class's statics initialise and takes its maximum age from there. Error state
 * is stored as a description string and exposed as a nullable enum, with _errorState converting
 * between the two. BulkInsert packs many rows into multi-row INSERT statements of roughly 1 MB
 * each.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;                   // for "ISql" and "IRtMySqlDataReader".
using VelvoVex.Data.DataClients.MySqlConnector;     // for "SqlAtt", "SqlName" and the auto cache.

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The table name here is also spelled out literally in SelectFieldList, the inline Select
    /// queries, SqlFieldNames, SqlTableName and Cache.CacheTableName, so renaming the table means
    /// changing all of them.
    /// </summary>
    [SqlName("tg_vu_event_last_card_session")]
    public class TgVuEventLastCardSession : IDbCrud
    {
        #region Private constants:
        /// <summary>
        /// PopRec reads columns by position 0 to 11, so this column order must match its getters.
        /// The two Select methods and SelectList_WithJoin repeat this list inline, so any column
        /// change must be made there too.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_vu_event_last_card_session`.`id`, `tg_vu_event_last_card_session`.`comp_code`, `tg_vu_event_last_card_session`.`veh_rtid`, `tg_vu_event_last_card_session`.`veh_code`, `tg_vu_event_last_card_session`.`begin_time`, `tg_vu_event_last_card_session`.`end_time`, `tg_vu_event_last_card_session`.`drv_beg_mem_code`, `tg_vu_event_last_card_session`.`drv_beg_card_no_short`, `tg_vu_event_last_card_session`.`tg_card_img`, `tg_vu_event_last_card_session`.`error_state`, `tg_vu_event_last_card_session`.`created`, `tg_vu_event_last_card_session`.`updated` FROM `tg_vu_event_last_card_session`";
        #endregion // Private constants:

        #region Enums
        /// <summary>
        /// The database holds the Description strings, not the integer values, so changing a
        /// Description changes what is written and what can be read back.
        /// </summary>
        public enum EErrorState : int
        {
            [Description("new_record")]
            newRecord = 0,
            [Description("no_card_error")]
            noCardError = 1,
            [Description("card_error_not_fixed")]
            cardErrorNotFixed = 2,
            [Description("card_error_fixed")]
            cardErrorFixed = 3,
        }
        #endregion // Enums

        #region Public Properties
        /// <summary>
        /// The only setters are the private constructor used by PopRec and Insert, which copies
        /// LastInsertID. An object built with the public constructor has Id 0 until it is inserted.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public UInt32 Id { get; private set; }

        [SqlName("comp_code")]
        public String CompCode { get; set; }

        [SqlName("veh_rtid")]
        public Int32 VehRtid { get; set; }

        [SqlName("veh_code")]
        public String VehCode { get; set; }

        [SqlName("begin_time")]
        public DateTime BeginTime { get; set; }

        [SqlName("end_time")]
        public DateTime EndTime { get; set; }

        [SqlName("drv_beg_mem_code")]
        public Int32? DrvBegMemCode { get; set; }

        [SqlName("drv_beg_card_no_short")]
        public String DrvBegCardNoShort { get; set; }

        [SqlName("tg_card_img")]
        public UInt64? TgCardImg { get; set; }


        /// <summary>
        /// This string property is the mapped column, while ErrorState is the typed view. The
        /// getter turns cardErrorFixed into "card_error_fixed", and the setter parses such a string
        /// back into the enum. Null passes through both ways.
        /// </summary>
        [SqlName("error_state")]
        public String _errorState 
        { 
            get
            { 
                return ErrorState == null ? (String)null : EnumExtension.GetEnumDescription((Enum)ErrorState); 
            }
            set
            { 
                ErrorState = value == null ? (EErrorState?)null : (EErrorState)EnumExtension.Parse(typeof(EErrorState), value); 
            }
        }
        /// <summary>
        /// Carries no SqlName attribute and reaches the column only through _errorState.
        /// </summary>
        public EErrorState? ErrorState { get; set; }

        /// <summary>
        /// Created and Updated are marked ReadOnly in their attributes. The public constructor
        /// leaves them at default(DateTime); only rows loaded through PopRec have real values.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; set; }

        #endregion // Public Properties.

        #region Diagnostics:
        [DebuggerStepThrough]
        public String ToString_PrimaryKey()
        {
                return String.Format("[PK Id='{0}' ]", Id);
        }

        [DebuggerStepThrough]
        public override String ToString()
        {
                return String.Format("[TgVuEventLastCardSession Id='{0}' CompCode='{1}' VehRtid='{2}' VehCode='{3}' BeginTime='{4}' EndTime='{5}' DrvBegMemCode='{6}' DrvBegCardNoShort='{7}' TgCardImg='{8}' ErrorState='{9}' ]", Id, CompCode, VehRtid, VehCode, BeginTime.MyDt(), EndTime.MyDt(), DrvBegMemCode, DrvBegCardNoShort, TgCardImg, ErrorState);
        }
        #endregion // Diagnositcs.

        #region Constructors:
        /// <summary>
        /// Builds a new, unsaved row: Id stays 0 and the timestamps stay at default until Insert
        /// runs.
        /// </summary>
        [DebuggerStepThrough]
        public TgVuEventLastCardSession(String compCode, Int32 vehRtid, String vehCode, DateTime beginTime, DateTime endTime, Int32? drvBegMemCode, String drvBegCardNoShort, UInt64? tgCardImg, EErrorState? errorState)
        {
            CompCode = compCode;
            VehRtid = vehRtid;
            VehCode = vehCode;
            BeginTime = beginTime;
            EndTime = endTime;
            DrvBegMemCode = drvBegMemCode;
            DrvBegCardNoShort = drvBegCardNoShort;
            TgCardImg = tgCardImg;
            ErrorState = errorState;
        }

        /// <summary>
        /// Used only by PopRec. Error state arrives as the raw column string and is assigned
        /// through _errorState so the enum parsing happens there.
        /// </summary>
        [DebuggerStepThrough]
        private TgVuEventLastCardSession(UInt32 id, String compCode, Int32 vehRtid, String vehCode, DateTime beginTime, DateTime endTime, Int32? drvBegMemCode, String drvBegCardNoShort, UInt64? tgCardImg, String errorState, DateTime created, DateTime updated)
        {
            Id = id;
            CompCode = compCode;
            VehRtid = vehRtid;
            VehCode = vehCode;
            BeginTime = beginTime;
            EndTime = endTime;
            DrvBegMemCode = drvBegMemCode;
            DrvBegCardNoShort = drvBegCardNoShort;
            TgCardImg = tgCardImg;
            _errorState = errorState;
            Created = created;
            Updated = updated;
        }
        #endregion // Constructors:

        #region Public Methods:
        /// <summary>
        /// Builds the UPDATE from the current property values, runs it and returns the SQL text,
        /// for example for logging. It does not touch the static cache, so cached copies of this
        /// row keep their old values until they expire or are flushed.
        /// </summary>
        [DebuggerStepThrough]
        public String Update(ISql sql)
        {
            // Generate the query.
            String query = SqlAtt.GetUpdateQuery(this);

            // Run it.
            sql.ExecNon(query);

            // return "query" command used.
            return query;
        }

        [DebuggerStepThrough]
        public String Insert(ISql sql)
        {
            // Shortcut for the Normal insert option.
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        /// <summary>
        /// The primary key is left out of the INSERT so the database assigns it. LastInsertID is
        /// read right after ExecNon on the same connection, so no other insert may run on that ISql
        /// in between.
        /// </summary>
        [DebuggerStepThrough]
        public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Generate the query.
            String query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption: insertOption);

            // Run it.
            sql.ExecNon(query);

            // Get the newly created Id.
            Id = (UInt32)sql.LastInsertID;

            // return "query" command used.
            return query;
        }
        #endregion // Public Methods

        #region AutoCache classes.
        /// <summary>
        /// Per-table cache of records, keyed by strings such as "PK_42", with every access to the
        /// dictionary except Count taken under a lock on the dictionary itself. A null value marks
        /// a key whose entry expired in Get.
        /// </summary>
        private class Cache : IAutoCache
        {
            #region Private fields.
            private readonly Dictionary<String, CacheRec> _items = new Dictionary<String, CacheRec>();
            #endregion // Private fields.

            #region Public Properties.
            /// <summary>
            /// Returns a snapshot copied under the lock, so callers can enumerate without holding
            /// it. Null expired entries are copied as they stand.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    // Temp list so we don't have to have a lock open extended whilst class is processing.
                    List<ICacheRec> items;
                    lock (_items)
                    {
                        // Create result.
                        items = new List<ICacheRec>(_items.Count);

                        // Load.
                        foreach (CacheRec cr in _items.Values)
                        {
                            items.Add(cr);
                        }
                    }

                    return items;
                }
            }

            /// <summary>
            /// Set once from AutoCache in the constructor, but left publicly writable so it can be
            /// changed later.
            /// </summary>
            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName
            {
                get
                {
                    return "tg_vu_event_last_card_session";
                }
            }
            #endregion // Public Properties.

            #region Constructors
            public Cache()
            {
                // Registration returns the maximum age that Get checks entries against.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            #endregion // Constructors.

            #region Public Methods.
            /// <summary>
            /// Drops every entry, including expired null markers.
            /// </summary>
            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }

            /// <summary>
            /// Counts every key, null expired entries included.
            /// </summary>
            public Int32 Count()
            {
                return _items.Count();
            }

            /// <summary>
            /// Returns null in three cases: an unknown key, an expired null marker, or an entry
            /// whose age has reached MaxCacheAge. With a 5-minute limit, an entry stored 6 minutes
            /// ago fails 6 &gt;= 5, is replaced by null and null is returned, so the caller reloads
            /// and Set overwrites the key.
            /// </summary>
            public TgVuEventLastCardSession Get(String cacheKey)
            {
                // Chect local cache handles cacheKey.
                lock (_items)
                {
                    // Have?
                    if (_items.ContainsKey(cacheKey) == false)
                    {
                        return null;
                    }

                    // Get.
                    CacheRec cr = _items[cacheKey];

                    // Did we get an actual record or a tomb-stone?
                    if (cr == null)
                    {
                        return null;
                    }

                    // Too old?
                    if (cr.Age >= MaxCacheAge)
                    {
                        // Delete
                        _items[cacheKey] = null;

                        // Cached record was too old. Don't return it.
                        return null;
                    }

                    // return cached value.
                    return cr.Item;
                }
            }

            /// <summary>
            /// The CacheRec, and so its timestamp, is created before the lock is taken. Storing an
            /// existing key replaces the record and restarts its age. A null rec is stored inside a
            /// CacheRec, and Get then returns its null Item like a miss.
            /// </summary>
            public void Set(String cacheKey, TgVuEventLastCardSession rec)
            {
                // Store new cache record
                CacheRec cr = new CacheRec(cacheKey, rec);

                // Update local cache.
                lock (_items)
                {
                    // Has cache for key?
                    if (_items.ContainsKey(cacheKey) == false)
                    {
                        _items.Add(cacheKey, cr);
                    }
                    else
                    {
                        _items[cacheKey] = cr;
                    }
                }
            }

            public override string ToString()
            {
                return String.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, _items.Count);
            }
            #endregion // Public Methods.
        }

        /// <summary>
        /// Pairs a cached record with its key and the UTC moment it was stored. Item can be null
        /// when a Select found no row.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            #region Public Properties.
            public String CacheKey { get; private set; }

            public TgVuEventLastCardSession Item { get; private set; }
            public object ItemAsObject { get { return Item; } }

            public DateTime Created { get; private set; }

            /// <summary>
            /// Recomputed on every read, so expiry needs no timer; Get simply compares this against
            /// MaxCacheAge.
            /// </summary>
            public TimeSpan Age
            {
                get
                {
                    // Using UtcNow on both sides keeps ages unaffected by local clock changes such
                    // as daylight-saving shifts.
                    return DateTime.UtcNow - Created;
                }
            }
            #endregion // Public Properties.
            #region Constructors
            public CacheRec(String cacheKey, TgVuEventLastCardSession rec)
            {
                this.CacheKey = cacheKey;

                this.Item = rec;

                Created = DateTime.UtcNow;
            }
            #endregion // Constructors.

            #region Diagnostics.
            public override string ToString()
            {
                return String.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
            #endregion // Diagnostics.
        }
        #endregion // AutoCache classes.

        #region Static methods.
        /// <summary>
        /// One cache shared by every caller and thread of this class; creating it here triggers the
        /// AutoCache registration.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// Fully qualified, back-quoted column names for building where and join clauses for
        /// SelectList and SelectList_WithJoin, so columns stay unambiguous when another table is
        /// joined.
        /// </summary>
        public static class SqlFieldNames
        {
            #region Readonly field names.
            public static String Id { get { return "`tg_vu_event_last_card_session`.`id`"; } }

            public static String CompCode { get { return "`tg_vu_event_last_card_session`.`comp_code`"; } }

            public static String VehRtid { get { return "`tg_vu_event_last_card_session`.`veh_rtid`"; } }

            public static String VehCode { get { return "`tg_vu_event_last_card_session`.`veh_code`"; } }

            public static String BeginTime { get { return "`tg_vu_event_last_card_session`.`begin_time`"; } }

            public static String EndTime { get { return "`tg_vu_event_last_card_session`.`end_time`"; } }

            public static String DrvBegMemCode { get { return "`tg_vu_event_last_card_session`.`drv_beg_mem_code`"; } }

            public static String DrvBegCardNoShort { get { return "`tg_vu_event_last_card_session`.`drv_beg_card_no_short`"; } }

            public static String TgCardImg { get { return "`tg_vu_event_last_card_session`.`tg_card_img`"; } }

            public static String ErrorState { get { return "`tg_vu_event_last_card_session`.`error_state`"; } }

            public static String Created { get { return "`tg_vu_event_last_card_session`.`created`"; } }

            public static String Updated { get { return "`tg_vu_event_last_card_session`.`updated`"; } }
            #endregion // Readonlt field names.
        }

        public static String SqlTableName
        {
            // Return formatted table name.
            get { return "`tg_vu_event_last_card_session`"; }
        }
                     
        /// <summary>
        /// With useCache, id 42 is looked up as "PK_42". On a miss this method calls itself with
        /// useCache false and stores whatever comes back. Without the cache, it queries by the
        /// escaped id and decodes only the first row.
        /// </summary>
        [DebuggerStepThrough]
        public static TgVuEventLastCardSession Select(ISql sql, UInt32 id, bool useCache = false)
        {
            // Format cache key.
            String cacheKey;

            // Access cache?
            if (useCache)
            {
                // PK.
                cacheKey = String.Format("PK_{0}", id);

                // Lookup cache directly.
                TgVuEventLastCardSession qres = _cache.Get(cacheKey);

                // Hit?
                if (qres != null)
                {
                    return qres;
                }

                // Passing false sends the call down the uncached path below; passing true would
                // recurse without end.
                qres = TgVuEventLastCardSession.Select(sql, id, false);    // false= so we don't recurse & loop.
                // A null result is stored too, but Get hands back its null Item, so a missing row
                // is queried again on every call.
                _cache.Set(cacheKey, qres);

                return qres;
            }


            // Not using cache.

            #region Actual query.
            String query = "SELECT `tg_vu_event_last_card_session`.`id`, `tg_vu_event_last_card_session`.`comp_code`, `tg_vu_event_last_card_session`.`veh_rtid`, `tg_vu_event_last_card_session`.`veh_code`, `tg_vu_event_last_card_session`.`begin_time`, `tg_vu_event_last_card_session`.`end_time`, `tg_vu_event_last_card_session`.`drv_beg_mem_code`, `tg_vu_event_last_card_session`.`drv_beg_card_no_short`, `tg_vu_event_last_card_session`.`tg_card_img`, `tg_vu_event_last_card_session`.`error_state`, `tg_vu_event_last_card_session`.`created`, `tg_vu_event_last_card_session`.`updated` FROM `tg_vu_event_last_card_session` WHERE `tg_vu_event_last_card_session`.`id` = " + sql.Esc(id)+ "";
            #endregion // Actual query.

            // Run query.
            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                // The id is the primary key, so at most one row can match.
                if (r.Read())
                {
                    return PopRec(r);
                }

                // All done.
                return null;
            }
        }

        /// <summary>
        /// With useCache the key is "UK0_" followed by compCode, vehCode and the MyDt text of
        /// beginTime, joined by underscores. These entries are separate from "PK_" entries, so the
        /// same row can be cached twice as two distinct objects. The uncached path matches all
        /// three columns exactly after escaping each value.
        /// </summary>
        [DebuggerStepThrough]
        public static TgVuEventLastCardSession Select(ISql sql, String compCode, String vehCode, DateTime beginTime, bool useCache = false)
        {
            // Format cache key.
            String cacheKey;

            // Access cache?
            if (useCache)
            {
                // UniqueKey0.
                cacheKey = String.Format("UK0_{0}_{1}_{2}", compCode, vehCode, beginTime.MyDt());

                // Lookup cache directly.
                TgVuEventLastCardSession qres = _cache.Get(cacheKey);

                // Hit?
                if (qres != null)
                {
                    return qres;
                }

                qres = TgVuEventLastCardSession.Select(sql, compCode, vehCode, beginTime, false);    // false= so we don't recurse & loop.
                _cache.Set(cacheKey, qres);

                return qres;
            }


            // Not using cache.

            #region Actual query.
            String query = "SELECT `tg_vu_event_last_card_session`.`id`, `tg_vu_event_last_card_session`.`comp_code`, `tg_vu_event_last_card_session`.`veh_rtid`, `tg_vu_event_last_card_session`.`veh_code`, `tg_vu_event_last_card_session`.`begin_time`, `tg_vu_event_last_card_session`.`end_time`, `tg_vu_event_last_card_session`.`drv_beg_mem_code`, `tg_vu_event_last_card_session`.`drv_beg_card_no_short`, `tg_vu_event_last_card_session`.`tg_card_img`, `tg_vu_event_last_card_session`.`error_state`, `tg_vu_event_last_card_session`.`created`, `tg_vu_event_last_card_session`.`updated` FROM `tg_vu_event_last_card_session` WHERE `tg_vu_event_last_card_session`.`comp_code` = " + sql.Esc(compCode)+ " AND `tg_vu_event_last_card_session`.`veh_code` = " + sql.Esc(vehCode)+ " AND `tg_vu_event_last_card_session`.`begin_time` = " + sql.Esc(beginTime)+ "";
            #endregion // Actual query.

            // Run query.
            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                // If several rows match the three values, only the first one the reader returns is
                // used.
                if (r.Read())
                {
                    return PopRec(r);
                }

                // All done.
                return null;
            }
        }

        /// <summary>
        /// The where text is appended verbatim and is not escaped here, so callers must build it
        /// themselves, for example from SqlFieldNames and sql.Esc. A null or empty where returns
        /// every row.
        /// </summary>
        [DebuggerStepThrough]
        public static List<TgVuEventLastCardSession> SelectList(ISql sql, String where = null, bool addResultToCache = false)
        {
            // Build query.
            String query = SelectFieldList;

            // Where present?
            if (String.IsNullOrEmpty(where) == false)
            {
                query = query + " WHERE " + where;
            }


            // Run query.
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// The join text follows the word JOIN directly, so it must carry the joined table and its
        /// ON condition. Only this table's columns are selected, which keeps PopRec's positions
        /// valid.
        /// </summary>
        [DebuggerStepThrough]
        public static List<TgVuEventLastCardSession> SelectList_WithJoin(ISql sql, String join, String where = null, bool addResultToCache = false)
        {
            #region Actual query.
            String query = "SELECT `tg_vu_event_last_card_session`.`id`, `tg_vu_event_last_card_session`.`comp_code`, `tg_vu_event_last_card_session`.`veh_rtid`, `tg_vu_event_last_card_session`.`veh_code`, `tg_vu_event_last_card_session`.`begin_time`, `tg_vu_event_last_card_session`.`end_time`, `tg_vu_event_last_card_session`.`drv_beg_mem_code`, `tg_vu_event_last_card_session`.`drv_beg_card_no_short`, `tg_vu_event_last_card_session`.`tg_card_img`, `tg_vu_event_last_card_session`.`error_state`, `tg_vu_event_last_card_session`.`created`, `tg_vu_event_last_card_session`.`updated` FROM `tg_vu_event_last_card_session` JOIN " + join;

            if (String.IsNullOrEmpty(where) == false)
            {
                query = query + " WHERE " + where;
            }
            #endregion // Actual query.

            // Run query.
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Reads every row, then disposes the reader before any caching. When caching is asked for,
        /// each record is stored under its "PK_" key only, replacing any existing entry and
        /// restarting its age.
        /// </summary>
        private static List<TgVuEventLastCardSession> SelectList_Int(ISql sql, String query, bool addResultToCache)
        {
            // create results.
            List<TgVuEventLastCardSession> recs = new List<TgVuEventLastCardSession>();


            // Run query.
            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                while (r.Read())
                {
                    // Pop.
                    recs.Add(PopRec(r));
                }
            }

            // Add to cache?
            if (addResultToCache)
            {
                foreach (TgVuEventLastCardSession rec in recs)
                {
                    // PK.
                    String cacheKey = String.Format("PK_{0}", rec.Id);

                    _cache.Set(cacheKey, rec);
                }
            }
            return recs;
        }

        /// <summary>
        /// Columns 6 to 9 use the N getters because those columns are nullable; the positions must
        /// match the SELECT lists above.
        /// </summary>
        private static TgVuEventLastCardSession PopRec(IRtMySqlDataReader r)
        {                                             
            // Pop and return.
            return new TgVuEventLastCardSession(r.GetUInt32(0),r.GetString(1),r.GetInt32(2),r.GetString(3), r.GetDateTime(4), r.GetDateTime(5), r.GetInt32N(6),r.GetStringN(7),r.GetUInt64N(8),r.GetStringN(9), r.GetDateTime(10), r.GetDateTime(11));

        }

        /// <summary>
        /// Null or empty input returns at once. The Count() check and the foreach each enumerate
        /// items, so a lazy sequence runs twice. Inserted objects do not get their Id set and the
        /// cache is not touched.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TgVuEventLastCardSession> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // enumerate empty?
            if (items == null || items.Count() == 0)
            {
                return;
            }

            // Insert in a single query.
            StringBuilder query = new StringBuilder();

            // The first item of each batch writes the INSERT header, built from that item's
            // options, and every later item adds a comma followed by its row.
            foreach (TgVuEventLastCardSession item in items)
            {
                // Header needed?
                if (query.Length == 0)
                {
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    // We are appending to an exising one. Need to send a comma for sepertor.
                    query.Append(", ");
                }

                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // We are limiting packet sizes to about 1MB.
                // Use some queries to add records.
                if (query.Length > (1024 * 1023))
                {
                    sql.ExecNon(query);
                    // Emptying the builder makes the next item start a fresh header.
                    query.Length = 0;
                }
            }

            // Anything left?
            if (query.Length > 0)
            {
                // Sends the final batch, which is all rows when the limit was never reached.
                sql.ExecNon(query);
            }
        }          
        #endregion // Static methods.
    }
}
