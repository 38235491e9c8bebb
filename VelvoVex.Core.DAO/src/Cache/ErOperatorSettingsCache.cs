using System;
using System.Collections.Generic;

using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Core.DAO.BI.Objects;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
  // we cache company settings so that we do not need to read from SQL all the time
  public static class ErOperatorSettingsCache
  {
    /// <summary>
    /// Hits counts cached reads and starts at 1 for the read that created the entry.
    /// </summary>
    private class ErOperatorSettingsCacheItem
    {
      public DateTime Created { get; private set; }
      public ErOperatorSettings Rec { get; private set; }
      public int Hits { get; private set; }

      public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

      internal ErOperatorSettingsCacheItem(ErOperatorSettings rec)
      {
        Rec = rec;
        Created = DateTime.UtcNow;
        Hits = 1;
      }

      internal void Inc()
      {
        Hits++;
      }

      public override string ToString()
      {
        return $"[ErOperatorSettiingsCacheItem created='{Created.MyDt()}' hist='{Hits}' opIdRt='{Rec.OpId}' ]";
      }
    }

    private static Dictionary<int, ErOperatorSettingsCacheItem> _ht = new Dictionary<int, ErOperatorSettingsCacheItem>();

    // get operator settings based on site
    public static List<ErOperatorSettings> Get(ISql sqlMain, string siteCompCode, int? siteNo)
    {
      // Returns null rather than an empty list when the site number or company code is missing.
      if (!siteNo.HasValue)
        return null;

      if (string.IsNullOrEmpty(siteCompCode))
        return null;
      // map siteCompCode + siteNo => operatorId
      List<CompOpId> compOpIdItems = SiteToOperatorIdCache.Get(sqlMain, siteCompCode, (int)siteNo);

      // map siteCompcode/siteNo combos to one or more operatorIds
      List<ErOperatorSettings> lOut = new List<ErOperatorSettings>();
      // Get(opId) returns null for an unknown operator, and that null is added to the output as
      // is.
      compOpIdItems.ForEach(x => lOut.Add(Get(sqlMain, x.OpId)));
      return lOut;
    }

    // get operator settings from opId
    public static ErOperatorSettings Get(ISql sqlMain, int opId)
    {
      // The expiry check and the database read both happen under the lock, so concurrent callers
      // do not read the same operator twice.
      lock (_ht)
      {
        if (_ht.ContainsKey(opId))
        {
          // every once in a while, we read from the database rather than using the cache
          ErOperatorSettingsCacheItem item = _ht[opId];
          if (item.Age > CacheSettings.MaxErCompSettingsAge)
            _ht.Remove(opId);
          else
          {
            _ht[opId].Inc();
            return _ht[opId].Rec;
          }
        }

        // if we get to here then we've read the entry from the database and we want to cache it...
        ErOperatorSettings rec = null;
        rec = ErOperatorSettings.Select(sqlMain, opId);
        // Missing operators are not cached, so each call for an unknown opId reads the database
        // again.
        if (rec == null)
          return rec;

        _ht.Add(opId, new ErOperatorSettingsCacheItem(rec));
        return rec;
      }
    }

    // work out from opId whether the company is live
    public static bool IsCompLive(ISql sqlMain, int opIdRt)
    {
      // get cached operator 
      ErOperatorSettings opSettings = Get(sqlMain, opIdRt);
      if (opSettings == null)
        return false;

      if (!opSettings.Live)
        return false;

      return true;
    }

    public static void Clear()
    {
      lock (_ht)
      {
        _ht.Clear();
      }
    }

    // add a bunch in one go
    public static void Add(List<ErOperatorSettings> operatorSettingsItems)
    {
      lock (_ht)
      {
        // Existing entries are kept and keep their age. For duplicate OpIds in the list, the first
        // one wins.
        operatorSettingsItems.ForEach(x =>
          {
            if (!_ht.ContainsKey(x.OpId))
              _ht.Add(x.OpId, new ErOperatorSettingsCacheItem(x));
          });
      }
    }

    // used by gui to change the weightings
    public static void Set(ErOperatorSettings opSettings)
    {
      // Replaces any entry and restarts its age, so the new settings are served until
      // MaxErCompSettingsAge passes.
      lock (_ht)
      {
        if (_ht.ContainsKey(opSettings.OpId))
        {
          _ht[opSettings.OpId] = new ErOperatorSettingsCacheItem(opSettings);
        }
        else
        {
          _ht.Add(opSettings.OpId, new ErOperatorSettingsCacheItem(opSettings));
        }
      }
    }

    private static void Add(ErOperatorSettings item)
    {
      lock (_ht)
      {
        if (!_ht.ContainsKey(item.OpId))
          _ht.Add(item.OpId, new ErOperatorSettingsCacheItem(item));
      }
    }
  }
}
