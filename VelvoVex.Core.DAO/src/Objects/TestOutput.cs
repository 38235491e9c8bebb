using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("test_output", false, true, false, false, false)]
	public class TestOutput: IDbCrud {
		[SqlName("i", true, true, false, false, false)]
		public int I { get; private set; }
		
		[SqlName("d", false, true, false, false, false)]
		public double D { get; set; }
		
		[SqlName("s", false, true, false, false, false)]
		public string S { get; set; }
		
		[SqlName("b", false, true, false, false, false)]
		public bool B { get; set; }
		
		[SqlName("lu", false, true, false, false, false)]
		public ulong? Lu { get; set; }
		
		[SqlName("de", false, true, false, false, false)]
		public decimal De { get; set; }
		
		/// <summary>
		/// Created is set only by the private constructor when a row is read, so objects built with
		/// the public constructor keep the default DateTime until they are reloaded.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }
		
        [DebuggerStepThrough]
		public string ToString_PrimaryKey() { return $"[PK I='{I}' ]"; }
        [DebuggerStepThrough]
		public override string ToString() { return $"[TestOutput I='{I}' D='{D}' S='{S}' B='{B}' Lu='{Lu}' De='{De}' ]"; }
		
        [DebuggerStepThrough]
		public TestOutput(int i, double d, string s, bool b, ulong? lu, decimal de) {
			I = i;
			D = d;
			S = s;
			B = b;
			Lu = lu;
			De = de;
		}
		
        /// <summary>
        /// Called by PopRec so that Created, which has no parameter in the public constructor, is
        /// filled from the database row.
        /// </summary>
        [DebuggerStepThrough]
		private TestOutput(int i, double d, string s, bool b, ulong? lu, decimal de, DateTime created) {
			I = i;
			D = d;
			S = s;
			B = b;
			Lu = lu;
			De = de;
			Created = created;
		}
		
        #region Database CRUD Actions
        /// <summary>
        /// Builds the UPDATE text from this object's SqlName-attributed properties, runs it and
        /// returns that text to the caller.
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql) {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            string q = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Looks up one row by I. With useCache the key is "PK_" plus the value, so I = 42 gives
        /// "PK_42", the same key SelectList fills when addResultToCache is true.
        /// </summary>
        [DebuggerStepThrough]
        public static TestOutput Select(ISql sql, int i, bool useCache = false) {
            // The cache can be used to consistently reference a single instance
            // of the object used together by many other objects.
            if(useCache) {
                // Check the cache first
                string cacheKey = $"PK_{i}";
                TestOutput _result = _cache.Get(cacheKey);
                if(_result != null) { return _result; }

                // Get the instance from the database
                _result = Select(sql, i, false);

                // Add the instance to the cache
                _cache.Set(cacheKey, _result);
                // When no row exists, Set stores a record whose Item is null. Get later returns
                // that null, which looks the same as a miss, so the next call queries the database
                // again.
                return _result;
            }

            // Only the first row read is returned. With no matching row the result is null, and
            // nothing is cached on this path.
            string qProper = $"{SelectFieldList} WHERE {SqlFieldNames.I} = {sql.Esc(i)}";
            using(IRtMySqlDataReader r = sql.Exec(qProper)) {
                if(r.Read()) {
                    return PopRec(r);
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up one row by the D and S pair. With useCache the key is "UK0_" plus both values,
        /// so d = 1.5 and s = "x" give "UK0_1.5_x". SelectList never fills these keys.
        /// </summary>
        [DebuggerStepThrough]
        public static TestOutput Select(ISql sql, double d, string s, bool useCache = false) {
            // The cache can be used to consistently reference a single instance
            // of the object used together by many other objects.
            if(useCache) {
                // Check the cache first
                string cacheKey = $"UK0_{d}_{s}";
                TestOutput _result = _cache.Get(cacheKey);
                if(_result != null) { return _result; }

                // Get the instance from the database
                _result = Select(sql, d, s, false);

                // Add the instance to the cache
                _cache.Set(cacheKey, _result);
                return _result;
            }

            string qProper = $"{SelectFieldList} WHERE {SqlFieldNames.D} = {sql.Esc(d)} AND {SqlFieldNames.S} = {sql.Esc(s)}";
            using(IRtMySqlDataReader r = sql.Exec(qProper)) {
                if(r.Read()) {
                    return PopRec(r);
                }
                return null;
            }
        }
        #endregion Database CRUD Actions
		
		#region Database Pull DataTable Lists
		/// <summary>
		/// The column order here must stay in step with the reader calls in PopRec, which read by
		/// position rather than by name.
		/// </summary>
		private const string SelectFieldList = "SELECT `test_output`.`i`, `test_output`.`d`, `test_output`.`s`, `test_output`.`b`, `test_output`.`lu`, `test_output`.`de`, `test_output`.`created` FROM `test_output`";
		
        /// <summary>
        /// The where text is appended as raw SQL after " WHERE ", so any values in it must already
        /// be escaped by the caller. A null or empty where returns every row.
        /// </summary>
        [DebuggerStepThrough]
		public static List<TestOutput> SelectList(ISql sql, string @where = null, bool addResultToCache = false) {
			
			string query = SelectFieldList;
			if(!string.IsNullOrEmpty(@where)) query += $" WHERE {@where}";
			return SelectList_Int(sql, query, addResultToCache);
		}

        [DebuggerStepThrough]
		public static List<TestOutput> SelectList(ISql sql, string join, string @where = null, bool addResultToCache = false) {
			// Lists table-qualified columns in the same order as SelectFieldList, so PopRec still
			// reads the right positions and same-named columns of the joined table do not clash.
			// The join text is placed after JOIN exactly as given.
			string query = $@"SELECT {SqlFieldNames.I}, {SqlFieldNames.D}, {SqlFieldNames.S}, {SqlFieldNames.B}, {SqlFieldNames.Lu}, {SqlFieldNames.De}, {SqlFieldNames.Created} FROM `test_output` JOIN {join}";
			if(!string.IsNullOrEmpty(@where)) query += $" WHERE {@where}";
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		/// <summary>
		/// Shared by both SelectList overloads. It reads every row through PopRec, then optionally
		/// stores each item under its "PK_" key, replacing any cached instance with the newly read
		/// one.
		/// </summary>
		private static List<TestOutput> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			List<TestOutput> _result = new List<TestOutput>();
			using(IRtMySqlDataReader r = sql.Exec(query)) {
				while(r.Read()) {
					_result.Add(PopRec(r));
				}
			}
			
			// Add the result to the cache
			if(addResultToCache) {
				foreach(TestOutput _item in _result) {
					string cacheKey = $"PK_{_item.I}";
					_cache.Set(cacheKey, _item);
				}
			}
			
			return _result;
		}
		
		/// <summary>
		/// Reads columns by ordinal starting at 0, so c must advance once per constructor argument
		/// in SELECT order. Lu uses GetUInt64N to produce the nullable ulong?.
		/// </summary>
		private static TestOutput PopRec(IRtMySqlDataReader r) {
			int c = 0;
			TestOutput _result = new TestOutput(
				r.GetInt32(c++),  // I
				r.GetDouble(c++),  // D
				r.GetStringN(c++),  // S
				r.GetBoolean(c++),  // B
				r.GetUInt64N(c++),  // Lu
				r.GetDecimal(c++),  // De
				r.GetDateTime(c++)  // created
			);
			return _result;
		}
		#endregion Database Pull DataTable Lists
		
		public static class SqlFieldNames {
			public static string I { get { return $"`test_output`.`i`"; } }
			public static string D { get { return $"`test_output`.`d`"; } }
			public static string S { get { return $"`test_output`.`s`"; } }
			public static string B { get { return $"`test_output`.`b`"; } }
			public static string Lu { get { return $"`test_output`.`lu`"; } }
			public static string De { get { return $"`test_output`.`de`"; } }
			public static string Created { get { return $"`test_output`.`created`"; } }
		}
			
		#region Bulk Insert
        /// <summary>
        /// Returns without doing anything for null or empty input. Each statement starts with a
        /// header built from its first item, and each following item is appended as ", " plus its
        /// row text.
        /// </summary>
        [DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TestOutput> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal) {
			if(items == null || items.Count() == 0) { return; }
			StringBuilder qBulkInsert = new StringBuilder();
			foreach(TestOutput item in items) {
				if(qBulkInsert.Length == 0) {
					// includePrimaryKey goes to both the header and every row, so their column
					// lists agree.
					qBulkInsert.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					qBulkInsert.Append(", ");
				}
				qBulkInsert.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Insert in blocks of 1MB
				if(qBulkInsert.Length > SqlAtt.maxPacketSize - 1024) {
					// Once the text passes SqlAtt.maxPacketSize minus 1024 characters, the
					// statement is sent and the builder is emptied, so the next item starts a
					// fresh header. The check runs after appending, so the last row can carry the
					// text past that mark.
					sql.ExecNon(qBulkInsert);
					qBulkInsert.Length = 0;
				}
			}
			// Sends the final partial statement. This is skipped when a flush inside the loop
			// already left the builder empty.
			if(qBulkInsert.Length > 0) {
				sql.ExecNon(qBulkInsert);
			}
		}
		#endregion Bulk Insert

        public static string SqlTableName { get { return "`test_output`"; } }

        #region Cache
        /// <summary>
        /// One cache is shared by every caller in the process. Get, Set, Flush and Items lock the
        /// dictionary.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        private class Cache: IAutoCache {
            /// <summary>
            /// Values can be null, because Get replaces an expired record with null and leaves the
            /// key present.
            /// </summary>
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            #region IAutoCache Interface
            public Cache() {
                // AutoCache.RegisterCache supplies the maximum age, and Get treats entries at or
                // past that age as missing.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// IAutoCache interface
            /// </summary>
            public IEnumerable<ICacheRec> Items {
                get {
                    lock(_items) {
                        // Copies the records under the lock so callers can enumerate them without
                        // holding it. The copy can contain null entries for expired keys.
                        List<ICacheRec> _result = new List<ICacheRec>(_items.Count);
                        foreach(CacheRec _cr in _items.Values) {
                            _result.Add(_cr);
                        }
                        return _result;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName { get { return "test_output"; } }
            
            /// <summary>
            /// IAutoCache interface
            /// </summary>
            public void Flush() {
                lock(_items) {
                    _items.Clear(); 
                }
            }

            /// <summary>
            /// IAutoCache interface
            /// </summary>
            public int Count() { return _items.Count(); }
            #endregion IAutoCache Interface
            
            /// <summary>
            /// Get an instance from the cache. 
            /// NOTE: This method does NOT check the database. It can, however, cache negative 
            /// results (indicating that the results does not exist in the database).
            /// </summary>
            /// <returns>NULL if the instance is not in the cache (or has become stale).</returns>
            public TestOutput Get(string cacheKey) {
                lock(_items) {
                    // Actual item is not in the cache (indicates unloaded in most contexts)
                    if(!_items.ContainsKey(cacheKey)) { return null; }
                    // There are three outcomes. A missing key or a null record returns null. A
                    // record younger than MaxCacheAge returns its Item, which may itself be null.
                    // An older record is replaced by null, so the key stays present but reads as
                    // empty.
                    CacheRec _cr = _items[cacheKey];
                    
                    // Negitive cache result (item doesnt exist)
                    if(_cr == null) { return null; }
                    
                    // Return positive cache results (item exists and is fresh)
                    if(_cr.Age < MaxCacheAge) { return _cr.Item; }
                    
                    // Remove an old result and return not-in-cache to indicate that the item is unloaded
                    _items[cacheKey] = null;
                    return null;
                }
            }

            /// <summary>
            /// Update the cache with the an updated instance of the record.
            /// </summary>
            public void Set(string cacheKey, TestOutput rec) {
                // The record is stamped with the current UTC time before the lock is taken, so
                // adding and replacing both reset the entry's age.
                CacheRec _cr = new CacheRec(cacheKey, rec);
                lock(_items) {
                    // Create a new record
                    if(!_items.ContainsKey(cacheKey)) { 
                        _items.Add(cacheKey, _cr); 
                        return; 
                    }
                    
                    // Replace the existing cache record
                    _items[cacheKey] = _cr;
                }
            }
            
            public override string ToString() { return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']"; }

        }
        
        private class CacheRec: ICacheRec {
            public string CacheKey { get; private set; }

            public TestOutput Item { get; private set; }

            public object ItemAsObject { get { return Item; } }

            public DateTime Created { get; private set; }

            /// <summary>
            /// Age is measured against UtcNow, so local time zone changes do not affect it.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, TestOutput rec) { 
                CacheKey = cacheKey;
                Item = rec; Created = DateTime.UtcNow;
            }
            
            public override string ToString() { return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']"; }
        }
        #endregion Cache
	}
}
