/*
 * Caches RkMetricTypeProfile rows per profile and type under the metric type cache age, emptying
 * the whole table when that age has passed since the last clear.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache; 

public static class RkMetricTypeProfileCache {
  public static RkMetricTypeProfile? Get(ISql sqlMain, int profileId, int typeId) {
    lock (_ht) {
      // For example, profile 3 and type 12 give the key "3-12". Missing rows return null and are
      // not stored.
      string key = profileId.ToString() + "-" + typeId.ToString();

      DateTime dtLimit = DateTime.UtcNow - CacheSettings.MaxRkMetricTypeCacheAge;
      if (_dtLastClearCache < dtLimit) {
        _ht.Clear();
        _dtLastClearCache = DateTime.UtcNow;
      }

      if (_ht.ContainsKey(key)) {
        return _ht[key];
      }

      RkMetricTypeProfile? rec = RkMetricTypeProfile.Select(sqlMain, profileId, typeId);
      if (rec == null) return null;

      _ht.Add(key, rec);
      return rec;
    }
  }

  private static readonly Dictionary<string, RkMetricTypeProfile> _ht = new();
  private static DateTime _dtLastClearCache = DateTime.MinValue;
}
