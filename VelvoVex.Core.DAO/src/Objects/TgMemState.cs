/*
 * Maps one row of the tg_mem_state table to an object and back. Each property is tied to a column
 * by its SqlName attribute. The enum properties TachoMode, WtdState and Source each have a
 * string-typed twin (_tachoMode, _wtdState, _source) that converts between the enum and its string
 * form through GetEnumDescription and EnumExtension.Parse. SelectList builds a fixed-column query
 * and passes each row, by position, into the private string-based constructor, which parses the
 * enum columns through those twins. Insert and Update have SqlAtt generate the statement from this
 * object, run it through ISql and return the SQL text.
 */
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
  /// <summary>
  /// The class-level SqlName names the table, but SelectList also writes "tg_mem_state" out
  /// literally, so renaming the table means changing both places.
  /// </summary>
  [SqlName("tg_mem_state")]
  public class TgMemState
  {

    #region *** Public properties Region ***
    /// <summary>
    /// Primary key, which Select filters on; the private setter means only the constructors assign
    /// it.
    /// </summary>
    [SqlName("mem_code", PrimaryKey: true)]
    public int MemCode { get; private set; }

    [SqlName("comp_code")]
    public string CompCode { get; private set; }

    /// <summary>Nullable Enum</summary>
    [SqlName("tacho_mode")]
    public String _tachoMode
    {
      get
      {
        // The null-conditional makes a null TachoMode give a null string rather than throwing.
        return TachoMode?.GetEnumDescription();
      }
      set
      {
        // A null column value maps straight to a null enum without calling Parse.
        if (value == null)
        {
          TachoMode = null;
        }
        else
        {
          // EnumExtension.Parse takes a Type and returns an untyped value, so the cast to
          // ETachoMode is needed before storing it.
          TachoMode = (ETachoMode)EnumExtension.Parse(typeof(ETachoMode), value);
        }
      }
    }

    /// <summary>Nullable Enum</summary>
    public ETachoMode? TachoMode { get; set; }

    /// <summary>Nullable Enum</summary>
    [SqlName("wtd_state")]
    public String _wtdState
    {
      get
      {
        // Works like _tachoMode: a null WtdState gives null, otherwise its description string.
        return WtdState?.GetEnumDescription();
      }
      set
      {
        if (value == null)
        {
          WtdState = null;
        }
        else
        {
          // Cast needed for the same reason as in _tachoMode.
          WtdState = (EWtdState)EnumExtension.Parse(typeof(EWtdState), value);
        }
      }
    }

    /// <summary>Nullable Enum</summary>
    public EWtdState? WtdState { get; set; }

    [SqlName("on_duty")]
    public bool OnDuty { get; set; }

    [SqlName("source")]
    public string _source
    {
      get
      {
        // Source is a non-nullable enum, so the getter always produces a string and needs no null
        // check.
        return Source.GetEnumDescription();
      }
      set
      {
        // There is no null branch here; SelectList reads this column with GetString rather than
        // GetStringN, and the constructors that take an EVTSource always set a value.
        Source = (EVTSource)EnumExtension.Parse(typeof(EVTSource), value);
      }
    }

    public EVTSource Source { get; set; }

    /// <summary>
    /// Nullable, unlike OnDuty; SelectList reads it with GetBooleanN.
    /// </summary>
    [SqlName("out_of_office")]
    public Boolean? OutOfOffice { get; set; }

    /// <summary>
    /// mg_t, mg_lat, mg_lon, mg_speed_km_h and mg_heading form one position group; GetLatLon only
    /// returns a LatLon when all five are set.
    /// </summary>
    [SqlName("mg_t")]
    public DateTime? MgT { get; set; }

    [SqlName("mg_lat")]
    public Decimal? MgLat { get; set; }

    [SqlName("mg_lon")]
    public Decimal? MgLon { get; set; }

    [SqlName("mg_speed_km_h")]
    public Decimal? MgSpeedKmH { get; set; }

    [SqlName("mg_heading")]
    public int? MgHeading { get; set; }

    [SqlName("t_last_data")]
    public DateTime? TLastData { get; set; }

    /// <summary>
    /// From here on the columns come in pairs: a DateTime T… property and an Int64 I… property per
    /// data kind. This class only stores them.
    /// </summary>
    [SqlName("t_last_falcon_data")]
    public DateTime? TLastFalconData { get; set; }

    [SqlName("i_last_falcon_date")]
    public Int64? ILastFalconDate { get; set; }

    [SqlName("t_last_vt_data")]
    public DateTime? TLastVtData { get; set; }

    [SqlName("i_last_vt_date")]
    public Int64? ILastVtDate { get; set; }

    [SqlName("t_last_wtd_data")]
    public DateTime? TLastWtdData { get; set; }

    [SqlName("i_last_wtd_date")]
    public Int64? ILastWtdDate { get; set; }

    [SqlName("t_last_card_data")]
    public DateTime? TLastCardData { get; set; }

    [SqlName("i_last_card_date")]
    public Int64? ILastCardDate { get; set; }

    [SqlName("t_last_tml_data")]
    public DateTime? TLastTmlData { get; set; }

    [SqlName("i_last_tml_date")]
    public Int64? ILastTmlDate { get; set; }

    [SqlName("t_last_dc_data")]
    public DateTime? TLastDcData { get; set; }

    [SqlName("i_last_dc_date")]
    public Int64? ILastDcDate { get; set; }

    [SqlName("t_last_ooo_data")]
    public DateTime? TLastOooData { get; set; }

    [SqlName("i_last_ooo_date")]
    public Int64? ILastOooDate { get; set; }

    /// <summary>Automatic creation time.</summary>
    [SqlName("created", CreatedTimeStamp: true)]
    public DateTime Created { get; private set; }

    /// <summary>Automatic updated time. Set by the database automatically on any updates.</summary>
    [SqlName("updated", CreatedTimeStamp: true)]
    public DateTime Updated { get; private set; }


    #endregion *** Public properties Region ***


    #region *** Constructor and destructor region ***

    /// <summary>
    /// Constructs an object with all data.
    /// </summary>
    public TgMemState(int memCode, string compCode, ETachoMode tachoMode, EWtdState wtdState,
                      bool onDuty, EVTSource source, Boolean? outOfOffice,
                      DateTime? mgT, Decimal? mgLat, Decimal? mgLon, Decimal? mgSpeedKmH, Int32? mgHeading,
                      DateTime? tLastData, DateTime? tLastFalconData, Int64? iLastFalconDate,
                      DateTime? tLastVtData, Int64? iLastVtDate, DateTime? tLastWtdData,
                      Int64? iLastWtdDate, DateTime? tLastCardData, Int64? iLastCardDate,
                      DateTime? tLastTmlData, Int64? iLastTmlDate,
                      DateTime? tLastDcData, Int64? iLastDcDate,
                      DateTime? tLastOooData, Int64? iLastOooDate)
    {
      // tachoMode and wtdState are non-nullable parameters, so objects built here always have both
      // enums set even though the properties allow null. Created and Updated are not assigned and
      // stay at default(DateTime).
      MemCode = memCode;
      CompCode = compCode;
      TachoMode = tachoMode;
      WtdState = wtdState;
      OnDuty = onDuty;
      Source = source;
      OutOfOffice = outOfOffice;

      // The five mg_ values are copied one by one, so a partly filled group is allowed here;
      // GetLatLon will then return null.
      MgT = mgT;
      MgLat = mgLat;
      MgLon = mgLon;
      MgSpeedKmH = mgSpeedKmH;
      MgHeading = mgHeading;

      TLastData = tLastData;
      TLastFalconData = tLastFalconData;
      ILastFalconDate = iLastFalconDate;
      TLastVtData = tLastVtData;
      ILastVtDate = iLastVtDate;
      TLastWtdData = tLastWtdData;
      ILastWtdDate = iLastWtdDate;
      TLastCardData = tLastCardData;
      ILastCardDate = iLastCardDate;
      TLastTmlData = tLastTmlData;
      ILastTmlDate = iLastTmlDate;
      TLastDcData = tLastDcData;
      ILastDcDate = iLastDcDate;
      TLastOooData = tLastOooData;
      ILastOooDate = iLastOooDate;
    }

    /// <summary>
    /// Builds a state with no position and no last-data times. All five mg_ fields and all fifteen
    /// T…/I… fields are set to null, so GetLatLon on the result returns null.
    /// </summary>
    public TgMemState(int memCode, string compCode, ETachoMode tachoMode, EWtdState wtdState,
                  bool onDuty, EVTSource source, Boolean? outOfOffice)
    {
      MemCode = memCode;
      CompCode = compCode;
      TachoMode = tachoMode;
      WtdState = wtdState;
      OnDuty = onDuty;
      Source = source;
      OutOfOffice = outOfOffice;

      MgT = null;
      MgLat = null;
      MgLon = null;
      MgSpeedKmH = null;
      MgHeading = null;

      TLastData = null;
      TLastFalconData = null;
      ILastFalconDate = null;
      TLastVtData = null;
      ILastVtDate = null;
      TLastWtdData = null;
      ILastWtdDate = null;
      TLastCardData = null;
      ILastCardDate = null;
      TLastTmlData = null;
      ILastTmlDate = null;
      TLastDcData = null;
      ILastDcDate = null;
      TLastOooData = null;
      ILastOooDate = null;
    }

    /// <summary>
    /// Same as the full constructor, except that the position group is taken from a LatLon object
    /// instead of five separate values.
    /// </summary>
    public TgMemState(int memCode, string compCode, ETachoMode tachoMode, EWtdState wtdState,
                      bool onDuty, EVTSource source, Boolean? outOfOffice, LatLon latLon,
                      DateTime? tLastData, DateTime? tLastFalconData, Int64? iLastFalconDate,
                      DateTime? tLastVtData, Int64? iLastVtDate, DateTime? tLastWtdData,
                      Int64? iLastWtdDate, DateTime? tLastCardData, Int64? iLastCardDate,
                      DateTime? tLastTmlData, Int64? iLastTmlDate,
                      DateTime? tLastDcData, Int64? iLastDcDate,
                      DateTime? tLastOooData, Int64? iLastOooDate)
    {
      MemCode = memCode;
      CompCode = compCode;
      TachoMode = tachoMode;
      WtdState = wtdState;
      OnDuty = onDuty;
      Source = source;
      OutOfOffice = outOfOffice;

      // A null latLon clears all five mg_ fields together. Otherwise all five are copied from it,
      // so the group stays whole and GetLatLon can rebuild an equal LatLon.
      if (latLon == null)
      {
        MgT = null;
        MgLat = null;
        MgLon = null;
        MgSpeedKmH = null;
        MgHeading = null;
      }
      else
      {
        MgT = latLon.MgT;
        MgLat = latLon.MgLat;
        MgLon = latLon.MgLon;
        MgSpeedKmH = latLon.MgSpeedKmH;
        MgHeading = latLon.MgHeading;
      }

      TLastData = tLastData;
      TLastFalconData = tLastFalconData;
      ILastFalconDate = iLastFalconDate;
      TLastVtData = tLastVtData;
      ILastVtDate = iLastVtDate;
      TLastWtdData = tLastWtdData;
      ILastWtdDate = iLastWtdDate;
      TLastCardData = tLastCardData;
      ILastCardDate = iLastCardDate;
      TLastTmlData = tLastTmlData;
      ILastTmlDate = iLastTmlDate;
      TLastDcData = tLastDcData;
      ILastDcDate = iLastDcDate;
      TLastOooData = tLastOooData;
      ILastOooDate = iLastOooDate;
    }


    /// <summary>
    /// Private constructor used by the SqlObjectMapper.
    /// </summary>
    private TgMemState(int memCode, string compCode, String tachoMode, String wtdState,
                      bool onDuty, String source, Boolean? outOfOffice,
                      DateTime? mgT, Decimal? mgLat,
                      Decimal? mgLon, Decimal? mgSpeedKmH, Int32? mgHeading,
                      DateTime? tLastData, DateTime? tLastFalconData, Int64? iLastFalconDate,
                      DateTime? tLastVtData, Int64? iLastVtDate, DateTime? tLastWtdData,
                      Int64? iLastWtdDate, DateTime? tLastCardData, Int64? iLastCardDate,
                      DateTime? tLastTmlData, Int64? iLastTmlDate, DateTime created, DateTime updated,
                      DateTime? tLastDcData, Int64? iLastDcDate,
                      DateTime? tLastOooData, Int64? iLastOooDate)
    {
      // The parameter order follows the SELECT column order in SelectList exactly. created and
      // updated sit after i_last_tml_date, and the dc/ooo columns come last. SelectList passes
      // values by position, so reordering either side silently shifts values into the wrong
      // fields.
      MemCode = memCode;
      CompCode = compCode;
      // Assigning through the string twins parses the raw column text into the enum properties; a
      // NULL tacho_mode or wtd_state gives a null enum.
      _tachoMode = tachoMode;
      _wtdState = wtdState;
      OnDuty = onDuty;
      _source = source;
      OutOfOffice = outOfOffice;

      MgT = mgT;
      MgLat = mgLat;
      MgLon = mgLon;
      MgSpeedKmH = mgSpeedKmH;
      MgHeading = mgHeading;

      TLastData = tLastData;
      TLastFalconData = tLastFalconData;
      ILastFalconDate = iLastFalconDate;
      TLastVtData = tLastVtData;
      ILastVtDate = iLastVtDate;
      TLastWtdData = tLastWtdData;
      ILastWtdDate = iLastWtdDate;
      TLastCardData = tLastCardData;
      ILastCardDate = iLastCardDate;
      TLastTmlData = tLastTmlData;
      ILastTmlDate = iLastTmlDate;

      // This is the only constructor that sets Created and Updated, so only objects loaded from
      // the database carry real values for them.
      Created = created;
      Updated = updated;
      TLastDcData = tLastDcData;
      ILastDcDate = iLastDcDate;
      TLastOooData = tLastOooData;
      ILastOooDate = iLastOooDate;
    }
    #endregion *** Constructor and destructor region ***


    #region *** Public methods Region ***

    public string Update(ISql sql)
    {
      // SqlAtt builds the statement from this object's attributes; the primary-key attribute on
      // MemCode is what the update is keyed on.
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      // The executed SQL text is returned to the caller.
      return query;
    }

    public LatLon GetLatLon()
    {
      // All five mg_ fields must be non-null. For example, if MgHeading is null but the other four
      // are set, the result is null rather than a LatLon with a default heading.
      if (MgT == null || MgHeading == null || MgLat == null || MgLon == null || MgSpeedKmH == null)
      {
        return null;
      }

      return new LatLon(MgT.Value, MgLat.Value, MgLon.Value, MgSpeedKmH.Value, MgHeading.Value);
    }

    /// <summary>
    /// The debugger steps over this method instead of into it.
    /// </summary>
    [DebuggerStepThrough]
    public override string ToString()
    {
      // Nullable DateTime fields go through MyDt. Enum fields are printed with their default
      // ToString, not GetEnumDescription. Null nullable values interpolate as empty text, e.g.
      // MgLat=''.
      return
        $"[TgMemState MemCode='{MemCode}' CompCode='{CompCode}' TachoMode='{TachoMode}' WtdState='{WtdState}' OnDuty='{OnDuty}' Source='{Source}' OutOfOffice='{OutOfOffice}' MgT='{MgT.MyDt()}' MgLat='{MgLat}' MgLon='{MgLon}' MgSpeedKmH='{MgSpeedKmH}' MgHeading='{MgHeading}' TLastData='{TLastData.MyDt()}' TLastFalconData='{TLastFalconData.MyDt()}' ILastFalconDate='{ILastFalconDate}' TLastVtData='{TLastVtData.MyDt()}' ILastVtDate='{ILastVtDate}' TLastWtdData='{TLastWtdData.MyDt()}' ILastWtdDate='{ILastWtdDate}' TLastCardData='{TLastCardData.MyDt()}' ILastCardDate='{ILastCardDate}' TLastTmlData='{TLastTmlData.MyDt()}' ILastTmlDate='{ILastTmlDate}' TLastDcData='{TLastDcData.MyDt()}' ILastDcDate='{ILastDcDate}' TLastOooData='{TLastOooData.MyDt()}' ILastOooDate='{ILastOooDate}']";
    }
    #endregion *** Public methods Region ***

    #region *** Public static methods Region ***

    public string Insert(ISql sql)
    {
      // The query is generated from this object's attributes and run immediately; the SQL text is
      // returned as in Update.
      string query = SqlAtt.GetInsertQuery(this, true);
      sql.ExecNon(query);
      return query;
    }

    // Only on primary key
    public static TgMemState Select(ISql sql, int memCode)
    {
      // memCode is an int, so the filter holds only digits. For example, 42 gives "mem_code = 42".
      string where = "mem_code = " + memCode.ToString();
      List<TgMemState> items = SelectList(sql, where);

      // No matching row gives null. If more than one row came back, only the first would be
      // returned.
      if (items.Count == 0)
      {
        return null;
      }

      return items[0];
    }


    /// <summary>
    /// where is a raw SQL fragment appended after WHERE exactly as given. A null or empty value
    /// selects the whole table.
    /// </summary>
    public static List<TgMemState> SelectList(ISql sql, string where = null)
    {
      List<TgMemState> items = new List<TgMemState>();

      // The column list must stay in the same order as the private constructor's parameters, with
      // 29 columns in total.
      string query =
        "SELECT mem_code, comp_code, tacho_mode, wtd_state, on_duty, source, out_of_office, mg_t, mg_lat, mg_lon, mg_speed_km_h, mg_heading, t_last_data, t_last_falcon_data, i_last_falcon_date, t_last_vt_data, i_last_vt_date, t_last_wtd_data, i_last_wtd_date, t_last_card_data, i_last_card_date, t_last_tml_data, i_last_tml_date, created, updated, t_last_dc_data, i_last_dc_date, t_last_ooo_data, i_last_ooo_date " +
        "FROM tg_mem_state";

      // build up where statement if have any.
      if (!string.IsNullOrEmpty(where))
      {
        // Only added when where has text, so the default call has no WHERE clause.
        query += " WHERE " + where;
      }

      int index = 0;
      using (IRtMySqlDataReader reader = sql.Exec(query))
      {
        while (reader.Read())
        {
          // Reset index
          index = 0;

          // The non-N getters are used only where the constructor takes a non-nullable type:
          // mem_code, on_duty, created and updated, plus comp_code and source read as plain
          // strings. Every other column uses the N variant so that a NULL arrives as null. Each
          // index++ moves to the next column, keeping the reads lined up with the SELECT list.
          TgMemState current = new TgMemState(reader.GetInt32(index++), reader.GetString(index++), reader.GetStringN(index++),
                                              reader.GetStringN(index++), reader.GetBoolean(index++), reader.GetString(index++),
                                              reader.GetBooleanN(index++),
                                              reader.GetDateTimeN(index++), reader.GetDecimalN(index++),
                                              reader.GetDecimalN(index++), reader.GetDecimalN(index++), reader.GetInt32N(index++),
                                              reader.GetDateTimeN(index++), reader.GetDateTimeN(index++), reader.GetInt64N(index++),
                                              reader.GetDateTimeN(index++), reader.GetInt64N(index++), reader.GetDateTimeN(index++),
                                              reader.GetInt64N(index++), reader.GetDateTimeN(index++), reader.GetInt64N(index++),
                                              reader.GetDateTimeN(index++), reader.GetInt64N(index++), reader.GetDateTime(index++), reader.GetDateTime(index++),
                                              reader.GetDateTimeN(index++), reader.GetInt64N(index++), reader.GetDateTimeN(index++), reader.GetInt64N(index++));


          // Add to list.
          items.Add(current);
        }
      }

      // When there are no matching rows, the result is an empty list, not null, which is what
      // Select depends on when it checks Count.
      return items;
    }


    #endregion *** Public static methods Region ***
  }
}
