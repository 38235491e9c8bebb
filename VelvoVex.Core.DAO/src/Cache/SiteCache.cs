/*
 * Caches site records in two process-wide dictionaries, one keyed by company code plus site number
 * and one keyed by vehicle id, each guarded by a lock on its own dictionary. Neither map expires
 * single entries: on each lookup, if the map was last emptied more than
 * CacheSettings.MaxSiteCacheAge ago, the whole map is cleared first, so no entry outlives that
 * window. Misses fall through to the Site_Rd database lookups. Only non-null results are stored,
 * so a site that is not found is queried again on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public class SiteCache
    {
        /// <summary>
        /// Key is compCode + "_" + siteNo; for example company "AB" and site 7 give "AB_7". Clear
        /// relies on keys starting with the company code.
        /// </summary>
        private static Dictionary<String, Site_Rd>  _htBySiteNo     = new Dictionary<String, Site_Rd>();
        private static Dictionary<Int32, Site_Rd>   _htByVehRtid    = new Dictionary<int, Site_Rd>();

        /// <summary>
        /// Both start at DateTime.MinValue, so the first lookup on each map always clears it and
        /// starts its age window.
        /// </summary>
        private static DateTime _dtLastClearCacheBySiteNo   = DateTime.MinValue;
        private static DateTime _dtLastClearCacheByVehRtid  = DateTime.MinValue;

        /// <summary>
        /// Removes matching keys from the site-number map only; the vehicle map is left untouched
        /// and ages out on its own window.
        /// </summary>
        public static void Clear(string compCode)
        {

            lock (_htBySiteNo)
            {
                // Keys are copied into a list first because removing from a Dictionary while
                // enumerating its keys would throw.
                List<String> lKeys = _htBySiteNo.Keys.Where(x => x.StartsWith(compCode)).ToList();
                foreach (String key in lKeys)
                {
                    _htBySiteNo.Remove(key);
                }

            }

        }

        public static Objects.Site_Rd Get_ByVehRtid(ISql sqlMain, int vehRtid)
        {

            lock (_htByVehRtid)
            {
                DateTime dtTooOld = DateTime.Now - CacheSettings.MaxSiteCacheAge;
                if (_dtLastClearCacheByVehRtid < dtTooOld)
                {
                    _htByVehRtid.Clear();
                    _dtLastClearCacheByVehRtid = DateTime.Now;
                }

                if (_htByVehRtid.ContainsKey(vehRtid))
                {
                    return _htByVehRtid[vehRtid];
                }

                // Now try to get the Site_Rd
                Site_Rd site = Site_Rd.Get_ByVehRtid(sqlMain, vehRtid);

                if (site == null) return site;

                _htByVehRtid.Add(vehRtid, site);

                return site;
            }

        }


        public static Objects.Site_Rd Get(ISql sqlMain, string compCode, int siteNo)
        {

            lock (_htBySiteNo)
            {
                DateTime dtTooOld = DateTime.Now - CacheSettings.MaxSiteCacheAge;
                if (_dtLastClearCacheBySiteNo < dtTooOld)
                {
                    _htBySiteNo.Clear();
                    _dtLastClearCacheBySiteNo = DateTime.Now;
                }

                string skey1 = compCode + "_" + siteNo.ToString();
                if (_htBySiteNo.ContainsKey(skey1))
                {
                    return _htBySiteNo[skey1];
                }

                // Now try to get the Site_Rd
                Objects.Site_Rd site = Objects.Site_Rd.Get(sqlMain, compCode, siteNo);

                if (site == null) return site;

                _htBySiteNo.Add(skey1, site);

                return site;
            }

        }

    }

}
