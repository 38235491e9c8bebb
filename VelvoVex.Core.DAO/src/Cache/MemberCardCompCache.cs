/*
 * Caches one MemberCardComp per company and card type under the key "compCode_cardType", and goes
 * to the database on a miss or once an entry is older than CacheSettings.MaxMemberCardAge. Clear
 * drops every card type of one company. A single lock on the dictionary guards every lookup,
 * removal and database load.
 */
namespace VelvoVex.Core.DAO.Cache;

using System;
using System.Linq;
using System.Collections.Generic;
using Objects;
using Data.DataClients.Interface;

public static class MemberCardCompCache
{
  public static void Clear(string compCode)
  {
    // Clear takes the same lock as Get, so it cannot run in the middle of a reload.
    lock (_ht)
    {
      // The "_" in the prefix keeps company "AB" from clearing the keys of company "ABC".
      var keys = _ht.Keys.Where(x => x.StartsWith(compCode + "_")).ToList();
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

    public MemberCardComp  Data { get; }

    public DateTime ReadTime { get; }

    public CacheData(string key, MemberCardComp data)
    {
      Key = key;
      Data = data;
      ReadTime = DateTime.UtcNow;
    }

    public TimeSpan Age => DateTime.UtcNow - ReadTime;

    public override string ToString()
    {
      return $"[CacheData key='{Key}' data='{Data}' readTime='{ReadTime.MyDt()}']";
    }
  }

  public static MemberCardComp? Get(ISql sqlMain, string compCode, EMemberCardType cardType)
  {
    lock (_ht)
    {
      var key = $"{compCode}_{cardType}";

      if (_ht.ContainsKey(key))
      {
        var value = _ht[key];
        // An expired entry is removed here, so the Add below never meets a duplicate key.
        if (value.Age > CacheSettings.MaxMemberCardAge)
        {
          _ht.Remove(key);
        }
        else
        {
          return value.Data;
        }
      }

      // A null from the database is stored and returned like any other value until the entry is
      // older than MaxMemberCardAge.
      var newData = new CacheData(key, Get_Db(sqlMain, compCode, cardType)!);
      // The database read runs while the lock is held, so other callers wait on it.
      _ht.Add(key, newData);

      return newData.Data;
    }
  }

  private static MemberCardComp? Get_Db(ISql sqlMain, string compCode, EMemberCardType cardType)
  {
    return MemberCardComp.Select(sqlMain, compCode, cardType);
  }
}
