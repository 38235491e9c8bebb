/*
 * Keeps one WtdCompany per company code, read through WtdCompany.Select and reused until its entry
 * is older than CacheSettings.MaxCompanyCacheAge, when it is dropped and read again. Both Get
 * overloads end in the ISql one, which does the check and the read under the dictionary lock. The
 * single-argument form just opens and disposes its own main connection for that call.
 * Clear(compCode) and Clear() remove one or all entries so the next Get reads fresh data.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
    public class WtdCompanyCache
    {
        public class WtdCompanyCacheItem
        {
            public DateTime Created { get; private set; }
            public int Hits { get; private set; }
            public WtdCompany WtdCompany { get; private set; }

            internal WtdCompanyCacheItem(WtdCompany wtdCompany)
            {
                WtdCompany = wtdCompany;
                Created = DateTime.UtcNow;
                // The read that creates the entry counts as the first hit, so Hits is one plus the
                // number of times the entry was served from cache.
                Hits = 1;
            }

            public void Inc()
            {
                Hits++;
            }

            public override string ToString()
            {
                return string.Format("[WtdCompanyCache created='{0}' hits='{1}' comp='{2}' ]", Created.MyDt(), Hits, WtdCompany.OnlineCode);
            }
        }

        private static Dictionary<string, WtdCompanyCacheItem> _ht = new Dictionary<string,WtdCompanyCacheItem>();

        // ---------------
        public static WtdCompany Get(string compCode)
        {
            using (ISql sqlMain = SqlConnections.OpenMain())
            {
                return Get(sqlMain, compCode);
            }
        }

        public static void Clear(string compCode)
        {
            lock (_ht)
            {   // it should be threadsafe, however
                if (_ht.ContainsKey(compCode))
                    _ht.Remove(compCode);
            }
        }

        public static WtdCompany Get(ISql sqlMain, string compCode)
        {
            lock (_ht)
            {   // it should be threadsafe, however

                // some sort of this to get new items - BUT not every query!
                if (_ht.ContainsKey(compCode))
                {
                    DateTime dtMin = DateTime.UtcNow - CacheSettings.MaxCompanyCacheAge;

                    WtdCompanyCacheItem wci = _ht[compCode];
                    // Expiry is per entry and measured from Created; with a two-hour limit, for
                    // example, an entry made at 09:00 is served until 11:00 and read again after
                    // that.
                    if (dtMin > wci.Created)
                    {   // it is old - get an updated version
                        _ht.Remove(compCode);
                    }
                    else
                    {
                        wci.Inc();
                        return wci.WtdCompany;
                    }
                }
                WtdCompany c2 = WtdCompany.Select(sqlMain, compCode, "A");
                // A company that is not found is not cached, so every lookup for it queries the
                // database again.
                if (c2 == null)
                    return null;

                _ht.Add(compCode, new WtdCompanyCacheItem(c2));
                return c2;
            }
        }

        public static void Clear()
        {
            lock (_ht)
            {
                _ht.Clear();
            }
        }
    }
}
