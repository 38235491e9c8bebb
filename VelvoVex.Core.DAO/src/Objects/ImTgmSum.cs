using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    //AUTO GENERATED CODE - PLEASE DO NOT CHANGE
    //Generated on: 2026-02-12 15:56:31

    /// <summary>[ImTgmSum] This table holds the summary tgm's
    ///  
    /// </summary><remarks> 
    /// </remarks>
    [SqlName("im_tgm_sum", false, true, false, false, false)]
    public class ImTgmSum : IDbCrud
    {
        #region Fields

        /// <summary>MySql field list for SELECT statement</summary>
        private const string SelectFieldList = "SELECT `im_tgm_sum`.`period`, `im_tgm_sum`.`t`, `im_tgm_sum`.`count_vu`, `im_tgm_sum`.`count_card`, `im_tgm_sum`.`sum_vu_size`, `im_tgm_sum`.`sum_card_size`, `im_tgm_sum`.`created`, `im_tgm_sum`.`updated` FROM `im_tgm_sum`";

        #endregion

        #region Constructors

        /// <summary>Create a new ImTgmSum object.<br /> 
        /// Using this constructor will ensure that all the mandatory fields are set</summary>
        /// <remarks>Note: Auto increment fields and fields with default values will not be set</remarks>
        /// <param name="period">Set <see cref="Period"/></param>
        /// <param name="t">Set <see cref="T"/></param>
        /// <param name="countVu">Set <see cref="CountVu"/></param>
        /// <param name="countCard">Set <see cref="CountCard"/></param>
        /// <param name="sumVuSize">Set <see cref="SumVuSize"/></param>
        /// <param name="sumCardSize">Set <see cref="SumCardSize"/></param>
        [DebuggerStepThrough]
        public ImTgmSum(EPeriod period, DateTime t, ulong countVu, ulong countCard, ulong sumVuSize, ulong sumCardSize)
        {
            // Created and Updated are left at their DateTime default here.
            this.Period = period;
            this.T = t;
            this.CountVu = countVu;
            this.CountCard = countCard;
            this.SumVuSize = sumVuSize;
            this.SumCardSize = sumCardSize;
        }

        /// <summary>Initializes a new instance of the <see cref="ImTgmSum" /> class.</summary>
        /// <param name="period">Create with Period</param>
        /// <param name="t">Create with T</param>
        /// <param name="countVu">Create with CountVu</param>
        /// <param name="countCard">Create with CountCard</param>
        /// <param name="sumVuSize">Create with SumVuSize</param>
        /// <param name="sumCardSize">Create with SumCardSize</param>
        /// <param name="created">Create with Created</param>
        /// <param name="updated">Create with Updated</param>
        [DebuggerStepThrough]
        private ImTgmSum(string period, DateTime t, ulong countVu, ulong countCard, ulong sumVuSize, ulong sumCardSize, DateTime created, DateTime updated)
        {
            // This takes the period as column text and assigns it through _period, so the text is
            // parsed into Period by its Description.
            this._period = period;
            this.T = t;
            this.CountVu = countVu;
            this.CountCard = countCard;
            this.SumVuSize = sumVuSize;
            this.SumCardSize = sumCardSize;
            this.Created = created;
            this.Updated = updated;
        }

        #endregion

        #region Properties

        #region Primary Keys

        /// <summary>PrimaryKey property [ImTgmSum._period]</summary>
        [SqlName("period", true, true, false, false, false)]
        public string _period
        {
            get
            {
                // This bridges the EPeriod enum and the column text: the getter writes the
                // Description and the setter parses it back. This property carries the SqlName
                // attribute, so generated queries read and write it rather than Period.
                return Period.GetEnumDescription();
            }
            set
            {
                this.Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value);
            }
        }

        /// <summary>PrimaryKey property [ImTgmSum.Period]</summary>
        public EPeriod Period { get; private set; }

        /// <summary>PrimaryKey property [ImTgmSum.T]</summary>
        [SqlName("t", true, true, false, false, false)]
        public DateTime T { get; private set; }
        #endregion

        /// <summary>Database field [ImTgmSum.CountVu]</summary>
        [SqlName("count_vu", false, true, false, false, false)]
        public ulong CountVu { get; set; }
        /// <summary>Database field [ImTgmSum.CountCard]</summary>
        [SqlName("count_card", false, true, false, false, false)]
        public ulong CountCard { get; set; }
        /// <summary>Database field [ImTgmSum.SumVuSize]</summary>
        [SqlName("sum_vu_size", false, true, false, false, false)]
        public ulong SumVuSize { get; set; }
        /// <summary>Database field [ImTgmSum.SumCardSize]</summary>
        [SqlName("sum_card_size", false, true, false, false, false)]
        public ulong SumCardSize { get; set; }
        /// <summary>Database field [ImTgmSum.Created]</summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }
        /// <summary>Database field [ImTgmSum.Updated]</summary>
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }

        #endregion

        #region Custom ToString

        /// <summary>Override method to meet requirements for custom display</summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK Period='{Period}' T='{T.MyDt()}' ]";
        }

        /// <summary>Override method to meet requirements for custom display</summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[ImTgmSum Period='{Period}' T='{T.MyDt()}' CountVu='{CountVu}' CountCard='{CountCard}' SumVuSize='{SumVuSize}' SumCardSize='{SumCardSize}' ]";
        }
        #endregion

        #region Update
        /// <summary>Make data updateing call to database using primary key</summary>
        /// <param name="sql">A type <see cref="ISql" /> database connection</param>
        /// <returns>string containing query.</returns>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The update is keyed by period and t. Both have private setters, so an object always
            // updates the row it was built or read with.
            string sqlToExec = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlToExec);
            return sqlToExec;
        }
        #endregion

        #region Insert

        /// <summary>Make data inserting call to database</summary>
        /// <param name="sql">A type <see cref="ISql"/> database connection</param>
        /// <returns>string containing query.</returns>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return this.Insert(sql, SqlAtt.EInsertOption.insert);
        }

        /// <summary>Make data inserting call to database</summary>
        /// <param name="sql">A type <see cref="ISql"/> database connection</param>
        /// <param name="insertOption">Replace will use MySql "Replace" command. ignore will use  MySql "Insert Ignore". Note: "replace" should be used with EXTEME CAUTION!!</param>
        /// <returns>string containing query.</returns>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Passing true includes period and t in the insert, because the key is supplied by the
            // caller rather than generated by the database.
            string sqlToExec = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(sqlToExec);
            return sqlToExec;
        }

        #endregion //Insert

        #region Select Statements

        /// <summary>Gets a single ImTgmSum object based on the primary key</summary>
        /// <param name="sql">A type <see cref="ISql" /> database connection</param>
        /// <param name="period">Select by PrimaryKey [ImTgmSum.Period] This is an option PrimaryKey field</param>
        /// <param name="t">Select by PrimaryKey [ImTgmSum.T] Type DATETIME</param>
        /// <param name="useCache">
        ///   <c>true</c> to read from cache. <br />Note: If the full object exists in cache then there will be no database call.</param>
        /// <returns>
        ///   <br />
        /// </returns>
        [DebuggerStepThrough]
        public static ImTgmSum Select(ISql sql, EPeriod period, DateTime t, bool useCache = false)
        {
            if (useCache)
            {
                // The key uses the enum member name of Period (for example "min10"), not the
                // column text "min_10". SelectList_Int builds keys in the same form, so both paths
                // share entries and must be changed together.
                var cacheKey = $"PK_{period}_{t.MyDt()}";
                var rec = _cache.Get(cacheKey);
                if (rec != null) return rec;
                // On a miss, this call reads from the database through the uncached branch below.
                // A null result is stored as well, but Get reads it back as a miss, so a key with
                // no row is queried again on every call.
                rec = Select(sql, period, t, false);
                _cache.Set(cacheKey, rec);
                return rec;
            }

            // The period column holds the Description text, so the enum is turned into "min_10",
            // "hour" and so on before being escaped. The member name would match no row.
            string where =
            " WHERE " +
                "`im_tgm_sum`.`period` = " + sql.Esc(period.GetEnumDescription()) +
                " AND `im_tgm_sum`.`t` = " + sql.Esc(t)
            ;
            string query = SelectFieldList + where;
            using (var r = sql.Exec(query))
            {
                if (r.Read())
                {
                    return PopRec(r);
                }
            }
            return null;
        }

        //----------------------------------------------------------------

        /// <summary>Returns a List of ImTgmSum objects</summary>
        /// <param name="sql">A type <see cref="ISql" /> database connection</param>
        /// <param name="where">The where clause.<br />This will be inserted after the 'WHERE' statement in the MySql query<br />If 'null' or empty string is sent then all available records will be returned.<br />For more detail please read 'Comments for Method "GetList(string className, string where)"</param>
        /// <param name="addResultToCache">Add result to cahce</param>
        /// <returns>List of type ImTgmSum</returns>
        [DebuggerStepThrough]
        public static List<ImTgmSum> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            return SelectList_Int(sql, query, addResultToCache);
        }

        //----------------------------------------------------------------

        /// <summary>Returns a List of ImTgmSum objects</summary>
        /// <param name="sql">A type <see cref="ISql" /> database connection</param>
        /// <param name="join">The join clause.<br />This will be added after the FROM paragraph so you can perform your JOINs</param>
        /// <param name="where">The where clause.<br />This will be inserted after the 'WHERE' statement in the MySql query<br />If 'null' or empty string is sent then all available records will be returned.<br />For more detail please read 'Comments for Method "GetList(string className, string where)"</param>
        /// <param name="addResultToCache">Add result to cahce</param>
        /// <returns>List of type ImTgmSum</returns>
        [DebuggerStepThrough]
        public static List<ImTgmSum> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The FROM clause is stripped so the join can be placed directly after the table. The
            // join argument must supply the joined table and its ON condition. The selected
            // columns stay qualified with im_tgm_sum, so only its eight columns are read, even
            // when the joined table shares column names.
            string query = SelectFieldList.Replace(" FROM `im_tgm_sum`", "");
            query += " FROM `im_tgm_sum` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            return SelectList_Int(sql, query, addResultToCache);
        }

        //----------------------------------------------------------------

        private static List<ImTgmSum> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var outList = new List<ImTgmSum>();
            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                while (r.Read())
                {
                    outList.Add(PopRec(r));
                }
            }
            // Every row read is cached under its primary key. This replaces any entry for the same
            // key and restarts its age.
            if (addResultToCache)
            {
                foreach (var item in outList)
                {
                    var cacheKey = $"PK_{item.Period}_{item.T.MyDt()}";
                    _cache.Set(cacheKey, item);
                }
            }
            return outList;
        }

        //----------------------------------------------------------------

        /// <summary>
        /// Create new instance of Business.ImTgmSum object from IRtMySqlDataReader</summary>
        /// <param name="r">An IRtMySqlDataReader to read from</param>
        private static ImTgmSum PopRec(IRtMySqlDataReader r)
        {
            // Reader ordinals 0 to 7 follow the column order of SelectFieldList. Adding, removing
            // or reordering a column there needs the same change here.
            var outRec = new ImTgmSum(
            r.GetString(0), //_period
            r.GetDateTime(1), //T
            r.GetUInt64(2), //CountVu
            r.GetUInt64(3), //CountCard
            r.GetUInt64(4), //SumVuSize
            r.GetUInt64(5), //SumCardSize
            r.GetDateTime(6), //Created
            r.GetDateTime(7) //Updated
            );
            return outRec;
        }

        /// <summary>Insert records into MySql. This method inserts multiple records and is more efficient than individual inserts.</summary>
        /// <param name="sql">A type <see cref="ISql" /> database connection</param>
        /// <param name="items">Collection of items to bulk insert</param>
        /// <param name="includePrimaryKey">Set to 'true' if you want to include the primary key(s) in the insert.<br />Typically this will be 'false' for tables with an auto-increment primary key</param>
        /// <param name="insertOption">Replace will use MySql "Replace" command. Ignore will use  MySql "Insert Ignore". Note: "replace" should be used with EXTEME CAUTION!!</param>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<ImTgmSum> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
        {
            // Count() walks the whole sequence once before the loop walks it again. A null or
            // empty sequence sends nothing to the database.
            if(items == null || items.Count() == 0) return;

            StringBuilder sb = new StringBuilder();
            foreach (ImTgmSum item in items)
            {
                // An empty builder marks the start of a statement, either the very first row or
                // the first row after a flush. That way each statement gets its own header and
                // never starts with a comma.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Once the statement grows past 1,047,552 characters it is sent and the builder is
                // emptied, so a long sequence goes out as several INSERT statements. The check
                // runs after a row is appended, so one statement can run past the limit by a
                // single row. With rows of about 200 characters, roughly 5,240 rows go into each
                // statement.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        #endregion //Select Statements

        #region Cache

        /// <summary>Simple MRU cache</summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            /// <summary>Create a new internal cache </summary>
            public Cache()
            {
                // Registering fixes the maximum age once, when the single static cache is built
                // along with the class.
                this.MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>Gets all items in the cache.</summary>
            /// <returns></returns>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // The snapshot is copied while the lock is held, so callers can enumerate
                        // it without holding the lock.
                        var outList = new List<ICacheRec>(_items.Count);
                        foreach (var item in _items.Values)
                        {
                            outList.Add(item);
                        }
                        return outList;
                    }
                }
            }

            /// <summary>Maximum age time to keep items in the cache</summary>
            public TimeSpan MaxCacheAge { get; set; }

            /// <summary>Table name caching records for.</summary>
            public string CacheTableName
            {
                get
                {
                    return "im_tgm_sum";
                }
            }

            /// <summary>Flush all from the cache</summary>
            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }

            /// <summary>Gets the total count of items in the cache.</summary>
            /// <returns></returns>
            public int Count()
            {
                return _items.Count();
            }


            /// <summary>Gets the specified ImTgmSum item from the cache.</summary>
            /// <param name="cacheKey">The cache key.</param>
            public ImTgmSum Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey)) return null;
                    var rec = _items[cacheKey];
                    if (rec == null) return null;
                    // Age counts from when the entry was cached, not from the row's Created or
                    // Updated values. With a MaxCacheAge of five minutes, an entry cached at
                    // 10:00:00 is served until 10:05:00 and then treated as absent.
                    if (rec.Age < MaxCacheAge)
                    {
                        return rec.Item;
                    }
                    else
                    {
                        // An expired entry is set to null rather than removed. The key stays in
                        // the dictionary, later lookups return null at the check above, and Set
                        // overwrites it.
                        _items[cacheKey] = null;
                        return null;
                    }
                }
            }

            /// <summary>Sets the specified ImTgmSum item in the cache.</summary>
            /// <param name="cacheKey">The cache key.</param>
            /// <param name="rec">The rec.</param>
            public void Set(string cacheKey, ImTgmSum rec)
            {
                // The record and its timestamp are made before taking the lock, which keeps the
                // locked section to the dictionary write alone.
                var recCache = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, recCache);
                    }
                    else
                    {
                        _items[cacheKey] = recCache;
                    }
                }
            }

            /// <summary>Return a string representing the cache</summary>
            /// <returns></returns>
            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }





        /// <summary>A item in the cache</summary>
        private class CacheRec : ICacheRec
        {
            /// <summary>Gets the Pk of the cached rec</summary>
            public string CacheKey { get; private set; }
            /// <summary>return the cached ImTgmSum item</summary>
            public ImTgmSum Item { get; private set; }
            /// <summary>return the cached item as an object</summary>
            public object ItemAsObject => this.Item;

            /// <summary>Gets the datetime when the item was cached</summary>
            public DateTime Created { get; private set; }

            /// <summary>Gets the age of the item in the cache</summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            /// <summary>Initializes a new instance of the <see cref="CacheRec" /> class.</summary>
            /// <param name="cacheKey">The cache key.</param>
            /// <param name="rec">The rec.</param>
            public CacheRec(string cacheKey, ImTgmSum rec)
            {
                this.CacheKey = cacheKey;
                this.Item = rec;
                // UTC keeps Age free of jumps from local clock changes such as daylight saving.
                this.Created = DateTime.UtcNow;
            }

            /// <summary>Return a string representing the cache item</summary>
            /// <returns></returns>
            public override string ToString()
            {
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }
        }

        /// <summary>static reference to internal cache</summary>
        private static readonly Cache _cache = new Cache();
        #endregion

        #region SqlName Attribute
        /// <summary>Sql names attribute</summary>
        public static string SqlTableName
        {
            get
            {
                return "`im_tgm_sum`";
            }
        }
        /// <summary>Contains an array of all mySql field names directly related to the database field.</summary>
        public static class SqlFieldNames
        {
            /// <summary>Database field name SqlTableName.Period</summary>
            public static string Period
            {
                get
                {
                    return "`im_tgm_sum`.`period`";
                }
            }

            /// <summary>Database field name SqlTableName.T</summary>
            public static string T
            {
                get
                {
                    return "`im_tgm_sum`.`t`";
                }
            }

            /// <summary>Database field name SqlTableName.CountVu</summary>
            public static string CountVu
            {
                get
                {
                    return "`im_tgm_sum`.`count_vu`";
                }
            }

            /// <summary>Database field name SqlTableName.CountCard</summary>
            public static string CountCard
            {
                get
                {
                    return "`im_tgm_sum`.`count_card`";
                }
            }

            /// <summary>Database field name SqlTableName.SumVuSize</summary>
            public static string SumVuSize
            {
                get
                {
                    return "`im_tgm_sum`.`sum_vu_size`";
                }
            }

            /// <summary>Database field name SqlTableName.SumCardSize</summary>
            public static string SumCardSize
            {
                get
                {
                    return "`im_tgm_sum`.`sum_card_size`";
                }
            }

            /// <summary>Database field name SqlTableName.Created</summary>
            public static string Created
            {
                get
                {
                    return "`im_tgm_sum`.`created`";
                }
            }

            /// <summary>Database field name SqlTableName.Updated</summary>
            public static string Updated
            {
                get
                {
                    return "`im_tgm_sum`.`updated`";
                }
            }

        }
        #endregion

        #region Nested Types

        /// <summary>Enums for im_tgm_sum.period </summary>
        public enum EPeriod
        {
            /// <summary>SQL Database field Value [min 1]</summary>
            [Description("min_1")]
            min1,
            /// <summary>SQL Database field Value [min 10]</summary>
            [Description("min_10")]
            min10,
            /// <summary>SQL Database field Value [hour]</summary>
            [Description("hour")]
            hour,
            /// <summary>SQL Database field Value [day]</summary>
            [Description("day")]
            day,
            /// <summary>SQL Database field Value [week]</summary>
            [Description("week")]
            week,
            /// <summary>SQL Database field Value [month]</summary>
            [Description("month")]
            month,
            /// <summary>SQL Database field Value [year]</summary>
            [Description("year")]
            year,

        }
        #endregion
    }
}
