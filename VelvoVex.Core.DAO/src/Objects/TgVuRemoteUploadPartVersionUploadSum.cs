using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

// ignore warnings for the whole page
#pragma warning disable CS0169, CS0414

namespace VelvoVex.Core.DAO.Objects {
	/// <summary>
	/// Auto-generated class for Table: 'tg_vu_remote_upload_part_version_upload_sum'
	/// Score = 'valid';
	/// </summary>
	[SqlName("tg_vu_remote_upload_part_version_upload_sum")]
	public class TgVuRemoteUploadPartVersionUploadSum : IDbCrud
	{
		// Static cache of records for this table
		private static readonly Cache _cache = new Cache();
		
		/// <summary>
		/// The column order here is what PopRec reads by ordinal (0 to 10), so adding, removing or
		/// reordering a column means changing PopRec to match.
		/// </summary>
		private const string SelectFieldList = "SELECT `tg_vu_remote_upload_part_version_upload_sum`.`id`, `tg_vu_remote_upload_part_version_upload_sum`.`period`, `tg_vu_remote_upload_part_version_upload_sum`.`remote_download`, `tg_vu_remote_upload_part_version_upload_sum`.`t`, `tg_vu_remote_upload_part_version_upload_sum`.`generation`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_part_no`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_software_version`, `tg_vu_remote_upload_part_version_upload_sum`.`tally`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_code`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_name`, `tg_vu_remote_upload_part_version_upload_sum`.`created` FROM `tg_vu_remote_upload_part_version_upload_sum`";
		
		/// <summary>
		///	Enum of Period, maps onto `period`
		/// </summary>
		public enum EPeriod
		{
			/// <summary>
			/// The Description text is what gets written to and parsed from the `period` column, so
			/// changing a description changes the stored value and stops existing rows from mapping
			/// back.
			/// </summary>
			[Description("day")]
			day,
			[Description("week")]
			week,
			[Description("month")]
			month,
			[Description("year")]
			year,
		}
		/// <summary>
		/// Column 'id', is the primary key of the Table: 'tg_vu_remote_upload_part_version_upload_sum'
		/// Score = 'valid';
		/// </summary>
		[SqlName("id", PrimaryKey: true)]
		public int Id { get; private set; }
		
		/// <summary>
		/// Column 'period', is enum typed
		/// Score = 'valid';
		/// </summary>
		[SqlName("period")]
		public string _period {
			// This string property is the one bound to the column; the getter turns the enum into
			// its Description text when the record is written.
			get { return Period.GetEnumDescription(); }
			// Rows read from the database come in through this setter, so every `period` string is
			// parsed back into Period here.
			set { Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value); }
		}
		/// <summary>
		/// This property has no SqlName and is never mapped itself; it only mirrors _period.
		/// </summary>
		public EPeriod Period { get; set; }
		
		/// <summary>
		/// Column 'remote_download'
		/// Score = 'valid';
		/// </summary>
		[SqlName("remote_download")]
		public bool RemoteDownload { get; set; }
		
		/// <summary>
		/// Column 't'
		/// Score = 'valid';
		/// </summary>
		[SqlName("t")]
		public System.DateTime T { get; set; }
		
		/// <summary>
		/// Column 'generation'
		/// Score = 'valid';
		/// </summary>
		[SqlName("generation")]
		public sbyte Generation { get; set; }
		
		/// <summary>
		/// Column 'tacho_part_no'
		/// Score = 'valid';
		/// </summary>
		[SqlName("tacho_part_no")]
		public string TachoPartNo { get; set; }
		
		/// <summary>
		/// Column 'tacho_software_version'
		/// Score = 'valid';
		/// </summary>
		[SqlName("tacho_software_version")]
		public string TachoSoftwareVersion { get; set; }
		
		/// <summary>
		/// Column 'tally'
		/// Score = 'valid';
		/// </summary>
		[SqlName("tally")]
		public int Tally { get; set; }
		
		/// <summary>
		/// Column 'tacho_manu_code'
		/// Score = 'valid';
		/// </summary>
		[SqlName("tacho_manu_code")]
		public byte? TachoManuCode { get; set; }
		
		/// <summary>
		/// Column 'tacho_manu_name'
		/// Score = 'valid';
		/// </summary>
		[SqlName("tacho_manu_name")]
		public string TachoManuName { get; set; }
		
		/// <summary>
		/// Column 'created', has default val
		/// Score = 'valid';
		/// </summary>
		[SqlName("created", ReadOnly: true)]
		public System.DateTime Created { get; set; }
		
		/// <summary>
		/// To String Primary Key .
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return $"[PK Id='{Id}' ]";
		}
		/// <summary>
		/// To String.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TgVuRemoteUploadPartVersionUploadSum Id='{Id}' Period='{Period}' RemoteDownload='{RemoteDownload}' T='{T.MyDt()}' Generation='{Generation}' TachoPartNo='{TachoPartNo}' TachoSoftwareVersion='{TachoSoftwareVersion}' Tally='{Tally}' TachoManuCode='{TachoManuCode}' TachoManuName='{TachoManuName}' ]";
		}
		
		/// <summary>
		/// auto generated, only include NOT NULL & Non-Default columns
		/// </summary>
		[DebuggerStepThrough]
		public TgVuRemoteUploadPartVersionUploadSum(EPeriod period, bool remoteDownload, System.DateTime t, sbyte generation, string tachoPartNo, string tachoSoftwareVersion, int tally, byte? tachoManuCode, string tachoManuName)
		{
			// Id stays 0 and Created stays default until Insert or a Select fills them; Created is
			// left for the column default.
			this.Period = period;
			this.RemoteDownload = remoteDownload;
			this.T = t;
			this.Generation = generation;
			this.TachoPartNo = tachoPartNo;
			this.TachoSoftwareVersion = tachoSoftwareVersion;
			this.Tally = tally;
			this.TachoManuCode = tachoManuCode;
			this.TachoManuName = tachoManuName;
		} // eof ctor
		
		/// <summary>
		/// for the static Select to be able to populate all fields.
		/// </summary>
		[DebuggerStepThrough]
		private TgVuRemoteUploadPartVersionUploadSum(int id, string period, bool remoteDownload, System.DateTime t, sbyte generation, string tachoPartNo, string tachoSoftwareVersion, int tally, byte? tachoManuCode, string tachoManuName, System.DateTime created)
		{
			this.Id = id;
			// The raw column text is assigned through _period so that it gets parsed into Period.
			this._period = period;
			this.RemoteDownload = remoteDownload;
			this.T = t;
			this.Generation = generation;
			this.TachoPartNo = tachoPartNo;
			this.TachoSoftwareVersion = tachoSoftwareVersion;
			this.Tally = tally;
			this.TachoManuCode = tachoManuCode;
			this.TachoManuName = tachoManuName;
			this.Created = created;
		} // eof ctor
		
		/// <summary>
		/// Compile and execute an update query for this record based on its primary key.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql) {
			// The update is keyed on Id, so it needs an instance that came from Select or has
			// already been inserted.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		} // eof Update
		
		/// <summary>
		/// Insert (by default) ignores values that have their default values set...
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql) {
			// Plain insert is the default option; the overload takes the other options.
			return Insert(sql, SqlAtt.EInsertOption.insert);
		}
		
		/// <summary>
		/// Insert (by default) ignores values that have their default values set...
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			// Passing false keeps the primary key out of the statement so the database assigns it.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			// LastInsertID is read right after this statement on the same ISql, so nothing may run
			// on it in between or Id gets another row's key.
			sql.ExecNon(query);
			// as the primary key is retreived at insert time, set it back on this instance.
			Id = (int)sql.LastInsertID;
			return query;
		} // eof Insert
		
		public static string SqlTableName { get { return "`tg_vu_remote_upload_part_version_upload_sum`"; } }
		
		/// <summary>
		/// Static select for the TgVuRemoteUploadPartVersionUploadSum Class for Table `tg_vu_remote_upload_part_version_upload_sum`
		/// </summary>
		[DebuggerStepThrough]
		public static TgVuRemoteUploadPartVersionUploadSum Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache) {
				// Primary-key entries are stored under keys like "PK_42" and share one dictionary
				// with the unique-key entries, which the prefix keeps apart.
				string key = $"PK_{id}";
				TgVuRemoteUploadPartVersionUploadSum retCache = _cache.Get(key);
				if(retCache != null) {
					return retCache;
				}
				// This repeats the call with caching off to do the real query, then stores
				// whatever it returns.
				retCache = Select(sql, id, useCache: false);
				// A missing row is stored as a null item, and Get returns null for that just as
				// for a miss, so an absent id is queried again on every call.
				_cache.Set(key, retCache);
				return retCache;
			} // eif useCache
			
			string selectQuery = "SELECT `tg_vu_remote_upload_part_version_upload_sum`.`id`, `tg_vu_remote_upload_part_version_upload_sum`.`period`, `tg_vu_remote_upload_part_version_upload_sum`.`remote_download`, `tg_vu_remote_upload_part_version_upload_sum`.`t`, `tg_vu_remote_upload_part_version_upload_sum`.`generation`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_part_no`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_software_version`, `tg_vu_remote_upload_part_version_upload_sum`.`tally`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_code`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_name`, `tg_vu_remote_upload_part_version_upload_sum`.`created` FROM `tg_vu_remote_upload_part_version_upload_sum` WHERE `tg_vu_remote_upload_part_version_upload_sum`.`id` = " + sql.Esc(id);

			using(var dr = sql.Exec(selectQuery)) {
				if(dr.Read()) {
					return PopRec(dr);
				}
			} // eof using r
			return null;
		} // eof Select pk
		
		/// <summary>
		/// Static select for the TgVuRemoteUploadPartVersionUploadSum Class for Table `tg_vu_remote_upload_part_version_upload_sum`
		/// </summary>
		[DebuggerStepThrough]
		public static TgVuRemoteUploadPartVersionUploadSum Select(ISql sql, EPeriod period, string tachoPartNo, string tachoSoftwareVersion, bool remoteDownload, System.DateTime t, bool useCache = false)
		{
			if (useCache) {
				// Unique-key entries are only filled by this method; SelectList adds PK entries
				// alone, so a cached row can sit under both kinds of key as separate copies.
				string key = $"UK0_{period}_{tachoPartNo}_{tachoSoftwareVersion}_{remoteDownload}_{t.MyDt()}";
				TgVuRemoteUploadPartVersionUploadSum retCache = _cache.Get(key);
				if(retCache != null) {
					return retCache;
				}
				retCache = Select(sql, period, tachoPartNo, tachoSoftwareVersion, remoteDownload, t, useCache: false);
				_cache.Set(key, retCache);
				return retCache;
			} // eif useCache
			
			string selectQuery = "SELECT `tg_vu_remote_upload_part_version_upload_sum`.`id`, `tg_vu_remote_upload_part_version_upload_sum`.`period`, `tg_vu_remote_upload_part_version_upload_sum`.`remote_download`, `tg_vu_remote_upload_part_version_upload_sum`.`t`, `tg_vu_remote_upload_part_version_upload_sum`.`generation`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_part_no`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_software_version`, `tg_vu_remote_upload_part_version_upload_sum`.`tally`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_code`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_name`, `tg_vu_remote_upload_part_version_upload_sum`.`created` FROM `tg_vu_remote_upload_part_version_upload_sum` WHERE `tg_vu_remote_upload_part_version_upload_sum`.`period` = " + sql.Esc((object)period) + " AND `tg_vu_remote_upload_part_version_upload_sum`.`tacho_part_no` = " + sql.Esc(tachoPartNo) + " AND `tg_vu_remote_upload_part_version_upload_sum`.`tacho_software_version` = " + sql.Esc(tachoSoftwareVersion) + " AND `tg_vu_remote_upload_part_version_upload_sum`.`remote_download` = " + sql.Esc(remoteDownload) + " AND `tg_vu_remote_upload_part_version_upload_sum`.`t` = " + sql.Esc(t);

			// The five columns are matched together and only the first row read is returned; no
			// row gives null.
			using(var dr = sql.Exec(selectQuery)) {
				if(dr.Read()) {
					return PopRec(dr);
				}
			} // eof using r
			return null;
		} // eof Select uk
		
		/// <summary>
		/// Static select for the TgVuRemoteUploadPartVersionUploadSum Class for Table `tg_vu_remote_upload_part_version_upload_sum`
		/// </summary>
		[DebuggerStepThrough]
		public static List<TgVuRemoteUploadPartVersionUploadSum> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;
			
			// add the where if we have one.
			if (!string.IsNullOrEmpty(where)) {
				// The where text is appended as is, so the caller must escape any values with
				// sql.Esc.
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		} // eof selectlist
		
		/// <summary>
		/// select w/ a join.
		/// </summary>
		[DebuggerStepThrough]
		public static List<TgVuRemoteUploadPartVersionUploadSum> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// Other tables come in through the join, so where conditions should use the qualified
			// names from SqlFieldNames to avoid ambiguous columns.
			string query = "SELECT `tg_vu_remote_upload_part_version_upload_sum`.`id`, `tg_vu_remote_upload_part_version_upload_sum`.`period`, `tg_vu_remote_upload_part_version_upload_sum`.`remote_download`, `tg_vu_remote_upload_part_version_upload_sum`.`t`, `tg_vu_remote_upload_part_version_upload_sum`.`generation`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_part_no`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_software_version`, `tg_vu_remote_upload_part_version_upload_sum`.`tally`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_code`, `tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_name`, `tg_vu_remote_upload_part_version_upload_sum`.`created` FROM `tg_vu_remote_upload_part_version_upload_sum` JOIN " + join;
			
			// add the where if we have one.
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		} // eof selectlist
		
		/// <summary>
		/// shared select list
		/// </summary>
		private static List<TgVuRemoteUploadPartVersionUploadSum> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<TgVuRemoteUploadPartVersionUploadSum> items = new List<TgVuRemoteUploadPartVersionUploadSum>();
			
			using(var dr = sql.Exec(query)) {
				while(dr.Read()) {
					items.Add(PopRec(dr));
				} // eof while
			} // eof using
			
			// add to the cache? 
			if (addResultToCache) {
				// Every row read replaces its PK entry and restarts its age.
				foreach(var rec in items) {
					// add PK Cache Item
					var key = $"PK_{rec.Id}";
					_cache.Set(key, rec);
				}
				
			} // eif addResultToCache
			return items;
		} // elof select
		
		/// <summary>
		/// return a new populated object of type.
		/// </summary>
		private static TgVuRemoteUploadPartVersionUploadSum PopRec(IRtMySqlDataReader r)
		{
			// Ordinals follow SelectFieldList; the N readers are used for the nullable columns,
			// and `period` is read as text and parsed through _period.
			return new TgVuRemoteUploadPartVersionUploadSum(r.GetInt32(0), r.GetString(1), r.GetBoolean(2), r.GetDateTime(3), r.GetSByte(4), r.GetStringN(5), r.GetStringN(6), r.GetInt32(7), r.GetByteN(8), r.GetStringN(9), r.GetDateTime(10));
		} // eof PopRec
		
		/// <summary>
		/// SqlFieldNames - the fully qualified column names of the table
		/// </summary>
		public static class SqlFieldNames
		{			
			public static string Id { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`id`"; } }
			public static string Period { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`period`"; } }
			public static string RemoteDownload { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`remote_download`"; } }
			public static string T { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`t`"; } }
			public static string Generation { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`generation`"; } }
			public static string TachoPartNo { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`tacho_part_no`"; } }
			public static string TachoSoftwareVersion { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`tacho_software_version`"; } }
			public static string Tally { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`tally`"; } }
			public static string TachoManuCode { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_code`"; } }
			public static string TachoManuName { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`tacho_manu_name`"; } }
			public static string Created { get { return "`tg_vu_remote_upload_part_version_upload_sum`.`created`"; } }
		}
		
		/// <summary>
		/// SqlBulkInsert - for bulk uploading objects
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgVuRemoteUploadPartVersionUploadSum> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			// Count() walks the sequence once before the loop walks it again, so a lazy sequence
			// is evaluated twice.
			if(items == null || items.Count() == 0) {
				return;
			}
			
			// rows are sent in blocks of just under 1 MB per statement
			StringBuilder sb = new StringBuilder();
			
			foreach(TgVuRemoteUploadPartVersionUploadSum item in items)
			{
				// if this is a new group 
				if(sb.Length == 0) {
					// Each block starts with its own insert header, built from the first item in
					// that block.
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else {
					// this assumes that GetInsertRow is returning a (...) containing string
					sb.Append(", ");
				}
				// populate the row
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				
				// if we're > 1 MB drop out 
				if(sb.Length > SqlAtt.maxPacketSize - 512) {
					sql.ExecNon(sb);
					// Clearing the builder makes the next row open a new statement with a fresh
					// header.
					sb.Length = 0;
				}
			}
			// insert the last block
			if(sb.Length > 0) {
				// This sends the rows left over after the last full block; it is skipped when that
				// block was just sent.
				sql.ExecNon(sb);
			}
		}

		/// <summary>
		/// Auto-Cache class for TgVuRemoteUploadPartVersionUploadSum
		/// </summary>
		private class Cache : IAutoCache
		{
            /// <summary>
            /// The value comes from AutoCache.RegisterCache when the cache is built.
            /// </summary>
            public TimeSpan MaxCacheAge { get; set; }
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
			public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // A copy is returned under the lock so callers can enumerate it while
                        // other threads add entries.
                        var items = new List<ICacheRec>(_items.Count);
                        foreach (var item in _items.Values)
                        {
                            items.Add(item);
                        }
                        return items;
                    }
                }
            }
            /// <summary>
            /// The db table name.
            /// </summary>
            public string CacheTableName { get { return "tg_vu_remote_upload_part_version_upload_sum"; } }
			// register the cache and take the max age it is given
			public Cache() {
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}
			// flush the tables cache
			public void Flush() {
				lock (_items)
				{
					_items.Clear();
				}
			}
			// get the number of items in the cache
			public int Count() {
				return _items.Count();
			}
			// get an item from its cache key
			public TgVuRemoteUploadPartVersionUploadSum Get(string cacheKey) {
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						return null;
					
					var rec = _items[cacheKey];
					if (rec == null)
						return null;
					
					// The check is strict: with a five-minute max age, an entry exactly 300
					// seconds old is already expired.
					if (rec.Age < this.MaxCacheAge)
						return rec.Item;
					// its old, kill it...
					_items[cacheKey] = null;
					return null;
				}
			}
			// set an item in the cache under its cache key
			public void Set(string cacheKey, TgVuRemoteUploadPartVersionUploadSum rec) {
				// The record's timestamp is taken before the lock is acquired, so any wait on the
				// lock counts toward its age.
				CacheRec cacheRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					// Setting an existing key replaces the record, which restarts its age.
					if (!_items.ContainsKey(cacheKey)) 
						_items.Add(cacheKey, cacheRec);
					else 
						_items[cacheKey] = cacheRec;
				}
			}
			// show the cached items
			public override string ToString() {
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			} // eof tostring
			
		} // eof cache
		
		/// <summary>
		/// Cache record class
		/// </summary>
		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public TgVuRemoteUploadPartVersionUploadSum Item { get; private set; }
			public object ItemAsObject => Item;
			public DateTime Created { get; private set; }
			/// <summary>
			/// Age is measured against UTC, so local clock changes do not shift it.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - Created;
			
			public CacheRec(string cacheKey, TgVuRemoteUploadPartVersionUploadSum rec)
			{
				this.CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}
			
			public override string ToString()
			{
				return $"[CacheItem created='{this.Created.MyDt()}' key='{this.CacheKey}']";
			}
		}
	} // eof Class TgVuRemoteUploadPartVersionUploadSum
} // eof NameSpace VelvoVex.Core.DAO.Objects

// restore warnings
#pragma warning restore CS0169, CS0414
