/*
 * Reads rows of the wtd_worker table into WtdWorker records and can keep them in a process-wide
 * cache. Each select path starts from the SelectFieldList query, runs it through ISql, and hands
 * every reader row to PopRec. PopRec passes the columns by index to the private constructor, and
 * the string-backed properties turn enum column text into enum values. When caching is asked for,
 * records go into the static Cache under "PK_" plus MemCode, and a CacheRec counts as expired once
 * its Age reaches MaxCacheAge, a value supplied by AutoCache at registration. SqlFieldNames
 * supplies qualified column names for where and join text, and the nested enums list the text each
 * enum column can hold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Maps one row of the wtd_worker table. Instances come only from PopRec through the private
    /// constructor, and Update and Insert always throw, so rows are read but never written from
    /// here.
    /// </summary>
    [SqlName("wtd_worker")]
    public class WtdWorker : IDbCrud
    {
        #region  OBJECT

        /// <summary>
        /// Private setter: only the constructor sets it, and the cache key depends on it.
        /// </summary>
        [SqlName("mem_code", true, true)]
        public Int32 MemCode { get; private set; }
        /// <summary>
        /// PopRec reads this with GetStringN at index 1, so a null column arrives here as null
        /// rather than failing.
        /// </summary>
        [SqlName("worker_comp_code")]
        public String WorkerCompCode { get; set; }
        /// <summary>
        /// PopRec reads the flags from here through JuniorDoctor (indexes 2 to 7) with GetBoolean,
        /// not GetBooleanN. This matches their non-nullable Boolean type, unlike the Boolean?
        /// columns further down.
        /// </summary>
        [SqlName("mobile_worker")]
        public Boolean MobileWorker { get; set; }
        [SqlName("night_worker")]
        public Boolean NightWorker { get; set; }
        [SqlName("under_eu_regs")]
        public Boolean UnderEuRegs { get; set; }
        [SqlName("hazardous_worker")]
        public Boolean HazardousWorker { get; set; }
        [SqlName("passenger_vehicle")]
        public Boolean PassengerVehicle { get; set; }
        [SqlName("junior_doctor")]
        public Boolean JuniorDoctor { get; set; }
        /// <summary>
        /// ToString prints this with MyDate, whereas RpFixedMonth, RpFixedDate, CreationDate and
        /// TachoCardLastRead go through MyDt. Keep that pairing if these fields are reformatted.
        /// </summary>
        [SqlName("junior_doctor_end")]
        public DateTime? JuniorDoctorEnd { get; set; }
        /// <summary>
        /// Read with GetInt64N at index 9. The value is 64-bit, while most other numeric columns
        /// here are Int32.
        /// </summary>
        [SqlName("wtd_dept")]
        public Int64? WtdDept { get; set; }
        /// <summary>
        /// Non-nullable Int16 read with GetInt16 at index 10, so PopRec's reader and this property
        /// type have to stay in step.
        /// </summary>
        [SqlName("rp")]
        public Int16 Rp { get; set; }
        /// <summary>
        /// Read with GetDateTimeN at index 11 and printed by ToString through MyDt.
        /// </summary>
        [SqlName("rp_fixed_month")]
        public DateTime? RpFixedMonth { get; set; }
        [SqlName("rp_fixed_date")]
        public DateTime? RpFixedDate { get; set; }
        /// <summary>
        /// Read with GetBoolean at index 13, immediately before wtd_status at index 14.
        /// </summary>
        [SqlName("out_of_office")]
        public Boolean OutOfOffice { get; set; }
        /// <summary>
        /// String form of WtdStatus for the wtd_status column. A null column stays null in both
        /// directions, and any other text is parsed into EWtdStatus by its Description. For
        /// example, "start work" becomes startWork and reads back as "start work".
        /// </summary>
        [SqlName("wtd_status")]
        public String _wtdStatus
        {
            // This branch runs only when WtdStatus has a value, so the cast from EWtdStatus? to
            // EWtdStatus cannot meet null.
            get
            {
                if (WtdStatus == null)
                    return null;
                else
                    return ((EWtdStatus)WtdStatus).GetEnumDescription();
            }
            // The constructor assigns wtd_status through this setter, so this text conversion runs
            // once for every row PopRec builds.
            set
            {
                // A null column goes straight to a null WtdStatus and skips the parser. An empty
                // string does not take this branch and is handed to the parser.
                if (value == null)
                    WtdStatus = null;
                else
                    WtdStatus = (EWtdStatus)EnumExtension.Parse(typeof(EWtdStatus), value);
            }
        }
        /// <summary>
        /// Nullable because wtd_status can be null in the table; _wtdStatus reads and writes this
        /// property.
        /// </summary>
        public EWtdStatus? WtdStatus { get; set; }
        /// <summary>
        /// Read with GetInt64N at index 15, so a null column stays null here.
        /// </summary>
        [SqlName("wtd_last_entry")]
        public Int64? WtdLastEntry { get; set; }
        /// <summary>
        /// Read with GetStringN at index 16.
        /// </summary>
        [SqlName("mob_ver")]
        public String MobVer { get; set; }
        /// <summary>
        /// Read with GetBoolean at index 17. To filter on it in SQL, use SqlFieldNames.Live in the
        /// where text.
        /// </summary>
        [SqlName("live")]
        public Boolean Live { get; set; }
        /// <summary>
        /// Nullable, and read with GetDateTimeN at index 18. The next column, last_update, is the
        /// one non-nullable date in the record.
        /// </summary>
        [SqlName("creation_date")]
        public DateTime? CreationDate { get; set; }
        /// <summary>
        /// Read with GetDateTime (no N) at index 19. It is assigned directly in the constructor and
        /// is the only mapped field that ToString leaves out.
        /// </summary>
        [SqlName("last_update", false, true, false, true)]
        public DateTime LastUpdate { get; set; }
        /// <summary>
        /// Read with GetInt32N at index 20.
        /// </summary>
        [SqlName("night_hours_agreement")]
        public Int32? NightHoursAgreement { get; set; }
        /// <summary>
        /// EmployeeType is not nullable, so this setter always parses. PopRec reads the column with
        /// GetString, not GetStringN. The same holds for the other non-nullable enum columns below.
        /// </summary>
        [SqlName("employee_type")]
        public String _employeeType { get { return EmployeeType.GetEnumDescription(); } set { EmployeeType = (EEmployeeType)EnumExtension.Parse(typeof(EEmployeeType), value); } }
        /// <summary>
        /// ToString interpolates the enum itself, so it prints the member name rather than the
        /// Description. The two are the same here only because every member name equals its
        /// Description.
        /// </summary>
        public EEmployeeType EmployeeType { get; set; }
        /// <summary>
        /// Read with GetDateTimeN at index 22. ToString formats it with MyDt, like the other
        /// time-of-reading fields.
        /// </summary>
        [SqlName("tacho_card_last_read")]
        public DateTime? TachoCardLastRead { get; set; }
        /// <summary>
        /// Latitude and longitude come from indexes 23 and 24 through GetDoubleN. Either one can be
        /// null on its own.
        /// </summary>
        [SqlName("tacho_card_last_read_lat")]
        public Double? TachoCardLastReadLat { get; set; }
        [SqlName("tacho_card_last_read_long")]
        public Double? TachoCardLastReadLong { get; set; }
        /// <summary>
        /// Non-nullable Int32 read with GetInt32 at index 25.
        /// </summary>
        [SqlName("start_of_day")]
        public Int32 StartOfDay { get; set; }
        /// <summary>
        /// Read with GetInt32N at index 26.
        /// </summary>
        [SqlName("agency_default")]
        public Int32? AgencyDefault { get; set; }
        /// <summary>
        /// Read with GetString at index 27. Like the other non-nullable enum columns, its text
        /// always goes to the parser.
        /// </summary>
        [SqlName("chart_location")]
        public String _chartLocation { get { return ChartLocation.GetEnumDescription(); } set { ChartLocation = (EChartLocation)EnumExtension.Parse(typeof(EChartLocation), value); } }
        /// <summary>
        /// Holds the parsed value of chart_location. Until the constructor assigns it, it has the
        /// default value company (0).
        /// </summary>
        public EChartLocation ChartLocation { get; set; }
        /// <summary>
        /// Both ids are read with GetInt32N, at indexes 28 and 29.
        /// </summary>
        [SqlName("preferred_veh_rtid")]
        public Int32? PreferredVehRtid { get; set; }
        [SqlName("card_current_rrid")]
        public Int32? CardCurrentRrid { get; set; }
        /// <summary>
        /// This plain string is read with GetString at index 30, not GetStringN as WorkerCompCode
        /// is. A change in the column's nullability would need that reader changed too.
        /// </summary>
        [SqlName("licence_authority")]
        public String LicenceAuthority { get; set; }
        /// <summary>
        /// The only signed-byte field. It is read with GetSByteN at index 31, so the column's range
        /// has to fit SByte.
        /// </summary>
        [SqlName("licence_nation")]
        public SByte? LicenceNation { get; set; }
        /// <summary>
        /// Read with GetString at index 32.
        /// </summary>
        [SqlName("licence_number")]
        public String LicenceNumber { get; set; }
        /// <summary>
        /// Read with GetString at index 33 and parsed into ELicenceNumberProv.
        /// </summary>
        [SqlName("licence_number_prov")]
        public String _licenceNumberProv { get { return LicenceNumberProv.GetEnumDescription(); } set { LicenceNumberProv = (ELicenceNumberProv)EnumExtension.Parse(typeof(ELicenceNumberProv), value); } }
        public ELicenceNumberProv LicenceNumberProv { get; set; }
        /// <summary>
        /// The dates from here to LicenceExpiry are indexes 34 and 35, both read with GetDateTimeN
        /// and printed with MyDate.
        /// </summary>
        [SqlName("licence_pass")]
        public DateTime? LicencePass { get; set; }
        [SqlName("licence_expiry")]
        public DateTime? LicenceExpiry { get; set; }
        /// <summary>
        /// Read at index 36. The parsed value uses ELicenceCategoryB's own numbering, not
        /// EAssessmentCategory's.
        /// </summary>
        [SqlName("licence_category_b")]
        public String _licenceCategoryB { get { return LicenceCategoryB.GetEnumDescription(); } set { LicenceCategoryB = (ELicenceCategoryB)EnumExtension.Parse(typeof(ELicenceCategoryB), value); } }
        public ELicenceCategoryB LicenceCategoryB { get; set; }
        /// <summary>
        /// Read at index 37 and parsed into ELicenceCategoryC. In that enum, c1 is 2.
        /// </summary>
        [SqlName("licence_category_c")]
        public String _licenceCategoryC { get { return LicenceCategoryC.GetEnumDescription(); } set { LicenceCategoryC = (ELicenceCategoryC)EnumExtension.Parse(typeof(ELicenceCategoryC), value); } }
        public ELicenceCategoryC LicenceCategoryC { get; set; }
        /// <summary>
        /// Read at index 38 and parsed into ELicenceCategoryD. In that enum, d is 4.
        /// </summary>
        [SqlName("licence_category_d")]
        public String _licenceCategoryD { get { return LicenceCategoryD.GetEnumDescription(); } set { LicenceCategoryD = (ELicenceCategoryD)EnumExtension.Parse(typeof(ELicenceCategoryD), value); } }
        public ELicenceCategoryD LicenceCategoryD { get; set; }
        /// <summary>
        /// Read with GetInt32N at index 39.
        /// </summary>
        [SqlName("licence_points")]
        public Int32? LicencePoints { get; set; }
        [SqlName("licence_check")]
        public DateTime? LicenceCheck { get; set; }
        /// <summary>
        /// Read with GetString at index 41. The column text "tm_client" parses to the member
        /// tmClient, and the getter writes tm_client back out.
        /// </summary>
        [SqlName("licence_source")]
        public String _licenceSource { get { return LicenceSource.GetEnumDescription(); } set { LicenceSource = (ELicenceSource)EnumExtension.Parse(typeof(ELicenceSource), value); } }
        public ELicenceSource LicenceSource { get; set; }
        /// <summary>
        /// Read with GetString at index 42, while the other free-text licence fields vary between
        /// GetString and GetStringN.
        /// </summary>
        [SqlName("licence_number_secondary")]
        public String LicenceNumberSecondary { get; set; }
        /// <summary>
        /// The five expiry and check dates from here to LicencePhotoExpiry are indexes 43 to 47,
        /// all read with GetDateTimeN.
        /// </summary>
        [SqlName("passport_expiry")]
        public DateTime? PassportExpiry { get; set; }
        [SqlName("hazardous_licence_expiry")]
        public DateTime? HazardousLicenceExpiry { get; set; }
        [SqlName("medical_check")]
        public DateTime? MedicalCheck { get; set; }
        [SqlName("licence_photo_expiry")]
        public DateTime? LicencePhotoExpiry { get; set; }
        [SqlName("driver_cpc_expiry")]
        public DateTime? DriverCpcExpiry { get; set; }
        /// <summary>
        /// The two hour counts are Decimal? read at indexes 48 and 49, so fractional hours are kept
        /// exactly rather than as Double.
        /// </summary>
        [SqlName("driver_cpc_periodic_hours")]
        public Decimal? DriverCpcPeriodicHours { get; set; }
        [SqlName("driver_cpc_planned_hours")]
        public Decimal? DriverCpcPlannedHours { get; set; }
        /// <summary>
        /// Read with GetBooleanN at index 50, so three states exist: true, false and null.
        /// </summary>
        [SqlName("last_card_reading_exclude")]
        public Boolean? LastCardReadingExclude { get; set; }
        /// <summary>
        /// Unlike the other nullable enum columns, an empty string is treated as null here as well
        /// as null itself. Writing "" and reading back therefore gives null, not "".
        /// </summary>
        [SqlName("last_card_reading_state")]
        public String _lastCardReadingState
        {
            // Returns null only when LastCardReadingState has no value. An empty string is never
            // returned here.
            get
            {
                if (LastCardReadingState == null)
                    return null;
                else
                    return ((ELastCardReadingState)LastCardReadingState).GetEnumDescription();
            }
            // The setter runs from the constructor with the GetStringN value at index 51. Both a
            // null column and an empty one end up as null.
            set
            {
                if (String.IsNullOrEmpty(value))
                    LastCardReadingState = null;
                else
                    LastCardReadingState = (ELastCardReadingState)EnumExtension.Parse(typeof(ELastCardReadingState), value);
            }
        }
        /// <summary>
        /// Nullable so that null or empty column text has a value to map to.
        /// </summary>
        public ELastCardReadingState? LastCardReadingState { get; set; }
        /// <summary>
        /// Read with GetStringN at index 52.
        /// </summary>
        [SqlName("last_card_reading_comment")]
        public String LastCardReadingComment { get; set; }
        /// <summary>
        /// Read with GetInt32N at index 53.
        /// </summary>
        [SqlName("in_office_site")]
        public Int32? InOfficeSite { get; set; }
        /// <summary>
        /// Read with GetStringN at index 54, followed by its expiry at index 55.
        /// </summary>
        [SqlName("driver_dqc_number")]
        public String DriverDqcNumber { get; set; }
        [SqlName("driver_dqc_expiry")]
        public DateTime? DriverDqcExpiry { get; set; }
        /// <summary>
        /// Read with GetString at index 56. It shares member names with EAssessmentDataSrc and
        /// ESmithsTrainedDataSrc, but each column parses into its own enum type.
        /// </summary>
        [SqlName("driver_dqc_data_src")]
        public String _driverDqcDataSrc { get { return DriverDqcDataSrc.GetEnumDescription(); } set { DriverDqcDataSrc = (EDriverDqcDataSrc)EnumExtension.Parse(typeof(EDriverDqcDataSrc), value); } }
        public EDriverDqcDataSrc DriverDqcDataSrc { get; set; }
        /// <summary>
        /// One of the two unsigned fields. It is read with GetUInt32N at index 57, as
        /// ProhibitedSiteNo is at 67.
        /// </summary>
        [SqlName("assessment_site_no")]
        public UInt32? AssessmentSiteNo { get; set; }
        /// <summary>
        /// Indexes 58 to 61 are read with GetInt32N and GetDateTimeN, in the order these properties
        /// are declared.
        /// </summary>
        [SqlName("assessment_mem_code")]
        public Int32? AssessmentMemCode { get; set; }
        [SqlName("assessment_date")]
        public DateTime? AssessmentDate { get; set; }
        [SqlName("assessment_expiry")]
        public DateTime? AssessmentExpiry { get; set; }
        [SqlName("assessment_pass")]
        public Int32? AssessmentPass { get; set; }
        /// <summary>
        /// Read with GetString at index 62. The value is one of all the B, C and D categories
        /// listed in EAssessmentCategory.
        /// </summary>
        [SqlName("assessment_category")]
        public String _assessmentCategory { get { return AssessmentCategory.GetEnumDescription(); } set { AssessmentCategory = (EAssessmentCategory)EnumExtension.Parse(typeof(EAssessmentCategory), value); } }
        public EAssessmentCategory AssessmentCategory { get; set; }
        /// <summary>
        /// Read with GetStringN at index 63. It is kept as free text and not parsed into an enum.
        /// </summary>
        [SqlName("assessment_grade")]
        public String AssessmentGrade { get; set; }
        /// <summary>
        /// Only null maps to null here; an empty string still goes through the parser.
        /// </summary>
        [SqlName("assessment_data_src")]
        public String _assessmentDataSrc
        {
            // Returns null only when AssessmentDataSrc has no value.
            get
            {
                if (AssessmentDataSrc == null)
                    return null;
                else
                    return ((EAssessmentDataSrc)AssessmentDataSrc).GetEnumDescription();
            }
            // Fed by GetStringN at index 64 during construction.
            set
            {
                if (value == null)
                    AssessmentDataSrc = null;
                else
                    AssessmentDataSrc = (EAssessmentDataSrc)EnumExtension.Parse(typeof(EAssessmentDataSrc), value);
            }
        }
        public EAssessmentDataSrc? AssessmentDataSrc { get; set; }
        /// <summary>
        /// Read with GetStringN at index 65.
        /// </summary>
        [SqlName("assessment_name")]
        public String AssessmentName { get; set; }
        /// <summary>
        /// Indexes 66 to 69 cover these four prohibition fields: Int32?, UInt32?, Int32? and
        /// DateTime?, in that order.
        /// </summary>
        [SqlName("prohibited")]
        public Int32? Prohibited { get; set; }
        [SqlName("prohibited_site_no")]
        public UInt32? ProhibitedSiteNo { get; set; }
        [SqlName("prohibited_mem_code")]
        public Int32? ProhibitedMemCode { get; set; }
        [SqlName("prohibited_date")]
        public DateTime? ProhibitedDate { get; set; }
        /// <summary>
        /// The reason is read with GetString at index 70, but the comment below uses GetStringN at
        /// index 71. Nullability differs between the two.
        /// </summary>
        [SqlName("prohibited_reason")]
        public String ProhibitedReason { get; set; }
        [SqlName("prohibited_comment")]
        public String ProhibitedComment { get; set; }
        /// <summary>
        /// The six dates from here to EyesightExamDue are indexes 72 to 77, each read with
        /// GetDateTimeN and printed with MyDate.
        /// </summary>
        [SqlName("dbs_expiry")]
        public DateTime? DbsExpiry { get; set; }
        [SqlName("bridge_bashing_policy_issued")]
        public DateTime? BridgeBashingPolicyIssued { get; set; }
        [SqlName("hiab_expiry")]
        public DateTime? HiabExpiry { get; set; }
        [SqlName("forklift_expiry")]
        public DateTime? ForkliftExpiry { get; set; }
        [SqlName("eyesight_exam_previous")]
        public DateTime? EyesightExamPrevious { get; set; }
        [SqlName("eyesight_exam_due")]
        public DateTime? EyesightExamDue { get; set; }
        /// <summary>
        /// The two Boolean? columns at indexes 78 and 79 are read with GetBooleanN.
        /// </summary>
        [SqlName("eyesight_pyramid_check_overdue")]
        public Boolean? EyesightPyramidCheckOverdue { get; set; }
        [SqlName("smiths_trained")]
        public Boolean? SmithsTrained { get; set; }
        /// <summary>
        /// Read with GetString at index 80 and parsed into ESmithsTrainedDataSrc.
        /// </summary>
        [SqlName("smiths_trained_data_src")]
        public String _smithsTrainedDataSrc { get { return SmithsTrainedDataSrc.GetEnumDescription(); } set { SmithsTrainedDataSrc = (ESmithsTrainedDataSrc)EnumExtension.Parse(typeof(ESmithsTrainedDataSrc), value); } }
        public ESmithsTrainedDataSrc SmithsTrainedDataSrc { get; set; }
        /// <summary>
        /// Read with GetBoolean at index 81. The property and SqlName carry the spelling that the
        /// column itself uses.
        /// </summary>
        [SqlName("furloghed_at_employment_finish")]
        public Boolean FurloghedAtEmploymentFinish { get; set; }
        /// <summary>
        /// Indexes 82 and 83 are read with GetDateTimeN.
        /// </summary>
        [SqlName("pdp_expiry")]
        public DateTime? PdpExpiry { get; set; }
        [SqlName("mpqc_expiry")]
        public DateTime? MpqcExpiry { get; set; }
        /// <summary>
        /// The last column, at index 84, read with GetByteN.
        /// </summary>
        [SqlName("member_state")]
        public Byte? MemberState { get; set; }
        #endregion
        #region  ToString()

        /// <summary>
        /// Identifies the row by its key alone, for messages where the full record is too long.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            // For example, a MemCode of 42 gives "[PK MemCode='42' ]", with a space before the
            // closing bracket.
            return $"[PK MemCode='{MemCode}' ]";
        }

        /// <summary>
        /// Every mapped field except LastUpdate is listed. Fields added to the record need adding
        /// here by hand.
        /// </summary>
        public override string ToString()
        {
            // Enum fields print their member names, so a LicenceSource of tmClient appears as
            // tmClient, not tm_client. A null nullable field interpolates as nothing, so it shows
            // as ''.
            return $"[WtdWorker MemCode='{MemCode}' WorkerCompCode='{WorkerCompCode}' MobileWorker='{MobileWorker}' NightWorker='{NightWorker}' UnderEuRegs='{UnderEuRegs}' HazardousWorker='{HazardousWorker}' PassengerVehicle='{PassengerVehicle}' JuniorDoctor='{JuniorDoctor}' JuniorDoctorEnd='{JuniorDoctorEnd.MyDate()}' WtdDept='{WtdDept}' Rp='{Rp}' RpFixedMonth='{RpFixedMonth.MyDt()}' RpFixedDate='{RpFixedDate.MyDt()}' OutOfOffice='{OutOfOffice}' WtdStatus='{WtdStatus}' WtdLastEntry='{WtdLastEntry}' MobVer='{MobVer}' Live='{Live}' CreationDate='{CreationDate.MyDt()}' NightHoursAgreement='{NightHoursAgreement}' EmployeeType='{EmployeeType}' TachoCardLastRead='{TachoCardLastRead.MyDt()}' TachoCardLastReadLat='{TachoCardLastReadLat}' TachoCardLastReadLong='{TachoCardLastReadLong}' StartOfDay='{StartOfDay}' AgencyDefault='{AgencyDefault}' ChartLocation='{ChartLocation}' PreferredVehRtid='{PreferredVehRtid}' CardCurrentRrid='{CardCurrentRrid}' LicenceAuthority='{LicenceAuthority}' LicenceNation='{LicenceNation}' LicenceNumber='{LicenceNumber}' LicenceNumberProv='{LicenceNumberProv}' LicencePass='{LicencePass.MyDate()}' LicenceExpiry='{LicenceExpiry.MyDate()}' LicenceCategoryB='{LicenceCategoryB}' LicenceCategoryC='{LicenceCategoryC}' LicenceCategoryD='{LicenceCategoryD}' LicencePoints='{LicencePoints}' LicenceCheck='{LicenceCheck.MyDate()}' LicenceSource='{LicenceSource}' LicenceNumberSecondary='{LicenceNumberSecondary}' PassportExpiry='{PassportExpiry.MyDate()}' HazardousLicenceExpiry='{HazardousLicenceExpiry.MyDate()}' MedicalCheck='{MedicalCheck.MyDate()}' LicencePhotoExpiry='{LicencePhotoExpiry.MyDate()}' DriverCpcExpiry='{DriverCpcExpiry.MyDate()}' DriverCpcPeriodicHours='{DriverCpcPeriodicHours}' DriverCpcPlannedHours='{DriverCpcPlannedHours}' LastCardReadingExclude='{LastCardReadingExclude}' LastCardReadingState='{LastCardReadingState}' LastCardReadingComment='{LastCardReadingComment}' InOfficeSite='{InOfficeSite}' DriverDqcNumber='{DriverDqcNumber}' DriverDqcExpiry='{DriverDqcExpiry.MyDate()}' DriverDqcDataSrc='{DriverDqcDataSrc}' AssessmentSiteNo='{AssessmentSiteNo}' AssessmentMemCode='{AssessmentMemCode}' AssessmentDate='{AssessmentDate.MyDate()}' AssessmentExpiry='{AssessmentExpiry.MyDate()}' AssessmentPass='{AssessmentPass}' AssessmentCategory='{AssessmentCategory}' AssessmentGrade='{AssessmentGrade}' AssessmentDataSrc='{AssessmentDataSrc}' AssessmentName='{AssessmentName}' Prohibited='{Prohibited}' ProhibitedSiteNo='{ProhibitedSiteNo}' ProhibitedMemCode='{ProhibitedMemCode}' ProhibitedDate='{ProhibitedDate.MyDate()}' ProhibitedReason='{ProhibitedReason}' ProhibitedComment='{ProhibitedComment}' DbsExpiry='{DbsExpiry.MyDate()}' BridgeBashingPolicyIssued='{BridgeBashingPolicyIssued.MyDate()}' HiabExpiry='{HiabExpiry.MyDate()}' ForkliftExpiry='{ForkliftExpiry.MyDate()}' EyesightExamPrevious='{EyesightExamPrevious.MyDate()}' EyesightExamDue='{EyesightExamDue.MyDate()}' EyesightPyramidCheckOverdue='{EyesightPyramidCheckOverdue}' SmithsTrained='{SmithsTrained}' SmithsTrainedDataSrc='{SmithsTrainedDataSrc}' FurloghedAtEmploymentFinish='{FurloghedAtEmploymentFinish}' PdpExpiry='{PdpExpiry.MyDate()}' MpqcExpiry='{MpqcExpiry.MyDate()}' MemberState='{MemberState}' ]";
        }

        #endregion
        #region  Constructor

        /// <summary>
        /// Parameters follow the column order of SelectFieldList. Enum-backed fields are assigned
        /// through their string properties, so the column text is converted to enum values here
        /// during construction.
        /// </summary>
        private WtdWorker(Int32 memCode, String workerCompCode, Boolean mobileWorker, Boolean nightWorker, Boolean underEuRegs, Boolean hazardousWorker, Boolean passengerVehicle, Boolean juniorDoctor, DateTime? juniorDoctorEnd, Int64? wtdDept, Int16 rp, DateTime? rpFixedMonth, DateTime? rpFixedDate, Boolean outOfOffice, String wtdStatus, Int64? wtdLastEntry, String mobVer, Boolean live, DateTime? creationDate, DateTime lastUpdate, Int32? nightHoursAgreement, String employeeType, DateTime? tachoCardLastRead, Double? tachoCardLastReadLat, Double? tachoCardLastReadLong, Int32 startOfDay, Int32? agencyDefault, String chartLocation, Int32? preferredVehRtid, Int32? cardCurrentRrid, String licenceAuthority, SByte? licenceNation, String licenceNumber, String licenceNumberProv, DateTime? licencePass, DateTime? licenceExpiry, String licenceCategoryB, String licenceCategoryC, String licenceCategoryD, Int32? licencePoints, DateTime? licenceCheck, String licenceSource, String licenceNumberSecondary, DateTime? passportExpiry, DateTime? hazardousLicenceExpiry, DateTime? medicalCheck, DateTime? licencePhotoExpiry, DateTime? driverCpcExpiry, Decimal? driverCpcPeriodicHours, Decimal? driverCpcPlannedHours, Boolean? lastCardReadingExclude, String lastCardReadingState, String lastCardReadingComment, Int32? inOfficeSite, String driverDqcNumber, DateTime? driverDqcExpiry, String driverDqcDataSrc, UInt32? assessmentSiteNo, Int32? assessmentMemCode, DateTime? assessmentDate, DateTime? assessmentExpiry, Int32? assessmentPass, String assessmentCategory, String assessmentGrade, String assessmentDataSrc, String assessmentName, Int32? prohibited, UInt32? prohibitedSiteNo, Int32? prohibitedMemCode, DateTime? prohibitedDate, String prohibitedReason, String prohibitedComment, DateTime? dbsExpiry, DateTime? bridgeBashingPolicyIssued, DateTime? hiabExpiry, DateTime? forkliftExpiry, DateTime? eyesightExamPrevious, DateTime? eyesightExamDue, Boolean? eyesightPyramidCheckOverdue, Boolean? smithsTrained, String smithsTrainedDataSrc, Boolean furloghedAtEmploymentFinish, DateTime? pdpExpiry, DateTime? mpqcExpiry, Byte? memberState)
        {
            // Assigning MemCode here is the only write it gets, since its setter is private.
            this.MemCode = memCode;
            this.WorkerCompCode = workerCompCode;
            this.MobileWorker = mobileWorker;
            this.NightWorker = nightWorker;
            this.UnderEuRegs = underEuRegs;
            this.HazardousWorker = hazardousWorker;
            this.PassengerVehicle = passengerVehicle;
            this.JuniorDoctor = juniorDoctor;
            this.JuniorDoctorEnd = juniorDoctorEnd;
            this.WtdDept = wtdDept;
            this.Rp = rp;
            this.RpFixedMonth = rpFixedMonth;
            this.RpFixedDate = rpFixedDate;
            this.OutOfOffice = outOfOffice;
            // wtd_status, last_card_reading_state and assessment_data_src go through null-checking
            // setters. The other string-backed enums below are parsed whatever text arrives.
            this._wtdStatus = wtdStatus;
            this.WtdLastEntry = wtdLastEntry;
            this.MobVer = mobVer;
            this.Live = live;
            this.CreationDate = creationDate;
            // Assigned directly because LastUpdate has no string wrapper. Its value comes from the
            // non-nullable GetDateTime read.
            this.LastUpdate = lastUpdate;
            this.NightHoursAgreement = nightHoursAgreement;
            // No null check: the text read by GetString at index 21 goes straight to the
            // EEmployeeType parser.
            this._employeeType = employeeType;
            this.TachoCardLastRead = tachoCardLastRead;
            this.TachoCardLastReadLat = tachoCardLastReadLat;
            this.TachoCardLastReadLong = tachoCardLastReadLong;
            this.StartOfDay = startOfDay;
            this.AgencyDefault = agencyDefault;
            this._chartLocation = chartLocation;
            this.PreferredVehRtid = preferredVehRtid;
            this.CardCurrentRrid = cardCurrentRrid;
            this.LicenceAuthority = licenceAuthority;
            this.LicenceNation = licenceNation;
            this.LicenceNumber = licenceNumber;
            this._licenceNumberProv = licenceNumberProv;
            this.LicencePass = licencePass;
            this.LicenceExpiry = licenceExpiry;
            this._licenceCategoryB = licenceCategoryB;
            this._licenceCategoryC = licenceCategoryC;
            this._licenceCategoryD = licenceCategoryD;
            this.LicencePoints = licencePoints;
            this.LicenceCheck = licenceCheck;
            this._licenceSource = licenceSource;
            this.LicenceNumberSecondary = licenceNumberSecondary;
            this.PassportExpiry = passportExpiry;
            this.HazardousLicenceExpiry = hazardousLicenceExpiry;
            this.MedicalCheck = medicalCheck;
            this.LicencePhotoExpiry = licencePhotoExpiry;
            this.DriverCpcExpiry = driverCpcExpiry;
            this.DriverCpcPeriodicHours = driverCpcPeriodicHours;
            this.DriverCpcPlannedHours = driverCpcPlannedHours;
            this.LastCardReadingExclude = lastCardReadingExclude;
            // An empty last_card_reading_state becomes null here, while an empty wtd_status or
            // assessment_data_src would still reach the parser.
            this._lastCardReadingState = lastCardReadingState;
            this.LastCardReadingComment = lastCardReadingComment;
            this.InOfficeSite = inOfficeSite;
            this.DriverDqcNumber = driverDqcNumber;
            this.DriverDqcExpiry = driverDqcExpiry;
            this._driverDqcDataSrc = driverDqcDataSrc;
            this.AssessmentSiteNo = assessmentSiteNo;
            this.AssessmentMemCode = assessmentMemCode;
            this.AssessmentDate = assessmentDate;
            this.AssessmentExpiry = assessmentExpiry;
            this.AssessmentPass = assessmentPass;
            this._assessmentCategory = assessmentCategory;
            this.AssessmentGrade = assessmentGrade;
            this._assessmentDataSrc = assessmentDataSrc;
            this.AssessmentName = assessmentName;
            this.Prohibited = prohibited;
            this.ProhibitedSiteNo = prohibitedSiteNo;
            this.ProhibitedMemCode = prohibitedMemCode;
            this.ProhibitedDate = prohibitedDate;
            this.ProhibitedReason = prohibitedReason;
            this.ProhibitedComment = prohibitedComment;
            this.DbsExpiry = dbsExpiry;
            this.BridgeBashingPolicyIssued = bridgeBashingPolicyIssued;
            this.HiabExpiry = hiabExpiry;
            this.ForkliftExpiry = forkliftExpiry;
            this.EyesightExamPrevious = eyesightExamPrevious;
            this.EyesightExamDue = eyesightExamDue;
            this.EyesightPyramidCheckOverdue = eyesightPyramidCheckOverdue;
            this.SmithsTrained = smithsTrained;
            this._smithsTrainedDataSrc = smithsTrainedDataSrc;
            this.FurloghedAtEmploymentFinish = furloghedAtEmploymentFinish;
            this.PdpExpiry = pdpExpiry;
            this.MpqcExpiry = mpqcExpiry;
            // All 85 values are now assigned. A column added to SelectFieldList needs a parameter
            // and an assignment here as well as a reader call in PopRec.
            this.MemberState = memberState;
        }

        #endregion
        #region  SELECT

        /// <summary>
        /// Static, so one cache is shared by every caller and thread in the process for this table.
        /// </summary>
        private static readonly Cache _cache = new Cache();
        /// <summary>
        /// Column order here is the contract with PopRec: PopRec reads mem_code at index 0 and
        /// member_state at index 84. A column added, removed or moved here must be changed in
        /// PopRec, in the constructor and in SqlFieldNames too. SelectList_WithJoin also depends on
        /// this text ending in exactly "FROM `wtd_worker`".
        /// </summary>
        private const string SelectFieldList = "SELECT `wtd_worker`.`mem_code`, `wtd_worker`.`worker_comp_code`, `wtd_worker`.`mobile_worker`, `wtd_worker`.`night_worker`, `wtd_worker`.`under_eu_regs`, `wtd_worker`.`hazardous_worker`, `wtd_worker`.`passenger_vehicle`, `wtd_worker`.`junior_doctor`, `wtd_worker`.`junior_doctor_end`, `wtd_worker`.`wtd_dept`, `wtd_worker`.`rp`, `wtd_worker`.`rp_fixed_month`, `wtd_worker`.`rp_fixed_date`, `wtd_worker`.`out_of_office`, `wtd_worker`.`wtd_status`, `wtd_worker`.`wtd_last_entry`, `wtd_worker`.`mob_ver`, `wtd_worker`.`live`, `wtd_worker`.`creation_date`, `wtd_worker`.`last_update`, `wtd_worker`.`night_hours_agreement`, `wtd_worker`.`employee_type`, `wtd_worker`.`tacho_card_last_read`, `wtd_worker`.`tacho_card_last_read_lat`, `wtd_worker`.`tacho_card_last_read_long`, `wtd_worker`.`start_of_day`, `wtd_worker`.`agency_default`, `wtd_worker`.`chart_location`, `wtd_worker`.`preferred_veh_rtid`, `wtd_worker`.`card_current_rrid`, `wtd_worker`.`licence_authority`, `wtd_worker`.`licence_nation`, `wtd_worker`.`licence_number`, `wtd_worker`.`licence_number_prov`, `wtd_worker`.`licence_pass`, `wtd_worker`.`licence_expiry`, `wtd_worker`.`licence_category_b`, `wtd_worker`.`licence_category_c`, `wtd_worker`.`licence_category_d`, `wtd_worker`.`licence_points`, `wtd_worker`.`licence_check`, `wtd_worker`.`licence_source`, `wtd_worker`.`licence_number_secondary`, `wtd_worker`.`passport_expiry`, `wtd_worker`.`hazardous_licence_expiry`, `wtd_worker`.`medical_check`, `wtd_worker`.`licence_photo_expiry`, `wtd_worker`.`driver_cpc_expiry`, `wtd_worker`.`driver_cpc_periodic_hours`, `wtd_worker`.`driver_cpc_planned_hours`, `wtd_worker`.`last_card_reading_exclude`, `wtd_worker`.`last_card_reading_state`, `wtd_worker`.`last_card_reading_comment`, `wtd_worker`.`in_office_site`, `wtd_worker`.`driver_dqc_number`, `wtd_worker`.`driver_dqc_expiry`, `wtd_worker`.`driver_dqc_data_src`, `wtd_worker`.`assessment_site_no`, `wtd_worker`.`assessment_mem_code`, `wtd_worker`.`assessment_date`, `wtd_worker`.`assessment_expiry`, `wtd_worker`.`assessment_pass`, `wtd_worker`.`assessment_category`, `wtd_worker`.`assessment_grade`, `wtd_worker`.`assessment_data_src`, `wtd_worker`.`assessment_name`, `wtd_worker`.`prohibited`, `wtd_worker`.`prohibited_site_no`, `wtd_worker`.`prohibited_mem_code`, `wtd_worker`.`prohibited_date`, `wtd_worker`.`prohibited_reason`, `wtd_worker`.`prohibited_comment`, `wtd_worker`.`dbs_expiry`, `wtd_worker`.`bridge_bashing_policy_issued`, `wtd_worker`.`hiab_expiry`, `wtd_worker`.`forklift_expiry`, `wtd_worker`.`eyesight_exam_previous`, `wtd_worker`.`eyesight_exam_due`, `wtd_worker`.`eyesight_pyramid_check_overdue`, `wtd_worker`.`smiths_trained`, `wtd_worker`.`smiths_trained_data_src`, `wtd_worker`.`furloghed_at_employment_finish`, `wtd_worker`.`pdp_expiry`, `wtd_worker`.`mpqc_expiry`, `wtd_worker`.`member_state` FROM `wtd_worker`";

        /// <summary>
        /// Backtick-quoted for direct use in SQL text.
        /// </summary>
        public static string SqlTableName
        {
            // CacheTableName returns the same name without backticks.
            get { return "`wtd_worker`"; }
        }


        /// <summary>
        /// With useCache set, a hit returns the same instance that is held in the static cache, so
        /// every caller shares it and changing its setters changes what later callers see. On a
        /// miss the row is read with caching off and then stored. When no row exists, a null record
        /// is stored, Get hands back null, and each later call queries again. Missing keys are
        /// therefore never answered from the cache.
        /// </summary>
        public static WtdWorker Select(ISql sql, Int32 memCode, Boolean useCache = false)
        {
            // With useCache false, the method goes straight to the database query below and
            // neither reads nor writes the cache.
            if (useCache)
            {
                // For example, memCode 42 gives the key "PK_42". SelectList_Int builds the same
                // form, so records cached by a list read are found here.
                string cacheKey = $"PK_{memCode}";

                // Get returns null for an absent key, for a slot emptied on expiry, and for a
                // stored null record, so all three fall through to a fresh read.
                WtdWorker recObj = _cache.Get(cacheKey);

                if (recObj != null)
                    return recObj;

                // The recursive call passes false, so it runs the query path only and does not
                // come back into this branch.
                recObj = Select(sql, memCode, false);
                // Set replaces any entry under the key, including one emptied on expiry, so the
                // fresh record starts with an Age of zero.
                _cache.Set(cacheKey, recObj);
                return recObj;
            }

            // The key goes through sql.Esc before being joined into the query text. The condition
            // names the column qualified by its table.
            string query = SelectFieldList + " WHERE `wtd_worker`.`mem_code` = " + sql.Esc(memCode);

            // The reader sits in a using block, so it is disposed both after the early return of
            // PopRec's result and when no row is read.
            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                // Only the first row is read. When no row matches, null is returned rather than an
                // empty record.
                if (r.Read())
                    return PopRec(r);
            }
            // Reached when Read finds no row. With useCache set, this null is what gets stored in
            // the cache.
            return null;
        }

        /// <summary>
        /// A null or empty where reads the whole table. Any other text is put after WHERE word for
        /// word, so values in it must already be escaped. Column names from SqlFieldNames keep it
        /// unambiguous.
        /// </summary>
        public static List<WtdWorker> SelectList(ISql sql, String where = null, Boolean addResultToCache = false)
        {
            // The query starts from the full column list, so PopRec's fixed indexes apply to every
            // row.
            string query = SelectFieldList;

            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            // Both public list methods end here, so reading and optional caching work the same
            // whichever way the query was shaped.
            return SelectList_Int(sql, query, addResultToCache);
        }


        /// <summary>
        /// The join text goes straight after "JOIN", so it must carry its own ON clause. For
        /// example, "t ON t.mem_code = `wtd_worker`.`mem_code`". The selected columns are still
        /// only those of wtd_worker, so PopRec's indexes stay valid. A join that matches several
        /// rows per worker returns that worker several times.
        /// </summary>
        public static List<WtdWorker> SelectList_WithJoin(ISql sql, String join, String where = null, Boolean addResultToCache = false)
        {
            // For example, the join "t ON t.mem_code = `wtd_worker`.`mem_code`" turns the tail
            // into "FROM `wtd_worker` JOIN t ON t.mem_code = `wtd_worker`.`mem_code`". A plain
            // JOIN in MySQL is an inner join, so workers with no match are left out.
            string query = SelectFieldList.Replace("FROM `wtd_worker`", "FROM `wtd_worker` JOIN " + join);

            // The WHERE clause comes after the join text, so it can refer to the joined table's
            // columns as well.
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            return SelectList_Int(sql, query, addResultToCache);
        }


        /// <summary>
        /// Returns an empty list, never null, when nothing matches. Caching runs only after the
        /// reader is disposed. Each record is stored under "PK_" plus its MemCode, so a join that
        /// returns one worker twice leaves the later row in the cache. For example, two rows with
        /// MemCode 7 both write "PK_7".
        /// </summary>
        private static List<WtdWorker> SelectList_Int(ISql sql, String query, Boolean addResultToCache)
        {
            // The list is created before the query runs, so a query with no rows returns it empty.
            List<WtdWorker> recs = new List<WtdWorker>();

            // The reader is disposed when this block ends, before any record reaches the cache.
            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                // Each row is built with PopRec in reader order. No sorting is applied beyond
                // whatever ORDER BY the where text carries.
                while (r.Read())
                    recs.Add(PopRec(r));
            }

            // Without this flag, list reads leave the cache untouched, even for keys that already
            // hold older copies.
            if (addResultToCache)
                foreach (WtdWorker recObj in recs)
                {
                    // Built from the record's MemCode, in the same "PK_" form that Select uses.
                    string cacheKey = $"PK_{recObj.MemCode}";
                    // Set overwrites an existing entry, so a list read replaces a cached instance
                    // that an earlier Select returned to other callers.
                    _cache.Set(cacheKey, recObj);
                }

            return recs;
        }


        /// <summary>
        /// Index n reads the nth column of SelectFieldList, and the arguments follow the
        /// constructor's parameter order. Readers ending in N are used for nullable columns. Enum
        /// columns are read as text, and the string properties turn that text into enum values.
        /// Only last_card_reading_state (51) and assessment_data_src (64) use GetStringN among the
        /// enum columns; wtd_status (14) does too. Those are exactly the enums held as nullable.
        /// </summary>
        private static WtdWorker PopRec(IRtMySqlDataReader r)
        {
            // Readers without N are used for non-nullable properties. For example, index 19
            // (last_update) uses GetDateTime and index 18 (creation_date) uses GetDateTimeN.
            // Swapping a reader's kind means changing the matching property type as well.
            return new WtdWorker(r.GetInt32(0), r.GetStringN(1), r.GetBoolean(2), r.GetBoolean(3), r.GetBoolean(4), r.GetBoolean(5), r.GetBoolean(6), r.GetBoolean(7), r.GetDateTimeN(8), r.GetInt64N(9), r.GetInt16(10), r.GetDateTimeN(11), r.GetDateTimeN(12), r.GetBoolean(13), r.GetStringN(14), r.GetInt64N(15), r.GetStringN(16), r.GetBoolean(17), r.GetDateTimeN(18), r.GetDateTime(19), r.GetInt32N(20), r.GetString(21), r.GetDateTimeN(22), r.GetDoubleN(23), r.GetDoubleN(24), r.GetInt32(25), r.GetInt32N(26), r.GetString(27), r.GetInt32N(28), r.GetInt32N(29), r.GetString(30), r.GetSByteN(31), r.GetString(32), r.GetString(33), r.GetDateTimeN(34), r.GetDateTimeN(35), r.GetString(36), r.GetString(37), r.GetString(38), r.GetInt32N(39), r.GetDateTimeN(40), r.GetString(41), r.GetString(42), r.GetDateTimeN(43), r.GetDateTimeN(44), r.GetDateTimeN(45), r.GetDateTimeN(46), r.GetDateTimeN(47), r.GetDecimalN(48), r.GetDecimalN(49), r.GetBooleanN(50), r.GetStringN(51), r.GetStringN(52), r.GetInt32N(53), r.GetStringN(54), r.GetDateTimeN(55), r.GetString(56), r.GetUInt32N(57), r.GetInt32N(58), r.GetDateTimeN(59), r.GetDateTimeN(60), r.GetInt32N(61), r.GetString(62), r.GetStringN(63), r.GetStringN(64), r.GetStringN(65), r.GetInt32N(66), r.GetUInt32N(67), r.GetInt32N(68), r.GetDateTimeN(69), r.GetString(70), r.GetStringN(71), r.GetDateTimeN(72), r.GetDateTimeN(73), r.GetDateTimeN(74), r.GetDateTimeN(75), r.GetDateTimeN(76), r.GetDateTimeN(77), r.GetBooleanN(78), r.GetBooleanN(79), r.GetString(80), r.GetBoolean(81), r.GetDateTimeN(82), r.GetDateTimeN(83), r.GetByteN(84));
        }

        #endregion
        #region  UPDATE, INSERT, DELETE

        /// <summary>
        /// Always throws. The method exists because IDbCrud requires it.
        /// </summary>
        public string Update(ISql sql)
        {
            // The exception is the base Exception type with this message, so callers can catch it
            // only as Exception.
            throw new Exception("Cannot UPDATE, this table is read-only.");
        }

        /// <summary>
        /// Always throws, like Update.
        /// </summary>
        public string Insert(ISql sql)
        {
            // Same base Exception type as Update, with INSERT in the message.
            throw new Exception("Cannot INSERT, this table is read-only.");
        }

        #endregion
        #region  Private classes

        /// <summary>
        /// Table-qualified, backtick-quoted column names for building where and join text. They
        /// stay unambiguous when another table in a join has a column of the same name.
        /// </summary>
        public static class SqlFieldNames
        {
            /// <summary>
            /// Each property returns a constant. For example, SqlFieldNames.Live + " = 1" passed as
            /// where to SelectList yields "... WHERE `wtd_worker`.`live` = 1".
            /// </summary>
            public static string MemCode
            {
                get { return "`wtd_worker`.`mem_code`"; }
            }

            public static string WorkerCompCode
            {
                get { return "`wtd_worker`.`worker_comp_code`"; }
            }

            public static string MobileWorker
            {
                get { return "`wtd_worker`.`mobile_worker`"; }
            }

            public static string NightWorker
            {
                get { return "`wtd_worker`.`night_worker`"; }
            }

            public static string UnderEuRegs
            {
                get { return "`wtd_worker`.`under_eu_regs`"; }
            }

            public static string HazardousWorker
            {
                get { return "`wtd_worker`.`hazardous_worker`"; }
            }

            public static string PassengerVehicle
            {
                get { return "`wtd_worker`.`passenger_vehicle`"; }
            }

            public static string JuniorDoctor
            {
                get { return "`wtd_worker`.`junior_doctor`"; }
            }

            public static string JuniorDoctorEnd
            {
                get { return "`wtd_worker`.`junior_doctor_end`"; }
            }

            public static string WtdDept
            {
                get { return "`wtd_worker`.`wtd_dept`"; }
            }

            public static string Rp
            {
                get { return "`wtd_worker`.`rp`"; }
            }

            public static string RpFixedMonth
            {
                get { return "`wtd_worker`.`rp_fixed_month`"; }
            }

            public static string RpFixedDate
            {
                get { return "`wtd_worker`.`rp_fixed_date`"; }
            }

            public static string OutOfOffice
            {
                get { return "`wtd_worker`.`out_of_office`"; }
            }

            /// <summary>
            /// The column holds Description text, so a comparison has to use text such as 'start
            /// work' rather than the enum number.
            /// </summary>
            public static string WtdStatus
            {
                get { return "`wtd_worker`.`wtd_status`"; }
            }

            public static string WtdLastEntry
            {
                get { return "`wtd_worker`.`wtd_last_entry`"; }
            }

            public static string MobVer
            {
                get { return "`wtd_worker`.`mob_ver`"; }
            }

            public static string Live
            {
                get { return "`wtd_worker`.`live`"; }
            }

            public static string CreationDate
            {
                get { return "`wtd_worker`.`creation_date`"; }
            }

            /// <summary>
            /// Refers to the column that the record reads as non-nullable and that ToString omits.
            /// </summary>
            public static string LastUpdate
            {
                get { return "`wtd_worker`.`last_update`"; }
            }

            public static string NightHoursAgreement
            {
                get { return "`wtd_worker`.`night_hours_agreement`"; }
            }

            /// <summary>
            /// Filters on this column compare against EEmployeeType Description text.
            /// </summary>
            public static string EmployeeType
            {
                get { return "`wtd_worker`.`employee_type`"; }
            }

            public static string TachoCardLastRead
            {
                get { return "`wtd_worker`.`tacho_card_last_read`"; }
            }

            public static string TachoCardLastReadLat
            {
                get { return "`wtd_worker`.`tacho_card_last_read_lat`"; }
            }

            public static string TachoCardLastReadLong
            {
                get { return "`wtd_worker`.`tacho_card_last_read_long`"; }
            }

            public static string StartOfDay
            {
                get { return "`wtd_worker`.`start_of_day`"; }
            }

            public static string AgencyDefault
            {
                get { return "`wtd_worker`.`agency_default`"; }
            }

            public static string ChartLocation
            {
                get { return "`wtd_worker`.`chart_location`"; }
            }

            public static string PreferredVehRtid
            {
                get { return "`wtd_worker`.`preferred_veh_rtid`"; }
            }

            public static string CardCurrentRrid
            {
                get { return "`wtd_worker`.`card_current_rrid`"; }
            }

            public static string LicenceAuthority
            {
                get { return "`wtd_worker`.`licence_authority`"; }
            }

            public static string LicenceNation
            {
                get { return "`wtd_worker`.`licence_nation`"; }
            }

            public static string LicenceNumber
            {
                get { return "`wtd_worker`.`licence_number`"; }
            }

            public static string LicenceNumberProv
            {
                get { return "`wtd_worker`.`licence_number_prov`"; }
            }

            public static string LicencePass
            {
                get { return "`wtd_worker`.`licence_pass`"; }
            }

            public static string LicenceExpiry
            {
                get { return "`wtd_worker`.`licence_expiry`"; }
            }

            public static string LicenceCategoryB
            {
                get { return "`wtd_worker`.`licence_category_b`"; }
            }

            public static string LicenceCategoryC
            {
                get { return "`wtd_worker`.`licence_category_c`"; }
            }

            public static string LicenceCategoryD
            {
                get { return "`wtd_worker`.`licence_category_d`"; }
            }

            public static string LicencePoints
            {
                get { return "`wtd_worker`.`licence_points`"; }
            }

            public static string LicenceCheck
            {
                get { return "`wtd_worker`.`licence_check`"; }
            }

            public static string LicenceSource
            {
                get { return "`wtd_worker`.`licence_source`"; }
            }

            public static string LicenceNumberSecondary
            {
                get { return "`wtd_worker`.`licence_number_secondary`"; }
            }

            public static string PassportExpiry
            {
                get { return "`wtd_worker`.`passport_expiry`"; }
            }

            public static string HazardousLicenceExpiry
            {
                get { return "`wtd_worker`.`hazardous_licence_expiry`"; }
            }

            public static string MedicalCheck
            {
                get { return "`wtd_worker`.`medical_check`"; }
            }

            public static string LicencePhotoExpiry
            {
                get { return "`wtd_worker`.`licence_photo_expiry`"; }
            }

            public static string DriverCpcExpiry
            {
                get { return "`wtd_worker`.`driver_cpc_expiry`"; }
            }

            public static string DriverCpcPeriodicHours
            {
                get { return "`wtd_worker`.`driver_cpc_periodic_hours`"; }
            }

            public static string DriverCpcPlannedHours
            {
                get { return "`wtd_worker`.`driver_cpc_planned_hours`"; }
            }

            public static string LastCardReadingExclude
            {
                get { return "`wtd_worker`.`last_card_reading_exclude`"; }
            }

            /// <summary>
            /// Rows where this column is empty and rows where it is null both load as a null
            /// LastCardReadingState. A filter has to test both cases to match either one.
            /// </summary>
            public static string LastCardReadingState
            {
                get { return "`wtd_worker`.`last_card_reading_state`"; }
            }

            public static string LastCardReadingComment
            {
                get { return "`wtd_worker`.`last_card_reading_comment`"; }
            }

            public static string InOfficeSite
            {
                get { return "`wtd_worker`.`in_office_site`"; }
            }

            public static string DriverDqcNumber
            {
                get { return "`wtd_worker`.`driver_dqc_number`"; }
            }

            public static string DriverDqcExpiry
            {
                get { return "`wtd_worker`.`driver_dqc_expiry`"; }
            }

            public static string DriverDqcDataSrc
            {
                get { return "`wtd_worker`.`driver_dqc_data_src`"; }
            }

            public static string AssessmentSiteNo
            {
                get { return "`wtd_worker`.`assessment_site_no`"; }
            }

            public static string AssessmentMemCode
            {
                get { return "`wtd_worker`.`assessment_mem_code`"; }
            }

            public static string AssessmentDate
            {
                get { return "`wtd_worker`.`assessment_date`"; }
            }

            public static string AssessmentExpiry
            {
                get { return "`wtd_worker`.`assessment_expiry`"; }
            }

            public static string AssessmentPass
            {
                get { return "`wtd_worker`.`assessment_pass`"; }
            }

            /// <summary>
            /// Values compared here use EAssessmentCategory text such as 'c1+e', which differs from
            /// the numbering of the separate licence category enums.
            /// </summary>
            public static string AssessmentCategory
            {
                get { return "`wtd_worker`.`assessment_category`"; }
            }

            public static string AssessmentGrade
            {
                get { return "`wtd_worker`.`assessment_grade`"; }
            }

            public static string AssessmentDataSrc
            {
                get { return "`wtd_worker`.`assessment_data_src`"; }
            }

            public static string AssessmentName
            {
                get { return "`wtd_worker`.`assessment_name`"; }
            }

            public static string Prohibited
            {
                get { return "`wtd_worker`.`prohibited`"; }
            }

            public static string ProhibitedSiteNo
            {
                get { return "`wtd_worker`.`prohibited_site_no`"; }
            }

            public static string ProhibitedMemCode
            {
                get { return "`wtd_worker`.`prohibited_mem_code`"; }
            }

            public static string ProhibitedDate
            {
                get { return "`wtd_worker`.`prohibited_date`"; }
            }

            public static string ProhibitedReason
            {
                get { return "`wtd_worker`.`prohibited_reason`"; }
            }

            public static string ProhibitedComment
            {
                get { return "`wtd_worker`.`prohibited_comment`"; }
            }

            public static string DbsExpiry
            {
                get { return "`wtd_worker`.`dbs_expiry`"; }
            }

            public static string BridgeBashingPolicyIssued
            {
                get { return "`wtd_worker`.`bridge_bashing_policy_issued`"; }
            }

            public static string HiabExpiry
            {
                get { return "`wtd_worker`.`hiab_expiry`"; }
            }

            public static string ForkliftExpiry
            {
                get { return "`wtd_worker`.`forklift_expiry`"; }
            }

            public static string EyesightExamPrevious
            {
                get { return "`wtd_worker`.`eyesight_exam_previous`"; }
            }

            public static string EyesightExamDue
            {
                get { return "`wtd_worker`.`eyesight_exam_due`"; }
            }

            public static string EyesightPyramidCheckOverdue
            {
                get { return "`wtd_worker`.`eyesight_pyramid_check_overdue`"; }
            }

            public static string SmithsTrained
            {
                get { return "`wtd_worker`.`smiths_trained`"; }
            }

            public static string SmithsTrainedDataSrc
            {
                get { return "`wtd_worker`.`smiths_trained_data_src`"; }
            }

            public static string FurloghedAtEmploymentFinish
            {
                get { return "`wtd_worker`.`furloghed_at_employment_finish`"; }
            }

            public static string PdpExpiry
            {
                get { return "`wtd_worker`.`pdp_expiry`"; }
            }

            public static string MpqcExpiry
            {
                get { return "`wtd_worker`.`mpqc_expiry`"; }
            }

            /// <summary>
            /// The last field name, matching the last column of SelectFieldList.
            /// </summary>
            public static string MemberState
            {
                get { return "`wtd_worker`.`member_state`"; }
            }

        }
        /// <summary>
        /// Per-table cache of records keyed by "PK_" plus MemCode. All access to _items is meant to
        /// hold a lock on the dictionary itself.
        /// </summary>
        private class Cache : IAutoCache
        {

            /// <summary>
            /// Values can be null after expiry. Code that reads them, such as Items and Get, has to
            /// allow for null entries.
            /// </summary>
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();


            /// <summary>
            /// MaxCacheAge comes from registering with AutoCache. It can still be changed later
            /// through its public setter.
            /// </summary>
            public Cache()
            {
                // Registration happens once, when the static _cache field is first initialised, so
                // there is one registered Cache per process for this table.
                this.MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Returns a copy taken under the lock, so callers can enumerate it while other threads
            /// call Get or Set. Entries cleared on expiry are null, so the copy can contain null
            /// items.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                // The lock is on the same dictionary that Get, Set and Flush lock, so the copy
                // reflects a single consistent moment.
                get
                {
                    lock (this._items)
                    {
                        // The list is sized from the current count, which includes nulled slots.
                        List<ICacheRec> items = new List<ICacheRec>(this._items.Count);
                        foreach (CacheRec c in this._items.Values)
                            items.Add(c);
                        return items;
                    }
                }
            }

            /// <summary>
            /// Age is not below zero unless the clock steps back, so a MaxCacheAge of zero makes
            /// every Get a miss that empties the slot.
            /// </summary>
            public TimeSpan MaxCacheAge { get; set; }

            /// <summary>
            /// Unquoted, unlike SqlTableName.
            /// </summary>
            public string CacheTableName
            {
                get { return "wtd_worker"; }
            }


            /// <summary>
            /// Clear removes keys as well as records, unlike expiry in Get, which leaves the key
            /// with a null value.
            /// </summary>
            public void Flush()
            {
                lock (_items)
                    _items.Clear();
            }

            /// <summary>
            /// Counts every key, including slots cleared to null on expiry.
            /// </summary>
            public int Count()
            {
                // This is the LINQ Count extension, which for a dictionary returns its Count
                // property.
                return _items.Count();
            }


            /// <summary>
            /// Returns null in three cases: no key, a slot already cleared, or a record whose age
            /// has reached MaxCacheAge. An expired record is replaced by null rather than removed,
            /// so its key stays in the dictionary until Set overwrites it.
            /// </summary>
            public WtdWorker Get(string cacheKey)
            {
                // Get can write to the dictionary when it empties an expired slot, so it takes the
                // same lock as Set.
                lock (_items)
                {

                    // An absent key and a slot emptied on expiry both give null, so callers cannot
                    // tell them apart.
                    if (!this._items.ContainsKey(cacheKey))
                        return null;

                    // The indexer is safe to use here because the ContainsKey check and this read
                    // happen under the same lock.
                    CacheRec c = this._items[cacheKey];

                    // Set always stores a new CacheRec, so a null here comes only from an earlier
                    // expiry. A stored null record is a non-null CacheRec whose Item is null.
                    if (c == null)
                        return null;

                    // Strict less-than: with a MaxCacheAge of 5 minutes, a record exactly 5
                    // minutes old counts as expired.
                    if (c.Age < this.MaxCacheAge)
                        return c.Item;

                    // The key is kept with a null value, which Get treats as a miss.
                    this._items[cacheKey] = null;

                    // After this, the key still counts toward Count and Items until Set overwrites
                    // it or Flush clears it.
                    return null;
                }
            }

            /// <summary>
            /// The record and its timestamp are made before the lock is taken. Storing under an
            /// existing key replaces the old record and restarts its age.
            /// </summary>
            public void Set(string cacheKey, WtdWorker rec)
            {
                // UtcNow is read outside the lock, so if two Set calls race on one key, the one
                // that locks last wins even if its timestamp is older.
                CacheRec r = new CacheRec(cacheKey, rec);

                lock (_items)
                {

                    // A new key is added here. An existing key, including one emptied on expiry,
                    // is overwritten below instead.
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, r);
                        return;
                    }

                    // Replacing the whole CacheRec is what restarts the age, since Created is
                    // fixed at construction.
                    _items[cacheKey] = r;
                }
            }

            public override String ToString()
            {
                // The count includes slots emptied on expiry, so it can exceed the number of live
                // records.
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }

        }
        /// <summary>
        /// A cached record with its creation time. Age is worked out afresh on each read from
        /// UtcNow, so local clock changes such as daylight saving do not shift expiry.
        /// </summary>
        private class CacheRec : ICacheRec
        {

            /// <summary>
            /// Matches the dictionary key the record is stored under, such as "PK_42".
            /// </summary>
            public string CacheKey { get; private set; }
            /// <summary>
            /// Can be null when Select caches a key that has no row.
            /// </summary>
            public WtdWorker Item { get; private set; }
            /// <summary>
            /// Exposes the record untyped for ICacheRec users that do not know WtdWorker.
            /// </summary>
            public object ItemAsObject { get { return Item; } }
            /// <summary>
            /// Set once, in UTC, at construction. The private setter keeps it from being reset
            /// later.
            /// </summary>
            public DateTime Created { get; private set; }
            /// <summary>
            /// For example, a record created 270 seconds ago has an Age of 4:30, which is below a
            /// 5-minute MaxCacheAge, so Get still returns it.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }


            /// <summary>
            /// Created is stamped here. Set builds one of these per call, so each store gets a
            /// fresh timestamp.
            /// </summary>
            public CacheRec(string cacheKey, WtdWorker rec)
            {
                this.CacheKey = cacheKey;
                this.Item = rec;
                this.Created = DateTime.UtcNow;
            }

            public override String ToString()
            {
                // Shows the key and creation time only, not the record contents.
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }

        }
        #endregion Private classes.

        #region  Enums

        /// <summary>
        /// Holds B, C and D categories in one list with its own numbering. For example, c1 is 5
        /// here but 2 in ELicenceCategoryC. Values must be converted between these enums by
        /// Description, not by casting the number.
        /// </summary>
        public enum EAssessmentCategory : int
        {
            /// <summary>
            /// Numbering starts with unknown at 0, so an unset EAssessmentCategory reads as
            /// unknown.
            /// </summary>
            [Description("unknown")]
            unknown = 0,
            [Description("none")]
            none = 1,
            [Description("b")]
            b = 2,
            [Description("bauto")]
            bauto = 3,
            /// <summary>
            /// The Description carries "b+e", since '+' cannot appear in a member name.
            /// </summary>
            [Description("b+e")]
            b_e = 4,
            [Description("c1")]
            c1 = 5,
            [Description("c1+e")]
            c1_e = 6,
            [Description("c")]
            c = 7,
            [Description("c+e")]
            c_e = 8,
            [Description("d1")]
            d1 = 9,
            [Description("d1+e")]
            d1_e = 10,
            [Description("d")]
            d = 11,
            [Description("d+e")]
            d_e = 12,
        }

        /// <summary>
        /// AssessmentDataSrc holds this enum as nullable, so a record can also have no value at
        /// all.
        /// </summary>
        public enum EAssessmentDataSrc : int
        {
            [Description("tm")]
            tm = 0,
            [Description("external")]
            external = 1,
        }

        /// <summary>
        /// EChartLocation's default value is company (0), which is what ChartLocation holds before
        /// the constructor parses chart_location.
        /// </summary>
        public enum EChartLocation : int
        {
            [Description("company")]
            company = 0,
            [Description("site")]
            site = 1,
            [Description("on")]
            on = 2,
            [Description("off")]
            off = 3,
        }

        /// <summary>
        /// Has the same member names and numbers as EAssessmentDataSrc and ESmithsTrainedDataSrc,
        /// but is a separate type. A value moves between them only by cast or by Description.
        /// </summary>
        public enum EDriverDqcDataSrc : int
        {
            [Description("tm")]
            tm = 0,
            [Description("external")]
            external = 1,
        }

        /// <summary>
        /// All five numbers match EAssessmentCategory, for example b_e is 4 in both. That is not
        /// true of the C and D enums, so converting by Description is the only way that works for
        /// all three.
        /// </summary>
        public enum ELicenceCategoryB : int
        {
            [Description("unknown")]
            unknown = 0,
            [Description("none")]
            none = 1,
            [Description("b")]
            b = 2,
            [Description("bauto")]
            bauto = 3,
            [Description("b+e")]
            b_e = 4,
        }

        /// <summary>
        /// Numbered independently: c is 4 here but 7 in EAssessmentCategory.
        /// </summary>
        public enum ELicenceCategoryC : int
        {
            [Description("unknown")]
            unknown = 0,
            [Description("none")]
            none = 1,
            [Description("c1")]
            c1 = 2,
            [Description("c1+e")]
            c1_e = 3,
            [Description("c")]
            c = 4,
            [Description("c+e")]
            c_e = 5,
        }

        /// <summary>
        /// d is 4 here but 11 in EAssessmentCategory, and d1 is 2 here but 9 there.
        /// </summary>
        public enum ELicenceCategoryD : int
        {
            [Description("unknown")]
            unknown = 0,
            [Description("none")]
            none = 1,
            [Description("d1")]
            d1 = 2,
            [Description("d1+e")]
            d1_e = 3,
            [Description("d")]
            d = 4,
            [Description("d+e")]
            d_e = 5,
        }

        /// <summary>
        /// Here unknown is 2 and card is 0, so the default value of this enum is card, not unknown.
        /// In the licence category enums, unknown is 0.
        /// </summary>
        public enum ELicenceNumberProv : int
        {
            /// <summary>
            /// card is listed first, at 0.
            /// </summary>
            [Description("card")]
            card = 0,
            [Description("user")]
            user = 1,
            [Description("unknown")]
            unknown = 2,
        }

        /// <summary>
        /// tmClient is exchanged with the column as "tm_client". A member name that differs from
        /// its Description must keep the Description unchanged.
        /// </summary>
        public enum ELicenceSource : int
        {
            /// <summary>
            /// unknown is 3 here, after the three named sources, and checkmaster follows it at 4.
            /// </summary>
            [Description("card")]
            card = 0,
            [Description("tm_client")]
            tmClient = 1,
            [Description("web")]
            web = 2,
            [Description("unknown")]
            unknown = 3,
            [Description("checkmaster")]
            checkmaster = 4,
        }

        /// <summary>
        /// The same two members as the other data-source enums, used for the
        /// smiths_trained_data_src column.
        /// </summary>
        public enum ESmithsTrainedDataSrc : int
        {
            [Description("tm")]
            tm = 0,
            [Description("external")]
            external = 1,
        }

        /// <summary>
        /// The Description text, with its spaces, is what the wtd_status column holds. Renaming a
        /// Description changes what is read and written, while renumbering does not touch the
        /// column.
        /// </summary>
        public enum EWtdStatus : int
        {
            /// <summary>
            /// endBreak is 0, so default(EWtdStatus) is endBreak. The property is nullable, though,
            /// so a missing status stays null rather than becoming endBreak.
            /// </summary>
            [Description("end break")]
            endBreak = 0,
            [Description("start break")]
            startBreak = 1,
            [Description("start work")]
            startWork = 2,
            [Description("stop work")]
            stopWork = 3,
            [Description("start poa")]
            startPoa = 4,
            [Description("end poa")]
            endPoa = 5,
        }
        #endregion Enums.
    }
}
