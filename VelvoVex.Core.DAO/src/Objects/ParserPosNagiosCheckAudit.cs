/*
 * Maps rows of the parser_pos_nagios_check_audit table to objects and back, using SqlName
 * attributes that SqlAtt reads to build INSERT and UPDATE text. Reads go through a fixed column
 * list, then SelectList_Int or Select, then PopRec, which feeds each row to the private
 * constructor by column position. The two enum columns are stored as their Description strings
 * through the underscore-prefixed bridge properties. One static Cache instance, keyed "PK_" plus
 * the audit id, is shared by Select and SelectList_Int. Entries in it expire after the age that
 * AutoCache hands back at registration.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects;

[SqlName(
        "parser_pos_nagios_check_audit",
        false,
        true,
        false,
        false,
        false
)]
public class ParserPosNagiosCheckAudit: IDbCrud
{
    /// <summary>
    /// Column order here is the contract with PopRec, which reads by ordinal 0 to 12. Adding,
    /// removing or reordering a column means changing PopRec in step, and also the copy of this
    /// list in SelectList_WithJoin.
    /// </summary>
    private const string SelectFieldList = "SELECT " +
                                           "`parser_pos_nagios_check_audit`.`audit_id`, " +
                                           "`parser_pos_nagios_check_audit`.`audit_t`, " +
                                           "`parser_pos_nagios_check_audit`.`audit_dml`, " +
                                           "`parser_pos_nagios_check_audit`.`parser_pos_id`, " +
                                           "`parser_pos_nagios_check_audit`.`end_last_parse_value`, " +
                                           "`parser_pos_nagios_check_audit`.`nagios_check`, " +
                                           "`parser_pos_nagios_check_audit`.`nagios_daemon_name`, " +
                                           "`parser_pos_nagios_check_audit`.`nagios_check_interval_minutes`, " +
                                           "`parser_pos_nagios_check_audit`.`nagios_last_check`, " +
                                           "`parser_pos_nagios_check_audit`.`nagios_fire_at_night`, " +
                                           "`parser_pos_nagios_check_audit`.`nagios_fail_count`, " +
                                           "`parser_pos_nagios_check_audit`.`nagios_fail_count_max`, " +
                                           "`parser_pos_nagios_check_audit`.`nagios_state` " +
                                           "FROM `parser_pos_nagios_check_audit`";

    [SqlName("audit_id", true, true, false, false, true)]
    public int AuditId { get; private set; }
    [SqlName("audit_t", ReadOnly: true)]
    public DateTime AuditT { get; set; }
    [SqlName("audit_dml")]
    public string _auditDml
    {
        get => (AuditDml.GetEnumDescription());
        set => AuditDml = (EAuditDml) EnumExtension.Parse(typeof(EAuditDml), value);
    }
        
    /// <summary>
    /// Typed value that the audit_dml bridge reads and writes; it has no SqlName attribute of its
    /// own.
    /// </summary>
    public EAuditDml AuditDml { get; set; }
    [SqlName("parser_pos_id")]
    public int ParserPosId { get; set; }
    [SqlName("end_last_parse_value")]
    public long? EndLastParseValue { get; set; }
    [SqlName("nagios_check")]
    public bool NagiosCheck { get; set; }
    [SqlName("nagios_daemon_name")]
    public string? NagiosDaemonName { get; set; }
    [SqlName("nagios_check_interval_minutes")]
    public int? NagiosCheckIntervalMinutes { get; set; }
    [SqlName("nagios_last_check")]
    public DateTime? NagiosLastCheck { get; set; }
    [SqlName("nagios_fire_at_night")]
    public bool NagiosFireAtNight { get; set; }
    [SqlName("nagios_fail_count")]
    public int NagiosFailCount { get; set; }
    [SqlName("nagios_fail_count_max")]
    public int NagiosFailCountMax { get; set; }
    [SqlName("nagios_state")]
    public string _nagiosState
    {
        get => (NagiosState.GetEnumDescription());
        set => NagiosState = (ENagiosState) EnumExtension.Parse(typeof(ENagiosState), value);
    }
        
    public ENagiosState NagiosState { get; set; }

    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
        // With AuditId 7 this yields "[PK AuditId='7' ]".
        return $"[PK AuditId='{AuditId}' ]";
    }

    [DebuggerStepThrough]
    public override string ToString()
    {
        // Lists every column except AuditT. The nullable NagiosLastCheck is formatted through
        // MyDt.
        return $"[ParserPosNagiosCheckAudit AuditId='{AuditId}' AuditDml='{AuditDml}' ParserPosId='{ParserPosId}' EndLastParseValue='{EndLastParseValue}' NagiosCheck='{NagiosCheck}' NagiosDaemonName='{NagiosDaemonName}' NagiosCheckIntervalMinutes='{NagiosCheckIntervalMinutes}' NagiosLastCheck='{NagiosLastCheck.MyDt()}' NagiosFireAtNight='{NagiosFireAtNight}' NagiosFailCount='{NagiosFailCount}' NagiosFailCountMax='{NagiosFailCountMax}' NagiosState='{NagiosState}' ]";
    }

    /// <summary>
    /// Builds a new record to be inserted. AuditId and AuditT are not taken here, so they stay at
    /// their defaults.
    /// </summary>
    [DebuggerStepThrough]
    public ParserPosNagiosCheckAudit(
            EAuditDml auditDml,
            int parserPosId,
            long? endLastParseValue,
            bool nagiosCheck,
            string nagiosDaemonName,
            int? nagiosCheckIntervalMinutes,
            DateTime? nagiosLastCheck,
            bool nagiosFireAtNight,
            int nagiosFailCount,
            int nagiosFailCountMax,
            ENagiosState nagiosState
    )
    {
        AuditDml = auditDml;
        ParserPosId = parserPosId;
        EndLastParseValue = endLastParseValue;
        NagiosCheck = nagiosCheck;
        NagiosDaemonName = nagiosDaemonName;
        NagiosCheckIntervalMinutes = nagiosCheckIntervalMinutes;
        NagiosLastCheck = nagiosLastCheck;
        NagiosFireAtNight = nagiosFireAtNight;
        NagiosFailCount = nagiosFailCount;
        NagiosFailCountMax = nagiosFailCountMax;
        NagiosState = nagiosState;
    }

    /// <summary>
    /// Used only by PopRec for rows read from the table. The enum columns arrive as raw strings and
    /// pass through the bridge setters, so any text the enum parse rejects fails here.
    /// </summary>
    [DebuggerStepThrough]
    private ParserPosNagiosCheckAudit(
            int auditId,
            DateTime auditT,
            string auditDml,
            int parserPosId,
            long? endLastParseValue,
            bool nagiosCheck,
            string? nagiosDaemonName,
            int? nagiosCheckIntervalMinutes,
            DateTime? nagiosLastCheck,
            bool nagiosFireAtNight,
            int nagiosFailCount,
            int nagiosFailCountMax,
            string nagiosState
    )
    {
        AuditId = auditId;
        AuditT = auditT;
        _auditDml = auditDml;
        ParserPosId = parserPosId;
        EndLastParseValue = endLastParseValue;
        NagiosCheck = nagiosCheck;
        NagiosDaemonName = nagiosDaemonName;
        NagiosCheckIntervalMinutes = nagiosCheckIntervalMinutes;
        NagiosLastCheck = nagiosLastCheck;
        NagiosFireAtNight = nagiosFireAtNight;
        NagiosFailCount = nagiosFailCount;
        NagiosFailCountMax = nagiosFailCountMax;
        _nagiosState = nagiosState;
    }

    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
        // SqlAtt builds the statement from the attributed properties. The text is run at once and
        // then returned to the caller.
        string ret = (SqlAtt.GetUpdateQuery(this));
            
        sql.ExecNon(ret);
        return ret;
    }
        
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
        // Shortcut that uses the plain Insert option.
        return Insert(sql, SqlAtt.EInsertOption.Insert);
    }

    [DebuggerStepThrough]
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
        string ret = (SqlAtt.GetInsertQuery(this, false, insertOption));
            
        sql.ExecNon(ret);
            
        // Copies the connection's last generated id into AuditId, so the object can be used as a
        // key right after the insert. The value is narrowed from LastInsertID to int.
        AuditId = (int)sql.LastInsertID;
            
        return (ret);
    }
        
    [DebuggerStepThrough]
    public static ParserPosNagiosCheckAudit? Select(
            ISql sql,
            int auditId,
            bool useCache = false
    )
    {
        // On a cache hit no query is run. On a miss the method calls itself with useCache false,
        // then stores whatever came back.
        if (useCache)
        {
            string cacheKey = ($"PK_{auditId}");
                
            ParserPosNagiosCheckAudit? rec = _cache.Get(cacheKey);
            if(rec != null)
                return (rec);
                
            rec = Select(sql, auditId, false);
            // A missing row is stored with a null Item. Get returns that null, and the caller
            // cannot tell it from a miss, so the next call queries again and overwrites the entry.
            _cache.Set(cacheKey, rec);
                
            return (rec);
        }
            
        // The id goes through sql.Esc before it is placed in the WHERE clause.
        string query = SelectFieldList  
                       + $" WHERE `parser_pos_nagios_check_audit`.`audit_id` = {sql.Esc(auditId)}"
                ;
            
        using IRtMySqlDataReader r = sql.Exec(query);
            
        // Only the first row is used. No row gives null.
        if (r.Read())
            return (PopRec(r));
            
        return (null);
    }

    [DebuggerStepThrough]
    public static List<ParserPosNagiosCheckAudit> SelectList(
            ISql sql,
            string? where = null,
            bool addResultToCache = false
    )
    {
        string query = SelectFieldList;
            
        // The where text is appended as given, after " WHERE ", so callers pass finished SQL, for
        // example SqlFieldNames.ParserPosId + " = 5". Null or empty returns every row.
        if(!string.IsNullOrEmpty(where))
            query += $" WHERE {where}";

        return (SelectList_Int(sql, query, addResultToCache));
    }

    [DebuggerStepThrough]
    public static
            List<ParserPosNagiosCheckAudit> 
            SelectList_WithJoin(
                ISql sql,
                string join,
                string? where = null,
                bool addResultToCache = false
    )
    {
        // Same columns in the same order as SelectFieldList, so PopRec can read the joined rows.
        // The join text comes right after "JOIN" and must hold the other table and its ON clause.
        string query = 
                        "SELECT " +
                        "`parser_pos_nagios_check_audit`.`audit_id`, " +
                        "`parser_pos_nagios_check_audit`.`audit_t`, " +
                        "`parser_pos_nagios_check_audit`.`audit_dml`, " +
                        "`parser_pos_nagios_check_audit`.`parser_pos_id`, " +
                        "`parser_pos_nagios_check_audit`.`end_last_parse_value`, " +
                        "`parser_pos_nagios_check_audit`.`nagios_check`, " +
                        "`parser_pos_nagios_check_audit`.`nagios_daemon_name`, " +
                        "`parser_pos_nagios_check_audit`.`nagios_check_interval_minutes`, " +
                        "`parser_pos_nagios_check_audit`.`nagios_last_check`, " +
                        "`parser_pos_nagios_check_audit`.`nagios_fire_at_night`, " +
                        "`parser_pos_nagios_check_audit`.`nagios_fail_count`, " +
                        "`parser_pos_nagios_check_audit`.`nagios_fail_count_max`, " +
                        "`parser_pos_nagios_check_audit`.`nagios_state` " +
                        $"FROM `parser_pos_nagios_check_audit` JOIN {join}";
        if(!string.IsNullOrEmpty(where))
            query += $" WHERE {where}";
        return (SelectList_Int(sql, query, addResultToCache));
    }

    private static List<ParserPosNagiosCheckAudit> SelectList_Int(ISql sql, string query, bool addResultToCache)
    {
        // Returns an empty list rather than null when nothing matches.
        List<ParserPosNagiosCheckAudit> ret = new List<ParserPosNagiosCheckAudit>();

        // The reader is disposed before any cache work starts.
        using (IRtMySqlDataReader r = sql.Exec(query))
        {
            while (r.Read())
            {
                ret.Add(PopRec(r));
            }
        }
            
        if (addResultToCache)
        {
            foreach (ParserPosNagiosCheckAudit t in ret)
            {
                // Uses the same key format as Select, so rows loaded here serve later cached
                // Select calls.
                string cacheKey = $"PK_{t.AuditId}";
                _cache.Set(cacheKey, t);
            }
        }           
        return(ret);
    }

    private static ParserPosNagiosCheckAudit PopRec(IRtMySqlDataReader r)
    {
        // Ordinals follow SelectFieldList. The N-suffixed getters are used for the nullable
        // columns: end_last_parse_value, nagios_daemon_name, nagios_check_interval_minutes and
        // nagios_last_check.
        return(new ParserPosNagiosCheckAudit(
                r.GetInt32(0),
                r.GetDateTime(1),
                r.GetString(2),
                r.GetInt32(3),
                r.GetInt64N(4),
                r.GetBoolean(5),
                r.GetStringN(6),
                r.GetInt32N(7),
                r.GetDateTimeN(8),
                r.GetBoolean(9),
                r.GetInt32(10),
                r.GetInt32(11),
                r.GetString(12)
        ));
    }

    [DebuggerStepThrough]
    public static void BulkInsert(
            ISql           sql,
            IEnumerable <ParserPosNagiosCheckAudit> items,
            bool           includePrimaryKey        = false,
            SqlAtt.EInsertOption insertOption            = SqlAtt.EInsertOption.Insert
    )
    {
        // Null or empty input runs no statement. Count() walks the sequence once here, and the
        // loop below walks it again.
        if (items == null || items.Count() == 0)
            return;

        StringBuilder sb = new StringBuilder();

        foreach (ParserPosNagiosCheckAudit item in items)
        {
            // An empty builder means a new statement, so it takes a header from the current item.
            // Every later row is joined with ", " into one multi-row INSERT.
            if (sb.Length == 0)
                sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
            else
                sb.Append(", ");

            sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

            // Once the text passes 1024 * 1023 = 1,047,552 characters the statement is sent.
            // Clearing the builder makes the next item open a fresh header, so a large batch is
            // split into several complete INSERTs.
            if (sb.Length > (1024 * 1023))
            {
                sql.ExecNon(sb);
                sb.Length = 0;
            }
        }

        // Sends the remaining partial statement, if any.
        if (sb.Length > 0)
            sql.ExecNon(sb);
    }

    /// <summary>
    /// Table name with backticks, ready to place in SQL text.
    /// </summary>
    public static string SqlTableName          => ("`parser_pos_nagios_check_audit`");

    /// <summary>
    /// Description values are the strings written to and read from audit_dml.
    /// </summary>
    public enum EAuditDml
    {
        [Description("insert")]
        insert,
        [Description("update")]
        update,
        [Description("delete")]
        delete,
    }

    /// <summary>
    /// Description values are the strings stored in nagios_state.
    /// </summary>
    public enum ENagiosState
    {
        [Description("unused")]
        unused,
        [Description("ok")]
        ok,
        [Description("warning")]
        warning,
        [Description("critical")]
        critical,
    }
        

    /// <summary>
    /// Fully qualified, backtick-quoted column names for building where and join text passed to
    /// SelectList and SelectList_WithJoin.
    /// </summary>
    public static class SqlFieldNames
    {
        public static string AuditId                    => "`parser_pos_nagios_check_audit`.`audit_id`";
        public static string AuditT                     => "`parser_pos_nagios_check_audit`.`audit_t`";
        public static string AuditDml                   => "`parser_pos_nagios_check_audit`.`audit_dml`";
        public static string ParserPosId                => "`parser_pos_nagios_check_audit`.`parser_pos_id`";
        public static string EndLastParseValue          => "`parser_pos_nagios_check_audit`.`end_last_parse_value`";
        public static string NagiosCheck                => "`parser_pos_nagios_check_audit`.`nagios_check`";
        public static string NagiosDaemonName           => "`parser_pos_nagios_check_audit`.`nagios_daemon_name`";
        public static string NagiosCheckIntervalMinutes => "`parser_pos_nagios_check_audit`.`nagios_check_interval_minutes`";
        public static string NagiosLastCheck            => "`parser_pos_nagios_check_audit`.`nagios_last_check`";
        public static string NagiosFireAtNight          => "`parser_pos_nagios_check_audit`.`nagios_fire_at_night`";
        public static string NagiosFailCount            => "`parser_pos_nagios_check_audit`.`nagios_fail_count`";
        public static string NagiosFailCountMax         => "`parser_pos_nagios_check_audit`.`nagios_fail_count_max`";
        public static string NagiosState                => "`parser_pos_nagios_check_audit`.`nagios_state`";
    }

	
    /// <summary>
    /// One cache shared by every caller of this class. Its construction registers it with
    /// AutoCache.
    /// </summary>
    private static readonly Cache _cache = new Cache();
        
    /// <summary>
    /// Pairs a cached record with its key and the UTC time it was stored. Age is measured from that
    /// time against the cache's MaxCacheAge.
    /// </summary>
    private class CacheRec : ICacheRec
    {
        public string              CacheKey                { get; private set; }
        public ParserPosNagiosCheckAudit Item                    { get; private set; }
        public object              ItemAsObject            => Item;
        public DateTime            Created                 { get; private set; }
        public TimeSpan            Age                     => (DateTime.UtcNow - Created);

        public CacheRec(string cacheKey, ParserPosNagiosCheckAudit rec)
        {
            CacheKey = cacheKey;
            Item = rec;
            Created = DateTime.UtcNow;
        }

        public override string ToString()
        {
            return($"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']");
        }
    }

    /// <summary>
    /// Dictionary-backed store keyed by "PK_" plus the audit id. Get, Set, Flush and Items lock on
    /// the dictionary itself.
    /// </summary>
    private class Cache : IAutoCache
    {
        public TimeSpan                            MaxCacheAge   { get; set; }
        private readonly Dictionary<string, CacheRec> _items        = new Dictionary<string, CacheRec>();

        /// <summary>
        /// Returns a new list copied under the lock, so callers walk a snapshot and not the live
        /// dictionary.
        /// </summary>
        public IEnumerable<ICacheRec>              Items         {
            get
            {
                lock (_items)
                {
                    List<ICacheRec> ret = new List<ICacheRec>(_items.Count);
                    foreach (var rec in _items.Values)
                    {
                        ret.Add(rec);
                    }
                    return(ret);
                }
            }
        }
        public string                              CacheTableName => "parser_pos_nagios_check_audit";

        public Cache()
        {
            // The expiry age comes from AutoCache's registration result, not from this class.
            MaxCacheAge = AutoCache.RegisterCache(this);
        }

        public void                                Flush()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }

        public int                                 Count()
        {
            return (_items.Count());
        }

        /// <summary>
        /// Returns the record only while it is younger than MaxCacheAge. An absent key, a null slot
        /// or an expired entry all give null.
        /// </summary>
        public ParserPosNagiosCheckAudit?               Get(string cacheKey)
        {
            lock (  _items)
            {
                if (!_items.ContainsKey(cacheKey))
                    return (null);

                var rec = _items[cacheKey];
        
                if (rec == null)
                    return (null);
                if (rec.Age < MaxCacheAge)
                    return rec.Item;

                // An expired entry is overwritten with null, not removed. The key stays counted by
                // Count and Items until Set replaces it or Flush clears it.
                _items[cacheKey] = null;

                return (null);
            }
        }

        public void                                Set(string cacheKey, ParserPosNagiosCheckAudit rec)
        {
            // The timestamp is taken before the lock, so a stored record's age starts when Set is
            // called.
            var cacheRec = new CacheRec(cacheKey, rec);
            lock (_items)
            { 
                if (!_items.ContainsKey(cacheKey))
                {
                    _items.Add(cacheKey, cacheRec);
                    return;
                }
                // An existing key, including one nulled by expiry, gets the new record and a fresh
                // Created time.
                _items[cacheKey] = cacheRec;
            }
        }

        public override string ToString()
        {
            return($"[Cache tableName='{CacheTableName}' items='{_items.Count}']");
        }
    }
}
