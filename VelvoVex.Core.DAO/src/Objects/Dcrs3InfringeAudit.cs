/*
 * Maps rows of the MySQL table dcrs3_infringe_audit to objects and back. Reads build SELECT text
 * with the 18 columns in a fixed order, run it through ISql, and PopRec reads each column by
 * ordinal into the private constructor, which sets the enum properties through their string-typed
 * companion properties. Update, Insert and BulkInsert hand the object to SqlAtt to produce
 * statement text and then execute it. A static per-class cache keyed "PK_{id}" holds records
 * fetched with caching requested; entries expire after MaxCacheAge, which is taken when the cache
 * registers with AutoCache. The column order in every SELECT string must match the ordinals used
 * in PopRec.
 */
namespace VelvoVex.Core.DAO.Objects
{
	using VelvoVex.Data.DataClients.Interface;
	using System;
	using System.Collections.Generic;
	using VelvoVex.Data.DataClients.MySqlConnector;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Text;
	using System.Diagnostics;
	
	/// <summary>
	/// The table name appears again as a literal in the SELECT strings, SqlFieldNames, SqlTableName
	/// and Cache.CacheTableName, so a rename has to touch each of them.
	/// </summary>
	[SqlName("dcrs3_infringe_audit", false, true, false, false, false)]
	public class Dcrs3InfringeAudit : IDbCrud
	{
		#region Fields
		
		//Constants Excluding Any Binary Fields///////////////////////////////
		private const string SelectFieldList = "SELECT `dcrs3_infringe_audit`.`id`, `dcrs3_infringe_audit`.`t`, `dcrs3_infringe_audit`.`dml`, `dcrs3_infringe_audit`.`profile_id`, `dcrs3_infringe_audit`.`code`, `dcrs3_infringe_audit`.`points`, `dcrs3_infringe_audit`.`gfp_band_0`, `dcrs3_infringe_audit`.`gfp_band_1`, `dcrs3_infringe_audit`.`gfp_band_2`, `dcrs3_infringe_audit`.`gfp_band_3`, `dcrs3_infringe_audit`.`use_gfp`, `dcrs3_infringe_audit`.`in_use`, `dcrs3_infringe_audit`.`source`, `dcrs3_infringe_audit`.`level_target`, `dcrs3_infringe_audit`.`action_policy`, `dcrs3_infringe_audit`.`level_lock_override`, `dcrs3_infringe_audit`.`procedure_allocation_policy`, `dcrs3_infringe_audit`.`procedure_allocation_template` FROM `dcrs3_infringe_audit`";
		
		#endregion
		
		/// <summary>
		/// The column attribute sits on this string property, not on ActionPolicy, so the column
		/// value passes through here: the getter yields the enum's description text and the setter
		/// parses such text back into the enum.
		/// </summary>
		[SqlName("action_policy", false, true, false, false, false)]
		public string  _actionPolicy{ 
			get{ return ActionPolicy.GetEnumDescription(); } 
			set{ ActionPolicy = (EDcrs3ActionPolicy)EnumExtension.Parse(typeof(EDcrs3ActionPolicy), value); } 
		}
		
		public EDcrs3ActionPolicy ActionPolicy{ get; set; }
		[SqlName("procedure_allocation_policy", false, true, false, false, false)]
		public string  _procedureAllocationPolicy{ 
			// A null policy reads as null text, matching the nullable column that PopRec reads
			// with GetStringN(16).
			get
				{ return ProcedureAllocationPolicy == null ? (string)null : ProcedureAllocationPolicy.GetEnumDescription(); } 
			set
				{ 
					// Null text clears the policy instead of being parsed, so the nullable enum
					// and the column stay in step.
					if (value == null)
					ProcedureAllocationPolicy = null;
					else
						ProcedureAllocationPolicy = (EDcrs3ProcedureAllocationPolicy)EnumExtension.Parse(typeof(EDcrs3ProcedureAllocationPolicy), value);
				} 
		}
		
		public EDcrs3ProcedureAllocationPolicy? ProcedureAllocationPolicy{ get; set; }
		/// <summary>
		/// The setter is private: Id is set only by the private constructor from a read row, or by
		/// Insert from the connection's last insert ID.
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int  Id{ get; private set; }
		/// <summary>
		/// Neither the public constructor nor ToString touches T, so a new object holds
		/// default(DateTime) here until it is read back from the table.
		/// </summary>
		[SqlName("t", false, true, false, true, false)]
		public System.DateTime  T{ get; set; }
		[SqlName("dml", false, true, false, false, false)]
		public string  _dml{ 
			get{ return Dml.GetEnumDescription(); } 
			set{ Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } 
		}
		
		public EDml Dml{ get; set; }
		[SqlName("profile_id", false, true, false, false, false)]
		public int  ProfileId{ get; set; }
		[SqlName("code", false, true, false, false, false)]
		public string  Code{ get; set; }
		[SqlName("points", false, true, false, false, false)]
		public decimal  Points{ get; set; }
		[SqlName("gfp_band_0", false, true, false, false, false)]
		public decimal?  GfpBand0{ get; set; }
		[SqlName("gfp_band_1", false, true, false, false, false)]
		public decimal?  GfpBand1{ get; set; }
		[SqlName("gfp_band_2", false, true, false, false, false)]
		public decimal?  GfpBand2{ get; set; }
		[SqlName("gfp_band_3", false, true, false, false, false)]
		public decimal?  GfpBand3{ get; set; }
		[SqlName("use_gfp", false, true, false, false, false)]
		public bool  UseGfp{ get; set; }
		[SqlName("in_use", false, true, false, false, false)]
		public bool  InUse{ get; set; }
		[SqlName("source", false, true, false, false, false)]
		public string  Source{ get; set; }
		[SqlName("level_target", false, true, false, false, false)]
		public decimal?  LevelTarget{ get; set; }
		[SqlName("level_lock_override", false, true, false, false, false)]
		public bool  LevelLockOverride{ get; set; }
		[SqlName("procedure_allocation_template", false, true, false, false, false)]
		public int?  ProcedureAllocationTemplate{ get; set; }
		
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
		
			return string.Format("[PK Id='{0}' ]",
		
				Id
			);
		}
		
		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[Dcrs3InfringeAudit Id='{0}' Dml='{1}' ProfileId='{2}' Code='{3}' Points='{4}' GfpBand0='{5}' GfpBand1='{6}' GfpBand2='{7}' GfpBand3='{8}' UseGfp='{9}' InUse='{10}' Source='{11}' LevelTarget='{12}' ActionPolicy='{13}' LevelLockOverride='{14}' ProcedureAllocationPolicy='{15}' ProcedureAllocationTemplate='{16}' ]",
				Id,
				Dml,
				ProfileId,
				Code,
				Points,
				GfpBand0,
				GfpBand1,
				GfpBand2,
				GfpBand3,
				UseGfp,
				InUse,
				Source,
				LevelTarget,
				ActionPolicy,
				LevelLockOverride,
				ProcedureAllocationPolicy,
				ProcedureAllocationTemplate
			);
		}

		/// <summary>
		/// Builds a record that has not been stored yet: Id stays 0 and T stays default until
		/// Insert or a later read.
		/// </summary>
		[DebuggerStepThrough]
		public Dcrs3InfringeAudit(EDml dml, int profileId, string code, decimal points, decimal? gfpBand0, decimal? gfpBand1, decimal? gfpBand2, decimal? gfpBand3, bool useGfp, bool inUse, string source, decimal? levelTarget, EDcrs3ActionPolicy actionPolicy, bool levelLockOverride, EDcrs3ProcedureAllocationPolicy? procedureAllocationPolicy, int? procedureAllocationTemplate)
		{
			
			Dml = dml;
			ProfileId = profileId;
			Code = code;
			Points = points;
			GfpBand0 = gfpBand0;
			GfpBand1 = gfpBand1;
			GfpBand2 = gfpBand2;
			GfpBand3 = gfpBand3;
			UseGfp = useGfp;
			InUse = inUse;
			Source = source;
			LevelTarget = levelTarget;
			ActionPolicy = actionPolicy;
			LevelLockOverride = levelLockOverride;
			ProcedureAllocationPolicy = procedureAllocationPolicy;
			ProcedureAllocationTemplate = procedureAllocationTemplate;
		}

		/// <summary>
		/// Called only by PopRec; enum columns arrive as text and are assigned through the
		/// underscore properties, so parsing happens in their setters.
		/// </summary>
		[DebuggerStepThrough]
		private Dcrs3InfringeAudit(int id, System.DateTime t, string dml, int profileId, string code, decimal points, decimal? gfpBand0, decimal? gfpBand1, decimal? gfpBand2, decimal? gfpBand3, bool useGfp, bool inUse, string source, decimal? levelTarget, string actionPolicy, bool levelLockOverride, string procedureAllocationPolicy, int? procedureAllocationTemplate)
		{
			Id = id;
			T = t;
			_dml = dml;
			ProfileId = profileId;
			Code = code;
			Points = points;
			GfpBand0 = gfpBand0;
			GfpBand1 = gfpBand1;
			GfpBand2 = gfpBand2;
			GfpBand3 = gfpBand3;
			UseGfp = useGfp;
			InUse = inUse;
			Source = source;
			LevelTarget = levelTarget;
			_actionPolicy = actionPolicy;
			LevelLockOverride = levelLockOverride;
			_procedureAllocationPolicy = procedureAllocationPolicy;
			ProcedureAllocationTemplate = procedureAllocationTemplate;

		}

				
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The executed text is returned as well, so the caller can see which statement ran.
			string queryNonParam = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(queryNonParam);
			return queryNonParam;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}
		
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string queryNonParam = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(queryNonParam);
			// The generated key is read from the connection right after the insert and cast to
			// int, so the object then carries the new row's Id.
			Id = (int)sql.LastInsertID;
			return queryNonParam;
		}

		[DebuggerStepThrough]
		public static Dcrs3InfringeAudit Select(ISql sql, int id, bool useCache = false)
		{
			// With caching, id 5 is looked up under "PK_5"; on a miss the uncached overload
			// queries the table and its result is stored, so an expired or absent entry costs one
			// database read.
			if (useCache)
			{
				string cacheKey = $"PK_{id}";
                var dbFromCache = _cache.Get(cacheKey);
                // A stored null record also comes back as null here, so an id with no row is
                // queried again on every cached call.
                if (dbFromCache != null) return dbFromCache;
                var db = Select(sql, id);
                _cache.Set(cacheKey, db);
                return db;
			}
			
			string query = $"SELECT `dcrs3_infringe_audit`.`id`, `dcrs3_infringe_audit`.`t`, `dcrs3_infringe_audit`.`dml`, `dcrs3_infringe_audit`.`profile_id`, `dcrs3_infringe_audit`.`code`, `dcrs3_infringe_audit`.`points`, `dcrs3_infringe_audit`.`gfp_band_0`, `dcrs3_infringe_audit`.`gfp_band_1`, `dcrs3_infringe_audit`.`gfp_band_2`, `dcrs3_infringe_audit`.`gfp_band_3`, `dcrs3_infringe_audit`.`use_gfp`, `dcrs3_infringe_audit`.`in_use`, `dcrs3_infringe_audit`.`source`, `dcrs3_infringe_audit`.`level_target`, `dcrs3_infringe_audit`.`action_policy`, `dcrs3_infringe_audit`.`level_lock_override`, `dcrs3_infringe_audit`.`procedure_allocation_policy`, `dcrs3_infringe_audit`.`procedure_allocation_template` FROM `dcrs3_infringe_audit` WHERE `dcrs3_infringe_audit`.`id` = ";
			// The id is passed through sql.Esc before being appended to the WHERE clause.
			query += sql.Esc(id);
			using(var reader = sql.Exec(query))
			{
				// Only the first row is read; null is returned when the id matches no row.
				return reader.Read() ? PopRec (reader) : null;
			}
		}

		[DebuggerStepThrough]
		public static List<Dcrs3InfringeAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string selectQuery = SelectFieldList;
			// The where text is appended as given after " WHERE "; null or empty selects the whole
			// table.
			if (!string.IsNullOrEmpty(where)) selectQuery += " WHERE " + where;
			return SelectList_Int(sql, selectQuery, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<Dcrs3InfringeAudit> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			string selectQuery = "SELECT `dcrs3_infringe_audit`.`id`, `dcrs3_infringe_audit`.`t`, `dcrs3_infringe_audit`.`dml`, `dcrs3_infringe_audit`.`profile_id`, `dcrs3_infringe_audit`.`code`, `dcrs3_infringe_audit`.`points`, `dcrs3_infringe_audit`.`gfp_band_0`, `dcrs3_infringe_audit`.`gfp_band_1`, `dcrs3_infringe_audit`.`gfp_band_2`, `dcrs3_infringe_audit`.`gfp_band_3`, `dcrs3_infringe_audit`.`use_gfp`, `dcrs3_infringe_audit`.`in_use`, `dcrs3_infringe_audit`.`source`, `dcrs3_infringe_audit`.`level_target`, `dcrs3_infringe_audit`.`action_policy`, `dcrs3_infringe_audit`.`level_lock_override`, `dcrs3_infringe_audit`.`procedure_allocation_policy`, `dcrs3_infringe_audit`.`procedure_allocation_template` FROM `dcrs3_infringe_audit`";
			// The join text is appended as given after " JOIN ", so the caller supplies the joined
			// table and its ON condition, typically with names from SqlFieldNames.
			selectQuery += " JOIN " + join;
			if (!string.IsNullOrEmpty(where)) selectQuery += " WHERE " + where;
			return SelectList_Int(sql, selectQuery, addResultToCache);
		}

		private static List<Dcrs3InfringeAudit> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var results = new List<Dcrs3InfringeAudit>();
			using(var r = sql.Exec(query))
				while(r.Read())
					results.Add(PopRec(r));
			// Caching happens after the reader is disposed; each row is stored under "PK_{Id}",
			// replacing any earlier entry and restarting its age.
			if(addResultToCache)
				foreach(var res in results)
				{
					string cacheKey = $"PK_{res.Id}";
					_cache.Set(cacheKey, res);
				}
			return results;
		}

		private static Dcrs3InfringeAudit PopRec (IRtMySqlDataReader r)
		{
			// Ordinals 0 to 17 follow the column order of the SELECT strings; columns 6–9, 13, 16
			// and 17 use the N readers because those properties are nullable.
			return new Dcrs3InfringeAudit(r.GetInt32(0),  r.GetDateTime(1),  r.GetString(2),  r.GetInt32(3),  r.GetString(4),  r.GetDecimal(5),  r.GetDecimalN(6),  r.GetDecimalN(7),  r.GetDecimalN(8),  r.GetDecimalN(9),  r.GetBoolean(10),  r.GetBoolean(11),  r.GetString(12),  r.GetDecimalN(13),  r.GetString(14),  r.GetBoolean(15),  r.GetStringN(16),  r.GetInt32N(17));
		}

		/// <summary>
		/// Static, so one cache is shared by every caller of this class across threads; it is
		/// created with the type and registers itself with AutoCache at that moment.
		/// </summary>
		private static readonly Cache _cache = new Cache();

				
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3InfringeAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// Count() walks the sequence once before the foreach walks it again, so items is
			// enumerated twice.
			if (items == null || items.Count() == 0) return;
			var sqlSnipet = new StringBuilder();
			foreach (var item in items)
			{
				// A header is written only at the start of each batch; further rows in the same
				// batch are separated by ", ".
				if (sqlSnipet.Length == 0)
					sqlSnipet.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sqlSnipet.Append(", ");
				sqlSnipet.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// The limit is (1024 - 1) * 1024 = 1,047,552 characters. It is checked after
				// appending, so a batch can exceed it by one row; after sending, the builder is
				// emptied so the next item starts a fresh header.
				if (sqlSnipet.Length > (1024 - 1) * 1024)
				{
					sql.ExecNon(sqlSnipet);
					sqlSnipet.Length = 0;
				}
			}
			// Sends the last, partly filled batch, if any rows remain.
			if (sqlSnipet.Length > 0) sql.ExecNon(sqlSnipet);
		}
		
		#region InnerClasses
		
		private class Cache : IAutoCache
		{
			/// <summary>
			/// Every access that uses a lock locks this dictionary itself.
			/// </summary>
			private readonly Dictionary<string, CacheRec> _items  = new Dictionary<string, CacheRec>();
			public Cache()
			{
				// The expiry time comes from AutoCache.RegisterCache rather than being fixed here.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock(_items)
					{
						// Copies the values under the lock so callers iterate a snapshot; expired
						// entries appear as null, because Get sets them to null instead of
						// removing them.
						return new List<ICacheRec>(
							_items.Values
						);
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName { get { return "dcrs3_infringe_audit"; } }

			public void Flush()
			{
				lock (_items )
				{
					_items.Clear();
				}
			}

			public int Count()
			{
				// Reads the count without taking the lock, and counts keys whose entries are null
				// as well.
				return _items.Count();
			}

			public Dcrs3InfringeAudit Get (string cacheKey)
			{
				lock (_items )
				{
					// If MaxCacheAge is 5 minutes, an entry created 6 minutes ago fails the age
					// test; its slot is set to null and the key stays in the dictionary.
					if (!_items.ContainsKey(cacheKey)) return null;
					var cacheRec = _items [cacheKey];
					if (cacheRec == null) return null;
					if (cacheRec.Age < MaxCacheAge) return cacheRec.Item;
					_items [cacheKey] = null;
				}
				return null;
			}
			
			public void Set (string cacheKey, Dcrs3InfringeAudit rec)
			{
				// The record is wrapped before the lock is taken; its Created time restarts the
				// age for this key.
				var cacheRec = new CacheRec (cacheKey, rec);
				lock (_items )
				{
					if (!_items.ContainsKey(cacheKey))
						_items.Add (cacheKey, cacheRec);
					else
						_items[cacheKey] = cacheRec;
				}
			}

			public override string ToString()
			{
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}

		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public Dcrs3InfringeAudit Item { get; private set; }
			public object ItemAsObject {  get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Created is stored as UtcNow, so age is measured in UTC on both sides.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
			
			public CacheRec (string cacheKey, Dcrs3InfringeAudit rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public override string ToString()
			{
				return string.Format("[CacheItem created='{0}' key='{1}']",
					Created.MyDt(), CacheKey
				);
			}
		}
		#endregion
		
		/// <summary>
		/// Supplies backtick-quoted, table-qualified column names for building where and join text
		/// passed to SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames{
			#region Fields

			public static System.String Id
			{
				get { return $"`dcrs3_infringe_audit`.`id`"; }
			}

			public static System.String T
			{
				get { return $"`dcrs3_infringe_audit`.`t`"; }
			}

			public static System.String Dml
			{
				get { return $"`dcrs3_infringe_audit`.`dml`"; }
			}

			public static System.String ProfileId
			{
				get { return $"`dcrs3_infringe_audit`.`profile_id`"; }
			}

			public static System.String Code
			{
				get { return $"`dcrs3_infringe_audit`.`code`"; }
			}

			public static System.String Points
			{
				get { return $"`dcrs3_infringe_audit`.`points`"; }
			}

			public static System.String GfpBand0
			{
				get { return $"`dcrs3_infringe_audit`.`gfp_band_0`"; }
			}

			public static System.String GfpBand1
			{
				get { return $"`dcrs3_infringe_audit`.`gfp_band_1`"; }
			}

			public static System.String GfpBand2
			{
				get { return $"`dcrs3_infringe_audit`.`gfp_band_2`"; }
			}

			public static System.String GfpBand3
			{
				get { return $"`dcrs3_infringe_audit`.`gfp_band_3`"; }
			}

			public static System.String UseGfp
			{
				get { return $"`dcrs3_infringe_audit`.`use_gfp`"; }
			}

			public static System.String InUse
			{
				get { return $"`dcrs3_infringe_audit`.`in_use`"; }
			}

			public static System.String Source
			{
				get { return $"`dcrs3_infringe_audit`.`source`"; }
			}

			public static System.String LevelTarget
			{
				get { return $"`dcrs3_infringe_audit`.`level_target`"; }
			}

			public static System.String ActionPolicy
			{
				get { return $"`dcrs3_infringe_audit`.`action_policy`"; }
			}

			public static System.String LevelLockOverride
			{
				get { return $"`dcrs3_infringe_audit`.`level_lock_override`"; }
			}

			public static System.String ProcedureAllocationPolicy
			{
				get { return $"`dcrs3_infringe_audit`.`procedure_allocation_policy`"; }
			}

			public static System.String ProcedureAllocationTemplate
			{
				get { return $"`dcrs3_infringe_audit`.`procedure_allocation_template`"; }
			}

		

			#endregion
		}
		

		/// <summary>
		/// The backtick-quoted table name, for use in hand-written clauses.
		/// </summary>
		public static string SqlTableName
		{
			get { return "`dcrs3_infringe_audit`"; }
		}
		

	}
}
