/*
 * Maps one row of the member table to an object and carries the code that reads and writes such
 * rows. The SqlName attributes tie the class and its properties to the table and column names, and
 * SqlAtt uses them in Update and Insert to build the statement from the instance. SelectList runs
 * a fixed SELECT over the same columns and passes each row by position to the private constructor,
 * and Select narrows that to a single mem_code. Gender is held as the EGender enum but moves to
 * and from the database as a one-letter string through the _gender property.
 */
namespace VelvoVex.Core.DAO.Objects;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Data.DataClients.Interface;
using Data.DataClients.MySqlConnector;

/// <summary>
/// The attribute names the database table that SqlAtt targets when it builds statements for this
/// class.
/// </summary>
[SqlName("member")]
public class MemberNew
{
    /// <summary>
    /// mem_code is the only column whose SqlName attribute gets a true second argument, and it is
    /// also the column Select filters on.
    /// </summary>
    [SqlName("mem_code", true)]
    public int MemCode { get;  private set; }

    [SqlName("c_name")]
    public string CName { get;  private set; }

    [SqlName("s_name")]
    public string SName { get;  private set; }

    /// <summary>
    /// The string form of Gender under the gender column; the private constructor assigns the raw
    /// database text here, so every row read by SelectList passes through the setter's parse.
    /// </summary>
    [SqlName("gender")]
    public string _gender
    {
        // Returns the Description text of the current enum value, so EGender.F reads back as "F".
        get { return Gender.GetEnumDescription(); }
        // Parses the incoming text into EGender; with the descriptions below matching the member
        // names, "M" becomes EGender.M.
        set { Gender = (EGender)EnumExtension.Parse(typeof(EGender), value); }
    }

    /// <summary>
    /// Has no SqlName attribute, so the column is reached through _gender rather than through this
    /// property.
    /// </summary>
    public EGender Gender { get;  private set; }
    /// <summary>
    /// Each member's Description equals its name, so the text read through _gender and the text
    /// parsed into the enum use the same letters.
    /// </summary>
    public enum EGender
    {
        [Description("M")] M,
        [Description("F")] F,
        [Description("U")] U
    }

    [SqlName("title")]
    public string Title { get;  private set; }

    [SqlName("comp_code")]
    public string CompCode { get;  private set; }

    [SqlName("site_no")]
    public uint SiteNo { get;  private set; }

    [SqlName("phone")]
    public string Phone { get;  private set; }

    [SqlName("mobile")]
    public string Mobile { get;  private set; }

    [SqlName("fax")]
    public string Fax { get;  private set; }

    [SqlName("email")]
    public string Email { get;  private set; }

    [SqlName("on_stop")]
    public bool OnStop { get;  private set; }

    [SqlName("creation_date")]
    public System.DateTime CreationDate { get;  private set; }

    /// <summary>
    /// LastUpdate is the only column with this five-argument attribute form. The public constructor
    /// never sets it, so an object built that way keeps default(DateTime) until it comes from a
    /// database read.
    /// </summary>
    [SqlName("last_update", false, true, false, true)]
    public System.DateTime LastUpdate { get;  private set; }

    [SqlName("dob")]
    public System.DateTime? Dob { get;  private set; }

    [SqlName("last_log_entry")]
    public int? LastLogEntry { get;  private set; }

    [SqlName("last_lat_long")]
    public int? LastLatLong { get;  private set; }

    [SqlName("last_log_connection_entry")]
    public int? LastLogConnectionEntry { get;  private set; }

    [SqlName("employee_number")]
    public string EmployeeNumber { get;  private set; }

    [SqlName("tg_last_employ_data_date")]
    public System.DateTime? TgLastEmployDataDate { get;  private set; }

    [SqlName("tg_last_employ_set_defaults_date")]
    public System.DateTime? TgLastEmploySetDefaultsDate { get;  private set; }

    [SqlName("deleted")]
    public bool Deleted { get;  private set; }

    [SqlName("start_date")]
    public System.DateTime? StartDate { get;  private set; }

    [SqlName("finish_date")]
    public System.DateTime? FinishDate { get;  private set; }

    [SqlName("tg_force_all_visible")]
    public bool TgForceAllVisible { get;  private set; }

    [SqlName("tmp_employ_map_set")]
    public bool TmpEmployMapSet { get;  private set; }

    /// <summary>
    /// Unlike the other mapped properties, this one and _gender have a public setter, so they can
    /// be changed after construction before calling Update.
    /// </summary>
    [SqlName("max_driver_data")]
    public System.DateTime? MaxDriverData { get;  set; }

    [SqlName("supervisor_mem_code")]
    public int? SupervisorMemCode { get;  private set; }

    [SqlName("preferred_language")]
    public string PreferredLanguage { get;  private set; }

    [SqlName("feedback_count")]
    public int FeedbackCount { get;  private set; }

    [SqlName("feedback_rating_sum")]
    public int FeedbackRatingSum { get;  private set; }

    [SqlName("feedback_bad_count")]
    public int FeedbackBadCount { get;  private set; }

    [SqlName("tg_customer_contract")]
    public int? TgCustomerContract { get;  private set; }

    [SqlName("not_using_most_recent_card")]
    public bool NotUsingMostRecentCard { get;  private set; }

    [SqlName("super_user")]
    public bool SuperUser { get;  private set; }

    [SqlName("timezone_mem")]
    public string TimezoneMem { get;  private set; }

    [SqlName("waci_stage_table")]
    public int? WaciStageTable { get;  private set; }

    [SqlName("waci_level")]
    public decimal? WaciLevel { get;  private set; }

    [SqlName("waci_points_level")]
    public decimal? WaciPointsLevel { get;  private set; }

    [SqlName("waci_points_gross")]
    public decimal WaciPointsGross { get;  private set; }

    [SqlName("waci_last_month_processed")]
    public System.DateTime? WaciLastMonthProcessed { get;  private set; }

    /// <summary>
    /// Builds a single-line text of all fields except LastUpdate, with each value in single quotes;
    /// date fields go through MyDt, nullable ones included.
    /// </summary>
    public override string ToString()
    {
        return   $"[MemberNew MemCode='{MemCode}' " +
                  $"CName='{CName}' " + 
                  $"SName='{SName}' " + 
                  $"Gender='{Gender}' " + 
                  $"Title='{Title}' " + 
                  $"CompCode='{CompCode}' " + 
                  $"SiteNo='{SiteNo}' " + 
                  $"Phone='{Phone}' " + 
                  $"Mobile='{Mobile}' " + 
                  $"Fax='{Fax}' " + 
                  $"Email='{Email}' " + 
                  $"OnStop='{OnStop}' " + 
                  $"CreationDate='{CreationDate.MyDt()}' " + 
                  $"Dob='{Dob.MyDt()}' " + 
                  $"LastLogEntry='{LastLogEntry}' " + 
                  $"LastLatLong='{LastLatLong}' " + 
                  $"LastLogConnectionEntry='{LastLogConnectionEntry}' " + 
                  $"EmployeeNumber='{EmployeeNumber}' " + 
                  $"TgLastEmployDataDate='{TgLastEmployDataDate.MyDt()}' " + 
                  $"TgLastEmploySetDefaultsDate='{TgLastEmploySetDefaultsDate.MyDt()}' " + 
                  $"Deleted='{Deleted}' " + 
                  $"StartDate='{StartDate.MyDt()}' " + 
                  $"FinishDate='{FinishDate.MyDt()}' " + 
                  $"TgForceAllVisible='{TgForceAllVisible}' " + 
                  $"TmpEmployMapSet='{TmpEmployMapSet}' " + 
                  $"MaxDriverData='{MaxDriverData.MyDt()}' " + 
                  $"SupervisorMemCode='{SupervisorMemCode}' " + 
                  $"PreferredLanguage='{PreferredLanguage}' " + 
                  $"FeedbackCount='{FeedbackCount}' " + 
                  $"FeedbackRatingSum='{FeedbackRatingSum}' " + 
                  $"FeedbackBadCount='{FeedbackBadCount}' " + 
                  $"TgCustomerContract='{TgCustomerContract}' " +
                  $"NotUsingMostRecentCard='{NotUsingMostRecentCard}' " + 
                  $"SuperUser='{SuperUser}' " + 
                  $"TimezoneMem='{TimezoneMem}' " + 
                  $"WaciStageTable='{WaciStageTable}' " + 
                  $"WaciLevel='{WaciLevel}' " + 
                  $"WaciPointsLevel='{WaciPointsLevel}' " + 
                  $"WaciPointsGross='{WaciPointsGross}' " + 
                  $"WaciLastMonthProcessed='{WaciLastMonthProcessed.MyDt()}' ]";
    }

    /// <summary>
    /// Builds an object from typed values, taking Gender as the enum. It has no lastUpdate
    /// parameter, which is how new objects for Insert can be made without one.
    /// </summary>
    public MemberNew(int memCode,
                     string cName,
                     string sName,
                     EGender gender,
                     string title,
                     string compCode,
                     uint siteNo,
                     string phone,
                     string mobile,
                     string fax,
                     string email,
                     bool onStop,
                     System.DateTime creationDate,
                     System.DateTime? dob,
                     int? lastLogEntry,
                     int? lastLatLong,
                     int? lastLogConnectionEntry,
                     string employeeNumber,
                     System.DateTime? tgLastEmployDataDate,
                     System.DateTime? tgLastEmploySetDefaultsDate,
                     bool deleted,
                     System.DateTime? startDate,
                     System.DateTime? finishDate,
                     bool tgForceAllVisible,
                     bool tmpEmployMapSet,
                     System.DateTime? maxDriverData,
                     int? supervisorMemCode,
                     string preferredLanguage,
                     int feedbackCount,
                     int feedbackRatingSum,
                     int feedbackBadCount,
                     int? tgCustomerContract,
                     bool notUsingMostRecentCard,
                     bool superUser,
                     string timezoneMem,
                     int? waciStageTable,
                     decimal? waciLevel,
                     decimal? waciPointsLevel,
                     decimal waciPointsGross,
                     System.DateTime? waciLastMonthProcessed)
    {
        // Assigns each parameter to the property of the same name; none of the values are checked
        // or converted.
        MemCode = memCode;
        CName = cName;
        SName = sName;
        Gender = gender;
        Title = title;
        CompCode = compCode;
        SiteNo = siteNo;
        Phone = phone;
        Mobile = mobile;
        Fax = fax;
        Email = email;
        OnStop = onStop;
        CreationDate = creationDate;
        Dob = dob;
        LastLogEntry = lastLogEntry;
        LastLatLong = lastLatLong;
        LastLogConnectionEntry = lastLogConnectionEntry;
        EmployeeNumber = employeeNumber;
        TgLastEmployDataDate = tgLastEmployDataDate;
        TgLastEmploySetDefaultsDate = tgLastEmploySetDefaultsDate;
        Deleted = deleted;
        StartDate = startDate;
        FinishDate = finishDate;
        TgForceAllVisible = tgForceAllVisible;
        TmpEmployMapSet = tmpEmployMapSet;
        MaxDriverData = maxDriverData;
        SupervisorMemCode = supervisorMemCode;
        PreferredLanguage = preferredLanguage;
        FeedbackCount = feedbackCount;
        FeedbackRatingSum = feedbackRatingSum;
        FeedbackBadCount = feedbackBadCount;
        TgCustomerContract = tgCustomerContract;
        NotUsingMostRecentCard = notUsingMostRecentCard;
        SuperUser = superUser;
        TimezoneMem = timezoneMem;
        WaciStageTable = waciStageTable;
        WaciLevel = waciLevel;
        WaciPointsLevel = waciPointsLevel;
        WaciPointsGross = waciPointsGross;
        WaciLastMonthProcessed = waciLastMonthProcessed;
}


    /// <summary>
    /// Used by SelectList to turn a row into an object. Its parameter order must match the SELECT
    /// column list and the reader calls exactly, because values are bound by position and not by
    /// name. Gender arrives as database text and lastUpdate is included here.
    /// </summary>
    private MemberNew(int memCode,
                      string cName,
                      string sName,
                      string gender,
                      string title,
                      string compCode,
                      uint siteNo,
                      string phone,
                      string mobile,
                      string fax,
                      string email,
                      bool onStop,
                      System.DateTime creationDate,
                      System.DateTime lastUpdate,
                      System.DateTime? dob,
                      int? lastLogEntry,
                      int? lastLatLong,
                      int? lastLogConnectionEntry,
                      string employeeNumber,
                      System.DateTime? tgLastEmployDataDate,
                      System.DateTime? tgLastEmploySetDefaultsDate,
                      bool deleted,
                      System.DateTime? startDate,
                      System.DateTime? finishDate,
                      bool tgForceAllVisible,
                      bool tmpEmployMapSet,
                      System.DateTime? maxDriverData,
                      int? supervisorMemCode,
                      string preferredLanguage,
                      int feedbackCount,
                      int feedbackRatingSum,
                      int feedbackBadCount,
                      int? tgCustomerContract,
                      bool notUsingMostRecentCard,
                      bool superUser,
                      string timezoneMem,
                      int? waciStageTable,
                      decimal? waciLevel,
                      decimal? waciPointsLevel,
                      decimal waciPointsGross,
                      System.DateTime? waciLastMonthProcessed)
    {
        MemCode = memCode;
        CName = cName;
        SName = sName;
        // Assigning through _gender rather than Gender runs the parse, turning "U" into EGender.U
        // for example.
        _gender = gender;
        Title = title;
        CompCode = compCode;
        SiteNo = siteNo;
        Phone = phone;
        Mobile = mobile;
        Fax = fax;
        Email = email;
        OnStop = onStop;
        CreationDate = creationDate;
        // Only this constructor sets LastUpdate, so only objects read from the database carry the
        // stored value.
        LastUpdate = lastUpdate;
        Dob = dob;
        LastLogEntry = lastLogEntry;
        LastLatLong = lastLatLong;
        LastLogConnectionEntry = lastLogConnectionEntry;
        EmployeeNumber = employeeNumber;
        TgLastEmployDataDate = tgLastEmployDataDate;
        TgLastEmploySetDefaultsDate = tgLastEmploySetDefaultsDate;
        Deleted = deleted;
        StartDate = startDate;
        FinishDate = finishDate;
        TgForceAllVisible = tgForceAllVisible;
        TmpEmployMapSet = tmpEmployMapSet;
        MaxDriverData = maxDriverData;
        SupervisorMemCode = supervisorMemCode;
        PreferredLanguage = preferredLanguage;
        FeedbackCount = feedbackCount;
        FeedbackRatingSum = feedbackRatingSum;
        FeedbackBadCount = feedbackBadCount;
        TgCustomerContract = tgCustomerContract;
        NotUsingMostRecentCard = notUsingMostRecentCard;
        SuperUser = superUser;
        TimezoneMem = timezoneMem;
        WaciStageTable = waciStageTable;
        WaciLevel = waciLevel;
        WaciPointsLevel = waciPointsLevel;
        WaciPointsGross = waciPointsGross;
        WaciLastMonthProcessed = waciLastMonthProcessed;
}

    /// <summary>
    /// Has SqlAtt build an UPDATE statement from this instance's attributed properties, runs it
    /// through sql, and returns the statement text that was executed.
    /// </summary>
    public string Update(ISql sql)
    {
        // The statement is built from the current property values, so any change to MaxDriverData
        // or _gender made before this call ends up in the query.
        string q =  SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(q);
        // The returned text is the same string that was passed to ExecNon.
        return q;
    }

    /// <summary>
    /// Works like Update but has SqlAtt produce an INSERT statement, and returns the executed text
    /// in the same way.
    /// </summary>
    public string Insert(ISql sql)
    {
        string q =  SqlAtt.GetInsertQuery(this);
        sql.ExecNon(q);
        return q;
    }

    /// <summary>
    /// Returns the first member whose mem_code equals memCode, or null when no row matches.
    /// </summary>
    public static MemberNew Select(ISql sql, int memCode)
    {
        // The key is passed through sql.Esc before being put into the WHERE text that SelectList
        // appends.
        string where = $"mem_code = {sql.Esc(memCode)}";

        List<MemberNew> list = SelectList(sql, where);
        // An empty list means no row matched, and the method returns null instead of throwing.
        if (list.Count == 0)
            return null;
        else
            return list[0];
    }

    /// <summary>
    /// Reads every matching member row into a new list. The where text is appended as it stands
    /// after WHERE, so callers pass a finished SQL condition such as "deleted = 0", and null or
    /// empty reads the whole table. The result is empty, never null, when no row matches.
    /// </summary>
    public static List<MemberNew> SelectList(ISql sql, string @where= null)
    {
        List<MemberNew> r = new();

        // The column order here fixes the index each reader call uses below; adding, removing or
        // moving a column means changing this list, the reader calls and the private constructor's
        // parameters in the same way.
        string qry = "SELECT mem_code, c_name, s_name, gender, title, comp_code, site_no, phone, mobile, fax, email, on_stop, creation_date, last_update, dob, last_log_entry, last_lat_long, last_log_connection_entry, employee_number, tg_last_employ_data_date, tg_last_employ_set_defaults_date, deleted, start_date, finish_date, tg_force_all_visible, tmp_employ_map_set, max_driver_data, supervisor_mem_code, preferred_language, feedback_count, feedback_rating_sum, feedback_bad_count, tg_customer_contract, not_using_most_recent_card, super_user, timezone_mem, waci_stage_table, waci_level, waci_points_level, waci_points_gross, waci_last_month_processed FROM member";

        // Without a condition the query has no WHERE clause at all, rather than an empty one.
        if (!string.IsNullOrEmpty(where))
            qry += $" WHERE {where}";

        // Column cursor shared by the reader calls; it is declared outside the loop and reset for
        // each row.
        int i = 0;
        // The using block disposes the reader once all rows are read or an exception leaves the
        // loop.
        using (var reader = sql.Exec(qry))
        {
            while (reader.Read())
            {
                // Without this reset the second row would start reading at column 41 instead of
                // column 0.
                i = 0;
                // C# evaluates arguments left to right, so each i++ moves to the next column in
                // SELECT order: mem_code is index 0 and waci_last_month_processed is index 40. The
                // N-suffixed calls feed the nullable parameters, and the plain calls feed the
                // non-nullable ones.
                MemberNew item = new MemberNew(reader.GetInt32(i++),
                                               reader.GetString(i++),
                                               reader.GetString(i++),
                                               reader.GetString(i++),
                                               reader.GetString(i++),
                                               reader.GetString(i++),
                                               reader.GetUInt32(i++),
                                               reader.GetString(i++),
                                               reader.GetString(i++),
                                               reader.GetString(i++),
                                               reader.GetString(i++),
                                               reader.GetBoolean(i++),
                                               reader.GetDateTime(i++),
                                               reader.GetDateTime(i++),
                                               reader.GetDateTimeN(i++),
                                               reader.GetInt32N(i++),
                                               reader.GetInt32N(i++),
                                               reader.GetInt32N(i++),
                                               reader.GetString(i++),
                                               reader.GetDateTimeN(i++),
                                               reader.GetDateTimeN(i++),
                                               reader.GetBoolean(i++),
                                               reader.GetDateTimeN(i++),
                                               reader.GetDateTimeN(i++),
                                               reader.GetBoolean(i++),
                                               reader.GetBoolean(i++),
                                               reader.GetDateTimeN(i++),
                                               reader.GetInt32N(i++),
                                               reader.GetStringN(i++),
                                               reader.GetInt32(i++),
                                               reader.GetInt32(i++),
                                               reader.GetInt32(i++),
                                               reader.GetInt32N(i++),
                                               reader.GetBoolean(i++),
                                               reader.GetBoolean(i++),
                                               reader.GetStringN(i++),
                                               reader.GetInt32N(i++),
                                               reader.GetDecimalN(i++),
                                               reader.GetDecimalN(i++),
                                               reader.GetDecimal(i++),
                                               reader.GetDateTimeN(i++));
                // Rows are added in the order the reader returns them, and no ORDER BY is set
                // here.
                r.Add(item);
            }
        }
        // Returns the filled list, which is empty when no row matched the condition.
        return r;
    }

}
