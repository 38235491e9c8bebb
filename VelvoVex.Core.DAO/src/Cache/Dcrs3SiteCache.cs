/*
 * Keeps Dcrs3Site records in memory, keyed by profile, company code and site number, and loads
 * each record from the database on its first request. Each Get works under one lock and first
 * empties the whole dictionary when the last clear is older than CacheSettings.MaxDcrs3CacheAge,
 * measured in local time.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache;

internal class Dcrs3SiteCache
{
    private static Dictionary<string, Dcrs3Site> _ht = new Dictionary<string, Dcrs3Site>();
    /// <summary>
    /// MinValue makes the first Get treat the cache as expired, which sets the clear time.
    /// </summary>
    private static DateTime _dtLastClearCache = DateTime.MinValue;

    public static Dcrs3Site Get(ISql sqlMain, int profileId, string compCode, int siteNo)
    {
      lock (Dcrs3SiteCache._ht)
      {
        DateTime dtExpire = DateTime.Now - CacheSettings.MaxDcrs3CacheAge;
        if (Dcrs3SiteCache._dtLastClearCache < dtExpire)
        {
          Dcrs3SiteCache._ht.Clear();
          Dcrs3SiteCache._dtLastClearCache = DateTime.Now;
        }
        string key = profileId.ToString() + "|" + compCode + "|" + siteNo.ToString();
        if (Dcrs3SiteCache._ht.ContainsKey(key))
          return Dcrs3SiteCache._ht[key];
        Dcrs3Site dcrs3Site = Dcrs3Site.Select(sqlMain, profileId, compCode, siteNo);
        // A missing site is not stored, so it is looked up again on the next call.
        if (dcrs3Site == null)
          return dcrs3Site;
        Dcrs3SiteCache._ht.Add(key, dcrs3Site);
        return dcrs3Site;
      }
    }
}
