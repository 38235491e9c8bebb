/*
 * Maps rows of the tg_spec_cond_oos table to TgSpecCondOos objects and writes them back. Id is
 * generated by the database: Insert leaves it out of the INSERT and then reads it from
 * sql.LastInsertID. A row can be fetched by Id or by MemCode and OosBegin. Each lookup can use the
 * shared static cache under its own key prefix, "PK_" or "UK0_". SelectList fills only the "PK_"
 * keys. Site, OosEnd and TimeOos are nullable and are read with the N variants of the reader
 * getters.
 */
namespace VelvoVex.Core.DAO.Objects;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;
using r= System.Text.RegularExpressions;

[SqlName("tg_spec_cond_oos", false, true, false, false, false)]
public class TgSpecCondOos: IDbCrud{
    [DebuggerStepThrough()]
    public string ToString_PrimaryKey(){
        // Only the generated Id identifies the row here.
        return string.Format("[PK Id='{0}' ]", Id);
    }
    #region members
    /// <summary>
    /// Its setter is private: Id is set by the private constructor from a read row, or by Insert
    /// from the generated value.
    /// </summary>
    [SqlName("id", true, true, false, false, true)]
    public ulong Id { get; private set; }
    [SqlName("comp_code", false, true, false, false, false)]
    public string CompCode { get; set; }
    [SqlName("mem_code", false, true, false, false, false)]
    public int MemCode { get; set; }
    /// <summary>
    /// (nullable)
    /// </summary>
    [SqlName("site", false, true, false, false, false)]
    public int? Site { get; set; }
    [SqlName("oos_begin", false, true, false, false, false)]
    public DateTime OosBegin { get; set; }
    /// <summary>
    /// (nullable)
    /// </summary>
    [SqlName("oos_end", false, true, false, false, false)]
    public DateTime? OosEnd { get; set; }
    /// <summary>
    /// (nullable)
    /// </summary>
    [SqlName("time_oos", false, true, false, false, false)]
    public int? TimeOos { get; set; }
    #endregion
    [DebuggerStepThrough()]
    public override string ToString(){
        return string.Format("[TgSpecCondOos Id='{0}' CompCode='{1}' MemCode='{2}' Site='{3}' OosBegin='{4}' OosEnd='{5}' TimeOos='{6}' ]", Id, CompCode, MemCode, Site, DateTimeExtensions.MyDt(OosBegin), DateTimeExtensions.MyDt(OosEnd), TimeOos);
    }
    [DebuggerStepThrough()]
    public TgSpecCondOos(string compCode, int memCode, int? site, DateTime oosBegin, DateTime? oosEnd, int? timeOos){
        CompCode= compCode;
        MemCode= memCode;
        Site= site;
        OosBegin= oosBegin;
        OosEnd= oosEnd;
        TimeOos= timeOos;
    }
    [DebuggerStepThrough()]
    private TgSpecCondOos(ulong id, string compCode, int memCode, int? site, DateTime oosBegin, DateTime? oosEnd, int? timeOos){
        Id= id;
        CompCode= compCode;
        MemCode= memCode;
        Site= site;
        OosBegin= oosBegin;
        OosEnd= oosEnd;
        TimeOos= timeOos;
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
        // Passes false where TgSiteHist passes true, since the database supplies Id. LastInsertID
        // is read right after ExecNon on the same ISql and cast to ulong.
        string query= GetInsertQuery(this, false, insertOption);
        sql.ExecNon(query);
        Id= (ulong)sql.LastInsertID;
        return query;
    }
    [DebuggerStepThrough()]
    public static TgSpecCondOos Select(ISql sql, ulong id, bool useCache= false){
        if(useCache){
            string key= $"PK_{id}";
            TgSpecCondOos? item= _cache.Get(key);
            if(item!=null){
                return item;
            }
            item=Select(sql, id, false);
            _cache.Set(key, item);
            return item;
        }else{
            string query= $"SELECT `tg_spec_cond_oos`.`id`, `tg_spec_cond_oos`.`comp_code`, `tg_spec_cond_oos`.`mem_code`, `tg_spec_cond_oos`.`site`, `tg_spec_cond_oos`.`oos_begin`, `tg_spec_cond_oos`.`oos_end`, `tg_spec_cond_oos`.`time_oos` FROM `tg_spec_cond_oos` WHERE `tg_spec_cond_oos`.`id` = {sql.Esc(id)}";
            using IRtMySqlDataReader r= sql.Exec(query);
            if(r.Read()){
                return PopRec(r);
            }else{
                return null;
            }
        }
    }
    [DebuggerStepThrough()]
    public static TgSpecCondOos Select(ISql sql, int memCode, DateTime oosBegin, bool useCache= false){
        if(useCache){
            string key= $"UK0_{memCode}_{oosBegin.MyDt()}";
            TgSpecCondOos? item= _cache.Get(key);
            if(item!=null){
                return item;
            }
            item=Select(sql, memCode, oosBegin, false);
            _cache.Set(key, item);
            return item;
        }else{
            string query= $"SELECT `tg_spec_cond_oos`.`id`, `tg_spec_cond_oos`.`comp_code`, `tg_spec_cond_oos`.`mem_code`, `tg_spec_cond_oos`.`site`, `tg_spec_cond_oos`.`oos_begin`, `tg_spec_cond_oos`.`oos_end`, `tg_spec_cond_oos`.`time_oos` FROM `tg_spec_cond_oos` WHERE `tg_spec_cond_oos`.`mem_code` = {sql.Esc(memCode)} AND `tg_spec_cond_oos`.`oos_begin` = {sql.Esc(oosBegin)}";
            using IRtMySqlDataReader r= sql.Exec(query);
            if(r.Read()){
                return PopRec(r);
            }else{
                return null;
            }
        }
    }
    [DebuggerStepThrough()]
    public static List<TgSpecCondOos> SelectList(ISql sql, string? where= null, bool addResultToCache= false){
        string query= SelectFieldList;
        if(!string.IsNullOrEmpty(where)){
            query+= " WHERE " + where;
        }
        return SelectList_Int(sql, query, addResultToCache);
    }
    [DebuggerStepThrough()]
    public static List<TgSpecCondOos> SelectList_WithJoin(ISql sql, string join, string? where= null, bool addResultToCache= false){
        string query= $"SELECT `tg_spec_cond_oos`.`id`, `tg_spec_cond_oos`.`comp_code`, `tg_spec_cond_oos`.`mem_code`, `tg_spec_cond_oos`.`site`, `tg_spec_cond_oos`.`oos_begin`, `tg_spec_cond_oos`.`oos_end`, `tg_spec_cond_oos`.`time_oos` FROM `tg_spec_cond_oos` JOIN {join}";
        if(!string.IsNullOrEmpty(where)){
            query+= " WHERE " + where;
        }
        return SelectList_Int(sql, query, addResultToCache);
    }
    /// <summary>
    /// Caches rows only under "PK_" keys, so a later cached Select by memCode and oosBegin still
    /// queries the database.
    /// </summary>
    private static List<TgSpecCondOos> SelectList_Int(ISql sql, string query, bool addResultToCache= false){
        List<TgSpecCondOos> result= new List<TgSpecCondOos>();
        using(IRtMySqlDataReader r= sql.Exec(query)){
            while(r.Read()){
                result.Add(PopRec(r));
            }
        }
        if(addResultToCache){
            foreach(TgSpecCondOos item in result){
                string key= $"PK_{item.Id}";
                _cache.Set(key, item);
            }
        }
        return result;
    }
    private static TgSpecCondOos PopRec(IRtMySqlDataReader r){
        // Columns 3, 5 and 6 are read with GetInt32N and GetDateTimeN to match the nullable Site,
        // OosEnd and TimeOos. The ordinals follow SelectFieldList.
        return new TgSpecCondOos(r.GetUInt64(0), r.GetString(1), r.GetInt32(2), r.GetInt32N(3), r.GetDateTime(4), r.GetDateTimeN(5), r.GetInt32N(6));
    }
    [DebuggerStepThrough()]
    public static void BulkInsert(ISql sql, IEnumerable<TgSpecCondOos> items, bool includePrimaryKey= false, EInsertOption insertOption= EInsertOption.Insert){
        // Count() enumerates a lazily computed sequence one extra time.
        if(items==null || items.Count()==0){
            return;
        }
        const int maxQueryLength= 1047552;
        StringBuilder insertBuilder= new StringBuilder();
        foreach (TgSpecCondOos item in items){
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
    public static string SqlTableName{ get {
        return "`tg_spec_cond_oos`";
    }}
    #region Autocache
    /// <summary>
    /// One cache per type, registered with AutoCache when it is created. It holds both "PK_" and
    /// "UK0_" keys.
    /// </summary>
    private static readonly Cache _cache= new Cache();
    private class Cache: IAutoCache{
        /// <summary>
        /// Expired entries are overwritten with null rather than removed.
        /// </summary>
        private readonly Dictionary<string, CacheRec> _items= new Dictionary<string, CacheRec>();
        public Cache(){
            MaxCacheAge= AutoCache.RegisterCache(this);
        }
        /// <summary>
        /// Copies the records under the lock; the copy can contain nulls left by expiry.
        /// </summary>
        public IEnumerable<ICacheRec> Items{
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
            return "tg_spec_cond_oos";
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
        /// Returns the item only while its age is below MaxCacheAge. Otherwise the slot is nulled
        /// and null is returned.
        /// </summary>
        public TgSpecCondOos? Get(string cacheKey){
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
        /// Adds or replaces the entry; a new record restarts its age.
        /// </summary>
        public void Set(string cacheKey, TgSpecCondOos rec){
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
    /// Holds a cached item with its UTC storage time; Age is computed on each read.
    /// </summary>
    private class CacheRec: ICacheRec{
        public string CacheKey{ get; private set; }
        public TgSpecCondOos Item{ get; private set; }
        public object ItemAsObject{ get {
            return Item;
        }}
        public DateTime Created{ get; private set; }
        public TimeSpan Age{ get {
            return DateTime.UtcNow - Created;
        }}
        public CacheRec(string cacheKey, TgSpecCondOos rec){
            CacheKey= cacheKey;
            Item= rec;
            Created= DateTime.UtcNow;
        }
        public override string ToString(){
            return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
        }
    }
    #endregion
    /// <summary>
    /// Used by SelectList. The column order must match PopRec.
    /// </summary>
    private const string SelectFieldList= "SELECT `tg_spec_cond_oos`.`id`, `tg_spec_cond_oos`.`comp_code`, `tg_spec_cond_oos`.`mem_code`, `tg_spec_cond_oos`.`site`, `tg_spec_cond_oos`.`oos_begin`, `tg_spec_cond_oos`.`oos_end`, `tg_spec_cond_oos`.`time_oos` FROM `tg_spec_cond_oos`";
    /// <summary>
    /// Quoted, table-qualified column names for building where and join texts.
    /// </summary>
    public static class SqlFieldNames{
        public static string Id{ get{
            return "`tg_spec_cond_oos`.`id`";
        }}
        public static string CompCode{ get{
            return "`tg_spec_cond_oos`.`comp_code`";
        }}
        public static string MemCode{ get{
            return "`tg_spec_cond_oos`.`mem_code`";
        }}
        public static string Site{ get{
            return "`tg_spec_cond_oos`.`site`";
        }}
        public static string OosBegin{ get{
            return "`tg_spec_cond_oos`.`oos_begin`";
        }}
        public static string OosEnd{ get{
            return "`tg_spec_cond_oos`.`oos_end`";
        }}
        public static string TimeOos{ get{
            return "`tg_spec_cond_oos`.`time_oos`";
        }}
    }
}
