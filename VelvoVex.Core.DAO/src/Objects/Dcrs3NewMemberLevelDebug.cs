/*
 * Maps rows of the dcrs3_new_member_level_debug table to objects and back, building SQL text
 * through SqlAtt helpers and running it through ISql. Every read path (Select, SelectList,
 * SelectList_WithJoin) ends in PopRec, which reads columns by position, so each SELECT column list
 * must keep the order id, mem_code, profile_id, level_start, gross_points, created. A private
 * static cache keyed "PK_{id}" is filled by Select with useCache and by list selects with
 * addResultToCache, and its entries expire against a MaxCacheAge obtained from AutoCache
 * registration. Insert writes back the new Id, while BulkInsert packs many rows into size-limited
 * multi-row INSERT statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Globalization;
namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs3_new_member_level_debug", false, true, false, false, false)]
	public class Dcrs3NewMemberLevelDebug
		: IDbCrud
	{
		//
		// Fields
		//

		[SqlName( "id", true, true, false, false, true)]
		public int Id { get; private set; }

		[SqlName( "mem_code", false, true, false, false, false)]
		public int MemCode { get; set; }

		[SqlName( "profile_id", false, true, false, false, false)]
		public int ProfileId { get; set; }

		[SqlName( "level_start", false, true, false, false, false)]
		public decimal LevelStart { get; set; }

		[SqlName( "gross_points", false, true, false, false, false)]
		public decimal GrossPoints { get; set; }

		/// <summary>
		/// The public constructor does not set Created, so it keeps DateTime's default until the
		/// object is rebuilt from a database row.
		/// </summary>
		[SqlName( "created", false, true, false, true, false)]
		public DateTime Created { get; set; }

		//
		// Methods
		//

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format(CultureInfo.CurrentCulture, "[PK Id='{0}' ]", Id);
		}
	

		[DebuggerStepThrough]
		public override string ToString()
		{
			// Created is left out of this text, unlike the other columns.
			return string.Format(CultureInfo.CurrentCulture, "[Dcrs3NewMemberLevelDebug Id='{0}' MemCode='{1}' ProfileId='{2}' LevelStart='{3}' GrossPoints='{4}' ]", Id, MemCode, ProfileId, LevelStart, GrossPoints);
		}
		
		/// <summary>
		/// Builds a record that is not yet stored. Id stays 0 until Insert assigns it from the
		/// database.
		/// </summary>
		[DebuggerStepThrough]
		public Dcrs3NewMemberLevelDebug(int memCode, int profileId, decimal levelStart, decimal grossPoints)
		{
			MemCode = memCode;
			ProfileId = profileId;
			LevelStart = levelStart;
			GrossPoints = grossPoints;
		}
		
		/// <summary>
		/// Used only by PopRec, to rebuild a stored row with all six columns including Id and
		/// Created.
		/// </summary>
		[DebuggerStepThrough]
		private Dcrs3NewMemberLevelDebug(int id, int memCode, int profileId, decimal levelStart, decimal grossPoints, DateTime created)
		{
			Id = id;
			MemCode = memCode;
			ProfileId = profileId;
			LevelStart = levelStart;
			GrossPoints = grossPoints;
			Created = created;
		}		

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The query text is built from the current property values. It is returned after
			// execution so the caller can log it.
			string update_query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(update_query);
			return update_query;
		}
	

		[DebuggerStepThrough]		
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.None);
		}
		

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption );
			sql.ExecNon(query);
			// After the insert, Id holds the new row's id, cast to int. Later Update calls and
			// cache keys depend on this value.
			Id = (int)sql.LastInsertID;
			return query;
		}
		
	
		[DebuggerStepThrough]
		public static Dcrs3NewMemberLevelDebug Select(ISql sql, int id, bool useCache = false )
		{
			// On a cache miss, the method calls itself with useCache false to query the database
			// and stores the result. When no row exists, null is stored. Get then returns that
			// null, so each later lookup of a missing id queries again and overwrites the entry.
			if( useCache)
			{
				string cache_key = string.Format(CultureInfo.CurrentCulture, "PK_{0}", id );
				Dcrs3NewMemberLevelDebug cache_rec = _cache.Get(cache_key);
				if( cache_rec != null)
					return cache_rec;
			
				cache_rec = Select(sql, id, false);
				_cache.Set(cache_key, cache_rec);
				return cache_rec;
			}
			// id passes through sql.Esc before concatenation. The column order here must match the
			// indexes PopRec reads.
			string query ="SELECT `dcrs3_new_member_level_debug`.`id`, `dcrs3_new_member_level_debug`.`mem_code`, `dcrs3_new_member_level_debug`.`profile_id`, `dcrs3_new_member_level_debug`.`level_start`, `dcrs3_new_member_level_debug`.`gross_points`, `dcrs3_new_member_level_debug`.`created` FROM `dcrs3_new_member_level_debug` WHERE `dcrs3_new_member_level_debug`.`id` = " + sql.Esc(id);				
			using(IRtMySqlDataReader r = sql.Exec(query))
			{				
				// Only the first row is read, and an id with no row yields null.
				if( r.Read())
					return PopRec(r);
				return null;
			}
		}
		
		[DebuggerStepThrough]
		public static List<Dcrs3NewMemberLevelDebug> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			// where is SQL condition text, appended as given after " WHERE ". When it is null or
			// empty, every row in the table is returned.
			string query = SelectFieldList; 
			if(!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		[DebuggerStepThrough]
		public static List<Dcrs3NewMemberLevelDebug> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false )
		{
			// join is placed directly after "JOIN ", so it must carry the joined table and its ON
			// clause. Only this table's six columns are selected and read.
			string query = "SELECT `dcrs3_new_member_level_debug`.`id`, `dcrs3_new_member_level_debug`.`mem_code`, `dcrs3_new_member_level_debug`.`profile_id`, `dcrs3_new_member_level_debug`.`level_start`, `dcrs3_new_member_level_debug`.`gross_points`, `dcrs3_new_member_level_debug`.`created` FROM `dcrs3_new_member_level_debug` JOIN " + join;
			if(!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		private static List<Dcrs3NewMemberLevelDebug> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<Dcrs3NewMemberLevelDebug> results = new List<Dcrs3NewMemberLevelDebug>();	
			using( IRtMySqlDataReader r = sql.Exec(query) )
			{
				// The reader is read to the end and disposed before any record is put in the
				// cache.
				while(r.Read())
					results.Add(PopRec(r));
			}
			if( addResultToCache )
			{
				// Each record is cached under its own Id and replaces any entry already held for
				// that key.
				foreach(Dcrs3NewMemberLevelDebug rec in results )
				{
					string cache_key = string.Format(CultureInfo.CurrentCulture, "PK_{0}", rec.Id);
					_cache.Set( cache_key, rec);
				}				
			}
			return results;
		}

		private static Dcrs3NewMemberLevelDebug PopRec(IRtMySqlDataReader r)
		{
			// Indexes 0 to 5 follow the SELECT column order, so any change to a column list must
			// be mirrored here.
			return new Dcrs3NewMemberLevelDebug(
				r.GetInt32(0), //int id
				r.GetInt32(1), //int mem_code
				r.GetInt32(2), //int profile_id
				r.GetDecimal(3), //decimal level_start
				r.GetDecimal(4), //decimal gross_points
				r.GetDateTime(5) //DateTime created
			);
		}
		
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3NewMemberLevelDebug> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None )
		{
			// Count() walks the sequence once and the foreach walks it again, so a lazy sequence
			// is evaluated twice. A null or empty input sends no query.
			if(items == null || items.Count() == 0 )
				return;
			StringBuilder query_builder = new StringBuilder();
			foreach(Dcrs3NewMemberLevelDebug i in items)
			{
				// The first row of each batch gets the INSERT header, and later rows are joined
				// with ", " into one multi-row statement.
				if( query_builder.Length == 0 )
					query_builder.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));		 
				else	
					query_builder.Append(", ");
				query_builder.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));
				
				// The size check runs after a row is appended, so a batch can pass the limit by
				// one row. For example, 1047500 chars plus a 100-char row gives 1047600, which is
				// over 1047552, so the batch runs and the next row starts a new header.
				if( query_builder.Length > 1047552 ) //(1024*1024)-1024
				{
					sql.ExecNon(query_builder);
					query_builder.Length = 0;
				}
			}
			// Sends the last partial batch. Bulk inserted items do not get their Id values set.
			if( query_builder.Length > 0 )						
				sql.ExecNon(query_builder);
		}

		//
		// Cache
		//
		
		private static readonly Cache _cache = new Cache();
		
		/// <summary>
		/// Registering with AutoCache at construction supplies MaxCacheAge.
		/// </summary>
		private class Cache : IAutoCache
		{		
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				MaxCacheAge = AutoCache.RegisterCache(this);
			}
			
			public IEnumerable<ICacheRec> Items
			{
				get
				{	
					lock(_items)
					{
						// Returns a copy taken under the lock, so callers can enumerate it while
						// other threads call Set or Flush.
						List<ICacheRec> copy = new List<ICacheRec>(_items.Count);
						foreach(CacheRec item in _items.Values )				
							copy.Add(item);
						return copy;
					}
				}
			}
		
			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName
			{
				get { return "dcrs3_new_member_level_debug"; }
			}
		
			public void Flush()
			{
				lock(_items)
					_items.Clear();
			}
			
			public int Count()
			{
				return _items.Count();
			}
			
			public Dcrs3NewMemberLevelDebug Get(string cacheKey)
			{
				lock(_items)
				{
					if( !_items.ContainsKey(cacheKey) )
						return null;
					CacheRec cache_item = _items[cacheKey];
					if( cache_item == null )
						return null;
					// An entry younger than MaxCacheAge is returned. An expired one is set to null
					// rather than removed, so its key stays counted until Set replaces it.
					if( cache_item.Age < MaxCacheAge )
						return cache_item.Item;
					_items[cacheKey] = null;
					return null;
				}
			}		

			public void Set(string cacheKey, Dcrs3NewMemberLevelDebug rec)
			{
				CacheRec cache_item = new CacheRec(cacheKey, rec);
				lock(_items)
				{
					// Inserting or overwriting both create a new CacheRec, so the entry's age
					// restarts from now.
					if( !_items.ContainsKey(cacheKey) )
						_items.Add(cacheKey, cache_item);				
					else
						_items[cacheKey] = cache_item;
				}
			}		
			
			public override string ToString()
			{
				return string.Format(CultureInfo.CurrentCulture, "[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}		
		}
		
		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
		
			public Dcrs3NewMemberLevelDebug Item { get; private set; }
			
			public object ItemAsObject
			{
				get { return Item; }
			}
			
			public DateTime Created { get; private set; }
			
			public TimeSpan Age
			{
				// Age is measured in UTC from when the entry was cached, not from when the row was
				// read.
				get { return DateTime.UtcNow - Created; }
			}
			
			public CacheRec(string cacheKey, Dcrs3NewMemberLevelDebug rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}
			
			public override string ToString()
			{
				return string.Format(CultureInfo.CurrentCulture, "[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}
		
		//
		// SQL Generation Functions
		//

		public static string SqlTableName
		{
			get
			{
				// Backtick-quoted table name, for callers that build their own query text.
				return "`dcrs3_new_member_level_debug`";
			}
		}	
	
		/// <summary>
		/// Table-qualified, quoted column names for where and join text, so columns stay
		/// unambiguous when a joined table has the same column names.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id
			{
				get
				{
					return "`dcrs3_new_member_level_debug`.`id`";
				}			
			}

			public static string MemCode
			{
				get
				{
					return "`dcrs3_new_member_level_debug`.`mem_code`";
				}			
			}

			public static string ProfileId
			{
				get
				{
					return "`dcrs3_new_member_level_debug`.`profile_id`";
				}			
			}

			public static string LevelStart
			{
				get
				{
					return "`dcrs3_new_member_level_debug`.`level_start`";
				}			
			}

			public static string GrossPoints
			{
				get
				{
					return "`dcrs3_new_member_level_debug`.`gross_points`";
				}			
			}

			public static string Created
			{
				get
				{
					return "`dcrs3_new_member_level_debug`.`created`";
				}			
			}
		}

		/// <summary>
		/// SelectList uses this as the base query and appends " WHERE " plus the caller's condition
		/// when one is given.
		/// </summary>
		private const string SelectFieldList = "SELECT `dcrs3_new_member_level_debug`.`id`, `dcrs3_new_member_level_debug`.`mem_code`, `dcrs3_new_member_level_debug`.`profile_id`, `dcrs3_new_member_level_debug`.`level_start`, `dcrs3_new_member_level_debug`.`gross_points`, `dcrs3_new_member_level_debug`.`created` FROM `dcrs3_new_member_level_debug`";
	}
}
