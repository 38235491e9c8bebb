using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// An object representing a row in the 'cpc_training_intent_audit' table.
	/// </summary>
	[SqlNameAttribute("cpc_training_intent_audit")]
	public class CpcTrainingIntentAudit : IDbCrud
	{
		/// <summary>
		/// The enum used for the field AuditDml.
		/// </summary>
		public enum EAuditDml
		{
			/// <summary>
			/// These Description strings are the text written to audit_dml through _auditDml.
			/// Changing one changes the value stored in the database.
			/// </summary>
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete,
		}

		/// <summary>
		/// SELECT `cpc_training_intent_audit`.`audit_id`, `cpc_training_intent_audit`.`audit_t`, `cpc_training_intent_audit`.`audit_dml`, `cpc_training_intent_audit`.`id`, `cpc_training_intent_audit`.`comp_code`, `cpc_training_intent_audit`.`course_id`, `cpc_training_intent_audit`.`mem_code`, `cpc_training_intent_audit`.`mem_code_creator`, `cpc_training_intent_audit`.`comment`, `cpc_training_intent_audit`.`deleted`, `cpc_training_intent_audit`.`dcrs3_procedure_item`, `cpc_training_intent_audit`.`meta` FROM `cpc_training_intent_audit`
		/// </summary>
		private const string SelectFieldList = "SELECT `cpc_training_intent_audit`.`audit_id`, `cpc_training_intent_audit`.`audit_t`, `cpc_training_intent_audit`.`audit_dml`, `cpc_training_intent_audit`.`id`, `cpc_training_intent_audit`.`comp_code`, `cpc_training_intent_audit`.`course_id`, `cpc_training_intent_audit`.`mem_code`, `cpc_training_intent_audit`.`mem_code_creator`, `cpc_training_intent_audit`.`comment`, `cpc_training_intent_audit`.`deleted`, `cpc_training_intent_audit`.`dcrs3_procedure_item`, `cpc_training_intent_audit`.`meta` FROM `cpc_training_intent_audit`";

		// ===========================================================================
		// Private class that implements ICacheRec
		// ===========================================================================
		private class CacheRec : ICacheRec
		{
			/// <summary>
			/// The unique cache key
			/// </summary>
			public string CacheKey { get; private set; }
			/// <summary>
			/// Gets the database record
			/// </summary>
			public CpcTrainingIntentAudit Item { get; private set; }
			/// <summary>
			/// Gets the database record as an object.
			/// </summary>
			public object ItemAsObject
			{
				get { return this.Item; }
			}
			/// <summary>
			/// Gets when this was created.
			/// </summary>
			public DateTime Created { get; private set; }

			/// <summary>
			/// Gets the age of this item.
			/// </summary>
			public TimeSpan Age
			{
				// Created is also taken from UtcNow, so the age does not jump when local time
				// changes.
				get { return DateTime.UtcNow - this.Created; }
			}

			/// <summary>
			/// Creates a new instance of the CacheRec class.
			/// </summary>
			/// <param name="cacheKey"></param>
			/// <param name="rec"></param>
			public CacheRec(string cacheKey, CpcTrainingIntentAudit rec)
			{
				this.CacheKey = cacheKey;

				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}

			/// <summary>
			/// Gets a string representation for debugging.
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return String.Format("[CacheItem created='{0}' key='{1}']", this.Created.MyDt(), this.CacheKey);
			}
		}

		// ===========================================================================
		// Private class that implements IAutoCache
		// ===========================================================================
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

		    public Cache()
		    {
		        this.MaxCacheAge = AutoCache.RegisterCache(this);
		    }

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						// The values are copied under the lock, so callers can enumerate the
						// result while Set or Flush change the dictionary. Entries nulled on
						// expiry are copied as null.
						var items = new List<ICacheRec>(_items.Count);
						foreach (var cacheRec in _items.Values)
						{
							items.Add(cacheRec);
						}
						return items;
					}
				}
			}

			/// <summary>
			/// The max age of the cache.
			/// </summary>
			public TimeSpan MaxCacheAge { get; set; }

			/// <summary>
			/// Gets the cache table name.
			/// </summary>
			public string CacheTableName
			{
				get { return "cpc_training_intent_audit"; }
			}

			/// <summary>
			/// Flush the cache.
			/// </summary>
			public void Flush()
			{
				lock (_items)
				{
					_items.Clear();
				}
			}

			/// <summary>
			/// Gets the count of items in the cache.
			/// </summary>
			/// <returns></returns>
			public int Count()
			{
				return _items.Count();
			}

			/// <summary>
			/// Gets an item from the cache.
			/// </summary>
			/// <param name="cacheKey"></param>
			/// <returns></returns>
			public CpcTrainingIntentAudit Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						return null;
					}
					var cacheItem = _items[cacheKey];
					if (cacheItem == null)
					{
						return null;
					}
					// An entry younger than MaxCacheAge is served. For example, with a 5 minute
					// limit an entry set 4:59 ago is returned and one set 5:00 ago is not.
					if (cacheItem.Age < this.MaxCacheAge)
					{
						return cacheItem.Item;
					}
					// An expired entry is overwritten with null rather than removed, so the key
					// stays in the dictionary and still counts in Count and ToString. Later
					// lookups of that key return null through the null check above until Set
					// replaces it.
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, CpcTrainingIntentAudit rec)
			{
				var cacheRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cacheRec);
						return;
					}
					// Replacing an entry gives it a new Created time, so its age starts again from
					// this write.
					_items[cacheKey] = cacheRec;
				}
			}

			/// <summary>
			/// Gets a string representation for debugging.
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return String.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, _items.Count);
			}
		}

		/// <summary>
		/// One static cache per table is shared by every caller and thread, which is why Get, Set,
		/// Flush and Items take a lock on the dictionary. It registers itself once, on first use of
		/// the class.
		/// </summary>
		private static readonly Cache _cache = new Cache();


        /// <summary>
        /// Gets the value of the AuditId field.
        /// </summary>
        [SqlNameAttribute("audit_id", PrimaryKey: true)]
	    public int AuditId { get; private set; }

	    /// <summary>
        /// Gets or sets the value of the AuditT field.
        /// </summary>
        [SqlNameAttribute("audit_t")]
	    public DateTime AuditT { get; set; }

        /// <summary>
        /// Gets or sets the value of the AuditDml field.
        /// </summary>
        [SqlNameAttribute("audit_dml")]
        public string _auditDml
        {
            // The column holds the Description text of the enum member, not its number, so the
            // enum order can change without affecting stored rows.
            get { return this.AuditDml.GetEnumDescription(); }
            set { this.AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value); }
        }

        /// <summary>
        /// Gets or sets the value of the AuditDml field.
        /// </summary>
        public EAuditDml AuditDml { get; set; }

	    /// <summary>
        /// Gets or sets the value of the Id field.
        /// </summary>
        [SqlNameAttribute("id")]
	    public int Id { get; set; }

	    /// <summary>
        /// Gets or sets the value of the CompCode field.
        /// </summary>
        [SqlNameAttribute("comp_code")]
	    public String CompCode { get; set; }

	    /// <summary>
        /// Gets or sets the value of the CourseId field.
        /// </summary>
        [SqlNameAttribute("course_id")]
	    public int CourseId { get; set; }

	    /// <summary>
        /// Gets or sets the value of the MemCode field.
        /// </summary>
        [SqlNameAttribute("mem_code")]
	    public int? MemCode { get; set; }

	    /// <summary>
        /// Gets or sets the value of the MemCodeCreator field.
        /// </summary>
        [SqlNameAttribute("mem_code_creator")]
	    public int? MemCodeCreator { get; set; }

	    /// <summary>
        /// Gets or sets the value of the Comment field.
        /// </summary>
        [SqlNameAttribute("comment")]
	    public String Comment { get; set; }

	    /// <summary>
        /// Gets or sets the value of the Deleted field.
        /// </summary>
        [SqlNameAttribute("deleted")]
	    public int Deleted { get; set; }

	    /// <summary>
        /// Gets or sets the value of the Dcrs3ProcedureItem field.
        /// </summary>
        [SqlNameAttribute("dcrs3_procedure_item")]
	    public int? Dcrs3ProcedureItem { get; set; }

	    /// <summary>
        /// Gets or sets the value of the Meta field.
        /// </summary>
        [SqlNameAttribute("meta")]
	    public String Meta { get; set; }

	    /// <summary>
        /// Get's a string representaton for debugging. Shows primary key.
        /// </summary>
        /// <returns></returns>
        [DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return String.Format("[PK AuditId='{0}' ]", this.AuditId);
		}

		/// <summary>
		/// Get's a string representaton for debugging.
		/// </summary>
		/// <returns></returns>
        [DebuggerStepThrough]
		public override string ToString()
		{
			return String.Format("[CpcTrainingIntentAudit AuditId='{0}' AuditDml='{1}' Id='{2}' CompCode='{3}' CourseId='{4}' MemCode='{5}' MemCodeCreator='{6}' Comment='{7}' Deleted='{8}' Dcrs3ProcedureItem='{9}' Meta='{10}' ]", 
                this.AuditId, this.AuditDml, this.Id, this.CompCode, this.CourseId, this.MemCode, this.MemCodeCreator, this.Comment, this.Deleted, this.Dcrs3ProcedureItem, this.Meta);
		}

	    /// <summary>
	    /// Constructor for CpcTrainingIntentAudit.
	    /// </summary>
	    [DebuggerStepThrough]
        public CpcTrainingIntentAudit(EAuditDml auditDml, int id, String compCode, int courseId, int? memCode, int? memCodeCreator, String comment, int deleted, int? dcrs3ProcedureItem, String meta)
		{
				// AuditId and AuditT are not set here. AuditId stays 0 until Insert reads the
				// generated id back, and AuditT stays at DateTime.MinValue unless a caller assigns
				// it.
				this.AuditDml = auditDml;
		        this.Id = id;
		        this.CompCode = compCode;
		        this.CourseId = courseId;
		        this.MemCode = memCode;
		        this.MemCodeCreator = memCodeCreator;
		        this.Comment = comment;
		        this.Deleted = deleted;
		        this.Dcrs3ProcedureItem = dcrs3ProcedureItem;
		        this.Meta = meta;

		}

		/// <summary>
		/// Private constructor for populating from db.
		/// </summary>
        [DebuggerStepThrough]
		private CpcTrainingIntentAudit(int auditId, DateTime auditT, String auditDml, int id, String compCode, int courseId, int? memCode, int? memCodeCreator, String comment, int deleted, int? dcrs3ProcedureItem, String meta)
		{
				this.AuditId = auditId;
				this.AuditT = auditT;
				// The raw column text goes through the _auditDml setter, which parses it into
				// AuditDml. The string itself is not kept.
				this._auditDml = auditDml;
				this.Id = id;
				this.CompCode = compCode;
				this.CourseId = courseId;
				this.MemCode = memCode;
				this.MemCodeCreator = memCodeCreator;
				this.Comment = comment;
				this.Deleted = deleted;
				this.Dcrs3ProcedureItem = dcrs3ProcedureItem;
				this.Meta = meta;
		}

		/// <summary>
		/// Preform an SQL update on this record.
		/// </summary>
        [DebuggerStepThrough]
		public string Update(ISql sql)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}
		
		/// <summary>
		/// Preform an SQL insert on this record.
		/// </summary>
        [DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.none);
		}
		
		/// <summary>
		/// Preform an SQL insert on this record.
		/// </summary>
        [DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passing false leaves audit_id out of the insert, so the database assigns it.
			var q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			// The id is read from sql.LastInsertID straight after the insert, so no other insert
			// may run on the same sql object in between. The value is narrowed to int.
			this.AuditId = (int)sql.LastInsertID;
			return q;
		}
		
		/// <summary>
		/// Performs an SQL Select returning the matching CpcTrainingIntentAudit.
		/// </summary>
		/// <returns>
		/// a CpcTrainingIntentAudit
		/// </returns>
        [DebuggerStepThrough]
		public static CpcTrainingIntentAudit Select(ISql sql, int auditId, bool useCache = false)
		{
			if (useCache)
			{
				// The key for auditId 42 is "PK_42". SelectList_Int builds keys in the same
				// format, so rows loaded by a list can answer this lookup. Both formats must stay
				// identical.
				var key = String.Format("PK_{0}", auditId);
				var item = _cache.Get(key);
				if (item != null)
				{
					return item;
				}
				// This call leaves useCache at its default of false, so it takes the database path
				// below instead of recursing. A missing row is stored as a CacheRec whose Item is
				// null; Get returns that null as a miss, so an absent id reaches the database on
				// every call.
				item = Select(sql, auditId);
				_cache.Set(key, item);
				return item;
			}
			
			// audit_id is the key, so at most one row can match, and only the first row read is
			// used.
			var query = SelectFieldList + " WHERE `cpc_training_intent_audit`.`audit_id` = " + sql.Esc(auditId);
			using (var r = sql.Exec(query))
			{
				if (r.Read())
				{
					return PopRec(r);
				}
			}
			return null;
		}
		
		/// <summary>
		/// Loads a CpcTrainingIntentAudit collection.
		/// </summary>
		/// <returns>
		/// A collection of CpcTrainingIntentAudit
		/// </returns>
        [DebuggerStepThrough]
		public static List<CpcTrainingIntentAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			// The where text is appended verbatim after " WHERE ", so any values in it must
			// already be escaped, for example with sql.Esc. A null or empty filter returns every
			// row.
			var whereStatement = SelectFieldList;
			if (!String.IsNullOrEmpty(where))
			{
				whereStatement += " WHERE " + where;
			}
			return SelectList_Int(sql, whereStatement, addResultToCache);
		}

		/// <summary>
		/// Loads a CpcTrainingIntentAudit collection using the given join.
		/// </summary>
		/// <returns>
		/// A collection of CpcTrainingIntentAudit
		/// </returns>
        [DebuggerStepThrough]
		public static List<CpcTrainingIntentAudit> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// The column list matches SelectFieldList, with the join text appended after "JOIN "
			// as given. That text must name the table and its ON condition. A join that matches
			// several rows returns the same record more than once.
			var query = "SELECT `cpc_training_intent_audit`.`audit_id`, `cpc_training_intent_audit`.`audit_t`, `cpc_training_intent_audit`.`audit_dml`, `cpc_training_intent_audit`.`id`, `cpc_training_intent_audit`.`comp_code`, `cpc_training_intent_audit`.`course_id`, `cpc_training_intent_audit`.`mem_code`, `cpc_training_intent_audit`.`mem_code_creator`, `cpc_training_intent_audit`.`comment`, `cpc_training_intent_audit`.`deleted`, `cpc_training_intent_audit`.`dcrs3_procedure_item`, `cpc_training_intent_audit`.`meta` FROM `cpc_training_intent_audit` JOIN " + join;
			if (!String.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		
		private static List<CpcTrainingIntentAudit> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var listTable = new List<CpcTrainingIntentAudit>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					listTable.Add(PopRec(r));
				}
			}

			// Caching runs only after the reader is disposed. Duplicate keys simply overwrite one
			// another, so the last row wins.
			if (addResultToCache)
			{
				foreach (var rec in listTable)
				{
					var key = String.Format("PK_{0}", rec.AuditId);
					_cache.Set(key, rec);
				}
			}

			return listTable;
		}


		private static CpcTrainingIntentAudit PopRec(IRtMySqlDataReader r)
		{
			// The ordinals follow the column order of SelectFieldList and the join query, so all
			// three must change together. audit_dml and comp_code are read with non-null getters,
			// so rows with NULL there are not expected. The nullable columns use the N variants.
			return new CpcTrainingIntentAudit(r.GetInt32(0), r.GetDateTime(1), r.GetString(2), r.GetInt32(3), r.GetString(4), r.GetInt32(5), r.GetInt32N(6), r.GetInt32N(7), r.GetStringN(8), r.GetInt32(9), r.GetInt32N(10), r.GetStringN(11));
		}
		

		/// <summary>
		/// Takes a collection of this object and does a bulk insert on it rather that single insert for each record.
		/// </summary>
        [DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingIntentAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.none)
		{
			// Count() enumerates items once and the loop enumerates them again, so items must
			// yield the same rows both times. Null or empty input runs no statement.
			if (items == null || items.Count() == 0)
			{
				return;
			}
			var sb = new StringBuilder();
			foreach (var item in items)
			{
				// A new INSERT header starts each batch; every later row in that batch is appended
				// after a comma. For example, rows A, B and C give "header A, B, C".
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Checks if the sb is close the the max length. The max length is 1048576 but go less than it to be safe.
				if (sb.Length > SqlAtt.maxPacketSize - 1024)
				{
					// The check runs after a row is appended, so a batch can pass 1,047,552
					// characters by up to one row's length. Length counts UTF-16 characters, not
					// bytes.
					sql.ExecNon(sb);
					// After the reset the next row takes the header branch and opens a new
					// statement. Each batch runs as a separate ExecNon.
					sb.Length = 0;
				}
			}

			// This sends the last partial batch. When no batch reached the limit, it is the only
			// statement executed.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}
		
		/// <summary>
		/// The name of the sql table for this class.
		/// </summary>
		public static string SqlTableName
		{
			get { return "`cpc_training_intent_audit`"; }
		}

		/// <summary>
		/// Fully qualified, backticked names for building the where and join text passed to
		/// SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
		    public static string AuditId
		    {
		        get { return "`cpc_training_intent_audit`.`audit_id`"; }
		    }

		    public static string AuditT
		    {
		        get { return "`cpc_training_intent_audit`.`audit_t`"; }
		    }

		    public static string AuditDml
		    {
		        get { return "`cpc_training_intent_audit`.`audit_dml`"; }
		    }

		    public static string Id
		    {
		        get { return "`cpc_training_intent_audit`.`id`"; }
		    }

		    public static string CompCode
		    {
		        get { return "`cpc_training_intent_audit`.`comp_code`"; }
		    }

		    public static string CourseId
		    {
		        get { return "`cpc_training_intent_audit`.`course_id`"; }
		    }

		    public static string MemCode
		    {
		        get { return "`cpc_training_intent_audit`.`mem_code`"; }
		    }

		    public static string MemCodeCreator
		    {
		        get { return "`cpc_training_intent_audit`.`mem_code_creator`"; }
		    }

		    public static string Comment
		    {
		        get { return "`cpc_training_intent_audit`.`comment`"; }
		    }

		    public static string Deleted
		    {
		        get { return "`cpc_training_intent_audit`.`deleted`"; }
		    }

		    public static string Dcrs3ProcedureItem
		    {
		        get { return "`cpc_training_intent_audit`.`dcrs3_procedure_item`"; }
		    }

		    public static string Meta
		    {
		        get { return "`cpc_training_intent_audit`.`meta`"; }
		    }

		}
	}
}

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// An object representing a row in the 'cpc_training_periodic_category' table.
	/// </summary>
	[SqlNameAttribute("cpc_training_periodic_category")]
	public class CpcTrainingPeriodicCategory : IDbCrud
	{
		/// <summary>
		/// SELECT `cpc_training_periodic_category`.`id`, `cpc_training_periodic_category`.`description` FROM `cpc_training_periodic_category`
		/// </summary>
		private const string SelectFieldList = "SELECT `cpc_training_periodic_category`.`id`, `cpc_training_periodic_category`.`description` FROM `cpc_training_periodic_category`";

		// ===========================================================================
		// Private class that implements ICacheRec
		// ===========================================================================
		private class CacheRec : ICacheRec
		{
			/// <summary>
			/// The unique cache key
			/// </summary>
			public string CacheKey { get; private set; }
			/// <summary>
			/// Gets the database record
			/// </summary>
			public CpcTrainingPeriodicCategory Item { get; private set; }
			/// <summary>
			/// Gets the database record as an object.
			/// </summary>
			public object ItemAsObject
			{
				get { return this.Item; }
			}
			/// <summary>
			/// Gets when this was created.
			/// </summary>
			public DateTime Created { get; private set; }

			/// <summary>
			/// Gets the age of this item.
			/// </summary>
			public TimeSpan Age
			{
				get { return DateTime.UtcNow - this.Created; }
			}

			/// <summary>
			/// Creates a new instance of the CacheRec class.
			/// </summary>
			/// <param name="cacheKey"></param>
			/// <param name="rec"></param>
			public CacheRec(string cacheKey, CpcTrainingPeriodicCategory rec)
			{
				this.CacheKey = cacheKey;

				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}

			/// <summary>
			/// Gets a string representation for debugging.
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return String.Format("[CacheItem created='{0}' key='{1}']", this.Created.MyDt(), this.CacheKey);
			}
		}

		// ===========================================================================
		// Private class that implements IAutoCache
		// ===========================================================================
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

		    public Cache()
		    {
		        this.MaxCacheAge = AutoCache.RegisterCache(this);
		    }

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						var items = new List<ICacheRec>(_items.Count);
						foreach (var cacheRec in _items.Values)
						{
							items.Add(cacheRec);
						}
						return items;
					}
				}
			}

			/// <summary>
			/// The max age of the cache.
			/// </summary>
			public TimeSpan MaxCacheAge { get; set; }

			/// <summary>
			/// Gets the cache table name.
			/// </summary>
			public string CacheTableName
			{
				get { return "cpc_training_periodic_category"; }
			}

			/// <summary>
			/// Flush the cache.
			/// </summary>
			public void Flush()
			{
				lock (_items)
				{
					_items.Clear();
				}
			}

			/// <summary>
			/// Gets the count of items in the cache.
			/// </summary>
			/// <returns></returns>
			public int Count()
			{
				return _items.Count();
			}

			/// <summary>
			/// Gets an item from the cache.
			/// </summary>
			/// <param name="cacheKey"></param>
			/// <returns></returns>
			public CpcTrainingPeriodicCategory Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						return null;
					}
					var cacheItem = _items[cacheKey];
					if (cacheItem == null)
					{
						return null;
					}
					if (cacheItem.Age < this.MaxCacheAge)
					{
						return cacheItem.Item;
					}
					// As in the audit cache, an expired entry is overwritten with null and its key
					// is kept.
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, CpcTrainingPeriodicCategory rec)
			{
				var cacheRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cacheRec);
						return;
					}
					// Replacing an entry resets its Created time.
					_items[cacheKey] = cacheRec;
				}
			}

			/// <summary>
			/// Gets a string representation for debugging.
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return String.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, _items.Count);
			}
		}

		private static readonly Cache _cache = new Cache();


        /// <summary>
        /// Gets the value of the Id field.
        /// </summary>
        [SqlNameAttribute("id", PrimaryKey: true)]
	    public int Id { get; private set; }

	    /// <summary>
        /// Gets or sets the value of the Description field.
        /// </summary>
        [SqlNameAttribute("description")]
	    public String Description { get; set; }

	    /// <summary>
        /// Get's a string representaton for debugging. Shows primary key.
        /// </summary>
        /// <returns></returns>
        [DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return String.Format("[PK Id='{0}' ]", this.Id);
		}

		/// <summary>
		/// Get's a string representaton for debugging.
		/// </summary>
		/// <returns></returns>
        [DebuggerStepThrough]
		public override string ToString()
		{
			return String.Format("[CpcTrainingPeriodicCategory Id='{0}' Description='{1}' ]", 
                this.Id, this.Description);
		}

	    /// <summary>
	    /// Constructor for CpcTrainingPeriodicCategory.
	    /// </summary>
	    [DebuggerStepThrough]
        public CpcTrainingPeriodicCategory(String description)
		{
		        // Id stays 0 until Insert reads back the id the database assigns.
		        this.Description = description;

		}

		/// <summary>
		/// Private constructor for populating from db.
		/// </summary>
        [DebuggerStepThrough]
		private CpcTrainingPeriodicCategory(int id, String description)
		{
				this.Id = id;
				this.Description = description;
		}

		/// <summary>
		/// Preform an SQL update on this record.
		/// </summary>
        [DebuggerStepThrough]
		public string Update(ISql sql)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}
		
		/// <summary>
		/// Preform an SQL insert on this record.
		/// </summary>
        [DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.none);
		}
		
		/// <summary>
		/// Preform an SQL insert on this record.
		/// </summary>
        [DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passing false leaves id out of the insert, so the database assigns it.
			var q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			// This must follow the insert on the same sql object, with no other insert in between.
			// The value is narrowed to int.
			this.Id = (int)sql.LastInsertID;
			return q;
		}
		
		/// <summary>
		/// Performs an SQL Select returning the matching CpcTrainingPeriodicCategory.
		/// </summary>
		/// <returns>
		/// a CpcTrainingPeriodicCategory
		/// </returns>
        [DebuggerStepThrough]
		public static CpcTrainingPeriodicCategory Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				// This uses the same "PK_" key format as SelectList_Int, so for id 7 the key is
				// "PK_7".
				var key = String.Format("PK_{0}", id);
				var item = _cache.Get(key);
				if (item != null)
				{
					return item;
				}
				// A missing row is cached too: Set wraps the null in a CacheRec, Get then returns
				// that null Item as a miss, and so an absent id is queried again on every call.
				item = Select(sql, id);
				_cache.Set(key, item);
				return item;
			}
			
			var query = SelectFieldList + " WHERE `cpc_training_periodic_category`.`id` = " + sql.Esc(id);
			using (var r = sql.Exec(query))
			{
				if (r.Read())
				{
					return PopRec(r);
				}
			}
			return null;
		}
		
		/// <summary>
		/// Loads a CpcTrainingPeriodicCategory collection.
		/// </summary>
		/// <returns>
		/// A collection of CpcTrainingPeriodicCategory
		/// </returns>
        [DebuggerStepThrough]
		public static List<CpcTrainingPeriodicCategory> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			// The filter is appended verbatim, and null or empty returns every category.
			var whereStatement = SelectFieldList;
			if (!String.IsNullOrEmpty(where))
			{
				whereStatement += " WHERE " + where;
			}
			return SelectList_Int(sql, whereStatement, addResultToCache);
		}

		/// <summary>
		/// Loads a CpcTrainingPeriodicCategory collection using the given join.
		/// </summary>
		/// <returns>
		/// A collection of CpcTrainingPeriodicCategory
		/// </returns>
        [DebuggerStepThrough]
		public static List<CpcTrainingPeriodicCategory> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// The join text follows "JOIN " as given, and a join matching several rows repeats a
			// category.
			var query = "SELECT `cpc_training_periodic_category`.`id`, `cpc_training_periodic_category`.`description` FROM `cpc_training_periodic_category` JOIN " + join;
			if (!String.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		
		private static List<CpcTrainingPeriodicCategory> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var listTable = new List<CpcTrainingPeriodicCategory>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					listTable.Add(PopRec(r));
				}
			}

			if (addResultToCache)
			{
				foreach (var rec in listTable)
				{
					var key = String.Format("PK_{0}", rec.Id);
					_cache.Set(key, rec);
				}
			}

			return listTable;
		}


		private static CpcTrainingPeriodicCategory PopRec(IRtMySqlDataReader r)
		{
			// The ordinals follow SelectFieldList. description is read with a non-null getter, so
			// rows with a NULL description are not expected.
			return new CpcTrainingPeriodicCategory(r.GetInt32(0), r.GetString(1));
		}
		

		/// <summary>
		/// Takes a collection of this object and does a bulk insert on it rather that single insert for each record.
		/// </summary>
        [DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingPeriodicCategory> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.none)
		{
			// items is enumerated twice, once by Count() and once by the loop.
			if (items == null || items.Count() == 0)
			{
				return;
			}
			var sb = new StringBuilder();
			foreach (var item in items)
			{
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Checks if the sb is close the the max length. The max length is 1048576 but go less than it to be safe.
				if (sb.Length > SqlAtt.maxPacketSize - 1024)
				{
					// The limit is checked after appending, so a batch can exceed it by one row.
					// Resetting the length to zero starts a new INSERT header.
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}
		
		/// <summary>
		/// The name of the sql table for this class.
		/// </summary>
		public static string SqlTableName
		{
			get { return "`cpc_training_periodic_category`"; }
		}

		public static class SqlFieldNames
		{
		    public static string Id
		    {
		        get { return "`cpc_training_periodic_category`.`id`"; }
		    }

		    public static string Description
		    {
		        get { return "`cpc_training_periodic_category`.`description`"; }
		    }
		}
	}
}
