/*
 * Maps rows of the MySQL table `waci_ledger` to WaciLedger_new objects and back, and keeps a
 * per-class cache of rows keyed by primary key. Reads go through Select, SelectList or
 * SelectList_WithJoin. Each one builds a SELECT of the same 36 columns and turns every reader row
 * into an object through PopRec and the private constructor. Writes go through Insert, Update and
 * BulkInsert, which pass the object to SqlAtt helpers that produce the SQL text. Three text
 * columns are exposed as enums through string-typed bridge properties. Select with useCache and
 * SelectList with addResultToCache share one static Cache whose entries expire after MaxCacheAge.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// The class attribute names the table, and each persisted property carries its own SqlName
	/// with the column name it maps to.
	/// </summary>
	[SqlName("waci_ledger", false, true, false, false, false)]
	public class WaciLedger_new : IDbCrud
	{
		/// <summary>
		/// Values of the `authorised` column. The Description text is what _authorised writes and
		/// parses, so the stored text follows the Description, not the member name.
		/// </summary>
		public enum EAuthorised
		{
			[Description("na")]
			na,
			[Description("waiting")]
			waiting,
			[Description("confirmed")]
			confirmed,
			[Description("rejected")]
			rejected,
		}
		/// <summary>
		/// Values of `inf_type`. Here member names differ from the stored text: ukDomestic is
		/// written as "uk_domestic" through its Description. Renaming a member leaves the stored
		/// text unchanged, but editing a Description changes it.
		/// </summary>
		public enum EInfType
		{
			[Description("wtd")]
			wtd,
			[Description("uk_domestic")]
			ukDomestic,
			[Description("ec_dh")]
			ecDh,
			[Description("uk_domestic_psv")]
			ukDomesticPsv,
			[Description("chart")]
			chart,
			[Description("manual")]
			manual,
			[Description("predrive")]
			predrive,
		}
		/// <summary>
		/// The @ prefix lets the keywords false and true be member names. The stored text is the
		/// Description: "false", "prov" or "true".
		/// </summary>
		public enum EInfUnforeseen
		{
			[Description("false")]
			@false,
			[Description("prov")]
			prov,
			[Description("true")]
			@true,
		}
		/// <summary>
		/// Column list used by SelectList. Its order must match the ordinals read in PopRec. Select
		/// and SelectList_WithJoin repeat the same list inline, so a column change needs all three
		/// lists and PopRec changed together.
		/// </summary>
		private const string SelectFieldList = @"SELECT `waci_ledger`.`id`, `waci_ledger`.`mem_code`, `waci_ledger`.`t`, `waci_ledger`.`comp_code`, `waci_ledger`.`site_no`, `waci_ledger`.`mem_code_user`, `waci_ledger`.`record_processed`, `waci_ledger`.`authorised`, `waci_ledger`.`mem_code_authorised`, `waci_ledger`.`descript`, `waci_ledger`.`day_marker`, `waci_ledger`.`employ_map`, `waci_ledger`.`employ_map_month_count`, `waci_ledger`.`points`, `waci_ledger`.`points_used`, `waci_ledger`.`points_free_used`, `waci_ledger`.`points_free_balance`, `waci_ledger`.`points_balance_level`, `waci_ledger`.`points_balance_gross`, `waci_ledger`.`stage_line_change`, `waci_ledger`.`stage_line_current`, `waci_ledger`.`inf_id`, `waci_ledger`.`inf_code`, `waci_ledger`.`inf_gfp_type`, `waci_ledger`.`inf_gfp_band`, `waci_ledger`.`inf_type`, `waci_ledger`.`inf_c_expired`, `waci_ledger`.`inf_d_expired`, `waci_ledger`.`inf_unforeseen`, `waci_ledger`.`inf_unforeseen_id`, `waci_ledger`.`inf_not_used`, `waci_ledger`.`clean_months`, `waci_ledger`.`clean_months_delta`, `waci_ledger`.`parent_ledger_line`, `waci_ledger`.`created`, `waci_ledger`.`updated` FROM `waci_ledger`";
		/// <summary>
		/// Holds rows by key with age-based expiry. Items, Flush, Get and Set lock on the _items
		/// dictionary itself while reading or changing it.
		/// </summary>
		private class Cache : IAutoCache
		{
			/// <summary>
			/// Values may be null, because Get replaces an expired entry with null instead of
			/// removing its key. Keys therefore stay in the dictionary until Flush clears it.
			/// </summary>
			private readonly Dictionary<string,CacheRec> _items = new Dictionary<string,CacheRec>();
			public Cache()
			{
				// The age limit is the value RegisterCache returns when this instance registers
				// itself with AutoCache.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}
			/// <summary>
			/// Returns a list copied under the lock, so callers can enumerate it while other
			/// threads change the cache. Entries nulled by Get are copied as null items.
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						List<ICacheRec> lst = new List<ICacheRec>(_items.Count);
						foreach (CacheRec each in _items.Values)
						{
							lst.Add(each);
						}
						return lst;
					}
				}
			}
			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName
			{
				get
				{
					return "waci_ledger";
				}
			}
			public void Flush()
			{
				lock (_items)
				{
					_items.Clear();
				}
			}
			/// <summary>
			/// Counts keys, including those whose entry was set to null on expiry.
			/// </summary>
			public int Count()
			{
				return _items.Count();
			}
			/// <summary>
			/// Returns the cached object only while its age is below MaxCacheAge. A missing key, a
			/// null entry or an expired entry all give null. Example: with MaxCacheAge of 5
			/// minutes, an entry stored 6 minutes ago returns null, and its slot is set to null
			/// until the next Set for that key.
			/// </summary>
			public WaciLedger_new Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						return null;
					}
					var cr = _items[cacheKey];
					if(cr == null)
					{
						return null;
					}
					if(cr.Age < MaxCacheAge)
					{
						return cr.Item;
					}
					_items[cacheKey] = null;
					return null;
				}
			}
			/// <summary>
			/// Adds a new key or overwrites an existing one. The CacheRec is built before the lock
			/// is taken and gets a fresh Created time, so every Set restarts that key's age.
			/// </summary>
			public void Set(string cacheKey, WaciLedger_new rec)
			{
				var cr = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cr);
						return;
					}
					_items[cacheKey] = cr;
				}
			}
			public override string ToString()
			{
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}
		/// <summary>
		/// One cached row plus the UTC time it was stored. Age compares against the current UTC
		/// time, so changes to the local time zone do not shift expiry.
		/// </summary>
		private class CacheRec : ICacheRec
		{
			public CacheRec(string cacheKey, WaciLedger_new rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}
			public string CacheKey { get; private set; }
			public WaciLedger_new Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
			public override string ToString()
			{
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}
		/// <summary>
		/// Static, so every caller in the process shares this one cache for the table.
		/// </summary>
		private static readonly Cache _cache = new Cache();
		/// <summary>
		/// The setter is private. Id is filled from the reader in the private constructor, or from
		/// LastInsertID after Insert. Objects made with the public constructor keep 0 until they
		/// are inserted.
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }
		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; set; }
		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; set; }
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }
		[SqlName("site_no", false, true, false, false, false)]
		public int SiteNo { get; set; }
		[SqlName("mem_code_user", false, true, false, false, false)]
		public int? MemCodeUser { get; set; }
		[SqlName("record_processed", false, true, false, false, false)]
		public bool RecordProcessed { get; set; }
		/// <summary>
		/// This string property, not Authorised, carries the SqlName for `authorised`. The getter
		/// produces the Description text and the setter parses text back into the enum, so the
		/// persisted form is always text.
		/// </summary>
		[SqlName("authorised", false, true, false, false, false)]
		public string _authorised
		{
			get
			{
				return Authorised.GetEnumDescription();
			}
			set
			{
				this.Authorised = (EAuthorised)EnumExtension.Parse(typeof(EAuthorised), value);
			}
		}
		/// <summary>
		/// Not mapped to a column directly; it is persisted through _authorised. An object that
		/// never sets it holds na, the first member.
		/// </summary>
		public EAuthorised Authorised { get; set; }
		[SqlName("mem_code_authorised", false, true, false, false, false)]
		public int? MemCodeAuthorised { get; set; }
		[SqlName("descript", false, true, false, false, false)]
		public string Descript { get; set; }
		[SqlName("day_marker", false, true, false, false, false)]
		public bool DayMarker { get; set; }
		[SqlName("employ_map", false, true, false, false, false)]
		public bool EmployMap { get; set; }
		[SqlName("employ_map_month_count", false, true, false, false, false)]
		public int EmployMapMonthCount { get; set; }
		[SqlName("points", false, true, false, false, false)]
		public decimal Points { get; set; }
		[SqlName("points_used", false, true, false, false, false)]
		public decimal PointsUsed { get; set; }
		[SqlName("points_free_used", false, true, false, false, false)]
		public decimal? PointsFreeUsed { get; set; }
		[SqlName("points_free_balance", false, true, false, false, false)]
		public decimal? PointsFreeBalance { get; set; }
		[SqlName("points_balance_level", false, true, false, false, false)]
		public decimal? PointsBalanceLevel { get; set; }
		[SqlName("points_balance_gross", false, true, false, false, false)]
		public decimal? PointsBalanceGross { get; set; }
		[SqlName("stage_line_change", false, true, false, false, false)]
		public decimal? StageLineChange { get; set; }
		[SqlName("stage_line_current", false, true, false, false, false)]
		public decimal? StageLineCurrent { get; set; }
		[SqlName("inf_id", false, true, false, false, false)]
		public int? InfId { get; set; }
		[SqlName("inf_code", false, true, false, false, false)]
		public string InfCode { get; set; }
		[SqlName("inf_gfp_type", false, true, false, false, false)]
		public string InfGfpType { get; set; }
		[SqlName("inf_gfp_band", false, true, false, false, false)]
		public byte? InfGfpBand { get; set; }
		/// <summary>
		/// Nullable bridge for `inf_type`. A null InfType reads as null text, and null text sets
		/// InfType to null, so a NULL column round-trips. Any other text is parsed into EInfType.
		/// </summary>
		[SqlName("inf_type", false, true, false, false, false)]
		public string _infType
		{
			get
			{
				if (InfType == null)
				{
					return null;
				}
				return InfType.GetEnumDescription();
			}
			set
			{
				if (value == null)
				{
					this.InfType = null;
					return;
				}
				this.InfType = (EInfType)EnumExtension.Parse(typeof(EInfType), value);
			}
		}
		/// <summary>
		/// Persisted only through _infType.
		/// </summary>
		public EInfType? InfType { get; set; }
		[SqlName("inf_c_expired", false, true, false, false, false)]
		public bool InfCExpired { get; set; }
		[SqlName("inf_d_expired", false, true, false, false, false)]
		public bool InfDExpired { get; set; }
		[SqlName("inf_unforeseen", false, true, false, false, false)]
		public string _infUnforeseen
		{
			get
			{
				return InfUnforeseen.GetEnumDescription();
			}
			set
			{
				this.InfUnforeseen = (EInfUnforeseen)EnumExtension.Parse(typeof(EInfUnforeseen), value);
			}
		}
		public EInfUnforeseen InfUnforeseen { get; set; }
		[SqlName("inf_unforeseen_id", false, true, false, false, false)]
		public int? InfUnforeseenId { get; set; }
		[SqlName("inf_not_used", false, true, false, false, false)]
		public uint InfNotUsed { get; set; }
		[SqlName("clean_months", false, true, false, false, false)]
		public int CleanMonths { get; set; }
		[SqlName("clean_months_delta", false, true, false, false, false)]
		public int CleanMonthsDelta { get; set; }
		[SqlName("parent_ledger_line", false, true, false, false, false)]
		public int? ParentLedgerLine { get; set; }
		[SqlName("created", false, true, false, false, false)]
		public DateTime Created { get; set; }
		/// <summary>
		/// The public constructor never assigns this, so it keeps its default until a row is loaded
		/// through the private constructor.
		/// </summary>
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; set; }
		/// <summary>
		/// Key-only description: Id 42 gives "[PK Id='42' ]".
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]",
				Id);
		}
		/// <summary>
		/// Prints every mapped value except Updated. Enum values print by member name, not by
		/// stored Description. A null InfType prints as empty text.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public override string ToString()
		{
			return string.Format("[WaciLedger Id='{0}' MemCode='{1}' T='{2}' CompCode='{3}' SiteNo='{4}' MemCodeUser='{5}' RecordProcessed='{6}' Authorised='{7}' MemCodeAuthorised='{8}' Descript='{9}' DayMarker='{10}' EmployMap='{11}' EmployMapMonthCount='{12}' Points='{13}' PointsUsed='{14}' PointsFreeUsed='{15}' PointsFreeBalance='{16}' PointsBalanceLevel='{17}' PointsBalanceGross='{18}' StageLineChange='{19}' StageLineCurrent='{20}' InfId='{21}' InfCode='{22}' InfGfpType='{23}' InfGfpBand='{24}' InfType='{25}' InfCExpired='{26}' InfDExpired='{27}' InfUnforeseen='{28}' InfUnforeseenId='{29}' InfNotUsed='{30}' CleanMonths='{31}' CleanMonthsDelta='{32}' ParentLedgerLine='{33}' Created='{34}' ]",
				Id,
				MemCode,
				T.MyDt(),
				CompCode,
				SiteNo,
				MemCodeUser,
				RecordProcessed,
				Authorised,
				MemCodeAuthorised,
				Descript,
				DayMarker,
				EmployMap,
				EmployMapMonthCount,
				Points,
				PointsUsed,
				PointsFreeUsed,
				PointsFreeBalance,
				PointsBalanceLevel,
				PointsBalanceGross,
				StageLineChange,
				StageLineCurrent,
				InfId,
				InfCode,
				InfGfpType,
				InfGfpBand,
				InfType,
				InfCExpired,
				InfDExpired,
				InfUnforeseen,
				InfUnforeseenId,
				InfNotUsed,
				CleanMonths,
				CleanMonthsDelta,
				ParentLedgerLine,
				Created.MyDt());
		}
		/// <summary>Instantiates a new 'WaciLedger' (object version)</summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public WaciLedger_new(int memCode, DateTime t, string compCode, int siteNo, int? memCodeUser, bool recordProcessed, EAuthorised authorised, int? memCodeAuthorised, string descript, bool dayMarker, bool employMap, int employMapMonthCount, decimal points, decimal pointsUsed, decimal? pointsFreeUsed, decimal? pointsFreeBalance, decimal? pointsBalanceLevel, decimal? pointsBalanceGross, decimal? stageLineChange, decimal? stageLineCurrent, int? infId, string infCode, string infGfpType, byte? infGfpBand, EInfType? infType, bool infCExpired, bool infDExpired, EInfUnforeseen infUnforeseen, int? infUnforeseenId, uint infNotUsed, int cleanMonths, int cleanMonthsDelta, int? parentLedgerLine, DateTime created)
		{
			// Id and Updated are not assigned here, so a new object has Id 0 until Insert stores
			// the database id. Enums are assigned directly, without going through the text
			// bridges.
			this.MemCode = memCode;
			this.T = t;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.MemCodeUser = memCodeUser;
			this.RecordProcessed = recordProcessed;
			this.Authorised = authorised;
			this.MemCodeAuthorised = memCodeAuthorised;
			this.Descript = descript;
			this.DayMarker = dayMarker;
			this.EmployMap = employMap;
			this.EmployMapMonthCount = employMapMonthCount;
			this.Points = points;
			this.PointsUsed = pointsUsed;
			this.PointsFreeUsed = pointsFreeUsed;
			this.PointsFreeBalance = pointsFreeBalance;
			this.PointsBalanceLevel = pointsBalanceLevel;
			this.PointsBalanceGross = pointsBalanceGross;
			this.StageLineChange = stageLineChange;
			this.StageLineCurrent = stageLineCurrent;
			this.InfId = infId;
			this.InfCode = infCode;
			this.InfGfpType = infGfpType;
			this.InfGfpBand = infGfpBand;
			this.InfType = infType;
			this.InfCExpired = infCExpired;
			this.InfDExpired = infDExpired;
			this.InfUnforeseen = infUnforeseen;
			this.InfUnforeseenId = infUnforeseenId;
			this.InfNotUsed = infNotUsed;
			this.CleanMonths = cleanMonths;
			this.CleanMonthsDelta = cleanMonthsDelta;
			this.ParentLedgerLine = parentLedgerLine;
			this.Created = created;
		}
		/// <summary>
		/// Called only from PopRec. Unlike the public constructor, it takes the id and the updated
		/// time, and receives the three enum columns as raw text.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private WaciLedger_new(int id, int memCode, DateTime t, string compCode, int siteNo, int? memCodeUser, bool recordProcessed, string authorised, int? memCodeAuthorised, string descript, bool dayMarker, bool employMap, int employMapMonthCount, decimal points, decimal pointsUsed, decimal? pointsFreeUsed, decimal? pointsFreeBalance, decimal? pointsBalanceLevel, decimal? pointsBalanceGross, decimal? stageLineChange, decimal? stageLineCurrent, int? infId, string infCode, string infGfpType, byte? infGfpBand, string infType, bool infCExpired, bool infDExpired, string infUnforeseen, int? infUnforeseenId, uint infNotUsed, int cleanMonths, int cleanMonthsDelta, int? parentLedgerLine, DateTime created, DateTime updated)
		{
			this.Id = id;
			this.MemCode = memCode;
			this.T = t;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.MemCodeUser = memCodeUser;
			this.RecordProcessed = recordProcessed;
			// Assigning through the string property parses the stored text into an EAuthorised
			// member.
			this._authorised = authorised;
			this.MemCodeAuthorised = memCodeAuthorised;
			this.Descript = descript;
			this.DayMarker = dayMarker;
			this.EmployMap = employMap;
			this.EmployMapMonthCount = employMapMonthCount;
			this.Points = points;
			this.PointsUsed = pointsUsed;
			this.PointsFreeUsed = pointsFreeUsed;
			this.PointsFreeBalance = pointsFreeBalance;
			this.PointsBalanceLevel = pointsBalanceLevel;
			this.PointsBalanceGross = pointsBalanceGross;
			this.StageLineChange = stageLineChange;
			this.StageLineCurrent = stageLineCurrent;
			this.InfId = infId;
			this.InfCode = infCode;
			this.InfGfpType = infGfpType;
			this.InfGfpBand = infGfpBand;
			// infType may be null here because column 25 is read with GetStringN; the bridge turns
			// null into a null InfType.
			this._infType = infType;
			this.InfCExpired = infCExpired;
			this.InfDExpired = infDExpired;
			// The text from column 28 is parsed directly into EInfUnforeseen.
			this._infUnforeseen = infUnforeseen;
			this.InfUnforeseenId = infUnforeseenId;
			this.InfNotUsed = infNotUsed;
			this.CleanMonths = cleanMonths;
			this.CleanMonthsDelta = cleanMonthsDelta;
			this.ParentLedgerLine = parentLedgerLine;
			this.Created = created;
			this.Updated = updated;
		}
		/// <summary>
		/// Runs the UPDATE built from this object's current values and returns the query text. The
		/// cache is not touched, so a different instance cached under the same id keeps its old
		/// values until it expires or is replaced.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		/// <summary>
		/// Insert with the normal option; the work is done by the two-argument overload.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.normal);
		}
		/// <summary>
		/// Builds the INSERT from this object, runs it, and then copies the generated id back into
		/// Id before returning the query text.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID is read right after ExecNon on the same ISql. Another statement run on
			// that connection in between would change the id read here.
			this.Id = (int)sql.LastInsertID;
			return query;
		}
		/// <summary>
		/// Fetches one row by primary key. With useCache, a fresh hit returns the shared cached
		/// instance, so a caller that changes it also changes what later callers receive.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public static WaciLedger_new Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				// PK == 1 = 'id' - check cache
				string cacheKey = string.Format("PK_{0}",id);
				var cachedRecord = _cache.Get(cacheKey);
				if (cachedRecord != null)
				{
					return cachedRecord;
				}
				// On a miss it calls itself with useCache false to query the database, then stores
				// the result. When no row exists, the stored entry holds null; Get treats that as
				// a miss, so each later call queries again.
				cachedRecord = Select(sql, id, false);
				_cache.Set(cacheKey, cachedRecord);
				return cachedRecord;
			}
			// The id goes through sql.Esc before it is appended to the WHERE clause.
			string selectQuery = "SELECT `waci_ledger`.`id`, `waci_ledger`.`mem_code`, `waci_ledger`.`t`, `waci_ledger`.`comp_code`, `waci_ledger`.`site_no`, `waci_ledger`.`mem_code_user`, `waci_ledger`.`record_processed`, `waci_ledger`.`authorised`, `waci_ledger`.`mem_code_authorised`, `waci_ledger`.`descript`, `waci_ledger`.`day_marker`, `waci_ledger`.`employ_map`, `waci_ledger`.`employ_map_month_count`, `waci_ledger`.`points`, `waci_ledger`.`points_used`, `waci_ledger`.`points_free_used`, `waci_ledger`.`points_free_balance`, `waci_ledger`.`points_balance_level`, `waci_ledger`.`points_balance_gross`, `waci_ledger`.`stage_line_change`, `waci_ledger`.`stage_line_current`, `waci_ledger`.`inf_id`, `waci_ledger`.`inf_code`, `waci_ledger`.`inf_gfp_type`, `waci_ledger`.`inf_gfp_band`, `waci_ledger`.`inf_type`, `waci_ledger`.`inf_c_expired`, `waci_ledger`.`inf_d_expired`, `waci_ledger`.`inf_unforeseen`, `waci_ledger`.`inf_unforeseen_id`, `waci_ledger`.`inf_not_used`, `waci_ledger`.`clean_months`, `waci_ledger`.`clean_months_delta`, `waci_ledger`.`parent_ledger_line`, `waci_ledger`.`created`, `waci_ledger`.`updated` FROM `waci_ledger` WHERE `waci_ledger`.`id` = " + sql.Esc(id);
			using (var r = sql.Exec(selectQuery))
			{
				// Only the first row is read. If nothing matches, the method returns null.
				if (r.Read())
				{
					return PopRec(r);
				}
				return null;
			}
		}
		/// <summary>
		/// The where text is appended after " WHERE " exactly as given; null or empty selects every
		/// row. Example: where "`waci_ledger`.`mem_code` = 7" gives "... FROM `waci_ledger` WHERE
		/// `waci_ledger`.`mem_code` = 7".
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public static List<WaciLedger_new> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}
		/// <summary>
		/// The join text follows "JOIN " and names the joined table plus any ON condition. Only
		/// waci_ledger columns are selected, so the PopRec ordinals still hold. A join that matches
		/// several rows for one ledger row returns that ledger row several times.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public static List<WaciLedger_new> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
	        string query = "SELECT `waci_ledger`.`id`, `waci_ledger`.`mem_code`, `waci_ledger`.`t`, `waci_ledger`.`comp_code`, `waci_ledger`.`site_no`, `waci_ledger`.`mem_code_user`, `waci_ledger`.`record_processed`, `waci_ledger`.`authorised`, `waci_ledger`.`mem_code_authorised`, `waci_ledger`.`descript`, `waci_ledger`.`day_marker`, `waci_ledger`.`employ_map`, `waci_ledger`.`employ_map_month_count`, `waci_ledger`.`points`, `waci_ledger`.`points_used`, `waci_ledger`.`points_free_used`, `waci_ledger`.`points_free_balance`, `waci_ledger`.`points_balance_level`, `waci_ledger`.`points_balance_gross`, `waci_ledger`.`stage_line_change`, `waci_ledger`.`stage_line_current`, `waci_ledger`.`inf_id`, `waci_ledger`.`inf_code`, `waci_ledger`.`inf_gfp_type`, `waci_ledger`.`inf_gfp_band`, `waci_ledger`.`inf_type`, `waci_ledger`.`inf_c_expired`, `waci_ledger`.`inf_d_expired`, `waci_ledger`.`inf_unforeseen`, `waci_ledger`.`inf_unforeseen_id`, `waci_ledger`.`inf_not_used`, `waci_ledger`.`clean_months`, `waci_ledger`.`clean_months_delta`, `waci_ledger`.`parent_ledger_line`, `waci_ledger`.`created`, `waci_ledger`.`updated` FROM `waci_ledger` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}
		/// <summary>
		/// Reader loop shared by both list queries. The reader is disposed before any caching. With
		/// addResultToCache, each row is stored under "PK_{id}", the same key Select builds, so
		/// later Select calls with useCache can be answered from these entries.
		/// </summary>
		private static List<WaciLedger_new> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<WaciLedger_new> lst = new List<WaciLedger_new>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					lst.Add(PopRec(r));
				}
			}
			if (addResultToCache)
			{
				// adding results to cache
				foreach (var rec in lst)
				{
					// PK id
					string cacheKey = string.Format("PK_{0}",rec.Id);
					_cache.Set(cacheKey, rec);
				}
			}
			return lst;
		}
		/// <summary>
		/// Ordinals 0 to 35 follow the SELECT column order. Readers ending in N handle columns that
		/// can be NULL and feed the nullable properties. The three enum columns arrive as text and
		/// are parsed in the constructor.
		/// </summary>
		private static WaciLedger_new PopRec(IRtMySqlDataReader r)
		{
			return new WaciLedger_new(r.GetInt32(0), r.GetInt32(1), r.GetDateTime(2), r.GetString(3), r.GetInt32(4), r.GetInt32N(5), r.GetBoolean(6), r.GetString(7), r.GetInt32N(8), r.GetString(9), r.GetBoolean(10), r.GetBoolean(11), r.GetInt32(12), r.GetDecimal(13), r.GetDecimal(14), r.GetDecimalN(15), r.GetDecimalN(16), r.GetDecimalN(17), r.GetDecimalN(18), r.GetDecimalN(19), r.GetDecimalN(20), r.GetInt32N(21), r.GetStringN(22), r.GetStringN(23), r.GetByteN(24), r.GetStringN(25), r.GetBoolean(26), r.GetBoolean(27), r.GetString(28), r.GetInt32N(29), r.GetUInt32(30), r.GetInt32(31), r.GetInt32(32), r.GetInt32N(33), r.GetDateTime(34), r.GetDateTime(35));
		}
		/// <summary>Bulk Insert (for fast insert of large amounts of data)</summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public static void BulkInsert(ISql sql, IEnumerable<WaciLedger_new> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal)
		{
			// Returns early for null or empty input. Count() enumerates the sequence once here,
			// and the foreach enumerates it again.
			if (items == null || items.Count() == 0)
			{
				return;
			}
			var query = new System.Text.StringBuilder();
			foreach(var rec in items)
			{
				// An empty builder means a new statement is starting, so the header is taken from
				// the current record. This also happens after each flush, which gives every chunk
				// its own INSERT header.
				if (query.Length == 0)
				{
					// the header insert
					query.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				}
				else
				{
					// another row value
					query.Append(", ");
				}
				// add the row
				query.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));
				// mySql can't take a query of more than 1MB, so execute it in smaller parts
				if (query.Length > 1047552)
				{
					// 1047552 is 1024 below 1048576. The check runs after a row is appended, so a
					// chunk can pass the limit by up to one row: 1,047,000 characters plus an
					// 800-character row makes 1,047,800, which is then sent. Length counts
					// characters, not bytes.
					sql.ExecNon(query);
					// Emptying the builder makes the next record start a new header.
					query.Length = 0;
				}
			}
			// execute the rest of the query
			if (query.Length > 0)
			{
				// Sends the final partial chunk; nothing is sent here if the last row has just
				// triggered a flush.
				sql.ExecNon(query);
			}
		}
		/// <summary>
		/// Backtick-quoted table name, for building query text by hand.
		/// </summary>
		public static string SqlTableName
		{
			get
			{
				return "`waci_ledger`";
			}
		}
		/// <summary>
		/// Table-qualified, backtick-quoted column names for the where and join text passed to
		/// SelectList and SelectList_WithJoin. The qualification keeps names unambiguous when a
		/// join brings in columns with the same name.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id
			{
				get
				{
					return "`waci_ledger`.`id`";
				}
			}
			public static string MemCode
			{
				get
				{
					return "`waci_ledger`.`mem_code`";
				}
			}
			public static string T
			{
				get
				{
					return "`waci_ledger`.`t`";
				}
			}
			public static string CompCode
			{
				get
				{
					return "`waci_ledger`.`comp_code`";
				}
			}
			public static string SiteNo
			{
				get
				{
					return "`waci_ledger`.`site_no`";
				}
			}
			public static string MemCodeUser
			{
				get
				{
					return "`waci_ledger`.`mem_code_user`";
				}
			}
			public static string RecordProcessed
			{
				get
				{
					return "`waci_ledger`.`record_processed`";
				}
			}
			public static string Authorised
			{
				get
				{
					return "`waci_ledger`.`authorised`";
				}
			}
			public static string MemCodeAuthorised
			{
				get
				{
					return "`waci_ledger`.`mem_code_authorised`";
				}
			}
			public static string Descript
			{
				get
				{
					return "`waci_ledger`.`descript`";
				}
			}
			public static string DayMarker
			{
				get
				{
					return "`waci_ledger`.`day_marker`";
				}
			}
			public static string EmployMap
			{
				get
				{
					return "`waci_ledger`.`employ_map`";
				}
			}
			public static string EmployMapMonthCount
			{
				get
				{
					return "`waci_ledger`.`employ_map_month_count`";
				}
			}
			public static string Points
			{
				get
				{
					return "`waci_ledger`.`points`";
				}
			}
			public static string PointsUsed
			{
				get
				{
					return "`waci_ledger`.`points_used`";
				}
			}
			public static string PointsFreeUsed
			{
				get
				{
					return "`waci_ledger`.`points_free_used`";
				}
			}
			public static string PointsFreeBalance
			{
				get
				{
					return "`waci_ledger`.`points_free_balance`";
				}
			}
			public static string PointsBalanceLevel
			{
				get
				{
					return "`waci_ledger`.`points_balance_level`";
				}
			}
			public static string PointsBalanceGross
			{
				get
				{
					return "`waci_ledger`.`points_balance_gross`";
				}
			}
			public static string StageLineChange
			{
				get
				{
					return "`waci_ledger`.`stage_line_change`";
				}
			}
			public static string StageLineCurrent
			{
				get
				{
					return "`waci_ledger`.`stage_line_current`";
				}
			}
			public static string InfId
			{
				get
				{
					return "`waci_ledger`.`inf_id`";
				}
			}
			public static string InfCode
			{
				get
				{
					return "`waci_ledger`.`inf_code`";
				}
			}
			public static string InfGfpType
			{
				get
				{
					return "`waci_ledger`.`inf_gfp_type`";
				}
			}
			public static string InfGfpBand
			{
				get
				{
					return "`waci_ledger`.`inf_gfp_band`";
				}
			}
			public static string InfType
			{
				get
				{
					return "`waci_ledger`.`inf_type`";
				}
			}
			public static string InfCExpired
			{
				get
				{
					return "`waci_ledger`.`inf_c_expired`";
				}
			}
			public static string InfDExpired
			{
				get
				{
					return "`waci_ledger`.`inf_d_expired`";
				}
			}
			public static string InfUnforeseen
			{
				get
				{
					return "`waci_ledger`.`inf_unforeseen`";
				}
			}
			public static string InfUnforeseenId
			{
				get
				{
					return "`waci_ledger`.`inf_unforeseen_id`";
				}
			}
			public static string InfNotUsed
			{
				get
				{
					return "`waci_ledger`.`inf_not_used`";
				}
			}
			public static string CleanMonths
			{
				get
				{
					return "`waci_ledger`.`clean_months`";
				}
			}
			public static string CleanMonthsDelta
			{
				get
				{
					return "`waci_ledger`.`clean_months_delta`";
				}
			}
			public static string ParentLedgerLine
			{
				get
				{
					return "`waci_ledger`.`parent_ledger_line`";
				}
			}
			public static string Created
			{
				get
				{
					return "`waci_ledger`.`created`";
				}
			}
			public static string Updated
			{
				get
				{
					return "`waci_ledger`.`updated`";
				}
			}
		}
	}
}
