using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

#pragma warning disable 1591, 0168, 1573, 8981


namespace VelvoVex.Core.DAO.Objects
{
	#region Class TransicsCompany
	
	/// <summary>This object represents the properties and methods of a Transics Company record.</summary>
	[SqlName("transics_company")]
	public class TransicsCompany : IDbCrud
	{
		#region Properties
		/// <summary>
		/// With a private setter, Id can only be set by the PopRec constructor and by Insert, so
		/// callers cannot aim Update at a different row.
		/// </summary>
		[SqlName("id", PrimaryKey: true, Nullable: false, AutoIncrement: true)]
		public int Id { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("is_live")]
		public bool IsLive { get; set; }

		[SqlName("dispatcher")]
		public string Dispatcher { get; set; }

		/// <summary>
		/// The column is spelled `INTegrator` here, in SqlFieldNames and in SelectFieldList. The
		/// three spellings have to stay the same.
		/// </summary>
		[SqlName("INTegrator")]
		public string Integrator { get; set; }

		[SqlName("system_nr")]
		public int SystemNr { get; set; }

		[SqlName("password")]
		public string Password { get; set; }

		[SqlName("last_run")]
		public DateTime? LastRun { get; set; }

		[SqlName("total_runs")]
		public int TotalRuns { get; set; }

		[SqlName("in_error")]
		public bool InError { get; set; }

		[SqlName("last_error")]
		public string LastError { get; set; }

		[SqlName("last_driver_download_count")]
		public int LastDriverDownloadCount { get; set; }

		[SqlName("last_vu_download_count")]
		public int LastVuDownloadCount { get; set; }

		[SqlName("created", Nullable: false, ReadOnly: true)]
		public DateTime Created { get; set; }

		[SqlName("updated", Nullable: false, ReadOnly: true)]
		public DateTime Updated { get; set; }
		#endregion //Properties

		#region ToString

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			// For Id 42 this gives "[PK Id='42' ]".
			return $"[PK Id='{Id}' ]";
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[{nameof(TransicsCompany)} Id='{Id}' CompCode='{CompCode}' IsLive='{IsLive}' Dispatcher='{Dispatcher}' Integrator='{Integrator}' SystemNr='{SystemNr}' Password='{(string.IsNullOrEmpty(Password) ? Password : "****")}' LastRun='{LastRun.MyDt()}' TotalRuns='{TotalRuns}' InError='{InError}' LastError='{LastError}' LastDriverDownloadCount='{LastDriverDownloadCount}' LastVuDownloadCount='{LastVuDownloadCount}' ]";
		}

		#endregion //ToString

		#region Constructors
		/// <summary>Constructs a new TransicsCompany.</summary>
		public TransicsCompany()
		{
		}

		/// <summary>
		/// Constructs a new TransicsCompany.
		/// Sets all Insertable fields - leaving out the IsAutoIncrement fields.
		/// </summary>
		[DebuggerStepThrough]
		public TransicsCompany(string compCode, bool isLive, string dispatcher, string integrator, int systemNr, string password, DateTime? lastRun, int totalRuns, bool inError, string lastError, int lastDriverDownloadCount, int lastVuDownloadCount)
		{
			// Id is not set here and stays 0 until Insert assigns it. Created and Updated keep
			// their default values until the row is read back.
			CompCode = compCode;

			// This is the backing storage for a MySQL BIT field. It must be set to either 1 or 0.
			IsLive = isLive;

			Dispatcher = dispatcher;

			Integrator = integrator;

			SystemNr = systemNr;

			Password = password;

			// LastRun is defined in the database as NULLable, so we use this nullable property to set it.
			LastRun = lastRun;

			TotalRuns = totalRuns;

			// This is the backing storage for a MySQL BIT field. It must be set to either 1 or 0.
			InError = inError;

			LastError = lastError;

			LastDriverDownloadCount = lastDriverDownloadCount;

			LastVuDownloadCount = lastVuDownloadCount;
		}

		/// <summary>
		/// Constructs a new TransicsCompany.
		/// Sets all fields - including the IsAutoIncrement fields.
		/// </summary>
		[DebuggerStepThrough]
		private TransicsCompany(int id, string compCode, bool isLive, string dispatcher, string integrator, int systemNr, string password, DateTime? lastRun, int totalRuns, bool inError, string lastError, int lastDriverDownloadCount, int lastVuDownloadCount, DateTime created, DateTime updated)
		{
			// Only PopRec uses this constructor, to rebuild a row read from the database along
			// with its generated Id, Created and Updated.
			Id = id;

			CompCode = compCode;

			// This is the backing storage for a MySQL BIT field. It must be set to either 1 or 0.
			IsLive = isLive;

			Dispatcher = dispatcher;

			Integrator = integrator;

			SystemNr = systemNr;

			Password = password;

			// LastRun is defined in the database as NULLable, so we use this nullable property to set it.
			LastRun = lastRun;

			TotalRuns = totalRuns;

			// This is the backing storage for a MySQL BIT field. It must be set to either 1 or 0.
			InError = inError;

			LastError = lastError;

			LastDriverDownloadCount = lastDriverDownloadCount;

			LastVuDownloadCount = lastVuDownloadCount;

			// These are database generated property.
			Created = created;

			// These are database generated property.
			Updated = updated;
		}
		#endregion //Constructors

		#region Database Helper Methods
		
		/// <summary>
		/// Updates the database with the values in the current object instance.
		/// Although this method does not write to the Primary Key field,
		/// it performs the update by matching the Primary Key (which should not be changed).
		/// </summary>
		/// <returns>The query that was executed.</returns>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The update matches on Id, so the object has to come from Select, SelectList or an
			// earlier Insert. One built with the public constructor still has Id 0.
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Safely inserts the values present in the current object instance
		/// into the correct fields into the correct SQL table - then returns
		/// the query used and the Primary Key for the new row.
		/// </summary>
		/// <returns>The query that was executed.</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.None);
		}

		/// <summary>
		/// Safely inserts the values present in the current object instance
		/// into the correct fields into the correct SQL table - then returns
		/// the query used and the Primary Key for the new row.
		/// </summary>
		/// <returns>The query that was executed.</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passing false keeps the auto-increment id out of the statement, so the database
			// assigns it.
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID is read right after the insert on the same ISql, so it refers to this
			// row. Until this line runs, Id is still 0.
			Id = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Selects the specified record and returns its values in a
		/// a TransicsCompany object reference.
		/// </summary>
		/// <returns>NULL if not found</returns>
		[DebuggerStepThrough]
		public static TransicsCompany Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				// SelectList_Int uses the same key format, so rows cached by a list call are found
				// here. For example, id 42 gives "PK_42".
				var cacheKey = $"PK_{id}";
				var item = _cache.Get(cacheKey);
				if (item != null)
					return item;

				// Passing false sends the nested call to the database instead of back into this
				// branch. Its result is cached even when it is null. Get returns that null Item,
				// so a missing id is queried again on every call.
				item = Select(sql, id, false);
				_cache.Set(cacheKey, item);

				return item;
			}

			var query = $"{SelectFieldList} WHERE {SqlFieldNames.Id} = {sql.Esc(id)}";
			using var r = sql.Exec(query);
			if (r.Read())
				return PopRec(r);

			return null;
		}

		/// <summary>
		/// Queries the database and returns a list of TransicsCompany objects.
		/// </summary>
		/// <param name="sql">An instance of an SQL connection wrapper.</param>
		/// <param name="where">
		/// Optional where clause.
		/// It must be a valid SQL expression.<br/>
		/// For example: <br/>
		/// {nameof(SqlFieldNames.Whatever)} = {sql.Esc("abc")} <br/>
		/// {nameof(SqlFieldNames.DtStart)} BETWEEN '{sql.Esc("2020-01-01")}' AND '{sql.Esc("2020-01-31")}'
		/// </param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static List<TransicsCompany> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
		{
			var query = SelectFieldList;
			
			// The clause is appended verbatim after WHERE, so any literal values inside it have to
			// go through sql.Esc, as in the examples above. A null or empty clause returns every
			// row of the table.
			if (!String.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			
			return SelectList_Int(sql, query, addResultToCache); 
		}

		/// <summary>
		/// Queries the database and returns a list of TransicsCompany objects.
		/// </summary>
		/// <param name="sql">An instance of an SQL connection wrapper.</param>
		/// <param name="where">
		/// Optional where clause.
		/// It must be a valid SQL expression.<br/>
		/// For example: <br/>
		/// {nameof(SqlFieldNames.Whatever)} = {sql.Esc("abc")} <br/>
		/// {nameof(SqlFieldNames.DtStart)} BETWEEN '{sql.Esc("2020-01-01")}' AND '{sql.Esc("2020-01-31")}'
		/// </param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static List<TransicsCompany> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
		{
			// Only this table's columns are selected, in PopRec's order, so joined rows map the
			// same way as a plain select. The join text follows the word JOIN, so it has to name
			// the other table and its ON condition. One object is built per result row, so a
			// one-to-many join returns the same Id more than once.
			var query = $"SELECT {SqlFieldNames.Id}, {SqlFieldNames.CompCode}, {SqlFieldNames.IsLive}, {SqlFieldNames.Dispatcher}, {SqlFieldNames.Integrator}, {SqlFieldNames.SystemNr}, {SqlFieldNames.Password}, {SqlFieldNames.LastRun}, {SqlFieldNames.TotalRuns}, {SqlFieldNames.InError}, {SqlFieldNames.LastError}, {SqlFieldNames.LastDriverDownloadCount}, {SqlFieldNames.LastVuDownloadCount}, {SqlFieldNames.Created}, {SqlFieldNames.Updated} FROM {SqlTableName} JOIN {join}";
			
			if (!String.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			
			return SelectList_Int(sql, query, addResultToCache); 
		}


		/// <summary>
		/// Queries the database with the specified query,
		/// and returns the records as a list.
		/// </summary>
		private static List<TransicsCompany> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var items = new List<TransicsCompany>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					items.Add(PopRec(r)); 
				}
			}

			// Caching starts only after the reader is disposed. Each row replaces any entry under
			// its key and restarts that entry's age.
			if (addResultToCache)
			{
				foreach (var item in items)
				{
					var cacheKey = $"PK_{item.Id}";
					_cache.Set(cacheKey, item);
				}
			}

			return items;
		}

		/// <summary>
		/// Constructs a new TransicsCompany populated with the current
		/// row pointed to by the IMySqlDataReader object specified.
		/// </summary>
		/// <returns>New TransicsCompany object initialized with values from the IMySqlDataReader.</returns>
		private static TransicsCompany PopRec(IRtMySqlDataReader r)
		{
			// The ordinals 0 to 14 follow the column order of SelectFieldList and of the list
			// built in SelectList_WithJoin. A column added, removed or moved in either must be
			// moved here too, or values land in the wrong arguments.
			return new TransicsCompany(
			r.GetInt32(0),		// id
			r.GetString(1),		// comp_code
			r.GetBoolean(2),		// is_live
			r.GetString(3),		// dispatcher
			r.GetString(4),		// INTegrator
			r.GetInt32(5),		// system_nr
			r.GetString(6),		// password
			r.GetDateTimeN(7),		// last_run
			r.GetInt32(8),		// total_runs
			r.GetBoolean(9),		// in_error
			r.GetString(10),		// last_error
			r.GetInt32(11),		// last_driver_download_count
			r.GetInt32(12),		// last_vu_download_count
			r.GetDateTime(13),		// created
			r.GetDateTime(14));		// updated

		}

		/// <summary>
		/// Performs a Bulk Insert of all the items in the specified IEnumerable,
		/// building the 'large' query as a string using the values from each
		/// item to, then once the query is reaches approximately 1 MB it will
		/// be executed as a NonQuery against the database.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TransicsCompany> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// Nothing to do if there's no items.
			if (items == null || items.Count() == 0)
				return;

			// Build 'large' query from all items.
			var query = new StringBuilder();
			foreach (var item in items)
			{
				// On first item - build the header.
				if (query.Length == 0)
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));

				// On all items - append the row content.
				else
					query.Append(", ");

				// The size check comes after each row is appended, so a statement can run up to
				// one row longer than Constants._1MB - 1024. With includePrimaryKey false the
				// database assigns ids, and BulkInsert never writes them back to the items.
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Execute once we have approx. 1 MB of data.
				if (query.Length > Constants._1MB - 1024)
				{
					Debug.Write("#");
					// "#" marks each full batch in the debug output, and "$" marks the final one
					// below.
					sql.ExecNon(query);
					// Clearing the builder sends the next item into the query.Length == 0 branch,
					// so it starts with a fresh insert header and every executed batch is a
					// complete statement. For example, with rows A to E and the limit passed after
					// C, the first statement is header + A, B, C and the second is header + D, E.
					query.Length = 0;
				}
			}

			// Execute remaining query (if any).
			if (query.Length > 0)
			{
				// Runs the last, partly filled batch. It is skipped when the final row triggered a
				// flush above and left the builder empty.
				Debug.Write("$");
				sql.ExecNon(query);
			}
		}

		/// <summary>
		/// This name is backquoted for use inside SQL. SelectFieldList and CacheTableName spell the
		/// same table name as literals, so a rename has to change them too.
		/// </summary>
		public static string SqlTableName { get { return "`transics_company`"; } }

		#endregion //DB Helper Methods

		#region Auto-Cache

		private static readonly Cache _cache = new();
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new();

			public Cache()
			{
				// _cache is a static field, so this constructor runs once per record class, and
				// each class registers with AutoCache only once.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						// A copy is built under the lock so callers can enumerate it while other
						// threads call Set or Flush.
						var l = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values)
							l.Add(item);
						return l;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName { get { return "transics_company"; } }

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

			public TransicsCompany? Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						return null;
					}

					var item = _items[cacheKey];
					if (item is null)
					{
						return null;
					}

					// MaxCacheAge comes from AutoCache.RegisterCache, so how long an entry lives
					// is decided there, not in this class.
					if (item.Age < MaxCacheAge)
					{
						return item.Item;
					}

					// An expired entry is set to null rather than removed, so its key stays in the
					// dictionary. The null check above treats such a slot as a miss until Set
					// fills it again.
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, TransicsCompany rec)
			{
				// The record and its timestamp are created before the lock is taken. Setting an
				// existing key replaces the entry and so restarts its age.
				var cacheItem = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cacheItem);
					}
					else
					{
						_items[cacheKey] = cacheItem;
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
			public TransicsCompany Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Both sides use UtcNow, so the age is not shifted by local clock changes such as
			/// daylight saving.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			public CacheRec(string cacheKey, TransicsCompany rec)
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
		#endregion //Auto-Cache


		#region Sql Field Name Statics

		/// <summary>
		/// The names are table-qualified and backquoted. That keeps them unambiguous when a query
		/// joins another table with a column of the same name, such as id.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id { get { return $"{SqlTableName}.`id`"; } }
			public static string CompCode { get { return $"{SqlTableName}.`comp_code`"; } }
			public static string IsLive { get { return $"{SqlTableName}.`is_live`"; } }
			public static string Dispatcher { get { return $"{SqlTableName}.`dispatcher`"; } }
			public static string Integrator { get { return $"{SqlTableName}.`INTegrator`"; } }
			public static string SystemNr { get { return $"{SqlTableName}.`system_nr`"; } }
			public static string Password { get { return $"{SqlTableName}.`password`"; } }
			public static string LastRun { get { return $"{SqlTableName}.`last_run`"; } }
			public static string TotalRuns { get { return $"{SqlTableName}.`total_runs`"; } }
			public static string InError { get { return $"{SqlTableName}.`in_error`"; } }
			public static string LastError { get { return $"{SqlTableName}.`last_error`"; } }
			public static string LastDriverDownloadCount { get { return $"{SqlTableName}.`last_driver_download_count`"; } }
			public static string LastVuDownloadCount { get { return $"{SqlTableName}.`last_vu_download_count`"; } }
			public static string Created { get { return $"{SqlTableName}.`created`"; } }
			public static string Updated { get { return $"{SqlTableName}.`updated`"; } }
		}
		#endregion //Sql Field Name Statics

		#region Sql Select Field List

		/// <summary>
		/// Keep this column order identical to the ordinals read in PopRec and to the explicit list
		/// in SelectList_WithJoin.
		/// </summary>
		private const string SelectFieldList = "SELECT `transics_company`.`id`, `transics_company`.`comp_code`, `transics_company`.`is_live`, `transics_company`.`dispatcher`, `transics_company`.`INTegrator`, `transics_company`.`system_nr`, `transics_company`.`password`, `transics_company`.`last_run`, `transics_company`.`total_runs`, `transics_company`.`in_error`, `transics_company`.`last_error`, `transics_company`.`last_driver_download_count`, `transics_company`.`last_vu_download_count`, `transics_company`.`created`, `transics_company`.`updated` FROM `transics_company`";
		#endregion //Sql Select Field List

	}
	#endregion //Class TransicsCompany

	#region Class TransicsCompanyLog
	
	/// <summary>This object represents the properties and methods of a Transics Company Log record.</summary>
	[SqlName("transics_company_log")]
	public class TransicsCompanyLog : IDbCrud
	{
		#region Properties
		/// <summary>
		/// With a private setter, Id can only be set by the PopRec constructor and by Insert.
		/// </summary>
		[SqlName("id", PrimaryKey: true, Nullable: false, AutoIncrement: true)]
		public int Id { get; private set; }

		[SqlName("transics_comp_id")]
		public int TransicsCompId { get; set; }

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("t", Nullable: false, ReadOnly: true)]
		public DateTime T { get; set; }

		[SqlName("in_error")]
		public bool InError { get; set; }

		[SqlName("last_error")]
		public string LastError { get; set; }

		[SqlName("last_driver_download_count")]
		public int LastDriverDownloadCount { get; set; }

		[SqlName("last_vu_download_count")]
		public int LastVuDownloadCount { get; set; }
		#endregion //Properties

		#region ToString

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{Id}' ]";
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[{nameof(TransicsCompanyLog)} Id='{Id}' TransicsCompId='{TransicsCompId}' CompCode='{CompCode}' InError='{InError}' LastError='{LastError}' LastDriverDownloadCount='{LastDriverDownloadCount}' LastVuDownloadCount='{LastVuDownloadCount}' ]";
		}

		#endregion //ToString

		#region Constructors
		/// <summary>
		/// Constructs a new TransicsCompanyLog.
		/// Sets all Insertable fields - leaving out the IsAutoIncrement fields.
		/// </summary>
		[DebuggerStepThrough]
		public TransicsCompanyLog(int transicsCompId, string compCode, bool inError, string lastError, int lastDriverDownloadCount, int lastVuDownloadCount)
		{
			// Id stays 0 until Insert assigns it, and T keeps its default value until the row is
			// read back.
			TransicsCompId = transicsCompId;

			CompCode = compCode;

			// This is the backing storage for a MySQL BIT field. It must be set to either 1 or 0.
			InError = inError;

			LastError = lastError;

			LastDriverDownloadCount = lastDriverDownloadCount;

			LastVuDownloadCount = lastVuDownloadCount;
		}

		/// <summary>
		/// Constructs a new TransicsCompanyLog.
		/// Sets all fields - including the IsAutoIncrement fields.
		/// </summary>
		[DebuggerStepThrough]
		private TransicsCompanyLog(int id, int transicsCompId, string compCode, DateTime t, bool inError, string lastError, int lastDriverDownloadCount, int lastVuDownloadCount)
		{
			// Only PopRec uses this constructor, to rebuild a stored row along with its generated
			// Id and T.
			Id = id;

			TransicsCompId = transicsCompId;

			CompCode = compCode;

			// These are database generated property.
			T = t;

			// This is the backing storage for a MySQL BIT field. It must be set to either 1 or 0.
			InError = inError;

			LastError = lastError;

			LastDriverDownloadCount = lastDriverDownloadCount;

			LastVuDownloadCount = lastVuDownloadCount;
		}
		#endregion //Constructors

		#region Database Helper Methods
		
		/// <summary>
		/// Updates the database with the values in the current object instance.
		/// Although this method does not write to the Primary Key field,
		/// it performs the update by matching the Primary Key (which should not be changed).
		/// </summary>
		/// <returns>The query that was executed.</returns>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The update matches on Id, so the object has to come from Select, SelectList or an
			// earlier Insert.
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Safely inserts the values present in the current object instance
		/// into the correct fields into the correct SQL table - then returns
		/// the query used and the Primary Key for the new row.
		/// </summary>
		/// <returns>The query that was executed.</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.None);
		}

		/// <summary>
		/// Safely inserts the values present in the current object instance
		/// into the correct fields into the correct SQL table - then returns
		/// the query used and the Primary Key for the new row.
		/// </summary>
		/// <returns>The query that was executed.</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID is read straight after the insert on the same ISql, so it belongs to
			// this row.
			Id = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Selects the specified record and returns its values in a
		/// a TransicsCompanyLog object reference.
		/// </summary>
		/// <returns>NULL if not found</returns>
		[DebuggerStepThrough]
		public static TransicsCompanyLog Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				var cacheKey = $"PK_{id}";
				var item = _cache.Get(cacheKey);
				if (item != null)
					return item;

				// Passing false sends the nested call to the database. A null result is cached too
				// and still counts as a miss on the next call.
				item = Select(sql, id, false);
				_cache.Set(cacheKey, item);

				return item;
			}

			var query = $"{SelectFieldList} WHERE {SqlFieldNames.Id} = {sql.Esc(id)}";
			using var r = sql.Exec(query);
			if (r.Read())
				return PopRec(r);

			return null;
		}

		/// <summary>
		/// Queries the database and returns a list of TransicsCompanyLog objects.
		/// </summary>
		/// <param name="sql">An instance of an SQL connection wrapper.</param>
		/// <param name="where">
		/// Optional where clause.
		/// It must be a valid SQL expression.<br/>
		/// For example: <br/>
		/// {nameof(SqlFieldNames.Whatever)} = {sql.Esc("abc")} <br/>
		/// {nameof(SqlFieldNames.DtStart)} BETWEEN '{sql.Esc("2020-01-01")}' AND '{sql.Esc("2020-01-31")}'
		/// </param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static List<TransicsCompanyLog> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
		{
			var query = SelectFieldList;
			
			// The clause is appended verbatim. Literal values inside it have to go through
			// sql.Esc. A null or empty clause returns the whole table.
			if (!String.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			
			return SelectList_Int(sql, query, addResultToCache); 
		}

		/// <summary>
		/// Queries the database and returns a list of TransicsCompanyLog objects.
		/// </summary>
		/// <param name="sql">An instance of an SQL connection wrapper.</param>
		/// <param name="where">
		/// Optional where clause.
		/// It must be a valid SQL expression.<br/>
		/// For example: <br/>
		/// {nameof(SqlFieldNames.Whatever)} = {sql.Esc("abc")} <br/>
		/// {nameof(SqlFieldNames.DtStart)} BETWEEN '{sql.Esc("2020-01-01")}' AND '{sql.Esc("2020-01-31")}'
		/// </param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static List<TransicsCompanyLog> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
		{
			// Only this table's columns are selected, in PopRec's order. The join text has to name
			// the other table and its ON condition, and each result row becomes its own object.
			var query = $"SELECT {SqlFieldNames.Id}, {SqlFieldNames.TransicsCompId}, {SqlFieldNames.CompCode}, {SqlFieldNames.T}, {SqlFieldNames.InError}, {SqlFieldNames.LastError}, {SqlFieldNames.LastDriverDownloadCount}, {SqlFieldNames.LastVuDownloadCount} FROM {SqlTableName} JOIN {join}";
			
			if (!String.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			
			return SelectList_Int(sql, query, addResultToCache); 
		}


		/// <summary>
		/// Queries the database with the specified query,
		/// and returns the records as a list.
		/// </summary>
		private static List<TransicsCompanyLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var items = new List<TransicsCompanyLog>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					items.Add(PopRec(r)); 
				}
			}

			// Each row replaces any cached entry under "PK_{Id}" and restarts its age.
			if (addResultToCache)
			{
				foreach (var item in items)
				{
					var cacheKey = $"PK_{item.Id}";
					_cache.Set(cacheKey, item);
				}
			}

			return items;
		}

		/// <summary>
		/// Constructs a new TransicsCompanyLog populated with the current
		/// row pointed to by the IMySqlDataReader object specified.
		/// </summary>
		/// <returns>New TransicsCompanyLog object initialized with values from the IMySqlDataReader.</returns>
		private static TransicsCompanyLog PopRec(IRtMySqlDataReader r)
		{
			// Ordinals 0 to 7 follow the column order of SelectFieldList and of
			// SelectList_WithJoin. All three change together.
			return new TransicsCompanyLog(
			r.GetInt32(0),		// id
			r.GetInt32(1),		// transics_comp_id
			r.GetString(2),		// comp_code
			r.GetDateTime(3),		// t
			r.GetBoolean(4),		// in_error
			r.GetString(5),		// last_error
			r.GetInt32(6),		// last_driver_download_count
			r.GetInt32(7));		// last_vu_download_count

		}

		/// <summary>
		/// Performs a Bulk Insert of all the items in the specified IEnumerable,
		/// building the 'large' query as a string using the values from each
		/// item to, then once the query is reaches approximately 1 MB it will
		/// be executed as a NonQuery against the database.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TransicsCompanyLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// Nothing to do if there's no items.
			if (items == null || items.Count() == 0)
				return;

			// Build 'large' query from all items.
			var query = new StringBuilder();
			foreach (var item in items)
			{
				// On first item - build the header.
				if (query.Length == 0)
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));

				// On all items - append the row content.
				else
					query.Append(", ");

				// The size check follows each appended row, so a statement can pass Constants._1MB
				// - 1024 by up to one row. Generated ids are never written back to the items.
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Execute once we have approx. 1 MB of data.
				if (query.Length > Constants._1MB - 1024)
				{
					Debug.Write("#");
					sql.ExecNon(query);
					// Clearing the builder makes the next item start a new statement with its own
					// insert header.
					query.Length = 0;
				}
			}

			// Execute remaining query (if any).
			if (query.Length > 0)
			{
				Debug.Write("$");
				sql.ExecNon(query);
			}
		}

		/// <summary>
		/// SelectFieldList and CacheTableName repeat this table name as literals, so a rename has
		/// to change them too.
		/// </summary>
		public static string SqlTableName { get { return "`transics_company_log`"; } }

		#endregion //DB Helper Methods

		#region Auto-Cache

		private static readonly Cache _cache = new();
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new();

			public Cache()
			{
				// Runs once for this class through the static _cache field, registering it with
				// AutoCache.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						// The copy is built under the lock so callers can enumerate it while other
						// threads change the dictionary.
						var l = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values)
							l.Add(item);
						return l;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName { get { return "transics_company_log"; } }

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

			public TransicsCompanyLog? Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						return null;
					}

					var item = _items[cacheKey];
					if (item is null)
					{
						return null;
					}

					if (item.Age < MaxCacheAge)
					{
						return item.Item;
					}

					// The expired slot is set to null and kept, and later Gets treat it as a miss
					// until Set replaces it.
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, TransicsCompanyLog rec)
			{
				// Replacing an existing key restarts that entry's age.
				var cacheItem = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cacheItem);
					}
					else
					{
						_items[cacheKey] = cacheItem;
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
			public TransicsCompanyLog Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Both sides use UtcNow, so the age is unaffected by local clock changes.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			public CacheRec(string cacheKey, TransicsCompanyLog rec)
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
		#endregion //Auto-Cache


		#region Sql Field Name Statics

		/// <summary>
		/// The names are table-qualified so they stay unambiguous in SelectList_WithJoin and in
		/// caller-written WHERE clauses.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id { get { return $"{SqlTableName}.`id`"; } }
			public static string TransicsCompId { get { return $"{SqlTableName}.`transics_comp_id`"; } }
			public static string CompCode { get { return $"{SqlTableName}.`comp_code`"; } }
			public static string T { get { return $"{SqlTableName}.`t`"; } }
			public static string InError { get { return $"{SqlTableName}.`in_error`"; } }
			public static string LastError { get { return $"{SqlTableName}.`last_error`"; } }
			public static string LastDriverDownloadCount { get { return $"{SqlTableName}.`last_driver_download_count`"; } }
			public static string LastVuDownloadCount { get { return $"{SqlTableName}.`last_vu_download_count`"; } }
		}
		#endregion //Sql Field Name Statics

		#region Sql Select Field List

		/// <summary>
		/// Keep this column order identical to the ordinals read in PopRec and to the explicit list
		/// in SelectList_WithJoin.
		/// </summary>
		private const string SelectFieldList = "SELECT `transics_company_log`.`id`, `transics_company_log`.`transics_comp_id`, `transics_company_log`.`comp_code`, `transics_company_log`.`t`, `transics_company_log`.`in_error`, `transics_company_log`.`last_error`, `transics_company_log`.`last_driver_download_count`, `transics_company_log`.`last_vu_download_count` FROM `transics_company_log`";
		#endregion //Sql Select Field List

	}
	#endregion //Class TransicsCompanyLog

}
