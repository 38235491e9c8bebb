using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming
namespace VelvoVex.Core.DAO.Objects
{
	public partial class DbShard
	{
		#region Record Properties
		/// <summary>
		/// The private setter means only Insert and the loading constructor assign Id.
		/// </summary>
		[SqlName("id", PrimaryKey: true, AutoIncrement: true)]							public int Id { get; private set; }
		[SqlName("db_host")]														public string DbHost { get; set; }
		[SqlName("db_name")]														public string DbName { get; set; }
		[SqlName("server_pri")]														public string ServerPri { get; set; }
		[SqlName("server_sec")]														public string ServerSec { get; set; }
		[SqlName("accepting_new_entity")]											public bool? AcceptingNewEntity { get; set; }
		[SqlName("show_in_stats")]													public bool? ShowInStats { get; set; }
		[SqlName("stats_group")]													public int StatsGroup { get; set; }
		[SqlName("single_comp_code")]												public string SingleCompCode { get; set; }
		[SqlName("use_cust_shard")]													public bool UseCustShard { get; set; }
		[SqlName("use_rrid_shard")]													public bool UseRridShard { get; set; }
		/// <summary>
		/// Only the loading constructor sets Created and Updated from a read. The public
		/// constructor leaves them at their default.
		/// </summary>
		[SqlName("created", ReadOnly: true)]										public DateTime Created { get; set; }
		[SqlName("updated", ReadOnly: true)]										public DateTime Updated { get; set; }

		#endregion Record Properties
		#region Static Cache Helpers
		/// <summary>
		/// One cache per process, shared by all callers and threads. Get, Set, Flush and Items lock
		/// on _items.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		private class Cache : IAutoCache
		{
			private readonly Dictionary< string, CacheRec > _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// The registry supplies the age limit. A record whose age reaches it is no longer
				// returned.
				MaxCacheAge = VelvoVex.Data.DataClients.MySqlConnector.AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					/// Need to copy the dictionary into a List as under multithreading it can cause an exception to be thrown if you enumerate a dictionary and an insert happens on another thread.
					/// This is true at time of programming and may change in the future. For now copy the values to a List in a lock and the items are safely enumerated out of thread.
					lock (_items)
					{
						List<ICacheRec> copies = new List<ICacheRec>(_items.Count);
						foreach (CacheRec i in _items.Values)
						{
							copies.Add(i);
						}
						return copies;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			/// <summary>
			/// This name is unquoted, unlike SqlTableName, which carries backticks.
			/// </summary>
			public string CacheTableName { get { return "db_shard"; } }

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

			/// <summary>
			/// Get a cache rec. Returns null if not found.
			/// </summary>
			public DbShard Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey)) { return null; }

					DbShard.CacheRec rec = _items[cacheKey];
					if (rec == null) { return null; }
					if (rec.Age < MaxCacheAge)
					{
						return rec.Item;
					}
					// The key stays in the dictionary with a null record. The null check above
					// treats that as a miss until Set replaces it.
					_items[cacheKey] = null;  // aged out object.  Should get removed by GC
					return null;
				}
			}

			/// <summary>.  
			/// Set a cache rec.  Overwrite item if already exists - refreshes date time key created.
			/// </summary>
			public void Set(string cacheKey, DbShard rec)
			{
				// The record is built outside the lock. Replacing an existing key gives it a fresh
				// Created, so its age starts again from zero.
				CacheRec newRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, newRec);
					}
					else
					{
						_items[cacheKey] = newRec;
					}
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
			public DbShard Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Both Created and this use UtcNow, so local clock shifts such as daylight saving do
			/// not change an age.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			public CacheRec(string cacheKey, DbShard rec)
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
		#endregion Static Cache Helpers
		#region SQL Select Field Names

		/// <summary>
		/// The column order here fixes the ordinals that PopRec reads.
		/// </summary>
		private const string SelectFieldList = @"SELECT `db_shard`.`id`, `db_shard`.`db_host`, `db_shard`.`db_name`, `db_shard`.`server_pri`, `db_shard`.`server_sec`, `db_shard`.`accepting_new_entity`, `db_shard`.`show_in_stats`, `db_shard`.`stats_group`, `db_shard`.`single_comp_code`, `db_shard`.`use_cust_shard`, `db_shard`.`use_rrid_shard`, `db_shard`.`created`, `db_shard`.`updated` FROM `db_shard`";

		/// <summary>
		/// Static names for all the fields in this table that can be used to select a field list or in a where clase.  It is re-entrant and under high use in multi-threaded parsing this avoids extra memory allocations.
		/// Example: `SqlFieldNames.Id` produces the string "`db_shard`.`id`" with string objects being held in memory shared between all threads.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id										{ get { return "`db_shard`.`id`"; } }
			public static string DbHost									{ get { return "`db_shard`.`db_host`"; } }
			public static string DbName									{ get { return "`db_shard`.`db_name`"; } }
			public static string ServerPri								{ get { return "`db_shard`.`server_pri`"; } }
			public static string ServerSec								{ get { return "`db_shard`.`server_sec`"; } }
			public static string AcceptingNewEntity						{ get { return "`db_shard`.`accepting_new_entity`"; } }
			public static string ShowInStats							{ get { return "`db_shard`.`show_in_stats`"; } }
			public static string StatsGroup								{ get { return "`db_shard`.`stats_group`"; } }
			public static string SingleCompCode							{ get { return "`db_shard`.`single_comp_code`"; } }
			public static string UseCustShard							{ get { return "`db_shard`.`use_cust_shard`"; } }
			public static string UseRridShard							{ get { return "`db_shard`.`use_rrid_shard`"; } }
			public static string Created								{ get { return "`db_shard`.`created`"; } }
			public static string Updated								{ get { return "`db_shard`.`updated`"; } }
		}

		#endregion SQL Select Field Names
	}
}
