/*
 * Answers whether a company has the boolean registry key tg/php/gfp_enabled set, caching the
 * answer per company code for CacheSettings.MaxCompanyCacheAge. Values are read through
 * CompReg.Get_b. Clear empties this dictionary and also calls CompReg.Clear, both under this
 * cache's lock.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Core.DAO.BusinessIntelligence;

namespace VelvoVex.Core.DAO.Cache
{
  public static class CompanyUsesGFPCache
  {
    public class CacheItem
    {
      public DateTime Created { get; private set; }
      public string CompCode { get; private set; }
      public TimeSpan Age
      {
        get
        {
          return DateTime.UtcNow - Created;
        }
      }

      public bool UseGfp { get; private set; }


      internal CacheItem(string compCode, bool useGfp)
      {
        Created = DateTime.UtcNow;
        CompCode = compCode;
        UseGfp = useGfp;
      }

      public override string ToString()
      {
        return String.Format("[CacheItem created='{0}' age='{1}' compCode='{2}' useGfp='{3}' ]",
          Created.MyDt(), Age.MyTime(), CompCode, UseGfp);
      }
    }

    static readonly Dictionary<string, CacheItem> _ht = new Dictionary<string, CacheItem>();

    /// <summary>
    /// The registry key read for every company. Each cached flag reflects this one setting.
    /// </summary>
    private const string CompRegKey = "tg/php/gfp_enabled";

    public static bool Get(ISql sqlMain, string compCode)
    {
      lock (_ht)
      {
        CacheItem c = null;
        if (_ht.ContainsKey(compCode))
          c = _ht[compCode];

        // An entry is used only while it is strictly younger than the limit. Otherwise the value
        // is reread and overwrites the old item in place, which is why the store below checks
        // whether the key already exists.
        if (c != null && c.Age < CacheSettings.MaxCompanyCacheAge)
          return c.UseGfp;


        c = Get_Db(sqlMain, compCode);
        if (_ht.ContainsKey(compCode))
          _ht[compCode] = c;
        else
          _ht.Add(compCode, c);

        return c.UseGfp;
      }
    }

    private static CacheItem Get_Db(ISql sqlMain, string compCode)
    {
      var useGfp = CompReg.Get_b(sqlMain, compCode, CompRegKey);
      var c = new CacheItem(compCode, useGfp);

      return c;
    }

    public static void Clear()
    {
      lock (_ht)
      {
        _ht.Clear();
        CompReg.Clear();
      }
    }
  }
}
