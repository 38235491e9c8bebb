/*
 * Caches, per member and calendar day, whether a day is both set in tg_employ_map_p and backed by
 * a matching daily summary row in tg_story_sum_p. Entries expire twenty minutes after reading. All
 * public methods lock the outer dictionary. The cache-only Get returns a fresh value or null, the
 * database Get fills one day on a miss, and PopulateRange refreshes a whole range of days with one
 * query. Clear removes a member, ClearMember empties its days, and ClearAll drops everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache;

public static class EmploymentMap_WithStorySum_Cache
{
    /// <summary>
    /// Entries use the internal EmploymentMapCacheRec, and each member has its own dictionary keyed
    /// by date at midnight.
    /// </summary>
    private static readonly Dictionary<int, Dictionary<DateTime, EmploymentMapCacheRec>> _ht = new Dictionary<int, Dictionary<DateTime, EmploymentMapCacheRec>>();
    private static readonly TimeSpan MaxCacheAge = TimeSpan.FromMinutes(20.0);

    public static void Clear(int memCode)
    {
      lock (EmploymentMap_WithStorySum_Cache._ht)
      {
        if (!EmploymentMap_WithStorySum_Cache._ht.ContainsKey(memCode))
          return;
        EmploymentMap_WithStorySum_Cache._ht.Remove(memCode);
      }
    }

    public static bool? Get(int memCode, DateTime t)
    {
      lock (EmploymentMap_WithStorySum_Cache._ht)
      {
        // Only the date part is used as the key, so lookups at different times of one day share an
        // entry.
        t = t.Date;
        if (EmploymentMap_WithStorySum_Cache._ht.ContainsKey(memCode))
        {
          Dictionary<DateTime, EmploymentMapCacheRec> employmentMapCacheRecDictionary = EmploymentMap_WithStorySum_Cache._ht[memCode];
          if (employmentMapCacheRecDictionary.ContainsKey(t))
          {
            EmploymentMapCacheRec employmentMapCacheRec = employmentMapCacheRecDictionary[t];
            if (employmentMapCacheRec.Age < EmploymentMap_WithStorySum_Cache.MaxCacheAge)
              return new bool?(employmentMapCacheRec.Employed);
            // A stale entry is dropped, and the caller sees the same null as for a miss.
            employmentMapCacheRecDictionary.Remove(t);
          }
        }
        return new bool?();
      }
    }

    public static bool Get(ISql sqlPar, int memCode, DateTime t)
    {
      lock (EmploymentMap_WithStorySum_Cache._ht)
      {
        t = t.Date;
        // This re-enters the lock already held; Monitor allows the same thread to lock again.
        bool? nullable1 = EmploymentMap_WithStorySum_Cache.Get(memCode, t);
        if (nullable1.HasValue)
          return nullable1.Value;
        // Get_DB returns false when the join finds no row, and that false is stored like a real
        // answer.
        bool? nullable2 = new bool?(EmploymentMap_WithStorySum_Cache.Get_DB(sqlPar, memCode, t));
        Dictionary<DateTime, EmploymentMapCacheRec> employmentMapCacheRecDictionary;
        if (EmploymentMap_WithStorySum_Cache._ht.ContainsKey(memCode))
        {
          employmentMapCacheRecDictionary = EmploymentMap_WithStorySum_Cache._ht[memCode];
        }
        else
        {
          employmentMapCacheRecDictionary = new Dictionary<DateTime, EmploymentMapCacheRec>();
          EmploymentMap_WithStorySum_Cache._ht.Add(memCode, employmentMapCacheRecDictionary);
        }
        // Removing first keeps the following Add from throwing on a duplicate key.
        if (employmentMapCacheRecDictionary.ContainsKey(t))
          employmentMapCacheRecDictionary.Remove(t);
        employmentMapCacheRecDictionary.Add(t, new EmploymentMapCacheRec(memCode, t, nullable2.Value));
        return nullable2.Value;
      }
    }

    public static void ClearMember(int memCode)
    {
      lock (EmploymentMap_WithStorySum_Cache._ht)
      {
        if (!EmploymentMap_WithStorySum_Cache._ht.ContainsKey(memCode))
          return;
        // Empties the member's days but leaves the member key in place.
        EmploymentMap_WithStorySum_Cache._ht[memCode].Clear();
      }
    }

    public static void ClearAll()
    {
      lock (EmploymentMap_WithStorySum_Cache._ht)
        EmploymentMap_WithStorySum_Cache._ht.Clear();
    }

    public static void PopulateRange(ISql sqlPar, int memCode, DateTime d0, DateTime d1)
    {
      lock (EmploymentMap_WithStorySum_Cache._ht)
      {
        d0 = d0.Date;
        d1 = d1.Date;
        if (!EmploymentMap_WithStorySum_Cache._ht.ContainsKey(memCode))
          EmploymentMap_WithStorySum_Cache._ht.Add(memCode, new Dictionary<DateTime, EmploymentMapCacheRec>());
        Dictionary<DateTime, EmploymentMapCacheRec> set = EmploymentMap_WithStorySum_Cache._ht[memCode];
        // First pass: existing entries in the range are set to false with a new read time, so days
        // that have stopped qualifying do not stay true.
        for (DateTime dateTime = d0; dateTime <= d1; dateTime += TimeSpan.FromDays(1.0))
        {
          if (set.ContainsKey(dateTime))
            set[dateTime].Set(false);
        }
        // Second pass: days returned by the joined query are marked true, and entries are created
        // where absent.
        EmploymentMap_WithStorySum_Cache.GetDatesWhereSet(sqlPar, memCode, d0, d1).ToList<DateTime>().ForEach(x =>
        {
          if (set.ContainsKey(x))
            set[x].Set(true);
          else
            set.Add(x, new EmploymentMapCacheRec(memCode, x, true));
        });
        // Third pass: days still missing become false entries. With days 1 to 3 and only day 1
        // qualifying, the result is true, false, false.
        for (DateTime key = d0; key <= d1; key += TimeSpan.FromDays(1.0))
        {
          if (!set.ContainsKey(key))
            set.Add(key, new EmploymentMapCacheRec(memCode, key, false));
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
      // A day is returned only when tg_employ_map_p has is_set true and tg_story_sum_p has a
      // 'day', 'act' row for the same member and day that meets the s0 and s8 conditions. Days
      // failing the join end up false in PopulateRange.
      string sql = "SELECT tg_employ_map_p.t FROM tg_employ_map_p INNER JOIN tg_story_sum_p ON tg_employ_map_p.mem_code = tg_story_sum_p.mem_code AND tg_employ_map_p.t = tg_story_sum_p.t WHERE tg_employ_map_p.mem_code = " + memCode.ToString() + " AND tg_employ_map_p.t BETWEEN " + sqlPar.EscDate(d0) + " AND " + sqlPar.EscDate(d1) + " AND tg_employ_map_p.is_set = TRUE AND tg_story_sum_p.period = 'day' AND tg_story_sum_p.rec_type = 'act' AND tg_story_sum_p.s0 < 1440 AND tg_story_sum_p.s8 > 0";
      using (IRtMySqlDataReader rtMySqlDataReader = sqlPar.Exec(sql))
      {
        while (rtMySqlDataReader.Read())
          dateTimeList.Add(rtMySqlDataReader.GetDateTime(0));
      }
      return dateTimeList;
    }

    private static bool Get_DB(ISql sqlPar, int memCode, DateTime t)
    {
      // If a set day lacks a qualifying summary row, the join yields no row and Get_DB returns
      // false.
      string sql = "SELECT tg_employ_map_p.is_set FROM tg_employ_map_p INNER JOIN tg_story_sum_p ON tg_employ_map_p.mem_code = tg_story_sum_p.mem_code AND tg_employ_map_p.t = tg_story_sum_p.t WHERE tg_employ_map_p.mem_code = " + memCode.ToString() + " AND tg_employ_map_p.t = " + sqlPar.EscDate(t) + " AND tg_story_sum_p.period = 'day' AND tg_story_sum_p.rec_type = 'act' AND tg_story_sum_p.s0 < 1440 AND tg_story_sum_p.s8 > 0";
      using (IRtMySqlDataReader rtMySqlDataReader = sqlPar.Exec(sql))
        return rtMySqlDataReader.Read() && rtMySqlDataReader.GetBoolean(0);
    }
}
