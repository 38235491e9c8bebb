/*
 * Returns the audit row that was in force for a site at a given time, using per-site lists of
 * audit rows held in memory. Get takes the rows from GetAllData. GetAllData reads them newest
 * first through GetAllData_Db and keeps non-empty lists in a shared dictionary under a lock. The
 * whole dictionary is emptied when its last clear is older than CacheSettings.MaxDcrs3CacheAge,
 * and this is checked only when the requested key is already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Cache;

public class Dcrs3SiteTemporalCache
{
    private static readonly Dictionary<string, List<Dcrs3SiteAudit>> _ht = new Dictionary<string, List<Dcrs3SiteAudit>>();
    private static DateTime _dtLastClearCache = DateTime.MinValue;

    public static Dcrs3SiteAudit Get(
      ISql sqlMain,
      int profileId,
      string compCode,
      int siteNo,
      DateTime t)
    {
      List<Dcrs3SiteAudit> dcrs3SiteAuditList = Dcrs3SiteTemporalCache.GetAllData(sqlMain, profileId, compCode, siteNo);
      if (dcrs3SiteAuditList == null || dcrs3SiteAuditList.Count == 0)
        return null;
      // Picks the first row at or before t in the descending list. The result is null when every
      // row is later than t, and no check is made on what kind of change the row records.
      return dcrs3SiteAuditList.Where<Dcrs3SiteAudit>(x => x.T <= t).FirstOrDefault<Dcrs3SiteAudit>();
    }

    private static List<Dcrs3SiteAudit> GetAllData(
      ISql sqlMain,
      int profileId,
      string compCode,
      int siteNo)
    {
      lock (Dcrs3SiteTemporalCache._ht)
      {
        // The key joins profile, company code and site number, e.g. "7_ABC_3".
        string key = profileId.ToString() + "_" + compCode + "_" + siteNo.ToString();
        if (Dcrs3SiteTemporalCache._ht.ContainsKey(key))
        {
          DateTime dtExpire = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
          // MinValue means the first hit on a stored key clears everything and reloads. The clear
          // empties all sites, not only this key.
          if (Dcrs3SiteTemporalCache._dtLastClearCache < dtExpire)
          {
            Dcrs3SiteTemporalCache._ht.Clear();
            Dcrs3SiteTemporalCache._dtLastClearCache = DateTime.UtcNow;
          }
          else
            return Dcrs3SiteTemporalCache._ht[key];
        }
        List<Dcrs3SiteAudit> allDataDb = Dcrs3SiteTemporalCache.GetAllData_Db(sqlMain, profileId, compCode, siteNo);
        // Empty results are not cached, so a site without audit rows queries the database each
        // time.
        if (allDataDb != null && allDataDb.Count > 0)
          Dcrs3SiteTemporalCache._ht.Add(key, allDataDb);
        return allDataDb;
      }
    }

    private static List<Dcrs3SiteAudit> GetAllData_Db(
      ISql sqlMain,
      int profileId,
      string compCode,
      int siteNo)
    {
      // The ORDER BY T DESC is what lets Get take the first match as the latest row not after t.
      string filter = string.Format("profile_id={0} AND site_no={1} AND comp_code={2} ORDER BY T DESC", profileId, siteNo, sqlMain.Esc(compCode));
      return Dcrs3SiteAudit.SelectList(sqlMain, filter);
    }
}
