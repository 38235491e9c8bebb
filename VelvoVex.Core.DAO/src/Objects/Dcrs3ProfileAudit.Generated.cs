/*
 * Maps rows of the `dcrs3_profile_audit` table to objects and back. Reads build SQL from
 * SelectFieldList plus caller text and turn each row into an object in PopRec, which reads columns
 * by position through the private constructor. Writes hand the object to SqlAtt, which builds
 * INSERT or UPDATE text from the SqlName attributes; Insert then copies the new key into Id. One
 * static Cache, keyed "PK_{id}", is shared by every instance: the cached single-row Select reads
 * and fills it, and SelectList_Int fills it when asked. Several enum-typed columns are stored as
 * text, so each such column has a string property carrying the SqlName and an enum property or
 * view that converts through EnumExtension.Parse and GetEnumDescription.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Helpers;
// ReSharper disable EmptyNamespace
// ReSharper disable FormatStringProblem   Helps with class generator compile errors

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Table-level SqlName attribute naming the table for the attribute-driven SqlAtt helpers used
    /// by Update, Insert and BulkInsert.
    /// </summary>
    [SqlName(@"dcrs3_profile_audit", false, true, false, false, false)]
    public class Dcrs3ProfileAudit : IDbCrud
    {
        /// <summary>
        /// Column order here fixes the ordinals PopRec reads: id is 0, force_reparse_floor is 26
        /// and deleted is 27. Adding, removing or moving a column here without changing PopRec to
        /// match misreads every row.
        /// </summary>
        private const string SelectFieldList = @"SELECT `dcrs3_profile_audit`.`id`, `dcrs3_profile_audit`.`t`, `dcrs3_profile_audit`.`dml`, `dcrs3_profile_audit`.`profile_id`, `dcrs3_profile_audit`.`name`, `dcrs3_profile_audit`.`comp_code`, `dcrs3_profile_audit`.`start_date`, `dcrs3_profile_audit`.`min_settings_date`, `dcrs3_profile_audit`.`primary_profile`, `dcrs3_profile_audit`.`dcrs_points_policy`, `dcrs3_profile_audit`.`calendar_months_clean_driving_policy`, `dcrs3_profile_audit`.`start_level`, `dcrs3_profile_audit`.`cleardown_start_level_policy`, `dcrs3_profile_audit`.`max_data_latency`, `dcrs3_profile_audit`.`absent_reset_day_count_permanent`, `dcrs3_profile_audit`.`absent_reset_day_count_non_permanent`, `dcrs3_profile_audit`.`employment_gap_reset_day_count`, `dcrs3_profile_audit`.`level_lock_up`, `dcrs3_profile_audit`.`level_lock_down`, `dcrs3_profile_audit`.`locked_for_cleardown`, `dcrs3_profile_audit`.`ref_no_permanent`, `dcrs3_profile_audit`.`ref_no_agency`, `dcrs3_profile_audit`.`ref_no_casual`, `dcrs3_profile_audit`.`ref_no_validation`, `dcrs3_profile_audit`.`no_employment_clean_days_accrue`, `dcrs3_profile_audit`.`no_employment_points_cleardown_after_months`, `dcrs3_profile_audit`.`force_reparse_floor`, `dcrs3_profile_audit`.`deleted` FROM `dcrs3_profile_audit`";

        /// <summary>
        /// Backquoted, table-qualified column names for writing WHERE and JOIN text for SelectList
        /// and SelectList_WithJoin. The table prefix keeps a name unambiguous when a joined table
        /// has a column with the same name.
        /// </summary>
        public static class SqlFieldNames
        {
            public static string Id                                         {get{return  @"`dcrs3_profile_audit`.`id`"                                          ;}}
            public static string T                                          {get{return  @"`dcrs3_profile_audit`.`t`"                                           ;}}
            public static string Dml                                        {get{return  @"`dcrs3_profile_audit`.`dml`"                                         ;}}
            public static string ProfileId                                  {get{return  @"`dcrs3_profile_audit`.`profile_id`"                                  ;}}
            public static string Name                                       {get{return  @"`dcrs3_profile_audit`.`name`"                                        ;}}
            public static string CompCode                                   {get{return  @"`dcrs3_profile_audit`.`comp_code`"                                   ;}}
            public static string StartDate                                  {get{return  @"`dcrs3_profile_audit`.`start_date`"                                  ;}}
            public static string MinSettingsDate                            {get{return  @"`dcrs3_profile_audit`.`min_settings_date`"                           ;}}
            public static string PrimaryProfile                             {get{return  @"`dcrs3_profile_audit`.`primary_profile`"                             ;}}
            public static string DcrsPointsPolicy                           {get{return  @"`dcrs3_profile_audit`.`dcrs_points_policy`"                          ;}}
            public static string CalendarMonthsCleanDrivingPolicy           {get{return  @"`dcrs3_profile_audit`.`calendar_months_clean_driving_policy`"        ;}}
            public static string StartLevel                                 {get{return  @"`dcrs3_profile_audit`.`start_level`"                                 ;}}
            public static string CleardownStartLevelPolicy                  {get{return  @"`dcrs3_profile_audit`.`cleardown_start_level_policy`"                ;}}
            public static string MaxDataLatency                             {get{return  @"`dcrs3_profile_audit`.`max_data_latency`"                            ;}}
            public static string AbsentResetDayCountPermanent               {get{return  @"`dcrs3_profile_audit`.`absent_reset_day_count_permanent`"            ;}}
            public static string AbsentResetDayCountNonPermanent            {get{return  @"`dcrs3_profile_audit`.`absent_reset_day_count_non_permanent`"        ;}}
            public static string EmploymentGapResetDayCount                 {get{return  @"`dcrs3_profile_audit`.`employment_gap_reset_day_count`"              ;}}
            public static string LevelLockUp                                {get{return  @"`dcrs3_profile_audit`.`level_lock_up`"                               ;}}
            public static string LevelLockDown                              {get{return  @"`dcrs3_profile_audit`.`level_lock_down`"                             ;}}
            public static string LockedForCleardown                         {get{return  @"`dcrs3_profile_audit`.`locked_for_cleardown`"                        ;}}
            public static string RefNoPermanent                             {get{return  @"`dcrs3_profile_audit`.`ref_no_permanent`"                            ;}}
            public static string RefNoAgency                                {get{return  @"`dcrs3_profile_audit`.`ref_no_agency`"                               ;}}
            public static string RefNoCasual                                {get{return  @"`dcrs3_profile_audit`.`ref_no_casual`"                               ;}}
            public static string RefNoValidation                            {get{return  @"`dcrs3_profile_audit`.`ref_no_validation`"                           ;}}
            public static string NoEmploymentCleanDaysAccrue                {get{return  @"`dcrs3_profile_audit`.`no_employment_clean_days_accrue`"             ;}}
            public static string NoEmploymentPointsCleardownAfterMonths     {get{return  @"`dcrs3_profile_audit`.`no_employment_points_cleardown_after_months`" ;}}
            public static string ForceReparseFloor                          {get{return  @"`dcrs3_profile_audit`.`force_reparse_floor`"                         ;}}
            public static string Deleted                                    {get{return  @"`dcrs3_profile_audit`.`deleted`"                                     ;}}
        }

        /// <summary>
        /// Typed view over the DcrsPointsPolicy text column. It carries no SqlName, so it is not
        /// mapped itself; reads parse the stored string each time and writes replace the string
        /// with the enum's description.
        /// </summary>
        public EDcrsPointsPolicy PointsPolicy_AsEnum
        {
            get
            {
                // Parses on every read, so whatever text is in DcrsPointsPolicy, whether loaded
                // from the row or assigned directly, decides the result.
                return (EDcrsPointsPolicy)EnumExtension.Parse(typeof(EDcrsPointsPolicy), DcrsPointsPolicy);
            }
            set
            {
                // Stores the description text, not the enum name or number, which is the same form
                // the first public constructor writes.
                DcrsPointsPolicy = value.GetEnumDescription();
            }
        }

        /// <summary>
        /// Same string-backed pattern as PointsPolicy_AsEnum, over the
        /// CalendarMonthsCleanDrivingPolicy column.
        /// </summary>
        public EDcrs3CalendarMonthsCleanDrivingPolicy CalendarMonthsCleanDrivingPolicy_AsEnum
        {
            get
            {
                return (EDcrs3CalendarMonthsCleanDrivingPolicy)EnumExtension.Parse(typeof(EDcrs3CalendarMonthsCleanDrivingPolicy), CalendarMonthsCleanDrivingPolicy);
            }
            set
            {
                CalendarMonthsCleanDrivingPolicy = value.GetEnumDescription();
            }
        }

        /// <summary>
        /// Same string-backed pattern, over the CleardownStartLevelPolicy column.
        /// </summary>
        public EDcrs3CleardownStartLevelPolicy CleardownStartLevelPolicy_AsEnum
        {
            get
            {
                return (EDcrs3CleardownStartLevelPolicy)EnumExtension.Parse(typeof(EDcrs3CleardownStartLevelPolicy), CleardownStartLevelPolicy);
            }
            set
            {
                CleardownStartLevelPolicy = value.GetEnumDescription();
            }
        }

        // Limited constructor INCLUDING NOT NULL FIELDS

        [DebuggerStepThrough]
        public Dcrs3ProfileAudit(EDml dml, Int32 profileId /*NotNull*/, String name /*NotNull*/, String compCode /*NotNull*/, DateTime startDate /*NotNull*/, DateTime? minSettingsDate, Boolean primaryProfile /*NotNull*/, EDcrsPointsPolicy dcrsPointsPolicy, EDcrs3CalendarMonthsCleanDrivingPolicy calendarMonthsCleanDrivingPolicy, Decimal? startLevel, EDcrs3CleardownStartLevelPolicy cleardownStartLevelPolicy, Int32 maxDataLatency, Int32 absentResetDayCountPermanent, Int32 absentResetDayCountNonPermanent, Int32 employmentGapResetDayCount, EDcrs3LevelLockPolicy levelLockUp, EDcrs3LevelLockPolicy levelLockDown, Boolean lockedForCleardown /*NotNull*/, Boolean refNoPermanent /*NotNull*/, Boolean refNoAgency /*NotNull*/, Boolean refNoCasual /*NotNull*/, EDcrs3RefNoValidation refNoValidation, Boolean noEmploymentCleanDaysAccrue /*NotNull*/, Int32? noEmploymentPointsCleardownAfterMonths, Boolean deleted /*NotNull*/, DateTime? forceReparseFloor)
        {
            // Id and T are not set here and keep their defaults; Id gets a value only from Insert
            // or from a loaded row.
            Dml                                     = dml                                           ;
            ProfileId                               = profileId                                     ;
            Name                                    = name                                          ;
            CompCode                                = compCode                                      ;
            StartDate                               = startDate                                     ;
            MinSettingsDate                         = minSettingsDate                               ;
            PrimaryProfile                          = primaryProfile                                ;
            // The three policy columns are held as strings, so the enum arguments are turned into
            // their descriptions here. LevelLockUp, LevelLockDown and RefNoValidation are held as
            // enums and are assigned directly.
            DcrsPointsPolicy                        = dcrsPointsPolicy.GetEnumDescription()         ;
            CalendarMonthsCleanDrivingPolicy        = calendarMonthsCleanDrivingPolicy.GetEnumDescription();
            StartLevel                              = startLevel                                    ;
            CleardownStartLevelPolicy               = cleardownStartLevelPolicy.GetEnumDescription();
            MaxDataLatency                          = maxDataLatency                                ;
            AbsentResetDayCountPermanent            = absentResetDayCountPermanent                  ;
            AbsentResetDayCountNonPermanent         = absentResetDayCountNonPermanent               ;
            EmploymentGapResetDayCount              = employmentGapResetDayCount                    ;
            LevelLockUp                             = levelLockUp                                   ;
            LevelLockDown                           = levelLockDown                                 ;
            LockedForCleardown                      = lockedForCleardown                            ;
            RefNoPermanent                          = refNoPermanent                                ;
            RefNoAgency                             = refNoAgency                                   ;
            RefNoCasual                             = refNoCasual                                   ;
            RefNoValidation                         = refNoValidation                               ;
            NoEmploymentCleanDaysAccrue             = noEmploymentCleanDaysAccrue                   ;
            NoEmploymentPointsCleardownAfterMonths  = noEmploymentPointsCleardownAfterMonths        ;
            // This overload takes deleted before forceReparseFloor, while the string-policy
            // overload below takes them the other way round. The types differ, so swapping them in
            // a call does not compile.
            Deleted                                 = deleted                                       ;
            ForceReparseFloor                       = forceReparseFloor                             ;
        }

        /// <summary>
        /// Primary key with a private setter. Only the private row constructor and Insert assign
        /// it.
        /// </summary>
        [SqlName(@"id", true, true, false, false, true)]
        public Int32 Id { get; private set; }

        /// <summary>
        /// T is filled only from a loaded row. Neither public constructor sets it, and ToString
        /// leaves it out.
        /// </summary>
        [SqlName(@"t", false, true, false, true, false)]
        public DateTime T { get; set; }

        /// <summary>
        /// Mapped string shim for the dml column. Reading it gives Dml's description and writing it
        /// parses text back into Dml, so the column and the enum never hold separate values.
        /// </summary>
        [SqlName(@"dml")]
        public String _dml
        {
            get {return Dml.GetEnumDescription();}
            set {Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);}
        }

        /// <summary>
        /// Unmapped enum that holds the value the _dml shim reads and writes.
        /// </summary>
        public EDml Dml { get; set; }

        [SqlName(@"profile_id")]
        public Int32 ProfileId { get; set; }

        [SqlName(@"name")]
        public String Name { get; set; }

        [SqlName(@"comp_code")]
        public String CompCode { get; set; }

        [SqlName(@"start_date")]
        public DateTime StartDate { get; set; }

        [SqlName(@"min_settings_date")]
        public DateTime? MinSettingsDate { get; set; }

        [SqlName(@"primary_profile")]
        public Boolean PrimaryProfile { get; set; }

        /// <summary>
        /// Raw column text. Anything assigned here is stored as given and is only checked when
        /// PointsPolicy_AsEnum parses it.
        /// </summary>
        [SqlName(@"dcrs_points_policy")]
        public String DcrsPointsPolicy { get; set; }

        [SqlName(@"calendar_months_clean_driving_policy")]
        public String CalendarMonthsCleanDrivingPolicy { get; set; }

        /// <summary>
        /// Nullable, read with GetDecimalN in PopRec, so a NULL column stays null instead of
        /// becoming zero.
        /// </summary>
        [SqlName(@"start_level")]
        public Decimal? StartLevel { get; set; }

        [SqlName(@"cleardown_start_level_policy")]
        public String CleardownStartLevelPolicy { get; set; }

        [SqlName(@"max_data_latency")]
        public Int32 MaxDataLatency { get; set; }

        [SqlName(@"absent_reset_day_count_permanent")]
        public Int32 AbsentResetDayCountPermanent { get; set; }

        [SqlName(@"absent_reset_day_count_non_permanent")]
        public Int32 AbsentResetDayCountNonPermanent { get; set; }

        [SqlName(@"employment_gap_reset_day_count")]
        public Int32 EmploymentGapResetDayCount { get; set; }

        /// <summary>
        /// String shim mapped to level_lock_up; the value itself lives in LevelLockUp.
        /// </summary>
        [SqlName(@"level_lock_up")]
        public String _levelLockUp
        {
            get {return LevelLockUp.GetEnumDescription();}
            set {LevelLockUp = (EDcrs3LevelLockPolicy)EnumExtension.Parse(typeof(EDcrs3LevelLockPolicy), value);}
        }

        public EDcrs3LevelLockPolicy LevelLockUp { get; set; }

        /// <summary>
        /// String shim mapped to level_lock_down; the value itself lives in LevelLockDown.
        /// </summary>
        [SqlName(@"level_lock_down")]
        public String _levelLockDown
        {
            get {return LevelLockDown.GetEnumDescription();}
            set {LevelLockDown = (EDcrs3LevelLockPolicy)EnumExtension.Parse(typeof(EDcrs3LevelLockPolicy), value);}
        }

        public EDcrs3LevelLockPolicy LevelLockDown { get; set; }

        [SqlName(@"locked_for_cleardown")]
        public Boolean LockedForCleardown { get; set; }

        [SqlName(@"ref_no_permanent")]
        public Boolean RefNoPermanent { get; set; }

        [SqlName(@"ref_no_agency")]
        public Boolean RefNoAgency { get; set; }

        [SqlName(@"ref_no_casual")]
        public Boolean RefNoCasual { get; set; }

        /// <summary>
        /// String shim mapped to ref_no_validation; the value itself lives in RefNoValidation.
        /// </summary>
        [SqlName(@"ref_no_validation")]
        public String _refNoValidation
        {
            get {return RefNoValidation.GetEnumDescription();}
            set {RefNoValidation = (EDcrs3RefNoValidation)EnumExtension.Parse(typeof(EDcrs3RefNoValidation), value);}
        }

        public EDcrs3RefNoValidation RefNoValidation { get; set; }

        [SqlName(@"no_employment_clean_days_accrue")]
        public Boolean NoEmploymentCleanDaysAccrue { get; set; }

        /// <summary>
        /// Nullable; PopRec reads it with GetInt32N, so NULL is kept as null.
        /// </summary>
        [SqlName(@"no_employment_points_cleardown_after_months")]
        public Int32? NoEmploymentPointsCleardownAfterMonths { get; set; }

        [SqlName(@"force_reparse_floor")]
        public DateTime? ForceReparseFloor { get; set; }

        [SqlName(@"deleted")]
        public Boolean Deleted { get; set; }

        /// <summary>
        /// Primary-key-only text; for Id 42 it gives "[PK Id='42' ]".
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]", Id);
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // Placeholders {0} through {26} match the 27 arguments in order. Dates go through
            // MyDate, the nullable ones included, and T is not printed.
            return string.Format("[Dcrs3ProfileAudit Id='{0}' Dml='{1}' ProfileId='{2}' Name='{3}' CompCode='{4}' StartDate='{5}' MinSettingsDate='{6}' PrimaryProfile='{7}' DcrsPointsPolicy='{8}' CalendarMonthsCleanDrivingPolicy='{9}' StartLevel='{10}' CleardownStartLevelPolicy='{11}' MaxDataLatency='{12}' AbsentResetDayCountPermanent='{13}' AbsentResetDayCountNonPermanent='{14}' EmploymentGapResetDayCount='{15}' LevelLockUp='{16}' LevelLockDown='{17}' LockedForCleardown='{18}' RefNoPermanent='{19}' RefNoAgency='{20}' RefNoCasual='{21}' RefNoValidation='{22}' NoEmploymentCleanDaysAccrue='{23}' NoEmploymentPointsCleardownAfterMonths='{24}' ForceReparseFloor='{25}' Deleted='{26}' ]", Id, Dml, ProfileId, Name, CompCode, StartDate.MyDate(), MinSettingsDate.MyDate(), PrimaryProfile, DcrsPointsPolicy, CalendarMonthsCleanDrivingPolicy, StartLevel, CleardownStartLevelPolicy, MaxDataLatency, AbsentResetDayCountPermanent, AbsentResetDayCountNonPermanent, EmploymentGapResetDayCount, LevelLockUp, LevelLockDown, LockedForCleardown, RefNoPermanent, RefNoAgency, RefNoCasual, RefNoValidation, NoEmploymentCleanDaysAccrue, NoEmploymentPointsCleardownAfterMonths, ForceReparseFloor.MyDate(), Deleted);
        }

        // Limited constructor INCLUDING NOT NULL FIELDS

        [DebuggerStepThrough]
        public Dcrs3ProfileAudit(EDml dml, Int32 profileId /*NotNull*/, String name /*NotNull*/, String compCode /*NotNull*/, DateTime startDate /*NotNull*/, DateTime? minSettingsDate, Boolean primaryProfile /*NotNull*/, String dcrsPointsPolicy, String calendarMonthsCleanDrivingPolicy, Decimal? startLevel, String cleardownStartLevelPolicy, Int32 maxDataLatency, Int32 absentResetDayCountPermanent, Int32 absentResetDayCountNonPermanent, Int32 employmentGapResetDayCount, EDcrs3LevelLockPolicy levelLockUp, EDcrs3LevelLockPolicy levelLockDown, Boolean lockedForCleardown /*NotNull*/, Boolean refNoPermanent /*NotNull*/, Boolean refNoAgency /*NotNull*/, Boolean refNoCasual /*NotNull*/, EDcrs3RefNoValidation refNoValidation, Boolean noEmploymentCleanDaysAccrue /*NotNull*/, Int32? noEmploymentPointsCleardownAfterMonths, DateTime? forceReparseFloor, Boolean deleted /*NotNull*/)
        {
            // Takes the three policy columns as ready-made strings and stores them unchanged, with
            // forceReparseFloor before deleted in the parameter list.
            Dml                                     = dml;
            ProfileId                               = profileId;
            Name                                    = name;
            CompCode                                = compCode;
            StartDate                               = startDate;
            MinSettingsDate                         = minSettingsDate;
            PrimaryProfile                          = primaryProfile;
            DcrsPointsPolicy                        = dcrsPointsPolicy;
            CalendarMonthsCleanDrivingPolicy        = calendarMonthsCleanDrivingPolicy;
            StartLevel                              = startLevel;
            CleardownStartLevelPolicy               = cleardownStartLevelPolicy;
            MaxDataLatency                          = maxDataLatency;
            AbsentResetDayCountPermanent            = absentResetDayCountPermanent;
            AbsentResetDayCountNonPermanent         = absentResetDayCountNonPermanent;
            EmploymentGapResetDayCount              = employmentGapResetDayCount;
            LevelLockUp                             = levelLockUp;
            LevelLockDown                           = levelLockDown;
            LockedForCleardown                      = lockedForCleardown;
            RefNoPermanent                          = refNoPermanent;
            RefNoAgency                             = refNoAgency;
            RefNoCasual                             = refNoCasual;
            RefNoValidation                         = refNoValidation;
            NoEmploymentCleanDaysAccrue             = noEmploymentCleanDaysAccrue;
            NoEmploymentPointsCleardownAfterMonths  = noEmploymentPointsCleardownAfterMonths;
            ForceReparseFloor                       = forceReparseFloor;
            Deleted                                 = deleted;
        }

        /// <summary>
        /// Row constructor, used by PopRec. It is the only constructor that sets Id and T, and it
        /// passes the enum-backed columns as text through the string shims so they are parsed on
        /// load.
        /// </summary>
        [DebuggerStepThrough]
        private Dcrs3ProfileAudit(Int32 id, DateTime t, String dml, Int32 profileId, String name, String compCode, DateTime startDate, DateTime? minSettingsDate, Boolean primaryProfile, String dcrsPointsPolicy, String calendarMonthsCleanDrivingPolicy, Decimal? startLevel, String cleardownStartLevelPolicy, Int32 maxDataLatency, Int32 absentResetDayCountPermanent, Int32 absentResetDayCountNonPermanent, Int32 employmentGapResetDayCount, String levelLockUp, String levelLockDown, Boolean lockedForCleardown, Boolean refNoPermanent, Boolean refNoAgency, Boolean refNoCasual, String refNoValidation, Boolean noEmploymentCleanDaysAccrue, Int32? noEmploymentPointsCleardownAfterMonths, DateTime? forceReparseFloor, Boolean deleted)
        {
            Id                                      = id                                    ;
            T                                       = t                                     ;
            // Goes through the _dml setter, so the text is parsed into Dml here, while the row is
            // being loaded.
            _dml                                    = dml                                   ;
            ProfileId                               = profileId                             ;
            Name                                    = name                                  ;
            CompCode                                = compCode                              ;
            StartDate                               = startDate                             ;
            MinSettingsDate                         = minSettingsDate                       ;
            PrimaryProfile                          = primaryProfile                        ;
            DcrsPointsPolicy                        = dcrsPointsPolicy                      ;
            CalendarMonthsCleanDrivingPolicy        = calendarMonthsCleanDrivingPolicy      ;
            StartLevel                              = startLevel                            ;
            CleardownStartLevelPolicy               = cleardownStartLevelPolicy             ;
            MaxDataLatency                          = maxDataLatency                        ;
            AbsentResetDayCountPermanent            = absentResetDayCountPermanent          ;
            AbsentResetDayCountNonPermanent         = absentResetDayCountNonPermanent       ;
            EmploymentGapResetDayCount              = employmentGapResetDayCount            ;
            // Both lock columns go through their shims and are parsed into EDcrs3LevelLockPolicy
            // values during load.
            _levelLockUp                            = levelLockUp                           ;
            _levelLockDown                          = levelLockDown                         ;
            LockedForCleardown                      = lockedForCleardown                    ;
            RefNoPermanent                          = refNoPermanent                        ;
            RefNoAgency                             = refNoAgency                           ;
            RefNoCasual                             = refNoCasual                           ;
            _refNoValidation                        = refNoValidation                       ;
            NoEmploymentCleanDaysAccrue             = noEmploymentCleanDaysAccrue           ;
            NoEmploymentPointsCleardownAfterMonths  = noEmploymentPointsCleardownAfterMonths;
            ForceReparseFloor                       = forceReparseFloor                     ;
            Deleted                                 = deleted                               ;
        }

        #region 7.	SINGLE INSERT / UPDATE

        /// <summary>
        /// SqlAtt builds the UPDATE text from this object's mapped properties. The text is run on
        /// the given connection and also returned to the caller.
        /// </summary>
        [DebuggerStepThrough]
        public String Update(ISql sql)
        {
            var updateQuery = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(updateQuery);
            return updateQuery;
        }

        /// <summary>
        /// Convenience overload that uses EInsertOption.Normal.
        /// </summary>
        [DebuggerStepThrough]
        public String Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        /// <summary>
        /// Single insert statement. Please do not use this method for multiple items. Have a look at BulkInsert in this class
        /// </summary>
        [DebuggerStepThrough]
        public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Passes false in the position where BulkInsert passes includePrimaryKey.
            var insertQuery = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(insertQuery);
            // Reads LastInsertID from the same ISql right after the insert, so the object picks up
            // its new key. This step has to stay directly after ExecNon on the same connection.
            Id = (Int32)sql.LastInsertID;
            return insertQuery;
        }
        #endregion

        #region 1.	SELECT SINGLE
        /// <summary>
        /// One static cache per type, created with the type and shared by all calls. Both the
        /// cached Select path and SelectList_Int use it under the same key format.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        [DebuggerStepThrough]
        public static Dcrs3ProfileAudit Select(ISql sql, Int32 id, bool useCache = false)
        {
           // InjectSelect passes the id as object, so the lambda casts it back to Int32 before
           // calling SelectInjected.
           return RepoSingleton.Instance.InjectSelect((s, i, c) => SelectInjected(s, (Int32) i, c), sql, id, useCache);
        }

        private static Dcrs3ProfileAudit SelectInjected(ISql sql, object idIn, bool useCache)
        {
            var id = (Int32) idIn;
            if (useCache)
            {
                // For id 42 the key is "PK_42". SelectList_Int uses the same format, so list
                // results can answer later single-row lookups.
                var cacheKey = string.Format("PK_{0}", id);

                // Get returns null for a missing key, a slot already cleared, or an expired entry.
                // All three fall through to a fresh read.
                var rec = _cache.Get(cacheKey);
                if (rec != null)
                    return rec;

                // Calls the public Select with useCache left false, so the call goes through
                // RepoSingleton again and ends in the uncached branch below.
                rec = Select(sql, id);
                // Stores the result even when no row exists. A null Item comes back as null from
                // Get, so an id with no row is queried again on every call.
                _cache.Set(cacheKey, rec);

                return rec;
            }

            // No primary key cache lookup/ save (But also no locks/ waits)
            var query = string.Format(@"{0} WHERE {1} = {2}", SelectFieldList, SqlFieldNames.Id, sql.Esc(id));
            // Only the first row is read, and null is returned when the query finds none.
            // Disposing the reader closes it on both paths.
            using (var r = sql.Exec(query))
                if (r.Read())
                    return PopRec(r);
                else
                    return null;
        }
        #endregion

        #region 2.	SELECT LIST

        [DebuggerStepThrough]
        public static List<Dcrs3ProfileAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            // ToList makes a list from whatever sequence InjectSelectList returns.
            return RepoSingleton.Instance.InjectSelectList((s, w, c) => SelectListInjected(s, w, c), sql, where, addResultToCache).ToList();
        }


        private static IEnumerable<Dcrs3ProfileAudit> SelectListInjected(ISql sql, string where, bool addResultToCache)
        {
            // With no where text, null or empty alike, the query returns the whole table.
            var query = Dcrs3ProfileAudit.SelectFieldList;
            // The where text is added to the query exactly as given, so it must be complete SQL.
            // SqlFieldNames provides column names that resolve against this table.
            if (!string.IsNullOrEmpty(where))
                query += @" WHERE " + @where;

            return SelectList_Int(sql, query, addResultToCache);
        }
        #endregion

        #region 3.	SELECT LIST WITH JOIN

        /// <summary>
        /// The join text goes straight after " JOIN ", so it must name the other table and its ON
        /// condition. Only this table's columns are selected, so PopRec's ordinals still hold, but
        /// a join that matches several rows returns the same record more than once.
        /// </summary>
        [DebuggerStepThrough]
        public static List<Dcrs3ProfileAudit> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // Note addResultToCache = false    we are most likely going to add a concatenation of 2 objects
            var query = SelectFieldList + @" JOIN " + join;

            if (!string.IsNullOrEmpty(where))
                query += @" WHERE " + @where;

            return SelectList_Int(sql, query, addResultToCache);
        }
        #endregion
        #region 4.	SELECT LIST All Caps which is called from 2 and 3 above

        /// <summary>
        /// Shared by SelectList and SelectList_WithJoin. It reads every row into a list first and
        /// fills the cache only after the reader has been disposed.
        /// </summary>
        private static List<Dcrs3ProfileAudit> SelectList_Int(ISql sql, string query, Boolean addResultToCache)
        {
            var res = new List<Dcrs3ProfileAudit>();
            using (var r = sql.Exec(query))
                while (r.Read())
                    res.Add(PopRec(r));

            // Duplicate Ids in the result overwrite each other, so the last one read is the one
            // cached. Each Set also resets that entry's age.
            if (addResultToCache)
                foreach (var item in res)
                {
                    var cacheKey = string.Format("PK_{0}", item.Id);
                    _cache.Set(cacheKey, item);
                }
            return res;
        }
        #endregion
        #region 5.	POPULATE RECORD
        /// <summary>
        /// Ordinals 0 through 27 follow SelectFieldList. The N-suffixed readers are used for the
        /// nullable columns and turn NULL into null.
        /// </summary>
        private static Dcrs3ProfileAudit PopRec(IRtMySqlDataReader r)
        {
            return new Dcrs3ProfileAudit(r.GetInt32(0)/*Id*/, r.GetDateTime(1)/*T*/, r.GetString(2)/*Dml*/, r.GetInt32(3)/*ProfileId*/, r.GetString(4)/*Name*/, r.GetString(5)/*CompCode*/, r.GetDateTime(6)/*StartDate*/, r.GetDateTimeN(7)/*MinSettingsDate*/, r.GetBoolean(8)/*PrimaryProfile*/, r.GetString(9)/*DcrsPointsPolicy*/, r.GetString(10)/*CalendarMonthsCleanDrivingPolicy*/, r.GetDecimalN(11)/*StartLevel*/, r.GetString(12)/*CleardownStartLevelPolicy*/, r.GetInt32(13)/*MaxDataLatency*/, r.GetInt32(14)/*AbsentResetDayCountPermanent*/, r.GetInt32(15)/*AbsentResetDayCountNonPermanent*/, r.GetInt32(16)/*EmploymentGapResetDayCount*/, r.GetString(17)/*LevelLockUp*/, r.GetString(18)/*LevelLockDown*/, r.GetBoolean(19)/*LockedForCleardown*/, r.GetBoolean(20)/*RefNoPermanent*/, r.GetBoolean(21)/*RefNoAgency*/, r.GetBoolean(22)/*RefNoCasual*/, r.GetString(23)/*RefNoValidation*/, r.GetBoolean(24)/*NoEmploymentCleanDaysAccrue*/, r.GetInt32N(25)/*NoEmploymentPointsCleardownAfterMonths*/, r.GetDateTimeN(26)/*ForceReparseFloor*/, r.GetBoolean(27)/*Deleted*/);
        }
        #endregion

        #region 8.	BULK INSERT

        /// <summary>
        /// Bulk insert. insertOption in here is for special use cases where single quotes and carriage returns are likely
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProfileAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // Null or empty input sends nothing to the database.
            if (items == null || items.Count() == 0)
                return;

            var builder = new StringBuilder();
            foreach (var item in items)
            {
                // A header is written only when the builder is empty, which happens at the start
                // and after every flush. Each batch sent is therefore a complete INSERT of the
                // form header, row, ", ", row and so on.
                if (builder.Length == 0)
                    builder.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    builder.Append(", ");

                // includePrimaryKey is passed to both GetInsertHeader and GetInsertRow, so the
                // column list and each row's values are built with the same setting.
                builder.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // The size is checked after a row has been added, so a batch can go past the limit
                // by the length of that last row. Setting Length to 0 makes the next item start a
                // new statement.
                if (builder.Length > 1047552)  // ((1024 x 1024) - 1024) So that we stay beneath 1 MB // 1024 x 1024 = 1048576
                {
                    sql.ExecNon(builder);
                    builder.Length = 0;
                }
            }

            // Sends the last partial batch. When the item count ends exactly on a flush, the
            // builder is empty and nothing more is sent.
            if (builder.Length > 0)
                sql.ExecNon(builder);
        }
        #endregion

        /// <summary>
        /// Backquoted table name for callers writing SQL. The Cache's CacheTableName gives the same
        /// name without backquotes.
        /// </summary>
        public static string SqlTableName { get { return @"`dcrs3_profile_audit`"; } }

        #region 6.	CACHE

        /// <summary>
        /// Dictionary keyed by "PK_{id}" and guarded by locking the dictionary itself.
        /// AutoCache.RegisterCache supplies MaxCacheAge when the cache is created.
        /// </summary>
        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Returns a copy of the values made under the lock, so callers can go through it while
            /// other threads change the cache. Slots cleared by Get are copied as null entries.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        var res = new List<ICacheRec>(_items.Count);

                        foreach (var recIn in _items.Values)
                            res.Add(recIn);

                        return res;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }
            public string CacheTableName { get { return @"dcrs3_profile_audit"; } }
            /// <summary>
            /// Removes every key, including the null slots left by expired entries.
            /// </summary>
            public void Flush()
            {
                lock (_items)
                    _items.Clear();
            }

            public int Count()
            {
                return _items.Count();
            }

            /// <summary>
            /// Example: with MaxCacheAge at 5 minutes, an entry set 6 minutes ago is found expired.
            /// Its slot is set to null and null is returned, but the key stays, so a later Set
            /// replaces it instead of adding it again.
            /// </summary>
            public Dcrs3ProfileAudit Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        return null;

                    var rec = _items[cacheKey];

                    if (rec == null)
                        return null;

                    // Fresh entries return the same stored object each time, so changes a caller
                    // makes to it are seen by later cache hits.
                    if (rec.Age < MaxCacheAge)
                        return rec.Item;
                    else
                        _items[cacheKey] = null;

                    return null;
                }
            }

            /// <summary>
            /// The CacheRec, with its creation time, is made before the lock is taken. An existing
            /// key is overwritten, which restarts that entry's age.
            /// </summary>
            public void Set(string cacheKey, Dcrs3ProfileAudit rec)
            {
                var recValue = new CacheRec(cacheKey, rec);

                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, recValue);
                    else
                        _items[cacheKey] = recValue;
                }
            }

            public override string ToString()
            {
                return string.Format(@"[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
            }
        }

        /// <summary>
        /// Holds one cached object together with its key and the UTC time it was created.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public Dcrs3ProfileAudit Item { get; private set; }
            public object ItemAsObject => Item;
            public DateTime Created { get; private set; }
            /// <summary>
            /// Worked out from the current UTC time on every read, so an entry gets older without
            /// anything updating it.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Created;

            public CacheRec(string cacheKey, Dcrs3ProfileAudit rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }

            /// <summary>
            /// Shows the creation time formatted with MyDt and the cache key.
            /// </summary>
            public override string ToString()
            {
                return string.Format(@"[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }
        #endregion
    }
}
