/*
 * Maps two MySQL tables to objects: rows of er_i_count_mem_sum become ErICountMemSum and rows of
 * er_i_delete_request become ErIDeleteRequest. Each class builds its SELECT text by hand and turns
 * reader columns back into an object through a private row constructor, read by column position.
 * Inserts and updates are built by the GetInsertQuery and GetUpdateQuery helpers from the
 * SqlNameAttribute metadata on the properties. ErICountMemSum can also look up rows by surrogate
 * id or by a composite key, insert many rows in batches, and keep results in a static in-memory
 * cache whose entries expire by age. That cache is registered with AutoCache when the type first
 * builds it.
 */
using MySqlConnector;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

#region Using Directives

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;
#endregion



namespace VelvoVex.Core.DAO.Objects
{
	[SqlNameAttribute("er_i_count_mem_sum", false, true, false, false, false)]
	public class ErICountMemSum : IKPICounters, IComparable<ErICountMemSum>, IDbCrud
	{

		/// <summary>
		/// The column order here must match the positional indexes in PopRec (0 is id, 19 is
		/// created), so any column added or reordered must be changed in both places.
		/// </summary>
		private const string SelectFieldList = "SELECT `er_i_count_mem_sum`.`id`, `er_i_count_mem_sum`.`mem_code`, `er_i_count_mem_sum`.`period`, `er_i_count_mem_sum`.`op_id`, `er_i_count_mem_sum`.`comp_code_op_id`, `er_i_count_mem_sum`.`comp_code_site_no`, `er_i_count_mem_sum`.`site_no`, `er_i_count_mem_sum`.`p_start`, `er_i_count_mem_sum`.`p_end`, `er_i_count_mem_sum`.`band_1`, `er_i_count_mem_sum`.`band_2`, `er_i_count_mem_sum`.`band_3`, `er_i_count_mem_sum`.`band_4`, `er_i_count_mem_sum`.`overall`, `er_i_count_mem_sum`.`wtd`, `er_i_count_mem_sum`.`msi`, `er_i_count_mem_sum`.`employed_count`, `er_i_count_mem_sum`.`employed_count_all_sites`, `er_i_count_mem_sum`.`summarised`, `er_i_count_mem_sum`.`created` FROM `er_i_count_mem_sum`";

		#region Properties

		/// <summary>
		/// Stays 0 on new objects until Insert copies in LastInsertID; Select(sql, id) and the PK_
		/// cache keys use it.
		/// </summary>
		[SqlNameAttribute("id", true, true, false, false, true)]
		public int Id { get; set; }

		[DebuggerStepThrough]
		public int GetHashCode_Metrics()
		{
			// Hashes only the counter values, joined with '-' (for example "1-2-3-4-10-0-0-5"), so
			// rows with different keys but equal counts hash alike; EmployedCountAllSites and
			// Summarised are left out.
			return $"{this.Band1}-{this.Band2}-{this.Band3}-{this.Band4}-{this.Overall}-{this.Wtd}-{this.Msi}-{this.EmployedCount}".GetHashCode();
		}

		/// <summary>
		/// The interface wants a nullable OpId, but this class always supplies a value.
		/// </summary>
		int? IKPICounters.OpId { get { return OpId; } }
		/// <summary>
		/// Has no SqlNameAttribute and is absent from SelectFieldList and PopRec, so it is never
		/// read from or loaded out of the table and stays null after a select.
		/// </summary>
		public bool? PeriodHasVehInEr { get; set; }

		[DebuggerStepThrough]
		public string PrimaryKey()
		{
			// Business key text built from MemCode, Period, OpId, CompCodeOpId, SiteNo and the
			// PStart date; it is not the UK0 cache key, which uses CompCodeSiteNo instead of
			// CompCodeOpId.
			return $"{MemCode}_{Period}_{OpId}_{CompCodeOpId}_{SiteNo}_{PStart.MyDate()}";
		}

		/// <summary>
		/// Sorts by MemCode, then Period (the enum's underlying value), then CompCodeSiteNo, then
		/// OpId, then SiteNo, then PStart; other must not be null.
		/// </summary>
		public int CompareTo(ErICountMemSum other)
		{
			int result = MemCode.CompareTo(other.MemCode);
			if (result != 0)
				return result;

			result = Period.CompareTo(other.Period);
			if (result != 0)
				return result;


			// string.CompareTo compares using the current culture, so the sort order of site codes
			// can depend on the culture the process runs under.
			result = CompCodeSiteNo.CompareTo(other.CompCodeSiteNo);
			if (result != 0)
				return result;

			result = OpId.CompareTo(other.OpId);
			if (result != 0)
				return result;

			result = SiteNo.CompareTo(other.SiteNo);
			if (result != 0)
				return result;

			return (PStart.CompareTo(other.PStart));
		}



		[SqlNameAttribute("mem_code", false, true, false, false, false)]
		public int MemCode { get; set; }

		/// <summary>
		/// The column-facing form of Period: reading gives the enum description and writing parses
		/// text back into EPeriod; the row constructor writes through it, so database text becomes
		/// the enum.
		/// </summary>
		[SqlNameAttribute("period", false, true, false, false, false)]
		public string _period
		{
			get
			{
				return Period.GetEnumDescription();
			}
			set
			{
				this.Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value);
			}
		}

		public EPeriod Period { get; set; }

		[SqlNameAttribute("op_id", false, true, false, false, false)]
		public int OpId { get; set; }

		[SqlNameAttribute("comp_code_op_id", false, true, false, false, false)]
		public string CompCodeOpId { get; set; }

		[SqlNameAttribute("comp_code_site_no", false, true, false, false, false)]
		public string CompCodeSiteNo { get; set; }

		[SqlNameAttribute("site_no", false, true, false, false, false)]
		public int SiteNo { get; set; }

		[SqlNameAttribute("p_start", false, true, false, false, false)]
		public DateTime PStart { get; set; }

		[SqlNameAttribute("p_end", false, true, false, false, false)]
		public DateTime PEnd { get; set; }

		[SqlNameAttribute("band_1", false, true, false, false, false)]
		public int Band1 { get; set; }

		[SqlNameAttribute("band_2", false, true, false, false, false)]
		public int Band2 { get; set; }

		[SqlNameAttribute("band_3", false, true, false, false, false)]
		public int Band3 { get; set; }

		[SqlNameAttribute("band_4", false, true, false, false, false)]
		public int Band4 { get; set; }

		[SqlNameAttribute("overall", false, true, false, false, false)]
		public int Overall { get; set; }

		[SqlNameAttribute("wtd", false, true, false, false, false)]
		public int Wtd { get; set; }

		[SqlNameAttribute("msi", false, true, false, false, false)]
		public int Msi { get; set; }

		[SqlNameAttribute("employed_count", false, true, false, false, false)]
		public int EmployedCount { get; set; }

		[SqlNameAttribute("employed_count_all_sites", false, true, false, false, false)]
		public int EmployedCountAllSites { get; set; }

		[SqlNameAttribute("summarised", false, true, false, false, false)]
		public bool? Summarised { get; set; }

		/// <summary>
		/// Only the row constructor sets this; objects built with the public constructor keep the
		/// default DateTime.
		/// </summary>
		[SqlNameAttribute("created", false, true, false, true, false)]
		public DateTime Created { get; set; }

		#endregion Properties


		#region Storage and Retrieval


		/// <summary>
		/// Shows only the surrogate Id, not the business key from PrimaryKey().
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{this.Id}' ]";
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[ErICountMemSum Id='{this.Id}' MemCode='{this.MemCode}' Period='{this.Period}' OpId='{this.OpId}' CompCodeOpId='{this.CompCodeOpId}' CompCodeSiteNo='{this.CompCodeSiteNo}' SiteNo='{this.SiteNo}' PStart='{this.PStart.MyDate()}' PEnd='{this.PEnd.MyDate()}' Band1='{this.Band1}' Band2='{this.Band2}' Band3='{this.Band3}' Band4='{this.Band4}' Overall='{this.Overall}' Wtd='{this.Wtd}' Msi='{this.Msi}' EmployedCount='{this.EmployedCount}' EmployedCountAllSites='{this.EmployedCountAllSites}' Summarised='{this.Summarised}' ]";
		}

		//Constructor
		[DebuggerStepThrough]
		public ErICountMemSum(int memCode, EPeriod period, int opId, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd, int band1, int band2, int band3, int band4, int overall, int wtd, int msi, int employedCount, int employedCountAllSites, bool? summarised)
		{

			// Id and Created are not set here, so a new object has Id 0 until Insert runs.
			this.MemCode = memCode;
			this.Period = period;
			this.OpId = opId;
			this.CompCodeOpId = compCodeOpId;
			this.CompCodeSiteNo = compCodeSiteNo;
			this.SiteNo = siteNo;
			this.PStart = pStart;
			this.PEnd = pEnd;
			this.Band1 = band1;
			this.Band2 = band2;
			this.Band3 = band3;
			this.Band4 = band4;
			this.Overall = overall;
			this.Wtd = wtd;
			this.Msi = msi;
			this.EmployedCount = employedCount;
			this.EmployedCountAllSites = employedCountAllSites;
			this.Summarised = summarised;
		}

		[DebuggerStepThrough]
		private ErICountMemSum(int id, int memCode, string period, int opId, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd, int band1, int band2, int band3, int band4, int overall, int wtd, int msi, int employedCount, int employedCountAllSites, bool? summarised, DateTime created)
		{
			this.Id = id;
			this.MemCode = memCode;
			// The period arrives as column text and goes through the _period setter to become an
			// EPeriod.
			this._period = period;
			this.OpId = opId;
			this.CompCodeOpId = compCodeOpId;
			this.CompCodeSiteNo = compCodeSiteNo;
			this.SiteNo = siteNo;
			this.PStart = pStart;
			this.PEnd = pEnd;
			this.Band1 = band1;
			this.Band2 = band2;
			this.Band3 = band3;
			this.Band4 = band4;
			this.Overall = overall;
			this.Wtd = wtd;
			this.Msi = msi;
			this.EmployedCount = employedCount;
			this.EmployedCountAllSites = employedCountAllSites;
			this.Summarised = summarised;
			this.Created = created;
		}


		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The statement is run and then returned so callers can log the SQL that was executed.
			string cmd = this.GetUpdateQuery();
			sql.ExecNon(cmd);
			return cmd;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, EInsertOption.Default);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, EInsertOption insertOption)
		{
			string cmd = this.GetInsertQuery(false, insertOption);
			sql.ExecNon(cmd);
			// LastInsertID is read right after ExecNon on the same ISql, so nothing else may run
			// on it in between; the value is cast down to int.
			this.Id = (int)sql.LastInsertID;
			return cmd;
		}




		[DebuggerStepThrough]
		public static ErICountMemSum Select(ISql sql, int id, bool useCache = false)
		{
			string key;

			// On a miss this calls itself with useCache false and stores whatever comes back, even
			// null; Get returns null for a null entry just as for an absent key, so a row that
			// does not exist is queried again on every call.
			if (useCache) {
				key = $"PK_{id}";            

				ErICountMemSum cacheRec = _cache.Get(key);
				if (cacheRec != null)
					return cacheRec;

				//lets execute, without caching
				cacheRec = Select(sql, id, false);
				_cache.Set(key, cacheRec);
				return cacheRec; 
			}

			//execution code
			string cmd = SelectFieldList + " WHERE " + SqlFieldNames.Id + " = " + sql.Esc(id);
			using (IRtMySqlDataReader reader = sql.Exec(cmd))
			{
				if (reader.Read())
					return PopRec(reader);
				else
					return null;
			}
		}

		[DebuggerStepThrough]
		public static ErICountMemSum Select(ISql sql, int memCode, EPeriod period, int opId, string compCodeSiteNo, int siteNo, DateTime pStart, bool useCache = false)
		{
			string key;

			if (useCache) { 
				// The UK0_ prefix keeps these entries apart from PK_ entries, so one row can sit
				// in the cache twice and each copy ages on its own.
				key = $"UK0_{memCode}_{period}_{opId}_{compCodeSiteNo}_{siteNo}_{pStart.MyDate()}";

				ErICountMemSum cacheRec = _cache.Get(key);
				if (cacheRec != null)
					return cacheRec;

				//lets execute, without caching
				cacheRec = Select(sql, memCode, period, opId, compCodeSiteNo, siteNo, pStart, false);
				_cache.Set(key, cacheRec);
				return cacheRec; //could still be null
			}

			//execution code
			string cmd = SelectFieldList + " WHERE " + SqlFieldNames.MemCode + " = " + sql.Esc(memCode) + " AND " + SqlFieldNames.Period + " = " + sql.Esc((object)period) + " AND " + SqlFieldNames.OpId + " = " + sql.Esc(opId) + " AND " + SqlFieldNames.CompCodeSiteNo + " = " + sql.Esc(compCodeSiteNo) + " AND " + SqlFieldNames.SiteNo + " = " + sql.Esc(siteNo) + " AND " + SqlFieldNames.PStart + " = " + sql.Esc(pStart);
			using (IRtMySqlDataReader reader = sql.Exec(cmd))
			{
				if (reader.Read())
					return PopRec(reader);
				else
					return null;
			}
		}

		[DebuggerStepThrough]
		public static List<ErICountMemSum> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{

			string query = SelectFieldList;
			// where is added as raw SQL, so callers must escape any values in it; null or empty
			// selects the whole table.
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}


		[DebuggerStepThrough]
		public static List<ErICountMemSum> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{

			// Only this table's columns are selected, and they are qualified by table name, so
			// joined tables with the same column names cause no ambiguity.
			string query = SelectFieldList + " JOIN " + join;
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			return SelectList_Int(sql, query, addResultToCache);
		}


		/// <summary>
		/// All rows are read and the reader is disposed before any caching; each record is cached
		/// only under its PK_ key, replacing any entry already held there.
		/// </summary>
		private static List<ErICountMemSum> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{

			List<ErICountMemSum> recList = new List<ErICountMemSum>();

			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					recList.Add(PopRec(r));
				}
			}

			if (addResultToCache)
			{
				foreach (ErICountMemSum rec in recList)
				{
					string key = $"PK_{rec.Id}";                
					_cache.Set(key, rec);
				}
			}

			return recList;
		}


		private static ErICountMemSum PopRec(IRtMySqlDataReader r)
		{
			// Indexes follow SelectFieldList; only column 18 (summarised) is read as nullable,
			// through GetBooleanN.
			return new ErICountMemSum(
				r.GetInt32(0),
				r.GetInt32(1),
				r.GetString(2),
				r.GetInt32(3),
				r.GetString(4),
				r.GetString(5),
				r.GetInt32(6),
				r.GetDateTime(7),
				r.GetDateTime(8),
				r.GetInt32(9),
				r.GetInt32(10),
				r.GetInt32(11),
				r.GetInt32(12),
				r.GetInt32(13),
				r.GetInt32(14),
				r.GetInt32(15),
				r.GetInt32(16),
				r.GetInt32(17),
				r.GetBooleanN(18),
				r.GetDateTime(19));
		}

		/// <summary>
		/// Only inserts  new records, and must have an Id of 0. The Id, if not included in the insert fields, will be updated after execution.
		/// No object caching is implemented
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<ErICountMemSum> items, bool includePrimaryKey = false, EInsertOption insertOption = EInsertOption.Default)
		{
			// Count() walks the sequence once before the loop walks it again, so a lazy sequence
			// is enumerated twice.
			if (items == null || items.Count() == 0)
				return;

			StringBuilder cmd = new StringBuilder();
			foreach (ErICountMemSum item in items)
			{
				// The header goes on only when the buffer is empty, which is both the first item
				// and the first item after each batch is sent, so every batch is its own INSERT
				// statement.
				if (cmd.Length == 0)
					cmd.Append(item.GetInsertHeader(includePrimaryKey, insertOption));
				else
					cmd.Append(", ");

				cmd.Append(item.GetInsertRow(includePrimaryKey));

				//once the query gets long enough, lets execute it
				if (cmd.Length > 1047552)
				{
					sql.ExecNon(cmd);
					// Clearing the length empties the buffer so the next item starts a new header.
					cmd.Length = 0;
				}
			}

			//execute remainder
			if (cmd.Length > 0)
				sql.ExecNon(cmd);
		}



		/// <summary>
		/// Returned with backquotes so it can be put straight into SQL text.
		/// </summary>
		public static string SqlTableName
		{
			get
			{
				return "`er_i_count_mem_sum`";
			}
		}

		/// <summary>
		/// Table-qualified column names for building where and join strings to pass to SelectList
		/// and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id { get { return "`er_i_count_mem_sum`.`id`"; } }
			public static string MemCode { get { return "`er_i_count_mem_sum`.`mem_code`"; } }
			public static string Period { get { return "`er_i_count_mem_sum`.`period`"; } }
			public static string OpId { get { return "`er_i_count_mem_sum`.`op_id`"; } }
			public static string CompCodeOpId { get { return "`er_i_count_mem_sum`.`comp_code_op_id`"; } }
			public static string CompCodeSiteNo { get { return "`er_i_count_mem_sum`.`comp_code_site_no`"; } }
			public static string SiteNo { get { return "`er_i_count_mem_sum`.`site_no`"; } }
			public static string PStart { get { return "`er_i_count_mem_sum`.`p_start`"; } }
			public static string PEnd { get { return "`er_i_count_mem_sum`.`p_end`"; } }
			public static string Band1 { get { return "`er_i_count_mem_sum`.`band_1`"; } }
			public static string Band2 { get { return "`er_i_count_mem_sum`.`band_2`"; } }
			public static string Band3 { get { return "`er_i_count_mem_sum`.`band_3`"; } }
			public static string Band4 { get { return "`er_i_count_mem_sum`.`band_4`"; } }
			public static string Overall { get { return "`er_i_count_mem_sum`.`overall`"; } }
			public static string Wtd { get { return "`er_i_count_mem_sum`.`wtd`"; } }
			public static string Msi { get { return "`er_i_count_mem_sum`.`msi`"; } }
			public static string EmployedCount { get { return "`er_i_count_mem_sum`.`employed_count`"; } }
			public static string EmployedCountAllSites { get { return "`er_i_count_mem_sum`.`employed_count_all_sites`"; } }
			public static string Summarised { get { return "`er_i_count_mem_sum`.`summarised`"; } }
			public static string Created { get { return "`er_i_count_mem_sum`.`created`"; } }
		}

		#endregion Storage and Retrieval


		#region Cache Logic

		/// <summary>
		/// One static cache per type, shared by every caller and thread; it is built once when the
		/// type first needs it, and that is when it registers with AutoCache.
		/// </summary>
		private static readonly Cache _cache = new Cache();


		class Cache : IAutoCache
		{

			/// <summary>
			/// Guarded by locking on the dictionary itself in Items, Flush, Get and Set; Count
			/// reads it without that lock.
			/// </summary>
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			/// <summary>
			/// Returns a copy taken under the lock so callers can enumerate it while others call
			/// Set; expired slots hold null, so the copy can contain nulls.
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						List<ICacheRec> list = new List<ICacheRec>(_items.Count);
						foreach (CacheRec rec in _items.Values)
						{
							list.Add(rec);
						}

						return list;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName 
			{
				get
				{
					return "er_i_count_mem_sum";
				}
			}

			public Cache()
			{
				// RegisterCache supplies the starting maximum age; the setter can change it later.
				MaxCacheAge = VelvoVex.Data.DataClients.MySqlConnector.AutoCache.RegisterCache(this);
			}

			public void Flush()
			{
				lock (_items)
					_items.Clear();
			}

			/// <summary>
			/// Counts keys, including expired ones whose slot Get has set to null.
			/// </summary>
			public int Count()
			{
				return _items.Count();
			}

			public ErICountMemSum Get(string cacheKey)
			{
				lock (this._items)
				{
					if (!_items.ContainsKey(cacheKey))
						return null;

					CacheRec rec = _items[cacheKey];
					if (rec == null)
						return null;

					//if youre older than the max allowable age, remove yourself
					if (rec.Age < MaxCacheAge)
					{
						return rec.Item;
					}
					else
					{
						_items[cacheKey] = null;
						return null;
					}
				}
			}

			public void Set(string cacheKey, ErICountMemSum rec)
			{
				// The timestamp is taken when the CacheRec is built, before the lock is taken;
				// calling Set again on the same key replaces the entry and restarts its age.
				CacheRec cacheRec = new CacheRec(cacheKey, rec);

				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cacheRec);
					}
					else
					{
						_items[cacheKey] = cacheRec;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}

		}

		/// <summary>
		/// Wraps a cached record with its key and a UTC creation time that never changes; Age is
		/// worked out again on every read from UtcNow, so local clock offsets do not affect expiry.
		/// </summary>
		class CacheRec : ICacheRec
		{

			#region Constructors

			public CacheRec(string cacheKey, ErICountMemSum rec)
			{
				this.CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}
			#endregion Constructors

			#region Properties
			public string CacheKey { get; private set; }
			public ErICountMemSum Item { get; private set; }
			public object ItemAsObject { get { return Item; } }
			public DateTime Created { get; private set; }
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
			#endregion Properties

			public override string ToString()
			{
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}
		#endregion Cache Logic
	}

	/// <summary>
	/// A row of er_i_delete_request; it follows the same insert, update and select pattern as
	/// ErICountMemSum but has no cache and no batch insert.
	/// </summary>
	[SqlNameAttribute("er_i_delete_request", false, true, false, false, false)]
	public class ErIDeleteRequest
	{

		public static readonly int FailMessageLength = 300;

		#region Properties

		/// <summary>
		/// The private setter means only the row constructor and Insert can set this.
		/// </summary>
		[SqlNameAttribute("id", true, true, false, false, false)]
		public int Id { get; private set; }

		[SqlNameAttribute("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }

		[SqlNameAttribute("reparse_status", false, true, false, false, false)]
		public string _reparseStatus
		{
			get
			{
				return ReparseStatus.GetEnumDescription();
			}
			set
			{
				this.ReparseStatus = (EReparseStatus)EnumExtension.Parse(typeof(EReparseStatus), value);
			}
		}

		/// <summary>
		/// Has no column of its own; it is saved and loaded through _reparseStatus.
		/// </summary>
		public EReparseStatus ReparseStatus { get; set; }

		[SqlNameAttribute("fail_message", false, true, false, false, false)]
		public string FailMessage { get; set; }

		[SqlNameAttribute("system_name", false, true, false, false, false)]
		public string SystemName { get; private set; }

		[SqlNameAttribute("system_user", false, true, false, false, false)]
		public string SystemUser { get; private set; }

		[SqlNameAttribute("descript", false, true, false, false, false)]
		public string Descript { get; private set; }

		[SqlNameAttribute("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlNameAttribute("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		#endregion Properties

		#region Storage and Retrieval

		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[ErIDeleteRequest Id='{this.Id}' CompCode='{this.CompCode}' ReparseStatus='{this.ReparseStatus}' FailMessage='{this.FailMessage}' SystemName='{this.SystemName}' SystemUser='{this.SystemUser}' Descript='{this.Descript}' ]";
		}

		//Constructor
		public ErIDeleteRequest(string compCode, EReparseStatus reparseStatus, string failMessage, string systemName, string systemUser, string descript)
		{
			this.CompCode = compCode;
			this.ReparseStatus = reparseStatus;
			this.FailMessage = failMessage;
			this.SystemName = systemName;
			this.SystemUser = systemUser;
			this.Descript = descript;
		}

		private ErIDeleteRequest(int id, string compCode, string reparseStatus, string failMessage, string systemName, string systemUser, string descript, DateTime created, DateTime updated)
		{

			this.Id = id;
			this.CompCode = compCode;
			this._reparseStatus = reparseStatus;
			this.FailMessage = failMessage;
			this.SystemName = systemName;
			this.SystemUser = systemUser;
			this.Descript = descript;
			this.Created = created;
			this.Updated = updated;
		}


		public string Update(ISql sql)
		{
			// Builds the UPDATE from attribute metadata, runs it and returns the SQL text.
			string cmd = this.GetUpdateQuery();
			sql.ExecNon(cmd);
			return cmd;
		}

		public string Insert(ISql sql)
		{
			// Always uses the default insert option; Id then comes from LastInsertID on the same
			// ISql.
			string cmd = this.GetInsertQuery(false, EInsertOption.Default);
			sql.ExecNon(cmd);
			this.Id = (int)sql.LastInsertID;
			return cmd;
		}


		public static ErIDeleteRequest Select(ISql sql, int id)
		{

			// The id is an int, so putting it straight into the string needs no escaping; the
			// column name is not qualified by table name, and the first matching row is returned.
			string where = $"id = {id}";
			List<ErIDeleteRequest> recList = ErIDeleteRequest.SelectList(sql, where);
			if (recList.Count == 0)
				return null;
			return recList[0];
		}

		public static List<ErIDeleteRequest> SelectList(ISql sql, string where = null)
		{

			List<ErIDeleteRequest> recList = new List<ErIDeleteRequest>();

			//set params
			string query = "SELECT id, comp_code, reparse_status, fail_message, system_name, system_user, descript, created, updated FROM er_i_delete_request";
			if (!string.IsNullOrEmpty(where))
				query += $" WHERE {where}";

			int i = 0;
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					// i is reset for each row; C# evaluates arguments from left to right, so the
					// i++ calls read columns 0 to 8 in order.
					i = 0;

					//populate
					ErIDeleteRequest rec = new ErIDeleteRequest(r.GetInt32(i++), r.GetString(i++), r.GetString(i++), r.GetStringN(i++), r.GetString(i++), r.GetString(i++), r.GetString(i++), r.GetDateTime(i++), r.GetDateTime(i++));
					recList.Add(rec);
				}
			}

			//return
			return recList;
		}

		#endregion Storage and Retrieval

	}
}
