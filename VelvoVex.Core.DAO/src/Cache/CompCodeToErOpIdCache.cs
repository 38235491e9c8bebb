/*
 * Maps a company code to the op_id_rt values stored for it in er_operator_settings, caching each
 * list for CacheSettings.MaxErCompSettingsAge. Get holds the dictionary lock while it checks the
 * age, queries and inserts. Concurrent callers for a missing or expired code therefore wait
 * instead of each running the query. Clear empties every company at once.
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
  public static class CompCodeToErOpIdCache
  {
    /// <summary>
    /// Stores the list with its UTC creation time, and Age is computed from that time on each read.
    /// </summary>
    public class CacheItem
    {
      public DateTime Created { get; private set; }
      public List<int> OpIdItems { get; private set; }
      public TimeSpan Age
      {
        get
        {
          return DateTime.UtcNow - Created;
        }
      }

      internal CacheItem(List<int> item)
      {
        Created = DateTime.UtcNow;
        OpIdItems = item;
      }

      public override string ToString()
      {
        return String.Format("[Dcrs3LevelCache created='{0}' age='{1}' opId.Count='{2}' ]",
          Created.MyDt(), Age.MyTime(), OpIdItems.Count);
      }
    }

    static readonly Dictionary<string, CacheItem> _ht = new Dictionary<string, CacheItem>();

    public static List<int> Get(ISql sqlMain, string compCode)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(compCode))
        {
          var ci = _ht[compCode];
          // Once Age passes the limit the entry is removed and control reaches the reload below.
          if (ci.Age > CacheSettings.MaxErCompSettingsAge)
            _ht.Remove(compCode);
          else
            return ci.OpIdItems;
        }

        var li = Get_Db(sqlMain, compCode);
        _ht.Add(compCode, new CacheItem(li));
        // The list that was stored is the one returned, so a caller that changes it also changes
        // the cached entry.
        return li;
      }
    }

    private static List<int> Get_Db(ISql sqlMain, string compCode)
    {
      // The company code goes through sqlMain.Esc before it is joined into the statement.
      var sel = "SELECT op_id_rt FROM er_operator_settings WHERE comp_code = " + sqlMain.Esc(compCode);

      var li = new List<int>();

      using (var reader = sqlMain.Exec(sel))
      {
        // Each row adds its first column as an int. No rows gives an empty list, which is cached
        // like any other result.
        while (reader.Read())
          li.Add(reader.GetInt32(0));
      }

      return li;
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
