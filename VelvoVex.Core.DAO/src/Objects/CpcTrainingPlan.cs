/*
 * Maps rows of the cpc_training_plan MySQL table to CpcTrainingPlan objects and writes them back
 * through an ISql connection. Reads build a SELECT from a fixed column list, run it with sql.Exec
 * and turn each row into an object with PopRec, which depends on that column order. Writes hand
 * the object to SqlAtt to build INSERT or UPDATE text and run it with ExecNon, and Insert copies
 * the generated key back into Id. One static Cache, keyed by "PK_" plus the id, is shared by
 * Select and SelectList, so rows read by either can answer later cached lookups until they pass
 * the age limit obtained from AutoCache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
namespace VelvoVex.Core.DAO.Objects {
    /// <summary>
    /// Row object for one training plan; public setters let callers change a loaded record and then
    /// call Update, while Id is assigned only by the database constructor and by Insert.
    /// </summary>
    [SqlName("cpc_training_plan", false, true, false, false, false)]
    public class CpcTrainingPlan: IDbCrud {
        #region Constants and Fields
        /// <summary>
        /// Column order here fixes the ordinals PopRec reads: id is 0, max_attendee is 5, updated
        /// is 15. Adding, removing or reordering a column means changing PopRec and the inline copy
        /// of this list in SelectList_WithJoin together.
        /// </summary>
        private const string SelectFieldList= "SELECT "+
            "`cpc_training_plan`.`id`, "+
            "`cpc_training_plan`.`comp_code`, "+
            "`cpc_training_plan`.`t`, "+
            "`cpc_training_plan`.`course_id`, "+
            "`cpc_training_plan`.`duration`, "+
            "`cpc_training_plan`.`max_attendee`, "+
            "`cpc_training_plan`.`venue`, "+
            "`cpc_training_plan`.`venue_centre_code`, "+
            "`cpc_training_plan`.`venue_address`, "+
            "`cpc_training_plan`.`course_number`, "+
            "`cpc_training_plan`.`mem_code_trainer`, "+
            "`cpc_training_plan`.`mem_code_creator`, "+
            "`cpc_training_plan`.`comment`, "+
            "`cpc_training_plan`.`deleted`, "+
            "`cpc_training_plan`.`created`, "+
            "`cpc_training_plan`.`updated` "+
            "FROM `cpc_training_plan`";

        /// <summary>
        /// One cache per process for this table; every Select with useCache and every SelectList
        /// call with addResultToCache reads from or fills it.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        #endregion Constants and Fields
        #region Properties
        /// <summary>
        /// The setter is private, so a record made with the public constructor keeps Id 0 until
        /// Insert stores the generated key.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id {get; private set;}
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode {get; set;}
        [SqlName("t", false, true, false, false, false)]
        public DateTime T {get; set;}
        [SqlName("course_id", false, true, false, false, false)]
        public int CourseId {get; set;}
        [SqlName("duration", false, true, false, false, false)]
        public float Duration {get; set;}
        /// <summary>
        /// Nullable because PopRec fills it with GetInt32N; the same holds for MemCodeTrainer and
        /// MemCodeCreator.
        /// </summary>
        [SqlName("max_attendee", false, true, false, false, false)]
        public int? MaxAttendee {get; set;}
        [SqlName("venue", false, true, false, false, false)]
        public string Venue {get; set;}
        [SqlName("venue_centre_code", false, true, false, false, false)]
        public string VenueCentreCode {get; set;}
        [SqlName("venue_address", false, true, false, false, false)]
        public string VenueAddress {get; set;}
        [SqlName("course_number", false, true, false, false, false)]
        public string CourseNumber {get; set;}
        [SqlName("mem_code_trainer", false, true, false, false, false)]
        public int? MemCodeTrainer {get; set;}
        [SqlName("mem_code_creator", false, true, false, false, false)]
        public int? MemCodeCreator {get; set;}
        [SqlName("comment", false, true, false, false, false)]
        public string Comment {get; set;}
        [SqlName("deleted", false, true, false, false, false)]
        public int Deleted {get; set;}
        /// <summary>
        /// Created and Updated are filled only from database rows; the public constructor leaves
        /// them at the DateTime default.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created {get; set;}
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated {get; set;}
        /// <summary>
        /// Backtick-quoted name for callers composing SQL; the cache reports the unquoted form.
        /// </summary>
        public static string SqlTableName {get {return"`cpc_training_plan`";}}
        #endregion Properties
        #region Methods
        #region ToString
        /// <summary>
        /// Key-only label, e.g. Id 7 gives "[PK Id='7' ]".
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey(){
            return string.Format("[PK Id='{0}' ]", Id);
        }
        [DebuggerStepThrough]
        public override string ToString(){
            // Lists every column except Created and Updated.
            return string.Format("[CpcTrainingPlan Id='{0}' CompCode='{1}' T='{2}' CourseId='{3}' Duration='{4}' MaxAttendee='{5}' Venue='{6}' VenueCentreCode='{7}' VenueAddress='{8}' CourseNumber='{9}' MemCodeTrainer='{10}' MemCodeCreator='{11}' Comment='{12}' Deleted='{13}' ]", Id, CompCode, T.MyDate(), CourseId, Duration, MaxAttendee, Venue, VenueCentreCode, VenueAddress, CourseNumber, MemCodeTrainer, MemCodeCreator, Comment, Deleted);
        }
        #endregion ToString
        #region Constructors
        /// <summary>
        /// For new records: takes every column except the key and the two timestamps, so Id stays 0
        /// until Insert assigns it.
        /// </summary>
        [DebuggerStepThrough]
        public CpcTrainingPlan(string compCode, DateTime t, int courseId, float duration, int? maxAttendee, string venue, string venueCentreCode, string venueAddress, string courseNumber, int? memCodeTrainer, int? memCodeCreator, string comment, int deleted){
            CompCode= compCode;
            T= t;
            CourseId= courseId;
            Duration= duration;
            MaxAttendee= maxAttendee;
            Venue= venue;
            VenueCentreCode= venueCentreCode;
            VenueAddress= venueAddress;
            CourseNumber= courseNumber;
            MemCodeTrainer= memCodeTrainer;
            MemCodeCreator= memCodeCreator;
            Comment= comment;
            Deleted= deleted;
        
        }
        #region AllFieldsPrimaryKeysLast
        /// <summary>
        /// Used only by PopRec; parameters follow the SELECT column order, so each reader ordinal
        /// maps to the argument in the same position.
        /// </summary>
        [DebuggerStepThrough]
        private CpcTrainingPlan(int id, string compCode, DateTime t, int courseId, float duration, int? maxAttendee, string venue, string venueCentreCode, string venueAddress, string courseNumber, int? memCodeTrainer, int? memCodeCreator, string comment, int deleted, DateTime created, DateTime updated){
            Id= id;
            CompCode= compCode;
            T= t;
            CourseId= courseId;
            Duration= duration;
            MaxAttendee= maxAttendee;
            Venue= venue;
            VenueCentreCode= venueCentreCode;
            VenueAddress= venueAddress;
            CourseNumber= courseNumber;
            MemCodeTrainer= memCodeTrainer;
            MemCodeCreator= memCodeCreator;
            Comment= comment;
            Deleted= deleted;
            Created= created;
            Updated= updated;
        
        }
        #endregion AllFieldsPrimaryKeysLast
        #endregion Constructors
        #region DB Methods
        /// <summary>
        /// Builds the UPDATE text from this object through SqlAtt, runs it, and returns the exact
        /// text that was run.
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql){
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #region Insert
        /// <summary>
        /// Defaults to the OrUpdate insert option.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql){
            return Insert(sql, SqlAtt.EInsertOption.OrUpdate);
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption){
            // Id is read from LastInsertID straight after ExecNon and cast to int, so the key
            // reflects whatever statement last ran on this connection.
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int) sql.LastInsertID;
            return query;
        }
        #endregion Insert  
        [DebuggerStepThrough]
        public static CpcTrainingPlan Select(ISql sql, int id, bool useCache=false){
            // With useCache, a fresh hit returns the cached object itself, shared with every other
            // caller; on a miss the method calls itself with useCache false and stores the result,
            // including null for an id with no row. Because Get also returns null for such an
            // entry, a missing id is queried again on every call.
            if (useCache){;
                string cacheKey=$"PK_{id}";
                CpcTrainingPlan oRec= _cache.Get(cacheKey);
                if (oRec != null) { return oRec; }

                oRec= Select(sql, id, false);
                _cache.Set(cacheKey, oRec);

                return oRec;
            }

            const string whereClause = "`cpc_training_plan`.`id` = ";
            // The id passes through sql.Esc before being appended, e.g. id 42 yields the field
            // list followed by WHERE `cpc_training_plan`.`id` = and the escaped 42.
            string query = SelectFieldList +" WHERE "+ whereClause +sql.Esc(id);
            using (IRtMySqlDataReader reader= sql.Exec(query)){
                // Only the first row is read; the using block disposes the reader whether or not a
                // row was found.
                if (reader.Read()){
                    return PopRec(reader);
                }
            }
            return null;
        }
        [DebuggerStepThrough]
        public static List<CpcTrainingPlan> SelectList(ISql sql, string @where = null, bool addResultToCache = false) {
            var query = SelectFieldList;
            if (!string.IsNullOrEmpty(@where)) {
                query += " WHERE " + @where;
            }
            return SelectList_Int(sql, query, addResultToCache);
        }

        [DebuggerStepThrough]
        public static List<CpcTrainingPlan> SelectList_WithJoin(ISql sql, string join, string @where = null, bool addResultToCache = false) {
            var query = "SELECT `cpc_training_plan`.`id`, `cpc_training_plan`.`comp_code`, `cpc_training_plan`.`t`, `cpc_training_plan`.`course_id`, `cpc_training_plan`.`duration`, `cpc_training_plan`.`max_attendee`, `cpc_training_plan`.`venue`, `cpc_training_plan`.`venue_centre_code`, `cpc_training_plan`.`venue_address`, `cpc_training_plan`.`course_number`, `cpc_training_plan`.`mem_code_trainer`, `cpc_training_plan`.`mem_code_creator`, `cpc_training_plan`.`comment`, `cpc_training_plan`.`deleted`, `cpc_training_plan`.`created`, `cpc_training_plan`.`updated` FROM `cpc_training_plan` JOIN " + join;
            if (!string.IsNullOrEmpty(@where)) {
                query += " WHERE " + @where;
            }
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// All rows are read before caching, so the reader is closed first; with addResultToCache
        /// each item replaces any entry under its key, e.g. id 42 goes to "PK_42", the same key
        /// Select uses.
        /// </summary>
        private static List<CpcTrainingPlan> SelectList_Int(ISql sql, string query, bool addResultToCache) {
            var items= new List<CpcTrainingPlan>();

            using (IRtMySqlDataReader reader= sql.Exec(query)){
                while (reader.Read()){
                    items.Add(PopRec(reader));
                }
            }

            if (addResultToCache){
                foreach (var item in items){
                    string cacheKey=$"PK_{item.Id}";
                    _cache.Set(cacheKey, item);
                }
            }

            return items;
        }
        private static CpcTrainingPlan PopRec(IRtMySqlDataReader r){
            // Ordinals 0 to 15 follow the column list; columns 5, 8, 10, 11 and 12 use the N
            // readers and may come back null, the rest use plain getters.
            return new CpcTrainingPlan(r.GetInt32(0), r.GetString(1), r.GetDateTime(2), r.GetInt32(3), r.GetFloat(4), r.GetInt32N(5), r.GetString(6), r.GetString(7), r.GetStringN(8), r.GetString(9), r.GetInt32N(10), r.GetInt32N(11), r.GetStringN(12), r.GetInt32(13), r.GetDateTime(14), r.GetDateTime(15));
        }
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingPlan> items, bool includePrimaryKey=false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.OrUpdate){
            // Returns at once for null or empty input.
            if (items == null || items.Count()==0){ return; }

            var query = new StringBuilder();
            foreach (var item in items){
                // An empty builder means a new statement: the first item, or the first after a
                // flush, gets the INSERT header from SqlAtt, and later items are joined with
                // commas.
                if (query.Length == 0){
                    query= new StringBuilder(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                } else {
                    query.Append(", ");
                }
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // SQL statement allowable length, up to which, the below function can allocate memory
                const int safeLimit = 1047552;
                // The check runs after appending, so a batch is sent once it passes the limit and
                // can exceed it by the last row added; clearing the builder makes the next item
                // start with a fresh header.
                if (query.Length > safeLimit){
                    sql.ExecNon(query);
                    query.Length= 0;
                }
            }
            // Sends whatever rows remain after the last flush.
            if (query.Length > 0){
                sql.ExecNon(query);
            }
        }
        /// <summary>
        /// Qualified column names for composing the where and join strings passed to SelectList and
        /// SelectList_WithJoin.
        /// </summary>
        public static class SqlFieldNames {
            public static string Id { get { return "`cpc_training_plan`.`id`"; } }
            public static string CompCode { get { return "`cpc_training_plan`.`comp_code`"; } }
            public static string T { get { return "`cpc_training_plan`.`t`"; } }
            public static string CourseId { get { return "`cpc_training_plan`.`course_id`"; } }
            public static string Duration { get { return "`cpc_training_plan`.`duration`"; } }
            public static string MaxAttendee { get { return "`cpc_training_plan`.`max_attendee`"; } }
            public static string Venue { get { return "`cpc_training_plan`.`venue`"; } }
            public static string VenueCentreCode { get { return "`cpc_training_plan`.`venue_centre_code`"; } }
            public static string VenueAddress { get { return "`cpc_training_plan`.`venue_address`"; } }
            public static string CourseNumber { get { return "`cpc_training_plan`.`course_number`"; } }
            public static string MemCodeTrainer { get { return "`cpc_training_plan`.`mem_code_trainer`"; } }
            public static string MemCodeCreator { get { return "`cpc_training_plan`.`mem_code_creator`"; } }
            public static string Comment { get { return "`cpc_training_plan`.`comment`"; } }
            public static string Deleted { get { return "`cpc_training_plan`.`deleted`"; } }
            public static string Created { get { return "`cpc_training_plan`.`created`"; } }
            public static string Updated { get { return "`cpc_training_plan`.`updated`"; } }
        }
        #endregion DB Methods
        #endregion Methods
        #region Cache Class
        /// <summary>
        /// Get, Set, Flush and Items lock on the dictionary itself while reading or changing it.
        /// </summary>
        private class Cache : IAutoCache {
            public Cache() {
                // Registering with AutoCache supplies the age limit that Get compares against.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Returns a copy built under the lock, so callers can enumerate it while other threads
            /// change the cache; entries Get has expired appear in it as null.
            /// </summary>
            public IEnumerable<ICacheRec> Items{get{
                lock(_items){
                    var list= new List<ICacheRec>(_items.Count);
                    foreach (var cacheRec in _items.Values){
                        list.Add(cacheRec);
                    }
                    return list;
                }
            }}
            public TimeSpan MaxCacheAge {get; set;}
            public string CacheTableName {get {return "cpc_training_plan";}}
            /// <summary>
            /// Drops every entry, so later cached lookups go back to the database.
            /// </summary>
            public void Flush() {
                lock(_items){
                    _items.Clear();
                }
            }
            public int Count() {
                return _items.Count();
            }

            public CpcTrainingPlan Get(string cacheKey) {
                lock(_items){
                    if (!_items.ContainsKey(cacheKey)){ return null; }
                    CacheRec oCacheRec= _items[cacheKey];
                    if (oCacheRec == null){ return null; }

                    // An entry is fresh while its age is below MaxCacheAge; with a five-minute
                    // limit, a record stored four minutes ago is returned and one stored six
                    // minutes ago is not.
                    if (oCacheRec.Age < MaxCacheAge){
                        return oCacheRec.Item;
                    }
                    // A stale entry is replaced by null rather than removed, so the key stays in
                    // the dictionary until Set overwrites it or Flush clears it.
                    _items[cacheKey]= null;
                    return null;
                }
            }

            public void Set(string cacheKey, CpcTrainingPlan rec) {
                // The record is wrapped and timestamped before taking the lock; adding or
                // overwriting restarts the entry's age at zero.
                var oCacheRec = new CacheRec(cacheKey, rec);
                lock(_items){
                    if (!_items.ContainsKey(cacheKey)){
                        _items.Add(cacheKey, oCacheRec);
                    } else {
                        _items[cacheKey]= oCacheRec;
                    }
                }
            }
            public override string ToString(){
                return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
            }
            private readonly Dictionary<string, CacheRec> _items= new Dictionary<string, CacheRec>();
        }
        /// <summary>
        /// Holds one cached record with its key and the UTC time it was stored.
        /// </summary>
        private class CacheRec: ICacheRec {
            public string CacheKey{get; private set;}
            public CpcTrainingPlan Item {get; private set;}
            public object ItemAsObject{get {return Item;}}
            public DateTime Created{get; private set;}
            /// <summary>
            /// Measured against UtcNow, like Created, so local clock shifts such as daylight-saving
            /// changes do not alter ages.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            public CacheRec(string cacheKey, CpcTrainingPlan rec){
                CacheKey= cacheKey;
                Item= rec;
                Created= DateTime.UtcNow;
            }
            public override string ToString(){
                return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }
        #endregion Cache Class
    } // End of Class
} // End of Namespace
