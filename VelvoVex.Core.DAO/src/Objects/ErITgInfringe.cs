/*
 * Maps rows of the er_i_tg_infringe table to ErITgInfringe objects and back. Reads run hand-built
 * SELECT text and turn each row into an object in PopRec by column ordinal. Writes hand the object
 * to SqlAtt, which builds the INSERT or UPDATE text. One private static cache keyed "PK_{recId}"
 * is shared by every caller: Select fills it when useCache is true, and SelectList fills it when
 * addResultToCache is true. Entries expire after an age that AutoCache supplies at registration.
 * Enum properties are stored through string or ulong backing properties, which carry the raw
 * column values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Newtonsoft.Json;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Each mapped column is marked with SqlName; the second argument true marks rec_id as the
    /// primary key. Properties without SqlName, such as InfringType, Msi and NotUsed, are views
    /// over a marked backing property.
    /// </summary>
    [SqlName("er_i_tg_infringe")]
    public class ErITgInfringe : IDbCrud
    {
        #region SQL

        /// <summary>
        ///     SELECT `er_i_tg_infringe`.`rec_id`, `er_i_tg_infringe`.`mem_code`, `er_i_tg_infringe`.`site_no`, `er_i_tg_infringe`.`veh_code`, `er_i_tg_infringe`.`comp_code`, `er_i_tg_infringe`.`t`, `er_i_tg_infringe`.`p_start`, `er_i_tg_infringe`.`code`, `er_i_tg_infringe`.`gfp_type`, `er_i_tg_infringe`.`gfp_band`, `er_i_tg_infringe`.`gfp_points`, `er_i_tg_infringe`.`gfp_value`, `er_i_tg_infringe`.`extra`, `er_i_tg_infringe`.`employ_map`, `er_i_tg_infringe`.`infring_type`, `er_i_tg_infringe`.`msi`, `er_i_tg_infringe`.`submitted`, `er_i_tg_infringe`.`not_used`, `er_i_tg_infringe`.`created` FROM `er_i_tg_infringe`
        /// </summary>
        private const string SelectFieldList =
            "SELECT `er_i_tg_infringe`.`rec_id`, `er_i_tg_infringe`.`mem_code`, `er_i_tg_infringe`.`site_no`, " +
            "`er_i_tg_infringe`.`veh_code`, `er_i_tg_infringe`.`comp_code`, `er_i_tg_infringe`.`t`, " +
            "`er_i_tg_infringe`.`p_start`, `er_i_tg_infringe`.`code`, `er_i_tg_infringe`.`gfp_type`, " +
            "`er_i_tg_infringe`.`gfp_band`, `er_i_tg_infringe`.`gfp_points`, `er_i_tg_infringe`.`gfp_value`, " +
            "`er_i_tg_infringe`.`extra`, `er_i_tg_infringe`.`employ_map`, `er_i_tg_infringe`.`infring_type`, " +
            "`er_i_tg_infringe`.`msi`, `er_i_tg_infringe`.`submitted`, `er_i_tg_infringe`.`not_used`, " +
            "`er_i_tg_infringe`.`created` " +
            "FROM `er_i_tg_infringe`";
        #endregion


        // ################
        // ### BEGIN Cache

        private static readonly Cache _cache = new();


        /// <summary>
        /// Per-table cache of records keyed by string. Select and SelectList_Int both build keys as
        /// "PK_{recId}", so rows cached by a list query are served to a later cached Select.
        /// </summary>
        private class Cache : IAutoCache
        {
            /// <summary>
            /// Guarded by locking on the dictionary itself. A value may be null after Get finds it
            /// expired, because the key is kept and only its slot is cleared.
            /// </summary>
            readonly Dictionary<string, CacheRec> _items = new();

            public Cache()
            {
                // Runs once, when the static _cache field is first initialised. MaxCacheAge takes
                // whatever AutoCache.RegisterCache returns, and the setter lets it be changed
                // later.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }


            /// <summary>
            /// Copies the values under the lock so callers enumerate a snapshot that later Set or
            /// Flush calls cannot change. Slots cleared by Get appear in the snapshot as null
            /// entries.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        var temp = new List<ICacheRec>(_items.Count);
                        foreach (var value in _items.Values)
                        {
                            temp.Add(value);
                        }
                        return temp;
                    }
                }
            }
            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName => "er_i_tg_infringe";

            /// <summary>
            ///     Flush the cache
            /// </summary>
            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }

            /// <summary>
            ///     Number of entries in the cache
            /// </summary>
            public int Count()
            {
                // Counts keys, including those whose slot Get has set to null, so it can exceed
                // the number of usable records.
                return _items.Count();
            }

            /// <summary>
            ///     Get a record from the cache, or NULL if not found or too old
            /// </summary>
            /// <param name="cacheKey">The string cache key</param>
            public ErITgInfringe Get(string cacheKey)
            {
                lock (_items)
                {
                    // A missing key and a cleared slot both return null, which callers treat as a
                    // miss.
                    if (!_items.ContainsKey(cacheKey))
                        return null;
                    var cacheRec = _items[cacheKey];
                    if (cacheRec == null)
                        return null;
                    // Strictly less than. For example, with MaxCacheAge of 5 minutes, a record
                    // cached 4 minutes ago is returned, while one cached 6 minutes ago falls
                    // through.
                    if (cacheRec.Age < MaxCacheAge)
                        return cacheRec.Item;
                    // Expiry clears the slot instead of removing the key. The next Set for the
                    // same key overwrites it.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            /// <summary>
            ///     Set an item in the cache
            /// </summary>
            public void Set(string cacheKey, ErITgInfringe rec)
            {
                // The timestamp is taken when the CacheRec is built, so each Set restarts the
                // entry's age even if the record is unchanged.
                var cacheRec = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    // Adds a new key or replaces the entry for an existing one. The last writer
                    // for a key wins.
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, cacheRec);
                    }
                    else
                    {
                        _items[cacheKey] = cacheRec;
                    }
                }
            }
            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }


        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public ErITgInfringe Item { get; private set; }

            public object ItemAsObject => Item;

            public DateTime Created { get; private set; }
            /// <summary>
            /// Computed from the current UTC time on every read, so an entry ages without being
            /// touched.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Created;

            /// <summary>
            /// rec may be null. Select stores null here when no row matches.
            /// </summary>
            public CacheRec(string cacheKey, ErITgInfringe rec)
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

        // ### END Cache
        // ##############


        // Enums
        [SqlName("not_used")]
        public ulong _notUsed { get; set; }

        /// <summary>
        /// Casts straight to and from the ulong column value with no range check. Any stored number
        /// round-trips, even one with no named ENotUsed member.
        /// </summary>
        public ENotUsed NotUsed
        {
            get => (ENotUsed)_notUsed;
            set => _notUsed = (ulong)value;
        }


        /// <summary>
        /// Public constructor for building a new record in code. It takes no created value, so
        /// Created keeps its default until it is set or the object is loaded by PopRec.
        /// </summary>
        [DebuggerStepThrough]
        public ErITgInfringe(int recId, int memCode, int siteNo, string vehCode, string compCode, DateTime t, DateTime? pStart, string code, string gfpType, byte? gfpBand, decimal? gfpPoints, decimal? gfpValue, string extra, bool? employMap, EInfringType infringType, EMsi msi, bool submitted, ENotUsed notUsed)
        {
            RecId = recId;
            MemCode = memCode;
            SiteNo = siteNo;
            VehCode = vehCode;
            CompCode = compCode;
            T = t;
            PStart = pStart;
            Code = code;
            GfpType = gfpType;
            GfpBand = gfpBand;
            GfpPoints = gfpPoints;
            GfpValue = gfpValue;
            Extra = extra;
            EmployMap = employMap;
            InfringType = infringType;
            Msi = msi;
            Submitted = submitted;
            // Goes through the enum view, which writes the ulong _notUsed that the not_used column
            // maps to.
            NotUsed = notUsed;
        }


        // # PRIMARY KEY
        [SqlName("rec_id", true)]
        public int RecId { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; set; }

        [SqlName("site_no")]
        public int SiteNo { get; set; }

        [SqlName("veh_code")]
        public string VehCode { get; set; }

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        [SqlName("t")]
        public DateTime T { get; set; }

        [SqlName("p_start")]
        public DateTime? PStart { get; set; }

        [SqlName("code")]
        public string Code { get; set; }

        [SqlName("gfp_type")]
        public string GfpType { get; set; }

        [SqlName("gfp_band")]
        public byte? GfpBand { get; set; }

        [SqlName("gfp_points")]
        public decimal? GfpPoints { get; set; }

        [SqlName("gfp_value")]
        public decimal? GfpValue { get; set; }

        [SqlName("extra")]
        public string Extra { get; set; }

        [SqlName("employ_map")]
        public bool? EmployMap { get; set; }

        /// <summary>
        /// The string column value bridges to the enum. The getter writes the enum's description,
        /// and the setter parses a column string back through EnumExtension.Parse.
        /// </summary>
        [SqlName("infring_type")]
        public string _infringType
        {
            get => InfringType.GetEnumDescription();
            set => InfringType = (EInfringType)EnumExtension.Parse(typeof(EInfringType), value);
        }

        public EInfringType InfringType { get; set; }

        /// <summary>
        /// Same string-to-enum bridge as _infringType, for the msi column.
        /// </summary>
        [SqlName("msi")]
        public string _msi
        {
            get => Msi.GetEnumDescription();
            set => Msi = (EMsi)EnumExtension.Parse(typeof(EMsi), value);
        }

        public EMsi Msi { get; set; }

        [SqlName("submitted")]
        public bool Submitted { get; set; }

        /// <summary>
        /// The extra SqlName flags on created are read by SqlAtt. The column is set by the
        /// constructor used for reads, not by the public one.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        /// <summary>
        ///     PRIMARY KEY (String) er_i_tg_infringe [ PK RecId='69']
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            // Only RecId identifies a row, for example "[PK RecId='12' ]".
            return $"[PK RecId='{RecId}' ]";
        }

        /// <summary>
        ///     er_i_tg_infringe [ErITgInfringe RecId='69' MemCode='0' SiteNo='0' VehCode='' CompCode='' T='0001-01-01 00:00:00' PStart='' Code='' GfpType='' GfpBand='' GfpPoints='' GfpValue='' Extra='' EmployMap='' InfringType='' Msi='' Submitted='False' NotUsed='' ]
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Dates go through the MyDt and MyDate formatting extensions. The enum properties
            // print their names, not the stored strings.
            return $"[ErITgInfringe RecId='{RecId}' MemCode='{MemCode}' SiteNo='{SiteNo}' VehCode='{VehCode}' CompCode='{CompCode}' T='{T.MyDt()}' PStart='{PStart.MyDate()}' Code='{Code}' GfpType='{GfpType}' GfpBand='{GfpBand}' GfpPoints='{GfpPoints}' GfpValue='{GfpValue}' Extra='{Extra}' EmployMap='{EmployMap}' InfringType='{InfringType}' Msi='{Msi}' Submitted='{Submitted}' NotUsed='{NotUsed}' ]";
        }

// ##################
        // ### BEGIN Pop/Select

        [DebuggerStepThrough]
        ErITgInfringe(int recId, int memCode, int siteNo, string vehCode, string compCode, DateTime t, DateTime? pStart, string code, string gfpType, byte? gfpBand, decimal? gfpPoints, decimal? gfpValue, string extra, bool? employMap, string infringType, string msi, bool submitted, ulong notUsed, DateTime created)
        {
            // Used only by PopRec. Column strings are assigned through _infringType and _msi so
            // they parse into the enums, and not_used goes straight into _notUsed.
            RecId = recId;
            MemCode = memCode;
            SiteNo = siteNo;
            VehCode = vehCode;
            CompCode = compCode;
            T = t;
            PStart = pStart;
            Code = code;
            GfpType = gfpType;
            GfpBand = gfpBand;
            GfpPoints = gfpPoints;
            GfpValue = gfpValue;
            Extra = extra;
            EmployMap = employMap;
            _infringType = infringType;
            _msi = msi;
            Submitted = submitted;
            _notUsed = notUsed;
            Created = created;
        }

        /// <summary>
        ///     Update the record in the database
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Returns the executed SQL text, so callers can log exactly what ran.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        ///     Insert the record into the database
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Shorthand for a plain insert with SqlAtt.EInsertOption.Normal.
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        /// <summary>
        ///     Insert the record into the database
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Builds the text with SqlAtt.GetInsertQuery, runs it, and returns the same text.
            // Nothing here reads back a generated rec_id into RecId.
            var query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        ///     Select the record
        /// </summary>
        /// <param name="sql">SQL Connection</param>
        /// <param name="recId">Auto-Increment, (Primary Key)</param>
        /// <param name="useCache">Return a recent version from the cache, if the matching record is found in the cache</param>
        [DebuggerStepThrough]
        public static ErITgInfringe Select(ISql sql, int recId, bool useCache = false)
        {
            string key;
            // Cache path: on a hit nothing touches the database. On a miss, the non-cached
            // overload loads the row and the result is stored under the same key.
            if (useCache)
            {
                key = $"PK_{recId}";
                var rec = _cache.Get(key);
                if (rec != null) return rec;
                // Calls the same method with useCache left at false, so this recursion goes
                // straight to the database query below.
                rec = Select(sql, recId);
                // A null result is cached too. Get then returns that null Item, which is
                // indistinguishable from a miss, so a missing rec_id is re-queried on every cached
                // call.
                _cache.Set(key, rec);
                return rec;
            }

            // Same column list and order as SelectFieldList, which PopRec depends on. recId is
            // passed through sql.Esc before being inlined.
            var query = "SELECT `er_i_tg_infringe`.`rec_id`, `er_i_tg_infringe`.`mem_code`, `er_i_tg_infringe`.`site_no`, `er_i_tg_infringe`.`veh_code`, `er_i_tg_infringe`.`comp_code`, " +
                        "`er_i_tg_infringe`.`t`, `er_i_tg_infringe`.`p_start`, `er_i_tg_infringe`.`code`, `er_i_tg_infringe`.`gfp_type`, `er_i_tg_infringe`.`gfp_band`, " +
                        "`er_i_tg_infringe`.`gfp_points`, `er_i_tg_infringe`.`gfp_value`, `er_i_tg_infringe`.`extra`, `er_i_tg_infringe`.`employ_map`, `er_i_tg_infringe`.`infring_type`, " +
                        "`er_i_tg_infringe`.`msi`, `er_i_tg_infringe`.`submitted`, `er_i_tg_infringe`.`not_used`, `er_i_tg_infringe`.`created` FROM `er_i_tg_infringe` " +
                        "WHERE `er_i_tg_infringe`.`rec_id` = " + sql.Esc(recId);
            using var r = sql.Exec(query);
            // Reads at most one row and returns null when none matches.
            return r.Read() ? PopRec(r) : null;
        }

        /// <summary>
        ///     Create a list of recs from a SELECT * FROM er_i_tg_infringe
        /// </summary>
        /// <param name="sql">Db connection</param>
        /// <param name="where">Optional WHERE clause</param>
        /// <param name="addResultToCache">Add the recs from this sql query to the cache?</param>
        [DebuggerStepThrough]
        public static List<ErITgInfringe> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            // The where text is appended verbatim after " WHERE ". A null or empty value selects
            // every row in the table.
            var query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        ///     Create a list of recs from a SELECT * FROM er_i_tg_infringe
        /// </summary>
        /// <param name="sql">Db connection</param>
        /// <param name="join">The join statement</param>
        /// <param name="where">Optional WHERE clause</param>
        /// <param name="addResultToCache">Add the recs from this sql query to the cache?</param>
        [DebuggerStepThrough]
        public static List<ErITgInfringe> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // join is placed directly after "JOIN", so it must hold the table name and its ON
            // condition. Every column is qualified with er_i_tg_infringe so the joined table's
            // columns cannot collide with them.
            var query = "SELECT `er_i_tg_infringe`.`rec_id`, `er_i_tg_infringe`.`mem_code`, `er_i_tg_infringe`.`site_no`, `er_i_tg_infringe`.`veh_code`, `er_i_tg_infringe`.`comp_code`, " +
                        "`er_i_tg_infringe`.`t`, `er_i_tg_infringe`.`p_start`, `er_i_tg_infringe`.`code`, `er_i_tg_infringe`.`gfp_type`, `er_i_tg_infringe`.`gfp_band`, `er_i_tg_infringe`.`gfp_points`, " +
                        "`er_i_tg_infringe`.`gfp_value`, `er_i_tg_infringe`.`extra`, `er_i_tg_infringe`.`employ_map`, `er_i_tg_infringe`.`infring_type`, `er_i_tg_infringe`.`msi`, `er_i_tg_infringe`.`submitted`, " +
                        "`er_i_tg_infringe`.`not_used`, `er_i_tg_infringe`.`created` FROM `er_i_tg_infringe` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Shared by both list methods. All rows are read and the reader is disposed before any
        /// record is added to the cache.
        /// </summary>
        static List<ErITgInfringe> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var recs = new List<ErITgInfringe>();
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                    recs.Add(PopRec(r));
            }
            if (addResultToCache)
                foreach (var rec in recs)
                {
                    // Same key format as Select, so a later Select(sql, id, true) is answered from
                    // these records until they expire.
                    var key = $"PK_{rec.RecId}";
                    _cache.Set(key, rec);
                }
            return recs;
        }

        /// <summary>
        /// Ordinals must match the SELECT column order: for example, 14 is infring_type, 17 is
        /// not_used and 18 is created. Reordering either the query or these calls misreads columns.
        /// The N-suffixed readers are used for the columns that map to nullable properties or may
        /// hold null.
        /// </summary>
        static ErITgInfringe PopRec(IRtMySqlDataReader r)
        {
            return new ErITgInfringe(r.GetInt32(0), r.GetInt32(1), r.GetInt32(2), r.GetStringN(3), r.GetString(4), r.GetDateTime(5), r.GetDateTimeN(6), r.GetString(7), r.GetStringN(8), r.GetByteN(9), r.GetDecimalN(10), r.GetDecimalN(11), r.GetString(12), r.GetBooleanN(13), r.GetString(14), r.GetString(15), r.GetBoolean(16), r.GetUInt64(17), r.GetDateTime(18));
        }

        /// <summary>
        ///     Insert a large number of records
        /// </summary>
        /// <param name="sql">Db connection</param>
        /// <param name="items">List of items to input</param>
        /// <param name="includePrimaryKey">Primary Key and Incremental Keys are not inserted, unless this is TRUE</param>
        /// <param name="insertOption">Normal, Insert Ignore, Insert Replace</param>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<ErITgInfringe> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // A null or empty sequence runs nothing. Count() enumerates items once before the loop
            // enumerates them again.
            if (items == null || items.Count() == 0)
                return;
            var query = new StringBuilder();
            foreach (var rec in items)
            {
                // An empty builder marks the start of a batch, so each batch gets its own insert
                // header, built from the first record in that batch.
                if (query.Length == 0)
                    query.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
                else
                    query.Append(", ");
                query.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));
                // The check runs after a row is appended, so a batch can pass the threshold by one
                // row, and the 1024 margin absorbs that. For example, if maxPacketSize were
                // 1,048,576, a batch would be sent once it passed 1,047,552 characters.
                if (query.Length > SqlAtt.maxPacketSize - 1024) // -1024 Just leaves us so se breathing space at the end
                {
                    sql.ExecNon(query);
                    // Clearing the builder makes the next record start a fresh statement with its
                    // own header.
                    query.Length = 0;
                }
            }
            // Sends the final partial batch. It is empty only if the last row filled a batch
            // exactly.
            if (query.Length > 0)
                sql.ExecNon(query);
        }

       // ### END Pop/Select

        public static class SqlFieldNames
        {
            /// <summary>
            /// Fully qualified column names, meant for building the where and join strings passed
            /// to SelectList and SelectList_WithJoin without ambiguity.
            /// </summary>
            public static string RecId => "`er_i_tg_infringe`.`rec_id`";
            public static string MemCode => "`er_i_tg_infringe`.`mem_code`";
            public static string SiteNo => "`er_i_tg_infringe`.`site_no`";
            public static string VehCode => "`er_i_tg_infringe`.`veh_code`";
            public static string CompCode => "`er_i_tg_infringe`.`comp_code`";
            public static string T => "`er_i_tg_infringe`.`t`";
            public static string PStart => "`er_i_tg_infringe`.`p_start`";
            public static string Code => "`er_i_tg_infringe`.`code`";
            public static string GfpType => "`er_i_tg_infringe`.`gfp_type`";
            public static string GfpBand => "`er_i_tg_infringe`.`gfp_band`";
            public static string GfpPoints => "`er_i_tg_infringe`.`gfp_points`";
            public static string GfpValue => "`er_i_tg_infringe`.`gfp_value`";
            public static string Extra => "`er_i_tg_infringe`.`extra`";
            public static string EmployMap => "`er_i_tg_infringe`.`employ_map`";
            public static string InfringType => "`er_i_tg_infringe`.`infring_type`";
            public static string Msi => "`er_i_tg_infringe`.`msi`";
            public static string Submitted => "`er_i_tg_infringe`.`submitted`";
            public static string NotUsed => "`er_i_tg_infringe`.`not_used`";
            public static string Created => "`er_i_tg_infringe`.`created`";
        }

        /// <summary>
        /// Quoted with backticks, ready to splice into SQL text such as a join clause.
        /// </summary>
        public static string SqlTableName => "`er_i_tg_infringe`";
    }
}
