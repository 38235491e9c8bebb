/*
 * Caches WsSidLifespan records by sid, emptying the whole cache at once when the last clear is
 * older than MaxSidLifespanCacheAge, which Get sets to 12 hours on each call. compCode plays no
 * part in the key. A null result from the database is returned without being stored, so an unknown
 * sid is read again on every call.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
    public class WsSidLifespanCache
    {
        private static Dictionary<string, WsSidLifespan> _ht = new Dictionary<string, WsSidLifespan>();
        private static DateTime _dtLastClearCache = DateTime.MinValue;

        public static WsSidLifespan Get(ISql sqlMain, string compCode, ulong sid)
        {
            lock (_ht)
            {
                CacheSettings.MaxSidLifespanCacheAge = new TimeSpan(12, 00, 00);
                DateTime dtExpire = DateTime.Now - CacheSettings.MaxSidLifespanCacheAge;
                if (_dtLastClearCache < dtExpire)
                {   // cache is old - clear it and fetch fresh values
                    _ht.Clear();
                    _dtLastClearCache = DateTime.Now;
                }
                // at this time compCode is not used
                string cache_key = sid.ToString();
                if (_ht.ContainsKey(cache_key))
                    return _ht[cache_key];
                WsSidLifespan wsl = WsSidLifespan.Select(sqlMain, sid);
                if (wsl == null)
                    return wsl;
                _ht.Add(cache_key, wsl);
                return wsl;
            }
        }
    }
}
