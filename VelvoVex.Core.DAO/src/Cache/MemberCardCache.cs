/*
 * Caches, per member and card type, the list of MemberCard rows read from the database, under a
 * key of the form memCode_cardType and guarded by a lock on the dictionary. An entry older than
 * CacheSettings.MaxMemberCardAge is replaced by a fresh read on the next Get.
 */
namespace VelvoVex.Core.DAO.Cache;

using System;
using System.Collections.Generic;
using System.Linq;
using Objects;
using Data.DataClients.Interface;

public static class MemberCardCache
{
  public static void Clear(int memCode)
  {
    lock (_ht)
    {
      // The trailing underscore keeps prefixes apart: clearing 42 removes keys starting "42_" but
      // not those of member 420, which start "420_".
      var keys = _ht.Keys.Where(x => x.StartsWith(memCode + "_")).ToList();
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

    public List<MemberCard> Data { get; }

    public DateTime ReadTime { get; }

    public CacheData(string key, List<MemberCard> data)
    {
      Key = key;
      Data = data;
      ReadTime = DateTime.UtcNow;
    }

    public TimeSpan Age => DateTime.UtcNow - ReadTime;

    public override string ToString()
    {
      return $"[CacheData key='{Key}' data='{Data.Count}' readTime='{ReadTime.MyDt()}']";
    }
  }

  public static List<MemberCard>? Get(ISql sqlMain, int memCode, EMemberCardType cardType)
  {
    lock (_ht)
    {
      var key = $"{memCode}_{cardType}";

      if (_ht.ContainsKey(key))
      {
        var value = _ht[key];
        if (value.Age > CacheSettings.MaxMemberCardAge)
        {
          _ht.Remove(key);
        }
        else
        {
          return value.Data;
        }
      }

      // The list is stored even when it is empty. The same list instance held in the cache is
      // handed to every caller.
      var newData = new CacheData(key, Get_Db(sqlMain, memCode, cardType));
      _ht.Add(key, newData);

      return newData.Data;
    }
  }

  private static List<MemberCard> Get_Db(ISql sqlMain, int memCode, EMemberCardType cardType)
  {
    var where = "mem_code = " + memCode + " AND card_type = '" + cardType + "'";
    return MemberCard.SelectList(sqlMain, where);
  }
}
