/*
 * Maps rows of the daemon_memory table to DaemonMemory objects and back using MySQL query text,
 * built partly by SqlAtt and partly here. Reads through Select, SelectList or SelectList_WithJoin
 * all finish in PopRec, which takes columns by ordinal, so each column list must keep the same
 * order. Insert, Update and BulkInsert pass the object to SqlAtt for the statement text. A private
 * static cache, registered with AutoCache, keeps read rows under PK_{id} keys for Select and
 * SelectList_Int.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("daemon_memory", false, true, false, false, false)]
	public class DaemonMemory:IDbCrud
	{
		#region Fields
		[SqlName("id", true, true, false, false, true)]
		public uint Id {get; private set;}

		[SqlName("host_name", false, true, false, false, false)]
		public string? HostName {get; set;}

		[SqlName("pid", false, true, false, false, false)]
		public long? Pid {get; set;}

		[SqlName("daemon_name", false, true, false, false, false)]
		public string? DaemonName {get; set;}

		/// <summary>
		/// The public constructor takes no value for T, so a new object holds DateTime.MinValue
		/// here until the row is read back; ToString also leaves it out.
		/// </summary>
		[SqlName("t", false, true, false, true, false)]
		public DateTime T {get; set;}

		[SqlName("mem_virt", false, true, false, false, false)]
		public long MemVirt {get; set;}

		[SqlName("mem_rss", false, true, false, false, false)]
		public long MemRss {get; set;}

		[SqlName("mem_virt_mean", false, true, false, false, false)]
		public long? MemVirtMean {get; set;}

		[SqlName("mem_rss_mean", false, true, false, false, false)]
		public long? MemRssMean {get; set;}

		[SqlName("uptime_mins", false, true, false, false, false)]
		public int UptimeMins {get; set;}

		[SqlName("ver_mono", false, true, false, false, false)]
		public string? VerMono {get; set;}
		#endregion

		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			// The single key column gives text such as [PK Id='7' ].
			return $"[PK Id='{this.Id}' ]";
		}

		[DebuggerStepThrough]
		public override string ToString() {
			return $"[DaemonMemory " +
				$"Id='{this.Id}' " +
				$"HostName='{this.HostName}' " +
				$"Pid='{this.Pid}' " +
				$"DaemonName='{this.DaemonName}' " +
				$"MemVirt='{this.MemVirt}' " +
				$"MemRss='{this.MemRss}' " +
				$"MemVirtMean='{this.MemVirtMean}' " +
				$"MemRssMean='{this.MemRssMean}' " +
				$"UptimeMins='{this.UptimeMins}' " +
				$"VerMono='{this.VerMono}' ]"
			;
		}

		/// <summary>
		/// For new rows: Id and T are not set here, so Insert is needed to learn the generated Id.
		/// </summary>
		[DebuggerStepThrough]
		public DaemonMemory(
			string? hostName,
			long? pid,
			string? daemonName,
			long memVirt,
			long memRss,
			long? memVirtMean,
			long? memRssMean,
			int uptimeMins,
			string? verMono
		) {
			this.HostName = hostName;
			this.Pid = pid;
			this.DaemonName = daemonName;
			this.MemVirt = memVirt;
			this.MemRss = memRss;
			this.MemVirtMean = memVirtMean;
			this.MemRssMean = memRssMean;
			this.UptimeMins = uptimeMins;
			this.VerMono = verMono;
		}

		/// <summary>
		/// Called from PopRec to rebuild a stored row with all eleven columns, including Id and T.
		/// </summary>
		[DebuggerStepThrough]
		private DaemonMemory(
			uint id,
			string? hostName,
			long? pid,
			string? daemonName,
			DateTime t,
			long memVirt,
			long memRss,
			long? memVirtMean,
			long? memRssMean,
			int uptimeMins,
			string? verMono
		) {
			this.Id = id;
			this.HostName = hostName;
			this.Pid = pid;
			this.DaemonName = daemonName;
			this.T = t;
			this.MemVirt = memVirt;
			this.MemRss = memRss;
			this.MemVirtMean = memVirtMean;
			this.MemRssMean = memRssMean;
			this.UptimeMins = uptimeMins;
			this.VerMono = verMono;
		}

		[DebuggerStepThrough]
		public string Update(ISql sql) {
			// SqlAtt builds the whole statement from this object; the text is returned after it
			// runs so callers can log it.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql) {
			return this.Insert(sql, SqlAtt.EInsertOption.None);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			// The generated key is read from LastInsertID on the same ISql straight after the
			// insert runs, then cast to uint; another insert on that connection in between would
			// give the wrong id.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			this.Id = (uint)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Holds rows for this table by key; all access except Count goes through a lock on the
		/// dictionary.
		/// </summary>
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
			public Cache() {
				// MaxCacheAge is whatever AutoCache returns when this cache registers itself,
				// which happens once, as the static _cache field is built.
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items { 
				get {
					lock (_items) {
						// Returns a copy taken under the lock, so enumerating it is not affected
						// by concurrent Set or Flush.
						List<ICacheRec> items = new List<ICacheRec>(_items.Count);
						foreach (CacheRec rec in _items.Values) {
							items.Add(rec);
						}
						return items;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName => "daemon_memory";

			public void Flush() {
				lock (_items) {
					_items.Clear();
				}
			}

			public int Count() {
				return _items.Count();
			}

			public DaemonMemory? Get(string cacheKey)
			{
				lock (_items) {
					if (_items.ContainsKey(cacheKey) == false) return null;

					CacheRec? rec = _items[cacheKey];
					if (rec == null) return null;
					// Entries younger than MaxCacheAge are returned; an expired one is overwritten
					// with null and its key kept, so it counts in Count but misses until the next
					// Set. E.g. with a 10-minute age, an entry set 12 minutes ago returns null.
					if (rec.Age < this.MaxCacheAge) return rec.Item;
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, DaemonMemory rec)
			{
				// Its creation time, which fixes its age, is taken before the lock; writing an
				// existing key replaces the entry and so restarts its age.
				CacheRec cacheItem = new CacheRec(cacheKey, rec);
				lock (_items) {
					if (_items.ContainsKey(cacheKey) == false) {
						_items.Add(cacheKey, cacheItem);
					} else {
						_items[cacheKey] = cacheItem;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{this.CacheTableName}' items='{_items.Count}']";
			}
		}
		private static readonly Cache _cache = new Cache(); 

		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public DaemonMemory Item { get; private set; }
			public object? ItemAsObject => Item;
			public DateTime Created { get; private set; }
			/// <summary>
			/// UTC-based, so clock changes for time zones do not move expiry.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - Created;
			public CacheRec(string cacheKey, DaemonMemory rec)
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

		[DebuggerStepThrough]
		public static DaemonMemory? Select(ISql sql, uint id, bool useCache = false)
		{
			if (useCache) {
				// On a miss the uncached path runs and its result is stored under PK_{id},
				// matching the keys SelectList_Int writes, e.g. id 7 becomes PK_7.
				string cacheKey = $"PK_{id}";
				DaemonMemory? item = _cache.Get(cacheKey);
				if (item != null) return item;
				item = Select(sql, id, false);
				_cache.Set(cacheKey, item);
				return item;
			}
			// The id is passed through sql.Esc; the column order is the one PopRec reads.
			string query = $"SELECT `daemon_memory`.`id`, `daemon_memory`.`host_name`, `daemon_memory`.`pid`, `daemon_memory`.`daemon_name`, `daemon_memory`.`t`, `daemon_memory`.`mem_virt`, `daemon_memory`.`mem_rss`, `daemon_memory`.`mem_virt_mean`, `daemon_memory`.`mem_rss_mean`, `daemon_memory`.`uptime_mins`, `daemon_memory`.`ver_mono` FROM `daemon_memory` WHERE `daemon_memory`.`id` = {sql.Esc(id)}";
			using (IRtMySqlDataReader r = sql.Exec(query)) {
				if (r.Read()) {
					return PopRec(r);
				}
			}
			return null;
		}

		/// <summary>
		/// Column order must stay identical to Select, SelectList_WithJoin and PopRec, since rows
		/// are read by position.
		/// </summary>
		private const string SelectFieldList = "SELECT "
			+ "`daemon_memory`.`id`"
			+ ", `daemon_memory`.`host_name`"
			+ ", `daemon_memory`.`pid`"
			+ ", `daemon_memory`.`daemon_name`"
			+ ", `daemon_memory`.`t`"
			+ ", `daemon_memory`.`mem_virt`"
			+ ", `daemon_memory`.`mem_rss`"
			+ ", `daemon_memory`.`mem_virt_mean`"
			+ ", `daemon_memory`.`mem_rss_mean`"
			+ ", `daemon_memory`.`uptime_mins`"
			+ ", `daemon_memory`.`ver_mono`"
			+ " FROM `daemon_memory`"
		;

		[DebuggerStepThrough]
		public static List<DaemonMemory> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
		{
			string? query = SelectFieldList;
			// The where text is added unescaped, so any values in it must already be escaped; e.g.
			// "`pid` = 100" gives ... FROM `daemon_memory` WHERE `pid` = 100.
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<DaemonMemory> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
		{
			// The join text comes after JOIN, so it must hold the other table and its ON clause;
			// qualified column names keep same-named columns in that table from clashing, and only
			// daemon_memory columns are returned.
			string query = "SELECT "+
            "`daemon_memory`.`id`, "+
            "`daemon_memory`.`host_name`, "+
            "`daemon_memory`.`pid`, "+
            "`daemon_memory`.`daemon_name`, "+
            "`daemon_memory`.`t`, "+
            "`daemon_memory`.`mem_virt`, "+
            "`daemon_memory`.`mem_rss`, "+
            "`daemon_memory`.`mem_virt_mean`, "+
            "`daemon_memory`.`mem_rss_mean`, "+
            "`daemon_memory`.`uptime_mins`, "+
            "`daemon_memory`.`ver_mono`"+
            " FROM `daemon_memory` JOIN " + join;
			if (!string.IsNullOrEmpty(@where)) query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<DaemonMemory> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<DaemonMemory> items = new List<DaemonMemory>();
			// Every row is read and the reader closed before any caching starts.
			using (IRtMySqlDataReader r = sql.Exec(query)) {
				while (r.Read()) {
					items.Add(PopRec(r));
				}
			}
			// Caching here lets a later Select with useCache true return these same objects
			// without querying.
			if (addResultToCache) {
				foreach(DaemonMemory rec in items) {
					string cacheKey = $"PK_{rec.Id}";
					_cache.Set(cacheKey, rec);
				}
			}
			return items;
		}

		private static DaemonMemory PopRec(IRtMySqlDataReader r)
		{
			// Ordinals 0 to 10 follow the SELECT column order; the N-suffixed getters read the
			// nullable pid, the two mean columns and ver_mono.
			return new DaemonMemory(
				r.GetUInt32(0),
				r.GetString(1),
				r.GetInt64N(2),
				r.GetString(3),
				r.GetDateTime(4),
				r.GetInt64(5),
				r.GetInt64(6),
				r.GetInt64N(7),
				r.GetInt64N(8),
				r.GetInt32(9),
				r.GetStringN(10)
			);
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<DaemonMemory> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// Null or empty input returns without a query; Count() enumerates the sequence once
			// before the loop does again.
			if (items == null || items.Count() == 0) return;
			StringBuilder bigQuery = new StringBuilder();
			foreach (DaemonMemory item in items) {
				// Every batch opens with an insert header from its first item, then rows separated
				// by ", ", making one multi-row INSERT.
				if (bigQuery.Length == 0) {
					bigQuery.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					bigQuery.Append(", ");
				}
				bigQuery.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Checked after each row is added, so a batch goes once its text exceeds
				// maxPacketSize - 1024; e.g. with a limit of 20,000 that is at 18,977 characters
				// or more. Resetting the length makes the next item start a new header.
				if (bigQuery.Length > SqlAtt.maxPacketSize - 1024) {
					sql.ExecNon(bigQuery);
					bigQuery.Length = 0;
				}
			}
			// Sends the final batch, which stayed under the size threshold inside the loop.
			if (bigQuery.Length > 0) sql.ExecNon(bigQuery);
		}

		public static string SqlTableName => "`daemon_memory`";

		/// <summary>
		/// Backtick-quoted, table-qualified column names for writing the where and join strings
		/// passed to SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static String Id { get { return "`daemon_memory`.`id`"; } }
			public static String HostName { get { return "`daemon_memory`.`host_name`"; } }
			public static String Pid { get { return "`daemon_memory`.`pid`"; } }
			public static String DaemonName { get { return "`daemon_memory`.`daemon_name`"; } }
			public static String T { get { return "`daemon_memory`.`t`"; } }
			public static String MemVirt { get { return "`daemon_memory`.`mem_virt`"; } }
			public static String MemRss { get { return "`daemon_memory`.`mem_rss`"; } }
			public static String MemVirtMean { get { return "`daemon_memory`.`mem_virt_mean`"; } }
			public static String MemRssMean { get { return "`daemon_memory`.`mem_rss_mean`"; } }
			public static String UptimeMins { get { return "`daemon_memory`.`uptime_mins`"; } }
			public static String VerMono { get { return "`daemon_memory`.`ver_mono`"; } }

		}
	}
}
