/*
 * Maps rows of cpc_training_course_date_link, each of which ties a company code and a course id to
 * the name of a date field. As with the course table, Insert, Update and BulkInsert build their
 * SQL through SqlAtt from the SqlName attributes, while reads use hand-written SELECTs whose
 * columns PopRec reads by position. The Select overloads can consult a private static cache keyed
 * "PK_{id}" or "UK0_{company}_{course}_{field}". Cache entries expire once they are older than the
 * MaxCacheAge that AutoCache returns at registration, and SelectList can pre-fill the PK entries.
 * Insert and Update leave the cache as it is, so a cached record can differ from its row until it
 * expires or Flush clears the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Represents a record in the 'cpc_training_course_date_link' SQL table.
    /// </summary>
    [SqlName("cpc_training_course_date_link")]
    public class CpcTrainingCourseDateLink : IDbCrud
    {
        /// <summary>
        /// Primary key
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public long Id { get; private set; }
        
        /// <summary>
        /// Company code
        /// </summary>        
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }
        
        /// <summary>
        /// Links to field tac_app.cpc_training_course.id.
        /// </summary>        
        [SqlName("course_id", false, true, false, false, false)]
        public int CourseId { get; set; }
        
        /// <summary>
        /// Field offset name containing a usefuil date relating to course i.e. pre_dep_qual_periodic for PCV or ebt_end_reminder for EBT with pre_dep_qual_periodic storing the date that CPC would start.
        /// </summary>        
        [SqlName("date_field", false, true, false, false, false)]
        public string DateField { get; set; }
        
        /// <summary>
        /// Record created datetime
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }
        
        /// <summary>
        /// Record updated datetime
        /// </summary>
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }

        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]", Id);
        }

        public override string ToString()
        {
            return string.Format("[CpcTrainingCourseDateLink Id='{0}' CompCode='{1}' CourseId='{2}' DateField='{3}' ]", Id, CompCode, CourseId, DateField);
        }

        #region CONSTRUCTORS
        /// <summary>
        /// Builds a link that is not yet stored. Id stays 0 until Insert sets it.
        /// </summary>
        public CpcTrainingCourseDateLink(string compCode, int courseId, string dateField)
        {
            CompCode = compCode;
            CourseId = courseId;
            DateField = dateField;
        }

        private CpcTrainingCourseDateLink(long id, string compCode, int courseId, string dateField, DateTime created, DateTime updated)
        {
            Id = id;
            CompCode = compCode;
            CourseId = courseId;
            DateField = dateField;
            Created = created;
            Updated = updated;
        }
        #endregion

        #region DB METHODS

        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Id is a long, so the last insert id is assigned without a cast.
            Id = sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// On a cache miss this method calls itself with useCache false to run the query, then
        /// stores the result. A null result is stored too, but Get returns its null Item, which
        /// looks like a miss, so an id with no row is queried again on every call.
        /// </summary>
        public static CpcTrainingCourseDateLink Select(ISql sql, long id, bool useCache = false)
        {
            string cacheKey;
            if (useCache)
            {
                // For example, id 42 gives the key "PK_42".
                cacheKey = string.Format("PK_{0}", id);
                var val = _cache.Get(cacheKey);
                if (val != null)
                    return val;
                val = Select(sql, id);
                _cache.Set(cacheKey, val);
                return val;
            }

            // Only the first row read is turned into an object; any further rows are ignored.
            string query = @"SELECT `cpc_training_course_date_link`.`id`, `cpc_training_course_date_link`.`comp_code`, `cpc_training_course_date_link`.`course_id`, `cpc_training_course_date_link`.`date_field`, `cpc_training_course_date_link`.`created`, `cpc_training_course_date_link`.`updated` FROM `cpc_training_course_date_link` WHERE `cpc_training_course_date_link`.`id` = " + sql.Esc(id);
            using (var r = sql.Exec(query))
            {
                if (r.Read())
                    return PopRec(r);
            }
            return null;
        }

        public static CpcTrainingCourseDateLink Select(ISql sql, string compCode, int courseId, string dateField, bool useCache = false)
        {
            string cacheKey;
            if (useCache)
            {
                // For example, company "ABC", course 7 and field "pre_dep_qual_periodic" give the
                // key "UK0_ABC_7_pre_dep_qual_periodic". This key is separate from the PK key, so
                // the same record can be cached under both.
                cacheKey = string.Format("UK0_{0}_{1}_{2}", compCode, courseId, dateField);
                var val = _cache.Get(cacheKey);
                if (val != null)
                    return val;
                val = Select(sql, compCode, courseId, dateField);
                _cache.Set(cacheKey, val);
                return val;
            }

            string query = @"SELECT `cpc_training_course_date_link`.`id`, `cpc_training_course_date_link`.`comp_code`, `cpc_training_course_date_link`.`course_id`, `cpc_training_course_date_link`.`date_field`, `cpc_training_course_date_link`.`created`, `cpc_training_course_date_link`.`updated` FROM `cpc_training_course_date_link` WHERE `cpc_training_course_date_link`.`comp_code` = " + sql.Esc(compCode) + " AND `cpc_training_course_date_link`.`course_id` = " + sql.Esc(courseId) + " AND `cpc_training_course_date_link`.`date_field` = " + sql.Esc(dateField);
            
            using (var r = sql.Exec(query))
            {
                if (r.Read())
                    return PopRec(r);
            }
            return null;
        }

        /// <summary>
        /// Only SelectList uses this constant, while the other queries repeat the same column list.
        /// PopRec depends on the column order being identical in all of them.
        /// </summary>
        private const string SelectFieldList = "SELECT `cpc_training_course_date_link`.`id`, `cpc_training_course_date_link`.`comp_code`, `cpc_training_course_date_link`.`course_id`, `cpc_training_course_date_link`.`date_field`, `cpc_training_course_date_link`.`created`, `cpc_training_course_date_link`.`updated` FROM `cpc_training_course_date_link`";

        /// <summary>
        /// where is raw SQL appended after WHERE, so callers escape values themselves. A null or
        /// empty where returns every row.
        /// </summary>
        public static List<CpcTrainingCourseDateLink> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// The join text goes verbatim after JOIN, so it must name the joined table and its ON
        /// condition. The selected columns are qualified with this table's name, so joined tables
        /// with matching column names do not change what PopRec reads.
        /// </summary>
        public static List<CpcTrainingCourseDateLink> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            string query = @"SELECT `cpc_training_course_date_link`.`id`, `cpc_training_course_date_link`.`comp_code`, `cpc_training_course_date_link`.`course_id`, `cpc_training_course_date_link`.`date_field`, `cpc_training_course_date_link`.`created`, `cpc_training_course_date_link`.`updated` FROM `cpc_training_course_date_link` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Shared row loop for both list queries. When addResultToCache is set, each row is stored
        /// only under its PK key, replacing any existing entry and restarting its age.
        /// </summary>
        private static List<CpcTrainingCourseDateLink> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var result = new List<CpcTrainingCourseDateLink>();
            using (var r = sql.Exec(query))
                while (r.Read())
                    result.Add(PopRec(r));
            if (addResultToCache)
            {
                foreach (var val in result)
                {
                    var cacheKey = string.Format("PK_{0}", val.Id);
                    _cache.Set(cacheKey, val);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads columns 0 to 5 in SELECT order: id, comp_code, course_id, date_field, created,
        /// updated.
        /// </summary>
        private static CpcTrainingCourseDateLink PopRec(IRtMySqlDataReader r)
        {
            int i = 0;
            return new CpcTrainingCourseDateLink(r.GetInt64(i++), r.GetString(i++), r.GetInt32(i++), r.GetString(i++), r.GetDateTime(i++), r.GetDateTime(i++));
        }

        /// <summary>
        /// Batches rows the same way the course class does: a header before the first row and after
        /// each flush, commas between rows. A statement is sent once the buffer passes 1047552
        /// characters, and the remainder is sent at the end.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingCourseDateLink> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            if (items == null || items.Count() == 0)
                return;
            var values = new StringBuilder();
            foreach (var item in items)
            {
                if (values.Length == 0)
                    values.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else values.Append(", ");
                values.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                if (values.Length > 1047552)
                {
                    sql.ExecNon(values);
                    values.Length = 0;
                }
            }
            if (values.Length > 0)
                sql.ExecNon(values);
        }

        /// <summary>
        /// Per-type cache whose dictionary is guarded by locking on _items. The constructor
        /// registers the instance with AutoCache and takes the returned value as the expiry age.
        /// </summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Copies the records into a new list while holding the lock, so callers can enumerate
            /// the copy without holding the lock.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        var items = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec cr in _items.Values)
                            items.Add(cr);
                        return items;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName
            {
                get { return "cpc_training_course_date_link"; }
            }

            public void Flush()
            {
                lock (_items)
                    _items.Clear();
            }

            /// <summary>
            /// Counts keys, including keys whose record Get has replaced with null after it
            /// expired.
            /// </summary>
            public int Count()
            {
                return _items.Count();
            }

            /// <summary>
            /// Returns null for a missing key, for a null slot and for an expired record. For
            /// example, with a MaxCacheAge of 5 minutes, a record 6 minutes old has its slot set to
            /// null and null is returned; the caller's query result then replaces the slot through
            /// Set.
            /// </summary>
            public CpcTrainingCourseDateLink Get(string cacheKey)
            {
                lock (_items)
                {

                    if (!_items.ContainsKey(cacheKey))
                        return null;
                    CacheRec rec = _items[cacheKey];
                    if (rec == null)
                        return null;

                    if (rec.Age < MaxCacheAge)
                        return rec.Item;

                    // The expired record is replaced with null instead of being removed, so the
                    // key stays in the dictionary.
                    _items[cacheKey] = null;

                    return null;
                }
            }

            /// <summary>
            /// The CacheRec, and with it the timestamp its age is measured from, is created before
            /// the lock is taken. An existing key is overwritten.
            /// </summary>
            public void Set(string cacheKey, CpcTrainingCourseDateLink rec)
            {
                CacheRec cr = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, cr);
                    else
                        _items[cacheKey] = cr;
                }
            }

            public override string ToString()
            {
                return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
            }

        }

        /// <summary>
        /// Both Created and Age use DateTime.UtcNow, so Age is the time elapsed since Set stored
        /// the record.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public CpcTrainingCourseDateLink Item { get; private set; }
            public object ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, CpcTrainingCourseDateLink rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }
        /// <summary>
        /// One cache per type, created when the class is initialised; it registers itself with
        /// AutoCache at that point.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// Backtick-quoted table and column names, for building the where and join text passed to
        /// SelectList and SelectList_WithJoin.
        /// </summary>
        public static string SqlTableName { get { return "`cpc_training_course_date_link`"; } }

        public static class SqlFieldNames
        {
            public static string Id { get { return "`cpc_training_course_date_link`.`id`"; } }
            public static string CompCode { get { return "`cpc_training_course_date_link`.`comp_code`"; } }
            public static string CourseId { get { return "`cpc_training_course_date_link`.`course_id`"; } }
            public static string DateField { get { return "`cpc_training_course_date_link`.`date_field`"; } }
            public static string Created { get { return "`cpc_training_course_date_link`.`created`"; } }
            public static string Updated { get { return "`cpc_training_course_date_link`.`updated`"; } }
        }
        #endregion

    }
}
