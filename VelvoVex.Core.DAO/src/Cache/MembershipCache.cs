/*
 * Caches one Membership per company code and service code under the key compCode-serviceCode,
 * guarded by a lock on the dictionary. It rereads the record once the entry is older than
 * CacheSettings.MaxMembershipCacheAge. Clear(compCode) drops every service entry of one company.
 */
namespace VelvoVex.Core.DAO.Cache;

using System;
using System.Collections.Generic;
using System.Linq;
using Objects;
using Data.DataClients.Interface;

public static class MembershipCache
{
  public static void Clear(string compCode)
  {
    lock (_ht)
    {
      // Matching on compCode plus the dash keeps clearing "AB" from removing entries of "ABC",
      // whose keys start with "ABC-".
      var keys = _ht.Keys.Where(x => x.StartsWith(compCode + "-")).ToList();
      foreach (var x in keys)
      {
        _ht.Remove(x);
      }
    }
  }

  private static readonly Dictionary<string, CacheData> _ht = new();

  private class CacheData
  {
    public string Key { get; }

    public Membership? Data { get; }

    public DateTime ReadTime { get; }

    public CacheData(string key, Membership? data)
    {
      Key = key;
      Data = data;
      ReadTime = DateTime.UtcNow;
    }

    public override string ToString()
    {
      return $"[CacheData key='{Key}' data='{Data}' readTime='{ReadTime.MyDt()}']";
    }
  }

  public static Membership? Get(ISql sqlMain, string compCode, string serviceCode, bool cacheNullRecord = false)
  {
    lock (_ht)
    {
      var key = compCode + "-" + serviceCode;

      if (_ht.ContainsKey(key))
      {
        var value = _ht[key];
        if (DateTime.UtcNow - value.ReadTime > CacheSettings.MaxMembershipCacheAge)
        {
          _ht.Remove(key);
        }
        else
        {
          return value.Data;
        }
      }

      var newData = Get_Db(sqlMain, compCode, serviceCode, key);
      // A missing membership is cached only when cacheNullRecord is set. The cached null is then
      // returned on each hit until it expires, without a database read.
      if (newData.Data != null || cacheNullRecord)
      {
        _ht.Add(key, newData);
      }
      return newData.Data;
    }
  }

  private static CacheData Get_Db(ISql sqlMain, string compCode, string serviceCode, string key)
  {
    return new CacheData(key, Membership.Select(sqlMain, compCode, serviceCode));
  }
}
