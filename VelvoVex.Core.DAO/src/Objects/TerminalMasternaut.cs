using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects {

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using EInsertOption = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption;

/// <summary>
/// Auto generated mysql database access class for "terminal_masternaut" table.
/// </summary>
[SqlName("terminal_masternaut", false)]
public class TerminalMasternaut : IDbCrud
{
	#region Class Fields

    [SqlName("comp_code", false)]
    public string CompCode { get; set; }

	[SqlName("is_live", false, true)]
	public bool IsLive { get; set; }

	[SqlName("masternaut_user", true)]
	public string MasternautUser { get; private set; }

	[SqlName("masternaut_pass", false, true)]
	public string MasternautPass { get; set; }

		
	[SqlName("last_run")]
	public DateTime? LastRun { get; set; }

	[SqlName("last_run_veh_count")]
	public int? LastRunVehCount { get; set; }

	[SqlName("last_run_position_count")]
	public int? LastRunPositionCount { get; set; }

		
	[SqlName("request_from")]
	public DateTime? RequestFrom { get; set; }

		
	[SqlName("request_to")]
	public DateTime? RequestTo { get; set; }

	[SqlName("total_runs", false, true)]
	public int TotalRuns { get; set; }

	[SqlName("in_error", false, true)]
	public bool InError { get; set; }

	[SqlName("last_error_message", false, true)]
	public string LastErrorMessage { get; set; }

	[SqlName("last_error_time", false, true)]
	public DateTime? LastErrorTime { get; set; }

    #endregion

    public string ToString_PrimaryKey()
    {
        return $"[PK  MasternautUser='{MasternautUser}' ]";
    }

    public override string ToString()
    {
        return $"[TerminalMasternaut CompCode='{CompCode}' IsLive='{IsLive}' MasternautUser='{MasternautUser}' MasternautPass='{MasternautPass}' LastRun='{LastRun.MyDt()}' LastRunVehCount='{LastRunVehCount}' LastRunPositionCount='{LastRunPositionCount}' RequestFrom='{RequestFrom.MyDt()}' RequestTo='{RequestTo.MyDt()}' TotalRuns='{TotalRuns}' InError='{InError}' LastErrorMessage='{LastErrorMessage}' LastErrorTime='{LastErrorTime.MyDt()}' ]";
    }

    #region Class Construction

	public TerminalMasternaut(

		string compCode,
		bool isLive,
		string masternautUser,
		string masternautPass,
		DateTime? lastRun,
		int? lastRunVehCount,
		int? lastRunPositionCount,
		DateTime? requestFrom,
		DateTime? requestTo,
		int totalRuns,
		bool inError,
		string lastErrorMessage,
		DateTime? lastErrorTime
	)
	{
        CompCode = compCode;
		IsLive = isLive;
		MasternautUser = masternautUser;
		MasternautPass = masternautPass;
		LastRun = lastRun;
		LastRunVehCount = lastRunVehCount;
		LastRunPositionCount = lastRunPositionCount;
		RequestFrom = requestFrom;
		RequestTo = requestTo;
		TotalRuns = totalRuns;
		InError = inError;
		LastErrorMessage = lastErrorMessage;
		LastErrorTime = lastErrorTime;
	}

	#endregion

	#region Class Public Methods

	/// <summary>
	/// Update the database to match the changed values in this object
	/// </summary>
	/// <returns>Update query generated</returns>
	/// <param name="sql">Access the database through this object</param>
	public string Update(ISql sql)
	{
		string q = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(q);
		return q;
	}

	/// <summary>
	/// Insert a new row in the database containing the values in this object
	/// </summary>
	/// <returns>Insert query generated</returns>
	/// <param name="sql">The connection object to the database</param>
	public string Insert(ISql sql) => Insert(sql, EInsertOption.plain);

	/// <summary>
	/// Insert a new row in the database containing the values in this object
	/// </summary>
	/// <returns>Insert query generated</returns>
	/// <param name="sql">The connection object to the database</param>
	/// <param name="insertOption">Plain, Delayed or Ignore</param>
	public string Insert(ISql sql, EInsertOption insertOption)
	{
        string q = SqlAtt.GetInsertQuery(this, true, insertOption);

		sql.ExecNon(q);

		return q;
	}

	/// <summary>
	/// Select a single record from the database using the primary key.
	/// </summary>
	/// <returns>The record from the database, or null if not found.</returns>
	/// <param name="sql">The connection object to the database</param>
	/// <param name="masternautUser">Masternaut user. </param>
	/// <param name="useCache">Use the cache for a faster lookup? </param>
	public static TerminalMasternaut Select(ISql sql, string masternautUser, bool useCache = false) {

		if(useCache)
		{
			// The key format must match the one SelectList_Int uses, otherwise rows cached from a
			// list query are never found here.
			var cacheKey = $"PK_{masternautUser}";

			TerminalMasternaut item = _cache.Get(cacheKey);

			// A null record counts as a miss, so a user with no row is looked up in the database
			// again on every call.
			if(item != null) return item;

			// not in cache, must refresh from database

			item = Select(sql, masternautUser, false);

			// The result is stored even when it is null, replacing any expired entry for this key.
			_cache.Set(cacheKey, item);

			return item;
		}

		string q = SelectFieldList + " WHERE `terminal_masternaut`.`masternaut_user` = " + sql.Esc(masternautUser);
		
		using (IRtMySqlDataReader r = sql.Exec(q))
		{
			// Only the first matching row is read and any further rows are ignored.
			if(r.Read()) return PopRec(r);
		}
		return null;
	}

	/// <summary>
	/// Select multiple records from the database using an optional where clause.
	/// </summary>
	/// <returns>The select list.</returns>
	/// <param name="sql">The connection object to the database</param>
	/// <param name="where">Valid SQL to go after the WHERE in a SELECT statement</param>
	/// <param name="addResultToCache">Add the results of this query to the cache.</param>
	public static List<TerminalMasternaut> SelectList(

		ISql sql,
		string @where = null,
		bool addResultToCache = false)
	{
		string q = SelectFieldList;

		// The where text is appended as given. Null or empty selects every row.
		if(! string.IsNullOrEmpty(@where)) q += " WHERE " + @where;

		return SelectList_Int(sql, q, addResultToCache);
	}

	/// <summary>
	/// Select multiple records from the database using a supplied join, and an optional where clause.
	/// </summary>
	/// <returns>The select list.</returns>
	/// <param name="sql">The connection object to the database</param>
	/// <param name="join">Valid SQL to follow an JOIN clause</param>
	/// <param name="where">Valid SQL to go after the WHERE clause in a SELECT statement</param>
	/// <param name="addResultToCache">Add the results of this query to the cache.</param>
	public static List<TerminalMasternaut> SelectList_WithJoin(

		ISql sql,
		string join,
		string @where = null,
		bool addResultToCache = false)
	{
		// The column order must stay the same as SelectFieldList, because PopRec reads by
		// position. The join text follows JOIN directly, so it must name the table and its ON
		// condition.
		string q = "SELECT `terminal_masternaut`.`comp_code`, `terminal_masternaut`.`is_live`, `terminal_masternaut`.`masternaut_user`, `terminal_masternaut`.`masternaut_pass`, `terminal_masternaut`.`last_run`, `terminal_masternaut`.`last_run_veh_count`, `terminal_masternaut`.`last_run_position_count`, `terminal_masternaut`.`request_from`, `terminal_masternaut`.`request_to`, `terminal_masternaut`.`total_runs`, `terminal_masternaut`.`in_error`, `terminal_masternaut`.`last_error_message`, `terminal_masternaut`.`last_error_time` FROM `terminal_masternaut` JOIN " + join;
				
		if(!string.IsNullOrEmpty(@where)) q += " WHERE " + @where;

		return SelectList_Int(sql, q, addResultToCache);
	}

	private static List<TerminalMasternaut> SelectList_Int(
		
		ISql sql,
		string query,
		bool addResultToCache)
	{
		List<TerminalMasternaut> oList = new List<TerminalMasternaut>();
		
		using (IRtMySqlDataReader r = sql.Exec(query))
		{
			while (r.Read())
			{
				oList.Add(PopRec(r));
			}
		}
		
		// Rows are keyed by MasternautUser, so a later row with the same user replaces an earlier
		// one.
		if(addResultToCache)
		{
			foreach(var item in oList)
			{
				var cacheKey = $"PK_{item.MasternautUser}";
				
				_cache.Set(cacheKey, item);
			}
		}
				
		return oList;
	}

	/// <summary>
	/// Ordinals 0 to 12 follow the column order of the SELECT lists. Reorder the columns and these
	/// reads together.
	/// </summary>
	private static TerminalMasternaut PopRec(IRtMySqlDataReader r)
	{
		return new TerminalMasternaut(
			r.GetString(0),
			r.GetBoolean(1),
			r.GetString(2),
			r.GetString(3),
			r.GetDateTimeN(4),
			r.GetInt32N(5),
			r.GetInt32N(6),
			r.GetDateTimeN(7),
			r.GetDateTimeN(8),
			r.GetInt32(9),
			r.GetBoolean(10),
			r.GetString(11),
			r.GetDateTimeN(12)
		);
	}

	/// <summary>
	/// Custom Bulk Insert method, inserts a batch of records in a single query
	/// </summary>
	/// <returns>The insert.</returns>
	/// <param name="sql">The connection object to the database</param>
	/// <param name="items">The list of items to be added as multiple rows into a single query</param>
	/// <param name="includePrimaryKey">Include the primary key field in the query?</param>
	/// <param name="insertOption">Plain, Delayed or Ignore</param>
	public static void BulkInsert(ISql sql, IEnumerable<TerminalMasternaut> items, bool includePrimaryKey = true, EInsertOption insertOption = EInsertOption.plain)
	{
		// Null or empty input does nothing. Count() and the foreach each enumerate the sequence,
		// so a lazily built sequence runs twice.
		if(items == null || items.Count() == 0) return;
		
		StringBuilder b = new StringBuilder();

		foreach(TerminalMasternaut oItem in items)
		{
			// An empty builder means a new statement is starting, so the header is written again
			// after each flush.
			if(b.Length == 0)
			{
				b.Append(SqlAtt.GetInsertHeader(oItem, includePrimaryKey, insertOption));
			}
			else
			{
				b.Append(", ");
			}
			
			b.Append(SqlAtt.GetInsertRow(oItem, includePrimaryKey));

			// 1047552 is 1023 × 1024. The check runs after a row is appended, so a statement can
			// pass this size by up to one row before it is sent.
			if(b.Length > 1047552)
			{
				sql.ExecNon(b);
				b.Length = 0;
			}
		}
		
		// Sends the rows left over after the last full batch.
		if(b.Length > 0)
		{
			sql.ExecNon(b);
		}
	}

#endregion

#region Class Cache

	/// <summary>
	/// Per-process cache of rows keyed by "PK_" plus MasternautUser. Every access to the dictionary
	/// is meant to go through a lock on _items.
	/// </summary>
	class Cache : IAutoCache
	{
		readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

		public Cache()
		{
			// The age limit is whatever RegisterCache returns for this cache.
			MaxCacheAge = AutoCache.RegisterCache(this);
		}
		
		public IEnumerable<ICacheRec> Items 
		{
			get
			{
				lock(_items)
				{
					// Returns a copy built under the lock, so callers can enumerate it while Set
					// or Flush change the dictionary.
					var olist = new List<ICacheRec>(_items.Count);
					
					foreach(CacheRec r in _items.Values)
					{
						olist.Add(r);
					}
					
					return olist;
				}
			}
		}
		
		public TimeSpan MaxCacheAge { get; set; }
		
		public string CacheTableName 
		{
			get 
			{
				return "terminal_masternaut"; 
			}
		}

		public void Flush()
		{
			lock(_items)                  
			{
				_items.Clear();
			}
		}
		
		public int Count()
		{
			return _items.Count();
		}

		public TerminalMasternaut Get(string cacheKey)
		{
			lock(_items)                  
			{
				if(!_items.ContainsKey(cacheKey)) return null;
				
				CacheRec r = _items[cacheKey];
				
				if(r == null) return null;
				
				// An entry is served only while it is strictly younger than MaxCacheAge.
				if(r.Age < MaxCacheAge) return r.Item;
				
				// too old, flag as bad
				_items[cacheKey] = null;
				
				return null;
			}
		}

		public void Set(string cacheKey, TerminalMasternaut rec)
		{
			var cr = new CacheRec(cacheKey, rec);
			
			lock(_items)                  
			{
				if(!_items.ContainsKey(cacheKey))
				{
					_items.Add(cacheKey, cr);
				}
				else
				{
					_items[cacheKey] = cr;
				}
			}
		}
		
		public override string ToString()
		{
			return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
		}
	}

	class CacheRec : ICacheRec
	{
		public string CacheKey { get; private set; }
		
		public TerminalMasternaut Item { get; private set; }
		
		public object ItemAsObject
		{ 
			get { return Item; }
		}

		public DateTime Created { get; private set; }

		public TimeSpan Age 
		{ 
			get 
			{ 
				// Created and Age both use UtcNow, so local clock changes do not skew the age.
				return DateTime.UtcNow - Created;
			}
		}

		public CacheRec(string cacheKey, TerminalMasternaut rec)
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

	/// <summary>
	/// A single instance is shared by all callers and is registered with AutoCache when the type is
	/// initialised.
	/// </summary>
	static readonly Cache _cache = new Cache();

#endregion

#region Class Table and Field Names

	public static string SqlTableName 
	{
		get 
		{
			return "`terminal_masternaut`";
		}
	}
	
	/// <summary>
	/// These names are backticked and qualified by table, so they stay unambiguous in where clauses
	/// used with SelectList_WithJoin.
	/// </summary>
	public static class SqlFieldNames 
	{
		public static string CompCode
		{
			get
			{
				return "`terminal_masternaut`.`comp_code`";
			}
		}

		public static string IsLive
		{
			get
			{
				return "`terminal_masternaut`.`is_live`";
			}
		}

		public static string MasternautUser
		{
			get
			{
				return "`terminal_masternaut`.`masternaut_user`";
			}
		}

		public static string MasternautPass
		{
			get
			{
				return "`terminal_masternaut`.`masternaut_pass`";
			}
		}

		public static string LastRun
		{
			get
			{
				return "`terminal_masternaut`.`last_run`";
			}
		}

		public static string LastRunVehCount
		{
			get
			{
				return "`terminal_masternaut`.`last_run_veh_count`";
			}
		}

		public static string LastRunPositionCount
		{
			get
			{
				return "`terminal_masternaut`.`last_run_position_count`";
			}
		}

		public static string RequestFrom
		{
			get
			{
				return "`terminal_masternaut`.`request_from`";
			}
		}

		public static string RequestTo
		{
			get
			{
				return "`terminal_masternaut`.`request_to`";
			}
		}

		public static string TotalRuns
		{
			get
			{
				return "`terminal_masternaut`.`total_runs`";
			}
		}

		public static string InError
		{
			get
			{
				return "`terminal_masternaut`.`in_error`";
			}
		}

		public static string LastErrorMessage
		{
			get
			{
				return "`terminal_masternaut`.`last_error_message`";
			}
		}

		public static string LastErrorTime
		{
			get
			{
				return "`terminal_masternaut`.`last_error_time`";
			}
		}
	}
	
	/// <summary>
	/// This is the field list used in SQL queries, it includes table references.
	/// </summary>
	private const string SelectFieldList = "SELECT "
		+ "`terminal_masternaut`.`comp_code`, "
		+ "`terminal_masternaut`.`is_live`, "
		+ "`terminal_masternaut`.`masternaut_user`, "
		+ "`terminal_masternaut`.`masternaut_pass`, "
		+ "`terminal_masternaut`.`last_run`, "
		+ "`terminal_masternaut`.`last_run_veh_count`, "
		+ "`terminal_masternaut`.`last_run_position_count`, "
		+ "`terminal_masternaut`.`request_from`, "
		+ "`terminal_masternaut`.`request_to`, "
		+ "`terminal_masternaut`.`total_runs`, "
		+ "`terminal_masternaut`.`in_error`, "
		+ "`terminal_masternaut`.`last_error_message`, "
		+ "`terminal_masternaut`.`last_error_time` "		
		+ "FROM `terminal_masternaut`";

#endregion
} // class
} // namespace
