using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {

	/// <summary>
	/// This object represents the properties and methods of a <c>TgStorySumP</c> record.
	/// </summary>
	[SqlName("tg_story_sum_p", false, true, false, false, false)]
	public class TgStorySumP : IDbCrud {

		#region Constructors


		/// <summary>
		/// Initializes an instance of the object <c>TgStorySumP</c>.
		/// </summary>
		/// <param name="memCode">This parameter corresponds to the database column <c>mem_code</c>.</param>
		/// <param name="recType">This parameter corresponds to the database column <c>rec_type</c>.</param>
		/// <param name="period">This parameter corresponds to the database column <c>period</c>.</param>
		/// <param name="t">This parameter corresponds to the database column <c>t</c>.</param>
		/// <param name="compCode">This parameter corresponds to the database column <c>comp_code</c>.</param>
		/// <param name="s0">This parameter corresponds to the database column <c>s0</c>.</param>
		/// <param name="s1">This parameter corresponds to the database column <c>s1</c>.</param>
		/// <param name="s2">This parameter corresponds to the database column <c>s2</c>.</param>
		/// <param name="s3">This parameter corresponds to the database column <c>s3</c>.</param>
		/// <param name="s4">This parameter corresponds to the database column <c>s4</c>.</param>
		/// <param name="s5">This parameter corresponds to the database column <c>s5</c>.</param>
		/// <param name="s6">This parameter corresponds to the database column <c>s6</c>.</param>
		/// <param name="s7">This parameter corresponds to the database column <c>s7</c>.</param>
		/// <param name="s8">This parameter corresponds to the database column <c>s8</c>.</param>
		/// <param name="s9">This parameter corresponds to the database column <c>s9</c>.</param>
		/// <param name="s10">This parameter corresponds to the database column <c>s10</c>.</param>
		/// <param name="s11">This parameter corresponds to the database column <c>s11</c>.</param>
		[DebuggerStepThrough]
		public TgStorySumP(int memCode, ERecType recType, EPeriod period, DateTime t, string compCode, int s0, int s1, int s2, int s3, int s4, int s5, int s6, int s7, int s8, int s9, int s10, int s11)
		{
			// This constructor is for new records. RecId stays 0 until Insert assigns it.
			MemCode = memCode;
			RecType = recType;
			Period = period;
			T = t;
			CompCode = compCode;
			S0 = s0;
			S1 = s1;
			S2 = s2;
			S3 = s3;
			S4 = s4;
			S5 = s5;
			S6 = s6;
			S7 = s7;
			S8 = s8;
			S9 = s9;
			S10 = s10;
			S11 = s11;
		}


		/// <summary>
		/// Initializes an instance of the object <c>TgStorySumP</c>.
		/// </summary>
		/// <param name="recId">This parameter corresponds to the database column <c>rec_id</c>.</param>
		/// <param name="memCode">This parameter corresponds to the database column <c>mem_code</c>.</param>
		/// <param name="recType">This parameter corresponds to the database column <c>rec_type</c>.</param>
		/// <param name="period">This parameter corresponds to the database column <c>period</c>.</param>
		/// <param name="t">This parameter corresponds to the database column <c>t</c>.</param>
		/// <param name="compCode">This parameter corresponds to the database column <c>comp_code</c>.</param>
		/// <param name="s0">This parameter corresponds to the database column <c>s0</c>.</param>
		/// <param name="s1">This parameter corresponds to the database column <c>s1</c>.</param>
		/// <param name="s2">This parameter corresponds to the database column <c>s2</c>.</param>
		/// <param name="s3">This parameter corresponds to the database column <c>s3</c>.</param>
		/// <param name="s4">This parameter corresponds to the database column <c>s4</c>.</param>
		/// <param name="s5">This parameter corresponds to the database column <c>s5</c>.</param>
		/// <param name="s6">This parameter corresponds to the database column <c>s6</c>.</param>
		/// <param name="s7">This parameter corresponds to the database column <c>s7</c>.</param>
		/// <param name="s8">This parameter corresponds to the database column <c>s8</c>.</param>
		/// <param name="s9">This parameter corresponds to the database column <c>s9</c>.</param>
		/// <param name="s10">This parameter corresponds to the database column <c>s10</c>.</param>
		/// <param name="s11">This parameter corresponds to the database column <c>s11</c>.</param>
		[DebuggerStepThrough]
		private TgStorySumP(ulong recId, int memCode, string recType, string period, DateTime t, string compCode, int s0, int s1, int s2, int s3, int s4, int s5, int s6, int s7, int s8, int s9, int s10, int s11)
		{
			RecId = recId;
			MemCode = memCode;
			// These go through the _recType and _period setters, so the strings read from the row
			// are parsed into RecType and Period here.
			_recType = recType;
			_period = period;
			T = t;
			CompCode = compCode;
			S0 = s0;
			S1 = s1;
			S2 = s2;
			S3 = s3;
			S4 = s4;
			S5 = s5;
			S6 = s6;
			S7 = s7;
			S8 = s8;
			S9 = s9;
			S10 = s10;
			S11 = s11;
		}


		#endregion


		#region IDao Methods


		/// <summary>
		/// Returns a string that represents the primary key of this record.
		/// </summary>
		/// <returns>The primary key string.</returns>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			// For example, RecId 42 gives "[PK RecId='42' ]".
			return $"[PK RecId='{RecId}' ]";
		}


		/// <summary>
		/// Returns a string that represents this record.
		/// </summary>
		/// <returns>The string representation of this record.</returns>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TgStorySumP RecId='{RecId}' MemCode='{MemCode}' RecType='{RecType}' Period='{Period}' T='{T.MyDate()}' CompCode='{CompCode}' S0='{S0}' S1='{S1}' S2='{S2}' S3='{S3}' S4='{S4}' S5='{S5}' S6='{S6}' S7='{S7}' S8='{S8}' S9='{S9}' S10='{S10}' S11='{S11}' ]";
		}


		/// <summary>
		/// Updates this record to the database.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <returns>The query string executed.</returns>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// Neither Update nor Insert writes to the cache. Another instance cached under a PK_
			// or UK0_ key keeps its old values until it is older than MaxCacheAge or the cache is
			// flushed.
			string queryString = SqlAtt.GetUpdateQuery(this);

			sql.ExecNon(queryString);

			return queryString;
		}


		/// <summary>
		/// Inserts this record to the database.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <returns>The query string executed.</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Default);
		}


		/// <summary>
		/// Inserts this record to the database.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <param name="insertOption">The insert option.</param>
		/// <returns>The query string executed.</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string queryString = SqlAtt.GetInsertQuery(this, false, insertOption);

			sql.ExecNon(queryString);

			// RecId is taken from the client's LastInsertID straight after the statement, so
			// nothing else should run on sql between the two. Until this line, a record made with
			// the public constructor has RecId 0.
			RecId = (ulong)sql.LastInsertID;

			return queryString;
		}

		#endregion

		#region Static Select Methods

		/// <summary>
		/// Selects a record with a <c>rec_id</c> of <paramref name="recId"/>.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <param name="recId">The column value to match.</param>
		/// <param name="useCache">Indicates whether the record cache should be used.</param>
		/// <returns>If successful, a new instance o f<c>TgStorySumP</c>; otherwise <c>null</c>.</returns>
		[DebuggerStepThrough]
		public static TgStorySumP Select(ISql sql, ulong recId, bool useCache = false)
		{
			//
			//	Look in the cache (if applicable).
			//
			if (useCache)
			{
				//
				//	Set the cacheKey.
				//
				string cacheKey = $"PK_{recId}";

				//
				//	The item to return.
				//
				TgStorySumP item;

				//
				//	Get the item from the cache if it exists.
				//
				item = _cache.Get(cacheKey);

				//
				//	Return the item if cached.
				//
				if (item != null)
				{
					// A hit only happens for a record younger than MaxCacheAge. When the row does
					// not exist, the null result is still stored below, but Get returns a null
					// item the same way as a miss, so every lookup of a missing row goes back to
					// the database.
					return item;
				}

				//
				//	Select the item.
				//
				item = Select(sql, recId, false);

				//
				//	Cache the result.
				//
				_cache.Set(cacheKey, item);

				//
				//	Return the result.
				//
				return item;
			}

			string queryString =
							SelectFieldList
					+		" WHERE `tg_story_sum_p`.`rec_id` = " + sql.Esc(recId);

			using (IRtMySqlDataReader r = sql.Exec(queryString))
			{
				// Only the first row is read; with no matching row, the result is null.
				if (r.Read()) return PopRec(r);

				return null;
			}
		}


		/// <summary>
		/// Selects a record with unique keys matching all parameters.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <param name="memCode">The column value to match.</param>
		/// <param name="recType">The column value to match.</param>
		/// <param name="period">The column value to match.</param>
		/// <param name="t">The column value to match.</param>
		/// <param name="useCache">Indicates whether the record cache should be used.</param>
		/// <returns>If successful, a new instance o f<c>TgStorySumP</c>; otherwise <c>null</c>.</returns>
		[DebuggerStepThrough]
		public static TgStorySumP Select(ISql sql, int memCode, ERecType recType, EPeriod period, DateTime t, bool useCache = false)
		{
			//
			//	Look in the cache (if applicable).
			//
			if (useCache)
			{
				//
				//	Set the cacheKey.
				//
				string cacheKey = $"UK0_{memCode}_{recType}_{period}_{t.MyDate()}";

				//
				//	The item to return.
				//
				TgStorySumP item;

				//
				//	Get the item from the cache if it exists.
				//
				item = _cache.Get(cacheKey);

				//
				//	Return the item if cached.
				//
				if (item != null)
				{
					// The key holds t as t.MyDate() renders it, so two values of t that render to
					// the same text share one cache entry. SelectList only fills PK_ keys, so it
					// never satisfies this lookup.
					return item;
				}

				//
				//	Select the item.
				//
				item = Select(sql, memCode, recType, period, t, false);

				//
				//	Cache the result.
				//
				_cache.Set(cacheKey, item);

				//
				//	Return the result.
				//
				return item;
			}

			string queryString =
							SelectFieldList
					+		" WHERE `tg_story_sum_p`.`mem_code` = " + sql.Esc(memCode)
					+		" AND `tg_story_sum_p`.`rec_type` = " + sql.Esc(recType)
					+		" AND `tg_story_sum_p`.`period` = " + sql.Esc(period)
					+		" AND `tg_story_sum_p`.`t` = " + sql.Esc(t);

			using (IRtMySqlDataReader r = sql.Exec(queryString))
			{
				// If more than one row matches all four values, only the first row read is
				// returned. With no match, the result is null.
				if (r.Read()) return PopRec(r);

				return null;
			}
		}


		/// <summary>
		/// Selects a collection of records as a list.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <param name="where">An optional 'WHERE' clause.</param>
		/// <param name="addResultToCache">Indicates whether the resulting collection should be added to the cache.</param>
		/// <returns>The list of selected records.</returns>
		[DebuggerStepThrough]
		public static List<TgStorySumP> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string queryString = SelectFieldList;

			// where is appended verbatim after WHERE, so any values in it must already be escaped
			// with sql.Esc. A null or empty where selects every row in the table.
			if (!string.IsNullOrEmpty(where))
			{
				queryString += " WHERE " + where;
			}

			return SelectList_Int(sql, queryString, addResultToCache);
		}


		/// <summary>
		/// Selects a collection of records as a list.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <param name="join">The table name (with joins) to select from.</param>
		/// <param name="where">An optional 'WHERE' clause.</param>
		/// <param name="addResultToCache">Indicates whether the resulting collection should be added to the cache.</param>
		/// <returns>The list of selected records.</returns>
		[DebuggerStepThrough]
		public static List<TgStorySumP> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{

			//
			//	Continue building the query.
			//
			string queryString =
						"SELECT `tg_story_sum_p`.`rec_id`, `tg_story_sum_p`.`mem_code`, `tg_story_sum_p`.`rec_type`, `tg_story_sum_p`.`period`, `tg_story_sum_p`.`t`, `tg_story_sum_p`.`comp_code`, `tg_story_sum_p`.`s0`, `tg_story_sum_p`.`s1`, `tg_story_sum_p`.`s2`, `tg_story_sum_p`.`s3`, `tg_story_sum_p`.`s4`, `tg_story_sum_p`.`s5`, `tg_story_sum_p`.`s6`, `tg_story_sum_p`.`s7`, `tg_story_sum_p`.`s8`, `tg_story_sum_p`.`s9`, `tg_story_sum_p`.`s10`, `tg_story_sum_p`.`s11` FROM `tg_story_sum_p`"
					+	" JOIN "
					+	join;

			// join is inserted verbatim after JOIN and has to carry the joined table and its ON
			// condition. The column list above must stay identical to SelectFieldList, because
			// PopRec reads the columns by position.
			if (!string.IsNullOrEmpty(where))
			{
				queryString += " WHERE " + where;
			}

			return SelectList_Int(sql, queryString, addResultToCache);
		}


		/// <summary>
		/// Select a collection of records as a list.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <param name="query">The query string to execute.</param>
		/// <param name="addResultToCache">Indicates whether the resulting records should be added to the cache.</param>
		/// <returns>The list of records.</returns>
		private static List<TgStorySumP> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<TgStorySumP> retVal = new List<TgStorySumP>();

			//
			//	Select the results.
			//
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					retVal.Add(PopRec(r));
				}
			}

			//
			//	Add this result to the cache.
			//
			if (addResultToCache)
			{

				//
				//	Add each record to the cache as 'PK_RecId'.
				//
				foreach (TgStorySumP r in retVal)
				{
					//
					//	Set the cacheKey.
					//
					string cacheKey = $"PK_{r.RecId}";

					//
					//	Cache the result.
					//
					_cache.Set(cacheKey, r);
				}
			}

			// With addResultToCache, each row is stored under PK_{RecId} only. This replaces any
			// entry with that key and restarts its age.
			return retVal;
		}


		/// <summary>
		/// Populates a new instance of <c>TgStorySumP</c> with values from the current row of an open <c>MySqlDataReader</c>.
		/// </summary>
		/// <param name="r">An open database client.</param>
		/// <returns>The new instance of <c>TgStorySumP</c>.</returns>
		private static TgStorySumP PopRec(IRtMySqlDataReader r)
		{
			// Argument order follows the column order of SelectFieldList and of the column list in
			// SelectList_WithJoin, indexes 0 to 17. Adding, removing or reordering a column means
			// changing all three together. rec_type and period are read as strings and passed to
			// the private constructor, which parses them into the enums.
			return
				new TgStorySumP(
						r.GetUInt64(0),
						r.GetInt32(1),
						r.GetString(2),
						r.GetString(3),
						r.GetDateTime(4),
						r.GetString(5),
						r.GetInt32(6),
						r.GetInt32(7),
						r.GetInt32(8),
						r.GetInt32(9),
						r.GetInt32(10),
						r.GetInt32(11),
						r.GetInt32(12),
						r.GetInt32(13),
						r.GetInt32(14),
						r.GetInt32(15),
						r.GetInt32(16),
						r.GetInt32(17)
						);

		}
		#endregion

		#region Static Bulk Methods


		/// <summary>
		/// Inserts a collection of <c>TgStorySumP</c> using the MySql <b>BULK INSERT</b> feature.
		/// </summary>
		/// <param name="sql">An open database client.</param>
		/// <param name="items">The collection of <c>TgStorySumP</c> to insert.</param>
		/// <param name="includePrimaryKey">Indicates whether the primary key should be included.</param>
		/// <param name="insertOption">The insert option.</param>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgStorySumP> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
		{
			//
			//	Validate items.
			//
			if (items == null || items.Count() == 0) return;


			// Null or empty items does nothing. Unlike Insert, the items do not get their RecId
			// back, and nothing is added to the cache.
			StringBuilder bulkQuery = new StringBuilder();

			//
			//	Build the INSERT query for each insert field.
			//
			foreach (TgStorySumP item in items)
			{

				//
				//	Add the query header if we don't have one.
				//
				if (bulkQuery.Length == 0)
				{
					// Each batch takes its column header from its first item. The header and every
					// row receive the same includePrimaryKey flag, so the column count matches the
					// value count.
					bulkQuery.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					// Rows after the first are joined with commas into one multi-row INSERT
					// statement.
					bulkQuery.Append(", ");
				}

				//
				//	Append this insert values.
				//
				bulkQuery.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				//
				//	If the query is approaching 1 meg then execute it.
				//
				if (bulkQuery.Length > (1024 * 1023))
				{
					sql.ExecNon(bulkQuery);
					// Clearing the builder makes the next item write a fresh INSERT header,
					// because the header is only added while the length is zero. The size check
					// runs after a row is appended, so a batch can go past 1,047,552 characters
					// (1024 * 1023) by up to one row before it is sent.
					bulkQuery.Length = 0;
				}
			}

			//
			//	Execute any remaining query bits.
			//
			if (bulkQuery.Length > 0)
			{
				sql.ExecNon(bulkQuery);
			}
		}
		#endregion

		#region Cache (Auto)

		/// <summary>
		/// One cache per process for this table, created when the type is first used. Its
		/// constructor registers it with AutoCache and takes MaxCacheAge from there.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		/// <summary>
		/// This is the record cache for objects of type <c>TgStorySumP</c>.
		/// </summary>
		private class Cache : IAutoCache
		{

			#region Cache constructor

			/// <summary>
			/// Initializes a new instance of the cache.
			/// </summary>
			public Cache()
			{
				MaxCacheAge = AutoCache.RegisterCache(this);				// Register cache for maintenance and set 'MaxCacheAge'.
			}
			#endregion


			#region IAutoCache

			/// <summary>
			/// Returns the items of the current cache.
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				// This returns a list copied under the lock, so the caller can walk it while other
				// threads keep reading and writing the cache.
				get
				{
					//
					//	Lock the objects.
					//
					lock (_items)
					{
						//
						//	Create a new collection to return.
						//
						List<ICacheRec> returnItems = new List<ICacheRec>(_items.Count);

						//
						//	Add each item.
						//
						foreach (CacheRec rec in _items.Values)
						{
							returnItems.Add(rec);
						}

						//
						//	Return the new collection.
						//
						return returnItems;
					}
				}
			}


			/// <summary>
			/// Gets or sets the maximum age that any individual item may live in the cache before being refreshed from the database.
			/// </summary>
			public TimeSpan MaxCacheAge { get; set; }


			/// <summary>
			/// Gets the table name associated with this cache.
			/// </summary>
			public string CacheTableName => "tg_story_sum_p";

			#endregion


			#region Random Methods

			/// <summary>
			/// Flush the cache.
			/// </summary>
			public void Flush()
			{
				// This clears expired keys along with live ones, so Count returns 0 afterwards.
				lock (_items)
				{
					_items.Clear();
				}
			}


			/// <summary>
			/// Returns the number of items in the cache.
			/// </summary>
			/// <returns>The count of cached items.</returns>
			public int Count()
			{
				return _items.Count();
			}


			/// <summary>
			/// Returns the cached item.
			/// </summary>
			/// <param name="cacheKey">The key that corresponds to the requested item.</param>
			/// <returns>The requested cached item.</returns>
			public TgStorySumP Get(string cacheKey)
			{
				// Dictionary does not support concurrent writers, so the key check, the read and
				// the reset of an expired entry all happen under one lock.
				lock (_items)
				{
					//
					//	Is the item in the cache?
					//
					if (!_items.ContainsKey(cacheKey))
					{
						return null;
					}

					//
					//	Get the cached item.
					//
					CacheRec item = _items[cacheKey];

					//
					//	Return nothing if the item has been flagged as expired.
					//
					if (item == null)
					{
						// An entry is null after an earlier Get found it older than MaxCacheAge.
						// Its key stays in the dictionary, and is still counted by Count, until
						// Set replaces it or Flush clears it.
						return null;
					}

					//
					//	Return the item (if valid)
					//
					if (item.Age < MaxCacheAge)
					{
						// The comparison is strict, so an entry exactly MaxCacheAge old counts as
						// expired, and a MaxCacheAge of zero makes every lookup a miss. The stored
						// instance itself is returned, not a copy, so changes one caller makes to
						// it are seen by every later hit on the same key.
						return item.Item;
					}

					//
					//	Otherwise flag it.
					//
					_items[cacheKey] = null;
				}

				return null;
			}


			/// <summary>
			/// Sets the cached item.
			/// </summary>
			/// <param name="cacheKey">The key that corresponds to the requested item.</param>
			/// <param name="rec">The item to cache.</param>
			public void Set(string cacheKey, TgStorySumP rec)
			{
				CacheRec item = new CacheRec(cacheKey, rec);

				lock (_items)
				{
					//
					//	Add or update the item.
					//
					if (!_items.ContainsKey(cacheKey))
					{
						// Adding and replacing both restart the age, since a new CacheRec is
						// stored either way. A null rec is stored as well, and Get returns null
						// for it just as for a miss.
						_items.Add(cacheKey, item);
						return;
					}

					//
					//	Update the item.
					//
					_items[cacheKey] = item;
				}
				return;
			}


			/// <summary>
			/// Returns a string that describes this cache.
			/// </summary>
			/// <returns>The description string.</returns>
			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
			#endregion


			#region Cache storage

			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			#endregion

		}


		/// <summary>
		/// This is a cache item which associates a key with a <c>TgStorySumP</c>.
		/// </summary>
		private class CacheRec : ICacheRec
		{

			#region ICacheRec

			/// <summary>
			/// Gets the unique key associated with this cache item.
			/// </summary>
			public string CacheKey { get; private set; }


			/// <summary>
			/// Gets the item at the heart of this cache record as a <c>TgStorySumP</c>.
			/// </summary>
			public TgStorySumP Item { get; private set; }


			/// <summary>
			/// Gets the item at the heart of this cache record as an <i>object</i>.
			/// </summary>
			public object ItemAsObject => Item;


			/// <summary>
			/// Gets the UTC date on which this cache item was created.
			/// </summary>
			public DateTime Created { get; private set; }


			/// <summary>
			/// Gets the age of this cache item since its creation.
			/// </summary>
			public TimeSpan Age => (DateTime.UtcNow - Created);

			#endregion


			#region Random Constructors


			/// <summary>
			/// Returns a new instance of a <c>CacheRec</c>.
			/// </summary>
			/// <param name="cacheKey">The unique key associated with this cache item.</param>
			/// <param name="item">The item to be cached.</param>
			public CacheRec(string cacheKey, TgStorySumP item)
			{
				CacheKey = cacheKey;
				Item = item;
				// UtcNow keeps Age unaffected by local clock changes such as daylight saving
				// shifts.
				Created = DateTime.UtcNow;
			}
			#endregion


			#region Random methods

			/// <summary>
			/// Returns a string that describes this cache record.
			/// </summary>
			/// <returns>The description string.</returns>
			public override string ToString()
			{
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
			#endregion

		}
		#endregion



		#region Sql Db Variables

		/// <summary>
		/// The select statement listing every column of this table.
		/// </summary>
		private const string SelectFieldList = "SELECT `tg_story_sum_p`.`rec_id`, `tg_story_sum_p`.`mem_code`, `tg_story_sum_p`.`rec_type`, `tg_story_sum_p`.`period`, `tg_story_sum_p`.`t`, `tg_story_sum_p`.`comp_code`, `tg_story_sum_p`.`s0`, `tg_story_sum_p`.`s1`, `tg_story_sum_p`.`s2`, `tg_story_sum_p`.`s3`, `tg_story_sum_p`.`s4`, `tg_story_sum_p`.`s5`, `tg_story_sum_p`.`s6`, `tg_story_sum_p`.`s7`, `tg_story_sum_p`.`s8`, `tg_story_sum_p`.`s9`, `tg_story_sum_p`.`s10`, `tg_story_sum_p`.`s11` FROM `tg_story_sum_p`";

		/// <summary>
		/// Gets the name of the table associated with this class.
		/// </summary>
		public static string SqlTableName => "`tg_story_sum_p`";

		/// <summary>
		/// Gets or sets the database value of <c>rec_id</c> on which methods of this class act.
		/// </summary>
		[SqlName("rec_id", true, true, false, false, true)]
		public ulong RecId { get; private set; }


		/// <summary>
		/// Gets or sets the database value of <c>mem_code</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///		The table description for this database object follows...
		///
		///			Billable member's MemberCode.
		///
		/// </remarks>
		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; set; }


		/// <summary>
		/// Gets or sets the string database value of <c>rec_type</c> on which methods of this class act.
		/// </summary>
		[SqlName("rec_type", false, true, false, false, false)]
		public string _recType
		{
			get
			{
				// The database value is the Description text, not the member name. For example,
				// ERecType.chartInfringe is stored as 'chart_infringe'. Members can be renamed,
				// but the Description strings must match the column values.
				return RecType.GetEnumDescription();
			}
			set
			{
				RecType = (ERecType)EnumExtension.Parse(typeof(ERecType), value);
			}
		}


		/// <summary>
		/// Gets or sets the value of database column <c>rec_type</c> as an Enum of type <c>ERecType</c>.
		/// </summary>
		/// <remarks>
		///		The table description for this database object follows...
		///
		///			Record type.
		///			act - Tacho activity summaries ; place - Place events ; spec - Special Events ;
		///			infringe - Daily driving infringements ; event - local events, warnings and faults ;
		///			fault - card and device faults ; warning - device warnings ; speed - device speed events ;
		///			chart_infringe - infringements on printed charts
		///			infringe_m - Monthly driving infringements ; warning_m - Monthly ICE warnings
		///
		/// </remarks>
		public ERecType RecType { get; set; }


		/// <summary>
		/// Gets or sets the string database value of <c>period</c> on which methods of this class act.
		/// </summary>
		[SqlName("period", false, true, false, false, false)]
		public string _period
		{
			get
			{
				// Same scheme as rec_type: the Description text, for example 'week', is what the
				// column holds.
				return Period.GetEnumDescription();
			}
			set
			{
				Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value);
			}
		}


		/// <summary>
		/// Gets or sets the value of database column <c>period</c> as an Enum of type <c>EPeriod</c>.
		/// </summary>
		public EPeriod Period { get; set; }


		/// <summary>
		/// Gets or sets the <c>DateTime</c> database value of <c>t</c> on which methods of this class act.
		/// </summary>
		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>comp_code</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///		The table description for this database object follows...
		///
		///			Member's company code that the summary relates to.
		///
		/// </remarks>
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s0</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Dependant on summary type:
		///		act - total seconds ; infringe - total seconds
		///
		/// </remarks>
		[SqlName("s0", false, true, false, false, false)]
		public int S0 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s1</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///		act - ops_id 1 ; infringe - ops_id 1 plus ops_id 4 ; event/warning - ops_id 2 ;
		///		speed - ops_id 5 ; place - ops_id 9 ; fault - ops_id 1 and 2 ; spec - user_type ;
		///		infringe_m - ops_id 1 ; warning_m - ops_id 2
		///
		/// </remarks>
		[SqlName("s1", false, true, false, false, false)]
		public int S1 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s2</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///		act - ops_id 2 ; infringe - ops_id 5 ; event/warning - ops_id 3 ; event/warning - device dependent ;
		///		speed - historic ; place - ops_id 10 ; fault - ops_id 3 ; spec - type code ; warning_m - ops_id 9 ;
		///
		/// </remarks>
		[SqlName("s2", false, true, false, false, false)]
		public int S2 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s3</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///		act - ops_id 3 ; infringe - ops_id 6 ; event/warning - ops_id 4 ; event/warning - device dependent ;
		///		speed - ops_id 9 ; place - ops_id 13 ; fault - ops_id 5 ; spec - user_type ;
		///
		/// </remarks>
		[SqlName("s3", false, true, false, false, false)]
		public int S3 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s4</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///		act - ops_id 6 ; infringe - ops_id 8 ; event/warning - ops_id 5 ; event/warning - device dependent ;
		///
		/// </remarks>
		[SqlName("s4", false, true, false, false, false)]
		public int S4 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s5</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///		act - ops_id 7 ; infringe - ops_id 12 ;
		///
		/// </remarks>
		[SqlName("s5", false, true, false, false, false)]
		public int S5 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s6</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///		act - ops_id 8 ; infringe - ops_id 13 ;
		///
		/// </remarks>
		[SqlName("s6", false, true, false, false, false)]
		public int S6 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s7</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///		act - ops_id 11
		///
		/// </remarks>
		[SqlName("s7", false, true, false, false, false)]
		public int S7 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s8</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///
		///			 Not used
		///		</remarks>
		[SqlName("s8", false, true, false, false, false)]
		public int S8 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s9</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///
		///			 Not used
		///		</remarks>
		[SqlName("s9", false, true, false, false, false)]
		public int S9 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s10</c> on which methods of this class act.
		/// </summary>
		/// <remarks>
		///
		///		Counters according type:
		///
		///			 Not used
		///		</remarks>
		[SqlName("s10", false, true, false, false, false)]
		public int S10 { get; set; }


		/// <summary>
		/// Gets or sets the database value of <c>s11</c> on which methods of this class act.
		/// </summary>
		[SqlName("s11", false, true, false, false, false)]
		public int S11 { get; set; }


		#endregion


		#region Sql Field Names

		/// <summary>
		/// Table-qualified column names for building where and join clauses. They keep column
		/// references unambiguous when a joined table has columns with the same names.
		/// </summary>
		public static class SqlFieldNames {

			public static string RecId => "`tg_story_sum_p`.`rec_id`";

			public static string MemCode => "`tg_story_sum_p`.`mem_code`";

			public static string RecType => "`tg_story_sum_p`.`rec_type`";

			public static string Period => "`tg_story_sum_p`.`period`";

			public static string T => "`tg_story_sum_p`.`t`";

			public static string CompCode => "`tg_story_sum_p`.`comp_code`";

			public static string S0 => "`tg_story_sum_p`.`s0`";

			public static string S1 => "`tg_story_sum_p`.`s1`";

			public static string S2 => "`tg_story_sum_p`.`s2`";

			public static string S3 => "`tg_story_sum_p`.`s3`";

			public static string S4 => "`tg_story_sum_p`.`s4`";

			public static string S5 => "`tg_story_sum_p`.`s5`";

			public static string S6 => "`tg_story_sum_p`.`s6`";

			public static string S7 => "`tg_story_sum_p`.`s7`";

			public static string S8 => "`tg_story_sum_p`.`s8`";

			public static string S9 => "`tg_story_sum_p`.`s9`";

			public static string S10 => "`tg_story_sum_p`.`s10`";

			public static string S11 => "`tg_story_sum_p`.`s11`";

		}

		#endregion


		#region Extension Enums

		/// <summary>
		/// This enumerator corresponds to the datbases enumerated values
		/// in the <c>period</c> column.
		/// </summary>
		public enum EPeriod {
			/// <summary>
			/// The underlying database value is '<c>day</c>'.
			/// </summary>
			[Description("day")]
			day,

			/// <summary>
			/// The underlying database value is '<c>week</c>'.
			/// </summary>
			[Description("week")]
			week,

			/// <summary>
			/// The underlying database value is '<c>month</c>'.
			/// </summary>
			[Description("month")]
			month,

			/// <summary>
			/// The underlying database value is '<c>year</c>'.
			/// </summary>
			[Description("year")]
			year,

		}

		/// <summary>
		/// This enumerator corresponds to the datbases enumerated values
		/// in the <c>rec_type</c> column.
		/// </summary>
		public enum ERecType {
			/// <summary>
			/// The underlying database value is '<c>act</c>'.
			/// </summary>
			[Description("act")]
			act,

			/// <summary>
			/// The underlying database value is '<c>place</c>'.
			/// </summary>
			[Description("place")]
			place,

			/// <summary>
			/// The underlying database value is '<c>spec</c>'.
			/// </summary>
			[Description("spec")]
			spec,

			/// <summary>
			/// The underlying database value is '<c>infringe</c>'.
			/// </summary>
			[Description("infringe")]
			infringe,

			/// <summary>
			/// The underlying database value is '<c>event</c>'.
			/// </summary>
			[Description("event")]
			@event,

			/// <summary>
			/// The underlying database value is '<c>fault</c>'.
			/// </summary>
			[Description("fault")]
			fault,

			/// <summary>
			/// The underlying database value is '<c>warning</c>'.
			/// </summary>
			[Description("warning")]
			warning,

			/// <summary>
			/// The underlying database value is '<c>speed</c>'.
			/// </summary>
			[Description("speed")]
			speed,

			/// <summary>
			/// The underlying database value is '<c>chart_infringe</c>'.
			/// </summary>
			[Description("chart_infringe")]
			chartInfringe,

			/// <summary>
			/// The underlying database value is '<c>infringe_m</c>'.
			/// </summary>
			[Description("infringe_m")]
			infringeM,

			/// <summary>
			/// The underlying database value is '<c>warning_m</c>'.
			/// </summary>
			[Description("warning_m")]
			warningM,

		}

		#endregion
	}
}
