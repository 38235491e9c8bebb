/*
 * Maps rows of the tg_postbox_acl table to objects and back, each row addressed by its pair of
 * company codes (CompCodeFrom, CompCodeTo) and carrying a database-assigned Id that Insert reads
 * back. Select, SelectList and SelectList_WithJoin build SQL text, run it through an ISql, and
 * turn each reader row into an object through PopRec, which reads columns by position in the order
 * of the select list. A static cache, shared by every caller of the type, stores objects under
 * "PK_{from}_{to}" keys. Select fills that cache on a miss when asked to, and the list selects can
 * fill it from their results. Update, Insert and BulkInsert get their SQL from SqlAtt, which works
 * from the SqlNameAttribute marks on the class and its properties.
 */
namespace VelvoVex.Core.DAO.Objects {
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.MySqlConnector;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;

    [SqlNameAttribute("tg_postbox_acl", false, true, false, false, false)]
    public class TgPostboxAcl : IDbCrud {

        #region AutoCache
        /// <summary>
        /// One cache instance serves the whole type across threads; Get, Set, Flush and Items take
        /// a lock on the dictionary while they touch it.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        private class Cache : IAutoCache {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            /// <summary>
            /// MaxCacheAge comes from the value AutoCache.RegisterCache returns, so the age limit
            /// is fixed when this static field is first initialized.
            /// </summary>
            public Cache() {
                //register this cache in the AutoCache
                this.MaxCacheAge = AutoCache.RegisterCache(this);
            }
            /// <summary>
            /// Copies the records into a new list while the lock is held, so the caller can
            /// enumerate the copy while Set or Flush run.
            /// </summary>
            public IEnumerable<ICacheRec> Items {
                get {
                    lock(_items) {
                        List<ICacheRec> list = new List<ICacheRec>(_items.Count);
                        foreach(CacheRec item in _items.Values) {
                            list.Add(item);
                        }
                        return list;
                    }
                }
            }
            public TimeSpan MaxCacheAge { get; set; }
            /// <summary>
            /// Strips the backquotes from SqlTableName, giving tg_postbox_acl.
            /// </summary>
            public string CacheTableName { get { return TgPostboxAcl.SqlTableName.Trim('`'); } } //required by IAutoCache
            public void Flush() {
                lock(_items) {
                    _items.Clear();
                }
            }
            public int Count() {
                return _items.Count();
            }

            /// <summary>
            /// Returns null for an unknown key, for a slot already emptied, or for a record whose
            /// age has reached MaxCacheAge. An expired slot is set to null but not removed, so the
            /// key stays until Set overwrites it or Flush clears it. Example: MaxCacheAge of 10
            /// minutes and a record made 12 minutes ago gives null, and the slot becomes null.
            /// </summary>
            public TgPostboxAcl Get(string cacheKey) {
                lock(_items) {
                    if(!_items.ContainsKey(cacheKey)) { return null; }
                    CacheRec rec = _items[cacheKey];
                    if(rec == null) { return null; }
                    if(rec.Age < MaxCacheAge) { return rec.Item; }
                    //remove expired rec
                    _items[cacheKey] = null;
                    return null;
                }
            }

            /// <summary>
            /// The record is stamped with the time of this call, and replacing an entry restarts
            /// its age. A null item can be stored, which is what Select does when no row matches;
            /// Get then returns null and the caller queries the database again.
            /// </summary>
            public void Set(string cacheKey, TgPostboxAcl rec) {
                CacheRec wtr = new CacheRec(cacheKey, rec);
                lock(_items) {
                    if(!_items.ContainsKey(cacheKey)) {
                        _items.Add(cacheKey, wtr);
                    } else {
                        _items[cacheKey] = wtr;
                    }
                }
            }
            public override string ToString() {
                return string.Format("[Cache tableName='{0}' items='{1}']",
                    CacheTableName,
                    _items.Count
                );
            }
        }//end CacheClass (nested class within TgPostboxAcl)
        /// <summary>
        /// Holds one cached object with its UTC creation time; Age is recomputed from
        /// DateTime.UtcNow on each read.
        /// </summary>
        private class CacheRec : ICacheRec {
            public string CacheKey { get; private set; }
            public TgPostboxAcl Item { get; private set; }
            public object ItemAsObject { get { return this.Item; } } //required by ICacheRec
            public DateTime Created { get; private set; }
            public TimeSpan Age { get { return DateTime.UtcNow - this.Created; } } //required by ICacheRec

            public CacheRec(string cacheKey, TgPostboxAcl rec) {
                this.CacheKey = cacheKey;
                this.Item = rec;
                this.Created = DateTime.UtcNow;
            }
            public override string ToString() {
                return string.Format("[CacheItem created='{0}' key='{1}']",
                    this.Created.MyDt(),
                    this.CacheKey);
            }
        }//end class CacheRec (nested class within TgPostboxAcl)
        #endregion AutoCache

        /// <summary>
        /// Stays 0 on a new object until Insert copies LastInsertID into it; PopRec reads it from
        /// column 0.
        /// </summary>
        [SqlNameAttribute("id", false, true, false, false, true)]
        public int Id { get; set; }
        /// <summary>
        /// Together with CompCodeTo this pair is what Select filters on and what cache keys are
        /// built from; the private setters let only the constructors change them.
        /// </summary>
        [SqlNameAttribute("comp_code_from", true, true, false, false, false)]
        public string CompCodeFrom { get; private set; }
        [SqlNameAttribute("comp_code_to", true, true, false, false, false)]
        public string CompCodeTo { get; private set; }
        [SqlNameAttribute("tally", false, true, false, false, false)]
        public int Tally { get; set; }
        [SqlNameAttribute("created", false, true, false, true, false)]
        public DateTime Created { get; set; }
        [SqlNameAttribute("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }
        [SqlNameAttribute("agree_date", false, true, false, false, false)]
        public DateTime? AgreeDate { get; set; }
        [SqlNameAttribute("supplier_contact", false, true, false, false, false)]
        public string SupplierContact { get; set; }
        [SqlNameAttribute("tachomaster_contact", false, true, false, false, false)]
        public string TachomasterContact { get; set; }
        [SqlNameAttribute("is_live", false, true, false, false, false)]
        public bool? IsLive { get; set; }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey() {
            return string.Format("[PK  CompCodeFrom='{0}' CompCodeTo='{1}' ]",
                CompCodeFrom,
                CompCodeTo);
        }

        [DebuggerStepThrough]
        public override string ToString() {
            return string.Format("[TgPostboxAcl Id='{0}' CompCodeFrom='{1}' CompCodeTo='{2}' Tally='{3}' AgreeDate='{4}' SupplierContact='{5}' TachomasterContact='{6}' IsLive='{7}' ]",
                this.Id,
                this.CompCodeFrom,
                this.CompCodeTo,
                this.Tally,
                this.AgreeDate.MyDate(),
                this.SupplierContact,
                this.TachomasterContact,
                this.IsLive);
        }

        /// <summary>
        /// Builds an object for a new row: Id, Created and Updated keep their defaults here.
        /// </summary>
        [DebuggerStepThrough]
        public TgPostboxAcl(
            string compCodeFrom,
            string compCodeTo,
            int tally,
            DateTime? agreeDate,
            string supplierContact,
            string tachomasterContact,
            bool? isLive) {
            this.CompCodeFrom = compCodeFrom;
            this.CompCodeTo = compCodeTo;
            this.Tally = tally;
            this.AgreeDate = agreeDate;
            this.SupplierContact = supplierContact;
            this.TachomasterContact = tachomasterContact;
            this.IsLive = isLive;
        }

        /// <summary>
        /// Used only by PopRec to rebuild a stored row, including Id, Created and Updated.
        /// </summary>
        [DebuggerStepThrough]
        private TgPostboxAcl(
            int id,
            string compCodeFrom,
            string compCodeTo,
            int tally,
            DateTime created,
            DateTime updated,
            DateTime? agreeDate,
            string supplierContact,
            string tachomasterContact,
            bool? isLive) {
            this.Id = id;
            this.CompCodeFrom = compCodeFrom;
            this.CompCodeTo = compCodeTo;
            this.Tally = tally;
            this.Created = created;
            this.Updated = updated;
            this.AgreeDate = agreeDate;
            this.SupplierContact = supplierContact;
            this.TachomasterContact = tachomasterContact;
            this.IsLive = isLive;
        }

        /// <returns>The Executed Query.</returns>
        [DebuggerStepThrough]
        public string Update(ISql sql) {
            // SqlAtt builds the statement from this object's attributed properties; the executed
            // text is returned to the caller.
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// The non-specified Inserted fields will be auto generated by the database.
        /// </summary>
        /// <returns>The Executed Query.</returns>
        [DebuggerStepThrough]
        public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.Normal); }
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            // LastInsertID is read from the same ISql straight after the insert, then cast to int;
            // another insert on that ISql in between would change it.
            this.Id = (int)sql.LastInsertID;
            return q;
        }

        [DebuggerStepThrough]
        public static TgPostboxAcl Select(ISql sql, string compCodeFrom, string compCodeTo, bool useCache = false) {
            // A hit returns the same object held in the cache, so changes to it are seen by later
            // cached lookups. A miss calls this method with useCache false and stores whatever
            // comes back, null included.
            if(useCache) {
                string cacheKey = string.Format("PK_{0}_{1}", compCodeFrom, compCodeTo);
                TgPostboxAcl item = _cache.Get(cacheKey);
                if(item != null) { return item; }
                item = Select(sql, compCodeFrom, compCodeTo, false);
                _cache.Set(cacheKey, item);
                return item;
            }
            // Both codes pass through sql.Esc before being joined into the text; the column order
            // must stay the one PopRec reads.
            string q = "SELECT `tg_postbox_acl`.`id`, `tg_postbox_acl`.`comp_code_from`, `tg_postbox_acl`.`comp_code_to`, `tg_postbox_acl`.`tally`, `tg_postbox_acl`.`created`, `tg_postbox_acl`.`updated`, `tg_postbox_acl`.`agree_date`, `tg_postbox_acl`.`supplier_contact`, `tg_postbox_acl`.`tachomaster_contact`, `tg_postbox_acl`.`is_live` FROM `tg_postbox_acl` WHERE `tg_postbox_acl`.`comp_code_from` = " + sql.Esc(compCodeFrom) + " AND `tg_postbox_acl`.`comp_code_to` = " + sql.Esc(compCodeTo);
            using(IRtMySqlDataReader r = sql.Exec(q)) {
                // Only the first matching row is turned into an object; any others are left
                // unread.
                if(r.Read()) {
                    return PopRec(r);
                } else {
                    return null;
                }
            }
        }//end-method: TgPostboxAcl Select (sql, compCodeFrom, compCodeTo, useCache)

        /// <summary>
        /// Column order shared with PopRec and with the two inline queries in Select and
        /// SelectList_WithJoin.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_postbox_acl`.`id`, `tg_postbox_acl`.`comp_code_from`, `tg_postbox_acl`.`comp_code_to`, `tg_postbox_acl`.`tally`, `tg_postbox_acl`.`created`, `tg_postbox_acl`.`updated`, `tg_postbox_acl`.`agree_date`, `tg_postbox_acl`.`supplier_contact`, `tg_postbox_acl`.`tachomaster_contact`, `tg_postbox_acl`.`is_live` FROM `tg_postbox_acl`";
        [DebuggerStepThrough]
        public static List<TgPostboxAcl> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
            string q = SelectFieldList;
            // The where text is appended as given, so any values in it must already be escaped;
            // SqlFieldNames supplies qualified column names for it.
            if(!string.IsNullOrEmpty(where)) { q += " WHERE " + where; }
            return SelectList_Int(sql, q, addResultToCache);
        }

        [DebuggerStepThrough]
        public static List<TgPostboxAcl> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
            // The join text follows "JOIN " unchanged and must name the joined table and its
            // condition; only tg_postbox_acl columns are selected.
            string q = "SELECT `tg_postbox_acl`.`id`, `tg_postbox_acl`.`comp_code_from`, `tg_postbox_acl`.`comp_code_to`, `tg_postbox_acl`.`tally`, `tg_postbox_acl`.`created`, `tg_postbox_acl`.`updated`, `tg_postbox_acl`.`agree_date`, `tg_postbox_acl`.`supplier_contact`, `tg_postbox_acl`.`tachomaster_contact`, `tg_postbox_acl`.`is_live` FROM `tg_postbox_acl` JOIN " + join;
            if(!string.IsNullOrEmpty(where)) { q += " WHERE " + where; }
            return SelectList_Int(sql, q, addResultToCache);
        }

        private static List<TgPostboxAcl> SelectList_Int(ISql sql, string query, bool addResultToCache) {
            List<TgPostboxAcl> results = new List<TgPostboxAcl>();
            using(IRtMySqlDataReader r = sql.Exec(query)) {
                while(r.Read()) {
                    results.Add(PopRec(r));
                }//next record
            }//end using
            // Caching happens after the reader is disposed; rows sharing a key overwrite each
            // other, so the last one read stays cached.
            if(addResultToCache) {
                foreach(TgPostboxAcl rec in results) {
                    string cacheKey = string.Format("PK_{0}_{1}", rec.CompCodeFrom, rec.CompCodeTo);
                    _cache.Set(cacheKey, rec);
                }
            }
            return results;
        }

        /// <summary>
        /// Reads columns 0 to 9 by index, using the nullable readers for agree_date, both contacts
        /// and is_live; reordering the select list breaks this mapping.
        /// </summary>
        private static TgPostboxAcl PopRec(IRtMySqlDataReader r) {
            return new TgPostboxAcl(
                        r.GetInt32(0),
                        r.GetString(1),
                        r.GetString(2),
                        r.GetInt32(3),
                        r.GetDateTime(4),
                        r.GetDateTime(5),
                        r.GetDateTimeN(6),
                        r.GetStringN(7),
                        r.GetStringN(8),
                        r.GetBooleanN(9));
        }

        /// <summary>
        /// Sends multi-row INSERT statements: the first item in each batch supplies the header, and
        /// later rows are joined with ", ".
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TgPostboxAcl> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal) {
            // Count() walks items once before the loop walks it again; a null or empty sequence
            // sends nothing.
            if(items == null || items.Count() == 0) { return; }
            StringBuilder q = new StringBuilder();
            foreach(TgPostboxAcl item in items) {
                if(q.Length == 0) {
                    q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                } else {
                    q.Append(", ");
                }
                q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                //if query string is longer than 1 MB flush it out.
                if(q.Length > 1024 * 1022) {
                    sql.ExecNon(q);
                    q.Length = 0;
                }
            }
            // Sends the last, partly filled batch.
            if(q.Length > 0) {
                sql.ExecNon(q);
            }
        }

        /// <summary>The (quoted) name of the table this class belongs to.</summary>
        public static string SqlTableName { get { return "`tg_postbox_acl`"; } }

        /// <summary>The (quoted) table-qualified name of each field.</summary>
        public static class SqlFieldNames {
            /// <summary>
            /// These names match the SqlNameAttribute columns above and can be used in the where
            /// and join texts given to the list selects.
            /// </summary>
            public static string Id { get { return "`tg_postbox_acl`.`id`"; } }
            public static string CompCodeFrom { get { return "`tg_postbox_acl`.`comp_code_from`"; } }
            public static string CompCodeTo { get { return "`tg_postbox_acl`.`comp_code_to`"; } }
            public static string Tally { get { return "`tg_postbox_acl`.`tally`"; } }
            public static string Created { get { return "`tg_postbox_acl`.`created`"; } }
            public static string Updated { get { return "`tg_postbox_acl`.`updated`"; } }
            public static string AgreeDate { get { return "`tg_postbox_acl`.`agree_date`"; } }
            public static string SupplierContact { get { return "`tg_postbox_acl`.`supplier_contact`"; } }
            public static string TachomasterContact { get { return "`tg_postbox_acl`.`tachomaster_contact`"; } }
            public static string IsLive { get { return "`tg_postbox_acl`.`is_live`"; } }
        }
    }
}
