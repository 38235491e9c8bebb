/*
 * Caches three kinds of member metrics records, each in its own dictionary with its own lock.
 * These are a member's metrics for a period on a given date, a member's current metrics for a
 * period, and per-company summaries by period and metric name. Each getter returns a cached record
 * younger than CacheSettings.MaxMemberMetricsCacheAge. Otherwise it drops the record and reads the
 * database inside the lock, storing only records that were found. PreCache loads a whole company's
 * summaries in one query, so later GetSummary calls can be answered from memory.
 */
namespace VelvoVex.Core.DAO.Cache;
using EMMPeriod = VelvoVex.Core.DAO.Objects.MemberMetricsSum.EPeriod;

using System;
using System.Collections.Generic;
using Objects;
using Data.DataClients.Interface;

public static class MemberMetricsCache
{
  private static readonly Dictionary<string, MemberMetricsCacheRec> _htOnDate = new();
  private static readonly Dictionary<string, MemberMetricsCurrentCacheRec> _htCurrent = new();
  private static readonly Dictionary<string, MemberMetricsCompSummaryCacheRec> _htCompSummary = new();

  internal class MemberMetricsCacheRec
  {
    public string Key { get; }
    public MemberMetrics Rec { get; }
    public DateTime ReadTime { get; }
    public TimeSpan Age => DateTime.UtcNow - ReadTime;

    public MemberMetricsCacheRec(MemberMetrics rec)
    {
      Key = MemberMetrics.Key(rec);
      Rec = rec;
      ReadTime = DateTime.UtcNow;
    }

    public override string ToString()
    {
      return Rec.ToString();
    }
  }

  /// <summary>
  /// The result is stored under the key computed from the returned record, not the lookup key. It
  /// is found again only when MemberMetrics.Key(rec) equals MemberMetrics.Key(period, memCode, t).
  /// A missing record is not cached and is read from the database again on every call.
  /// </summary>
  public static MemberMetrics? GetOnDate(ISql sqlPar, EMMPeriod period, int memCode, DateTime t)
  {
    lock (_htOnDate)
    {
      var key = MemberMetrics.Key(period, memCode, t);

      if (_htOnDate.ContainsKey(key))
      {
        var cachedValue = _htOnDate[key];
        if (cachedValue.Age > CacheSettings.MaxMemberMetricsCacheAge)
        {
          _htOnDate.Remove(key);
        }
        else
        {
          return cachedValue.Rec;
        }
      }

      var dbValue = GetOnDate_Db(sqlPar, period, memCode, t);
      if (dbValue == null)
      {
        return null;
      }
      _htOnDate.Add(dbValue.Key, dbValue);
      return dbValue.Rec;
    }
  }

  private static MemberMetricsCacheRec? GetOnDate_Db(ISql sqlPar, EMMPeriod period, int memCode, DateTime t)
  {
    var dbValue = MemberMetrics.Select(sqlPar, period, memCode, t);
    if (dbValue == null)
    {
      return null;
    }
    return new MemberMetricsCacheRec(dbValue);
  }

  internal class MemberMetricsCurrentCacheRec
  {
    public string Key { get; }
    public MemberMetricsCurrent Rec { get; }
    public DateTime ReadTime { get; }

    public MemberMetricsCurrentCacheRec(MemberMetricsCurrent rec)
    {
      Key = MemberMetricsCurrent.Key(rec);
      Rec = rec;
      // ReadTime is local time here, and GetCurrent measures age against DateTime.Now to match.
      ReadTime = DateTime.Now;
    }

    public override string ToString()
    {
      return Rec.ToString();
    }
  }

  public static MemberMetricsCurrent? GetCurrent(ISql sqlPar, EMMPeriod period, int memCode)
  {
    lock (_htCurrent)
    {
      var key = MemberMetricsCurrent.Key(period, memCode);

      if (_htCurrent.ContainsKey(key))
      {
        var cachedValue = _htCurrent[key];
        if (DateTime.Now - cachedValue.ReadTime > CacheSettings.MaxMemberMetricsCacheAge)
        {
          _htCurrent.Remove(key);
        }
        else
        {
          return cachedValue.Rec;
        }
      }

      var dbValue = GetCurrent_Db(sqlPar, period, memCode);
      if (dbValue == null)
      {
        return null;
      }
      // Unlike the other two getters, this entry is stored under the lookup key itself.
      _htCurrent.Add(key, dbValue);
      return dbValue.Rec;
    }
  }

  private static MemberMetricsCurrentCacheRec? GetCurrent_Db(ISql sqlPar, EMMPeriod period, int memCode)
  {
    var dbValue = MemberMetricsCurrent.Select(sqlPar, period, memCode);
    if (dbValue == null)
    {
      return null;
    }
    return new MemberMetricsCurrentCacheRec(dbValue);
  }

  internal class MemberMetricsCompSummaryCacheRec
  {
    public string Key { get; } = null!;
    public MemberMetricsCompSummary Rec { get; } = null!;
    public DateTime ReadTime { get; }

    public MemberMetricsCompSummaryCacheRec(MemberMetricsCompSummary rec)
    {
      Key = MemberMetricsCompSummary.Key(rec);
      Rec = rec;
      ReadTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Leaves Key and Rec null and ReadTime at DateTime.MinValue, so an entry built this way would
    /// count as expired in GetSummary.
    /// </summary>
    public MemberMetricsCompSummaryCacheRec()
    {
    }

    public override string ToString()
    {
      return Rec.ToString();
    }
  }


  /// <summary>
  /// The query runs before the lock is taken, so readers are blocked only while entries are
  /// written. Each row is stored under a key built from compCode and the row's period and metric
  /// name. This overwrites any older entry and restarts its age.
  /// </summary>
  public static void PreCache(ISql sqlParm, string compCode)
  {
    var allForThisComp = MemberMetricsCompSummary.SelectList(sqlParm, $"comp_code = {sqlParm.Esc(compCode)}");
    lock (_htCompSummary)
    {
      foreach (var item in allForThisComp)
      {
        var key = MemberMetricsCompSummary.Key(item.Period, compCode, item.MetricName);
        if (_htCompSummary.ContainsKey(key))
        {
          _htCompSummary[key] = new MemberMetricsCompSummaryCacheRec(item);
        }
        else
        {
          _htCompSummary.Add(key, new MemberMetricsCompSummaryCacheRec(item));
        }
      }
    }
  }

  public static MemberMetricsCompSummary? GetSummary(ISql sqlPar, EMMPeriod period, string compCode, EMMName metricName)
  {
    lock (_htCompSummary)
    {
      var key = MemberMetricsCompSummary.Key(period, compCode, metricName);

      if (_htCompSummary.ContainsKey(key))
      {
        var cachedValue = _htCompSummary[key];
        if (DateTime.UtcNow - cachedValue.ReadTime > CacheSettings.MaxMemberMetricsCacheAge)
        {
          _htCompSummary.Remove(key);
        }
        else
        {
          return cachedValue.Rec;
        }
      }

      var dbValue = GetSummary_Db(sqlPar, period, compCode, metricName);
      if (dbValue == null)
      {
        return null;
      }
      _htCompSummary.Add(dbValue.Key, dbValue);

      return dbValue.Rec;
    }
  }

  private static MemberMetricsCompSummaryCacheRec? GetSummary_Db(ISql sqlPar, EMMPeriod period, string compCode,
    EMMName metricName)
  {
    var dbValue = MemberMetricsCompSummary.Select(sqlPar, period, compCode, metricName);
    if (dbValue == null)
    {
      return null;
    }

    return new MemberMetricsCompSummaryCacheRec(dbValue);
  }
}
