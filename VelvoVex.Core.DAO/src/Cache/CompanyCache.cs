/*
 * Caches Company rows by company code for CacheSettings.MaxCompanyCacheAge and counts hits on each
 * cached entry. Get takes an open connection or null; with null it opens the main connection
 * itself, but only when the row must be loaded. A lookup that finds no company returns null and
 * stores nothing, so every later call for that code queries again. Clear(compCode) drops one entry
 * and Clear() drops all, both under the same lock as Get.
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
  /// <summary>
  /// Inside CompanyCache, the name CompanyCacheItem resolves to the nested class, which records
  /// Created in UTC; this class records local time.
  /// </summary>
  public class CompanyCacheItem
  {
    public DateTime Created { get; private set; }
    public int Hits { get; private set; }
    public Company Company { get; private set; }

    internal CompanyCacheItem(Company company)
    {
      Company = company;
      Created = DateTime.Now;
      Hits = 1;
    }

    public void Inc()
    {
      Hits++;
    }

    public override string ToString()
    {
      return String.Format("[CompanyCache created='{0}' hits='{1}' comp='{2}' ]",
       Created.MyDt(), Hits, Company);
    }
  }

  public class CompanyCache
  {
    private static Dictionary<string, CompanyCacheItem> _ht = new Dictionary<string, CompanyCacheItem>();

    /// <summary>
    /// The hit count starts at 1 for the load itself. Get calls Inc under the dictionary lock on
    /// every cache hit.
    /// </summary>
    public class CompanyCacheItem
    {
      public DateTime Created { get; private set; }
      public int Hits { get; private set; }
      public Company Company { get; private set; }

      internal CompanyCacheItem(Company company)
      {
        Company = company;
        Created = DateTime.UtcNow;
        Hits = 1;
      }

      public void Inc()
      {
        Hits++;
      }

      public override string ToString()
      {
        return String.Format("[CompanyCache created='{0}' hits='{1}' comp='{2}' ]",
         Created.MyDt(), Hits, Company);
      }
    }

    internal static void Clear(string compCode)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(compCode))
          _ht.Remove(compCode);
      }
    }

    public static Company Get(string compCode)
    {
      using (var sql = SqlConnections.OpenMain())
        return Get(null, compCode);
    }

    public static Company Get(ISql sqlMain, string compCode)
    {
      lock (_ht)
      {
        // Uses a cutoff instead of an age, and an entry created before the cutoff is stale. With a
        // 10-minute limit at 12:00, an entry created at 11:49 is removed and reloaded.
        DateTime cacheCreatedMin = DateTime.UtcNow - CacheSettings.MaxCompanyCacheAge;

        if (_ht.ContainsKey(compCode))
        {
          var ci = _ht[compCode];
          if (cacheCreatedMin > ci.Created)
            _ht.Remove(compCode);
          else
          {
            ci.Inc();

            return ci.Company;
          }
        }

        Company comp;

        // When no connection is passed in, one is opened just for the select and disposed straight
        // after, all while the lock is held.
        if (sqlMain == null)
        {
          using (sqlMain = SqlConnections.OpenMain())
          {
            comp = Company.Select(sqlMain, compCode);
          }
        }
        else
          comp = Company.Select(sqlMain, compCode);

        // A missing company is not cached, so nothing can be added under a key that has no row.
        if (comp == null)
          return null;

        _ht.Add(compCode, new CompanyCacheItem(comp));
        return comp;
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
