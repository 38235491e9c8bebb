/*
 * Caches, per member and calendar day, whether the is_set flag in tg_employ_map_p holds. Each
 * day's entry expires two hours after it was read. Every public method locks the outer dictionary,
 * and the per-member dictionaries are only touched under that lock. The cache-only Get reports a
 * fresh entry or null; the database Get fills a single day on a miss; and PopulateRange loads a
 * whole range in one query so later lookups hit. Clear drops a member, ClearMember empties its
 * days but keeps the key, and ClearAll drops everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache;

public static class EmploymentMapCache
{
    /// <summary>
    /// Inside this class, EmploymentMapCacheRec refers to the nested private class, which hides the
    /// internal class of the same name.
    /// </summary>
    private static readonly Dictionary<int, Dictionary<DateTime, EmploymentMapCacheRec>> _ht = new Dictionary<int, Dictionary<DateTime, EmploymentMapCacheRec>>();
    private static readonly TimeSpan MaxCacheAge = TimeSpan.FromHours(2.0);

    public static void Clear(int memCode)
    {
      lock (EmploymentMapCache._ht)
      {
        if (!EmploymentMapCache._ht.ContainsKey(memCode))
          return;
        EmploymentMapCache._ht.Remove(memCode);
      }
    }

    public static bool? Get(int memCode, DateTime t)
    {
      lock (EmploymentMapCache._ht)
      {
        // Truncating to midnight means any time of day hits the same key.
        t = t.Date;
        if (EmploymentMapCache._ht.ContainsKey(memCode))
        {
          Dictionary<DateTime, EmploymentMapCache.EmploymentMapCacheRec> employmentMapCacheRecDictionary = EmploymentMapCache._ht[memCode];
          if (employmentMapCacheRecDictionary.ContainsKey(t))
          {
            EmploymentMapCache.EmploymentMapCacheRec employmentMapCacheRec = employmentMapCacheRecDictionary[t];
            if (employmentMapCacheRec.Age < EmploymentMapCache.MaxCacheAge)
              return new bool?(employmentMapCacheRec.Employed);
            // An expired entry is removed and null is returned, the same as for a miss.
            employmentMapCacheRecDictionary.Remove(t);
          }
        }
        return new bool?();
      }
    }

    public static bool Get(ISql sqlPar, int memCode, DateTime t)
    {
      lock (EmploymentMapCache._ht)
      {
        t = t.Date;
        // The nested Get takes the same lock again. Monitor locks are re-entrant for the thread
        // that holds them, so this does not block.
        bool? nullable1 = EmploymentMapCache.Get(memCode, t);
        if (nullable1.HasValue)
          return nullable1.Value;
        // Get_DB returns false when the day has no row, and that false is cached like any other
        // value.
        bool? nullable2 = new bool?(EmploymentMapCache.Get_DB(sqlPar, memCode, t));
        Dictionary<DateTime, EmploymentMapCache.EmploymentMapCacheRec> employmentMapCacheRecDictionary;
        if (EmploymentMapCache._ht.ContainsKey(memCode))
        {
          employmentMapCacheRecDictionary = EmploymentMapCache._ht[memCode];
        }
        else
        {
          employmentMapCacheRecDictionary = new Dictionary<DateTime, EmploymentMapCache.EmploymentMapCacheRec>();
          EmploymentMapCache._ht.Add(memCode, employmentMapCacheRecDictionary);
        }
        // Remove before Add replaces any existing entry, since Dictionary.Add throws on a
        // duplicate key.
        if (employmentMapCacheRecDictionary.ContainsKey(t))
          employmentMapCacheRecDictionary.Remove(t);
        employmentMapCacheRecDictionary.Add(t, new EmploymentMapCache.EmploymentMapCacheRec(memCode, t, nullable2.Value));
        return nullable2.Value;
      }
    }

    public static void ClearMember(int memCode)
    {
      lock (EmploymentMapCache._ht)
      {
        if (!EmploymentMapCache._ht.ContainsKey(memCode))
          return;
        // The member key stays with an empty day dictionary; Clear would remove the key itself.
        EmploymentMapCache._ht[memCode].Clear();
      }
    }

    public static void ClearAll()
    {
      lock (EmploymentMapCache._ht)
        EmploymentMapCache._ht.Clear();
    }

    public static void PopulateRange(ISql sqlPar, int memCode, DateTime d0, DateTime d1)
    {
      lock (EmploymentMapCache._ht)
      {
        d0 = d0.Date;
        d1 = d1.Date;
        if (!EmploymentMapCache._ht.ContainsKey(memCode))
          EmploymentMapCache._ht.Add(memCode, new Dictionary<DateTime, EmploymentMapCache.EmploymentMapCacheRec>());
        Dictionary<DateTime, EmploymentMapCache.EmploymentMapCacheRec> set = EmploymentMapCache._ht[memCode];
        // First pass: every cached day in the range is reset to false with a fresh read time, so a
        // day no longer set in the database does not keep an old true.
        for (DateTime dateTime = d0; dateTime <= d1; dateTime += TimeSpan.FromDays(1.0))
        {
          if (set.ContainsKey(dateTime))
            set[dateTime].Set(false);
        }
        // Second pass: days returned by the query become true, and entries are added where
        // missing.
        EmploymentMapCache.GetDatesWhereSet(sqlPar, memCode, d0, d1).ToList<DateTime>().ForEach(x =>
        {
          if (set.ContainsKey(x))
            set[x].Set(true);
          else
            set.Add(x, new EmploymentMapCache.EmploymentMapCacheRec(memCode, x, true));
        });
        // Third pass: uncached days that the query did not return are added as false, so each day
        // from d0 to d1 ends with a fresh entry. For example, for days 1 to 3 with only day 2 set,
        // the entries are false, true, false.
        for (DateTime key = d0; key <= d1; key += TimeSpan.FromDays(1.0))
        {
          if (!set.ContainsKey(key))
            set.Add(key, new EmploymentMapCache.EmploymentMapCacheRec(memCode, key, false));
        }
      }
    }

    private static IEnumerable<DateTime> GetDatesWhereSet(
      ISql sqlPar,
      int memCode,
      DateTime d0,
      DateTime d1)
    {
      List<DateTime> dateTimeList = new List<DateTime>();
      // BETWEEN includes both ends, matching the inclusive loops in PopulateRange.
      string sql = "SELECT t FROM tg_employ_map_p WHERE mem_code = " + memCode.ToString() + " AND t BETWEEN " + sqlPar.EscDate(d0) + " AND " + sqlPar.EscDate(d1) + " AND is_set = TRUE";
      using (IRtMySqlDataReader rtMySqlDataReader = sqlPar.Exec(sql))
      {
        while (rtMySqlDataReader.Read())
          dateTimeList.Add(rtMySqlDataReader.GetDateTime(0));
      }
      return dateTimeList;
    }

    private static bool Get_DB(ISql sqlPar, int memCode, DateTime t)
    {
      // Reads is_set from the first row; a missing row yields false.
      string sql = "SELECT is_set FROM tg_employ_map_p WHERE mem_code = " + memCode.ToString() + " AND t = " + sqlPar.EscDate(t);
      using (IRtMySqlDataReader rtMySqlDataReader = sqlPar.Exec(sql))
        return rtMySqlDataReader.Read() && rtMySqlDataReader.GetBoolean(0);
    }

    private class EmploymentMapCacheRec
    {
      public int MemCode { get; private set; }

      public DateTime T { get; private set; }

      public bool Employed { get; private set; }

      public DateTime TRead { get; private set; }

      public TimeSpan Age => DateTime.UtcNow - this.TRead;

      /// <summary>
      /// Set also refreshes TRead, so an updated entry ages from now.
      /// </summary>
      public void Set(bool employed)
      {
        this.Employed = employed;
        this.TRead = DateTime.UtcNow;
      }

      public EmploymentMapCacheRec(int memCode, DateTime t, bool employed)
      {
        this.MemCode = memCode;
        this.T = t;
        this.Employed = employed;
        this.TRead = DateTime.UtcNow;
      }

      public override string ToString()
      {
        return string.Format("[EmploymentMapCache mem='{0}' t='{1}' employed='{2}' read='{3}']", this.MemCode, this.T.MyDate(), this.Employed, this.TRead.MyDt());
      }
    }
}
