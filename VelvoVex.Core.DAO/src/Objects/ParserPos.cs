/*
 * Maps rows of the parser_pos table, each holding module, instance, table and auto_int_name
 * identifiers, a last parse value and a group of check-state fields, and moves them to and from
 * MySQL through ISql. Writes use INSERT or UPDATE text generated by SqlAtt, and Insert reads the
 * database-assigned id back into Id. Every read ends in PopRec, which relies on each query listing
 * columns in the order of SelectFieldList. Single-row selects can use a private static cache
 * shared by all callers, keyed by 'PK_' plus id or 'UK0_' plus the three names. Its entries expire
 * after a MaxCacheAge obtained when the cache registers with AutoCache.
 */
namespace VelvoVex.Core.DAO.Objects;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;

[SqlName("parser_pos", false, true, false, false, false)]
public class ParserPos : IDbCrud {

   /// <summary>
   /// Built lazily by GetKey and never reset.
   /// </summary>
   private string? _key;

   /// <summary>
   /// Short constructor for a new row. The last parse value and check timing are null, checking is
   /// off and the state is unused; fail counts and the ack flag keep their defaults of 0 and false.
   /// </summary>
   public ParserPos(
            string module,
            string instance,
            string tableName,
            string autoIntName) {
      Module = module;
      Instance = instance;
      TableName = tableName;
      AutoIntName = autoIntName;
      EndLastParseValue = null;
      NagiosCheck = false;
      NagiosDaemonName = "";
      NagiosCheckIntervalMinutes = null;
      NagiosLastCheck = null;
      NagiosLastValue = null;
      NagiosFireAtNight = true;
      NagiosState = ENagiosState.unused;
      // Id, Created, Updated are set by the CRUD functions
   }

   /// <summary>
   /// Builds 'Module-Instance-TableName' on the first call and returns the stored string
   /// afterwards, so later changes to those properties do not change the key. For example, module
   /// 'm', instance 'i' and table 't' give 'm-i-t'.
   /// </summary>
   public string GetKey() {
      if (_key != null) return _key;
      _key = $"{Module}-{Instance}-{TableName}";
      return _key;
   }

   // 'id' is autoincrement and primary key
   [SqlName("id", true, true, false, false, true)]
   public int Id {
      get; private set;
   }

   [SqlName("module", false, true, false, false, false)]
   public string Module { get; set; }

   [SqlName("instance", false, true, false, false, false)]
   public string Instance { get; set; }

   [SqlName("table_name", false, true, false, false, false)]
   public string TableName { get; set; }

   [SqlName("auto_int_name", false, true, false, false, false)]
   public string AutoIntName { get; set; }

   [SqlName("end_last_parse_value", false, true, false, false, false)]
   public Int64? EndLastParseValue { get; set; }

   [SqlName("nagios_check", false, true, false, false, false)]
   public bool NagiosCheck { get; set; }

   [SqlName("nagios_daemon_name", false, true, false, false, false)]
   public string NagiosDaemonName { get; set; }

   [SqlName("nagios_check_interval_minutes", false, true, false, false, false)]
   public int? NagiosCheckIntervalMinutes { get; set; }

   [SqlName("nagios_last_check", false, true, false, false, false)]
   public DateTime? NagiosLastCheck { get; set; }

   [SqlName("nagios_last_value", false, true, false, false, false)]
   public Int64? NagiosLastValue { get; set; }

   [SqlName("nagios_fire_at_night", false, true, false, false, false)]
   public bool NagiosFireAtNight { get; set; }

   [SqlName("nagios_fail_count", false, true, false, false, false)]
   public int NagiosFailCount { get; set; }

   [SqlName("nagios_fail_count_max", false, true, false, false, false)]
   public int NagiosFailCountMax { get; set; }

   [SqlName("nagios_ack", false, true, false, false, false)]
   public bool NagiosAck { get; set; }

   /// <summary>Enum state '<see cref="ENagiosState"/>'.</summary>
   [SqlName("nagios_state", false, true, false, false, false)]
   public string _nagiosState {
      // The nagios_state column is read and written through this string property, because
      // NagiosState itself carries no SqlName attribute.
      get { return ((ENagiosState) this.NagiosState).GetEnumDescription(); }
      // EnumExtension.Parse turns the column text back into an ENagiosState. The private row
      // constructor sets the state this way.
      set { this.NagiosState = (ENagiosState) EnumExtension.Parse(typeof(ENagiosState), value); }
   }

   /// <summary>
   /// Members take the values 0 to 3 in declaration order (unused, critical, ok, warning), and each
   /// has a Description giving its text form.
   /// </summary>
   public enum ENagiosState {
      [Description("unused")]
      unused = 0,
      [Description("critical")]
      critical,
      [Description("ok")]
      ok,
      [Description("warning")]
      warning
   }

   /// <summary>
   /// Typed state used in code; it is persisted only through _nagiosState.
   /// </summary>
   public ENagiosState NagiosState { get; set; }

   /// <summary>
   /// Created and Updated are only filled when a row is read via PopRec. New instances keep
   /// default(DateTime).
   /// </summary>
   [SqlName("created", false, true, false, true, false)]
   public DateTime Created { get; set; }

   [SqlName("updated", false, true, false, true, false)]
   public DateTime Updated { get; set; }

   public string ToString_PrimaryKey() {
      return $"[PK Id='{this.Id}' ]";
   }

   /// <summary>To string.</summary>
   public override string ToString() {
      return $"[ParserPos Id='{Id}'"
         + $" Module='{Module}' Instance='{Instance}' TableName='{TableName}' AutoIntName='{AutoIntName}'"
         + $" EndLastParseValue='{EndLastParseValue}' NagiosCheck='{NagiosCheck}' NagiosDaemonName='{NagiosDaemonName}'"
         + $" NagiosCheckIntervalMinutes='{NagiosCheckIntervalMinutes}' NagiosLastCheck='{NagiosLastCheck.MyDt()}'"
         + $" NagiosLastValue='{NagiosLastValue}' NagiosFireAtNight='{NagiosFireAtNight}' NagiosFailCount='{NagiosFailCount}'"
         + $" NagiosFailCountMax='{NagiosFailCountMax}' NagiosAck='{NagiosAck}' NagiosState='{NagiosState}' ]";
   }

   /// <summary>Constructor.</summary>
   public ParserPos(
            string module,
            string instance,
            string tableName,
            string autoIntName,
            Int64? endLastParseValue,
            bool nagiosCheck,
            string nagiosDaemonName,
            int? nagiosCheckIntervalMinutes,
            DateTime? nagiosLastCheck,
            Int64? nagiosLastValue,
            bool nagiosFireAtNight,
            int nagiosFailCount,
            int nagiosFailCountMax,
            bool nagiosAck,
            ENagiosState nagiosState) {
      Module = module;
      Instance = instance;
      TableName = tableName;
      AutoIntName = autoIntName;
      EndLastParseValue = endLastParseValue;
      NagiosCheck = nagiosCheck;
      NagiosDaemonName = nagiosDaemonName;
      NagiosCheckIntervalMinutes = nagiosCheckIntervalMinutes;
      NagiosLastCheck = nagiosLastCheck;
      NagiosLastValue = nagiosLastValue;
      NagiosFireAtNight = nagiosFireAtNight;
      NagiosFailCount = nagiosFailCount;
      NagiosFailCountMax = nagiosFailCountMax;
      NagiosAck = nagiosAck;
      NagiosState = nagiosState;
      // Id, Created, Updated are set by the CRUD functions
   }

   /// <summary>Constructor.</summary>
   private ParserPos(
            int id,
            string module,
            string instance,
            string tableName,
            string autoIntName,
            Int64? endLastParseValue,
            bool nagiosCheck,
            string nagiosDaemonName,
            int? nagiosCheckIntervalMinutes,
            DateTime? nagiosLastCheck,
            Int64? nagiosLastValue,
            bool nagiosFireAtNight,
            int nagiosFailCount,
            int nagiosFailCountMax,
            bool nagiosAck,
            string nagiosState,
            DateTime created,
            DateTime updated) {
      // Row constructor used by PopRec. The state arrives as column text and is converted through
      // the _nagiosState setter.
      Id = id;
      Module = module;
      Instance = instance;
      TableName = tableName;
      AutoIntName = autoIntName;
      EndLastParseValue = endLastParseValue;
      NagiosCheck = nagiosCheck;
      NagiosDaemonName = nagiosDaemonName;
      NagiosCheckIntervalMinutes = nagiosCheckIntervalMinutes;
      NagiosLastCheck = nagiosLastCheck;
      NagiosLastValue = nagiosLastValue;
      NagiosFireAtNight = nagiosFireAtNight;
      NagiosFailCount = nagiosFailCount;
      NagiosFailCountMax = nagiosFailCountMax;
      NagiosAck = nagiosAck;
      this._nagiosState = nagiosState;
      Created = created;
      Updated = updated;
   }

   #region database operations

   /// <summary>To Execute in Database - Update query.</summary>  
   public string Update(ISql sql) {
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
   }

   /// <summary>To Execute in Database - Insert query.\r\n  Default insert option is INSERT.\r\n </summary>  
   public string Insert(ISql sql) {
      return Insert(sql, SqlAtt.EInsertOption.insert);
   }

   /// <summary>To Execute in Database - Insert query.</summary>  
   public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
      // Passes false where the composite-key class passes true, then takes the database-assigned
      // id from sql.LastInsertID and narrows it to int. Id is therefore only valid after this call
      // returns.
      string query = SqlAtt.GetInsertQuery(this, false, insertOption);
      sql.ExecNon(query);
      this.Id = (int) sql.LastInsertID;
      return query;
   }

   #region Select												

   /// <summary>Select Query.</summary>  
   public static ParserPos? Select(ISql sql, int id, bool useCache = false) {
      // On the cached path the key is 'PK_' plus the id, so id 42 gives 'PK_42'. On a miss the
      // method reruns itself with useCache false and stores the result even when it is null. Get
      // hands back that null Item as a miss, so ids with no row are queried again on every call.
      if (useCache) {
         string key = $"PK_{id}";
         ParserPos? rec = _cache.Get(key);
         if (rec != null) return rec;
         rec = Select(sql, id, false);
         _cache.Set(key, rec!);
         return rec;
      }
      // On the uncached path the id is escaped with sql.Esc and only the first row read is
      // returned; no row gives null.
      string query = SelectFieldList + " WHERE " + SqlFieldNames.Id + " = " + sql.Esc(id);
      using (IRtMySqlDataReader r = sql.Exec(query)) {
         if (r.Read()) return PopRec(r);
      }
      return null;
   }

   /// <summary>Select Query.</summary>  
   public static ParserPos? Select(ISql sql, string module, string instance, string tableName, bool useCache = false) {
      if (useCache) {
         // The key joins the three names with underscores after 'UK0_', so 'm', 'i', 't' gives
         // 'UK0_m_i_t'. The cache behaves as in the id overload, and SelectList_Int never fills
         // keys of this form.
         string key = $"UK0_{module}_{instance}_{tableName}";
         ParserPos? rec = _cache.Get(key);
         if (rec != null) return rec;
         rec = Select(sql, module, instance, tableName, false);
         _cache.Set(key, rec!);
         return rec;
      }
      // All three values pass through sql.Esc, and the first matching row wins.
      string query = SelectFieldList + " WHERE "
                                     + SqlFieldNames.Module + " = " + sql.Esc(module) + " AND "
                                     + SqlFieldNames.Instance + " = " + sql.Esc(instance) + " AND "
                                     + SqlFieldNames.TableName + " = " + sql.Esc(tableName) + "";
      using (IRtMySqlDataReader r = sql.Exec(query)) {
         if (r.Read()) return PopRec(r);
      }
      return null;
   }

   /// <summary>Select Query.</summary>  
   public static List<ParserPos> SelectList(ISql sql, string? where = null, bool addResultToCache = false) {
      string query = SelectFieldList;
      // where is appended verbatim after WHERE, so any values in it must be escaped by the caller.
      if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
      return SelectList_Int(sql, query, addResultToCache);
   }

   /// <summary>Select Query.</summary>  
   public static List<ParserPos> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false) {
      // Uses the same column order as SelectFieldList, so PopRec can read the joined result. Every
      // column is table-qualified so same-named columns in the joined table do not clash. The join
      // text goes straight after JOIN and must carry its own ON condition.
      string partialqueryb =
               "SELECT " + SqlFieldNames.Id + ", " + SqlFieldNames.Module + ", "
               + SqlFieldNames.Instance + ", " + SqlFieldNames.TableName + ", " + SqlFieldNames.AutoIntName + ", "
               + SqlFieldNames.EndLastParseValue + ", " + SqlFieldNames.NagiosCheck + ", "
               + SqlFieldNames.NagiosDaemonName + ", " + SqlFieldNames.NagiosCheckIntervalMinutes + ", "
               + SqlFieldNames.NagiosLastCheck + ", " + SqlFieldNames.NagiosLastValue + ", "
               + SqlFieldNames.NagiosFireAtNight + ", " + SqlFieldNames.NagiosFailCount + ", "
               + SqlFieldNames.NagiosFailCountMax + ", " + SqlFieldNames.NagiosAck + ", "
               + SqlFieldNames.NagiosState + ", " + SqlFieldNames.Created + ", " + SqlFieldNames.Updated
               + " FROM " + SqlTableName + " JOIN " + join;
      string query = partialqueryb;
      if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
      return SelectList_Int(sql, query, addResultToCache);
   }

   /// <summary>Select List.</summary>  
   private static List<ParserPos> SelectList_Int(ISql sql, string query, bool addResultToCache) {
      // Every row goes through PopRec, and the reader is disposed before any caching happens.
      List<ParserPos> list = new List<ParserPos>();
      using (IRtMySqlDataReader r = sql.Exec(query)) {
         while (r.Read()) list.Add(PopRec(r));
      }
      // Each record is stored under its 'PK_' key, replacing any entry there. A later Select by id
      // with useCache then gets it without a query until the entry expires.
      if (addResultToCache) {
         foreach (ParserPos rec in list) {
            string key = $"PK_{rec.Id}";
            _cache.Set(key, rec!);
         }
      }
      return list;
   }

   /// <summary>Populate a new record from Sql.</summary>  
   private static ParserPos PopRec(IRtMySqlDataReader r) {
      // Reads by fixed position 0 to 17, using the N-suffixed getters for the nullable columns.
      // Column 15 is the state text, which goes through _nagiosState via the row constructor.
      return new ParserPos(
                                     r.GetInt32(0), // Id
                                     r.GetString(1), // Module
                                     r.GetString(2), // Instance
                                     r.GetString(3), // TableName
                                     r.GetString(4), // AutoIntName
                                     r.GetInt64N(5), // EndLastParseValue
                                     r.GetBoolean(6), // NagiosCheck
                                     r.GetStringN(7), // NagiosDaemonName
                                     r.GetInt32N(8), // NagiosCheckIntervalMinutes
                                     r.GetDateTimeN(9), // NagiosLastCheck
                                     r.GetInt64N(10), // NagiosLastValue
                                     r.GetBoolean(11), // NagiosFireAtNight
                                     r.GetInt32(12), // NagiosFailCount
                                     r.GetInt32(13), // NagiosFailCountMax
                                     r.GetBoolean(14), // NagiosAck
                                     r.GetString(15), // NagiosState
                                     r.GetDateTime(16), // Created
                                     r.GetDateTime(17) // Updated
                                     );

   }

   #endregion Select

   public static void BulkInsert(
                                 ISql sql,
                                 IEnumerable<ParserPos> items,
                                 bool includePrimaryKey = false,
                                 SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert) {
      // Null or empty input returns without building a statement.
      if (items == null || items.Count() == 0) return;

      StringBuilder? sb = new StringBuilder();
      foreach (var rec in items) {
         // A fresh header starts each batch, both at the start and after each flush, and the rows
         // after it are comma-separated. Id on the passed records is not set here.
         if (sb.Length == 0) sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
         else sb.Append(", ");
         sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

         // Flushes once the text exceeds 1023 * 1024 = 1,047,552 characters. The check runs after
         // appending, so a statement may end a little past that size.
         if (sb.Length > (1023 * 1024)) {
            sql.ExecNon(sb);
            sb.Length = 0;
         }
      }

      // Sends whatever rows remain after the last flush.
      if (sb.Length > 0) {
         sql.ExecNon(sb);
      }
   }
   #endregion database operations
   
   #region static query fields

   /// <summary>
   /// Backtick-quoted name used after FROM in SelectList_WithJoin.
   /// </summary>
   public static string SqlTableName {
      get { return "`parser_pos`"; }
   }

   /// <summary>
   /// Each name is qualified with the table, matching SelectFieldList, so the names stay
   /// unambiguous in joined queries.
   /// </summary>
   public static class SqlFieldNames {
      public static string Id { get { return "`parser_pos`.`id`"; } }
      public static string Module { get { return "`parser_pos`.`module`"; } }
      public static string Instance { get { return "`parser_pos`.`instance`"; } }
      public static string TableName { get { return "`parser_pos`.`table_name`"; } }
      public static string AutoIntName { get { return "`parser_pos`.`auto_int_name`"; } }
      public static string EndLastParseValue { get { return "`parser_pos`.`end_last_parse_value`"; } }
      public static string NagiosCheck { get { return "`parser_pos`.`nagios_check`"; } }
      public static string NagiosDaemonName { get { return "`parser_pos`.`nagios_daemon_name`"; } }
      public static string NagiosCheckIntervalMinutes { get { return "`parser_pos`.`nagios_check_interval_minutes`"; } }
      public static string NagiosLastCheck { get { return "`parser_pos`.`nagios_last_check`"; } }
      public static string NagiosLastValue { get { return "`parser_pos`.`nagios_last_value`"; } }
      public static string NagiosFireAtNight { get { return "`parser_pos`.`nagios_fire_at_night`"; } }
      public static string NagiosFailCount { get { return "`parser_pos`.`nagios_fail_count`"; } }
      public static string NagiosFailCountMax { get { return "`parser_pos`.`nagios_fail_count_max`"; } }
      public static string NagiosAck { get { return "`parser_pos`.`nagios_ack`"; } }
      public static string NagiosState { get { return "`parser_pos`.`nagios_state`"; } }
      public static string Created { get { return "`parser_pos`.`created`"; } }
      public static string Updated { get { return "`parser_pos`.`updated`"; } }
   }
   #endregion static query fields

   #region members

   /// <summary>Query to get all entrys from database.</summary>  
   private const string SelectFieldList = "SELECT `parser_pos`.`id`, `parser_pos`.`module`, `parser_pos`.`instance`, `parser_pos`.`table_name`, `parser_pos`.`auto_int_name`, `parser_pos`.`end_last_parse_value`, `parser_pos`.`nagios_check`, `parser_pos`.`nagios_daemon_name`, `parser_pos`.`nagios_check_interval_minutes`, `parser_pos`.`nagios_last_check`, `parser_pos`.`nagios_last_value`, `parser_pos`.`nagios_fire_at_night`, `parser_pos`.`nagios_fail_count`, `parser_pos`.`nagios_fail_count_max`, `parser_pos`.`nagios_ack`, `parser_pos`.`nagios_state`, `parser_pos`.`created`, `parser_pos`.`updated` FROM `parser_pos`";
   
   #region Cache
   
   /// <summary>
   /// One static cache serves both Select overloads and SelectList_Int, so its entries are shared
   /// by all callers in the process.
   /// </summary>
   private static readonly Cache _cache = new Cache();
   #region Cache Class
   
   /// <summary>Memory cache for queries.</summary>  
   private class Cache : IAutoCache {
      /// <summary>Storage.</summary>     
      private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

      /// <summary>Constructor</summary>     
      public Cache() {
         // Registering with AutoCache supplies the maximum age. MaxCacheAge has a public setter,
         // so it can change later.
         MaxCacheAge = AutoCache.RegisterCache(this);
      }

      /// <summary>Snapshot of all cached records.</summary>     
      public IEnumerable<ICacheRec> Items {
         // Copies the values under the lock so the returned list can be enumerated while other
         // threads change the dictionary. The copy may include null entries left by expiry in Get.
         get {
            lock (_items) {
               List<ICacheRec> list = new List<ICacheRec>(_items.Count);
               foreach (var rec in _items.Values) list.Add(rec);
               return list;
            }
         }
      }

      /// <summary>Max time span objects will be in Cache.</summary>     
      public TimeSpan MaxCacheAge { get; set; }

      public string CacheTableName { get { return "parser_pos"; } }

      /// <summary>Flush all cached.</summary>     
      public void Flush() {
         // Clearing under the same lock as Get and Set keeps it from racing with them.
         lock (_items) {
            _items.Clear();
         }
      }

      public int Count() {
         return _items.Count();
      }

      /// <summary>Returns a rec.
      /// Or return null if too old.
      /// </summary>     
      public ParserPos? Get(string cacheKey) {
         // A null entry, left by an earlier expiry, reads as a miss. A live entry is returned
         // while its age is below MaxCacheAge. For example, with a 5-minute limit an entry 6
         // minutes old is replaced by null and the call returns null, while the key stays in the
         // dictionary.
         lock (_items) {
            if (!_items.ContainsKey(cacheKey)) return null;
            CacheRec rec = _items[cacheKey];
            if (rec == null) return null;
            if (rec.Age < MaxCacheAge) return rec.Item;
            _items[cacheKey] = null!;
            return null;
         }
      }

      /// <summary>Adds item to cache.</summary>     
      public void Set(string cacheKey, ParserPos rec) {
         // The record and its timestamp are made before the lock; the entry is then added or
         // overwritten, which restarts its age.
         CacheRec cacheRec = new CacheRec(cacheKey, rec);
         lock (_items) {
            if (!_items.ContainsKey(cacheKey)) {
               _items.Add(cacheKey, cacheRec); return;
            }
            _items[cacheKey] = cacheRec;
         }
      }

      /// <summary>To string.</summary>     
      public override string ToString() {
         return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
      }
   }

   /// <summary>Memory cache record.</summary>  
   private class CacheRec : ICacheRec {
      /// <summary>The Cache key.</summary> 
      public string CacheKey { get; private set; }

      /// <summary>The cached object.</summary> 
      public ParserPos Item { get; private set; }

      /// <summary>The cached object.</summary> 
      public object ItemAsObject { get { return Item; } }

      /// <summary>
      /// Set to UtcNow at construction, and Age compares against UtcNow too, so local time-zone
      /// changes do not affect expiry.
      /// </summary>
      public DateTime Created { get; private set; }

      /// <summary>Age of object.</summary> 
      public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

      /// <summary>Constructor.</summary> 
      public CacheRec(string cacheKey, ParserPos rec) {
         // rec can be null when Select stored a missing row, and Get then returns that null Item.
         CacheKey = cacheKey;
         Item = rec;
         Created = DateTime.UtcNow;
      }

      /// <summary>To string.</summary> 
      public override string ToString() {
         return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
      }
   }
   #endregion Cache Class
   #endregion Cache
   #endregion members
}
