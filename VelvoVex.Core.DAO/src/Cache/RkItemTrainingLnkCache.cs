/*
 * Keeps, per profile, an in-memory list of item-to-training-course link audit rows read in audit_t
 * order, and answers which links were in force at a given moment. GetTemporalAt calls Get, which
 * returns the cached list under a lock until the entry reaches the risk cache age. After that it
 * rereads the rows and overwrites the same record in place. The rows are then grouped by metric
 * item and course, and the last row at or before t is kept for each pair.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache;

public static class RkItemTrainingLnkCache {
  public static List<RkItemTrainingLnkAudit> GetTemporalAt(ISql sqlPar, int profileId, DateTime t) {
    List<RkItemTrainingLnkAudit> ret = new List<RkItemTrainingLnkAudit>();
    IEnumerable<RkItemTrainingLnkAudit> l1 = Get(sqlPar, profileId);
    foreach (IGrouping<string, RkItemTrainingLnkAudit> grp in l1.GroupBy(x => x.MetricItemId.ToString() + "_" + x.TrainingCourseId.ToString())) {
      // This relies on Get returning rows in audit_t order, so LastOrDefault picks the latest row
      // at or before t. For example, with an insert at T1 and a delete at T2, a t between them
      // returns the insert, a t from T2 on drops the pair, and a t before T1 gives null.
      RkItemTrainingLnkAudit? rec = grp.Where(x => t >= x.AuditT).LastOrDefault();
      if (rec == null) continue;
      if (rec.AuditDml == RkItemTrainingLnkAudit.EAuditDml.delete) continue;
      ret.Add(rec);
    }
    return ret;
  }

  public static List<RkItemTrainingLnkAudit> Get(ISql sqlPar, int profileId) {
    lock (_ht) {
      CacheRec? rec = null;
      if (_ht.ContainsKey(profileId)) {
        rec = _ht[profileId];
        if (rec.Age < CacheSettings.MaxRiskCacheAge) {
          // Callers receive the same List instance that the cache holds.
          return rec.Data;
        }
      }
      List<RkItemTrainingLnkAudit> data = Get_int();
      if (rec == null) {
        rec = new CacheRec(profileId, data);
        _ht.Add(profileId, rec);
      }
      else {
        rec.Data = data;
        rec.DtRead = DateTime.UtcNow;
      }
      return rec.Data;
    }

    // This local function captures sqlPar and profileId and runs while the lock is held, so
    // callers for any profile wait for the database read.
    List<RkItemTrainingLnkAudit> Get_int() {
      string sqlWhere = "profile_id = " + profileId.ToString() + " ORDER BY audit_t";  
      return RkItemTrainingLnkAudit.SelectList(sqlPar, sqlWhere);
    }
  }

  private static readonly Dictionary<int, CacheRec> _ht = new();

  private class CacheRec {
    public List<RkItemTrainingLnkAudit> Data { get; set; }
    public int ProfileId { get; private set; }
    public DateTime DtRead { get; set; }
    public TimeSpan Age => DateTime.UtcNow - DtRead;

    public CacheRec(int profileId, List<RkItemTrainingLnkAudit> data) {
      ProfileId = profileId;
      Data = data;
      DtRead = DateTime.UtcNow;
    }

    public override string ToString() {
      return string.Format("[CacheRec profile='{0}' data.Count='{1}']", ProfileId, Data.Count);
    }
  }
}
