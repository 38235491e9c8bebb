using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Text;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;

namespace VelvoVex.Core.DAO.Objects
{
    #region SQL Table: tg_vu_only_story

[SqlName("tg_vu_only_story", false, true, false, false, false)]
public class TgVuOnlyStory: IDbCrud
{	

//  'rec_id' int(10) unsigned not null 
	[SqlName("rec_id", true, true, false, false, true)]
	public ulong RecId { get; private set; }
	
//  'comp_code' char(10) not null 
	[SqlName("comp_code", false, true, false, false, false)]
	public string CompCode { get; set; }
	
//  'veh_code' char(15) null 
	[SqlName("veh_code", false, true, false, false, false)]
	public string VehCode { get; set; }
	
//  'rec_type' enum(5) not null 
	[SqlName("rec_type", false, true, false, false, false)]
	public string _recType { get { return EnumExtension.GetEnumDescription(RecType); } set { RecType = (ERecType) EnumExtension.Parse(typeof(ERecType), value); }}
    public ERecType RecType { get; set; }
	
//  't' datetime not null 
	[SqlName("t", false, true, false, false, false)]
	public DateTime T { get; set; }
	
//  'mem_code' int(11) signed null 
	[SqlName("mem_code", false, true, false, false, false)]
	public int? MemCode { get; set; }
	
//  'slot' tinyint(2) signed not null 
	[SqlName("slot", false, true, false, false, false)]
	public sbyte Slot { get; set; }
	
//  'matched' enum(7) not null 
	[SqlName("matched", false, true, false, false, false)]
	public string _matched { get { return EnumExtension.GetEnumDescription(Matched); } set { Matched = (EMatched) EnumExtension.Parse(typeof(EMatched), value); }}
    public EMatched Matched { get; set; }
	
//  'card_type' enum(8) not null 
	[SqlName("card_type", false, true, false, false, false)]
	public string _cardType { get { return EnumExtension.GetEnumDescription(CardType); } set { CardType = (ECardType) EnumExtension.Parse(typeof(ECardType), value); }}
    public ECardType CardType { get; set; }
	
//  'card_no_short' char(14) null 
	[SqlName("card_no_short", false, true, false, false, false)]
	public string CardNoShort { get; set; }
	
//  'card_no_end' char(14) null 
	[SqlName("card_no_end", false, true, false, false, false)]
	public string CardNoEnd { get; set; }
	
//  'orig_id' int(10) unsigned null 
	[SqlName("orig_id", false, true, false, false, false)]
	public ulong? OrigId { get; set; }
	
//  'c0' char(50) not null 
	[SqlName("c0", false, true, false, false, false)]
	public string C0 { get; set; }
	
//  'c1' tinyint(4) unsigned not null 
	[SqlName("c1", false, true, false, false, false)]
	public byte C1 { get; set; }
	
//  'c2' tinyint(4) unsigned not null 
	[SqlName("c2", false, true, false, false, false)]
	public byte C2 { get; set; }
	
//  'c3' tinyint(4) unsigned not null 
	[SqlName("c3", false, true, false, false, false)]
	public byte C3 { get; set; }
	
//  'c4' tinyint(4) unsigned not null 
	[SqlName("c4", false, true, false, false, false)]
	public byte C4 { get; set; }
	
//  'c5' char(50) not null 
	[SqlName("c5", false, true, false, false, false)]
	public string C5 { get; set; }
	
//  'c6' int(11) unsigned not null 
	[SqlName("c6", false, true, false, false, false)]
	public uint C6 { get; set; }
	
//  'c7' char(50) not null 
	[SqlName("c7", false, true, false, false, false)]
	public string C7 { get; set; }
	
//  'fl_story' int(11) signed null 
	[SqlName("fl_story", false, true, false, false, false)]
	public int? FlStory { get; set; }
#region Structs



    public enum ERecType
    {
        [System.ComponentModel.Description("act")]
        act,
        //act

        [System.ComponentModel.Description("place")]
        place,
        //place

        [System.ComponentModel.Description("spec")]
        spec,
        //spec

        [System.ComponentModel.Description("infringe")]
        infringe,
        //infringe

        [System.ComponentModel.Description("event")]
        @event,
        //event

        [System.ComponentModel.Description("fault")]
        fault,
        //fault

        [System.ComponentModel.Description("warning")]
        warning,
        //warning

        [System.ComponentModel.Description("speed")]
        speed,
        //speed

        [System.ComponentModel.Description("chart_infringe")]
        chartInfringe,
        //chart_infringe

        [System.ComponentModel.Description("note")]
        note,
        //note

        [System.ComponentModel.Description("shift")]
        shift,
        //shift

        [System.ComponentModel.Description("place_i")]
        placeI,
        //place_i

        [System.ComponentModel.Description("infringe_m")]
        infringeM,
        //infringe_m

        [System.ComponentModel.Description("warning_m")]
        warningM,
        //warning_m

    }
    public enum EMatched
    {
        [System.ComponentModel.Description("undefined")]
        undefined,
        //undefined

        [System.ComponentModel.Description("no_driver")]
        noDriver,
        //no_driver

        [System.ComponentModel.Description("unknown_driver")]
        unknownDriver,
        //unknown_driver

        [System.ComponentModel.Description("known_driver_unmatched")]
        knownDriverUnmatched,
        //known_driver_unmatched

        [System.ComponentModel.Description("known_driver_matched")]
        knownDriverMatched,
        //known_driver_matched

    }
    public enum ECardType
    {
        [System.ComponentModel.Description("reserved")]
        reserved,
        //reserved

        [System.ComponentModel.Description("driver")]
        driver,
        //driver

        [System.ComponentModel.Description("workshop")]
        workshop,
        //workshop

        [System.ComponentModel.Description("control")]
        control,
        //control

        [System.ComponentModel.Description("company")]
        company,
        //company

        [System.ComponentModel.Description("manufacturing")]
        manufacturing,
        //manufacturing

        [System.ComponentModel.Description("vehicle")]
        vehicle,
        //vehicle

        [System.ComponentModel.Description("motion")]
        motion,
        //motion

        [System.ComponentModel.Description("rfu")]
        rfu,
        //rfu

        [System.ComponentModel.Description("unknown")]
        unknown,
        //unknown
    }
    #endregion Structs

	public string ToString_PrimaryKey() { return $"[PK RecId='{RecId}' ]"; }
	public override string ToString() { return $"[TgVuOnlyStory RecId='{RecId}' CompCode='{CompCode}' VehCode='{VehCode}' RecType='{RecType}' T='{T.MyDt()}' MemCode='{MemCode}' Slot='{Slot}' Matched='{Matched}' CardType='{CardType}' CardNoShort='{CardNoShort}' CardNoEnd='{CardNoEnd}' OrigId='{OrigId}' C0='{C0}' C1='{C1}' C2='{C2}' C3='{C3}' C4='{C4}' C5='{C5}' C6='{C6}' C7='{C7}' FlStory='{FlStory}' ]"; }
	
	// Constructor user
	public TgVuOnlyStory(String compCode, String vehCode, ERecType recType, DateTime t, int? memCode, sbyte slot, EMatched matched, ECardType cardType, String cardNoShort, String cardNoEnd, ulong? origId, String c0, byte c1, byte c2, byte c3, byte c4, String c5, uint c6, String c7, int? flStory)
	{
		CompCode = compCode;
		VehCode = vehCode;
		RecType = recType;
		T = t;
		MemCode = memCode;
		Slot = slot;
		Matched = matched;
		CardType = cardType;
		CardNoShort = cardNoShort;
		CardNoEnd = cardNoEnd;
		OrigId = origId;
		C0 = c0;
		C1 = c1;
		C2 = c2;
		C3 = c3;
		C4 = c4;
		C5 = c5;
		C6 = c6;
		C7 = c7;
		FlStory = flStory;
	}
	
	// Constructor reader
	TgVuOnlyStory(ulong recId, String compCode, String vehCode, String recType, DateTime t, int? memCode, sbyte slot, String matched, String cardType, String cardNoShort, String cardNoEnd, ulong? origId, String c0, byte c1, byte c2, byte c3, byte c4, String c5, uint c6, String c7, int? flStory)
	{
		RecId = recId;
		CompCode = compCode;
		VehCode = vehCode;
		_recType = recType;
		T = t;
		MemCode = memCode;
		Slot = slot;
		_matched = matched;
		_cardType = cardType;
		CardNoShort = cardNoShort;
		CardNoEnd = cardNoEnd;
		OrigId = origId;
		C0 = c0;
		C1 = c1;
		C2 = c2;
		C3 = c3;
		C4 = c4;
		C5 = c5;
		C6 = c6;
		C7 = c7;
		FlStory = flStory;
	}


	// Update one record, matching by master index
	public string Update(ISql sql)
	{
		string q = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(q);
		return q;
	}

	/// <summary>Inserts new table row. Affects indexing for table: tg_vu_only_story</summary>
	public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.Default); }
	/// <summary>Inserts new table row. Affects indexing for table: tg_vu_only_story</summary>
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) 
	{
		string q = SqlAtt.GetInsertQuery(this, false, insertOption);
		sql.ExecNon(q);
		RecId = (ulong) sql.LastInsertID;
		return q;
	}



	public static TgVuOnlyStory Select(ISql sql, ulong recId, bool useCache = false)
	{
		if (useCache)
		{
			var cacheKey = $"PK_{recId}";
			TgVuOnlyStory cachedRec = _cache.Get(cacheKey);
			if (cachedRec != null) return cachedRec;
			cachedRec = Select(sql, recId, false);
			_cache.Set(cacheKey, cachedRec);
			return cachedRec;
		}

		string q = SelectFieldList + " WHERE `tg_vu_only_story`.`rec_id` = " + sql.Esc(recId);
		using(var r = sql.Exec(q))
		{
			if (r.Read()) return PopRec(r);
			return null;
		}

	}


	public static TgVuOnlyStory Select(ISql sql, string compCode, string vehCode, ERecType recType, sbyte slot, DateTime t, bool useCache = false)
	{
		if (useCache)
		{
			var cacheKey = $"UK0_{compCode}_{vehCode}_{recType}_{slot}_{t.MyDt()}";
			TgVuOnlyStory cachedRec = _cache.Get(cacheKey);
			if (cachedRec != null) return cachedRec;
			cachedRec = Select(sql, compCode, vehCode, recType, slot, t, false);
			_cache.Set(cacheKey, cachedRec);
			return cachedRec;
		}

		string q = SelectFieldList + " WHERE `tg_vu_only_story`.`comp_code` = " + sql.Esc(compCode) + " AND `tg_vu_only_story`.`veh_code` = " + sql.Esc(vehCode) + " AND `tg_vu_only_story`.`rec_type` = " + sql.Esc((object)recType) + " AND `tg_vu_only_story`.`slot` = " + sql.Esc((short)slot) + " AND `tg_vu_only_story`.`t` = " + sql.Esc(t);
		using(var r = sql.Exec(q))
		{
			if (r.Read()) return PopRec(r);
			return null;
		}

	}


	public static List<TgVuOnlyStory> SelectList(ISql sql, string where = null, bool addResultToCache = false)
	{
		var q = SelectFieldList;
		if (!string.IsNullOrEmpty(where)) q += " WHERE " + where;

		return SelectList_Int(sql, q, addResultToCache);
	}


	public static List<TgVuOnlyStory> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
	{
		var q = $"SELECT `tg_vu_only_story`.`rec_id`, `tg_vu_only_story`.`comp_code`, `tg_vu_only_story`.`veh_code`, `tg_vu_only_story`.`rec_type`, `tg_vu_only_story`.`t`, `tg_vu_only_story`.`mem_code`, `tg_vu_only_story`.`slot`, `tg_vu_only_story`.`matched`, `tg_vu_only_story`.`card_type`, `tg_vu_only_story`.`card_no_short`, `tg_vu_only_story`.`card_no_end`, `tg_vu_only_story`.`orig_id`, `tg_vu_only_story`.`c0`, `tg_vu_only_story`.`c1`, `tg_vu_only_story`.`c2`, `tg_vu_only_story`.`c3`, `tg_vu_only_story`.`c4`, `tg_vu_only_story`.`c5`, `tg_vu_only_story`.`c6`, `tg_vu_only_story`.`c7`, `tg_vu_only_story`.`fl_story` FROM `tg_vu_only_story` JOIN " + join;
		if (!string.IsNullOrEmpty(where)) q += " WHERE " + where;

		return SelectList_Int(sql, q, addResultToCache);
	}

	// Private: Query main  
	private const string SelectFieldList = "SELECT `tg_vu_only_story`.`rec_id`, `tg_vu_only_story`.`comp_code`, `tg_vu_only_story`.`veh_code`, `tg_vu_only_story`.`rec_type`, `tg_vu_only_story`.`t`, `tg_vu_only_story`.`mem_code`, `tg_vu_only_story`.`slot`, `tg_vu_only_story`.`matched`, `tg_vu_only_story`.`card_type`, `tg_vu_only_story`.`card_no_short`, `tg_vu_only_story`.`card_no_end`, `tg_vu_only_story`.`orig_id`, `tg_vu_only_story`.`c0`, `tg_vu_only_story`.`c1`, `tg_vu_only_story`.`c2`, `tg_vu_only_story`.`c3`, `tg_vu_only_story`.`c4`, `tg_vu_only_story`.`c5`, `tg_vu_only_story`.`c6`, `tg_vu_only_story`.`c7`, `tg_vu_only_story`.`fl_story` FROM `tg_vu_only_story`";
	
	// Private: Query reader / cacher
	private static List<TgVuOnlyStory> SelectList_Int(ISql sql, string query, bool addResultToCache)
	{
		var ret = new List<TgVuOnlyStory>();
		using (var r = sql.Exec(query))
		{
			while (r.Read()) ret.Add(PopRec(r));
		}

		// Add to cache
		if (addResultToCache) 
		{
			foreach(var item in ret) 
			{
				string cacheKey = $"PK_{item.RecId}";
				_cache.Set(cacheKey, item);
			}
		}
		return ret;
	}

	private static TgVuOnlyStory PopRec(IRtMySqlDataReader r)
	{
		return new TgVuOnlyStory(r.GetUInt64(0), r.GetString(1), r.GetStringN(2), r.GetString(3), r.GetDateTime(4), r.GetInt32N(5), r.GetSByte(6), r.GetString(7), r.GetString(8), r.GetStringN(9), r.GetStringN(10), r.GetUInt64N(11), r.GetString(12), r.GetByte(13), r.GetByte(14), r.GetByte(15), r.GetByte(16), r.GetString(17), r.GetUInt32(18), r.GetString(19), r.GetInt32N(20));
	}


	public static void BulkInsert(ISql sql, IEnumerable<TgVuOnlyStory> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
	{
		if (items == null || items.Count() == 0) return;
		
		var sb = new StringBuilder();
		foreach(var item in items)
		{
			if (sb.Length == 0)
				sb.Append( SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption) );
			else
				sb.Append(", ");
				
			sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
			
			// If query is very long, flush it to server
			if (sb.Length > 1024 * 1023)
			{
				sql.ExecNon(sb);
				sb.Length = 0;
			}
		}

		// If query has any length, flush it to server
		if (sb.Length > 0) sql.ExecNon(sb);

	}

	public static string SqlTableName => "`tg_vu_only_story`";

	#region Cache

	private static readonly Cache _cache = new Cache();
	
	private class Cache : IAutoCache
	{
		private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
		
		public IEnumerable<ICacheRec> Items 
		{
			get
			{
				lock (_items)
				{
					var ret = new List<ICacheRec>(_items.Count);
					foreach(var item in _items.Values) ret.Add(item);
					return ret;
				}
			}
		}
		

		/// <summary> Instance is registered in AutoCache (if not already was registered)</summary>
		public Cache()
		{
			MaxCacheAge = AutoCache.RegisterCache(this);
		}
		
		public TimeSpan MaxCacheAge { get; set; }
		
		public string CacheTableName => "tg_vu_only_story";

		public void Flush()
		{
			lock(_items) _items.Clear();
		}
		
		public int Count()
		{
			return _items.Count();
		}
		
		public TgVuOnlyStory Get(string cacheKey)
		{
			lock(_items)
			{
				// Find item in cache using cache key (PrimaryKey or an UniqueKey)
				if (!_items.ContainsKey(cacheKey)) return null;
				var cachedRec = _items[cacheKey];
				if (cachedRec == null) return null;

				// Check if cached TgVuOnlyStory item is expired... (age-out)
				if (cachedRec.Age < MaxCacheAge) return cachedRec.Item;
				
				// Remove expired item	
				_items[cacheKey] = null;
				return null;
			}
		}
		
		public void Set(string cacheKey, TgVuOnlyStory rec)
		{
			// Add if new, overwrite if existing... 
			            
            var cachedRec = new CacheRec(cacheKey, rec);
			lock(_items)
			{
				if (!_items.ContainsKey(cacheKey)) 
				{
					_items.Add(cacheKey, cachedRec);
				}
				else 
				{
					_items[cacheKey] = cachedRec;
				}
			}
		}
		
		public override string ToString()
		{
			return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
		}
	}
	
	/// <summary>record+timestamp</summary>
	private class CacheRec: ICacheRec
	{
		public string CacheKey { get; private set; }
		public TgVuOnlyStory Item  { get; private set; }
		// ICacheRec members
		public object ItemAsObject => Item;

		public DateTime Created { get; private set; }
		public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
		
		public CacheRec(string cacheKey, TgVuOnlyStory rec)
		{
			CacheKey = cacheKey;
			Item = rec;
			Created = DateTime.UtcNow;
		}

		public override string ToString() { return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']"; }
	}
	#endregion Cache

	public static class SqlFieldNames
	{
		public static string RecId => "`tg_vu_only_story`.`rec_id`";
		public static string CompCode => "`tg_vu_only_story`.`comp_code`";
		public static string VehCode => "`tg_vu_only_story`.`veh_code`";
		public static string RecType => "`tg_vu_only_story`.`rec_type`";
		public static string T => "`tg_vu_only_story`.`t`";
		public static string MemCode => "`tg_vu_only_story`.`mem_code`";
		public static string Slot => "`tg_vu_only_story`.`slot`";
		public static string Matched => "`tg_vu_only_story`.`matched`";
		public static string CardType => "`tg_vu_only_story`.`card_type`";
		public static string CardNoShort => "`tg_vu_only_story`.`card_no_short`";
		public static string CardNoEnd => "`tg_vu_only_story`.`card_no_end`";
		public static string OrigId => "`tg_vu_only_story`.`orig_id`";
		public static string C0 => "`tg_vu_only_story`.`c0`";
		public static string C1 => "`tg_vu_only_story`.`c1`";
		public static string C2 => "`tg_vu_only_story`.`c2`";
		public static string C3 => "`tg_vu_only_story`.`c3`";
		public static string C4 => "`tg_vu_only_story`.`c4`";
		public static string C5 => "`tg_vu_only_story`.`c5`";
		public static string C6 => "`tg_vu_only_story`.`c6`";
		public static string C7 => "`tg_vu_only_story`.`c7`";
		public static string FlStory => "`tg_vu_only_story`.`fl_story`";
	}
	
}
	#endregion SQL Table
}  // Obj
