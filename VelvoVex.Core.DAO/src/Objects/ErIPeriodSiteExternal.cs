/*
 * Maps one row of the er_i_period_site_external table to an object and moves it to and from MySQL
 * through the ISql client. Each persisted property carries a SqlName attribute naming its column,
 * which SqlAtt reads to build the insert and update statements, while SelectList spells the column
 * list out by hand and reads each row by position. Trigger and parse-state values are held as
 * enums in memory but pass through string-typed shadow properties, so the SQL side sees text and
 * loading a row parses that text back. New rows come from the public constructor, receive their Id
 * only from Insert, and can be changed and written back with Update.
 */
using System;
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
    using EOverallTrigger = VelvoVex.Core.DAO.ETriggerLevel;
    using EWtdTrigger = VelvoVex.Core.DAO.ETriggerLevel;
    using EMsiTrigger = VelvoVex.Core.DAO.ETriggerLevel;
    using ERoTrigger = VelvoVex.Core.DAO.ETriggerLevel;
    using EMissingOdoTrigger = VelvoVex.Core.DAO.ETriggerLevel;
  /// <summary>
  /// Ties the class to the er_i_period_site_external table; the FROM clause in SelectList is
  /// hard-coded separately and must keep naming the same table, since reads do not go through this
  /// attribute.
  /// </summary>
  [SqlName("er_i_period_site_external", false, true, false, false, false)]
  public class ErIPeriodSiteExternal
  {
    /// <summary>
    /// Id is the only property whose SqlName has its first flag set. It stays null on objects from
    /// the public constructor until Insert fills it from the last insert id.
    /// </summary>
    [SqlName("id", true, true, false, false, false)]
    public int? Id { get; private set; }
    /// <summary>
    /// OpId, CompCodeOpId, CompCodeSiteNo, ExternalSupplierId, ClientId and LoginCode are the only
    /// typed properties with public setters; the rest change only through the constructors, Insert,
    /// or the public string shadow properties for the triggers and parse state.
    /// </summary>
    [SqlName("op_id", false, true, false, false, false)]
    public int OpId { get; set; }
    [SqlName("comp_code_op_id", false, true, false, false, false)]
    public string CompCodeOpId { get; set; }
    [SqlName("comp_code_site_no", false, true, false, false, false)]
    public string CompCodeSiteNo { get; set; }
    [SqlName("site_no", false, true, false, false, false)]
    public int SiteNo { get; private set; }
    [SqlName("p_start", false, true, false, false, false)]
    public DateTime PStart { get; private set; }
    [SqlName("p_end", false, true, false, false, false)]
    public DateTime PEnd { get; private set; }
    [SqlName("count_driver_tacho_day", false, true, false, false, false)]
    public int CountDriverTachoDay { get; private set; }
    [SqlName("count_unique_drivers", false, true, false, false, false)]
    public int CountUniqueDrivers { get; private set; }
    [SqlName("band_1_count", false, true, false, false, false)]
    public int Band1Count { get; private set; }
    [SqlName("band_1_rate", false, true, false, false, false)]
    public decimal? Band1Rate { get; private set; }
    /// <summary>
    /// String face of Band1Trigger bound to the band_1_trigger column; the enum property itself has
    /// no SqlName, so attribute-driven SQL sees only this text. The same pattern repeats for every
    /// trigger below.
    /// </summary>
    [SqlName("band_1_trigger", false, true, false, false, false)]
    public string _band1Trigger
    {
      get
      {
        // An unset trigger yields null here rather than any text.
        if (!Band1Trigger.HasValue)
          return null;
        // The text comes from the GetEnumDescription extension rather than the enum's ToString, so
        // it can differ from the member name that ToString prints.
        return Band1Trigger.GetEnumDescription();
      }
      set
      {
        // A null value clears the trigger to an empty nullable; any other string goes through the
        // Parse extension on the enum's Type and is cast to EBand1Trigger.
        if (value == null)
          Band1Trigger = new EBand1Trigger?();
        else
          Band1Trigger = new EBand1Trigger?((EBand1Trigger) typeof (EBand1Trigger).Parse(value));
      }
    }

    /// <summary>
    /// Typed value set directly by the public constructor and printed by ToString; the private
    /// constructor fills it only through _band1Trigger.
    /// </summary>
    public EBand1Trigger? Band1Trigger { get; private set; }

    /// <summary>
    /// band_1_red_reason is a non-nullable short read with GetInt16, so a row must hold a value
    /// here even when the band's rate or trigger is null.
    /// </summary>
    [SqlName("band_1_red_reason", false, true, false, false, false)]
    public short Band1RedReason { get; private set; }
    [SqlName("band_2_count", false, true, false, false, false)]
    public int Band2Count { get; private set; }
    [SqlName("band_2_rate", false, true, false, false, false)]
    public decimal? Band2Rate { get; private set; }
    /// <summary>
    /// Bands 2 to 4 repeat the band 1 pattern of count, nullable rate, trigger text shadow and red
    /// reason, each with its own trigger enum type.
    /// </summary>
    [SqlName("band_2_trigger", false, true, false, false, false)]
    public string _band2Trigger
    {
      get
      {
        if (!Band2Trigger.HasValue)
          return null;
        return Band2Trigger.GetEnumDescription();
      }
      set
      {
        if (value == null)
          Band2Trigger = new EBand2Trigger?();
        else
          Band2Trigger = new EBand2Trigger?((EBand2Trigger) typeof (EBand2Trigger).Parse(value));
      }
    }

    public EBand2Trigger? Band2Trigger { get; private set; }

    [SqlName("band_2_red_reason", false, true, false, false, false)]
    public short Band2RedReason { get; private set; }
    [SqlName("band_3_count", false, true, false, false, false)]
    public int Band3Count { get; private set; }
    [SqlName("band_3_rate", false, true, false, false, false)]
    public decimal? Band3Rate { get; private set; }
    [SqlName("band_3_trigger", false, true, false, false, false)]
    public string _band3Trigger
    {
      get
      {
        if (!Band3Trigger.HasValue)
          return null;
        return Band3Trigger.GetEnumDescription();
      }
      set
      {
        if (value == null)
          Band3Trigger = new EBand3Trigger?();
        else
          Band3Trigger = new EBand3Trigger?((EBand3Trigger) typeof (EBand3Trigger).Parse(value));
      }
    }

    public EBand3Trigger? Band3Trigger { get; private set; }

    [SqlName("band_3_red_reason", false, true, false, false, false)]
    public short Band3RedReason { get; private set; }
    [SqlName("band_4_count", false, true, false, false, false)]
    public int Band4Count { get; private set; }
    [SqlName("band_4_rate", false, true, false, false, false)]
    public decimal? Band4Rate { get; private set; }
    [SqlName("band_4_trigger", false, true, false, false, false)]
    public string _band4Trigger
    {
      get
      {
        if (!Band4Trigger.HasValue)
          return null;
        return Band4Trigger.GetEnumDescription();
      }
      set
      {
        if (value == null)
          Band4Trigger = new EBand4Trigger?();
        else
          Band4Trigger = new EBand4Trigger?((EBand4Trigger) typeof (EBand4Trigger).Parse(value));
      }
    }

    public EBand4Trigger? Band4Trigger { get; private set; }

    [SqlName("band_4_red_reason", false, true, false, false, false)]
    public short Band4RedReason { get; private set; }
    [SqlName("overall_count", false, true, false, false, false)]
    public int OverallCount { get; private set; }
    [SqlName("overall_rate", false, true, false, false, false)]
    public decimal? OverallRate { get; private set; }
    /// <summary>
    /// Same null-or-parse pattern as the band triggers, but the target type is the ETriggerLevel
    /// alias, shared with the wtd, msi, ro and missing-odo triggers.
    /// </summary>
    [SqlName("overall_trigger", false, true, false, false, false)]
    public string _overallTrigger
    {
      get
      {
        if (!OverallTrigger.HasValue)
          return null;
        return OverallTrigger.GetEnumDescription();
      }
      set
      {
        if (value == null)
          OverallTrigger = new EOverallTrigger?();
        else
          OverallTrigger = new EOverallTrigger?((EOverallTrigger) typeof (EOverallTrigger).Parse(value));
      }
    }

    public EOverallTrigger? OverallTrigger { get; private set; }

    [SqlName("overall_red_reason", false, true, false, false, false)]
    public short OverallRedReason { get; private set; }
    [SqlName("wtd_count", false, true, false, false, false)]
    public int WtdCount { get; private set; }
    [SqlName("wtd_rate", false, true, false, false, false)]
    public decimal? WtdRate { get; private set; }
    [SqlName("wtd_trigger", false, true, false, false, false)]
    public string _wtdTrigger
    {
      get
      {
        if (!WtdTrigger.HasValue)
          return null;
        return WtdTrigger.GetEnumDescription();
      }
      set
      {
        if (value == null)
          WtdTrigger = new EWtdTrigger?();
        else
          WtdTrigger = new EWtdTrigger?((EWtdTrigger) typeof (EWtdTrigger).Parse(value));
      }
    }

    public EWtdTrigger? WtdTrigger { get; private set; }

    [SqlName("wtd_red_reason", false, true, false, false, false)]
    public short WtdRedReason { get; private set; }
    /// <summary>
    /// The msi group, like the ro group after it, has a count, trigger and red reason but no rate
    /// column, so SelectList reads three values for it instead of four.
    /// </summary>
    [SqlName("msi_count", false, true, false, false, false)]
    public int MsiCount { get; private set; }
    [SqlName("msi_trigger", false, true, false, false, false)]
    public string _msiTrigger
    {
      get
      {
        if (!MsiTrigger.HasValue)
          return null;
        return MsiTrigger.GetEnumDescription();
      }
      set
      {
        if (value == null)
          MsiTrigger = new EMsiTrigger?();
        else
          MsiTrigger = new EMsiTrigger?((EMsiTrigger) typeof (EMsiTrigger).Parse(value));
      }
    }

    public EMsiTrigger? MsiTrigger { get; private set; }

    [SqlName("msi_red_reason", false, true, false, false, false)]
    public short MsiRedReason { get; private set; }
    [SqlName("ro_count", false, true, false, false, false)]
    public int RoCount { get; private set; }
    [SqlName("ro_trigger", false, true, false, false, false)]
    public string _roTrigger
    {
      get
      {
        if (!RoTrigger.HasValue)
          return null;
        return RoTrigger.GetEnumDescription();
      }
      set
      {
        if (value == null)
          RoTrigger = new ERoTrigger?();
        else
          RoTrigger = new ERoTrigger?((ERoTrigger) typeof (ERoTrigger).Parse(value));
      }
    }

    public ERoTrigger? RoTrigger { get; private set; }

    [SqlName("ro_red_reason", false, true, false, false, false)]
    public short RoRedReason { get; private set; }
    /// <summary>
    /// missing_odo is a nullable long with its own trigger but no count, rate or red reason of its
    /// own.
    /// </summary>
    [SqlName("missing_odo", false, true, false, false, false)]
    public long? MissingOdo { get; private set; }
    [SqlName("missing_odo_trigger", false, true, false, false, false)]
    public string _missingOdoTrigger
    {
      get
      {
        if (!MissingOdoTrigger.HasValue)
          return null;
        return MissingOdoTrigger.GetEnumDescription();
      }
      set
      {
        if (value == null)
          MissingOdoTrigger = new EMissingOdoTrigger?();
        else
          MissingOdoTrigger = new EMissingOdoTrigger?((EMissingOdoTrigger) typeof (EMissingOdoTrigger).Parse(value));
      }
    }

    public EMissingOdoTrigger? MissingOdoTrigger { get; private set; }

    [SqlName("suppressed", false, true, false, false, false)]
    public bool Suppressed { get; private set; }
    /// <summary>
    /// Unlike the trigger shadows, parse_state is handled as always present: the getter describes
    /// ParseState without a HasValue test and the setter parses its value with no null branch,
    /// matching the GetString read in SelectList.
    /// </summary>
    [SqlName("parse_state", false, true, false, false, false)]
    public string _parseState
    {
      get
      {
        return ParseState.GetEnumDescription();
      }
      set
      {
        ParseState = (EParseState) typeof (EParseState).Parse(value);
      }
    }

    /// <summary>
    /// Plain enum rather than nullable, unlike every trigger, so each object always carries some
    /// parse state.
    /// </summary>
    public EParseState ParseState { get; private set; }

    [SqlName("external_supplier_id", false, true, false, false, false)]
    public int ExternalSupplierId { get; set; }
    [SqlName("client_id", false, true, false, false, false)]
    public int ClientId { get; set; }
    [SqlName("login_code", false, true, false, false, false)]
    public string LoginCode { get; set; }
    /// <summary>
    /// Submitted has a private setter and is assigned only by the two constructors.
    /// </summary>
    [SqlName("submitted", false, true, false, false, false)]
    public bool Submitted { get; private set; }
    /// <summary>
    /// Created and Updated are the only properties whose SqlName has its fourth flag set. The
    /// public constructor never assigns them, so a new object holds default(DateTime) in both; only
    /// objects loaded through SelectList carry the stored timestamps.
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created { get; private set; }
    [SqlName("updated", false, true, false, true, false)]
    public DateTime Updated { get; private set; }

    /// <summary>
    /// Builds a one-line text of every persisted value except Created and Updated. Null nullable
    /// values print as empty quotes, e.g. Band1Rate='' for a null rate, triggers print through the
    /// enum's ToString rather than the description text used for SQL, and PStart and PEnd go
    /// through the MyDt extension.
    /// </summary>
    public override string ToString()
    {
      return $"[ErIPeriodSiteExternal Id='{Id}' OpId='{OpId}' CompCodeOpId='{CompCodeOpId}' CompCodeSiteNo='{CompCodeSiteNo}' SiteNo='{SiteNo}' PStart='{PStart.MyDt()}' PEnd='{PEnd.MyDt()}' CountDriverTachoDay='{CountDriverTachoDay}' CountUniqueDrivers='{CountUniqueDrivers}' Band1Count='{Band1Count}' Band1Rate='{Band1Rate}' Band1Trigger='{Band1Trigger}' Band1RedReason='{Band1RedReason}' Band2Count='{Band2Count}' Band2Rate='{Band2Rate}' Band2Trigger='{Band2Trigger}' Band2RedReason='{Band2RedReason}' Band3Count='{Band3Count}' Band3Rate='{Band3Rate}' Band3Trigger='{Band3Trigger}' Band3RedReason='{Band3RedReason}' Band4Count='{Band4Count}' Band4Rate='{Band4Rate}' Band4Trigger='{Band4Trigger}' Band4RedReason='{Band4RedReason}' OverallCount='{OverallCount}' OverallRate='{OverallRate}' OverallTrigger='{OverallTrigger}' OverallRedReason='{OverallRedReason}' WtdCount='{WtdCount}' WtdRate='{WtdRate}' WtdTrigger='{WtdTrigger}' WtdRedReason='{WtdRedReason}' MsiCount='{MsiCount}' MsiTrigger='{MsiTrigger}' MsiRedReason='{MsiRedReason}' RoCount='{RoCount}' RoTrigger='{RoTrigger}' RoRedReason='{RoRedReason}' MissingOdo='{MissingOdo}' MissingOdoTrigger='{MissingOdoTrigger}' Suppressed='{Suppressed}' ParseState='{ParseState}' ExternalSupplierId='{ExternalSupplierId}' ClientId='{ClientId}' LoginCode='{LoginCode}' Submitted='{Submitted}' ]";
    }

    /// <summary>
    /// Creates an unsaved row from typed values: Id is left null and Created and Updated keep
    /// default(DateTime), so Id is only usable after Insert. Triggers and parse state are assigned
    /// straight to the enum properties with no text parsing.
    /// </summary>
    public ErIPeriodSiteExternal(int opId, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd, int countDriverTachoDay, int countUniqueDrivers, int band1Count, decimal? band1Rate, EBand1Trigger? band1Trigger, short band1RedReason, int band2Count, decimal? band2Rate, EBand2Trigger? band2Trigger, short band2RedReason, int band3Count, decimal? band3Rate, EBand3Trigger? band3Trigger, short band3RedReason, int band4Count, decimal? band4Rate, EBand4Trigger? band4Trigger, short band4RedReason, int overallCount, decimal? overallRate, EOverallTrigger? overallTrigger, short overallRedReason, int wtdCount, decimal? wtdRate, EWtdTrigger? wtdTrigger, short wtdRedReason, int msiCount, EMsiTrigger? msiTrigger, short msiRedReason, int roCount, ERoTrigger? roTrigger, short roRedReason, long? missingOdo, EMissingOdoTrigger? missingOdoTrigger, bool suppressed, EParseState parseState, int externalSupplierId, int clientId, string loginCode, bool submitted)
    {
      OpId = opId;
      CompCodeOpId = compCodeOpId;
      CompCodeSiteNo = compCodeSiteNo;
      SiteNo = siteNo;
      PStart = pStart;
      PEnd = pEnd;
      CountDriverTachoDay = countDriverTachoDay;
      CountUniqueDrivers = countUniqueDrivers;
      Band1Count = band1Count;
      Band1Rate = band1Rate;
      Band1Trigger = band1Trigger;
      Band1RedReason = band1RedReason;
      Band2Count = band2Count;
      Band2Rate = band2Rate;
      Band2Trigger = band2Trigger;
      Band2RedReason = band2RedReason;
      Band3Count = band3Count;
      Band3Rate = band3Rate;
      Band3Trigger = band3Trigger;
      Band3RedReason = band3RedReason;
      Band4Count = band4Count;
      Band4Rate = band4Rate;
      Band4Trigger = band4Trigger;
      Band4RedReason = band4RedReason;
      OverallCount = overallCount;
      OverallRate = overallRate;
      OverallTrigger = overallTrigger;
      OverallRedReason = overallRedReason;
      WtdCount = wtdCount;
      WtdRate = wtdRate;
      WtdTrigger = wtdTrigger;
      WtdRedReason = wtdRedReason;
      MsiCount = msiCount;
      MsiTrigger = msiTrigger;
      MsiRedReason = msiRedReason;
      RoCount = roCount;
      RoTrigger = roTrigger;
      RoRedReason = roRedReason;
      MissingOdo = missingOdo;
      MissingOdoTrigger = missingOdoTrigger;
      Suppressed = suppressed;
      ParseState = parseState;
      ExternalSupplierId = externalSupplierId;
      ClientId = clientId;
      LoginCode = loginCode;
      Submitted = submitted;
    }

    /// <summary>
    /// Rebuilds a row as read by SelectList, with the triggers and parse state still as column
    /// text. Assigning them through the underscore properties keeps the string-to-enum parsing in
    /// the same setters that serve the SQL mapping.
    /// </summary>
    private ErIPeriodSiteExternal(int? id, int opId, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd, int countDriverTachoDay, int countUniqueDrivers, int band1Count, decimal? band1Rate, string band1Trigger, short band1RedReason, int band2Count, decimal? band2Rate, string band2Trigger, short band2RedReason, int band3Count, decimal? band3Rate, string band3Trigger, short band3RedReason, int band4Count, decimal? band4Rate, string band4Trigger, short band4RedReason, int overallCount, decimal? overallRate, string overallTrigger, short overallRedReason, int wtdCount, decimal? wtdRate, string wtdTrigger, short wtdRedReason, int msiCount, string msiTrigger, short msiRedReason, int roCount, string roTrigger, short roRedReason, long? missingOdo, string missingOdoTrigger, bool suppressed, string parseState, int externalSupplierId, int clientId, string loginCode, bool submitted, DateTime created, DateTime updated)
    {
      Id = id;
      OpId = opId;
      CompCodeOpId = compCodeOpId;
      CompCodeSiteNo = compCodeSiteNo;
      SiteNo = siteNo;
      PStart = pStart;
      PEnd = pEnd;
      CountDriverTachoDay = countDriverTachoDay;
      CountUniqueDrivers = countUniqueDrivers;
      Band1Count = band1Count;
      Band1Rate = band1Rate;
      // Goes through the string setter, so a null column gives a null Band1Trigger and any other
      // text is parsed.
      _band1Trigger = band1Trigger;
      Band1RedReason = band1RedReason;
      Band2Count = band2Count;
      Band2Rate = band2Rate;
      _band2Trigger = band2Trigger;
      Band2RedReason = band2RedReason;
      Band3Count = band3Count;
      Band3Rate = band3Rate;
      _band3Trigger = band3Trigger;
      Band3RedReason = band3RedReason;
      Band4Count = band4Count;
      Band4Rate = band4Rate;
      _band4Trigger = band4Trigger;
      Band4RedReason = band4RedReason;
      OverallCount = overallCount;
      OverallRate = overallRate;
      _overallTrigger = overallTrigger;
      OverallRedReason = overallRedReason;
      WtdCount = wtdCount;
      WtdRate = wtdRate;
      _wtdTrigger = wtdTrigger;
      WtdRedReason = wtdRedReason;
      MsiCount = msiCount;
      _msiTrigger = msiTrigger;
      MsiRedReason = msiRedReason;
      RoCount = roCount;
      _roTrigger = roTrigger;
      RoRedReason = roRedReason;
      MissingOdo = missingOdo;
      _missingOdoTrigger = missingOdoTrigger;
      Suppressed = suppressed;
      _parseState = parseState;
      ExternalSupplierId = externalSupplierId;
      ClientId = clientId;
      LoginCode = loginCode;
      Submitted = submitted;
      // This constructor is the only place Created and Updated are assigned.
      Created = created;
      Updated = updated;
    }

    /// <summary>
    /// Asks SqlAtt to build an UPDATE statement from this object's attributes and current values,
    /// runs it with ExecNon, and returns the SQL text to the caller.
    /// </summary>
    public string Update(ISql sql)
    {
      string updateQuery = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(updateQuery);
      return updateQuery;
    }

    /// <summary>
    /// Builds an INSERT statement from the attributes, runs it, then reads LastInsertID from the
    /// same ISql to fill Id, and returns the SQL text.
    /// </summary>
    public string Insert(ISql sql)
    {
      string insertQuery = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.OptionNone);
      sql.ExecNon(insertQuery);
      // This read has to come after ExecNon on the same ISql so that it reports the row just
      // inserted; the value is narrowed to int by an explicit cast.
      Id = new int?((int) sql.LastInsertID);
      return insertQuery;
    }

    /// <summary>
    /// Looks up one row by id by turning it into a where clause for SelectList. Returns null when
    /// nothing matches and otherwise the first element of the list.
    /// </summary>
    public static ErIPeriodSiteExternal Select(ISql sql, int? id)
    {
      // The id is passed through sql.Esc before being joined into the text, because SelectList
      // appends the where clause unchanged.
      string str = "id = " + sql.Esc(id);
      List<ErIPeriodSiteExternal> erIperiodSiteExternalList = ErIPeriodSiteExternal.SelectList(sql, str);
      if (erIperiodSiteExternalList.Count == 0)
        return null;
      return erIperiodSiteExternalList[0];
    }

    /// <summary>
    /// Runs a hand-written SELECT over all 49 columns, optionally filtered, and turns each result
    /// row into an object through the private constructor. With no matching rows the result is an
    /// empty list, not null.
    /// </summary>
    public static List<ErIPeriodSiteExternal> SelectList(ISql sql, string @where = null)
    {
      List<ErIPeriodSiteExternal> erIperiodSiteExternalList = new List<ErIPeriodSiteExternal>();
      // This column order is the contract for the reads below: position 0 is id, position 48 is
      // updated, and each Get call takes the next position. Adding, removing or reordering a
      // column means changing this list, the reads and the private constructor together.
      string str = "SELECT id, op_id, comp_code_op_id, comp_code_site_no, site_no, p_start, p_end, count_driver_tacho_day, count_unique_drivers, band_1_count, band_1_rate, band_1_trigger, band_1_red_reason, band_2_count, band_2_rate, band_2_trigger, band_2_red_reason, band_3_count, band_3_rate, band_3_trigger, band_3_red_reason, band_4_count, band_4_rate, band_4_trigger, band_4_red_reason, overall_count, overall_rate, overall_trigger, overall_red_reason, wtd_count, wtd_rate, wtd_trigger, wtd_red_reason, msi_count, msi_trigger, msi_red_reason, ro_count, ro_trigger, ro_red_reason, missing_odo, missing_odo_trigger, suppressed, parse_state, external_supplier_id, client_id, login_code, submitted, created, updated FROM er_i_period_site_external";
      // A null or empty where returns every row; otherwise the text follows " WHERE " exactly as
      // given, so values built into it must already be escaped, as Select does with Esc.
      if (!string.IsNullOrEmpty(@where))
        str = str + " WHERE " + @where;
      int index = 0;
      // The using block disposes the reader after the last row, also when a read or a constructor
      // call throws.
      using (IRtMySqlDataReader rtMySqlDataReader = sql.Exec(str))
      {
        while (rtMySqlDataReader.Read())
        {
          // index restarts at 0 for each row, since the reads for the previous row left it at 49.
          index = 0;
          // Only id, the rates, the trigger texts and missing_odo use the N getters that allow
          // null; every other column is read with a getter for a non-null value, matching the
          // non-nullable properties.
          int? id = rtMySqlDataReader.GetInt32N(index++);
          int opId = rtMySqlDataReader.GetInt32(index++);
          string compCodeOpId = rtMySqlDataReader.GetString(index++);
          string compCodeSiteNo = rtMySqlDataReader.GetString(index++);
          int siteNo = rtMySqlDataReader.GetInt32(index++);
          DateTime pStart = rtMySqlDataReader.GetDateTime(index++);
          DateTime pEnd = rtMySqlDataReader.GetDateTime(index++);
          int countDriverTachoDay = rtMySqlDataReader.GetInt32(index++);
          int countUniqueDrivers = rtMySqlDataReader.GetInt32(index++);
          int band1Count = rtMySqlDataReader.GetInt32(index++);
          // Band 1 takes positions 9 to 12 as count, rate, trigger text and red reason; bands 2 to
          // 4, overall and wtd follow in the same four-column shape up to position 32.
          decimal? band1Rate = rtMySqlDataReader.GetDecimalN(index++);
          string band1Trigger = rtMySqlDataReader.GetStringN(index++);
          short band1RedReason = rtMySqlDataReader.GetInt16(index++);
          int band2Count = rtMySqlDataReader.GetInt32(index++);
          decimal? band2Rate = rtMySqlDataReader.GetDecimalN(index++);
          string band2Trigger = rtMySqlDataReader.GetStringN(index++);
          short band2RedReason = rtMySqlDataReader.GetInt16(index++);
          int band3Count = rtMySqlDataReader.GetInt32(index++);
          decimal? band3Rate = rtMySqlDataReader.GetDecimalN(index++);
          string band3Trigger = rtMySqlDataReader.GetStringN(index++);
          short band3RedReason = rtMySqlDataReader.GetInt16(index++);
          int band4Count = rtMySqlDataReader.GetInt32(index++);
          decimal? band4Rate = rtMySqlDataReader.GetDecimalN(index++);
          string band4Trigger = rtMySqlDataReader.GetStringN(index++);
          short band4RedReason = rtMySqlDataReader.GetInt16(index++);
          int overallCount = rtMySqlDataReader.GetInt32(index++);
          decimal? overallRate = rtMySqlDataReader.GetDecimalN(index++);
          string overallTrigger = rtMySqlDataReader.GetStringN(index++);
          short overallRedReason = rtMySqlDataReader.GetInt16(index++);
          int wtdCount = rtMySqlDataReader.GetInt32(index++);
          decimal? wtdRate = rtMySqlDataReader.GetDecimalN(index++);
          string wtdTrigger = rtMySqlDataReader.GetStringN(index++);
          short wtdRedReason = rtMySqlDataReader.GetInt16(index++);
          // msi and ro take three positions each, 33 to 35 and 36 to 38, because they have no rate
          // column.
          int msiCount = rtMySqlDataReader.GetInt32(index++);
          string msiTrigger = rtMySqlDataReader.GetStringN(index++);
          short msiRedReason = rtMySqlDataReader.GetInt16(index++);
          int roCount = rtMySqlDataReader.GetInt32(index++);
          string roTrigger = rtMySqlDataReader.GetStringN(index++);
          short roRedReason = rtMySqlDataReader.GetInt16(index++);
          long? missingOdo = rtMySqlDataReader.GetInt64N(index++);
          string missingOdoTrigger = rtMySqlDataReader.GetStringN(index++);
          bool suppressed = rtMySqlDataReader.GetBoolean(index++);
          // parse_state is read with GetString rather than GetStringN, in line with the property
          // treating it as always present.
          string parseState = rtMySqlDataReader.GetString(index++);
          int externalSupplierId = rtMySqlDataReader.GetInt32(index++);
          int clientId = rtMySqlDataReader.GetInt32(index++);
          string loginCode = rtMySqlDataReader.GetString(index++);
          bool submitted = rtMySqlDataReader.GetBoolean(index++);
          DateTime created = rtMySqlDataReader.GetDateTime(index++);
          DateTime updated = rtMySqlDataReader.GetDateTime(index++);
          // Hands the raw trigger and parse-state text to the private constructor, which parses it
          // through the underscore setters.
          ErIPeriodSiteExternal erIperiodSiteExternal = new ErIPeriodSiteExternal(id, opId, compCodeOpId, compCodeSiteNo, siteNo, pStart, pEnd, countDriverTachoDay, countUniqueDrivers, band1Count, band1Rate, band1Trigger, band1RedReason, band2Count, band2Rate, band2Trigger, band2RedReason, band3Count, band3Rate, band3Trigger, band3RedReason, band4Count, band4Rate, band4Trigger, band4RedReason, overallCount, overallRate, overallTrigger, overallRedReason, wtdCount, wtdRate, wtdTrigger, wtdRedReason, msiCount, msiTrigger, msiRedReason, roCount, roTrigger, roRedReason, missingOdo, missingOdoTrigger, suppressed, parseState, externalSupplierId, clientId, loginCode, submitted, created, updated);
          erIperiodSiteExternalList.Add(erIperiodSiteExternal);
        }
      }
      // Rows come back in the order the database returned them, since no ORDER BY is added to the
      // query.
      return erIperiodSiteExternalList;
    }
  }
}
