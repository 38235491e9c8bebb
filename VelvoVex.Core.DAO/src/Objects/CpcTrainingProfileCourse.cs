using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	///  All fields for table &apos;cpc_training_profile_course&apos;
	/// </summary>
	[SqlName("cpc_training_profile_course", false, true, false, false, false)]
	public class CpcTrainingProfileCourse : IDbCrud
	{
			#region Defines for Selecting from the DataSource


			/// <summary>
			///  This represents the constant SelectFieldList
			/// </summary>
			private const string SelectFieldList = "SELECT `cpc_training_profile_course`.`profile_id`, `cpc_training_profile_course`.`course_id`, `cpc_training_profile_course`.`created` FROM `cpc_training_profile_course`";

			#endregion

		#region Constructor and destructor.
		/// <summary>
		/// This will return a string that represents the primary key.
		/// </summary>
		[DebuggerStepThrough()]
		public string ToString_PrimaryKey()
		{
			return String.Format("[PK ProfileId='{0}' CourseId='{1}' ]", this.ProfileId, this.CourseId);
		}

		/// <summary>
		/// This will return a string that represents the current object.
		/// </summary>
		[DebuggerStepThrough()]
		public override string ToString()
		{
			return String.Format("[CpcTrainingProfileCourse ProfileId='{0}' CourseId='{1}' ]", this.ProfileId, this.CourseId);
		}

		/// <summary>
		/// This will create a new instance of CpcTrainingProfileCourse.
		/// </summary>
		[DebuggerStepThrough()]
		public CpcTrainingProfileCourse(int profileId, int courseId) 
		{
			// Created is not set here and stays DateTime.MinValue until assigned.
			this.ProfileId = profileId;
			this.CourseId = courseId;

		}

		/// <summary>
		/// This is a special constructor that is used by the PopRec.
		/// </summary>
		[DebuggerStepThrough()]
		private CpcTrainingProfileCourse(int profileId, int courseId, DateTime created) 
		{
			this.ProfileId = profileId;
			this.CourseId = courseId;
			this.Created = created;

		}


		#endregion


		#region Properties.

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="ProfileId"/> to set value.
		/// </summary>		
		/// <returns> Returns int.<p></p>Database description for profile_id -
		/// <para></para>
		/// Type : 'int'
		/// <para></para>
		/// Nullable : 'NO'
		/// <para></para>
		/// Primary Key : 'PRI'
		/// <para></para>
		/// Unique : 'NO'
		/// <para></para>
		/// Auto Increment : 'NO'
		/// <para></para>
		/// Comment : 'FK'</returns>
		[SqlName("profile_id", true, true, false, false, false)]
		public int ProfileId
		{
			get;
			// The key properties have private setters, so a record keeps the key it was built or
			// loaded with.
			private set;
		}

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="CourseId"/> to set value.
		/// </summary>		
		/// <returns> Returns int.<p></p>Database description for course_id -
		/// <para></para>
		/// Type : 'int'
		/// <para></para>
		/// Nullable : 'NO'
		/// <para></para>
		/// Primary Key : 'PRI'
		/// <para></para>
		/// Unique : 'NO'
		/// <para></para>
		/// Auto Increment : 'NO'
		/// <para></para>
		/// Comment : 'FK'</returns>
		[SqlName("course_id", true, true, false, false, false)]
		public int CourseId
		{
			get;
			private set;
		}			

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="Created"/> to set value.
		/// </summary>		
		/// <returns> Returns DateTime.<p></p>Database description for created -
		/// <para></para>
		/// Type : 'datetime'
		/// <para></para>
		/// Nullable : 'NO'
		/// <para></para>
		/// Primary Key : ''
		/// <para></para>
		/// Unique : 'NO'
		/// <para></para>
		/// Auto Increment : 'NO'
		/// <para></para>
		/// Comment : ''</returns>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created
		{
			get;
			set;
		}
		#endregion

		#region Methods

		/// <summary>
		/// This method will Update record to database.
		/// </summary>
		[DebuggerStepThrough()]
		public string Update(ISql sql) 
		{
			string query =  SqlAtt.GetUpdateQuery(this); 
			sql.ExecNon(query); 
			return query;
		}
		
		/// <summary>
		/// This method will Insert a new record to database.
		/// </summary>
		[DebuggerStepThrough()]
		public string Insert(ISql sql) 
		{
			return  Insert(sql, SqlAtt.EInsertOption.None); 
		}
		
		/// <summary>
		/// This method will Insert a new record to database.
		/// </summary>
		[DebuggerStepThrough()]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) 
		{
			
			// The second argument is the flag that BulkInsert names includePrimaryKey. Single
			// inserts always pass true.
			string query =  SqlAtt.GetInsertQuery(this, true, insertOption); 
			
			sql.ExecNon(query); 
			return query;
		}

		#endregion
		#region Cache methods

		/// <summary>
		/// The cache is static, so one instance serves every ISql and every thread. A record loaded
		/// through one connection answers lookups made through another. Callers get the cached
		/// instance itself, so setting Created on it changes what later callers see.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		#endregion


		#region Select methods

		/// <summary>
		/// This select method will use the primary keys to retrieve a single record from the server.
		/// </summary>
		[DebuggerStepThrough()]
		public static CpcTrainingProfileCourse Select(ISql sql, int profileId, int courseId, bool useCache = false)
		{
			if (useCache)
			{
				// This key must match the format in SelectList_Int so both paths share entries.
				// For example, profile 12 and course 7 give "PK_12_7".
				string key = String.Format("PK_{0}_{1}", profileId, courseId);
				CpcTrainingProfileCourse val = _cache.Get(key);

				if (val != null)
				{
					return val;
				}

				// A missing row is cached as an entry that holds null. Get returns that null, so
				// an absent key is queried again on every call and its entry is re-stamped.
				val = Select(sql, profileId, courseId, false);
				_cache.Set(key, val);
				return val;
			}


			string query = SelectFieldList + " WHERE " + SqlFieldNames.ProfileId + " = " + sql.Esc(profileId) + " AND " + SqlFieldNames.CourseId + " = " + sql.Esc(courseId);


            using (IRtMySqlDataReader reader = sql.Exec(query))
			{
				if (reader.Read())
					return PopRec(reader);
			}

			return null;
		}		

		/// <summary>
		/// This select method will return a list of records from the database..
		/// </summary>
		[DebuggerStepThrough()]
		public static List<CpcTrainingProfileCourse> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}
		
		/// <summary>
		/// This select method will return a list of records from the database using a join query..
		/// </summary>
		[DebuggerStepThrough()]
		public static List<CpcTrainingProfileCourse> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// Keep this column list identical to SelectFieldList, because PopRec reads by
			// position. Only this table's columns are selected, so a join that matches several
			// rows returns the same record more than once.
			string query = "SELECT `cpc_training_profile_course`.`profile_id`, `cpc_training_profile_course`.`course_id`, `cpc_training_profile_course`.`created` FROM `cpc_training_profile_course` JOIN " + join;

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}		

		/// <summary>
		/// This private select method will the actual read from the database and return a list of records.
		/// </summary>
		private static List<CpcTrainingProfileCourse> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<CpcTrainingProfileCourse> ret = new List<CpcTrainingProfileCourse>();


            using (IRtMySqlDataReader reader = sql.Exec(query))
			{
				while (reader.Read())
					ret.Add(PopRec(reader));
			}

			if (addResultToCache)
			{
				foreach (CpcTrainingProfileCourse rec in ret)
				{
					string key = String.Format("PK_{0}_{1}", rec.ProfileId, rec.CourseId);
					_cache.Set(key, rec);
				}
			}

			return ret;
		}
		
		private static CpcTrainingProfileCourse PopRec(IRtMySqlDataReader r)
		{
			// The ordinals follow the column order of SelectFieldList. Reordering either one
			// breaks this mapping.
			return new CpcTrainingProfileCourse(r.GetInt32(0), r.GetInt32(1), r.GetDateTime(2));
		}

		/// <summary>
		/// Inserts multiple records into the Database using Bulk Insert method. Automatically commits every 1MB of data.
		/// </summary>
		[DebuggerStepThrough()]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingProfileCourse> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// Count() enumerates items here, and the loop enumerates them again, so a lazy
			// sequence is evaluated twice. A null or empty input sends nothing.
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();

			foreach (CpcTrainingProfileCourse item in items)
			{
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sb.Append(", ");

				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Each flushed chunk is a complete INSERT statement. The size check runs only
				// after a row is appended, so a chunk can go past 1023 * 1024 = 1,047,552 by one
				// row. StringBuilder.Length counts characters, not bytes, so the byte size sent
				// can be larger.
				if (sb.Length > 1023 * 1024)
				{
					sql.ExecNon(sb);
					// Clearing the builder makes the next item open a new statement with its own
					// header. If a later chunk throws, this method does not undo the chunks
					// already executed.
					sb.Length = 0;
				}
			}

			if (sb.Length > 0)
				sql.ExecNon(sb);
		}

		/// <summary>
		///  This represents the entity "@cpc_training_profile_course".
		/// </summary>
		public static string SqlTableName { get { return "`cpc_training_profile_course`"; } }
		#endregion

		#region Static Helper methods to create the SQL commands.



        /// <summary>
        /// This defines the field names for the table.
        /// </summary>
        public static class SqlFieldNames
        {
            /// <summary>
            /// This represents the entity "profile_id".
            /// </summary>
            public static string ProfileId { get { return "`cpc_training_profile_course`.`profile_id`"; } }

            /// <summary>
            /// This represents the entity "course_id".
            /// </summary>
            public static string CourseId { get { return "`cpc_training_profile_course`.`course_id`"; } }

            /// <summary>
            /// This represents the entity "created".
            /// </summary>
            public static string Created { get { return "`cpc_training_profile_course`.`created`"; } }


        }
        #endregion


		#region Cache Code. 

		/// <summary>
		/// This cache will speed up loading records from the database.
		/// </summary>
		private class Cache : IAutoCache
		{
			public Cache()
			{
				// The age limit is whatever registration returns. This runs once per type, when
				// the static cache is first created.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			/// <summary>
			/// All the variables will get protected by only allowing access using LOCK(){}.
			/// Grab a copy of the list.
			/// </summary>
			private readonly Dictionary<string, CacheRec> _items = new();

			/// <summary>
			/// This returns a copy of the items servered in the cache..
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				get
				{
					// The copy is taken under the lock, so callers can enumerate it without
					// blocking Set or Flush.
					lock (_items)
					{
						List<ICacheRec> list = new(_items.Count);

						foreach (CacheRec rec in _items.Values)
						{
							list.Add(rec);
						}

						return list;
					}
				}
			}

			/// <summary>
			/// This will allow the settings to control the cache time.
			/// </summary>
			public TimeSpan MaxCacheAge { get; set; }

			/// <summary>
			/// This will return the table name stored on the server.
			/// </summary>
			public string CacheTableName
			{
				get
				{
					return "cpc_training_profile_course";
				}
			}

			/// <summary>
			/// This will force the cache to be empty.
			/// </summary>
			public void Flush()
			{
				lock (_items)
					_items.Clear();
			}

			/// <summary>
			/// This will return the count of the records in the cache. 
			/// </summary>
			public int Count()
			{
				return _items.Count();
			}

			/// <summary>
			/// This will get an item from the cache and return the record. If the item does not exist or has expired, this method will return null.
			/// </summary>
			public CpcTrainingProfileCourse Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						return null;

					CacheRec rec = _items[cacheKey];

					if (rec == null)
					{
						return null;
					}

					// The comparison is strict, so an entry exactly MaxCacheAge old counts as
					// expired. A zero or negative MaxCacheAge means nothing is ever served.
					if (rec.Age < MaxCacheAge)
						return rec.Item;

					// An expired entry is set to null rather than removed. Its key stays in the
					// dictionary, and Count and Items still include it until Set replaces it.
					_items[cacheKey] = null;

					return null;
				}
			}

			/// <summary>
			/// This will add an item to the cache or replace the existing one with the same key.
			/// </summary>
			public void Set(string cacheKey, CpcTrainingProfileCourse rec)
			{
				// The timestamp is taken before waiting for the lock, so age counts from the call,
				// not from insertion.
				CacheRec cr = new CacheRec(cacheKey, rec);

				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						_items.Add(cacheKey, cr);
					else
						_items[cacheKey] = cr;
				}
			}

			/// <summary>
			/// This will return the object as a string.
			/// </summary>
			public override string ToString()
			{
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}

		/// <summary>
		/// This stores the individual records within the cache.
		/// </summary>
		private class CacheRec : ICacheRec
		{
			/// <summary>
			/// This constructor will create a new rec that has been time stamped for when the record was created.
			/// </summary>
			public CacheRec(string cacheKey, CpcTrainingProfileCourse rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				// Using UtcNow keeps Age unaffected by local time-zone and daylight-saving shifts.
				Created = DateTime.UtcNow;
			}

			/// <summary>
			/// This represents the key used by the cache to identify the record in a Dictionary.
			/// </summary>
			public string CacheKey { get; private set; }

			/// <summary>
			/// This represents the record contained within the cache.
			/// </summary>
			public CpcTrainingProfileCourse Item { get; private set; }

			public object ItemAsObject
			{
				get { return Item; }
			}

			/// <summary>
			/// This represents the time the record was placed in the cache.
			/// </summary>
			public DateTime Created { get; private set; }

			/// <summary>
			/// This will return the age difference between now and when the record was created.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			/// <summary>
			/// This will return the object as a string.
			/// </summary>
			public override string ToString()
			{
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}
		#endregion
	}
}
