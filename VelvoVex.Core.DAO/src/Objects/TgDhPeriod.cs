/*
 * Maps rows of the tg_dh_period table to TgDhPeriod objects and back. The attributes on each
 * property tie it to a column, SqlAtt builds insert and update statements from them, and PopRec
 * rebuilds objects from reader rows in the fixed column order of the select list. Select,
 * SelectList and SelectList_WithJoin all pass their rows to PopRec, and they can store results in
 * one static cache keyed by primary key, whose entries expire after an age set by AutoCache. The
 * end_by column is held as the typed EEndBy and crosses to the database as text through _endBy.
 * BulkInsert packs many objects into multi-row insert statements sent in size-limited batches.
 */
using System;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Table definition for: tg_dh_period
    /// </summary>
    [SqlNameAttribute("tg_dh_period", false, true, false, false, false)]
    public class TgDhPeriod : IDbCrud
    {
        #region [ Sql Table Fields/Columns ]
        // SELECT `tg_dh_period`.`id`, `tg_dh_period`.`comp_code`, `tg_dh_period`.`mem_code`, `tg_dh_period`.`t_start`, `tg_dh_period`.`t_end`, `tg_dh_period`.`t_end_after_break`, `tg_dh_period`.`end_by`, `tg_dh_period`.`drive_sum`, `tg_dh_period`.`drive_max`, `tg_dh_period`.`break_sum`, `tg_dh_period`.`break_max`, `tg_dh_period`.`poa_sum`, `tg_dh_period`.`poa_max`, `tg_dh_period`.`work_sum`, `tg_dh_period`.`work_max`, `tg_dh_period`.`veh_code_list`, `tg_dh_period`.`created` FROM `tg_dh_period`
        private const string SelectFieldList = "SELECT `tg_dh_period`.`id`, `tg_dh_period`.`comp_code`, `tg_dh_period`.`mem_code`, `tg_dh_period`.`t_start`, `tg_dh_period`.`t_end`, `tg_dh_period`.`t_end_after_break`, `tg_dh_period`.`end_by`, `tg_dh_period`.`drive_sum`, `tg_dh_period`.`drive_max`, `tg_dh_period`.`break_sum`, `tg_dh_period`.`break_max`, `tg_dh_period`.`poa_sum`, `tg_dh_period`.`poa_max`, `tg_dh_period`.`work_sum`, `tg_dh_period`.`work_max`, `tg_dh_period`.`veh_code_list`, `tg_dh_period`.`created` FROM `tg_dh_period`";

        /// <summary>
        /// Database table name
        /// </summary>
        public static string SqlTableName { get { return "`tg_dh_period`"; } }

        /// <summary>
        /// <br/>PK Name: Id  Type: int
        /// </summary>
        [SqlNameAttribute("id", true, true, false, false, true)]
        public int Id { get; private set; }

        /// <summary>
        /// <br/>Based on SQL Field: `comp_code` varchar(8)NOT NULL
        /// </summary>
        [SqlNameAttribute("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `mem_code` int NOT NULL
        /// </summary>
        [SqlNameAttribute("mem_code", false, true, false, false, false)]
        public int MemCode { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `t_start` datetime NOT NULL
        /// </summary>
        [SqlNameAttribute("t_start", false, true, false, false, false)]
        public DateTime TStart { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `t_end` datetime NULL
        /// </summary>
        [SqlNameAttribute("t_end", false, true, false, false, false)]
        public DateTime? TEnd { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `t_end_after_break` datetime NULL
        /// </summary>
        [SqlNameAttribute("t_end_after_break", false, true, false, false, false)]
        public DateTime? TEndAfterBreak { get; set; }

        /// <summary>
        /// All values will be 'NULL' or EEndBy Description varchar(13) NULL
        /// <br/>Based on SQL Field: `end_by` varchar(13)NULL
        /// </summary>
        [SqlNameAttribute("end_by", false, true, false, false, false)]
        public string _endBy
        {
            // Gives the text form of EndBy for the end_by column, or null when EndBy has no value,
            // so the nullable column receives NULL.
            get
            {
                if (!EndBy.HasValue)
                    return null;

                return ((Enum)EndBy).GetEnumDescription();
            }
            // Turns column text back into EndBy; the private constructor calls this with the
            // end_by value, so every row read from the database is parsed here.
            set
            {
                // A null column clears EndBy instead of being parsed.
                if (value == null)
                {
                     EndBy = null;
                }
                else
                {
                     EndBy = (EEndBy)EnumExtension.Parse(typeof(EEndBy), value);
                }
            }
        }

        /// <summary>
        /// Typed value for code; it has no column attribute, so it reaches the database only
        /// through _endBy.
        /// </summary>
        public EEndBy? EndBy { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `drive_sum` int NULL
        /// </summary>
        [SqlNameAttribute("drive_sum", false, true, false, false, false)]
        public int? DriveSum { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `drive_max` int NULL
        /// </summary>
        [SqlNameAttribute("drive_max", false, true, false, false, false)]
        public int? DriveMax { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `break_sum` int NULL
        /// </summary>
        [SqlNameAttribute("break_sum", false, true, false, false, false)]
        public int? BreakSum { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `break_max` int NULL
        /// </summary>
        [SqlNameAttribute("break_max", false, true, false, false, false)]
        public int? BreakMax { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `poa_sum` int NULL
        /// </summary>
        [SqlNameAttribute("poa_sum", false, true, false, false, false)]
        public int? PoaSum { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `poa_max` int NULL
        /// </summary>
        [SqlNameAttribute("poa_max", false, true, false, false, false)]
        public int? PoaMax { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `work_sum` int NULL
        /// </summary>
        [SqlNameAttribute("work_sum", false, true, false, false, false)]
        public int? WorkSum { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `work_max` int NULL
        /// </summary>
        [SqlNameAttribute("work_max", false, true, false, false, false)]
        public int? WorkMax { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `veh_code_list` text NULL
        /// </summary>
        [SqlNameAttribute("veh_code_list", false, true, false, false, false)]
        public string VehCodeList { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `created` datetime NOT NULL ( default is: CURRENT_TIMESTAMP, auto_update: NO )
        /// </summary>
        [SqlNameAttribute("created", false, true, false, true, false)]
        public DateTime Created { get; set; }

        /// <summary>
        /// Table-qualified column names for building where or join text for SelectList and
        /// SelectList_WithJoin; the table prefix keeps a column unambiguous when another table with
        /// the same column name is joined.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id {get{return "`tg_dh_period`.`id`";}}
            public static string CompCode {get{return "`tg_dh_period`.`comp_code`";}}
            public static string MemCode {get{return "`tg_dh_period`.`mem_code`";}}
            public static string TStart {get{return "`tg_dh_period`.`t_start`";}}
            public static string TEnd {get{return "`tg_dh_period`.`t_end`";}}
            public static string TEndAfterBreak {get{return "`tg_dh_period`.`t_end_after_break`";}}
            public static string EndBy {get{return "`tg_dh_period`.`end_by`";}}
            public static string DriveSum {get{return "`tg_dh_period`.`drive_sum`";}}
            public static string DriveMax {get{return "`tg_dh_period`.`drive_max`";}}
            public static string BreakSum {get{return "`tg_dh_period`.`break_sum`";}}
            public static string BreakMax {get{return "`tg_dh_period`.`break_max`";}}
            public static string PoaSum {get{return "`tg_dh_period`.`poa_sum`";}}
            public static string PoaMax {get{return "`tg_dh_period`.`poa_max`";}}
            public static string WorkSum {get{return "`tg_dh_period`.`work_sum`";}}
            public static string WorkMax {get{return "`tg_dh_period`.`work_max`";}}
            public static string VehCodeList {get{return "`tg_dh_period`.`veh_code_list`";}}
            public static string Created {get{return "`tg_dh_period`.`created`";}}
        }

        #endregion

        #region [ General Methods ]

        /// <summary>
        /// Text naming only the key, for example Id 42 gives [PK Id='42' ].
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Lists every column except Created; the datetime values are formatted through MyDt.
        /// </summary>
        public override string ToString()
        {
            return $"[TgDhPeriod Id='{Id}' CompCode='{CompCode}' MemCode='{MemCode}' TStart='{TStart.MyDt()}' TEnd='{TEnd.MyDt()}' TEndAfterBreak='{TEndAfterBreak.MyDt()}' EndBy='{EndBy}' DriveSum='{DriveSum}' DriveMax='{DriveMax}' BreakSum='{BreakSum}' BreakMax='{BreakMax}' PoaSum='{PoaSum}' PoaMax='{PoaMax}' WorkSum='{WorkSum}' WorkMax='{WorkMax}' VehCodeList='{VehCodeList}' ]";
        }

        #endregion

        #region [ Constructor ]

        /// <summary>
        /// Constructor for new rows: Id stays 0 until Insert sets it from the database, and Created
        /// is not set here.
        /// </summary>
        public TgDhPeriod(string compCode, int memCode, DateTime tStart, DateTime? tEnd, DateTime? tEndAfterBreak, EEndBy? endBy, int? driveSum, int? driveMax, int? breakSum, int? breakMax, int? poaSum, int? poaMax, int? workSum, int? workMax, string vehCodeList)
        {
            CompCode = compCode;
            MemCode = memCode;
            TStart = tStart;
            TEnd = tEnd;
            TEndAfterBreak = tEndAfterBreak;
            EndBy = endBy;
            DriveSum = driveSum;
            DriveMax = driveMax;
            BreakSum = breakSum;
            BreakMax = breakMax;
            PoaSum = poaSum;
            PoaMax = poaMax;
            WorkSum = workSum;
            WorkMax = workMax;
            VehCodeList = vehCodeList;
        }

        /// <summary>
        /// Used only by PopRec to rebuild a stored row; end_by arrives as raw text and is assigned
        /// through _endBy, which parses it into EndBy.
        /// </summary>
        private TgDhPeriod(int id, string compCode, int memCode, DateTime tStart, DateTime? tEnd, DateTime? tEndAfterBreak, string endBy, int? driveSum, int? driveMax, int? breakSum, int? breakMax, int? poaSum, int? poaMax, int? workSum, int? workMax, string vehCodeList, DateTime created)
        {
            Id = id;
            CompCode = compCode;
            MemCode = memCode;
            TStart = tStart;
            TEnd = tEnd;
            TEndAfterBreak = tEndAfterBreak;
            _endBy = endBy;
            DriveSum = driveSum;
            DriveMax = driveMax;
            BreakSum = breakSum;
            BreakMax = breakMax;
            PoaSum = poaSum;
            PoaMax = poaMax;
            WorkSum = workSum;
            WorkMax = workMax;
            VehCodeList = vehCodeList;
            Created = created;
        }

        #endregion

        #region [ DataBase Interface Methods ]

        /// <summary>
        /// Builds the update statement from the attributed properties, runs it and returns the
        /// executed SQL text.
        /// </summary>
        public string Update(ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            // Uses the InsertInto option.
            return Insert(sql, SqlAtt.EInsertOption.InsertInto);
        }

        /// <summary>
        /// ExecNon must run before LastInsertID is read, since the new key comes from the statement
        /// just executed; the key is cast to int and stored in Id.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int) sql.LastInsertID;
            return query;
        }

        #endregion

        #region [ Object Select Methods ]

        /// <summary>
        /// One cache for the whole class, shared by all callers; it is created with the type and
        /// registers itself with AutoCache in its constructor.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// With useCache, key PK_{id} is checked first; on a miss or an expired entry the method
        /// calls itself with useCache false to query the database and stores whatever comes back. A
        /// missing row is stored as a null item, which Get also reports as a miss, so later calls
        /// for that id query again. Example: Select(sql, 42, true) twice within MaxCacheAge runs
        /// one query.
        /// </summary>
        public static TgDhPeriod Select(ISql sql, int id, bool useCache = false)
        {
            if (useCache)
            {
                var cacheKey = $"PK_{id}";
                var itemX = _cache.Get(cacheKey);
                if (itemX != null)
                    return itemX;

                itemX = Select(sql, id, false);
                _cache.Set(cacheKey, itemX);
                return itemX;
            }

            // Reads by primary key with the same column order PopRec expects; the id goes through
            // sql.Esc before being appended.
            var query = "SELECT `tg_dh_period`.`id`, `tg_dh_period`.`comp_code`, `tg_dh_period`.`mem_code`, `tg_dh_period`.`t_start`, `tg_dh_period`.`t_end`, `tg_dh_period`.`t_end_after_break`, `tg_dh_period`.`end_by`, `tg_dh_period`.`drive_sum`, `tg_dh_period`.`drive_max`, `tg_dh_period`.`break_sum`, `tg_dh_period`.`break_max`, `tg_dh_period`.`poa_sum`, `tg_dh_period`.`poa_max`, `tg_dh_period`.`work_sum`, `tg_dh_period`.`work_max`, `tg_dh_period`.`veh_code_list`, `tg_dh_period`.`created` FROM `tg_dh_period` WHERE `tg_dh_period`.`id` = " + sql.Esc(id);
            using (var reader = sql.Exec(query))
            {
                // Only the first row is used; an id with no row returns null.
                if (reader.Read())
                    return PopRec(reader);
                return null;
            }
        }

        /// <summary>
        /// The where text is appended after WHERE exactly as given, so it must be a complete SQL
        /// condition; SqlFieldNames supplies qualified column names. A null or empty where selects
        /// every row.
        /// </summary>
        public static List<TgDhPeriod> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            var query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// The join text follows JOIN directly, so it must name the table and its ON condition.
        /// Only this table's columns are selected, so a join matching several rows per period
        /// returns that period once per match.
        /// </summary>
        public static List<TgDhPeriod> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            var query = "SELECT `tg_dh_period`.`id`, `tg_dh_period`.`comp_code`, `tg_dh_period`.`mem_code`, `tg_dh_period`.`t_start`, `tg_dh_period`.`t_end`, `tg_dh_period`.`t_end_after_break`, `tg_dh_period`.`end_by`, `tg_dh_period`.`drive_sum`, `tg_dh_period`.`drive_max`, `tg_dh_period`.`break_sum`, `tg_dh_period`.`break_max`, `tg_dh_period`.`poa_sum`, `tg_dh_period`.`poa_max`, `tg_dh_period`.`work_sum`, `tg_dh_period`.`work_max`, `tg_dh_period`.`veh_code_list`, `tg_dh_period`.`created` FROM `tg_dh_period` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Reads all rows and closes the reader first, and only then, when asked, writes each
        /// record into the cache under PK_{Id}, replacing any entry with the same key and
        /// restarting its age.
        /// </summary>
        private static List<TgDhPeriod> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var recs = new List<TgDhPeriod>();
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                    recs.Add(PopRec(reader));
            }

            if (addResultToCache)
            {
                foreach (var rec in recs)
                {
                    var cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey, rec);
                }
            }
            return recs;
        }

        #endregion

            #region [ Class - Auto Cache ]

            /// <summary>
            /// Cache keyed by text whose dictionary is guarded by locking on _items; an entry
            /// counts as valid only while younger than MaxCacheAge, which AutoCache supplies at
            /// construction.
            /// </summary>
            private class Cache : IAutoCache
            {
                private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
                public IEnumerable<ICacheRec> Items
                {
                    get
                    {
                        lock(_items)
                        {
                            // Returns a copy built under the lock, so callers can enumerate it
                            // while other threads change the dictionary.
                            var l = new List<ICacheRec>(_items.Count);
                            foreach (var xx in _items.Values)
                                l.Add(xx);
                            return l;
                        }
                    }
                }

                public TimeSpan MaxCacheAge { get; set; }

                public Cache()
                {
                    // Registration returns the maximum age that Get compares each entry against.
                    MaxCacheAge = AutoCache.RegisterCache(this);
                }

                public string CacheTableName {get{return "tg_dh_period"; }}

                /// <summary> Removing any/all items from cache </summary>
                public void Flush()
                {
                    lock(_items)
                        _items.Clear();
                }


                /// <summary> Number of items currently in cache </summary>
                // ReSharper disable once InconsistentlySynchronizedField
                public int Count() { return _items.Count(); }

                /// <summary>
                /// Returns the stored item only while its age is below MaxCacheAge. Example: with a
                /// MaxCacheAge of five minutes, an entry set six minutes ago has its slot set to
                /// null and null is returned, so the caller reloads and Set replaces the slot.
                /// </summary>
                public TgDhPeriod Get(string cacheKey)
                {
                    lock(_items)
                    {
                        if (!_items.ContainsKey(cacheKey))
                            return null;
                        var rec = _items[cacheKey];
                        if (rec == null)
                            return null;

                        if (rec.Age < MaxCacheAge)
                            return rec.Item;

                        // The key stays in the dictionary with a null record rather than being
                        // removed; the null check above handles it on the next call.
                        _items[cacheKey] = null;
                        return null;
                    }
                }

                /// <summary>
                /// The record and its timestamp are made before taking the lock; adding or
                /// replacing the key gives it a fresh age.
                /// </summary>
                public void Set(string cacheKey, TgDhPeriod rec)
                {
                    var cacheRec = new CacheRec(cacheKey, rec);

                    lock(_items)
                    {
                        if (!_items.ContainsKey(cacheKey))
                            _items.Add(cacheKey, cacheRec);
                        else
                            _items[cacheKey] = cacheRec;
                    }
                }

                public override string ToString()
                {
                    return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
                }
            }

            /// <summary>
            /// Pairs a cached item with its key and the UTC time it was stored; Age is recomputed
            /// from the current UTC time on each read, so no timer is needed.
            /// </summary>
            private class CacheRec : ICacheRec
            {
                public string CacheKey { get; private set; }
                public TgDhPeriod Item { get; private set; }
                public object ItemAsObject { get { return Item; } }

                public DateTime Created { get; private set; }
                public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
                public CacheRec(string cacheKey, TgDhPeriod rec)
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



        #region [ Static POP Method ]

        /// <summary>
        /// Builds an object from the current reader row by ordinal; ordinals 0 to 16 must match the
        /// column order of SelectFieldList and of the two other select strings. Nullable columns
        /// use the N readers, and ordinal 6 reaches EndBy as text through the private constructor.
        /// </summary>
        private static TgDhPeriod PopRec(IRtMySqlDataReader r)
        {
            return new TgDhPeriod(
                    r.GetInt32(0),
                    r.GetString(1),
                    r.GetInt32(2),
                    r.GetDateTime(3),
                    r.GetDateTimeN(4),
                    r.GetDateTimeN(5),
                    r.GetStringN(6),
                    r.GetInt32N(7),
                    r.GetInt32N(8),
                    r.GetInt32N(9),
                    r.GetInt32N(10),
                    r.GetInt32N(11),
                    r.GetInt32N(12),
                    r.GetInt32N(13),
                    r.GetInt32N(14),
                    r.GetStringN(15),
                    r.GetDateTime(16)
            );
        }
        #endregion

        #region [ Bulk Insert ]

        /// <summary>
        /// Sends the items as multi-row inserts. A null or empty sequence does nothing; otherwise
        /// the sequence is enumerated twice, once by Count and once by the loop.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgDhPeriod> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.InsertInto)
        {
            if (items == null || items.Count() == 0)
                return;

            var qry = new System.Text.StringBuilder();

            foreach (var item in items)
            {
                // The first row of each batch brings the statement header, built from that item;
                // later rows are joined with a comma.
                if (qry.Length == 0)
                    qry.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    qry.Append(", ");

                qry.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Once the text passes maxPacketSize minus 512, the batch is sent and the builder
                // emptied, so the next item starts a new statement with its own header. The check
                // follows each appended row, so a batch can pass the limit by one row. Example:
                // with a maxPacketSize of 4096, a batch is sent once it exceeds 3584 characters.
                if (qry.Length > SqlAtt.maxPacketSize - 512)
                {
                    sql.ExecNon(qry);
                    qry.Length = 0;
                }
            }

            // Sends the last partial batch.
            if (qry.Length > 0)
                sql.ExecNon(qry);
        }
        #endregion

        #region [ Enums ]

        /// <summary>
        /// Written and read back by its Description text through _endBy, not by its numeric value,
        /// so changing a description changes what is stored and what can be parsed back.
        /// </summary>
        public enum EEndBy
        {
            [Description("normal_rest")] normalRest = 0,
            [Description("split_rest")] splitRest = 1,
            [Description("daily_rest")] dailyRest = 2,
            [Description("weekly_rest")] weeklyRest = 3,
            [Description("unknown")] unknown = 4,
            [Description("infringe_period")] infringePeriod = 5,
            [Description("tml")] tml = 6,
        }

        #endregion

    }
}
