/*
 * Keeps one CmDriverCurrentStatus per memCode in a process-wide dictionary. It loads the row from
 * the database on a miss and reloads it once the entry is older than
 * CacheSettings.MaxCmDriverCurrentStatusCacheAge. Get and Clear both lock the dictionary, so the
 * age check, the database read and the insert happen as one step per call. Clear drops a single
 * member so the next Get rereads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
  public static class CmDriverCurrentStatusCache
  {
    private static readonly Dictionary<int, CacheData> _ht = new Dictionary<int, CacheData>();
    /// <summary>
    /// Pairs the loaded row with the UTC time it was read, which Get compares against the maximum
    /// age.
    /// </summary>
    private class CacheData
    {
      public int ItemId { get; private set; }
      public CmDriverCurrentStatus Data { get; private set; }
      public DateTime ReadTime { get; private set; }

      public CacheData(int itemId, CmDriverCurrentStatus data)
      {
        ItemId = itemId;
        Data = data;
        ReadTime = DateTime.UtcNow;
      }

      public override string ToString()
      {
        return String.Format("[CmDriverCurrentStatus memCode='{0}' data='{1}' readTime='{2}']",
        ItemId, Data, ReadTime.MyDt());
      }
    }

    public static void Clear(int memCode)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(memCode))
          _ht.Remove(memCode);
      }
    }

    public static CmDriverCurrentStatus Get(ISql sqlMain, int memCode)
    {
      CacheData v;

      lock (_ht)
      {
        if (_ht.ContainsKey(memCode))
        {
          v = _ht[memCode];
          // An expired entry is removed and control falls through to the reload below, so the
          // later Add never meets an existing key.
          if (DateTime.UtcNow - v.ReadTime > CacheSettings.MaxCmDriverCurrentStatusCacheAge)
            _ht.Remove(memCode);
          else
            return v.Data;
        }

        // Whatever the select returns is stored, including null, and is returned until the entry
        // expires.
        v = Get_Db(sqlMain, memCode);
        _ht.Add(memCode, v);
        return v.Data;
      }
    }

    private static CacheData Get_Db(ISql sqlMain, int memCode)
    {
      var cds = CmDriverCurrentStatus.Select(sqlMain, memCode);

      return new CacheData(memCode, cds);
    }
  }
}
