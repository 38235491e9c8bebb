/*
 * Caches, per company and site, the list of company operator ids that ErSettings derives from a
 * site, in one static dictionary locked on itself. Each entry records its own creation time. Get
 * reuses an entry and counts the hit while it is younger than CacheSettings.MaxErCompSettingsAge.
 * Otherwise it loads ErSettings for the company, asks it for the site's operator ids and replaces
 * the entry. Clear drops every entry of a company by key prefix, which works because keys begin
 * with the company code.
 */
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    public static class SiteToOperatorIdCache
    {
        private static Dictionary<String, SiteToOperatorIdCacheItem> _ht = new Dictionary< string, SiteToOperatorIdCacheItem>();

        public static void Clear(string compCode)
        {
            lock (_ht)
            {
                List<String> lKeys = _ht.Keys.Where(x=>x.StartsWith(compCode)).ToList();
                foreach (string key in lKeys)
                {
                    _ht.Remove(key);
                }

            }
        }

        public static List<BI.Objects.CompOpId> Get(ISql sqlMain, string compCode, int siteNo)
        {

            lock (_ht)
            {

                String key = GetKey(compCode, siteNo);

                SiteToOperatorIdCacheItem item;
                if (_ht.ContainsKey(key))
                {
                    item = _ht[key];
                    // A stale entry is not removed here; it is overwritten below with a freshly
                    // loaded one.
                    if (item.Age < CacheSettings.MaxErCompSettingsAge)
                    {
                        item.Inc();
                        return item.Rec;
                    }
                }

                // Whatever GetData returns is stored and then served until it ages out, including
                // an empty list.
                item = new SiteToOperatorIdCacheItem(compCode, siteNo, GetData(sqlMain, compCode, siteNo));
                // The key can still exist when the old entry had expired, so it is replaced by
                // index; Add would throw on the duplicate key.
                if (_ht.ContainsKey(key))
                {
                    _ht[key] = item;
                }
                else
                {
                    _ht.Add(key, item);
                }

                return item.Rec;

            }

        }

        private static List<CompOpId> GetData(ISql sqlMain, string compCode, int siteNo)
        {

            ErSettings settings = ErSettings.Select(sqlMain, compCode);

            return settings.GetCompOperatorIds_FromSite(sqlMain, siteNo);

        }

        /// <summary>
        /// For example company "AB" and site 7 give "AB-7".
        /// </summary>
        private static string GetKey(string compCode, int siteNo)
        {
            return compCode + "-" + siteNo.ToString();
        }

        private class SiteToOperatorIdCacheItem
        {

            public DateTime                         Created     { get; private set; }
            public List<CompOpId>                   Rec         { get; private set; }
            /// <summary>
            /// Starts at 1 for the load itself and rises by one per cache hit; it is only shown by
            /// ToString.
            /// </summary>
            public Int32                            Hits        { get; private set; }

            public String                           CompCode    { get; private set; }
            public Int32                            SiteNo      { get; private set; }

            public TimeSpan                         Age         => DateTime.UtcNow - Created;


            internal SiteToOperatorIdCacheItem(String compCode, Int32 siteNo, List<CompOpId> rec)
            {
                Rec = rec;
                Created = DateTime.UtcNow;
                Hits = 1;

                CompCode = compCode;
                SiteNo = siteNo;

            }

            internal void Inc()
            {
                this.Hits++;
            }

            public override string ToString()
            {

                return $"[SiteToOperatorIdCacheItem created='{Created.MyDt()}' hist='{Hits}' comp='{CompCode}' site='{SiteNo}']";

            }

        }
    }
}
