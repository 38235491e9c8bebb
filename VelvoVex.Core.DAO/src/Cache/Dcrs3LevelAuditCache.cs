/*
 * Caches single Dcrs3LevelAudit rows by id, each for MaxDcrs3CacheAge from its own load time. Get
 * holds the lock while it checks, loads and inserts. An id with no row makes Get_Db throw, so
 * nothing is stored and the exception reaches the caller. Clear empties the whole cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
  public class Dcrs3LevelAuditCache
  {
    public class CacheItem
    {
      public DateTime Created { get; private set; }
      public Dcrs3LevelAudit Item { get; private set; }
      public TimeSpan Age
      {
        get
        {
          return DateTime.UtcNow - Created;
        }
      }

      internal CacheItem(Dcrs3LevelAudit item)
      {
        Created = DateTime.UtcNow;
        Item = item;
      }

      public override string ToString()
      {
        return String.Format("[Dcrs3LevelCache created='{0}' age='{1}' item='{2}' ]",
          Created.MyDt(), Age.MyTime(), Item);
      }
    }

    static readonly Dictionary<int, CacheItem> _ht = new Dictionary<int, CacheItem>();

    public static Dcrs3LevelAudit Get(ISql sqlMain, int levelAuditId)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(levelAuditId))
        {
          var ci = _ht[levelAuditId];
          // Age is counted per entry from its own load, unlike the temporal caches, which share
          // one clear time.
          if (ci.Age > CacheSettings.MaxDcrs3CacheAge)
            _ht.Remove(levelAuditId);
          else
            return ci.Item;
        }

        var item = Get_Db(sqlMain, levelAuditId);
        _ht.Add(levelAuditId, new CacheItem(item));
        return item;
      }
    }

    private static Dcrs3LevelAudit Get_Db(ISql sqlMain, int id)
    {
      var rItem = Dcrs3LevelAudit.Select(sqlMain, id);
      // Throwing here means Get never stores or returns null for an id.
      if (rItem == null)
        throw new Exception(string.Format("No such dcrs3_level_audit WHERE id='{0}'", id));

      return rItem;
    }

    public static void Clear()
    {
      lock (_ht)
      {
        _ht.Clear();
      }
    }
  }
}
