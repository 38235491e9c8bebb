/*
 * Maps rows of tg_missing_odo to objects. SqlAtt builds insert and update statements from the
 * SqlName attributes, while hand-written SELECTs read rows back by column position through PopRec.
 * Reads by key can go through a private cache keyed "PK_" plus the key, which SelectList can also
 * fill; entries expire after the age that the AutoCache registration hands back. CompareTo orders
 * records by company, vehicle and time, and SqlFieldNames and SqlTableName give the quoted names
 * callers need to build where and join text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_missing_odo")]
	public class TgMissingOdo : IComparable<TgMissingOdo>, IDbCrud
	{
		/// <summary>
		/// The only way outside the class to set RecId, whose setter is private; otherwise Insert
		/// and PopRec set it.
		/// </summary>
		public void SetRecId(int recId)
		{
			this.RecId = recId;
		}

		/// <summary>
		/// Hashes a string built from the two times, the two odometer readings and the two member
		/// codes. CompCode, VehCode and RecId are not part of it, so records for different vehicles
		/// with the same span and readings hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			string fullHash = $"{this.BeginT}-{this.EndT}-{this.BeginOdo}-{this.EndOdo}-{this.PrevMemCode}-{this.NextMemCode}";
			return fullHash.GetHashCode();
		}

		/// <summary>
		/// Orders by CompCode, then VehCode, then BeginT, EndT and NextMemCode, returning at the
		/// first field that differs. Comparisons on int? are false when either side is null, so a
		/// null NextMemCode against any value falls through to 0. Example: same company and
		/// vehicle, BeginT 08:00 against 09:00 gives -1 without looking at EndT.
		/// </summary>
		public int CompareTo(TgMissingOdo other)
		{
			int compCode = this.CompCode.CompareTo(other.CompCode);
			if (compCode != 0)
			{
				return compCode;
			}

			int vehCode = this.VehCode.CompareTo(other.VehCode);
			if (vehCode != 0)
			{
				return vehCode;
			}

			if (this.BeginT > other.BeginT)
			{
				return 1;
			}
			if (this.BeginT < other.BeginT)
			{
				return -1;
			}

			if (this.EndT > other.EndT)
			{
				return 1;
			}
			if (this.EndT < other.EndT)
			{
				return -1;
			}

			if (this.NextMemCode > other.NextMemCode)
			{
				return 1;
			}
			if (this.NextMemCode < other.NextMemCode)
			{
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Assigned by the database. Insert reads it back, and the cache keys are built from it.
		/// </summary>
		[SqlName("rec_id", PrimaryKey: true, AutoIncrement: true)]
		public int RecId { get; private set;}

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("veh_code")]
		public string VehCode { get; set; }

		[SqlName("veh_rtid")]
		public int? VehRtid { get; set; }

		[SqlName("veh_site")]
		public int? VehSite { get; set; }

		[SqlName("admin_mem_code")]
		public int? AdminMemCode { get; set; }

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

		[SqlName("reason")]
		public int? Reason { get; set; }

		[SqlName("deleted")]
		public bool Deleted { get; set; }

		[SqlName("source_begin_rec_id")]
		public int SourceBeginRecId { get; set; }

		[SqlName("source_end_rec_id")]
		public int SourceEndRecId { get; set; }

		[SqlName("source_ws_queue_id")]
		public long SourceWsQueueId { get; set; }

		[SqlName("prev_mem_code")]
		public int? PrevMemCode { get; set; }

		[SqlName("next_mem_code")]
		public int? NextMemCode { get; set; }

		/// <summary>
		/// Marked ReadOnly for SqlAtt and filled from the row when read back; the public
		/// constructor leaves it at the default DateTime.
		/// </summary>
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; set; }

		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; set; }

		public string ToString_PrimaryKey()
		{
			return $"[PK RecId='{this.RecId}' ]";
		}

		public override string ToString()
		{
			return $"[TgMissingOdo RecId='{this.RecId}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' VehRtid='{this.VehRtid}' VehSite='{this.VehSite}' AdminMemCode='{this.AdminMemCode}' BeginOdo='{this.BeginOdo}' EndOdo='{this.EndOdo}' DiffOdo='{this.DiffOdo}' BeginT='{this.BeginT.MyDt()}' EndT='{this.EndT.MyDt()}' Reason='{this.Reason}' Deleted='{this.Deleted}' SourceBeginRecId='{this.SourceBeginRecId}' SourceEndRecId='{this.SourceEndRecId}' SourceWsQueueId='{this.SourceWsQueueId}' PrevMemCode='{this.PrevMemCode}' NextMemCode='{this.NextMemCode}' ]";
		}

		/// <summary>
		/// Builds an unsaved record, so RecId, Created and Updated stay at their defaults until
		/// Insert or a read sets them.
		/// </summary>
		public TgMissingOdo(string compCode, string vehCode, int? vehRtid, int? vehSite, int? adminMemCode, int beginOdo, int endOdo, int? diffOdo, DateTime beginT, DateTime endT, int? reason, bool deleted, int sourceBeginRecId, int sourceEndRecId, long sourceWsQueueId, int? prevMemCode, int? nextMemCode)
		{
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.VehRtid = vehRtid;
			this.VehSite = vehSite;
			this.AdminMemCode = adminMemCode;
			this.BeginOdo = beginOdo;
			this.EndOdo = endOdo;
			this.DiffOdo = diffOdo;
			this.BeginT = beginT;
			this.EndT = endT;
			this.Reason = reason;
			this.Deleted = deleted;
			this.SourceBeginRecId = sourceBeginRecId;
			this.SourceEndRecId = sourceEndRecId;
			this.SourceWsQueueId = sourceWsQueueId;
			this.PrevMemCode = prevMemCode;
			this.NextMemCode = nextMemCode;
		}

		/// <summary>
		/// Called by PopRec; the parameter order follows the select column order.
		/// </summary>
		private TgMissingOdo(int recId, string compCode, string vehCode, int? vehRtid, int? vehSite, int? adminMemCode, int beginOdo, int endOdo, int? diffOdo, DateTime beginT, DateTime endT, int? reason, bool deleted, int sourceBeginRecId, int sourceEndRecId, long sourceWsQueueId, int? prevMemCode, int? nextMemCode, DateTime created, DateTime updated)
		{
			this.RecId = recId;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.VehRtid = vehRtid;
			this.VehSite = vehSite;
			this.AdminMemCode = adminMemCode;
			this.BeginOdo = beginOdo;
			this.EndOdo = endOdo;
			this.DiffOdo = diffOdo;
			this.BeginT = beginT;
			this.EndT = endT;
			this.Reason = reason;
			this.Deleted = deleted;
			this.SourceBeginRecId = sourceBeginRecId;
			this.SourceEndRecId = sourceEndRecId;
			this.SourceWsQueueId = sourceWsQueueId;
			this.PrevMemCode = prevMemCode;
			this.NextMemCode = nextMemCode;
			this.Created = created;
			this.Updated = updated;
		}

		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}


		public string Insert(ISql sql)
		{
			return this.Insert(sql, SqlAtt.EInsertOption.None);
		}


		/// <summary>
		/// Leaves the key out so the database assigns it, then reads LastInsertID from the same
		/// ISql straight after ExecNon and casts it to int.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption);

			sql.ExecNon(query);

			this.RecId = (int)sql.LastInsertID;
			return query;
		}


		/// <summary>
		/// One cache for the whole process, created and registered with AutoCache when this static
		/// field is initialised.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		private class Cache : IAutoCache
		{
			/// <summary>
			/// Guarded by locking the dictionary itself. A key can map to null after Get finds its
			/// entry too old.
			/// </summary>
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// Registration both enrols the cache with AutoCache and supplies the age limit
				// that Get checks against.
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}

			/// <summary>
			/// Returns a copy taken under the lock, so the caller walks a list the cache no longer
			/// changes. Entries nulled by Get are copied as nulls too.
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (this._items)
					{
						List<ICacheRec> results = new List<ICacheRec>(this._items.Count);
						foreach (CacheRec r in this._items.Values)
						{
							results.Add(r);
						}
						return results;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName
			{
				get
				{
					return "tg_missing_odo";
				}
			}

			public void Flush()
			{
				lock (this._items)
				{
					this._items.Clear();
				}
			}

			public int Count()
			{
				return this._items.Count();
			}

			/// <summary>
			/// Gives null for an unknown key, a nulled entry, or an entry at least MaxCacheAge old.
			/// An expired entry is replaced with null rather than removed, so its key stays in the
			/// dictionary. Example: with a five-minute limit, an entry set six minutes ago returns
			/// null and is cleared.
			/// </summary>
			public TgMissingOdo Get(string cacheKey)
			{
				lock (this._items)
				{
					if (this._items.ContainsKey(cacheKey) == false)
					{
						return null;
					}

					CacheRec rec = this._items[cacheKey];
					if (rec == null)
					{
						return null;
					}

					if (rec.Age < this.MaxCacheAge)
					{
						return rec.Item;
					}

					this._items[cacheKey] = null; // clear entry
					return null;
				}
			}

			/// <summary>
			/// The wrapper is timestamped before the lock is taken. A later Set for the same key
			/// replaces the entry and restarts its age.
			/// </summary>
			public void Set(string cacheKey, TgMissingOdo rec)
			{
				CacheRec cRec = new CacheRec(cacheKey, rec);

				lock (this._items)
				{
					if (this._items.ContainsKey(cacheKey) == false)
					{
						this._items.Add(cacheKey, cRec);
					}
					else
					{
						this._items[cacheKey] = cRec;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{this.CacheTableName}' items='{this._items.Count}']";
			}
		}

		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public TgMissingOdo Item { get; private set; }

			public object ItemAsObject
			{
				get
				{
					return this.Item;
				}
			}

			public DateTime Created { get; private set; }

			/// <summary>
			/// Measured from construction using UTC on both sides, so local clock shifts such as
			/// daylight saving do not change it.
			/// </summary>
			public TimeSpan Age
			{
				get
				{
					return DateTime.UtcNow - this.Created;
				}
			}

			public CacheRec(string cacheKey, TgMissingOdo rec)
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

		/// <summary>
		/// With useCache, the method looks in the cache under "PK_" plus the id, for example
		/// "PK_42". On a miss it calls itself with useCache false and stores whatever comes back,
		/// null included; a stored null reads as a miss, so an absent row is queried again each
		/// time. Without useCache it runs one keyed query and returns the first row or null.
		/// </summary>
		public static TgMissingOdo Select(ISql sql, int recId, bool useCache = false)
		{
			if (useCache == true)
			{
				string key = $"PK_{recId}";

				TgMissingOdo cRec = _cache.Get(key);
				if (cRec != null)
				{
					return cRec;
				}

				cRec = TgMissingOdo.Select(sql, recId, useCache: false);
				_cache.Set(key, cRec);

				return cRec;
			}

			string query = TgMissingOdo.SelectFieldList + " WHERE " + TgMissingOdo.SqlFieldNames.RecId + " = " + sql.Esc(recId) + "";
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				if (r.Read())
				{
					return TgMissingOdo.PopRec(r);
				}
				return null;
			}
		}


		/// <summary>
		/// Columns here must stay in the order PopRec reads them, ordinals 0 to 19.
		/// </summary>
		private const string SelectFieldList = "SELECT `tg_missing_odo`.`rec_id`, `tg_missing_odo`.`comp_code`, `tg_missing_odo`.`veh_code`, `tg_missing_odo`.`veh_rtid`, `tg_missing_odo`.`veh_site`, `tg_missing_odo`.`admin_mem_code`, `tg_missing_odo`.`begin_odo`, `tg_missing_odo`.`end_odo`, `tg_missing_odo`.`diff_odo`, `tg_missing_odo`.`begin_t`, `tg_missing_odo`.`end_t`, `tg_missing_odo`.`reason`, `tg_missing_odo`.`deleted`, `tg_missing_odo`.`source_begin_rec_id`, `tg_missing_odo`.`source_end_rec_id`, `tg_missing_odo`.`source_ws_queue_id`, `tg_missing_odo`.`prev_mem_code`, `tg_missing_odo`.`next_mem_code`, `tg_missing_odo`.`created`, `tg_missing_odo`.`updated` FROM `tg_missing_odo`";

		/// <summary>
		/// The where text is appended after WHERE as given, so it must be valid SQL with its values
		/// escaped; SqlFieldNames supplies qualified column names for it.
		/// </summary>
		public static List<TgMissingOdo> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			string query = TgMissingOdo.SelectFieldList;
			if(!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			return TgMissingOdo.SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// The join text follows JOIN directly, so it must name the other table and its ON
		/// condition. Every column is qualified with tg_missing_odo so same-named columns in the
		/// joined table do not clash. This field list repeats SelectFieldList and must stay in step
		/// with it and with PopRec.
		/// </summary>
		public static List<TgMissingOdo> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			string query = "SELECT `tg_missing_odo`.`rec_id`, `tg_missing_odo`.`comp_code`, `tg_missing_odo`.`veh_code`, `tg_missing_odo`.`veh_rtid`, `tg_missing_odo`.`veh_site`, `tg_missing_odo`.`admin_mem_code`, `tg_missing_odo`.`begin_odo`, `tg_missing_odo`.`end_odo`, `tg_missing_odo`.`diff_odo`, `tg_missing_odo`.`begin_t`, `tg_missing_odo`.`end_t`, `tg_missing_odo`.`reason`, `tg_missing_odo`.`deleted`, `tg_missing_odo`.`source_begin_rec_id`, `tg_missing_odo`.`source_end_rec_id`, `tg_missing_odo`.`source_ws_queue_id`, `tg_missing_odo`.`prev_mem_code`, `tg_missing_odo`.`next_mem_code`, `tg_missing_odo`.`created`, `tg_missing_odo`.`updated` FROM `tg_missing_odo` JOIN " + join;
			if(!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			return TgMissingOdo.SelectList_Int(sql, query, addResultToCache);
		}

		private static List<TgMissingOdo> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<TgMissingOdo> items = new List<TgMissingOdo>();

			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					items.Add(TgMissingOdo.PopRec(r));
				}
			}

			// Caching runs after the reader is closed and uses the same key format as Select, so
			// later Select calls with useCache can be answered from these rows.
			if (addResultToCache == true)
			{
				foreach (TgMissingOdo item in items)
				{
					string key = $"PK_{item.RecId}";
					_cache.Set(key, item);
				}
			}

			return items;
		}

		/// <summary>
		/// Reads by fixed ordinal, so it relies on both select strings listing columns in this
		/// order; the N getters are used for the nullable columns.
		/// </summary>
		private static TgMissingOdo PopRec(IRtMySqlDataReader r)
		{
			return new TgMissingOdo(
				recId:r.GetInt32(0),
				compCode:r.GetString(1),
				vehCode:r.GetString(2),
				vehRtid:r.GetInt32N(3),
				vehSite:r.GetInt32N(4),
				adminMemCode:r.GetInt32N(5),
				beginOdo:r.GetInt32(6),
				endOdo:r.GetInt32(7),
				diffOdo:r.GetInt32N(8),
				beginT:r.GetDateTime(9),
				endT:r.GetDateTime(10),
				reason:r.GetInt32N(11),
				deleted:r.GetBoolean(12),
				sourceBeginRecId:r.GetInt32(13),
				sourceEndRecId:r.GetInt32(14),
				sourceWsQueueId:r.GetInt64(15),
				prevMemCode:r.GetInt32N(16),
				nextMemCode:r.GetInt32N(17),
				created:r.GetDateTime(18),
				updated:r.GetDateTime(19));
		}

		/// <summary>
		/// First item writes the INSERT header, and later ones add ", " and a value group. Once the
		/// text passes 1,047,552 characters, the batch runs and the next item opens a new header,
		/// with any remainder run after the loop. The cache is not updated here.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<TgMissingOdo> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			if (items == null || items.Count() == 0)
			{
				return;
			}

			StringBuilder query = new StringBuilder();
			foreach (TgMissingOdo item in items)
			{
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}

				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				if (query.Length > 1023 * 1024) // 1Mb-ish
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}

			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}
		}

		/// <summary>
		/// Backtick-quoted, table-qualified column names for building where and join text, as
		/// Select does with RecId.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string RecId { get { return "`tg_missing_odo`.`rec_id`"; } }
			public static string CompCode { get { return "`tg_missing_odo`.`comp_code`"; } }
			public static string VehCode { get { return "`tg_missing_odo`.`veh_code`"; } }
			public static string VehRtid { get { return "`tg_missing_odo`.`veh_rtid`"; } }
			public static string VehSite { get { return "`tg_missing_odo`.`veh_site`"; } }
			public static string AdminMemCode { get { return "`tg_missing_odo`.`admin_mem_code`"; } }
			public static string BeginOdo { get { return "`tg_missing_odo`.`begin_odo`"; } }
			public static string EndOdo { get { return "`tg_missing_odo`.`end_odo`"; } }
			public static string DiffOdo { get { return "`tg_missing_odo`.`diff_odo`"; } }
			public static string BeginT { get { return "`tg_missing_odo`.`begin_t`"; } }
			public static string EndT { get { return "`tg_missing_odo`.`end_t`"; } }
			public static string Reason { get { return "`tg_missing_odo`.`reason`"; } }
			public static string Deleted { get { return "`tg_missing_odo`.`deleted`"; } }
			public static string SourceBeginRecId { get { return "`tg_missing_odo`.`source_begin_rec_id`"; } }
			public static string SourceEndRecId { get { return "`tg_missing_odo`.`source_end_rec_id`"; } }
			public static string SourceWsQueueId { get { return "`tg_missing_odo`.`source_ws_queue_id`"; } }
			public static string PrevMemCode { get { return "`tg_missing_odo`.`prev_mem_code`"; } }
			public static string NextMemCode { get { return "`tg_missing_odo`.`next_mem_code`"; } }
			public static string Created { get { return "`tg_missing_odo`.`created`"; } }
			public static string Updated { get { return "`tg_missing_odo`.`updated`"; } }
		}

		/// <summary>
		/// Quoted table name for use in hand-written queries and joins.
		/// </summary>
		public static string SqlTableName
		{
			get
			{
				return "`tg_missing_odo`";
			}
		}
	}
}
