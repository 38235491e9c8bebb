using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Datový objekt tabulky `tg_vu_log_2`.\
/// Generováno aplikací VelvoVex.Tachomaster Utility Builder.
/// </summary>
[SqlName("tg_vu_log_2")]
public class TgVuLog2
{

  /// <summary>
  /// Sloupec `rec_id`
  /// </summary>
  [SqlName("rec_id", true, true, false, false)]
  public uint RecId { get; private set; }

  /// <summary>
  /// Sloupec `comp_code`
  /// </summary>
  [SqlName("comp_code", false, true, false, false)]
  public string CompCode { get; private set; } = default!;

  /// <summary>
  /// Sloupec `veh_code`
  /// </summary>
  [SqlName("veh_code", false, true, false, false)]
  public string VehCode { get; private set; } = default!;

  /// <summary>
  /// Sloupec `slot`
  /// </summary>
  [SqlName("slot", false, true, false, false)]
  public byte Slot { get; private set; }

  /// <summary>
  /// Sloupec `t`
  /// </summary>
  [SqlName("t", false, true, false, false)]
  public DateTime T { get; private set; }

  /// <summary>
  /// Sloupec `event`
  /// </summary>
  [SqlName("event", false, true, false, false)]
  public string _event
  {
    // As in TgVuLog, the column holds the Description text of the enum value, and the setter
    // parses that text back into ETgVuLogEvent.
    get => this.Event.GetEnumDescription();
    set => this.Event = (ETgVuLogEvent)EnumExtension.Parse(typeof(ETgVuLogEvent), value);
  }

  /// <summary>
  /// Sloupec [event] jako výčtový typ: ETgVuLogEvent
  /// </summary> 
  public ETgVuLogEvent Event { get; private set; }

  /// <summary>
  /// Sloupec `mem_code`
  /// </summary>
  [SqlName("mem_code", false, true, false, false)]
  public int? MemCode { get; private set; }

  /// <summary>
  /// Sloupec `odo`
  /// </summary>
  [SqlName("odo", false, true, false, false)]
  public int? Odo { get; private set; }

  /// <summary>
  /// Sloupec `orig_id`
  /// </summary>
  [SqlName("orig_id", false, true, false, false)]
  public int? OrigId { get; private set; }

  /// <summary>
  /// Sloupec `source_vu_iw`
  /// </summary>
  [SqlName("source_vu_iw", false, true, false, false)]
  public bool SourceVuIw { get; private set; }

  /// <summary>
  /// Sloupec `source_chart`
  /// </summary>
  [SqlName("source_chart", false, true, false, false)]
  public bool SourceChart { get; private set; }

  /// <summary>
  /// Sloupec `source_card_veh_rec`
  /// </summary>
  [SqlName("source_card_veh_rec", false, true, false, false)]
  public bool SourceCardVehRec { get; private set; }

  /// <summary>
  /// Sloupec `source_card_place`
  /// </summary>
  [SqlName("source_card_place", false, true, false, false)]
  public bool SourceCardPlace { get; private set; }

  /// <summary>
  /// Sloupec `created`
  /// </summary>
  [SqlName("created", false, true, false, false)]
  public DateTime Created { get; private set; }

  /// <summary>
  /// Sloupec `updated`
  /// </summary>
  [SqlName("updated", false, true, false, true)]
  public DateTime Updated { get; private set; }

  #region ToString
  /// <summary>
  /// Std ToString override
  /// </summary> 
  [DebuggerStepThrough]
  public override string ToString()
  {
    return $"[TgVuLog2 RecId='{this.RecId}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' Slot='{this.Slot}' T='{this.T.MyDt()}' Event='{this.Event}' MemCode='{this.MemCode}' Odo='{this.Odo}' OrigId='{this.OrigId}' SourceVuIw='{this.SourceVuIw}' SourceChart='{this.SourceChart}' SourceCardVehRec='{this.SourceCardVehRec}' SourceCardPlace='{this.SourceCardPlace}' Created='{this.Created.MyDt()}' ]";
  }
  #endregion

  #region Constructor
  /// <summary>
  /// CompCode and VehCode stay null here. Only the full constructor fills every column.
  /// </summary>
  public TgVuLog2()
  {
  }
  public TgVuLog2(uint recId)
  {
    this.RecId = recId;
  }
  public TgVuLog2(uint recId, string compCode, string vehCode, byte slot, DateTime t, string @event, int? memCode, int? odo, int? origId, bool sourceVuIw, bool sourceChart, bool sourceCardVehRec, bool sourceCardPlace, DateTime created, DateTime updated)
  {
    this.RecId = recId;
    this.CompCode = compCode;
    this.VehCode = vehCode;
    this.Slot = slot;
    this.T = t;
    this._event = @event;
    this.MemCode = memCode;
    this.Odo = odo;
    this.OrigId = origId;
    this.SourceVuIw = sourceVuIw;
    this.SourceChart = sourceChart;
    this.SourceCardVehRec = sourceCardVehRec;
    this.SourceCardPlace = sourceCardPlace;
    this.Created = created;
    this.Updated = updated;
  }
  #endregion

  /// <summary>
  /// All properties have private setters, so Update writes back the values the object was
  /// constructed or read with.
  /// </summary>
  public string Update(ISql sql)
  {
    string query = SqlAtt.GetUpdateQuery(this);
    sql.ExecNon(query);
    return query;
  }

  public string Insert(ISql sql)
  {
    string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Normal);
    sql.ExecNon(query);
    // LastInsertID is read straight after the insert on the same client and narrowed to uint.
    this.RecId = (uint)sql.LastInsertID;
    return query;
  }

  /// <summary>
  /// Načíst záznam (zde s primárním klíčem)
  /// </summary>
  /// <returns>Nalezený záznam nebo null, pokud nenalezen</returns>
  public static TgVuLog2? Select(ISql sql, int recId)
  {
    // Kompozice a spuštění query
    string query = $"rec_id = {recId}";
    // recId is an int and is formatted into the condition directly, without sql.Esc. The method
    // returns the first row, or null when none matches.
    List<TgVuLog2> sl = SelectList(sql, query);
    return sl.Count == 0 ? null : sl[0];

  }

  /// <summary>
  /// Načte záznamy a vrací seznam načtených položek
  /// </summary>
  /// <param name="where">Volitelně podmínka ve formátu: FIELD_1=123 AND FIELD_2='abc'</param>
  /// <returns>Načtený seznam instancí tohoto objektu</returns>
  public static List<TgVuLog2> SelectList(ISql sql, string? where = null)
  {

    // Výsledný seznam
    List<TgVuLog2> result = new();

    // RecId, CompCode, VehCode, Slot, T, Event, MemCode, Odo, OrigId, SourceVuIw, SourceChart, SourceCardVehRec, SourceCardPlace, Created, Updated
    string query = "SELECT rec_id, comp_code, veh_code, slot, t, event, mem_code, odo, orig_id, source_vu_iw, source_chart, source_card_veh_rec, source_card_place, created, updated FROM tg_vu_log_2";
    // The where text is appended verbatim, so any values in it must already be escaped.
    if (!string.IsNullOrEmpty(where))
      query = $"{query} WHERE {where}";
    int index;
    using (var rdr = sql.Exec(query))
    {
      while (rdr.Read())
      {
        // index restarts at 0 for each row. C# evaluates the arguments left to right, so index++
        // walks the columns in SELECT order, from 0 for rec_id to 14 for updated.
        index = 0;
        TgVuLog2 rec = new TgVuLog2(
          rdr.GetUInt32(index++),
          rdr.GetString(index++),
          rdr.GetString(index++),
          rdr.GetByte(index++),
          rdr.GetDateTime(index++),
          rdr.GetString(index++),
          rdr.GetInt32N(index++),
          rdr.GetInt32N(index++),
          rdr.GetInt32N(index++),
          rdr.GetBoolean(index++),
          rdr.GetBoolean(index++),
          rdr.GetBoolean(index++),
          rdr.GetBoolean(index++),
          rdr.GetDateTime(index++),
          rdr.GetDateTime(index++)
        );
        result.Add(rec);
      }
    }

    return result;
  }

}
