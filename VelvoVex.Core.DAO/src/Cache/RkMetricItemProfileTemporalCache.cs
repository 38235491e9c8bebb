/*
 * Holds, per profile, the full audit history of metric item profile rows ordered by t, and answers
 * filtered and point-in-time questions over it. Get loads or refreshes the history under a lock.
 * Get_ByType narrows the history to the items of a metric type, and Get_ByItem narrows it to one
 * item. The GetTemporalAt variants then keep the newest non-deleted row at or before a given
 * moment. The item id sets for each type come from a second dictionary that is emptied wholesale
 * every two hours.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache;

public static class RkMetricItemProfileTemporalCache {
  public static void Clear() {
    lock (_ht) {
      _ht.Clear();
    }
  }

  public static IEnumerable<RkMetricItemProfileAudit> Get_ByType(ISql sqlMain, int profileId, int typeId) {
    IEnumerable<RkMetricItemProfileAudit> all = Get(sqlMain, profileId);
    // Filtering by type costs one rk_metric_item query per type per two-hour window.
    HashSet<int> htItemId = GetItemIdFromType(sqlMain, typeId);
    // The Where is deferred, so it runs when the caller enumerates, over the cached Items and the
    // shared HashSet.
    return all.Where(x => htItemId.Contains(x.MetricItemId));
  }

  public static IEnumerable<RkMetricItemProfileAudit> Get_ByItem(ISql sqlMain, int profileId, int itemId) {
    IEnumerable<RkMetricItemProfileAudit> all = Get(sqlMain, profileId);
    return all.Where(x => x.MetricItemId == itemId);
  }

  public static IEnumerable<RkMetricItemProfileAudit> Get(ISql sqlMain, int profileId) {
    lock (_ht) {
      CacheItem? ci = null;
      if (_ht.ContainsKey(profileId)) {
        ci = _ht[profileId];
      }
      // Once the entry is older than the risk cache age, the whole history for the profile is
      // reread and the entry is replaced.
      if (ci != null && ci.Age < CacheSettings.MaxRiskCacheAge) {
        return ci.Items;
      }
      ci = Get_Db(sqlMain, profileId);
      if (_ht.ContainsKey(profileId)) {
        _ht[profileId] = ci;
      }
      else {
        _ht.Add(profileId, ci);
      }
      return ci.Items;
    }
  }

  private static CacheItem Get_Db(ISql sqlMain, int profileId) {
    List<RkMetricItemProfileAudit> lst = RkMetricItemProfileAudit.SelectList(sqlMain, "profile_id = " + profileId.ToString() + " ORDER BY t");
    return new CacheItem(profileId, lst);
  }

  public static IEnumerable<RkMetricItemProfileAudit> GetTemporalAt(ISql sqlMain, int profileId, DateTime t) {
    IEnumerable<RkMetricItemProfileAudit> allItems = Get(sqlMain, profileId);
    return TemporalGroupByItem(allItems, t);
  }

  public static IEnumerable<RkMetricItemProfileAudit> GetTemporalAt_ByType(ISql sqlMain, int profileId, DateTime t, int typeId) {
    IEnumerable<RkMetricItemProfileAudit> allItems = Get_ByType(sqlMain, profileId, typeId);
    return TemporalGroupByItem(allItems, t);
  }

  public static RkMetricItemProfileAudit? GetTemporalAt_ByItem(ISql sqlMain, int profileId, DateTime t, int itemId) {
    IEnumerable<RkMetricItemProfileAudit> oneItem = Get_ByItem(sqlMain, profileId, itemId);
    return Temporal_ByItem(oneItem, t);
  }

  private static IEnumerable<RkMetricItemProfileAudit> TemporalGroupByItem(IEnumerable<RkMetricItemProfileAudit> allItems, DateTime t) {
    List<RkMetricItemProfileAudit> ret = new List<RkMetricItemProfileAudit>();
    foreach (IGrouping<int, RkMetricItemProfileAudit> grpItem in allItems.GroupBy(x => x.MetricItemId)) {
      // For example, one item has an insert at T1, an update at T2 and a delete at T3. A t between
      // T2 and T3 returns the T2 row, a t from T3 on drops the item, and a t before T1 returns
      // nothing for it.
      RkMetricItemProfileAudit? tempItem = grpItem.OrderByDescending(x => x.T).Where(x => x.T <= t).FirstOrDefault();
      if (tempItem == null) continue;
      if (tempItem.Dml == RkMetricItemProfileAudit.EDml.delete) continue;
      ret.Add(tempItem);
    }
    return ret;
  }

  private static RkMetricItemProfileAudit? Temporal_ByItem(IEnumerable<RkMetricItemProfileAudit> oneItem, DateTime t) {
    RkMetricItemProfileAudit? temporalItem = oneItem.OrderByDescending(x => x.T).Where(x => x.T <= t).FirstOrDefault();
    // This applies the same rule to a single item. A deleted item and one that does not exist yet
    // both give null.
    if (temporalItem != null && temporalItem.Dml != RkMetricItemProfileAudit.EDml.delete)
        return temporalItem;
    return null;
  }

  private static HashSet<int> GetItemIdFromType(ISql sqlMain, int typeId) {
    lock (_htType2Items) {
      // clear cache - wholesale - at most every 2 hours
      if ((DateTime.UtcNow - _dtLastType2ItemRead).TotalHours > 2) {
        _dtLastType2ItemRead = DateTime.UtcNow;
        _htType2Items.Clear();
      }
      // is it there 
      if (_htType2Items.ContainsKey(typeId)) {
        return _htType2Items[typeId];
      }
      // db read
      HashSet<int> ht = GetItemIdFromType_Db(sqlMain, typeId);
      _htType2Items.Add(typeId, ht);
      return ht;
    }
  }

  private static HashSet<int> GetItemIdFromType_Db(ISql sqlMain, int typeId) {
    HashSet<int> ht = new HashSet<int>();
    string sql = "SELECT id FROM rk_metric_item WHERE metric_type = " + typeId.ToString();
    using (IRtMySqlDataReader rdr = sqlMain.Exec(sql)) {
      while (rdr.Read()) {
        // Only column 0, the id, is read from each row.
        ht.Add(rdr.GetInt32(0));
      }
    }
    return ht;
  }

  private static readonly Dictionary<int, CacheItem> _ht = new Dictionary<int, CacheItem>();
  /// <summary>
  /// The sets in this dictionary are handed to Get_ByType callers without copying.
  /// </summary>
  private static readonly Dictionary<int, HashSet<int>> _htType2Items = new Dictionary<int, HashSet<int>>();
  private static DateTime _dtLastType2ItemRead = DateTime.MinValue;

  private class CacheItem {
    public DateTime Created { get; private set; }
    public int ProfileId { get; private set;  }
    public TimeSpan Age => DateTime.UtcNow - Created;
    public IEnumerable<RkMetricItemProfileAudit> Items { get; private set; }

    internal CacheItem(int profileId, IEnumerable<RkMetricItemProfileAudit> items) {
      Created = DateTime.UtcNow;
      ProfileId = profileId;
      Items = items;
    }

    public override string ToString() {
      return string.Format("[CacheItem created='{0}' age='{1}' compCode='{2}' items='{3}' ]", Created.MyDt(), Age.MyTime(), ProfileId, Items.Count());
    }
  }
} //cls
