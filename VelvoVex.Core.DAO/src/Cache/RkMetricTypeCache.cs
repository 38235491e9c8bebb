/*
 * Caches RkMetricType rows by type id, using MaxRkMetricTypeCacheAge rather than the risk cache
 * age. The whole table is emptied once that age has passed since the last clear, and absent types
 * are not cached.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache; 

public static class RkMetricTypeCache {
  public static RkMetricType? Get(ISql sqlMain, int typeId) {
    lock (_ht) {
      DateTime dtLimit = DateTime.UtcNow - CacheSettings.MaxRkMetricTypeCacheAge;
      if (_dtLastClearCache < dtLimit) {
        _ht.Clear();
        _dtLastClearCache = DateTime.UtcNow;
      }

      if (_ht.ContainsKey(typeId)) {
        return _ht[typeId];
      }

      RkMetricType? rec = RkMetricType.Select(sqlMain, typeId);
      if (rec == null) return null;

      _ht.Add(typeId, rec);
      return rec;
    }
  }

  private static readonly Dictionary<int, RkMetricType> _ht = new();
  private static DateTime _dtLastClearCache = DateTime.MinValue;
}
