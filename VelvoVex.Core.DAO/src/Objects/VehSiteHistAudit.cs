/*
 * Maps rows of the veh_site_hist_audit table to objects and back. The SqlAtt helpers read the
 * SqlName attributes on the properties to build INSERT and UPDATE text. Reads go through one fixed
 * column list, and PopRec depends on its order. Enum columns travel as text through the
 * underscore-prefixed properties, which parse into or render from the typed enum properties. Reads
 * by primary key and list reads can share a static per-class cache keyed "PK_{AuditId}", whose
 * entries expire after the age AutoCache returns when the cache registers itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// A class which fully encapsulates the records within the &apos;veh_site_hist_audit&apos; table.
    /// </summary>
    [SqlName("veh_site_hist_audit")]
    public class VehSiteHistAudit : IDbCrud
    {
        //private fields
        private const string SelectFieldList = "SELECT `veh_site_hist_audit`.`audit_id`, `veh_site_hist_audit`.`audit_dml`, `veh_site_hist_audit`.`audit_t`, `veh_site_hist_audit`.`id`, `veh_site_hist_audit`.`comp_code`, `veh_site_hist_audit`.`veh_code`, `veh_site_hist_audit`.`t`, `veh_site_hist_audit`.`veh_rtid`, `veh_site_hist_audit`.`site_no`, `veh_site_hist_audit`.`provenance`, `veh_site_hist_audit`.`mysql_user` FROM `veh_site_hist_audit`";
        /// <summary>
		/// The &apos;audit_id&apos; field of this record.
		/// </summary>
        [SqlName("audit_id", PrimaryKey: true, AutoIncrement: true)]
        public Int32 AuditId { get; private set; }

        /* Begin Enum 'audit_dml' ------------------------------------------------------------- */
        
        /// <summary>
        /// The &apos;audit_dml&apos; field of this record which is of type enum&lt;&quot;insert&quot;,&quot;update&quot;,&quot;delete&quot;&gt;.
        /// </summary>
        [SqlName("audit_dml")]
        public string _auditDml { get { return AuditDml.GetEnumDescription(); } set { AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value); } }
        
        /// <summary>
        /// _auditDml converts this enum through each member's Description, and here every
        /// Description equals its member name, so insert, update and delete round-trip unchanged.
        /// </summary>
        public enum EAuditDml
        {
            [System.ComponentModel.DescriptionAttribute("insert")]insert,
            [System.ComponentModel.DescriptionAttribute("update")]update,
            [System.ComponentModel.DescriptionAttribute("delete")]delete
        }
        
        /// <summary>
        /// Holds the typed value behind _auditDml; that property has no storage of its own, so
        /// setting either one changes what the other returns.
        /// </summary>
        public EAuditDml AuditDml { get; set; }
        
        /* End Enum 'audit_dml' ------------------------------------------------------------- */
        /// <summary>
		/// The &apos;audit_t&apos; field of this record.
		/// </summary>
        [SqlName("audit_t", false, true, false, true, false)]
        public DateTime AuditT { get; set; }
        
        /// <summary>
		/// The &apos;id&apos; field of this record.
		/// </summary>
        [SqlName("id")]
        public Int32 Id { get; set; }
        
        /// <summary>
		/// The &apos;comp_code&apos; field of this record.
		/// </summary>
        [SqlName("comp_code")]
        public String CompCode { get; set; }
        
        /// <summary>
		/// The &apos;veh_code&apos; field of this record.
		/// </summary>
        [SqlName("veh_code")]
        public String VehCode { get; set; }
        
        /// <summary>
		/// The &apos;t&apos; field of this record.
		/// </summary>
        [SqlName("t")]
        public DateTime T { get; set; }
        
        /// <summary>
		/// The &apos;veh_rtid&apos; field of this record.
		/// </summary>
        [SqlName("veh_rtid")]
        public Int32 VehRtid { get; set; }
        
        /// <summary>
		/// The &apos;site_no&apos; field of this record.
		/// </summary>
        [SqlName("site_no")]
        public Int32 SiteNo { get; set; }

        /* Begin Enum 'provenance' ------------------------------------------------------------- */

        /// <summary>
        /// The &apos;provenance&apos; field of this record which is of type enum&lt;&quot;api&quot;,&quot;device&quot;,&quot;mobile&quot;&gt;.
        /// </summary>
        [SqlName("provenance")]
        public string _provenance { get { return Provenance.GetEnumDescription(); } set { Provenance = (VehSiteHist.EProvenance)EnumExtension.Parse(typeof(VehSiteHist.EProvenance), value); } }

        /// <summary>
        /// Uses the enum declared on VehSiteHist instead of one of its own, so the allowed
        /// provenance values follow that type; _provenance above converts it to and from column
        /// text.
        /// </summary>
        public VehSiteHist.EProvenance Provenance { get; set; }

        /* End Enum 'provenance' ------------------------------------------------------------- */
        /// <summary>
		/// The &apos;mysql_user&apos; field of this record.
		/// </summary>
        [SqlName("mysql_user")]
        public String MysqlUser { get; set; }
        
        
        /* ------------------------------------ API CODE ------------------------------------ */
        /// <summary>
        /// Returns a string that represents the primary key values of this instance.
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            // Shows only the auto-increment key, for example "[PK AuditId='42' ]"; an object built
            // with the public constructor shows 0 until Insert runs.
            return string.Format("[PK AuditId='{0}' ]", AuditId);
        }
        
        /// <summary>
        /// Returns a string that represents this whole instance.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // The placeholders match the object array by position, so adding a field means adding
            // both a placeholder and an array slot at the same index.
            return string.Format("[VehSiteHistAudit AuditId='{0}' AuditDml='{1}' Id='{2}' CompCode='{3}' VehCode='{4}' T='{5}' VehRtid='{6}' SiteNo='{7}' Provenance='{8}' MysqlUser='{9}' ]", new object[]{AuditId, AuditDml, Id, CompCode, VehCode, T.MyDt(), VehRtid, SiteNo, Provenance, MysqlUser});
        }
        
        /// <summary>
        /// Constructor for a new instance.
        /// </summary>
        [DebuggerStepThrough]
        public VehSiteHistAudit(EAuditDml auditDml, Int32 id, String compCode, String vehCode, DateTime t, Int32 vehRtid, Int32 siteNo, VehSiteHist.EProvenance provenance, String mysqlUser)
        {
            // AuditId and AuditT are not assigned here, so they stay 0 and DateTime.MinValue until
            // Insert fills AuditId or the row is read back.
            AuditDml = auditDml;
            Id = id;
            CompCode = compCode;
            VehCode = vehCode;
            T = t;
            VehRtid = vehRtid;
            SiteNo = siteNo;
            Provenance = provenance;
            MysqlUser = mysqlUser;
        }
        
        /// <summary>
        /// Private Constructor for an instance based on the fields of the class.
        /// </summary>
        [DebuggerStepThrough]
        private VehSiteHistAudit(Int32 auditId, String auditDml, DateTime auditT, Int32 id, String compCode, String vehCode, DateTime t, Int32 vehRtid, Int32 siteNo, String provenance, String mysqlUser)
        {
            // Called only from PopRec: the enum columns arrive as raw text and pass through the
            // _auditDml and _provenance setters, which parse them into the typed properties.
            AuditId = auditId;
            _auditDml = auditDml;
            AuditT = auditT;
            Id = id;
            CompCode = compCode;
            VehCode = vehCode;
            T = t;
            VehRtid = vehRtid;
            SiteNo = siteNo;
            _provenance = provenance;
            MysqlUser = mysqlUser;
        }

        /// <summary>
        /// Updates all non-primary-key table columns on the current object to the relevant database record.
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
             // SqlAtt builds the statement from this instance's attributed properties, and the
             // same text is returned after it runs.
             string cmd = SqlAtt.GetUpdateQuery(this);
             sql.ExecNon(cmd);
             return cmd;
        }
        
        /// <summary>
		/// Inserts a new record into the database based on the current object and populates &apos;AuditId&apos; with the primary key.
		/// </summary>
        [DebuggerStepThrough]
		public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }
        
        /// <summary>
		/// Inserts a new record into the database based on the current object and populates &apos;AuditId&apos; with the primary key.
		/// </summary>
        [DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The statement is built from this object's attributed properties, and insertOption is
            // passed through to SqlAtt unchanged.
            string cmd = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(cmd);
            // Read right after ExecNon on the same ISql and narrowed to Int32, so the new
            // auto-increment key ends up in AuditId.
            this.AuditId = (Int32)sql.LastInsertID;
            return cmd;
        }
        
		/// <summary>
		/// Selects a record from the database based on the AuditId supplied.
		/// </summary>
        [DebuggerStepThrough]
        public static VehSiteHistAudit Select(ISql sql, Int32 auditId, bool useCache = false)
        {
            // For auditId 7 the key is "PK_7"; a hit returns the stored object itself, so any
            // change a caller makes to it shows up in later cached reads.
            if (useCache)
            {
                string cachekey = $"PK_{auditId}";
                var rec = _cache.Get(cachekey);
                if (rec != null)
                   return rec; 
                // On a miss the method calls itself with useCache at its default of false, so the
                // recursion goes one level deep and then takes the database path below.
                rec = Select(sql, auditId);
                // A null result is stored too, but Get treats a null Item as a miss, so an id with
                // no row is queried again on every cached call.
                _cache.Set(cachekey, rec);
                return rec;
            }

            // auditId goes through sql.Esc before it is joined into the text, and the column is
            // the fully qualified name from SqlFieldNames.
            string query = SelectFieldList + " WHERE " + SqlFieldNames.AuditId + " = " + sql.Esc(auditId);
            // Only the first row is read; when none comes back the reader is disposed and null is
            // returned.
            using (var r = sql.Exec(query)) if (r.Read()) return PopRec(r);
            return null;
        }

        /// <summary>
        /// Selects all the records within the database for this type.
        /// </summary>
        [DebuggerStepThrough]
        public static List<VehSiteHistAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
            // where is appended verbatim after WHERE; null or empty selects every row of the
            // table.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

		/// <summary>
        /// Selects all the records within the database for this type.
        /// </summary>
        [DebuggerStepThrough]
        public static List<VehSiteHistAudit> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The join text goes straight after the FROM clause, but the selected columns stay
            // those of veh_site_hist_audit, so PopRec's ordinals still hold and joined tables
            // change only which rows come back.
            string query = SelectFieldList + " JOIN " + join;
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;     
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Shared by both list methods: builds one object per row, then, if asked, stores each one
        /// under "PK_{AuditId}" and replaces any cached entry with the same key.
        /// </summary>
        private static List<VehSiteHistAudit> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var ret = new List<VehSiteHistAudit>();
            // All rows are read and the reader is disposed before the cache is touched.
            using (var r = sql.Exec(query)) while (r.Read()) ret.Add(PopRec(r));
            if (addResultToCache)
            {
                foreach (var rec in ret)
                {
                    string cachekey = $"PK_{rec.AuditId}";
                    _cache.Set(cachekey, rec);
                }
            }
            return ret;
        }

		/// <summary>
		/// Ordinals 0 to 10 follow SelectFieldList exactly; reordering or adding a column there
		/// needs the same change here and in the private constructor.
		/// </summary>
		private static VehSiteHistAudit PopRec(IRtMySqlDataReader r)
        {
            return new VehSiteHistAudit(r.GetInt32(0), r.GetString(1), r.GetDateTime(2), r.GetInt32(3), r.GetString(4), r.GetString(5), r.GetDateTime(6), r.GetInt32(7), r.GetInt32(8), r.GetString(9), r.GetString(10));
        }

        /// <summary>
        /// Sends the items as multi-row INSERT statements, passing includePrimaryKey and
        /// insertOption to SqlAtt for every header and row; it returns without touching the
        /// database when items is null or empty.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<VehSiteHistAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();
            foreach (var rec in items)
            {
                // An empty builder means a new statement is starting, either the first one or one
                // just after a flush, so the header is written instead of the ", " separator.
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");

                sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

                // The check runs after a row is appended, so a statement can pass 1047552
                // characters by up to one row: at 1,047,500 characters, a separator and a
                // 100-character row bring it to 1,047,602, which is executed before the builder is
                // cleared.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            // Sends whatever the loop left over; this is skipped when the last row ended exactly
            // on a flush.
            if (sb.Length > 0)
                sql.ExecNon(sb);
        }

        /// <summary>
        /// Created when the type is initialized and shared by every caller in the process.
        /// </summary>
        static readonly Cache _cache = new Cache();
        class Cache : IAutoCache
        {
            public Cache()
            {
                // AutoCache supplies the expiry age at registration, and Get compares each entry's
                // Age against it.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
            readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
            /// <summary>
            /// Returns a copy taken under the lock, so callers can enumerate it while the
            /// dictionary changes; keys that Get has expired keep a null value and appear as null
            /// entries in the copy.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        List<ICacheRec> ret = new List<ICacheRec>(_items.Count);
                        foreach (var itm in _items.Values)
                        {
                            ret.Add(itm);
                        }
                        return ret;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName { get { return "veh_site_hist_audit"; } }
            /// <summary>
            /// Removes every key, including those whose values Get has already set to null on
            /// expiry.
            /// </summary>
            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }

            /// <summary>
            /// Counts keys, so entries that Get has already expired to null are included.
            /// </summary>
            public int Count()
            {
                return _items.Count();
            }
            /// <summary>
            /// Returns null in three cases: the key is absent, its value is already null, or the
            /// entry is at least MaxCacheAge old. With a five-minute MaxCacheAge, a record cached
            /// six minutes ago fails the age check, its value becomes null while the key stays, and
            /// null is returned, so Select goes back to the database and Set overwrites the key.
            /// </summary>
            public VehSiteHistAudit Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        return null;

                    var rec = _items[cacheKey];
                    if (rec == null)
                        return null;

                    if (rec.Age < MaxCacheAge)
                        return rec.Item;

                    _items[cacheKey] = null;
                    return null;
                }
            }
            public void Set(string cacheKey, VehSiteHistAudit rec)
            {
                // The CacheRec, and with it the Created time, is made before the lock is taken;
                // adding or replacing the entry under the lock restarts its age.
                CacheRec cacheRec = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, cacheRec);
                    else _items[cacheKey] = cacheRec;
                }
            }
            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }

        /// <summary>
        /// Pairs a cached object with its key and UTC creation time; Item is null when a miss was
        /// cached.
        /// </summary>
        class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public VehSiteHistAudit Item { get; private set; }
            public object ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }

            public TimeSpan Age
            {
                get
                {
                    // Both sides are in UTC, so changes to local time do not shift the age.
                    return DateTime.UtcNow - Created;
                }
            }

            public CacheRec(string cacheKey, VehSiteHistAudit rec)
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
        /// Backtick-quoted names; the fully qualified field names keep where text unambiguous when
        /// SelectList_WithJoin brings in other tables.
        /// </summary>
        public static string SqlTableName { get { return "`veh_site_hist_audit`"; } }
        public static class SqlFieldNames 
        {
            public static string AuditId { get { return "`veh_site_hist_audit`.`audit_id`"; } }
            public static string AuditDml { get { return "`veh_site_hist_audit`.`audit_dml`"; } }
            public static string AuditT { get { return "`veh_site_hist_audit`.`audit_t`"; } }
            public static string Id { get { return "`veh_site_hist_audit`.`id`"; } }
            public static string CompCode { get { return "`veh_site_hist_audit`.`comp_code`"; } }
            public static string VehCode { get { return "`veh_site_hist_audit`.`veh_code`"; } }
            public static string T { get { return "`veh_site_hist_audit`.`t`"; } }
            public static string VehRtid { get { return "`veh_site_hist_audit`.`veh_rtid`"; } }
            public static string SiteNo { get { return "`veh_site_hist_audit`.`site_no`"; } }
            public static string Provenance { get { return "`veh_site_hist_audit`.`provenance`"; } }
            public static string MysqlUser { get { return "`veh_site_hist_audit`.`mysql_user`"; } }
        }
        
 
        
        
    }
}
