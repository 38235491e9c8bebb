/*
 * Caches the RkMetricItemProfile for each profile and item pair. Each entry expires on its own
 * after the risk cache age and is then reread on the next request.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache;

public static class RkMetricItemProfileCache {
  public static RkMetricItemProfile? Get(ISql sqlMain, int profileId, int itemId) {
    lock (_ht) {
      // Both ids are packed into one long, with the profile in the high 32 bits. For example,
      // profile 2 and item 7 give 2·2^32 + 7 = 8589934599.
      long key = ((long)profileId << 32) + itemId;
      CacheData? rec;
      if (_ht.ContainsKey(key)) {
        rec = _ht[key];
        if (DateTime.UtcNow - rec.ReadTime > CacheSettings.MaxRiskCacheAge) { _ht.Remove(key); }
        else { return rec.Data; }
      }
      rec = Get_Db(sqlMain, profileId, itemId, key);
      _ht.Add(key, rec);
      return rec.Data;
    }
  }

  private static CacheData Get_Db(ISql sqlMain, int profileId, int itemId, long key) {
    RkMetricItemProfile? data = RkMetricItemProfile.Select(sqlMain, profileId, itemId);
    // A null result is still wrapped and cached, so a missing row is not queried again until its
    // entry expires.
    return new CacheData(key, data);
  }

  private static readonly Dictionary<long, CacheData> _ht = new Dictionary<long, CacheData>();

  private class CacheData {
    public long Key { get; private set; }
    public RkMetricItemProfile? Data { get; private set; }
    public DateTime ReadTime { get; private set; }

    public CacheData(long key, RkMetricItemProfile? data) {
      Key = key;
      Data = data;
      ReadTime = DateTime.UtcNow; 
    }

    public override string ToString() {
      return string.Format("[RkMetricItemProfileCache key='{0}' data='{1}' readTime='{2}']", Key, Data, ReadTime.MyDt());
    }
  }
}
