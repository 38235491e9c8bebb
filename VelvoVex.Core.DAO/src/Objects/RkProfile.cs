using VelvoVex.Core.DAO.Helpers;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{

    [SqlName("rk_profile", false, true, false, false, false)]
    public class RkProfile : IDbCrud
    {
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }

        [SqlName("descript", false, true, false, false, false)]
        public string Descript { get; set; }

        [SqlName("t_start", false, true, false, false, false)]
        public DateTime TStart { get; set; }

        [SqlName("max_item_age", false, true, false, false, false)]
        public int MaxItemAge { get; set; }

        [SqlName("max_agency_lead_days", false, true, false, false, false)]
        public int MaxAgencyLeadDays { get; set; }

        [SqlName("velvovex_private", false, true, false, false, false)]
        public bool VelvovexPrivate { get; set; }

        [SqlName("norm_km", false, true, false, false, false)]
        public double NormKm { get; set; }

        [SqlName("norm_shift", false, true, false, false, false)]
        public double NormShift { get; set; }

        [SqlName("norm_mins", false, true, false, false, false)]
        public double NormMins { get; set; }


        // Custom property as we have a redundant field of the same name
        [SqlName("default_normalisation", false, true, false, false, false)]
        public string _defaultNormalisation
        {
            // The column holds the Description text, not the numeric value. For example, km is
            // stored as "km". Renaming a Description changes what is written and read, while
            // renumbering the enum does not.
            get { return DefaultNormalisation.GetEnumDescription(); }
            set { DefaultNormalisation = (EDefaultNormalisation)EnumExtension.Parse(typeof(EDefaultNormalisation), value); }
        }
        /// <summary>
        /// Value 0 is none, so any instance whose field is never set normalises by none.
        /// </summary>
        public enum EDefaultNormalisation
        {
            [Description("none")] none = 0,
            [Description("km")] km = 1,
            [Description("shift")] shift = 2,
            [Description("mins")] mins = 3
        }
        /// <summary>
        /// Normalise performance against a predefined area
        /// </summary>
        public EDefaultNormalisation DefaultNormalisation { get; set; }

        [SqlName("exclude_long_term_absence", false, true, false, false, false)]
        public bool ExcludeLongTermAbsence { get; set; }

        [SqlName("exclude_office_worker", false, true, false, false, false)]
        public bool ExcludeOfficeWorker { get; set; }

        [SqlName("exclude_agency", false, true, false, false, false)]
        public bool ExcludeAgency { get; set; }

        [SqlName("exclude_casual", false, true, false, false, false)]
        public bool ExcludeCasual { get; set; }


        // Custom property as we have a redundant field of the same name
        [SqlName("profile_use", false, true, false, false, false)]
        public string _profileUse
        {
            get { return ProfileUse.GetEnumDescription(); }
            set { ProfileUse = (EProfileUse)EnumExtension.Parse(typeof(EProfileUse), value); }
        }
        /// <summary>
        /// Value 0 is live, so any instance whose field is never set reads as live.
        /// </summary>
        public enum EProfileUse
        {
            [Description("live")] live = 0,
            [Description("testing")] testing = 1,
            [Description("dead")] dead = 2
        }
        public EProfileUse ProfileUse { get; set; }

        /// <summary>
        /// Nullable, and read with GetDateTimeN in PopRec.
        /// </summary>
        [SqlName("last_summary_t", false, true, false, false, false)]
        public DateTime? LastSummaryT { get; set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }

        [SqlName("cap_ledger_type_sum_at_100", false, true, false, false, false)]
        public bool CapLedgerTypeSumAt100 { get; set; }



        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }


        [DebuggerStepThrough]
        public override string ToString()
        {
            // Created and Updated are left out of this text.
            return $"[RkProfile Id='{Id}' CompCode='{CompCode}' Descript='{Descript}' TStart='{TStart.MyDate()}' MaxItemAge='{MaxItemAge}' MaxAgencyLeadDays='{MaxAgencyLeadDays}' VelvovexPrivate='{VelvovexPrivate}' NormKm='{NormKm}' NormShift='{NormShift}' NormMins='{NormMins}' DefaultNormalisation='{DefaultNormalisation}' ExcludeLongTermAbsence='{ExcludeLongTermAbsence}' ExcludeOfficeWorker='{ExcludeOfficeWorker}' ExcludeAgency='{ExcludeAgency}' ExcludeCasual='{ExcludeCasual}' ProfileUse='{ProfileUse}' LastSummaryT='{LastSummaryT.MyDate()}' CapLedgerTypeSumAt100='{CapLedgerTypeSumAt100}' ]";
        }


        /// <summary>
        /// Initializes a new empty instance of the <see cref="RkProfile" /> class.
        /// </summary>
        public RkProfile()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="RkProfile" /> class.
        /// </summary>
        /// <param name="compCode">CompCode of undoubted nature.</param>
        /// <param name="descript">Descript of certain constancy.</param>
        /// <param name="tStart">TStart of subjective quality.</param>
        /// <param name="maxItemAge">MaxItemAge of regular tendency.</param>
        /// <param name="maxAgencyLeadDays">MaxAgencyLeadDays of independent opinion.</param>
        /// <param name="velvovexPrivate">VelvovexPrivate of voluntary aim.</param>
        /// <param name="normKm">NormKm of positive measure.</param>
        /// <param name="normShift">NormShift of smooth plain.</param>
        /// <param name="normMins">NormMins of abiding finish.</param>
        /// <param name="defaultNormalisation">DefaultNormalisation of gentle agreement.</param>
        /// <param name="excludeLongTermAbsence">ExcludeLongTermAbsence of direct purpose.</param>
        /// <param name="excludeOfficeWorker">ExcludeOfficeWorker of just character.</param>
        /// <param name="excludeAgency">ExcludeAgency of most serious instance.</param>
        /// <param name="excludeCasual">ExcludeCasual of sorrowful reality.</param>
        /// <param name="profileUse">ProfileUse of picturesque aspect.</param>
        /// <param name="lastSummaryT">LastSummaryT of comfortable shadow.</param>
        /// <param name="capLedgerTypeSumAt100">CapLedgerTypeSumAt100 of exuberant suitability.</param>
        [DebuggerStepThrough]
        public RkProfile(string compCode, string descript, DateTime tStart, int maxItemAge, int maxAgencyLeadDays, bool velvovexPrivate, double normKm, double normShift, double normMins, EDefaultNormalisation defaultNormalisation, bool excludeLongTermAbsence, bool excludeOfficeWorker, bool excludeAgency, bool excludeCasual, EProfileUse profileUse, DateTime? lastSummaryT, bool capLedgerTypeSumAt100)
        {
            // Id stays 0 here until Insert assigns it, and Created and Updated are not set by this
            // constructor.
            CompCode = compCode;
            Descript = descript;
            TStart = tStart;
            MaxItemAge = maxItemAge;
            MaxAgencyLeadDays = maxAgencyLeadDays;
            VelvovexPrivate = velvovexPrivate;
            NormKm = normKm;
            NormShift = normShift;
            NormMins = normMins;
            DefaultNormalisation = defaultNormalisation;
            ExcludeLongTermAbsence = excludeLongTermAbsence;
            ExcludeOfficeWorker = excludeOfficeWorker;
            ExcludeAgency = excludeAgency;
            ExcludeCasual = excludeCasual;
            ProfileUse = profileUse;
            LastSummaryT = lastSummaryT;
            CapLedgerTypeSumAt100 = capLedgerTypeSumAt100;
        }


        [DebuggerStepThrough]
        private RkProfile(int id, string compCode, string descript, DateTime tStart, int maxItemAge, int maxAgencyLeadDays, bool velvovexPrivate, double normKm, double normShift, double normMins, string defaultNormalisation, bool excludeLongTermAbsence, bool excludeOfficeWorker, bool excludeAgency, bool excludeCasual, string profileUse, DateTime? lastSummaryT, DateTime created, DateTime updated, bool capLedgerTypeSumAt100)
        {
            Id = id;
            CompCode = compCode;
            Descript = descript;
            TStart = tStart;
            MaxItemAge = maxItemAge;
            MaxAgencyLeadDays = maxAgencyLeadDays;
            VelvovexPrivate = velvovexPrivate;
            NormKm = normKm;
            NormShift = normShift;
            NormMins = normMins;
            // Assigning through the string property parses the stored text back into the enum. The
            // column text must therefore match one of the Description values.
            _defaultNormalisation = defaultNormalisation; // NB: custom property
            ExcludeLongTermAbsence = excludeLongTermAbsence;
            ExcludeOfficeWorker = excludeOfficeWorker;
            ExcludeAgency = excludeAgency;
            ExcludeCasual = excludeCasual;
            _profileUse = profileUse; // NB: custom property
            LastSummaryT = lastSummaryT;
            Created = created;
            Updated = updated;
            CapLedgerTypeSumAt100 = capLedgerTypeSumAt100;
        }


        /// <summary>
        /// Initializes a new partial instance of the <see cref="RkProfile" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="compCode">The comp code.</param>
        internal RkProfile(int id, string compCode)
        {
            // Only Id and CompCode are filled. All other fields keep their defaults, so
            // DefaultNormalisation is none and ProfileUse is live.
            Id = id;
            CompCode = compCode;
        }


        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string selectQuery;
            // The update text is built from the current property values, and the executed text is
            // returned to the caller.
            selectQuery = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(selectQuery);
            return selectQuery;
        }


        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }


        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string selectQuery;
            selectQuery = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(selectQuery);
            // The Id is taken from the connection's last insert id, so it must be read straight
            // after this ExecNon and before any other insert on the same connection.
            Id = (int)sql.LastInsertID;
            return selectQuery;
        }
        public static List<int> GetMetricTypes(ISql sqlPar, int profileId)
        {
            List<int> retList = new List<int>();
            // profileId is an int, so only digits are concatenated. Returns ids in ascending
            // order, or an empty list when the profile has no links.
            string selectQuery = "SELECT metric_type_id FROM rk_metric_type_profile WHERE profile_id = " + profileId + " ORDER BY metric_type_id";
            using (IRtMySqlDataReader reader = sqlPar.Exec(selectQuery))
                while (reader.Read())
                {
                    retList.Add(reader.GetInt32(0));
                }
            return retList;
        }

        private static readonly Dictionary<int, string> _htProfileComp = new Dictionary<int, string>();
        /// <summary>
        /// The lock covers the database query as well, so concurrent callers for different ids wait
        /// on each other. Entries are never removed from this dictionary, and Flush on the record
        /// cache does not touch it. An unknown id throws and is not stored.
        /// </summary>
        public static string GetCompCode(ISql sql, int profileId)
        {
            lock (_htProfileComp)
            {
                if (_htProfileComp.ContainsKey(profileId))
                {
                    return _htProfileComp[profileId];
                }
                string query = "SELECT comp_code FROM rk_profile WHERE id = " + profileId;
                using (IRtMySqlDataReader reader = sql.Exec(query))
                {
                    if (!reader.Read())
                    {
                        throw new Exception($"Profile '{profileId}' is not found.");
                    }
                    _htProfileComp.Add(profileId, reader.GetString(0));
                    return reader.GetString(0);
                }
            }
        }
        #region Static members
        /// <summary>
        /// Selects the specified object from the database, optionally via the cache.
        /// </summary>
        /// <param name="sql">The database connection.</param>
        /// <param name="id">Id of database record.</param>
        /// <param name="useCache">Allow selection from cache rather than the database.</param>
        /// <returns>An instance of RkProfile, or null when not found.</returns>
        public static RkProfile SelectInjected(ISql sql, object id, bool useCache)
        {
            // The cached path casts id to int, so a boxed long or string throws
            // InvalidCastException here. The uncached path passes id through Esc instead.
            if (useCache)
            {
                // Same key format as SelectList_Int uses, so both paths share entries. For
                // example, id 42 gives "PK_42".
                string cacheKey = $"PK_{id}";
                RkProfile cached = _cache.Get(cacheKey);
                if (cached != null)
                {
                    return cached;
                }
                // Passing false goes back through the injected Select into the uncached branch
                // below. A missing row is stored as a record with a null item, which Get returns
                // as null, so the next call queries again.
                cached = Select(sql, (int)id, false);
                _cache.Set(cacheKey, cached);
                return cached;
            }
            string selectQuery = SelectFieldList + " WHERE `rk_profile`.`id` = " + sql.Esc(id);
            using (IRtMySqlDataReader reader = sql.Exec(selectQuery))
            {
                if (reader.Read())
                {
                    return PopRec(reader);
                }
                return null;
            }
        }


        /// <summary>
        /// Selects the specified object from the database.
        /// </summary>
        /// <param name="sql">The database connection.</param>
        /// <param name="id">Id of database record.</param>
        /// <param name="useCache">Allow selection from cache rather than the database.</param>
        /// <returns>An instance of RkProfile.</returns>
        public static RkProfile Select(ISql sql, int id, bool useCache = false)
        {
            return RepoSingleton.Instance.InjectSelect(SelectInjected, sql, id, useCache);
        }
        public static List<RkProfile> SelectList(ISql sql, string @where = null, bool addResultToCache = false)
        {
            return RepoSingleton.Instance.InjectSelectList(SelectListInjected, sql, @where, addResultToCache).ToList();
        }
        public static List<RkProfile> SelectListInjected(ISql sql, string @where, bool addResultToCache)
        {
            string selectQuery = SelectFieldList;
            // The condition is appended verbatim after WHERE. A null or empty value selects every
            // row of the table.
            if (!string.IsNullOrEmpty(@where)) selectQuery += " WHERE " + @where;
            return SelectList_Int(sql, selectQuery, addResultToCache);
        }


        /// <summary>
        /// Selects the database records, but instead of this being genericised to select all possible records this just selects with a where condition.
        /// I.e. there's no randomness. Given this, it means that the "add to cache" is more viable and hence it's available.
        /// </summary>
        /// <param name="sql">The database connection.</param>
        /// <param name="join">The join to be sued.</param>
        /// <param name="where">The where parameters</param>
        /// <param name="addResultToCache">If set to <c>true</c> [add result to cache].</param>
        /// <returns>List of the specified primary records.</returns>
        [DebuggerStepThrough]
        public static List<RkProfile> SelectList_WithJoin(ISql sql, string join, string @where = null, bool addResultToCache = false)
        {
            // The join text follows " JOIN " directly, so it must name the table and its ON
            // clause. A join that matches several rows per profile returns that profile several
            // times.
            string selectQuery = SelectFieldList + " JOIN " + join;
            if (!string.IsNullOrEmpty(@where)) selectQuery += " WHERE " + @where;
            return SelectList_Int(sql, selectQuery, addResultToCache);
        }


        /// <summary>
        /// Selects the database records, but instead of this being genericised to select all possible records this just selects with a where condition.
        /// I.e. there's no randomness. Given this, it means that the "add to cache" is more viable and hence it's available.
        /// </summary>
        /// <param name="sql">The database connection.</param>
        /// <param name="query">The joun query to be used.</param>
        /// <param name="addResultToCache">If set to <c>true</c> [add result to cache].</param>
        /// <returns>List of the specified primary records.</returns>
        [DebuggerStepThrough]
        private static List<RkProfile> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            List<RkProfile> retVal = new List<RkProfile>();
            using (IRtMySqlDataReader reader = sql.Exec(query))
                while (reader.Read())
                {
                    retVal.Add(PopRec(reader));
                }
            // Writing to the cache replaces any existing entry for the same key and restarts its
            // age.
            if (addResultToCache)
            {
                foreach (RkProfile item in retVal)
                {
                    string cacheKey = $"PK_{item.Id}";
                    _cache.Set(cacheKey, item);
                }
            }
            return retVal;
        }


        [DebuggerStepThrough]
        private static RkProfile PopRec(IRtMySqlDataReader r)
        {
            // Reader ordinals 0 to 19 follow the column order of SelectFieldList exactly, with
            // created at 17 and updated at 18. Adding, removing or reordering a column there means
            // updating these indices and the private constructor together.
            return new RkProfile(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetDateTime(3), r.GetInt32(4), r.GetInt32(5), r.GetBoolean(6), r.GetDouble(7), r.GetDouble(8), r.GetDouble(9), r.GetString(10), r.GetBoolean(11), r.GetBoolean(12), r.GetBoolean(13), r.GetBoolean(14), r.GetString(15), r.GetDateTimeN(16), r.GetDateTime(17), r.GetDateTime(18), r.GetBoolean(19));
        }


        /// <summary>
        /// Inserts many records in a single - or a handful - of Insert statements.
        /// I.e. we pack many rows into the value fields.
        /// </summary>
        /// <param name="sql">An instance of SQL class.</param>
        /// <param name="items">A series of entries to be inseted.</param>
        /// <param name="includePrimaryKey">If set to <c>true</c> [include primary key].</param>
        /// <param name="insertOption">The insert method to be used.</param>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<RkProfile> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Count() enumerates items once, and the loop below enumerates it again, so a lazy
            // sequence runs twice.
            if (items == null || items.Count() == 0)
                return;
            StringBuilder sb = new StringBuilder();
            foreach (RkProfile item in items)
            {
                // An empty builder marks the start of a new statement, so the insert header is
                // written again after every flush.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The size is checked only after a row is appended, so a statement can exceed this
                // threshold by up to one row.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Any left overs?
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// One instance per type, registered with AutoCache on construction. The registration
        /// supplies the maximum age.
        /// </summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }



            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while other
                    // threads call Set or Flush.
                    lock (_items)
                    {
                        List<ICacheRec> temp = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec cr in _items.Values)
                        {
                            temp.Add(cr);
                        }
                        return temp;
                    }
                }
            }



            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName => "rk_profile";


            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }



            /// <summary>
            /// Expired keys stay in the dictionary with a null record, so they are included in this
            /// count.
            /// </summary>
            public int Count()
            {
                return _items.Count();
            }



            public RkProfile Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey)) return null;
                    CacheRec cr = _items[cacheKey];
                    if (cr == null) return null;
                    // Suppose MaxCacheAge is 5 minutes. An entry set 6 minutes ago fails this
                    // test, its slot is set to null and null is returned. The key stays in the
                    // dictionary, so a later Set takes the overwrite branch.
                    if (cr.Age < MaxCacheAge)
                    {
                        return cr.Item;
                    }
                    _items[cacheKey] = null;
                    return null;
                }
            }


            public void Set(string cacheKey, RkProfile rec)
            {
                // The record, and with it its creation time, is made before the lock is taken.
                CacheRec cr = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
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
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }


        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public RkProfile Item { get; private set; }
            public object ItemAsObject => Item;
            public DateTime Created { get; private set; }
            /// <summary>
            /// Both Created and this subtraction use UtcNow, so local clock or daylight saving
            /// changes do not alter ages.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Created;


            public CacheRec(string cacheKey, RkProfile rec)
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


        /// <summary>
        /// Backtick-qualified names for building the where and join text passed to SelectList and
        /// SelectList_WithJoin.
        /// </summary>
        public static string SqlTableName => "`rk_profile`";
        public static class SqlFieldNames
        {
            public static string Id => "`rk_profile`.`id`";
            public static string CompCode => "`rk_profile`.`comp_code`";
            public static string Descript => "`rk_profile`.`descript`";
            public static string TStart => "`rk_profile`.`t_start`";
            public static string MaxItemAge => "`rk_profile`.`max_item_age`";
            public static string MaxAgencyLeadDays => "`rk_profile`.`max_agency_lead_days`";
            public static string VelvovexPrivate => "`rk_profile`.`velvovex_private`";
            public static string NormKm => "`rk_profile`.`norm_km`";
            public static string NormShift => "`rk_profile`.`norm_shift`";
            public static string NormMins => "`rk_profile`.`norm_mins`";
            public static string DefaultNormalisation => "`rk_profile`.`default_normalisation`";
            public static string ExcludeLongTermAbsence => "`rk_profile`.`exclude_long_term_absence`";
            public static string ExcludeOfficeWorker => "`rk_profile`.`exclude_office_worker`";
            public static string ExcludeAgency => "`rk_profile`.`exclude_agency`";
            public static string ExcludeCasual => "`rk_profile`.`exclude_casual`";
            public static string ProfileUse => "`rk_profile`.`profile_use`";
            public static string LastSummaryT => "`rk_profile`.`last_summary_t`";
            public static string Created => "`rk_profile`.`created`";
            public static string Updated => "`rk_profile`.`updated`";
            public static string CapLedgerTypeSumAt100 => "`rk_profile`.`cap_ledger_type_sum_at_100`";
        }

        /// <summary>
        /// This column order is the contract with PopRec. Only `rk_profile` columns are selected,
        /// so joined tables never shift the ordinals.
        /// </summary>
        private const string SelectFieldList = "SELECT `rk_profile`.`id`, `rk_profile`.`comp_code`, `rk_profile`.`descript`, `rk_profile`.`t_start`, `rk_profile`.`max_item_age`, `rk_profile`.`max_agency_lead_days`, `rk_profile`.`velvovex_private`, `rk_profile`.`norm_km`, `rk_profile`.`norm_shift`, `rk_profile`.`norm_mins`, `rk_profile`.`default_normalisation`, `rk_profile`.`exclude_long_term_absence`, `rk_profile`.`exclude_office_worker`, `rk_profile`.`exclude_agency`, `rk_profile`.`exclude_casual`, `rk_profile`.`profile_use`, `rk_profile`.`last_summary_t`, `rk_profile`.`created`, `rk_profile`.`updated`, `rk_profile`.`cap_ledger_type_sum_at_100` FROM `rk_profile`";
        #endregion Static members
    }
}
