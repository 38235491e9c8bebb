/*
 * Maps rows of the wtd_leave_times table to objects and back. Update and Insert pass the whole
 * object to SqlAtt to build their statements, and the static select methods read rows by column
 * position through PopRec. A static cache keyed "PK_{id}" is filled either by Select with useCache
 * or by SelectList with addResultToCache, and its entries expire after MaxCacheAge. BulkInsert
 * joins rows into multi-row insert statements and executes a batch each time the text grows past a
 * size threshold.
 */
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using System;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;
using MySqlConnector;

namespace VelvoVex.Core.DAO.Objects 
{
    /// <summary>
    /// SqlName attributes give the table and column names; PrimaryKey marks id and ReadOnly marks
    /// last_update.
    /// </summary>
    [SqlName("wtd_leave_times")]
    public class WtdLeaveTimes : IDbCrud
    {

        /// <summary>
        /// Id has a private setter and is set only by the row-reading constructor or from
        /// LastInsertID in Insert, so an object built with the public constructor has Id 0 until it
        /// is inserted.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public uint Id { get; private set; }
        [SqlName("mem_code")]
        public int MemCode { get; set; }
        [SqlName("comp_code")]
        public string CompCode { get; set; }
        [SqlName("leave_type")]
        public string LeaveType { get; set; }
        [SqlName("on_date")]
        public DateTime OnDate { get; set; }
        [SqlName("leave_comment")]
        public string LeaveComment { get; set; }
        [SqlName("duration")]
        public float Duration { get; set; }
        [SqlName("created")]
        public DateTime? Created { get; set; }
        [SqlName("last_update", ReadOnly: true)]
        public DateTime LastUpdate { get; set; }
        /// <summary>
        /// _method is the column-mapped text form of Method, which has no SqlName of its own;
        /// reading converts the enum to its Description, and writing parses the text back, so "pda"
        /// becomes EMethod.pda and a null column gives a null Method.
        /// </summary>
        [SqlName("method")]
        public String _method { get {
                if (Method == null)
                    return null;
                return Method.GetEnumDescription();
            }
            set {
                if (value == null) {
                    Method = null;
                    return;
                }
                Method = (EMethod)EnumExtension.Parse(typeof(EMethod), value);
            }
        }
        public EMethod? Method { get; set; }
        [SqlName("external_reference")]
        public string ExternalReference { get; set; }

        /// <summary>
        /// Each member's Description is the text stored in the method column and converted through
        /// _method.
        /// </summary>
        public enum EMethod {
            [System.ComponentModel.Description("mobile")]
                mobile, 
            [System.ComponentModel.Description("pda")]
                pda,
            [System.ComponentModel.Description("rrclock")]
                rrclock,
            [System.ComponentModel.Description("manual")]
                manual,
            [System.ComponentModel.Description("unknown")]
                unknown,
            [System.ComponentModel.Description("soft")]
                soft,
            [System.ComponentModel.Description("cablink")]
                cablink,
            [System.ComponentModel.Description("csv")]
                csv,
            [System.ComponentModel.Description("dotnet")]
                dotnet,
            [System.ComponentModel.Description("tmgw")]
                tmgw,
            [System.ComponentModel.Description("kronos")]
                kronos
        }
    
        /// <summary>
        /// Gives a short identity string such as "[PK Id='42' ]".
        /// </summary>
        public string ToString_PrimaryKey() => $"[PK Id='{Id}' ]";
        
        public override string ToString() => $"[WtdLeaveTimes Id='{Id}' MemCode='{MemCode}' CompCode='{CompCode}' LeaveType='{LeaveType}' OnDate='{OnDate.MyDt()}' LeaveComment='{LeaveComment}' Duration='{Duration}' Created='{Created.MyDt()}' Method='{Method}' ExternalReference='{ExternalReference}' ]";

        /// <summary>
        /// Builds a record not yet in the database: Id and LastUpdate are not supplied, so Id stays
        /// 0 until Insert assigns it.
        /// </summary>
        public WtdLeaveTimes(int memCode, string compCode, string leaveType, DateTime onDate, string leaveComment, float duration, DateTime? created, EMethod? method, string externalReference)
        {
            MemCode = memCode;
            CompCode = compCode;
            LeaveType = leaveType;
            OnDate = onDate;
            LeaveComment = leaveComment;
            Duration = duration;
            Created = created;
            Method = method;
            ExternalReference = externalReference;
        }


        /// <summary>
        /// Used only by PopRec; method arrives as raw column text and is parsed into Method through
        /// the _method setter.
        /// </summary>
        private WtdLeaveTimes(uint id, int memCode, string compCode, string leaveType, DateTime onDate, string leaveComment, float duration, DateTime? created, DateTime lastUpdate, string method, string externalReference)
        {
            Id = id;
            MemCode = memCode;
            CompCode = compCode;
            LeaveType = leaveType;
            OnDate = onDate;
            LeaveComment = leaveComment;
            Duration = duration;
            Created = created;
            LastUpdate = lastUpdate;
            _method = method;
            ExternalReference = externalReference;
        }

        /// <summary>
        /// Builds the statement from the current property values, executes it, and returns the SQL
        /// text.
        /// </summary>
        public string Update(ISql sql)
        {
            var updateQuery = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(updateQuery);
            return updateQuery;
        }

        /// <summary>
        /// Uses insertOrIgnore as the default insert option.
        /// </summary>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.insertOrIgnore);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var insertQuery = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(insertQuery);
            // Id is taken from the connection's LastInsertID right after the statement runs, cast
            // to uint.
            Id = (uint)sql.LastInsertID;
            return insertQuery;
        }

        /// <summary>
        /// A single static instance shared by every caller of this type, so access to its
        /// dictionary is guarded by locks.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// Registers itself with AutoCache on construction, and the returned TimeSpan becomes the
        /// expiry limit used by Get.
        /// </summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
            public Cache()
            {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Returns a copy taken under the lock so callers can enumerate it without holding the
            /// lock; keys expired by Get hold null and appear in the copy as null entries.
            /// </summary>
            public IEnumerable<ICacheRec> Items 
            {
                get
                {
                    lock (_items)
                    {
                        var ret = new List<ICacheRec>(_items.Count);
                        foreach (var rec in _items.Values)
                        {
                            ret.Add(rec);
                        }
                        return ret;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName => "wtd_leave_times";

            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }
            public int Count()
            {
                return _items.Count();
            }
            
            /// <summary>
            /// Returns null for a missing key, for a slot already blanked, or for a record older
            /// than MaxCacheAge. An expired slot is set to null rather than removed, so its key
            /// stays. For example, with MaxCacheAge of 5 minutes, a record cached 6 minutes ago
            /// returns null and blanks its slot.
            /// </summary>
            public WtdLeaveTimes? Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                    {
                        return null;
                    }
                    var rec = _items[cacheKey];
                    if (rec == null)
                    {
                        return null;
                    }
                    else if (rec.Age < MaxCacheAge)
                    {
                        return rec.Item;
                    }
                    else
                    {
                        _items[cacheKey] = null;
                        return null;
                    }
                }
            }
            /// <summary>
            /// The record is created before taking the lock; an existing key is overwritten, which
            /// restarts its age.
            /// </summary>
            public void Set(string cacheKey, WtdLeaveTimes rec)
            {
                var newRec = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, newRec);
                    }
                    else
                    {
                        _items[cacheKey] = newRec;
                    }
                }
            }

            public override string ToString() => $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
        }

        /// <summary>
        /// Pairs a cached record with its UTC creation time; Age is recomputed against
        /// DateTime.UtcNow on each read.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public WtdLeaveTimes Item { get; private set; }
            public object ItemAsObject => Item;
            public DateTime Created { get; private set; }
            public TimeSpan Age => DateTime.UtcNow - Created;

            public CacheRec(string cacheKey, WtdLeaveTimes rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString() => $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
        }

        /// <summary>
        /// The column order here matches the index order read by PopRec.
        /// </summary>
        private const string SelectFieldList = "SELECT `wtd_leave_times`.`id`, `wtd_leave_times`.`mem_code`, `wtd_leave_times`.`comp_code`, `wtd_leave_times`.`leave_type`, `wtd_leave_times`.`on_date`, `wtd_leave_times`.`leave_comment`, `wtd_leave_times`.`duration`, `wtd_leave_times`.`created`, `wtd_leave_times`.`last_update`, `wtd_leave_times`.`method`, `wtd_leave_times`.`external_reference` FROM `wtd_leave_times`";

        /// <summary>
        /// With useCache, a miss queries the database through the non-cached path and stores the
        /// result. When no row exists, the stored record holds null, so later calls still go to the
        /// database.
        /// </summary>
        public static WtdLeaveTimes? Select(ISql sql, uint id, bool useCache = false)
        {
            if (useCache)
            {
                var cacheKey = $"PK_{id}";
                var rec = _cache.Get(cacheKey);
                if (rec != null)
                {
                    return rec;
                }
                rec = Select(sql, id);
                _cache.Set(cacheKey, rec);
                return rec;
            }

            // The id is escaped through sql.Esc and compared against the table-qualified id
            // column; only the first row is read.
            var query = SelectFieldList + " WHERE " + SqlFieldNames.Id + " = " + sql.Esc(id);
            using var r = sql.Exec(query);
            if (r.Read())
            {
                return PopRec(r);
            }
            return null;
        }
        
        /// <summary>
        /// where is appended verbatim after WHERE; a null or empty value selects every row.
        /// </summary>
        public static List<WtdLeaveTimes> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
        {
            var query = SelectFieldList;
            if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
            return SelectList_Int(sql, query, addResultToCache);
        }
        /// <summary>
        /// join is placed verbatim after JOIN, so it must name the joined table and its condition;
        /// only wtd_leave_times columns are returned, and PopRec reads them by position.
        /// </summary>
        public static List<WtdLeaveTimes> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
        {
            var query = "SELECT `wtd_leave_times`.`id`, `wtd_leave_times`.`mem_code`, `wtd_leave_times`.`comp_code`, `wtd_leave_times`.`leave_type`, `wtd_leave_times`.`on_date`, `wtd_leave_times`.`leave_comment`, `wtd_leave_times`.`duration`, `wtd_leave_times`.`created`, `wtd_leave_times`.`last_update`, `wtd_leave_times`.`method`, `wtd_leave_times`.`external_reference` FROM `wtd_leave_times` JOIN " + join;
            if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
            return SelectList_Int(sql, query, addResultToCache);
        }
        /// <summary>
        /// All rows are read and the reader is disposed before caching, and each record is stored
        /// under the same "PK_{id}" key that Select uses.
        /// </summary>
        private static List<WtdLeaveTimes> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var ret = new List<WtdLeaveTimes>();
            using var r = sql.Exec(query);
            while (r.Read())
            {
                var rec = PopRec(r);
                ret.Add(rec);
            }
            if (addResultToCache)
            {
                foreach (var item in ret)
                {
                    var cacheKey = $"PK_{item.Id}";
                    _cache.Set(cacheKey, item);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads by position in SelectFieldList order. Columns 2, 5, 7, 9 and 10 use nullable
        /// getters, and the rest must be non-null. Reordering either the select list or these calls
        /// breaks the mapping.
        /// </summary>
        private static WtdLeaveTimes PopRec(IRtMySqlDataReader r)
        {
            return new WtdLeaveTimes(
                    r.GetUInt32(0),
                    r.GetInt32(1),
                    r.GetStringN(2),
                    r.GetString(3),
                    r.GetDateTime(4),
                    r.GetStringN(5),
                    r.GetFloat(6),
                    r.GetDateTimeN(7),
                    r.GetDateTime(8),
                    r.GetStringN(9),
                    r.GetStringN(10)
                );
        }
        //BEGIN_Extra_Code
        public static void BulkInsert(ISql sql, IEnumerable<WtdLeaveTimes> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insertOrIgnore)
        {
            // Returns without touching the database when items is null or empty.
            if ((items == null) || (items.Count() == 0))
            {
                return;
            }
            var sb = new System.Text.StringBuilder();
            foreach (var rec in items)
            {
                // The first row of each batch is preceded by the insert header; later rows are
                // joined with commas into one multi-row statement.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));
                // After a row is added, a buffer longer than 0xffc00 characters (1,047,552) is
                // executed and cleared, so the next row starts a new header. A batch can exceed
                // the threshold by at most one row.
                if (sb.Length > 0xffc00)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Executes the final partial batch, if any rows remain.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }
        //END_Extra_Code
        
        public static class SqlFieldNames
        {
            /// <summary>
            /// Backtick-quoted, table-qualified column names for building where and join text, for
            /// example SqlFieldNames.Id + " = 5".
            /// </summary>
            public static string Id => "`wtd_leave_times`.`id`";
            public static string MemCode => "`wtd_leave_times`.`mem_code`";
            public static string CompCode => "`wtd_leave_times`.`comp_code`";
            public static string LeaveType => "`wtd_leave_times`.`leave_type`";
            public static string OnDate => "`wtd_leave_times`.`on_date`";
            public static string LeaveComment => "`wtd_leave_times`.`leave_comment`";
            public static string Duration => "`wtd_leave_times`.`duration`";
            public static string Created => "`wtd_leave_times`.`created`";
            public static string LastUpdate => "`wtd_leave_times`.`last_update`";
            public static string Method => "`wtd_leave_times`.`method`";
            public static string ExternalReference => "`wtd_leave_times`.`external_reference`";
        }

        /// <summary>
        /// The quoted table name, in the same form as the prefixes in SqlFieldNames.
        /// </summary>
        public static string SqlTableName => "`wtd_leave_times`";
    }  
}
