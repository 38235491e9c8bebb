/*
 * Caches Dcrs3InfringeAudit history per profile id and infringement code in a two-level
 * dictionary, with each list newest first. Get returns the row in effect at a time t. A profile
 * slot set to null means all of its codes must be reloaded; ClearProfile does this for one profile
 * and the periodic expiry does it for every profile. Loading runs under the outer dictionary's
 * lock, and a profile's inner dictionary is created when the first non-empty result for it
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
  public static class Dcrs3InfringeTemporalCache
  {
    static readonly Dictionary<int,Dictionary<string,List<Dcrs3InfringeAudit>>> _ht = new Dictionary<int, Dictionary<string, List<Dcrs3InfringeAudit>>>();
    static readonly Dictionary<string,List<Dcrs3InfringeAudit>> _htProfile = new Dictionary<string, List<Dcrs3InfringeAudit>>();
    static DateTime _dtLastClearCache = DateTime.UtcNow;

    public static Dcrs3InfringeAudit Get(ISql sqlMain, int profileId, string code, DateTime t)
    {
      var acdCache = GetAllData(sqlMain, profileId, code);

      if (acdCache == null || acdCache.Count == 0)
        return null;

      // Takes the first row in the descending list with T <= t, which is the latest change at or
      // before t. A delete row there means the code was not in effect.
      var item = acdCache.Where(x => x.T <= t).FirstOrDefault();
      if (item == null || item.Dml == EDml.delete)
        return null;

      return item;
    }

    private static List<Dcrs3InfringeAudit> GetAllData(ISql sqlMain, int profileId, string code)
    {
      List<Dcrs3InfringeAudit> list = null;

      lock (_ht)
      {
        // A profile slot that is null skips straight to the query, as if it had never been cached.
        if (_ht.ContainsKey(profileId) && _ht[profileId] != null)
        {
          var clearCacheIfOlderThan = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
          // Once MaxDcrs3CacheAge has passed since the last clear, every profile slot is set to
          // null rather than removed. The keys are copied with ToArray first, so the loop can
          // write to the dictionary.
          if (_dtLastClearCache < clearCacheIfOlderThan)
          {
            foreach (var x in _ht.Keys.ToArray())
              _ht[x] = null;
            _dtLastClearCache = DateTime.UtcNow;
          }
          else
          {
            var ht   = _ht[profileId];
            if (ht.ContainsKey(code))
              return ht[code];
          }
        }

        var where = string.Format("profile_id={0} AND code={1} ORDER BY t DESC", profileId, sqlMain.Esc(code));
        list = Dcrs3InfringeAudit.SelectList(sqlMain, where, false);

        // Empty or null results are not stored, so those codes are queried again next time.
        if (list != null && list.Count > 0)
        {
          // The profile's inner dictionary may be missing or nulled. In either case a fresh one is
          // made, which also discards codes cached before the clear.
          if (!_ht.ContainsKey(profileId))
            _ht.Add(profileId, new Dictionary<string, List<Dcrs3InfringeAudit>>());
          else if (_ht[profileId] == null)
            _ht[profileId] = new Dictionary<string, List<Dcrs3InfringeAudit>>();


          var ht = _ht[profileId];
          if (ht.ContainsKey(code))
            ht[code] = list;
          else
            ht.Add(code, list);
        }

        return list;
      }
    }

    public static void ClearProfile(int profileId)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(profileId))
          _ht[profileId] = null;
      }
    }
  }
}
