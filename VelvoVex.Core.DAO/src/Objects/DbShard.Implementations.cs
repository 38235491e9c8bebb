using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming
namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("db_shard")]
	public partial class DbShard : IDbCrud
	{
		#region Instance Members

		/// <summary>
		/// Generate a simple string without field names - good for a print debug line or log entry.
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", this.Id);
		}

		/// <summary>
		/// Generate a simple string with field names - good for a print debug line or log entry.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[DbShard Id='{0}' DbHost='{1}' DbName='{2}' ServerPri='{3}' ServerSec='{4}' AcceptingNewEntity='{5}' ShowInStats='{6}' StatsGroup='{7}' SingleCompCode='{8}' UseCustShard='{9}' UseRridShard='{10}' ]"
				, this.Id
				, this.DbHost
				, this.DbName
				, this.ServerPri
				, this.ServerSec
				, this.AcceptingNewEntity
				, this.ShowInStats
				, this.StatsGroup
				, this.SingleCompCode
				, this.UseCustShard
				, this.UseRridShard
			);
		}

		/// <summary>
		/// Base constructor.  
		/// </summary>
		[DebuggerStepThrough]
		public DbShard(string dbHost, string dbName, string serverPri, string serverSec, bool? acceptingNewEntity, bool? showInStats, int statsGroup, string singleCompCode, bool useCustShard, bool useRridShard)
		{
			this.DbHost = dbHost;
			this.DbName = dbName;
			this.ServerPri = serverPri;
			this.ServerSec = serverSec;
			this.AcceptingNewEntity = acceptingNewEntity;
			this.ShowInStats = showInStats;
			this.StatsGroup = statsGroup;
			this.SingleCompCode = singleCompCode;
			this.UseCustShard = useCustShard;
			this.UseRridShard = useRridShard;
		}

		/// <summary>
		/// Shorthand constructor.  Initializes all simple fields, more complex read fields will be lazy loaded as requested.
		/// </summary>
		[DebuggerStepThrough]
		private DbShard(int id, string dbHost, string dbName, string serverPri, string serverSec, bool? acceptingNewEntity, bool? showInStats, int statsGroup, string singleCompCode, bool useCustShard, bool useRridShard, DateTime created, DateTime updated)
		{
			this.Id = id;
			this.DbHost = dbHost;
			this.DbName = dbName;
			this.ServerPri = serverPri;
			this.ServerSec = serverSec;
			this.AcceptingNewEntity = acceptingNewEntity;
			this.ShowInStats = showInStats;
			this.StatsGroup = statsGroup;
			this.SingleCompCode = singleCompCode;
			this.UseCustShard = useCustShard;
			this.UseRridShard = useRridShard;
			this.Created = created;
			this.Updated = updated;
		}

		/// <summary>
		/// Generate UPDATE SQL statement to update the DB with current data.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			// The statement is returned so callers can keep it after it has run.
			return query;  // incase the calling code wants to perhaps store as a cache_rec_update_queue or an undo history look.
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Insert);
		}

		/// <summary>
		/// Generate INSERT SQL statement to get this object into the DB.  Updated autoInc field automatically.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The auto-increment id is left out of the statement so the server assigns it.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);  // includeAutoIncFieldAsNull=false
			sql.ExecNon(query);
			// Id is read back right after the insert so this object matches its new row.
			this.Id = (int)sql.LastInsertID;
			return query;   // incase the calling code wants to perhaps store as a cache_rec_update_queue or an undo history look.
		}

		#endregion Instance Members

		#region Static Members


		/// <summary>
		/// Load a single record from the database.
		/// </summary>
		[DebuggerStepThrough]
		public static DbShard Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				string cacheKey = $"PK_{id}";
				DbShard item = _cache.Get(cacheKey);
				if (item != null)
				{
					return item;
				}
		
				// Calling back with useCache false runs the real query, and the result is then
				// cached.
				item = Select(sql, id, false);  
				// A missing row is stored as a null item, which Get treats as a miss, so an absent
				// id reaches the database on every call.
				_cache.Set(cacheKey, item);
				return item;
			}
		
			string query = $"{SelectFieldList} WHERE `db_shard`.`id` = {sql.Esc(id)}";
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				if (r.Read())
				{
					return PopRec(r);
				}
				return null;
			}
		}

		/// <summary>
		/// Load a single record from the database.
		/// </summary>
		[DebuggerStepThrough]
		public static DbShard Select(ISql sql, string dbHost, string dbName, bool useCache = false)
		{
			if (useCache)
			{
				// This key prefix differs from the id lookup's, so one record can be cached under
				// both keys and each ages out separately.
				string cacheKey = $"UK0_{dbHost}_{dbName}";
				DbShard item = _cache.Get(cacheKey);
				if (item != null)
				{
					return item;
				}
		
				item = Select(sql, dbHost, dbName, false);  
				_cache.Set(cacheKey, item);
				return item;
			}
		
			string query = $"{SelectFieldList} WHERE `db_shard`.`db_host` = {sql.Esc(dbHost)} AND `db_shard`.`db_name` = {sql.Esc(dbName)}";
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				if (r.Read())
				{
					return PopRec(r);
				}
				return null;
			}
		}

		/// <summary>
		/// Load a list of records from the database.  Provide a custom WHERE clause without "WHERE".
		/// </summary>
		[DebuggerStepThrough]
		public static List<DbShard> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
		
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		/// <summary>
		/// Load a list of records from the database with a table join.
		/// </summary>
		[DebuggerStepThrough]
		public static List<DbShard> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// This repeats SelectFieldList column for column so PopRec's ordinals still match.
			// Keep both lists in step.
			string query = "SELECT `db_shard`.`id`, `db_shard`.`db_host`, `db_shard`.`db_name`, `db_shard`.`server_pri`, `db_shard`.`server_sec`, `db_shard`.`accepting_new_entity`, `db_shard`.`show_in_stats`, `db_shard`.`stats_group`, `db_shard`.`single_comp_code`, `db_shard`.`use_cust_shard`, `db_shard`.`use_rrid_shard`, `db_shard`.`created`, `db_shard`.`updated` FROM `db_shard` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}	

		private static List<DbShard> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<DbShard> items = new List<DbShard>();
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					items.Add(PopRec(r));
				}
			}
		
			if (addResultToCache)
			{
				foreach (DbShard item in items)
				{
					// Only the PK_ key is filled here, so a later lookup by host and name still
					// goes to the database.
					string cacheKey = $"PK_{item.Id}";
					_cache.Set(cacheKey, item);
				}
			}
		
			return items;
		}

		/// <summary>
		/// Pop a record.
		/// </summary>
		private static DbShard PopRec(IRtMySqlDataReader r)
		{
			// These ordinals follow the column order in SelectFieldList and the inline list in
			// SelectList_WithJoin. Reordering either list breaks every read. Columns 4, 5, 6 and 8
			// are read as nullable.
			return new DbShard
			(
				r.GetInt32(0)
				,r.GetString(1)
				,r.GetString(2)
				,r.GetString(3)
				,r.GetStringN(4)
				,r.GetBooleanN(5)
				,r.GetBooleanN(6)
				,r.GetInt32(7)
				,r.GetStringN(8)
				,r.GetBoolean(9)
				,r.GetBoolean(10)
				,r.GetDateTime(11)
				,r.GetDateTime(12)
			);
		}

		/// <summary>
		/// Do a bulk SQL INSERT of all items in the list.  The INSERT is sent in chunks of about 1mb.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<DbShard> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
		{
			// A null or empty sequence sends nothing.
			if (items == null || items.Count() == 0) { return; }
		
			StringBuilder query = new StringBuilder();
			foreach (DbShard item in items)
			{
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption)); // Header: INSERT INTO [tableName] ([fields...]) VALUES ...
				}
				else
				{
					query.Append(", ");
				}
		
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey)); // Row: (val1, val2...)
		
				// Checked after the row is appended, so a chunk can run one row past 1,047,552
				// characters (1 MiB less 1 KiB), and the count is of characters, not encoded
				// bytes.
				if (query.Length > SqlAtt.maxPacketSize - 1024)
				{
					sql.ExecNon(query);
					// Emptying the builder makes the next item start a new statement with its own
					// INSERT header.
					query.Length = 0;
				}
			}
		
			// Sends the remaining rows, if any. When the last row triggered a flush, nothing is
			// left to send.
			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}
		}


		public static string SqlTableName { get { return "`db_shard`"; } }

		#endregion Static Members
	}
}
