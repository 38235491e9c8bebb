/*
 * Maps rows of the db_shard_audit table to objects and back. Reads go through a fixed column list:
 * Select fetches one row by audit id, SelectList and SelectList_WithJoin fetch many, and each
 * reader row becomes an object through PopRec, which reads columns by position. Insert and Update
 * get their SQL text from SqlAtt and run it on the given connection, and BulkInsert packs many
 * rows into multi-row inserts. A private cache shared by the whole class, keyed by "PK_" plus the
 * audit id, is filled by Select when useCache is set and by the list reads when addResultToCache
 * is set. Entries in that cache expire once they reach the age limit the cache gets from
 * AutoCache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("db_shard_audit", false, true, false, false, false)]
    public class DbShardAudit : IDbCrud {
        /// <summary>
        /// Column order here fixes the reader positions PopRec uses, from 0 for audit_id to 14 for
        /// mysql_user; SelectList_WithJoin repeats the same list as a literal, so a change must be
        /// made in both places and in PopRec.
        /// </summary>
        private const string SelectFieldList = "SELECT `db_shard_audit`.`audit_id`, `db_shard_audit`.`audit_dml`, `db_shard_audit`.`audit_t`, `db_shard_audit`.`id`, `db_shard_audit`.`db_host`, `db_shard_audit`.`db_name`, `db_shard_audit`.`server_pri`, `db_shard_audit`.`server_sec`, `db_shard_audit`.`accepting_new_entity`, `db_shard_audit`.`show_in_stats`, `db_shard_audit`.`stats_group`, `db_shard_audit`.`single_comp_code`, `db_shard_audit`.`use_cust_shard`, `db_shard_audit`.`use_rrid_shard`, `db_shard_audit`.`mysql_user` FROM `db_shard_audit`";
        /// <summary>
        /// Set only by the private reading constructor or, after Insert, from the connection's last
        /// insert id; objects built with the public constructor hold 0 until then.
        /// </summary>
        [SqlName("audit_id", true, true, false, false, true)]
        public Int32 AuditId { get; private set; }

        /// <summary>
        /// String form of AuditDml for the audit_dml column: the getter returns the enum's
        /// Description text and the setter parses a column value back into the enum, so the private
        /// constructor can take the raw string from the reader.
        /// </summary>
        [SqlName("audit_dml", false, true, false, false, false)]
        public string _auditDml {
            get {
                return this.AuditDml.GetEnumDescription();
            }
            set {
                this.AuditDml = (DbShardAudit.EAuditDml) EnumExtension.Parse(typeof(DbShardAudit.EAuditDml), value);
            }
        }

        /// <summary>
        /// Each Description equals the member name, so insert, update and delete are written and
        /// read as those same lowercase words.
        /// </summary>
        public enum EAuditDml {
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete,
        }

        public EAuditDml AuditDml { get; set; }

        /// <summary>
        /// Filled only when a row is read; the public constructor leaves it at DateTime's default
        /// value, and ToString leaves it out.
        /// </summary>
        [SqlName("audit_t", false, true, false, true, false)]
        public DateTime AuditT { get; set; }

        [SqlName("id", false, true, false, false, false)]
        public Int32 Id { get; set; }

        [SqlName("db_host", false, true, false, false, false)]
        public string DbHost { get; set; }

        [SqlName("db_name", false, true, false, false, false)]
        public string DbName { get; set; }

        [SqlName("server_pri", false, true, false, false, false)]
        public string ServerPri { get; set; }

        [SqlName("server_sec", false, true, false, false, false)]
        public string ServerSec { get; set; }

        [SqlName("accepting_new_entity", false, true, false, false, false)]
        public bool? AcceptingNewEntity { get; set; }

        [SqlName("show_in_stats", false, true, false, false, false)]
        public bool? ShowInStats { get; set; }

        [SqlName("stats_group", false, true, false, false, false)]
        public Int32 StatsGroup { get; set; }

        [SqlName("single_comp_code", false, true, false, false, false)]
        public string SingleCompCode { get; set; }

        [SqlName("use_cust_shard", false, true, false, false, false)]
        public bool UseCustShard { get; set; }

        [SqlName("use_rrid_shard", false, true, false, false, false)]
        public bool UseRridShard { get; set; }

        [SqlName("mysql_user", false, true, false, false, false)]
        public string MysqlUser { get; set; }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey() {
            return string.Format("[PK AuditId='{0}' ]", this.AuditId);
        }

        [DebuggerStepThrough]
        public override string ToString() {
            return string.Format("[DbShardAudit AuditId='{0}' AuditDml='{1}' Id='{2}' DbHost='{3}' DbName='{4}' ServerPri='{5}' ServerSec='{6}' AcceptingNewEntity='{7}' ShowInStats='{8}' StatsGroup='{9}' SingleCompCode='{10}' UseCustShard='{11}' UseRridShard='{12}' MysqlUser='{13}' ]", this.AuditId, this.AuditDml, this.Id, this.DbHost, this.DbName, this.ServerPri, this.ServerSec, this.AcceptingNewEntity, this.ShowInStats, this.StatsGroup, this.SingleCompCode, this.UseCustShard, this.UseRridShard, this.MysqlUser);
        }

        /// <summary>
        /// Builds a new row to be inserted; AuditId and AuditT are not parameters and keep their
        /// defaults here.
        /// </summary>
        [DebuggerStepThrough]
        public DbShardAudit(DbShardAudit.EAuditDml auditDml, Int32 id, string dbHost, string dbName, string serverPri, string serverSec, bool? acceptingNewEntity, bool? showInStats, Int32 statsGroup, string singleCompCode, bool useCustShard, bool useRridShard, string mysqlUser) {
            this.AuditDml = auditDml;
            this.Id = id;
            this.DbHost = dbHost;
            this.DbName = dbName;
            this.ServerPri = serverPri;
            this.ServerSec = serverSec;
            this.AcceptingNewEntity = acceptingNewEntity;
            this.ShowInStats = showInStats;
            this.StatsGroup = statsGroup;
            this.SingleCompCode = singleCompCode;
            this.UseCustShard = useCustShard;
            this.UseRridShard = useRridShard;
            this.MysqlUser = mysqlUser;
        }

        /// <summary>
        /// Used only by PopRec; parameters follow the column order of the select, and auditDml
        /// arrives as text and goes through the _auditDml setter.
        /// </summary>
        [DebuggerStepThrough]
        private DbShardAudit(Int32 auditId, string auditDml, DateTime auditT, Int32 id, string dbHost, string dbName, string serverPri, string serverSec, bool? acceptingNewEntity, bool? showInStats, Int32 statsGroup, string singleCompCode, bool useCustShard, bool useRridShard, string mysqlUser) {
            this.AuditId = auditId;
            this._auditDml = auditDml;
            this.AuditT = auditT;
            this.Id = id;
            this.DbHost = dbHost;
            this.DbName = dbName;
            this.ServerPri = serverPri;
            this.ServerSec = serverSec;
            this.AcceptingNewEntity = acceptingNewEntity;
            this.ShowInStats = showInStats;
            this.StatsGroup = statsGroup;
            this.SingleCompCode = singleCompCode;
            this.UseCustShard = useCustShard;
            this.UseRridShard = useRridShard;
            this.MysqlUser = mysqlUser;
        }

        /// <summary>
        /// Runs the UPDATE text SqlAtt builds from this object and returns that text to the caller.
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql) {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            return this.Insert(sql, SqlAtt.EInsertOption.normal);
        }

        /// <summary>
        /// Runs the INSERT from SqlAtt, then copies the connection's LastInsertID into AuditId,
        /// cast to int, so the object carries the key of the row just written; the id is read right
        /// after ExecNon on the same connection.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            this.AuditId = (int) sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// Returns the row with the given audit id, or null when none matches. With useCache, a key
        /// such as PK_42 for audit id 42 is looked up first; on a miss the method calls itself
        /// without the cache and stores whatever comes back.
        /// </summary>
        [DebuggerStepThrough]
        public static DbShardAudit Select(ISql sql, int auditId, bool useCache = false) {
            if(useCache) {
                var key = string.Format("PK_{0}", auditId);
                var t = _cache.Get(key);
                if(t != null)
                    return t;

                // A null result is stored too, but Get hands back the null item as a miss, so a
                // later call for an absent id queries the database again.
                t = DbShardAudit.Select(sql, auditId);
                _cache.Set(key, t);
                return t;
            }

            // The id goes through sql.Esc and is compared against the table-qualified column name
            // from SqlFieldNames; only the first row read is used.
            string q = DbShardAudit.SelectFieldList + " WHERE " + SqlFieldNames.AuditId + " = " + sql.Esc(auditId);
            using(var r = sql.Exec(q)) {
                if(r.Read())
                    return PopRec(r);
                else
                    return null;
            }
        }

        /// <summary>
        /// The where text is appended as given after WHERE, so callers supply a complete condition;
        /// null or empty returns every row of the table.
        /// </summary>
        [DebuggerStepThrough]
        public static List<DbShardAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
            var q = SelectFieldList;
            if(!string.IsNullOrEmpty(where))
                q += " WHERE " + where;

            return SelectList_Int(sql, q, addResultToCache);
        }

        [DebuggerStepThrough]
        public static List<DbShardAudit> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
            // Same column list as SelectFieldList, followed by JOIN and the caller's join text
            // inserted verbatim; the where text is added afterwards as in SelectList.
            var q = "SELECT `db_shard_audit`.`audit_id`, `db_shard_audit`.`audit_dml`, `db_shard_audit`.`audit_t`, `db_shard_audit`.`id`, `db_shard_audit`.`db_host`, `db_shard_audit`.`db_name`, `db_shard_audit`.`server_pri`, `db_shard_audit`.`server_sec`, `db_shard_audit`.`accepting_new_entity`, `db_shard_audit`.`show_in_stats`, `db_shard_audit`.`stats_group`, `db_shard_audit`.`single_comp_code`, `db_shard_audit`.`use_cust_shard`, `db_shard_audit`.`use_rrid_shard`, `db_shard_audit`.`mysql_user` FROM `db_shard_audit` JOIN " + join;
            if(!string.IsNullOrEmpty(where))
                q += " WHERE " + where;

            return SelectList_Int(sql, q, addResultToCache);
        }

        /// <summary>
        /// Shared reader loop for both list methods: every row becomes an object through PopRec,
        /// and with addResultToCache each one is stored under its PK_ key, replacing any entry
        /// already held for that id.
        /// </summary>
        private static List<DbShardAudit> SelectList_Int(ISql sql, string query, bool addResultToCache) {
            var list = new List<DbShardAudit>();
            using(var r = sql.Exec(query)) {
                while(r.Read())
                    list.Add(PopRec(r));
            }

            if(addResultToCache) {
                foreach(var item in list) {
                    var key = string.Format("PK_{0}", item.AuditId);
                    _cache.Set(key, item);
                }
            }

            return list;
        }

        /// <summary>
        /// Reads by position in the order of SelectFieldList; server_sec and single_comp_code use
        /// GetStringN and accepting_new_entity and show_in_stats use GetBooleanN, while the other
        /// columns use the plain getters.
        /// </summary>
        private static DbShardAudit PopRec(IRtMySqlDataReader r) {
            return new DbShardAudit(r.GetInt32(0), r.GetString(1), r.GetDateTime(2), r.GetInt32(3), r.GetString(4), r.GetString(5), r.GetString(6), r.GetStringN(7), r.GetBooleanN(8), r.GetBooleanN(9), r.GetInt32(10), r.GetStringN(11), r.GetBoolean(12), r.GetBoolean(13), r.GetString(14));
        }

        /// <summary>
        /// Writes many rows with multi-row INSERT statements; null or empty input does nothing.
        /// includePrimaryKey and insertOption go to SqlAtt for the header and for each row, and no
        /// inserted ids are copied back into the items.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<DbShardAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal) {
            // Count() walks the sequence once before the loop walks it again, so a lazily built
            // sequence is enumerated twice.
            if(items == null || items.Count() == 0)
                return;

            var inserts = new StringBuilder();
            foreach(var item in items) {
                // An empty builder means a new statement starts, so the header is written before
                // the first row of each batch and a comma before every later row, giving header
                // row1, row2, row3.
                if(inserts.Length == 0)
                    inserts.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    inserts.Append(", ");

                inserts.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                //send the query when max_allowed_packet limit is in danger of overloading
                if(inserts.Length > 1047552) {
                    // The size is checked after a row is added, so a batch may exceed the limit by
                    // up to one row's text; after sending, the builder is emptied and the next
                    // item starts a fresh header.
                    sql.ExecNon(inserts);
                    inserts.Length = 0;
                }
            }
            // Sends the final partial batch when rows remain after the last flush.
            if(inserts.Length > 0)
                sql.ExecNon(inserts);
        }

        public static string SqlTableName {
            get {
                return "`db_shard_audit`";
            }
        }

        /// <summary>
        /// Table-qualified, backticked column names for building where clauses and joins, so
        /// conditions stay unambiguous when another table is joined in.
        /// </summary>
        public static class SqlFieldNames {
            public static string AuditId {
                get {
                    return "`db_shard_audit`.`audit_id`";
                }
            }

            public static string AuditDml {
                get {
                    return "`db_shard_audit`.`audit_dml`";
                }
            }

            public static string AuditT {
                get {
                    return "`db_shard_audit`.`audit_t`";
                }
            }

            public static string Id {
                get {
                    return "`db_shard_audit`.`id`";
                }
            }

            public static string DbHost {
                get {
                    return "`db_shard_audit`.`db_host`";
                }
            }

            public static string DbName {
                get {
                    return "`db_shard_audit`.`db_name`";
                }
            }

            public static string ServerPri {
                get {
                    return "`db_shard_audit`.`server_pri`";
                }
            }

            public static string ServerSec {
                get {
                    return "`db_shard_audit`.`server_sec`";
                }
            }

            public static string AcceptingNewEntity {
                get {
                    return "`db_shard_audit`.`accepting_new_entity`";
                }
            }

            public static string ShowInStats {
                get {
                    return "`db_shard_audit`.`show_in_stats`";
                }
            }

            public static string StatsGroup {
                get {
                    return "`db_shard_audit`.`stats_group`";
                }
            }

            public static string SingleCompCode {
                get {
                    return "`db_shard_audit`.`single_comp_code`";
                }
            }

            public static string UseCustShard {
                get {
                    return "`db_shard_audit`.`use_cust_shard`";
                }
            }

            public static string UseRridShard {
                get {
                    return "`db_shard_audit`.`use_rrid_shard`";
                }
            }

            public static string MysqlUser {
                get {
                    return "`db_shard_audit`.`mysql_user`";
                }
            }
        }

        /// <summary>
        /// One cache shared by every caller of this class; it is created with the type and
        /// registers itself with AutoCache.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        private class Cache : IAutoCache {
            private readonly Dictionary<string, DbShardAudit.CacheRec> _items = new Dictionary<string, CacheRec>();

            /// <summary>
            /// RegisterCache returns the age limit that Get compares entries against.
            /// </summary>
            public Cache() {
                this.MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Returns a copy of the records taken under the lock, so callers can walk it while
            /// other threads change the dictionary.
            /// </summary>
            public IEnumerable<ICacheRec> Items {
                get {
                    lock(this._items) {
                        var list = new List<ICacheRec>(this._items.Count);
                        foreach(var rec in this._items.Values) {
                            list.Add(rec);
                        }
                        return list;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName {
                get {
                    return "db_shard_audit";
                }
            }

            public void Flush() {
                lock(this._items) {
                    this._items.Clear();
                }
            }

            public int Count() {
                return this._items.Count();
            }

            /// <summary>
            /// Returns null for an unknown key, for a slot already cleared, or for a record at
            /// least MaxCacheAge old; an expired record is replaced by null rather than removed, so
            /// its key stays in the dictionary and still counts in Count.
            /// </summary>
            public DbShardAudit Get(string cacheKey) {
                lock(this._items) {
                    if(this._items.ContainsKey(cacheKey) == false)
                        return null;

                    var ci = this._items[cacheKey];
                    if(ci == null)
                        return null;

                    if(ci.Age < this.MaxCacheAge) {
                        return ci.Item;
                    } else {
                        this._items[cacheKey] = null;
                        return null;
                    }
                }
            }

            /// <summary>
            /// Adds or replaces the record for the key with a new CacheRec, which restarts its age
            /// from now.
            /// </summary>
            public void Set(string cacheKey, DbShardAudit rec) {
                var ci = new DbShardAudit.CacheRec(cacheKey, rec);
                lock(this._items) {
                    if(this._items.ContainsKey(cacheKey) == false) {
                        this._items.Add(cacheKey, ci);
                    } else {
                        this._items[cacheKey] = ci;
                    }
                }
            }

            public override string ToString() {
                return string.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, this._items.Count);
            }
        }

        /// <summary>
        /// Pairs a cached object with its key and the UTC time it was stored; Age is measured from
        /// that time on each read, so with a 5 minute limit a record stored 4 minutes ago is
        /// returned and one stored 5 minutes ago is not.
        /// </summary>
        private class CacheRec : ICacheRec {
            public string CacheKey { get; private set; }
            public DbShardAudit Item { get; private set; }
            public object ItemAsObject {
                get {
                    return Item;
                }
            }
            public DateTime Created { get; private set; }
            public TimeSpan Age {
                get {
                    return DateTime.UtcNow - this.Created;
                }
            }

            public CacheRec(string cacheKey, DbShardAudit rec) {
                this.CacheKey = cacheKey;
                this.Item = rec;
                this.Created = DateTime.UtcNow;
            }

            public override string ToString() {
                return string.Format("[CacheItem created='{0}' key='{1}']", this.Created.MyDt(), this.CacheKey);
            }
        }

    }
}
