using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Temporal cache of driver employment
    /// </summary>
    public static class TgEmployMapTemporalCache
    {
        /// <summary>
        /// One item per member, holding audit records grouped by employment day over a MinDay to
        /// MaxDay range. Access is guarded by locking on the dictionary.
        /// </summary>
        private static readonly Dictionary<int, TgEmployMapTemporalCacheItem> _ht = 
            new Dictionary<int, TgEmployMapTemporalCacheItem>();

        /// <summary>
        /// Remove a driver's pre-populated data from cache
        /// </summary>
        /// <param name="memCode"></param>
        public static void Clear(int memCode)
        {
            lock (_ht)
            {
                if (_ht.ContainsKey(memCode))
                    _ht.Remove(memCode);
            }
        }

        /// <summary>
        /// Pre-populate cache in advance of requests for efficiency and load balancing
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="minDay"></param>
        /// <param name="maxDay"></param>
        public static void PrePopulate(ISql sqlPar, int memCode, DateTime minDay, DateTime maxDay)
        {
            // Monitor locks are re-entrant, so IsEmployed can call this while already holding the
            // lock without deadlocking.
            lock(_ht)
            {
                // The old entry is removed before the query runs. If the query throws, the member
                // has no entry until the next load.
                if (_ht.ContainsKey(memCode))
                    _ht.Remove(memCode);

                TgEmployMapTemporalCacheItem item = PrePopulate_Db(sqlPar, memCode, minDay, maxDay);

                _ht.Add(memCode, item);
            }
        }

        /// <summary>
        /// Pre-populate cache in advance of requests for efficiency and load balancing
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="minDay"></param>
        /// <param name="maxDay"></param>
        private static TgEmployMapTemporalCacheItem PrePopulate_Db(ISql sqlPar, int memCode, DateTime minDay, DateTime maxDay)
        {
            TgEmployMapTemporalCacheItem item = new TgEmployMapTemporalCacheItem(memCode, minDay, maxDay);

            // Ordering by t_employ, then t, keeps each day's list in time order, which both
            // IsEmployed methods rely on. BETWEEN includes both minDay and maxDay.
            string sqlWhere = "mem_code = " + memCode + " " +
                "AND t_employ BETWEEN " + $"{sqlPar.EscDate(minDay)}" + " AND " + $"{sqlPar.EscDate(maxDay)}" +
                " ORDER BY t_employ, t";

            foreach (TgEmployMapAudit rec in TgEmployMapAudit.SelectList(sqlPar, sqlWhere, false))
                item.Add(rec);

            return item;
        }

        /// <summary>
        /// Formal logic to retrieve if driver is employed
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="day">day being calculated</param>
        /// <param name="dt0">window 0</param>
        /// <param name="dt1">window 1</param>
        public static bool IsEmployed_FormalLogic(ISql sqlPar, int memCode, DateTime day, DateTime dt0, DateTime dt1)
        {
            bool recordsAfterDt1;
            return IsEmployed_FormalLogic(sqlPar, memCode, day, dt0, dt1, out recordsAfterDt1);
        }

        /// <summary>
        /// Formal logic to retrieve if driver is employed
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="day">day being calculated</param>
        /// <param name="dt0">window 0</param>
        /// <param name="dt1">window 1</param>
        /// <param name="recordsAfterDt1"></param>
        public static bool IsEmployed_FormalLogic(ISql sqlPar, int memCode, DateTime day, DateTime dt0, DateTime dt1, out bool recordsAfterDt1)
        {
            lock (_ht)
            {
                // Data is keyed by TEmploy, so only records whose TEmploy has no time part match
                // this lookup.
                day = day.Date;
                recordsAfterDt1 = false;

                // The first load covers a week either side; for example, day 10 Mar loads 3 Mar to
                // 17 Mar.
                if (!_ht.ContainsKey(memCode))
                    TgEmployMapTemporalCache.PrePopulate(sqlPar, memCode, day.AddDays(-7), day.AddDays(7));

                TgEmployMapTemporalCacheItem item = _ht[memCode];

                // Reloads when the day is outside the range or the item is older than
                // MaxMemberCacheAge. The range only ever widens; for example, cached 3 to 17 Mar
                // with day 20 Mar reloads 3 to 20 Mar.
                if ((item.MinDay > day) || (item.MaxDay < day) || (item.Age > CacheSettings.MaxMemberCacheAge))
                {
                    PrePopulate(sqlPar, memCode, day < item.MinDay ? day : item.MinDay, day > item.MaxDay ? day : item.MaxDay);

                    item = _ht[memCode];
                }

                if (!item.Data.ContainsKey(day))
                    return false;

                List<TgEmployMapAudit> l = item.Data[day];

                if ((l == null) || (l.Count() == 0))
                    return false;

                // Picks the last record inside dt0..dt1. Failing that, it takes the last record
                // before dt0, and failing that, the first record after dt1.
                TgEmployMapAudit employRec = l.LastOrDefault(x => x.T >= dt0 && x.T <= dt1);

                if (employRec == null)
                    employRec = l.LastOrDefault(x => x.T < dt0);

                if (employRec == null)
                    employRec = l.FirstOrDefault(x => x.T > dt1);

                // Set whenever the day has any record after dt1, whichever record was chosen.
                recordsAfterDt1 = l.FirstOrDefault(x => x.T > dt1) != null;

                // A deleted record, or one that is not set, means not employed.
                return (employRec != null && employRec.Dml != EDml.delete && employRec.IsSet);
            }
        }

        /// <summary>
        /// Determine if driver was employed at a given point in time
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="day"></param>
        /// <param name="readDt"></param>
        public static bool IsEmployed(ISql sqlPar, int memCode, DateTime day, DateTime readDt)
        {
            bool rePopulation;
            bool maxDaysLimitHit;
            TgEmployMapAudit employRec;

            return TgEmployMapTemporalCache.IsEmployed(sqlPar, memCode, day, readDt, null, out rePopulation, out maxDaysLimitHit, out employRec);
        }

        /// <summary>
        /// Determine if driver was employed at a given point in time
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="day"></param>
        /// <param name="readDt"></param>
        /// <param name="maxDays"></param>
        /// <param name="maxDaysLimitHit">maxDays parameter value was hit</param>
        public static bool IsEmployed(ISql sqlPar, int memCode, DateTime day, DateTime readDt, int maxDays, out bool maxDaysLimitHit)
        {
            bool rePopulation;
            TgEmployMapAudit employRec;

            return TgEmployMapTemporalCache.IsEmployed(sqlPar, memCode, day, readDt, maxDays, out rePopulation, out maxDaysLimitHit, out employRec);
        }

        /// <summary>
        /// Determine if driver was employed at a given point in time
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="day"></param>
        /// <param name="readDt"></param>
        /// <param name="maxDays">null is no max</param>
        /// <param name="rePopluation">cache repopulated</param>
        /// <param name="maxDaysLimitHit"></param>
        /// <param name="auditRec"></param>
        public static bool IsEmployed(ISql sqlPar, int memCode, DateTime day, DateTime readDt, int? maxDays, out bool rePopluation, out bool maxDaysLimitHit, out TgEmployMapAudit auditRec)
        {   
            lock (_ht)
            {
                day = day.Date;

                auditRec = null;

                maxDaysLimitHit = false;

                // Follows the same loading and widening rules as IsEmployed_FormalLogic.
                if (!_ht.ContainsKey(memCode))
                {
                    PrePopulate(sqlPar, memCode, day.AddDays(-7), day.AddDays(7));
                    rePopluation = true;
                }

                TgEmployMapTemporalCacheItem item = _ht[memCode];

                if ((item.MinDay > day) || (item.MaxDay < day) || (item.Age > CacheSettings.MaxMemberCacheAge))
                {
                    PrePopulate(sqlPar, memCode, day < item.MinDay ? day : item.MinDay, day > item.MaxDay ? day : item.MaxDay);

                    item = _ht[memCode];
                    rePopluation = true;
                }
                else
                {
                    rePopluation = false;
                }

                List<TgEmployMapAudit> l = item.GetDay(day);

                if ((l == null) || (l.Count == 0))
                    return false;

                // A readDt before the day's first record means nothing was recorded yet, so the
                // driver counts as not employed.
                if(readDt < l.First().T)
                    return false;

                TgEmployMapAudit employRec = null;

                // The first record is always taken, and only later ones are checked against readDt
                // and maxDays. For example, records at 08:00, 12:00 and 18:00 with readDt 13:00
                // leave the 12:00 record in force.
                foreach(TgEmployMapAudit rec in l)
                {
                    if(employRec != null)
                    {
                        if (rec.T > readDt)
                            break;

                        // A later record written maxDays or more late is not applied and stops the
                        // scan. The caller is told through maxDaysLimitHit.
                        if(maxDays.HasValue && rec.WriteLatency_Days >= maxDays.Value)
                        {
                            maxDaysLimitHit = true;
                            break;
                        }
                    }

                    employRec = rec;
                }

                return (employRec != null && employRec.Dml != EDml.delete && employRec.IsSet);
            }
        }

        /// <summary>
        /// Returns null when the member has no entry or the day has no records. It never loads from
        /// the database.
        /// </summary>
        internal static List<TgEmployMapAudit> GetDayData(int memCode, DateTime day)
        {
            lock (_ht)
            {
                if (!_ht.ContainsKey(memCode))
                    return null;

                return _ht[memCode].GetDay(day);
            }
        }

        /// <summary>
        /// Get highest min val whereby the cache has been pre-populated.
        /// </summary>
        /// <param name="memCode"></param>
        public static DateTime? GetMinDatePopulated(int memCode)
        {
            // Null when the member has not been loaded.
            lock (_ht)
                return _ht.ContainsKey(memCode) ? (DateTime?)_ht[memCode].MinDay : null;
        }

        /// <summary>
        /// Get highest max val whereby the cache has been pre-populated.
        /// </summary>
        /// <param name="memCode"></param>
        public static DateTime? GetMaxDatePopulated(int memCode)
        {
            lock (_ht)
                return _ht.ContainsKey(memCode) ? (DateTime?)_ht[memCode].MaxDay : null;
        }

        /// <summary>
        /// Cached item
        /// </summary>
        private class TgEmployMapTemporalCacheItem
        {
            public int MemCode { get; private set; }
            public Dictionary<DateTime, List<TgEmployMapAudit>> Data { get; private set; }
            public DateTime ReadTime { get; private set; }

            public DateTime MinDay { get; private set; }
            public DateTime MaxDay { get; private set; }

            public TgEmployMapTemporalCacheItem(int memCode, DateTime minDay, DateTime maxDay)
            {
                MemCode = memCode;
                Data = new Dictionary<DateTime, List<TgEmployMapAudit>>();
                ReadTime = DateTime.UtcNow;

                this.MinDay = minDay;
                this.MaxDay = maxDay;
            }

            /// <summary>
            /// Records arrive in t_employ, t order, so each day's list stays sorted by T.
            /// </summary>
            public void Add(TgEmployMapAudit item)
            {
                DateTime d = item.TEmploy;

                if (!Data.ContainsKey(d))
                    Data.Add(d, new List<TgEmployMapAudit>());

                Data[d].Add(item);
            }

            public TimeSpan Age
            {
                get
                {
                    return (DateTime.UtcNow - this.ReadTime);
                }
            }

            public override string ToString()
            {
                return $"[RkMetricItemProfileCache " +
                    $"memCode='{MemCode}' " +
                    $"readTime='{ReadTime.MyDt()}' " +
                    $"minDay='{MinDay.MyDate()}' " +
                    $"maxDay='{MaxDay.MyDate()}' " +
                    $"dataItems='{Data.Sum(x => x.Value.Count())}']";
            }

            public List<TgEmployMapAudit> GetDay(DateTime day)
            {
                if (!Data.ContainsKey(day))
                    return null;

                return Data[day];
            }
        }
    }
}
