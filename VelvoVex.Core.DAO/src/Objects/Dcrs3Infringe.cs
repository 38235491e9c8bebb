/*
 * Maps rows of the dcrs3_infringe MySQL table to Dcrs3Infringe objects and back. Reads go through
 * Select, SelectList or SelectList_WithJoin, which run a fixed column list and pass each reader
 * row to PopRec. Writes go through Insert, Update and BulkInsert, which get their SQL text from
 * SqlAtt and run it with ISql.ExecNon. A static Cache registered with AutoCache holds records
 * keyed by profile id and code, filled by cached Select calls or by list reads that ask for it.
 * Enum columns are stored as text and converted through string-typed shadow properties.
 */
namespace VelvoVex.Core.DAO.Objects; 
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

[SqlName("dcrs3_infringe", false, true, false)]
public class Dcrs3Infringe : IDbCrud {
	/// <summary>
	/// One instance is shared by every caller in the process, and entries are keyed
	/// "PK_{profileId}_{code}". For example, profile 7 with code "A1" gives the key "PK_7_A1".
	/// </summary>
	private static readonly Cache _cache = new();
	/// <summary>
	/// Column action_policy is read and written through this string property. The getter returns
	/// the enum's description text and the setter parses that text back into ActionPolicy, so
	/// ActionPolicy is the only field that holds the value.
	/// </summary>
	[SqlName("action_policy", false)]
	public string _actionPolicy {
		get => ActionPolicy.GetEnumDescription();
		set => ActionPolicy = (EDcrs3ActionPolicy) EnumExtension.Parse(typeof(EDcrs3ActionPolicy), value);
	}
	public EDcrs3ActionPolicy ActionPolicy { get; set; }
	
	/// <summary>
	/// ProfileId and Code have private setters and are set only by the constructors. Together they
	/// form both the cache key and the filter Select uses.
	/// </summary>
	[SqlName("profile_id", true)]
	public int ProfileId { get; private set; }
	[SqlName("code", true)]
	public string Code { get; private set; }
	[SqlName("points", false)]
	public decimal Points { get; set; }
	[SqlName("gfp_band_0", false)]
	public decimal? GfpBand0 { get; set; }
	[SqlName("gfp_band_1", false)]
	public decimal? GfpBand1 { get; set; }
	[SqlName("gfp_band_2", false)]
	public decimal? GfpBand2 { get; set; }
	[SqlName("gfp_band_3", false)]
	public decimal? GfpBand3 { get; set; }
	[SqlName("use_gfp", false)]
	public bool UseGfp { get; set; }
	[SqlName("in_use", false)]
	public bool InUse { get; set; }
	[SqlName("source", false)]
	public string _source {
		get => Source.GetEnumDescription();
		set => Source = (EDcrs3InfringeType) EnumExtension.Parse(typeof(EDcrs3InfringeType), value);
	}
	public EDcrs3InfringeType Source { get; set; }
	[SqlName("level_target", false)]
	public decimal? LevelTarget { get; set; }
	[SqlName("level_lock_override", false)]
	public bool LevelLockOverride { get; set; }
	/// <summary>
	/// Null passes through in both directions, so a NULL column gives a null
	/// ProcedureAllocationPolicy and the reverse. Only non-null text is parsed.
	/// </summary>
	[SqlName("procedure_allocation_policy", false)]
	public string? _procedureAllocationPolicy {
		get => ProcedureAllocationPolicy == null ? null : ProcedureAllocationPolicy.GetEnumDescription();
		set => ProcedureAllocationPolicy = value == null ? null : (EDcrs3ProcedureAllocationPolicy) EnumExtension.Parse(typeof(EDcrs3ProcedureAllocationPolicy), value);
	}
	public EDcrs3ProcedureAllocationPolicy? ProcedureAllocationPolicy { get; set; }
	[SqlName("procedure_allocation_template", false)]
	public int? ProcedureAllocationTemplate { get; set; }
	/// <summary>
	/// Created and Updated are filled only by the private constructor used for database reads.
	/// Objects built with the public constructor keep DateTime's default value here.
	/// </summary>
	[SqlName("created", false, true, false, true)]
	public DateTime Created { get; set; }
	[SqlName("updated", false, true, false, true)]
	public DateTime Updated { get; set; }
	[DebuggerStepThrough]
	public string ToString_PrimaryKey() {
		return $"[PK ProfileId='{ProfileId}' Code='{Code}' ]";
	}
	[DebuggerStepThrough]
	public override string ToString() {
		return $"[Dcrs3Infringe ProfileId='{ProfileId}' Code='{Code}' Points='{Points}' GfpBand0='{GfpBand0}' GfpBand1='{GfpBand1}' GfpBand2='{GfpBand2}' GfpBand3='{GfpBand3}' UseGfp='{UseGfp}' InUse='{InUse}' Source='{Source}' LevelTarget='{LevelTarget}' ActionPolicy='{ActionPolicy}' LevelLockOverride='{LevelLockOverride}' ProcedureAllocationPolicy='{ProcedureAllocationPolicy}' ProcedureAllocationTemplate='{ProcedureAllocationTemplate}' ]";
	}
	/// <summary>
	/// Takes the enum values directly, for building records in code. It does not set Created or
	/// Updated.
	/// </summary>
	[DebuggerStepThrough]
	public Dcrs3Infringe(int profileId, string code, decimal points, decimal? gfpBand0, decimal? gfpBand1, decimal? gfpBand2, decimal? gfpBand3, bool useGfp, bool inUse, EDcrs3InfringeType source, decimal? levelTarget, EDcrs3ActionPolicy actionPolicy, bool levelLockOverride, EDcrs3ProcedureAllocationPolicy? procedureAllocationPolicy, int? procedureAllocationTemplate) {
		ProfileId = profileId;
		Code = code;
		Points = points;
		GfpBand0 = gfpBand0;
		GfpBand1 = gfpBand1;
		GfpBand2 = gfpBand2;
		GfpBand3 = gfpBand3;
		UseGfp = useGfp;
		InUse = inUse;
		Source = source;
		LevelTarget = levelTarget;
		ActionPolicy = actionPolicy;
		LevelLockOverride = levelLockOverride;
		ProcedureAllocationPolicy = procedureAllocationPolicy;
		ProcedureAllocationTemplate = procedureAllocationTemplate;
	}
	/// <summary>
	/// Used only by PopRec. Enum columns arrive as raw text and are assigned through the string
	/// properties, so each one is parsed as it is read.
	/// </summary>
	[DebuggerStepThrough]
	private Dcrs3Infringe(int profileId, string code, decimal points, decimal? gfpBand0, decimal? gfpBand1, decimal? gfpBand2, decimal? gfpBand3, bool useGfp, bool inUse, string source, decimal? levelTarget, string actionPolicy, bool levelLockOverride, string? procedureAllocationPolicy, int? procedureAllocationTemplate, DateTime created, DateTime updated) {
		ProfileId = profileId;
		Code = code;
		Points = points;
		GfpBand0 = gfpBand0;
		GfpBand1 = gfpBand1;
		GfpBand2 = gfpBand2;
		GfpBand3 = gfpBand3;
		UseGfp = useGfp;
		InUse = inUse;
		_source = source;
		LevelTarget = levelTarget;
		_actionPolicy = actionPolicy;
		LevelLockOverride = levelLockOverride;
		_procedureAllocationPolicy = procedureAllocationPolicy;
		ProcedureAllocationTemplate = procedureAllocationTemplate;
		Created = created;
		Updated = updated;
	}
	[DebuggerStepThrough]
	public string Update(ISql sql) {
		string query = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(query);
		return query;
	}
	[DebuggerStepThrough]
	public string Insert(ISql sql) => Insert(sql, SqlAtt.EInsertOption.Insert);
	[DebuggerStepThrough]
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
		string query = SqlAtt.GetInsertQuery(this, true, insertOption);
		sql.ExecNon(query);
		return query;
	}
	[DebuggerStepThrough]
	public static Dcrs3Infringe? Select(ISql sql, int profileId, string code, bool useCache = false) {
		if (useCache) {
			string key = $"PK_{profileId}_{code}";
			Dcrs3Infringe? rec = _cache.Get(key);

			if (rec != null)
				return rec;

			// On a cache miss the uncached path runs and its result is stored. A null result is
			// stored too, but Get returns null for it, so the next call queries again.
			rec = Select(sql, profileId, code, false);
			_cache.Set(key, rec);

			return rec;
		} else {
			// Both key values pass through sql.Esc before being placed in the text. The column
			// names come from SqlFieldNames.
			string query = $"{SelectFieldList} WHERE {SqlFieldNames.ProfileId} = {sql.Esc(profileId)} AND {SqlFieldNames.Code} = {sql.Esc(code)}";

			using IRtMySqlDataReader r = sql.Exec(query);
			// Only the first row is read, and null is returned when there is none.
			if (!r.Read())
				return null;

			return PopRec(r);
		}
	}
	[DebuggerStepThrough]
	public static List<Dcrs3Infringe> SelectList(ISql sql, string? where = null, bool addResultToCache = false) {
		string query = SelectFieldList;
		if (!string.IsNullOrEmpty(where))
			query += $" WHERE {where}";

		return SelectList_Int(sql, query, addResultToCache);
	}
	[DebuggerStepThrough]
	public static List<Dcrs3Infringe> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false) {
		// Every column is qualified with the table name, so columns of the joined table are not
		// selected and same-named columns do not clash. The order must match SelectFieldList
		// because both feed PopRec.
		string query = $"SELECT `dcrs3_infringe`.`profile_id`, `dcrs3_infringe`.`code`, `dcrs3_infringe`.`points`, `dcrs3_infringe`.`gfp_band_0`, `dcrs3_infringe`.`gfp_band_1`, `dcrs3_infringe`.`gfp_band_2`, `dcrs3_infringe`.`gfp_band_3`, `dcrs3_infringe`.`use_gfp`, `dcrs3_infringe`.`in_use`, `dcrs3_infringe`.`source`, `dcrs3_infringe`.`level_target`, `dcrs3_infringe`.`action_policy`, `dcrs3_infringe`.`level_lock_override`, `dcrs3_infringe`.`procedure_allocation_policy`, `dcrs3_infringe`.`procedure_allocation_template`, `dcrs3_infringe`.`created`, `dcrs3_infringe`.`updated` FROM `dcrs3_infringe` JOIN {join}";
		if (!string.IsNullOrEmpty(where))
			query += $" WHERE {where}";

		return SelectList_Int(sql, query, addResultToCache);
	}
	private static List<Dcrs3Infringe> SelectList_Int(ISql sql, string query, bool addResultToCache) {
		List<Dcrs3Infringe> list = new();
		using (IRtMySqlDataReader r = sql.Exec(query)) {
			while (r.Read())
				list.Add(PopRec(r));
		}

		// Each row is stored under the same key format Select uses. A later row with the same
		// profile id and code overwrites an earlier one.
		if (addResultToCache) {
			foreach (Dcrs3Infringe item in list) {
				string key = $"PK_{item.ProfileId}_{item.Code}";
				_cache.Set(key, item);
			}
		}

		return list;
	}
	private static Dcrs3Infringe PopRec(IRtMySqlDataReader r) {
		// Ordinals 0 to 16 follow the SELECT list order. Changing a column means updating both
		// lists, this call and the private constructor together.
		return new Dcrs3Infringe(r.GetInt32(0), r.GetString(1), r.GetDecimal(2), r.GetDecimalN(3), r.GetDecimalN(4), r.GetDecimalN(5), r.GetDecimalN(6), r.GetBoolean(7), r.GetBoolean(8), r.GetString(9), r.GetDecimalN(10), r.GetString(11), r.GetBoolean(12), r.GetStringN(13), r.GetInt32N(14), r.GetDateTime(15), r.GetDateTime(16));
	}
	[DebuggerStepThrough]
	public static void BulkInsert(ISql sql, IEnumerable<Dcrs3Infringe> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert) {
		// Null or empty input returns without running any SQL.
		if (items == null || items.Count() == 0)
			return;

		StringBuilder sb = new();

		foreach (Dcrs3Infringe item in items) {
			// An empty builder marks the start of a batch, so the header is written for the first
			// item and again after every flush.
			if (sb.Length == 0)
				sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
			else
				sb.Append(", ");

			sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

			// The threshold is 1024 * 1023 = 1,047,552 characters. It is checked after a row is
			// appended, so a batch can exceed it by one row. Resetting Length to 0 makes the next
			// item start a new statement.
			if (sb.Length > 1024 * 1023) {
				sql.ExecNon(sb);
				sb.Length = 0;
			}
		}

		// Sends whatever remains below the threshold after the loop.
		if (sb.Length > 0)
			sql.ExecNon(sb);
	}
	public static string SqlTableName => "`dcrs3_infringe`";
	private const string SelectFieldList = $"SELECT `dcrs3_infringe`.`profile_id`, `dcrs3_infringe`.`code`, `dcrs3_infringe`.`points`, `dcrs3_infringe`.`gfp_band_0`, `dcrs3_infringe`.`gfp_band_1`, `dcrs3_infringe`.`gfp_band_2`, `dcrs3_infringe`.`gfp_band_3`, `dcrs3_infringe`.`use_gfp`, `dcrs3_infringe`.`in_use`, `dcrs3_infringe`.`source`, `dcrs3_infringe`.`level_target`, `dcrs3_infringe`.`action_policy`, `dcrs3_infringe`.`level_lock_override`, `dcrs3_infringe`.`procedure_allocation_policy`, `dcrs3_infringe`.`procedure_allocation_template`, `dcrs3_infringe`.`created`, `dcrs3_infringe`.`updated` FROM `dcrs3_infringe`";
	/// <summary>
	/// Items, Flush, Get and Set all take a lock on the dictionary before touching it.
	/// </summary>
	private class Cache : IAutoCache {
		private readonly Dictionary<string, CacheRec> _items = new();
		public IEnumerable<ICacheRec> Items {
			get {
				lock (_items) {
					// Returns a copy built under the lock, so callers can iterate while other
					// threads change the cache.
					List<ICacheRec> ret = new(_items.Count);
					foreach (CacheRec rec in _items.Values)
						ret.Add(rec);
					return ret;
				}
			}
		}
		public TimeSpan MaxCacheAge { get; set; }
		public Cache() {
			// The maximum age comes from AutoCache.RegisterCache when the static cache is first
			// created.
			MaxCacheAge = AutoCache.RegisterCache(this);
		}
		public string CacheTableName => "dcrs3_infringe";
		public void Flush() {
			lock (_items) {
				_items.Clear();
			}
		}
		public int Count() => _items.Count();
		public Dcrs3Infringe? Get(string cacheKey) {
			lock (_items) {
				if (!_items.ContainsKey(cacheKey))
					return null;

				CacheRec rec = _items[cacheKey];
				if (rec == null)
					return null;

				// An entry younger than MaxCacheAge is returned. An older one has its slot set to
				// null rather than removed, and later Get calls on that key return null through
				// the null check above.
				if (rec.Age < MaxCacheAge)
					return rec.Item;

				_items[cacheKey] = null;
				return null;
			}
		}
		/// <summary>
		/// Replaces any existing entry under the key, which restarts its age.
		/// </summary>
		public void Set(string cacheKey, Dcrs3Infringe rec) {
			CacheRec cacheRec = new(cacheKey, rec);
			lock (_items) {
				if (!_items.ContainsKey(cacheKey))
					_items.Add(cacheKey, cacheRec);
				else
					_items[cacheKey] = cacheRec;
			}
		}
		public override string ToString() => $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
	}
	private class CacheRec : ICacheRec {
		public string CacheKey { get; private set; }
		public Dcrs3Infringe Item { get; private set; }
		public object ItemAsObject => Item;
		public DateTime Created { get; private set; }
		/// <summary>
		/// Measured from the UTC time taken at construction. For example, a record set 30 seconds
		/// ago with a MaxCacheAge of one minute is still returned.
		/// </summary>
		public TimeSpan Age => DateTime.UtcNow - Created;
		public CacheRec(string cacheKey, Dcrs3Infringe rec) {
			CacheKey = cacheKey;
			Item = rec;
			Created = DateTime.UtcNow;
		}
		public override string ToString() => $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
	}
	/// <summary>
	/// Table-qualified column names for building where or join text. For example,
	/// SqlFieldNames.Code gives `dcrs3_infringe`.`code`.
	/// </summary>
	public static class SqlFieldNames {
		public static string ProfileId => $"{SqlTableName}.`profile_id`";
		public static string Code => $"{SqlTableName}.`code`";
		public static string Points => $"{SqlTableName}.`points`";
		public static string GfpBand0 => $"{SqlTableName}.`gfp_band_0`";
		public static string GfpBand1 => $"{SqlTableName}.`gfp_band_1`";
		public static string GfpBand2 => $"{SqlTableName}.`gfp_band_2`";
		public static string GfpBand3 => $"{SqlTableName}.`gfp_band_3`";
		public static string UseGfp => $"{SqlTableName}.`use_gfp`";
		public static string InUse => $"{SqlTableName}.`in_use`";
		public static string Source => $"{SqlTableName}.`source`";
		public static string LevelTarget => $"{SqlTableName}.`level_target`";
		public static string ActionPolicy => $"{SqlTableName}.`action_policy`";
		public static string LevelLockOverride => $"{SqlTableName}.`level_lock_override`";
		public static string ProcedureAllocationPolicy => $"{SqlTableName}.`procedure_allocation_policy`";
		public static string ProcedureAllocationTemplate => $"{SqlTableName}.`procedure_allocation_template`";
		public static string Created => $"{SqlTableName}.`created`";
		public static string Updated => $"{SqlTableName}.`updated`";
	}
}
