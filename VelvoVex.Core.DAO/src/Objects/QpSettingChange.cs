using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Table qp_setting_change
    /// </summary>
    [SqlName("qp_setting_change", false, true, false, false, false)]
    public class QpSettingChange : IDbCrud
    {
        /// <summary>
        /// SELECT FieldList for all fields
        /// </summary>
        private const string SelectFieldList = "SELECT `qp_setting_change`.`id`, `qp_setting_change`.`server`, `qp_setting_change`.`system_name`, `qp_setting_change`.`variable`, `qp_setting_change`.`value`, `qp_setting_change`.`user_name`, `qp_setting_change`.`t` FROM `qp_setting_change`";    // No WHERE clause

        #region Database Fields

        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }
        [SqlName("server", false, true, false, false, false)]
        public string Server { get; set; }
        /// <summary>
        /// _systemName is the column-mapped text form of SystemName. Reading it yields the enum's
        /// Description text and assigning it parses that text back, so SystemName holds the only
        /// state and the stored values are cmdb, qp, manual or unknown.
        /// </summary>
        [SqlName("system_name", false, true, false, false, false)]
        public string _systemName { get { return SystemName.GetEnumDescription(); } set { SystemName = (ESystemName)EnumExtension.Parse(typeof(ESystemName), value); } }
        public ESystemName SystemName { get; set; }
        [SqlName("variable", false, true, false, false, false)]
        public string Variable { get; set; }
        [SqlName("value", false, true, false, false, false)]
        public string Value { get; set; }
        [SqlName("user_name", false, true, false, false, false)]
        public string UserName { get; set; }
        /// <summary>
        /// The public constructor leaves T at default(DateTime). Only records read back through
        /// PopRec carry the stored time.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; set; }
        #endregion

        /// <summary>
        /// Enum for SystemName
        /// Q: cmdb |Q: qp |Q: manual |Q: unknown
        /// </summary>
        public enum ESystemName
        {
            /// <summary>
            /// cmdb
            /// </summary>
            [System.ComponentModel.Description("cmdb")]    // cmdb
            cmdb,
            /// <summary>
            /// qp
            /// </summary>
            [System.ComponentModel.Description("qp")]    // qp
            qp,
            /// <summary>
            /// manual
            /// </summary>
            [System.ComponentModel.Description("manual")]    // manual
            manual,
            /// <summary>
            /// unknown
            /// </summary>
            [System.ComponentModel.Description("unknown")]    // unknown
            unknown,

        }

        /// <summary>
        /// Fully qualified, backtick-quoted column names for building where or join text for
        /// SelectList, so a column stays unambiguous when another table is joined.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return "`qp_setting_change`.`id`"; } }
            public static string Server { get { return "`qp_setting_change`.`server`"; } }
            public static string SystemName { get { return "`qp_setting_change`.`system_name`"; } }
            public static string Variable { get { return "`qp_setting_change`.`variable`"; } }
            public static string Value { get { return "`qp_setting_change`.`value`"; } }
            public static string UserName { get { return "`qp_setting_change`.`user_name`"; } }
            public static string T { get { return "`qp_setting_change`.`t`"; } }
        }



        /// <summary>
        /// String represeting Primary Keys
        /// </summary>
        /// <returns></returns>
        public string ToString_PrimaryKey()
        {
            // Id is the only primary-key field of this table.
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Override of ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // T is left out of this text.
            return $"[QpSettingChange Id='{Id}' Server='{Server}' SystemName='{SystemName}' Variable='{Variable}' Value='{Value}' UserName='{UserName}' ]";
        }


        /// <summary>
        /// Constructor making a record from the NOT NULL fields
        /// </summary>
        /// <param name="server"></param>
        /// <param name="systemName"></param>
        /// <param name="variable"></param>
        /// <param name="value"></param>
        /// <param name="userName"></param>
        public QpSettingChange(string server, ESystemName systemName, string variable, string value, string userName)
        {

            // Id and T stay unset here. Id is filled in by Insert from the generated key.
            Server = server;
            SystemName = systemName;
            Variable = variable;
            Value = value;
            UserName = userName;
        }


        /// <summary>
        /// Constructor making a record from the all fields
        /// </summary>
        /// <param name="id"></param>
        /// <param name="server"></param>
        /// <param name="systemName"></param>
        /// <param name="variable"></param>
        /// <param name="value"></param>
        /// <param name="userName"></param>
        /// <param name="t"></param>
        private QpSettingChange(int id, string server, string systemName, string variable, string value, string userName, DateTime t)
        {

            // systemName arrives as column text and goes through the _systemName setter, which
            // converts it into the enum.
            Id = id;
            Server = server;
            _systemName = systemName;
            Variable = variable;
            Value = value;
            UserName = userName;
            T = t;
        }



        /// <summary>
        /// Writes the changed Values (only) back to the database
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string Update(ISql sql)
        {

            // The query is built from the SqlName attributes and returned so the caller can log
            // what ran.
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Inserts this record into the database, using default insert options (INSERT)
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>SQL query</returns>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Insert);
        }

        /// <summary>
        /// Inserts this record into the database
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="insertOption">Type of insert statement: Insert/IgnoreOnDuplicate/OverwriteOnDuplicate</param>
        /// <returns>SQL query</returns>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {

            // false leaves the key out so the database generates id. Id is then taken from the
            // connection's last insert id, so nothing else may run on that connection between
            // ExecNon and this read.
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            Id = (int)sql.LastInsertID;
            return q;
        }


        /// <summary>
        /// Select a single record by PrimaryKey, subject to cache if useCache = true
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="id"></param>
        /// <param name="useCache">True to first test if record exists in ISql.QuickCache, and to consider the result for ISql.QuickCache afterwards</param>
        /// <returns></returns>
        public static QpSettingChange Select(ISql sql, int id, bool useCache = false)
        {

            // Cache keys are "PK_" plus the id, e.g. id 42 gives "PK_42". On a miss the uncached
            // overload runs and its result is stored. A null result is stored as well, but Get
            // reports it as a miss, so the next call queries again.
            if (useCache)
            {
                string cacheKey = $"PK_{id}";
                QpSettingChange rec = _cache.Get(cacheKey);
                if (rec != null)
                {
                    return rec;
                }
                rec = Select(sql, id);
                _cache.Set(cacheKey, rec);
                return rec;
            }
            // Column order must match the ordinals read in PopRec.
            string q =  "SELECT `qp_setting_change`.`id`, `qp_setting_change`.`server`, `qp_setting_change`.`system_name`, `qp_setting_change`.`variable`, `qp_setting_change`.`value`, `qp_setting_change`.`user_name`, `qp_setting_change`.`t` FROM `qp_setting_change` WHERE `qp_setting_change`.`id` = " + sql.Esc(id);

            using (var r = sql.Exec(q))
            {
                if (r.Read())
                {
                    return PopRec(r);
                }
                return null;
                
            }
        }

        /// <summary>
        /// Gets a list of all POCO types where all records fulfil the sqlWHERE condition
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="where">An optional SQL parameter that allows to select a subset of records. Pass e.g. as @WHERE = "rec.user_name = 'Joe.Bloggs'</param>
        /// <param name="addResultToCache">Sets/updtes cache for all cachable sub-objects</param>
        /// <returns></returns>
        public static List<QpSettingChange> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {

            // where is appended verbatim after WHERE. The caller supplies complete SQL, including
            // any escaping of values.
            string q = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }
            return SelectList_Int(sql, q, addResultToCache);
        }

        /// <summary>
        /// Selects all records with an extended JOIN statement. Note this select options doesn't make use of any cache.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="join">Join string starting with the table name. No aliases can be used (Bug 310). Example: Select(sql," xyc_test abc  ON abc.id = rec.id ", "abc.something="something") </param>
        /// <param name="where">Where condition as in SelectList(sql, @WHERE) </param>
        /// <param name="addResultToCache"></param>
        /// <returns></returns>
        public static List<QpSettingChange> SelectList(ISql sql, string join, string where = null, bool addResultToCache = false)
        {

            // join follows the JOIN keyword verbatim. The select list still names only this
            // table's columns, so PopRec's ordinals keep holding.
            string q = "SELECT `qp_setting_change`.`id`, `qp_setting_change`.`server`, `qp_setting_change`.`system_name`, `qp_setting_change`.`variable`, `qp_setting_change`.`value`, `qp_setting_change`.`user_name`, `qp_setting_change`.`t` FROM `qp_setting_change` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }
            return SelectList_Int(sql, q, addResultToCache);
        }

        /// <summary>
        /// SELECT query runnner
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="query"></param>
        /// <param name="addResultToCache"></param>
        /// <returns></returns>
        private static List<QpSettingChange> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {

            List<QpSettingChange> list = new List<QpSettingChange>();
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                {
                    list.Add(PopRec(r));
                }
            }
            // Uses the same key form as Select and overwrites existing entries, which restarts
            // their age.
            if (addResultToCache)
            {
                foreach (QpSettingChange rec in list)
                {
                    string cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey, rec);
                }
            }
            return list;
        }

        /// <summary>
        /// For internal use: Record populator
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        private static QpSettingChange PopRec(IRtMySqlDataReader r)
        {
            // Ordinals 0 to 6 follow the column order of the select list. user_name is the only
            // column read as nullable.
            return new QpSettingChange(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetStringN(5), r.GetDateTime(6));
        }




        /// <summary>
        /// Bulk insert of many records - for speed. Does NOT write back auto-generated keys.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="items"></param>
        /// <param name="includePrimaryKey">If true, inserts the original primary key values - into Database Schema, if only one primary key is an auto.increment, that will be suppressed</param>
        /// <param name="insertOption">Choose SqlAtt.EInsertOption.InsertIgnore or SqlAtt.EInsertOption.Overwite to make use of bulk versions of the similar clause</param>
        public static void BulkInsert(ISql sql, IEnumerable<QpSettingChange> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
        {

            // Null or empty input returns without touching the database. Count() enumerates items
            // once before the loop enumerates them again.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            // 1047552 is 1048576 minus 1024. The length check runs after a row is appended, so one
            // statement can exceed this by the size of its last row.
            const int maxLen = 1047552;
            StringBuilder doc = new StringBuilder();
            foreach (QpSettingChange rec in items)
            {
                // An empty builder marks the start of a new statement: the header comes first,
                // then rows joined by ", ".
                if (doc.Length == 0)
                {
                    doc.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
                }
                else
                {
                    doc.Append(", ");
                }
                doc.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));
                if (doc.Length > maxLen)
                {
                    sql.ExecNon(doc);
                    // Resetting the length makes the next row start a new statement with its own
                    // header.
                    doc.Length = 0;
                }
            }
            // Sends the rows left over after the last flush.
            if (doc.Length > 0)
            {
                sql.ExecNon(doc);
            }
        }

        public static string SqlTableName { get { return "`qp_setting_change`"; } }










        #region ICache code for caching single-column primary keys


        /// <summary>
        /// To read and write single columnprimary keys to the Cache.
        /// </summary>
        private class Cache : IAutoCache
        {
            /// <summary>
            /// The caching is in memory; holding items by user cache key in a dictionary.
            /// </summary>
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            /// <summary>
            /// Constructor, does the vital cache registration.
            /// </summary>
            public Cache()
            {
                // Registration happens in the constructor and supplies the expiry age used by Get.
                this.MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    // Returns a copy made under the lock, so callers can enumerate it while other
                    // threads call Set.
                    lock (_items)
                    {
                        var list = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec rec in _items.Values)
                        {
                            list.Add(rec);
                        }
                        return list;
                    }
                }
            }
            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName { get { return "qp_setting_change"; } }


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

            public QpSettingChange Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                    {
                        return null;
                    }
                    CacheRec rec = _items[cacheKey];
                    if (rec == null)
                    {
                        return null;
                    }
                    // An entry is valid until MaxCacheAge has passed since it was created. An
                    // expired slot is set to null rather than removed, so its key stays in the
                    // dictionary and in Count.
                    if (rec.Age < MaxCacheAge)
                    {
                        return rec.Item;
                    }
                    _items[cacheKey] = null;// remove it!
                    return null;
                }
            }

            public void Set(string cacheKey, QpSettingChange rec)
            {
                CacheRec crec = new CacheRec(cacheKey, rec);

                lock (_items)
                {
                    // The whole entry is replaced, so Created restarts on every Set.
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, crec);
                    }
                    else
                    {
                        _items[cacheKey] = crec;
                    }
                }
            }

            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }

        /// <summary>
        /// Internal cache storage class
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public QpSettingChange Item { get; private set; }
            public object ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            /// <summary>
            /// Age is measured in UTC, so local clock shifts such as daylight-saving changes do not
            /// alter it.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - this.Created; } }

            public CacheRec(string cacheKey, QpSettingChange rec)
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
        /// <summary>
        /// One static cache per type, shared by every ISql connection. The key holds only the id.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        #endregion
    }

}
