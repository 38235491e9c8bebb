/*
 * Maps rows of the cpc_training_initial table, an integer id and an optional description, to
 * objects and back in the same way as CpcTrainingExternalProvider: hand-built SELECTs read through
 * PopRec, SqlAtt-generated INSERT and UPDATE text run on a caller's ISql, and a static cache keyed
 * "PK_{id}" and aged by AutoCache. The id is not assigned by the database: the caller supplies it
 * in the constructor, Insert and BulkInsert include it by default, and Insert reads no
 * LastInsertID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>Data access class for database table 'cpc_training_initial'.</summary>
    [SqlName("cpc_training_initial")]
    public class CpcTrainingInitial : IDbCrud
    {
        /// <summary>Primary Key in database</summary>
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        /// <summary>Property for database column 'description'. </summary>
        [SqlName("description")]
        public string? Description { get; set; }

        /// <summary> Update the record in the database </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Builds the UPDATE from this object's SqlName attributes and returns the executed
            // text.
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
            // Passes true where CpcTrainingExternalProvider passes false, since Id here is a plain
            // key set by the caller; Id is therefore not changed after ExecNon.
            var query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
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
            return $"[CpcTrainingInitial Id='{Id}' Description='{Description}' ]";
        }
 
        /// <summary>
        /// The only constructor, used both by callers building new rows and by PopRec, so a new
        /// record needs its id chosen up front; description may be null.
        /// </summary>
        [DebuggerStepThrough]
        public CpcTrainingInitial(int id, string? description)
        {
            Id = id;
            Description = description;
        }

        /// <summary>
        /// Column order id, description is the index order PopRec reads; Select and
        /// SelectList_WithJoin repeat this list inline.
        /// </summary>
        const string SelectFieldList = "SELECT `cpc_training_initial`.`id`, `cpc_training_initial`.`description` FROM `cpc_training_initial`";
        /// <summary>
        /// One static cache per type, shared by all callers and registered with AutoCache when the
        /// static fields are initialized.
        /// </summary>
        private static readonly Cache _cache = new Cache();    


        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            /// <summary>
            /// RegisterCache supplies the age limit Get compares against.
            /// </summary>
            public Cache() { MaxCacheAge = AutoCache.RegisterCache(this); }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // Returns a copy taken under the lock so enumeration does not hold it.
                        var items = new List<ICacheRec>(_items.Count);
                        foreach (var itr in _items.Values)
                        { items.Add(itr); }
                        return items;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName { get { return "cpc_training_initial"; } }

            public void Flush()
            {
                lock (_items)
                { _items.Clear(); }
            }

            public int Count() { return _items.Count(); }

            public CpcTrainingInitial? Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey)) { return null; }

                    var item = _items[cacheKey];
                    if (item == null) { return null; }

                    // if the item is too old (stale) then we can null it out and return null
                    if (item.Age < MaxCacheAge) { return item.Item; }

                    // Reached when Age is at least MaxCacheAge; the key keeps a null value, which
                    // a later Get treats as a miss and Set overwrites.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, CpcTrainingInitial rec)
            {
                var item = new CacheRec(cacheKey, rec);

                // Check and write share one lock so concurrent Sets on one key cannot both reach
                // Add; each Set restarts the entry's age.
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

            public CpcTrainingInitial Item { get; private set; }

            public object? ItemAsObject { get { return Item; } }

            public DateTime Created { get; private set; }

            /// <summary>
            /// Age is measured in UTC from when the entry was created.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, CpcTrainingInitial rec)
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


        /// <summary>Returns a CpcTrainingInitial object filled with the data taken from the database. </summary>
        [DebuggerStepThrough]
        public static CpcTrainingInitial? Select(ISql sql, int id, bool useCache = false)
        {
            if (useCache)
            {
                var cacheKey = $"PK_{id}";
                var item1 = _cache.Get(cacheKey);
                if (item1 != null) { return item1; }

                // A missing row is cached as an entry with a null Item, so the next call sees null
                // from Get and queries again.
                item1 = Select(sql, id, useCache: false);
                _cache.Set(cacheKey, item1);
                return item1;
            }

            // The id passes through sql.Esc; only the first row is read, and null is returned when
            // none matches.
            var query = new System.Text.StringBuilder("SELECT `cpc_training_initial`.`id`, `cpc_training_initial`.`description` FROM `cpc_training_initial` WHERE `cpc_training_initial`.`id` = " + sql.Esc(id));
            using (var dr = sql.Exec(query.ToString()))
            { return dr.Read() ? PopRec(dr) : null; }
        }

        /// <summary>Returns List with all records from database table.</summary>
        [DebuggerStepThrough]
        public static List<CpcTrainingInitial> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
        {
            var query = new System.Text.StringBuilder(SelectFieldList);

            // A null or empty where returns every row in the table.
            if (!string.IsNullOrEmpty(where))
            { query.Append(" WHERE ").Append(where); }

            return SelectList_Int(sql, query.ToString(), addResultToCache);
        }

        [DebuggerStepThrough]
        public static List<CpcTrainingInitial> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
        {
            // The join text follows JOIN as given; each joined row becomes its own record, so a
            // one-to-many join repeats ids.
            var query = new System.Text.StringBuilder("SELECT `cpc_training_initial`.`id`, `cpc_training_initial`.`description` FROM `cpc_training_initial` JOIN " + join);

            if (!string.IsNullOrEmpty(where))
            { query.Append(" WHERE ").Append(where); }

            return SelectList_Int(sql, query.ToString(), addResultToCache);
        }

        private static List<CpcTrainingInitial> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var retList = new List<CpcTrainingInitial>();

            using (var dr = sql.Exec(query))
            { while (dr.Read()) { retList.Add(PopRec(dr)); } }

            // Caching happens only after the reader is disposed; each record replaces any entry
            // under its PK key.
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

        private static CpcTrainingInitial PopRec(IRtMySqlDataReader r)
        {
            // IsDBNull keeps a NULL description as null instead of calling GetString on it.
            return new CpcTrainingInitial(r.GetInt32(0)
                                    , r.IsDBNull(1) ? null : r.GetString(1));
        }


        /// <summary> Bulk insert data into database</summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingInitial> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Standard)
        {
            // Returns without touching the database when items is null or empty.
            if (items == null || items.Count() == 0) {return ;}
            var query = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                // The header is written for the first row and after each flush; later rows are
                // joined with commas.
                if (query.Length == 0)
                { query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));}
                else
                { query.Append(", "); }

                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // keep the query within the max_allowed_packet size
                if (query.Length > 1000000 + 47552)
                {
                    // Checked after the row is appended, so a batch ends on the first row that
                    // takes it past 1,047,552 characters; clearing the builder makes the next row
                    // start a new statement.
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }
            // Sends whatever rows remain after the last flush.
            if (query.Length > 0)
            { sql.ExecNon(query); }
        }

        public static string SqlTableName { get { return @"`cpc_training_initial`"; } }

        /// <summary>
        /// Qualified, backtick-quoted column names for building where and join text for the list
        /// queries.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return @"`cpc_training_initial`.`id`"; } }
            public static string Description { get { return @"`cpc_training_initial`.`description`"; } }
        }
    }
}
