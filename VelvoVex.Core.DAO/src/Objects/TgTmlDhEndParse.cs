/*
 * Maps rows of the tg_tml_dh_end_parse table to objects whose properties carry SqlName attributes
 * naming their columns. Insert and Update build their SQL from those attributes through SqlAtt,
 * run it with ISql.ExecNon, and return the query text. Reads go through SelectList overloads that
 * build a SELECT with a fixed list of 26 columns and pass it to a SelectList_int reader. That
 * reader fills each object by column position through the private all-fields constructor, so the
 * SELECT column order must match that constructor's parameter order. The paged overload returns
 * rows with id >= startPos in id order and also reports the highest id seen and how many rows were
 * read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;



namespace VelvoVex.Core.DAO.Objects {

  [SqlName("tg_tml_dh_end_parse", false, true, false, false, false)]
  public class TgTmlDhEndParse {

    /// <summary>
    /// Id has a private setter, so only the constructors and Insert change it; its attribute's
    /// first flag is true, unlike every other column here.
    /// </summary>
    [SqlName("id", true, true, false, false, false)]
    public int Id { get; private set; }

    [SqlName("mem_code", false, true, false, false, false)]
    public int MemCode { get; set; }

    [SqlName("comp_code", false, true, false, false, false)]
    public string CompCode { get; set; }

    [SqlName("end_parse_time", false, true, false, false, false)]
    public DateTime EndParseTime { get; set; }

    [SqlName("t_last_activity", false, true, false, false, false)]
    public DateTime TLastActivity { get; set; }

    [SqlName("daily_drive_days_available", false, true, false, false, false)]
    public uint DailyDriveDaysAvailable { get; set; }

    [SqlName("drive_available_today", false, true, false, false, false)]
    public uint DriveAvailableToday { get; set; }

    [SqlName("drive_available_tomorrow", false, true, false, false, false)]
    public uint DriveAvailableTomorrow { get; set; }

    [SqlName("drive_available_week", false, true, false, false, false)]
    public uint DriveAvailableWeek { get; set; }

    [SqlName("drive_available_fortnight", false, true, false, false, false)]
    public uint DriveAvailableFortnight { get; set; }


    /// <summary>
    /// These two maxima are nullable and read with GetUInt32N, so a database NULL stays null. They
    /// are the last two columns in both SELECT lists and the last two parameters of the private
    /// constructor.
    /// </summary>
    [SqlName("drive_max_today", false, true, false, false, false)]
    public uint? DriveMaxToday { get; set; }

    [SqlName("drive_max_period", false, true, false, false, false)]
    public uint? DriveMaxPeriod { get; set; }


    [SqlName("long_days_worked_this_week", false, true, false, false, false)]
    public uint LongDaysWorkedThisWeek { get; set; }

    [SqlName("short_day_rest_taken_this_week", false, true, false, false, false)]
    public uint ShortDayRestTakenThisWeek { get; set; }


    /// <summary>
    /// StartOfDay, StartOfPeriod and CurrentActEnd are the only nullable dates, read with
    /// GetDateTimeN; the other dates are read with GetDateTime.
    /// </summary>
    [SqlName("start_of_day", false, true, false, false, false)]
    public DateTime? StartOfDay { get; set; }



    [SqlName("start_of_period", false, true, false, false, false)]
    public DateTime? StartOfPeriod { get; set; }

    [SqlName("mins_driven_period", false, true, false, false, false)]
    public uint MinsDrivenPeriod { get; set; }

    [SqlName("mins_driven_day", false, true, false, false, false)]
    public uint MinsDrivenDay { get; set; }

    [SqlName("mins_driven_week", false, true, false, false, false)]
    public uint MinsDrivenWeek { get; set; }

    [SqlName("mins_driven_fortnight", false, true, false, false, false)]
    public uint MinsDrivenFortnight { get; set; }

    [SqlName("drive_available_period", false, true, false, false, false)]
    public uint DriveAvailablePeriod { get; set; }

    [SqlName("dh_day_today_max", false, true, false, false, false)]
    public uint DhDayTodayMax { get; set; }

    [SqlName("dh_day_today_taken", false, true, false, false, false)]
    public uint DhDayTodayTaken { get; set; }

    [SqlName("current_act", false, true, false, false, false)]
    public string CurrentAct { get; set; }

    [SqlName("current_act_end", false, true, false, false, false)]
    public DateTime? CurrentActEnd { get; set; }

    /// <summary>
    /// Created is set only by the private constructor when a row is read, so objects built with the
    /// public constructors keep DateTime's default value. Its attribute's fourth flag is true,
    /// unlike every other column.
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created { get; private set; }



    [DebuggerStepThrough]
    public override string ToString() {
      // Lists every column except Created; dates, including the nullable ones, are formatted
      // through MyDt.
      return string.Format("[TgTmlDhEndParse Id='{0}' MemCode='{1}' CompCode='{2}' EndParseTime='{3}' TLastActivity='{4}' DailyDriveDaysAvailable='{5}' DriveAvailableToday='{6}' DriveAvailableTomorrow='{7}' DriveAvailableWeek='{8}' DriveAvailableFortnight='{9}' LongDaysWorkedThisWeek='{10}' ShortDayRestTakenThisWeek='{11}' StartOfDay='{12}' StartOfPeriod='{13}' MinsDrivenPeriod='{14}' MinsDrivenDay='{15}' MinsDrivenWeek='{16}' MinsDrivenFortnight='{17}' DriveAvailablePeriod='{18}' DhDayTodayMax='{19}' DhDayTodayTaken='{20}' CurrentAct='{21}' CurrentActEnd='{22}' DriveMaxToday='{23}' DriveMaxPeriod='{24}']", Id, MemCode, CompCode, EndParseTime.MyDt(), TLastActivity.MyDt(), DailyDriveDaysAvailable, DriveAvailableToday, DriveAvailableTomorrow, DriveAvailableWeek, DriveAvailableFortnight, LongDaysWorkedThisWeek, ShortDayRestTakenThisWeek, StartOfDay.MyDt(), StartOfPeriod.MyDt(), MinsDrivenPeriod, MinsDrivenDay, MinsDrivenWeek, MinsDrivenFortnight, DriveAvailablePeriod, DhDayTodayMax, DhDayTodayTaken, CurrentAct, CurrentActEnd.MyDt(), DriveMaxToday, DriveMaxPeriod);
    }



    /// <summary>
    /// Sets only Id; every other property keeps its default, so CompCode and CurrentAct are null
    /// and the numbers are 0.
    /// </summary>
    public TgTmlDhEndParse(int id) {
      Id = id;
    }


    /// <summary>
    /// Used only by the two SelectList_int readers. Its parameter order follows the SELECT column
    /// order, with created placed before drive_max_today and drive_max_period, so reordering either
    /// one breaks the positional reads.
    /// </summary>
    private TgTmlDhEndParse(int id, int memCode, string compCode, DateTime endParseTime, DateTime tLastActivity, uint dailyDriveDaysAvailable, uint driveAvailableToday, uint driveAvailableTomorrow, uint driveAvailableWeek, uint driveAvailableFortnight, uint longDaysWorkedThisWeek, uint shortDayRestTakenThisWeek, DateTime? startOfDay, DateTime? startOfPeriod, uint minsDrivenPeriod, uint minsDrivenDay, uint minsDrivenWeek, uint minsDrivenFortnight, uint driveAvailablePeriod, uint dhDayTodayMax, uint dhDayTodayTaken, string currentAct, DateTime? currentActEnd, DateTime created, uint? driveMaxToday, uint? driveMaxPeriod) {
      Id = id;
      MemCode = memCode;
      CompCode = compCode;
      EndParseTime = endParseTime;
      TLastActivity = tLastActivity;
      DailyDriveDaysAvailable = dailyDriveDaysAvailable;
      DriveAvailableToday = driveAvailableToday;
      DriveAvailableTomorrow = driveAvailableTomorrow;
      DriveAvailableWeek = driveAvailableWeek;
      DriveAvailableFortnight = driveAvailableFortnight;
      LongDaysWorkedThisWeek = longDaysWorkedThisWeek;
      ShortDayRestTakenThisWeek = shortDayRestTakenThisWeek;
      StartOfDay = startOfDay;
      StartOfPeriod = startOfPeriod;
      MinsDrivenPeriod = minsDrivenPeriod;
      MinsDrivenDay = minsDrivenDay;
      MinsDrivenWeek = minsDrivenWeek;
      MinsDrivenFortnight = minsDrivenFortnight;
      DriveAvailablePeriod = driveAvailablePeriod;
      DhDayTodayMax = dhDayTodayMax;
      DhDayTodayTaken = dhDayTodayTaken;
      CurrentAct = currentAct;
      CurrentActEnd = currentActEnd;
      Created = created;
      DriveMaxToday = driveMaxToday;
      DriveMaxPeriod = driveMaxPeriod;
    }

    
    /// <summary>
    /// For a row that is not stored yet: it takes neither id nor created, so Id stays 0 until
    /// Insert assigns it.
    /// </summary>
    public TgTmlDhEndParse(int memCode, string compCode, DateTime endParseTime, DateTime tLastActivity, uint dailyDriveDaysAvailable, uint driveAvailableToday, uint driveAvailableTomorrow, uint driveAvailableWeek, uint driveAvailableFortnight, uint longDaysWorkedThisWeek, uint shortDayRestTakenThisWeek, DateTime? startOfDay, DateTime? startOfPeriod, uint minsDrivenPeriod, uint minsDrivenDay, uint minsDrivenWeek, uint minsDrivenFortnight, uint driveAvailablePeriod, uint dhDayTodayMax, uint dhDayTodayTaken, string currentAct, DateTime? currentActEnd, uint? driveMaxToday, uint? driveMaxPeriod) {
      MemCode = memCode;
      CompCode = compCode;
      EndParseTime = endParseTime;
      TLastActivity = tLastActivity;
      DailyDriveDaysAvailable = dailyDriveDaysAvailable;
      DriveAvailableToday = driveAvailableToday;
      DriveAvailableTomorrow = driveAvailableTomorrow;
      DriveAvailableWeek = driveAvailableWeek;
      DriveAvailableFortnight = driveAvailableFortnight;
      LongDaysWorkedThisWeek = longDaysWorkedThisWeek;
      ShortDayRestTakenThisWeek = shortDayRestTakenThisWeek;
      StartOfDay = startOfDay;
      StartOfPeriod = startOfPeriod;
      MinsDrivenPeriod = minsDrivenPeriod;
      MinsDrivenDay = minsDrivenDay;
      MinsDrivenWeek = minsDrivenWeek;
      MinsDrivenFortnight = minsDrivenFortnight;
      DriveAvailablePeriod = driveAvailablePeriod;
      DhDayTodayMax = dhDayTodayMax;
      DhDayTodayTaken = dhDayTodayTaken;
      CurrentAct = currentAct;
      CurrentActEnd = currentActEnd;
      DriveMaxToday = driveMaxToday;
      DriveMaxPeriod = driveMaxPeriod;
    }


    /// <summary>
    /// The executed query text is returned to the caller after ExecNon runs.
    /// </summary>
    public string Update(ISql sql) {
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }



    public string Insert(ISql sql) {
      string query = SqlAtt.GetInsertQuery(this);
      sql.ExecNon(query);
      // Reading LastInsertID right after ExecNon gives the object its new key, so a later Update
      // or Select can refer to this row.
      Id = (int)sql.LastInsertID; //Remember to set the ID
      return query;
    }



    /// <summary>
    /// Builds the filter "id = N"; for example, id 42 gives "id = 42". Returns null when no row
    /// matches, otherwise the first row returned.
    /// </summary>
    public static TgTmlDhEndParse Select(ISql sql, int id) {
      string where = "id = " + id;
      List<TgTmlDhEndParse> xxx = SelectList(sql, where);
      if (xxx.Count == 0) return null;
      return xxx[0];
    }



    //Sorted list of all TgTmlDhEndParse greater or equal to startpos
    public static List<TgTmlDhEndParse> SelectList(ISql sqlPar, long startPos, out long? maxId, out int recordsRead, int? limit = null) {
      // Both out values are reset first, so an empty result gives maxId null and recordsRead 0.
      maxId = null;
      recordsRead = 0;
      const string q = "SELECT id, mem_code, comp_code, end_parse_time, t_last_activity, daily_drive_days_available, drive_available_today, drive_available_tomorrow, drive_available_week, drive_available_fortnight, long_days_worked_this_week, short_day_rest_taken_this_week, start_of_day, start_of_period, mins_driven_period, mins_driven_day, mins_driven_week, mins_driven_fortnight, drive_available_period, dh_day_today_max, dh_day_today_taken, current_act, current_act_end, created, drive_max_today, drive_max_period FROM tg_tml_dh_end_parse";
      string query = q;
      // For example, startPos 100 with limit 50 appends " WHERE id >= 100 ORDER BY id LIMIT 50".
      // Because rows come in id order and maxId includes dropped rows, a caller paging through the
      // table can pass maxId + 1 as the next startPos.
      query += " WHERE id >= " + startPos + " ORDER BY id";
      if (limit != null) query += " LIMIT " + limit;
      return SelectList_int(sqlPar, query, ref maxId, out recordsRead);
    }


    /// <summary>
    /// Unlike the public SelectList_int, this one skips rows with a null comp_code, tracks maxId
    /// and recordsRead, and wraps any error.
    /// </summary>
    static List<TgTmlDhEndParse> SelectList_int(ISql sqlPar, string query, ref long? maxId, out int recordsRead) {
      List<TgTmlDhEndParse> xxx = new List<TgTmlDhEndParse>();
      recordsRead = 0;
      // Declared outside the try so the error message can report the last id read, or 0 if the
      // failure came before the first row.
      long id = 0;
      try {
        int c = 0;
        using (IRtMySqlDataReader r = sqlPar.Exec(query)) {
          while (r.Read()) {
            recordsRead++;
            id = r.GetInt64(0); //0=id
            // maxId is the highest id read, dropped rows included. It stays null when none were
            // read.
            if (maxId == null || id > maxId) maxId = id;
            // Rows with a null comp_code are dropped but still counted in recordsRead, so
            // recordsRead can be larger than the returned count.
            if (r.GetStringN(2) == null) continue; //2=compCode
            // Resetting the index makes every row read columns 0 through 25 in the order of the
            // SELECT list.
            c = 0;
            // comp_code is read with GetString only after the null check above has passed for this
            // row.
            TgTmlDhEndParse xx = new TgTmlDhEndParse(r.GetInt32(c++), r.GetInt32(c++), r.GetString(c++), r.GetDateTime(c++), r.GetDateTime(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetDateTimeN(c++), r.GetDateTimeN(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetString(c++), r.GetDateTimeN(c++), r.GetDateTime(c++), r.GetUInt32N(c++), r.GetUInt32N(c++));
            xxx.Add(xx);
          }
        }
      } catch (Exception e) {
        // The new exception's message holds the last id read, the original message, the full query
        // and the original stack trace, each on its own line.
        throw new Exception(string.Format("id='{0}'\r\n{1}\r\n{2}\r\n{3}", id, e.Message, query, e.StackTrace));
      }
      return xxx;
    }



    /// <summary>
    /// The where text is appended as given, with no ORDER BY; a null or empty where selects every
    /// row.
    /// </summary>
    static List<TgTmlDhEndParse> SelectList(ISql sqlPar, string where) {
      const string q = "SELECT id, mem_code, comp_code, end_parse_time, t_last_activity, daily_drive_days_available, drive_available_today, drive_available_tomorrow, drive_available_week, drive_available_fortnight, long_days_worked_this_week, short_day_rest_taken_this_week, start_of_day, start_of_period, mins_driven_period, mins_driven_day, mins_driven_week, mins_driven_fortnight, drive_available_period, dh_day_today_max, dh_day_today_taken, current_act, current_act_end, created, drive_max_today, drive_max_period FROM tg_tml_dh_end_parse";
      string query = q;
      if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
      // This goes to the two-argument reader, so rows with a null comp_code are not filtered out
      // here.
      return SelectList_int(sqlPar, query);
    }



    /// <summary>
    /// Takes a complete query, which must return the 26 columns in the private constructor's order.
    /// Rows are neither filtered nor counted here, and errors from the reader pass through
    /// unwrapped.
    /// </summary>
    public static List<TgTmlDhEndParse> SelectList_int(ISql sqlPar, string query) {
      List<TgTmlDhEndParse> xxx = new List<TgTmlDhEndParse>();
      int c=0;
      using (IRtMySqlDataReader r = sqlPar.Exec(query)) {
        while (r.Read()) {
          c = 0;
          TgTmlDhEndParse xx = new TgTmlDhEndParse(r.GetInt32(c++), r.GetInt32(c++), r.GetString(c++), r.GetDateTime(c++), r.GetDateTime(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetDateTimeN(c++), r.GetDateTimeN(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetUInt32(c++), r.GetString(c++), r.GetDateTimeN(c++), r.GetDateTime(c++),r.GetUInt32N(c++), r.GetUInt32N(c++));
          xxx.Add(xx);
        }
      }
      return xxx;
    }

  }
}
