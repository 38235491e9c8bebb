/*
 * Caches the leave rows of one member on one calendar day, keyed by member code and date, for
 * CacheSettings.MaxMemberCacheAge. Get truncates the date and looks up the key under the lock. On
 * a miss or a stale entry it runs the local query Get_int, then either adds a new record or
 * refreshes the stale one in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Cached data from the members leave / vac period table on a given date
    /// </summary>
    public static class WtdLeaveTimesCache
    {
        private static readonly Dictionary<string, CacheRec> _ht = new Dictionary<string, CacheRec>();

        private class CacheRec
        {
            public List<WtdLeaveTimes> Data { get; set; }
            public int MemCode { get; private set; }
            public DateTime DtRead { get; set; }
            public TimeSpan Age { get { return DateTime.UtcNow - DtRead; } }

            public CacheRec(int memCode, List<WtdLeaveTimes> data)
            {
                MemCode = memCode;
                Data = data;
                DtRead = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return string.Format("[CacheRec memCode='{0}' data.Count='{1}']", MemCode, Data.Count);
            }
        }

        /// <summary>
        /// Returns leave / vacation mat by mem_code and date (null if there is no leave on that day)
        /// </summary>
        /// <returns>May be null</returns>
        public static List<WtdLeaveTimes> Get(ISql sqlMain, int memCode, DateTime date)
        {
            lock (_ht)
            {
                CacheRec cr = null;
                // Truncating first means 10:30 and 18:00 on the same day share one key and the
                // same query range.
                date = date.Date;   // it will have a time component set to midnight
                string key = Key(memCode, date);
                if (_ht.ContainsKey(key))
                {
                    cr = _ht[key];
                    if (cr.Age < CacheSettings.MaxMemberCacheAge)   // check age
                        return cr.Data;
                }
                // Whatever the query returns is stored as it is, so a day with no leave is also
                // served from cache until the entry ages out.
                List<WtdLeaveTimes> lt = Get_int();
                if (cr == null)
                {
                    cr = new CacheRec(memCode, lt);
                    _ht.Add(key, cr);
                }
                else
                {
                    cr.Data = lt;
                    cr.DtRead = DateTime.UtcNow;
                }
                return cr.Data;
            }

            List<WtdLeaveTimes> Get_int()
            {
                // The range runs from midnight to one second before the next midnight, which
                // covers the whole day in on_date, and rows come back ordered by leave_type.
                string sqlCond = "mem_code = " + memCode.ToString() + " AND on_date BETWEEN " + sqlMain.Esc(date) + " AND " + sqlMain.Esc(date.AddDays(1).AddSeconds(-1)) + " ORDER BY leave_type";
                var x = WtdLeaveTimes.SelectList(sqlMain, sqlCond, false);
                return x;
            }
        }

        // ------------------------------------------------------------------------------------------

        private static string Key(int memCode, DateTime date)
        {
            return memCode.ToString() + "_" + date.MyDate();
        }
    }
}
