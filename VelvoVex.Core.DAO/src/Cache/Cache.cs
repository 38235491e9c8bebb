/*
 * Holds process-wide cache state in two static classes. ArchiveDate reads one date/time from the
 * registry table through an ISql connection and serves it from memory for up to MaxAgeOfDate
 * before it queries again, with a lock around the read. CacheSettings stores the maximum age for
 * each named cache, and each age stays unset until a caller assigns it. Each getter throws while
 * its value is unset, so startup code must assign every age a cache reads before that cache is
 * used. Its Clear methods pass one company, member, profile or vehicle to the Clear or
 * ClearProfile methods of the matching caches.
 */
namespace VelvoVex.Core.DAO.Cache
{
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.MySqlConnector;
    using System;

    using Objects = VelvoVex.Core.DAO.Objects;

    /// <summary>
    /// Caches the archive threshold date read from the registry row named by _sKeyName; all state
    /// is static, so one value is shared by every caller in the process.
    /// </summary>
    public static class ArchiveDate
    {
        #region ClassVariables ..........................................

        /// <summary>
        /// Refresh interval for the cached date: a value read at 08:00 is served until just before
        /// 08:00 the next day, and at exactly 24 hours the age is no longer less than this span, so
        /// Get queries again.
        /// </summary>
        public static readonly TimeSpan MaxAgeOfDate = new TimeSpan(24, //hrs
                                                                    0,  //mins
                                                                    0); //secs
        /// <summary>
        /// Null until the first successful read; Get only takes the cached path when this holds a
        /// value, so a failed first read leaves the next call to query again.
        /// </summary>
        private static DateTime? _dtArchive = null;
        /// <summary>
        /// Being public, it can also be set back to DateTime.MinValue later, which makes the next
        /// Get query the registry whatever the cached value.
        /// </summary>
        public static DateTime LastCheck = DateTime.MinValue; // force the first check to re-read registry
        /// <summary>
        /// Serialises Get, so callers arriving together after expiry wait while one of them
        /// queries, and the ones that follow find the fresh value and return it.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Registry key_name whose value column holds the archive date; it is also quoted in both
        /// error messages.
        /// </summary>
        private static readonly string _sKeyName = "/tg/archive/threshold";

        #endregion Class Variables ......................................

        //...Class Methods .................................................

        //...Get ...........................................................
        public static DateTime Get(ISql sqlMain)
        {
            // Returns the cached date when one is present and younger than MaxAgeOfDate; otherwise
            // it runs the registry query, stores the result and restamps LastCheck, all while
            // holding _lock.
            lock (_lock)
            {
                // Age is measured with local DateTime.Now, both here and when LastCheck is
                // stamped, so a wall-clock change shifts when the next query happens.
                TimeSpan timeSinceLastCheck  = DateTime.Now - LastCheck;
                if (_dtArchive != null && timeSinceLastCheck < MaxAgeOfDate)
                {
                    return _dtArchive.Value;
                }

                //...Get Value From Registry ...............................
                string sql = "SELECT value FROM registry WHERE key_name = '" +  _sKeyName + "'";
                // The reader is disposed on every path out of this block, including both throws.
                using (IRtMySqlDataReader reader = sqlMain.Exec(sql))
                {
                    // A missing registry row is an error, not a default: the exception reaches the
                    // caller and neither the cached date nor LastCheck changes.
                    if (!reader.Read())
                    {
                        throw new Exception("No archive date in registry.  Key name: '" + _sKeyName + "'");
                    }

                    // A value that cannot be read as a DateTime is rethrown with the key name and
                    // the inner message text; the original exception object is not attached.
                    try
                    {
                        _dtArchive = reader.GetDateTime(0);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Cannot read date/time from registry with key: '" + _sKeyName + "'\r\n\r\n" + ex.Message);
                    }
                }

                // Stamped only after a successful read, so any exception above leaves the old
                // timestamp and the next call runs the query again.
                LastCheck = DateTime.Now;

                return _dtArchive.Value;
            }
        }
    }

    /// <summary>
    /// Process-wide table of cache lifetimes, plus helpers that clear related caches together. Each
    /// age lives in a nullable field so that never-set can be told apart from a zero TimeSpan.
    /// </summary>
    public static class CacheSettings
    {
        #region Class Variables .........................................

        /// <summary>
        /// Every field below starts null; the matching property getter throws until a value is
        /// assigned, and assigning TimeSpan.Zero counts as set.
        /// </summary>
        private static TimeSpan? _maxCompCardCacheAge = null;
        private static TimeSpan? _maxCompanyCacheAge = null;
        private static TimeSpan? _maxTgVehicleCacheAge = null;
        private static TimeSpan? _maxSiteCacheAge = null;
        private static TimeSpan? _maxMemberCacheAge = null;
        private static TimeSpan? _maxTachosysCacheAge = null;
        private static TimeSpan? _maxFlGeofenceAge = null;
        private static TimeSpan? _maxRkMetricTypeAge = null;
        private static TimeSpan? _maxCmDriverCurrentStatusAge = null;
        private static TimeSpan? _maxMembership = null;
        private static TimeSpan? _maxMemberMetricsCacheAge = null;
        private static TimeSpan? _maxTgCardIssueCacheAge = null;
        private static TimeSpan? _maxTerminal = null;
        private static TimeSpan? _maxSidLifespan = null;
        private static TimeSpan? _maxMemberCardAge = null;
        private static TimeSpan? _maxErCompSettingsAge = null;
        private static TimeSpan? _maxTgAccountCodeCacheAge = null;
        private static TimeSpan? _maxDcrs3CacheAge = null;
        private static TimeSpan? _maxFalconCacheAge = null;
        private static TimeSpan? _maxTgVuTachoPartGeoCacheAge = null;
        private static TimeSpan? _maxRiskCacheAge = null;

        #endregion Class Variables ......................................

        #region Class Methods ...........................................

        #region Clear Caches ..............................................

        /// <summary>
        /// Passes the company code to the Clear method of fifteen company-keyed caches, so data
        /// held for that company is dropped in one call; a company-keyed cache has to be listed
        /// here to be cleared with the others.
        /// </summary>
        public static void ClearCompanyCache(string compCode)
        {
            CompanyCache.Clear(compCode);
            Dcrs3CompTemporalCache.Clear(compCode);
            CpcTrainingCourseCache.Clear(compCode);
            ErSettingsCache.Clear(compCode);
            MembershipCache.Clear(compCode);
            MemberCardCompCache.Clear(compCode);
            SiteCache.Clear(compCode);
            SiteToOperatorIdCache.Clear(compCode);
            TerminalCache.Clear(compCode);
            TgAccountCodeCache.Clear(compCode);
            TgVehicleCache.Clear(compCode);
            TimeZoneCache.Clear(compCode);
            VehWithFalconDataCache.Clear(compCode);
            WtdCompanyCache.Clear(compCode);
            WtdCompanyTemporalCache.Clear(compCode);
        }

        /// <summary>
        /// Calls ClearProfile with the same profile id on nine Dcrs3 caches, grouping everything
        /// tied to one profile.
        /// </summary>
        public static void ClearDcrs3Temporal(int profileId)
        {
            Dcrs3InfringeTemporalCache.ClearProfile(profileId);
            Dcrs3LevelCache.ClearProfile(profileId);
            Dcrs3LevelTemporalCache.ClearProfile(profileId);
            Dcrs3ProcedureActionTemporalCache.ClearProfile(profileId);
            Dcrs3ProcedureTemporalCache.ClearProfile(profileId);
            Dcrs3ProcedureItemTemporalCache.ClearProfile(profileId);
            Dcrs3ProcedureTemplateTemporalCache.ClearProfile(profileId);
            Dcrs3LedgerEditTemporalCache.ClearProfile(profileId);
            Dcrs3ProfileTemporalCache.ClearProfile(profileId);
        }

        /// <summary>
        /// Passes the member code to the Clear method of eight member-keyed caches.
        /// </summary>
        public static void ClearMemberCache(int memCode)
        {
            CmDriverCurrentStatusCache.Clear(memCode);
            DriverIdCache.Clear(memCode);
            EmploymentMapCache.Clear(memCode);
            EmploymentParsedCache.Clear(memCode);
            MemberCache.Clear(memCode);
            TgCardCompCache.Clear(memCode);
            TgEmployMapTemporalCache.Clear(memCode);
            WorkerTypeCache.Clear(memCode);
        }

        /// <summary>
        /// Resolves the vehicle through TgVehicleCache.Get to learn its VehRtid, because the
        /// private overload needs the company code, vehicle code and rtid together; the lookup runs
        /// before anything is cleared.
        /// </summary>
        public static void ClearVehicleCache(ISql sqlMain, string compCode, string vehCode)
        {
            Objects.TgVehicle veh = TgVehicleCache.Get(sqlMain, compCode, vehCode);
            ClearVehicleCache(compCode, vehCode, veh.VehRtid);
        }

        /// <summary>
        /// Same as the overload above, but starts from the rtid and takes the company and vehicle
        /// codes from the vehicle it looks up.
        /// </summary>
        public static void ClearVehicleCache(ISql sqlMain, int vehRtid)
        {
            Objects.TgVehicle veh = TgVehicleCache.Get(sqlMain, vehRtid);
            ClearVehicleCache(veh.CompCode, veh.VehCode, vehRtid);
        }

        /// <summary>
        /// Clears the vehicle cache under all three identifiers and the Falcon-data cache under
        /// company and vehicle code; both public overloads end here.
        /// </summary>
        private static void ClearVehicleCache(string compCode, string vehCode, int vehRtid)
        {
            TgVehicleCache.Clear(compCode, vehCode, vehRtid);
            VehWithFalconDataCache.Clear(compCode, vehCode);
        }

        #endregion Clear Caches ........................................... 

        #region Properties ................................................

        /// <summary>
        /// Every property pair here follows one pattern: the getter throws an Exception naming the
        /// property while the field is null, the setter stores the value, and the Is...Set property
        /// lets callers test for a value without catching that exception.
        /// </summary>
        public static TimeSpan MaxCompCardCacheAge
        {
            get
            {
                if (_maxCompCardCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxCompCardCacheAge");
                return _maxCompCardCacheAge.Value;
            }
            set { _maxCompCardCacheAge = value; }
        }

        public static bool IsMaxCompCardCacheSet
        {
            get { return _maxCompCardCacheAge != null; }
        }

        public static TimeSpan MaxCompanyCacheAge
        {
            get
            {
                if (_maxCompanyCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxCompanyCacheAge");
                return _maxCompanyCacheAge.Value;
            }
            set { _maxCompanyCacheAge = value; }
        }

        public static bool IsMaxCompanyCacheSet
        {
            get { return _maxCompanyCacheAge != null; }
        }

        public static TimeSpan MaxTgVehicleCacheAge
        {
            get
            {
                if (_maxTgVehicleCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxTgVehicleCacheAge");
                return _maxTgVehicleCacheAge.Value;
            }
            set { _maxTgVehicleCacheAge = value; }
        }

        public static bool IsMaxTgVehicleCacheSet
        {
            get { return _maxTgVehicleCacheAge != null; }
        }

        public static TimeSpan MaxSiteCacheAge
        {
            get
            {
                if (_maxSiteCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxSiteCacheAge");
                return _maxSiteCacheAge.Value;
            }
            set { _maxSiteCacheAge = value; }
        }

        public static bool IsMaxSiteCacheSet
        {
            get { return _maxSiteCacheAge != null; }
        }

        public static TimeSpan MaxMemberCacheAge
        {
            get {
                if (_maxMemberCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxMemberCacheAge");
                return _maxMemberCacheAge.Value;
            }
            set { _maxMemberCacheAge = value; }
        }

        public static bool IsMaxMemberCacheAgeSet
        {
            get { return _maxMemberCacheAge != null; }
        }

        /// <summary>
        /// The property name repeats Cache while IsMaxTachosysCacheSet does not; both use
        /// _maxTachosysCacheAge.
        /// </summary>
        public static TimeSpan MaxTachosysCacheCacheAge
        {
            get
            {
                if (_maxTachosysCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxTachosysCacheCacheAge");
                return _maxTachosysCacheAge.Value;
            }
            set { _maxTachosysCacheAge = value; }
        }

        public static bool IsMaxTachosysCacheSet
        {
            get { return _maxTachosysCacheAge != null; }
        }

        public static TimeSpan MaxFlGeofenceAge
        {
            get
            {
                if (_maxFlGeofenceAge == null) throw new Exception("Please set value for CacheSettings.MaxFlGeofenceAge");
                return _maxFlGeofenceAge.Value;
            }
            set { _maxFlGeofenceAge = value; }
        }

        public static bool IsMaxFlGeofenceAgeSet
        {
            get { return _maxFlGeofenceAge != null; }
        }

        public static TimeSpan MaxRkMetricTypeCacheAge
        {
            get
            {
                if (_maxRkMetricTypeAge == null) throw new Exception("Please set value for CacheSettings.MaxRkMetricTypeCacheAge");
                return _maxRkMetricTypeAge.Value;
            }
            set { _maxRkMetricTypeAge = value; }
        }

        public static bool IsMaxRkMetricTypeSet
        {
            get { return _maxRkMetricTypeAge != null; }
        }

        public static TimeSpan MaxCmDriverCurrentStatusCacheAge
        {
            get
            {
                if (_maxCmDriverCurrentStatusAge == null) throw new Exception("Please set value for CacheSettings.MaxCmDriverCurrentStatusCacheAge");
                return _maxCmDriverCurrentStatusAge.Value;
            }
            set { _maxCmDriverCurrentStatusAge = value; }
        }

        public static bool IsMaxCmDriverCurrentStatusCacheSet
        {
            get { return _maxCmDriverCurrentStatusAge != null; }
        }

        public static TimeSpan MaxMembershipCacheAge
        {
            get
            {
                if (_maxMembership == null) throw new Exception("Please set value for CacheSettings.MaxMembershipCacheAge");
                return _maxMembership.Value;
            }
            set { _maxMembership = value; }
        }

        public static bool IsMaxMembershipCacheAgeSet
        {
            get { return _maxMembership != null; }
        }

        public static TimeSpan MaxMemberMetricsCacheAge
        {
            get
            {
                if (_maxMemberMetricsCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxMemberMetricsCacheAge");
                return _maxMemberMetricsCacheAge.Value;
            }
            set { _maxMemberMetricsCacheAge = value; }
        }

        public static bool IsMaxMemberMetricsCacheAgeSet
        {
            get { return _maxMemberMetricsCacheAge != null; }
        }

        public static TimeSpan MaxTgCardIssueCacheAge
        {
            get
            {
                if (_maxTgCardIssueCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxTgCardIssueCacheAge");
                return _maxTgCardIssueCacheAge.Value;
            }
            set { _maxTgCardIssueCacheAge = value; }
        }

        public static bool IsMaxTgCardIssueCacheAgeSet
        {
            get { return _maxTgCardIssueCacheAge != null; }
        }

        public static TimeSpan MaxTerminalCacheAge
        {
            get
            {
                if (_maxTerminal == null) throw new Exception("Please set value for CacheSettings.MaxTerminalCacheAge");
                return _maxTerminal.Value;
            }
            set { _maxTerminal = value; }
        }

        public static bool IsMaxTerminalCacheAgeSet
        {
            get { return _maxTerminal != null; }
        }

        public static TimeSpan MaxSidLifespanCacheAge
        {
            get
            {
                if (_maxSidLifespan == null) throw new Exception("Please set value for CacheSettings.MaxSidLifespanCacheAge");
                return _maxSidLifespan.Value;
            }
            set { _maxSidLifespan = value; }
        }

        public static bool IsMaxSidLifespanCacheAgeSet
        {
            get { return _maxSidLifespan != null; }
        }

        public static TimeSpan MaxMemberCardAge
        {
            get
            {
                if (_maxMemberCardAge == null) throw new Exception("Please set value for CacheSettings.MaxMemberCardAge");
                return _maxMemberCardAge.Value;
            }
            set { _maxMemberCardAge = value; }
        }

        public static bool IsMaxMemberCardAgeSet
        {
            get { return _maxMemberCardAge != null; }
        }

        /// <summary>
        /// Like the two properties after it and MaxTgVuTachoPartGeoCacheAge, this one has no
        /// Is...Set companion, so the getter is the only way to read it and it throws when unset.
        /// </summary>
        public static TimeSpan MaxErCompSettingsAge
        {
            get
            {
                if (_maxErCompSettingsAge == null) throw new Exception("Please set value for CacheSettings.MaxErCompSettingsAge.");
                return _maxErCompSettingsAge.Value;
            }
            set { _maxErCompSettingsAge = value; }
        }

        public static TimeSpan MaxTgAccountCodeCacheAge
        {
            get
            {
                if (_maxTgAccountCodeCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxTgAccountCodeCacheAge.");
                return _maxTgAccountCodeCacheAge.Value;
            }
            set { _maxTgAccountCodeCacheAge = value; }
        }

        public static TimeSpan MaxDcrs3CacheAge
        {
            get
            {
                if (_maxDcrs3CacheAge == null) throw new Exception("Please set value for CacheSettings.MaxDcrs3CacheAge.");
                return _maxDcrs3CacheAge.Value;
            }
            set { _maxDcrs3CacheAge = value; }
        }

        //..MaxFalsonCacheAge ..............................................
        public static TimeSpan MaxFalsonCacheAge
        {
            // MaxFalsonCacheAge reads and writes _maxFalconCacheAge, the field that
            // IsMaxFalconCacheSet tests, so the two names refer to one setting.
            get
            {
                if (_maxFalconCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxFalsonCacheAge");
                return _maxFalconCacheAge.Value;
            }
            set { _maxFalconCacheAge = value; }
        }

        public static bool IsMaxFalconCacheSet
        {
            get { return _maxFalconCacheAge != null; }
        }

        public static TimeSpan MaxTgVuTachoPartGeoCacheAge
        {
            get
            {
                if (_maxTgVuTachoPartGeoCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxTgVuTachoPartGeoCacheAge");
                return _maxTgVuTachoPartGeoCacheAge.Value;
            }
            set { _maxTgVuTachoPartGeoCacheAge = value; }
        }

        public static TimeSpan MaxRiskCacheAge
        {
            get
            {
                if (_maxRiskCacheAge == null) throw new Exception("Please set value for CacheSettings.MaxRiskCacheAge");
                return _maxRiskCacheAge.Value;
            }
            set { _maxRiskCacheAge = value; }
        }

        /// <summary>
        /// Lets a cache check for a configured risk age before reading MaxRiskCacheAge, which would
        /// throw if none is set.
        /// </summary>
        public static bool IsRiskCacheAgeSet
        {
            get { return _maxRiskCacheAge != null; }
        }

        #endregion Properties ...........................................

        #endregion Class Methods ........................................
    }
}
