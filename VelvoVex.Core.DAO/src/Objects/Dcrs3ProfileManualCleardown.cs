using Newtonsoft.Json;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
  /// <summary>
  /// Maps the table row by row. The table name appears again in SelectFieldList, the join query,
  /// the cache table name, SqlTableName and SqlFieldNames.
  /// </summary>
  [SqlName("dcrs3_profile_manual_cleardown")]
  public class Dcrs3ProfileManualCleardown : IDbCrud 
  {
		#region Database fields
		/// <summary>
		/// <para xml:lang="en-gb">Property 'Id' (mapped to database field 'id')</para>
		/// <para xml:lang="en-gb">Database type 'int' (Primary key)</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
    public int Id { get; private set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'ProfileId' (mapped to database field 'profile_id')</para>
		/// <para xml:lang="en-gb">Database type 'mediumint'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("profile_id")]
    public int ProfileId { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'CompCode' (mapped to database field 'comp_code')</para>
		/// <para xml:lang="en-gb">Database type 'choice_company'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("comp_code")]
    public string CompCode { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'StartDate' (mapped to database field 'start_date')</para>
		/// <para xml:lang="en-gb">Database type 'date'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("start_date")]
    public DateTime StartDate { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'Reason' (mapped to database field 'reason')</para>
		/// <para xml:lang="en-gb">Database type 'varchar'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("reason")]
    public string Reason { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'ProgramUser' (mapped to database field 'program_user')</para>
		/// <para xml:lang="en-gb">Database type 'varchar'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("program_user")]
    public string ProgramUser { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'CleardownType' (mapped to database field 'cleardown_type')</para>
		/// <para xml:lang="en-gb">Database type 'enum'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("cleardown_type")]
        public string _cleardownType
        {
            get
            {
                return this.CleardownType.GetEnumDescription();
            }
            set
            {
                // Writes store GetEnumDescription and reads parse the stored text back, so a value
                // only round-trips if its description matches the database enum value.
                this.CleardownType = (Objects.ECleardownType)EnumExtension.Parse(typeof(Objects.ECleardownType), value);
            }
        }
        /// <summary>
        /// The database value is read and written through _cleardownType, which converts between
        /// the enum and its stored text.
        /// </summary>
        public ECleardownType CleardownType { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'Success' (mapped to database field 'success')</para>
		/// <para xml:lang="en-gb">Database type 'enum'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("success")]
        public string _success
        {
            get
            {
                return this.Success.GetEnumDescription();
            }
            set
            {
                this.Success = (Objects.ESuccess)EnumExtension.Parse(typeof(Objects.ESuccess), value);
            }
        }
        public ESuccess Success { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'Platform' (mapped to database field 'platform')</para>
		/// <para xml:lang="en-gb">Database type 'enum'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("platform")]
        public string _platform
        {
            get
            {
                return this.Platform.GetEnumDescription();
            }
            set
            {
                this.Platform = (Objects.EPlatform)EnumExtension.Parse(typeof(Objects.EPlatform), value);
            }
        }
        public EPlatform Platform { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'LogText' (mapped to database field 'log_text')</para>
		/// <para xml:lang="en-gb">Database type 'mediumtext'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("log_text")]
    public string LogText { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'Progress' (mapped to database field 'progress')</para>
		/// <para xml:lang="en-gb">Database type 'char'</para>
		/// <para xml:lang="en-gb">Database nullable 'YES'</para>
		/// </summary>
    [SqlName("progress")]
    public string Progress { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'TStart' (mapped to database field 't_start')</para>
		/// <para xml:lang="en-gb">Database type 'datetime'</para>
		/// <para xml:lang="en-gb">Database nullable 'YES'</para>
		/// </summary>
    [SqlName("t_start")]
    public DateTime? TStart { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'TEnd' (mapped to database field 't_end')</para>
		/// <para xml:lang="en-gb">Database type 'datetime'</para>
		/// <para xml:lang="en-gb">Database nullable 'YES'</para>
		/// </summary>
    [SqlName("t_end")]
    public DateTime? TEnd { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'LogType' (mapped to database field 'log_type')</para>
		/// <para xml:lang="en-gb">Database type 'enum'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("log_type")]
        public string _logType
        {
            get
            {
                return this.LogType.GetEnumDescription();
            }
            set
            {
                this.LogType = (Objects.ELogType)EnumExtension.Parse(typeof(Objects.ELogType), value);
            }
        }
        public ELogType LogType { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'WhereExpression' (mapped to database field 'where_expression')</para>
		/// <para xml:lang="en-gb">Database type 'varchar'</para>
		/// <para xml:lang="en-gb">Database nullable 'YES'</para>
		/// </summary>
    [SqlName("where_expression")]
    public string WhereExpression { get; set; }

		/// <summary>
		/// <para xml:lang="en-gb">Property 'Created' (mapped to database field 'created')</para>
		/// <para xml:lang="en-gb">Database type 'timestamp'</para>
		/// <para xml:lang="en-gb">Database nullable 'NO'</para>
		/// </summary>
    [SqlName("created", CreatedTimeStamp: true)]
    public DateTime Created { get; set; }
		#endregion Database fields

		#region SQL functions
		public string ToString_PrimaryKey()
    {
      return $"[PK Id='{this.Id}' ]";
    }

    public override string ToString()
    {
      // Created is not included.
      return $"[Dcrs3ProfileManualCleardown Id='{this.Id}' ProfileId='{this.ProfileId}' CompCode='{this.CompCode}' StartDate='{this.StartDate.MyDate()}' Reason='{this.Reason}' ProgramUser='{this.ProgramUser}' CleardownType='{this.CleardownType}' Success='{this.Success}' Platform='{this.Platform}' LogText='{this.LogText}' Progress='{this.Progress}' TStart='{this.TStart.MyDt()}' TEnd='{this.TEnd.MyDt()}' LogType='{this.LogType}' WhereExpression='{this.WhereExpression}' ]";
    }

    /// <summary>
    /// Used for new rows. Id stays 0 until Insert assigns the generated key, and Created is filled
    /// by the database server.
    /// </summary>
    public Dcrs3ProfileManualCleardown(int profileId, string compCode, DateTime startDate, string reason, string programUser, ECleardownType cleardownType, ESuccess success, EPlatform platform, string logText, string progress, DateTime? tStart, DateTime? tEnd, ELogType logType, string whereExpression)
    {
      this.ProfileId = profileId;
      this.CompCode = compCode;
      this.StartDate = startDate;
      this.Reason = reason;
      this.ProgramUser = programUser;
      this.CleardownType = cleardownType;
      this.Success = success;
      this.Platform = platform;
      this.LogText = logText;
      this.Progress = progress;
      this.TStart = tStart;
      this.TEnd = tEnd;
      this.LogType = logType;
      this.WhereExpression = whereExpression;
    }

		/// <summary>
		/// Used only when reading rows. The enum columns arrive as their stored text and go through
		/// the string setters, which parse them into the enum properties. Id and Created are set
		/// only here and never by the public constructor.
		/// </summary>
		private Dcrs3ProfileManualCleardown(int id, int profileId, string compCode, DateTime startDate, string reason, string programUser, string cleardownType, string success, string platform, string logText, string progress, DateTime? tStart, DateTime? tEnd, string logType, string whereExpression, DateTime created)
    {
      this.Id = id;
      this.ProfileId = profileId;
      this.CompCode = compCode;
      this.StartDate = startDate;
      this.Reason = reason;
      this.ProgramUser = programUser;
      this._cleardownType = cleardownType;
      this._success = success;
      this._platform = platform;
      this.LogText = logText;
      this.Progress = progress;
      this.TStart = tStart;
      this.TEnd = tEnd;
      this._logType = logType;
      this.WhereExpression = whereExpression;
      this.Created = created;
    }

    /// <summary>
    /// The statement is built from the current property values and keyed by Id. The query text that
    /// was executed is returned.
    /// </summary>
    public string Update(ISql sql)
    {
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }

    public string Insert(ISql sql)
    {
			// Defaults to a plain INSERT.
			return this.Insert(sql, SqlAtt.EInsertOption.Insert);
    }

    /// <summary>
    /// After execution of this function, the primary key of the item 'row' will be updated with the new primary key value
    /// </summary>
    /// <param name="sql">The sql connection to the database</param>
    /// <param name="insertOption">Add option to generate normal INSERT, INSERT IGNORE or INSERT ON DUPLICATE KEY UPDATE statement</param>
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
      // Passing false leaves the key out of the column list, so the database generates it.
      string query = SqlAtt.GetInsertQuery(this, false, insertOption);
      sql.ExecNon(query);
      // This must run straight after ExecNon on the same connection, so the generated key belongs
      // to this statement. The value is cast down to int to fit Id.
      Id = (int) sql.LastInsertID;
      return query;
    }
    public static Dcrs3ProfileManualCleardown Select(ISql sql, int id, bool useCache = false)
    {
      // The key format must match the one in SelectList_Int, or rows cached by SelectList are
      // never found here. For example, id 42 gives "PK_42".
      const string primaryKey = "PK_{0}";

      if (useCache == true)
      {
        string pk = string.Format(primaryKey, id);

        Dcrs3ProfileManualCleardown temp = _cache.Get(pk);

        if (temp != null)
        {
          return temp;
        }

        // Not in cache, but that's fine, keep going and force rehydrate from table and add to cache at the end
        temp = Select(sql, id, false);

        // A row that was not found is cached as null, and Get treats that the same as a miss, so
        // the next call goes back to the table.
        _cache.Set(pk, temp);
        return temp;
      }

      // Skip the cache completely. Straight to mysql and any results fetched DO NOT get added to the cache
      string query = SelectFieldList + " WHERE " + SqlFieldNames.Id + " = " + sql.Esc(id);

      using (IRtMySqlDataReader r = sql.Exec(query))
      {
        // Zero rows gives null. Only the first row is read.
        if (r.Read() == false)
        {
          return null;
        }

        return PopRec(r);
      }
    }

    /// <summary>
    /// The column order here fixes the ordinals PopRec reads by, and the same list is repeated in
    /// SelectList_WithJoin, so the two must be kept identical.
    /// </summary>
    const string SelectFieldList = "SELECT `dcrs3_profile_manual_cleardown`.`id`, `dcrs3_profile_manual_cleardown`.`profile_id`, `dcrs3_profile_manual_cleardown`.`comp_code`, `dcrs3_profile_manual_cleardown`.`start_date`, `dcrs3_profile_manual_cleardown`.`reason`, `dcrs3_profile_manual_cleardown`.`program_user`, `dcrs3_profile_manual_cleardown`.`cleardown_type`, `dcrs3_profile_manual_cleardown`.`success`, `dcrs3_profile_manual_cleardown`.`platform`, `dcrs3_profile_manual_cleardown`.`log_text`, `dcrs3_profile_manual_cleardown`.`progress`, `dcrs3_profile_manual_cleardown`.`t_start`, `dcrs3_profile_manual_cleardown`.`t_end`, `dcrs3_profile_manual_cleardown`.`log_type`, `dcrs3_profile_manual_cleardown`.`where_expression`, `dcrs3_profile_manual_cleardown`.`created` FROM `dcrs3_profile_manual_cleardown`";

    /// <summary>
    /// Pass in a WHERE value, can also be null... Will fill and return a collection of Dcrs3ProfileManualCleardown
    /// </summary>
    /// <param name="sql">The sql connection to the database</param>
    /// <param name="where">The sql WHERE command... So pass in "id=3" and it will only return items with an id of 3. Pass in null and it will return ALL Dcrs3ProfileManualCleardown!</param>
    /// <param name="addResultToCache">When set to true, each result item (row from database) will be copied to the internal AutoCache
    /// The new cache items can be used by a different function with the useCache flag set to true... If the item has been updated/changed
    /// since it was added to the cache, then the data will be taken from database instead.</param>
    public static List<Dcrs3ProfileManualCleardown> SelectList(ISql sql, string where = null, bool addResultToCache = false)
    {
      string query = SelectFieldList;

      if (string.IsNullOrEmpty(where) == false)
      {
        // The where text goes into the query exactly as given. Null or empty means no WHERE
        // clause, so every row in the table is returned.
        query += " WHERE " + where;
      }

      return SelectList_Int(sql, query, addResultToCache);
    }

    /// <summary>
    /// Pass in a JOIN and WHERE value, can also be null... Will fill and return a collection of Dcrs3ProfileManualCleardown
    /// </summary>
    /// <param name="sql">The sql connection to the database</param>
    /// <param name="join">The sql JOIN command... So pass in "JOIN person ON customer.id=person.id" Do not provide the table name it should be join on.</param>
    /// <param name="where">The sql WHERE command... So pass in "id=3" and it will only return items with an id of 3. Pass in null and it will return ALL Dcrs3ProfileManualCleardown!</param>
    /// <param name="addResultToCache">When set to true, each result item (row from database) will be copied to the internal AutoCache
    /// The new cache items can be used by a different function with the useCache flag set to true... If the item has been updated/changed
    /// since it was added to the cache, then the data will be taken from database instead.</param>
    public static List<Dcrs3ProfileManualCleardown> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
    {
      // This must match SelectFieldList column for column, because PopRec reads by position. The
      // code itself prepends "JOIN ", so the caller's text should begin with the joined table
      // name.
      string query = "SELECT `dcrs3_profile_manual_cleardown`.`id`, `dcrs3_profile_manual_cleardown`.`profile_id`, `dcrs3_profile_manual_cleardown`.`comp_code`, `dcrs3_profile_manual_cleardown`.`start_date`, `dcrs3_profile_manual_cleardown`.`reason`, `dcrs3_profile_manual_cleardown`.`program_user`, `dcrs3_profile_manual_cleardown`.`cleardown_type`, `dcrs3_profile_manual_cleardown`.`success`, `dcrs3_profile_manual_cleardown`.`platform`, `dcrs3_profile_manual_cleardown`.`log_text`, `dcrs3_profile_manual_cleardown`.`progress`, `dcrs3_profile_manual_cleardown`.`t_start`, `dcrs3_profile_manual_cleardown`.`t_end`, `dcrs3_profile_manual_cleardown`.`log_type`, `dcrs3_profile_manual_cleardown`.`where_expression`, `dcrs3_profile_manual_cleardown`.`created` FROM `dcrs3_profile_manual_cleardown` " + "JOIN " + join;

      if (string.IsNullOrEmpty(where) == false)
      {
        query += " WHERE " + where;
      }

      return SelectList_Int(sql, query, addResultToCache);
    }

    private static List<Dcrs3ProfileManualCleardown> SelectList_Int(ISql sql, string query, bool addResultToCache)
    {
      // This must match the key format used in Select, or cached rows cannot be found there.
      const string primaryKey = "PK_{0}";

      List<Dcrs3ProfileManualCleardown> list = new List<Dcrs3ProfileManualCleardown>();

      using (IRtMySqlDataReader r = sql.Exec(query))
      {
        while (r.Read())
        {
          list.Add(PopRec(r));
        }
      }

      // Rows are cached only after the reader has been disposed. An existing entry with the same
      // key is replaced, which also restarts its age.
      if (addResultToCache == true)
      {
        foreach (Dcrs3ProfileManualCleardown item in list)
        {
          string pk = string.Format(primaryKey, item.Id);

          _cache.Set(pk, item);
        }
      }

      return list;
    }

    private static Dcrs3ProfileManualCleardown PopRec(IRtMySqlDataReader r)
    {
      // Reader ordinals 0 to 15 follow the column order of SelectFieldList and the private
      // constructor's parameter order, so adding, removing or moving a column means changing all
      // three together. GetStringN and GetDateTimeN are used where a column may come back as NULL.
      return new Dcrs3ProfileManualCleardown(r.GetInt32(0),r.GetInt32(1),r.GetString(2),r.GetDateTime(3),r.GetString(4),r.GetString(5),r.GetString(6),r.GetString(7),r.GetString(8),r.GetStringN(9),r.GetStringN(10),r.GetDateTimeN(11),r.GetDateTimeN(12),r.GetString(13),r.GetStringN(14),r.GetDateTime(15)
	)
	;}
	/// <summary>
	/// Executes an unlimited multi row insert function. Can also noramally be used for updates if needed.
	/// </summary>
	/// <param name="sql">The sql connection to the database</param>
	/// <param name="items">Items to be inserted in the database</param>
	/// <param name="includePrimaryKey">If item primary key will be included in the query. False = allow database to auto handle/generate keys. Setting to true can result in failiure if primary key already in db</param>
	/// <param name="insertOption">Add option to generate normal INSERT, INSERT IGNORE or INSERT ON DUPLICATE KEY UPDATE statement</param>
	public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProfileManualCleardown> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
    {
			// Return straigth away if there is no items or item count == 0
			if (items == null || items.Count() == 0) { return; }

			// 1048576 = 1024 * 1024 = 1MB
			// 1024 * 1048576 = 1024^3 = 1024MB = 1GB

			// Keep each statement just below 1MB (1023 * 1024 bytes)
			int maxByteSize = 1023 * 1024;

			// The limit is 1023 * 1024 = 1,047,552. It is checked against sb.Length, which counts
			// characters rather than bytes, and only after a row has been appended, so one
			// statement can go past the limit by up to one row.
			StringBuilder sb = new StringBuilder();

			// items is enumerated once by Count() and again here. Generated keys are not written
			// back to the items, unlike single Insert.
			foreach (Dcrs3ProfileManualCleardown item in items)
			{
				// Is this the first row, or do it need to set up the insert?
				if (sb.Length == 0)
				{
					// We need to start segment / pack the top part of the insert statement
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					// ADD the row seperator since this is not the first row - before adding next row
					sb.Append(", ");
				}

				// Make sure the row is added to the string
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Enough data to make a query and length is still meaningfull (to avoid network timeout or max packet size exceeded)
				if (sb.Length > maxByteSize)
				{
					// Is lenght greate than x bytes
					sql.ExecNon(sb);
					// Clearing the builder makes the next row start a fresh statement with its own
					// header. Each chunk is executed separately, so if a later chunk fails, the
					// earlier chunks have already been executed.
					sb.Length = 0;
				}
			}

			// Just insert what is left
			if (sb.Length > 0)
			{
				// This runs the final partial chunk. If the last row happened to trigger a flush,
				// nothing is left and this is skipped.
				sql.ExecNon(sb);
			}
		}

    #region Performance enhancement
    private static readonly Cache _cache = new Cache();

    private class Cache : IAutoCache
    {
      private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

      public Cache()
      {
        // The maximum age comes from the shared AutoCache registration, not from this class.
        MaxCacheAge = AutoCache.RegisterCache(this);
      }

      public IEnumerable<ICacheRec> Items
      {
        get
        {
          lock (_items)
          {
            // Returns a copy taken under the lock, so callers can enumerate it without holding the
            // lock.
            List<ICacheRec> items = new List<ICacheRec>(_items.Count);

            foreach (CacheRec item in _items.Values)
            {
              items.Add(item);
            }

            return items;
          }
        }
      }

      public TimeSpan MaxCacheAge { get; set; }
      public string CacheTableName => "dcrs3_profile_manual_cleardown";

      public void Flush()
      {
        lock (_items)
        {
          _items.Clear();
        }
      }

      public int Count()
      {
        // This count includes expired entries that have been set to null.
        return _items.Count();
      }

      public Dcrs3ProfileManualCleardown Get(string cacheKey)
      {
        lock (_items)
        {
          if (_items.ContainsKey(cacheKey) == false)
          {
            // The key is not in cache
            return null;
          }

          CacheRec cacheRec = _items[cacheKey];

          if (cacheRec == null)
          {
            return null;
          }

          // Age is measured against UTC creation time. An entry is served only while it is younger
          // than MaxCacheAge.
          if (cacheRec.Age < MaxCacheAge)
          {
            return cacheRec.Item;
          }
          else
          {
            // The cache item has expired. It needs to be removed
            // Cache item will be added back on next "select"
            _items[cacheKey] = null;
            return null;
          }
        }
      }

      public void Set(string cacheKey, Dcrs3ProfileManualCleardown rec)
      {
        CacheRec cacheRec = new CacheRec(cacheKey, rec);

        lock (_items)
        {
          // Set always replaces any existing entry, including a null-marked expired one, and
          // restarts its age.
          if (_items.ContainsKey(cacheKey) == false)
          {
            _items.Add(cacheKey, cacheRec);
          }
          else
          {
            _items[cacheKey] = cacheRec;
          }
        }
      }

      public override string ToString()
      {
        return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
      }
    }

    private class CacheRec : ICacheRec
    {
      public string CacheKey { get; private set; }
      public Dcrs3ProfileManualCleardown Item { get; private set; }

      public object ItemAsObject { get { return Item; } }
      public DateTime Created { get; private set; }
      public TimeSpan Age
      {
        get
        {
          // UtcNow is used here to match Created, so local clock changes do not affect age.
          return DateTime.UtcNow - this.Created;
        }
      }

      public CacheRec(string cacheKey, Dcrs3ProfileManualCleardown rec)
      {
        CacheKey = cacheKey;
        Item = rec;
        Created = DateTime.UtcNow;
      }

      public override string ToString()
      {
        return $"[CacheItem created='{this.Created.MyDt()}' key='{this.CacheKey}']";
      }
    }
    #endregion

		/// <summary>Get the name without brakets. Returns the sqlName as sql tablename ' whtiout brakets</summary>
		public static string SqlTableName { get { return "`dcrs3_profile_manual_cleardown`"; } }

		/// <summary>Class with sql save string for each class property</summary>
		public static class SqlFieldNames
    {
      public static string Id { get { return "`dcrs3_profile_manual_cleardown`.`id`"; } }
      public static string ProfileId { get { return "`dcrs3_profile_manual_cleardown`.`profile_id`"; } }
      public static string CompCode { get { return "`dcrs3_profile_manual_cleardown`.`comp_code`"; } }
      public static string StartDate { get { return "`dcrs3_profile_manual_cleardown`.`start_date`"; } }
      public static string Reason { get { return "`dcrs3_profile_manual_cleardown`.`reason`"; } }
      public static string ProgramUser { get { return "`dcrs3_profile_manual_cleardown`.`program_user`"; } }
      public static string CleardownType { get { return "`dcrs3_profile_manual_cleardown`.`cleardown_type`"; } }
      public static string Success { get { return "`dcrs3_profile_manual_cleardown`.`success`"; } }
      public static string Platform { get { return "`dcrs3_profile_manual_cleardown`.`platform`"; } }
      public static string LogText { get { return "`dcrs3_profile_manual_cleardown`.`log_text`"; } }
      public static string Progress { get { return "`dcrs3_profile_manual_cleardown`.`progress`"; } }
      public static string TStart { get { return "`dcrs3_profile_manual_cleardown`.`t_start`"; } }
      public static string TEnd { get { return "`dcrs3_profile_manual_cleardown`.`t_end`"; } }
      public static string LogType { get { return "`dcrs3_profile_manual_cleardown`.`log_type`"; } }
      public static string WhereExpression { get { return "`dcrs3_profile_manual_cleardown`.`where_expression`"; } }
      public static string Created { get { return "`dcrs3_profile_manual_cleardown`.`created`"; } }
    }
    #endregion
	}
}
