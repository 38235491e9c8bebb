/*
 * Maps one row of the kronos_company table to an object and back. Rows are read through a fixed
 * column list and handed by PopRec to the private constructor, while Insert, Update and BulkInsert
 * pass the object to SqlAtt for the SQL text that ISql then runs. Select by primary key can go
 * through a static per-class cache keyed "PK_{id}", and the list methods can fill that same cache,
 * so all of them share one Cache whose entries expire after MaxCacheAge. SqlFieldNames gives
 * table-qualified column names for building the raw where and join strings the list methods
 * accept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("kronos_company", false, true)]

	public class KronosCompany : IDbCrud
	{
		/// <summary>
		/// PopRec reads columns by position in this order, and SelectList_WithJoin repeats the same
		/// list inline, so adding or moving a column means changing all three together.
		/// </summary>
		private const string SelectFieldList = "SELECT `kronos_company`.`id`, `kronos_company`.`comp_code`, `kronos_company`.`is_live`, `kronos_company`.`username`, `kronos_company`.`pass`, `kronos_company`.`url`, `kronos_company`.`last_run`, `kronos_company`.`total_runs`, `kronos_company`.`in_error`, `kronos_company`.`last_error`, `kronos_company`.`paycodeedit_processed_date`, `kronos_company`.`paycodeedit_processed_last_error`, `kronos_company`.`created`, `kronos_company`.`updated` FROM `kronos_company`";

		/// <summary>
		/// The setter is private, so Id is set only by the private row constructor and by Insert
		/// after the row is written.
		/// </summary>
		[SqlName("id", PrimaryKey: true)]
		public int Id { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("is_live")]
		public bool IsLive { get; set; }

		[SqlName("username")]
		public string Username { get; set; }

		[SqlName("pass")]
		public string Pass { get; set; }

		[SqlName("url")]
		public string Url { get; set; }

		[SqlName("last_run")]
		public DateTime? LastRun { get; set; }

		[SqlName("total_runs")]
		public int TotalRuns { get; set; }

		[SqlName("in_error")]
		public bool InError { get; set; }

		[SqlName("last_error")]
		public string LastError { get; set; }

		[SqlName("paycodeedit_processed_date")]
		public DateTime? PaycodeeditProcessedDate { get; set; }

		[SqlName("paycodeedit_processed_last_error")]
		public string PaycodeeditProcessedLastError { get; set; }

		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; set; }

		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; set; }

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", Id);
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			// Pass is printed as it is only when null or empty; any other value appears as "****".
			// Created and Updated are not included.
			return string.Format("[KronosCompany Id='{0}' CompCode='{1}' IsLive='{2}' Username='{3}' Pass='{4}' Url='{5}' LastRun='{6}' TotalRuns='{7}' InError='{8}' LastError='{9}' PaycodeeditProcessedDate='{10}' PaycodeeditProcessedLastError='{11}' ]", Id, CompCode, IsLive, Username, string.IsNullOrEmpty(Pass) ? Pass : "****", Url, LastRun.MyDt(), TotalRuns, InError, LastError, PaycodeeditProcessedDate.MyDt(), PaycodeeditProcessedLastError);
		}

		#region Constructors
		/// <summary>
		/// Builds an unsaved record: Id stays 0 and Created and Updated keep their default values,
		/// since only the private row constructor sets them.
		/// </summary>
		[DebuggerStepThrough]
		public KronosCompany(string? compCode, bool isLive, string? username, string? pass, string? url, DateTime? lastRun, int totalRuns, bool inError, string? lastError, DateTime? paycodeeditProcessedDate, string? paycodeeditProcessedLastError)
		{
			CompCode = compCode;
			IsLive = isLive;
			Username = username;
			Pass = pass;
			Url = url;
			LastRun = lastRun;
			TotalRuns = totalRuns;
			InError = inError;
			LastError = lastError;
			PaycodeeditProcessedDate = paycodeeditProcessedDate;
			PaycodeeditProcessedLastError = paycodeeditProcessedLastError;
		}

		/// <summary>
		/// Called only from PopRec, with every stored column including the key and both timestamps.
		/// </summary>
		[DebuggerStepThrough]
		private KronosCompany(int id, string? compCode, bool isLive, string? username, string? pass, string? url, DateTime? lastRun, int totalRuns, bool inError, string? lastError, DateTime? paycodeeditProcessedDate, string? paycodeeditProcessedLastError, DateTime created, DateTime updated)
		{
			Id = id;
			CompCode = compCode;
			IsLive = isLive;
			Username = username;
			Pass = pass;
			Url = url;
			LastRun = lastRun;
			TotalRuns = totalRuns;
			InError = inError;
			LastError = lastError;
			PaycodeeditProcessedDate = paycodeeditProcessedDate;
			PaycodeeditProcessedLastError = paycodeeditProcessedLastError;
			Created = created;
			Updated = updated;
		}
		#endregion Constructors

		#region DB
		/// <summary>
		/// Update this object in the database.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Insert this object into the database.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Default);
		}

		/// <summary>
		/// Insert this object into the database.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Id comes from sql.LastInsertID, read right after ExecNon and cast to int. Only Id is
			// copied back, so Created and Updated on this instance stay at their defaults.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			Id = (int)sql.LastInsertID;
			return query;
		}

		[DebuggerStepThrough]
		public static KronosCompany? Select(ISql sql, int id, bool useCache = false)
		{
			// The cache key is "PK_" plus the id, so id 42 gives "PK_42". On a miss the method
			// calls itself with useCache false to query the database and stores the result even
			// when it is null. A stored null Item comes back from Get as null and counts as
			// another miss, so an absent id is queried on every call.
			if (useCache)
			{
				string cacheKey = string.Format("PK_{0}", id);
				KronosCompany? rec = _cache.Get(cacheKey);
				if (rec is not null)
				{
					return rec;
				}

				// Cache miss!
				rec = Select(sql, id, false);
				_cache.Set(cacheKey, rec);
				return rec;
			}

			string query = SelectFieldList;
			query += " WHERE `kronos_company`.`id` = " + sql.Esc(id);

			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				// Only the first row is read, and the using block disposes the reader on both the
				// found and the not-found path.
				if (r.Read())
				{
					return PopRec(r);
				}
			}
			return null;
		}

		[DebuggerStepThrough]
		public static List<KronosCompany> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;

			// where is raw SQL placed after " WHERE "; for example SqlFieldNames.IsLive + " = 1"
			// gives ... WHERE `kronos_company`.`is_live` = 1. A null or empty where returns every
			// row.
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<KronosCompany> SelectList_WithJoin(ISql sql, string? join, string? where = null, bool addResultToCache = false)
		{
			// join follows " JOIN " directly, so it must carry the table and its ON condition.
			// Only this table's columns are selected, so joined tables can filter rows but add no
			// fields.
			string query = "SELECT `kronos_company`.`id`, `kronos_company`.`comp_code`, `kronos_company`.`is_live`, `kronos_company`.`username`, `kronos_company`.`pass`, `kronos_company`.`url`, `kronos_company`.`last_run`, `kronos_company`.`total_runs`, `kronos_company`.`in_error`, `kronos_company`.`last_error`, `kronos_company`.`paycodeedit_processed_date`, `kronos_company`.`paycodeedit_processed_last_error`, `kronos_company`.`created`, `kronos_company`.`updated` FROM `kronos_company` JOIN " + join;

			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// Shared by both list methods. Every row goes through PopRec, and if asked, each record is
		/// cached under "PK_{Id}" after the reader is closed, replacing any entry with the same
		/// key.
		/// </summary>
		private static List<KronosCompany> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<KronosCompany> list = new List<KronosCompany>();

			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					list.Add(PopRec(r));
				}
			}

			if (addResultToCache)
			{
				foreach (KronosCompany item in list)
				{
					string cacheKey = string.Format("PK_{0}", item.Id);
					_cache.Set(cacheKey, item);
				}
			}
			return list;
		}

		private static KronosCompany PopRec(IRtMySqlDataReader r)
		{
			// Indexes 0 to 13 follow SelectFieldList: 0 is id, and 12 and 13 are created and
			// updated. The N-suffixed reads at 6, 9, 10 and 11 line up with last_run, last_error,
			// paycodeedit_processed_date and paycodeedit_processed_last_error.
			return new KronosCompany(
						r.GetInt32(0),
						r.GetString(1),
						r.GetBoolean(2),
						r.GetString(3),
						r.GetString(4),
						r.GetString(5),
						r.GetDateTimeN(6),
						r.GetInt32(7),
						r.GetBoolean(8),
						r.GetStringN(9),
						r.GetDateTimeN(10),
						r.GetStringN(11),
						r.GetDateTime(12),
						r.GetDateTime(13)
				);
		}
		#endregion DB

		#region Bulk Insert
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<KronosCompany> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
		{
			// Well?  Is there anything to do?
			if (items is null || items.Count() == 0)
			{
				return;
			}

			// items is enumerated twice, once by Count() and again by the loop, so it should yield
			// the same items on each pass. Each batch is one INSERT: the header is written when
			// the builder is empty, and later rows are joined with ", ".
			StringBuilder query = new();

			foreach (KronosCompany item in items)
			{
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}

				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// To big?
				if (query.Length > SqlAtt.maxPacketSize - 1024)
				{
					// Once the text passes maxPacketSize minus 1024, the batch is sent and the
					// builder cleared, so the next item starts a new header. The test follows the
					// append, so a batch can exceed the limit by its last row: with a limit of
					// 10,000 the threshold is 8,976, and a 200-character row added at 8,900 makes
					// 9,100, which is then sent.
					sql.ExecNon(query);
					query.Length = 0;
				}
			}

			// Finish off the bulk insert.
			if (query.Length > 0)
			{
				// Sends what is left after the loop. This is empty only when the last item has
				// just triggered a send.
				sql.ExecNon(query); // A sql.ExecNon() means to execute a query that returns NO RESULT.
			}
		}
		#endregion Bulk Insert

		#region Misc
		public static string SqlTableName
		{
			get { return ("`kronos_company`"); }
		}
		#endregion Misc

		#region Data Caching
		/// <summary>
		/// One cache per class, shared by every caller of Select and the list methods. It registers
		/// with AutoCache when this static field is initialised.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// The age limit is whatever AutoCache.RegisterCache returns. MaxCacheAge keeps a
				// public setter, so the limit can be changed later.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					// Returns a copy built under the lock, so callers can enumerate it while other
					// threads add or expire entries.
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

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName
			{
				get { return "kronos_company"; }
			}

			public void Flush()
			{
				lock (_items)
				{
					_items.Clear();

				}
			}

			public int Count()
			{
				//NOTE: We DON'T lock here because it's NOT IMPORTANT if this number is EXACT.  Processing HINTS
				//		that it has stuff in the cache is fine and it can manage either way.
				return _items.Count();
			}

			public KronosCompany? Get(string cacheKey)
			{
				lock (_items)
				{
					// Well, is it in the cache?
					if (!_items.ContainsKey(cacheKey))
					{
						return null;
					}

					// The key is in the directory, is the cache rec null?
					CacheRec? cacheRec = _items[cacheKey];
					if (cacheRec is null)
					{
						return null;
					}

					// It's young enough to return?  If so, we keep it in the cache for the next guy
					if (cacheRec.Age < MaxCacheAge)
					{
						// Age must be strictly below MaxCacheAge; an entry exactly at the limit
						// counts as expired.
						return cacheRec.Item;
					}

					// Too old!  We put a null out there so we won't have to check for it's EXISTENCE next guy.
					_items[cacheKey] = null;
					// The key stays in the dictionary with a null value, and the null check above
					// turns it into a miss until Set replaces it.
					return null;
				}
			}

			/// <summary>
			/// Every Set creates a fresh CacheRec, so storing an existing key restarts its age from
			/// now.
			/// </summary>
			public void Set(string cacheKey, KronosCompany? rec)
			{
				// Create our Cache Item.
				CacheRec cacheItem = new(cacheKey, rec);

				// Insert or Update the cache.
				lock (_items)
				{
					// Is it NOT in the cache?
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
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}

		/// <summary>
		/// Holds one cached result with the UTC time it was stored; Age is measured again from that
		/// time on each read.
		/// </summary>
		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public KronosCompany? Item { get; private set; }
			public object? ItemAsObject
			{
				get { return Item; }
			}
			public DateTime Created { get; private set; }
			public TimeSpan Age
			{
				get { return DateTime.UtcNow - Created; }
			}

			public CacheRec(string cacheKey, KronosCompany? rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public override string ToString()
			{
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}
		#endregion Data Caching

		#region Sql Names
		/// <summary>
		/// These are the raw SQL names of the Fields, including their table prefix.
		/// </summary>
		public static class SqlFieldNames
		{
			/// <summary>
			/// Backticked, table-qualified names for composing the where and join text passed to
			/// SelectList and SelectList_WithJoin.
			/// </summary>
			public static string Id
			{
				get { return ("`kronos_company`.`id`"); }
			}

			public static string CompCode
			{
				get { return ("`kronos_company`.`comp_code`"); }
			}

			public static string IsLive
			{
				get { return ("`kronos_company`.`is_live`"); }
			}

			public static string Username
			{
				get { return ("`kronos_company`.`username`"); }
			}

			public static string Pass
			{
				get { return ("`kronos_company`.`pass`"); }
			}

			public static string Url
			{
				get { return ("`kronos_company`.`url`"); }
			}

			public static string LastRun
			{
				get { return ("`kronos_company`.`last_run`"); }
			}

			public static string TotalRuns
			{
				get { return ("`kronos_company`.`total_runs`"); }
			}

			public static string InError
			{
				get { return ("`kronos_company`.`in_error`"); }
			}

			public static string LastError
			{
				get { return ("`kronos_company`.`last_error`"); }
			}

			public static string PaycodeeditProcessedDate
			{
				get { return ("`kronos_company`.`paycodeedit_processed_date`"); }
			}

			public static string PaycodeeditProcessedLastError
			{
				get { return ("`kronos_company`.`paycodeedit_processed_last_error`"); }
			}

			public static string Created
			{
				get { return ("`kronos_company`.`created`"); }
			}

			public static string Updated
			{
				get { return ("`kronos_company`.`updated`"); }
			}

		}
		#endregion Sql Names
	}
}
