/*
 * Maps rows of the tg_shift table to TgShift objects and back through an ISql connection. The
 * static Select methods append a WHERE clause to a fixed column list, run it, and turn each reader
 * row into an object with PopRec, which reads by column position. Insert and Update pass the
 * object to SqlAtt for the statement text, execute it, and return that text; Insert also copies
 * the new row id into RecId. A private static cache, keyed by primary key or by member code plus
 * shift start, can answer lookups before the database is queried. BulkInsert packs many objects
 * into multi-row INSERT statements, sent in size-limited batches.
 */
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


// ReSharper disable InconsistentNaming

namespace VelvoVex.Core.DAO.Objects {
  /// <summary>
  /// One instance is one tg_shift row; RecId is filled from the database, either by a Select or
  /// after Insert, while every other column is freely settable.
  /// </summary>
  [SqlName("tg_shift", false, true, false, false, false)]
  public class TgShift : IDbCrud {
    /// <summary>
    /// Column order here is the contract with PopRec, which reads index 0 as rec_id through index
    /// 37 as created, so any column added, removed or moved must change PopRec and the copy inside
    /// SelectList_WithJoin the same way.
    /// </summary>
    private const string SelectFieldList = "SELECT `tg_shift`.`rec_id`, `tg_shift`.`comp_code`, `tg_shift`.`mem_code`, `tg_shift`.`site`, `tg_shift`.`shift_start`, `tg_shift`.`shift_end`, `tg_shift`.`sum_odo`, `tg_shift`.`time_w`, `tg_shift`.`time_r`, `tg_shift`.`time_a`, `tg_shift`.`time_d`, `tg_shift`.`lead_in`, `tg_shift`.`lead_out`, `tg_shift`.`lead_in_tol`, `tg_shift`.`lead_out_tol`, `tg_shift`.`s_lead_in`, `tg_shift`.`s_lead_out`, `tg_shift`.`s_lead_in_tol`, `tg_shift`.`s_lead_out_tol`, `tg_shift`.`agency_code`, `tg_shift`.`duty_count`, `tg_shift`.`t_min_duty_card`, `tg_shift`.`t_min_duty_wtd`, `tg_shift`.`mins_min_duty_diff`, `tg_shift`.`wtd_min_method`, `tg_shift`.`t_max_duty_card`, `tg_shift`.`t_max_duty_wtd`, `tg_shift`.`mins_max_duty_diff`, `tg_shift`.`wtd_max_method`, `tg_shift`.`drive_sum`, `tg_shift`.`drive_max`, `tg_shift`.`break_sum`, `tg_shift`.`break_max`, `tg_shift`.`poa_sum`, `tg_shift`.`poa_max`, `tg_shift`.`work_sum`, `tg_shift`.`work_max`, `tg_shift`.`created` FROM `tg_shift`";

    /// <summary>
    /// Shared by every caller and thread in the process, so cached objects are the same instances
    /// handed to all callers; changing a property on one changes what later cache hits return.
    /// </summary>
    private static readonly Cache _cache = new Cache();

    /// <summary>
    /// Maps string keys to CacheRec entries; every member that reads or writes the dictionary,
    /// except Count, locks on the dictionary itself.
    /// </summary>
    private class Cache : IAutoCache {
      private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

      public Cache() {
        // The value returned by AutoCache registration becomes MaxCacheAge, the age at which Get
        // stops returning an entry.
        MaxCacheAge = AutoCache.RegisterCache(this);
      }

      public IEnumerable<ICacheRec> Items {
        get {
          lock ( _items ) {
            // Copies the values under the lock, so callers can enumerate the result while other
            // threads keep changing the dictionary; slots that Get expired hold null and come
            // through as null items.
            List<ICacheRec> ret = new List<ICacheRec>( _items.Count );
            foreach ( CacheRec cr in _items.Values ) {
              ret.Add( cr );
            }
            return ret;
          }
        }
      }

      public TimeSpan MaxCacheAge { get; set; }

      public string CacheTableName => "tg_shift";

      /// <summary>
      /// Removes every key, including the null slots left by expiry.
      /// </summary>
      public void Flush() {
        lock ( _items ) {
          _items.Clear();
        }
      }

      public int Count() {
        // Counts every key, so keys whose entries were expired to null by Get are still included.
        return _items.Count();
      }

      /// <summary>
      /// Returns null in three cases: the key is missing, its slot holds null, or the entry is too
      /// old. For example, with a MaxCacheAge of five minutes, an entry set six minutes ago has an
      /// Age above the limit, so its slot is set to null and null is returned. The key stays in the
      /// dictionary until the next Set replaces it. A stored entry whose Item is null also returns
      /// null, so a cached "not found" looks the same as a miss.
      /// </summary>
      public TgShift Get(string cacheKey) {
        lock ( _items ) {
          if ( !_items.ContainsKey( cacheKey ) ) {
            return null;
          }
          CacheRec rec = _items[cacheKey];
          if ( rec == null ) {
            return null;
          }
          if ( rec.Age < MaxCacheAge ) {
            return rec.Item;
          }
          _items[cacheKey] = null;
          return null;
        }
      }

      /// <summary>
      /// The entry and its timestamp are built before taking the lock. Both branches leave a fresh
      /// entry under the key, so a Set always restarts the entry's age.
      /// </summary>
      public void Set(string cacheKey, TgShift rec) {
        CacheRec newRec = new CacheRec( cacheKey, rec );
        lock ( _items ) {
          if ( !_items.ContainsKey( cacheKey ) ) {
            _items.Add( cacheKey, newRec );
            return;
          }
          _items[cacheKey] = newRec;
        }
      }

      public override string ToString() {
        return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
      }
    }

    /// <summary>
    /// Holds one cached object with the UTC time it was stored; nothing can change it after
    /// construction.
    /// </summary>
    private class CacheRec : ICacheRec {
      public CacheRec(string cacheKey, TgShift rec) {
        CacheKey = cacheKey;
        Item = rec;
        Created = DateTime.UtcNow;
      }

      public string CacheKey { get; private set; }

      public TgShift Item { get; private set; }

      public object ItemAsObject => Item;

      public DateTime Created { get; private set; }

      /// <summary>
      /// Worked out on each read from UTC times, so a change to the local clock offset does not
      /// alter an entry's age.
      /// </summary>
      public TimeSpan Age => DateTime.UtcNow - Created;

      public override string ToString() {
        return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
      }
    }

    /// <summary>
    /// Only the private constructor, filled from a row, and Insert, from the connection's last
    /// insert id, assign this, so an object built with the public constructor reads 0 until
    /// inserted.
    /// </summary>
    [SqlName("rec_id", true, true, false, false, true)]
    public ulong RecId { get; private set; }

    [SqlName("comp_code", false, true, false, false, false)]
    public string CompCode { get; set; }

    [SqlName("mem_code", false, true, false, false, false)]
    public int MemCode { get; set; }

    [SqlName("site", false, true, false, false, false)]
    public int? Site { get; set; }

    [SqlName("shift_start", false, true, false, false, false)]
    public DateTime ShiftStart { get; set; }

    [SqlName("shift_end", false, true, false, false, false)]
    public DateTime ShiftEnd { get; set; }

    [SqlName("sum_odo", false, true, false, false, false)]
    public int? SumOdo { get; set; }

    [SqlName("time_w", false, true, false, false, false)]
    public uint? TimeW { get; set; }

    [SqlName("time_r", false, true, false, false, false)]
    public uint? TimeR { get; set; }

    [SqlName("time_a", false, true, false, false, false)]
    public uint? TimeA { get; set; }

    [SqlName("time_d", false, true, false, false, false)]
    public uint? TimeD { get; set; }

    [SqlName("lead_in", false, true, false, false, false)]
    public uint? LeadIn { get; set; }

    [SqlName("lead_out", false, true, false, false, false)]
    public uint? LeadOut { get; set; }

    /// <summary>
    /// The four tolerance columns are plain uint, unlike LeadIn and LeadOut, matching the
    /// non-nullable GetUInt32 reads at positions 13, 14, 17 and 18 in PopRec.
    /// </summary>
    [SqlName("lead_in_tol", false, true, false, false, false)]
    public uint LeadInTol { get; set; }

    [SqlName("lead_out_tol", false, true, false, false, false)]
    public uint LeadOutTol { get; set; }

    [SqlName("s_lead_in", false, true, false, false, false)]
    public uint? SLeadIn { get; set; }

    [SqlName("s_lead_out", false, true, false, false, false)]
    public uint? SLeadOut { get; set; }

    [SqlName("s_lead_in_tol", false, true, false, false, false)]
    public uint SLeadInTol { get; set; }

    [SqlName("s_lead_out_tol", false, true, false, false, false)]
    public uint SLeadOutTol { get; set; }

    [SqlName("agency_code", false, true, false, false, false)]
    public uint? AgencyCode { get; set; }

    /// <summary>
    /// Non-nullable, matching the GetInt32 read at position 20.
    /// </summary>
    [SqlName("duty_count", false, true, false, false, false)]
    public int DutyCount { get; set; }

    [SqlName("t_min_duty_card", false, true, false, false, false)]
    public DateTime? TMinDutyCard { get; set; }

    [SqlName("t_min_duty_wtd", false, true, false, false, false)]
    public DateTime? TMinDutyWtd { get; set; }

    [SqlName("mins_min_duty_diff", false, true, false, false, false)]
    public int? MinsMinDutyDiff { get; set; }

    [SqlName("wtd_min_method", false, true, false, false, false)]
    public string WtdMinMethod { get; set; }

    [SqlName("t_max_duty_card", false, true, false, false, false)]
    public DateTime? TMaxDutyCard { get; set; }

    [SqlName("t_max_duty_wtd", false, true, false, false, false)]
    public DateTime? TMaxDutyWtd { get; set; }

    [SqlName("mins_max_duty_diff", false, true, false, false, false)]
    public int? MinsMaxDutyDiff { get; set; }

    [SqlName("wtd_max_method", false, true, false, false, false)]
    public string WtdMaxMethod { get; set; }

    [SqlName("drive_sum", false, true, false, false, false)]
    public int? DriveSum { get; set; }

    [SqlName("drive_max", false, true, false, false, false)]
    public int? DriveMax { get; set; }

    [SqlName("break_sum", false, true, false, false, false)]
    public int? BreakSum { get; set; }

    [SqlName("break_max", false, true, false, false, false)]
    public int? BreakMax { get; set; }

    [SqlName("poa_sum", false, true, false, false, false)]
    public int? PoaSum { get; set; }

    [SqlName("poa_max", false, true, false, false, false)]
    public int? PoaMax { get; set; }

    [SqlName("work_sum", false, true, false, false, false)]
    public int? WorkSum { get; set; }

    [SqlName("work_max", false, true, false, false, false)]
    public int? WorkMax { get; set; }

    /// <summary>
    /// Not a parameter of the public constructor, so a new object holds default(DateTime) here;
    /// Insert does not reload it, so only an object that comes from a Select has the stored value.
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created { get; set; }

    [DebuggerStepThrough]
    public string ToString_PrimaryKey() {
      // Gives only the key column, for messages that need to identify the row without dumping
      // every field.
      return $"[PK RecId='{RecId}' ]";
    }

    [DebuggerStepThrough]
    public override string ToString() {
      // Lists every column except Created.
      return $"[TgShift RecId='{RecId}' CompCode='{CompCode}' MemCode='{MemCode}' Site='{Site}' ShiftStart='{ShiftStart.MyDt()}' ShiftEnd='{ShiftEnd.MyDt()}' SumOdo='{SumOdo}' TimeW='{TimeW}' TimeR='{TimeR}' TimeA='{TimeA}' TimeD='{TimeD}' LeadIn='{LeadIn}' LeadOut='{LeadOut}' LeadInTol='{LeadInTol}' LeadOutTol='{LeadOutTol}' SLeadIn='{SLeadIn}' SLeadOut='{SLeadOut}' SLeadInTol='{SLeadInTol}' SLeadOutTol='{SLeadOutTol}' AgencyCode='{AgencyCode}' DutyCount='{DutyCount}' TMinDutyCard='{TMinDutyCard.MyDt()}' TMinDutyWtd='{TMinDutyWtd.MyDt()}' MinsMinDutyDiff='{MinsMinDutyDiff}' WtdMinMethod='{WtdMinMethod}' TMaxDutyCard='{TMaxDutyCard.MyDt()}' TMaxDutyWtd='{TMaxDutyWtd.MyDt()}' MinsMaxDutyDiff='{MinsMaxDutyDiff}' WtdMaxMethod='{WtdMaxMethod}' DriveSum='{DriveSum}' DriveMax='{DriveMax}' BreakSum='{BreakSum}' BreakMax='{BreakMax}' PoaSum='{PoaSum}' PoaMax='{PoaMax}' WorkSum='{WorkSum}' WorkMax='{WorkMax}' ]";
    }

    /// <summary>
    /// These names are backtick-quoted and qualified with the table, so callers can put them in the
    /// where and join text given to SelectList and SelectList_WithJoin without clashing with
    /// columns of joined tables.
    /// </summary>
    public static string SqlTableName => "`tg_shift`";

    public static class SqlFieldNames {
      public static string RecId => "`tg_shift`.`rec_id`";

      public static string CompCode => "`tg_shift`.`comp_code`";

      public static string MemCode => "`tg_shift`.`mem_code`";

      public static string Site => "`tg_shift`.`site`";

      public static string ShiftStart => "`tg_shift`.`shift_start`";

      public static string ShiftEnd => "`tg_shift`.`shift_end`";

      public static string SumOdo => "`tg_shift`.`sum_odo`";

      public static string TimeW => "`tg_shift`.`time_w`";

      public static string TimeR => "`tg_shift`.`time_r`";

      public static string TimeA => "`tg_shift`.`time_a`";

      public static string TimeD => "`tg_shift`.`time_d`";

      public static string LeadIn => "`tg_shift`.`lead_in`";

      public static string LeadOut => "`tg_shift`.`lead_out`";

      public static string LeadInTol => "`tg_shift`.`lead_in_tol`";

      public static string LeadOutTol => "`tg_shift`.`lead_out_tol`";

      public static string SLeadIn => "`tg_shift`.`s_lead_in`";

      public static string SLeadOut => "`tg_shift`.`s_lead_out`";

      public static string SLeadInTol => "`tg_shift`.`s_lead_in_tol`";

      public static string SLeadOutTol => "`tg_shift`.`s_lead_out_tol`";

      public static string AgencyCode => "`tg_shift`.`agency_code`";

      public static string DutyCount => "`tg_shift`.`duty_count`";

      public static string TMinDutyCard => "`tg_shift`.`t_min_duty_card`";

      public static string TMinDutyWtd => "`tg_shift`.`t_min_duty_wtd`";

      public static string MinsMinDutyDiff => "`tg_shift`.`mins_min_duty_diff`";

      public static string WtdMinMethod => "`tg_shift`.`wtd_min_method`";

      public static string TMaxDutyCard => "`tg_shift`.`t_max_duty_card`";

      public static string TMaxDutyWtd => "`tg_shift`.`t_max_duty_wtd`";

      public static string MinsMaxDutyDiff => "`tg_shift`.`mins_max_duty_diff`";

      public static string WtdMaxMethod => "`tg_shift`.`wtd_max_method`";

      public static string DriveSum => "`tg_shift`.`drive_sum`";

      public static string DriveMax => "`tg_shift`.`drive_max`";

      public static string BreakSum => "`tg_shift`.`break_sum`";

      public static string BreakMax => "`tg_shift`.`break_max`";

      public static string PoaSum => "`tg_shift`.`poa_sum`";

      public static string PoaMax => "`tg_shift`.`poa_max`";

      public static string WorkSum => "`tg_shift`.`work_sum`";

      public static string WorkMax => "`tg_shift`.`work_max`";

      public static string Created => "`tg_shift`.`created`";
    }

    /// <summary>
    /// Used to build a new row before Insert; RecId and Created are left at their defaults.
    /// </summary>
    [DebuggerStepThrough]
    public TgShift(string compCode, int memCode, int? site, DateTime shiftStart, DateTime shiftEnd, int? sumOdo, uint? timeW, uint? timeR, uint? timeA, uint? timeD, uint? leadIn, uint? leadOut, uint leadInTol, uint leadOutTol, uint? sLeadIn, uint? sLeadOut, uint sLeadInTol, uint sLeadOutTol, uint? agencyCode, int dutyCount, DateTime? tMinDutyCard, DateTime? tMinDutyWtd, int? minsMinDutyDiff, string? wtdMinMethod, DateTime? tMaxDutyCard, DateTime? tMaxDutyWtd, int? minsMaxDutyDiff, string? wtdMaxMethod, int? driveSum, int? driveMax, int? breakSum, int? breakMax, int? poaSum, int? poaMax, int? workSum, int? workMax) {
      CompCode = compCode;
      MemCode = memCode;
      Site = site;
      ShiftStart = shiftStart;
      ShiftEnd = shiftEnd;
      SumOdo = sumOdo;
      TimeW = timeW;
      TimeR = timeR;
      TimeA = timeA;
      TimeD = timeD;
      LeadIn = leadIn;
      LeadOut = leadOut;
      LeadInTol = leadInTol;
      LeadOutTol = leadOutTol;
      SLeadIn = sLeadIn;
      SLeadOut = sLeadOut;
      SLeadInTol = sLeadInTol;
      SLeadOutTol = sLeadOutTol;
      AgencyCode = agencyCode;
      DutyCount = dutyCount;
      TMinDutyCard = tMinDutyCard;
      TMinDutyWtd = tMinDutyWtd;
      MinsMinDutyDiff = minsMinDutyDiff;
      WtdMinMethod = wtdMinMethod;
      TMaxDutyCard = tMaxDutyCard;
      TMaxDutyWtd = tMaxDutyWtd;
      MinsMaxDutyDiff = minsMaxDutyDiff;
      WtdMaxMethod = wtdMaxMethod;
      DriveSum = driveSum;
      DriveMax = driveMax;
      BreakSum = breakSum;
      BreakMax = breakMax;
      PoaSum = poaSum;
      PoaMax = poaMax;
      WorkSum = workSum;
      WorkMax = workMax;
    }

    /// <summary>
    /// Takes every column, RecId and Created included, in the same order as the SELECT list; only
    /// PopRec calls it.
    /// </summary>
    [DebuggerStepThrough]
    private TgShift(ulong recId, string compCode, int memCode, int? site, DateTime shiftStart, DateTime shiftEnd, int? sumOdo, uint? timeW, uint? timeR, uint? timeA, uint? timeD, uint? leadIn, uint? leadOut, uint leadInTol, uint leadOutTol, uint? sLeadIn, uint? sLeadOut, uint sLeadInTol, uint sLeadOutTol, uint? agencyCode, int dutyCount, DateTime? tMinDutyCard, DateTime? tMinDutyWtd, int? minsMinDutyDiff, string wtdMinMethod, DateTime? tMaxDutyCard, DateTime? tMaxDutyWtd, int? minsMaxDutyDiff, string wtdMaxMethod, int? driveSum, int? driveMax, int? breakSum, int? breakMax, int? poaSum, int? poaMax, int? workSum, int? workMax, DateTime created) {
      RecId = recId;
      CompCode = compCode;
      MemCode = memCode;
      Site = site;
      ShiftStart = shiftStart;
      ShiftEnd = shiftEnd;
      SumOdo = sumOdo;
      TimeW = timeW;
      TimeR = timeR;
      TimeA = timeA;
      TimeD = timeD;
      LeadIn = leadIn;
      LeadOut = leadOut;
      LeadInTol = leadInTol;
      LeadOutTol = leadOutTol;
      SLeadIn = sLeadIn;
      SLeadOut = sLeadOut;
      SLeadInTol = sLeadInTol;
      SLeadOutTol = sLeadOutTol;
      AgencyCode = agencyCode;
      DutyCount = dutyCount;
      TMinDutyCard = tMinDutyCard;
      TMinDutyWtd = tMinDutyWtd;
      MinsMinDutyDiff = minsMinDutyDiff;
      WtdMinMethod = wtdMinMethod;
      TMaxDutyCard = tMaxDutyCard;
      TMaxDutyWtd = tMaxDutyWtd;
      MinsMaxDutyDiff = minsMaxDutyDiff;
      WtdMaxMethod = wtdMaxMethod;
      DriveSum = driveSum;
      DriveMax = driveMax;
      BreakSum = breakSum;
      BreakMax = breakMax;
      PoaSum = poaSum;
      PoaMax = poaMax;
      WorkSum = workSum;
      WorkMax = workMax;
      Created = created;
    }

    [DebuggerStepThrough]
    public string Update(ISql sql) {
      // The statement is built from the property values at call time and executed at once; the
      // returned text lets callers log what ran.
      string query = SqlAtt.GetUpdateQuery( this );
      sql.ExecNon(query );
      return query;
    }

    [DebuggerStepThrough]
    public string Insert(ISql sql) {
      // Same as the two-argument overload with the Normal insert option.
      return Insert( sql, SqlAtt.EInsertOption.Normal );
    }

    [DebuggerStepThrough]
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
      // The false argument leaves the primary key out of the statement, so the database assigns
      // it, and LastInsertID is read straight after on the same sql object to store that id.
      string query = SqlAtt.GetInsertQuery( this, false, insertOption );
      sql.ExecNon(query );
      RecId = (ulong)sql.LastInsertID;
      return query;
    }

    [DebuggerStepThrough]
    public static TgShift Select(ISql sql, ulong recId, bool useCache = false) {
      if ( useCache ) {
        string cacheKey = $"PK_{recId}";
        TgShift cacheItem = _cache.Get( cacheKey );
        if ( cacheItem != null ) {
          return cacheItem;
        }
        cacheItem = Select( sql, recId, false );
        _cache.Set( cacheKey, cacheItem );
        return cacheItem;
      }
      string query = SelectFieldList + " WHERE `tg_shift`.`rec_id` = " + sql.Esc(recId );
      using ( var r = sql.Exec(query ) ) {
        if ( r.Read() ) {
          return PopRec( r );
        }
        return null;
      }
    }

    [DebuggerStepThrough]
    public static TgShift Select(ISql sql, int memCode, DateTime shiftStart, bool useCache = false) {
      if ( useCache ) {
        string cacheKey = $"UK0_{memCode}_{shiftStart.MyDt()}";
        TgShift cacheItem = _cache.Get( cacheKey );
        if ( cacheItem != null ) {
          return cacheItem;
        }
        cacheItem = Select( sql, memCode, shiftStart, false );
        _cache.Set( cacheKey, cacheItem );
        return cacheItem;
      }
      string query = SelectFieldList + " WHERE `tg_shift`.`mem_code` = " + sql.Esc(memCode ) + " AND `tg_shift`.`shift_start` = " + sql.Esc(shiftStart );
      using ( var r = sql.Exec(query ) ) {
        if ( r.Read() ) {
          return PopRec( r );
        }
        return null;
      }
    }

    [DebuggerStepThrough]
    public static List<TgShift> SelectList(ISql sql, string? where = null, bool addResultToCache = false) {
      string query = SelectFieldList;
      if ( !string.IsNullOrEmpty(where ) ) {
        query += " WHERE " + where;
      }
      return SelectList_Int( sql, query, addResultToCache );
    }

    [DebuggerStepThrough]
    public static List<TgShift> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false) {
      string query = "SELECT `tg_shift`.`rec_id`, `tg_shift`.`comp_code`, `tg_shift`.`mem_code`, `tg_shift`.`site`, `tg_shift`.`shift_start`, `tg_shift`.`shift_end`, `tg_shift`.`sum_odo`, `tg_shift`.`time_w`, `tg_shift`.`time_r`, `tg_shift`.`time_a`, `tg_shift`.`time_d`, `tg_shift`.`lead_in`, `tg_shift`.`lead_out`, `tg_shift`.`lead_in_tol`, `tg_shift`.`lead_out_tol`, `tg_shift`.`s_lead_in`, `tg_shift`.`s_lead_out`, `tg_shift`.`s_lead_in_tol`, `tg_shift`.`s_lead_out_tol`, `tg_shift`.`agency_code`, `tg_shift`.`duty_count`, `tg_shift`.`t_min_duty_card`, `tg_shift`.`t_min_duty_wtd`, `tg_shift`.`mins_min_duty_diff`, `tg_shift`.`wtd_min_method`, `tg_shift`.`t_max_duty_card`, `tg_shift`.`t_max_duty_wtd`, `tg_shift`.`mins_max_duty_diff`, `tg_shift`.`wtd_max_method`, `tg_shift`.`drive_sum`, `tg_shift`.`drive_max`, `tg_shift`.`break_sum`, `tg_shift`.`break_max`, `tg_shift`.`poa_sum`, `tg_shift`.`poa_max`, `tg_shift`.`work_sum`, `tg_shift`.`work_max`, `tg_shift`.`created` FROM `tg_shift` JOIN " + join;
      if ( !string.IsNullOrEmpty(where ) ) {
        query += " WHERE " + where;
      }
      return SelectList_Int( sql, query, addResultToCache );
    }

    /// <summary>
    /// Reads every row into the list and closes the reader before caching. With addResultToCache,
    /// each object is stored only under its "PK_" key, so later lookups by member code and shift
    /// start still go to the database.
    /// </summary>
    private static List<TgShift> SelectList_Int(ISql sql, string query, bool addResultToCache) {
      var ret = new List<TgShift>();
      using ( var r = sql.Exec(query ) ) {
        while ( r.Read() ) {
          ret.Add( PopRec( r ) );
        }
      }
      if ( addResultToCache ) {
        foreach ( TgShift rec in ret ) {
          string cacheKey = $"PK_{rec.RecId}";
          _cache.Set( cacheKey, rec );
        }
      }
      return ret;
    }

    private static TgShift PopRec(IRtMySqlDataReader r) {
      // Position-based reads follow SelectFieldList; the getters ending in N are used for the
      // nullable columns and return null for a NULL value.
      return new TgShift( r.GetUInt64(0), r.GetString(1), r.GetInt32(2), r.GetInt32N(3), r.GetDateTime(4), r.GetDateTime(5), r.GetInt32N(6), r.GetUInt32N(7), r.GetUInt32N(8), r.GetUInt32N(9), r.GetUInt32N(10), r.GetUInt32N(11), r.GetUInt32N(12), r.GetUInt32(13), r.GetUInt32(14), r.GetUInt32N(15), r.GetUInt32N(16), r.GetUInt32(17), r.GetUInt32(18), r.GetUInt32N(19), r.GetInt32(20), r.GetDateTimeN(21), r.GetDateTimeN(22), r.GetInt32N(23), r.GetStringN(24), r.GetDateTimeN(25), r.GetDateTimeN(26), r.GetInt32N(27), r.GetStringN(28), r.GetInt32N(29), r.GetInt32N(30), r.GetInt32N(31), r.GetInt32N(32), r.GetInt32N(33), r.GetInt32N(34), r.GetInt32N(35), r.GetInt32N(36), r.GetDateTime(37) );
    }

    [DebuggerStepThrough]
    public static void BulkInsert(ISql sql, IEnumerable<TgShift> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal) {
      // Count() walks the sequence once and the loop walks it again, so a lazily built sequence is
      // produced twice. A null or empty input returns without touching the database.
      if ( items == null || items.Count() == 0 ) {
        return;
      }
      var preQuery = new StringBuilder();
      foreach ( TgShift item in items ) {
        // The first row of each batch gets the insert header, and every later row gets a ", "
        // separator, so each executed batch is one multi-row statement.
        if ( preQuery.Length == 0 ) {
          preQuery.Append(SqlAtt.GetInsertHeader( item, includePrimaryKey, insertOption ) );
        } else {
          preQuery.Append(", " );
        }
        preQuery.Append(SqlAtt.GetInsertRow( item, includePrimaryKey ) );
        // The size is checked after a row is appended, so a batch can exceed 1047552 characters by
        // up to one row. With rows of about 500 characters, a batch is sent after roughly 2096
        // rows. Resetting Length to 0 makes the next row start a new header.
        if ( preQuery.Length > 1047552 ) {
          sql.ExecNon(preQuery );
          preQuery.Length = 0;
        }
      }
      // Sends the last partial batch. RecId is not set on any item by a bulk insert, whatever
      // includePrimaryKey is.
      if ( preQuery.Length > 0 ) {
        sql.ExecNon(preQuery );
      }
    }
  }
}
