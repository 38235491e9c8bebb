/*
 * Caches, per profile, the training link audit rows and offers a Clear that empties the whole
 * cache. GetTemporalAt loads rows through Get_All, which returns the cached rows while they are
 * younger than the risk cache age. Otherwise Get_All reads the rows from the database and replaces
 * the dictionary entry. TemporalGroupByItemCourse then keeps, for each item and course pair, the
 * newest row at or before t, unless that row records a delete.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache;

public static class RkItemTrainingLnkTemporalCache {
  public static void Clear() {
    lock (_ht) {
      _ht.Clear();
    }
  }

  public static IEnumerable<RkItemTrainingLnkAudit> GetTemporalAt(ISql sqlPar, int profileId, DateTime t) {
    IEnumerable<RkItemTrainingLnkAudit> all = Get_All(sqlPar, profileId);
    return TemporalGroupByItemCourse(all, t);
  }

  private static IEnumerable<RkItemTrainingLnkAudit> TemporalGroupByItemCourse(IEnumerable<RkItemTrainingLnkAudit> allItems, DateTime t) {
    List<RkItemTrainingLnkAudit> ret = new List<RkItemTrainingLnkAudit>();
    foreach (IGrouping<string, RkItemTrainingLnkAudit> grpItem in allItems.GroupBy(x => ItemCourseKey(x))) {
      // Each group is sorted here, so the result does not depend on the query order. Because
      // OrderByDescending is stable, rows with equal AuditT keep their input order.
      RkItemTrainingLnkAudit? tempItem = grpItem.OrderByDescending(x => x.AuditT).Where(x => x.AuditT <= t).FirstOrDefault();
      if (tempItem == null) continue;
      if (tempItem.AuditDml == RkItemTrainingLnkAudit.EAuditDml.delete) continue;
      ret.Add(tempItem);
    }
    return ret;
  }

  /// <summary>
  /// This is an extension method. The underscore keeps item 1 with course 23 ("1_23") apart from
  /// item 12 with course 3 ("12_3").
  /// </summary>
  public static string ItemCourseKey(this RkItemTrainingLnkAudit item) {
    return item.MetricItemId.ToString() + "_" + item.TrainingCourseId.ToString();
  }

  public static IEnumerable<RkItemTrainingLnkAudit> Get_All(ISql sqlPar, int profileId) {
    lock (_ht) {
      CacheItem? ci = null;
      if (_ht.ContainsKey(profileId)) {
        ci = _ht[profileId];
      }
      // A stale entry is rebuilt whole rather than patched, and the new CacheItem resets Created.
      if (ci != null && ci.Age < CacheSettings.MaxRiskCacheAge) {
        return ci.Items;
      }
      ci = Get_Db(sqlPar, profileId);
      if (_ht.ContainsKey(profileId)) {
        _ht[profileId] = ci;
      }
      else {
        _ht.Add(profileId, ci);
      }
      return ci.Items;
    }
  }

  private static CacheItem Get_Db(ISql sqlPar, int profileId) {
    List<RkItemTrainingLnkAudit> list = RkItemTrainingLnkAudit.SelectList(sqlPar, "profile_id = " + profileId.ToString() + " ORDER BY audit_t");
    return new CacheItem(profileId, list);
  }

  private static readonly Dictionary<int, CacheItem> _ht = new Dictionary<int, CacheItem>();

  private class CacheItem {
    public DateTime Created { get; private set; }
    public int ProfileId { get; private set;  }
    public TimeSpan Age => DateTime.UtcNow - Created;
    public IEnumerable<RkItemTrainingLnkAudit> Items { get; private set; }

    internal CacheItem(int profileId, IEnumerable<RkItemTrainingLnkAudit> items) {
      Created = DateTime.UtcNow;
      ProfileId = profileId;
      Items = items;
    }

    public override string ToString() {
      return string.Format("[CacheItem created='{0}' age='{1}' compCode='{2}' items='{3}' ]", Created.MyDt(), Age.MyTime(), ProfileId, Items.Count());
    }
  }
} //cls
