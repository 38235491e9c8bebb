/*
 * Maps rows of the tg_tml_story table to objects and writes new rows back as SQL text. Every read
 * goes through Select_int, which fills the private constructor from a fixed column list, and the
 * constructor passes T through ZeroSeconds. Writes go through AddModeEvent and AddModeActivity.
 * Each call appends one value tuple to a caller-owned StringBuilder: the first call on an empty
 * builder writes InsertHeader, and each later call adds a comma first. Executing the finished
 * statement is left to the caller. DeleteAllAtAndAfter removes one member's rows from a given time
 * onward.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Core.DAO.BusinessIntelligence;

namespace VelvoVex.Core.DAO.Objects
{
  public class TgTmlStory
  {
    #region Properties
    public long Id {
      get;
      private set;
    }

    public DateTime T {
      get;
      set;
    }

    public ERecType RecType {
      get;
      private set;
    }

    public string C0 {
      get;
      set;
    }

    public byte C1 {
      get;
      private set;
    }

    public byte C2 {
      get;
      private set;
    }

    public byte C4 {
      get;
      private set;
    }

    public string C5 {
      get;
      set;
    }

    public int C8 {
      get;
      private set;
    }

    public string VehCode {
      get;
      private set;
    }

    public string TerminalId {
      get;
      private set;
    }

    public ETerminalType? TerminalType {
      get;
      private set;
    }

    public decimal? Odo {
      get;
      private set;
    }

    public decimal? Speed {
      get;
      private set;
    }

    public int? MemCode {
      get;
      private set;
    }

    public string CompCode {
      get;
      private set;
    }

    public long? OrigId {
      get;
      private set;
    }

    private TgTmlStory(long id,
                       DateTime t,
                       string recType,
                       string c0,
                       byte c1,
                       byte c2,
                       byte c4,
                       string c5,
                       int c8,
                       string vehCode,
                       string terminalId,
                       ETerminalType? terminalType,
                       decimal? odo,
                       decimal? speed,
                       int? memCode,
                       string compCode,
                       long? origId) {
      this.Id = id;
      this.T = t.ZeroSeconds();
      // Enum.Parse matches names case-sensitively and throws ArgumentException when rec_type is
      // not a member name of ERecType, so one bad row makes the whole select fail.
      this.RecType = (ERecType)Enum.Parse(typeof(ERecType), recType);
      this.C0 = c0;
      this.C1 = c1;
      this.C2 = c2;
      this.C4 = c4;
      this.C5 = c5;
      this.C8 = c8;
      this.VehCode = vehCode;
      this.TerminalId = terminalId;
      this.TerminalType = terminalType;
      this.Odo = odo;
      this.Speed = speed;
      this.MemCode = memCode;
      this.CompCode = compCode;
      this.OrigId = origId;
    }

    /// <summary>
    /// Changes each element in place and returns the same list instance, so the call can wrap
    /// Select_int directly.
    /// </summary>
    private static List<TgTmlStory> SetTimeZero(List<TgTmlStory> l) {
      foreach(TgTmlStory g in l) {
        g.T = g.T.ZeroSeconds();
      }
      return l;
    }
    #endregion

    #region ToString
    [DebuggerStepThrough]
    public override string ToString() {
      return string.Format("[TgTmlStory id='{0}' t='{1}' recType='{2}' vehCode='{3}' c0='{4}' c1='{5}' c2='{6}' c4='0x{7:X}' c5='{8}' c8='0x{9:X}' odo='{10}' speed='{11}' mem='{12}' comp='{13}' orig='{14}']",
        this.Id,
        T.MyDtMin(),
        RecType,
        VehCode,
        C0,
        C1,
        C2,
        C4,
        C5,
        C8,
        Odo == null ? "null": Odo.Value.ToString(),
        Speed == null ? "null" : string.Format("{0:0.00}", Speed.Value),
        MemCode,
        CompCode,
        OrigId);
    }
    #endregion

    /// <summary>
    /// Mode2C0 and C02Mode are inverse mappings over the four letters d, a, r and w. For example,
    /// ETachoMode.rest gives "r", and "r" gives back rest. Any other mode or letter throws.
    /// </summary>
    public static string Mode2C0(ETachoMode mode) {
      switch(mode) {
      case ETachoMode.drive:
        return "d";

      case ETachoMode.poa:
        return "a";

      case ETachoMode.rest:
        return "r";

      case ETachoMode.work:
        return "w";

      default:
        throw new Exception("Unhandled mode: " + mode);
      }
    }

    /// <summary>
    /// Casts the raw C2 byte straight to ECrew and does not check that the value is a defined
    /// member.
    /// </summary>
    public ECrew ECrew {
      get {
        return (ECrew)this.C2;
      }
    }

    public static ETachoMode C02Mode(string c0) {
      switch(c0) {
      case "d":
        return ETachoMode.drive;

      case "a":
        return ETachoMode.poa;

      case "r":
        return ETachoMode.rest;

      case "w":
        return ETachoMode.work;

      default:
        throw new Exception($"Unexpected activity in c0: '{c0}'");
      }
    }

    #region SelectActBefore, SelectList, SelectList
    /// <summary>
    /// Lists the 18 target columns. Both Add methods must append their values in exactly this
    /// order.
    /// </summary>
    static readonly string InsertHeader = "INSERT INTO tg_tml_story (comp_code, mem_code, veh_code, veh_rtid, site, rec_type, t, c0, c1, c2, c4, c5, c8, terminal_id, terminal_type, odo, speed, orig_id) VALUES ";

    /// <summary>
    /// Returns the newest 'act' row whose t is strictly earlier than the given time, or null if
    /// there is none. The comparison uses the stored t, while the returned T has gone through
    /// ZeroSeconds.
    /// </summary>
    public static TgTmlStory SelectActBefore(ISql sqlPar, int memCode, DateTime t) {
      string query = "SELECT id, t, rec_type, c0, c1, c5, veh_code, c2, terminal_id, terminal_type, c4, odo, c8, speed, mem_code, comp_code, orig_id FROM tg_tml_story" +
        " WHERE mem_code = " + memCode +
        " AND t < " + sqlPar.Esc(t) +
        " AND rec_type = 'act'" +
        " ORDER BY t DESC LIMIT 1";

      List<TgTmlStory> list = Select_int(sqlPar, query);
      if(list.Count == 0) return null;

      TgTmlStory story = list[0];
      story.T = story.T.ZeroSeconds();
      return story;
    }

    /// <summary>
    /// If dt1 is null, the range is open-ended from dt0 onward. Otherwise BETWEEN includes both
    /// ends. The optional recType narrows the result, and rows come back in ascending t.
    /// </summary>
    public static List<TgTmlStory> SelectList(ISql sqlPar, int memCode, DateTime dt0, string recType = null, DateTime? dt1 = null) {
      string query = "SELECT id, t, rec_type, c0, c1, c5, veh_code, c2, terminal_id, terminal_type, c4, odo, c8, speed, mem_code, comp_code, orig_id FROM tg_tml_story" +
        " WHERE mem_code = " + memCode;
      if(dt1 == null) query += " AND t >= " + sqlPar.Esc(dt0);
      else query += " AND t BETWEEN " + sqlPar.Esc(dt0) + " AND " + sqlPar.Esc(dt1.Value);

      if(!string.IsNullOrEmpty(recType)) query += " AND rec_type = " + sqlPar.Esc(recType);
      query += " ORDER BY t";
      return SetTimeZero(Select_int(sqlPar, query));
    }

    /// <summary>
    /// The where text is appended to the query unescaped. Rows are not passed through SetTimeZero
    /// here, but the constructor has already applied ZeroSeconds to T.
    /// </summary>
    public static List<TgTmlStory> SelectList(ISql sqlPar, string where) {
      string query = "SELECT id, t, rec_type, c0, c1, c5, veh_code, c2, terminal_id, terminal_type, c4, odo, c8, speed, mem_code, comp_code, orig_id FROM tg_tml_story";
      if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
      return Select_int(sqlPar, query);
    }

    /// <summary>
    /// Reads each column by ordinal, and the read order differs from the select order: c5 is at 5,
    /// veh_code at 6 and c2 at 7. Every query passed in must therefore use exactly the same select
    /// list.
    /// </summary>
    static List<TgTmlStory> Select_int(ISql sqlPar, string query) {
      List<TgTmlStory> list = new List<TgTmlStory>();
      using(var reader = sqlPar.Exec(query)) {
        while(reader.Read()) {
          long id = reader.GetInt64(0);
          DateTime t = reader.GetDateTime(1);
          string rt = reader.GetString(2);
          string c0 = reader.GetString(3);
          byte c1 = reader.GetByte(4);
          byte c2 = reader.GetByte(7);
          byte c4 = reader.GetByte(10);
          string c5 = reader.GetString(5);
          int c8 = reader.GetInt32(12);
          // Only veh_code, terminal_id, terminal_type, odo, speed, mem_code and orig_id are
          // treated as nullable. The other columns are read without a null check.
          string veh = reader.IsDBNull(6) ? null : reader.GetString(6);
          string term = reader.IsDBNull(8) ? null : reader.GetString(8);
          // terminal_type is stored as text and parsed by name into ETerminalType.
          ETerminalType? ttype = reader.IsDBNull(9) ? null : (ETerminalType?)Enum.Parse(typeof(ETerminalType), reader.GetString(9));
          decimal? odo = reader.GetDecimalN(11);
          decimal? spd = reader.GetDecimalN(13);
          int? mem = reader.GetInt32N(14);
          string comp = reader.GetString(15);
          long? orig = reader.GetInt64N(16);
          TgTmlStory story = new TgTmlStory(id,
                                    t,
                                    rt,
                                    c0,
                                    c1,
                                    c2,
                                    c4,
                                    c5,
                                    c8,
                                    veh,
                                    term,
                                    ttype,
                                    odo,
                                    spd,
                                    mem,
                                    comp,
                                    orig);
          list.Add(story);
        }
      }

      return list;
    }
    #endregion

    #region DeleteAllAtAndAfter
    /// <summary>
    /// Runs in two steps. First it finds the earliest and latest t among the member's matching rows
    /// at or after dt. Then it deletes the rows between those bounds with the same recType filter.
    /// Example: with rows at 10:00 and 11:00 and dt of 10:30, both bounds are 11:00, so only the
    /// 11:00 row goes.
    /// </summary>
    public static void DeleteAllAtAndAfter(ISql sqlPar, Member mem, DateTime dt, string recType = null) {
      string query = "SELECT MIN(t), MAX(t) FROM tg_tml_story WHERE mem_code = " + mem.MemCode;
      if(!string.IsNullOrEmpty(recType))
        query += " AND rec_type = " + sqlPar.Esc(recType);
      query += " AND t >= " + sqlPar.Esc(dt);

      DateTime? t0 = null, t1 = null;
      using(var reader = sqlPar.Exec(query)) {
        if(reader.Read()) {
          if(!reader.IsDBNull(0)) {
            t0 = reader.GetDateTime(0);
            t1 = reader.GetDateTime(1);
          }
        }
      }

      // MIN over no rows returns NULL, which leaves t0 unset. In that case nothing matches and no
      // DELETE is sent.
      if(t0 == null) return;

      query = "DELETE FROM tg_tml_story WHERE mem_code = " + mem.MemCode +
        " AND t BETWEEN " + sqlPar.Esc(t0.Value) + " AND " +
        sqlPar.Esc(t1.Value);
      if(!string.IsNullOrEmpty(recType))
        query += " AND rec_type =" + sqlPar.Esc(recType);
      sqlPar.ExecNon(query);
    }
    #endregion

    #region SQL Partials
    /// <summary>
    /// Appends one 'act' tuple for a mode event, whose duration is written into the c5 column.
    /// </summary>
    public static void AddModeEvent(ISql sql,
                                    StringBuilder sb,
                                    Member mem,
                                    ModeEvent me,
                                    ITachograph tacho,
                                    TimeSpan length) {
      if(sb.Length == 0) {
        sb.Append(InsertHeader);
      } else {
        sb.Append(",");
      }

      // Uses the event start passed through ZeroSeconds, plus 45 seconds. If that start is
      // 08:17:00, the row's t is 08:17:45.
      DateTime t = me.Start.ZeroSeconds().AddSeconds(45);
      sb.Append("(");
      sb.Append(sql.Esc(mem.CompCode));
      sb.Append("," + mem.MemCode);
      sb.Append("," + sql.Esc(me.Veh.VehCode));
      sb.Append("," + me.Veh.VehRtid);
      sb.Append("," + mem.SiteNo);
      sb.Append(",'act'");
      sb.Append("," + sql.Esc(t));
      // c0 goes between quotes without escaping. The duration is cut to whole minutes, so 90.5
      // minutes becomes 90.
      sb.AppendFormat(",'{0}',{1},{2},{3},{4},{5}", me.C0, me.C1, me.C2, me.C4, (int)length.TotalMinutes, me.C8);
      // Without a tachograph, both terminal_id and terminal_type are written as NULL.
      if(tacho == null) {
        sb.Append(",NULL,NULL");
      } else {
        sb.AppendFormat(",{0},'{1}'", sql.Esc(tacho.TerminalId), tacho.TerminalType);
      }

      // Invariant culture keeps the decimal point as '.' whatever the thread locale is.
      sb.AppendFormat(",{0}", me.Odo == null ? "NULL" : me.Odo.Value.ToString(CultureInfo.InvariantCulture));
      // Mode events carry no speed, so that column is always NULL here.
      sb.Append(",NULL");
      sb.Append("," + sql.Esc(me.OrigId));
      sb.Append(")");
    }

    /// <summary>
    /// Writes the same tuple layout as AddModeEvent, but takes c5 from the activity itself. It
    /// throws before writing anything if the builder, member, activity or tachograph is null.
    /// </summary>
    public static void AddModeActivity(ISql sql,
                                       StringBuilder sb,
                                       Member mem,
                                       ModeActivityStory ma,
                                       ITachograph tacho) {
      if(sb == null) throw new Exception("StringBuilder 'db' is null.");
      if(mem == null) throw new Exception("Member 'mem' is null.");
      if(ma == null) throw new Exception("ModaActivityStory 'ma' is null.");
      if(tacho == null) throw new Exception("ITachograph 'tacho' is null.");
      if(sb.Length == 0) {
        sb.Append(InsertHeader);
      } else {
        sb.Append(",");
      }

      DateTime t = ma.T.ZeroSeconds().AddSeconds(45);
      sb.Append("(");
      sb.Append(sql.Esc(mem.CompCode));
      sb.Append("," + mem.MemCode);
      // An activity without a vehicle gets NULL for both veh_code and veh_rtid.
      sb.Append("," + (ma.Veh == null ? "NULL" : sql.Esc(ma.Veh.VehCode)));
      sb.Append("," + (ma.Veh == null ? "NULL" : ma.Veh.VehRtid.ToString()));
      sb.Append("," + mem.SiteNo);
      sb.Append(",'act'");
      sb.Append("," + sql.Esc(t));
      sb.Append(",'" + ma.C0 + "'");
      sb.Append("," + ma.C1);
      sb.Append("," + ma.C2);
      sb.Append("," + ma.C4);
      sb.Append("," + ma.C5);
      sb.Append("," + ma.C8);
      if(tacho == null) {
        sb.Append(",NULL,NULL");
      } else {
        sb.AppendFormat(",{0},'{1}'", sql.Esc(tacho.TerminalId), tacho.TerminalType);
      }

      sb.AppendFormat(",{0}", ma.Odo == null ? "NULL" : ma.Odo.Value.ToString(CultureInfo.InvariantCulture));
      // Speed is written with exactly two decimals in invariant culture, so 12.3 becomes "12.30".
      sb.Append(ma.Speed == null ? ",NULL" : string.Format(CultureInfo.InvariantCulture, ",{0:0.00}", ma.Speed.Value));
      sb.Append("," + sql.Esc(ma.OrigId));
      sb.Append(")");
    }

    #endregion
  }
}
