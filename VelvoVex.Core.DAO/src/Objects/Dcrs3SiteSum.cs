/*
 * Maps rows of the dcrs3_site_sum table to Dcrs3SiteSum objects and back. Reads go through Select,
 * which fetches one row by its five key values, or through SelectList and SelectList_WithJoin.
 * Each read builds a SELECT over the same eleven columns in a fixed order and hands every row to
 * PopRec, which reads the columns by position. Writes build UPDATE and INSERT text through SqlAtt
 * from the SqlName attributes, and BulkInsert packs many rows into batched multi-row inserts. A
 * private static cache, keyed by "PK_" plus the five key values, serves Select with useCache and
 * is filled by the list selects when addResultToCache is set.
 */
using System;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{


  //##############################################################################################################
  /// <summary>
  /// ## Summary results from processing DCRS3 data feed
  ///  
  /// table Dcrs3SiteSum<br/>
  /// </summary>
  //##############################################################################################################
  [SqlName("dcrs3_site_sum")]
  public class Dcrs3SiteSum  : IDbCrud
  {
    //-----------------------------------------------------------------------
    // SqlFieldNames
    //-----------------------------------------------------------------------
    public static class SqlFieldNames
    {
      /// <summary>
      /// Every name comes back as a backtick-quoted `table`.`column` pair, so the select lists stay
      /// unambiguous when SelectList_WithJoin joins in other tables that have columns of the same
      /// name.
      /// </summary>
      public static string ProfileId
      {
        get
        {
          return "`dcrs3_site_sum`.`profile_id`";
        }
      }

      public static string Period
      {
        get
        {
          return "`dcrs3_site_sum`.`period`";
        }
      }

      public static string CompCode
      {
        get
        {
          return "`dcrs3_site_sum`.`comp_code`";
        }
      }

      public static string SiteNo
      {
        get
        {
          return "`dcrs3_site_sum`.`site_no`";
        }
      }

      public static string T
      {
        get
        {
          return "`dcrs3_site_sum`.`t`";
        }
      }

      public static string MemCount
      {
        get
        {
          return "`dcrs3_site_sum`.`mem_count`";
        }
      }

      public static string LevelFreDist
      {
        get
        {
          return "`dcrs3_site_sum`.`level_fre_dist`";
        }
      }

      public static string LevelUp
      {
        get
        {
          return "`dcrs3_site_sum`.`level_up`";
        }
      }

      public static string LevelDown
      {
        get
        {
          return "`dcrs3_site_sum`.`level_down`";
        }
      }

      public static string Created
      {
        get
        {
          return "`dcrs3_site_sum`.`created`";
        }
      }

      public static string Updated
      {
        get
        {
          return "`dcrs3_site_sum`.`updated`";
        }
      }

    }

    /// <summary>
    /// The column order here is the order PopRec reads by index 0 to 10. Select and
    /// SelectList_WithJoin each build the same list again, so adding or moving a column means
    /// changing all three lists and PopRec together.
    /// </summary>
    private static readonly string SelectFieldList = "SELECT " +
       SqlFieldNames.ProfileId +  ", " +
       SqlFieldNames.Period +  ", " +
       SqlFieldNames.CompCode +  ", " +
       SqlFieldNames.SiteNo +  ", " +
       SqlFieldNames.T +  ", " +
       SqlFieldNames.MemCount +  ", " +
       SqlFieldNames.LevelFreDist +  ", " +
       SqlFieldNames.LevelUp +  ", " +
       SqlFieldNames.LevelDown +  ", " +
       SqlFieldNames.Created +  ", " +
       SqlFieldNames.Updated + 
       " FROM " + 
       SqlTableName;
     

    //-----------------------------------------------------------------------
    // Fields
    //-----------------------------------------------------------------------

    [SqlName("period", true)]
    public string _period
    {
      // The period column holds the enum's description text, not its member name. This getter
      // produces that text, and Select compares against period.GetEnumDescription() for the same
      // reason.
      get
      {
        return Period.GetEnumDescription();
      }
      set
      {
        // Text read from the database is turned back into the typed Period value here, so the
        // stored text must be one that EnumExtension.Parse maps to an EDcrs3SummaryPeriod.
        Period = (EDcrs3SummaryPeriod)EnumExtension.Parse(typeof(EDcrs3SummaryPeriod),value);
      }
    }

    /// <summary>
    /// This is the typed view of the period used by code and cache keys. The attribute-driven SQL
    /// builders work through the string property _period above.
    /// </summary>
    public EDcrs3SummaryPeriod Period {get; private set;}

    //-----------------------------------------------------------------------
    [SqlName("profile_id", true)]
    public int ProfileId {get; private set;}

    //-----------------------------------------------------------------------
    [SqlName("comp_code", true)]
    public string CompCode {get; private set;}

    //-----------------------------------------------------------------------
    [SqlName("site_no", true)]
    public int SiteNo {get; private set;}

    //-----------------------------------------------------------------------
    [SqlName("t", true)]
    public DateTime T {get; private set;}

    //-----------------------------------------------------------------------
    [SqlName("mem_count")]
    public int MemCount {get; set;}

    //-----------------------------------------------------------------------
    [SqlName("level_fre_dist")]
    public string LevelFreDist {get; set;}

    //-----------------------------------------------------------------------
    [SqlName("level_up")]
    public int LevelUp {get; set;}

    //-----------------------------------------------------------------------
    [SqlName("level_down")]
    public int LevelDown {get; set;}

    //-----------------------------------------------------------------------
    [SqlName("created", false, true, false, true)]
    public DateTime Created {get; set;}

    //-----------------------------------------------------------------------
    [SqlName("updated", false, true, false, true)]
    public DateTime Updated {get; set;}

    

    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Display all fields that make up the primary key<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
      // T is formatted with MyDate here, the same way the cache keys format it, so this text lines
      // up with cache keys when debugging.
      return string.Format("[PK ProfileId='{0}' Period='{1}' CompCode='{2}' SiteNo='{3}' T='{4}' ]", this.ProfileId, this.Period, this.CompCode, this.SiteNo, this.T.MyDate());
    }

    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Display all fields in the Object<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public override string ToString()
    {
      return string.Format("[Dcrs3SiteSum ProfileId='{0}' Period='{1}' CompCode='{2}' SiteNo='{3}' T='{4}' MemCount='{5}' LevelFreDist='{6}' LevelUp='{7}' LevelDown='{8}' ]", this.ProfileId, this.Period, this.CompCode, this.SiteNo, this.T.MyDate(), this.MemCount, this.LevelFreDist, this.LevelUp, this.LevelDown);
    }



    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Create new record (ignore optional/auto values)<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public Dcrs3SiteSum(int profileId, EDcrs3SummaryPeriod period, string compCode, int siteNo, DateTime t, int memCount, string levelFreDist, int levelUp, int levelDown)
    {
      // This constructor is for records not yet in the database. Created and Updated keep
      // DateTime's default value, and the five key values can't be changed afterwards because
      // their setters are private.
      this.ProfileId = profileId;
      this.Period = period;
      this.CompCode = compCode;
      this.SiteNo = siteNo;
      this.T = t;
      this.MemCount = memCount;
      this.LevelFreDist = levelFreDist;
      this.LevelUp = levelUp;
      this.LevelDown = levelDown;
    }

    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Create new record from database query<br/>
    /// This constructor is private so you are forced to use the provided database methods.<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    private Dcrs3SiteSum(int profileId, string period, string compCode, int siteNo, DateTime t, int memCount, string levelFreDist, int levelUp, int levelDown, DateTime created, DateTime updated)
    {
      this.ProfileId = profileId;
      // The database text goes through _period so it is parsed into the Period enum, rather than
      // being set on Period directly.
      this._period = period;
      this.CompCode = compCode;
      this.SiteNo = siteNo;
      this.T = t;
      this.MemCount = memCount;
      this.LevelFreDist = levelFreDist;
      this.LevelUp = levelUp;
      this.LevelDown = levelDown;
      this.Created = created;
      this.Updated = updated;

    }

    //-------------------------------------------------------------------------------------------------------
    // Update
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
      // Return the query we just used
      var query = SqlAtt.GetUpdateQuery(this);
      // The UPDATE text is built from the object's current property values. It is executed first
      // and then returned, so callers can log the exact statement that ran.
      sql.ExecNon(query);
      return query;
    }

    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Insert record to database<br/>
    /// returns: Query used to perform the insert<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
      // Same as calling the two-argument overload with EInsertOption.None.
      return this.Insert(sql, SqlAtt.EInsertOption.None);
    }

    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Insert record to database<br/>
    /// InsertOption.DelayedInsert<br/>
    /// InsertOption.HighPriorityInsert<br/>
    /// InsertOption.IgnoreInsert<br/>
    /// returns: Query used to perform the insert<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
      // Return the query we just used
      var query = SqlAtt.GetInsertQuery(this, true, insertOption);
      // The statement runs through ExecNon before the text is returned. If execution throws, the
      // caller never receives the query.
      sql.ExecNon(query);
      return query;
    }

    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Select Dcrs3SiteSum records by unique keys<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public static Dcrs3SiteSum Select(ISql sql, int profileId, EDcrs3SummaryPeriod period, string compCode, int siteNo, DateTime t, bool useCache=false)
    {
      // With the cache on, a miss calls this method again with useCache left at false, so the
      // lookup goes to the database. Whatever comes back, including null when no row exists, is
      // stored. A stored null is not a hit on a later call: Get returns it as null and the
      // database is queried again.
      if (useCache == true)
      {
        // For example, profileId 7, compCode "A1" and siteNo 3 give "PK_7_<period>_A1_3_<date>".
        // Here the period is formatted by the enum's own ToString, not by its description, and the
        // date by MyDate, the same formatting SelectList_Int uses to fill the cache.
        string cacheKey = string.Format("PK_{0}_{1}_{2}_{3}_{4}", profileId, period, compCode, siteNo, t.MyDate());
        var rec = _cache.Get(cacheKey);
        if (rec != null)
        {
          return rec;
        }
        else
        {
          // Load the record from the database
          rec = Dcrs3SiteSum.Select(sql, profileId, period, compCode, siteNo, t);
          _cache.Set(cacheKey, rec);
          return rec;
        }
      }
      else
      {
        var query = new StringBuilder();
        query.Append("SELECT " +
          SqlFieldNames.ProfileId +  ", " +
          SqlFieldNames.Period +  ", " +
          SqlFieldNames.CompCode +  ", " +
          SqlFieldNames.SiteNo +  ", " +
          SqlFieldNames.T +  ", " +
          SqlFieldNames.MemCount +  ", " +
          SqlFieldNames.LevelFreDist +  ", " +
          SqlFieldNames.LevelUp +  ", " +
          SqlFieldNames.LevelDown +  ", " +
          SqlFieldNames.Created +  ", " +
          SqlFieldNames.Updated + 
          " FROM " + 
          SqlTableName);

        // Every value goes through sql.Esc. The period is compared by its description text,
        // because that is what the column stores.
        query.Append(" WHERE " + SqlFieldNames.ProfileId + " = " + sql.Esc(profileId));
        query.Append(" AND " + SqlFieldNames.Period + " = " + sql.Esc(period.GetEnumDescription()));
        query.Append(" AND " + SqlFieldNames.CompCode + " = " + sql.Esc(compCode));
        query.Append(" AND " + SqlFieldNames.SiteNo + " = " + sql.Esc(siteNo));
        query.Append(" AND " + SqlFieldNames.T + " = " + sql.Esc(t));

        // Only the first row of the result is used. An empty result returns null, and the reader
        // is disposed either way.
        using(var r = sql.Exec(query.ToString()))
        {
          if(r.Read())
          {
            return Dcrs3SiteSum.PopRec(r);
          }
          else
          {
            return null;
          }
        }
      }
    }

    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Select A List of Dcrs3SiteSum Records<br/>
    /// based on a given where clause<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public static List<Dcrs3SiteSum> SelectList(ISql sql, string where = null, bool addResultToCache = false)
    {
      // The where text is appended as-is after " WHERE ", so the caller must pass ready, escaped
      // SQL. Null or empty text selects the whole table.
      string query = Dcrs3SiteSum.SelectFieldList;
      if (string.IsNullOrEmpty(where) == false)
        query += " WHERE " + @where;

      return Dcrs3SiteSum.SelectList_Int(sql, query, addResultToCache);
    }

    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Select A List of Dcrs3SiteSum Records<br/>
    /// based on a join plus a given where clause<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public static List<Dcrs3SiteSum> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
    {
      // The join text follows " JOIN " as given, so the caller writes the joined table and its ON
      // clause. Only this table's qualified columns are selected, which keeps PopRec's positional
      // reads valid.
      string query = "SELECT " +
          SqlFieldNames.ProfileId +  ", " +
          SqlFieldNames.Period +  ", " +
          SqlFieldNames.CompCode +  ", " +
          SqlFieldNames.SiteNo +  ", " +
          SqlFieldNames.T +  ", " +
          SqlFieldNames.MemCount +  ", " +
          SqlFieldNames.LevelFreDist +  ", " +
          SqlFieldNames.LevelUp +  ", " +
          SqlFieldNames.LevelDown +  ", " +
          SqlFieldNames.Created +  ", " +
          SqlFieldNames.Updated + 
          " FROM " + 
          SqlTableName + " JOIN " + join;
      if (string.IsNullOrEmpty(where) == false)
        query += " WHERE " + @where;

      return Dcrs3SiteSum.SelectList_Int(sql, query, addResultToCache);
    }

    /// <summary>
    /// Runs the finished query and builds one object per row through PopRec. The reader is closed
    /// before any caching starts.
    /// </summary>
    private static List<Dcrs3SiteSum> SelectList_Int(ISql sql, string query, bool addResultToCache)
    {
      var items = new List<Dcrs3SiteSum>();

      using(var r = sql.Exec(query))
      {
        while(r.Read())
        {
          items.Add(Dcrs3SiteSum.PopRec(r));
        }
      }

      if (addResultToCache == true)
      {
        foreach (var rec in items)
        {
          // The key format matches Select's exactly, so rows loaded here are found by a later
          // Select with useCache until they expire.
          string cacheKey = string.Format("PK_{0}_{1}_{2}_{3}_{4}", rec.ProfileId, rec.Period, rec.CompCode, rec.SiteNo, rec.T.MyDate());
          _cache.Set(cacheKey, rec);
        }

      }

      return items;
    }

    /// <summary>
    /// Reads by column index, so it depends on the select list order: profile_id, period,
    /// comp_code, site_no, t, mem_count, level_fre_dist, level_up, level_down, created, updated.
    /// </summary>
    private static Dcrs3SiteSum PopRec(IRtMySqlDataReader r)
    {
      return new Dcrs3SiteSum(/*profileId*/ r.GetInt32(0), /*period*/ r.GetString(1), /*compCode*/ r.GetString(2), /*siteNo*/ r.GetInt32(3), /*t*/ r.GetDateTime(4), /*memCount*/ r.GetInt32(5), /*levelFreDist*/ r.GetString(6), /*levelUp*/ r.GetInt32(7), /*levelDown*/ r.GetInt32(8), /*created*/ r.GetDateTime(9), /*updated*/ r.GetDateTime(10));
    }



    //-------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Bulk insert records<br/>
    /// Great for bulk inserts.<br/>
    /// </summary>
    //-------------------------------------------------------------------------------------------------------
    [DebuggerStepThrough]
    public static void BulkInsert(ISql sql, IEnumerable<Dcrs3SiteSum> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
    {
      // Null or empty input sends no query. Count() walks the sequence once here, and the foreach
      // below walks it again.
      if (items == null || items.Count() == 0)
        return;

      // One Query can only have 1048576 characters in it
      var query = new StringBuilder();
      foreach (var item in items)
      {
        // Each batch starts with one insert header and then comma-separated rows. After a flush
        // sets Length to 0, the next item starts a fresh header.
        if (query.Length == 0)
          query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
        else
          query.Append(", ");

        // The includePrimaryKey value passed to the header is passed to each row as well, so the
        // header's columns and each row's values are built from the same setting.
        query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

        // Just to be safe, don't go over 1047552 characters in a query
        if (query.Length > 1047552)
        {
          // The size check runs after a row is appended, so a batch can pass 1047552 characters by
          // up to one row. That leaves 1024 characters of room below the 1048576 limit for that
          // last row.
          sql.ExecNon(query);
          query.Length = 0;
        }
      }

      // Did we have any left over?
      if (query.Length > 0)
      {
        // Sends the final partial batch. This also covers inputs too small to ever reach the
        // threshold.
        sql.ExecNon(query);
      }
    }



    //-------------------------------------------------------------------------------------------------------
    // Caching
    //-------------------------------------------------------------------------------------------------------
    private static Cache _cache = new Cache();
    /// <summary>
    /// Also used by the static SelectFieldList initializer and in every FROM clause.
    /// </summary>
    public static string SqlTableName
    {
      get
      {
        return "`dcrs3_site_sum`";
      }
    }

    /// <summary>
    /// Holds cached records for this table. The constructor registers the cache with AutoCache and
    /// takes its maximum entry age from that call. All access to the dictionary in Items, Flush,
    /// Get and Set happens under a lock on the dictionary.
    /// </summary>
    class Cache : IAutoCache
    {
      private Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

      public Cache()
      {
        this.MaxCacheAge = AutoCache.RegisterCache(this);
      }

      public IEnumerable<ICacheRec> Items
      {
        get
        {
          // Returns a copy of the entries made under the lock, so callers can iterate it while
          // other threads keep calling Set or Get.
          lock(_items)
          {
            var list = new List<ICacheRec>(_items.Count);
            foreach (var item in _items.Values)
            {
              list.Add(item);
            }
            return list;
          }
        }

      }

      public TimeSpan MaxCacheAge
      {
        get;set;
      }

      public string CacheTableName
      {
        get
        {
          return "dcrs3_site_sum";
        }
      }

      /// <summary>
      /// Removes every entry, expired or not. Later Select calls with useCache go back to the
      /// database.
      /// </summary>
      public void Flush()
      {
        lock(_items)
        {
          _items.Clear();
        }
      }

      /// <summary>
      /// Counts keys, including those whose entry Get has already expired to null.
      /// </summary>
      public int Count()
      {
        return _items.Count();
      }

      /// <summary>
      /// Returns null in three cases: the key was never stored, its entry was expired earlier, or
      /// the stored record itself is null.
      /// </summary>
      public Dcrs3SiteSum Get(string cacheKey)
      {
        lock (_items)
        {
          if (_items.ContainsKey(cacheKey) == false)
            return null;

          var item = _items[cacheKey];
          if (item == null)
            return null;

          // An entry counts as fresh only while its age is strictly below MaxCacheAge. Once it is
          // old, the key is kept but its entry is set to null, so the next Set for that key
          // replaces it.
          if (item.Age < this.MaxCacheAge)
          {
            return item.Item;
          }
          else
          {
            // Expire it
            _items[cacheKey] = null;
            return null;
          }
        }
      }

      /// <summary>
      /// Always stores a new CacheRec, which resets the entry's age to zero even when the key
      /// already exists. The CacheRec is built before the lock is taken.
      /// </summary>
      public void Set(string cacheKey, Dcrs3SiteSum rec)
      {
        var cacheRec = new CacheRec(cacheKey, rec);
        lock(_items)
        {
          if (_items.ContainsKey(cacheKey) == false)
            _items.Add(cacheKey, cacheRec);
          else
            _items[cacheKey] = cacheRec;
        }
      }

      public override string ToString()
      {
        return string.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, _items.Count);
      }
    }

    /// <summary>
    /// Pairs a cached record with its key and the UTC time it was stored. Age is worked out from
    /// that time each time it is read.
    /// </summary>
    class CacheRec : ICacheRec
    {
      public string CacheKey
      {
        get;private set;
      }

      public Dcrs3SiteSum Item 
      {
        get;private set;
      }

      /// <summary>
      /// Gives the record as a plain object, for code that handles entries through ICacheRec
      /// without knowing their type.
      /// </summary>
      public object ItemAsObject
      {
        get
        {
          return this.Item;
        }
      }

      public DateTime Created
      {
        get;private set;
      }

      public TimeSpan Age
      {
        get
        {
          // Created and the current time are both taken in UTC, so Age is not shifted by local
          // clock or daylight-saving changes.
          return DateTime.UtcNow - this.Created;
        }
      }

      public CacheRec(string cacheKey, Dcrs3SiteSum rec)
      {
        this.CacheKey = cacheKey;
        this.Item = rec;
        this.Created = DateTime.UtcNow;
      }

      public override string ToString()
      {
        // Shows the creation time and key, which is enough to find an entry when inspecting the
        // cache.
        return string.Format("[CacheItem created='{0}' key='{1}']", this.Created.MyDt(), this.CacheKey);
      }
    }
  }
}
