/*
 * Maps rows of the cpc_training_profile table to objects. New profiles come from the public
 * constructor and are stored with Insert or BulkInsert, Update writes changes, and stored rows are
 * rebuilt by PopRec. Selects join SelectFieldList with an optional raw WHERE or JOIN text, and
 * only the primary-key lookup can go through the static per-table Cache, whose age limit comes
 * from AutoCache at registration. Deleted is an ordinary column here, and no select filters on it.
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
	/// Database representation of the MySql <c>cpc_training_profile</c> table
	/// </summary>
	[SqlNameAttribute("cpc_training_profile", false)]
	public class CpcTrainingProfile : IDbCrud
	{
		/// <summary>
		/// PopRec reads these six columns by position 0 to 5 in this order, so the two must change
		/// together.
		/// </summary>
		private const string SelectFieldList = "SELECT `cpc_training_profile`.`id`, `cpc_training_profile`.`comp_code`, `cpc_training_profile`.`profile_name`, `cpc_training_profile`.`deleted`, `cpc_training_profile`.`created`, `cpc_training_profile`.`updated` FROM `cpc_training_profile`";

		[SqlNameAttribute("id", true, false, false, true)]
		public int Id { get; private set; }

		[SqlNameAttribute("comp_code", false, false)]
		public string CompCode { get; set; }

		[SqlNameAttribute("profile_name", false, false)]
		public string ProfileName { get; set; }

		[SqlNameAttribute("deleted", false, false)]
		public bool Deleted { get; set; }

		[SqlNameAttribute("created", false, false, true)]
		public DateTime Created { get; set; }

		[SqlNameAttribute("updated", false, false, true)]
		public DateTime Updated { get; set; }


		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return String.Format("[PK Id='{0}' ]", Id);
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return String.Format("[CpcTrainingProfile Id='{0}' CompCode='{1}' ProfileName='{2}' Deleted='{3}' ]", Id, CompCode, ProfileName, Deleted);
		}

		#region construct

		[DebuggerStepThrough]
		public CpcTrainingProfile(string compCode, string profileName, bool deleted)
		{
			CompCode = compCode;
			ProfileName = profileName;
			Deleted = deleted;
		}

		[DebuggerStepThrough]
		private CpcTrainingProfile(int id, string compCode, string profileName, bool deleted, DateTime created, DateTime updated)
		{
			Id = id;
			CompCode = compCode;
			ProfileName = profileName;
			Deleted = deleted;
			Created = created;
			Updated = updated;
		}

		#endregion

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// SqlAtt builds the statement from the SqlNameAttribute markers, and the text that ran
			// is returned.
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

			// Id is set from the connection's last generated key right after the insert.
			Id = (int) sql.LastInsertID;

			return query;
		}



		static readonly Cache _cache = new Cache();

		[DebuggerStepThrough]
		public static CpcTrainingProfile Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				// Id 12 gives the key 'PK_12', the form SelectList_Int also writes, so a list call
				// with addResultToCache fills this lookup.
				string cacheKey = string.Format("PK_{0}", id);
				var item = _cache.Get(cacheKey);
				if (item != null)
					return item;

				// A null result for a missing id is stored too, but Get returns that null Item as
				// a miss, so the query repeats on each call.
				item = Select(sql, id, false);
				_cache.Set(cacheKey, item);

				return item;
			}

			var query = SelectFieldList + @" WHERE `cpc_training_profile`.`id` = " + sql.Esc(id);

			using (var r = sql.Exec(query))
			{
				if (r.Read())
					return PopRec(r);
			}

			return null;
		}


		[DebuggerStepThrough]
		public static List<CpcTrainingProfile> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			var query = SelectFieldList;
			// A null or empty where selects every row. Otherwise the text goes in verbatim, for
			// example SqlFieldNames.Deleted + " = 0".
			if (!string.IsNullOrEmpty(where))
				query += @" WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<CpcTrainingProfile> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// The join text follows JOIN unchanged, and the selected columns stay this table's
			// own, in PopRec order.
			var query = "SELECT `cpc_training_profile`.`id`, `cpc_training_profile`.`comp_code`, `cpc_training_profile`.`profile_name`, `cpc_training_profile`.`deleted`, `cpc_training_profile`.`created`, `cpc_training_profile`.`updated` FROM `cpc_training_profile` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
				query += @" WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<CpcTrainingProfile> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var result = new List<CpcTrainingProfile>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
					result.Add(PopRec(r));
			}

			// Each row is stored under its PK_ key, replacing any older entry and restarting its
			// age.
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

		private static CpcTrainingProfile PopRec(IRtMySqlDataReader r)
		{
			// comp_code and profile_name are read with the non-null string reader, and deleted as
			// a boolean.
			return new CpcTrainingProfile(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetBoolean(3), r.GetDateTime(4), r.GetDateTime(5));
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingProfile> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
		{
			// Empty or null input returns before any SQL is built.
			if (items == null || items.Count() == 0)
				return;

			var result = new StringBuilder();
			foreach (var item in items)
			{
				if (result.Length == 0)
					result.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					result.Append(@", ");

				result.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Batches split once the text exceeds 1,047,552 characters (1024*1023), and the
				// next row then begins a new INSERT with its own header.
				if (result.Length > 1024 * 1023)
				{
					sql.ExecNon(result);
					result.Length = 0;
				}
			}

			if (result.Length > 0)
				sql.ExecNon(result);
		}

		public static string SqlTableName { get { return "`cpc_training_profile`"; } }

		#region Nested type: Cache

		class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// The age limit comes from AutoCache when the static cache field is first
				// initialised.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			#region IAutoCache Members

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						// Snapshot taken under the lock. Expired slots that Get set to null are
						// included as null entries.
						var arr = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values)
							arr.Add(item);

						return arr;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName { get { return @"cpc_training_profile";} }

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

			public CpcTrainingProfile Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						return null;

					var cacheRec = _items[cacheKey];

					//valid entry or not
					if (cacheRec == null)
						return null;

					// Fresh entries return their item. Stale ones are set to null in the
					// dictionary, keeping the key, and a miss is reported.
					if (cacheRec.Age < MaxCacheAge)
						return cacheRec.Item;

					//flush it
					_items[cacheKey] = null;

					return null;
				}
			}

			public void Set(string cacheKey, CpcTrainingProfile rec)
			{
				var newRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					// Adds or overwrites under the lock. The record's timestamp was taken just
					// before, so a replaced key starts ageing again.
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
			public CacheRec(string cacheKey, CpcTrainingProfile rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				// Age is measured from this UTC time.
				Created = DateTime.UtcNow;
			}

			#region ICacheRec Members

			public string CacheKey { get; private set; }

			public CpcTrainingProfile Item { get; private set; }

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
			/// Qualified column names for writing the where and join text passed to the select
			/// methods.
			/// </summary>
			public static string Id { get { return "`cpc_training_profile`.`id`"; } }
			public static string CompCode { get { return "`cpc_training_profile`.`comp_code`"; } }
			public static string ProfileName { get { return "`cpc_training_profile`.`profile_name`"; } }
			public static string Deleted { get { return "`cpc_training_profile`.`deleted`"; } }
			public static string Created { get { return "`cpc_training_profile`.`created`"; } }
			public static string Updated { get { return "`cpc_training_profile`.`updated`"; } }
		}
	}
#pragma warning restore 1591
}
