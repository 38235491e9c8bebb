/*
 * Maps one row of the wtd_new_times_tacho_conflict table to an object and back, with single-row,
 * list, joined-list and chunked bulk reads and writes. Reads build a SELECT whose column order
 * PopRec depends on, run it through an ISql, and turn each reader row into an instance through the
 * private query constructor, which parses the enum columns from their stored text. Writes hand the
 * instance to SqlAtt to build the statement text, and ISql executes it. A single static cache,
 * keyed as PK_ plus the id, is shared by Select and SelectList; its entries expire after an age
 * that AutoCache supplies when the cache registers itself.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Lib;
namespace VelvoVex.Core.DAO.Objects
{
using EWtdAct = VelvoVex.Core.DAO.Objects.WtdNewTimesAudit.EAct;
    /// <summary>
    /// The class is tied to its table by this attribute and each property to its column by its own
    /// SqlName. SqlFieldNames and SelectFieldList spell the same names out by hand, so a renamed
    /// column has to be changed in all three places.
    /// </summary>
    [SqlName("wtd_new_times_tacho_conflict", false, true, false, false, false)]
    public class WtdNewTimesTachoConflict : IDbCrud
    {
        #region Fields
        /// <summary>
        /// Id has a private setter, so only the constructors assign it. Select, the cache keys and
        /// ToString_PrimaryKey all identify a row by it.
        /// </summary>
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }
        
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }
        
        [SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; set; }
        
        [SqlName("site", false, true, false, false, false)]
        public int Site { get; set; }
        
        [SqlName("t", false, true, false, false, false)]
        public DateTime T { get; set; }
        
        /// <summary>
        /// _useWtd is the column-facing text form of UseWtd and holds no state of its own. Reading
        /// it converts the enum through EnumExtension, and assigning it parses the text back into
        /// UseWtd. PopRec fills it from a non-nullable read.
        /// </summary>
        [SqlName("use_wtd", false, true, false, false, false)]
        public string _useWtd
        {
            get {return EnumExtension.GetEnumDescription(UseWtd);}
            set { UseWtd = (EUseWtd)EnumExtension.Parse(typeof(EUseWtd), value); }
        }
        public EUseWtd UseWtd { get; set; }
    
        [SqlName("authorised", false, true, false, false, false)]
        public string _authorised
        {
            get {return EnumExtension.GetEnumDescription(Authorised);}
            set { Authorised = (EAuthorised)EnumExtension.Parse(typeof(EAuthorised), value); }
        }
        public EAuthorised Authorised { get; set; }
    
        [SqlName("authorised_mem_code", false, true, false, false, false)]
        public int? AuthorisedMemCode { get; set; }
        
        [SqlName("authorised_t", false, true, false, false, false)]
        public DateTime? AuthorisedT { get; set; }
        
        [SqlName("reason", false, true, false, false, false)]
        public string Reason { get; set; }
        
        /// <summary>
        /// Holds the raw blob, read with GetBlobN so it can be null. Its size counts toward the
        /// packet limit that BulkInsert checks.
        /// </summary>
        [SqlName("supporting_document", false, true, false, false, false)]
        public byte[] SupportingDocument { get; set; }
        
        [SqlName("supporting_document_title", false, true, false, false, false)]
        public string SupportingDocumentTitle { get; set; }
        
        [SqlName("supporting_document_type", false, true, false, false, false)]
        public string SupportingDocumentType { get; set; }
        
        [SqlName("infringement_type", false, true, false, false, false)]
        public string _infringementType
        {
            get {return EnumExtension.GetEnumDescription(InfringementType);}
            set { InfringementType = (EWtdMissuseInfringementType)EnumExtension.Parse(typeof(EWtdMissuseInfringementType), value); }
        }
        public EWtdMissuseInfringementType InfringementType { get; set; }
    
        /// <summary>
        /// Unlike the wrappers above, this one maps a null column to a null ConflictAct and back. A
        /// row with no conflict act therefore round-trips without any parse.
        /// </summary>
        [SqlName("conflict_act", false, true, false, false, false)]
        public string _conflictAct
        {
            get {return ConflictAct==null?null:EnumExtension.GetEnumDescription(ConflictAct.Value);}
            set { ConflictAct = value==null?null:(ETachoMode?)EnumExtension.Parse(typeof(ETachoMode)  , value); }
        }
        public ETachoMode? ConflictAct { get; set; }
    
        [SqlName("wtd_method", false, true, false, false, false)]
        public string WtdMethod { get; set; }
        
        /// <summary>
        /// Same null-preserving conversion as _conflictAct, applied to the aliased WtdNewTimesAudit
        /// enum.
        /// </summary>
        [SqlName("wtd_act", false, true, false, false, false)]
        public string _wtdAct
        {
            get {return WtdAct==null?null:EnumExtension.GetEnumDescription(WtdAct.Value);}
            set { WtdAct = value==null?null:(EWtdAct?)EnumExtension.Parse(typeof(EWtdAct)  , value); }
        }
        public EWtdAct? WtdAct { get; set; }
    
        [SqlName("wtd_added_by_external", false, true, false, false, false)]
        public bool? WtdAddedByExternal { get; set; }
        
        /// <summary>
        /// The two tachograph record ids are unsigned 64-bit and nullable, read with GetUInt64N.
        /// </summary>
        [SqlName("tg_duty_rec_id", false, true, false, false, false)]
        public ulong? TgDutyRecId { get; set; }
        
        [SqlName("tg_shift_rec_id", false, true, false, false, false)]
        public ulong? TgShiftRecId { get; set; }
        
        [SqlName("conflict_t", false, true, false, false, false)]
        public DateTime? ConflictT { get; set; }
        
        /// <summary>
        /// Created and Updated are filled only when a row is read through the query constructor.
        /// ToString leaves them out.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }
        
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }
        #endregion
        
        #region Constructors
        /// <summary>
        /// Example: an object with Id 42 gives "[PK Id='42' ]".
        /// </summary>
        [DebuggerStepThrough()]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]", Id);
        }   
        
        [DebuggerStepThrough()]
        public override string ToString()
        {
            // T, AuthorisedT and ConflictT are formatted through MyDt. SupportingDocument prints
            // as its array type name, not its bytes.
            return string.Format("[WtdNewTimesTachoConflict Id='{0}' CompCode='{1}' MemCode='{2}' Site='{3}' T='{4}' UseWtd='{5}' Authorised='{6}' AuthorisedMemCode='{7}' AuthorisedT='{8}' Reason='{9}' SupportingDocument='{10}' SupportingDocumentTitle='{11}' SupportingDocumentType='{12}' InfringementType='{13}' ConflictAct='{14}' WtdMethod='{15}' WtdAct='{16}' WtdAddedByExternal='{17}' TgDutyRecId='{18}' TgShiftRecId='{19}' ConflictT='{20}' ]", Id, CompCode, MemCode, Site, T.MyDt(), UseWtd, Authorised, AuthorisedMemCode, AuthorisedT.MyDt(), Reason, SupportingDocument, SupportingDocumentTitle, SupportingDocumentType, InfringementType, ConflictAct, WtdMethod, WtdAct, WtdAddedByExternal, TgDutyRecId, TgShiftRecId, ConflictT.MyDt());
        }
        
        /// <summary>
        /// Full Constructor
        /// </summary>
        [DebuggerStepThrough()]
        public WtdNewTimesTachoConflict(int id, string compCode, int memCode, int site, DateTime t, EUseWtd useWtd, EAuthorised authorised, int? authorisedMemCode, DateTime? authorisedT, string reason, byte[] supportingDocument, string supportingDocumentTitle, string supportingDocumentType, EWtdMissuseInfringementType infringementType, ETachoMode? conflictAct, string wtdMethod, EWtdAct? wtdAct, bool? wtdAddedByExternal, ulong? tgDutyRecId, ulong? tgShiftRecId, DateTime? conflictT)
        {
            // The enum properties are assigned directly here, whereas the query constructor
            // assigns the string wrappers. Created and Updated are not set, so they keep
            // DateTime's default value.
            Id = id;
            CompCode = compCode;
            MemCode = memCode;
            Site = site;
            T = t;
            UseWtd = useWtd;
            Authorised = authorised;
            AuthorisedMemCode = authorisedMemCode;
            AuthorisedT = authorisedT;
            Reason = reason;
            SupportingDocument = supportingDocument;
            SupportingDocumentTitle = supportingDocumentTitle;
            SupportingDocumentType = supportingDocumentType;
            InfringementType = infringementType;
            ConflictAct = conflictAct;
            WtdMethod = wtdMethod;
            WtdAct = wtdAct;
            WtdAddedByExternal = wtdAddedByExternal;
            TgDutyRecId = tgDutyRecId;
            TgShiftRecId = tgShiftRecId;
            ConflictT = conflictT;
        }
        
        /// <summary>
        /// Query Constructor.
        /// Used by PopRec
        /// </summary>
        [DebuggerStepThrough()]
        private WtdNewTimesTachoConflict(int id, string compCode, int memCode, int site, DateTime t, string useWtd, string authorised, int? authorisedMemCode, DateTime? authorisedT, string reason, byte[] supportingDocument, string supportingDocumentTitle, string supportingDocumentType, string infringementType, string conflictAct, string wtdMethod, string wtdAct, bool? wtdAddedByExternal, ulong? tgDutyRecId, ulong? tgShiftRecId, DateTime? conflictT, DateTime created, DateTime updated)
        {
            // Assigning the string wrappers instead of the enum properties makes each text column
            // parse into its enum right here. Any error from EnumExtension.Parse therefore
            // surfaces while PopRec is building the row.
            Id = id;
            CompCode = compCode;
            MemCode = memCode;
            Site = site;
            T = t;
            _useWtd = useWtd;
            _authorised = authorised;
            AuthorisedMemCode = authorisedMemCode;
            AuthorisedT = authorisedT;
            Reason = reason;
            SupportingDocument = supportingDocument;
            SupportingDocumentTitle = supportingDocumentTitle;
            SupportingDocumentType = supportingDocumentType;
            _infringementType = infringementType;
            // conflictAct and wtdAct may be null; the wrappers keep null as null instead of
            // parsing it.
            _conflictAct = conflictAct;
            WtdMethod = wtdMethod;
            _wtdAct = wtdAct;
            WtdAddedByExternal = wtdAddedByExternal;
            TgDutyRecId = tgDutyRecId;
            TgShiftRecId = tgShiftRecId;
            ConflictT = conflictT;
            Created = created;
            Updated = updated;
        }
        #endregion
        
        #region CRUD
        [DebuggerStepThrough()]
        public string Update(ISql sql)
        {
            // The statement is built from the current property values and run without reading
            // results. It is then returned so the caller can log or inspect the exact SQL that was
            // sent.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        [DebuggerStepThrough()]
        public string Insert(ISql sql)
        {
            // A plain Insert is the Insert option of the overload below.
            return Insert(sql, SqlAtt.EInsertOption.Insert);             
        }
        
        [DebuggerStepThrough()]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // insertOption passes straight through to SqlAtt, which is how callers choose between
            // a normal insert and a replace.
            var query = SqlAtt.GetInsertQuery(this, true, insertOption );
            sql.ExecNon(query);
            return query;            
        }
        
        /// <summary>
        /// Keeps one time-stamped CacheRec per key in _items, guarded by a lock on _items. Its
        /// single static instance serves both Select and SelectList_Int.
        /// </summary>
        private class Cache : IAutoCache
        {            
            #region IAutoCache
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while other
                    // threads call Set or Flush. Entries that Get has set to null are copied as
                    // null.
                    lock (_items) 
                    {
                        var res = new List<ICacheRec>(_items.Count);
                        foreach(var item in _items.Values)
                        {
                            res.Add(item);
                        }
                        return res;
                    }                    
                }
            }
        
            /// <summary>
            /// Set once by the constructor from AutoCache.RegisterCache and compared against each
            /// record's age in Get.
            /// </summary>
            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName
            {
                get{ return "wtd_new_times_tacho_conflict";}
            }
            public void Flush()
            {
                lock (_items) 
                {
                    // Clears every entry, so the next cached Select for any id goes to the
                    // database.
                    _items.Clear();          
                }
            }

            public Int32 Count()
            {
                // Taken without the lock, and it counts keys whose record Get has set to null.
                return _items.Count();
            }
            #endregion
            
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // Registering hands this cache to AutoCache, which returns the age limit. Because
                // _cache is a static field, this runs once, when the class is first used.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            
            /// <summary>
            /// Returns item from cache but returns null if item is not in list or if item has expired.
            /// </summary>
            public WtdNewTimesTachoConflict Get(string cacheKey)
            {
                lock (_items)
                {
                    // A key can still be present with a null value after it expires, which is why
                    // there is a second null check below.
                    if (!_items.ContainsKey(cacheKey)) return null; // Not in cache
                    var cacheRec = _items[cacheKey];
                    if (cacheRec == null) return null; // Not in cache
                    // Example: with a MaxCacheAge of 5 minutes, a record set 3 minutes ago is
                    // returned. One set 6 minutes ago is nulled, and the caller reads the database
                    // again.
                    if (cacheRec.Age < MaxCacheAge) return cacheRec.Item;
                    // The expired key is kept with a null value rather than removed. The next Set
                    // for that key overwrites it.
                    _items[cacheKey] = null; // Remove from cache                
                    return null; // Too old
                }
            }
            
            public void Set(string cacheKey, WtdNewTimesTachoConflict rec)
            {
                // The record is created before the lock is taken, so its timestamp is the moment
                // Set was called. Replacing an existing key restarts its age.
                var cacheRec = new CacheRec(cacheKey, rec);
                lock (_items)
                {                
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, cacheRec);
                    else
                        _items[cacheKey] = cacheRec;
                }
            }
            
            public override string ToString()
            {
                return String.Format("[Cache tableName='{0}' items='{1}']", CacheTableName,_items.Count);
            }
        }
        
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public WtdNewTimesTachoConflict Item  { get; private set; }
    
            /// <summary>
            /// Exposes the row untyped for code that only knows ICacheRec.
            /// </summary>
            public object ItemAsObject
            {
                get { return Item; }
            }
                       
            public DateTime Created  { get; private set; }
            /// <summary>
            /// Created is taken in UTC and Age subtracts it from UtcNow, so local clock shifts such
            /// as daylight saving do not change the age.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            
            public CacheRec(string cacheKey, WtdNewTimesTachoConflict rec) 
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }
            
            public override string ToString()
            {
                return String.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }
        
        /// <summary>
        /// One cache serves every caller in the process. Select and SelectList_Int both build the
        /// key as PK_ plus the id, so they share entries.
        /// </summary>
        private static readonly Cache _cache = new Cache(); 
                
        [DebuggerStepThrough()]
        public static WtdNewTimesTachoConflict Select(ISql sql, int id, bool useCache = false)
        {   
            // Example: Select(sql, 7, true) looks up PK_7, and on a miss it calls itself with
            // useCache false and stores whatever comes back. When no row has id 7, a record
            // holding null is stored and Get returns that null, so every later call queries the
            // database again.
            if (useCache)
            {
                // Use unique key for row in cache (primary key)
                var cacheKey = string.Format("PK_{0}",id);
                var res = _cache.Get(cacheKey);
                if (res != null) return res;
                res = Select(sql, id, false);
                _cache.Set(cacheKey, res);
                return res;
            }
            else
            {
                // The id is escaped through sql.Esc and compared with the qualified id column.
                // Only the first row read is used.
                var query = SelectFieldList + " WHERE " + SqlFieldNames.Id + " = " + sql.Esc(id) + "";
                using (var reader = sql.Exec(query))
                {
                    // No matching row gives null rather than an exception.
                    if(!reader.Read()) return null;
                    return PopRec(reader);                
                }
            }
        }
        
        /// <summary>
        /// This column order is the ordinal order PopRec reads, positions 0 to 22. Adding, removing
        /// or reordering a column needs the same change in PopRec and in SelectList_WithJoin.
        /// </summary>
        private const string SelectFieldList = "SELECT `wtd_new_times_tacho_conflict`.`id`, `wtd_new_times_tacho_conflict`.`comp_code`, `wtd_new_times_tacho_conflict`.`mem_code`, `wtd_new_times_tacho_conflict`.`site`, `wtd_new_times_tacho_conflict`.`t`, `wtd_new_times_tacho_conflict`.`use_wtd`, `wtd_new_times_tacho_conflict`.`authorised`, `wtd_new_times_tacho_conflict`.`authorised_mem_code`, `wtd_new_times_tacho_conflict`.`authorised_t`, `wtd_new_times_tacho_conflict`.`reason`, `wtd_new_times_tacho_conflict`.`supporting_document`, `wtd_new_times_tacho_conflict`.`supporting_document_title`, `wtd_new_times_tacho_conflict`.`supporting_document_type`, `wtd_new_times_tacho_conflict`.`infringement_type`, `wtd_new_times_tacho_conflict`.`conflict_act`, `wtd_new_times_tacho_conflict`.`wtd_method`, `wtd_new_times_tacho_conflict`.`wtd_act`, `wtd_new_times_tacho_conflict`.`wtd_added_by_external`, `wtd_new_times_tacho_conflict`.`tg_duty_rec_id`, `wtd_new_times_tacho_conflict`.`tg_shift_rec_id`, `wtd_new_times_tacho_conflict`.`conflict_t`, `wtd_new_times_tacho_conflict`.`created`, `wtd_new_times_tacho_conflict`.`updated` FROM `wtd_new_times_tacho_conflict`";

        [DebuggerStepThrough()]
        public static List<WtdNewTimesTachoConflict> SelectList(ISql sql, string where = null, bool addResultToCache = false )
        {
            var query = SelectFieldList;
            // where is appended verbatim after WHERE, so it must be a complete SQL condition, best
            // written with SqlFieldNames names. A null or empty where selects every row.
            if(!string.IsNullOrEmpty(where))
                query = query + " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        [DebuggerStepThrough()]
        public static List<WtdNewTimesTachoConflict> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // Columns are qualified with the table name so they stay unambiguous once another
            // table is joined, and they follow SelectFieldList's order for PopRec. join must hold
            // the joined table and its ON clause. A join matching several rows per conflict
            // returns that conflict several times.
            var query = "SELECT " + SqlFieldNames.Id + ", " + SqlFieldNames.CompCode + ", " + SqlFieldNames.MemCode + ", " + SqlFieldNames.Site + ", " + SqlFieldNames.T + ", " + SqlFieldNames.UseWtd + ", " + SqlFieldNames.Authorised + ", " + SqlFieldNames.AuthorisedMemCode + ", " + SqlFieldNames.AuthorisedT + ", " + SqlFieldNames.Reason + ", " + SqlFieldNames.SupportingDocument + ", " + SqlFieldNames.SupportingDocumentTitle + ", " + SqlFieldNames.SupportingDocumentType + ", " + SqlFieldNames.InfringementType + ", " + SqlFieldNames.ConflictAct + ", " + SqlFieldNames.WtdMethod + ", " + SqlFieldNames.WtdAct + ", " + SqlFieldNames.WtdAddedByExternal + ", " + SqlFieldNames.TgDutyRecId + ", " + SqlFieldNames.TgShiftRecId + ", " + SqlFieldNames.ConflictT + ", " + SqlFieldNames.Created + ", " + SqlFieldNames.Updated + " FROM " + SqlTableName + " JOIN "+join;
            if(!string.IsNullOrEmpty(where))
                query = query + " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }
        
        private static List<WtdNewTimesTachoConflict> SelectList_Int(ISql sql, string query, bool addResultToCache) 
        {

            // Rows are collected in reader order, and the reader is disposed before any caching
            // starts.
            var res = new List<WtdNewTimesTachoConflict>();
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                    res.Add(PopRec(reader));
            }
            
            // Each row is stored under PK_ plus its id, replacing any earlier entry with a fresh
            // timestamp. A later Select with useCache then finds it without a query.
            if(addResultToCache)
            {
                foreach(var rec in res)
                {
                    var cacheKey = string.Format("PK_{0}",rec.Id);
                    _cache.Set(cacheKey, rec);
                }
            }
            
            return res;
        }
        
        /// <summary>
        /// Reads by ordinal in SelectFieldList's order. The N getters accept NULL columns. The
        /// plain getters are used for id, comp_code, mem_code, site, t, use_wtd, authorised,
        /// infringement_type, created and updated.
        /// </summary>
        private static WtdNewTimesTachoConflict PopRec(IRtMySqlDataReader r)
        {
            return new WtdNewTimesTachoConflict(
r.GetInt32(0),
r.GetString(1),
r.GetInt32(2),
r.GetInt32(3),
r.GetDateTime(4),
r.GetString(5),
r.GetString(6),
r.GetInt32N(7),
r.GetDateTimeN(8),
r.GetStringN(9),
r.GetBlobN(10),
r.GetStringN(11),
r.GetStringN(12),
r.GetString(13),
r.GetStringN(14),
r.GetStringN(15),
r.GetStringN(16),
r.GetBooleanN(17),
r.GetUInt64N(18),
r.GetUInt64N(19),
r.GetDateTimeN(20),
r.GetDateTime(21),
r.GetDateTime(22)
            );
        }
        #endregion
        
        #region Bulk Insert
        /// <summary>
        /// Bulk insert (with implicit transaction). 
        /// Inserts an unlimited amount of recs into the database.
        /// The method chunks inserts to avoid the max_allowed_packet error. 
        /// Default max_allowed_pack is 1048576 bytes. BulkInsert will execute insert statements when pack size is reached.
        /// But will not break up a single record, so its possible that query will be rejected if a single record exceed the limit.
        /// Note: That 1048576 is allmost 1 MB. That means that BLOBs up to 1MB can be handled by this method.
        /// BLOBs larger than this will cause exceptions or possible memory issues.
        /// </summary>
        /// <param name="items">Items to insert</param>
        /// <param name="includePrimaryKey">Should the primary keys (AI id's) be inserted </param>
        /// <param name="insertOption">Normal insert or Replace? </param>
        [DebuggerStepThrough()]
        public static void BulkInsert(ISql sql, IEnumerable<WtdNewTimesTachoConflict> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
        {
            // items is enumerated twice, once by Count() and once by the loop, so a lazily
            // computed sequence runs twice. A null or empty input returns without touching sql.
            if(items == null || items.Count() == 0) return; // Nothing to insert
            var sb = new StringBuilder();            
            foreach(var item in items)
            {
                // The header is taken from the first item of each chunk, so every chunk is a
                // multi-row INSERT of its own: the header, then rows separated by commas.
                if(sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Example: if SqlAtt.maxPacketSize is 1048576, a chunk is sent once its length
                // passes 1047552, after the row that crossed the line has been appended.
                // StringBuilder length counts characters, not bytes.
                if(sb.Length > SqlAtt.maxPacketSize-1024) // Include an extra buffer of 1024 bytes to be sure that we don't exceed limit.
                {
                    sql.ExecNon(sb);
                    // Resetting the length makes the next item start a new header.
                    sb.Length = 0;
                }
            }
            // Sends the last partial chunk. If the loop has just flushed, nothing is left and no
            // empty statement is sent.
            if(sb.Length > 0)
                sql.ExecNon(sb); 
        }
        
        #endregion
        
        #region SQL
        /// <summary>
        /// Each name comes back in backticks and qualified with the table, ready to drop into a
        /// where or join string for SelectList or SelectList_WithJoin.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id{ get { return "`wtd_new_times_tacho_conflict`.`id`"; }}
            public static string CompCode{ get { return "`wtd_new_times_tacho_conflict`.`comp_code`"; }}
            public static string MemCode{ get { return "`wtd_new_times_tacho_conflict`.`mem_code`"; }}
            public static string Site{ get { return "`wtd_new_times_tacho_conflict`.`site`"; }}
            public static string T{ get { return "`wtd_new_times_tacho_conflict`.`t`"; }}
            public static string UseWtd{ get { return "`wtd_new_times_tacho_conflict`.`use_wtd`"; }}
            public static string Authorised{ get { return "`wtd_new_times_tacho_conflict`.`authorised`"; }}
            public static string AuthorisedMemCode{ get { return "`wtd_new_times_tacho_conflict`.`authorised_mem_code`"; }}
            public static string AuthorisedT{ get { return "`wtd_new_times_tacho_conflict`.`authorised_t`"; }}
            public static string Reason{ get { return "`wtd_new_times_tacho_conflict`.`reason`"; }}
            public static string SupportingDocument{ get { return "`wtd_new_times_tacho_conflict`.`supporting_document`"; }}
            public static string SupportingDocumentTitle{ get { return "`wtd_new_times_tacho_conflict`.`supporting_document_title`"; }}
            public static string SupportingDocumentType{ get { return "`wtd_new_times_tacho_conflict`.`supporting_document_type`"; }}
            public static string InfringementType{ get { return "`wtd_new_times_tacho_conflict`.`infringement_type`"; }}
            public static string ConflictAct{ get { return "`wtd_new_times_tacho_conflict`.`conflict_act`"; }}
            public static string WtdMethod{ get { return "`wtd_new_times_tacho_conflict`.`wtd_method`"; }}
            public static string WtdAct{ get { return "`wtd_new_times_tacho_conflict`.`wtd_act`"; }}
            public static string WtdAddedByExternal{ get { return "`wtd_new_times_tacho_conflict`.`wtd_added_by_external`"; }}
            public static string TgDutyRecId{ get { return "`wtd_new_times_tacho_conflict`.`tg_duty_rec_id`"; }}
            public static string TgShiftRecId{ get { return "`wtd_new_times_tacho_conflict`.`tg_shift_rec_id`"; }}
            public static string ConflictT{ get { return "`wtd_new_times_tacho_conflict`.`conflict_t`"; }}
            public static string Created{ get { return "`wtd_new_times_tacho_conflict`.`created`"; }}
            public static string Updated{ get { return "`wtd_new_times_tacho_conflict`.`updated`"; }}
        }
        
        /// <summary>
        /// Backtick-quoted table name; SelectList_WithJoin puts it in front of the JOIN.
        /// </summary>
        public static string SqlTableName { get { return "`wtd_new_times_tacho_conflict`"; } }
        #endregion
                
        #region Enums
        /// <summary>
        /// Values for UseWtd. Each member's Description is its underscore spelling, for example
        /// show_ignore for showIgnore.
        /// </summary>
        public enum EUseWtd
        {
            [Description("hide")]
            hide,
            [Description("show_use")]
            showUse,
            [Description("show_ignore")]
            showIgnore,
        }
        
        /// <summary>
        /// Values for Authorised. Rejection is split into a manual and an automatic member, each
        /// with its own Description text.
        /// </summary>
        public enum EAuthorised
        {
            [Description("pending")]
            pending,
            [Description("authorised")]
            authorised,
            [Description("rejected_manual")]
            rejectedManual,
            [Description("rejected_auto")]
            rejectedAuto,
        }
    
        #endregion
    }
}
