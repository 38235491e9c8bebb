/*
 * Maps rows of the member_day_site table, keyed by MemCode and T, to MemberDaySite objects. Reads
 * use fixed column lists, and PopRec turns each row into an object by column position. Writes are
 * built by SqlAtt from the properties. A static in-process cache, keyed
 * "PK_{memCode}_{T.MyDate()}", is filled by Select when useCache is set and by the list queries
 * when addResultToCache is set. Entries expire by age against a MaxCacheAge that
 * AutoCache.RegisterCache supplies. BulkInsert groups many rows into multi-row INSERT statements
 * and sends each one when it passes a size threshold.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlNameAttribute("member_day_site", false, true, false, false, false)]
	public class MemberDaySite
		: IDbCrud
	{
		/// <summary>
		/// Column names qualified with the table name and backticks, for building where or join
		/// text that callers pass to SelectList or SelectList_WithJoin. The table prefix keeps
		/// names clear once other tables are joined in.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string MemCode{get{return "`member_day_site`.`mem_code`";}}
			public static string CompCode{get{return "`member_day_site`.`comp_code`";}}
			public static string T{get{return "`member_day_site`.`t`";}}
			public static string OutOfDate{get{return "`member_day_site`.`out_of_date`";}}
			public static string Site{get{return "`member_day_site`.`site`";}}
		}

		/// <summary>
		/// The column order here is the order PopRec reads by index. Adding or reordering columns
		/// means changing PopRec too.
		/// </summary>
		private const string SelectFieldList = "SELECT `member_day_site`.`mem_code`, `member_day_site`.`comp_code`, `member_day_site`.`t`, `member_day_site`.`out_of_date`, `member_day_site`.`site` FROM `member_day_site`";

		[SqlNameAttribute("mem_code", true, true, false, false, false)]
		public int MemCode { get; private set; }

		[SqlNameAttribute("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }

		[SqlNameAttribute("t", true, true, false, false, false)]
		public DateTime T { get; private set; }

		[SqlNameAttribute("out_of_date", false, true, false, false, false)]
		public bool OutOfDate { get; set; }

		[SqlNameAttribute("site", false, true, false, false, false)]
		public int Site { get; set; }



		/// <summary>
		/// MemCode and T together pick out one row. Select filters on this same pair, and it is the
		/// same pair the cache key is made from.
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK MemCode='{0}' T='{1}' ]", MemCode, T.MyDate());
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[MemberDaySite MemCode='{0}' CompCode='{1}' T='{2}' OutOfDate='{3}' Site='{4}' ]", MemCode, CompCode, T.MyDate(), OutOfDate, Site);
		}

		[DebuggerStepThrough]
		public MemberDaySite (int memCode, string compCode, DateTime t, bool outOfDate, int site)
		{
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.T = t;
			this.OutOfDate = outOfDate;
			this.Site = site;
		}

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string qry = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(qry);
			return qry;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.standard);
		}

		/// <summary>
		/// Takes its query from SqlAtt.GetInsertQuery with includePrimaryKey true, so MemCode and T
		/// are written as given. It returns the SQL text it ran.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string qry = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(qry);
			return qry;
		}

		
		[DebuggerStepThrough]
		public static MemberDaySite Select(ISql sql, int memCode, DateTime t, bool useCache = false)
		{

      		// On a cache miss, the recursive call with useCache false reads the database and its
      		// result is stored under the key. A later call inside MaxCacheAge then gets the stored
      		// object without a query.
      		if(useCache)
			{
				string cacheKey = string.Format("PK_{0}_{1}", memCode, t.MyDate());
				MemberDaySite rec1 = _cache.Get(cacheKey);
				if(rec1 != null)
					return rec1;
				rec1 = Select(sql, memCode, t, false);
				_cache.Set(cacheKey, rec1);
				return rec1;
			}
			
			// Both key values go through sql.Esc before they are joined into the query.
			string qry = "SELECT `member_day_site`.`mem_code`, `member_day_site`.`comp_code`, `member_day_site`.`t`, `member_day_site`.`out_of_date`, `member_day_site`.`site` FROM `member_day_site` WHERE `member_day_site`.`mem_code` = " + sql.Esc(memCode) + " AND `member_day_site`.`t` = " + sql.Esc(t);

			using(IRtMySqlDataReader r = sql.Exec(qry))
			{
				// Only the first row read is used, and null is returned when no row matches.
				if(r.Read())
					return PopRec(r);
				return null;
			}
		}

		[DebuggerStepThrough]
		public static List<MemberDaySite> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string qry = SelectFieldList;
			if(!string.IsNullOrEmpty(where))
				qry += " WHERE " + where;
			return SelectList_Int(sql, qry, addResultToCache);
		}

		/// <summary>
		/// join is added after " JOIN " as given, so it must contain the table and its ON
		/// condition. Only member_day_site columns are selected, so PopRec's positions still hold.
		/// </summary>
		[DebuggerStepThrough]
		public static List<MemberDaySite> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			string qry = "SELECT `member_day_site`.`mem_code`, `member_day_site`.`comp_code`, `member_day_site`.`t`, `member_day_site`.`out_of_date`, `member_day_site`.`site` FROM `member_day_site` JOIN " + join;
			if(!string.IsNullOrEmpty(where))
				qry += " WHERE " + where;
			return SelectList_Int(sql, qry, addResultToCache);
		}

		private static List<MemberDaySite> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<MemberDaySite> ret = new List<MemberDaySite>();

			using(IRtMySqlDataReader r = sql.Exec(query))
				while (r.Read())
					ret.Add(PopRec(r));

			// Each row read replaces any cached entry under its primary-key string, and its age
			// starts again from now.
			if(addResultToCache) {
				foreach(MemberDaySite rec in ret)
					{
						string cacheKey = string.Format("PK_{0}_{1}", rec.MemCode, rec.T.MyDate());
						_cache.Set(cacheKey, rec);
					}
			}

			return ret;
		}

		/// <summary>
		/// Reads by position in SELECT order: mem_code, comp_code, t, out_of_date, site.
		/// </summary>
		private static MemberDaySite PopRec(IRtMySqlDataReader r)
		{
			return new MemberDaySite(
				r.GetInt32(0),
				r.GetString(1),
				r.GetDateTime(2),
				r.GetBoolean(3),
				r.GetInt32(4)
			);
		}

		/// <summary>
		/// Inserts many MemberDaySites in one go. This uses the mySQL limit; and breaks the inserts
		/// into blocks less than the max upload size.  Make sure the mySQL server variable
		/// "max_allowed_packet" is sufficent.
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="items"></param>
		/// <param name="includePrimaryKey"></param>
		/// <param name="insertOption"></param>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<MemberDaySite> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.standard)
		{
			// A null or empty sequence sends nothing.
			if(items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();
			foreach(MemberDaySite rec in items)
			{
				// An empty builder means a new statement has begun. It gets the header from
				// SqlAtt.GetInsertHeader, and each later row in the same batch is joined to it
				// with ", ".
				if(sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				else
					sb.Append(", ");

				sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

				// When the text passes maxPacketSize - 1024 characters the batch is sent and the
				// builder cleared, so the next row starts a new statement with a fresh header. A
				// sent statement is at most the threshold plus one row.
				if(sb.Length > SqlAtt.maxPacketSize - 1024) {
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			if(sb.Length > 0)
				sql.ExecNon(sb);
		}

		public static string SqlTableName{get{return "`member_day_site`";}}


		#region Database caching

		/// <summary>
		/// A static initializer, so the cache is built and registered with AutoCache once for the
		/// type. It is shared by every caller in the process.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		private class Cache
			: IAutoCache
		{
			public TimeSpan MaxCacheAge{get; set;}
			public string CacheTableName{get{return "member_day_site";}}
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
			/// <summary>
			/// Returns a copy made under the lock, so callers can walk the entries while other
			/// threads go on calling Set or Flush.
			/// </summary>
			public IEnumerable<ICacheRec> Items{get{
				lock(_items)
				{
					List<ICacheRec> l = new List<ICacheRec>(_items.Count);
					foreach(CacheRec rec in _items.Values)
						l.Add(rec);
					return l;
				}
			}}
			
			public Cache()
			{
				// Registration returns the maximum age that Get uses to decide whether an entry is
				// still usable.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}
			
			public void Flush() 
			{
				lock(_items)
					_items.Clear();
			}
			
			public int Count() 
			{return _items.Count();}

			public MemberDaySite Get(string cacheKey)
			{
				lock(_items)
				{
					// Any of three cases gives null: the key is missing, it holds a null entry, or
					// the entry's age has reached MaxCacheAge.
					if(!_items.ContainsKey(cacheKey)) // not in cache return null
						return null;

					CacheRec rec = _items[cacheKey];
					if(rec == null)
						return null;

					if(rec.Age < MaxCacheAge) // got it and its not out of date
						return rec.Item;

					// An expired entry is replaced by null and its key stays in the dictionary.
					// Count still counts it.
					_items[cacheKey] = null; // out of date, we'll let get garbage collect remove it
					return null;
				}
			}
			
			/// <summary>
			/// Set overwrites an existing key, and the new CacheRec's Created time starts the age
			/// over.
			/// </summary>
			public void Set(string cacheKey, MemberDaySite rec)
			{
				CacheRec cr = new CacheRec(cacheKey, rec);
				lock(_items)
				{
					if(!_items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, cr);
						return;
					}		
					_items[cacheKey] = cr;		
				}
			}
			
			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}

		private class CacheRec
			: ICacheRec
		{
			public string CacheKey{get; private set;}
			public MemberDaySite Item{get; private set;}
			public object ItemAsObject{get{return Item;}}
			public DateTime Created{get; private set;}
			/// <summary>
			/// Age is measured from the UTC time taken when the record was built, and it grows on
			/// every read.
			/// </summary>
			public TimeSpan Age{get{return DateTime.UtcNow - Created;}}
			public CacheRec(string cacheKey, MemberDaySite rec)
			{
				this.CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}
			
			public override string ToString()
			{
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}
		#endregion
	}
}
