/*
 * Maps rows of the cpc_training_external_provider table to objects and back, reading with
 * hand-built SELECT statements and writing through SqlAtt-generated INSERT and UPDATE text run on
 * a caller-supplied ISql. Every read goes through PopRec, which fills the private full-row
 * constructor from reader columns in the fixed order of the select list, while Insert gets the new
 * Id from the connection's LastInsertID. A static cache keyed "PK_{id}", registered with AutoCache
 * for its age limit, is shared by Select and the list queries, so a list read with
 * addResultToCache also serves later single-row lookups. BulkInsert packs many rows into multi-row
 * INSERT statements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>Data access class for database table 'cpc_training_external_provider'.</summary>
    [SqlName("cpc_training_external_provider")]
    public class CpcTrainingExternalProvider : IDbCrud
    {
        /// <summary>Primary Key in database of auto inc type</summary>
        [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
        public uint Id { get; private set; }

        /// <summary>Property for database column 'comp_code'. </summary>
        [SqlName("comp_code")]
        public string? CompCode { get; set; }

        /// <summary>Property for database column 'provider_name'. </summary>
        [SqlName("provider_name")]
        public string? ProviderName { get; set; }

        /// <summary>Property for database column 'jaupt_code'. </summary>
        [SqlName("jaupt_code")]
        public string? JauptCode { get; set; }

        /// <summary>Property for database column 'deleted'</summary>
        [SqlName("deleted")]
        public int Deleted { get; set; }

        /// <summary>
        /// Created and Updated carry extra positional SqlName flags that the other columns lack;
        /// the public constructor leaves both at DateTime's default (0001-01-01) until the row is
        /// read back.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; set; }

        /// <summary> Update the record in the database </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Builds the UPDATE from this object's SqlName attributes; the executed SQL text is
            // also returned to the caller.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary> Create a new record in the database </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Delegates with the Standard insert option.
            return Insert(sql, SqlAtt.EInsertOption.Standard);
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Passes false where CpcTrainingInitial passes true; here the id column is marked
            // AutoIncrement.
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Runs after ExecNon so LastInsertID refers to this row; the value is cast to uint to
            // fit Id, which the public constructor leaves at 0.
            Id = (uint)sql.LastInsertID;
            return query;
        }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }
 
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[CpcTrainingExternalProvider Id='{Id}' CompCode='{CompCode}' ProviderName='{ProviderName}' JauptCode='{JauptCode}' Deleted='{Deleted}' ]";
        }
 
        /// <summary>
        /// Builds a record for inserting: Id stays 0 and Created/Updated stay at their default
        /// until Insert or a reload sets them.
        /// </summary>
        [DebuggerStepThrough]
        public CpcTrainingExternalProvider(string compCode, string providerName, string jauptCode, int deleted)
        {
            CompCode = compCode;
            ProviderName = providerName;
            JauptCode = jauptCode;
            Deleted = deleted;
        }

        /// <summary>
        /// Private full-row constructor, called only by PopRec to rebuild a record from a reader
        /// row.
        /// </summary>
        [DebuggerStepThrough]
        CpcTrainingExternalProvider(uint id, string compCode, string providerName, string jauptCode, int deleted, DateTime created, DateTime updated)
        {
            Id = id;
            CompCode = compCode;
            ProviderName = providerName;
            JauptCode = jauptCode;
            Deleted = deleted;
            Created = created;
            Updated = updated;
        }

        /// <summary>
        /// Column order here (id, comp_code, provider_name, jaupt_code, deleted, created, updated)
        /// is the index order PopRec reads; Select and SelectList_WithJoin repeat this list inline,
        /// so a column change must be made in all three places and in PopRec.
        /// </summary>
        const string SelectFieldList = "SELECT `cpc_training_external_provider`.`id`, `cpc_training_external_provider`.`comp_code`, `cpc_training_external_provider`.`provider_name`, `cpc_training_external_provider`.`jaupt_code`, `cpc_training_external_provider`.`deleted`, `cpc_training_external_provider`.`created`, `cpc_training_external_provider`.`updated` FROM `cpc_training_external_provider`";
        /// <summary>
        /// Static, so one cache serves every caller of this type; its constructor registers it with
        /// AutoCache when the static fields are initialized.
        /// </summary>
        private static readonly Cache _cache = new Cache();    


        private class Cache : IAutoCache
        {
            /// <summary>
            /// A stale entry is set to null rather than removed, so its key stays until Flush or
            /// the next Set for that key.
            /// </summary>
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            /// <summary>
            /// RegisterCache returns the age limit that Get compares each entry's Age against.
            /// </summary>
            public Cache() { MaxCacheAge = AutoCache.RegisterCache(this); }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    // Copies the entries under the lock so callers can enumerate without holding
                    // it; null placeholders left by Get are copied as well.
                    lock (_items)
                    {
                        var items = new List<ICacheRec>(_items.Count);
                        foreach (var itr in _items.Values)
                        { items.Add(itr); }
                        return items;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName { get { return "cpc_training_external_provider"; } }

            public void Flush()
            {
                lock (_items)
                { _items.Clear(); }
            }

            public int Count() { return _items.Count(); }

            public CpcTrainingExternalProvider? Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey)) { return null; }

                    var item = _items[cacheKey];
                    if (item == null) { return null; }

                    // if the item is too old (stale) then we can null it out and return null
                    if (item.Age < MaxCacheAge) { return item.Item; }

                    // Reached when Age is at least MaxCacheAge; the key keeps a null value, which
                    // a later Get treats as a miss and a later Set overwrites.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, CpcTrainingExternalProvider rec)
            {
                var item = new CacheRec(cacheKey, rec);

                // The check and the write share one lock so two threads setting the same key
                // cannot both reach Add; each Set restarts the entry's age from now.
                lock (_items) { if (_items.ContainsKey(cacheKey)) { _items[cacheKey] = item; } else { _items.Add(cacheKey, item); } }
            }

            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }

        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }

            public CpcTrainingExternalProvider Item { get; private set; }

            public object? ItemAsObject { get { return Item; } }

            public DateTime Created { get; private set; }

            /// <summary>
            /// Measured in UTC from construction, so local clock changes do not shift it.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, CpcTrainingExternalProvider rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }
        }


        /// <summary>Returns a CpcTrainingExternalProvider object filled with the data taken from the database. </summary>
        [DebuggerStepThrough]
        public static CpcTrainingExternalProvider? Select(ISql sql, uint id, bool useCache = false)
        {
            if (useCache)
            {
                // Same key format as SelectList_Int, so rows cached by a list read are found here.
                var cacheKey = $"PK_{id}";
                var item1 = _cache.Get(cacheKey);
                if (item1 != null) { return item1; }

                // The result is cached even when no row exists; the entry then holds a null Item,
                // Get returns null for it, and the next call queries again.
                item1 = Select(sql, id, useCache: false);
                _cache.Set(cacheKey, item1);
                return item1;
            }

            // The id passes through sql.Esc; only the first row is read, and null is returned when
            // none matches.
            var query = new System.Text.StringBuilder("SELECT `cpc_training_external_provider`.`id`, `cpc_training_external_provider`.`comp_code`, `cpc_training_external_provider`.`provider_name`, `cpc_training_external_provider`.`jaupt_code`, `cpc_training_external_provider`.`deleted`, `cpc_training_external_provider`.`created`, `cpc_training_external_provider`.`updated` FROM `cpc_training_external_provider` WHERE `cpc_training_external_provider`.`id` = " + sql.Esc(id));
            using (var dr = sql.Exec(query.ToString()))
            { return dr.Read() ? PopRec(dr) : null; }
        }

        /// <summary>Returns List with all records from database table.</summary>
        [DebuggerStepThrough]
        public static List<CpcTrainingExternalProvider> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
        {
            var query = new System.Text.StringBuilder(SelectFieldList);

            // A null or empty where adds no filter, so every row is returned, whatever its Deleted
            // value.
            if (!string.IsNullOrEmpty(where))
            { query.Append(" WHERE ").Append(where); }

            return SelectList_Int(sql, query.ToString(), addResultToCache);
        }

        [DebuggerStepThrough]
        public static List<CpcTrainingExternalProvider> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
        {
            // The join text follows JOIN as given and only this table's columns are selected; each
            // joined row becomes its own record, so a one-to-many join yields repeated ids.
            var query = new System.Text.StringBuilder("SELECT `cpc_training_external_provider`.`id`, `cpc_training_external_provider`.`comp_code`, `cpc_training_external_provider`.`provider_name`, `cpc_training_external_provider`.`jaupt_code`, `cpc_training_external_provider`.`deleted`, `cpc_training_external_provider`.`created`, `cpc_training_external_provider`.`updated` FROM `cpc_training_external_provider` JOIN " + join);

            if (!string.IsNullOrEmpty(where))
            { query.Append(" WHERE ").Append(where); }

            return SelectList_Int(sql, query.ToString(), addResultToCache);
        }

        private static List<CpcTrainingExternalProvider> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var retList = new List<CpcTrainingExternalProvider>();

            using (var dr = sql.Exec(query))
            { while (dr.Read()) { retList.Add(PopRec(dr)); } }

            // Records are cached only after the reader is read and disposed; each one replaces any
            // entry under its PK key and restarts its age.
            if (addResultToCache)
            {
                foreach (var rec in retList)
                {
                    var cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey, rec);
                }
            }
            return retList;
        }

        private static CpcTrainingExternalProvider PopRec(IRtMySqlDataReader r)
        {
            // Indexes follow SelectFieldList; column 3 is read with GetStringN while columns 1 and
            // 2 use GetString.
            return new CpcTrainingExternalProvider(r.GetUInt32(0)
                                    , r.GetString(1)
                                    , r.GetString(2)
                                    , r.GetStringN(3) 
                                    , r.GetInt32(4)
                                    , r.GetDateTime(5)
                                    , r.GetDateTime(6));
        }


        /// <summary> Bulk insert data into database</summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingExternalProvider> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Standard)
        {
            // Returns without touching the database when items is null or empty.
            if (items == null || items.Count() == 0) {return ;}
            var query = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                // An empty builder marks the start of a statement, so the header is written for
                // the first row and again after each flush; later rows are separated by commas.
                if (query.Length == 0)
                { query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));}
                else
                { query.Append(", "); }

                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // keep the query within the max_allowed_packet size
                if (query.Length > 1000000 + 47552)
                {
                    // The length check runs after a row is appended, so a batch ends on the first
                    // row that takes it past 1,047,552 characters and can exceed that by one row;
                    // clearing the builder makes the next row start a new statement with its own
                    // header.
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }
            // Sends the last partial batch; when the final row triggered a flush the builder is
            // empty and nothing more runs.
            if (query.Length > 0)
            { sql.ExecNon(query); }
        }

        public static string SqlTableName { get { return @"`cpc_training_external_provider`"; } }

        /// <summary>
        /// Backtick-quoted, table-qualified column names for composing where and join text passed
        /// to SelectList and SelectList_WithJoin.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return @"`cpc_training_external_provider`.`id`"; } }
            public static string CompCode { get { return @"`cpc_training_external_provider`.`comp_code`"; } }
            public static string ProviderName { get { return @"`cpc_training_external_provider`.`provider_name`"; } }
            public static string JauptCode { get { return @"`cpc_training_external_provider`.`jaupt_code`"; } }
            public static string Deleted { get { return @"`cpc_training_external_provider`.`deleted`"; } }
            public static string Created { get { return @"`cpc_training_external_provider`.`created`"; } }
            public static string Updated { get { return @"`cpc_training_external_provider`.`updated`"; } }
        }
    }
}
