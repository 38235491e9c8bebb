/*
 * Caches RkMetricItem rows by id and empties the whole table once the last clear is older than the
 * risk cache age.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache;

public static class RkMetricItemCache {
  public static RkMetricItem? Get(ISql sqlMain, int metricItemId) {
    lock (_ht) {
      DateTime dtLimit = DateTime.UtcNow - CacheSettings.MaxRiskCacheAge;
      if (_dtLastClearCache < dtLimit) {
        _ht.Clear();
        _dtLastClearCache = DateTime.UtcNow;
      }

      if (_ht.ContainsKey(metricItemId)) {
        return _ht[metricItemId];
      }

      RkMetricItem? rec = RkMetricItem.Select(sqlMain, metricItemId);
      // Ids with no row are not stored, so repeated misses query the database each time.
      if (rec == null) return null;

      _ht.Add(metricItemId, rec);
      return rec;
    }
  }

  private static Dictionary<int, RkMetricItem> _ht = new();
  private static DateTime _dtLastClearCache = DateTime.MinValue;
}
