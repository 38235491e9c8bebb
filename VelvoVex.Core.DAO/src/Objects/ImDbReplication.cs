/*
 * Maps rows of the MySQL table im_db_replication to ImDbReplication objects and back, one row per
 * db_host key. Reads build text from SelectFieldList or its JOIN variant, run it through ISql, and
 * turn each reader row into an object in PopRec, whose column indexes follow that SELECT order.
 * Writes (Update, Insert, BulkInsert) get their SQL from SqlAtt, which reads the SqlName
 * attributes, and then execute it. A single static cache keyed "PK_" plus the host can hold loaded
 * objects for all callers until their age reaches MaxCacheAge, a span that AutoCache.RegisterCache
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("im_db_replication", false, true, false, false, false)]
public partial class ImDbReplication : IDbCrud
{
  /// <summary>
  /// One instance per process; both Select with useCache and SelectList with addResultToCache fill
  /// it, so entries from either path serve later cached reads.
  /// </summary>
  private static readonly Cache _cache = new Cache();

  /// <summary>
  /// Every access to the dictionary locks on the dictionary object itself, except Count, which
  /// reads it directly.
  /// </summary>
  private class Cache : IAutoCache
  {
    readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

    /// <summary>
    /// Registering in the constructor makes the static instance known to AutoCache as soon as the
    /// type initializes, and the returned span becomes the expiry limit.
    /// </summary>
    public Cache() => MaxCacheAge = AutoCache.RegisterCache(this);

    /// <summary>
    /// Returns a copy taken under the lock, so callers can enumerate it while other threads call
    /// Set; slots that Get has nulled out are copied as null entries.
    /// </summary>
    public IEnumerable<ICacheRec> Items
    {
      get
      {
        lock (_items)
        {
          List<ICacheRec> list = new List<ICacheRec>(_items.Count);

          foreach (CacheRec cr in _items.Values)
            list.Add(cr);

          return list;
        }
      }
    }

    public TimeSpan MaxCacheAge { get; set; }

    public string CacheTableName { get { return "im_db_replication"; } }

    public void Flush()
    {
      lock (_items) _items.Clear();
    }

    /// <summary>
    /// Counts keys, including those whose value Get has set to null after expiry.
    /// </summary>
    public int Count() => _items.Count();

    /// <summary>
    /// Returns null for a missing key, a nulled slot, or a record whose age has reached
    /// MaxCacheAge. For example, with a five-minute limit and a record set six minutes ago, the
    /// slot becomes null while the key stays in the dictionary.
    /// </summary>
    public ImDbReplication Get(string cacheKey)
    {
      lock (_items)
      {
        if (!_items.ContainsKey(cacheKey))
          return null;

        CacheRec cr = _items[cacheKey];

        if (cr == null)
          return null;

        if (cr.Age < MaxCacheAge)
          return cr.Item;

        //remove and return null for expired item
        _items[cacheKey] = null;

        return null;
      }
    }

    /// <summary>
    /// Replaces any existing entry, including a nulled one, which restarts its age at zero.
    /// </summary>
    public void Set(string cacheKey, ImDbReplication rec)
    {
      CacheRec cr = new CacheRec(cacheKey, rec);

      lock (_items)
      {
        if (!_items.ContainsKey(cacheKey))
          _items.Add(cacheKey, cr);
        else
          _items[cacheKey] = cr;
      }
    }

    public override string ToString() => $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
  }

  /// <summary>
  /// Age is computed on each read from the UTC creation time, so a record expires without any
  /// timer.
  /// </summary>
  private class CacheRec : ICacheRec
  {
    public string CacheKey { get; private set; }
    public ImDbReplication Item { get; private set; }
    public object ItemAsObject { get { return Item; } }
    public DateTime Created { get; private set; }
    public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

    public CacheRec(string cacheKey, ImDbReplication rec)
    {
      CacheKey = cacheKey;
      Item = rec;
      Created = DateTime.UtcNow;
    }

    public override string ToString() => $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
  }

  /// <summary>
  /// PopRec reads columns by position, so this order must match the indexes 0 to 12 used there.
  /// </summary>
  private const string SelectFieldList = "SELECT `im_db_replication`.`db_host`, `im_db_replication`.`t`, `im_db_replication`.`db_state`, `im_db_replication`.`seconds_behind_master`, `im_db_replication`.`seconds_behind_master_delta`, `im_db_replication`.`seconds_behind_master_delta_per_min`, `im_db_replication`.`max_mem_code`, `im_db_replication`.`dbms_04_time_counter`, `im_db_replication`.`rate_percent`, `im_db_replication`.`prev_t`, `im_db_replication`.`prev_seconds_behind_master`, `im_db_replication`.`created`, `im_db_replication`.`updated` FROM `im_db_replication`";

  /// <summary>
  /// The second argument marks the key column, and the private setter means the host is only set
  /// through the constructors.
  /// </summary>
  [SqlName("db_host", true)]
  public string DbHost { get; private set; }

  [SqlName("t")]
  public DateTime T { get; set; }

  /// <summary>
  /// Bridge for the db_state column: reading gives the enum's description text, and writing parses
  /// that text back into DbState. The private constructor assigns through here, so stored strings
  /// must parse.
  /// </summary>
  [SqlName("db_state")]
  public string _dbState { get => DbState.GetEnumDescription(); set => DbState = (EDbState)EnumExtension.Parse(typeof(EDbState), value); }

  public EDbState DbState { get; set; }

  [SqlName("seconds_behind_master")]
  public int? SecondsBehindMaster { get; set; }

  [SqlName("seconds_behind_master_delta")]
  public decimal? SecondsBehindMasterDelta { get; set; }

  [SqlName("seconds_behind_master_delta_per_min")]
  public decimal? SecondsBehindMasterDeltaPerMin { get; set; }

  [SqlName("max_mem_code")]
  public int? MaxMemCode { get; set; }

  [SqlName("dbms_04_time_counter")]
  public ulong? Dbms04TimeCounter { get; set; }

  [SqlName("rate_percent")]
  public decimal? RatePercent { get; set; }

  [SqlName("prev_t")]
  public DateTime? PrevT { get; set; }

  [SqlName("prev_seconds_behind_master")]
  public int? PrevSecondsBehindMaster { get; set; }

  /// <summary>
  /// Created and Updated are filled only from database rows; the public constructor leaves both at
  /// the default DateTime.
  /// </summary>
  [SqlName("created", false, true, false, true, false)]
  public DateTime Created { get; set; }

  [SqlName("updated", false, true, false, true, false)]
  public DateTime Updated { get; set; }

  /// <summary>
  /// Fully qualified column names for building the raw where and join text that SelectList and
  /// SelectList_WithJoin accept.
  /// </summary>
  public static class SqlFieldNames
  {
    public static string DbHost => "`im_db_replication`.`db_host`";
    public static string T => "`im_db_replication`.`t`";
    public static string DbState => "`im_db_replication`.`db_state`";
    public static string SecondsBehindMaster => "`im_db_replication`.`seconds_behind_master`";
    public static string SecondsBehindMasterDelta => "`im_db_replication`.`seconds_behind_master_delta`";
    public static string SecondsBehindMasterDeltaPerMin => "`im_db_replication`.`seconds_behind_master_delta_per_min`";
    public static string MaxMemCode => "`im_db_replication`.`max_mem_code`";
    public static string Dbms04TimeCounter => "`im_db_replication`.`dbms_04_time_counter`";
    public static string RatePercent => "`im_db_replication`.`rate_percent`";
    public static string PrevT => "`im_db_replication`.`prev_t`";
    public static string PrevSecondsBehindMaster => "`im_db_replication`.`prev_seconds_behind_master`";
    public static string Created => "`im_db_replication`.`created`";
    public static string Updated => "`im_db_replication`.`updated`";
  }

  [DebuggerStepThrough]
  public string ToString_PrimaryKey() => $"[PK DbHost='{DbHost}' ]";

  [DebuggerStepThrough]
  public override string ToString() => $"[ImDbReplication DbHost='{DbHost}' T='{T.MyDt()}' DbState='{DbState}' SecondsBehindMaster='{SecondsBehindMaster}' SecondsBehindMasterDelta='{SecondsBehindMasterDelta}' SecondsBehindMasterDeltaPerMin='{SecondsBehindMasterDeltaPerMin}' MaxMemCode='{MaxMemCode}' Dbms04TimeCounter='{Dbms04TimeCounter}' RatePercent='{RatePercent}' PrevT='{PrevT.MyDt()}' PrevSecondsBehindMaster='{PrevSecondsBehindMaster}' ]";

  /// <summary>
  /// Takes the enum directly, for new records built in code before Insert.
  /// </summary>
  [DebuggerStepThrough]
  public ImDbReplication(string dbHost, DateTime t, EDbState dbState, int? secondsBehindMaster, decimal? secondsBehindMasterDelta, decimal? secondsBehindMasterDeltaPerMin, int? maxMemCode, ulong? dbms04TimeCounter, decimal? ratePercent, DateTime? prevT, int? prevSecondsBehindMaster)
  {
    DbHost = dbHost;
    T = t;
    DbState = dbState;
    SecondsBehindMaster = secondsBehindMaster;
    SecondsBehindMasterDelta = secondsBehindMasterDelta;
    SecondsBehindMasterDeltaPerMin = secondsBehindMasterDeltaPerMin;
    MaxMemCode = maxMemCode;
    Dbms04TimeCounter = dbms04TimeCounter;
    RatePercent = ratePercent;
    PrevT = prevT;
    PrevSecondsBehindMaster = prevSecondsBehindMaster;
  }

  /// <summary>
  /// Used by PopRec; it takes db_state as text and routes it through _dbState to parse it.
  /// </summary>
  [DebuggerStepThrough]
  ImDbReplication(string dbHost, DateTime t, string dbState, int? secondsBehindMaster, decimal? secondsBehindMasterDelta, decimal? secondsBehindMasterDeltaPerMin, int? maxMemCode, ulong? dbms04TimeCounter, decimal? ratePercent, DateTime? prevT, int? prevSecondsBehindMaster, DateTime created, DateTime updated)
  {
    DbHost = dbHost;
    T = t;
    _dbState = dbState;
    SecondsBehindMaster = secondsBehindMaster;
    SecondsBehindMasterDelta = secondsBehindMasterDelta;
    SecondsBehindMasterDeltaPerMin = secondsBehindMasterDeltaPerMin;
    MaxMemCode = maxMemCode;
    Dbms04TimeCounter = dbms04TimeCounter;
    RatePercent = ratePercent;
    PrevT = prevT;
    PrevSecondsBehindMaster = prevSecondsBehindMaster;
    Created = created;
    Updated = updated;
  }

  /// <summary>
  /// Builds the statement from the current property values, runs it, and returns the executed text.
  /// </summary>
  [DebuggerStepThrough]
  public string Update(ISql sql)
  {
    string query = SqlAtt.GetUpdateQuery(this);

    sql.ExecNon(query);

    return query;
  }

  /// <summary>
  /// Defaults to InsertIfNew.
  /// </summary>
  [DebuggerStepThrough]
  public string Insert(ISql sql) => Insert(sql, SqlAtt.EInsertOption.InsertIfNew);

  [DebuggerStepThrough]
  public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
  {
    string query = SqlAtt.GetInsertQuery(this, true, insertOption);

    sql.ExecNon(query);

    return query;
  }

  [DebuggerStepThrough]
  public static ImDbReplication Select(ISql sql, string dbHost, bool useCache = false)
  {
    if (useCache)
    {
      string cacheKey = $"PK_{dbHost}";

      ImDbReplication cachedObj = _cache.Get(cacheKey);

      if (cachedObj != null)
        return cachedObj;

      //Cache Miss
      ImDbReplication newObj = Select(sql, dbHost, false);

      // A null result is stored too; its CacheRec holds a null Item, which Get returns as a miss,
      // so an unknown host is queried again on every call.
      _cache.Set(cacheKey, newObj);

      return newObj;
    }

    // The host value goes through sql.Esc, and only the first returned row is read.
    string query = SelectFieldList + " WHERE " + SqlFieldNames.DbHost + " = " + sql.Esc(dbHost);

    using (IRtMySqlDataReader r = sql.Exec(query))
    {
      if (r.Read()) return PopRec(r);

      return null;
    }
  }

  [DebuggerStepThrough]
  public static List<ImDbReplication> SelectList(ISql sql, string where = null, bool addResultToCache = false)
  {
    string query = SelectFieldList;

    if (!string.IsNullOrEmpty(where))
      query += " WHERE " + where;

    return SelectList_Int(sql, query, addResultToCache);
  }

  [DebuggerStepThrough]
  public static List<ImDbReplication> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
  {
    // Same column list as SelectFieldList with raw JOIN text appended; the table's own columns are
    // still the only ones read.
    string query = "SELECT `im_db_replication`.`db_host`, `im_db_replication`.`t`, `im_db_replication`.`db_state`, `im_db_replication`.`seconds_behind_master`, `im_db_replication`.`seconds_behind_master_delta`, `im_db_replication`.`seconds_behind_master_delta_per_min`, `im_db_replication`.`max_mem_code`, `im_db_replication`.`dbms_04_time_counter`, `im_db_replication`.`rate_percent`, `im_db_replication`.`prev_t`, `im_db_replication`.`prev_seconds_behind_master`, `im_db_replication`.`created`, `im_db_replication`.`updated` FROM `im_db_replication` JOIN " + join;

    if (!string.IsNullOrEmpty(where))
      query += " WHERE " + where;

    return SelectList_Int(sql, query, addResultToCache);
  }

  private static List<ImDbReplication> SelectList_Int(ISql sql, string query, bool addResultToCache)
  {
    List<ImDbReplication> result = new List<ImDbReplication>();

    using (IRtMySqlDataReader r = sql.Exec(query))
      while (r.Read())
        result.Add(PopRec(r));

    // Uses the same "PK_" key as Select, so later cached Selects hit these rows; a repeated host
    // overwrites the earlier entry.
    if (addResultToCache)
    {
      //Add all Items to Cache
      foreach (ImDbReplication x in result)
      {
        string cacheKey = $"PK_{x.DbHost}";
        _cache.Set(cacheKey, x);
      }
    }

    return result;
  }

  /// <summary>
  /// Index mapping: 0 host, 1 t, 2 state text, 3 to 10 nullable values, 11 created, 12 updated.
  /// </summary>
  static ImDbReplication PopRec(IRtMySqlDataReader r) => new ImDbReplication(r.GetString(0), r.GetDateTime(1), r.GetString(2), r.GetInt32N(3), r.GetDecimalN(4), r.GetDecimalN(5), r.GetInt32N(6), r.GetUInt64N(7), r.GetDecimalN(8), r.GetDateTimeN(9), r.GetInt32N(10), r.GetDateTime(11), r.GetDateTime(12));

  [DebuggerStepThrough]
  public static void BulkInsert(ISql sql, IEnumerable<ImDbReplication> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.InsertIfNew)
  {
    // A null or empty sequence sends no statement.
    if ((items == null) || (items.Count() == 0))
      return;

    StringBuilder query = new StringBuilder();

    foreach (ImDbReplication x in items)
    {
      // Each statement starts with a header built from its first item, and later rows are joined
      // with commas.
      if (query.Length == 0)
      {
        query.Append(SqlAtt.GetInsertHeader(x, includePrimaryKey, insertOption));
      }
      else
      {
        //Add coma to end of row
        query.Append(", ");
      }

      query.Append(SqlAtt.GetInsertRow(x, includePrimaryKey));

      // Once the text passes 1047552 characters the current statement runs and the builder resets,
      // so the next row starts a new header. The check runs after appending, so one statement can
      // exceed the limit by one row.
      if (query.Length > 1047552)
      {
        //Do Insert
        sql.ExecNon(query);
        query.Length = 0;
      }
    }

    // Sends whatever rows remain after the last chunk.
    if (query.Length > 0)
    {
      //Do Insert
      sql.ExecNon(query);
    }
  }

  /// <summary>
  /// Backtick-quoted, ready to place directly into SQL text.
  /// </summary>
  public static string SqlTableName { get { return "`im_db_replication`"; } }
} //End of class ImDbReplication
