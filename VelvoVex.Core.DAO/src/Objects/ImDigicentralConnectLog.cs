/*
 * Maps one row of the im_digicentral_connect_log table to an object and reads and writes such rows
 * through an ISql connection. New records are built with the public constructor and saved with
 * Insert, which then stores the generated key in Id. Rows read back go through SelectFieldList and
 * PopRec into the private constructor, so the SELECT column order and the constructor argument
 * order must stay in step. Select can consult a private static cache keyed "PK_" plus the id, and
 * SelectList can fill that same cache, so both share one store whose entries expire after the age
 * AutoCache.RegisterCache hands back. BulkInsert writes many records as batched multi-row INSERT
 * statements.
 */
using System.Collections;
namespace VelvoVex.Core.DAO.Objects
{
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.MySqlConnector;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Text;

    [SqlName("im_digicentral_connect_log", false, true)]
    public class ImDigicentralConnectLog : IDbCrud
    {
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }
        [SqlName("host_from", false, true)]
        public string HostFrom { get; set; }
        [SqlName("host_to", false, true)]
        public string HostTo { get; set; }
        [SqlName("port_to", false, true)]
        public int PortTo { get; set; }
        [SqlName("t", false, true)]
        public DateTime T { get; set; }
        [SqlName("connect_seconds", false, true)]
        public double ConnectSeconds { get; set; }
        public enum EResult
        {
            [Description("connect")]
            connect,
            [Description("reject")]
            reject,
            [Description("timeout")]
            timeout,
        }
        /// <summary>
        /// Column-facing view of Result: reading gives the enum's Description text, and writing
        /// parses the stored text back into EResult, so the database holds "connect", "reject" or
        /// "timeout" rather than the numeric value.
        /// </summary>
        [SqlName("result", false, true)]
        public string _result
        {
            get { return Result.GetEnumDescription(); }
            set { Result = (EResult)EnumExtension.Parse(typeof(EResult), value); }
        }
        /// <summary>
        /// Not tagged with SqlName, so it travels to and from the table only through _result above.
        /// </summary>
        public EResult Result { get; set; }
        [SqlName("t_start", false, true)]
        public DateTime? TStart { get; set; }
        [SqlName("uptime_seconds", false, true)]
        public int? UptimeSeconds { get; set; }
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }
        [SqlName("cardreader", false, true)]
        public int Cardreader { get; set; }
        [SqlName("digifobpro", false, true)]
        public int Digifobpro { get; set; }
        [SqlName("digivu", false, true)]
        public int Digivu { get; set; }
        [SqlName("digipostpro", false, true)]
        public int Digipostpro { get; set; }
        [SqlName("digipostpro2", false, true)]
        public int Digipostpro2 { get; set; }
        [SqlName("digidl", false, true)]
        public int Digidl { get; set; }
        [SqlName("digidlb", false, true)]
        public int Digidlb { get; set; }
        [SqlName("digicard", false, true)]
        public int Digicard { get; set; }
        [SqlName("digiblu", false, true)]
        public int Digiblu { get; set; }
        [SqlName("digifob", false, true)]
        public int Digifob { get; set; }
        [SqlName("digidleex", false, true)]
        public int Digidleex { get; set; }
        [SqlName("digivu2", false, true)]
        public int Digivu2 { get; set; }
        [SqlName("digifobpro2", false, true)]
        public int Digifobpro2 { get; set; }
        [SqlName("digiunknown", false, true)]
        public int Digiunknown { get; set; }
        /// <summary>
        /// Example: a record with Id 42 gives "[PK Id='42' ]".
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]", Id);
        }
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Created is left out of this text even though it is a mapped column.
            return string.Format("[ImDigicentralConnectLog Id='{0}' HostFrom='{1}' HostTo='{2}' PortTo='{3}' T='{4}' ConnectSeconds='{5}' Result='{6}' TStart='{7}' UptimeSeconds='{8}' Cardreader='{9}' Digifobpro='{10}' Digivu='{11}' Digipostpro='{12}' Digipostpro2='{13}' Digidl='{14}' Digidlb='{15}' Digicard='{16}' Digiblu='{17}' Digifob='{18}' Digidleex='{19}' Digivu2='{20}' Digifobpro2='{21}' Digiunknown='{22}' ]", Id, HostFrom, HostTo, PortTo, T.MyDt(), ConnectSeconds, Result, TStart.MyDt(), UptimeSeconds, Cardreader, Digifobpro, Digivu, Digipostpro, Digipostpro2, Digidl, Digidlb, Digicard, Digiblu, Digifob, Digidleex, Digivu2, Digifobpro2, Digiunknown);
        }
        /// <summary>
        /// Leaves Id at 0 and Created at its default; Insert fills Id afterwards, and Created is
        /// only set when a row is read back through the private constructor.
        /// </summary>
        [DebuggerStepThrough]
        public ImDigicentralConnectLog(string hostFrom, string hostTo, int portTo, DateTime t, double connectSeconds, EResult result, DateTime? tStart, int? uptimeSeconds, int cardreader, int digifobpro, int digivu, int digipostpro, int digipostpro2, int digidl, int digidlb, int digicard, int digiblu, int digifob, int digidleex, int digivu2, int digifobpro2, int digiunknown)
        {
            HostFrom = hostFrom;
            HostTo = hostTo;
            PortTo = portTo;
            T = t;
            ConnectSeconds = connectSeconds;
            Result = result;
            TStart = tStart;
            UptimeSeconds = uptimeSeconds;
            Cardreader = cardreader;
            Digifobpro = digifobpro;
            Digivu = digivu;
            Digipostpro = digipostpro;
            Digipostpro2 = digipostpro2;
            Digidl = digidl;
            Digidlb = digidlb;
            Digicard = digicard;
            Digiblu = digiblu;
            Digifob = digifob;
            Digidleex = digidleex;
            Digivu2 = digivu2;
            Digifobpro2 = digifobpro2;
            Digiunknown = digiunknown;
        }
        /// <summary>
        /// Used only by PopRec; its parameters follow the column order of SelectFieldList, with
        /// result passed as the stored text.
        /// </summary>
        [DebuggerStepThrough]
        private ImDigicentralConnectLog(int id, string hostFrom, string hostTo, int portTo, DateTime t, double connectSeconds, string result, DateTime? tStart, int? uptimeSeconds, DateTime created, int cardreader, int digifobpro, int digivu, int digipostpro, int digipostpro2, int digidl, int digidlb, int digicard, int digiblu, int digifob, int digidleex, int digivu2, int digifobpro2, int digiunknown)
        {
            Id = id;
            HostFrom = hostFrom;
            HostTo = hostTo;
            PortTo = portTo;
            T = t;
            ConnectSeconds = connectSeconds;
            // Assigned through _result so the text from the database is parsed into Result by the
            // same path used for column mapping.
            _result = result;
            TStart = tStart;
            UptimeSeconds = uptimeSeconds;
            Created = created;
            Cardreader = cardreader;
            Digifobpro = digifobpro;
            Digivu = digivu;
            Digipostpro = digipostpro;
            Digipostpro2 = digipostpro2;
            Digidl = digidl;
            Digidlb = digidlb;
            Digicard = digicard;
            Digiblu = digiblu;
            Digifob = digifob;
            Digidleex = digidleex;
            Digivu2 = digivu2;
            Digifobpro2 = digifobpro2;
            Digiunknown = digiunknown;
        }
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The UPDATE text is built by SqlAtt from this object's attributes, run, and returned
            // so callers can log what was executed.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Shorthand for the default insert option; both overloads end in the same code path.
            return Insert(sql, SqlAtt.EInsertOption.Default);
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The false argument matches the includePrimaryKey flag used by BulkInsert, so Id is
            // not written and the database assigns it.
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Reads the key the connection reports for the INSERT just run, so it must follow
            // ExecNon on the same ISql; the value is narrowed to int.
            Id = (int)sql.LastInsertID;
            return query;
        }
        [DebuggerStepThrough]
        public static ImDigicentralConnectLog Select(ISql sql, int id,bool useCache = false)
        {
            // With useCache a hit returns the cached object itself, so changes a caller makes to
            // it are seen by later cached lookups until the entry expires.
            if (useCache)
            {
                // Example: id 42 gives key "PK_42", the same form SelectList_Int uses, so list
                // reads can satisfy later single-row reads.
                var cacheKey = $"PK_{id}";
                var rec = _cache.Get(cacheKey);
                if (rec != null) return rec;

                //not found in cache, create it and return it
                rec = Select(sql, id, false);
                // A missing row is stored too, as a record whose Item is null; Get returns that as
                // null, so such ids are queried again on every call.
                _cache.Set(cacheKey, rec);
                return rec;
            }
            string query = SelectFieldList;
            // The id goes through sql.Esc before being joined into the statement.
            query += " WHERE " + SqlFieldNames.Id + " = " + sql.Esc(id);
            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {
                // Only the first row is turned into a record; with no row the method falls through
                // to null.
                if (rdr.Read()) return PopRec(rdr);
            }
            return null;
        }
        [DebuggerStepThrough]
        public static List<ImDigicentralConnectLog> SelectList(ISql sql, string where = null,bool addResultToCache = false)
        {
            string query = SelectFieldList;
            // The where text is appended as given, without escaping, so callers must escape any
            // values inside it.
            if (string.IsNullOrEmpty(where) == false) query = query + " WHERE " + where;
            return SelectList_Int(sql, query,addResultToCache);
        }
        [DebuggerStepThrough]
        public static List<ImDigicentralConnectLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
            // The join text must hold the joined table and its ON clause; the selected columns
            // still come only from this table, so each result row yields one record of this class.
            query = query + " JOIN " + join;
            if (string.IsNullOrEmpty(where) == false) query = query + " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }
        /// <summary>
        /// Shared by both list readers: reads every row into a list, then, on request, stores each
        /// record in the cache under "PK_" plus its Id, replacing older entries with the same key.
        /// </summary>
        static List<ImDigicentralConnectLog> SelectList_Int(ISql sql, string query,bool addResultToCache)
        {
            List<ImDigicentralConnectLog> items = new List<ImDigicentralConnectLog>();
            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {
                while (rdr.Read()) items.Add(PopRec(rdr));
            }

            //add results to cache
            if (addResultToCache)
            {
                foreach (var rec in items)
                {
                    var cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey, rec);
                }
            }
            return items;
        }
        /// <summary>
        /// Column order here fixes the reader indexes used in PopRec, from 0 for id to 23 for
        /// digiunknown; adding or moving a column means changing both.
        /// </summary>
        const string SelectFieldList = "SELECT `im_digicentral_connect_log`.`id`, `im_digicentral_connect_log`.`host_from`, `im_digicentral_connect_log`.`host_to`, `im_digicentral_connect_log`.`port_to`, `im_digicentral_connect_log`.`t`, `im_digicentral_connect_log`.`connect_seconds`, `im_digicentral_connect_log`.`result`, `im_digicentral_connect_log`.`t_start`, `im_digicentral_connect_log`.`uptime_seconds`, `im_digicentral_connect_log`.`created`, `im_digicentral_connect_log`.`cardreader`, `im_digicentral_connect_log`.`digifobpro`, `im_digicentral_connect_log`.`digivu`, `im_digicentral_connect_log`.`digipostpro`, `im_digicentral_connect_log`.`digipostpro2`, `im_digicentral_connect_log`.`digidl`, `im_digicentral_connect_log`.`digidlb`, `im_digicentral_connect_log`.`digicard`, `im_digicentral_connect_log`.`digiblu`, `im_digicentral_connect_log`.`digifob`, `im_digicentral_connect_log`.`digidleex`, `im_digicentral_connect_log`.`digivu2`, `im_digicentral_connect_log`.`digifobpro2`, `im_digicentral_connect_log`.`digiunknown` FROM `im_digicentral_connect_log`";
        static ImDigicentralConnectLog PopRec(IRtMySqlDataReader r)
        {
            // The N variants read the nullable columns t_start and uptime_seconds; every other
            // column is read as a non-null value.
            return new ImDigicentralConnectLog(
            r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetInt32(3), r.GetDateTime(4),  r.GetDouble(5), r.GetString(6), r.GetDateTimeN(7), r.GetInt32N(8), r.GetDateTime(9), r.GetInt32(10), r.GetInt32(11), r.GetInt32(12), r.GetInt32(13), r.GetInt32(14), r.GetInt32(15), r.GetInt32(16), r.GetInt32(17), r.GetInt32(18), r.GetInt32(19), r.GetInt32(20), r.GetInt32(21), r.GetInt32(22), r.GetInt32(23)
            );
        }
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<ImDigicentralConnectLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // Nothing is sent for a null or empty sequence.
            if (items == null || items.Count() == 0) return;
            StringBuilder sb = new StringBuilder();
            foreach (var item in items)
            {
                // A fresh INSERT header starts each batch, both at the start and after every
                // flush; later rows in the same batch are joined with ", ".
                if (sb.Length == 0) sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Batches are sent once the text passes 1024 * 1023 = 1,047,552 characters, so one
                // statement holds that much plus at most one row.
                if (sb.Length > 1024 * 1023)
                {
                    sql.ExecNon(sb);
                    // Clearing the builder makes the next item begin a new statement with its own
                    // header.
                    sb.Length = 0;
                }
            }
            // Sends the last, partly filled batch.
            if (sb.Length > 0) sql.ExecNon(sb);
        }
        /// <summary>
        /// Gets sql table name info for use in dynamic SQL queries and other purposes
        /// </summary>
        public static string SqlTableName { get { return "`im_digicentral_connect_log`"; } }
        /// <summary>
        /// Fully qualified column names for use in hand-built WHERE or JOIN text passed to
        /// SelectList and SelectList_WithJoin; Select uses Id from here.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id { get { return "`im_digicentral_connect_log`.`id`"; } }
            public static string HostFrom { get { return "`im_digicentral_connect_log`.`host_from`"; } }
            public static string HostTo { get { return "`im_digicentral_connect_log`.`host_to`"; } }
            public static string PortTo { get { return "`im_digicentral_connect_log`.`port_to`"; } }
            public static string T { get { return "`im_digicentral_connect_log`.`t`"; } }
            public static string ConnectSeconds { get { return "`im_digicentral_connect_log`.`connect_seconds`"; } }
            public static string Result { get { return "`im_digicentral_connect_log`.`result`"; } }
            public static string TStart { get { return "`im_digicentral_connect_log`.`t_start`"; } }
            public static string UptimeSeconds { get { return "`im_digicentral_connect_log`.`uptime_seconds`"; } }
            public static string Created { get { return "`im_digicentral_connect_log`.`created`"; } }
            public static string Cardreader { get { return "`im_digicentral_connect_log`.`cardreader`"; } }
            public static string Digifobpro { get { return "`im_digicentral_connect_log`.`digifobpro`"; } }
            public static string Digivu { get { return "`im_digicentral_connect_log`.`digivu`"; } }
            public static string Digipostpro { get { return "`im_digicentral_connect_log`.`digipostpro`"; } }
            public static string Digipostpro2 { get { return "`im_digicentral_connect_log`.`digipostpro2`"; } }
            public static string Digidl { get { return "`im_digicentral_connect_log`.`digidl`"; } }
            public static string Digidlb { get { return "`im_digicentral_connect_log`.`digidlb`"; } }
            public static string Digicard { get { return "`im_digicentral_connect_log`.`digicard`"; } }
            public static string Digiblu { get { return "`im_digicentral_connect_log`.`digiblu`"; } }
            public static string Digifob { get { return "`im_digicentral_connect_log`.`digifob`"; } }
            public static string Digidleex { get { return "`im_digicentral_connect_log`.`digidleex`"; } }
            public static string Digivu2 { get { return "`im_digicentral_connect_log`.`digivu2`"; } }
            public static string Digifobpro2 { get { return "`im_digicentral_connect_log`.`digifobpro2`"; } }
            public static string Digiunknown { get { return "`im_digicentral_connect_log`.`digiunknown`"; } }
        }
        #region Cache
        /// <summary>
        /// One cache per class, created on first use of the class; Select and SelectList_Int both
        /// write to it.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        /// <summary>
        /// Custom cache object for this class object
        /// </summary>
        private class Cache : IAutoCache
        {
            /// <summary>
            /// Maps "PK_" keys to records; expired entries stay as keys with a null value rather
            /// than being removed.
            /// </summary>
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
            public Cache()
            {
                // Registering the cache hands back the age limit that Get compares against.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            /// <summary>
            /// Returns a copy taken under the lock, so callers can walk it while other threads
            /// change the dictionary.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        List<ICacheRec> recs = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec item in _items.Values) recs.Add(item);
                        return recs;
                    }
                }
            }
            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName => "im_digicentral_connect_log";

            public void Flush()
            {
                lock (_items) _items.Clear();
            }

            public int Count()
            {
                return _items.Count();
            }

            /// <summary>
            /// Returns null for an unknown key, for a key already marked expired, and for a record
            /// cached with a null Item.
            /// </summary>
            public ImDigicentralConnectLog Get(string cacheKey)
            {
                lock (_items)
                {
                    if (_items.ContainsKey(cacheKey) == false) return null;
                    var rec = _items[cacheKey];
                    if (rec == null) return null;
                    // Example: with MaxCacheAge 5 minutes, a record stored 3 minutes ago is
                    // returned, while one stored 6 minutes ago is marked expired and null is
                    // returned.
                    if (rec.Age < MaxCacheAge) return rec.Item;
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, ImDigicentralConnectLog rec)
            {
                var item = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    // A later Set for the same key replaces the record and restarts its age.
                    if (_items.ContainsKey(cacheKey) == false) _items.Add(cacheKey, item);
                    else _items[cacheKey] = item;
                }
            }
            public override string ToString()
            {
                return string.Format(
                    "[Cache tableName='{0}' items='{1}']",
                    CacheTableName, _items.Count);
            }
        }
        /// <summary>
        /// Wraps one cached record with the UTC moment it was stored, from which Age is measured.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public ImDigicentralConnectLog Item { get; private set; }
            public object ItemAsObject => Item;
            public DateTime Created { get; private set; }
            /// <summary>
            /// Uses UTC on both sides, so local clock or time-zone changes do not alter the age.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Created;
            public CacheRec(string cacheKey, ImDigicentralConnectLog rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }
            public override string ToString()
            {
                return string.Format(
                    "[CacheItem created='{0}' key='{1}']",
                    Created.MyDt(), CacheKey);
            }
        }
        #endregion
    }
}
