/*
 * Holds every Dcrs3CompAudit row for each company, newest first, and Get returns the row in effect
 * at a given time. Expiry uses one timestamp for the whole dictionary. When an existing entry is
 * looked up after MaxDcrs3CacheAge has passed since the last clear, every company is dropped and
 * the requested one is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
  public static class Dcrs3CompTemporalCache
  {
    static readonly Dictionary<string,List<Dcrs3CompAudit>> _ht = new Dictionary<string,List<Dcrs3CompAudit>>();
    static DateTime _dtLastClearCache = DateTime.UtcNow;

    internal static void Clear(string compCode)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(compCode))
          _ht.Remove(compCode);
      }
    }

    public static Dcrs3CompAudit Get(ISql sqlMain, string compCode, DateTime t)
    {
      var acdCache = GetAllData(sqlMain, compCode);

      if (acdCache == null || acdCache.Count == 0)
        return null;

      // The list is ordered by t descending, so the first row with T <= t is the latest change at
      // or before t. Rows at 10:00, 08:00 and 06:00 with t = 09:00 pick 08:00. If that row is a
      // delete, nothing was in effect.
      var item = acdCache.Where(x => x.T <= t).FirstOrDefault();
      if (item == null || item.Dml == EDml.delete)
        return null;

      return item;
    }

    private static List<Dcrs3CompAudit> GetAllData(ISql sqlMain, string compCode)
    {
      lock (_ht)
      {
        var key = compCode;
        if (_ht.ContainsKey(key))
        {
          var acd = _ht[key];
          var clearCacheIfOlderThan = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
          // The global clear is checked only on a hit, and a miss loads without looking at the
          // clock.
          if (_dtLastClearCache < clearCacheIfOlderThan)
          {
            _ht.Clear();
            _dtLastClearCache = DateTime.UtcNow;
          }
          else
            return acd;
        }

        var where = string.Format("comp_code={0} ORDER BY t DESC", sqlMain.Esc(compCode));
        var list = Dcrs3CompAudit.SelectList(sqlMain, where);

        // Empty or null results are not stored and are queried again next time.
        if (list != null && list.Count > 0)
          _ht.Add(key, list);

        return list;
      }
    }
  }
}
