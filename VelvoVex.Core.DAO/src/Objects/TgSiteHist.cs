/*
 * Maps rows of the tg_site_hist table to TgSiteHist objects and writes them back. Objects come
 * either from the public constructor or from PopRec, which reads columns in the fixed order of the
 * SELECT text. Insert, Update and BulkInsert pass the object to the statically imported SqlAtt
 * query builders and run the SQL through ISql. Select by MemCode and T can go through a static
 * per-type cache that SelectList can also fill, using the same key format. Logic and Source reach
 * the database only as text, through the _logic and _source properties.
 */
namespace VelvoVex.Core.DAO.Objects;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;
using r= System.Text.RegularExpressions;

[SqlName("tg_site_hist", false, true, false, false, false)]
public class TgSiteHist: IDbCrud{
    [DebuggerStepThrough()]
    public string ToString_PrimaryKey(){
        // T is formatted with MyDt, the same formatter that builds the cache keys.
        return string.Format("[PK MemCode='{0}' T='{1}' ]", MemCode, DateTimeExtensions.MyDt(T));
    }
    #region members
    /// <summary>
    /// MemCode and T together identify a row: Select filters on both and the cache key combines
    /// them. Their setters are private, so the key cannot change after construction.
    /// </summary>
    [SqlName("mem_code", true, true, false, false, false)]
    public int MemCode { get; private set; }
    [SqlName("t", true, true, false, false, false)]
    public DateTime T { get; private set; }
    [SqlName("site", false, true, false, false, false)]
    public int Site { get; set; }
    [SqlName("edited", false, true, false, false, false)]
    public bool Edited { get; set; }
    [SqlName("logic", false, true, false, false, false)]
    public string _logic {
        get {
            return Logic.GetEnumDescription();
        }
        set {
            Logic= (ELogic)EnumExtension.Parse(typeof(ELogic), value);
        }
    }
    /// <summary>
    /// Has no SqlName attribute, so it is persisted only through _logic.
    /// </summary>
    public ELogic Logic { get; set; }
    [SqlName("source", false, true, false, false, false)]
    public string _source {
        get {
            return Source.GetEnumDescription();
        }
        set {
            Source= (ESource)EnumExtension.Parse(typeof(ESource), value);
        }
    }
    public ESource Source { get; set; }
    /// <summary>
    /// Only the private constructor sets Created. An object made with the public constructor keeps
    /// default(DateTime) here until it is read back from the table.
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created { get; set; }
    #endregion
    [DebuggerStepThrough()]
    public override string ToString(){
        // Created is left out of this text.
        return string.Format("[TgSiteHist MemCode='{0}' T='{1}' Site='{2}' Edited='{3}' Logic='{4}' Source='{5}' ]", MemCode, DateTimeExtensions.MyDt(T), Site, Edited, Logic, Source);
    }
    [DebuggerStepThrough()]
    public TgSiteHist(int memCode, DateTime t, int site, bool edited, ELogic logic, ESource source){
        MemCode= memCode;
        T= t;
        Site= site;
        Edited= edited;
        Logic= logic;
        Source= source;
    }
    [DebuggerStepThrough()]
    private TgSiteHist(int memCode, DateTime t, int site, bool edited, string logic, string source, DateTime created){
        MemCode= memCode;
        T= t;
        Site= site;
        Edited= edited;
        _logic= logic;
        _source= source;
        Created= created;
    }
    [DebuggerStepThrough()]
    public string Update(ISql sql){
        string query= GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }
    [DebuggerStepThrough()]
    public string Insert(ISql sql){
        return Insert(sql, EInsertOption.Insert);
    }
    [DebuggerStepThrough()]
    public string Insert(ISql sql, EInsertOption insertOption){
        // The second argument is true here, matching BulkInsert's includePrimaryKey default,
        // because MemCode and T are supplied by the caller. No generated ID is read back.
        string query= GetInsertQuery(this, true, insertOption);
        sql.ExecNon(query);
        return query;
    }
    [DebuggerStepThrough()]
    public static TgSiteHist Select(ISql sql, int memCode, DateTime t, bool useCache= false){
        if(useCache){
            // Example: memCode 42 gives "PK_42_" followed by the MyDt text of t. This must match
            // the key built in SelectList_Int, or cached list results would never be found here.
            string key= $"PK_{memCode}_{t.MyDt()}";
            TgSiteHist? item= _cache.Get(key);
            if(item!=null){
                return item;
            }
            item=Select(sql, memCode, t, false);
            _cache.Set(key, item);
            return item;
        }else{
            // Both values go through sql.Esc, and only the first row read is returned.
            string query= $"SELECT `tg_site_hist`.`mem_code`, `tg_site_hist`.`t`, `tg_site_hist`.`site`, `tg_site_hist`.`edited`, `tg_site_hist`.`logic`, `tg_site_hist`.`source`, `tg_site_hist`.`created` FROM `tg_site_hist` WHERE `tg_site_hist`.`mem_code` = {sql.Esc(memCode)} AND `tg_site_hist`.`t` = {sql.Esc(t)}";
            using IRtMySqlDataReader r= sql.Exec(query);
            if(r.Read()){
                return PopRec(r);
            }else{
                return null;
            }
        }
    }
    [DebuggerStepThrough()]
    public static List<TgSiteHist> SelectList(ISql sql, string? where= null, bool addResultToCache= false){
        string query= SelectFieldList;
        if(!string.IsNullOrEmpty(where)){
            query+= " WHERE " + where;
        }
        return SelectList_Int(sql, query, addResultToCache);
    }
    [DebuggerStepThrough()]
    public static List<TgSiteHist> SelectList_WithJoin(ISql sql, string join, string? where= null, bool addResultToCache= false){
        string query= $"SELECT `tg_site_hist`.`mem_code`, `tg_site_hist`.`t`, `tg_site_hist`.`site`, `tg_site_hist`.`edited`, `tg_site_hist`.`logic`, `tg_site_hist`.`source`, `tg_site_hist`.`created` FROM `tg_site_hist` JOIN {join}";
        if(!string.IsNullOrEmpty(where)){
            query+= " WHERE " + where;
        }
        return SelectList_Int(sql, query, addResultToCache);
    }
    /// <summary>
    /// The reader is fully read and disposed before any caching. With addResultToCache, every row
    /// replaces any existing entry for its key and restarts its age.
    /// </summary>
    private static List<TgSiteHist> SelectList_Int(ISql sql, string query, bool addResultToCache= false){
        List<TgSiteHist> result= new List<TgSiteHist>();
        using(IRtMySqlDataReader r= sql.Exec(query)){
            while(r.Read()){
                result.Add(PopRec(r));
            }
        }
        if(addResultToCache){
            foreach(TgSiteHist item in result){
                string key= $"PK_{item.MemCode}_{item.T.MyDt()}";
                _cache.Set(key, item);
            }
        }
        return result;
    }
    private static TgSiteHist PopRec(IRtMySqlDataReader r){
        // Ordinals 0 to 6 follow the column order of SelectFieldList and of the Select query.
        // Reordering either one without this line would misread the columns.
        return new TgSiteHist(r.GetInt32(0), r.GetDateTime(1), r.GetInt32(2), r.GetBoolean(3), r.GetString(4), r.GetString(5), r.GetDateTime(6));
    }
    [DebuggerStepThrough()]
    public static void BulkInsert(ISql sql, IEnumerable<TgSiteHist> items, bool includePrimaryKey= true, EInsertOption insertOption= EInsertOption.Insert){
        // Count() walks the sequence once before the loop, so a lazily computed sequence is
        // enumerated twice.
        if(items==null || items.Count()==0){
            return;
        }
        const int maxQueryLength= 1047552;
        StringBuilder insertBuilder= new StringBuilder();
        foreach (TgSiteHist item in items){
            if(insertBuilder.Length==0){
                insertBuilder.Append(GetInsertHeader(item, includePrimaryKey, insertOption));
            }else{
                insertBuilder.Append(", ");
            }
            insertBuilder.Append(GetInsertRow(item, includePrimaryKey));
            if(insertBuilder.Length > maxQueryLength){
                sql.ExecNon(insertBuilder);
                insertBuilder.Length= 0;
            }
        }
        if(insertBuilder.Length > 0){
            sql.ExecNon(insertBuilder);
        }
    }
    /// <summary>
    /// Backtick-quoted name for building SQL text by hand.
    /// </summary>
    public static string SqlTableName{ get {
        return "`tg_site_hist`";
    }}
    #region Autocache
    /// <summary>
    /// One cache for the whole type, created during static initialization and shared by every
    /// caller.
    /// </summary>
    private static readonly Cache _cache= new Cache();
    private class Cache: IAutoCache{
        /// <summary>
        /// An expired entry is overwritten with null rather than removed, so its key stays present.
        /// </summary>
        private readonly Dictionary<string, CacheRec> _items= new Dictionary<string, CacheRec>();
        public Cache(){
            // The maximum entry age is whatever AutoCache.RegisterCache returns for this cache.
            MaxCacheAge= AutoCache.RegisterCache(this);
        }
        public IEnumerable<ICacheRec> Items{
            // Returns a copy taken under the lock, so callers can enumerate it while other threads
            // change the cache. It can contain nulls left by expired entries.
            get{
                lock(_items){
                    List<ICacheRec> result= new List<ICacheRec>(_items.Count);
                    foreach(CacheRec rec in _items.Values){
                        result.Add(rec);
                    }
                    return result;
                }
            }
        }
        public TimeSpan MaxCacheAge{ get; set; }
        public string CacheTableName{ get {
            return "tg_site_hist";
        }}
        public void Flush(){
            lock(_items){
                _items.Clear();
            }
        }
        /// <summary>
        /// Counts every key, including keys whose entry has expired to null.
        /// </summary>
        public int Count(){
            return _items.Count();
        }
        /// <summary>
        /// Returns the item only while it is younger than MaxCacheAge. Example: with a ten-minute
        /// maximum, an entry set eleven minutes ago is nulled and null is returned, so the caller
        /// queries again.
        /// </summary>
        public TgSiteHist? Get(string cacheKey){
            lock(_items){
                if(!_items.ContainsKey(cacheKey)){
                    return null;
                }
                CacheRec? cr= _items[cacheKey];
                if(cr==null){
                    return null;
                }
                if(cr.Age<MaxCacheAge){
                    return cr.Item;
                }else{
                    _items[cacheKey]= null;
                    return null;
                }
            }
        }
        /// <summary>
        /// The record is stamped with the current UTC time when created, so replacing a key
        /// restarts its age.
        /// </summary>
        public void Set(string cacheKey, TgSiteHist rec){
            CacheRec cr= new CacheRec(cacheKey, rec);
            lock(_items){
                if(!_items.ContainsKey(cacheKey)){
                    _items.Add(cacheKey, cr);
                }else{
                    _items[cacheKey]= cr;
                }
            }
        }
        public override string ToString(){
            return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
        }
    }
    /// <summary>
    /// Pairs a cached item with the UTC time it was stored; Age is recomputed on every read.
    /// </summary>
    private class CacheRec: ICacheRec{
        public string CacheKey{ get; private set; }
        public TgSiteHist Item{ get; private set; }
        public object ItemAsObject{ get {
            return Item;
        }}
        public DateTime Created{ get; private set; }
        public TimeSpan Age{ get {
            return DateTime.UtcNow - Created;
        }}
        public CacheRec(string cacheKey, TgSiteHist rec){
            CacheKey= cacheKey;
            Item= rec;
            Created= DateTime.UtcNow;
        }
        public override string ToString(){
            return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
        }
    }
    #endregion
    #region enums
    /// <summary>
    /// Values of Logic; the logic column is read and written only through _logic, which converts
    /// between these members and text.
    /// </summary>
    public enum ELogic{
        [Description("default")]
        @default,
        [Description("by_client")]
        byClient,
        [Description("by_agency")]
        byAgency,
        [Description("by_user")]
        byUser,
        [Description("unknown")]
        unknown,
        [Description("tg_vu_reconciliation")]
        tgVuReconciliation,
        [Description("by_vehicle")]
        byVehicle,
    }
    #endregion
    #region enums
    /// <summary>
    /// Values of Source; the source column is read and written only through _source.
    /// </summary>
    public enum ESource{
        [Description("chart")]
        chart,
        [Description("card")]
        card,
        [Description("wtd_worker")]
        wtdWorker,
        [Description("wtd_manual")]
        wtdManual,
        [Description("unknown")]
        unknown,
        [Description("tg_vu_reconciliation")]
        tgVuReconciliation,
    }
    #endregion
    /// <summary>
    /// Used by SelectList. Its column order must match the ordinals in PopRec.
    /// </summary>
    private const string SelectFieldList= "SELECT `tg_site_hist`.`mem_code`, `tg_site_hist`.`t`, `tg_site_hist`.`site`, `tg_site_hist`.`edited`, `tg_site_hist`.`logic`, `tg_site_hist`.`source`, `tg_site_hist`.`created` FROM `tg_site_hist`";
    /// <summary>
    /// Table-qualified, quoted column names for composing the where and join texts passed to
    /// SelectList.
    /// </summary>
    public static class SqlFieldNames{
        public static string MemCode{ get{
            return "`tg_site_hist`.`mem_code`";
        }}
        public static string T{ get{
            return "`tg_site_hist`.`t`";
        }}
        public static string Site{ get{
            return "`tg_site_hist`.`site`";
        }}
        public static string Edited{ get{
            return "`tg_site_hist`.`edited`";
        }}
        public static string Logic{ get{
            return "`tg_site_hist`.`logic`";
        }}
        public static string Source{ get{
            return "`tg_site_hist`.`source`";
        }}
        public static string Created{ get{
            return "`tg_site_hist`.`created`";
        }}
    }
}
