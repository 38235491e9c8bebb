/*
 * Maps rows of the er_i_tg_missing_odo table to objects and back: the SqlName attributes tie each
 * property to a column, instances are written through SqlAtt query builders, and rows are read
 * with a fixed column list and turned into objects by ordinal in PopRec. Single-row reads can go
 * through a static in-process cache keyed "PK_" plus RecId, and list reads can fill that cache
 * too. Each cache entry expires after an age that AutoCache sets when it registers the cache. The
 * column order in SelectFieldList, SelectList_WithJoin and PopRec has to stay the same.
 */
namespace VelvoVex.Core.DAO.Objects;

using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

[SqlName("er_i_tg_missing_odo")]
public class ErITgMissingOdo : IDbCrud {

	/// <summary>
	/// Only the constructors set RecId. It is the key for Select and the suffix of every cache key.
	/// </summary>
	[SqlName("rec_id", PrimaryKey: true)]
	public int RecId { get; private set; }

	[SqlName("p_start")]
	public DateTime PStart { get; set; }

	[SqlName("comp_code")]
	public string CompCode { get; set; }

	[SqlName("veh_code")]
	public string VehCode { get; set; }

	[SqlName("veh_rtid")]
	public int? VehRtid { get; set; }

	[SqlName("veh_site")]
	public int? VehSite { get; set; }

	[SqlName("begin_odo")]
	public int BeginOdo { get; set; }

	[SqlName("end_odo")]
	public int EndOdo { get; set; }

	[SqlName("diff_odo")]
	public int? DiffOdo { get; set; }

	[SqlName("begin_t")]
	public DateTime BeginT { get; set; }

	[SqlName("end_t")]
	public DateTime EndT { get; set; }

	[SqlName("submitted")]
	public bool Submitted { get; set; }

	/// <summary>
	/// The column is bound to this uint view and not to OdoFlags. Getting and setting it just casts
	/// between the enum and uint, so bit combinations with no named enum value still round-trip
	/// unchanged.
	/// </summary>
	[SqlName("odo_flags")]
	public uint _odoFlags {
		get => (uint) OdoFlags;
		set => OdoFlags = (EOdoFlags) value;
	}

	public EOdoFlags OdoFlags { get; private set; }

	/// <summary>
	/// ReadOnly marks a column that the generated writes are not meant to set.
	/// </summary>
	[SqlName("created", ReadOnly: true)]
	public DateTime Created { get; set; }

	/// <summary>
	/// RecId comes from the source record and PStart from the caller, and Copy fills the remaining
	/// columns.
	/// </summary>
	public ErITgMissingOdo(DateTime pStart, TgMissingOdo rec) {
		RecId = rec.RecId;
		PStart = pStart;
		Copy(rec);
	}

	/// <summary>
	/// Overwrites every column except RecId and PStart. Submitted is always reset to false,
	/// whatever the source record holds.
	/// </summary>
	public void Copy(TgMissingOdo rec) {
		CompCode = rec.CompCode;
		VehCode = rec.VehCode;
		VehRtid = rec.VehRtid;
		VehSite = rec.VehSite;
		BeginOdo = rec.BeginOdo;
		EndOdo = rec.EndOdo;
		DiffOdo = rec.DiffOdo;
		BeginT = rec.BeginT;
		EndT = rec.EndT;
		Submitted = false;
		Created = rec.Created;
		OdoFlags = OdoFlags;
	}

	/// <summary>
	/// Created is left out of this text.
	/// </summary>
	public override string ToString() {
		return $"[{nameof(ErITgMissingOdo)} RecId='{RecId}' PStart='{PStart.MyDate()}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' VehSite='{VehSite}' BeginOdo='{BeginOdo}' EndOdo='{EndOdo}' DiffOdo='{DiffOdo}' BeginT='{BeginT.MyDt()}' EndT='{EndT.MyDt()}' Submitted='{Submitted}' OdoFlags='{OdoFlags}' ]";
	}

	public string ToString_PrimaryKey() {
		return $"[PK RecId='{RecId}' ]";
	}

	/// <summary>
	/// No Created parameter, so Created stays default(DateTime) until it is assigned.
	/// </summary>
	public ErITgMissingOdo(int recId, DateTime pStart, string compCode, string vehCode, int? vehRtid, int? vehSite, int beginOdo, int endOdo, int? diffOdo, DateTime beginT, DateTime endT, bool submitted, EOdoFlags odoFlags) {
		RecId = recId;
		PStart = pStart;
		CompCode = compCode;
		VehCode = vehCode;
		VehRtid = vehRtid;
		VehSite = vehSite;
		BeginOdo = beginOdo;
		EndOdo = endOdo;
		DiffOdo = diffOdo;
		BeginT = beginT;
		EndT = endT;
		Submitted = submitted;
		OdoFlags = odoFlags;
	}
	
	/// <summary>
	/// Used by PopRec. It takes the raw column values, including the flags as uint, which are
	/// routed through _odoFlags.
	/// </summary>
	private ErITgMissingOdo(int recId, DateTime pStart, string compCode, string vehCode, int? vehRtid, int? vehSite, int beginOdo, int endOdo, int? diffOdo, DateTime beginT, DateTime endT, bool submitted, uint odoFlags, DateTime created) {
		RecId = recId;
		PStart = pStart;
		CompCode = compCode;
		VehCode = vehCode;
		VehRtid = vehRtid;
		VehSite = vehSite;
		BeginOdo = beginOdo;
		EndOdo = endOdo;
		DiffOdo = diffOdo;
		BeginT = beginT;
		EndT = endT;
		Submitted = submitted;
		_odoFlags = odoFlags;
		Created = created;
	}
	
	/// <summary>
	/// Runs the generated statement and returns its text so callers can log it.
	/// </summary>
	public string Update(ISql sql) {
		string q = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(q);
		return q;
	}

	public string Insert(ISql sql) {
		return Insert(sql, SqlAtt.EInsertOption.Insert);
	}

	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
		// includePrimaryKey is true, so RecId is written explicitly and not left for the database
		// to assign.
		string q = SqlAtt.GetInsertQuery(this, includePrimaryKey:true, insertOption);
		sql.ExecNon(q);
		return q;
	}
	
	/// <summary>
	/// With useCache, a lookup for recId 42 checks key "PK_42". On a miss, it calls itself with
	/// useCache false to query the database, then stores whatever comes back.
	/// </summary>
	public static ErITgMissingOdo? Select(ISql sql, int recId, bool useCache = false) {
		if(useCache) {
			var cacheKey = $"PK_{recId}";

			var rec = _cache.Get(cacheKey);
			if(rec != null) return rec;

			rec = Select(sql, recId, false);

			_cache.Set(cacheKey, rec);
			return rec;
		}

		// Only the first row returned is used. If no row matches, the method returns null.
		var query = $"{SelectFieldList} WHERE `er_i_tg_missing_odo`.`rec_id` = {sql.Esc(recId)}";
		using var r = sql.Exec(query);
		if(r.Read()) {
			return PopRec(r);
		}
		return null;
	}
	
	/// <summary>
	/// Columns are listed in the ordinal order PopRec reads (0 to 13). A change here must match
	/// PopRec and the list copied in SelectList_WithJoin.
	/// </summary>
	private const string SelectFieldList = "SELECT `er_i_tg_missing_odo`.`rec_id`, `er_i_tg_missing_odo`.`p_start`, `er_i_tg_missing_odo`.`comp_code`, `er_i_tg_missing_odo`.`veh_code`, `er_i_tg_missing_odo`.`veh_rtid`, `er_i_tg_missing_odo`.`veh_site`, `er_i_tg_missing_odo`.`begin_odo`, `er_i_tg_missing_odo`.`end_odo`, `er_i_tg_missing_odo`.`diff_odo`, `er_i_tg_missing_odo`.`begin_t`, `er_i_tg_missing_odo`.`end_t`, `er_i_tg_missing_odo`.`submitted`, `er_i_tg_missing_odo`.`odo_flags`, `er_i_tg_missing_odo`.`created` FROM `er_i_tg_missing_odo`";

	public static List<ErITgMissingOdo> SelectList(ISql sql, string? where = null, bool addResultToCache = false) {
		string query = SelectFieldList;
		// where is inserted as raw SQL after WHERE. If it is null or empty, every row is returned.
		if(!string.IsNullOrEmpty(where)) {
			query += $" WHERE {where}";
		}
		return SelectList_Int(sql, query, addResultToCache);
	}
	
	public static List<ErITgMissingOdo> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false) {
		// join is placed directly after JOIN, so the caller supplies both the table and its ON
		// clause. Only this table's columns are selected, so PopRec's ordinals still fit.
		string query = $"SELECT `er_i_tg_missing_odo`.`rec_id`, `er_i_tg_missing_odo`.`p_start`, `er_i_tg_missing_odo`.`comp_code`, `er_i_tg_missing_odo`.`veh_code`, `er_i_tg_missing_odo`.`veh_rtid`, `er_i_tg_missing_odo`.`veh_site`, `er_i_tg_missing_odo`.`begin_odo`, `er_i_tg_missing_odo`.`end_odo`, `er_i_tg_missing_odo`.`diff_odo`, `er_i_tg_missing_odo`.`begin_t`, `er_i_tg_missing_odo`.`end_t`, `er_i_tg_missing_odo`.`submitted`, `er_i_tg_missing_odo`.`odo_flags`, `er_i_tg_missing_odo`.`created` FROM `er_i_tg_missing_odo` JOIN {join}";
		if(!string.IsNullOrEmpty(where)) {
			query += $" WHERE {where}";
		}
		return SelectList_Int(sql, query, addResultToCache);
	}

	private static List<ErITgMissingOdo> SelectList_Int(ISql sql, string query, bool addResultToCache) {
		List<ErITgMissingOdo> rval = new();
		using(var r = sql.Exec(query)) {
			while(r.Read()) {
				rval.Add(PopRec(r));
			}
		}

		// Caching happens after the reader is disposed. Each row replaces any earlier entry under
		// its key and restarts that entry's age.
		if(addResultToCache) {
			foreach(var rec in rval) {
				var cacheKey = $"PK_{rec.RecId}";
				_cache.Set(cacheKey, rec);
			}
		}

		return rval;
	}

	/// <summary>
	/// Columns 4, 5 and 8 are read with GetInt32N because they map to nullable properties.
	/// </summary>
	private static ErITgMissingOdo PopRec(IRtMySqlDataReader r) {
		return new ErITgMissingOdo(
			recId: r.GetInt32(0)
			, pStart: r.GetDateTime(1)
			, compCode: r.GetString(2)
			, vehCode: r.GetString(3)
			, vehRtid: r.GetInt32N(4)
			, vehSite: r.GetInt32N(5)
			, beginOdo: r.GetInt32(6)
			, endOdo: r.GetInt32(7)
			, diffOdo: r.GetInt32N(8)
			, beginT: r.GetDateTime(9)
			, endT: r.GetDateTime(10)
			, submitted: r.GetBoolean(11)
			, odoFlags: r.GetUInt32(12)
			, created: r.GetDateTime(13)
		);
	}
	
	
	[System.Diagnostics.DebuggerStepThrough]
	public static void BulkInsert(ISql sql, IEnumerable<ErITgMissingOdo> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert) {
		// Null or empty input returns before anything is sent to sql.
		if(items == null || items.Count() == 0) return;

		var sb = new StringBuilder();
		foreach(var rec in items) {
			// The first row of each batch starts with the INSERT header, and later rows are
			// appended comma-separated, so one statement inserts many rows.
			if(sb.Length == 0) {
				sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
			} else {
				sb.Append(", ");
			}
			
			sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

			// The threshold is 1023 × 1024 characters. It is checked after a row is appended, so a
			// batch can go past it by one row. Clearing the builder makes the next row start a new
			// statement with a fresh header.
			if(sb.Length > 1047552) {
				sql.ExecNon(sb);
				sb.Length = 0;
			}
		}

		// Sends the rows left over from the final, partly filled batch.
		if(sb.Length > 0) {
			sql.ExecNon(sb);
		}
	}

	/// <summary>
	/// Table-qualified column names, for use in the where and join strings passed to the select
	/// methods.
	/// </summary>
	public static class SqlFieldNames {
		public static string RecId { get { return "`er_i_tg_missing_odo`.`rec_id`"; } }
		public static string PStart { get { return "`er_i_tg_missing_odo`.`p_start`"; } }
		public static string CompCode { get { return "`er_i_tg_missing_odo`.`comp_code`"; } }
		public static string VehCode { get { return "`er_i_tg_missing_odo`.`veh_code`"; } }
		public static string VehRtid { get { return "`er_i_tg_missing_odo`.`veh_rtid`"; } }
		public static string VehSite { get { return "`er_i_tg_missing_odo`.`veh_site`"; } }
		public static string BeginOdo { get { return "`er_i_tg_missing_odo`.`begin_odo`"; } }
		public static string EndOdo { get { return "`er_i_tg_missing_odo`.`end_odo`"; } }
		public static string DiffOdo { get { return "`er_i_tg_missing_odo`.`diff_odo`"; } }
		public static string BeginT { get { return "`er_i_tg_missing_odo`.`begin_t`"; } }
		public static string EndT { get { return "`er_i_tg_missing_odo`.`end_t`"; } }
		public static string Submitted { get { return "`er_i_tg_missing_odo`.`submitted`"; } }
		public static string OdoFlags { get { return "`er_i_tg_missing_odo`.`odo_flags`"; } }
		public static string Created { get { return "`er_i_tg_missing_odo`.`created`"; } }
	}
	
	public static string SqlTableName { get { return "`er_i_tg_missing_odo`"; } }
	/// <summary>
	/// A single static cache shared by every instance and thread.
	/// </summary>
	private static readonly Cache _cache = new Cache();
	
	private class Cache : IAutoCache {
		public Cache() {
			// AutoCache decides the expiry age at registration.
			MaxCacheAge = AutoCache.RegisterCache(this);
		}

		public IEnumerable<ICacheRec> Items {
			get {
				// Returns a snapshot copied under the lock, so callers can enumerate it without
				// holding the lock.
				lock(_items) {
					var rval = new List<ICacheRec>(_items.Count);

					foreach(var item in _items.Values) {
						rval.Add(item);
					}

					return rval;
				}
			}
		}

		public TimeSpan MaxCacheAge { get; set; }
		
		public string CacheTableName {
			get { return "er_i_tg_missing_odo"; }
		}
		
		public void Flush() {
			lock(_items) {
				_items.Clear();
			}
		}
		
		public int Count() {
			return _items.Count();
		}
		
		/// <summary>
		/// An entry younger than MaxCacheAge is a hit. An expired entry is set to null rather than
		/// removed, so later lookups stop at the null check.
		/// </summary>
		public ErITgMissingOdo? Get(string cacheKey) {
			lock(_items) {
				if(!_items.ContainsKey(cacheKey)) return null;
				var cacheRec = _items[cacheKey];
				if(cacheRec == null) return null;

				if(cacheRec.Age < MaxCacheAge) {
					return cacheRec.Item;	//HIT!
				}

				_items[cacheKey] = null;
				return null;
			}
		}
		
		/// <summary>
		/// Adding an existing key replaces its entry with a new timestamp, which restarts its age.
		/// </summary>
		public void Set(string cacheKey, ErITgMissingOdo rec) {
			var cacheRec = new CacheRec(cacheKey, rec);
			
			lock(_items) {
				if(!_items.ContainsKey(cacheKey)) {
					_items.Add(cacheKey, cacheRec);
				} else {
					_items[cacheKey] = cacheRec;
				}
			}
		}
		
		public override string ToString() {
			return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
		}
		
		/// <summary>
		/// Values are nullable because Get marks expired entries null instead of removing them.
		/// </summary>
		private readonly Dictionary<string, CacheRec?> _items = new();
	}
	
	private class CacheRec : ICacheRec {
		public string CacheKey { get; private set; }
		public ErITgMissingOdo Item { get; private set; }
		public object ItemAsObject { get { return Item; } }
		public DateTime Created { get; private set; }
		/// <summary>
		/// Age is measured in UTC from when the entry was built in Set.
		/// </summary>
		public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
		
		public CacheRec(string cacheKey, ErITgMissingOdo rec) {
			CacheKey = cacheKey;
			Item = rec;
			Created = DateTime.UtcNow;
		}
		
		public override string ToString() {
			return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
		}
	}
}
