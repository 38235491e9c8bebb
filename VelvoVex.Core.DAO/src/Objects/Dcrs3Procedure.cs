/*
 * Maps rows of the dcrs3_procedure table to Dcrs3Procedure objects and back, building SQL through
 * SqlAtt and running it on an ISql connection. Reads use SelectFieldList, or the same column list
 * plus caller-supplied join text, and PopRec turns each row into an object by column position, so
 * that list's order and PopRec's ordinals must stay in step. A single static Cache, registered
 * with AutoCache when the static field is initialized, holds records under keys of the form "PK_"
 * plus the id. Select fills the cache on demand and SelectList_Int fills it in bulk. Insert and
 * BulkInsert write new rows, and Insert copies the generated id back into the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("dcrs3_procedure")]
    public class Dcrs3Procedure : IDbCrud
    {
        /// <summary>
        /// Shared by every instance and thread. Select and SelectList_Int write to it, but Update
        /// and Insert do not, so a cached record can differ from its row until the entry ages out.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>
        /// Maps a cache key to a timestamped record. Items, Flush, Get and Set lock on the
        /// dictionary itself, and expiry is checked only when Get reads an entry.
        /// </summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // Copies the values into a new list under the lock, so callers can
                        // enumerate the result while other threads add or replace entries.
                        var itms = new List<ICacheRec>(_items.Count);
                        foreach (var i in _items.Values)
                        {
                            itms.Add(i);
                        }
                        return itms;
                    }
                }
            }

            /// <summary>
            /// Set once by the constructor from AutoCache.RegisterCache; Get compares each record's
            /// age against it.
            /// </summary>
            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName { get { return "dcrs3_procedure"; } }

            public void Flush()
            {
                // Drops every entry, so the next cached Select for any id queries the database.
                lock (_items) { _items.Clear(); }
            }

            public int Count()
            {
                return _items.Count();
            }

            public Dcrs3Procedure Get(string cacheKey)
            {
                lock (_items)
                {
                    // An unknown key and an expired slot both return null, which callers treat as
                    // a miss.
                    if (!_items.ContainsKey(cacheKey)) 
                        return null;
                    var rec = _items[cacheKey];
                    if (rec == null)
                        return null;
                    // The comparison is strictly less than: with a maximum age of 5 minutes, a
                    // record exactly 5 minutes old is already expired.
                    if (rec.Age < MaxCacheAge)
                        return rec.Item;
                    // The key is kept with a null value rather than removed, so the dictionary
                    // does not shrink until Flush; the next Set for the key replaces it.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, Dcrs3Procedure rec)
            {
                // Built before taking the lock. Its Created time is the moment of this call, so
                // any Set, even for an existing key, restarts the record's age.
                var cr = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    // New keys are added, and existing ones are overwritten, including slots that
                    // Get has nulled.
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, cr);
                        return;
                    }
                    _items[cacheKey] = cr;
                }
            }

            public override string ToString()
            {
                return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
            }

            public Cache()
            {
                // Registration hands this cache to AutoCache and also returns the maximum age that
                // Get enforces.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }
        }

        /// <summary>
        /// Pairs one cached record with its key and the UTC time the pair was made. The record may
        /// be null when Select found no row.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }

            public Dcrs3Procedure Item { get; private set; }
            public object ItemAsObject { get { return Item; } }

            public DateTime Created { get; private set; }

            /// <summary>
            /// Recomputed on every read from UTC now, so it keeps growing, and both times are in
            /// UTC.
            /// </summary>
            public TimeSpan Age
            {
                get
                {
                    return DateTime.UtcNow - Created;
                }
            }

            public CacheRec(string cacheKey, Dcrs3Procedure rec)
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

        #region Member Variables
        /// <summary>
        /// Assigned only by Insert, from the connection's last insert id, or by the row
        /// constructor; an object from the public constructor holds 0 until it is inserted.
        /// </summary>
        [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
        public Int32 Id { get; private set; }

        [SqlName("profile_id")]
        public Int32 ProfileId { get; set; }

        [SqlName("mem_code")]
        public Int32 MemCode { get; set; }

        [SqlName("comp_code")]
        public String CompCode { get; set; }

        [SqlName("site_no")]
        public Int32 SiteNo { get; set; }

        [SqlName("t_level_up")]
        public DateTime TLevelUp { get; set; }

        [SqlName("level_now")]
        public Decimal LevelNow { get; set; }

        [SqlName("level_audit_id")]
        public Int32? LevelAuditId { get; set; }

        [SqlName("inf_list")]
        public String InfList { get; set; }

        [SqlName("inf_audit_list")]
        public String InfAuditList { get; set; }

        [SqlName("ledger_list")]
        public String LedgerList { get; set; }

        [SqlName("orphan_proc")]
        public Boolean OrphanProc { get; set; }

        [SqlName("non_actionable")]
        public Boolean NonActionable { get; set; }

        [SqlName("level_change_id")]
        public Int32? LevelChangeId { get; set; }

        [SqlName("forced_proc_manual_inf_code")]
        public String ForcedProcManualInfCode { get; set; }

        [SqlName("forced_proc_manual_inf_rec_id")]
        public Int32? ForcedProcManualInfRecId { get; set; }

        [SqlName("forced_proc_manual_inf_audit_id")]
        public Int32? ForcedProcManualInfAuditId { get; set; }

        /// <summary>
        /// The attribute flags this column as read-only and as a created timestamp. It is filled
        /// only when a row is read, and keeps its default on objects from the public constructor.
        /// </summary>
        [SqlName("created", ReadOnly: true, CreatedTimeStamp: true)]
        public DateTime Created { get; set; }

        [SqlName("updated", ReadOnly: true, CreatedTimeStamp: true)]
        public DateTime Updated { get; set; }
        #endregion

        #region ToString
        /// <summary>
        /// Identifies the object by primary key alone, e.g. "[PK Id='42' ]".
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]", Id);
        }

        /// <summary>
        /// Lists every column except Created and Updated, and formats TLevelUp through MyDt.
        /// </summary>
        public override string ToString()
        {
            return string.Format(@"[Dcrs3Procedure Id='{0}' ProfileId='{1}' MemCode='{2}' CompCode='{3}' SiteNo='{4}' TLevelUp='{5}' LevelNow='{6}' LevelAuditId='{7}' InfList='{8}' InfAuditList='{9}' LedgerList='{10}' OrphanProc='{11}' NonActionable='{12}' LevelChangeId='{13}' ForcedProcManualInfCode='{14}' ForcedProcManualInfRecId='{15}' ForcedProcManualInfAuditId='{16}' ]", Id, ProfileId, MemCode, CompCode, SiteNo, TLevelUp.MyDt(), LevelNow, LevelAuditId, InfList, InfAuditList, LedgerList, OrphanProc, NonActionable, LevelChangeId, ForcedProcManualInfCode, ForcedProcManualInfRecId, ForcedProcManualInfAuditId);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Builds a record that is not yet stored: Id stays 0 and Created/Updated keep their
        /// defaults until Insert or a later read.
        /// </summary>
        public Dcrs3Procedure(Int32 profileId, Int32 memCode, String compCode, Int32 siteNo, DateTime tLevelUp, Decimal levelNow, Int32? levelAuditId, String infList, String infAuditList, String ledgerList, Boolean orphanProc, Boolean nonActionable, Int32? levelChangeId, String forcedProcManualInfCode, Int32? forcedProcManualInfRecId, Int32? forcedProcManualInfAuditId)
        {
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.TLevelUp = tLevelUp;
            this.LevelNow = levelNow;
            this.LevelAuditId = levelAuditId;
            this.InfList = infList;
            this.InfAuditList = infAuditList;
            this.LedgerList = ledgerList;
            this.OrphanProc = orphanProc;
            this.NonActionable = nonActionable;
            this.LevelChangeId = levelChangeId;
            this.ForcedProcManualInfCode = forcedProcManualInfCode;
            this.ForcedProcManualInfRecId = forcedProcManualInfRecId;
            this.ForcedProcManualInfAuditId = forcedProcManualInfAuditId;
        }

        /// <summary>
        /// Called by PopRec to rebuild a stored row, including the id and timestamps that callers
        /// of the public constructor cannot set.
        /// </summary>
        private Dcrs3Procedure(Int32 id, Int32 profileId, Int32 memCode, String compCode, Int32 siteNo, DateTime tLevelUp, Decimal levelNow, Int32? levelAuditId, String infList, String infAuditList, String ledgerList, Boolean orphanProc, Boolean nonActionable, Int32? levelChangeId, String forcedProcManualInfCode, Int32? forcedProcManualInfRecId, Int32? forcedProcManualInfAuditId, DateTime created, DateTime updated)
        {
            this.Id = id;
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.TLevelUp = tLevelUp;
            this.LevelNow = levelNow;
            this.LevelAuditId = levelAuditId;
            this.InfList = infList;
            this.InfAuditList = infAuditList;
            this.LedgerList = ledgerList;
            this.OrphanProc = orphanProc;
            this.NonActionable = nonActionable;
            this.LevelChangeId = levelChangeId;
            this.ForcedProcManualInfCode = forcedProcManualInfCode;
            this.ForcedProcManualInfRecId = forcedProcManualInfRecId;
            this.ForcedProcManualInfAuditId = forcedProcManualInfAuditId;
            this.Created = created;
            this.Updated = updated;
        }
        #endregion

        #region Update
        /// <summary>
        /// Writes the object's current values using the query SqlAtt builds from its attributes,
        /// and returns the SQL text that was run; the static cache is left as it was.
        /// </summary>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }
        #endregion

        #region Insert
        public string Insert(ISql sql)
        {
            // Same as the two-argument overload with no extra insert option.
            return Insert(sql, SqlAtt.EInsertOption.None);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            // Read after ExecNon so that it holds the id generated by this insert.
            this.Id = (Int32)sql.LastInsertID;
            return q;
        }
        #endregion

        #region Select
        /// <summary>
        /// With useCache, reads through the static cache under "PK_" plus the id, e.g. id 42 uses
        /// "PK_42". A miss or an expired entry recurses with useCache false and stores whatever
        /// comes back.
        /// </summary>
        public static Dcrs3Procedure Select(ISql sql, Int32 id, bool useCache = false)
        {
            if (useCache)
            {
                string key = "PK_" + id;
                var rec = _cache.Get(key);
                if (rec != null)
                    return rec;
                rec = Select(sql, id, false);
                // A null result is stored too. Get then returns null for it, so a later cached
                // Select for a missing id still queries the database.
                _cache.Set(key, rec);
                return rec;
            }
            // Without the cache, the escaped id selects at most one row. Only the first row read
            // is returned, and null when none matches.
            string query = SelectFieldList + " WHERE `dcrs3_procedure`.`id` = " + sql.Esc(id);
            using (var r = sql.Exec(query))
            {
                if (r.Read())
                    return PopRec(r);
            }
            return null;
        }

        /// <summary>
        /// The where text is appended verbatim after WHERE, so callers must escape any values they
        /// put in it; a null or empty value selects the whole table.
        /// </summary>
        public static List<Dcrs3Procedure> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Uses the same table-qualified column list as SelectFieldList, so PopRec still reads the
        /// procedure columns by position. The join text is placed right after JOIN and must supply
        /// the joined table and its ON condition.
        /// </summary>
        public static List<Dcrs3Procedure> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            string query = "SELECT `dcrs3_procedure`.`id`, `dcrs3_procedure`.`profile_id`, `dcrs3_procedure`.`mem_code`, `dcrs3_procedure`.`comp_code`, `dcrs3_procedure`.`site_no`, `dcrs3_procedure`.`t_level_up`, `dcrs3_procedure`.`level_now`, `dcrs3_procedure`.`level_audit_id`, `dcrs3_procedure`.`inf_list`, `dcrs3_procedure`.`inf_audit_list`, `dcrs3_procedure`.`ledger_list`, `dcrs3_procedure`.`orphan_proc`, `dcrs3_procedure`.`non_actionable`, `dcrs3_procedure`.`level_change_id`, `dcrs3_procedure`.`forced_proc_manual_inf_code`, `dcrs3_procedure`.`forced_proc_manual_inf_rec_id`, `dcrs3_procedure`.`forced_proc_manual_inf_audit_id`, `dcrs3_procedure`.`created`, `dcrs3_procedure`.`updated` FROM `dcrs3_procedure` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }
        #endregion

        #region Private .SelectList_Int() & .PopRec()
        /// <summary>
        /// Reads every row before touching the cache. With addResultToCache, each record is stored
        /// under "PK_" plus its id, replacing any older entry and restarting its age.
        /// </summary>
        private static List<Dcrs3Procedure> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var itms = new List<Dcrs3Procedure>();
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                    itms.Add(PopRec(reader));
            }
            if (addResultToCache)
            {
                foreach (var i in itms)
                {
                    string key = "PK_" + i.Id;
                    _cache.Set(key, i);
                }
            }
            return itms;
        }

        /// <summary>
        /// Column order here is the ordinal order PopRec reads, from 0 for id through 18 for
        /// updated; adding or moving a column means changing both.
        /// </summary>
        private const string SelectFieldList = @"SELECT `dcrs3_procedure`.`id`, `dcrs3_procedure`.`profile_id`, `dcrs3_procedure`.`mem_code`, `dcrs3_procedure`.`comp_code`, `dcrs3_procedure`.`site_no`, `dcrs3_procedure`.`t_level_up`, `dcrs3_procedure`.`level_now`, `dcrs3_procedure`.`level_audit_id`, `dcrs3_procedure`.`inf_list`, `dcrs3_procedure`.`inf_audit_list`, `dcrs3_procedure`.`ledger_list`, `dcrs3_procedure`.`orphan_proc`, `dcrs3_procedure`.`non_actionable`, `dcrs3_procedure`.`level_change_id`, `dcrs3_procedure`.`forced_proc_manual_inf_code`, `dcrs3_procedure`.`forced_proc_manual_inf_rec_id`, `dcrs3_procedure`.`forced_proc_manual_inf_audit_id`, `dcrs3_procedure`.`created`, `dcrs3_procedure`.`updated` FROM `dcrs3_procedure`";

        /// <summary>
        /// Columns 7, 13, 15 and 16 use the nullable int reader and column 14 the nullable string
        /// reader, matching the Int32? and nullable string fields; all other columns use the
        /// non-nullable readers.
        /// </summary>
        private static Dcrs3Procedure PopRec(IRtMySqlDataReader r)
        {
            return new Dcrs3Procedure(r.GetInt32(0), r.GetInt32(1), r.GetInt32(2), r.GetString(3), r.GetInt32(4), r.GetDateTime(5), r.GetDecimal(6), r.GetInt32N(7), r.GetString(8), r.GetString(9), r.GetString(10), r.GetBoolean(11), r.GetBoolean(12), r.GetInt32N(13), r.GetStringN(14), r.GetInt32N(15), r.GetInt32N(16), r.GetDateTime(17), r.GetDateTime(18));
        }
        #endregion

        #region BulkInsert
        /// <summary>
        /// Concatenates rows into multi-row INSERT statements, each starting with a header built
        /// from its first item. A batch runs once its text passes the size limit.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<Dcrs3Procedure> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Count() walks the sequence once here and the loop walks it again, so items must be
            // re-enumerable.
            if (items == null || items.Count() == 0)
                return;
            var sbf = new StringBuilder();
            foreach (var i in items)
            {
                if (sbf.Length == 0)
                {
                    sbf.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));
                }
                else
                {
                    sbf.Append(", ");
                }
                sbf.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));
                // The limit is checked after a row is appended, so a batch can exceed it by one
                // row. After the flush the length is 0, and the next item starts a fresh header.
                if (sbf.Length > 1047552)
                {
                    sql.ExecNon(sbf);
                    sbf.Length = 0;
                }
            }
            // Sends the last, partly filled batch; it is skipped when the previous flush emptied
            // the builder exactly at the end.
            if (sbf.Length > 0)
                sql.ExecNon(sbf);
        }
        #endregion

        #region SqlFieldNames
        /// <summary>
        /// Table-qualified, backtick-quoted column names for building where and join text, spelled
        /// the same as in SelectFieldList.
        /// </summary>
        public static class SqlFieldNames
        {

            public static string Id { get { return "`dcrs3_procedure`.`id`"; } }

            public static string ProfileId { get { return "`dcrs3_procedure`.`profile_id`"; } }

            public static string MemCode { get { return "`dcrs3_procedure`.`mem_code`"; } }

            public static string CompCode { get { return "`dcrs3_procedure`.`comp_code`"; } }

            public static string SiteNo { get { return "`dcrs3_procedure`.`site_no`"; } }

            public static string TLevelUp { get { return "`dcrs3_procedure`.`t_level_up`"; } }

            public static string LevelNow { get { return "`dcrs3_procedure`.`level_now`"; } }

            public static string LevelAuditId { get { return "`dcrs3_procedure`.`level_audit_id`"; } }

            public static string InfList { get { return "`dcrs3_procedure`.`inf_list`"; } }

            public static string InfAuditList { get { return "`dcrs3_procedure`.`inf_audit_list`"; } }

            public static string LedgerList { get { return "`dcrs3_procedure`.`ledger_list`"; } }

            public static string OrphanProc { get { return "`dcrs3_procedure`.`orphan_proc`"; } }

            public static string NonActionable { get { return "`dcrs3_procedure`.`non_actionable`"; } }

            public static string LevelChangeId { get { return "`dcrs3_procedure`.`level_change_id`"; } }

            public static string ForcedProcManualInfCode { get { return "`dcrs3_procedure`.`forced_proc_manual_inf_code`"; } }

            public static string ForcedProcManualInfRecId { get { return "`dcrs3_procedure`.`forced_proc_manual_inf_rec_id`"; } }

            public static string ForcedProcManualInfAuditId { get { return "`dcrs3_procedure`.`forced_proc_manual_inf_audit_id`"; } }

            public static string Created { get { return "`dcrs3_procedure`.`created`"; } }

            public static string Updated { get { return "`dcrs3_procedure`.`updated`"; } }
        }
        #endregion

        #region SQL Name
        /// <summary>
        /// Backtick-quoted table name, unlike the bare name in the SqlName attribute and in
        /// CacheTableName.
        /// </summary>
        public static string SqlTableName { get { return "`dcrs3_procedure`"; } }
        #endregion
    }
}
