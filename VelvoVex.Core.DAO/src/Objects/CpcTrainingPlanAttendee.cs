/*
 * Maps rows of the cpc_training_plan_attendee table to objects and back. New rows come from the
 * public constructor and are written with Insert or BulkInsert, Update writes changes, and stored
 * rows are rebuilt by PopRec for Select and SelectList. Insert and update SQL comes from SqlAtt
 * reading the SqlNameAttribute markers on the properties, while selects are built here from
 * SelectFieldList plus a WHERE or JOIN text. A static Cache shared by all callers holds records
 * keyed by primary key or by the plan and member pair, and its age limit comes from AutoCache when
 * the cache registers itself.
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
#pragma warning disable 1591
	/// <summary>
	/// Database representation of the MySql <c>cpc_training_plan_attendee</c> table
	/// </summary>
	[SqlNameAttribute("cpc_training_plan_attendee", false)]
	public class CpcTrainingPlanAttendee : IDbCrud
	{
		/// <summary>
		/// PopRec reads these columns by position, id at 0 through created at 8, so adding or
		/// moving a column here means changing PopRec too.
		/// </summary>
		private const string SelectFieldList = "SELECT `cpc_training_plan_attendee`.`id`, `cpc_training_plan_attendee`.`plan_id`, `cpc_training_plan_attendee`.`mem_code`, `cpc_training_plan_attendee`.`attendee_name`, `cpc_training_plan_attendee`.`time_start`, `cpc_training_plan_attendee`.`time_end`, `cpc_training_plan_attendee`.`printed`, `cpc_training_plan_attendee`.`intent_id`, `cpc_training_plan_attendee`.`created` FROM `cpc_training_plan_attendee`";

		[SqlNameAttribute("id", true, false, false, true)]
		public int Id { get; private set; }

		[SqlNameAttribute("plan_id", false, false)]
		public int PlanId { get; set; }

		[SqlNameAttribute("mem_code")]
		public int? MemCode { get; set; }

		[SqlNameAttribute("attendee_name")]
		public string AttendeeName { get; set; }

		[SqlNameAttribute("time_start")]
		public DateTime? TimeStart { get; set; }

		[SqlNameAttribute("time_end")]
		public DateTime? TimeEnd { get; set; }

		[SqlNameAttribute("printed")]
		public int? Printed { get; set; }

		[SqlNameAttribute("intent_id")]
		public int? IntentId { get; set; }

		[SqlNameAttribute("created", false, false, true)]
		public DateTime Created { get; set; }


		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return String.Format("[PK Id='{0}' ]", Id);
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return String.Format("[CpcTrainingPlanAttendee Id='{0}' PlanId='{1}' MemCode='{2}' AttendeeName='{3}' TimeStart='{4}' TimeEnd='{5}' Printed='{6}' IntentId='{7}' ]", Id, PlanId, MemCode, AttendeeName, TimeStart.MyDt(), TimeEnd.MyDt(), Printed, IntentId);
		}

		#region construct

		[DebuggerStepThrough]
		public CpcTrainingPlanAttendee(int planId, int? memCode, string attendeeName, DateTime? timeStart, DateTime? timeEnd, int? printed, int? intentId)
		{
			PlanId = planId;
			MemCode = memCode;
			AttendeeName = attendeeName;
			TimeStart = timeStart;
			TimeEnd = timeEnd;
			Printed = printed;
			IntentId = intentId;
		}

		[DebuggerStepThrough]
		private CpcTrainingPlanAttendee(int id, int planId, int? memCode, string attendeeName, DateTime? timeStart, DateTime? timeEnd, int? printed, int? intentId, DateTime created)
		{
			Id = id;
			PlanId = planId;
			MemCode = memCode;
			AttendeeName = attendeeName;
			TimeStart = timeStart;
			TimeEnd = timeEnd;
			Printed = printed;
			IntentId = intentId;
			Created = created;
		}

		#endregion

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// SqlAtt builds the statement from the property attributes, and the text that ran is
			// also returned to the caller.
			var query = SqlAtt.GetUpdateQuery(this);

			sql.ExecNon(query);

			return query;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Insert);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);

			sql.ExecNon(query);

			// Id is taken from LastInsertID of the same ISql right after the insert runs, so the
			// object now carries its stored row's key.
			Id = (int) sql.LastInsertID;

			return query;
		}



		/// <summary>
		/// Static, so one cache per table is shared by every caller in the process, and it
		/// registers with AutoCache when the class is first initialised.
		/// </summary>
		static readonly Cache _cache = new Cache();

		[DebuggerStepThrough]
		public static CpcTrainingPlanAttendee Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				// Id 42 gives the key 'PK_42', the same form SelectList_Int writes, so list
				// results with addResultToCache also serve this lookup.
				string cacheKey = string.Format("PK_{0}", id);
				var item = _cache.Get(cacheKey);
				if (item != null)
					return item;

				// On a miss the uncached path runs and its result is stored even when null. Get
				// then returns that null Item, which counts as a miss, so an absent id is queried
				// again on every call.
				item = Select(sql, id, false);
				_cache.Set(cacheKey, item);

				return item;
			}

			var query = SelectFieldList + @" WHERE `cpc_training_plan_attendee`.`id` = " + sql.Esc(id);

			using (var r = sql.Exec(query))
			{
				if (r.Read())
					return PopRec(r);
			}

			return null;
		}


		[DebuggerStepThrough]
		public static CpcTrainingPlanAttendee Select(ISql sql, int planId, int? memCode, bool useCache = false)
		{
			if (useCache)
			{
				// A null memCode formats as an empty string: planId 5 gives 'UK0_5_', while
				// memCode 7 gives 'UK0_5_7'.
				string cacheKey = string.Format("UK0_{0}_{1}", planId, memCode);
				var item = _cache.Get(cacheKey);
				if (item != null)
					return item;

				item = Select(sql, planId, memCode, false);
				_cache.Set(cacheKey, item);

				return item;
			}

			// <=> is MySQL's null-safe equality, so a null memCode matches rows whose mem_code IS
			// NULL instead of matching nothing. Only the first row read is returned.
			var query = SelectFieldList + @" WHERE `cpc_training_plan_attendee`.`plan_id` = " + sql.Esc(planId) + @" AND `cpc_training_plan_attendee`.`mem_code` <=> " + sql.Esc(memCode);

			using (var r = sql.Exec(query))
			{
				if (r.Read())
					return PopRec(r);
			}

			return null;
		}


		[DebuggerStepThrough]
		public static List<CpcTrainingPlanAttendee> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			var query = SelectFieldList;
			// The where text is appended as given, so it must be valid SQL against these columns.
			// SqlFieldNames supplies the qualified column names.
			if (!string.IsNullOrEmpty(where))
				query += @" WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<CpcTrainingPlanAttendee> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// Same column list as SelectFieldList, with the join text placed verbatim after JOIN.
			// Only this table's columns are selected, in PopRec order.
			var query = "SELECT `cpc_training_plan_attendee`.`id`, `cpc_training_plan_attendee`.`plan_id`, `cpc_training_plan_attendee`.`mem_code`, `cpc_training_plan_attendee`.`attendee_name`, `cpc_training_plan_attendee`.`time_start`, `cpc_training_plan_attendee`.`time_end`, `cpc_training_plan_attendee`.`printed`, `cpc_training_plan_attendee`.`intent_id`, `cpc_training_plan_attendee`.`created` FROM `cpc_training_plan_attendee` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
				query += @" WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<CpcTrainingPlanAttendee> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var result = new List<CpcTrainingPlanAttendee>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
					result.Add(PopRec(r));
			}

			// Only PK_ keys are filled here, not the UK0_ keys used by the plan and member lookup.
			// Existing entries are overwritten and their age restarts.
			if (addResultToCache)
			{
				foreach (var rec in result)
				{
					string cacheKey = String.Format("PK_{0}", rec.Id);
					_cache.Set(cacheKey, rec);
				}
			}

			return result;
		}

		private static CpcTrainingPlanAttendee PopRec(IRtMySqlDataReader r)
		{
			// id, plan_id and created use the non-null readers, and every other column uses the N
			// variants that allow NULL.
			return new CpcTrainingPlanAttendee(r.GetInt32(0), r.GetInt32(1), r.GetInt32N(2), r.GetStringN(3), r.GetDateTimeN(4), r.GetDateTimeN(5), r.GetInt32N(6), r.GetInt32N(7), r.GetDateTime(8));
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingPlanAttendee> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
		{
			// Null or empty input returns before any SQL is built. Count() walks the sequence once
			// before the loop walks it again.
			if (items == null || items.Count() == 0)
				return;

			var result = new StringBuilder();
			foreach (var item in items)
			{
				// A new or just-flushed builder gets the INSERT header, and later rows are joined
				// with commas into one multi-row statement.
				if (result.Length == 0)
					result.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					result.Append(@", ");

				result.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Once the text passes 1024*1023 = 1,047,552 characters the batch runs and the
				// builder is emptied, so the next row starts a new statement with its own header.
				if (result.Length > 1024 * 1023)
				{
					sql.ExecNon(result);
					result.Length = 0;
				}
			}

			// Sends the last partial batch. With a single item this is the only execution.
			if (result.Length > 0)
				sql.ExecNon(result);
		}

		public static string SqlTableName { get { return "`cpc_training_plan_attendee`"; } }

		#region Nested type: Cache

		/// <summary>
		/// Per-table store of CacheRec entries guarded by locking the dictionary, with its
		/// contents, age limit and Flush exposed through IAutoCache.
		/// </summary>
		class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// RegisterCache returns the age limit that Get compares each entry against.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			#region IAutoCache Members

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						// Copies the values under the lock so callers enumerate a snapshot instead
						// of the live dictionary. Expired slots show up as null entries.
						var arr = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values)
							arr.Add(item);

						return arr;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName { get { return @"cpc_training_plan_attendee";} }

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

			#endregion

			#region cache methods

			public CpcTrainingPlanAttendee Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						return null;

					var cacheRec = _items[cacheKey];

					//valid entry or not
					if (cacheRec == null)
						return null;

					// Entries at or beyond MaxCacheAge are set to null in place rather than
					// removed, so the key stays and Get returns null until Set replaces the entry.
					if (cacheRec.Age < MaxCacheAge)
						return cacheRec.Item;

					//flush it
					_items[cacheKey] = null;

					return null;
				}
			}

			public void Set(string cacheKey, CpcTrainingPlanAttendee rec)
			{
				// The timestamp is taken before the lock. An existing key is overwritten, which
				// restarts its age.
				var newRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						_items.Add(cacheKey, newRec);
					else
						_items[cacheKey] = newRec;
				}
			}

			public override string ToString()
			{
				return String.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}

			#endregion
		}

		class CacheRec : ICacheRec
		{
			public CacheRec(string cacheKey, CpcTrainingPlanAttendee rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				// UTC keeps Age free of local clock changes such as daylight saving shifts.
				Created = DateTime.UtcNow;
			}

			#region ICacheRec Members

			public string CacheKey { get; private set; }

			public CpcTrainingPlanAttendee Item { get; private set; }

			public object ItemAsObject
			{
				get { return Item; }
			}

			public DateTime Created { get; private set; }

			public TimeSpan Age
			{
				get { return DateTime.UtcNow - Created; }
			}

			#endregion

			public override string ToString()
			{
				return String.Format(@"[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}

		#endregion


		public static class SqlFieldNames
		{
			/// <summary>
			/// Qualified, backticked names for building the where and join strings passed to
			/// SelectList and SelectList_WithJoin.
			/// </summary>
			public static string Id { get { return "`cpc_training_plan_attendee`.`id`"; } }
			public static string PlanId { get { return "`cpc_training_plan_attendee`.`plan_id`"; } }
			public static string MemCode { get { return "`cpc_training_plan_attendee`.`mem_code`"; } }
			public static string AttendeeName { get { return "`cpc_training_plan_attendee`.`attendee_name`"; } }
			public static string TimeStart { get { return "`cpc_training_plan_attendee`.`time_start`"; } }
			public static string TimeEnd { get { return "`cpc_training_plan_attendee`.`time_end`"; } }
			public static string Printed { get { return "`cpc_training_plan_attendee`.`printed`"; } }
			public static string IntentId { get { return "`cpc_training_plan_attendee`.`intent_id`"; } }
			public static string Created { get { return "`cpc_training_plan_attendee`.`created`"; } }
		}
	}
#pragma warning restore 1591
}
