/*
 * Caches the Dcrs3Level rows of each profile, ordered by level, keeping each list for
 * MaxDcrs3CacheAge from when it was loaded. Get checks the age, queries and inserts under one
 * lock. ClearProfile removes one profile so its next Get reloads it, and Clear removes every
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
  public class Dcrs3LevelCache
  {
    public class CacheItem
    {
      public DateTime Created { get; private set; }
      public int ProfileId { get; private set; }
      public List<Dcrs3Level> Items { get; private set; }
      public TimeSpan Age
      {
        get
        {
          return DateTime.UtcNow - Created;
        }
      }

      internal CacheItem(int profileId, List<Dcrs3Level> items)
      {
        ProfileId = profileId;
        Created = DateTime.UtcNow;
        Items = items;
      }

      public override string ToString()
      {
        return String.Format("[Dcrs3LevelCache created='{0}' profileId='{1}' age='{2}' items='{3}' ]",
          Created.MyDt(), ProfileId, Age.MyTime(), Items.Count());
      }
    }

    static readonly Dictionary<int, CacheItem> _ht = new Dictionary<int, CacheItem>();

    public static List<Dcrs3Level> Get(ISql sqlMain, int profileId)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(profileId))
        {
          var ci = _ht[profileId];
          // An expired list is removed and control falls through to the reload, so Add below never
          // meets an existing key.
          if (ci.Age > CacheSettings.MaxDcrs3CacheAge)
            _ht.Remove(profileId);
          else
            return ci.Items;
        }

        var li = Get_Db(sqlMain, profileId);
        // The list from SelectList is stored exactly as returned, so an empty result is cached
        // until it expires.
        _ht.Add(profileId, new CacheItem(profileId, li));
        return li;
      }
    }

    private static List<Dcrs3Level> Get_Db(ISql sqlMain, int profileId)
    {
      // profileId is an int and is joined into the clause directly. Ordering by level returns the
      // levels in ascending order.
      var where = "profile_id = " + profileId + " ORDER BY level";
      return Dcrs3Level.SelectList(sqlMain, where);
    }

    internal static void ClearProfile(int profileId)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(profileId))
          _ht.Remove(profileId);
      }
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
