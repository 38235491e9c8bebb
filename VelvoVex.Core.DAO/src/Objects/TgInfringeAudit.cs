/*
 * Maps rows of the MySQL table tg_infringe_audit to typed objects and back. Reads use a fixed
 * column list whose positions PopRec depends on. The private constructor turns the text columns
 * dml, infring_type, unforeseen and msi into enums through the underscore-prefixed string
 * properties. Writes go through SqlAtt, which builds UPDATE and INSERT text from this object's
 * attributes, and BulkInsert packs many rows into as few INSERT statements as a size limit allows.
 * A process-wide cache keyed by "PK_" plus the id lets Select and SelectList share loaded rows
 * until they pass an age that AutoCache hands back at registration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
[SqlNameAttribute("tg_infringe_audit", false, true, false, false, false)]
public class TgInfringeAudit : IDbCrud
{
	/// <summary>
	/// Each member's Description text is what _infringType reads and writes for the infring_type
	/// column, so editing a Description changes which stored text maps to that member.
	/// </summary>
	public enum EInfringType
	{
		[Description("wtd")]
		wtd = 0,
		[Description("uk_domestic")]
		ukDomestic = 1,
		[Description("ec_dh")]
		ecDh = 2,
		[Description("uk_domestic_psv")]
		ukDomesticPsv = 3,
		[Description("chart")]
		chart = 4,
		[Description("manual")]
		manual = 5,
		[Description("predrive")]
		predrive = 6,
	}

	/// <summary>
	/// Description texts are what _msi reads and writes for the msi column; c1DayLimit and
	/// c2WorkLimit map to "c1_day_limit" and "c2_work_limit".
	/// </summary>
	public enum EMsi
	{
		[Description("na")]
		na = 0,
		[Description("none")]
		none = 1,
		[Description("c1_day_limit")]
		c1DayLimit = 2,
		[Description("c2_work_limit")]
		c2WorkLimit = 3,
	}

	/// <summary>
	/// The @ prefix makes the keywords false and true usable as member names, while their
	/// Description texts "false" and "true", along with "prov", are what the unforeseen column
	/// holds.
	/// </summary>
	public enum EUnforeseen
	{
		[Description("false")]
		@false = 0,
		[Description("prov")]
		prov = 1,
		[Description("true")]
		@true = 2,
	}

	/// <summary>
	/// Description texts are what _dml reads and writes for the dml column.
	/// </summary>
	public enum EDml
	{
		[Description("insert")]
		insert = 0,
		[Description("update")]
		update = 1,
		[Description("delete")]
		delete = 2,
	}

	/// <summary>
	/// The setter is private: Id is filled only by the private constructor from a read row, or by
	/// Insert from the connection's last insert id.
	/// </summary>
	[SqlNameAttribute("id", true, true, false, false, true)]
	public Int32 Id					{get; private set; }
	[SqlNameAttribute("t", false, true, false, true, false)]
	public DateTime T	{get; set; }
	/// <summary>
	/// Only this string property carries the column attribute. Its getter returns the Description
	/// of Dml, and its setter parses column text back into Dml through EnumExtension.Parse.
	/// </summary>
	[SqlNameAttribute("dml", false, true, false, false, false)]
	public String _dml
	{ get { return Dml.GetEnumDescription(); } set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } }
	/// <summary>
	/// Typed view of the dml column. It has no column attribute of its own and is stored through
	/// _dml.
	/// </summary>
	public EDml Dml { get; set; }
	[SqlNameAttribute("rec_id", false, true, false, false, false)]
	public Int32 RecId			{get; set; }
	[SqlNameAttribute("comp_code", false, true, false, false, false)]
	public String CompCode		{get; set; }
	[SqlNameAttribute("mem_code", false, true, false, false, false)]
	public Int32 MemCode		{get; set; }
	[SqlNameAttribute("veh_code", false, true, false, false, false)]
	public String VehCode		{get; set; }
	/// <summary>
	/// Same pattern as _dml: InfringType is stored as its Description text.
	/// </summary>
	[SqlNameAttribute("infring_type", false, true, false, false, false)]
	public String _infringType
	{ get { return InfringType.GetEnumDescription(); } set { InfringType = (EInfringType)EnumExtension.Parse(typeof(EInfringType), value); } }
	public EInfringType InfringType { get; set; }
	[SqlNameAttribute("duty", false, true, false, false, false)]
	public Int32? Duty			{get; set; }
	[SqlNameAttribute("site", false, true, false, false, false)]
	public Int32? Site			{get; set; }
	[SqlNameAttribute("code", false, true, false, false, false)]
	public String Code			{get; set; }
	[SqlNameAttribute("t_inf", false, true, false, false, false)]
	public DateTime TInf		{get; set; }
	[SqlNameAttribute("extra", false, true, false, false, false)]
	public String Extra			{get; set; }
	[SqlNameAttribute("gfp_type", false, true, false, false, false)]
	public String GfpType		{get; set; }
	[SqlNameAttribute("gfp_band", false, true, false, false, false)]
	public Byte? GfpBand		{get; set; }
	[SqlNameAttribute("gfp_points", false, true, false, false, false)]
	public Decimal? GfpPoints	{get; set; }
	[SqlNameAttribute("gfp_value", false, true, false, false, false)]
	public Decimal? GfpValue	{get; set; }
	/// <summary>
	/// Same pattern as _dml for the unforeseen column.
	/// </summary>
	[SqlNameAttribute("unforeseen", false, true, false, false, false)]
	public String _unforeseen
	{ get { return Unforeseen.GetEnumDescription(); } set { Unforeseen = (EUnforeseen)EnumExtension.Parse(typeof(EUnforeseen), value); } }
	public EUnforeseen Unforeseen { get; set; }
	[SqlNameAttribute("unforeseen_id", false, true, false, false, false)]
	public Int32? UnforeseenId	{get; set; }
	/// <summary>
	/// Same pattern as _dml for the msi column.
	/// </summary>
	[SqlNameAttribute("msi", false, true, false, false, false)]
	public String _msi
	{ get { return Msi.GetEnumDescription(); } set { Msi = (EMsi)EnumExtension.Parse(typeof(EMsi), value); } }
	public EMsi Msi { get; set; }
	[SqlNameAttribute("deleted", false, true, false, false, false)]
	public SByte Deleted		{get; set; }
	[SqlNameAttribute("delete_t", false, true, false, false, false)]
	public DateTime? DeleteT	{get; set; }
	[SqlNameAttribute("rec_id_at_delete", false, true, false, false, false)]
	public Int32? RecIdAtDelete	{get; set; }
	[SqlNameAttribute("summarised", false, true, false, false, false)]
	public Boolean? Summarised	{get; set; }
	[SqlNameAttribute("summarised_gfp", false, true, false, false, false)]
	public Boolean? SummarisedGfp	{get; set; }
	[SqlNameAttribute("summarised_waci", false, true, false, false, false)]
	public Boolean? SummarisedWaci	{get; set; }
	[SqlNameAttribute("summarised_risk", false, true, false, false, false)]
	public Boolean? SummarisedRisk	{get; set; }
	[SqlNameAttribute("summarised_changed", false, true, false, false, false)]
	public Boolean? SummarisedChanged	{get; set; }
	[SqlNameAttribute("summarised_gfp_changed", false, true, false, false, false)]
	public Boolean? SummarisedGfpChanged	{get; set; }
	[SqlNameAttribute("summarised_waci_changed", false, true, false, false, false)]
	public Boolean? SummarisedWaciChanged	{get; set; }
	[SqlNameAttribute("summarised_risk_changed", false, true, false, false, false)]
	public Boolean? SummarisedRiskChanged	{get; set; }
	[SqlNameAttribute("relaxed_reg", false, true, false, false, false)]
	public Int32? RelaxedReg	{get; set; }
	[SqlNameAttribute("mysql_user", false, true, false, false, false)]
	public String MysqlUser		{get; set; }

	/// <summary>
	/// For example, a row with id 42 gives "[PK Id='42' ]".
	/// </summary>
	[DebuggerStepThrough]
	public string ToString_PrimaryKey()
	{
		return String.Format("[PK Id='{0}' ]", Id);
	}

	[DebuggerStepThrough]
	public override string ToString() {
		// Lists every column except T. The dates go through MyDt, and the enum properties appear
		// as member names, not as their column Description text.
		return string.Format("[TgInfringeAudit Id='{0}' Dml='{1}' RecId='{2}' CompCode='{3}' MemCode='{4}' VehCode='{5}' InfringType='{6}' Duty='{7}' Site='{8}' Code='{9}' TInf='{10}' Extra='{11}' GfpType='{12}' GfpBand='{13}' GfpPoints='{14}' GfpValue='{15}' Unforeseen='{16}' UnforeseenId='{17}' Msi='{18}' Deleted='{19}' DeleteT='{20}' RecIdAtDelete='{21}' Summarised='{22}' SummarisedGfp='{23}' SummarisedWaci='{24}' SummarisedRisk='{25}' SummarisedChanged='{26}' SummarisedGfpChanged='{27}' SummarisedWaciChanged='{28}' SummarisedRiskChanged='{29}' RelaxedReg='{30}' MysqlUser='{31}' ]", Id, Dml, RecId, CompCode, MemCode, VehCode, InfringType, Duty, Site, Code, TInf.MyDt(), Extra, GfpType, GfpBand, GfpPoints, GfpValue, Unforeseen, UnforeseenId, Msi, Deleted, DeleteT.MyDt(), RecIdAtDelete, Summarised, SummarisedGfp, SummarisedWaci, SummarisedRisk, SummarisedChanged, SummarisedGfpChanged, SummarisedWaciChanged, SummarisedRiskChanged, RelaxedReg, MysqlUser);
	}

	/// <summary>
	/// Takes every column except id and t, so a new object has Id 0 and T at the default DateTime
	/// until Insert sets Id or a caller sets T.
	/// </summary>
	[DebuggerStepThrough]
	public TgInfringeAudit(EDml dml, Int32 recId, String compCode, Int32 memCode, String vehCode, EInfringType infringType, Int32? duty, Int32? site, String code, DateTime tInf, String extra, String gfpType, Byte? gfpBand, Decimal? gfpPoints, Decimal? gfpValue, EUnforeseen unforeseen, Int32? unforeseenId, EMsi msi, SByte deleted, DateTime? deleteT, Int32? recIdAtDelete, Boolean? summarised, Boolean? summarisedGfp, Boolean? summarisedWaci, Boolean? summarisedRisk, Boolean? summarisedChanged, Boolean? summarisedGfpChanged, Boolean? summarisedWaciChanged, Boolean? summarisedRiskChanged, Int32? relaxedReg, String mysqlUser)
	{
		Dml			= dml;
		RecId		= recId;
		CompCode	= compCode;
		MemCode		= memCode;
		VehCode		= vehCode;
		InfringType	= infringType;
		Duty		= duty;
		Site		= site;
		Code		= code;
		TInf		= tInf;
		Extra		= extra;
		GfpType		= gfpType;
		GfpBand		= gfpBand;
		GfpPoints	= gfpPoints;
		GfpValue	= gfpValue;
		Unforeseen	= unforeseen;
		UnforeseenId	= unforeseenId;
		Msi			= msi;
		Deleted		= deleted;
		DeleteT		= deleteT;
		RecIdAtDelete	= recIdAtDelete;
		Summarised	= summarised;
		SummarisedGfp	= summarisedGfp;
		SummarisedWaci	= summarisedWaci;
		SummarisedRisk	= summarisedRisk;
		SummarisedChanged	= summarisedChanged;
		SummarisedGfpChanged	= summarisedGfpChanged;
		SummarisedWaciChanged	= summarisedWaciChanged;
		SummarisedRiskChanged	= summarisedRiskChanged;
		RelaxedReg	= relaxedReg;
		MysqlUser	= mysqlUser;
	}

	/// <summary>
	/// Used only by PopRec. The enum columns arrive as text and are assigned through the underscore
	/// properties, whose setters parse them into the typed enum properties.
	/// </summary>
	[DebuggerStepThrough]
	private TgInfringeAudit(Int32 id, DateTime t, String dml, Int32 recId, String compCode, Int32 memCode, String vehCode, String infringType, Int32? duty, Int32? site, String code, DateTime tInf, String extra, String gfpType, Byte? gfpBand, Decimal? gfpPoints, Decimal? gfpValue, String unforeseen, Int32? unforeseenId, String msi, SByte deleted, DateTime? deleteT, Int32? recIdAtDelete, Boolean? summarised, Boolean? summarisedGfp, Boolean? summarisedWaci, Boolean? summarisedRisk, Boolean? summarisedChanged, Boolean? summarisedGfpChanged, Boolean? summarisedWaciChanged, Boolean? summarisedRiskChanged, Int32? relaxedReg, String mysqlUser)
	{
		Id			= id;
		T			= t;
		// Assigning through _dml rather than Dml runs the parse in its setter.
		_dml		= dml;
		RecId		= recId;
		CompCode	= compCode;
		MemCode		= memCode;
		VehCode		= vehCode;
		_infringType	= infringType;
		Duty		= duty;
		Site		= site;
		Code		= code;
		TInf		= tInf;
		Extra		= extra;
		GfpType		= gfpType;
		GfpBand		= gfpBand;
		GfpPoints	= gfpPoints;
		GfpValue	= gfpValue;
		_unforeseen	= unforeseen;
		UnforeseenId	= unforeseenId;
		_msi		= msi;
		Deleted		= deleted;
		DeleteT		= deleteT;
		RecIdAtDelete	= recIdAtDelete;
		Summarised	= summarised;
		SummarisedGfp	= summarisedGfp;
		SummarisedWaci	= summarisedWaci;
		SummarisedRisk	= summarisedRisk;
		SummarisedChanged	= summarisedChanged;
		SummarisedGfpChanged	= summarisedGfpChanged;
		SummarisedWaciChanged	= summarisedWaciChanged;
		SummarisedRiskChanged	= summarisedRiskChanged;
		RelaxedReg	= relaxedReg;
		MysqlUser	= mysqlUser;
	}

	[DebuggerStepThrough]
	public string Update(ISql sql)
	{
		// SqlAtt builds the statement from this object's attributed properties. The text is also
		// returned so callers can log what ran.
		string qry = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(qry);
		return qry;
	}

	[DebuggerStepThrough]
	public string Insert(ISql sql)
	{
		// Shorthand for the normal insert option.
		return Insert(sql, SqlAtt.EInsertOption.Normal);
	}

	[DebuggerStepThrough]
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
	{
		// The second argument false is the same flag BulkInsert passes as includePrimaryKey, so
		// the statement here is built with that flag off.
		string qry = SqlAtt.GetInsertQuery(this, false, insertOption);
		sql.ExecNon(qry);
		// Reads the connection's last insert id right after the statement, casting it to int, so
		// Id reflects the new row only if nothing else inserts on this connection in between.
		Id = (int)sql.LastInsertID;
		return qry;
	}

	/// <summary>
	/// Backtick-quoted for MySQL, ready to drop into hand-built queries.
	/// </summary>
	public static string SqlTableName { get { return "`tg_infringe_audit`"; } }

	/// <summary>
	/// One static cache per process, shared by every thread. Cache and CacheRec take care of
	/// locking and ageing.
	/// </summary>
	private static readonly Cache _cache = new Cache();

	/// <summary>
	/// Table-qualified, backtick-quoted column names for building where and join clauses. They
	/// match the names in SELECT_FIELD_LIST_NO_FROM, which keeps them unambiguous when
	/// SelectList_WithJoin brings in other tables.
	/// </summary>
	public static class SqlFieldNames
	{
		public static string Id					{ get { return "`tg_infringe_audit`.`id`"; } }
		public static string T					{ get { return "`tg_infringe_audit`.`t`"; } }
		public static string Dml				{ get { return "`tg_infringe_audit`.`dml`"; } }
		public static string RecId				{ get { return "`tg_infringe_audit`.`rec_id`"; } }
		public static string CompCode			{ get { return "`tg_infringe_audit`.`comp_code`"; } }
		public static string MemCode			{ get { return "`tg_infringe_audit`.`mem_code`"; } }
		public static string VehCode			{ get { return "`tg_infringe_audit`.`veh_code`"; } }
		public static string InfringType		{ get { return "`tg_infringe_audit`.`infring_type`"; } }
		public static string Duty				{ get { return "`tg_infringe_audit`.`duty`"; } }
		public static string Site				{ get { return "`tg_infringe_audit`.`site`"; } }
		public static string Code				{ get { return "`tg_infringe_audit`.`code`"; } }
		public static string TInf				{ get { return "`tg_infringe_audit`.`t_inf`"; } }
		public static string Extra				{ get { return "`tg_infringe_audit`.`extra`"; } }
		public static string GfpType			{ get { return "`tg_infringe_audit`.`gfp_type`"; } }
		public static string GfpBand			{ get { return "`tg_infringe_audit`.`gfp_band`"; } }
		public static string GfpPoints			{ get { return "`tg_infringe_audit`.`gfp_points`"; } }
		public static string GfpValue			{ get { return "`tg_infringe_audit`.`gfp_value`"; } }
		public static string Unforeseen			{ get { return "`tg_infringe_audit`.`unforeseen`"; } }
		public static string UnforeseenId		{ get { return "`tg_infringe_audit`.`unforeseen_id`"; } }
		public static string Msi				{ get { return "`tg_infringe_audit`.`msi`"; } }
		public static string Deleted			{ get { return "`tg_infringe_audit`.`deleted`"; } }
		public static string DeleteT			{ get { return "`tg_infringe_audit`.`delete_t`"; } }
		public static string RecIdAtDelete		{ get { return "`tg_infringe_audit`.`rec_id_at_delete`"; } }
		public static string Summarised			{ get { return "`tg_infringe_audit`.`summarised`"; } }
		public static string SummarisedGfp		{ get { return "`tg_infringe_audit`.`summarised_gfp`"; } }
		public static string SummarisedWaci		{ get { return "`tg_infringe_audit`.`summarised_waci`"; } }
		public static string SummarisedRisk		{ get { return "`tg_infringe_audit`.`summarised_risk`"; } }
		public static string SummarisedChanged		{ get { return "`tg_infringe_audit`.`summarised_changed`"; } }
		public static string SummarisedGfpChanged		{ get { return "`tg_infringe_audit`.`summarised_gfp_changed`"; } }
		public static string SummarisedWaciChanged		{ get { return "`tg_infringe_audit`.`summarised_waci_changed`"; } }
		public static string SummarisedRiskChanged		{ get { return "`tg_infringe_audit`.`summarised_risk_changed`"; } }
		public static string RelaxedReg			{ get { return "`tg_infringe_audit`.`relaxed_reg`"; } }
		public static string MysqlUser			{ get { return "`tg_infringe_audit`.`mysql_user`"; } }
	}

	/// <summary>
	/// Maps a cache key to a timestamped record. Every read and write of the dictionary inside
	/// Items, Flush, Get and Set locks on _items itself.
	/// </summary>
	private class Cache : IAutoCache
	{
		/// <summary>
		/// A key may map to null once Get has found its record too old. Set later replaces that
		/// null entry.
		/// </summary>
		private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

		/// <summary>
		/// Registering with AutoCache returns the maximum age used by Get. MaxCacheAge stays
		/// settable afterwards.
		/// </summary>
		public Cache() { MaxCacheAge = AutoCache.RegisterCache(this); }

		/// <summary>
		/// Copies the values into a new list while holding the lock, so the caller can walk the
		/// result while other threads change the dictionary.
		/// </summary>
		public IEnumerable<ICacheRec> Items { get { lock (_items) { var lst = new List<ICacheRec>(_items.Count); foreach (CacheRec v in _items.Values) lst.Add(v); return lst; } } }

		public TimeSpan MaxCacheAge { get; set; }

		public string CacheTableName { get { return "tg_infringe_audit"; } }

		public void Flush() { lock (_items) _items.Clear(); }

		public int Count() { return _items.Count(); }

		/// <summary>
		/// Returns null in three cases: the key is absent, its entry is already null, or its record
		/// is at least MaxCacheAge old.
		/// </summary>
		public TgInfringeAudit Get(string cacheKey)
		{
			lock (_items)
			{
				if (!_items.ContainsKey(cacheKey)) return null;
				CacheRec rec = _items[cacheKey];
				if (rec == null) return null;
				// Example: with MaxCacheAge at 5 minutes, a record set 4 minutes ago is returned,
				// while one set 6 minutes ago falls through to the next step.
				if (rec.Age < MaxCacheAge) return rec.Item;
				// The key stays in the dictionary, so ContainsKey remains true for it until Set
				// replaces it or Flush clears everything.
				_items[cacheKey] = null;			// Set item to null to indicate it is known to be stale
				return null;
			}
		}

		/// <summary>
		/// Builds the record outside the lock so that its creation time is taken before waiting. A
		/// later Set for the same key overwrites the earlier record and restarts its age.
		/// </summary>
		public void Set(string cacheKey, TgInfringeAudit rec)
		{
			var item = new CacheRec(cacheKey, rec);
			lock (_items)
			{
				if (!_items.ContainsKey(cacheKey)) _items.Add(cacheKey, item);
				else _items[cacheKey] = item;
			}
		}

		public override string ToString() { return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count); }
	}

	/// <summary>
	/// Wraps one cached object with its key and UTC creation time.
	/// </summary>
	private class CacheRec : ICacheRec
	{
		public string CacheKey { get; private set; }
		public TgInfringeAudit Item { get; private set; }
		public object ItemAsObject { get { return Item; } }
		public DateTime Created { get; private set; }
		/// <summary>
		/// Worked out on every read from UtcNow, with both times in UTC so clock-zone changes do
		/// not shift it.
		/// </summary>
		public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

		public CacheRec(string cacheKey, TgInfringeAudit rec) { CacheKey = cacheKey; Item = rec; Created = DateTime.UtcNow; }

		public override string ToString() { return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey); }
	}

	#region Database methods

	/// <summary>
	/// With useCache false it always queries the database. With useCache true it tries the cache
	/// first and, on a miss, loads the row through the uncached path and stores the result.
	/// </summary>
	[DebuggerStepThrough]
	public static TgInfringeAudit Select(ISql sql, int id, bool useCache = false)
	{
		if (useCache)
		{
			var key = string.Format("PK_{0}", id);
			var rec = _cache.Get(key);
			if (rec != null)
				return rec;
			rec = TgInfringeAudit.Select(sql, id, false);
			// The result is stored even when no row exists. A record holding null reads back from
			// Get as null, so a missing id is queried again on every call.
			_cache.Set(key, rec);
			return rec;
		}
		// The id goes through sql.Esc before being placed into the query text.
		string qry = TgInfringeAudit.SELECT_FIELD_LIST + @" WHERE `tg_infringe_audit`.`id` = " + sql.Esc(id);
		using (var r = sql.Exec(qry))
			return r.Read() ? PopRec(r) : null;
	}

	/// <summary>
	/// where is appended after WHERE exactly as given, so callers must build and escape it
	/// themselves. Null or empty reads the whole table.
	/// </summary>
	[DebuggerStepThrough]
	public static List<TgInfringeAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false)
	{
		string qry = TgInfringeAudit.SELECT_FIELD_LIST;
		if (!string.IsNullOrEmpty(where))
			qry += @" WHERE " + where;
		return SelectList_Int(sql, qry, addResultToCache);
	}

	[DebuggerStepThrough]
	public static List<TgInfringeAudit> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
	{
		// SELECT_FIELD_LIST_NO_FROM ends in a space, which keeps FROM separate from the last
		// column. join must hold the joined table and its ON clause, and column names are best
		// qualified through SqlFieldNames.
		string qry = TgInfringeAudit.SELECT_FIELD_LIST_NO_FROM + "FROM `tg_infringe_audit` JOIN " + join;
		if (!string.IsNullOrEmpty(where))
			qry += @" WHERE " + where;
		return SelectList_Int(sql, qry, addResultToCache);
	}

	/// <summary>
	/// Reads every row into memory before returning. With addResultToCache, each row is stored
	/// under the same "PK_" key Select uses, so a later cached Select for that id can skip the
	/// database.
	/// </summary>
	private static List<TgInfringeAudit> SelectList_Int(ISql sql, string query, bool addResultToCache)
	{
		var lst = new List<TgInfringeAudit>();
		// The reader is disposed once all rows are read, before any caching starts.
		using (var r = sql.Exec(query))
			while (r.Read()) lst.Add(PopRec(r));
		if (addResultToCache)
			foreach (var irec in lst)
			{
				var key = string.Format("PK_{0}", irec.Id);
				_cache.Set(key, irec);
			}
		return lst;
	}

	/// <summary>
	/// Column order here fixes the positions PopRec reads, so adding, removing or reordering a
	/// column must be matched there.
	/// </summary>
	private const string SELECT_FIELD_LIST_NO_FROM = @"SELECT `tg_infringe_audit`.`id`, `tg_infringe_audit`.`t`, `tg_infringe_audit`.`dml`, `tg_infringe_audit`.`rec_id`, `tg_infringe_audit`.`comp_code`, `tg_infringe_audit`.`mem_code`, `tg_infringe_audit`.`veh_code`, `tg_infringe_audit`.`infring_type`, `tg_infringe_audit`.`duty`, `tg_infringe_audit`.`site`, `tg_infringe_audit`.`code`, `tg_infringe_audit`.`t_inf`, `tg_infringe_audit`.`extra`, `tg_infringe_audit`.`gfp_type`, `tg_infringe_audit`.`gfp_band`, `tg_infringe_audit`.`gfp_points`, `tg_infringe_audit`.`gfp_value`, `tg_infringe_audit`.`unforeseen`, `tg_infringe_audit`.`unforeseen_id`, `tg_infringe_audit`.`msi`, `tg_infringe_audit`.`deleted`, `tg_infringe_audit`.`delete_t`, `tg_infringe_audit`.`rec_id_at_delete`, `tg_infringe_audit`.`summarised`, `tg_infringe_audit`.`summarised_gfp`, `tg_infringe_audit`.`summarised_waci`, `tg_infringe_audit`.`summarised_risk`, `tg_infringe_audit`.`summarised_changed`, `tg_infringe_audit`.`summarised_gfp_changed`, `tg_infringe_audit`.`summarised_waci_changed`, `tg_infringe_audit`.`summarised_risk_changed`, `tg_infringe_audit`.`relaxed_reg`, `tg_infringe_audit`.`mysql_user` ";
	/// <summary>
	/// Full query against this table alone. SelectList appends WHERE to it and Select appends an id
	/// test.
	/// </summary>
	private const string SELECT_FIELD_LIST = SELECT_FIELD_LIST_NO_FROM + "FROM `tg_infringe_audit`";

	/// <summary>
	/// Reads columns 0 to 32 by position in the order of SELECT_FIELD_LIST_NO_FROM. Nullable
	/// columns use the N-suffixed getters, and the enum columns are read as strings for the private
	/// constructor to parse.
	/// </summary>
	private static TgInfringeAudit PopRec(IRtMySqlDataReader r)
	{
		return new TgInfringeAudit(r.GetInt32(0), r.GetDateTime(1), r.GetString(2), r.GetInt32(3), r.GetString(4), r.GetInt32(5), r.GetStringN(6), r.GetString(7), r.GetInt32N(8), r.GetInt32N(9), r.GetString(10), r.GetDateTime(11), r.GetString(12), r.GetStringN(13), r.GetByteN(14), r.GetDecimalN(15), r.GetDecimalN(16), r.GetString(17), r.GetInt32N(18), r.GetString(19), r.GetSByte(20), r.GetDateTimeN(21), r.GetInt32N(22), r.GetBooleanN(23), r.GetBooleanN(24), r.GetBooleanN(25), r.GetBooleanN(26), r.GetBooleanN(27), r.GetBooleanN(28), r.GetBooleanN(29), r.GetBooleanN(30), r.GetInt32N(31), r.GetStringN(32));
	}

	/// <summary>
	/// Sends nothing when items is null or empty. Otherwise it writes one header per statement,
	/// followed by comma-separated row values built by SqlAtt.
	/// </summary>
	[DebuggerStepThrough]
	public static void BulkInsert(ISql sql, IEnumerable<TgInfringeAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
	{
		// Count() walks the sequence once before the loop walks it again, so items should be a
		// sequence that can be enumerated twice.
		if (items == null || items.Count() == 0) return;
		var bld = new StringBuilder();
		// That is 1,047,552 characters. The check runs after each row is appended, so one
		// statement can exceed this by up to the length of that row.
		const int limit = 1024 * 1023;
		foreach (TgInfringeAudit item in items)
		{
			// An empty builder means a new statement is starting, either the first one or the one
			// after a flush, so it gets a fresh INSERT header.
			if (bld.Length == 0) bld.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
			else bld.Append(", ");
			bld.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
			if (bld.Length > limit)
			{
				sql.ExecNon(bld);
				// Clearing the builder makes the next item start a new statement with its own
				// header.
				bld.Length = 0;
			}
		}
		// Sends whatever rows are left after the last flush.
		if (bld.Length > 0) sql.ExecNon(bld);
	}

	#endregion
}
}
