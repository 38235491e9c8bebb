/*
 * Maps rows of the im_delete_orphen_shard_data table to objects that hold, for one operation,
 * host, database and year, the current delete stage, progress text, free space, queue size, wait
 * reason and a start and complete time for each stage. SqlAtt reads the SqlName attributes to
 * build insert and update statements, while reads use a fixed column list whose order PopRec
 * depends on. A static cache keyed "PK_{id}" can be filled by Select with useCache or by the list
 * selects with addResultToCache, and its entries expire after the age AutoCache assigns. The two
 * enum fields reach the database as their Description text through string shadow properties.
 */
#region Organise Usings
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
#endregion Organise Usings

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
///     Tracks the stages of deleting orphaned data from a shard database for a given year.
/// </summary>
[SqlName("im_delete_orphen_shard_data", false, true, false, false, false)]
public class ImDeleteOrphenShardData : IDbCrud
{
    /// <summary>
    /// One cache shared by every instance and every caller of this type, so anything cached by one
    /// select is visible to all later Select calls with useCache.
    /// </summary>
    private static readonly Cache _cache = new();

    /// <summary>
    /// Column order here is the ordinal contract for PopRec: index 0 is id and index 20 is updated,
    /// so adding, removing or moving a column means changing PopRec and the copy in
    /// SelectList_WithJoin as well.
    /// </summary>
    private const string SelectFieldList =
        "SELECT `im_delete_orphen_shard_data`.`id`, `im_delete_orphen_shard_data`.`operation_id`, `im_delete_orphen_shard_data`.`db_host`, `im_delete_orphen_shard_data`.`db_name`, `im_delete_orphen_shard_data`.`delete_year`, `im_delete_orphen_shard_data`.`delete_stage`, `im_delete_orphen_shard_data`.`progress`, `im_delete_orphen_shard_data`.`inodb_free_space`, `im_delete_orphen_shard_data`.`t_rr_start`, `im_delete_orphen_shard_data`.`t_rr_complete`, `im_delete_orphen_shard_data`.`t_pd_start`, `im_delete_orphen_shard_data`.`t_pd_complete`, `im_delete_orphen_shard_data`.`t_mem_start`, `im_delete_orphen_shard_data`.`t_mem_complete`, `im_delete_orphen_shard_data`.`t_veh_start`, `im_delete_orphen_shard_data`.`t_veh_complete`, `im_delete_orphen_shard_data`.`t_complete`, `im_delete_orphen_shard_data`.`normal_queue_size`, `im_delete_orphen_shard_data`.`waiting`, `im_delete_orphen_shard_data`.`created`, `im_delete_orphen_shard_data`.`updated` FROM `im_delete_orphen_shard_data`";

    /// <summary>
    /// Only set from a loaded row or from LastInsertID after Insert; a newly constructed object
    /// keeps 0 until inserted.
    /// </summary>
    [SqlName("id", true, true, false, false, true)]
    public long Id { get; private set; }

    [SqlName("operation_id", false, true, false, false, false)]
    public int OperationId { get; set; }

    [SqlName("db_host", false, true, false, false, false)]
    public string DbHost { get; set; }

    [SqlName("db_name", false, true, false, false, false)]
    public string DbName { get; set; }

    [SqlName("delete_year", false, true, false, false, false)]
    public int DeleteYear { get; set; }

    /// <summary>
    /// String view of DeleteStage that carries the SqlName attribute, so the column holds the
    /// enum's Description text, for example mem is stored as "mem", rather than its number.
    /// </summary>
    [SqlName("delete_stage", false, true, false, false, false)]
    public string _deleteStage
    {
        get { return DeleteStage.GetEnumDescription(); }
        // Parses the column text back into the enum through EnumExtension.Parse; the private load
        // constructor assigns through this setter.
        set { DeleteStage = (EDeleteStage) EnumExtension.Parse(typeof(EDeleteStage), value); }
    }

    /// <summary>
    /// Has no SqlName attribute; it is stored only through _deleteStage.
    /// </summary>
    public EDeleteStage DeleteStage { get; set; }

    [SqlName("progress", false, true, false, false, false)]
    public string Progress { get; set; }

    [SqlName("inodb_free_space", false, true, false, false, false)]
    public long? InodbFreeSpace { get; set; }

    [SqlName("t_rr_start", false, true, false, false, false)]
    public DateTime? TRrStart { get; set; }

    [SqlName("t_rr_complete", false, true, false, false, false)]
    public DateTime? TRrComplete { get; set; }

    [SqlName("t_pd_start", false, true, false, false, false)]
    public DateTime? TPdStart { get; set; }

    [SqlName("t_pd_complete", false, true, false, false, false)]
    public DateTime? TPdComplete { get; set; }

    [SqlName("t_mem_start", false, true, false, false, false)]
    public DateTime? TMemStart { get; set; }

    [SqlName("t_mem_complete", false, true, false, false, false)]
    public DateTime? TMemComplete { get; set; }

    [SqlName("t_veh_start", false, true, false, false, false)]
    public DateTime? TVehStart { get; set; }

    [SqlName("t_veh_complete", false, true, false, false, false)]
    public DateTime? TVehComplete { get; set; }

    [SqlName("t_complete", false, true, false, false, false)]
    public DateTime? TComplete { get; set; }

    [SqlName("normal_queue_size", false, true, false, false, false)]
    public int NormalQueueSize { get; set; }

    /// <summary>
    /// Same shadow pattern as _deleteStage: Waiting is stored and loaded as its Description text,
    /// for example queue becomes "queue".
    /// </summary>
    [SqlName("waiting", false, true, false, false, false)]
    public string _waiting
    {
        get { return Waiting.GetEnumDescription(); }
        set { Waiting = (EWaiting) EnumExtension.Parse(typeof(EWaiting), value); }
    }

    public EWaiting Waiting { get; set; }

    /// <summary>
    ///     Audit rec created
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created { get; set; }

    /// <summary>
    ///     Audit rec updated
    /// </summary>
    [SqlName("updated", false, true, false, true, false)]
    public DateTime Updated { get; set; }

    #region DB functions

    /// <summary>
    ///     Escaped sql field names of the table.
    /// </summary>
    public static class SqlFieldNames
    {
        /// <summary>
        /// Fully qualified, backtick-escaped names, usable in where and join text passed to
        /// SelectList and SelectList_WithJoin without ambiguity when other tables are joined.
        /// </summary>
        public static string Id => "`im_delete_orphen_shard_data`.`id`";

        public static string OperationId => "`im_delete_orphen_shard_data`.`operation_id`";

        public static string DbHost => "`im_delete_orphen_shard_data`.`db_host`";

        public static string DbName => "`im_delete_orphen_shard_data`.`db_name`";

        public static string DeleteYear => "`im_delete_orphen_shard_data`.`delete_year`";

        public static string DeleteStage => "`im_delete_orphen_shard_data`.`delete_stage`";

        public static string Progress => "`im_delete_orphen_shard_data`.`progress`";

        public static string InodbFreeSpace => "`im_delete_orphen_shard_data`.`inodb_free_space`";

        public static string TRrStart => "`im_delete_orphen_shard_data`.`t_rr_start`";

        public static string TRrComplete => "`im_delete_orphen_shard_data`.`t_rr_complete`";

        public static string TPdStart => "`im_delete_orphen_shard_data`.`t_pd_start`";

        public static string TPdComplete => "`im_delete_orphen_shard_data`.`t_pd_complete`";

        public static string TMemStart => "`im_delete_orphen_shard_data`.`t_mem_start`";

        public static string TMemComplete => "`im_delete_orphen_shard_data`.`t_mem_complete`";

        public static string TVehStart => "`im_delete_orphen_shard_data`.`t_veh_start`";

        public static string TVehComplete => "`im_delete_orphen_shard_data`.`t_veh_complete`";

        public static string TComplete => "`im_delete_orphen_shard_data`.`t_complete`";

        public static string NormalQueueSize => "`im_delete_orphen_shard_data`.`normal_queue_size`";

        public static string Waiting => "`im_delete_orphen_shard_data`.`waiting`";

        public static string Created => "`im_delete_orphen_shard_data`.`created`";

        public static string Updated => "`im_delete_orphen_shard_data`.`updated`";
    }

    /// <summary>
    /// Produces only the key part, for example Id 42 gives "[PK Id='42' ]".
    /// </summary>
    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
        return $"[PK Id='{Id}' ]";
    }


    /// <summary>
    /// Lists every field except Created and Updated; nullable timestamps go through MyDt for
    /// formatting.
    /// </summary>
    [DebuggerStepThrough]
    public override string ToString()
    {
        return
            $"[ImDeleteOrphenShardData Id='{Id}' OperationId='{OperationId}' DbHost='{DbHost}' DbName='{DbName}' DeleteYear='{DeleteYear}' DeleteStage='{DeleteStage}' Progress='{Progress}' InodbFreeSpace='{InodbFreeSpace}' TRrStart='{TRrStart.MyDt()}' TRrComplete='{TRrComplete.MyDt()}' TPdStart='{TPdStart.MyDt()}' TPdComplete='{TPdComplete.MyDt()}' TMemStart='{TMemStart.MyDt()}' TMemComplete='{TMemComplete.MyDt()}' TVehStart='{TVehStart.MyDt()}' TVehComplete='{TVehComplete.MyDt()}' TComplete='{TComplete.MyDt()}' NormalQueueSize='{NormalQueueSize}' Waiting='{Waiting}' ]";
    }

    /// <summary>
    /// Builds a record that has not been saved yet: Id stays 0 and Created and Updated keep default
    /// values until the row is inserted or reloaded.
    /// </summary>
    [DebuggerStepThrough]
    public ImDeleteOrphenShardData(
        int operationId,
        string dbHost,
        string dbName,
        int deleteYear,
        EDeleteStage deleteStage,
        string progress,
        long? inodbFreeSpace,
        DateTime? tRrStart,
        DateTime? tRrComplete,
        DateTime? tPdStart,
        DateTime? tPdComplete,
        DateTime? tMemStart,
        DateTime? tMemComplete,
        DateTime? tVehStart,
        DateTime? tVehComplete,
        DateTime? tComplete,
        int normalQueueSize,
        EWaiting waiting)
    {
        OperationId = operationId;
        DbHost = dbHost;
        DbName = dbName;
        DeleteYear = deleteYear;
        DeleteStage = deleteStage;
        Progress = progress;
        InodbFreeSpace = inodbFreeSpace;
        TRrStart = tRrStart;
        TRrComplete = tRrComplete;
        TPdStart = tPdStart;
        TPdComplete = tPdComplete;
        TMemStart = tMemStart;
        TMemComplete = tMemComplete;
        TVehStart = tVehStart;
        TVehComplete = tVehComplete;
        TComplete = tComplete;
        NormalQueueSize = normalQueueSize;
        Waiting = waiting;
    }

    /// <summary>
    /// Load constructor used only by PopRec; stage and waiting arrive as stored text and are
    /// converted by the shadow property setters.
    /// </summary>
    [DebuggerStepThrough]
    ImDeleteOrphenShardData(long id,
        int operationId,
        string dbHost,
        string dbName,
        int deleteYear,
        string deleteStage,
        string progress,
        long? inodbFreeSpace,
        DateTime? tRrStart,
        DateTime? tRrComplete,
        DateTime? tPdStart,
        DateTime? tPdComplete,
        DateTime? tMemStart,
        DateTime? tMemComplete,
        DateTime? tVehStart,
        DateTime? tVehComplete,
        DateTime? tComplete,
        int normalQueueSize,
        string waiting,
        DateTime created,
        DateTime updated)
    {
        Id = id;
        OperationId = operationId;
        DbHost = dbHost;
        DbName = dbName;
        DeleteYear = deleteYear;
        _deleteStage = deleteStage;
        Progress = progress;
        InodbFreeSpace = inodbFreeSpace;
        TRrStart = tRrStart;
        TRrComplete = tRrComplete;
        TPdStart = tPdStart;
        TPdComplete = tPdComplete;
        TMemStart = tMemStart;
        TMemComplete = tMemComplete;
        TVehStart = tVehStart;
        TVehComplete = tVehComplete;
        TComplete = tComplete;
        NormalQueueSize = normalQueueSize;
        _waiting = waiting;
        Created = created;
        Updated = updated;
    }

    /// <returns>The sql used to perform the update</returns>
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
        // The statement is generated from the attributed properties, and the SQL text is returned
        // so callers can log it.
        var q = SqlAtt.GetUpdateQuery(this);

        sql.ExecNon(q);

        return q;
    }


    /// <returns>The sql used to perform the insert</returns>
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
        // Delegates with no insert option.
        return Insert(sql, SqlAtt.EInsertOption.None);
    }


    /// <summary>
    ///     Inserts a row into ImDeleteOrphenShardData, optionally with the primary key, setting Id.Id to the newly
    ///     inserted RRecord in th DB
    /// </summary>
    /// <returns>The sql used to perform the insert</returns>
    [DebuggerStepThrough]
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
        // The false argument is passed in the same position as includePrimaryKey in the BulkInsert
        // calls to GetInsertHeader and GetInsertRow.
        var q = SqlAtt.GetInsertQuery(this, false, insertOption);

        sql.ExecNon(q);

        // Reads the generated key back from the same ISql right after the insert, so Id matches
        // the new row.
        Id = sql.LastInsertID;

        return q;
    }

    /// <summary>
    ///     Selects a rec from the DB. Can cache results is using cache
    /// </summary>
    [DebuggerStepThrough]
    public static ImDeleteOrphenShardData Select(ISql sql, long id, bool useCache = false)
    {
        string cacheKey;
        ImDeleteOrphenShardData rec;

        // With useCache, a miss falls through to the uncached branch by calling Select again
        // without the flag, then stores the result; a null result is stored as well, and Get hands
        // back null for it, so the next call queries again.
        if (useCache)
        {
            // Same key format that SelectList_Int uses, so rows cached by a list select are found
            // here.
            cacheKey = $"PK_{id}";
            rec = _cache.Get(cacheKey);

            if (rec != null) return rec;

            rec = Select(sql, id);
            _cache.Set(cacheKey, rec);

            return rec;
        }

        // The id goes through sql.Esc before it is joined into the statement text.
        var s = SelectFieldList + " WHERE " + SqlFieldNames.Id + " = " + sql.Esc(id);

        using (var r = sql.Exec(s))
        {
            // Only the first row is read; as the id is matched, at most one is expected.
            if (r.Read())
                return PopRec(r);
        }

        // No matching row gives null, not an exception.
        return null;
    }


    [DebuggerStepThrough]
    public static List<ImDeleteOrphenShardData> SelectList(ISql sql, string where = null, bool addResultToCache = false)
    {
        var q = SelectFieldList;

        // The where text is added unchanged after WHERE, so it must be complete SQL; SqlFieldNames
        // supplies qualified column names for it. A null or empty where selects the whole table.
        if (!string.IsNullOrEmpty(where))
            q += " WHERE " + where;

        return SelectList_Int(sql, q, addResultToCache);
    }


    [DebuggerStepThrough]
    public static List<ImDeleteOrphenShardData> SelectList_WithJoin(ISql sql, string join, string where = null,
        bool addResultToCache = false)
    {
        // Repeats SelectFieldList followed by JOIN, so the first 21 columns keep the same ordinals
        // PopRec expects; join must hold the joined table and its ON clause.
        var q =
            "SELECT `im_delete_orphen_shard_data`.`id`, `im_delete_orphen_shard_data`.`operation_id`, `im_delete_orphen_shard_data`.`db_host`, `im_delete_orphen_shard_data`.`db_name`, `im_delete_orphen_shard_data`.`delete_year`, `im_delete_orphen_shard_data`.`delete_stage`, `im_delete_orphen_shard_data`.`progress`, `im_delete_orphen_shard_data`.`inodb_free_space`, `im_delete_orphen_shard_data`.`t_rr_start`, `im_delete_orphen_shard_data`.`t_rr_complete`, `im_delete_orphen_shard_data`.`t_pd_start`, `im_delete_orphen_shard_data`.`t_pd_complete`, `im_delete_orphen_shard_data`.`t_mem_start`, `im_delete_orphen_shard_data`.`t_mem_complete`, `im_delete_orphen_shard_data`.`t_veh_start`, `im_delete_orphen_shard_data`.`t_veh_complete`, `im_delete_orphen_shard_data`.`t_complete`, `im_delete_orphen_shard_data`.`normal_queue_size`, `im_delete_orphen_shard_data`.`waiting`, `im_delete_orphen_shard_data`.`created`, `im_delete_orphen_shard_data`.`updated` FROM `im_delete_orphen_shard_data` JOIN " +
            join;

        if (!string.IsNullOrEmpty(where))
            q += " WHERE " + where;

        return SelectList_Int(sql, q, addResultToCache);
    }

    /// <summary>
    /// Shared by both list selects: it reads every row into a list and closes the reader before it
    /// touches the cache, so the reader stays open only while rows are read.
    /// </summary>
    private static List<ImDeleteOrphenShardData> SelectList_Int(ISql sql, string query, bool addResultToCache)
    {
        var list = new List<ImDeleteOrphenShardData>();

        using (var r = sql.Exec(query))
        {
            while (r.Read())
                list.Add(PopRec(r));
        }

        // Each row is cached under "PK_{Id}", and an existing entry is replaced, which resets its
        // age.
        if (addResultToCache)
            foreach (var rec in list)
            {
                var cacheKey = $"PK_{rec.Id}";
                _cache.Set(cacheKey, rec);
            }

        return list;
    }

    static ImDeleteOrphenShardData PopRec(IRtMySqlDataReader r)
    {
        // Typed getters must match the column types; the getters ending in N are used for the
        // nullable columns (inodb_free_space and the nine t_ timestamps), while the two text
        // columns for stage and waiting go through the load constructor.
        return new ImDeleteOrphenShardData(r.GetInt64(0), r.GetInt32(1), r.GetString(2), r.GetString(3), r.GetInt32(4),
            r.GetString(5), r.GetString(6), r.GetInt64N(7), r.GetDateTimeN(8), r.GetDateTimeN(9), r.GetDateTimeN(10),
            r.GetDateTimeN(11), r.GetDateTimeN(12), r.GetDateTimeN(13), r.GetDateTimeN(14), r.GetDateTimeN(15),
            r.GetDateTimeN(16), r.GetInt32(17), r.GetString(18), r.GetDateTime(19), r.GetDateTime(20));
    }

    [DebuggerStepThrough]
    public static void BulkInsert(ISql sql, IEnumerable<ImDeleteOrphenShardData> items, bool includePrimaryKey = false,
        SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
    {
        // Null or empty input sends no statement at all.
        if ((items == null) || (items.Count() == 0)) return;

        var q = new StringBuilder();

        foreach (var i in items)
        {
            // The first row of each batch starts with the INSERT header; every later row is joined
            // on with a comma, giving one multi-row INSERT.
            if (q.Length == 0)
                q.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));
            else
                q.Append(", ");

            q.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));

            // The size check runs after a row is appended, so a batch is sent once it passes 1024
            // characters below SqlAtt.maxPacketSize; the margin keeps it within the server's
            // packet limit.
            if (q.Length > (SqlAtt.maxPacketSize - 1024)) // don't exceed max_allowed
            {
                sql.ExecNon(q);
                // Clearing the builder makes the next item write a new header, starting a fresh
                // statement.
                q.Length = 0;
            }
        }

        // Sends the rows left after the last full batch.
        if (q.Length > 0)
            sql.ExecNon(q);
    }

    /// <summary>
    ///     Sql table name with escapes. E.g. SELECT * FROM `im_delete_orphen_shard_data`.
    /// </summary>
    public static string SqlTableName => "`im_delete_orphen_shard_data`";

    #endregion DB functions


    /// <summary>
    /// The Description strings are what the delete_stage column stores, so renaming one changes the
    /// stored text that rows must match. Stages rr, pd, mem and veh each have a matching start and
    /// complete timestamp column.
    /// </summary>
    public enum EDeleteStage
    {
        [Description("pending")] pending = 0,
        [Description("rr")] rr = 1,
        [Description("pd")] pd = 2,
        [Description("mem")] mem = 3,
        [Description("veh")] veh = 4,
        [Description("complete")] complete = 5
    }

    /// <summary>
    /// Stored in the waiting column as its Description text, as with EDeleteStage.
    /// </summary>
    public enum EWaiting
    {
        [Description("running")] running = 0,
        [Description("replication")] replication = 1,
        [Description("queue")] queue = 2
    }

    /// <summary>
    ///     Holds a static list of result recs.
    /// </summary>
    class Cache : IAutoCache
    {
        /// <summary>
        /// Maps a cache key to its entry; a value can be null after Get finds an expired entry and
        /// clears it. All access except Count is under a lock on this dictionary.
        /// </summary>
        private readonly Dictionary<string, CacheRec> _items = new();

        public Cache()
        {
            // Registering with AutoCache returns the maximum age used by Get for this table.
            MaxCacheAge = AutoCache.RegisterCache(this);
        }

        public IEnumerable<ICacheRec> Items
        {
            get
            {
                lock (_items)
                {
                    // Returns a copy taken under the lock, so callers can walk it while other
                    // threads change the dictionary.
                    var l = new List<ICacheRec>(_items.Count);

                    foreach (var i in _items.Values) l.Add(i);

                    return l;
                }
            }
        }

        /// <summary>
        /// Entries whose Age reaches this value are treated as missing by Get.
        /// </summary>
        public TimeSpan MaxCacheAge { get; set; }

        public string CacheTableName => "im_delete_orphen_shard_data";

        /// <summary>
        ///     Should be called by a timer to flush out the memory cache
        /// </summary>

        public void Flush()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }

        /// <summary>
        ///     How many recs in the cahce ?
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            return _items.Count();
        }

        /// <summary>
        ///     Returns the cached rec for this key, or null if it is missing or too old.
        /// </summary>

        public ImDeleteOrphenShardData Get(string cacheKey)
        {
            lock (_items)
            {
                // Three outcomes: unknown key, a key whose entry was cleared, or a live entry.
                if (!_items.ContainsKey(cacheKey))
                    return null;

                var r = _items[cacheKey];

                if (r == null)
                    return null; // key exists but hasn't been populated

                // For example, with a maximum age of five minutes, an entry added four minutes ago
                // is returned, and one added six minutes ago is not.
                if (r.Age < MaxCacheAge)
                    return r.Item;

                // The key is kept but its entry set to null, releasing the record while a later
                // Set can refill the slot.
                _items[cacheKey] = null; // Flush out large recordset

                return null;
            }
        }


        /// <summary>
        ///     Adds a result rec to cache, replaces it if already exists, resetting age.
        /// </summary>
        public void Set(string cacheKey, ImDeleteOrphenShardData rec)
        {
            // Built outside the lock, so its Created time is taken before the lock is acquired.
            var cacheRec = new CacheRec(cacheKey, rec);

            lock (_items)
            {
                if (!_items.ContainsKey(cacheKey))
                {
                    _items.Add(cacheKey, cacheRec);
                    return;
                }

                // Replacing the whole entry gives it a new Created time, so its age restarts from
                // zero.
                _items[cacheKey] = cacheRec;
            }
        }

        public override string ToString()
        {
            return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
        }
    }

    /// <summary>
    ///     Caches the result of a rec, with the time it was added
    /// </summary>
    class CacheRec : ICacheRec
    {
        public CacheRec(string cacheKey, ImDeleteOrphenShardData rec)
        {
            CacheKey = cacheKey;
            Item = rec;
            // UTC time is used so Age does not change with local clock shifts.
            Created = DateTime.UtcNow;
        }

        public string CacheKey { get; private set; }
        public ImDeleteOrphenShardData Item { get; private set; }

        public object ItemAsObject => Item;

        public DateTime Created { get; private set; }

        /// <summary>
        /// Worked out on every read, so a cached entry grows older without any timer touching it.
        /// </summary>
        public TimeSpan Age => DateTime.UtcNow - Created;

        public override string ToString()
        {
            return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
        }
    }
}
