/*
 * Caches arrays of RkManualInfEnum rows, keyed by the manualInfCode string. Each entry is kept
 * until it is older than the risk cache age. The check and the load happen under one lock, so a
 * miss blocks other callers until the read finishes.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache;

public static class RkManualInfEnumCache {

  public static RkManualInfEnum[] Get(ISql sqlMain, string manualInfCode) {
    lock (_ht) {
      CacheItem? rec;
      if (_ht.ContainsKey(manualInfCode)) {
        rec = _ht[manualInfCode];
        // An expired entry is removed first, so the Add below cannot meet a duplicate key.
        if (DateTime.UtcNow - rec.ReadTime > CacheSettings.MaxRiskCacheAge) { _ht.Remove(manualInfCode); }
        else { return rec.Data; }
      }
      rec = Get_Db(sqlMain, manualInfCode);
      _ht.Add(manualInfCode, rec);
      return rec.Data;
    }
  }

  private static CacheItem Get_Db(ISql sqlMain, string manualInfCode) {
    // The code is passed through sqlMain.Esc before it goes into the WHERE text.
    string where = "manual_inf_code = " + sqlMain.Esc(manualInfCode);
    // ToArray materialises the query result, so the cached value is a fixed array.
    RkManualInfEnum[] data = RkManualInfEnum.SelectList(sqlMain, where).ToArray();
    return new CacheItem(manualInfCode, data);
  }

  private static readonly Dictionary<string, CacheItem> _ht = new Dictionary<string, CacheItem>();

  private class CacheItem {
    public string MannualInfCode { get; private set; }
    public RkManualInfEnum[] Data { get; private set; }
    public DateTime ReadTime { get; private set; }

    public CacheItem(string manualInfCode, RkManualInfEnum[] data) {
      MannualInfCode = manualInfCode;
      Data = data;
      ReadTime = DateTime.UtcNow;
    }

    public override string ToString() {
      return string.Format("[RkManualInfEnumCache manualInfCode='{0}' data.Count='{1}' readTime='{2}']", MannualInfCode, Data.Length, ReadTime.MyDt());
    }
  }
}
