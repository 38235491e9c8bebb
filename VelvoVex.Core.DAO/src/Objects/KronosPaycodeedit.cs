/*
 * Maps rows of the kronos_paycodeedit table to objects and back, in the same pattern as the
 * company record. PopRec reads the fixed column list by position into the private constructor,
 * Insert and Update pass the object to SqlAtt for the SQL text, and BulkInsert packs many rows
 * into size-limited multi-row INSERT statements. Reads by id can go through a static per-class
 * cache keyed "PK_{id}" with an age limit from AutoCache, and the list methods can load their
 * results into that cache.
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
	[SqlName("kronos_paycodeedit", false, true)]

	public class KronosPaycodeedit : IDbCrud
	{
		/// <summary>
		/// Eight columns in the order PopRec reads them. SelectList_WithJoin spells out the same
		/// list and must change with it.
		/// </summary>
		private const string SelectFieldList = "SELECT `kronos_paycodeedit`.`id`, `kronos_paycodeedit`.`comp_code`, `kronos_paycodeedit`.`person_number`, `kronos_paycodeedit`.`edit_date`, `kronos_paycodeedit`.`edit_pay_code_name`, `kronos_paycodeedit`.`processed`, `kronos_paycodeedit`.`processed_date`, `kronos_paycodeedit`.`created` FROM `kronos_paycodeedit`";

		[SqlName("id", PrimaryKey: true)]
		public int Id { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("person_number")]
		public long? PersonNumber { get; set; }

		[SqlName("edit_date")]
		public DateTime? EditDate { get; set; }

		[SqlName("edit_pay_code_name")]
		public string EditPayCodeName { get; set; }

		[SqlName("processed")]
		public bool? Processed { get; set; }

		[SqlName("processed_date")]
		public DateTime? ProcessedDate { get; set; }

		/// <summary>
		/// Created is the only timestamp in this table; there is no updated column, so the row
		/// constructor takes a single date at the end.
		/// </summary>
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; set; }

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", Id);
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			// EditDate is formatted with MyDate and ProcessedDate with MyDt; Created is not
			// printed.
			return string.Format("[KronosPaycodeedit Id='{0}' CompCode='{1}' PersonNumber='{2}' EditDate='{3}' EditPayCodeName='{4}' Processed='{5}' ProcessedDate='{6}' ]", Id, CompCode, PersonNumber, EditDate.MyDate(), EditPayCodeName, Processed, ProcessedDate.MyDt());
		}

		#region Constructors
		/// <summary>
		/// Leaves Id at 0 and Created at its default. Insert later sets Id, but Created is filled
		/// only when the row is read back through PopRec.
		/// </summary>
		[DebuggerStepThrough]
		public KronosPaycodeedit(string? compCode, long? personNumber, DateTime? editDate, string? editPayCodeName, bool? processed, DateTime? processedDate)
		{
			CompCode = compCode;
			PersonNumber = personNumber;
			EditDate = editDate;
			EditPayCodeName = editPayCodeName;
			Processed = processed;
			ProcessedDate = processedDate;
		}

		/// <summary>
		/// Called only from PopRec, with every stored column including id and created.
		/// </summary>
		[DebuggerStepThrough]
		private KronosPaycodeedit(int id, string? compCode, long? personNumber, DateTime? editDate, string? editPayCodeName, bool? processed, DateTime? processedDate, DateTime created)
		{
			Id = id;
			CompCode = compCode;
			PersonNumber = personNumber;
			EditDate = editDate;
			EditPayCodeName = editPayCodeName;
			Processed = processed;
			ProcessedDate = processedDate;
			Created = created;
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
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// Only the new key is copied back from sql.LastInsertID, cast to int; Created stays at
			// its default on this instance.
			Id = (int)sql.LastInsertID;
			return query;
		}

		[DebuggerStepThrough]
		public static KronosPaycodeedit? Select(ISql sql, int id, bool useCache = false)
		{
			// Cached lookups use "PK_" plus the id, so 15 gives "PK_15". On a miss the database
			// result is stored even when null, but a null Item reads back as a miss, so an absent
			// id is queried on every call.
			if (useCache)
			{
				string cacheKey = string.Format("PK_{0}", id);
				KronosPaycodeedit? rec = _cache.Get(cacheKey);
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
			query += " WHERE `kronos_paycodeedit`.`id` = " + sql.Esc(id);

			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				// Only one row is read; the using block disposes the reader whether or not a row
				// was found.
				if (r.Read())
				{
					return PopRec(r);
				}
			}
			return null;
		}

		[DebuggerStepThrough]
		public static List<KronosPaycodeedit> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;

			// where is raw SQL placed after " WHERE "; for example SqlFieldNames.Processed + " =
			// 0" gives ... WHERE `kronos_paycodeedit`.`processed` = 0. A null or empty where
			// selects all rows.
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<KronosPaycodeedit> SelectList_WithJoin(ISql sql, string? join, string? where = null, bool addResultToCache = false)
		{
			// The join argument follows " JOIN " directly and must supply the table and its ON
			// clause. The result still carries only this table's eight columns.
			string query = "SELECT `kronos_paycodeedit`.`id`, `kronos_paycodeedit`.`comp_code`, `kronos_paycodeedit`.`person_number`, `kronos_paycodeedit`.`edit_date`, `kronos_paycodeedit`.`edit_pay_code_name`, `kronos_paycodeedit`.`processed`, `kronos_paycodeedit`.`processed_date`, `kronos_paycodeedit`.`created` FROM `kronos_paycodeedit` JOIN " + join;

			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<KronosPaycodeedit> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<KronosPaycodeedit> list = new List<KronosPaycodeedit>();

			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					list.Add(PopRec(r));
				}
			}

			// Caching happens after the reader is disposed. Each record overwrites any entry with
			// the same key and gets a fresh age.
			if (addResultToCache)
			{
				foreach (KronosPaycodeedit item in list)
				{
					string cacheKey = string.Format("PK_{0}", item.Id);
					_cache.Set(cacheKey, item);
				}
			}
			return list;
		}

		private static KronosPaycodeedit PopRec(IRtMySqlDataReader r)
		{
			// Index 0 (id) and index 7 (created) use the plain readers. Indexes 1 to 6 use the N
			// readers, matching the nullable properties from comp_code through processed_date.
			return new KronosPaycodeedit(
						r.GetInt32(0),
						r.GetStringN(1),
						r.GetInt64N(2),
						r.GetDateTimeN(3),
						r.GetStringN(4),
						r.GetBooleanN(5),
						r.GetDateTimeN(6),
						r.GetDateTime(7)
				);
		}
		#endregion DB

		#region Bulk Insert
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<KronosPaycodeedit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
		{
			// Well?  Is there anything to do?
			if (items is null || items.Count() == 0)
			{
				return;
			}

			// The source is counted and then enumerated again, so it should yield the same items
			// both times. The first item of each batch writes the INSERT header from SqlAtt, and
			// later items add ", " and their row.
			StringBuilder query = new();

			foreach (KronosPaycodeedit item in items)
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
					// Passing maxPacketSize less 1024 sends the batch and clears the builder. The
					// test comes after the append, so the row that crossed the threshold goes out
					// in the batch just sent.
					sql.ExecNon(query);
					query.Length = 0;
				}
			}

			// Finish off the bulk insert.
			if (query.Length > 0)
			{
				// Sends the last partial batch, unless the loop has just flushed.
				sql.ExecNon(query); // A sql.ExecNon() means to execute a query that returns NO RESULT.
			}
		}
		#endregion Bulk Insert

		#region Misc
		public static string SqlTableName
		{
			get { return ("`kronos_paycodeedit`"); }
		}
		#endregion Misc

		#region Data Caching
		/// <summary>
		/// Static, so every caller in the process shares one cache; creating it registers it with
		/// AutoCache.
		/// </summary>
		private static readonly Cache _cache = new Cache();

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
					// A snapshot copied under the lock, so the returned list does not change as
					// entries are added or expired.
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
				get { return "kronos_paycodeedit"; }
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

			public KronosPaycodeedit? Get(string cacheKey)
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
						// An entry is served only while its Age is strictly less than MaxCacheAge.
						return cacheRec.Item;
					}

					// Too old!  We put a null out there so we won't have to check for it's EXISTENCE next guy.
					_items[cacheKey] = null;
					// The expired entry is nulled, not removed, so the key remains and later
					// lookups take the null-record branch.
					return null;
				}
			}

			/// <summary>
			/// The new CacheRec is stamped with the current UTC time before the lock is taken, then
			/// added or overwritten under the lock.
			/// </summary>
			public void Set(string cacheKey, KronosPaycodeedit? rec)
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
		/// Stores a result with its creation time in UTC; Age is computed from DateTime.UtcNow each
		/// time it is read.
		/// </summary>
		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public KronosPaycodeedit? Item { get; private set; }
			public object? ItemAsObject
			{
				get { return Item; }
			}
			public DateTime Created { get; private set; }
			public TimeSpan Age
			{
				get { return DateTime.UtcNow - Created; }
			}

			public CacheRec(string cacheKey, KronosPaycodeedit? rec)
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
			/// Backticked, table-qualified names for building the where and join text passed to the
			/// list methods.
			/// </summary>
			public static string Id
			{
				get { return ("`kronos_paycodeedit`.`id`"); }
			}

			public static string CompCode
			{
				get { return ("`kronos_paycodeedit`.`comp_code`"); }
			}

			public static string PersonNumber
			{
				get { return ("`kronos_paycodeedit`.`person_number`"); }
			}

			public static string EditDate
			{
				get { return ("`kronos_paycodeedit`.`edit_date`"); }
			}

			public static string EditPayCodeName
			{
				get { return ("`kronos_paycodeedit`.`edit_pay_code_name`"); }
			}

			public static string Processed
			{
				get { return ("`kronos_paycodeedit`.`processed`"); }
			}

			public static string ProcessedDate
			{
				get { return ("`kronos_paycodeedit`.`processed_date`"); }
			}

			public static string Created
			{
				get { return ("`kronos_paycodeedit`.`created`"); }
			}

		}
		#endregion Sql Names
	}
}
