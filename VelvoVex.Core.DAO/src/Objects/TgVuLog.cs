using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Datový objekt tabulky `tg_vu_log`.\
/// Generováno aplikací VelvoVex Utility Builder.
/// </summary>
[SqlName("tg_vu_log")]
public class TgVuLog
  : IComparable<TgVuLog>, IDbCrud
{
  /// <summary>
  /// Implementace interface IComparable 
  /// </summary>
  public int CompareTo(TgVuLog? other)
  {
    // Orders by T alone. Two records with the same T compare as equal whatever their RecId, so
    // sorting leaves their relative order to the sort algorithm.
    return this.T.CompareTo(other.T);
  }

  /// <summary>
  /// Sloupec `rec_id`
  /// </summary>
  [SqlName("rec_id", true, true, false, false, true)]
  public ulong RecId { get; private set; }

  /// <summary>
  /// Sloupec `comp_code`
  /// </summary>
  [SqlName("comp_code", false, true, false, false)]
  public string CompCode { get; set; }

  /// <summary>
  /// Sloupec `veh_code`
  /// </summary>
  [SqlName("veh_code", false, true, false, false)]
  public string VehCode { get; set; }

  /// <summary>
  /// Sloupec `t`
  /// </summary>
  [SqlName("t", false, true, false, false)]
  public DateTime T { get; set; }

  /// <summary>
  /// Sloupec `event`
  /// </summary>
  [SqlName("event", false, true, false, false)]
  public string _event
  {
    // The column stores the enum's Description text, not its number. EEvent.begin is written as
    // "begin" and EEvent.end as "end".
    get => this.Event.GetEnumDescription();
    // Rows read from the database arrive as text and are parsed back into EEvent here. The private
    // constructor uses this setter.
    set => this.Event = (EEvent)EnumExtension.Parse(typeof(EEvent), value);
  }

  /// <summary>
  /// Sloupec [event] jako výčtový typ: EEvent
  /// </summary> 
  public EEvent Event { get; set; }

  /// <summary>
  /// Sloupec `mem_code`
  /// </summary>
  [SqlName("mem_code", false, true, false, false)]
  public int? MemCode { get; set; }

  /// <summary>
  /// Sloupec `card_no_short`
  /// </summary>
  [SqlName("card_no_short", false, true, false, false)]
  public string? CardNoShort { get; set; }

  /// <summary>
  /// Sloupec `card_no_end`
  /// </summary>
  [SqlName("card_no_end", false, true, false, false)]
  public string? CardNoEnd { get; set; }

  /// <summary>
  /// Sloupec `odo`
  /// </summary>
  [SqlName("odo", false, true, false, false)]
  public int? Odo { get; set; }

  /// <summary>
  /// Sloupec `matched`
  /// </summary>
  [SqlName("matched", false, true, false, false)]
  public string _matched
  {
    // EMatched.knownDriverMatched (4) goes to the column as "known_driver_matched". Renaming a
    // Description changes both what is written and what can be read back.
    get => this.Matched.GetEnumDescription();
    set => this.Matched = (EMatched)EnumExtension.Parse(typeof(EMatched), value);
  }

  /// <summary>
  /// Sloupec [matched] jako výčtový typ: EMatched
  /// </summary> 
  public EMatched Matched { get; set; }

  /// <summary>
  /// Sloupec `orig_id`
  /// </summary>
  [SqlName("orig_id", false, true, false, false)]
  public uint? OrigId { get; set; }

  /// <summary>
  /// Sloupec `source_vu_iw`
  /// </summary>
  [SqlName("source_vu_iw", false, true, false, false)]
  public bool SourceVuIw { get; set; }

  /// <summary>
  /// Sloupec `source_chart`
  /// </summary>
  [SqlName("source_chart", false, true, false, false)]
  public bool SourceChart { get; set; }

  /// <summary>
  /// Sloupec `source_card_veh_rec`
  /// </summary>
  [SqlName("source_card_veh_rec", false, true, false, false)]
  public bool SourceCardVehRec { get; set; }

  /// <summary>
  /// Sloupec `source_card_place`
  /// </summary>
  [SqlName("source_card_place", false, true, false, false)]
  public bool SourceCardPlace { get; set; }

  /// <summary>
  /// Vrácení primárního klíče objektu jako string pro snadné zobrazení
  /// </summary> 
  [DebuggerStepThrough]
  public string ToString_PrimaryKey()
  {
    return $"[PK RecId='{this.RecId}' ]";
  }

  /// <summary>
  /// Std ToString override
  /// </summary> 
  [DebuggerStepThrough]
  public override string ToString()
  {
    return $"[TgVuLog RecId='{this.RecId}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' T='{this.T.MyDt()}' Event='{this.Event}' MemCode='{this.MemCode}' CardNoShort='{this.CardNoShort}' CardNoEnd='{this.CardNoEnd}' Odo='{this.Odo}' Matched='{this.Matched}' OrigId='{this.OrigId}' SourceVuIw='{this.SourceVuIw}' SourceChart='{this.SourceChart}' SourceCardVehRec='{this.SourceCardVehRec}' SourceCardPlace='{this.SourceCardPlace}' ]";
  }

  /// <summary>
  /// Konstruktor pro vytvoření nového objektu, ještě před uložením do DatClient
  /// </summary>
  [DebuggerStepThrough]
  public TgVuLog(string compCode, string vehCode, DateTime t, EEvent @event, int? memCode, string? cardNoShort, string? cardNoEnd, int? odo, EMatched matched, uint? origId, bool sourceVuIw, bool sourceChart, bool sourceCardVehRec, bool sourceCardPlace)
  {
    this.CompCode = compCode;
    this.VehCode = vehCode;
    this.T = t;
    this.Event = @event;
    this.MemCode = memCode;
    this.CardNoShort = cardNoShort;
    this.CardNoEnd = cardNoEnd;
    this.Odo = odo;
    this.Matched = matched;
    this.OrigId = origId;
    this.SourceVuIw = sourceVuIw;
    this.SourceChart = sourceChart;
    this.SourceCardVehRec = sourceCardVehRec;
    this.SourceCardPlace = sourceCardPlace;
  }

  /// <summary>
  /// Konstruktor pro vytvoření objektu s naplněním aktuálními daty. Private.
  /// </summary>
  /// <param name="recId"> Hodnota sloupce `rec_id`</param>
  /// <param name="compCode"> Hodnota sloupce `comp_code`</param>
  /// <param name="vehCode"> Hodnota sloupce `veh_code`</param>
  /// <param name="t"> Hodnota sloupce `t`</param>
  /// <param name="event"> Hodnota sloupce `event` jako string</param>
  /// <param name="memCode"> Hodnota sloupce `mem_code`</param>
  /// <param name="cardNoShort"> Hodnota sloupce `card_no_short`</param>
  /// <param name="cardNoEnd"> Hodnota sloupce `card_no_end`</param>
  /// <param name="odo"> Hodnota sloupce `odo`</param>
  /// <param name="matched"> Hodnota sloupce `matched` jako string</param>
  /// <param name="origId"> Hodnota sloupce `orig_id`</param>
  /// <param name="sourceVuIw"> Hodnota sloupce `source_vu_iw`</param>
  /// <param name="sourceChart"> Hodnota sloupce `source_chart`</param>
  /// <param name="sourceCardVehRec"> Hodnota sloupce `source_card_veh_rec`</param>
  /// <param name="sourceCardPlace"> Hodnota sloupce `source_card_place`</param>
  [DebuggerStepThrough]
  private TgVuLog(ulong recId, string compCode, string vehCode, DateTime t, string @event, int? memCode, string? cardNoShort, string? cardNoEnd, int? odo, string matched, uint? origId, bool sourceVuIw, bool sourceChart, bool sourceCardVehRec, bool sourceCardPlace)
  {
    this.RecId = recId;
    this.CompCode = compCode;
    this.VehCode = vehCode;
    this.T = t;
    this._event = @event;
    this.MemCode = memCode;
    this.CardNoShort = cardNoShort;
    this.CardNoEnd = cardNoEnd;
    this.Odo = odo;
    this._matched = matched;
    this.OrigId = origId;
    this.SourceVuIw = sourceVuIw;
    this.SourceChart = sourceChart;
    this.SourceCardVehRec = sourceCardVehRec;
    this.SourceCardPlace = sourceCardPlace;
  }

  /// <summary>
  /// Update do DB aktualního objektu, na základě primárního klíče v objektu. Update všch sloupců, které nejsou READ ONLY.
  /// </summary>
  /// <param name="sql">Datový klient MySql</param>
  /// <returns>Proběhlý Update Query</returns>
  [DebuggerStepThrough]
  public string Update(ISql sql)
  {
    // UPDATE málo používám. Relevance vzhledem ke změnám v objektu je až při volání jak Select(), tak při Exec Update.
    var query = SqlAtt.GetUpdateQuery(this);
    sql.ExecNon(query);
    return query;
  }

  /// <summary>
  /// Insert do DB aktualního objektu. Insert již vyplněných hodnot.
  /// </summary>
  [DebuggerStepThrough]
  public string Insert(ISql sql)
  {
    return this.Insert(sql, SqlAtt.EInsertOption.Normal);
  }
  [DebuggerStepThrough]
  public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
  {
    var query = SqlAtt.GetInsertQuery(this, false, insertOption);
    sql.ExecNon(query);
    // LastInsertID is read straight after ExecNon on the same client, so it belongs to this
    // insert. Until this line a new object has RecId 0.
    this.RecId = (ulong)sql.LastInsertID;
    return query;
  }

  /// <summary>
  /// Načíst záznam (zde s primárním klíčem)
  /// </summary>
  /// <returns>Nalezený záznam nebo null, pokud nenalezen</returns>
  [DebuggerStepThrough]
  public static TgVuLog? Select(ISql sql, ulong recId, bool useCache = false)
  {
    // A cache hit returns the same instance that the cache holds. Changes the caller makes to it
    // are seen by later cached reads.
    if (useCache)
    {
      // This is the same key format SelectList_Int uses, for example PK_42, so rows cached by a
      // list read are found here.
      string cacheKey = $"PK_{recId}";
      TgVuLog? found = _cache.Get(cacheKey);
      if (found != null)
        return found;

      found = Select(sql, recId, false);
      // A row that does not exist is stored as null too. Get reports that as a miss, so each
      // cached lookup of a missing key goes to the database again.
      _cache.Set(cacheKey, found);
      return found;
    }
    else
    {
      // Kompozice a spuštění query
      string query = $"{SelectFieldList} WHERE `tg_vu_log`.`rec_id` = {sql.Esc(recId)}";
      using (IRtMySqlDataReader rec = sql.Exec(query))
      {
        if (rec.Read() == false)
          return null;
        return PopRec(rec);
      }
    }
  }

  /// <summary>
  /// Načíst záznam (zde s primárním klíčem)
  /// </summary>
  /// <returns>Nalezený záznam nebo null, pokud nenalezen</returns>
  [DebuggerStepThrough]
  public static TgVuLog? Select(ISql sql, string compCode, string vehCode, DateTime t, EEvent @event, bool useCache = false)
  {
    if (useCache)
    {
      // These keys are kept apart from the PK_ entries. The same row can sit in the cache under
      // both keys, and each entry ages on its own.
      string cacheKey = $"UK0_{compCode}_{vehCode}_{t.MyDt()}_{@event}";
      TgVuLog? found = _cache.Get(cacheKey);
      if (found != null)
        return found;

      found = Select(sql, compCode, vehCode, t, @event, false);
      _cache.Set(cacheKey, found);
      return found;
    }
    else
    {
      // Kompozice a spuštění query
      string query = $"{SelectFieldList} WHERE `tg_vu_log`.`comp_code` = {sql.Esc(compCode)} AND `tg_vu_log`.`veh_code` = {sql.Esc(vehCode)} AND `tg_vu_log`.`t` = {sql.Esc(t)} AND `tg_vu_log`.`event` = {sql.Esc((object)@event)}";
      using (IRtMySqlDataReader rec = sql.Exec(query))
      {
        if (rec.Read() == false)
          return null;
        return PopRec(rec);
      }
    }
  }

  /// <summary>
  /// Načte záznamy a vrací seznam načtených položek
  /// </summary>
  /// <param name="where">Volitelně podmínka ve formátu: FIELD_1=123 AND FIELD_2='abc'</param>
  /// <returns>Načtený seznam instancí tohoto objektu</returns>
  [DebuggerStepThrough]
  public static List<TgVuLog> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
  {
    string query = SelectFieldList;
    // The where text is appended verbatim after WHERE. Any values in it must already be escaped by
    // the caller; the Select overloads use sql.Esc instead.
    if (!string.IsNullOrEmpty(where))
      query = $"{query} WHERE {where}";
    return SelectList_Int(sql, query, addResultToCache);
  }

  /// <summary>
  /// Query s JOIN... V této knihovně musí mít join jiné tabulky, než je tabulka serveru.
  /// </summary>
  [DebuggerStepThrough]
  public static List<TgVuLog> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
  {
    // Only the tg_vu_log columns listed in SelectFieldList are returned, each qualified with the
    // table name. A joined table therefore adds no columns, and PopRec's positions still hold.
    string query = $"{SelectFieldList} {$"JOIN {join}"}";
    if (!string.IsNullOrEmpty(where))
      query = $"{query} WHERE {where}";
    return SelectList_Int(sql, query, addResultToCache);
  }

  // Společný kód SelectList...
  private static List<TgVuLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
  {
    List<TgVuLog> result = new();
    using (IRtMySqlDataReader rdr = sql.Exec(query))
    {
      while (rdr.Read())
      {
        result.Add(PopRec(rdr));
      }
    }

    // Only PK_ keys are filled here. Unique-key lookups still go to the database the first time.
    if (addResultToCache)
    {
      // Přidání položky do cache
      foreach (TgVuLog rec in result)
      {
        string cacheKey = $"PK_{rec.RecId}";
        _cache.Set(cacheKey, rec);
      }
    }

    return result;
  }

  // Naplnění instance z aktuální row v DataReaderu
  private static TgVuLog PopRec(IRtMySqlDataReader r)
  {
    // Ordinals 0 to 14 must follow the column order of SelectFieldList, so adding or moving a
    // column means changing both. Ordinals 5 to 8 and 10 use the N readers because those columns
    // map to nullable properties.
    return new TgVuLog(
      r.GetUInt64(0),
      r.GetString(1),
      r.GetString(2),
      r.GetDateTime(3),
      r.GetString(4),
      r.GetInt32N(5),
      r.GetStringN(6),
      r.GetStringN(7),
      r.GetInt32N(8),
      r.GetString(9),
      r.GetUInt32N(10),
      r.GetBoolean(11),
      r.GetBoolean(12),
      r.GetBoolean(13),
      r.GetBoolean(14)
    );
  }

  /// <summary>
  /// BulkInsert - hromadný insert rekordů...
  /// </summary>
  [DebuggerStepThrough]
  public static void BulkInsert(ISql sql, IEnumerable<TgVuLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
  {
    // Null or empty input sends nothing. Count() enumerates the sequence once and the loop
    // enumerates it again, so a lazy sequence is evaluated twice.
    if (items == null || items.Count() == 0)
    {
      return;
    }

    System.Text.StringBuilder query = new();
    foreach (TgVuLog item in items)
    {
      // An empty builder means a new statement, both for the first item and after each flush. That
      // way every batch gets its own INSERT header.
      if (query.Length == 0)
      {
        // Jsme na začátku = vygenerujeme header a připojíme první řádek...
        query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
      }
      else
      {
        // Existuje více záznamů, odděleno čárkou...
        query.Append(", ");
      }
      query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

      // 1047552 is 1023 × 1024, which is 1 KiB under 1 MiB, and it is counted in characters. The
      // check runs after a row is appended, so a sent statement can exceed it by up to one row.
      if (query.Length > 1047552) // Max packed size...
      {
        sql.ExecNon(query);
        // Resetting the length to zero makes the next item start a fresh header.
        query.Length = 0;
      }
    }

    // This sends the last, partial batch. It is skipped when the final row already triggered a
    // flush.
    if (query.Length > 0)
    {
      sql.ExecNon(query);
    }
  }

  public static string SqlTableName => "`tg_vu_log`";

  /// <summary>
  /// Vnitřní třída, která obsahuje konkrétní názvy SQL položek
  /// </summary>
  public static class SqlFieldNames
  {
    /// <summary>Název sloupce `rec_id`.`rec_id`</summary>
    public static string RecId { get; } = "`tg_vu_log`.`rec_id`";
    /// <summary>Název sloupce `comp_code`.`comp_code`</summary>
    public static string CompCode { get; } = "`tg_vu_log`.`comp_code`";
    /// <summary>Název sloupce `veh_code`.`veh_code`</summary>
    public static string VehCode { get; } = "`tg_vu_log`.`veh_code`";
    /// <summary>Název sloupce `t`.`t`</summary>
    public static string T { get; } = "`tg_vu_log`.`t`";
    /// <summary>Název sloupce `event`.`event`</summary>
    public static string Event { get; } = "`tg_vu_log`.`event`";
    /// <summary>Název sloupce `mem_code`.`mem_code`</summary>
    public static string MemCode { get; } = "`tg_vu_log`.`mem_code`";
    /// <summary>Název sloupce `card_no_short`.`card_no_short`</summary>
    public static string CardNoShort { get; } = "`tg_vu_log`.`card_no_short`";
    /// <summary>Název sloupce `card_no_end`.`card_no_end`</summary>
    public static string CardNoEnd { get; } = "`tg_vu_log`.`card_no_end`";
    /// <summary>Název sloupce `odo`.`odo`</summary>
    public static string Odo { get; } = "`tg_vu_log`.`odo`";
    /// <summary>Název sloupce `matched`.`matched`</summary>
    public static string Matched { get; } = "`tg_vu_log`.`matched`";
    /// <summary>Název sloupce `orig_id`.`orig_id`</summary>
    public static string OrigId { get; } = "`tg_vu_log`.`orig_id`";
    /// <summary>Název sloupce `source_vu_iw`.`source_vu_iw`</summary>
    public static string SourceVuIw { get; } = "`tg_vu_log`.`source_vu_iw`";
    /// <summary>Název sloupce `source_chart`.`source_chart`</summary>
    public static string SourceChart { get; } = "`tg_vu_log`.`source_chart`";
    /// <summary>Název sloupce `source_card_veh_rec`.`source_card_veh_rec`</summary>
    public static string SourceCardVehRec { get; } = "`tg_vu_log`.`source_card_veh_rec`";
    /// <summary>Název sloupce `source_card_place`.`source_card_place`</summary>
    public static string SourceCardPlace { get; } = "`tg_vu_log`.`source_card_place`";
  }

  /// <summary>
  /// Výčet všech známých položek [event]
  /// </summary>
  public enum EEvent
  {
    [Description("begin")]
    begin = 0,
    [Description("end")]
    end = 1,
  }

  /// <summary>
  /// Výčet všech známých položek [matched]
  /// </summary>
  public enum EMatched
  {
    [Description("undefined")]
    undefined = 0,
    [Description("no_driver")]
    noDriver = 1,
    [Description("unknown_driver")]
    unknownDriver = 2,
    [Description("known_driver_unmatched")]
    knownDriverUnmatched = 3,
    [Description("known_driver_matched")]
    knownDriverMatched = 4,
  }

  /// <summary>
  /// Seznam sloupců tabulky pro SELECT...
  /// </summary>
  private const string SelectFieldList = "SELECT `tg_vu_log`.`rec_id`, `tg_vu_log`.`comp_code`, `tg_vu_log`.`veh_code`, `tg_vu_log`.`t`, `tg_vu_log`.`event`, `tg_vu_log`.`mem_code`, `tg_vu_log`.`card_no_short`, `tg_vu_log`.`card_no_end`, `tg_vu_log`.`odo`, `tg_vu_log`.`matched`, `tg_vu_log`.`orig_id`, `tg_vu_log`.`source_vu_iw`, `tg_vu_log`.`source_chart`, `tg_vu_log`.`source_card_veh_rec`, `tg_vu_log`.`source_card_place` FROM `tg_vu_log`";

  /// <summary>
  /// Internal static instance cache
  /// </summary>
  private static readonly Cache _cache = new();

  /// <summary>
  /// Interní třída cache (konkrétní instance pro konkrétní objekt composer DAO)
  /// </summary>
  private class Cache : IAutoCache
  {
    private readonly Dictionary<string, CacheRec> _items = new();
    /// <summary>
    /// Returns a copy taken under the lock, so callers can enumerate it while other threads add or
    /// clear entries.
    /// </summary>
    public IEnumerable<ICacheRec> Items { get { lock (_items) { List<ICacheRec> result = new(_items.Count); foreach (var rec in _items.Values) { result.Add(rec); } return result; } } }
    public TimeSpan MaxCacheAge { get; set; }
    public string CacheTableName => "tg_vu_log";
    /// <summary>
    /// The age limit comes from AutoCache.RegisterCache. Registration happens once, when the static
    /// _cache field is initialised.
    /// </summary>
    public Cache()
    {
      // Musím se zaregistrovat, abych mohl běžet a dbát o aktuální život svých záznamů dle SQL servru
      this.MaxCacheAge = AutoCache.RegisterCache(this);
    }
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
    public TgVuLog? Get(string cacheKey)
    {
      lock (_items)
      {
        if (!_items.ContainsKey(cacheKey))
          return null;

        CacheRec? rec = _items[cacheKey];
        if (rec == null)
          return null;

        // Age is measured from the moment Set created the record. A new Set for the same key
        // starts the age again.
        if (rec.Age < this.MaxCacheAge)
          return rec.Item;

        // The key is kept with a null value rather than removed. Get treats null like a missing
        // key, and the next Set overwrites it.
        _items[cacheKey] = null; // Too old. Will be reloaded
        return null;
      }
    }
    public void Set(string cacheKey, TgVuLog rec)
    {
      CacheRec newRec = new(cacheKey, rec);

      lock (_items)
      {
        if (!_items.ContainsKey(cacheKey))
          _items.Add(cacheKey, newRec);
        else
          _items[cacheKey] = newRec;
      }
    }
    public override string ToString()
    {
      return $"[Cache tableName='{this.CacheTableName}' items='{_items.Count}']";
    }
  }

  /// <summary>
  /// Jeden záznam pro interní cache
  /// </summary>
  private class CacheRec : ICacheRec
  {
    public string CacheKey { get; private set; }
    public TgVuLog? Item { get; private set; }
    public object? ItemAsObject => this.Item;
    public DateTime Created { get; private set; }
    /// <summary>
    /// Using UtcNow on both sides keeps the age free of local time zone and daylight saving shifts.
    /// </summary>
    public TimeSpan Age => DateTime.UtcNow - this.Created;
    public CacheRec(string cacheKey, TgVuLog rec)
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

}
