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
	///  All fields for table &apos;cpc_training_profile_course_member&apos;
	/// </summary>
	[SqlName("cpc_training_profile_course_member", false, true, false, false, false)]
	public class CpcTrainingProfileCourseMember : IDbCrud
	{
			#region Defines for Selecting from the DataSource


			/// <summary>
			///  This represents the constant SelectFieldList
			/// </summary>
			private const string SelectFieldList = "SELECT `cpc_training_profile_course_member`.`profile_member_id`, `cpc_training_profile_course_member`.`profile_id`, `cpc_training_profile_course_member`.`course_id`, `cpc_training_profile_course_member`.`comp_code`, `cpc_training_profile_course_member`.`mem_code`, `cpc_training_profile_course_member`.`intent_id`, `cpc_training_profile_course_member`.`training_id`, `cpc_training_profile_course_member`.`deleted`, `cpc_training_profile_course_member`.`created`, `cpc_training_profile_course_member`.`updated` FROM `cpc_training_profile_course_member`";

			#endregion

		#region Constructor and destructor.
		/// <summary>
		/// This will return a string that represents the primary key.
		/// </summary>
		[DebuggerStepThrough()]
		public string ToString_PrimaryKey()
		{
			return String.Format("[PK ProfileMemberId='{0}' ProfileId='{1}' CourseId='{2}' ]", this.ProfileMemberId, this.ProfileId, this.CourseId);
		}

		/// <summary>
		/// This will return a string that represents the current object.
		/// </summary>
		[DebuggerStepThrough()]
		public override string ToString()
		{
			// Created and Updated are left out of this text.
			return String.Format("[CpcTrainingProfileCourseMember ProfileMemberId='{0}' ProfileId='{1}' CourseId='{2}' CompCode='{3}' MemCode='{4}' IntentId='{5}' TrainingId='{6}' Deleted='{7}' ]", this.ProfileMemberId, this.ProfileId, this.CourseId, this.CompCode, this.MemCode, this.IntentId, this.TrainingId, this.Deleted);
		}

		/// <summary>
		/// This will create a new instance of CpcTrainingProfileCourseMember.
		/// </summary>
		[DebuggerStepThrough()]
		public CpcTrainingProfileCourseMember(int profileMemberId, int profileId, int courseId, string compCode, int memCode, int? intentId, int? trainingId, bool deleted) 
		{
			// This constructor leaves Created and Updated at DateTime.MinValue until they are
			// assigned.
			this.ProfileMemberId = profileMemberId;
			this.ProfileId = profileId;
			this.CourseId = courseId;
			this.CompCode = compCode;
			this.MemCode = memCode;
			this.IntentId = intentId;
			this.TrainingId = trainingId;
			this.Deleted = deleted;

		}

		/// <summary>
		/// This is a special constructor that is used by the PopRec.
		/// </summary>
		[DebuggerStepThrough()]
		private CpcTrainingProfileCourseMember(int profileMemberId, int profileId, int courseId, string compCode, int memCode, int? intentId, int? trainingId, bool deleted, DateTime created, DateTime updated) 
		{
			this.ProfileMemberId = profileMemberId;
			this.ProfileId = profileId;
			this.CourseId = courseId;
			this.CompCode = compCode;
			this.MemCode = memCode;
			this.IntentId = intentId;
			this.TrainingId = trainingId;
			this.Deleted = deleted;
			this.Created = created;
			this.Updated = updated;

		}


		#endregion


		#region Properties.

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="ProfileMemberId"/> to set value.
		/// </summary>		
		/// <returns> Returns int.<p></p>Database description for profile_member_id -
		/// <para></para>
		/// Type : 'int'
		/// <para></para>
		/// Nullable : 'NO'
		/// <para></para>
		/// Primary Key : 'PRI'
		/// <para></para>
		/// Unique : 'NO'
		/// <para></para>
		/// Auto Increment : 'YES'
		/// <para></para>
		/// Comment : ''</returns>
		[SqlName("profile_member_id", true, true, false, false, false)]
		public int ProfileMemberId
		{
			get;
			// ProfileMemberId, ProfileId and CourseId have private setters, so a record keeps the
			// key it was constructed or loaded with.
			private set;
		}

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
		/// Comment : ''</returns>
		[SqlName("profile_id", true, true, false, false, false)]
		public int ProfileId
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
		/// Comment : ''</returns>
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
		/// Use <see cref="CompCode"/> to set value.
		/// </summary>		
		/// <returns> Returns string.<p></p>Database description for comp_code -
		/// <para></para>
		/// Type : 'varchar(20)'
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
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode
		{
			get;
			set;
		}			

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="MemCode"/> to set value.
		/// </summary>		
		/// <returns> Returns int.<p></p>Database description for mem_code -
		/// <para></para>
		/// Type : 'int'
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
		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode
		{
			get;
			set;
		}			

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="IntentId"/> to set value.
		/// </summary>		
		/// <returns> Returns int?.<p></p>Database description for intent_id -
		/// <para></para>
		/// Type : 'int'
		/// <para></para>
		/// Nullable : 'YES'
		/// <para></para>
		/// Primary Key : ''
		/// <para></para>
		/// Unique : 'NO'
		/// <para></para>
		/// Auto Increment : 'NO'
		/// <para></para>
		/// Comment : ''</returns>
		[SqlName("intent_id", false, true, false, false, false)]
		public int? IntentId
		{
			get;
			set;
		}			

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="TrainingId"/> to set value.
		/// </summary>		
		/// <returns> Returns int?.<p></p>Database description for training_id -
		/// <para></para>
		/// Type : 'int'
		/// <para></para>
		/// Nullable : 'YES'
		/// <para></para>
		/// Primary Key : ''
		/// <para></para>
		/// Unique : 'NO'
		/// <para></para>
		/// Auto Increment : 'NO'
		/// <para></para>
		/// Comment : ''</returns>
		[SqlName("training_id", false, true, false, false, false)]
		public int? TrainingId
		{
			get;
			set;
		}			

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="Deleted"/> to set value.
		/// </summary>		
		/// <returns> Returns bool.<p></p>Database description for deleted -
		/// <para></para>
		/// Type : 'tinyint(1)'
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
		[SqlName("deleted", false, true, false, false, false)]
		public bool Deleted
		{
			get;
			set;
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

		/// <summary>
		/// This property provides access to the Database column represented by this property. For xml serialization.
		/// <para></para>
		/// If this property is NULL in the database, you will get this exception when accessing this property -
		/// System.Data.DataException: 'Invalid attempt to read when no data is present.'
		/// <para></para>
		/// Use <see cref="Updated"/> to set value.
		/// </summary>		
		/// <returns> Returns DateTime.<p></p>Database description for updated -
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
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated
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
			
			// The second argument is the flag that BulkInsert exposes as includePrimaryKey. It is
			// always true here, so profile_member_id is written with whatever ProfileMemberId
			// holds.
			string query =  SqlAtt.GetInsertQuery(this, true, insertOption); 
			
			sql.ExecNon(query); 
			return query;
		}

		#endregion
		#region Cache methods

		/// <summary>
		/// The cache is static and shared by every ISql and thread, so a record read through one
		/// connection can answer a lookup on another. The cached instance itself is returned, and
		/// its public setters (CompCode, Deleted and the rest) change what every later caller sees.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		#endregion


		#region Select methods

		/// <summary>
		/// This select method will use the primary keys to retrieve a single record from the server.
		/// </summary>
		[DebuggerStepThrough()]
		public static CpcTrainingProfileCourseMember Select(ISql sql, int profileMemberId, int profileId, int courseId, bool useCache = false)
		{
			if (useCache)
			{
				// This must stay in the same format as the key built in SelectList_Int, or the two
				// paths stop sharing entries. For example, member 5, profile 12 and course 7 give
				// "PK_5_12_7".
				string key = String.Format("PK_{0}_{1}_{2}", profileMemberId, profileId, courseId);
				CpcTrainingProfileCourseMember val = _cache.Get(key);

				if (val != null)
				{
					return val;
				}

				// When no row matches, an entry holding null is stored. Get hands back that null,
				// so a missing key reaches the database on every call and its timestamp is renewed
				// each time.
				val = Select(sql, profileMemberId, profileId, courseId, false);
				_cache.Set(key, val);
				return val;
			}


			// All three key columns are matched, so a profile_member_id paired with the wrong
			// profile or course finds nothing. Rows flagged deleted are still returned.
			string query = SelectFieldList + " WHERE " + SqlFieldNames.ProfileMemberId + " = " + sql.Esc(profileMemberId) + " AND " + SqlFieldNames.ProfileId + " = " + sql.Esc(profileId) + " AND " + SqlFieldNames.CourseId + " = " + sql.Esc(courseId);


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
		public static List<CpcTrainingProfileCourseMember> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			// Rows whose deleted flag is set are returned too. Any filtering on Deleted has to
			// come from the where clause.
			string query = SelectFieldList;

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}
		
		/// <summary>
		/// This select method will return a list of records from the database using a join query..
		/// </summary>
		[DebuggerStepThrough()]
		public static List<CpcTrainingProfileCourseMember> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// Keep this column list identical to SelectFieldList, since PopRec reads by position.
			// Only this table's columns are selected, so a join matching several rows yields the
			// same record more than once.
			string query = "SELECT `cpc_training_profile_course_member`.`profile_member_id`, `cpc_training_profile_course_member`.`profile_id`, `cpc_training_profile_course_member`.`course_id`, `cpc_training_profile_course_member`.`comp_code`, `cpc_training_profile_course_member`.`mem_code`, `cpc_training_profile_course_member`.`intent_id`, `cpc_training_profile_course_member`.`training_id`, `cpc_training_profile_course_member`.`deleted`, `cpc_training_profile_course_member`.`created`, `cpc_training_profile_course_member`.`updated` FROM `cpc_training_profile_course_member` JOIN " + join;

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}		

		/// <summary>
		/// This private select method will the actual read from the database and return a list of records.
		/// </summary>
		private static List<CpcTrainingProfileCourseMember> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<CpcTrainingProfileCourseMember> ret = new List<CpcTrainingProfileCourseMember>();


            using (IRtMySqlDataReader reader = sql.Exec(query))
			{
				while (reader.Read())
					ret.Add(PopRec(reader));
			}

			if (addResultToCache)
			{
				// If a join returns the same key more than once, the later row overwrites the
				// earlier entry.
				foreach (CpcTrainingProfileCourseMember rec in ret)
				{
					string key = String.Format("PK_{0}_{1}_{2}", rec.ProfileMemberId, rec.ProfileId, rec.CourseId);
					_cache.Set(key, rec);
				}
			}

			return ret;
		}
		
		private static CpcTrainingProfileCourseMember PopRec(IRtMySqlDataReader r)
		{
			// The ordinals must follow the column order of SelectFieldList. intent_id and
			// training_id are nullable, so they are read with GetInt32N. deleted is a tinyint(1)
			// read as bool.
			return new CpcTrainingProfileCourseMember(r.GetInt32(0), r.GetInt32(1), r.GetInt32(2), r.GetString(3), r.GetInt32(4), r.GetInt32N(5), r.GetInt32N(6), r.GetBoolean(7), r.GetDateTime(8), r.GetDateTime(9));
		}

		/// <summary>
		/// Inserts multiple records into the Database using Bulk Insert method. Automatically commits every 1MB of data.
		/// </summary>
		[DebuggerStepThrough()]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingProfileCourseMember> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// Count() walks items here, and the loop walks them again, so a lazy sequence is
			// evaluated twice. Null or empty input returns without touching the database.
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();

			foreach (CpcTrainingProfileCourseMember item in items)
			{
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sb.Append(", ");

				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Each flushed chunk is a complete INSERT statement. The check runs after a row is
				// appended, so a chunk can exceed 1023 * 1024 = 1,047,552 by one row. The limit is
				// in characters, and a long comp_code makes single rows larger.
				if (sb.Length > 1023 * 1024)
				{
					sql.ExecNon(sb);
					// Emptying the builder makes the next item start a fresh statement with its
					// own header. This method does not undo chunks already executed when a later
					// one throws.
					sb.Length = 0;
				}
			}

			if (sb.Length > 0)
				sql.ExecNon(sb);
		}

		/// <summary>
		///  This represents the entity "@cpc_training_profile_course_member".
		/// </summary>
		public static string SqlTableName { get { return "`cpc_training_profile_course_member`"; } }
		#endregion

		#region Static Helper methods to create the SQL commands.



        /// <summary>
        /// This defines the field names for the table.
        /// </summary>
        public static class SqlFieldNames
        {
            /// <summary>
            /// This represents the entity "profile_member_id".
            /// </summary>
            public static string ProfileMemberId { get { return "`cpc_training_profile_course_member`.`profile_member_id`"; } }

            /// <summary>
            /// This represents the entity "profile_id".
            /// </summary>
            public static string ProfileId { get { return "`cpc_training_profile_course_member`.`profile_id`"; } }

            /// <summary>
            /// This represents the entity "course_id".
            /// </summary>
            public static string CourseId { get { return "`cpc_training_profile_course_member`.`course_id`"; } }

            /// <summary>
            /// This represents the entity "comp_code".
            /// </summary>
            public static string CompCode { get { return "`cpc_training_profile_course_member`.`comp_code`"; } }

            /// <summary>
            /// This represents the entity "mem_code".
            /// </summary>
            public static string MemCode { get { return "`cpc_training_profile_course_member`.`mem_code`"; } }

            /// <summary>
            /// This represents the entity "intent_id".
            /// </summary>
            public static string IntentId { get { return "`cpc_training_profile_course_member`.`intent_id`"; } }

            /// <summary>
            /// This represents the entity "training_id".
            /// </summary>
            public static string TrainingId { get { return "`cpc_training_profile_course_member`.`training_id`"; } }

            /// <summary>
            /// This represents the entity "deleted".
            /// </summary>
            public static string Deleted { get { return "`cpc_training_profile_course_member`.`deleted`"; } }

            /// <summary>
            /// This represents the entity "created".
            /// </summary>
            public static string Created { get { return "`cpc_training_profile_course_member`.`created`"; } }

            /// <summary>
            /// This represents the entity "updated".
            /// </summary>
            public static string Updated { get { return "`cpc_training_profile_course_member`.`updated`"; } }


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
				// The age limit is the value returned at registration. Because the cache is a
				// static field, registration happens once per type.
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
					// The snapshot is built under the lock, so callers can iterate it while Set
					// and Flush continue.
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
					return "cpc_training_profile_course_member";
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
			public CpcTrainingProfileCourseMember Get(string cacheKey)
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

					// The comparison is strict, so an entry exactly MaxCacheAge old is expired. A
					// zero or negative MaxCacheAge means no entry is ever served.
					if (rec.Age < MaxCacheAge)
						return rec.Item;

					// An expired entry is nulled rather than removed. Its key stays in the
					// dictionary, and Count and Items still include it until Set writes over it.
					_items[cacheKey] = null;

					return null;
				}
			}

			/// <summary>
			/// This will add an item to the cache or replace the existing one with the same key.
			/// </summary>
			public void Set(string cacheKey, CpcTrainingProfileCourseMember rec)
			{
				// The timestamp is taken before the lock is acquired, so age counts from the call
				// rather than from insertion.
				CacheRec cr = new CacheRec(cacheKey, rec);

				lock (_items)
				{
					// Set replaces an expired null entry as well as a live one.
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
			public CacheRec(string cacheKey, CpcTrainingProfileCourseMember rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				// UtcNow keeps Age free of local time-zone and daylight-saving changes.
				Created = DateTime.UtcNow;
			}

			/// <summary>
			/// This represents the key used by the cache to identify the record in a Dictionary.
			/// </summary>
			public string CacheKey { get; private set; }

			/// <summary>
			/// This represents the record contained within the cache.
			/// </summary>
			public CpcTrainingProfileCourseMember Item { get; private set; }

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
