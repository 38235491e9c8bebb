/*
 * Answers what a profile looked like at a given time, using audit rows held in memory for each
 * profile and company code. Get asks GetAllData for every audit row of the pair, newest first, and
 * takes the first row stamped at or before t. A delete row at that point means the profile did not
 * exist then, so Get returns null. GetAllData loads the rows from the database under a lock and
 * keeps them in a shared dictionary, which it empties as a whole once it is older than
 * CacheSettings.MaxDcrs3CacheAge. ClearProfile drops one profile's entries for every company code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Cache;

public static class Dcrs3ProfileTemporalCache
{
    /// <summary>
    /// Key is "profileID_compCode"; each value is the audit list sorted by t descending.
    /// </summary>
    private static Dictionary<string, List<Dcrs3ProfileAudit>> _ht = new Dictionary<string, List<Dcrs3ProfileAudit>>();
    private static DateTime _dtLastClearCache = DateTime.UtcNow;

    public static Dcrs3ProfileAudit Get(ISql sqlMain, string compCode, int profileID, DateTime t)
    {
      List<Dcrs3ProfileAudit> dcrs3ProfileAuditList = Dcrs3ProfileTemporalCache.GetAllData(sqlMain, profileID, compCode);
      if (dcrs3ProfileAuditList == null || dcrs3ProfileAuditList.Count == 0)
        return null;
      // Depends on the descending order from GetAllData's query. For example, with rows at 10:00,
      // 09:00 and 08:00 and t = 09:30, the first match is the 09:00 row.
      Dcrs3ProfileAudit dcrs3ProfileAudit = dcrs3ProfileAuditList.Where<Dcrs3ProfileAudit>(x => x.T <= t).FirstOrDefault<Dcrs3ProfileAudit>();
      return dcrs3ProfileAudit == null || dcrs3ProfileAudit.Dml == EDml.delete ? null : dcrs3ProfileAudit;
    }

    private static List<Dcrs3ProfileAudit> GetAllData(ISql sqlMain, int profileID, string compCode)
    {
      lock (Dcrs3ProfileTemporalCache._ht)
      {
        // ClearProfile relies on this layout and matches keys by the "profileID_" prefix.
        string recKey = profileID.ToString() + "_" + compCode;
        if (Dcrs3ProfileTemporalCache._ht.ContainsKey(recKey))
        {
          DateTime dtExpire = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
          List<Dcrs3ProfileAudit> dcrs3ProfileAuditList = Dcrs3ProfileTemporalCache._ht[recKey];
          // The age check runs only on a hit; a miss goes straight to the database. Once the last
          // clear is older than the maximum age, every entry is dropped, not only this key, and
          // this key's rows are reloaded below.
          if (Dcrs3ProfileTemporalCache._dtLastClearCache < dtExpire)
          {
            Dcrs3ProfileTemporalCache._ht.Clear();
            Dcrs3ProfileTemporalCache._dtLastClearCache = DateTime.UtcNow;
          }
          else
            return dcrs3ProfileAuditList;
        }
        string filter = string.Format("profile_id={0} AND comp_code={1} ORDER BY t DESC", profileID.ToString(), sqlMain.Esc(compCode));
        List<Dcrs3ProfileAudit> dcrs3ProfileAuditList1 = Dcrs3ProfileAudit.SelectList(sqlMain, filter, false);
        // A null or empty result is not stored, so a pair with no audit rows is queried again on
        // every call.
        if (dcrs3ProfileAuditList1 != null && dcrs3ProfileAuditList1.Count > 0)
          Dcrs3ProfileTemporalCache._ht.Add(recKey, dcrs3ProfileAuditList1);
        return dcrs3ProfileAuditList1;
      }
    }

    internal static void ClearProfile(int profileId)
    {
      lock (Dcrs3ProfileTemporalCache._ht)
      {
        List<string> stringList = new List<string>();
        // The trailing underscore stops profile 1 from matching keys of profile 12.
        string str = profileId.ToString() + "_";
        foreach (string key in Dcrs3ProfileTemporalCache._ht.Keys)
        {
          if (key.StartsWith(str))
            stringList.Add(key);
        }
        // Keys are gathered first and removed afterwards, because a Dictionary cannot be changed
        // while its Keys are being enumerated.
        foreach (string key in stringList)
          Dcrs3ProfileTemporalCache._ht.Remove(key);
      }
    }
}
