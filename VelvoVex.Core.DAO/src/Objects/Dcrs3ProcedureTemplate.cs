/*
 * Maps rows of the dcrs3_procedure_template table to objects and back. Reads build SQL from a
 * fixed column list plus escaped key values or caller-written WHERE/JOIN text, run it through
 * ISql, and turn each row into an object by column position in PopRec. Writes take their SQL from
 * SqlAtt helpers driven by the SqlName attributes. A static per-type cache, keyed by primary key
 * or by profile id plus descript, can sit in front of the single-row selects; entries expire after
 * an age obtained from AutoCache, and list selects can fill it by primary key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs3_procedure_template")]
	public class Dcrs3ProcedureTemplate : IDbCrud
	{
		/// <summary>
		/// The column order here must match the ordinal reads in PopRec and the copied list in
		/// SelectList_WithJoin.
		/// </summary>
		private const string SelectFieldList = "SELECT `dcrs3_procedure_template`.`id`, `dcrs3_procedure_template`.`profile_id`, `dcrs3_procedure_template`.`descript`, `dcrs3_procedure_template`.`comment`, `dcrs3_procedure_template`.`proc_type`, `dcrs3_procedure_template`.`train_intent`, `dcrs3_procedure_template`.`train_schedule`, `dcrs3_procedure_template`.`incident_ref_req`, `dcrs3_procedure_template`.`created`, `dcrs3_procedure_template`.`updated` FROM `dcrs3_procedure_template`";
		/// <summary>
		/// Static, so one cache is shared by every caller of this type in the process.
		/// </summary>
		private static readonly Cache _cache = new Cache();
		
		/// <summary>
		/// String form of ProcType as stored in the column; the private constructor assigns through
		/// this setter so the database text is parsed into the enum.
		/// </summary>
		[SqlName("proc_type")]
		public string _procType
		{
			get { return ProcType.GetEnumDescription(); }
			set { ProcType = (EDcrs3ProcType) EnumExtension.Parse(typeof(EDcrs3ProcType), value); }
		}
		
		public EDcrs3ProcType ProcType { get; set; }
		
		/// <summary>
		/// For records not yet stored: Id stays 0 and Created/Updated keep their default until
		/// Insert or a read fills them.
		/// </summary>
		public Dcrs3ProcedureTemplate(int profileId, string descript, string comment, EDcrs3ProcType procType, int? trainIntent, int? trainSchedule, bool incidentRefReq)
		{
			ProfileId = profileId;
			Descript = descript;
			Comment = comment;
			ProcType = procType;
			TrainIntent = trainIntent;
			TrainSchedule = trainSchedule;
			IncidentRefReq = incidentRefReq;
		}
		
		/// <summary>
		/// The setter is private; Id is set only when a row is loaded or after Insert.
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }
		
		[SqlName("profile_id")]
		public int ProfileId { get; set; }
		
		[SqlName("descript")]
		public string Descript { get; set; }
		
		[SqlName("comment")]
		public string Comment { get; set; }
		
		[SqlName("train_intent")]
		public int? TrainIntent { get; set; }
		
		[SqlName("train_schedule")]
		public int? TrainSchedule { get; set; }
		
		[SqlName("incident_ref_req")]
		public bool IncidentRefReq { get; set; }
		
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; set; }
		
		[SqlName("updated", false, true, false, true)]
		public DateTime Updated { get; set; }
		
		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{Id}' ]";
		}

		public override string ToString()
		{
			return $"[Dcrs3ProcedureTemplate Id='{Id}' ProfileId='{ProfileId}' Descript='{Descript}' Comment='{Comment}' ProcType='{ProcType}' TrainIntent='{TrainIntent}' TrainSchedule='{TrainSchedule}' IncidentRefReq='{IncidentRefReq}' ]";
		}

		/// <summary>
		/// Used only by PopRec; parameters follow the column order of SelectFieldList.
		/// </summary>
		private Dcrs3ProcedureTemplate(int id, int profileId, string descript, string comment, string procType, int? trainIntent, int? trainSchedule, bool incidentRefReq, DateTime created, DateTime updated)
		{
			Id = id;
			ProfileId = profileId;
			Descript = descript;
			Comment = comment;
			_procType = procType;
			TrainIntent = trainIntent;
			TrainSchedule = trainSchedule;
			IncidentRefReq = incidentRefReq;
			Created = created;
			Updated = updated;
		}

		/// <summary>
		/// Builds the statement from current property values, runs it, and returns the SQL text to
		/// the caller.
		/// </summary>
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);

			return query;
		}

		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Standard);
		}

		/// <summary>
		/// LastInsertID must be read straight after ExecNon on the same ISql, so the new key is
		/// copied into Id before returning.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			var query = SqlAtt.GetInsertQuery(this, insertOption: insertOption);
			sql.ExecNon(query);

			Id = (int)sql.LastInsertID;
			
			return query;
		}

		/// <summary>
		/// With useCache, a miss, an expired entry or a stored null leads to a database read with
		/// useCache false (so the recursion stops), and that result is stored even when it is null.
		/// </summary>
		public static Dcrs3ProcedureTemplate Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				var key = $"PK_{id}";
				var fromCache = _cache.Get(key);

				if (fromCache is null)
				{
					fromCache = Select(sql, id, false);
					_cache.Set(key, fromCache);
				}

				return fromCache;
			}

			// Only the first matching row is read; no row gives null.
			var query = SelectFieldList + " WHERE `dcrs3_procedure_template`.`id` = " + sql.Esc(id);
			
			using (var r = sql.Exec(query))
			{
				if (r.Read())
				{
					return PopRec(r);
				}
			}
			return null;
		}

		public static Dcrs3ProcedureTemplate Select(ISql sql, int profileId, string descript, bool useCache = false)
		{
			if (useCache)
			{
				// Both lookup kinds share one dictionary, so the prefix keeps them apart, e.g.
				// profile 7 and descript "A" give "UK0_7_A" while id 7 gives "PK_7".
				var key = $"UK0_{profileId}_{descript}";
				var fromCache = _cache.Get(key);

				if (fromCache is null)
				{
					fromCache = Select(sql, profileId, descript, false);
					_cache.Set(key, fromCache);
				}

				return fromCache;
			}

			var query = SelectFieldList + " WHERE `dcrs3_procedure_template`.`profile_id` = " + sql.Esc(profileId) + " AND `dcrs3_procedure_template`.`descript` = " + sql.Esc(descript);
			
			using (var r = sql.Exec(query))
			{
				if (r.Read())
				{
					return PopRec(r);
				}
			}
			return null;
		}

		/// <summary>
		/// where is appended as-is after WHERE, so any values in it must already be escaped; null
		/// or empty returns every row.
		/// </summary>
		public static List<Dcrs3ProcedureTemplate> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			var q = SelectFieldList;
			if (!string.IsNullOrEmpty(where))
			{
				q = q + " WHERE " + where;
			}
			return SelectList_Int(sql, q, addResultToCache);
		}

		public static List<Dcrs3ProcedureTemplate> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// join is placed as-is after JOIN and must carry its own ON clause; this column list
			// has to stay in step with SelectFieldList.
			string q = "SELECT `dcrs3_procedure_template`.`id`, `dcrs3_procedure_template`.`profile_id`, `dcrs3_procedure_template`.`descript`, `dcrs3_procedure_template`.`comment`, `dcrs3_procedure_template`.`proc_type`, `dcrs3_procedure_template`.`train_intent`, `dcrs3_procedure_template`.`train_schedule`, `dcrs3_procedure_template`.`incident_ref_req`, `dcrs3_procedure_template`.`created`, `dcrs3_procedure_template`.`updated` FROM `dcrs3_procedure_template` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
				q = q + " WHERE " + where;

			return SelectList_Int(sql, q, addResultToCache);
		}

		private static List<Dcrs3ProcedureTemplate> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var list = new List<Dcrs3ProcedureTemplate>();

			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					var rec = PopRec(r);
					list.Add(rec);
				}
			}

			// Runs after the reader is disposed and seeds only "PK_" keys, never the
			// profile/descript keys.
			if (addResultToCache)
			{
				foreach (var rec in list)
				{
					var key = $"PK_{rec.Id}";
					_cache.Set(key, rec);
				}
			}

			return list;
		}

		/// <summary>
		/// The two nullable integer columns use GetInt32N; every other column uses a plain typed
		/// reader.
		/// </summary>
		private static Dcrs3ProcedureTemplate PopRec(IRtMySqlDataReader r)
		{
			return new Dcrs3ProcedureTemplate(r.GetInt32(0), r.GetInt32(1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetInt32N(5), r.GetInt32N(6), r.GetBoolean(7), r.GetDateTime(8), r.GetDateTime(9));
		}

		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProcedureTemplate> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Standard)
		{
			// A null or empty sequence sends nothing; Count() walks the sequence once before the
			// loop.
			if (items is null || items.Count() == 0)
				return; // empty

			var sb = new StringBuilder();

			foreach (var item in items)
			{
				// An empty buffer marks the start of a new statement, so the header is written
				// again after every flush.
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}

				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// The size check runs after a row is appended, so a sent statement can be somewhat
				// longer than this character count.
				if (sb.Length > 1047552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			// Sends the final partial batch, if any rows remain.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}

		public static string SqlTableName => "`dcrs3_procedure_template`";

		/// <summary>
		/// The constructor registers the cache with AutoCache, whose return value becomes the
		/// expiry age.
		/// </summary>
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}

			/// <summary>
			/// Returns a copy taken under the lock; slots nulled on expiry appear as null entries.
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						var list = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values)
						{
							list.Add(item);
						}
						return list;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName => "dcrs3_procedure_template";

			public void Flush()
			{
				lock (_items)
				{
					_items.Clear();
				}
			}

			/// <summary>
			/// Reads without the lock and counts expired slots that now hold null.
			/// </summary>
			public int Count()
			{
				return _items.Count();
			}

			public Dcrs3ProcedureTemplate Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						return null;

					var item = _items[cacheKey];

					if (item is null)
						return null;

					// An entry older than MaxCacheAge has its slot set to null rather than
					// removed; a later Set overwrites it.
					if (item.Age < this.MaxCacheAge)
						return item.Item;

					_items[cacheKey] = null;
					return null; // old cache
				}
			}

			public void Set(string cacheKey, Dcrs3ProcedureTemplate rec)
			{
				// The record is stamped with the current UTC time before the lock is taken.
				var item = new CacheRec(cacheKey, rec);

				lock (_items)
				{
					// Both branches store the record, so Set adds or replaces under the same key.
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, item);
					}
					else
					{
						_items[cacheKey] = item;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{this.CacheTableName}' items='{_items.Count}']";
			}
		}

		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public Dcrs3ProcedureTemplate Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			/// <summary>
			/// Both times are UTC, so Age is not shifted by local time changes.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - this.Created; } }

			public CacheRec(string cacheKey, Dcrs3ProcedureTemplate rec)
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

		/// <summary>
		/// Table-qualified, quoted column names for composing the where and join text given to
		/// SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id => "`dcrs3_procedure_template`.`id`";
			public static string ProfileId => "`dcrs3_procedure_template`.`profile_id`";
			public static string Descript => "`dcrs3_procedure_template`.`descript`";
			public static string Comment => "`dcrs3_procedure_template`.`comment`";
			public static string ProcType => "`dcrs3_procedure_template`.`proc_type`";
			public static string TrainIntent => "`dcrs3_procedure_template`.`train_intent`";
			public static string TrainSchedule => "`dcrs3_procedure_template`.`train_schedule`";
			public static string IncidentRefReq => "`dcrs3_procedure_template`.`incident_ref_req`";
			public static string Created => "`dcrs3_procedure_template`.`created`";
			public static string Updated => "`dcrs3_procedure_template`.`updated`";
		}
	}
}
