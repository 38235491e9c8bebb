namespace VelvoVex.Core.DAO.Objects
{
	#region S# AUTHORED

	using System;
	using System.Text;
	using System.Linq;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics;
	using System.Xml.Serialization;
	using VelvoVex.Data.DataClients.Interface;
	using VelvoVex.Data.DataClients.Lib; // Available to all modules.
	using VelvoVex.Data.DataClients.MySqlConnector;

	#endregion // S# AUTHORED

	/// <summary>
	/// Represents the veh_site_hist table.
	/// </summary>
	[SqlName("veh_site_hist", false, true, false, false, false)]
	public
	class VehSiteHist
	: IDbCrud
	{

		#region Cache

		/// <summary>
		/// The auto cache maintains mappings of cache key onto
		/// database records in a dictionary. The cache record is
		/// encapsulated in a private class.
		/// </summary>
		private class Cache
		: IAutoCache
		{
			private
			readonly
			Dictionary<
				string, // Cache key
				CacheRec // Cache record
			>
			_items
			= new Dictionary<
				string, // Cache key
				CacheRec
			>()
			;

			public
			Cache()
			{
				// Registration supplies the expiry age. The static instance registers once per
				// process.
				this.MaxCacheAge = AutoCache.RegisterCache(
					this
					);
			}

			/// <summary>
			/// Enumeration on current cache items.
			/// </summary>
			public
			IEnumerable<ICacheRec>
			Items
			{
				get {
					// The values are copied under the lock so callers can enumerate without
					// holding it while Set or Flush run.
					lock(_items) {
						var result
						= new List<ICacheRec>(
							_items.Count
							);

						foreach(var rec in _items.Values) {
							result.Add(rec);
						}

						return result;
					}
				}
			}

			/// <summary>
			/// Max age of cache entries before being
			/// purged.
			/// </summary>
			public
			TimeSpan
			MaxCacheAge
			{ get; set; }

			public
			string
			CacheTableName
			{
				get {
					return "veh_site_hist";
				}
			}

			/// <summary>
			/// Empty the cache.
			/// </summary>
			public
			void
			Flush()
			{
				lock(_items) {
					_items.Clear();
				}
			}

			/// <summary>
			/// Return the count of items in the cache.
			/// </summary>
			public
			int
			Count()
			{
				// This reads without the lock, so the count can be off while another thread
				// writes.
				return _items.Count();
			}

			/// <summary>
			/// Get a particular rec from the cache.
			/// Null if item does not exist, or cached
			/// time to live has been reached.
			/// </summary>
			public
			VehSiteHist
			Get(
				string cacheKey
				)
			{
				lock(_items) {
					if(! _items.ContainsKey(cacheKey)) {
						return null;
					}

					var cacheRec = _items[cacheKey];

					if(cacheRec == null) {
						return null;
					}

					// Check the time to live to ensure
					// the cache is not stale.
					if(cacheRec.Age < this.MaxCacheAge) {
						return cacheRec.Item;
					}

					// Set the cache to null so that a new list
					// is created.
					_items[cacheKey] = null;

					return null;
				}
			}

			/// <summary>
			/// Set item in cache.
			/// </summary>
			public
			void
			Set(
				string cacheKey
				, VehSiteHist rec
				)
			{
				var cacheRec
				= new CacheRec(
					cacheKey
					, rec
					);

				lock(_items) {
					if(! _items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, cacheRec);
					} else {
						_items[cacheKey] = cacheRec;
					}
				}
			}

			/// <summary>
			/// Standard ToString method.
			/// </summary>
			public
			override
			string
			ToString()
			{
				return string.Format(
					"[Cache tableName='{0}' items='{1}']"
					, this.CacheTableName
					, _items.Count
					);
			}

		} // Cache class.

		/// <summary>
		/// The cache record holds information used to
		/// determine whether a cache entry need refreshing.
		/// </summary>
		private class CacheRec
		: ICacheRec
		{
			public
			string
			CacheKey
			{ get; private set; }

			public
			VehSiteHist
			Item
			{ get; private set; }

			public
			object
			ItemAsObject
			{
				get { return this.Item; }
			}

			public
			DateTime
			Created
			{ get; private set; }

			/// <summary>
			/// The age of the cache item.
			/// </summary>
			public
			TimeSpan
			Age
			{
				get {
					return DateTime.UtcNow - this.Created;
				}
			}

			public
			CacheRec(
				string cacheKey
				, VehSiteHist rec
				)
			{
				this.CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}

			/// <summary>
			/// Standard ToString method.
			/// </summary>
			public
			override
			string
			ToString()
			{
				return string.Format(
					"[CacheItem created='{0}' key='{1}']"
					, this.Created.MyDt()
					, this.CacheKey
					);
			}
		}

		private static
		readonly
		Cache
		_cache
		= new Cache();

		/// <summary>
		/// Set of Sql Field names as constants.
		/// </summary>
		public
		static
		class SqlFieldNames
		{
			public
			static
			string
			Id
			{
				get {
					return "`veh_site_hist`.`id`";
				}
			}

			public
			static
			string
			CompCode
			{
				get {
					return "`veh_site_hist`.`comp_code`";
				}
			}

			public
			static
			string
			VehCode
			{
				get {
					return "`veh_site_hist`.`veh_code`";
				}
			}

			public
			static
			string
			T
			{
				get {
					return "`veh_site_hist`.`t`";
				}
			}

			public
			static
			string
			VehRtid
			{
				get {
					return "`veh_site_hist`.`veh_rtid`";
				}
			}

			public
			static
			string
			SiteNo
			{
				get {
					return "`veh_site_hist`.`site_no`";
				}
			}

			public
			static
			string
			Provenance
			{
				get {
					return "`veh_site_hist`.`provenance`";
				}
			}

			public
			static
			string
			Created
			{
				get {
					return "`veh_site_hist`.`created`";
				}
			}

			public
			static
			string
			Updated
			{
				get {
					return "`veh_site_hist`.`updated`";
				}
			}
		} // SqlFieldNames class.

		/// <summary>
		/// Values are stored by their Description attribute, so the member order and numbers are
		/// not persisted by this class.
		/// </summary>
		public
		enum EProvenance
		: int
		{
			/// <summary>
			/// Retrieved from tg_vehicle INSERT trigger
			/// </summary>
			[Description("tg_vehicle_insert")]
			tgVehicleInsert,

			/// <summary>
			/// Retrieved from tg_vehicle UPDATE trigger
			/// </summary>
			[Description("tg_vehicle_update")]
			tgVehicleUpdate,

			/// <summary>
			/// Manually entered from UI
			/// </summary>
			[Description("manual_entry")]
			manualEntry,

			/// <summary>
			/// Pre-existing data migrated from historical sources
			/// </summary>
			[Description("initial_population")]
			initialPopulation,

			/// <summary>
			/// Created from trigger when history is added for tachographs, but no previous history exists in veh_site_hist
			/// </summary>
			[Description("default_from_vehicle")]
			defaultFromVehicle,
		}

		#endregion // Cache


		/// <summary>
		/// The column order must stay in step with PopRec.
		/// </summary>
		private
		const
		string
		SelectFieldList
		= "SELECT `veh_site_hist`.`id`, `veh_site_hist`.`comp_code`, "
		+ "`veh_site_hist`.`veh_code`, `veh_site_hist`.`t`, "
		+ "`veh_site_hist`.`veh_rtid`, `veh_site_hist`.`site_no`, "
		+ "`veh_site_hist`.`provenance`, `veh_site_hist`.`created`, "
		+ "`veh_site_hist`.`updated` FROM `veh_site_hist`"
		;

		/// <summary>
		/// The name of the table in SQL.
		/// </summary>
		public static string SqlTableName { get { return "`veh_site_hist`"; } }


		#region SQL Persisted Fields

		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }

		[SqlName("veh_code", false, true, false, false, false)]
		public string VehCode { get; set; }

		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; set; }

		[SqlName("veh_rtid", false, true, false, false, false)]
		public int VehRtid { get; set; }

		[SqlName("site_no", false, true, false, false, false)]
		public int SiteNo { get; set; }

		[SqlName("provenance", false, true, false, false, false)]
		public
		string
		_provenance
		{
			// The column stores the Description text of the enum value, not its name or number.
			// Changing a Description changes what existing rows must contain.
			get
			{
				return EnumExtension.GetEnumDescription(
					this.Provenance
					);
			}
			set
			{
				this.Provenance
				= (EProvenance)EnumExtension.Parse(
					typeof(EProvenance)
					, value
					);
			}
		}

		public
		EProvenance
		Provenance
		{ get; set; }

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; set; }


		#endregion // SQL Persisted Fields

		#region ToString Methods

		/// <summary>
		/// Return string with PK values only.
		/// </summary>
		[DebuggerStepThrough]
		public
		string
		ToString_PrimaryKey()
		{
			return $"[PK Id='{this.Id}' ]";
		}

		/// <summary>
		/// Return string with all values.
		/// </summary>
		[DebuggerStepThrough]
		public
		override
		string
		ToString()
		{
			return $"[VehSiteHist Id='{this.Id}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' "
			+ $"T='{this.T.MyDt()}' VehRtid='{this.VehRtid}' SiteNo='{this.SiteNo}' Provenance='{this.Provenance}' ]"
			;
		}

		#endregion // ToString Methods

		#region Constructors

		[DebuggerStepThrough]
		public
		VehSiteHist(
			string compCode,
			string vehCode,
			DateTime t,
			int vehRtid,
			int siteNo,
			EProvenance provenance
			)
		{
			CompCode = compCode;
			VehCode = vehCode;
			T = t;
			VehRtid = vehRtid;
			SiteNo = siteNo;
			Provenance = provenance;
		}

		[DebuggerStepThrough]
		private
		VehSiteHist(
			int id,
			string compCode,
			string vehCode,
			DateTime t,
			int vehRtid,
			int siteNo,
			string provenance,
			DateTime created,
			DateTime updated
			)
		{
			Id = id;
			CompCode = compCode;
			VehCode = vehCode;
			T = t;
			VehRtid = vehRtid;
			SiteNo = siteNo;
			// This goes through the string setter, so Provenance is parsed from the stored text.
			_provenance = provenance;
			Created = created;
			Updated = updated;
		}

		#endregion // Constructors

		#region Sql Methods

		[DebuggerStepThrough]
		public
		string
		Update(
			ISql sql
			)
		{
			// The cache is not refreshed here or on insert. A cached copy keeps its old values
			// until it ages out.
			string queryUpdate
			= SqlAtt.GetUpdateQuery(
				this
				);

			sql.ExecNon(
				queryUpdate
				);

			return queryUpdate;
		}

		[DebuggerStepThrough]
		public
		string
		Insert(
			ISql sql
		)
		{
			return Insert(
				sql
				, SqlAtt.EInsertOption.Normal
				);
		}

		[DebuggerStepThrough]
		public
		string
		Insert(
			ISql sql
			, SqlAtt.EInsertOption insertOption
			)
		{
			string queryInsert
			= SqlAtt.GetInsertQuery(
				this
				, false
				, insertOption
				);

			sql.ExecNon(
				queryInsert
				);

			// The id is taken only after the statement has run, so the object gets the
			// database-assigned key.
			this.Id
			= (int)sql.LastInsertID;

			return queryInsert;
		}

		[DebuggerStepThrough]
		public
		static
		VehSiteHist
		Select(
			ISql sql,
			int id
			, bool useCache = false
			)
		{
			if(useCache) {
				string cKey
				= $"PK_{id}";

				var coRec
				= _cache.Get(cKey);

				if(coRec != null) {
					return coRec;
				}

				coRec
				= VehSiteHist.Select(
					sql
					, id
					, false
					);

				// If not null, add to the cache.
				_cache.Set(
					cKey
					, coRec
					);

				return coRec;
			}

			string querySelect
			= SelectFieldList
			+ $" WHERE {VehSiteHist.SqlFieldNames.Id} = {sql.Esc(id)}";

			using(var r = sql.Exec((querySelect))) {
				// Only the first row is read. A missing row gives null.
				if(r.Read()) {
					return PopRec(r);
				}
			}

			return null;
		}

		/// <summary>
		/// Accepts primitive key and returns object reference.
		/// </summary>
		[DebuggerStepThrough]
		public
		static
		VehSiteHist
		Select(
			ISql sql,
			string compCode,
			string vehCode,
			DateTime t
			, bool useCache = false
			)
		{
			if(useCache) {
				// The time part of the key comes from MyDt, so two times that format alike share
				// one cache entry.
				string cKey
				= $"UK0_{compCode}_{vehCode}_{t.MyDt()}";

				var coRec
				= _cache.Get(cKey);

				if(coRec != null) {
					return coRec;
				}

				coRec
				= Select(
					sql
					, compCode
					, vehCode
					, t
					, false
					);

				// If not null, add to the cache.
				_cache.Set(
					cKey
					, coRec
					);

				return coRec;
			}

			string querySelect
			= SelectFieldList
			+ $" WHERE {VehSiteHist.SqlFieldNames.CompCode} = {sql.Esc(compCode)} AND {VehSiteHist.SqlFieldNames.VehCode} = {sql.Esc(vehCode)} AND {VehSiteHist.SqlFieldNames.T} = {sql.Esc(t)}";

			using(var r = sql.Exec((querySelect))) {
				if(r.Read()) {
					return PopRec(r);
				}
			}

			return null;
		}

		[DebuggerStepThrough]
		public
		static
		VehSiteHist
		Select(
			ISql sql,
			int vehRtid,
			DateTime t
			, bool useCache = false
			)
		{
			if(useCache) {
				string cKey
				= $"UK1_{vehRtid}_{t.MyDt()}";

				var coRec
				= _cache.Get(cKey);

				if(coRec != null) {
					return coRec;
				}

				coRec
				= Select(
					sql
					, vehRtid
					, t
					, false
					);

				// If not null, add to the cache.
				_cache.Set(
					cKey
					, coRec
					);

				return coRec;
			}

			string querySelect
			= SelectFieldList
			+ $" WHERE {VehSiteHist.SqlFieldNames.VehRtid} = {sql.Esc(vehRtid)} AND {VehSiteHist.SqlFieldNames.T} = {sql.Esc(t)}";

			using(var r = sql.Exec((querySelect))) {
				if(r.Read()) {
					return PopRec(r);
				}
			}

			return null;
		}

		[DebuggerStepThrough]
		public
		static
		List<VehSiteHist>
		SelectList(
			ISql sql
			, string where = null
			, bool addResultToCache = false
			)
		{
			string selectQuery
			= SelectFieldList;

			if(!string.IsNullOrEmpty(where)) {
				// A null or empty filter returns every row in the table.
				selectQuery += $" WHERE {where}";
			}

			return SelectList_Int(
				sql
				, selectQuery
				, addResultToCache
				);
		}

		[DebuggerStepThrough]
		public
		static
		List<VehSiteHist>
		SelectList_WithJoin(
			ISql sql
			, string join
			, string where = null
			, bool addResultToCache = false
			)
		{
			string selectQuery
			= SelectFieldList;

			// JOIN is always appended, so join must be valid SQL. The where text is inserted
			// verbatim.
			selectQuery += $" JOIN {join}";

			if(!string.IsNullOrEmpty(where)) {
				selectQuery += $" WHERE {where}";
			}

			return SelectList_Int(
				sql
				, selectQuery
				, addResultToCache
				);
		}

		private
		static
		List<VehSiteHist>
		SelectList_Int(
			ISql sql
			, string query
			, bool addResultToCache
			)
		{
			List<VehSiteHist> recs
			= new List<VehSiteHist>();

			using(var r = sql.Exec((query))) {
				while(r.Read()) {
					VehSiteHist item = PopRec(r);

					recs.Add(item);
				}
			}

			if(addResultToCache) {
				// Records are cached only under their PK_ key, so later unique-key lookups still
				// go to the database.
				foreach(var rec in recs) {
					string cKey
					= $"PK_{rec.Id}";

					_cache.Set(
						cKey
						, rec
						);
				}
			}

			return recs;
		}

		private
		static
		VehSiteHist
		PopRec(
			IRtMySqlDataReader r
			)
		{
			// Ordinals follow the column order in SelectFieldList. A column added or moved there
			// must be matched here.
			return new VehSiteHist(
				r.GetInt32(0), // id
				r.GetString(1), // comp_code
				r.GetString(2), // veh_code
				r.GetDateTime(3), // t
				r.GetInt32(4), // veh_rtid
				r.GetInt32(5), // site_no
				r.GetString(6), // provenance
				r.GetDateTime(7), // created
				r.GetDateTime(8) // updated
				);
		}

		/// <summary>
		/// Insert several records.
		/// </summary>
		[DebuggerStepThrough]
		public
		static
		void
		BulkInsert(
			ISql sql,
			IEnumerable<VehSiteHist> items,
			bool includePrimaryKey = false
			, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal
			)
		{
			// The caller's sequence is enumerated twice, once by Count() and once by the loop. Ids
			// are not copied back onto the items.
			if(items == null || items.Count() == 0) {
				return;
			}

			StringBuilder queryInsert
			= new StringBuilder();

			foreach(var item in items) {
				// The header is written once per batch, from the first item in that batch.
				if(queryInsert.Length == 0) {
					queryInsert.Append(
						SqlAtt.GetInsertHeader(
							item
							, includePrimaryKey
							, insertOption
							)
						);
				} else {
					queryInsert.Append(", ");
				}

				queryInsert.Append(
					SqlAtt.GetInsertRow(
						item
						, includePrimaryKey
						)
					);

				// Close to 1Mb to save bumping against the 1Mb limit.
				if(queryInsert.Length > 1047552) {
					sql.ExecNon(
						queryInsert
						);

					// Clearing the builder makes the next item write a fresh insert header, so
					// every batch is a complete statement.
					queryInsert.Length = 0;
				}
			}

			// This sends the rows left over after the last full batch. It is skipped when the loop
			// just flushed.
			if(queryInsert.Length > 0) {
				sql.ExecNon(
					queryInsert
					);
			}
		}

		#endregion // Sql Methods

	}

//EOF
}
