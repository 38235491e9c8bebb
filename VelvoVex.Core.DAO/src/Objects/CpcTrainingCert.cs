/*
 * Maps rows of the cpc_training_cert table to CpcTrainingCert objects and runs SELECT, INSERT and
 * UPDATE statements for them through ISql, with SqlAtt building the write statements from the
 * class attributes. Select by primary key can read through a static in-memory cache keyed
 * "PK_{TrainingId}". SelectList and SelectList_WithJoin both pass through SelectList_Int, which
 * builds each row with PopRec and can also fill that cache. BulkInsert packs many rows into
 * multi-row INSERT statements and splits them into batches by size.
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
	/// <remarks>
	/// Table: cpc_training_cert
	/// </remarks>
	[SqlName("cpc_training_cert", false, true, false, false, false)]
	public class CpcTrainingCert : VelvoVex.Data.DataClients.MySqlConnector.IDbCrud
	{
		/// <summary>
		/// 
		/// TrainingId (PrimaryKey, AutoIncrement), Type: int(10) unsigned
		/// </summary>
		[SqlName("training_id", true, true, false, false, false)]
		public uint TrainingId { get; private set; }
		/// <summary>
		/// 
		/// Mandatory, Type: char(5)
		///  CHAR SET latin1 latin1_swedish_ci
		/// </summary>
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }
		/// <summary>
		/// 
		/// Mandatory, Type: int(11)
		/// </summary>
		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; set; }
		/// <summary>
		/// 
		/// Mandatory, Type: int(11)
		/// </summary>
		[SqlName("user_mem_code", false, true, false, false, false)]
		public int UserMemCode { get; set; }
		/// <summary>
		/// 
		/// Mandatory, Type: datetime
		/// </summary>
		[SqlName("training_t", false, true, false, false, false)]
		public DateTime TrainingT { get; set; }
		/// <summary>
		/// 
		/// Mandatory, ColumnDefault: CURRENT_TIMESTAMP
		/// INSERT must NOT set a value for this field. When a record is updated, this field will contain the UTC timestamp of the update.
		/// Type: datetime
		/// </summary>
		[SqlName("printed_t", false, true, false, true, false)]
		public DateTime PrintedT { get; set; }
		/// <summary>
		/// 
		/// Mandatory, ColumnDefault: CURRENT_TIMESTAMP
		/// INSERT must NOT set a value for this field. When a record is updated, this field will contain the UTC timestamp of the update.
		/// Type: datetime
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }
		/// <summary>
		/// 
		/// Mandatory, ColumnDefault: CURRENT_TIMESTAMP
		/// INSERT must NOT set a value for this field. When a record is updated, this field will contain the UTC timestamp of the update.
		/// Type: datetime
		/// </summary>
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; set; }
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK TrainingId='{0}' ]",
				TrainingId);
		}
		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[CpcTrainingCert TrainingId='{0}' CompCode='{1}' MemCode='{2}' UserMemCode='{3}' TrainingT='{4}' ]",
				TrainingId, CompCode, MemCode, UserMemCode, TrainingT.MyDate());
		}
		/// <summary>
		/// Sets only the five caller-owned columns. PrintedT, Created and Updated keep DateTime's
		/// default, since their column notes say INSERT must not set them and the database supplies
		/// CURRENT_TIMESTAMP.
		/// </summary>
		[DebuggerStepThrough]
		public CpcTrainingCert(uint trainingId, string compCode, int memCode, int userMemCode, DateTime trainingT)
		{
			this.TrainingId = trainingId;
			this.CompCode = compCode;
			this.MemCode = memCode;
			this.UserMemCode = userMemCode;
			this.TrainingT = trainingT;
		}
		/// <summary>
		/// Used by PopRec for rows read from the database, so it also fills the three timestamp
		/// columns; its parameter order follows the SELECT column order.
		/// </summary>
		[DebuggerStepThrough]
		private CpcTrainingCert(uint trainingId, string compCode, int memCode, int userMemCode, DateTime trainingT, DateTime printedT, DateTime created, DateTime updated)
		{
			this.TrainingId = trainingId;
			this.CompCode = compCode;
			this.MemCode = memCode;
			this.UserMemCode = userMemCode;
			this.TrainingT = trainingT;
			this.PrintedT = printedT;
			this.Created = created;
			this.Updated = updated;
		}
		/// <summary>
		/// Returns the SQL text it executed, so callers can log exactly what ran.
		/// </summary>
		[DebuggerStepThrough]public string Update(ISql sql)
		{
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}
		[DebuggerStepThrough]public string Insert(ISql sql)
		{
				return Insert(sql, SqlAtt.EInsertOption.none);
		}
		[DebuggerStepThrough]public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string q = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(q);
			return q;
		}
		/// <summary>
		/// A single instance lives in the static _cache field. The constructor registers it with
		/// AutoCache, which supplies MaxCacheAge.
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
					// Copies the records under the lock so callers can enumerate a snapshot
					// without holding it. Expired keys keep a null value (see Get), so the
					// snapshot can contain null entries.
					lock (_items)
					{
						var list = new List<ICacheRec>(_items.Count);
						foreach (CpcTrainingCert.CacheRec r in _items.Values)
							list.Add(r);
						return list;
					}
				}
			}
			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName { get { return "cpc_training_cert"; } }
			public void Flush()
			{
				lock (_items)
					_items.Clear();
			}
			/// <summary>
			/// Counts every key, including expired ones whose value was set to null.
			/// </summary>
			public int Count()
			{
				return _items.Count();
			}
			/// <summary>
			/// Returns an entry only while it is younger than MaxCacheAge. For example, with a
			/// 10-minute limit, a record stored 12 minutes ago has its slot set to null and null is
			/// returned, so the caller goes back to the database; the key itself stays in the
			/// dictionary.
			/// </summary>
			public CpcTrainingCert? Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						return null;
					CpcTrainingCert.CacheRec? r = _items[cacheKey];
					if (r == null)
						return null;
					if (r.Age < MaxCacheAge)
						return r.Item;
					_items[cacheKey] = null;
					return null;
				}
			}
			/// <summary>
			/// The CacheRec is created before taking the lock, and its age starts then. Storing
			/// under an existing key replaces the old entry and restarts its age.
			/// </summary>
			public void Set(string cacheKey, CpcTrainingCert rec)
			{
				var r = new CpcTrainingCert.CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						_items.Add(cacheKey, r);
					else
						_items[cacheKey] = r;
				}
			}
			public override string ToString()
			{
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}
		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public CpcTrainingCert Item { get; private set; }
			public object? ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Created is also taken from UtcNow, so the subtraction compares two UTC times.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
			public CacheRec(string cacheKey, CpcTrainingCert rec)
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
		private static readonly Cache _cache = new Cache();
		/// <summary>
		/// Try to find the specified record in the cache. 
		/// If the record is not found it will be looked up in the database and added to the cache
		/// </summary>
		[DebuggerStepThrough]
		public static CpcTrainingCert? Select(ISql sql, uint trainingId, bool useCache = false)
		{
			// The cache is consulted only when the caller asks for it; the default path always
			// queries the database.
			if (useCache) {
				string cacheKey = string.Format("PK_{0}", trainingId);
				CpcTrainingCert? r = _cache.Get(cacheKey);
				if (r != null)
					return r;
				// Passing false makes this recursive call skip the cache and read the row. If no
				// row exists, null is stored as the Item, so later cached lookups still return
				// null and query again.
				r = Select(sql, trainingId, false); // Lookup the record in the database
				_cache.Set(cacheKey, r);
				return r;
			} else {
				string query = @"SELECT `cpc_training_cert`.`training_id`, `cpc_training_cert`.`comp_code`, `cpc_training_cert`.`mem_code`, `cpc_training_cert`.`user_mem_code`, `cpc_training_cert`.`training_t`, `cpc_training_cert`.`printed_t`, `cpc_training_cert`.`created`, `cpc_training_cert`.`updated` FROM `cpc_training_cert` WHERE `cpc_training_cert`.`training_id` = " + sql.Esc(trainingId);
				using IRtMySqlDataReader r = sql.Exec(query);
				// training_id is the primary key, so only the first row is read.
				if (r.Read())
					return PopRec(r);
				return null;
			}
		}
		[DebuggerStepThrough]
		public static List<CpcTrainingCert> SelectList(ISql sql, string? @where = null, bool addResultToCache = false)
		{
			// where is appended verbatim after WHERE, so it must be a complete SQL condition with
			// any values already escaped, for example with sql.Esc.
			string query = SelectFieldList;
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}
		[DebuggerStepThrough]
		public static List<CpcTrainingCert> SelectList_WithJoin(ISql sql, string join, string? @where = null, bool addResultToCache = false)
		{
			// The join text follows the JOIN keyword directly, so it must name the table and carry
			// its ON condition.
			string query = "SELECT `cpc_training_cert`.`training_id`, `cpc_training_cert`.`comp_code`, `cpc_training_cert`.`mem_code`, `cpc_training_cert`.`user_mem_code`, `cpc_training_cert`.`training_t`, `cpc_training_cert`.`printed_t`, `cpc_training_cert`.`created`, `cpc_training_cert`.`updated` FROM `cpc_training_cert` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}
		private static List<CpcTrainingCert> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<CpcTrainingCert> list = new List<CpcTrainingCert>();
			using (IRtMySqlDataReader r = sql.Exec(query))
				while (r.Read())
					list.Add(PopRec(r));
			// Runs after the reader is disposed. Each row is stored under "PK_{TrainingId}",
			// replacing any existing entry and resetting its age.
			if (addResultToCache)
			{
				foreach (CpcTrainingCert rec in list)
				{
					string cacheKey = string.Format("PK_{0}", rec.TrainingId);
					_cache.Set(cacheKey, rec);
				}
			}
			return list;
		}
		private static CpcTrainingCert PopRec(IRtMySqlDataReader r)
		{
			// Column indexes 0 to 7 depend on the column order in SelectFieldList and in the two
			// inline query strings; reordering any of them breaks this mapping.
			return new CpcTrainingCert(r.GetUInt32(0), r.GetString(1), r.GetInt32(2), r.GetInt32(3), r.GetDateTime(4), r.GetDateTime(5), r.GetDateTime(6), r.GetDateTime(7));
		}
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingCert> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.none)
		{
			// A null or empty sequence returns without running any SQL.
			if (items == null || items.Count() == 0)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (CpcTrainingCert rec in items)
			{
				// The INSERT header is written only when the buffer is empty, so each batch starts
				// with its own header and later rows are joined with commas.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

				// The size is checked after a row is appended, so a statement can go past this
				// character count by up to one row before it is sent. Clearing the buffer makes
				// the next row open a new statement.
				if (sb.Length > 1047552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the last partial batch; this does nothing if the final row had just triggered
			// a flush.
			if (sb.Length > 0)
				sql.ExecNon(sb);
		}
		public static string SqlTableName { get {  return "`cpc_training_cert`"; } }
		private const string SelectFieldList = @"SELECT `cpc_training_cert`.`training_id`, `cpc_training_cert`.`comp_code`, `cpc_training_cert`.`mem_code`, `cpc_training_cert`.`user_mem_code`, `cpc_training_cert`.`training_t`, `cpc_training_cert`.`printed_t`, `cpc_training_cert`.`created`, `cpc_training_cert`.`updated` FROM `cpc_training_cert`";
		/// <summary>
		/// Table-qualified, backtick-quoted column names that can be used when building where and
		/// join strings for the select methods.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string TrainingId { get { return "`cpc_training_cert`.`training_id`"; } }
			public static string CompCode { get { return "`cpc_training_cert`.`comp_code`"; } }
			public static string MemCode { get { return "`cpc_training_cert`.`mem_code`"; } }
			public static string UserMemCode { get { return "`cpc_training_cert`.`user_mem_code`"; } }
			public static string TrainingT { get { return "`cpc_training_cert`.`training_t`"; } }
			public static string PrintedT { get { return "`cpc_training_cert`.`printed_t`"; } }
			public static string Created { get { return "`cpc_training_cert`.`created`"; } }
			public static string Updated { get { return "`cpc_training_cert`.`updated`"; } }
		}
	}
	
}
