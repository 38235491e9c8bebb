/*
 * Maps rows of the `daemon_memory_overflow` MySQL table to objects that record a daemon's memory
 * readings. Inserts and updates go through `SqlAtt`, which builds their SQL from the `SqlName`
 * attributes, and run on an `ISql` connection. Reads use a fixed column list whose order `PopRec`
 * depends on. One static cache, shared by every caller in the process, holds records keyed
 * `PK_{id}` and drops them once they are older than an age set when the cache is registered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using Newtonsoft.Json;

namespace VelvoVex.Core.DAO.Objects {
  [SqlName("daemon_memory_overflow", false, true, false, false, false)]
  public class DaemonMemoryOverflow : IDbCrud {
    /// <summary>
    /// The column order here must match the ordinals read in `PopRec` (0 = id through 13 = pid).
    /// Adding, removing or reordering a column means changing both together.
    /// </summary>
    private const string SelectFieldList = "SELECT `daemon_memory_overflow`.`id`, `daemon_memory_overflow`.`t`, " +
                                           "`daemon_memory_overflow`.`host_name`, `daemon_memory_overflow`.`daemon_name`, " +
                                           "`daemon_memory_overflow`.`trigger_thread`, `daemon_memory_overflow`.`mem_virt`, " +
                                           "`daemon_memory_overflow`.`mem_rss`, `daemon_memory_overflow`.`mem_virt_mean`, " +
                                           "`daemon_memory_overflow`.`mem_rss_mean`, `daemon_memory_overflow`.`mem_virt_max`, " +
                                           "`daemon_memory_overflow`.`die_event`, `daemon_memory_overflow`.`uptime_mins`, " +
                                           "`daemon_memory_overflow`.`ver_mono`, `daemon_memory_overflow`.`pid` " +
                                           "FROM `daemon_memory_overflow`";
    #region [ auto properties ]
    [SqlName("id", true, true, false, false, true)]
    public UInt32 Id { get; private set; }
    [SqlName("t", false, true, false, true)]
    public DateTime T { get; set; }
    [SqlName("host_name", false, true, false, false)]
    public String HostName { get; set; }
    [SqlName("daemon_name", false, true, false, false)]
    public String DaemonName { get; set; }
    [SqlName("trigger_thread", false, true, false, false)]
    public String TriggerThread { get; set; }
    [SqlName("mem_virt", false, true, false, false)]
    public Int64 MemVirt { get; set; }
    [SqlName("mem_rss", false, true, false, false)]
    public Int64 MemRss { get; set; }
    [SqlName("mem_virt_mean", false, true, false, false)]
    public Int64? MemVirtMean { get; set; }
    [SqlName("mem_rss_mean", false, true, false, false)]
    public Int64? MemRssMean { get; set; }
    [SqlName("mem_virt_max", false, true, false, false)]
    public Int64 MemVirtMax { get; set; }
    [SqlName("die_event", false, true, false, false)]
    public Boolean DieEvent { get; set; }
    [SqlName("uptime_mins", false, true, false, false)]
    public Int32 UptimeMins { get; set; }
    [SqlName("ver_mono", false, true, false, false)]
    public String VerMono { get; set; }
    [SqlName("pid", false, true, false, false)]
    public Int64? Pid { get; set; }
    #endregion

    #region [to- string]
    [DebuggerStepThrough]
    public string ToString_PrimaryKey() {
      // Only the Id is printed, which makes this the shorter form for naming a row in log output.
      return $"[PK Id='{Id}' ]";
    }

    [DebuggerStepThrough]
    public override string ToString() {
      return $"[DaemonMemoryOverflow Id='{Id}' HostName='{HostName}' DaemonName='{DaemonName}' "+
      $"TriggerThread='{TriggerThread}' MemVirt='{MemVirt}' MemRss='{MemRss}' MemVirtMean='{MemVirtMean}' "+
      $"MemRssMean='{MemRssMean}' MemVirtMax='{MemVirtMax}' DieEvent='{DieEvent}' UptimeMins='{UptimeMins}' "+
      $"VerMono='{VerMono}' Pid='{Pid}' ]";
    }
    #endregion

    #region [ constructors ]
    /// <summary>
    /// Builds an unsaved record: Id stays 0 and T stays default until `Insert` or a caller sets
    /// them.
    /// </summary>
    [DebuggerStepThrough]
    public DaemonMemoryOverflow(String hostName, String daemonName, String triggerThread, Int64 memVirt, Int64 memRss, Int64? memVirtMean, Int64? memRssMean, Int64 memVirtMax, Boolean dieEvent, Int32 uptimeMins, String verMono, Int64? pid) {
      HostName = hostName;
      DaemonName = daemonName;
      TriggerThread = triggerThread;
      MemVirt = memVirt;
      MemRss = memRss;
      MemVirtMean = memVirtMean;
      MemRssMean = memRssMean;
      MemVirtMax = memVirtMax;
      DieEvent = dieEvent;
      UptimeMins = uptimeMins;
      VerMono = verMono;
      Pid = pid;
    }

    /// <summary>
    /// Used only by `PopRec` to rebuild a row exactly as read, including its database-assigned Id
    /// and T.
    /// </summary>
    [DebuggerStepThrough]
    private DaemonMemoryOverflow(UInt32 id, DateTime t, String hostName, String daemonName, String triggerThread, Int64 memVirt, Int64 memRss, Int64? memVirtMean, Int64? memRssMean, Int64 memVirtMax, Boolean dieEvent, Int32 uptimeMins, String verMono, Int64? pid) {
      Id = id;
      T = t;
      HostName = hostName;
      DaemonName = daemonName;
      TriggerThread = triggerThread;
      MemVirt = memVirt;
      MemRss = memRss;
      MemVirtMean = memVirtMean;
      MemRssMean = memRssMean;
      MemVirtMax = memVirtMax;
      DieEvent = dieEvent;
      UptimeMins = uptimeMins;
      VerMono = verMono;
      Pid = pid;
    }
    #endregion
    #region [ CRUD Operations ]
    [DebuggerStepThrough]
    public string Update(ISql sql) {
      // `SqlAtt` builds the statement from this object's attributed properties. The text is
      // returned after running so callers can log the SQL.
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }

    [DebuggerStepThrough]
    public string Insert(ISql sql) => Insert(sql, SqlAtt.EInsertOption.Standard);

    [DebuggerStepThrough]
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
      string query = SqlAtt.GetInsertQuery(this, false, insertOption);
      sql.ExecNon(query);
      // Copies the connection's last auto-increment value back into Id, narrowed to UInt32. It
      // must run right after `ExecNon` on the same `ISql`, before any other insert on that
      // connection.
      Id = (UInt32) sql.LastInsertID;
      return query;
    }

    [DebuggerStepThrough]
    public static DaemonMemoryOverflow Select(ISql sql, UInt32 id, bool useCache = false) {
      // On a miss the row is loaded by recursing with `useCache` false and then stored. A missing
      // row is stored as a record whose Item is null, and `Get` returns null for it, so the next
      // call queries the database again.
      if (useCache) {
        string cachekey = $"PK_{id}";
        var cacheItem = _cache.Get(cachekey);
        if (cacheItem != null)
          return cacheItem;
        var selectItem = Select(sql, id, false);
        _cache.Set(cachekey, selectItem);
        return selectItem;
      }
      // The id goes through `sql.Esc`, and only the first row read is used. If no row matches, the
      // method returns null.
      string query = SelectFieldList + " WHERE `daemon_memory_overflow`.`id` = " + sql.Esc(id);
      using (var r = sql.Exec(query)) {
        if (r.Read()) {
            return PopRec(r);
        }
      }
      return null;
    }

    [DebuggerStepThrough]
    public static List<DaemonMemoryOverflow> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
      string query = SelectFieldList;
      // The `where` text is appended as-is after `WHERE`. For example, passing "`pid` = 5" gives
      // "...FROM `daemon_memory_overflow` WHERE `pid` = 5". `SqlFieldNames` supplies qualified
      // column names for such text.
      if (!string.IsNullOrEmpty(where))
        query += $" WHERE {where}";
      return SelectList_Int(sql, query, addResultToCache);
    }

    [DebuggerStepThrough]
    public static List<DaemonMemoryOverflow> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
      // The `join` text follows the JOIN keyword directly, so it must hold the joined table and
      // its ON clause. Only this table's columns are selected, which keeps `PopRec`'s ordinals
      // valid.
      string query = $"{SelectFieldList} JOIN {join}";
      if (!string.IsNullOrEmpty(where))
        query += $" WHERE {where}";
      return SelectList_Int(sql, query, addResultToCache);
    }

    private static List<DaemonMemoryOverflow> SelectList_Int(ISql sql, string query, bool addResultToCache) {
      var list = new List<DaemonMemoryOverflow>();
      // Every row is read and the reader is disposed before any caching happens. The list keeps
      // the database's row order.
      using (var r = sql.Exec(query)) {
        while (r.Read()) {
          list.Add(PopRec(r));
        }
      }

      // When asked, every loaded row is stored under its own `PK_{id}` key, replacing any older
      // entry for that id.
      if (addResultToCache)
        foreach (var item in list)
        {
          string cachekey = $"PK_{item.Id}";
          _cache.Set(cachekey, item);
        }
      return list;
    }

    /// <summary>
    /// Columns 7, 8, 12 and 13 use the nullable `N` readers, matching the nullable properties.
    /// </summary>
    private static DaemonMemoryOverflow PopRec(IRtMySqlDataReader r) {
      return new DaemonMemoryOverflow(
        r.GetUInt32(0),
        r.GetDateTime(1),
        r.GetString(2),
        r.GetString(3),
        r.GetString(4),
        r.GetInt64(5),
        r.GetInt64(6),
        r.GetInt64N(7),
        r.GetInt64N(8),
        r.GetInt64(9),
        r.GetBoolean(10),
        r.GetInt32(11),
        r.GetStringN(12),
        r.GetInt64N(13)      );
    }

    [DebuggerStepThrough]
    public static void BulkInsert(ISql sql, IEnumerable<DaemonMemoryOverflow> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Standard) {
      // `Count()` enumerates `items` once here, and the loop enumerates it again. An empty or null
      // input sends no SQL.
      if (items == null || items.Count() == 0)
        return;
      StringBuilder queryStr = new StringBuilder();
      foreach (var item in items) {
        // An empty builder means a new statement, either for the first item or right after a
        // flush. In that case the header is taken from the current item, and every later row is
        // added with a comma separator.
        if (queryStr.Length == 0) {
          queryStr.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
        } else {
          queryStr.Append(", ");
        }

        // insert row
        queryStr.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

        // 1 MByte mysql limit, then flush
        if (queryStr.Length > SqlAtt.maxPacketSize - 1024) {
          sql.ExecNon(queryStr);
          // Resetting the length makes the next item start a new statement with its own header.
          queryStr.Length = 0;
        }
      }
      // final flush
      if (queryStr.Length > 0)
        sql.ExecNon(queryStr);
    }
    #endregion

    #region [ DB Cache ]
    /// <summary>
    /// Created with the class's static fields. The constructor registers it with `AutoCache`, so
    /// registration happens once per process.
    /// </summary>
    private static readonly Cache _cache = new Cache();

    /// <summary>
    /// Every access to `_items` except `Count()` happens under a lock on the dictionary itself.
    /// </summary>
    class Cache : IAutoCache {
      private readonly Dictionary<String, CacheRec> _items = new Dictionary<string, CacheRec>();

        public Cache() {
          // The maximum age comes from registration, not from a constant in this class.
          MaxCacheAge = AutoCache.RegisterCache(this);
        }

        public IEnumerable<ICacheRec> Items {
        get {
          lock (_items) {
            // Returns a copy made under the lock, so callers can enumerate it while other threads
            // change the cache. Expired entries that `Get` has set to null appear here as null
            // elements.
            var l = new List<ICacheRec>(_items.Count);
            foreach (var n in _items.Values)
              l.Add(n);
            return l;
          }
        }
      }

      public TimeSpan MaxCacheAge { get; set; }
      public string CacheTableName => "daemon_memory_overflow";

      public void Flush() {
        lock (_items)
          _items.Clear();
      }

      public int Count()
      {
        // Counts every key, including expired entries that now hold null.
        return _items.Count();
      }

      public DaemonMemoryOverflow Get(String cacheKey) {
        lock (_items) {
          if (!_items.ContainsKey(cacheKey)) {
            return null;
          }

          var rec = _items[cacheKey];
          if (rec == null)
            return null;
          // The comparison is strict: a record whose age equals `MaxCacheAge` counts as expired.
          if (rec.Age < MaxCacheAge) {
            return rec.Item;
          }
          // An expired entry is set to null rather than removed, so its key stays in the
          // dictionary until `Set` replaces it or `Flush` clears it.
          _items[cacheKey] = null;
          return null;
        }
      }

      public void Set(String cacheKey, DaemonMemoryOverflow rec) {
        // The timestamp is taken here, before the lock is acquired, so any wait for the lock
        // counts toward the record's age.
        var cacheRec = new CacheRec(cacheKey, rec);
        lock (_items) {
          // The key is added if absent and overwritten if present. Either way, the newest record
          // replaces the old one and resets its age.
          if (!_items.ContainsKey(cacheKey)) {
            _items.Add(cacheKey, cacheRec);
            return;
          }
          _items[cacheKey] = cacheRec;
        }
      }

      public override string ToString() {
        return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
      }
    }

    class CacheRec : ICacheRec {
      public string CacheKey { get; }
      public DaemonMemoryOverflow Item { get; }
      public object ItemAsObject => Item;
      public DateTime Created { get; }
      /// <summary>
      /// Age is worked out again on every read from the current UTC time. For example, a record
      /// created 90 seconds ago has an Age of 1:30.
      /// </summary>
      public TimeSpan Age => DateTime.UtcNow - Created;

      public CacheRec(string cacheKey, DaemonMemoryOverflow rec) {
        CacheKey = cacheKey;
        Item = rec;
        Created = DateTime.UtcNow;
      }

      public override string ToString() {
        return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
      }
    }
    #endregion

    #region [ static ]
    /// <summary>
    /// Backtick-quoted, ready to drop straight into hand-written SQL.
    /// </summary>
    public static string SqlTableName => "`daemon_memory_overflow`";

    /// <summary>
    /// Each name is qualified with the table name and quoted the same way as `SelectFieldList`.
    /// This keeps `where` and `join` text unambiguous when other tables are joined.
    /// </summary>
    public static class SqlFieldNames {
      public static string Id => "`daemon_memory_overflow`.`id`";
      public static string T => "`daemon_memory_overflow`.`t`";
      public static string HostName => "`daemon_memory_overflow`.`host_name`";
      public static string DaemonName => "`daemon_memory_overflow`.`daemon_name`";
      public static string TriggerThread => "`daemon_memory_overflow`.`trigger_thread`";
      public static string MemVirt => "`daemon_memory_overflow`.`mem_virt`";
      public static string MemRss => "`daemon_memory_overflow`.`mem_rss`";
      public static string MemVirtMean => "`daemon_memory_overflow`.`mem_virt_mean`";
      public static string MemRssMean => "`daemon_memory_overflow`.`mem_rss_mean`";
      public static string MemVirtMax => "`daemon_memory_overflow`.`mem_virt_max`";
      public static string DieEvent => "`daemon_memory_overflow`.`die_event`";
      public static string UptimeMins => "`daemon_memory_overflow`.`uptime_mins`";
      public static string VerMono => "`daemon_memory_overflow`.`ver_mono`";
      public static string Pid => "`daemon_memory_overflow`.`pid`";
    }

    #endregion
  }
}
