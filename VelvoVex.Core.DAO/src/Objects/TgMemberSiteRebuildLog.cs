/*
 * Maps rows of tg_member_site_rebuild_log to objects, with insert, update, select and bulk-insert
 * routines built on SqlAtt and ISql, plus a per-class cache of rows keyed by primary key. The
 * parse stage lives in memory as the EParseStage enum and goes to the database as its Description
 * text through the _parseStage property. Every read goes through PopRec, which takes columns by
 * position from the shared select list, so the column order in the query strings and in PopRec
 * must stay the same. The cache is filled only when a caller asks for it, and entries expire after
 * the age AutoCache returns on registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MySqlConnector;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects {
	[SqlNameAttribute("tg_member_site_rebuild_log", false, true, false, false, false)]
	public class TgMemberSiteRebuildLog : IDbCrud {
		/// <summary>
		/// Backtick-quoted column names with the table name in front, for building the WHERE or
		/// JOIN text that callers pass to SelectList or SelectList_WithJoin, where a joined table
		/// may have columns with the same name.
		/// </summary>
		public static class SqlFieldNames {
			public static string Id { get { return "`tg_member_site_rebuild_log`.`id`"; } }
			public static string MemCode { get { return "`tg_member_site_rebuild_log`.`mem_code`"; } }
			public static string T { get { return "`tg_member_site_rebuild_log`.`t`"; } }
			public static string ParseStage { get { return "`tg_member_site_rebuild_log`.`parse_stage`"; } }
			public static string TParseSec { get { return "`tg_member_site_rebuild_log`.`t_parse_sec`"; } }
			public static string TrimStartCount { get { return "`tg_member_site_rebuild_log`.`trim_start_count`"; } }
			public static string AddTailCount { get { return "`tg_member_site_rebuild_log`.`add_tail_count`"; } }
			public static string FixOodCount { get { return "`tg_member_site_rebuild_log`.`fix_ood_count`"; } }
			public static string AddMissingCount { get { return "`tg_member_site_rebuild_log`.`add_missing_count`"; } }
			public static string ParseError { get { return "`tg_member_site_rebuild_log`.`parse_error`"; } }
		}

		/// <summary>
		/// The Description strings are the values stored in parse_stage, so inError is written as
		/// in_error, not as the member name.
		/// </summary>
		public enum EParseStage {
			[Description("started")]
			started,
			[Description("completed")]
			completed,
			[Description("in_error")]
			inError
		}


		[SqlNameAttribute("id", true, true, false, false, true)]
		public int Id { get; private set; }

		[SqlNameAttribute("mem_code", false, true, false, false, false)]
		public int MemCode { get; set; }

		/// <summary>
		/// The public constructor never sets T; it gets a value only when a row is loaded through
		/// the private constructor.
		/// </summary>
		[SqlNameAttribute("t", false, true, false, true, false)]
		public DateTime T { get; set; }

		// Public Properties
		[SqlNameAttribute("parse_stage", false, true, false, false, false)]
		public string _parseStage { get => this.ParseStage.GetEnumDescription(); set => this.ParseStage = (EParseStage)EnumExtension.Parse(typeof(EParseStage), value); }
		/// <summary>
		/// This is the value held in memory; _parseStage turns it into the column text with
		/// GetEnumDescription and parses text back with EnumExtension.Parse, so in_error read from
		/// the database becomes EParseStage.inError.
		/// </summary>
		public EParseStage ParseStage { get; set; }

		[SqlNameAttribute("t_parse_sec", false, true, false, false, false)]
		public decimal? TParseSec { get; set; }

		[SqlNameAttribute("trim_start_count", false, true, false, false, false)]
		public int? TrimStartCount { get; set; }

		[SqlNameAttribute("add_tail_count", false, true, false, false, false)]
		public int? AddTailCount { get; set; }

		[SqlNameAttribute("fix_ood_count", false, true, false, false, false)]
		public int? FixOodCount { get; set; }

		[SqlNameAttribute("add_missing_count", false, true, false, false, false)]
		public int? AddMissingCount { get; set; }

		[SqlNameAttribute("parse_error", false, true, false, false, false)]
		public string ParseError { get; set; }

		// *** ToString method ***
		public string ToString_PrimaryKey() {
			return string.Format("[PK Id='{0}' ]", Id);
		}

		public override string ToString() {
			// T is left out of this text.
			return string.Format("[TgMemberSiteRebuildLog Id='{0}' MemCode='{1}' ParseStage='{2}' TParseSec='{3}' TrimStartCount='{4}' AddTailCount='{5}' FixOodCount='{6}' AddMissingCount='{7}' ParseError='{8}' ]",
				Id, MemCode, ParseStage, TParseSec, TrimStartCount, AddTailCount, FixOodCount, AddMissingCount, ParseError
			);
		}

		// *** Constructors ***

		// Default Constructor
		public TgMemberSiteRebuildLog(
			int memCode,
			TgMemberSiteRebuildLog.EParseStage parseStage,
			decimal? tParseSec,
			int? trimStartCount,
			int? addTailCount,
			int? fixOodCount,
			int? addMissingCount,
			string parseError) {

			MemCode = memCode;
			ParseStage = parseStage;
			TParseSec = tParseSec;
			TrimStartCount = trimStartCount;
			AddTailCount = addTailCount;
			FixOodCount = fixOodCount;
			AddMissingCount = addMissingCount;
			ParseError = parseError;
		}

		// Constructor for loading items from the database.
		private TgMemberSiteRebuildLog(
			int id,
			int memCode,
			DateTime t,
			string parseStage,
			decimal? tParseSec,
			int? trimStartCount,
			int? addTailCount,
			int? fixOodCount,
			int? addMissingCount,
			string parseError) {

			Id = id;
			MemCode = memCode;
			T = t;
			// Assigning through _parseStage parses the stored text into ParseStage, which the
			// database-loading path needs because the reader supplies a string.
			_parseStage = parseStage;
			TParseSec = tParseSec;
			TrimStartCount = trimStartCount;
			AddTailCount = addTailCount;
			FixOodCount = fixOodCount;
			AddMissingCount = addMissingCount;
			ParseError = parseError;
		}

		// *** CRUD ***

		// Update database from this item.
		public string Update(ISql sql) {
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		// Insert this item into the database.
		public string Insert(ISql sql) {
			// Passes 0 as the insert option, the same default that BulkInsert uses.
			return Insert(sql, 0);
		}
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID is cast to int to fit Id, which is an int on this class.
			this.Id = (int)sql.LastInsertID;
			return query;
		}

		// *** Selection Routines ***

		// Select one item.
		private static readonly Cache _cache = new Cache();
		/// <summary>
		/// With useCache, the key is PK_{id}, so id 7 uses PK_7. On a miss it calls itself with
		/// useCache false and stores the result even when it is null. A stored null Item reads back
		/// the same as a miss, so a missing id is queried again on every call.
		/// </summary>
		public static TgMemberSiteRebuildLog Select(ISql sql, int id, bool useCache = false) {
			if (useCache) {
				var key = $"PK_{id}";
				var item = _cache.Get(key);
				if (item is not null) {
					return item;
				}

				// Not in cache, then read from database.
				item = TgMemberSiteRebuildLog.Select(sql, id, useCache: false);
				_cache.Set(key, item);
				return item;
			}

			var where = "`tg_member_site_rebuild_log`.`id` = " + sql.Esc(id);
			var query = "SELECT `tg_member_site_rebuild_log`.`id`, `tg_member_site_rebuild_log`.`mem_code`, `tg_member_site_rebuild_log`.`t`, `tg_member_site_rebuild_log`.`parse_stage`, `tg_member_site_rebuild_log`.`t_parse_sec`, `tg_member_site_rebuild_log`.`trim_start_count`, `tg_member_site_rebuild_log`.`add_tail_count`, `tg_member_site_rebuild_log`.`fix_ood_count`, `tg_member_site_rebuild_log`.`add_missing_count`, `tg_member_site_rebuild_log`.`parse_error` FROM `tg_member_site_rebuild_log` WHERE " + where;

			using (var r = sql.Exec(query)) {
				// Only the first row is read; an id with no row returns null.
				if (r.Read()) { return PopRec(r); }
				return null;
			}
		}

		// Select all items returned in a list.
		public static List<TgMemberSiteRebuildLog> SelectList(ISql sql, string where = null, bool addResultToCache = false) {

			// SelectFieldList has no WHERE clause, so a filter is appended only when where is
			// given.
			var query = TgMemberSiteRebuildLog.SelectFieldList;

			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		// Create a list of items from a select using a custom join condition.
		public static List<TgMemberSiteRebuildLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {

			// The join text goes straight after JOIN, so it must name the joined table and its ON
			// condition. The column list stays limited to this table, so PopRec's positions still
			// line up.
			var query = "SELECT `tg_member_site_rebuild_log`.`id`, `tg_member_site_rebuild_log`.`mem_code`, `tg_member_site_rebuild_log`.`t`, `tg_member_site_rebuild_log`.`parse_stage`, `tg_member_site_rebuild_log`.`t_parse_sec`, `tg_member_site_rebuild_log`.`trim_start_count`, `tg_member_site_rebuild_log`.`add_tail_count`, `tg_member_site_rebuild_log`.`fix_ood_count`, `tg_member_site_rebuild_log`.`add_missing_count`, `tg_member_site_rebuild_log`.`parse_error` FROM `tg_member_site_rebuild_log` JOIN " + join;

			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// Loop shared by both list selects. With addResultToCache, each row is stored under
		/// PK_{Id} and replaces any earlier entry, so Select with useCache can find it later.
		/// </summary>
		private static List<TgMemberSiteRebuildLog> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			var coll = new List<TgMemberSiteRebuildLog>();

			using (var r = sql.Exec(query)) {
				while (r.Read()) {
					coll.Add(PopRec(r));
				}
			}

			if (addResultToCache) {
				foreach (var item in coll) {
					var key = $"PK_{item.Id}";
					_cache.Set(key, item);
				}
			}

			return coll;
		}

		/// <summary>
		/// Reads columns by position, 0 to 9, in the order of every select list here; nullable
		/// columns use the N getters, and parse_stage comes in as text for the constructor to
		/// parse.
		/// </summary>
		private static TgMemberSiteRebuildLog PopRec(IRtMySqlDataReader r) {
			return new TgMemberSiteRebuildLog(
				r.GetInt32(0),
				r.GetInt32(1),
				r.GetDateTime(2),
				r.GetString(3),
				r.GetDecimalN(4),
				r.GetInt32N(5),
				r.GetInt32N(6),
				r.GetInt32N(7),
				r.GetInt32N(8),
				r.GetStringN(9)
			);
		}

		/// <summary>
		/// Batches rows the same way as the other bulk insert. A null or empty sequence returns
		/// early, and insertOption goes into each statement header, including the headers written
		/// after a flush.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<TgMemberSiteRebuildLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = 0) {
			if (items == null || items.Count() == 0) {
				return;
			}
			var sb = new System.Text.StringBuilder();
			foreach (var item in items) {
				if (sb.Length == 0) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Past 1047552 characters the statement is run and the buffer is cleared, so the
				// next item starts a new statement with a fresh header.
				if (sb.Length > 1047552) {
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			if (sb.Length > 0) {
				sql.ExecNon(sb);
			}
		}

		// *** Internal Cache class ***

		private class Cache : IAutoCache {
			/// <summary>
			/// Returns a copy made under the lock, so callers can enumerate it while other threads
			/// change the dictionary; keys that Get expired show up as null entries.
			/// </summary>
			public IEnumerable<ICacheRec> Items {
				get {
					lock (_items) {
						var result = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values) {
							result.Add(item);
						}
						return result;
					}
				}
			}
			public TimeSpan MaxCacheAge { get; set; }

			public Cache() {
				// Registering with AutoCache returns the age limit that Get checks against each
				// entry.
				MaxCacheAge = VelvoVex.Data.DataClients.MySqlConnector.AutoCache.RegisterCache(this);
			}


			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public void Flush() {
				lock (_items) {
					_items.Clear();
				}
			}

			/// <summary>
			/// Counts keys, including keys whose entry Get has set to null after expiry.
			/// </summary>
			public int Count() {
				return _items.Count();
			}

			public TgMemberSiteRebuildLog Get(string cacheKey) {
				lock (_items) {
					if (!_items.ContainsKey(cacheKey)) {
						return null;
					}
					var item = _items[cacheKey];
					if (item == null) {
						return null;
					}
					// An entry younger than MaxCacheAge is returned. An older one is replaced by
					// null rather than removed, so the key stays until the next Set overwrites it.
					// For example, with a five-minute limit, an entry created six minutes ago is
					// cleared and null is returned.
					if (item.Age < MaxCacheAge) {
						return item.Item;
					}
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, TgMemberSiteRebuildLog rec) {
				// The record is built outside the lock and stamped with the current UTC time, so
				// each Set restarts the age of that key.
				var item = new CacheRec(cacheKey, rec);
				lock (_items) {
					if (!_items.ContainsKey(cacheKey)) {
						// Does not exist in cache, then add it.
						_items.Add(cacheKey, item);
						return;
					}

					// Name already in cache, then replace it.
					_items[cacheKey] = item;
				}
			}

			public string CacheTableName { get => "tg_member_site_rebuild_log"; }

			public override string ToString() {
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}

		private class CacheRec : ICacheRec {
			public CacheRec(string cacheKey, TgMemberSiteRebuildLog rec) {
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public string CacheKey { get; private set; }

			public TgMemberSiteRebuildLog Item { get; private set; }
			public object ItemAsObject { get { return Item; } }

			public DateTime Created { get; private set; }

			/// <summary>
			/// Age is measured against DateTime.UtcNow to match Created, which is also stamped in
			/// UTC.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - this.Created; } }

			public override string ToString() {
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}
		public static string SqlTableName { get { return "`tg_member_site_rebuild_log`"; } }

		/// <summary>
		/// Uses the same column order as the queries in Select and SelectList_WithJoin, which
		/// PopRec depends on.
		/// </summary>
		private const string SelectFieldList = "SELECT `tg_member_site_rebuild_log`.`id`, `tg_member_site_rebuild_log`.`mem_code`, `tg_member_site_rebuild_log`.`t`, `tg_member_site_rebuild_log`.`parse_stage`, `tg_member_site_rebuild_log`.`t_parse_sec`, `tg_member_site_rebuild_log`.`trim_start_count`, `tg_member_site_rebuild_log`.`add_tail_count`, `tg_member_site_rebuild_log`.`fix_ood_count`, `tg_member_site_rebuild_log`.`add_missing_count`, `tg_member_site_rebuild_log`.`parse_error` FROM `tg_member_site_rebuild_log`";
	}
}
