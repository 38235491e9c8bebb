/*
 * Maps one row of the tg_vu_remote_upload_part_version_upload_log table to an object and gives it
 * insert, update and select helpers that build MySQL text and run it through an ISql connection.
 * Rows read by the select methods all pass through PopRec, which fills the object by column
 * position, so the column order in every SELECT must match PopRec. A per-type static Cache keeps
 * records read by id or by tg_card_img_id, and each entry expires after MaxCacheAge. BulkInsert
 * batches many rows into multi-row INSERT statements and splits them by size.
 */
namespace VelvoVex.Core.DAO.Objects;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

[SqlName("tg_vu_remote_upload_part_version_upload_log", false, true, false, false, false)]
public class TgVuRemoteUploadPartVersionUploadLog : IDbCrud
{
	#region Private members/Constructors
	
	/// <summary>
	/// Column order here fixes the ordinals that PopRec reads (id is 0, remote_download is 10), so
	/// a column added or moved here must also change PopRec and the two Select queries that repeat
	/// this list.
	/// </summary>
	private const string SelectFieldList = "SELECT `tg_vu_remote_upload_part_version_upload_log`.`id`, `tg_vu_remote_upload_part_version_upload_log`.`tg_card_img_id`, `tg_vu_remote_upload_part_version_upload_log`.`t`, `tg_vu_remote_upload_part_version_upload_log`.`generation`, `tg_vu_remote_upload_part_version_upload_log`.`comp_code`, `tg_vu_remote_upload_part_version_upload_log`.`veh_code`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_part_no`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_software_version`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_code`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_name`, `tg_vu_remote_upload_part_version_upload_log`.`remote_download` FROM `tg_vu_remote_upload_part_version_upload_log`";

	/// <summary>
	/// Shared by every instance and thread, which is why the Cache methods lock its dictionary.
	/// </summary>
	private static readonly Cache _cache = new();
	
	#endregion
	
	#region Props
	
	[SqlName("id", true, true, false, false, true)]
	public int Id { get; private set; }
	
	[SqlName("tg_card_img_id", false, true, false, false, false)]
	public long TgCardImgId { get; set; }
	
	[SqlName("t", false, true, false, false, false)]
	public DateTime T { get; set; }
	
	[SqlName("generation", false, true, false, false, false)]
	public sbyte Generation { get; set; }
	
	[SqlName("comp_code", false, true, false, false, false)]
	public string CompCode { get; set; }
	
	[SqlName("veh_code", false, true, false, false, false)]
	public string VehCode { get; set; }
	
	[SqlName("tacho_part_no", false, true, false, false, false)]
	public string TachoPartNo { get; set; }
	
	[SqlName("tacho_software_version", false, true, false, false, false)]
	public string TachoSoftwareVersion { get; set; }
	
	[SqlName("tacho_manu_code", false, true, false, false, false)]
	public byte? TachoManuCode { get; set; }
	
	[SqlName("tacho_manu_name", false, true, false, false, false)]
	public string TachoManuName { get; set; }
	
	[SqlName("remote_download", false, true, false, false, false)]
	public bool RemoteDownload { get; set; }
	
	#endregion

	#region ToString

	[DebuggerStepThrough]
	public string ToString_PrimaryKey()
	{
		// For Id 42 this gives "[PK Id='42' ]".
		return $"[PK Id='{Id}' ]";
	}

	[DebuggerStepThrough]
	public override string ToString()
	{
		return $"[TgVuRemoteUploadPartVersionUploadLog Id='{Id}' TgCardImgId='{TgCardImgId}' T='{T.MyDt()}' Generation='{Generation}' CompCode='{CompCode}' VehCode='{VehCode}' TachoPartNo='{TachoPartNo}' TachoSoftwareVersion='{TachoSoftwareVersion}' TachoManuCode='{TachoManuCode}' TachoManuName='{TachoManuName}' RemoteDownload='{RemoteDownload}' ]";
	}
	
	#endregion

	#region Constructors

	[DebuggerStepThrough]
	public TgVuRemoteUploadPartVersionUploadLog(long tgCardImgId, DateTime t, sbyte generation, string compCode, string vehCode, string tachoPartNo, string tachoSoftwareVersion, byte? tachoManuCode, string tachoManuName, bool remoteDownload)
	{
		TgCardImgId = tgCardImgId;
		T = t;
		Generation = generation;
		CompCode = compCode;
		VehCode = vehCode;
		TachoPartNo = tachoPartNo;
		TachoSoftwareVersion = tachoSoftwareVersion;
		TachoManuCode = tachoManuCode;
		TachoManuName = tachoManuName;
		RemoteDownload = remoteDownload;
	}

	[DebuggerStepThrough]
	private TgVuRemoteUploadPartVersionUploadLog(int id, long tgCardImgId, DateTime t, sbyte generation, string compCode, string vehCode, string tachoPartNo, string tachoSoftwareVersion, byte? tachoManuCode, string tachoManuName, bool remoteDownload)
	{
		Id = id;
		TgCardImgId = tgCardImgId;
		T = t;
		Generation = generation;
		CompCode = compCode;
		VehCode = vehCode;
		TachoPartNo = tachoPartNo;
		TachoSoftwareVersion = tachoSoftwareVersion;
		TachoManuCode = tachoManuCode;
		TachoManuName = tachoManuName;
		RemoteDownload = remoteDownload;
	}

	#endregion

	#region DbCrud Methods

	[DebuggerStepThrough]
	public string Update(ISql sql)
	{
		string query = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(query);
		return query;
	}
		
	[DebuggerStepThrough]
	public string Insert(ISql sql)
	{
		return Insert(sql, SqlAtt.EInsertOption.Regular);
	}

	[DebuggerStepThrough]
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
	{
		string query = SqlAtt.GetInsertQuery(this, false, insertOption);
		sql.ExecNon(query);
		// LastInsertID is read after the statement has run and is narrowed to int to match Id, so
		// the record knows its new key once Insert returns.
		Id = (int) sql.LastInsertID;
		return query;
	}

	[DebuggerStepThrough]
	public static TgVuRemoteUploadPartVersionUploadLog? Select(ISql sql, int id, bool useCache = false)
	{
		if (useCache)
		{
			string cacheKey = $"PK_{id}";
			TgVuRemoteUploadPartVersionUploadLog? rec1 = _cache.Get(cacheKey);
			if (rec1 is not null) return rec1;
			// This inner call omits useCache, so it goes straight to the database and does not
			// recurse. If no row exists, the stored entry holds no item, and Get treats it as a
			// miss, so the next call queries again.
			rec1 = Select(sql, id);
			_cache.Set(cacheKey, rec1!);
			return rec1;
		}

		string query = @"SELECT `tg_vu_remote_upload_part_version_upload_log`.`id`, `tg_vu_remote_upload_part_version_upload_log`.`tg_card_img_id`, `tg_vu_remote_upload_part_version_upload_log`.`t`, `tg_vu_remote_upload_part_version_upload_log`.`generation`, `tg_vu_remote_upload_part_version_upload_log`.`comp_code`, `tg_vu_remote_upload_part_version_upload_log`.`veh_code`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_part_no`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_software_version`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_code`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_name`, `tg_vu_remote_upload_part_version_upload_log`.`remote_download` FROM `tg_vu_remote_upload_part_version_upload_log` WHERE `tg_vu_remote_upload_part_version_upload_log`.`id` = " + sql.Esc(id);
		using IRtMySqlDataReader r = sql.Exec(query);
		// Only the first row read is returned, and null means no row matched.
		return r.Read() ? PopRec(r) : null;
	}

	[DebuggerStepThrough]
	public static TgVuRemoteUploadPartVersionUploadLog? Select(ISql sql, long tgCardImgId, bool useCache = false)
	{
		if (useCache)
		{
			// The UK0_ prefix keeps these keys apart from the PK_ keys, so the same record can be
			// cached under both kinds of key.
			string cacheKey = $"UK0_{tgCardImgId}";
			TgVuRemoteUploadPartVersionUploadLog? rec1 = _cache.Get(cacheKey);
			if (rec1 is not null) return rec1;
			rec1 = Select(sql, tgCardImgId);
			_cache.Set(cacheKey, rec1!);
			return rec1;
		}

		string query = @"SELECT `tg_vu_remote_upload_part_version_upload_log`.`id`, `tg_vu_remote_upload_part_version_upload_log`.`tg_card_img_id`, `tg_vu_remote_upload_part_version_upload_log`.`t`, `tg_vu_remote_upload_part_version_upload_log`.`generation`, `tg_vu_remote_upload_part_version_upload_log`.`comp_code`, `tg_vu_remote_upload_part_version_upload_log`.`veh_code`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_part_no`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_software_version`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_code`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_name`, `tg_vu_remote_upload_part_version_upload_log`.`remote_download` FROM `tg_vu_remote_upload_part_version_upload_log` WHERE `tg_vu_remote_upload_part_version_upload_log`.`tg_card_img_id` = " + sql.Esc(tgCardImgId);
		using IRtMySqlDataReader r = sql.Exec(query);
		return r.Read() ? PopRec(r) : null;
	}

	[DebuggerStepThrough]
	public static List<TgVuRemoteUploadPartVersionUploadLog> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
	{
		string query = SelectFieldList;
		// The where text is appended as given, so the caller must supply complete SQL; the
		// SqlFieldNames strings help to write it.
		if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
		return SelectList_Int(sql, query, addResultToCache);
	}

	[DebuggerStepThrough]
	public static List<TgVuRemoteUploadPartVersionUploadLog> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
	{
		// The join text follows JOIN directly, so it must hold the table and its ON clause. Only
		// this table's columns are selected, so PopRec still reads the right positions.
		string query = @"SELECT `tg_vu_remote_upload_part_version_upload_log`.`id`, `tg_vu_remote_upload_part_version_upload_log`.`tg_card_img_id`, `tg_vu_remote_upload_part_version_upload_log`.`t`, `tg_vu_remote_upload_part_version_upload_log`.`generation`, `tg_vu_remote_upload_part_version_upload_log`.`comp_code`, `tg_vu_remote_upload_part_version_upload_log`.`veh_code`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_part_no`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_software_version`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_code`, `tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_name`, `tg_vu_remote_upload_part_version_upload_log`.`remote_download` FROM `tg_vu_remote_upload_part_version_upload_log` JOIN " + join;
		if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
		return SelectList_Int(sql, query, addResultToCache);
	}

	private static List<TgVuRemoteUploadPartVersionUploadLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
	{
		List<TgVuRemoteUploadPartVersionUploadLog> items = new();
		using (IRtMySqlDataReader r = sql.Exec(query))
			while (r.Read())
				items.Add(PopRec(r));

		// Only PK_ keys are filled here, so a later Select by tg_card_img_id with useCache still
		// misses until it is read once by that key.
		if (addResultToCache)
		{
			foreach (TgVuRemoteUploadPartVersionUploadLog item in items)
			{
				string cacheKey = $"PK_{item.Id}";
				_cache.Set(cacheKey, item);
			}
		}

		return items;
	}
	
	private static TgVuRemoteUploadPartVersionUploadLog PopRec(IRtMySqlDataReader r)
	{
		// Ordinals follow SelectFieldList. Columns 6 to 9 are read with the N readers because
		// tacho part number, software version, manufacturer code and manufacturer name may be
		// NULL, while comp_code and veh_code are read as required strings.
		return new TgVuRemoteUploadPartVersionUploadLog(
			r.GetInt32(0),
			r.GetInt64(1),
			r.GetDateTime(2),
			r.GetSByte(3),
			r.GetString(4),
			r.GetString(5),
			r.GetStringN(6),
			r.GetStringN(7),
			r.GetByteN(8),
			r.GetStringN(9),
			r.GetBoolean(10)
		);
	}

	[DebuggerStepThrough]
	public static void BulkInsert(ISql sql, IEnumerable<TgVuRemoteUploadPartVersionUploadLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Regular)
	{
		if (items is null) return;
		// Count() walks the sequence once before the loop walks it again, so a sequence that can
		// only be enumerated once would be empty in the loop.
		if (items.Count() == 0) return;

		StringBuilder sb = new();
		foreach (TgVuRemoteUploadPartVersionUploadLog item in items)
		{
			// An empty builder marks the start of a new statement. Each batch therefore opens with
			// the INSERT header, and each later row in the same batch is joined by a comma.
			if (sb.Length == 0)
				sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
			else
				sb.Append(", ");

			sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
			// When the text grows past the packet limit less 1024, the batch is run and the
			// builder is cleared. For example, if the third row crosses the limit, rows one to
			// three go out together and row four starts a new statement with its own header.
			if (sb.Length> SqlAtt.maxPacketSize-1024) //1 MB - 1K
			{
				sql.ExecNon(sb);
				sb.Length = 0;
			}
		}

		// Sends the rows that did not fill a whole batch.
		if (sb.Length > 0)
			sql.ExecNon(sb);
		
	}

	/// <summary>
	/// Quoted with backticks so it can be placed straight into SQL text.
	/// </summary>
	public static string SqlTableName => "`tg_vu_remote_upload_part_version_upload_log`";
	
	#endregion
	
	#region Cache definition

	/// <summary>
	/// Maps a key such as PK_5 or UK0_900 to a timestamped entry, and every read or write of the
	/// dictionary is made under a lock on it.
	/// </summary>
	private class Cache : IAutoCache
	{
		private readonly Dictionary<string, CacheRec> _items = new();

		public Cache()
		{
			// The cache registers itself with AutoCache when it is built and takes its entry
			// lifetime from the value returned.
			MaxCacheAge = AutoCache.RegisterCache(this);
		}

		public IEnumerable<ICacheRec> Items
		{
			get
			{
				lock (_items)
				{
					// Copies the entries while holding the lock, so callers can walk the list
					// while other threads change the cache.
					List<ICacheRec> items = new (_items.Count);
					items.AddRange(_items.Values);
					return items;
				}
			}
		}
		
		public TimeSpan MaxCacheAge { get; set; }
		public string CacheTableName => "tg_vu_remote_upload_part_version_upload_log";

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

		public TgVuRemoteUploadPartVersionUploadLog? Get(string cacheKey)
		{
			lock (_items)
			{
				// A missing key, an entry that was emptied after expiry, and an entry stored
				// without an item all return null, so callers treat each case as a miss.
				if (!_items.ContainsKey(cacheKey))
					return null;

				CacheRec? cachedRec = _items[cacheKey];
				if (cachedRec is null)
					return null;

				// With a MaxCacheAge of 5 minutes, an entry created 3 minutes ago is returned, and
				// one created 6 minutes ago is emptied here.
				if (cachedRec.Age < MaxCacheAge)
					return cachedRec.Item;

				// The key is kept with a null value rather than removed, so the dictionary does
				// not shrink through expiry; only Flush clears it.
				_items[cacheKey] = null!;
				return null;
			}
		}

		public void Set(string cacheKey, TgVuRemoteUploadPartVersionUploadLog rec)
		{
			// The timestamp is taken before the lock, and a new Set replaces any earlier entry,
			// which restarts its age.
			CacheRec cacheRec = new (cacheKey, rec);
			lock (_items)
			{
				if (!_items.ContainsKey(cacheKey))
					_items.Add(cacheKey, cacheRec);
				else
					_items[cacheKey] = cacheRec;
			}
		}

		public override string ToString()
		{
			return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
		}
	}
	
	private class CacheRec : ICacheRec
	{
		public string CacheKey { get; private set; }
		public TgVuRemoteUploadPartVersionUploadLog? Item { get; private set; }
		/// <summary>
		/// Exposes the item untyped, so code that handles caches of every table through ICacheRec
		/// can read it.
		/// </summary>
		public object? ItemAsObject => Item;
		public DateTime Created { get; private set; }
		/// <summary>
		/// Created and the current time are both in UTC, so the age does not shift with local clock
		/// changes.
		/// </summary>
		public TimeSpan Age => DateTime.UtcNow - Created;

		public CacheRec(string cacheKey, TgVuRemoteUploadPartVersionUploadLog rec)
		{
			CacheKey = cacheKey;
			Item = rec;
			Created = DateTime.UtcNow;
		}

		public override string ToString()
		{
			return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
		}
	}
	#endregion
	
	#region Sql Fields
	/// <summary>
	/// Column names qualified with the table, for use in where and join text passed to SelectList
	/// and SelectList_WithJoin, so they stay unambiguous when joined tables share column names.
	/// </summary>
	public static class SqlFieldNames
	{
		public static string Id => "`tg_vu_remote_upload_part_version_upload_log`.`id`";
		public static string TgCardImgId => "`tg_vu_remote_upload_part_version_upload_log`.`tg_card_img_id`";
		public static string T => "`tg_vu_remote_upload_part_version_upload_log`.`t`";
		public static string Generation => "`tg_vu_remote_upload_part_version_upload_log`.`generation`";
		public static string CompCode => "`tg_vu_remote_upload_part_version_upload_log`.`comp_code`";
		public static string VehCode => "`tg_vu_remote_upload_part_version_upload_log`.`veh_code`";
		public static string TachoPartNo => "`tg_vu_remote_upload_part_version_upload_log`.`tacho_part_no`";
		public static string TachoSoftwareVersion => "`tg_vu_remote_upload_part_version_upload_log`.`tacho_software_version`";
		public static string TachoManuCode => "`tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_code`";
		public static string TachoManuName => "`tg_vu_remote_upload_part_version_upload_log`.`tacho_manu_name`";
		public static string RemoteDownload => "`tg_vu_remote_upload_part_version_upload_log`.`remote_download`";
	}
	#endregion
}
