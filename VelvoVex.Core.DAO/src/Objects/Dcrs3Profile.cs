/*
 * Maps rows of the `dcrs3_profile` MySQL table to Dcrs3Profile objects and back, with single-row,
 * filtered and joined selects, single and bulk inserts, and update through an ISql connection.
 * Every read builds the same fixed column list, and PopRec turns each reader row into an object
 * through the private constructor. Enum-typed settings are stored as strings through paired
 * wrapper properties that convert between column text and enum values. Select and SelectList can
 * read from or fill a process-wide static cache keyed by "PK_{id}", whose entries expire after an
 * age set when the cache registers with AutoCache.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
  /// <summary>
  /// The class-level SqlName names the table, and the SqlName attribute on each property links it
  /// to a column for the query-building helpers called in Update, Insert and BulkInsert.
  /// </summary>
  [SqlName("dcrs3_profile")]
  public class Dcrs3Profile : IDbCrud
  {
    #region Constants ...

    #region SelectFieldList ...

    /// <summary>
    /// Column order here is the order PopRec reads by index (0 = id through 26 = deleted), so
    /// adding, removing or moving a column means changing PopRec and the private constructor in
    /// step, and the copies of this list inside Select and SelectList_WithJoin as well.
    /// </summary>
    private const string SelectFieldList = @"SELECT
  `dcrs3_profile`.`id`,
  `dcrs3_profile`.`name`,
  `dcrs3_profile`.`comp_code`,
  `dcrs3_profile`.`start_date`,
  `dcrs3_profile`.`min_settings_date`,
  `dcrs3_profile`.`primary_profile`,
  `dcrs3_profile`.`dcrs_points_policy`,
  `dcrs3_profile`.`calendar_months_clean_driving_policy`,
  `dcrs3_profile`.`start_level`,
  `dcrs3_profile`.`cleardown_start_level_policy`,
  `dcrs3_profile`.`max_data_latency`,
  `dcrs3_profile`.`absent_reset_day_count_permanent`,
  `dcrs3_profile`.`absent_reset_day_count_non_permanent`,
  `dcrs3_profile`.`employment_gap_reset_day_count`,
  `dcrs3_profile`.`level_lock_up`,
  `dcrs3_profile`.`level_lock_down`,
  `dcrs3_profile`.`locked_for_cleardown`,
  `dcrs3_profile`.`ref_no_permanent`,
  `dcrs3_profile`.`ref_no_agency`,
  `dcrs3_profile`.`ref_no_casual`,
  `dcrs3_profile`.`created`,
  `dcrs3_profile`.`updated`,
  `dcrs3_profile`.`ref_no_validation`,
  `dcrs3_profile`.`no_employment_clean_days_accrue`,
  `dcrs3_profile`.`no_employment_points_cleardown_after_months`,
  `dcrs3_profile`.`force_reparse_floor`,
  `dcrs3_profile`.`deleted`
FROM 
  `dcrs3_profile`
";
    #endregion // SelectFieldList

    #region SqlFieldNames ...

    /// <summary>
    /// Gives table-qualified, backtick-quoted column names for building WHERE or JOIN text passed
    /// to SelectList or SelectList_WithJoin. The qualified form keeps a column unambiguous when
    /// another joined table has a column with the same name.
    /// </summary>
    public static class SqlFieldNames
    {
      public static string Id { get { return "`dcrs3_profile`.`id`"; } }
      public static string Name { get { return "`dcrs3_profile`.`name`"; } }
      public static string CompCode { get { return "`dcrs3_profile`.`comp_code`"; } }
      public static string StartDate { get { return "`dcrs3_profile`.`start_date`"; } }
      public static string MinSettingsDate { get { return "`dcrs3_profile`.`min_settings_date`"; } }
      public static string PrimaryProfile { get { return "`dcrs3_profile`.`primary_profile`"; } }
      public static string DcrsPointsPolicy { get { return "`dcrs3_profile`.`dcrs_points_policy`"; } }
      public static string CalendarMonthsCleanDrivingPolicy { get { return "`dcrs3_profile`.`calendar_months_clean_driving_policy`"; } }
      public static string StartLevel { get { return "`dcrs3_profile`.`start_level`"; } }
      public static string CleardownStartLevelPolicy { get { return "`dcrs3_profile`.`cleardown_start_level_policy`"; } }
      public static string MaxDataLatency { get { return "`dcrs3_profile`.`max_data_latency`"; } }
      public static string AbsentResetDayCountPermanent { get { return "`dcrs3_profile`.`absent_reset_day_count_permanent`"; } }
      public static string AbsentResetDayCountNonPermanent { get { return "`dcrs3_profile`.`absent_reset_day_count_non_permanent`"; } }
      public static string EmploymentGapResetDayCount { get { return "`dcrs3_profile`.`employment_gap_reset_day_count`"; } }
      public static string LevelLockUp { get { return "`dcrs3_profile`.`level_lock_up`"; } }
      public static string LevelLockDown { get { return "`dcrs3_profile`.`level_lock_down`"; } }
      public static string LockedForCleardown { get { return "`dcrs3_profile`.`locked_for_cleardown`"; } }
      public static string RefNoPermanent { get { return "`dcrs3_profile`.`ref_no_permanent`"; } }
      public static string RefNoAgency { get { return "`dcrs3_profile`.`ref_no_agency`"; } }
      public static string RefNoCasual { get { return "`dcrs3_profile`.`ref_no_casual`"; } }
      public static string Created { get { return "`dcrs3_profile`.`created`"; } }
      public static string Updated { get { return "`dcrs3_profile`.`updated`"; } }
      public static string RefNoValidation { get { return "`dcrs3_profile`.`ref_no_validation`"; } }
      public static string NoEmploymentCleanDaysAccrue { get { return "`dcrs3_profile`.`no_employment_clean_days_accrue`"; } }
      public static string NoEmploymentPointsCleardownAfterMonths { get { return "`dcrs3_profile`.`no_employment_points_cleardown_after_months`"; } }
      public static string ForceReparseFloor { get { return "`dcrs3_profile`.`force_reparse_floor`"; } }
      public static string Deleted { get { return "`dcrs3_profile`.`deleted`"; } }
    }

    #endregion // SqlFieldNames
    #endregion // Constants


    #region Properties ...

    /// <summary>
    /// The setter is private, so Id changes only when a row is read through the private constructor
    /// or when Insert copies back the database-generated key; an object made with the public
    /// constructor has Id 0 until it is inserted.
    /// </summary>
    [SqlName("id", PrimaryKey: true, ReadOnly: true)]
    public int Id { get; private set; }
    [SqlName("name")]
    public String Name { get; set; }
    [SqlName("comp_code")]
    public String CompCode { get; set; }
    [SqlName("start_date")]
    public DateTime StartDate { get; set; }
    [SqlName("min_settings_date")]
    public DateTime? MinSettingsDate { get; set; }
    [SqlName("primary_profile")]
    public bool PrimaryProfile { get; set; }
    /// <summary>
    /// The database column holds text, so this string wrapper carries the SqlName mapping and
    /// converts on each access: reading gives the enum's description text, and writing parses that
    /// text back into DcrsPointsPolicy. Code should use the enum property; the wrapper is there for
    /// the query builders and for PopRec.
    /// </summary>
    [SqlName("dcrs_points_policy")]
    public String _dcrsPointsPolicy
    {
      get { return DcrsPointsPolicy.GetEnumDescription(); }
      set { DcrsPointsPolicy = (EDcrsPointsPolicy) EnumExtension.Parse(typeof(EDcrsPointsPolicy), value); }
    }
    /// <summary>
    /// Has no SqlName attribute, so it is reached in SQL only through _dcrsPointsPolicy. The other
    /// wrapper and enum pairs in this class follow the same pattern.
    /// </summary>
    public EDcrsPointsPolicy DcrsPointsPolicy { get; set; }
    [SqlName("calendar_months_clean_driving_policy")]
    public String _calendarMonthsCleanDrivingPolicy
    {
      get { return CalendarMonthsCleanDrivingPolicy.GetEnumDescription(); }
      set { CalendarMonthsCleanDrivingPolicy = (EDcrs3CalendarMonthsCleanDrivingPolicy) EnumExtension.Parse(typeof(EDcrs3CalendarMonthsCleanDrivingPolicy), value); }
    }
    public EDcrs3CalendarMonthsCleanDrivingPolicy CalendarMonthsCleanDrivingPolicy { get; set; }
    [SqlName("start_level")]
    public decimal? StartLevel { get; set; }
    [SqlName("cleardown_start_level_policy")]
    public String _cleardownStartLevelPolicy
    {
      get { return CleardownStartLevelPolicy.GetEnumDescription(); }
      set { CleardownStartLevelPolicy = (EDcrs3CleardownStartLevelPolicy) EnumExtension.Parse(typeof(EDcrs3CleardownStartLevelPolicy), value); }
    }
    public EDcrs3CleardownStartLevelPolicy CleardownStartLevelPolicy { get; set; }
    [SqlName("max_data_latency")]
    public int MaxDataLatency { get; set; }
    [SqlName("absent_reset_day_count_permanent")]
    public int AbsentResetDayCountPermanent { get; set; }
    [SqlName("absent_reset_day_count_non_permanent")]
    public int AbsentResetDayCountNonPermanent { get; set; }
    [SqlName("employment_gap_reset_day_count")]
    public int EmploymentGapResetDayCount { get; set; }
    /// <summary>
    /// LevelLockUp and LevelLockDown share the EDcrs3LevelLockPolicy enum but map to separate
    /// columns through their own wrappers.
    /// </summary>
    [SqlName("level_lock_up")]
    public String _levelLockUp
    {
      get { return LevelLockUp.GetEnumDescription(); }
      set { LevelLockUp = (EDcrs3LevelLockPolicy) EnumExtension.Parse(typeof(EDcrs3LevelLockPolicy), value); }
    }
    public EDcrs3LevelLockPolicy LevelLockUp { get; set; }
    [SqlName("level_lock_down")]
    public String _levelLockDown
    {
      get { return LevelLockDown.GetEnumDescription(); }
      set { LevelLockDown = (EDcrs3LevelLockPolicy) EnumExtension.Parse(typeof(EDcrs3LevelLockPolicy), value); }
    }
    public EDcrs3LevelLockPolicy LevelLockDown { get; set; }
    [SqlName("locked_for_cleardown")]
    public bool LockedForCleardown { get; set; }
    [SqlName("ref_no_permanent")]
    public bool RefNoPermanent { get; set; }
    [SqlName("ref_no_agency")]
    public bool RefNoAgency { get; set; }
    [SqlName("ref_no_casual")]
    public bool RefNoCasual { get; set; }
    /// <summary>
    /// Created and Updated have extra positional SqlName flags that the public constructor leaves
    /// unset, so a new object carries default DateTime values until it is read back from the
    /// database.
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created { get; set; }
    [SqlName("updated", false, true, false, true, false)]
    public DateTime Updated { get; set; }
    [SqlName("ref_no_validation")]
    public String _refNoValidation
    {
      get { return RefNoValidation.GetEnumDescription(); }
      set { RefNoValidation = (EDcrs3RefNoValidation) EnumExtension.Parse(typeof(EDcrs3RefNoValidation), value); }
    }
    public EDcrs3RefNoValidation RefNoValidation { get; set; }
    [SqlName("no_employment_clean_days_accrue")]
    public bool NoEmploymentCleanDaysAccrue { get; set; }
    [SqlName("no_employment_points_cleardown_after_months")]
    public int? NoEmploymentPointsCleardownAfterMonths { get; set; }
    [SqlName("force_reparse_floor")]
    public DateTime? ForceReparseFloor { get; set; }
    [SqlName("deleted")]
    public bool Deleted { get; set; }

    #endregion // Properties

    #region Implementation of IDbCrud ...

    #region ToString ...

    /// <summary>
    /// Identifies a row by its key only, for example "[PK Id='42' ]".
    /// </summary>
    public string ToString_PrimaryKey()
    {
      return "[PK Id='" + Id + "' ]";
    }

    /// <summary>
    /// Writes enum properties with their enum names, not the description text stored in the
    /// database, and shows the nullable dates through MyDate. Created and Updated are left out.
    /// </summary>
    public override string ToString()
    {
      return "[Dcrs3Profile Id='" + Id + "' Name='" + Name + "' CompCode='" + CompCode + "' StartDate='" + StartDate.MyDate() + "' MinSettingsDate='" + MinSettingsDate.MyDate() + "' PrimaryProfile='" + PrimaryProfile + "' DcrsPointsPolicy='" + DcrsPointsPolicy + "' CalendarMonthsCleanDrivingPolicy='" + CalendarMonthsCleanDrivingPolicy + "' StartLevel='" + StartLevel + "' CleardownStartLevelPolicy='" + CleardownStartLevelPolicy + "' MaxDataLatency='" + MaxDataLatency + "' AbsentResetDayCountPermanent='" + AbsentResetDayCountPermanent + "' AbsentResetDayCountNonPermanent='" + AbsentResetDayCountNonPermanent + "' EmploymentGapResetDayCount='" + EmploymentGapResetDayCount + "' LevelLockUp='" + LevelLockUp + "' LevelLockDown='" + LevelLockDown + "' LockedForCleardown='" + LockedForCleardown + "' RefNoPermanent='" + RefNoPermanent + "' RefNoAgency='" + RefNoAgency + "' RefNoCasual='" + RefNoCasual + "' RefNoValidation='" + RefNoValidation + "' NoEmploymentCleanDaysAccrue='" + NoEmploymentCleanDaysAccrue + "' NoEmploymentPointsCleardownAfterMonths='" + NoEmploymentPointsCleardownAfterMonths + "' ForceReparseFloor='" + ForceReparseFloor.MyDate() + "' Deleted='" + Deleted + "' ]";
    }

    #endregion // ToString
 
    #region Constructors ...

    /// <summary>
    /// Builds an object that is not yet stored: Id, Created and Updated are not set here. Call
    /// Insert to store it and get its Id.
    /// </summary>
    public Dcrs3Profile(String name, String compCode, DateTime startDate, DateTime? minSettingsDate, bool primaryProfile, EDcrsPointsPolicy dcrsPointsPolicy, EDcrs3CalendarMonthsCleanDrivingPolicy calendarMonthsCleanDrivingPolicy, decimal? startLevel, EDcrs3CleardownStartLevelPolicy cleardownStartLevelPolicy, int maxDataLatency, int absentResetDayCountPermanent, int absentResetDayCountNonPermanent, int employmentGapResetDayCount, EDcrs3LevelLockPolicy levelLockUp, EDcrs3LevelLockPolicy levelLockDown, bool lockedForCleardown, bool refNoPermanent, bool refNoAgency, bool refNoCasual, EDcrs3RefNoValidation refNoValidation, bool noEmploymentCleanDaysAccrue, int? noEmploymentPointsCleardownAfterMonths, DateTime? forceReparseFloor, bool deleted)
    {
      Name = name;
      CompCode = compCode;
      StartDate = startDate;
      MinSettingsDate = minSettingsDate;
      PrimaryProfile = primaryProfile;
      DcrsPointsPolicy = dcrsPointsPolicy;
      CalendarMonthsCleanDrivingPolicy = calendarMonthsCleanDrivingPolicy;
      StartLevel = startLevel;
      CleardownStartLevelPolicy = cleardownStartLevelPolicy;
      MaxDataLatency = maxDataLatency;
      AbsentResetDayCountPermanent = absentResetDayCountPermanent;
      AbsentResetDayCountNonPermanent = absentResetDayCountNonPermanent;
      EmploymentGapResetDayCount = employmentGapResetDayCount;
      LevelLockUp = levelLockUp;
      LevelLockDown = levelLockDown;
      LockedForCleardown = lockedForCleardown;
      RefNoPermanent = refNoPermanent;
      RefNoAgency = refNoAgency;
      RefNoCasual = refNoCasual;
      RefNoValidation = refNoValidation;
      NoEmploymentCleanDaysAccrue = noEmploymentCleanDaysAccrue;
      NoEmploymentPointsCleardownAfterMonths = noEmploymentPointsCleardownAfterMonths;
      ForceReparseFloor = forceReparseFloor;
      Deleted = deleted;
    }

    /// <summary>
    /// Used only by PopRec. Enum columns arrive as raw strings and are assigned through the
    /// underscore wrappers, so each one is parsed into its enum property here. The parameter order
    /// must match the column indexes PopRec reads.
    /// </summary>
    private Dcrs3Profile(int id, String name, String compCode, DateTime startDate, DateTime? minSettingsDate, bool primaryProfile, string dcrsPointsPolicy, string calendarMonthsCleanDrivingPolicy, decimal? startLevel, string cleardownStartLevelPolicy, int maxDataLatency, int absentResetDayCountPermanent, int absentResetDayCountNonPermanent, int employmentGapResetDayCount, string levelLockUp, string levelLockDown, bool lockedForCleardown, bool refNoPermanent, bool refNoAgency, bool refNoCasual, DateTime created, DateTime updated, string refNoValidation, bool noEmploymentCleanDaysAccrue, int? noEmploymentPointsCleardownAfterMonths, DateTime? forceReparseFloor, bool deleted)
    {
      Id = id;
      Name = name;
      CompCode = compCode;
      StartDate = startDate;
      MinSettingsDate = minSettingsDate;
      PrimaryProfile = primaryProfile;
      _dcrsPointsPolicy = dcrsPointsPolicy;
      _calendarMonthsCleanDrivingPolicy = calendarMonthsCleanDrivingPolicy;
      StartLevel = startLevel;
      _cleardownStartLevelPolicy = cleardownStartLevelPolicy;
      MaxDataLatency = maxDataLatency;
      AbsentResetDayCountPermanent = absentResetDayCountPermanent;
      AbsentResetDayCountNonPermanent = absentResetDayCountNonPermanent;
      EmploymentGapResetDayCount = employmentGapResetDayCount;
      _levelLockUp = levelLockUp;
      _levelLockDown = levelLockDown;
      LockedForCleardown = lockedForCleardown;
      RefNoPermanent = refNoPermanent;
      RefNoAgency = refNoAgency;
      RefNoCasual = refNoCasual;
      Created = created;
      Updated = updated;
      _refNoValidation = refNoValidation;
      NoEmploymentCleanDaysAccrue = noEmploymentCleanDaysAccrue;
      NoEmploymentPointsCleardownAfterMonths = noEmploymentPointsCleardownAfterMonths;
      ForceReparseFloor = forceReparseFloor;
      Deleted = deleted;
    }

    #endregion // Constructors

    #region Crud Methods ...

    #region Update ... 

    /// <summary>
    /// Runs the UPDATE built from this object's mapped properties and returns the SQL text that was
    /// run, which callers can log. The row is located by its key, so Id must already be set from a
    /// read or an Insert.
    /// </summary>
    public string Update(ISql sql)
    {
      string sqlCmd = this.GetUpdateQuery();
      sql.ExecNon(sqlCmd);
      return sqlCmd;
    }

    #endregion // Update

    #region Insert ...

    /// <summary>
    /// Same as the two-argument overload with the default plain insert option.
    /// </summary>
    public string Insert(ISql sql)
    {
      return Insert(sql, SqlAtt.EInsertOption.insert);
    }

    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
      // The key column is left out of the statement so the database assigns the id.
      string sqlCmd = this.GetInsertQuery(includePrimaryKey: false, insertOption: insertOption);
      sql.ExecNon(sqlCmd);
      // Reads the generated key right after the statement on the same ISql and narrows it to int
      // to match the Id property.
      Id = (int) sql.LastInsertID;
      return sqlCmd;
    }

    #endregion // Insert

    #region Select ...

    /// <summary>
    /// Returns the row with the given id, or null when none matches. With useCache the method first
    /// checks the static cache; on a miss it calls itself with useCache false, stores what it got,
    /// and returns that.
    /// </summary>
    public static Dcrs3Profile Select(ISql sql, int id, bool useCache = false)
    {
			// Attempt to service from cache ...
		  string cacheKey = null;
			Dcrs3Profile item;
			if (useCache)
      {
			  // This key format is shared with SelectList_Int, so rows cached by a list select can
			  // serve later single selects.
			  cacheKey = $"PK_{id}";
        item = _cache.Get(cacheKey);
        if (item != null)
          return item;

        // Item not in cache - call select with "useCache == false"
        item = Select(sql, id, useCache: false);
        // A missing row is stored too, as a record whose Item is null. Get returns null for it,
        // which looks the same as a miss, so the next cached call queries the database again.
        _cache.Set(cacheKey, item);
        return item;
      }

			// No caching.
			string query = @"SELECT
  `dcrs3_profile`.`id`,
  `dcrs3_profile`.`name`,
  `dcrs3_profile`.`comp_code`,
  `dcrs3_profile`.`start_date`,
  `dcrs3_profile`.`min_settings_date`,
  `dcrs3_profile`.`primary_profile`,
  `dcrs3_profile`.`dcrs_points_policy`,
  `dcrs3_profile`.`calendar_months_clean_driving_policy`,
  `dcrs3_profile`.`start_level`,
  `dcrs3_profile`.`cleardown_start_level_policy`,
  `dcrs3_profile`.`max_data_latency`,
  `dcrs3_profile`.`absent_reset_day_count_permanent`,
  `dcrs3_profile`.`absent_reset_day_count_non_permanent`,
  `dcrs3_profile`.`employment_gap_reset_day_count`,
  `dcrs3_profile`.`level_lock_up`,
  `dcrs3_profile`.`level_lock_down`,
  `dcrs3_profile`.`locked_for_cleardown`,
  `dcrs3_profile`.`ref_no_permanent`,
  `dcrs3_profile`.`ref_no_agency`,
  `dcrs3_profile`.`ref_no_casual`,
  `dcrs3_profile`.`created`,
  `dcrs3_profile`.`updated`,
  `dcrs3_profile`.`ref_no_validation`,
  `dcrs3_profile`.`no_employment_clean_days_accrue`,
  `dcrs3_profile`.`no_employment_points_cleardown_after_months`,
  `dcrs3_profile`.`force_reparse_floor`,
  `dcrs3_profile`.`deleted`
FROM 
  `dcrs3_profile`
WHERE 
  `dcrs3_profile`.`id` = " + sql.Esc(id);
			// The id goes through sql.Esc before it is added to the WHERE text.
			using (var r = sql.Exec(query))
			{
				// Only the first row is read; id is the primary key, so at most one row can match.
				if (r.Read())
					return PopRec(r);

				return null;
			}
		}

		/// <summary>
		/// The where text is appended as given after " WHERE ", so it must be a complete SQL
		/// condition; the names in SqlFieldNames fit here. A null or empty where returns every row,
		/// including rows with deleted set.
		/// </summary>
		public static List<Dcrs3Profile> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
		  string query = SelectFieldList;
      if (!string.IsNullOrEmpty(where))
        query += " WHERE " + where;
		  return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// join is placed straight after " JOIN ", so it must include the table and its ON
		/// condition. Only dcrs3_profile columns are selected, so a join that matches several rows
		/// for one profile returns that profile several times.
		/// </summary>
		public static List<Dcrs3Profile> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
		  string query = @"SELECT
  `dcrs3_profile`.`id`,
  `dcrs3_profile`.`name`,
  `dcrs3_profile`.`comp_code`,
  `dcrs3_profile`.`start_date`,
  `dcrs3_profile`.`min_settings_date`,
  `dcrs3_profile`.`primary_profile`,
  `dcrs3_profile`.`dcrs_points_policy`,
  `dcrs3_profile`.`calendar_months_clean_driving_policy`,
  `dcrs3_profile`.`start_level`,
  `dcrs3_profile`.`cleardown_start_level_policy`,
  `dcrs3_profile`.`max_data_latency`,
  `dcrs3_profile`.`absent_reset_day_count_permanent`,
  `dcrs3_profile`.`absent_reset_day_count_non_permanent`,
  `dcrs3_profile`.`employment_gap_reset_day_count`,
  `dcrs3_profile`.`level_lock_up`,
  `dcrs3_profile`.`level_lock_down`,
  `dcrs3_profile`.`locked_for_cleardown`,
  `dcrs3_profile`.`ref_no_permanent`,
  `dcrs3_profile`.`ref_no_agency`,
  `dcrs3_profile`.`ref_no_casual`,
  `dcrs3_profile`.`created`,
  `dcrs3_profile`.`updated`,
  `dcrs3_profile`.`ref_no_validation`,
  `dcrs3_profile`.`no_employment_clean_days_accrue`,
  `dcrs3_profile`.`no_employment_points_cleardown_after_months`,
  `dcrs3_profile`.`force_reparse_floor`,
  `dcrs3_profile`.`deleted`
FROM 
  `dcrs3_profile`
 JOIN " + join;
      if (!string.IsNullOrEmpty(where))
        query += " WHERE " + where;
      return SelectList_Int(sql, query, addResultToCache);
		}

	  /// <summary>
	  /// Shared reader loop for both list selects. All rows are read into the list before any of
	  /// them are cached, and the list is returned in the order the database gives.
	  /// </summary>
	  private static List<Dcrs3Profile> SelectList_Int(ISql sql, string query, bool addResultToCache)
	  {
	    List<Dcrs3Profile> ret = new List<Dcrs3Profile>();
			using (var r = sql.Exec(query))
			{
				while (r.Read())
					ret.Add(PopRec(r));

				// With addResultToCache each row replaces any cached entry with the same key and
				// restarts that entry's age.
				if (addResultToCache)
				{
					foreach (var rec in ret)
					{
						string cacheKey = $"PK_{rec.Id}";
						_cache.Set(cacheKey, rec);
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Maps one reader row by column index in SelectFieldList order. The N-suffixed getters are
		/// used for nullable columns (min_settings_date, start_level,
		/// no_employment_points_cleardown_after_months, force_reparse_floor); the other getters are
		/// used for columns read into non-nullable types.
		/// </summary>
		private static Dcrs3Profile PopRec(IRtMySqlDataReader r)
		{
			// Example of the index mapping: 20 and 21 are created and updated, 22 is
			// ref_no_validation, and 26 is deleted.
			return new Dcrs3Profile(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetDateTime(3), r.GetDateTimeN(4), r.GetBoolean(5), r.GetString(6), r.GetString(7), r.GetDecimalN(8), r.GetString(9), r.GetInt32(10), r.GetInt32(11), r.GetInt32(12), r.GetInt32(13), r.GetString(14), r.GetString(15), r.GetBoolean(16), r.GetBoolean(17), r.GetBoolean(18), r.GetBoolean(19), r.GetDateTime(20), r.GetDateTime(21), r.GetString(22), r.GetBoolean(23), r.GetInt32N(24), r.GetDateTimeN(25), r.GetBoolean(26));
		}

		#endregion // Select

		#region BulkInsert ...

		/// <summary>
		/// Writes the items as multi-row INSERT statements, starting a new statement whenever the
		/// built text passes the size limit. With includePrimaryKey false the database assigns ids,
		/// and the Id properties of the items are not updated here.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3Profile> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			// No work to do?
			if (items == null || items.Count() == 0)
				return;

			// Build the INSERT str
			StringBuilder str = new StringBuilder();
			foreach (var item in items)
			{
				// An empty builder means a new statement is starting, so the first row of each
				// batch gets the header and later rows get a comma separator.
				if (str.Length == 0)
					str.Append(item.GetInsertHeader(includePrimaryKey: includePrimaryKey, insertOption: insertOption));

				else
					str.Append(", ");
				// The size check below comes after the append, so a batch can pass the limit by
				// one row. The limit 1047552 is 1024 less than 1048576, which leaves room for that
				// row.
				str.Append(item.GetInsertRow(includePrimaryKey));

				// Stop if we don't have room for the next one -- assume packet size of 1 MB
				if (str.Length > 1047552)
				{
					// After the batch runs, the builder is emptied so the next item starts a new
					// statement with its own header.
					sql.ExecNon(str);
					str.Length = 0;
				}
			}

			// Make sure we wrote the last batch
			if (str.Length > 0)
				sql.ExecNon(str);
		}

		#endregion // BulkInsert

		#region SqlTableName ...

		// Name to use when used within query text
		public static string SqlTableName { get { return @"`dcrs3_profile`"; } }

		#endregion // SqlTableName
		#endregion // Crud Methods
		#endregion // Implementation of IDbCrud

		#region Caching ...

		#region Cache ...

		/// <summary>
		/// One cache for the whole process, shared by every caller and thread. Access to its
		/// dictionary goes through lock (_items).
		/// </summary>
		private static readonly Cache _cache = new Cache();
    /// <summary>
    /// Implements IAutoCache so AutoCache can list, count and flush it along with the caches of
    /// other tables.
    /// </summary>
    private class Cache : IAutoCache
    {
      /// <summary>
      /// Maps "PK_{id}" keys to records. A value can be null after Get finds a stale entry, so code
      /// that reads the values must allow for null.
      /// </summary>
      private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

      public Cache()
      {
        // Registering returns the maximum age that Get uses to judge whether an entry is still
        // fresh.
        MaxCacheAge = AutoCache.RegisterCache(this);
      }

      /// <summary>
      /// Copies the values into a new list while holding the lock, so callers can loop over the
      /// copy while other threads change the dictionary. The copy can include null entries.
      /// </summary>
      public IEnumerable<ICacheRec> Items
      {
        get
        {
          lock (_items)
          {
            List<ICacheRec> ret = new List<ICacheRec>(_items.Count);
            foreach (var i in _items.Values)
              ret.Add(i);
            return ret;
          }
        }
      }
      public TimeSpan MaxCacheAge { get; set; }
      public string CacheTableName { get { return @"dcrs3_profile"; } }

      /// <summary>
      /// Removes every entry, which forces the next cached Select for any id to read from the
      /// database.
      /// </summary>
      public void Flush()
      {
        lock (_items)
          _items.Clear();
      }

      /// <summary>
      /// Counts keys without taking the lock, and keys whose value is null after expiry are
      /// included.
      /// </summary>
      public int Count()
      {
        return _items.Count();
      }

      /// <summary>
      /// Returns the cached profile, or null when the key is absent, the entry is null, or the
      /// entry has expired.
      /// </summary>
      public Dcrs3Profile Get(string cacheKey)
      {
        lock (_items)
        {
          if (!_items.ContainsKey(cacheKey))
            return null;

          CacheRec rec = _items[cacheKey];
          // A null record comes from an earlier expiry; its key stays in the dictionary until Set
          // replaces it or Flush clears it.
          if (rec == null)
            return null;

          // Example: with a MaxCacheAge of 5 minutes, an entry 4 minutes old is returned, while
          // one 6 minutes old is replaced by null and the method returns null.
          if (rec.Age < MaxCacheAge)
            return rec.Item;

          // Stale. Remove this item from the cache
          _items[cacheKey] = null;
          return null;
        }
      }

      /// <summary>
      /// The record and its timestamp are created before the lock is taken, so the age counts from
      /// that moment. Adding or overwriting the key always restarts that age.
      /// </summary>
      public void Set(string cacheKey, Dcrs3Profile rec)
      {
        CacheRec recCache = new CacheRec(cacheKey, rec);
        lock (_items)
        {
          // ContainsKey is checked first because Dictionary.Add throws on a key that already
          // exists; keys whose value was set to null take the overwrite branch.
          if (!_items.ContainsKey(cacheKey))
            _items.Add(cacheKey, recCache);

          else
            _items[cacheKey] = recCache;
        }
      }

      public override string ToString()
      {
        return "[Cache tableName='" + CacheTableName + "' items='" + _items.Count + "']";
      }
    }
    #endregion // Cache

    #region CacheRec ...

    /// <summary>
    /// Holds one cached profile with its key and UTC creation time. ItemAsObject exposes the item
    /// through ICacheRec without the profile type.
    /// </summary>
    private class CacheRec : ICacheRec
    {
      public string CacheKey { get; private set; }
      public Dcrs3Profile Item { get; private set; }
      public object ItemAsObject { get { return Item; } }
      public DateTime Created { get; private set; }
      /// <summary>
      /// Age uses UTC on both sides, so changes to the local clock, such as daylight saving shifts,
      /// do not affect expiry.
      /// </summary>
      public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

      public CacheRec(string cacheKey, Dcrs3Profile rec)
      {
        CacheKey = cacheKey;
        Item = rec;
        Created = DateTime.UtcNow;
      }

      public override string ToString()
      {
        return "[CacheItem created='" + Created.MyDt() + "' key='" + CacheKey + "']";
      }
    }

    #endregion // CacheRec

    #endregion // Caching

  }
}
