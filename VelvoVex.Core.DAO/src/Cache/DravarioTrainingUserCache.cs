/*
 * Caches training-user records in two ways: one record per user id, and the array of records per
 * member code. Each is kept in its own dictionary, and both share a single lock. A lookup returns
 * the cached item while its age is below CacheSettings.MaxMemberCacheAge; otherwise it drops the
 * item, queries the database and stores the fresh result wrapped in a
 * DravarioTrainingUserCacheItem. Null results are not stored, so absent users or members are
 * queried on every call.
 */
using System.Collections.Generic;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Cache;

public class DravarioTrainingUserCache
{
    private static readonly object _lock = new object();
    private static readonly Dictionary<int, DravarioTrainingUserCacheItem> _htByUser = new Dictionary<int, DravarioTrainingUserCacheItem>();
    private static readonly Dictionary<int, DravarioTrainingUserCacheItem> _htByMember = new Dictionary<int, DravarioTrainingUserCacheItem>();

    public static DravarioTrainingUser Get_ByPyramidUser(ISql sqlMain, int userId)
    {
      lock (DravarioTrainingUserCache._lock)
      {
        if (DravarioTrainingUserCache._htByUser.ContainsKey(userId))
        {
          DravarioTrainingUserCacheItem trainingUserCacheItem = DravarioTrainingUserCache._htByUser[userId];
          if (trainingUserCacheItem.Age < CacheSettings.MaxMemberCacheAge)
            return trainingUserCacheItem.Rec[0];
          // The stale item is removed before the reload, so the Add below cannot meet a duplicate
          // key.
          DravarioTrainingUserCache._htByUser.Remove(userId);
        }
        DravarioTrainingUser trainingUserDb = DravarioTrainingUserCache.GetByPyramidUser_Db(sqlMain, userId);
        if (trainingUserDb == null)
          return null;
        DravarioTrainingUserCacheItem trainingUserCacheItem1 = new DravarioTrainingUserCacheItem(trainingUserDb);
        DravarioTrainingUserCache._htByUser.Add(userId, trainingUserCacheItem1);
        return trainingUserCacheItem1.Rec[0];
      }
    }

    private static DravarioTrainingUser GetByPyramidUser_Db(ISql sqlPar, int userId)
    {
      return DravarioTrainingUser.Select(sqlPar, userId);
    }

    public static DravarioTrainingUser[] Get_ByMemberCode(ISql sqlMain, int memCode)
    {
      lock (DravarioTrainingUserCache._lock)
      {
        if (DravarioTrainingUserCache._htByMember.ContainsKey(memCode))
        {
          DravarioTrainingUserCacheItem trainingUserCacheItem = DravarioTrainingUserCache._htByMember[memCode];
          if (trainingUserCacheItem.Age < CacheSettings.MaxMemberCacheAge)
            return trainingUserCacheItem.Rec;
          DravarioTrainingUserCache._htByMember.Remove(memCode);
        }
        DravarioTrainingUser[] byMemberDb = DravarioTrainingUserCache.GetByMember_Db(sqlMain, memCode);
        if (byMemberDb == null)
          return null;
        DravarioTrainingUserCacheItem trainingUserCacheItem1 = new DravarioTrainingUserCacheItem(byMemberDb);
        DravarioTrainingUserCache._htByMember.Add(memCode, trainingUserCacheItem1);
        return trainingUserCacheItem1.Rec;
      }
    }

    private static DravarioTrainingUser[] GetByMember_Db(ISql sqlPar, int memCode)
    {
      List<DravarioTrainingUser> dravarioTrainingUserList = DravarioTrainingUser.SelectList(sqlPar, "mem_code = " + memCode.ToString());
      // An empty list becomes null, so the array constructor of DravarioTrainingUserCacheItem,
      // which reads rec[0], never receives an empty array.
      if (dravarioTrainingUserList == null || dravarioTrainingUserList.Count == 0)
        return null;
      return dravarioTrainingUserList.ToArray();
    }

    /// <summary>
    /// Only the by-user dictionary is emptied; by-member entries stay until they age out.
    /// </summary>
    public static void Flush()
    {
      lock (DravarioTrainingUserCache._lock)
        DravarioTrainingUserCache._htByUser.Clear();
    }
}
