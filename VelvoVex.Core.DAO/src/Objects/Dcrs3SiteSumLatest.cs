/*
 * Maps one row of dcrs3_site_sum_latest, keyed by profile, period, company code and site number,
 * to an object that is moved to and from MySQL through ISql. Reads go through the SelectFieldList
 * text, and PopRec turns each reader row into an object by column position. Writes build their SQL
 * through SqlAtt from the SqlName attributes on the properties. A private static Cache, shared by
 * every caller in the process, holds records under a key made from the four key values; Select
 * fills it on request and SelectList can fill it in bulk, while BulkInsert packs many rows into
 * multi-row INSERT statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("dcrs3_site_sum_latest",false,true,false,false,false)]
public class Dcrs3SiteSumLatest:IDbCrud{
		
	#region Variables
	



	#endregion
	#region Properties

	/// <summary>
	/// _period is the column-facing form of Period. Reading it yields the enum's description text,
	/// and writing parses such text back into the enum, so the private row constructor can pass the
	/// raw column value straight in.
	/// </summary>
	[SqlName("period",true,true,false,false,false)]
	public string _period
	{
		get =>this.Period.GetEnumDescription();
		set => this.Period= (EDcrs3SummaryPeriod)EnumExtension.Parse(typeof(EDcrs3SummaryPeriod), value);
	}
	/// <summary>
	/// Period carries no SqlName attribute; the period column is bound only through _period.
	/// </summary>
	public EDcrs3SummaryPeriod Period { get; private set; }
	[SqlName("profile_id",true,true,false,false,false)]
	public int ProfileId { get; private set; }
	[SqlName("comp_code",true,true,false,false,false)]
	public string CompCode { get; private set; }
	[SqlName("site_no",true,true,false,false,false)]
	public int SiteNo { get; private set; }
	[SqlName("t",false,true,false,false,false)]
	public DateTime T { get; set; }
	[SqlName("mem_count",false,true,false,false,false)]
	public int MemCount { get; set; }
	[SqlName("level_fre_dist",false,true,false,false,false)]
	public string LevelFreDist { get; set; }
	[SqlName("level_up",false,true,false,false,false)]
	public int LevelUp { get; set; }
	[SqlName("level_down",false,true,false,false,false)]
	public int LevelDown { get; set; }
	[SqlName("created",false,true,false,true,false)]
	public DateTime Created { get; set; }
	[SqlName("updated",false,true,false,true,false)]
	public DateTime Updated { get; set; }
	#endregion
	#region Methods

	public string ToString_PrimaryKey()
	{
		return $"[PK ProfileId='{ProfileId}' Period='{Period}' CompCode='{CompCode}' SiteNo='{SiteNo}' ]";
	}

	public override string ToString(){
		return $"[Dcrs3SiteSumLatest ProfileId='{ProfileId}' Period='{Period}' CompCode='{CompCode}' SiteNo='{SiteNo}' T='{T.MyDate()}' MemCount='{MemCount}' LevelFreDist='{LevelFreDist}' LevelUp='{LevelUp}' LevelDown='{LevelDown}' ]";
	}

	/// <summary>
	/// Constructor for new rows. Created and Updated stay at the DateTime default here, since only
	/// the private row constructor sets them.
	/// </summary>
	public Dcrs3SiteSumLatest(int profileId, EDcrs3SummaryPeriod period, string compCode, int siteNo, DateTime t, int memCount, string levelFreDist, int levelUp, int levelDown){
		this.ProfileId = profileId;
		this.Period = period;
		this.CompCode = compCode;
		this.SiteNo = siteNo;
		this.T = t;
		this.MemCount = memCount;
		this.LevelFreDist = levelFreDist;
		this.LevelUp = levelUp;
		this.LevelDown = levelDown;
	}

	/// <summary>
	/// Used by PopRec: it takes period as the stored text and routes it through _period, and it
	/// also takes the created and updated columns.
	/// </summary>
	private Dcrs3SiteSumLatest(int profileId, string period, string compCode, int siteNo, DateTime t, int memCount, string levelFreDist, int levelUp, int levelDown, DateTime created, DateTime updated){
		this.ProfileId = profileId;
		this._period = period;
		this.CompCode = compCode;
		this.SiteNo = siteNo;
		this.T = t;
		this.MemCount = memCount;
		this.LevelFreDist = levelFreDist;
		this.LevelUp = levelUp;
		this.LevelDown = levelDown;
		this.Created = created;
		this.Updated = updated;
	}

	public string Update(ISql sql)
	{
		string q = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(q);
		return q;
	}

	public string Insert(ISql sql)
	{
		return Insert(sql, SqlAtt.EInsertOption.Insert);
	}

	public string Insert(ISql sql,SqlAtt.EInsertOption insertOption)
	{
		// Returns the SQL text it executed, so callers can log or inspect it.
		string q = SqlAtt.GetInsertQuery(this, true, insertOption);
		sql.ExecNon(q);
		return q;
	}	

	public static Dcrs3SiteSumLatest Select(ISql sql,int profileId,EDcrs3SummaryPeriod period,string compCode,int siteNo, bool useCache = false)
	{
		if(useCache){
			// The key uses Period's enum name, not its description, and must keep the same format
			// as in SelectList_Int, or rows cached by SelectList are never found here. For
			// example, profile 7 and site 3 give PK_7_<period name>_<comp code>_3.
			string cacheKey = $"PK_{profileId}_{period}_{compCode}_{siteNo}";
			var ret = _cache.Get(cacheKey);
			// Get returns null both for an expired entry and for an entry that holds a null
			// record, so both cases fall through to a fresh database read.
			if(ret!=null) return ret;
			// The call without useCache runs the query. Its result, even null, is stored with a
			// new timestamp.
			ret = Select(sql,profileId,period,compCode,siteNo);
			_cache.Set(cacheKey,ret);
			return ret;
		}
		
		string q = SelectFieldList;
		// Only the four key columns filter the row, and period is compared by its description
		// text, the same form that _period produces.
		q+=$" WHERE `dcrs3_site_sum_latest`.`profile_id` = {sql.Esc(profileId)} AND `dcrs3_site_sum_latest`.`period` = {sql.Esc(period.GetEnumDescription())} AND `dcrs3_site_sum_latest`.`comp_code` = {sql.Esc(compCode)} AND `dcrs3_site_sum_latest`.`site_no` = {sql.Esc(siteNo)}";
		
		using IRtMySqlDataReader r = sql.Exec(q);
		// Only the first matching row is read; null means no row matched.
		if(r.Read()) return PopRec(r);
		return null;
	}

	public static List<Dcrs3SiteSumLatest> SelectList(ISql sql, string where = null, bool addResultToCache = false)
	{
		string q = SelectFieldList;
		if (!string.IsNullOrEmpty(where))
		{
			// The where text is appended verbatim. Callers escape any values themselves, for
			// example with sql.Esc, and can use SqlFieldNames for qualified column names.
			q += $" WHERE {where}";
		}
		
		return SelectList_Int(sql,q, addResultToCache);
	}

	public static List<Dcrs3SiteSumLatest> SelectList_WithJoin(ISql sql,string join, string where = null, bool addResultToCache = false)
	{
		// The join text follows FROM directly, so it must name the joined table and its ON clause.
		// Only this table's columns are selected, which keeps PopRec's positions valid.
		string q = $"{SelectFieldList} JOIN {join}";
		if (!string.IsNullOrEmpty(where))
		{
			q += $" WHERE {where}";
		}
		return SelectList_Int(sql, q, addResultToCache);
	}

	private static List<Dcrs3SiteSumLatest> SelectList_Int(ISql sql, string query, bool addResultToCache)
	{
		List<Dcrs3SiteSumLatest> cs = new List<Dcrs3SiteSumLatest>();

		using (IRtMySqlDataReader r = sql.Exec(query))
		{
			while (r.Read()) cs.Add(PopRec(r));
		}

		// Each returned row overwrites any cache entry with the same key and restarts its age.
		if (addResultToCache)
		{
			foreach (var item in cs)
			{
				string cacheKey = $"PK_{item.ProfileId}_{item.Period}_{item.CompCode}_{item.SiteNo}";
				_cache.Set(cacheKey, item);
			}
		}
		return cs;
	}
		
	private static Dcrs3SiteSumLatest PopRec(IRtMySqlDataReader r){
		// Ordinals 0 to 10 follow the column order of SelectFieldList, and ordinal 1 is the period
		// text; reordering either side breaks the mapping.
		return new Dcrs3SiteSumLatest(r.GetInt32(0),r.GetString(1),r.GetString(2),r.GetInt32(3),r.GetDateTime(4),r.GetInt32(5),r.GetString(6),r.GetInt32(7),r.GetInt32(8),r.GetDateTime(9),r.GetDateTime(10));
	}

	public static void BulkInsert(ISql sql, IEnumerable<Dcrs3SiteSumLatest> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
	{
		// Nothing is executed for null or empty input.
		if (items == null || items.Count() == 0)
			return;

		StringBuilder q = new();

		foreach (var item in items)
		{
			// An empty buffer means a new statement, so it opens with an insert header taken from
			// the current item; later rows are joined with commas.
			if (q.Length == 0)
				q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
			else
				q.Append(", ");
			q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
			// Once the text passes 1047552 characters, the statement is sent and the buffer
			// cleared, so the next item opens a new statement with its own header. A statement can
			// therefore exceed that length by the size of its last row.
			if (q.Length > 1047552)
			{
				sql.ExecNon(q);
				q.Length = 0;
			}
		}
		// Sends the rows that remain after the last flush.
		if (q.Length > 0)
			sql.ExecNon(q);

	}


	#endregion
	#region Statics

	/// <summary>
	/// A single instance per process, shared by all static methods and every thread that calls
	/// them.
	/// </summary>
	private static readonly Cache _cache = new Cache();

	public static string SqlTableName => "`dcrs3_site_sum_latest`";

	/// <summary>
	/// The column order here is the contract for the ordinals in PopRec.
	/// </summary>
	private const string SelectFieldList = "SELECT `dcrs3_site_sum_latest`.`profile_id`, `dcrs3_site_sum_latest`.`period`, `dcrs3_site_sum_latest`.`comp_code`, `dcrs3_site_sum_latest`.`site_no`, `dcrs3_site_sum_latest`.`t`, `dcrs3_site_sum_latest`.`mem_count`, `dcrs3_site_sum_latest`.`level_fre_dist`, `dcrs3_site_sum_latest`.`level_up`, `dcrs3_site_sum_latest`.`level_down`, `dcrs3_site_sum_latest`.`created`, `dcrs3_site_sum_latest`.`updated` FROM `dcrs3_site_sum_latest`";


	/// <summary>
	/// 	Contains qualified field names in SqlTableName.fieldname format
	/// </summary>
	public static class SqlFieldNames{
		///<summary>`dcrs3_site_sum_latest`.`profile_id`</summary>
		public static string ProfileId => $"{SqlTableName}.`profile_id`";
		///<summary>`dcrs3_site_sum_latest`.`period`</summary>
		public static string Period => $"{SqlTableName}.`period`";
		///<summary>`dcrs3_site_sum_latest`.`comp_code`</summary>
		public static string CompCode => $"{SqlTableName}.`comp_code`";
		///<summary>`dcrs3_site_sum_latest`.`site_no`</summary>
		public static string SiteNo => $"{SqlTableName}.`site_no`";
		///<summary>`dcrs3_site_sum_latest`.`t`</summary>
		public static string T => $"{SqlTableName}.`t`";
		///<summary>`dcrs3_site_sum_latest`.`mem_count`</summary>
		public static string MemCount => $"{SqlTableName}.`mem_count`";
		///<summary>`dcrs3_site_sum_latest`.`level_fre_dist`</summary>
		public static string LevelFreDist => $"{SqlTableName}.`level_fre_dist`";
		///<summary>`dcrs3_site_sum_latest`.`level_up`</summary>
		public static string LevelUp => $"{SqlTableName}.`level_up`";
		///<summary>`dcrs3_site_sum_latest`.`level_down`</summary>
		public static string LevelDown => $"{SqlTableName}.`level_down`";
		///<summary>`dcrs3_site_sum_latest`.`created`</summary>
		public static string Created => $"{SqlTableName}.`created`";
		///<summary>`dcrs3_site_sum_latest`.`updated`</summary>
		public static string Updated => $"{SqlTableName}.`updated`";
	}
	#endregion
	#region SubClasses

	/// <summary>
	/// 	Contains static cache of Dcrs3SiteSumLatest
	/// </summary>
	private class Cache : IAutoCache
	{
		/// <summary>
		/// Items, Flush, Get and Set work on this dictionary under lock (_items). A value becomes
		/// null when Get drops an expired entry, and that key stays in the dictionary.
		/// </summary>
		private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
		public Cache()
		{
			// MaxCacheAge comes from registering with AutoCache when the static cache is created.
			MaxCacheAge = AutoCache.RegisterCache(this);
		}
		public IEnumerable<ICacheRec> Items
		{
			get
			{
				lock (_items)
				{
					// Returns a copy built under the lock, so callers can enumerate it without
					// holding the lock.
					List<ICacheRec> retVal = new List<ICacheRec>(_items.Count);
					foreach (ICacheRec item in _items.Values)
					{
						retVal.Add(item);
					}
					return retVal;
				}
			}
		}
		public TimeSpan MaxCacheAge { get; set; }

		public string CacheTableName => "dcrs3_site_sum_latest";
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

		public Dcrs3SiteSumLatest Get(string cacheKey)
		{
			lock (_items)
			{
				if (!_items.ContainsKey(cacheKey)) return null;
				CacheRec r = _items[cacheKey];
				if (r == null) return null;
				// Only entries strictly younger than MaxCacheAge are served. With a 10-minute
				// maximum, a record set 9 minutes ago is returned, while one set exactly 10
				// minutes ago is cleared to null and reported as a miss.
				if (r.Age < MaxCacheAge) return r.Item;
				_items[cacheKey] = null;
				return null;
			}
		}
		public void Set(string cacheKey, Dcrs3SiteSumLatest rec)
		{
			// The record is built outside the lock and timestamped here, so its age counts from
			// this Set.
			CacheRec r = new CacheRec(cacheKey, rec);
			lock (_items)
			{
				if (!_items.ContainsKey(cacheKey))
				{
					_items.Add(cacheKey, r);
				}
				else
				{
					_items[cacheKey] = r;
				}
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
		public Dcrs3SiteSumLatest Item { get; private set; }
		public object ItemAsObject { get { return Item; } }
		public DateTime Created { get; private set; }
		/// <summary>
		/// Age is measured against UTC time taken at construction.
		/// </summary>
		public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

		public CacheRec(string cacheKey, Dcrs3SiteSumLatest rec)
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
	#endregion
}
