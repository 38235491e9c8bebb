/*
 * Maps rows of the wtd_worker_audit table to objects and back, with each column tied to a property
 * through a SqlName attribute. Reads run a fixed 87-column SELECT, and PopRec turns each row into
 * an object through the private constructor. That constructor routes enum columns through string
 * shadow properties, which hold the Description text. Writes hand the object to SqlAtt, which
 * builds the INSERT or UPDATE text, and Insert then copies the database-generated key back into
 * AuditId. A static per-table cache registered with AutoCache, keyed "PK_" plus AuditId, is filled
 * by Select with useCache and by the list selects with addResultToCache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// This table name also appears, written out by hand, in the select text, in SqlFieldNames, in
	/// the cache's CacheTableName and in SqlTableName. Renaming the table means changing every one
	/// of those places.
	/// </summary>
	[SqlName("wtd_worker_audit")]
	public class WtdWorkerAudit : IDbCrud
	{
		/// <summary>
		/// The setter is private, so only two places change the key: the private constructor when a
		/// row is read, and Insert, which copies the key the database generated. An object built
		/// with the public constructor holds 0 here until Insert runs.
		/// </summary>
		[SqlName("audit_id", true, true, false, false, true)]
		public int AuditId { get; private set; }

		/// <summary>
		/// Set only when a row is read. The public constructor never assigns it, so a new object
		/// holds DateTime.MinValue, and Insert does not read the stored value back into the object
		/// afterwards.
		/// </summary>
		[SqlName("audit_t", false, true, false, true, false)]
		public DateTime AuditT { get; set; }

		/// <summary>
		/// String form of AuditDml that carries the column binding. The enum property below has no
		/// SqlName, so this Description text, not the enum, is tied to audit_dml. For example,
		/// EAuditDml.update is exposed here as "update".
		/// </summary>
		[SqlName("audit_dml")]
		public string _auditDml
		{
			// GetEnumDescription returns the Description attribute text of the current enum value,
			// which is what goes to the column.
			get { return EnumExtension.GetEnumDescription(AuditDml); }
			// Unlike the nullable shadows such as _wtdStatus, this setter has no null branch. The
			// parsed value is cast straight to the non-nullable enum.
			set { AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value); }
		}	
		
		/// <summary>
		/// Typed value for callers. The public constructor sets it directly, while rows read from
		/// the table reach it only through _auditDml.
		/// </summary>
		public EAuditDml AuditDml { get; set; }

		[SqlName("mem_code")]
		public int MemCode { get; set; }

		[SqlName("worker_comp_code")]
		public string WorkerCompCode { get; set; }

		[SqlName("mobile_worker")]
		public bool MobileWorker { get; set; }

		[SqlName("night_worker")]
		public bool NightWorker { get; set; }

		[SqlName("under_eu_regs")]
		public bool UnderEuRegs { get; set; }

		[SqlName("hazardous_worker")]
		public bool HazardousWorker { get; set; }

		[SqlName("passenger_vehicle")]
		public bool PassengerVehicle { get; set; }

		[SqlName("junior_doctor")]
		public bool JuniorDoctor { get; set; }

		/// <summary>
		/// ToString prints this value with MyDate. RpFixedMonth, RpFixedDate, CreationDate and
		/// TachoCardLastRead use MyDt instead.
		/// </summary>
		[SqlName("junior_doctor_end")]
		public DateTime? JuniorDoctorEnd { get; set; }

		/// <summary>
		/// PopRec reads ordinal 12 with GetInt64N, so this type must stay long? to match the reader
		/// call.
		/// </summary>
		[SqlName("wtd_dept")]
		public long? WtdDept { get; set; }

		/// <summary>
		/// PopRec reads ordinal 13 with GetInt16 into this non-nullable short. The two have to
		/// change together.
		/// </summary>
		[SqlName("rp")]
		public short Rp { get; set; }

		[SqlName("rp_fixed_month")]
		public DateTime? RpFixedMonth { get; set; }

		[SqlName("rp_fixed_date")]
		public DateTime? RpFixedDate { get; set; }

		[SqlName("out_of_office")]
		public bool OutOfOffice { get; set; }

		/// <summary>
		/// Nullable shadow. A null string sets WtdStatus to null, and a null WtdStatus reads back
		/// as null. With WtdStatus set to startBreak, the getter returns "start break", not the
		/// member name.
		/// </summary>
		[SqlName("wtd_status")]
		public string _wtdStatus
		{
			// The null check comes first, so GetEnumDescription is only ever handed a real value.
			get { return WtdStatus == null ? null : EnumExtension.GetEnumDescription(WtdStatus); }
			// The cast to EWtdStatus? gives both branches of the conditional one type. Without it,
			// the null branch has no type to unify with and the expression does not compile.
			set { WtdStatus = value == null ? null : (EWtdStatus?)EnumExtension.Parse(typeof(EWtdStatus), value); }
		}	
		
		public EWtdStatus? WtdStatus { get; set; }

		[SqlName("mob_ver")]
		public string MobVer { get; set; }

		[SqlName("live")]
		public bool Live { get; set; }

		[SqlName("creation_date")]
		public DateTime? CreationDate { get; set; }

		[SqlName("night_hours_agreement")]
		public int? NightHoursAgreement { get; set; }

		/// <summary>
		/// Non-nullable, like _auditDml. PopRec reads ordinal 22 with GetString, and this setter
		/// parses it with no null branch.
		/// </summary>
		[SqlName("employee_type")]
		public string _employeeType
		{
			get { return EnumExtension.GetEnumDescription(EmployeeType); }
			set { EmployeeType = (EEmployeeType)EnumExtension.Parse(typeof(EEmployeeType), value); }
		}	
		
		public EEmployeeType EmployeeType { get; set; }

		[SqlName("tacho_card_last_read")]
		public DateTime? TachoCardLastRead { get; set; }

		/// <summary>
		/// Latitude and longitude come from ordinals 24 and 25 through GetDoubleN, and either can
		/// be null on its own.
		/// </summary>
		[SqlName("tacho_card_last_read_lat")]
		public double? TachoCardLastReadLat { get; set; }

		[SqlName("tacho_card_last_read_long")]
		public double? TachoCardLastReadLong { get; set; }

		/// <summary>
		/// A plain int read with GetInt32 at ordinal 26, so this column has no null path.
		/// </summary>
		[SqlName("start_of_day")]
		public int StartOfDay { get; set; }

		[SqlName("agency_default")]
		public int? AgencyDefault { get; set; }

		/// <summary>
		/// Non-nullable enum shadow for chart_location (ordinal 28). Its getter yields one of
		/// "company", "site", "on" or "off".
		/// </summary>
		[SqlName("chart_location")]
		public string _chartLocation
		{
			get { return EnumExtension.GetEnumDescription(ChartLocation); }
			set { ChartLocation = (EChartLocation)EnumExtension.Parse(typeof(EChartLocation), value); }
		}	
		
		public EChartLocation ChartLocation { get; set; }

		[SqlName("preferred_veh_rtid")]
		public int? PreferredVehRtid { get; set; }

		[SqlName("card_current_rrid")]
		public int? CardCurrentRrid { get; set; }

		[SqlName("licence_authority")]
		public string LicenceAuthority { get; set; }

		/// <summary>
		/// Signed byte read with GetSByteN at ordinal 32. The property and the reader call must
		/// change together.
		/// </summary>
		[SqlName("licence_nation")]
		public sbyte? LicenceNation { get; set; }

		[SqlName("licence_number")]
		public string LicenceNumber { get; set; }

		/// <summary>
		/// Non-nullable shadow for licence_number_prov, read with GetString at ordinal 34.
		/// </summary>
		[SqlName("licence_number_prov")]
		public string _licenceNumberProv
		{
			get { return EnumExtension.GetEnumDescription(LicenceNumberProv); }
			set { LicenceNumberProv = (ELicenceNumberProv)EnumExtension.Parse(typeof(ELicenceNumberProv), value); }
		}	
		
		public ELicenceNumberProv LicenceNumberProv { get; set; }

		[SqlName("licence_pass")]
		public DateTime? LicencePass { get; set; }

		[SqlName("licence_expiry")]
		public DateTime? LicenceExpiry { get; set; }

		/// <summary>
		/// The column text for these categories uses characters that C# identifiers cannot hold, so
		/// the Description carries them. ELicenceCategoryB.b_e is exposed here as "b+e".
		/// </summary>
		[SqlName("licence_category_b")]
		public string _licenceCategoryB
		{
			get { return EnumExtension.GetEnumDescription(LicenceCategoryB); }
			set { LicenceCategoryB = (ELicenceCategoryB)EnumExtension.Parse(typeof(ELicenceCategoryB), value); }
		}	
		
		public ELicenceCategoryB LicenceCategoryB { get; set; }

		/// <summary>
		/// Same scheme as _licenceCategoryB. ELicenceCategoryC.c1_e reads as "c1+e".
		/// </summary>
		[SqlName("licence_category_c")]
		public string _licenceCategoryC
		{
			get { return EnumExtension.GetEnumDescription(LicenceCategoryC); }
			set { LicenceCategoryC = (ELicenceCategoryC)EnumExtension.Parse(typeof(ELicenceCategoryC), value); }
		}	
		
		public ELicenceCategoryC LicenceCategoryC { get; set; }

		/// <summary>
		/// Same scheme again. ELicenceCategoryD.d_e reads as "d+e".
		/// </summary>
		[SqlName("licence_category_d")]
		public string _licenceCategoryD
		{
			get { return EnumExtension.GetEnumDescription(LicenceCategoryD); }
			set { LicenceCategoryD = (ELicenceCategoryD)EnumExtension.Parse(typeof(ELicenceCategoryD), value); }
		}	
		
		public ELicenceCategoryD LicenceCategoryD { get; set; }

		[SqlName("licence_points")]
		public int? LicencePoints { get; set; }

		[SqlName("licence_check")]
		public DateTime? LicenceCheck { get; set; }

		/// <summary>
		/// Shadow for licence_source, where the stored text can differ from the member name.
		/// ELicenceSource.tmClient gives "tm_client".
		/// </summary>
		[SqlName("licence_source")]
		public string _licenceSource
		{
			get { return EnumExtension.GetEnumDescription(LicenceSource); }
			set { LicenceSource = (ELicenceSource)EnumExtension.Parse(typeof(ELicenceSource), value); }
		}	
		
		public ELicenceSource LicenceSource { get; set; }

		[SqlName("licence_number_secondary")]
		public string LicenceNumberSecondary { get; set; }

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
		/// Decimal hours are read with GetDecimalN at ordinals 49 and 50, which keeps database
		/// decimals without converting them to floating point.
		/// </summary>
		[SqlName("driver_cpc_periodic_hours")]
		public decimal? DriverCpcPeriodicHours { get; set; }

		[SqlName("driver_cpc_planned_hours")]
		public decimal? DriverCpcPlannedHours { get; set; }

		[SqlName("last_card_reading_exclude")]
		public bool? LastCardReadingExclude { get; set; }

		/// <summary>
		/// Nullable shadow that follows the same null rules as _wtdStatus. Example:
		/// LastCardReadingState longTermAbsence gives "long_term_absence".
		/// </summary>
		[SqlName("last_card_reading_state")]
		public string _lastCardReadingState
		{
			get { return LastCardReadingState == null ? null : EnumExtension.GetEnumDescription(LastCardReadingState); }
			set { LastCardReadingState = value == null ? null : (ELastCardReadingState?)EnumExtension.Parse(typeof(ELastCardReadingState), value); }
		}	
		
		public ELastCardReadingState? LastCardReadingState { get; set; }

		[SqlName("last_card_reading_comment")]
		public string LastCardReadingComment { get; set; }

		[SqlName("in_office_site")]
		public int? InOfficeSite { get; set; }

		[SqlName("driver_dqc_number")]
		public string DriverDqcNumber { get; set; }

		[SqlName("driver_dqc_expiry")]
		public DateTime? DriverDqcExpiry { get; set; }

		/// <summary>
		/// Non-nullable shadow for driver_dqc_data_src (ordinal 57, GetString).
		/// </summary>
		[SqlName("driver_dqc_data_src")]
		public string _driverDqcDataSrc
		{
			get { return EnumExtension.GetEnumDescription(DriverDqcDataSrc); }
			set { DriverDqcDataSrc = (EDriverDqcDataSrc)EnumExtension.Parse(typeof(EDriverDqcDataSrc), value); }
		}	
		
		public EDriverDqcDataSrc DriverDqcDataSrc { get; set; }

		/// <summary>
		/// Unsigned int read with GetUInt32N at ordinal 58. ProhibitedSiteNo uses the same type at
		/// ordinal 68.
		/// </summary>
		[SqlName("assessment_site_no")]
		public uint? AssessmentSiteNo { get; set; }

		[SqlName("assessment_mem_code")]
		public int? AssessmentMemCode { get; set; }

		[SqlName("assessment_date")]
		public DateTime? AssessmentDate { get; set; }

		[SqlName("assessment_expiry")]
		public DateTime? AssessmentExpiry { get; set; }

		[SqlName("assessment_pass")]
		public int? AssessmentPass { get; set; }

		/// <summary>
		/// Non-nullable shadow for assessment_category (ordinal 63, GetString). It uses the
		/// combined B, C and D category list.
		/// </summary>
		[SqlName("assessment_category")]
		public string _assessmentCategory
		{
			get { return EnumExtension.GetEnumDescription(AssessmentCategory); }
			set { AssessmentCategory = (EAssessmentCategory)EnumExtension.Parse(typeof(EAssessmentCategory), value); }
		}	
		
		public EAssessmentCategory AssessmentCategory { get; set; }

		[SqlName("assessment_grade")]
		public string AssessmentGrade { get; set; }

		/// <summary>
		/// Nullable shadow with the same null handling as _wtdStatus. PopRec reads ordinal 65 with
		/// GetStringN.
		/// </summary>
		[SqlName("assessment_data_src")]
		public string _assessmentDataSrc
		{
			get { return AssessmentDataSrc == null ? null : EnumExtension.GetEnumDescription(AssessmentDataSrc); }
			set { AssessmentDataSrc = value == null ? null : (EAssessmentDataSrc?)EnumExtension.Parse(typeof(EAssessmentDataSrc), value); }
		}	
		
		public EAssessmentDataSrc? AssessmentDataSrc { get; set; }

		[SqlName("assessment_name")]
		public string AssessmentName { get; set; }

		[SqlName("prohibited")]
		public int? Prohibited { get; set; }

		[SqlName("prohibited_site_no")]
		public uint? ProhibitedSiteNo { get; set; }

		[SqlName("prohibited_mem_code")]
		public int? ProhibitedMemCode { get; set; }

		[SqlName("prohibited_date")]
		public DateTime? ProhibitedDate { get; set; }

		[SqlName("prohibited_reason")]
		public string ProhibitedReason { get; set; }

		[SqlName("prohibited_comment")]
		public string ProhibitedComment { get; set; }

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

		[SqlName("eyesight_pyramid_check_overdue")]
		public bool? EyesightPyramidCheckOverdue { get; set; }

		[SqlName("smiths_trained")]
		public bool? SmithsTrained { get; set; }

		/// <summary>
		/// Non-nullable even though SmithsTrained itself is bool?. PopRec reads ordinal 81 with
		/// GetString and parses it here.
		/// </summary>
		[SqlName("smiths_trained_data_src")]
		public string _smithsTrainedDataSrc
		{
			get { return EnumExtension.GetEnumDescription(SmithsTrainedDataSrc); }
			set { SmithsTrainedDataSrc = (ESmithsTrainedDataSrc)EnumExtension.Parse(typeof(ESmithsTrainedDataSrc), value); }
		}	
		
		public ESmithsTrainedDataSrc SmithsTrainedDataSrc { get; set; }

		[SqlName("furloghed_at_employment_finish")]
		public bool FurloghedAtEmploymentFinish { get; set; }

		[SqlName("pdp_expiry")]
		public DateTime? PdpExpiry { get; set; }

		[SqlName("mpqc_expiry")]
		public DateTime? MpqcExpiry { get; set; }

		/// <summary>
		/// Byte read with GetByteN at ordinal 85.
		/// </summary>
		[SqlName("member_state")]
		public byte? MemberState { get; set; }

		/// <summary>
		/// Last column: ordinal 86 in PopRec and placeholder 85 in ToString.
		/// </summary>
		[SqlName("user")]
		public string User { get; set; }

		/// <summary>
		/// Returns a string with the primary key values of a record.
		/// </summary>
		/// <returns></returns>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			// Example: a record with AuditId 42 gives [PK AuditId='42' ], with a space before the
			// closing bracket.
			return string.Format("[PK AuditId='{0}' ]", AuditId);
		}

		/// <summary>
		/// Values of audit_dml. Each Description equals its member name, so ToString output and the
		/// stored text agree for this enum.
		/// </summary>
		public enum EAuditDml
		{
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete,
		}

		/// <summary>
		/// Here the Descriptions differ from the member names. endBreak is stored as "end break",
		/// so the enum's ToString output ("endBreak") is not the column text.
		/// </summary>
		public enum EWtdStatus
		{
			[Description("end break")]
			endBreak,
			[Description("start break")]
			startBreak,
			[Description("start work")]
			startWork,
			[Description("stop work")]
			stopWork,
			[Description("start poa")]
			startPoa,
			[Description("end poa")]
			endPoa,
		}

		/// <summary>
		/// Values of employee_type. Each Description matches its member name.
		/// </summary>
		public enum EEmployeeType
		{
			[Description("permanent")]
			permanent,
			[Description("casual")]
			casual,
			[Description("agency")]
			agency,
		}

		/// <summary>
		/// Values of chart_location. Each Description matches its member name.
		/// </summary>
		public enum EChartLocation
		{
			[Description("company")]
			company,
			[Description("site")]
			site,
			[Description("on")]
			on,
			[Description("off")]
			off,
		}

		/// <summary>
		/// Values of licence_number_prov. Each Description matches its member name.
		/// </summary>
		public enum ELicenceNumberProv
		{
			[Description("card")]
			card,
			[Description("user")]
			user,
			[Description("unknown")]
			unknown,
		}

		/// <summary>
		/// The "+" in the stored text becomes "_" in the member name, for example "b+e" is b_e.
		/// Changing a Description changes what is written to and parsed from the column.
		/// </summary>
		public enum ELicenceCategoryB
		{
			[Description("unknown")]
			unknown,
			[Description("none")]
			none,
			[Description("b")]
			b,
			[Description("bauto")]
			bauto,
			[Description("b+e")]
			b_e,
		}

		/// <summary>
		/// Stored text such as "c1+e" maps to members such as c1_e. Member c1 has the underlying
		/// value 2 here.
		/// </summary>
		public enum ELicenceCategoryC
		{
			[Description("unknown")]
			unknown,
			[Description("none")]
			none,
			[Description("c1")]
			c1,
			[Description("c1+e")]
			c1_e,
			[Description("c")]
			c,
			[Description("c+e")]
			c_e,
		}

		/// <summary>
		/// Same layout as ELicenceCategoryC, but for the D categories. "d1+e" maps to d1_e.
		/// </summary>
		public enum ELicenceCategoryD
		{
			[Description("unknown")]
			unknown,
			[Description("none")]
			none,
			[Description("d1")]
			d1,
			[Description("d1+e")]
			d1_e,
			[Description("d")]
			d,
			[Description("d+e")]
			d_e,
		}

		/// <summary>
		/// tmClient is stored as "tm_client". The other members match their Descriptions.
		/// </summary>
		public enum ELicenceSource
		{
			[Description("card")]
			card,
			[Description("tm_client")]
			tmClient,
			[Description("web")]
			web,
			[Description("unknown")]
			unknown,
			[Description("checkmaster")]
			checkmaster,
		}

		/// <summary>
		/// The camel-case members map to snake_case text: notDriver is "not_driver" and
		/// agencyExclude is "agency_exclude".
		/// </summary>
		public enum ELastCardReadingState
		{
			[Description("include")]
			include,
			[Description("long_term_absence")]
			longTermAbsence,
			[Description("not_driver")]
			notDriver,
			[Description("agency_exclude")]
			agencyExclude,
		}

		/// <summary>
		/// Has the same members as EAssessmentDataSrc and ESmithsTrainedDataSrc, but it is a
		/// separate type. Assigning between them needs an explicit conversion.
		/// </summary>
		public enum EDriverDqcDataSrc
		{
			[Description("tm")]
			tm,
			[Description("external")]
			external,
		}

		/// <summary>
		/// Holds every member of the B, C and D lists in one enum, so underlying values do not line
		/// up with them. c1 is 2 in ELicenceCategoryC but 5 here, so convert between the two
		/// through the Description text rather than an int cast.
		/// </summary>
		public enum EAssessmentCategory
		{
			[Description("unknown")]
			unknown,
			[Description("none")]
			none,
			[Description("b")]
			b,
			[Description("bauto")]
			bauto,
			[Description("b+e")]
			b_e,
			[Description("c1")]
			c1,
			[Description("c1+e")]
			c1_e,
			[Description("c")]
			c,
			[Description("c+e")]
			c_e,
			[Description("d1")]
			d1,
			[Description("d1+e")]
			d1_e,
			[Description("d")]
			d,
			[Description("d+e")]
			d_e,
		}

		/// <summary>
		/// Used through the nullable AssessmentDataSrc, so unlike EDriverDqcDataSrc it can also be
		/// absent.
		/// </summary>
		public enum EAssessmentDataSrc
		{
			[Description("tm")]
			tm,
			[Description("external")]
			external,
		}

		/// <summary>
		/// Backs the non-nullable SmithsTrainedDataSrc.
		/// </summary>
		public enum ESmithsTrainedDataSrc
		{
			[Description("tm")]
			tm,
			[Description("external")]
			external,
		}

		/// <summary>
		/// Builds a record in memory with every column except audit_id and audit_t, in column
		/// order. Enum columns are given as typed values rather than strings.
		/// </summary>
		[DebuggerStepThrough]
		public WtdWorkerAudit(
			EAuditDml auditDml, 
			int memCode, 
			string workerCompCode, 
			bool mobileWorker, 
			bool nightWorker, 
			bool underEuRegs, 
			bool hazardousWorker, 
			bool passengerVehicle, 
			bool juniorDoctor, 
			DateTime? juniorDoctorEnd, 
			long? wtdDept, 
			short rp, 
			DateTime? rpFixedMonth, 
			DateTime? rpFixedDate, 
			bool outOfOffice, 
			EWtdStatus? wtdStatus, 
			string mobVer, 
			bool live, 
			DateTime? creationDate, 
			int? nightHoursAgreement, 
			EEmployeeType employeeType, 
			DateTime? tachoCardLastRead, 
			double? tachoCardLastReadLat, 
			double? tachoCardLastReadLong, 
			int startOfDay, 
			int? agencyDefault, 
			EChartLocation chartLocation, 
			int? preferredVehRtid, 
			int? cardCurrentRrid, 
			string licenceAuthority, 
			sbyte? licenceNation, 
			string licenceNumber, 
			ELicenceNumberProv licenceNumberProv, 
			DateTime? licencePass, 
			DateTime? licenceExpiry, 
			ELicenceCategoryB licenceCategoryB, 
			ELicenceCategoryC licenceCategoryC, 
			ELicenceCategoryD licenceCategoryD, 
			int? licencePoints, 
			DateTime? licenceCheck, 
			ELicenceSource licenceSource, 
			string licenceNumberSecondary, 
			DateTime? passportExpiry, 
			DateTime? hazardousLicenceExpiry, 
			DateTime? medicalCheck, 
			DateTime? licencePhotoExpiry, 
			DateTime? driverCpcExpiry, 
			decimal? driverCpcPeriodicHours, 
			decimal? driverCpcPlannedHours, 
			bool? lastCardReadingExclude, 
			ELastCardReadingState? lastCardReadingState, 
			string lastCardReadingComment, 
			int? inOfficeSite, 
			string driverDqcNumber, 
			DateTime? driverDqcExpiry, 
			EDriverDqcDataSrc driverDqcDataSrc, 
			uint? assessmentSiteNo, 
			int? assessmentMemCode, 
			DateTime? assessmentDate, 
			DateTime? assessmentExpiry, 
			int? assessmentPass, 
			EAssessmentCategory assessmentCategory, 
			string assessmentGrade, 
			EAssessmentDataSrc? assessmentDataSrc, 
			string assessmentName, 
			int? prohibited, 
			uint? prohibitedSiteNo, 
			int? prohibitedMemCode, 
			DateTime? prohibitedDate, 
			string prohibitedReason, 
			string prohibitedComment, 
			DateTime? dbsExpiry, 
			DateTime? bridgeBashingPolicyIssued, 
			DateTime? hiabExpiry, 
			DateTime? forkliftExpiry, 
			DateTime? eyesightExamPrevious, 
			DateTime? eyesightExamDue, 
			bool? eyesightPyramidCheckOverdue, 
			bool? smithsTrained, 
			ESmithsTrainedDataSrc smithsTrainedDataSrc, 
			bool furloghedAtEmploymentFinish, 
			DateTime? pdpExpiry, 
			DateTime? mpqcExpiry, 
			byte? memberState, 
			string user)
		{
			// Typed enums are assigned straight to their enum properties, so no Description
			// parsing happens on this path. The string shadows derive their text from these values
			// when read.
			this.AuditDml = auditDml;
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
			// A null status stays null here, and _wtdStatus then reports null.
			this.WtdStatus = wtdStatus;
			this.MobVer = mobVer;
			this.Live = live;
			this.CreationDate = creationDate;
			this.NightHoursAgreement = nightHoursAgreement;
			this.EmployeeType = employeeType;
			this.TachoCardLastRead = tachoCardLastRead;
			this.TachoCardLastReadLat = tachoCardLastReadLat;
			this.TachoCardLastReadLong = tachoCardLastReadLong;
			this.StartOfDay = startOfDay;
			this.AgencyDefault = agencyDefault;
			this.ChartLocation = chartLocation;
			this.PreferredVehRtid = preferredVehRtid;
			this.CardCurrentRrid = cardCurrentRrid;
			this.LicenceAuthority = licenceAuthority;
			this.LicenceNation = licenceNation;
			this.LicenceNumber = licenceNumber;
			this.LicenceNumberProv = licenceNumberProv;
			this.LicencePass = licencePass;
			this.LicenceExpiry = licenceExpiry;
			this.LicenceCategoryB = licenceCategoryB;
			this.LicenceCategoryC = licenceCategoryC;
			this.LicenceCategoryD = licenceCategoryD;
			this.LicencePoints = licencePoints;
			this.LicenceCheck = licenceCheck;
			this.LicenceSource = licenceSource;
			this.LicenceNumberSecondary = licenceNumberSecondary;
			this.PassportExpiry = passportExpiry;
			this.HazardousLicenceExpiry = hazardousLicenceExpiry;
			this.MedicalCheck = medicalCheck;
			this.LicencePhotoExpiry = licencePhotoExpiry;
			this.DriverCpcExpiry = driverCpcExpiry;
			this.DriverCpcPeriodicHours = driverCpcPeriodicHours;
			this.DriverCpcPlannedHours = driverCpcPlannedHours;
			this.LastCardReadingExclude = lastCardReadingExclude;
			this.LastCardReadingState = lastCardReadingState;
			this.LastCardReadingComment = lastCardReadingComment;
			this.InOfficeSite = inOfficeSite;
			this.DriverDqcNumber = driverDqcNumber;
			this.DriverDqcExpiry = driverDqcExpiry;
			this.DriverDqcDataSrc = driverDqcDataSrc;
			this.AssessmentSiteNo = assessmentSiteNo;
			this.AssessmentMemCode = assessmentMemCode;
			this.AssessmentDate = assessmentDate;
			this.AssessmentExpiry = assessmentExpiry;
			this.AssessmentPass = assessmentPass;
			this.AssessmentCategory = assessmentCategory;
			this.AssessmentGrade = assessmentGrade;
			this.AssessmentDataSrc = assessmentDataSrc;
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
			this.SmithsTrainedDataSrc = smithsTrainedDataSrc;
			this.FurloghedAtEmploymentFinish = furloghedAtEmploymentFinish;
			this.PdpExpiry = pdpExpiry;
			this.MpqcExpiry = mpqcExpiry;
			this.MemberState = memberState;
			// AuditId and AuditT are left at their defaults. Insert fills AuditId afterwards, and
			// AuditT is only filled when the row is read back.
			this.User = user;
		}

		[DebuggerStepThrough]
		public override string ToString()
		{ 
			// Covers all 87 columns except AuditT, in placeholders 0 to 85. Enums print their
			// member names, not their column text: LicenceCategoryB b_e prints as b_e although the
			// column holds "b+e". Date-only columns use MyDate, and the timestamp-like ones use
			// MyDt.
			return string.Format("[WtdWorkerAudit AuditId='{0}' AuditDml='{1}' MemCode='{2}' WorkerCompCode='{3}' MobileWorker='{4}' NightWorker='{5}' UnderEuRegs='{6}' HazardousWorker='{7}' PassengerVehicle='{8}' JuniorDoctor='{9}' JuniorDoctorEnd='{10}' WtdDept='{11}' Rp='{12}' RpFixedMonth='{13}' RpFixedDate='{14}' OutOfOffice='{15}' WtdStatus='{16}' MobVer='{17}' Live='{18}' CreationDate='{19}' NightHoursAgreement='{20}' EmployeeType='{21}' TachoCardLastRead='{22}' TachoCardLastReadLat='{23}' TachoCardLastReadLong='{24}' StartOfDay='{25}' AgencyDefault='{26}' ChartLocation='{27}' PreferredVehRtid='{28}' CardCurrentRrid='{29}' LicenceAuthority='{30}' LicenceNation='{31}' LicenceNumber='{32}' LicenceNumberProv='{33}' LicencePass='{34}' LicenceExpiry='{35}' LicenceCategoryB='{36}' LicenceCategoryC='{37}' LicenceCategoryD='{38}' LicencePoints='{39}' LicenceCheck='{40}' LicenceSource='{41}' LicenceNumberSecondary='{42}' PassportExpiry='{43}' HazardousLicenceExpiry='{44}' MedicalCheck='{45}' LicencePhotoExpiry='{46}' DriverCpcExpiry='{47}' DriverCpcPeriodicHours='{48}' DriverCpcPlannedHours='{49}' LastCardReadingExclude='{50}' LastCardReadingState='{51}' LastCardReadingComment='{52}' InOfficeSite='{53}' DriverDqcNumber='{54}' DriverDqcExpiry='{55}' DriverDqcDataSrc='{56}' AssessmentSiteNo='{57}' AssessmentMemCode='{58}' AssessmentDate='{59}' AssessmentExpiry='{60}' AssessmentPass='{61}' AssessmentCategory='{62}' AssessmentGrade='{63}' AssessmentDataSrc='{64}' AssessmentName='{65}' Prohibited='{66}' ProhibitedSiteNo='{67}' ProhibitedMemCode='{68}' ProhibitedDate='{69}' ProhibitedReason='{70}' ProhibitedComment='{71}' DbsExpiry='{72}' BridgeBashingPolicyIssued='{73}' HiabExpiry='{74}' ForkliftExpiry='{75}' EyesightExamPrevious='{76}' EyesightExamDue='{77}' EyesightPyramidCheckOverdue='{78}' SmithsTrained='{79}' SmithsTrainedDataSrc='{80}' FurloghedAtEmploymentFinish='{81}' PdpExpiry='{82}' MpqcExpiry='{83}' MemberState='{84}' User='{85}' ]", AuditId, AuditDml, MemCode, WorkerCompCode, MobileWorker, NightWorker, UnderEuRegs, HazardousWorker, PassengerVehicle, JuniorDoctor, JuniorDoctorEnd.MyDate(), WtdDept, Rp, RpFixedMonth.MyDt(), RpFixedDate.MyDt(), OutOfOffice, WtdStatus, MobVer, Live, CreationDate.MyDt(), NightHoursAgreement, EmployeeType, TachoCardLastRead.MyDt(), TachoCardLastReadLat, TachoCardLastReadLong, StartOfDay, AgencyDefault, ChartLocation, PreferredVehRtid, CardCurrentRrid, LicenceAuthority, LicenceNation, LicenceNumber, LicenceNumberProv, LicencePass.MyDate(), LicenceExpiry.MyDate(), LicenceCategoryB, LicenceCategoryC, LicenceCategoryD, LicencePoints, LicenceCheck.MyDate(), LicenceSource, LicenceNumberSecondary, PassportExpiry.MyDate(), HazardousLicenceExpiry.MyDate(), MedicalCheck.MyDate(), LicencePhotoExpiry.MyDate(), DriverCpcExpiry.MyDate(), DriverCpcPeriodicHours, DriverCpcPlannedHours, LastCardReadingExclude, LastCardReadingState, LastCardReadingComment, InOfficeSite, DriverDqcNumber, DriverDqcExpiry.MyDate(), DriverDqcDataSrc, AssessmentSiteNo, AssessmentMemCode, AssessmentDate.MyDate(), AssessmentExpiry.MyDate(), AssessmentPass, AssessmentCategory, AssessmentGrade, AssessmentDataSrc, AssessmentName, Prohibited, ProhibitedSiteNo, ProhibitedMemCode, ProhibitedDate.MyDate(), ProhibitedReason, ProhibitedComment, DbsExpiry.MyDate(), BridgeBashingPolicyIssued.MyDate(), HiabExpiry.MyDate(), ForkliftExpiry.MyDate(), EyesightExamPrevious.MyDate(), EyesightExamDue.MyDate(), EyesightPyramidCheckOverdue, SmithsTrained, SmithsTrainedDataSrc, FurloghedAtEmploymentFinish, PdpExpiry.MyDate(), MpqcExpiry.MyDate(), MemberState, User);
		}

		/// <summary>
		/// Create object using values passed in
		/// </summary>
		[DebuggerStepThrough]
		private WtdWorkerAudit(
			int auditId, 
			DateTime auditT, 
			string auditDml, 
			int memCode, 
			string workerCompCode, 
			bool mobileWorker, 
			bool nightWorker, 
			bool underEuRegs, 
			bool hazardousWorker, 
			bool passengerVehicle, 
			bool juniorDoctor, 
			DateTime? juniorDoctorEnd, 
			long? wtdDept, 
			short rp, 
			DateTime? rpFixedMonth, 
			DateTime? rpFixedDate, 
			bool outOfOffice, 
			string wtdStatus, 
			string mobVer, 
			bool live, 
			DateTime? creationDate, 
			int? nightHoursAgreement, 
			string employeeType, 
			DateTime? tachoCardLastRead, 
			double? tachoCardLastReadLat, 
			double? tachoCardLastReadLong, 
			int startOfDay, 
			int? agencyDefault, 
			string chartLocation, 
			int? preferredVehRtid, 
			int? cardCurrentRrid, 
			string licenceAuthority, 
			sbyte? licenceNation, 
			string licenceNumber, 
			string licenceNumberProv, 
			DateTime? licencePass, 
			DateTime? licenceExpiry, 
			string licenceCategoryB, 
			string licenceCategoryC, 
			string licenceCategoryD, 
			int? licencePoints, 
			DateTime? licenceCheck, 
			string licenceSource, 
			string licenceNumberSecondary, 
			DateTime? passportExpiry, 
			DateTime? hazardousLicenceExpiry, 
			DateTime? medicalCheck, 
			DateTime? licencePhotoExpiry, 
			DateTime? driverCpcExpiry, 
			decimal? driverCpcPeriodicHours, 
			decimal? driverCpcPlannedHours, 
			bool? lastCardReadingExclude, 
			string lastCardReadingState, 
			string lastCardReadingComment, 
			int? inOfficeSite, 
			string driverDqcNumber, 
			DateTime? driverDqcExpiry, 
			string driverDqcDataSrc, 
			uint? assessmentSiteNo, 
			int? assessmentMemCode, 
			DateTime? assessmentDate, 
			DateTime? assessmentExpiry, 
			int? assessmentPass, 
			string assessmentCategory, 
			string assessmentGrade, 
			string assessmentDataSrc, 
			string assessmentName, 
			int? prohibited, 
			uint? prohibitedSiteNo, 
			int? prohibitedMemCode, 
			DateTime? prohibitedDate, 
			string prohibitedReason, 
			string prohibitedComment, 
			DateTime? dbsExpiry, 
			DateTime? bridgeBashingPolicyIssued, 
			DateTime? hiabExpiry, 
			DateTime? forkliftExpiry, 
			DateTime? eyesightExamPrevious, 
			DateTime? eyesightExamDue, 
			bool? eyesightPyramidCheckOverdue, 
			bool? smithsTrained, 
			string smithsTrainedDataSrc, 
			bool furloghedAtEmploymentFinish, 
			DateTime? pdpExpiry, 
			DateTime? mpqcExpiry, 
			byte? memberState, 
			string user)
		{
			// Private constructor used by PopRec. Its parameters follow the select column order,
			// with enum columns passed as raw strings.
			this.AuditId = auditId;
			this.AuditT = auditT;
			// Assigning through the string shadow runs the parse during construction. A column
			// text that EnumExtension.Parse cannot map therefore shows up while PopRec reads the
			// row.
			this._auditDml = auditDml;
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
			// The wtd_status text may be null (GetStringN at ordinal 17), and the nullable shadow
			// turns that into a null WtdStatus.
			this._wtdStatus = wtdStatus;
			this.MobVer = mobVer;
			this.Live = live;
			this.CreationDate = creationDate;
			this.NightHoursAgreement = nightHoursAgreement;
			// Non-nullable enum: the text from GetString at ordinal 22 is parsed with no null
			// branch.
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
			// The three category texts are parsed here, for example "b+e" for
			// ELicenceCategoryB.b_e, so each Description must stay unique within its enum.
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
			// Nullable: a null last_card_reading_state gives a null enum.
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
			// Nullable: a null assessment_data_src gives a null enum.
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
			// Non-nullable: parsed from GetString at ordinal 81.
			this._smithsTrainedDataSrc = smithsTrainedDataSrc;
			this.FurloghedAtEmploymentFinish = furloghedAtEmploymentFinish;
			this.PdpExpiry = pdpExpiry;
			this.MpqcExpiry = mpqcExpiry;
			this.MemberState = memberState;
			this.User = user;
		}

		/// <summary>
		/// Update values of a WtdWorkerAudit record.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// SqlAtt builds the UPDATE text from this object. The query string is returned after
			// it runs, so callers can log exactly what was executed.
			var query = SqlAtt.GetUpdateQuery(this);
			// The static cache is not touched. An entry stored under "PK_" plus AuditId keeps its
			// earlier values until it ages out or a later Set replaces it.
			sql.ExecNon(query);
			return query;
		}
	
		/// <summary>
		/// Insert values from a WtdWorkerAudit record.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Same as the two-argument overload with EInsertOption.none.
			return Insert(sql, SqlAtt.EInsertOption.none);
		}

		/// <summary>
		/// Insert values from a WtdWorkerAudit record.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The false argument leaves the primary key out of the INSERT, so the database assigns
			// audit_id.
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// Copies the generated key from the connection into the object. This must come
			// straight after ExecNon on the same ISql, before any other insert on it, so
			// LastInsertID still refers to this row.
			AuditId = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Select a  record using primary key of auditId.
		/// </summary>
		[DebuggerStepThrough]
		public static WtdWorkerAudit Select(ISql sql, int auditId, bool useCache = false)
		{
			// With useCache, the key is "PK_" plus the id, for example "PK_42" for auditId 42.
			if (useCache)
			{
				//	Build the cache key
				var cacheKey = string.Format("PK_{0}", auditId);
				var result = _cache.Get(cacheKey);
				// A hit returns the cached object itself. A null from Get covers both "no entry"
				// and "entry expired".
				if (result != null)
					return result;

				// On a miss, the method calls itself without useCache (the default is false), so
				// this call runs the query below.
				result = Select(sql, auditId);
				// The result is stored even when it is null. Get then returns that null Item, so a
				// missing row is looked up again on the next call rather than being remembered.
				_cache.Set(cacheKey, result);
				return result;
			}
		
			// The id is passed through sql.Esc before joining the text. The column order here must
			// match the ordinals in PopRec.
			var query = "SELECT `wtd_worker_audit`.`audit_id`, `wtd_worker_audit`.`audit_t`, `wtd_worker_audit`.`audit_dml`, `wtd_worker_audit`.`mem_code`, `wtd_worker_audit`.`worker_comp_code`, `wtd_worker_audit`.`mobile_worker`, `wtd_worker_audit`.`night_worker`, `wtd_worker_audit`.`under_eu_regs`, `wtd_worker_audit`.`hazardous_worker`, `wtd_worker_audit`.`passenger_vehicle`, `wtd_worker_audit`.`junior_doctor`, `wtd_worker_audit`.`junior_doctor_end`, `wtd_worker_audit`.`wtd_dept`, `wtd_worker_audit`.`rp`, `wtd_worker_audit`.`rp_fixed_month`, `wtd_worker_audit`.`rp_fixed_date`, `wtd_worker_audit`.`out_of_office`, `wtd_worker_audit`.`wtd_status`, `wtd_worker_audit`.`mob_ver`, `wtd_worker_audit`.`live`, `wtd_worker_audit`.`creation_date`, `wtd_worker_audit`.`night_hours_agreement`, `wtd_worker_audit`.`employee_type`, `wtd_worker_audit`.`tacho_card_last_read`, `wtd_worker_audit`.`tacho_card_last_read_lat`, `wtd_worker_audit`.`tacho_card_last_read_long`, `wtd_worker_audit`.`start_of_day`, `wtd_worker_audit`.`agency_default`, `wtd_worker_audit`.`chart_location`, `wtd_worker_audit`.`preferred_veh_rtid`, `wtd_worker_audit`.`card_current_rrid`, `wtd_worker_audit`.`licence_authority`, `wtd_worker_audit`.`licence_nation`, `wtd_worker_audit`.`licence_number`, `wtd_worker_audit`.`licence_number_prov`, `wtd_worker_audit`.`licence_pass`, `wtd_worker_audit`.`licence_expiry`, `wtd_worker_audit`.`licence_category_b`, `wtd_worker_audit`.`licence_category_c`, `wtd_worker_audit`.`licence_category_d`, `wtd_worker_audit`.`licence_points`, `wtd_worker_audit`.`licence_check`, `wtd_worker_audit`.`licence_source`, `wtd_worker_audit`.`licence_number_secondary`, `wtd_worker_audit`.`passport_expiry`, `wtd_worker_audit`.`hazardous_licence_expiry`, `wtd_worker_audit`.`medical_check`, `wtd_worker_audit`.`licence_photo_expiry`, `wtd_worker_audit`.`driver_cpc_expiry`, `wtd_worker_audit`.`driver_cpc_periodic_hours`, `wtd_worker_audit`.`driver_cpc_planned_hours`, `wtd_worker_audit`.`last_card_reading_exclude`, `wtd_worker_audit`.`last_card_reading_state`, `wtd_worker_audit`.`last_card_reading_comment`, `wtd_worker_audit`.`in_office_site`, `wtd_worker_audit`.`driver_dqc_number`, `wtd_worker_audit`.`driver_dqc_expiry`, `wtd_worker_audit`.`driver_dqc_data_src`, `wtd_worker_audit`.`assessment_site_no`, `wtd_worker_audit`.`assessment_mem_code`, `wtd_worker_audit`.`assessment_date`, `wtd_worker_audit`.`assessment_expiry`, `wtd_worker_audit`.`assessment_pass`, `wtd_worker_audit`.`assessment_category`, `wtd_worker_audit`.`assessment_grade`, `wtd_worker_audit`.`assessment_data_src`, `wtd_worker_audit`.`assessment_name`, `wtd_worker_audit`.`prohibited`, `wtd_worker_audit`.`prohibited_site_no`, `wtd_worker_audit`.`prohibited_mem_code`, `wtd_worker_audit`.`prohibited_date`, `wtd_worker_audit`.`prohibited_reason`, `wtd_worker_audit`.`prohibited_comment`, `wtd_worker_audit`.`dbs_expiry`, `wtd_worker_audit`.`bridge_bashing_policy_issued`, `wtd_worker_audit`.`hiab_expiry`, `wtd_worker_audit`.`forklift_expiry`, `wtd_worker_audit`.`eyesight_exam_previous`, `wtd_worker_audit`.`eyesight_exam_due`, `wtd_worker_audit`.`eyesight_pyramid_check_overdue`, `wtd_worker_audit`.`smiths_trained`, `wtd_worker_audit`.`smiths_trained_data_src`, `wtd_worker_audit`.`furloghed_at_employment_finish`, `wtd_worker_audit`.`pdp_expiry`, `wtd_worker_audit`.`mpqc_expiry`, `wtd_worker_audit`.`member_state`, `wtd_worker_audit`.`user` FROM `wtd_worker_audit` WHERE `wtd_worker_audit`.`audit_id` = " + sql.Esc(auditId);
			using (var r = sql.Exec(query))
			{
				// No matching row gives null rather than an exception.
				if (!r.Read())
					return null;
				// Only the first row is read. The reader is disposed by the using block as soon as
				// PopRec returns.
				return PopRec(r);
			}
		}

		/// <summary>
		/// Return a List of WtdWorkerAudit objects.
		/// </summary>
		/// <param name="sql">Address of the ISql interface to be used.</param>
		/// <param name="where">Text of the WHERE clause to be applied to the select query.</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static List<WtdWorkerAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			// SelectFieldList is the same column list as in Select. The where text is appended
			// verbatim, so the caller writes and escapes it, for example SqlFieldNames.MemCode + "
			// = " + sql.Esc(7).
			string query = SelectFieldList;
			// A null or empty where selects every row of the table.
			if (!string.IsNullOrEmpty(where))
				query = query + " WHERE " + where;
			// The shared reader loop fills the list and, if asked, the cache.
			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// Return a List of WtdWorkerAudit objects.
		/// </summary>
		/// <param name="sql">Address of the ISql interface to be used.</param>
		/// <param name="where">Text of the WHERE clause to be applied to the select query.</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static List<WtdWorkerAudit> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// The join text comes straight after " JOIN " and must name the other table and its ON
			// condition. Every selected column is qualified with wtd_worker_audit, so the joined
			// table cannot shift the ordinals PopRec relies on.
			string query = "SELECT `wtd_worker_audit`.`audit_id`, `wtd_worker_audit`.`audit_t`, `wtd_worker_audit`.`audit_dml`, `wtd_worker_audit`.`mem_code`, `wtd_worker_audit`.`worker_comp_code`, `wtd_worker_audit`.`mobile_worker`, `wtd_worker_audit`.`night_worker`, `wtd_worker_audit`.`under_eu_regs`, `wtd_worker_audit`.`hazardous_worker`, `wtd_worker_audit`.`passenger_vehicle`, `wtd_worker_audit`.`junior_doctor`, `wtd_worker_audit`.`junior_doctor_end`, `wtd_worker_audit`.`wtd_dept`, `wtd_worker_audit`.`rp`, `wtd_worker_audit`.`rp_fixed_month`, `wtd_worker_audit`.`rp_fixed_date`, `wtd_worker_audit`.`out_of_office`, `wtd_worker_audit`.`wtd_status`, `wtd_worker_audit`.`mob_ver`, `wtd_worker_audit`.`live`, `wtd_worker_audit`.`creation_date`, `wtd_worker_audit`.`night_hours_agreement`, `wtd_worker_audit`.`employee_type`, `wtd_worker_audit`.`tacho_card_last_read`, `wtd_worker_audit`.`tacho_card_last_read_lat`, `wtd_worker_audit`.`tacho_card_last_read_long`, `wtd_worker_audit`.`start_of_day`, `wtd_worker_audit`.`agency_default`, `wtd_worker_audit`.`chart_location`, `wtd_worker_audit`.`preferred_veh_rtid`, `wtd_worker_audit`.`card_current_rrid`, `wtd_worker_audit`.`licence_authority`, `wtd_worker_audit`.`licence_nation`, `wtd_worker_audit`.`licence_number`, `wtd_worker_audit`.`licence_number_prov`, `wtd_worker_audit`.`licence_pass`, `wtd_worker_audit`.`licence_expiry`, `wtd_worker_audit`.`licence_category_b`, `wtd_worker_audit`.`licence_category_c`, `wtd_worker_audit`.`licence_category_d`, `wtd_worker_audit`.`licence_points`, `wtd_worker_audit`.`licence_check`, `wtd_worker_audit`.`licence_source`, `wtd_worker_audit`.`licence_number_secondary`, `wtd_worker_audit`.`passport_expiry`, `wtd_worker_audit`.`hazardous_licence_expiry`, `wtd_worker_audit`.`medical_check`, `wtd_worker_audit`.`licence_photo_expiry`, `wtd_worker_audit`.`driver_cpc_expiry`, `wtd_worker_audit`.`driver_cpc_periodic_hours`, `wtd_worker_audit`.`driver_cpc_planned_hours`, `wtd_worker_audit`.`last_card_reading_exclude`, `wtd_worker_audit`.`last_card_reading_state`, `wtd_worker_audit`.`last_card_reading_comment`, `wtd_worker_audit`.`in_office_site`, `wtd_worker_audit`.`driver_dqc_number`, `wtd_worker_audit`.`driver_dqc_expiry`, `wtd_worker_audit`.`driver_dqc_data_src`, `wtd_worker_audit`.`assessment_site_no`, `wtd_worker_audit`.`assessment_mem_code`, `wtd_worker_audit`.`assessment_date`, `wtd_worker_audit`.`assessment_expiry`, `wtd_worker_audit`.`assessment_pass`, `wtd_worker_audit`.`assessment_category`, `wtd_worker_audit`.`assessment_grade`, `wtd_worker_audit`.`assessment_data_src`, `wtd_worker_audit`.`assessment_name`, `wtd_worker_audit`.`prohibited`, `wtd_worker_audit`.`prohibited_site_no`, `wtd_worker_audit`.`prohibited_mem_code`, `wtd_worker_audit`.`prohibited_date`, `wtd_worker_audit`.`prohibited_reason`, `wtd_worker_audit`.`prohibited_comment`, `wtd_worker_audit`.`dbs_expiry`, `wtd_worker_audit`.`bridge_bashing_policy_issued`, `wtd_worker_audit`.`hiab_expiry`, `wtd_worker_audit`.`forklift_expiry`, `wtd_worker_audit`.`eyesight_exam_previous`, `wtd_worker_audit`.`eyesight_exam_due`, `wtd_worker_audit`.`eyesight_pyramid_check_overdue`, `wtd_worker_audit`.`smiths_trained`, `wtd_worker_audit`.`smiths_trained_data_src`, `wtd_worker_audit`.`furloghed_at_employment_finish`, `wtd_worker_audit`.`pdp_expiry`, `wtd_worker_audit`.`mpqc_expiry`, `wtd_worker_audit`.`member_state`, `wtd_worker_audit`.`user` FROM `wtd_worker_audit` JOIN " + join;
			// The where text is appended the same way as in SelectList, after the join.
			if (!string.IsNullOrEmpty(where))
				query = query + " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// Return a List of WtdWorkerAudit objects.
		/// </summary>
		/// <param name="sql">Address of the ISql interface to be used.</param>
		/// <param name="query">Text of the select query to be run.</param>
		/// <returns></returns>
		private static List<WtdWorkerAudit> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			// Rows come back in the order the query returns them. An empty result gives an empty
			// list, never null.
			var l = new List<WtdWorkerAudit>();
			using (var r = sql.Exec(query))
			{
				// Each row goes through PopRec, so all of the constructor's enum parsing happens
				// inside this loop.
				while (r.Read())
					l.Add(PopRec(r));
			}

			// Caching happens only after the reader is closed, with one entry per record.
			if (addResultToCache)
			{
				foreach (var rec in l)
				{
					//	Build the cacheKey
					var cacheKey_PK = string.Format("PK_{0}", rec.AuditId);
					// Rows with the same AuditId, which a join can produce, all stay in the list.
					// The cache keeps whichever of them came last, since Set replaces earlier
					// entries.
					_cache.Set(cacheKey_PK, rec);
				}
			}

			return l;
		}

		/// <summary>
		/// Read the values of this record from a IRtMySqlDataReader.
		/// </summary>
		private static WtdWorkerAudit PopRec(IRtMySqlDataReader r)
		{
			// Ordinals 0 to 86 follow the select list. Each reader call must match the constructor
			// parameter in the same position: ordinal 2 is audit_dml as a string, and ordinal 13
			// is rp read with GetInt16. The N-suffixed readers are used where the parameter is
			// nullable or the column may be empty.
			return new WtdWorkerAudit(r.GetInt32(0), r.GetDateTime(1), r.GetString(2), r.GetInt32(3), r.GetStringN(4), r.GetBoolean(5), r.GetBoolean(6), r.GetBoolean(7), r.GetBoolean(8), r.GetBoolean(9), r.GetBoolean(10), r.GetDateTimeN(11), r.GetInt64N(12), r.GetInt16(13), r.GetDateTimeN(14), r.GetDateTimeN(15), r.GetBoolean(16), r.GetStringN(17), r.GetStringN(18), r.GetBoolean(19), r.GetDateTimeN(20), r.GetInt32N(21), r.GetString(22), r.GetDateTimeN(23), r.GetDoubleN(24), r.GetDoubleN(25), r.GetInt32(26), r.GetInt32N(27), r.GetString(28), r.GetInt32N(29), r.GetInt32N(30), r.GetString(31), r.GetSByteN(32), r.GetString(33), r.GetString(34), r.GetDateTimeN(35), r.GetDateTimeN(36), r.GetString(37), r.GetString(38), r.GetString(39), r.GetInt32N(40), r.GetDateTimeN(41), r.GetString(42), r.GetString(43), r.GetDateTimeN(44), r.GetDateTimeN(45), r.GetDateTimeN(46), r.GetDateTimeN(47), r.GetDateTimeN(48), r.GetDecimalN(49), r.GetDecimalN(50), r.GetBooleanN(51), r.GetStringN(52), r.GetStringN(53), r.GetInt32N(54), r.GetStringN(55), r.GetDateTimeN(56), r.GetString(57), r.GetUInt32N(58), r.GetInt32N(59), r.GetDateTimeN(60), r.GetDateTimeN(61), r.GetInt32N(62), r.GetString(63), r.GetStringN(64), r.GetStringN(65), r.GetStringN(66), r.GetInt32N(67), r.GetUInt32N(68), r.GetInt32N(69), r.GetDateTimeN(70), r.GetString(71), r.GetStringN(72), r.GetDateTimeN(73), r.GetDateTimeN(74), r.GetDateTimeN(75), r.GetDateTimeN(76), r.GetDateTimeN(77), r.GetDateTimeN(78), r.GetBooleanN(79), r.GetBooleanN(80), r.GetString(81), r.GetBoolean(82), r.GetDateTimeN(83), r.GetDateTimeN(84), r.GetByteN(85), r.GetString(86));
		}

		/// <summary>
		/// Takes a lists of WtdWorkerAudit objects and bulk inserts them into the database.
		/// </summary>
		/// <param name="sql">Connection onto the database in which to insert rows.</param>
		/// <param name="items">List of items to be inserted.</param>
		/// <param name="includePrimaryKey">Should the primary key fields be inserted into the database as well?</param>
		/// <param name="insertOption">Change the way the insert query is written.</param>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<WtdWorkerAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.none)
		{
			// A null or empty sequence returns without any database call. Count() runs through the
			// sequence once before the loop runs through it again.
			if (items == null || items.Count() == 0)
				return;
			// One builder holds one multi-row INSERT at a time and is reused for each batch.
			var query = new StringBuilder();

			//	Loop through each of the items
			foreach (var item in items)
			{
				// An empty builder means a new batch, so the header is written from the current
				// item. Every later row in the batch is joined with a comma, giving INSERT header
				// (row1), (row2) and so on.
				if (query.Length == 0)
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					query.Append(", ");
				// includePrimaryKey must match the header's choice so each row has as many values
				// as the header has columns.
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// 1024 * 1023 = 1,047,552 characters. The check runs after a row is appended, so a
				// batch can run past this limit by up to one row before it is sent.
				if (query.Length > 1024 * 1023)
				{
					sql.ExecNon(query);
					// Clearing the builder makes the next item start a fresh header. Unlike
					// Insert, no LastInsertID is read, so AuditId on bulk-inserted items stays
					// unchanged.
					query.Length = 0;
				}
			}

			// Sends the last partial batch. If the final row exactly triggered a flush, the
			// builder is empty and nothing more is sent.
			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}
		}

		/// <summary>
		/// Get a read-only list of all the fields contained within this SQL table.
		/// </summary>
		public static class SqlFieldNames
		{
			/// <summary>
			/// Table-qualified, backtick-quoted column names for building where and join clauses,
			/// in the same form as the select list. Example: SqlFieldNames.AuditId + " &gt; 100" as
			/// the where text of SelectList.
			/// </summary>
			public static string AuditId { get { return "`wtd_worker_audit`.`audit_id`"; } }
			public static string AuditT { get { return "`wtd_worker_audit`.`audit_t`"; } }
			public static string AuditDml { get { return "`wtd_worker_audit`.`audit_dml`"; } }
			public static string MemCode { get { return "`wtd_worker_audit`.`mem_code`"; } }
			public static string WorkerCompCode { get { return "`wtd_worker_audit`.`worker_comp_code`"; } }
			public static string MobileWorker { get { return "`wtd_worker_audit`.`mobile_worker`"; } }
			public static string NightWorker { get { return "`wtd_worker_audit`.`night_worker`"; } }
			public static string UnderEuRegs { get { return "`wtd_worker_audit`.`under_eu_regs`"; } }
			public static string HazardousWorker { get { return "`wtd_worker_audit`.`hazardous_worker`"; } }
			public static string PassengerVehicle { get { return "`wtd_worker_audit`.`passenger_vehicle`"; } }
			public static string JuniorDoctor { get { return "`wtd_worker_audit`.`junior_doctor`"; } }
			public static string JuniorDoctorEnd { get { return "`wtd_worker_audit`.`junior_doctor_end`"; } }
			public static string WtdDept { get { return "`wtd_worker_audit`.`wtd_dept`"; } }
			public static string Rp { get { return "`wtd_worker_audit`.`rp`"; } }
			public static string RpFixedMonth { get { return "`wtd_worker_audit`.`rp_fixed_month`"; } }
			public static string RpFixedDate { get { return "`wtd_worker_audit`.`rp_fixed_date`"; } }
			public static string OutOfOffice { get { return "`wtd_worker_audit`.`out_of_office`"; } }
			public static string WtdStatus { get { return "`wtd_worker_audit`.`wtd_status`"; } }
			public static string MobVer { get { return "`wtd_worker_audit`.`mob_ver`"; } }
			public static string Live { get { return "`wtd_worker_audit`.`live`"; } }
			public static string CreationDate { get { return "`wtd_worker_audit`.`creation_date`"; } }
			public static string NightHoursAgreement { get { return "`wtd_worker_audit`.`night_hours_agreement`"; } }
			public static string EmployeeType { get { return "`wtd_worker_audit`.`employee_type`"; } }
			public static string TachoCardLastRead { get { return "`wtd_worker_audit`.`tacho_card_last_read`"; } }
			public static string TachoCardLastReadLat { get { return "`wtd_worker_audit`.`tacho_card_last_read_lat`"; } }
			public static string TachoCardLastReadLong { get { return "`wtd_worker_audit`.`tacho_card_last_read_long`"; } }
			public static string StartOfDay { get { return "`wtd_worker_audit`.`start_of_day`"; } }
			public static string AgencyDefault { get { return "`wtd_worker_audit`.`agency_default`"; } }
			public static string ChartLocation { get { return "`wtd_worker_audit`.`chart_location`"; } }
			public static string PreferredVehRtid { get { return "`wtd_worker_audit`.`preferred_veh_rtid`"; } }
			public static string CardCurrentRrid { get { return "`wtd_worker_audit`.`card_current_rrid`"; } }
			public static string LicenceAuthority { get { return "`wtd_worker_audit`.`licence_authority`"; } }
			public static string LicenceNation { get { return "`wtd_worker_audit`.`licence_nation`"; } }
			public static string LicenceNumber { get { return "`wtd_worker_audit`.`licence_number`"; } }
			public static string LicenceNumberProv { get { return "`wtd_worker_audit`.`licence_number_prov`"; } }
			public static string LicencePass { get { return "`wtd_worker_audit`.`licence_pass`"; } }
			public static string LicenceExpiry { get { return "`wtd_worker_audit`.`licence_expiry`"; } }
			public static string LicenceCategoryB { get { return "`wtd_worker_audit`.`licence_category_b`"; } }
			public static string LicenceCategoryC { get { return "`wtd_worker_audit`.`licence_category_c`"; } }
			public static string LicenceCategoryD { get { return "`wtd_worker_audit`.`licence_category_d`"; } }
			public static string LicencePoints { get { return "`wtd_worker_audit`.`licence_points`"; } }
			public static string LicenceCheck { get { return "`wtd_worker_audit`.`licence_check`"; } }
			public static string LicenceSource { get { return "`wtd_worker_audit`.`licence_source`"; } }
			public static string LicenceNumberSecondary { get { return "`wtd_worker_audit`.`licence_number_secondary`"; } }
			public static string PassportExpiry { get { return "`wtd_worker_audit`.`passport_expiry`"; } }
			public static string HazardousLicenceExpiry { get { return "`wtd_worker_audit`.`hazardous_licence_expiry`"; } }
			public static string MedicalCheck { get { return "`wtd_worker_audit`.`medical_check`"; } }
			public static string LicencePhotoExpiry { get { return "`wtd_worker_audit`.`licence_photo_expiry`"; } }
			public static string DriverCpcExpiry { get { return "`wtd_worker_audit`.`driver_cpc_expiry`"; } }
			public static string DriverCpcPeriodicHours { get { return "`wtd_worker_audit`.`driver_cpc_periodic_hours`"; } }
			public static string DriverCpcPlannedHours { get { return "`wtd_worker_audit`.`driver_cpc_planned_hours`"; } }
			public static string LastCardReadingExclude { get { return "`wtd_worker_audit`.`last_card_reading_exclude`"; } }
			public static string LastCardReadingState { get { return "`wtd_worker_audit`.`last_card_reading_state`"; } }
			public static string LastCardReadingComment { get { return "`wtd_worker_audit`.`last_card_reading_comment`"; } }
			public static string InOfficeSite { get { return "`wtd_worker_audit`.`in_office_site`"; } }
			public static string DriverDqcNumber { get { return "`wtd_worker_audit`.`driver_dqc_number`"; } }
			public static string DriverDqcExpiry { get { return "`wtd_worker_audit`.`driver_dqc_expiry`"; } }
			public static string DriverDqcDataSrc { get { return "`wtd_worker_audit`.`driver_dqc_data_src`"; } }
			public static string AssessmentSiteNo { get { return "`wtd_worker_audit`.`assessment_site_no`"; } }
			public static string AssessmentMemCode { get { return "`wtd_worker_audit`.`assessment_mem_code`"; } }
			public static string AssessmentDate { get { return "`wtd_worker_audit`.`assessment_date`"; } }
			public static string AssessmentExpiry { get { return "`wtd_worker_audit`.`assessment_expiry`"; } }
			public static string AssessmentPass { get { return "`wtd_worker_audit`.`assessment_pass`"; } }
			public static string AssessmentCategory { get { return "`wtd_worker_audit`.`assessment_category`"; } }
			public static string AssessmentGrade { get { return "`wtd_worker_audit`.`assessment_grade`"; } }
			public static string AssessmentDataSrc { get { return "`wtd_worker_audit`.`assessment_data_src`"; } }
			public static string AssessmentName { get { return "`wtd_worker_audit`.`assessment_name`"; } }
			public static string Prohibited { get { return "`wtd_worker_audit`.`prohibited`"; } }
			public static string ProhibitedSiteNo { get { return "`wtd_worker_audit`.`prohibited_site_no`"; } }
			public static string ProhibitedMemCode { get { return "`wtd_worker_audit`.`prohibited_mem_code`"; } }
			public static string ProhibitedDate { get { return "`wtd_worker_audit`.`prohibited_date`"; } }
			public static string ProhibitedReason { get { return "`wtd_worker_audit`.`prohibited_reason`"; } }
			public static string ProhibitedComment { get { return "`wtd_worker_audit`.`prohibited_comment`"; } }
			public static string DbsExpiry { get { return "`wtd_worker_audit`.`dbs_expiry`"; } }
			public static string BridgeBashingPolicyIssued { get { return "`wtd_worker_audit`.`bridge_bashing_policy_issued`"; } }
			public static string HiabExpiry { get { return "`wtd_worker_audit`.`hiab_expiry`"; } }
			public static string ForkliftExpiry { get { return "`wtd_worker_audit`.`forklift_expiry`"; } }
			public static string EyesightExamPrevious { get { return "`wtd_worker_audit`.`eyesight_exam_previous`"; } }
			public static string EyesightExamDue { get { return "`wtd_worker_audit`.`eyesight_exam_due`"; } }
			public static string EyesightPyramidCheckOverdue { get { return "`wtd_worker_audit`.`eyesight_pyramid_check_overdue`"; } }
			public static string SmithsTrained { get { return "`wtd_worker_audit`.`smiths_trained`"; } }
			public static string SmithsTrainedDataSrc { get { return "`wtd_worker_audit`.`smiths_trained_data_src`"; } }
			public static string FurloghedAtEmploymentFinish { get { return "`wtd_worker_audit`.`furloghed_at_employment_finish`"; } }
			public static string PdpExpiry { get { return "`wtd_worker_audit`.`pdp_expiry`"; } }
			public static string MpqcExpiry { get { return "`wtd_worker_audit`.`mpqc_expiry`"; } }
			public static string MemberState { get { return "`wtd_worker_audit`.`member_state`"; } }
			public static string User { get { return "`wtd_worker_audit`.`user`"; } }
		}

		/// <summary>
		/// Cache class used for SQL objects of the WtdWorkerAudit class.
		/// </summary>
		private class Cache : IAutoCache
		{
			public Cache()
			{
				// AutoCache decides the maximum age when it registers this cache. Registration
				// happens once, when the static _cache field is initialised.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			/// <summary>
			/// Enumerate through the items...
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				get
				{
					// Copies the values under the lock, so callers can enumerate the snapshot
					// while Set and Get go on changing the dictionary.
					lock (_items)
					{
						// The snapshot can contain null entries, because Get nulls expired records
						// instead of removing their keys.
						var list = new List<ICacheRec>(_items.Count);
						foreach (var o in _items.Values)
							list.Add(o);
						return list;
					}
				}
			}

			/// <summary>
			/// Gets/Sets the maximum cache age.
			/// </summary>
			public TimeSpan MaxCacheAge { get; set; }

			/// <summary>
			/// Gets the name of the table.
			/// </summary>
			public string CacheTableName
			{
				// The bare table name without backticks, unlike SqlTableName.
				get { return "wtd_worker_audit"; }
			}

			/// <summary>
			/// Clear down all records stored in the cache.
			/// </summary>
			public void Flush()
			{
				// Takes the same lock as Get and Set, so no lookup sees a half-cleared dictionary.
				lock (_items)
				{
					_items.Clear();
				}
			}

			/// <summary>
			/// Count the number of items cached.
			/// </summary>
			public int Count()
			{
				// Counts keys, including those whose record was set to null on expiry.
				return _items.Count();
			}

			/// <summary>
			/// Gets an object already contained within the cache, or is null if requested item not in cache.
			/// </summary>
			public WtdWorkerAudit Get(string cacheKey)
			{
				// Three outcomes: no key or a null entry gives null; a fresh entry gives its item;
				// a stale one is nulled and gives null. Example: with MaxCacheAge at five minutes,
				// an entry set six minutes ago returns null and stays null until the next Set.
				lock (_items)
				{
					//	Is the field in the cache?
					if (!_items.ContainsKey(cacheKey))
						return null;

					// Reaching this point means the key exists, so the indexer cannot throw here.
					var rec = _items[cacheKey];
					if (rec == null)
						return null;

					//	Is record still fresh?
					if (rec.Age < MaxCacheAge)
						return rec.Item;

					//	Age is too old
					_items[cacheKey] = null;
					// The key stays in the dictionary with a null value. The next Set for that key
					// replaces it with a new timestamp.
					return null;
				} 
			}

			/// <summary>
			/// Either update or insert the record into the cache.
			/// </summary>
			public void Set(string cacheKey, WtdWorkerAudit rec)
			{
				// The record and its timestamp are built before taking the lock. Replacing an
				// entry therefore resets its age from this moment.
				var cacheItem = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					// Add and indexer assignment both leave exactly one entry per key. A record
					// already in the cache is replaced, not merged.
					if (!_items.ContainsKey(cacheKey))
						_items.Add(cacheKey, cacheItem);
					else
						_items[cacheKey] = cacheItem;
				}
			}

			/// <summary>
			/// Gets the contents of the cache as a string.
			/// </summary>
			public override string ToString()
			{
				// Reads the entry count without taking the lock, so it reports null-valued expired
				// keys as items too.
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}

			/// <summary>
			/// The single store for this table's cache and also the lock object for every method
			/// above. Keys have the form "PK_" followed by the AuditId.
			/// </summary>
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
		}

		/// <summary>
		/// Contains a cached instance of a WtdWorkerAudit record, with an audit created time.
		/// </summary>
		private class CacheRec : ICacheRec
		{
			/// <summary>
			/// Gets the cache key.
			/// </summary>
			public string CacheKey { get; private set; }

			/// <summary>
			/// Gets the cached copy of the WtdWorkerAudit object.
			/// </summary>
			public WtdWorkerAudit Item { get; private set; }

			/// <summary>
			/// Gets the cached item as an object.
			/// </summary>
			public object ItemAsObject { get { return Item; } }

			/// <summary>
			/// Gets the UTC creation time.
			/// </summary>
			public DateTime Created { get; private set; }

			/// <summary>
			/// Gets the amount of time for which this record has been cached.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			/// <summary>
			/// Constructor.
			/// </summary>
			public CacheRec(string cacheKey, WtdWorkerAudit rec)
			{
				// The key is kept with the record so the snapshot from Items still shows which id
				// each entry belongs to.
				CacheKey = cacheKey;
				Item = rec;
				// Taken in UTC, and Age compares it against DateTime.UtcNow. Local clock changes
				// such as daylight saving therefore do not alter an entry's age.
				Created = DateTime.UtcNow;
			}

			/// <summary>
			/// Returns string that represents the current object.
			/// </summary>
			public override string ToString()
			{
				// Created is formatted with the same MyDt helper the record's ToString uses for
				// timestamps.
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}

		/// <summary> Static cache object </summary>
		private static readonly Cache _cache = new Cache();
	
		/// <summary> SQL select fields for wtd_worker_audit table </summary>
		private const string SelectFieldList = "SELECT `wtd_worker_audit`.`audit_id`, `wtd_worker_audit`.`audit_t`, `wtd_worker_audit`.`audit_dml`, `wtd_worker_audit`.`mem_code`, `wtd_worker_audit`.`worker_comp_code`, `wtd_worker_audit`.`mobile_worker`, `wtd_worker_audit`.`night_worker`, `wtd_worker_audit`.`under_eu_regs`, `wtd_worker_audit`.`hazardous_worker`, `wtd_worker_audit`.`passenger_vehicle`, `wtd_worker_audit`.`junior_doctor`, `wtd_worker_audit`.`junior_doctor_end`, `wtd_worker_audit`.`wtd_dept`, `wtd_worker_audit`.`rp`, `wtd_worker_audit`.`rp_fixed_month`, `wtd_worker_audit`.`rp_fixed_date`, `wtd_worker_audit`.`out_of_office`, `wtd_worker_audit`.`wtd_status`, `wtd_worker_audit`.`mob_ver`, `wtd_worker_audit`.`live`, `wtd_worker_audit`.`creation_date`, `wtd_worker_audit`.`night_hours_agreement`, `wtd_worker_audit`.`employee_type`, `wtd_worker_audit`.`tacho_card_last_read`, `wtd_worker_audit`.`tacho_card_last_read_lat`, `wtd_worker_audit`.`tacho_card_last_read_long`, `wtd_worker_audit`.`start_of_day`, `wtd_worker_audit`.`agency_default`, `wtd_worker_audit`.`chart_location`, `wtd_worker_audit`.`preferred_veh_rtid`, `wtd_worker_audit`.`card_current_rrid`, `wtd_worker_audit`.`licence_authority`, `wtd_worker_audit`.`licence_nation`, `wtd_worker_audit`.`licence_number`, `wtd_worker_audit`.`licence_number_prov`, `wtd_worker_audit`.`licence_pass`, `wtd_worker_audit`.`licence_expiry`, `wtd_worker_audit`.`licence_category_b`, `wtd_worker_audit`.`licence_category_c`, `wtd_worker_audit`.`licence_category_d`, `wtd_worker_audit`.`licence_points`, `wtd_worker_audit`.`licence_check`, `wtd_worker_audit`.`licence_source`, `wtd_worker_audit`.`licence_number_secondary`, `wtd_worker_audit`.`passport_expiry`, `wtd_worker_audit`.`hazardous_licence_expiry`, `wtd_worker_audit`.`medical_check`, `wtd_worker_audit`.`licence_photo_expiry`, `wtd_worker_audit`.`driver_cpc_expiry`, `wtd_worker_audit`.`driver_cpc_periodic_hours`, `wtd_worker_audit`.`driver_cpc_planned_hours`, `wtd_worker_audit`.`last_card_reading_exclude`, `wtd_worker_audit`.`last_card_reading_state`, `wtd_worker_audit`.`last_card_reading_comment`, `wtd_worker_audit`.`in_office_site`, `wtd_worker_audit`.`driver_dqc_number`, `wtd_worker_audit`.`driver_dqc_expiry`, `wtd_worker_audit`.`driver_dqc_data_src`, `wtd_worker_audit`.`assessment_site_no`, `wtd_worker_audit`.`assessment_mem_code`, `wtd_worker_audit`.`assessment_date`, `wtd_worker_audit`.`assessment_expiry`, `wtd_worker_audit`.`assessment_pass`, `wtd_worker_audit`.`assessment_category`, `wtd_worker_audit`.`assessment_grade`, `wtd_worker_audit`.`assessment_data_src`, `wtd_worker_audit`.`assessment_name`, `wtd_worker_audit`.`prohibited`, `wtd_worker_audit`.`prohibited_site_no`, `wtd_worker_audit`.`prohibited_mem_code`, `wtd_worker_audit`.`prohibited_date`, `wtd_worker_audit`.`prohibited_reason`, `wtd_worker_audit`.`prohibited_comment`, `wtd_worker_audit`.`dbs_expiry`, `wtd_worker_audit`.`bridge_bashing_policy_issued`, `wtd_worker_audit`.`hiab_expiry`, `wtd_worker_audit`.`forklift_expiry`, `wtd_worker_audit`.`eyesight_exam_previous`, `wtd_worker_audit`.`eyesight_exam_due`, `wtd_worker_audit`.`eyesight_pyramid_check_overdue`, `wtd_worker_audit`.`smiths_trained`, `wtd_worker_audit`.`smiths_trained_data_src`, `wtd_worker_audit`.`furloghed_at_employment_finish`, `wtd_worker_audit`.`pdp_expiry`, `wtd_worker_audit`.`mpqc_expiry`, `wtd_worker_audit`.`member_state`, `wtd_worker_audit`.`user` FROM `wtd_worker_audit`";
		/// <summary>
		/// The backtick-quoted table name, in the same form used in the select text for building
		/// queries elsewhere.
		/// </summary>
		public static string SqlTableName { get { return "`wtd_worker_audit`"; } }
	}
}
