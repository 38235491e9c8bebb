/*
 * Caches Dcrs3LedgerEditAudit history per profile and member, each list newest first, and Get
 * returns the row in effect at a time t. Every entry is set to null once MaxDcrs3CacheAge has
 * passed since the last clear, but this is checked only when a non-null entry is found.
 * ClearProfile nulls the entries of one profile. A null entry is handled like a missing one and is
 * reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
  public static class Dcrs3LedgerEditTemporalCache
  {
    static readonly Dictionary<string,List<Dcrs3LedgerEditAudit>> _ht = new Dictionary<string,List<Dcrs3LedgerEditAudit>>();
    static DateTime _dtLastClearCache = DateTime.UtcNow;

    public static Dcrs3LedgerEditAudit Get(ISql sqlMain, int profileId, int memCode, DateTime t)
    {
      var acdCache = GetAllData(sqlMain, profileId, memCode);

      if (acdCache == null || acdCache.Count == 0)
        return null;

      // The first row in the descending list with T <= t is the latest edit at or before t. A
      // delete row there means no edit is in effect.
      var item = acdCache.Where(x => x.T <= t).FirstOrDefault();
      if (item == null || item.Dml == EDml.delete)
        return null;

      return item;
    }

    private static List<Dcrs3LedgerEditAudit> GetAllData(ISql sqlMain, int profileId, int memCode)
    {
      lock (_ht)
      {
        // For example, profile 12 and member 345 give the key "12_345".
        var key = profileId + "_" + memCode;
        if (_ht.ContainsKey(key) && _ht[key] != null)
        {
          var acd = _ht[key];
          var clearCacheIfOlderThan = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
          // Entries are nulled, not removed, and the requested key then falls through to a reload.
          if (_dtLastClearCache < clearCacheIfOlderThan)
          {
            foreach (var x in _ht.Keys)
              _ht[x] = null;
            _dtLastClearCache = DateTime.UtcNow;
          }
          else
            return acd;
        }

        var where = string.Format("profile_id={0} AND mem_code={1} ORDER BY t DESC", profileId, memCode);
        var list = Dcrs3LedgerEditAudit.SelectList(sqlMain, where);

        // Empty or null results are not stored, so a member with no edits is queried on every
        // call.
        if (list != null && list.Count > 0)
        {
          if (_ht.ContainsKey(key))
            _ht[key] = list;
          else
            _ht.Add(key, list);
        }

        return list;
      }
    }

    public static void ClearProfile(int profileId)
    {
      lock (_ht)
      {
        // The trailing underscore stops profile 1 from matching profile 12's keys, because
        // "12_345" does not start with "1_".
        var sProfileId = profileId + "_";
        foreach (var k in _ht.Keys.Where(x => x.StartsWith(sProfileId)).ToList())
          _ht[k] = null;
      }
    }
  }
}
