/*
 * Maps rows of the tm_audit_log table to TmAuditLog objects and back. The static AddLog overloads
 * write one log row directly with a hand-built INSERT. Insert, Update and BulkInsert instead
 * generate SQL from the SqlName attributes through SqlAtt. Select and SelectList share one column
 * list and the PopRec reader, which maps each column by its position. A private per-row cache
 * holds records by key "PK_<recId>" and is filled by Select and SelectList; an entry stops being
 * returned once it is older than the MaxCacheAge given at registration with AutoCache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tm_audit_log", false, true, false, false, false)]
    public class TmAuditLog : IDbCrud
    {
        /// <summary>
        /// Value written to the interface column when an AddLog caller leaves that argument out.
        /// </summary>
        const string InterfaceDefault = "system";

        /// <summary>
        /// The column order here must match the ordinals 0–12 read in PopRec. Select, SelectList
        /// and SelectList_WithJoin append their WHERE or JOIN text to this string.
        /// </summary>
        const string SelectFieldList = "SELECT `tm_audit_log`.`rec_id`, `tm_audit_log`.`comp_code`, `tm_audit_log`.`owner_mem_code`, `tm_audit_log`.`remote_ip`, `tm_audit_log`.`t`, `tm_audit_log`.`area`, `tm_audit_log`.`descript`, `tm_audit_log`.`mem_code`, `tm_audit_log`.`veh_code`, `tm_audit_log`.`details`, `tm_audit_log`.`priority`, `tm_audit_log`.`interface`, `tm_audit_log`.`client_id` FROM `tm_audit_log`";

        /// <summary>
        /// The enum overload stores the member name as the area text, so TMAuditLogArea.tacho is
        /// written as "tacho".
        /// </summary>
        public static void AddLog(ISql sqlMain, string compCode, int memCode, TmAuditLog.TMAuditLogArea area, string descrpt, string details, string Interface = InterfaceDefault)
        {
            TmAuditLog.AddLog(sqlMain, compCode, memCode, area.ToString(), descrpt, details, Interface);
        }

        public static void AddLog(ISql sqlMain, string compCode, int memCode, string area, string descrpt, string details, string Interface = InterfaceDefault)
        {
            // Every value is passed through sqlMain.Esc before concatenation. owner_mem_code is
            // fixed at 0, remote_ip and client_id are NULL, and t comes from the database clock
            // through NOW(). veh_code and priority are not in the column list, so the table
            // supplies their values.
            var q = "INSERT INTO tm_audit_log (comp_code, owner_mem_code, remote_ip, t, area, descript, mem_code, details, client_id, interface)" +
                " VALUES (" + sqlMain.Esc(compCode) +",0,NULL,NOW()," + sqlMain.Esc(area) + "," + sqlMain.Esc(descrpt) + "," + sqlMain.Esc(memCode) + "," + sqlMain.Esc(details) + ",NULL," + sqlMain.Esc(Interface) + ")";
            // Exceptions from ExecNon are caught and not rethrown, so a failed audit write does
            // not interrupt the caller. The exception is only handed to a new RTException.
            try
            {
                sqlMain.ExecNon(q);
            }
            catch (Exception ex)
            {
                var myEx = new RTException(ex);
            }
        }

        /// <summary>
        /// Table-qualified column names for building the where and join text that SelectList and
        /// SelectList_WithJoin append as given.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string RecId => "`tm_audit_log`.`rec_id`";
            public static string CompCode => "`tm_audit_log`.`comp_code`";
            public static string OwnerMemCode => "`tm_audit_log`.`owner_mem_code`";
            public static string RemoteIp => "`tm_audit_log`.`remote_ip`";
            public static string T => "`tm_audit_log`.`t`";
            public static string Area => "`tm_audit_log`.`area`";
            public static string Descript => "`tm_audit_log`.`descript`";
            public static string MemCode => "`tm_audit_log`.`mem_code`";
            public static string VehCode => "`tm_audit_log`.`veh_code`";
            public static string Details => "`tm_audit_log`.`details`";
            public static string Priority => "`tm_audit_log`.`priority`";
            public static string Interface => "`tm_audit_log`.`interface`";
            public static string ClientId => "`tm_audit_log`.`client_id`";
        }

        /// <summary>
        /// AddLog writes these member names exactly as declared, in lower case, into the area
        /// column.
        /// </summary>
        public enum TMAuditLogArea
        {
            payment, tacho, wtd, leave, reporting, user, worker, vehicle, site, general, messaging, employmap
        }


        // *** Fields *** \\

        [SqlName("rec_id", true, true, false, false, true)]
        public int RecId { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }

        [SqlName("owner_mem_code", false, true, false, false, false)]
        public uint? OwnerMemCode { get; set; }

        [SqlName("remote_ip", false, true, false, false, false)]
        public string RemoteIp { get; set; }

        [SqlName("t", false, true, false, false, false)]
        public DateTime T { get; set; }

        [SqlName("area", false, true, false, false, false)]
        public string Area { get; set; }

        [SqlName("descript", false, true, false, false, false)]
        public string Descript { get; set; }

        [SqlName("mem_code", false, true, false, false, false)]
        public int? MemCode { get; set; }

        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; set; }

        [SqlName("details", false, true, false, false, false)]
        public string Details { get; set; }

        [SqlName("priority", false, true, false, false, false)]
        public int Priority { get; set; }

        [SqlName("interface", false, true, false, false, false)]
        public string Interface { get; set; }

        [SqlName("client_id", false, true, false, false, false)]
        public int? ClientId { get; set; }


        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK RecId='{0}' ]", RecId);
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[TmAuditLog RecId='{0}' CompCode='{1}' OwnerMemCode='{2}' RemoteIp='{3}' T='{4}' Area='{5}' Descript='{6}' MemCode='{7}' VehCode='{8}' Details='{9}' Priority='{10}' Interface='{11}' ClientId='{12}' ]", RecId, CompCode, OwnerMemCode, RemoteIp, T.MyDt(), Area, Descript, MemCode, VehCode, Details, Priority, Interface, ClientId);
        }


        // *** Constructors *** \\

        [DebuggerStepThrough]
        public TmAuditLog(string compCode, uint? ownerMemCode, string remoteIp, DateTime t, string area, string descript, int? memCode, string vehCode, string details, int priority, string @interface, int? clientId)
        {
            // RecId stays 0 here until Insert reads it back from LastInsertID.
            CompCode = compCode;
            OwnerMemCode = ownerMemCode;
            RemoteIp = remoteIp;
            T = t;
            Area = area;
            Descript = descript;
            MemCode = memCode;
            VehCode = vehCode;
            Details = details;
            Priority = priority;
            Interface = @interface;
            ClientId = clientId;
        }

        /// <summary>
        /// Used by PopRec so that a record read from the table carries its stored rec_id.
        /// </summary>
        [DebuggerStepThrough]
        private TmAuditLog(int recId, string compCode, uint? ownerMemCode, string remoteIp, DateTime t, string area, string descript, int? memCode, string vehCode, string details, int priority, string @interface, int? clientId)
        {
            RecId = recId;
            CompCode = compCode;
            OwnerMemCode = ownerMemCode;
            RemoteIp = remoteIp;
            T = t;
            Area = area;
            Descript = descript;
            MemCode = memCode;
            VehCode = vehCode;
            Details = details;
            Priority = priority;
            Interface = @interface;
            ClientId = clientId;
        }

        // *** Methods *** \\

        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The query text is returned after it has been executed, so callers can log it.
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Delegates with EInsertOption.Set as the default option.
            return Insert(sql, SqlAtt.EInsertOption.Set);
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Passing false leaves the primary key out, so the database assigns rec_id.
            // LastInsertID is then cast to int and stored in RecId.
            var q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            this.RecId = (int)sql.LastInsertID;
            return q;
        }

        [DebuggerStepThrough]
        public static TmAuditLog Select(ISql sql, int recId, bool useCache = false)
        {
            // On the cache path, recId 42 gives key "PK_42". On a miss, the method calls itself
            // with useCache false and stores the result. A null result is stored as well, but Get
            // hands back its null Item, so a missing row is queried again on every call.
            if (useCache)
            {
                var key = "PK_" + recId;
                var rec = _cache.Get(key);
                if (rec != null)
                    return rec;
                rec = Select(sql, recId, false);
                _cache.Set(key, rec);
                return rec;
            }
            var q = SelectFieldList
                + " WHERE " + SqlFieldNames.RecId + " = " + sql.Esc(recId);

            // Returns null when no row matches, and reads only the first row.
            using (var reader = sql.Exec(q))
            {
                if (!reader.Read())
                    return null;
                return PopRec(reader);
            }
        }

        [DebuggerStepThrough]
        public static List<TmAuditLog> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            var q = SelectFieldList;

            // The where text is appended as given after WHERE, so any values in it must already be
            // escaped, for example with sql.Esc next to SqlFieldNames.
            if (!string.IsNullOrEmpty(where))
                q += " WHERE " + where;

            return SelectList_Int(sql, q, addResultToCache);
        }

        [DebuggerStepThrough]
        public static List<TmAuditLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The join text follows JOIN as given. The selected columns still come only from
            // tm_audit_log, so PopRec's ordinals still line up.
            var q = SelectFieldList + " JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                q += " WHERE " + where;
            return SelectList_Int(sql, q, addResultToCache);
        }

        static List<TmAuditLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var items = new List<TmAuditLog>();
            // The reader is disposed before any caching, so the connection is free again by the
            // time the cache is written.
            using (var reader = sql.Exec(query))
                while (reader.Read())
                    items.Add(PopRec(reader));

            // Each row is cached under the same "PK_" key that Select uses, so a later Select with
            // useCache can return it without a query.
            if (addResultToCache)
            {
                foreach (var n in items)
                {
                    var key = "PK_" + n.RecId;
                    _cache.Set(key, n);
                }
            }

            return items;
        }

        static TmAuditLog PopRec(IRtMySqlDataReader r)
        {
            // The ordinals follow SelectFieldList. The N-suffixed getters read the nullable
            // columns owner_mem_code, remote_ip, mem_code, veh_code and client_id.
            var item = new TmAuditLog
                (
                r.GetInt32(0), // RecId
                r.GetString(1), // CompCode
                r.GetUInt32N(2), // OwnerMemCode
                r.GetStringN(3), // RemoteIp
                r.GetDateTime(4), // T
                r.GetString(5), // Area
                r.GetString(6), // Descript
                r.GetInt32N(7), // MemCode
                r.GetStringN(8), // VehCode
                r.GetString(9), // Details
                r.GetInt32(10), // Priority
                r.GetString(11), // Interface
                r.GetInt32N(12) // ClientId
                );
            return item;
        }

        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TmAuditLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Set)
        {
            // A null or empty sequence does nothing. Count() walks the sequence once here before
            // the loop walks it again.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            var bigQ = new StringBuilder();

            foreach (var n in items)
            {
                // The first row of each batch gets the insert header from SqlAtt. Later rows are
                // joined with ", ", so the rows go out as one multi-row statement.
                if (bigQ.Length == 0)
                    bigQ.Append(SqlAtt.GetInsertHeader(n, includePrimaryKey, insertOption));
                else
                    bigQ.Append(", ");

                bigQ.Append(SqlAtt.GetInsertRow(n, includePrimaryKey));

                // Once the builder passes 1047552 characters, the batch is executed and the
                // builder is cleared. The next item therefore starts a fresh header, and a large
                // input is split into several statements.
                if (bigQ.Length > 1047552)
                {
                    sql.ExecNon(bigQ);
                    bigQ.Length = 0;
                }
            }
            // Sends the rows left over after the last size-based flush.
            if (bigQ.Length > 0)
                sql.ExecNon(bigQ);
        }

        // *** Static Properties *** \\

        public static string SqlTableName => "`tm_audit_log`";


        // *** Caching *** \\

        // NOTE: We are using row level caching by primary key pattern here. We are not doing any list caching or tracking version partially to keep it simple and partially just to not cache stuff that wont be used
        static readonly Cache _cache = new Cache();

        /// <summary>
        /// Row cache for this table. The static _cache field holds the instance, and its
        /// constructor registers it with AutoCache.
        /// </summary>
        class Cache : IAutoCache
        {
            readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // The maximum age is taken from the value AutoCache.RegisterCache returns.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    // Returns a copy built under the lock. Entries that Get has set to null on
                    // expiry are copied too, so the snapshot can contain nulls.
                    lock (_items)
                    {
                        var l = new List<ICacheRec>(_items.Count);
                        foreach (var n in _items.Values)
                            l.Add(n);
                        return l;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; } /// Updated by <see cref="AutoCache.RegisterCache"/>

            public string CacheTableName => "tm_audit_log";

            public void Flush()
            {
                lock (_items)
                    _items.Clear();
            }

            public int Count() => _items.Count();

            /// <summary>
            /// Returns null for a missing key, for an entry already set to null, and for an expired
            /// entry. An expired entry is overwritten with null while its key stays in the
            /// dictionary.
            /// </summary>
            public TmAuditLog Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        return null;
#pragma warning disable CS8600, CS8603
                    var o = _items[cacheKey];
                    if (o == null)
                        return null;
                    // With a MaxCacheAge of 5 minutes, an entry created 6 minutes ago fails this
                    // test and is cleared.
                    if (o.Age < MaxCacheAge)
                        return o.Item;
                    _items[cacheKey] = null;
                    return null;
#pragma warning restore CS8600, CS8603
                }
            }

            public void Set(string cacheKey, TmAuditLog? rec)
            {
#pragma warning disable CS8604
                // The record wrapper is built outside the lock. Its age starts at this moment.
                var o = new CacheRec(cacheKey, rec);
#pragma warning restore CS8604

                lock (_items)
                {
                    // Adds the key or replaces the existing entry, and replacing resets the
                    // entry's age.
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, o);
                    else
                        _items[cacheKey] = o;
                }
            }

            public override string ToString() => string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
        }


        /// <summary>
        /// Holds one cached record together with the UTC time it was stored.
        /// </summary>
        class CacheRec : ICacheRec
        {
            public string? CacheKey { get; private set; }

            public TmAuditLog? Item { get; private set; }

            public object? ItemAsObject => Item;

            public DateTime Created { get; private set; }

            /// <summary>
            /// Both Age and Created use UtcNow, so a change of local time zone does not shift the
            /// age.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Created;

            public CacheRec(string cacheKey, TmAuditLog rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString() => string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
        }
    }
}
