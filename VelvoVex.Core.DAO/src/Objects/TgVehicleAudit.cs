/*
 * Loads rows of the MySQL table tg_vehicle_audit into immutable TgVehicleAudit objects and refuses
 * to write them back. SelectList builds one SELECT with a fixed column list and reads each row
 * column by column, in the same order. It passes the values to the private constructor, and Select
 * narrows that path to a single audit_id. Several text columns exist twice: as a string property
 * carrying the SqlName attribute, and as a typed enum property that the string setter fills by
 * parsing. The SELECT column list, the reader sequence and the constructor parameter list must
 * stay in step, because values are matched only by position.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Table-level mapping for tg_vehicle_audit. The class implements IDbCrud, but its Insert and
    /// Update only throw, so this type can read the table and never write to it. The boolean flags
    /// are interpreted by SqlName itself, so a new property should copy the flag pattern of a
    /// similar existing one.
    /// </summary>
    [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tg_vehicle_audit", false, true, false, false, false)]
    public class TgVehicleAudit : IDbCrud
    {
        /// <summary>
        /// Key column. It is the only property whose SqlName flags start and end with true, it is
        /// the column Select filters on, and it is the sole value ToString_PrimaryKey prints. It is
        /// read first in every row, with GetInt32, so it is never null.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("audit_id", true, true, false, false, true)]
        public int AuditId { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("t", false, true, false, true, false)]
        public System.DateTime T { get; private set; }

        /// <summary>
        /// String face of Dml, and the member the dml column mapping points at. The getter turns
        /// the current enum member into its Description text. The setter passes the text to
        /// EnumExtension.Parse and casts the result to EDml. Each EDml Description equals its
        /// member name, so a stored "update" becomes EDml.update and reads back as "update". No
        /// separate string is kept: the getter always rebuilds the text from Dml.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("dml", false, true, false, false, false)]
        public string _dml
        {
            get { return Dml.GetEnumDescription(); }
            set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
        }

        /// <summary>
        /// Typed view of the dml column, with no SqlName of its own. It is set only through _dml,
        /// so code that branches on the operation should use this property, and code that needs the
        /// column text should use _dml.
        /// </summary>
        public EDml Dml { get; private set; }

        /// <summary>
        /// Read with GetInt32 and stored as a plain int, so this column is never null on a loaded
        /// object, unlike TagMasterVehRtid, which is read with GetInt32N.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("veh_rtid", false, true, false, false, false)]
        public int VehRtid { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; private set; }

        /// <summary>
        /// Same string-to-enum bridge as _dml, here for entity_type and EEntityType. Unlike
        /// _lastVuLogEvent, neither accessor checks for null: the getter calls GetEnumDescription
        /// on a non-nullable enum, and the setter hands whatever text it receives straight to
        /// EnumExtension.Parse.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("entity_type", false, true, false, false, false)]
        public string _entityType
        {
            get { return EntityType.GetEnumDescription(); }
            set { EntityType = (EEntityType)EnumExtension.Parse(typeof(EEntityType), value); }
        }

        public EEntityType EntityType { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        /// <summary>
        /// Read with GetByte into a plain byte, so the property holds 0 to 255 and cannot be null.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("reg_nation", false, true, false, false, false)]
        public byte RegNation { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("reg_no", false, true, false, false, false)]
        public string RegNo { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("descript", false, true, false, false, false)]
        public string Descript { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("fleet_no", false, true, false, false, false)]
        public string FleetNo { get; private set; }

        /// <summary>
        /// Read with GetInt32N, which yields int?, so this property can be null. Like the other
        /// nullable properties, it prints as an empty value between the quotes in ToString when it
        /// has no value.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("fleet_type", false, true, false, false, false)]
        public int? FleetType { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("core_fleet", false, true, false, false, false)]
        public bool CoreFleet { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("planning_board_id", false, true, false, false, false)]
        public int? PlanningBoardId { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("make", false, true, false, false, false)]
        public string Make { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("model", false, true, false, false, false)]
        public string Model { get; private set; }

        /// <summary>
        /// Unsigned: read with GetUInt32, so the property range is 0 to 4294967295. If this were
        /// changed to int, the reader call and the constructor parameter would have to change with
        /// it.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("site_no", false, true, false, false, false)]
        public uint SiteNo { get; private set; }

        /// <summary>
        /// Bridge for owner_type in the same form as _dml. For example, the text "hire" parses to
        /// EOwnerType.hire, and the getter then returns that member's Description, "hire". There is
        /// no null handling, so the setter passes any string to EnumExtension.Parse unchanged.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("owner_type", false, true, false, false, false)]
        public string _ownerType
        {
            get { return OwnerType.GetEnumDescription(); }
            set { OwnerType = (EOwnerType)EnumExtension.Parse(typeof(EOwnerType), value); }
        }

        public EOwnerType OwnerType { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("veh_type", false, true, false, false, false)]
        public string VehType { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("colour", false, true, false, false, false)]
        public string Colour { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("phone_no", false, true, false, false, false)]
        public string PhoneNo { get; private set; }

        /// <summary>
        /// Bridge for odometer_type to EOdometerType. The stored text goes to EnumExtension.Parse
        /// and the result is cast to the enum. The getter returns the Description of the current
        /// member, which for both members is the member name itself.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("odometer_type", false, true, false, false, false)]
        public string _odometerType
        {
            get { return OdometerType.GetEnumDescription(); }
            set { OdometerType = (EOdometerType)EnumExtension.Parse(typeof(EOdometerType), value); }
        }

        public EOdometerType OdometerType { get; private set; }

        /// <summary>
        /// One of many optional dates read with GetDateTimeN into DateTime?. In ToString each of
        /// them is formatted through MyDt(), not through the default DateTime text.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("date_started", false, true, false, false, false)]
        public System.DateTime? DateStarted { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("date_left", false, true, false, false, false)]
        public System.DateTime? DateLeft { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tax_date", false, true, false, false, false)]
        public System.DateTime? TaxDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("mot_date", false, true, false, false, false)]
        public System.DateTime? MotDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("inspection_date", false, true, false, false, false)]
        public System.DateTime? InspectionDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("service_date", false, true, false, false, false)]
        public System.DateTime? ServiceDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("service_freq_days", false, true, false, false, false)]
        public int? ServiceFreqDays { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("antifreeze_date", false, true, false, false, false)]
        public System.DateTime? AntifreezeDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_recal_date", false, true, false, false, false)]
        public System.DateTime? TachoRecalDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_2_year_check", false, true, false, false, false)]
        public System.DateTime? Tacho2YearCheck { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("last_tyre_check_date", false, true, false, false, false)]
        public System.DateTime? LastTyreCheckDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("loler_check", false, true, false, false, false)]
        public System.DateTime? LolerCheck { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("engine_no", false, true, false, false, false)]
        public string EngineNo { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("chassis_no", false, true, false, false, false)]
        public string ChassisNo { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("ignition_key", false, true, false, false, false)]
        public string IgnitionKey { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_unit_last_read", false, true, false, false, false)]
        public System.DateTime? TachoUnitLastRead { get; private set; }

        /// <summary>
        /// Latitude and longitude are separate double? columns read with GetDoubleN. Nothing in
        /// this class ties them together, so one can hold a value while the other is null.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_unit_last_read_lat", false, true, false, false, false)]
        public double? TachoUnitLastReadLat { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_unit_last_read_long", false, true, false, false, false)]
        public double? TachoUnitLastReadLong { get; private set; }

        /// <summary>
        /// Non-nullable, unlike most date columns here: it is read with GetDateTime rather than
        /// GetDateTimeN. Making it nullable would mean changing the property, the constructor
        /// parameter and that reader call together.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("created", false, true, false, false, false)]
        public System.DateTime Created { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("vin", false, true, false, false, false)]
        public string Vin { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("registration", false, true, false, false, false)]
        public string Registration { get; private set; }

        /// <summary>
        /// Bridge for tacho_media to ETachoMedia, in the same shape as _dml. The getter emits the
        /// current member's Description, and the setter parses and casts with no null check.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_media", false, true, false, false, false)]
        public string _tachoMedia
        {
            get { return TachoMedia.GetEnumDescription(); }
            set { TachoMedia = (ETachoMedia)EnumExtension.Parse(typeof(ETachoMedia), value); }
        }

        public ETachoMedia TachoMedia { get; private set; }

        /// <summary>
        /// Kept as a byte, not a bool. It is read with GetByte, so any stored value from 0 to 255
        /// is preserved as a number, and ToString prints that number rather than True or False.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("hidden", false, true, false, false, false)]
        public byte Hidden { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("veh_rule", false, true, false, false, false)]
        public string VehRule { get; private set; }

        /// <summary>
        /// Also a byte read with GetByte, not a boolean like InitialMatchComplete. Its raw numeric
        /// value is what the object holds and prints.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("has_been_analogue", false, true, false, false, false)]
        public byte HasBeenAnalogue { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_digital_convert_date", false, true, false, false, false)]
        public System.DateTime? TachoDigitalConvertDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("initial_match_complete", false, true, false, false, false)]
        public bool InitialMatchComplete { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("created_by", false, true, false, false, false)]
        public string CreatedBy { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("t_first_act", false, true, false, false, false)]
        public System.DateTime? TFirstAct { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("t_final_act", false, true, false, false, false)]
        public System.DateTime? TFinalAct { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("falcon_data", false, true, false, false, false)]
        public bool FalconData { get; private set; }

        /// <summary>
        /// Unsigned 32-bit, read with GetUInt32, the same reader used for SiteNo.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("last_defect_seed", false, true, false, false, false)]
        public uint LastDefectSeed { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("fl_curfew", false, true, false, false, false)]
        public bool FlCurfew { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("fl_curfew_diary_map", false, true, false, false, false)]
        public int? FlCurfewDiaryMap { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("falcon_descript", false, true, false, false, false)]
        public string FalconDescript { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("terminal_live", false, true, false, false, false)]
        public bool TerminalLive { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("preferred_driver", false, true, false, false, false)]
        public int? PreferredDriver { get; private set; }

        /// <summary>
        /// A non-nullable double read with GetDouble, whereas the latitude and longitude doubles
        /// use GetDoubleN.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("fuel_correction_constant", false, true, false, false, false)]
        public double FuelCorrectionConstant { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("software_version_raw", false, true, false, false, false)]
        public string SoftwareVersionRaw { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("software_version_human", false, true, false, false, false)]
        public string SoftwareVersionHuman { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tachosys_first_use", false, true, false, false, false)]
        public System.DateTime? TachosysFirstUse { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("rd_unit", false, true, false, false, false)]
        public string RdUnit { get; private set; }

        /// <summary>
        /// Both RdUnit and RdCompCard are strings, but RdUnit is read with GetString and RdCompCard
        /// with GetStringN. For string columns the reader method is the only place the two cases
        /// differ, so each column's reader must stay with it when the read sequence is edited.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("rd_comp_card", false, true, false, false, false)]
        public string RdCompCard { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("rd_last_vu_upload", false, true, false, false, false)]
        public System.DateTime? RdLastVuUpload { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("rd_last_authenticated", false, true, false, false, false)]
        public System.DateTime? RdLastAuthenticated { get; private set; }

        /// <summary>
        /// A plain int read with GetInt32, so a loaded object always has a number here.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("rd_request_count", false, true, false, false, false)]
        public int RdRequestCount { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("rd_download_driver_on_change", false, true, false, false, false)]
        public bool RdDownloadDriverOnChange { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("isotrak_id", false, true, false, false, false)]
        public int? IsotrakId { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("isotrak_resource_ref", false, true, false, false, false)]
        public string IsotrakResourceRef { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("isotrak_resource_name", false, true, false, false, false)]
        public string IsotrakResourceName { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("isotrak_user_ref", false, true, false, false, false)]
        public string IsotrakUserRef { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("panic_list_name", false, true, false, false, false)]
        public string PanicListName { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("last_vu_log_rec", false, true, false, false, false)]
        public int? LastVuLogRec { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("last_vu_log_odo", false, true, false, false, false)]
        public int? LastVuLogOdo { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("last_vu_log_t", false, true, false, false, false)]
        public System.DateTime? LastVuLogT { get; private set; }

        /// <summary>
        /// The only enum bridge that handles null. For a null string, the setter leaves
        /// LastVuLogEvent null and the getter returns null. Otherwise the text is parsed and
        /// wrapped in a nullable. For example, "begin" gives ELastVuLogEvent.begin, and the getter
        /// returns "begin" again. The column is read with GetStringN, which is what lets a null
        /// reach this setter.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("last_vu_log_event", false, true, false, false, false)]
        public string _lastVuLogEvent
        {
            get { return LastVuLogEvent == null ? null : LastVuLogEvent.GetEnumDescription(); }
            set { LastVuLogEvent = value == null ? null : new ELastVuLogEvent?((ELastVuLogEvent)EnumExtension.Parse(typeof(ELastVuLogEvent), value)); }
        }

        /// <summary>
        /// Nullable, so ToString prints LastVuLogEvent='' when it is null, because string
        /// interpolation renders a null value as empty.
        /// </summary>
        public ELastVuLogEvent? LastVuLogEvent { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("microlise_display_name", false, true, false, false, false)]
        public string MicroliseDisplayName { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("microlise_get_events", false, true, false, false, false)]
        public bool MicroliseGetEvents { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("livery", false, true, false, false, false)]
        public string Livery { get; private set; }

        /// <summary>
        /// Read with GetInt16N into short?, giving a range of -32768 to 32767 or null.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("axels", false, true, false, false, false)]
        public short? Axels { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("plate_cert_no", false, true, false, false, false)]
        public string PlateCertNo { get; private set; }

        /// <summary>
        /// Start of a run of decimal? measurements, through FuelTankSizeLitres. Every one of them
        /// is read with GetDecimalN and can be null independently of the others.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("weight_gross", false, true, false, false, false)]
        public decimal? WeightGross { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("weight_gross_max", false, true, false, false, false)]
        public decimal? WeightGrossMax { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("weight_axel", false, true, false, false, false)]
        public decimal? WeightAxel { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("weight_axel_max", false, true, false, false, false)]
        public decimal? WeightAxelMax { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("loading_height", false, true, false, false, false)]
        public decimal? LoadingHeight { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("access_height", false, true, false, false, false)]
        public decimal? AccessHeight { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("access_width", false, true, false, false, false)]
        public decimal? AccessWidth { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("int_height", false, true, false, false, false)]
        public decimal? IntHeight { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("int_width", false, true, false, false, false)]
        public decimal? IntWidth { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("int_lenght", false, true, false, false, false)]
        public decimal? IntLenght { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("ext_height", false, true, false, false, false)]
        public decimal? ExtHeight { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("ext_width", false, true, false, false, false)]
        public decimal? ExtWidth { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("ext_length", false, true, false, false, false)]
        public decimal? ExtLength { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("fuel_tank_size_litres", false, true, false, false, false)]
        public decimal? FuelTankSizeLitres { get; private set; }

        /// <summary>
        /// Three-state flag: read with GetBooleanN, so it is true, false or null. ToString prints
        /// Deleted='' for null.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("deleted", false, true, false, false, false)]
        public bool? Deleted { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tag_master_veh_rtid", false, true, false, false, false)]
        public int? TagMasterVehRtid { get; private set; }

        /// <summary>
        /// Non-nullable int read with GetInt32, unlike the nullable TagMasterVehRtid just above it.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tag_slave_count", false, true, false, false, false)]
        public int TagSlaveCount { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("last_unit_reading_comment", false, true, false, false, false)]
        public string LastUnitReadingComment { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("last_unit_reading_comment_date", false, true, false, false, false)]
        public System.DateTime? LastUnitReadingCommentDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_time_error_mins", false, true, false, false, false)]
        public int? TachoTimeErrorMins { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_serial", false, true, false, false, false)]
        public string TachoSerial { get; private set; }

        /// <summary>
        /// Read with GetByteN into byte?, giving a range of 0 to 255 or null. TachoManuCode follows
        /// the same pattern.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_serial_type", false, true, false, false, false)]
        public byte? TachoSerialType { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_manu_code", false, true, false, false, false)]
        public byte? TachoManuCode { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_manu_name", false, true, false, false, false)]
        public string TachoManuName { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_manu_date", false, true, false, false, false)]
        public System.DateTime? TachoManuDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_part_no", false, true, false, false, false)]
        public string TachoPartNo { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_approval_number", false, true, false, false, false)]
        public string TachoApprovalNumber { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_software_version", false, true, false, false, false)]
        public string TachoSoftwareVersion { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_install_date", false, true, false, false, false)]
        public System.DateTime? TachoInstallDate { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_last_lookup", false, true, false, false, false)]
        public System.DateTime? TachoLastLookup { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tachosys_tacho_version", false, true, false, false, false)]
        public string TachosysTachoVersion { get; private set; }

        /// <summary>
        /// Signed and nullable: this and the next two tachosys properties are read with GetSByteN
        /// into sbyte?, giving a range of -128 to 127 or null.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tachosys_second_can_process", false, true, false, false, false)]
        public sbyte? TachosysSecondCanProcess { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tachosys_dl_compatability", false, true, false, false, false)]
        public sbyte? TachosysDlCompatability { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tachosys_dds_on", false, true, false, false, false)]
        public sbyte? TachosysDdsOn { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tachosys_last_lookup", false, true, false, false, false)]
        public System.DateTime? TachosysLastLookup { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("dds_hit_percentage", false, true, false, false, false)]
        public decimal? DdsHitPercentage { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("dds_hit_count", false, true, false, false, false)]
        public int? DdsHitCount { get; private set; }

        /// <summary>
        /// Start of a run of non-nullable bools, each read with GetBoolean, so a loaded object has
        /// true or false here and never null.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tml_process_falcon_modes", false, true, false, false, false)]
        public bool TmlProcessFalconModes { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tml_process_falcon_dds", false, true, false, false, false)]
        public bool TmlProcessFalconDds { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tml_process_tachosys_modes", false, true, false, false, false)]
        public bool TmlProcessTachosysModes { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tml_process_tachosys_dds", false, true, false, false, false)]
        public bool TmlProcessTachosysDds { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tml_process_vt_modes", false, true, false, false, false)]
        public bool TmlProcessVtModes { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_download_falcon", false, true, false, false, false)]
        public bool TachoDownloadFalcon { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tacho_download_tachosys", false, true, false, false, false)]
        public bool TachoDownloadTachosys { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("tg_customer_contract", false, true, false, false, false)]
        public int? TgCustomerContract { get; private set; }

        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("run_vu_match", false, true, false, false, false)]
        public bool RunVuMatch { get; private set; }

        /// <summary>
        /// Final column of the SELECT and final constructor argument. A column appended to the
        /// SELECT list must be read after this one and passed after user.
        /// </summary>
        [VelvoVex.Data.DataClients.MySqlConnector.SqlName("user", false, true, false, false, false)]
        public string User { get; private set; }

        /// <summary>
        /// Builds a one-line dump of the row. Enum properties print their member names, because
        /// interpolating an enum uses its name. DateTime values are formatted through MyDt(), and
        /// null values of any type print as nothing between the quotes; for example, a null
        /// FleetType prints FleetType=''. DebuggerStepThrough makes the debugger step over this
        /// method.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString() { return $"[TgVehicleAudit AuditId='{AuditId}' Dml='{Dml}' VehRtid='{VehRtid}' VehCode='{VehCode}' EntityType='{EntityType}' CompCode='{CompCode}' RegNation='{RegNation}' RegNo='{RegNo}' Descript='{Descript}' FleetNo='{FleetNo}' FleetType='{FleetType}' CoreFleet='{CoreFleet}' PlanningBoardId='{PlanningBoardId}' Make='{Make}' Model='{Model}' SiteNo='{SiteNo}' OwnerType='{OwnerType}' VehType='{VehType}' Colour='{Colour}' PhoneNo='{PhoneNo}' OdometerType='{OdometerType}' DateStarted='{DateStarted.MyDt()}' DateLeft='{DateLeft.MyDt()}' TaxDate='{TaxDate.MyDt()}' MotDate='{MotDate.MyDt()}' InspectionDate='{InspectionDate.MyDt()}' ServiceDate='{ServiceDate.MyDt()}' ServiceFreqDays='{ServiceFreqDays}' AntifreezeDate='{AntifreezeDate.MyDt()}' TachoRecalDate='{TachoRecalDate.MyDt()}' Tacho2YearCheck='{Tacho2YearCheck.MyDt()}' LastTyreCheckDate='{LastTyreCheckDate.MyDt()}' LolerCheck='{LolerCheck.MyDt()}' EngineNo='{EngineNo}' ChassisNo='{ChassisNo}' IgnitionKey='{IgnitionKey}' TachoUnitLastRead='{TachoUnitLastRead.MyDt()}' TachoUnitLastReadLat='{TachoUnitLastReadLat}' TachoUnitLastReadLong='{TachoUnitLastReadLong}' Created='{Created.MyDt()}' Vin='{Vin}' Registration='{Registration}' TachoMedia='{TachoMedia}' Hidden='{Hidden}' VehRule='{VehRule}' HasBeenAnalogue='{HasBeenAnalogue}' TachoDigitalConvertDate='{TachoDigitalConvertDate.MyDt()}' InitialMatchComplete='{InitialMatchComplete}' CreatedBy='{CreatedBy}' TFirstAct='{TFirstAct.MyDt()}' TFinalAct='{TFinalAct.MyDt()}' FalconData='{FalconData}' LastDefectSeed='{LastDefectSeed}' FlCurfew='{FlCurfew}' FlCurfewDiaryMap='{FlCurfewDiaryMap}' FalconDescript='{FalconDescript}' TerminalLive='{TerminalLive}' PreferredDriver='{PreferredDriver}' FuelCorrectionConstant='{FuelCorrectionConstant}' SoftwareVersionRaw='{SoftwareVersionRaw}' SoftwareVersionHuman='{SoftwareVersionHuman}' TachosysFirstUse='{TachosysFirstUse.MyDt()}' RdUnit='{RdUnit}' RdCompCard='{RdCompCard}' RdLastVuUpload='{RdLastVuUpload.MyDt()}' RdLastAuthenticated='{RdLastAuthenticated.MyDt()}' RdRequestCount='{RdRequestCount}' RdDownloadDriverOnChange='{RdDownloadDriverOnChange}' IsotrakId='{IsotrakId}' IsotrakResourceRef='{IsotrakResourceRef}' IsotrakResourceName='{IsotrakResourceName}' IsotrakUserRef='{IsotrakUserRef}' PanicListName='{PanicListName}' LastVuLogRec='{LastVuLogRec}' LastVuLogOdo='{LastVuLogOdo}' LastVuLogT='{LastVuLogT.MyDt()}' LastVuLogEvent='{LastVuLogEvent}' MicroliseDisplayName='{MicroliseDisplayName}' MicroliseGetEvents='{MicroliseGetEvents}' Livery='{Livery}' Axels='{Axels}' PlateCertNo='{PlateCertNo}' WeightGross='{WeightGross}' WeightGrossMax='{WeightGrossMax}' WeightAxel='{WeightAxel}' WeightAxelMax='{WeightAxelMax}' LoadingHeight='{LoadingHeight}' AccessHeight='{AccessHeight}' AccessWidth='{AccessWidth}' IntHeight='{IntHeight}' IntWidth='{IntWidth}' IntLenght='{IntLenght}' ExtHeight='{ExtHeight}' ExtWidth='{ExtWidth}' ExtLength='{ExtLength}' FuelTankSizeLitres='{FuelTankSizeLitres}' Deleted='{Deleted}' TagMasterVehRtid='{TagMasterVehRtid}' TagSlaveCount='{TagSlaveCount}' LastUnitReadingComment='{LastUnitReadingComment}' LastUnitReadingCommentDate='{LastUnitReadingCommentDate.MyDt()}' TachoTimeErrorMins='{TachoTimeErrorMins}' TachoSerial='{TachoSerial}' TachoSerialType='{TachoSerialType}' TachoManuCode='{TachoManuCode}' TachoManuName='{TachoManuName}' TachoManuDate='{TachoManuDate.MyDt()}' TachoPartNo='{TachoPartNo}' TachoApprovalNumber='{TachoApprovalNumber}' TachoSoftwareVersion='{TachoSoftwareVersion}' TachoInstallDate='{TachoInstallDate.MyDt()}' TachoLastLookup='{TachoLastLookup.MyDt()}' TachosysTachoVersion='{TachosysTachoVersion}' TachosysSecondCanProcess='{TachosysSecondCanProcess}' TachosysDlCompatability='{TachosysDlCompatability}' TachosysDdsOn='{TachosysDdsOn}' TachosysLastLookup='{TachosysLastLookup.MyDt()}' DdsHitPercentage='{DdsHitPercentage}' DdsHitCount='{DdsHitCount}' TmlProcessFalconModes='{TmlProcessFalconModes}' TmlProcessFalconDds='{TmlProcessFalconDds}' TmlProcessTachosysModes='{TmlProcessTachosysModes}' TmlProcessTachosysDds='{TmlProcessTachosysDds}' TmlProcessVtModes='{TmlProcessVtModes}' TachoDownloadFalcon='{TachoDownloadFalcon}' TachoDownloadTachosys='{TachoDownloadTachosys}' TgCustomerContract='{TgCustomerContract}' RunVuMatch='{RunVuMatch}' User='{User}' ]"; }
        /// <summary>
        /// Prints only the key. For example, AuditId 42 gives "[PK AuditId='42' ]".
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey() { return $"[PK AuditId='{AuditId}' ]"; }
        /// <summary>
        /// Private, so only code inside this class can create instances, and SelectList is the only
        /// such caller. Enum-backed columns arrive as raw strings and are parsed by the underscore
        /// setters during construction. The parameter order must match the order in which
        /// SelectList reads the columns and passes them.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private TgVehicleAudit(int auditId, System.DateTime t, string dml, int vehRtid, string vehCode, string entityType, string compCode, byte regNation, string regNo, string descript, string fleetNo, int? fleetType, bool coreFleet, int? planningBoardId, string make, string model, uint siteNo, string ownerType, string vehType, string colour, string phoneNo, string odometerType, System.DateTime? dateStarted, System.DateTime? dateLeft, System.DateTime? taxDate, System.DateTime? motDate, System.DateTime? inspectionDate, System.DateTime? serviceDate, int? serviceFreqDays, System.DateTime? antifreezeDate, System.DateTime? tachoRecalDate, System.DateTime? tacho2YearCheck, System.DateTime? lastTyreCheckDate, System.DateTime? lolerCheck, string engineNo, string chassisNo, string ignitionKey, System.DateTime? tachoUnitLastRead, double? tachoUnitLastReadLat, double? tachoUnitLastReadLong, System.DateTime created, string vin, string registration, string tachoMedia, byte hidden, string vehRule, byte hasBeenAnalogue, System.DateTime? tachoDigitalConvertDate, bool initialMatchComplete, string createdBy, System.DateTime? tFirstAct, System.DateTime? tFinalAct, bool falconData, uint lastDefectSeed, bool flCurfew, int? flCurfewDiaryMap, string falconDescript, bool terminalLive, int? preferredDriver, double fuelCorrectionConstant, string softwareVersionRaw, string softwareVersionHuman, System.DateTime? tachosysFirstUse, string rdUnit, string rdCompCard, System.DateTime? rdLastVuUpload, System.DateTime? rdLastAuthenticated, int rdRequestCount, bool rdDownloadDriverOnChange, int? isotrakId, string isotrakResourceRef, string isotrakResourceName, string isotrakUserRef, string panicListName, int? lastVuLogRec, int? lastVuLogOdo, System.DateTime? lastVuLogT, string lastVuLogEvent, string microliseDisplayName, bool microliseGetEvents, string livery, short? axels, string plateCertNo, decimal? weightGross, decimal? weightGrossMax, decimal? weightAxel, decimal? weightAxelMax, decimal? loadingHeight, decimal? accessHeight, decimal? accessWidth, decimal? intHeight, decimal? intWidth, decimal? intLenght, decimal? extHeight, decimal? extWidth, decimal? extLength, decimal? fuelTankSizeLitres, bool? deleted, int? tagMasterVehRtid, int tagSlaveCount, string lastUnitReadingComment, System.DateTime? lastUnitReadingCommentDate, int? tachoTimeErrorMins, string tachoSerial, byte? tachoSerialType, byte? tachoManuCode, string tachoManuName, System.DateTime? tachoManuDate, string tachoPartNo, string tachoApprovalNumber, string tachoSoftwareVersion, System.DateTime? tachoInstallDate, System.DateTime? tachoLastLookup, string tachosysTachoVersion, sbyte? tachosysSecondCanProcess, sbyte? tachosysDlCompatability, sbyte? tachosysDdsOn, System.DateTime? tachosysLastLookup, decimal? ddsHitPercentage, int? ddsHitCount, bool tmlProcessFalconModes, bool tmlProcessFalconDds, bool tmlProcessTachosysModes, bool tmlProcessTachosysDds, bool tmlProcessVtModes, bool tachoDownloadFalcon, bool tachoDownloadTachosys, int? tgCustomerContract, bool runVuMatch, string user)
        {
            // Each assignment sets one property independently of the others, so the order inside
            // the body does not matter. What must line up is the parameter list against the call
            // in SelectList.
            AuditId = auditId;
            T = t;
            // Goes through the string setter, so Dml is parsed here, when the object is created,
            // and not later on first use.
            _dml = dml;
            VehRtid = vehRtid;
            VehCode = vehCode;
            _entityType = entityType;
            CompCode = compCode;
            RegNation = regNation;
            RegNo = regNo;
            Descript = descript;
            FleetNo = fleetNo;
            FleetType = fleetType;
            CoreFleet = coreFleet;
            PlanningBoardId = planningBoardId;
            Make = make;
            Model = model;
            SiteNo = siteNo;
            _ownerType = ownerType;
            VehType = vehType;
            Colour = colour;
            PhoneNo = phoneNo;
            _odometerType = odometerType;
            DateStarted = dateStarted;
            DateLeft = dateLeft;
            TaxDate = taxDate;
            MotDate = motDate;
            InspectionDate = inspectionDate;
            ServiceDate = serviceDate;
            ServiceFreqDays = serviceFreqDays;
            AntifreezeDate = antifreezeDate;
            TachoRecalDate = tachoRecalDate;
            Tacho2YearCheck = tacho2YearCheck;
            LastTyreCheckDate = lastTyreCheckDate;
            LolerCheck = lolerCheck;
            EngineNo = engineNo;
            ChassisNo = chassisNo;
            IgnitionKey = ignitionKey;
            TachoUnitLastRead = tachoUnitLastRead;
            TachoUnitLastReadLat = tachoUnitLastReadLat;
            TachoUnitLastReadLong = tachoUnitLastReadLong;
            Created = created;
            Vin = vin;
            Registration = registration;
            _tachoMedia = tachoMedia;
            Hidden = hidden;
            VehRule = vehRule;
            HasBeenAnalogue = hasBeenAnalogue;
            TachoDigitalConvertDate = tachoDigitalConvertDate;
            InitialMatchComplete = initialMatchComplete;
            CreatedBy = createdBy;
            TFirstAct = tFirstAct;
            TFinalAct = tFinalAct;
            FalconData = falconData;
            LastDefectSeed = lastDefectSeed;
            FlCurfew = flCurfew;
            FlCurfewDiaryMap = flCurfewDiaryMap;
            FalconDescript = falconDescript;
            TerminalLive = terminalLive;
            PreferredDriver = preferredDriver;
            FuelCorrectionConstant = fuelCorrectionConstant;
            SoftwareVersionRaw = softwareVersionRaw;
            SoftwareVersionHuman = softwareVersionHuman;
            TachosysFirstUse = tachosysFirstUse;
            RdUnit = rdUnit;
            RdCompCard = rdCompCard;
            RdLastVuUpload = rdLastVuUpload;
            RdLastAuthenticated = rdLastAuthenticated;
            RdRequestCount = rdRequestCount;
            RdDownloadDriverOnChange = rdDownloadDriverOnChange;
            IsotrakId = isotrakId;
            IsotrakResourceRef = isotrakResourceRef;
            IsotrakResourceName = isotrakResourceName;
            IsotrakUserRef = isotrakUserRef;
            PanicListName = panicListName;
            LastVuLogRec = lastVuLogRec;
            LastVuLogOdo = lastVuLogOdo;
            LastVuLogT = lastVuLogT;
            // Goes through the null-aware setter, so a null lastVuLogEvent leaves LastVuLogEvent
            // null instead of being parsed.
            _lastVuLogEvent = lastVuLogEvent;
            MicroliseDisplayName = microliseDisplayName;
            MicroliseGetEvents = microliseGetEvents;
            Livery = livery;
            Axels = axels;
            PlateCertNo = plateCertNo;
            WeightGross = weightGross;
            WeightGrossMax = weightGrossMax;
            WeightAxel = weightAxel;
            WeightAxelMax = weightAxelMax;
            LoadingHeight = loadingHeight;
            AccessHeight = accessHeight;
            AccessWidth = accessWidth;
            IntHeight = intHeight;
            IntWidth = intWidth;
            IntLenght = intLenght;
            ExtHeight = extHeight;
            ExtWidth = extWidth;
            ExtLength = extLength;
            FuelTankSizeLitres = fuelTankSizeLitres;
            Deleted = deleted;
            TagMasterVehRtid = tagMasterVehRtid;
            TagSlaveCount = tagSlaveCount;
            LastUnitReadingComment = lastUnitReadingComment;
            LastUnitReadingCommentDate = lastUnitReadingCommentDate;
            TachoTimeErrorMins = tachoTimeErrorMins;
            TachoSerial = tachoSerial;
            TachoSerialType = tachoSerialType;
            TachoManuCode = tachoManuCode;
            TachoManuName = tachoManuName;
            TachoManuDate = tachoManuDate;
            TachoPartNo = tachoPartNo;
            TachoApprovalNumber = tachoApprovalNumber;
            TachoSoftwareVersion = tachoSoftwareVersion;
            TachoInstallDate = tachoInstallDate;
            TachoLastLookup = tachoLastLookup;
            TachosysTachoVersion = tachosysTachoVersion;
            TachosysSecondCanProcess = tachosysSecondCanProcess;
            TachosysDlCompatability = tachosysDlCompatability;
            TachosysDdsOn = tachosysDdsOn;
            TachosysLastLookup = tachosysLastLookup;
            DdsHitPercentage = ddsHitPercentage;
            DdsHitCount = ddsHitCount;
            TmlProcessFalconModes = tmlProcessFalconModes;
            TmlProcessFalconDds = tmlProcessFalconDds;
            TmlProcessTachosysModes = tmlProcessTachosysModes;
            TmlProcessTachosysDds = tmlProcessTachosysDds;
            TmlProcessVtModes = tmlProcessVtModes;
            TachoDownloadFalcon = tachoDownloadFalcon;
            TachoDownloadTachosys = tachoDownloadTachosys;
            TgCustomerContract = tgCustomerContract;
            RunVuMatch = runVuMatch;
            User = user;
        }

        /// <summary>
        /// Required by IDbCrud but never returns: any call throws System.Exception with a read-only
        /// message, even when the caller reaches it through the interface.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Update(ISql sql)
        {
            throw new System.Exception("Cannot UPDATE, this table is read-only.");
        }

        /// <summary>
        /// Like Update, this throws on every call, so no row can be inserted through this type.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            throw new System.Exception("Cannot INSERT, this table is read-only.");
        }

        /// <summary>
        /// Fetches one row by key. For example, auditId 42 produces the condition "audit_id = "
        /// followed by whatever sql.Esc returns for 42. That condition is handed to SelectList.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static TgVehicleAudit Select(ISql sql, int auditId)
        {
            System.Text.StringBuilder where = new System.Text.StringBuilder();
            where.Append("audit_id = "); where.Append(sql.Esc(auditId));
            // Reuses SelectList, so the column list and the reading code exist in one place only.
            System.Collections.Generic.List<TgVehicleAudit> retList = SelectList(sql, where.ToString());
            // Returns null when no row matched. If several rows matched, the first one the reader
            // produced is returned, and the query has no ORDER BY.
            if (retList.Count == 0) { return null; }
            return retList[0];
        }

        /// <summary>
        /// Reads every row of tg_vehicle_audit that matches where, a raw SQL condition without the
        /// WHERE keyword, such as "veh_rtid = 7". A null or empty where reads the whole table. The
        /// method returns an empty list, not null, when nothing matches.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static System.Collections.Generic.List<TgVehicleAudit> SelectList(ISql sql, string @where = null)
        {
            // The result list is created before the query runs, so a query that returns no rows
            // yields an empty list.
            var ret = new System.Collections.Generic.List<TgVehicleAudit>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The column order here is the contract for the reading code below. Inserting a column
            // in the middle shifts every later position, so the reader sequence and the
            // constructor must be changed to match.
            sb.Append("SELECT audit_id, t, dml, veh_rtid, veh_code, entity_type, comp_code, reg_nation, reg_no, descript, fleet_no, fleet_type, core_fleet, planning_board_id, make, model, site_no, owner_type, veh_type, colour, phone_no, odometer_type, date_started, date_left, tax_date, mot_date, inspection_date, service_date, service_freq_days, antifreeze_date, tacho_recal_date, tacho_2_year_check, last_tyre_check_date, loler_check, engine_no, chassis_no, ignition_key, tacho_unit_last_read, tacho_unit_last_read_lat, tacho_unit_last_read_long, created, vin, registration, tacho_media, hidden, veh_rule, has_been_analogue, tacho_digital_convert_date, initial_match_complete, created_by, t_first_act, t_final_act, falcon_data, last_defect_seed, fl_curfew, fl_curfew_diary_map, falcon_descript, terminal_live, preferred_driver, fuel_correction_constant, software_version_raw, software_version_human, tachosys_first_use, rd_unit, rd_comp_card, rd_last_vu_upload, rd_last_authenticated, rd_request_count, rd_download_driver_on_change, isotrak_id, isotrak_resource_ref, isotrak_resource_name, isotrak_user_ref, panic_list_name, last_vu_log_rec, last_vu_log_odo, last_vu_log_t, last_vu_log_event, microlise_display_name, microlise_get_events, livery, axels, plate_cert_no, weight_gross, weight_gross_max, weight_axel, weight_axel_max, loading_height, access_height, access_width, int_height, int_width, int_lenght, ext_height, ext_width, ext_length, fuel_tank_size_litres, deleted, tag_master_veh_rtid, tag_slave_count, last_unit_reading_comment, last_unit_reading_comment_date, tacho_time_error_mins, tacho_serial, tacho_serial_type, tacho_manu_code, tacho_manu_name, tacho_manu_date, tacho_part_no, tacho_approval_number, tacho_software_version, tacho_install_date, tacho_last_lookup, tachosys_tacho_version, tachosys_second_can_process, tachosys_dl_compatability, tachosys_dds_on, tachosys_last_lookup, dds_hit_percentage, dds_hit_count, tml_process_falcon_modes, tml_process_falcon_dds, tml_process_tachosys_modes, tml_process_tachosys_dds, tml_process_vt_modes, tacho_download_falcon, tacho_download_tachosys, tg_customer_contract, run_vu_match, user FROM tg_vehicle_audit");
            // The condition is appended exactly as given, after " WHERE ", with no escaping or
            // wrapping in this method.
            if (!string.IsNullOrEmpty(@where)) { sb.Append(" WHERE "); sb.Append(@where); }
            // Column cursor, reset to 0 at the start of each row. Each reader call uses colNum++,
            // so each call moves it forward by exactly one.
            int colNum = 0;
            // The using block disposes the reader after the loop ends, and also if a read or the
            // constructor throws part-way through.
            using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader r = sql.Exec(sb.ToString()))
            {
                // One iteration per returned row. When Read returns false, the loop ends and the
                // list is returned.
                while (r.Read())
                {
                    // Reads one row in SELECT order. Methods ending in N return nullable types and
                    // fill the nullable properties. Enum-backed columns are read as plain strings,
                    // and only the constructor turns them into enums. Changing a property's type
                    // means changing the matching reader call here.
                    colNum = 0; int fieldAuditId = r.GetInt32(colNum++); System.DateTime fieldT = r.GetDateTime(colNum++); string fieldDml = r.GetString(colNum++); int fieldVehRtid = r.GetInt32(colNum++); string fieldVehCode = r.GetString(colNum++); string fieldEntityType = r.GetString(colNum++); string fieldCompCode = r.GetString(colNum++); byte fieldRegNation = r.GetByte(colNum++); string fieldRegNo = r.GetString(colNum++); string fieldDescript = r.GetString(colNum++); string fieldFleetNo = r.GetString(colNum++); int? fieldFleetType = r.GetInt32N(colNum++); bool fieldCoreFleet = r.GetBoolean(colNum++); int? fieldPlanningBoardId = r.GetInt32N(colNum++); string fieldMake = r.GetString(colNum++); string fieldModel = r.GetString(colNum++); uint fieldSiteNo = r.GetUInt32(colNum++); string fieldOwnerType = r.GetString(colNum++); string fieldVehType = r.GetString(colNum++); string fieldColour = r.GetString(colNum++); string fieldPhoneNo = r.GetString(colNum++); string fieldOdometerType = r.GetString(colNum++); System.DateTime? fieldDateStarted = r.GetDateTimeN(colNum++); System.DateTime? fieldDateLeft = r.GetDateTimeN(colNum++); System.DateTime? fieldTaxDate = r.GetDateTimeN(colNum++); System.DateTime? fieldMotDate = r.GetDateTimeN(colNum++); System.DateTime? fieldInspectionDate = r.GetDateTimeN(colNum++); System.DateTime? fieldServiceDate = r.GetDateTimeN(colNum++); int? fieldServiceFreqDays = r.GetInt32N(colNum++); System.DateTime? fieldAntifreezeDate = r.GetDateTimeN(colNum++); System.DateTime? fieldTachoRecalDate = r.GetDateTimeN(colNum++); System.DateTime? fieldTacho2YearCheck = r.GetDateTimeN(colNum++); System.DateTime? fieldLastTyreCheckDate = r.GetDateTimeN(colNum++); System.DateTime? fieldLolerCheck = r.GetDateTimeN(colNum++); string fieldEngineNo = r.GetString(colNum++); string fieldChassisNo = r.GetString(colNum++); string fieldIgnitionKey = r.GetString(colNum++); System.DateTime? fieldTachoUnitLastRead = r.GetDateTimeN(colNum++); double? fieldTachoUnitLastReadLat = r.GetDoubleN(colNum++); double? fieldTachoUnitLastReadLong = r.GetDoubleN(colNum++); System.DateTime fieldCreated = r.GetDateTime(colNum++); string fieldVin = r.GetString(colNum++); string fieldRegistration = r.GetString(colNum++); string fieldTachoMedia = r.GetString(colNum++); byte fieldHidden = r.GetByte(colNum++); string fieldVehRule = r.GetString(colNum++); byte fieldHasBeenAnalogue = r.GetByte(colNum++); System.DateTime? fieldTachoDigitalConvertDate = r.GetDateTimeN(colNum++); bool fieldInitialMatchComplete = r.GetBoolean(colNum++); string fieldCreatedBy = r.GetString(colNum++); System.DateTime? fieldTFirstAct = r.GetDateTimeN(colNum++); System.DateTime? fieldTFinalAct = r.GetDateTimeN(colNum++); bool fieldFalconData = r.GetBoolean(colNum++); uint fieldLastDefectSeed = r.GetUInt32(colNum++); bool fieldFlCurfew = r.GetBoolean(colNum++); int? fieldFlCurfewDiaryMap = r.GetInt32N(colNum++); string fieldFalconDescript = r.GetString(colNum++); bool fieldTerminalLive = r.GetBoolean(colNum++); int? fieldPreferredDriver = r.GetInt32N(colNum++); double fieldFuelCorrectionConstant = r.GetDouble(colNum++); string fieldSoftwareVersionRaw = r.GetString(colNum++); string fieldSoftwareVersionHuman = r.GetString(colNum++); System.DateTime? fieldTachosysFirstUse = r.GetDateTimeN(colNum++); string fieldRdUnit = r.GetString(colNum++); string fieldRdCompCard = r.GetStringN(colNum++); System.DateTime? fieldRdLastVuUpload = r.GetDateTimeN(colNum++); System.DateTime? fieldRdLastAuthenticated = r.GetDateTimeN(colNum++); int fieldRdRequestCount = r.GetInt32(colNum++); bool fieldRdDownloadDriverOnChange = r.GetBoolean(colNum++); int? fieldIsotrakId = r.GetInt32N(colNum++); string fieldIsotrakResourceRef = r.GetStringN(colNum++); string fieldIsotrakResourceName = r.GetStringN(colNum++); string fieldIsotrakUserRef = r.GetStringN(colNum++); string fieldPanicListName = r.GetString(colNum++); int? fieldLastVuLogRec = r.GetInt32N(colNum++); int? fieldLastVuLogOdo = r.GetInt32N(colNum++); System.DateTime? fieldLastVuLogT = r.GetDateTimeN(colNum++); string fieldLastVuLogEvent = r.GetStringN(colNum++); string fieldMicroliseDisplayName = r.GetStringN(colNum++); bool fieldMicroliseGetEvents = r.GetBoolean(colNum++); string fieldLivery = r.GetString(colNum++); short? fieldAxels = r.GetInt16N(colNum++); string fieldPlateCertNo = r.GetStringN(colNum++); decimal? fieldWeightGross = r.GetDecimalN(colNum++); decimal? fieldWeightGrossMax = r.GetDecimalN(colNum++); decimal? fieldWeightAxel = r.GetDecimalN(colNum++); decimal? fieldWeightAxelMax = r.GetDecimalN(colNum++); decimal? fieldLoadingHeight = r.GetDecimalN(colNum++); decimal? fieldAccessHeight = r.GetDecimalN(colNum++); decimal? fieldAccessWidth = r.GetDecimalN(colNum++); decimal? fieldIntHeight = r.GetDecimalN(colNum++); decimal? fieldIntWidth = r.GetDecimalN(colNum++); decimal? fieldIntLenght = r.GetDecimalN(colNum++); decimal? fieldExtHeight = r.GetDecimalN(colNum++); decimal? fieldExtWidth = r.GetDecimalN(colNum++); decimal? fieldExtLength = r.GetDecimalN(colNum++); decimal? fieldFuelTankSizeLitres = r.GetDecimalN(colNum++); bool? fieldDeleted = r.GetBooleanN(colNum++); int? fieldTagMasterVehRtid = r.GetInt32N(colNum++); int fieldTagSlaveCount = r.GetInt32(colNum++); string fieldLastUnitReadingComment = r.GetStringN(colNum++); System.DateTime? fieldLastUnitReadingCommentDate = r.GetDateTimeN(colNum++); int? fieldTachoTimeErrorMins = r.GetInt32N(colNum++); string fieldTachoSerial = r.GetStringN(colNum++); byte? fieldTachoSerialType = r.GetByteN(colNum++); byte? fieldTachoManuCode = r.GetByteN(colNum++); string fieldTachoManuName = r.GetStringN(colNum++); System.DateTime? fieldTachoManuDate = r.GetDateTimeN(colNum++); string fieldTachoPartNo = r.GetStringN(colNum++); string fieldTachoApprovalNumber = r.GetStringN(colNum++); string fieldTachoSoftwareVersion = r.GetStringN(colNum++); System.DateTime? fieldTachoInstallDate = r.GetDateTimeN(colNum++); System.DateTime? fieldTachoLastLookup = r.GetDateTimeN(colNum++); string fieldTachosysTachoVersion = r.GetStringN(colNum++); sbyte? fieldTachosysSecondCanProcess = r.GetSByteN(colNum++); sbyte? fieldTachosysDlCompatability = r.GetSByteN(colNum++); sbyte? fieldTachosysDdsOn = r.GetSByteN(colNum++); System.DateTime? fieldTachosysLastLookup = r.GetDateTimeN(colNum++); decimal? fieldDdsHitPercentage = r.GetDecimalN(colNum++); int? fieldDdsHitCount = r.GetInt32N(colNum++); bool fieldTmlProcessFalconModes = r.GetBoolean(colNum++); bool fieldTmlProcessFalconDds = r.GetBoolean(colNum++); bool fieldTmlProcessTachosysModes = r.GetBoolean(colNum++); bool fieldTmlProcessTachosysDds = r.GetBoolean(colNum++); bool fieldTmlProcessVtModes = r.GetBoolean(colNum++); bool fieldTachoDownloadFalcon = r.GetBoolean(colNum++); bool fieldTachoDownloadTachosys = r.GetBoolean(colNum++); int? fieldTgCustomerContract = r.GetInt32N(colNum++); bool fieldRunVuMatch = r.GetBoolean(colNum++); string fieldUser = r.GetString(colNum++);
                    // Arguments are passed in the same order the columns were read, which is also
                    // the constructor's parameter order.
                    TgVehicleAudit newObj = new TgVehicleAudit(fieldAuditId, fieldT, fieldDml, fieldVehRtid, fieldVehCode, fieldEntityType, fieldCompCode, fieldRegNation, fieldRegNo, fieldDescript, fieldFleetNo, fieldFleetType, fieldCoreFleet, fieldPlanningBoardId, fieldMake, fieldModel, fieldSiteNo, fieldOwnerType, fieldVehType, fieldColour, fieldPhoneNo, fieldOdometerType, fieldDateStarted, fieldDateLeft, fieldTaxDate, fieldMotDate, fieldInspectionDate, fieldServiceDate, fieldServiceFreqDays, fieldAntifreezeDate, fieldTachoRecalDate, fieldTacho2YearCheck, fieldLastTyreCheckDate, fieldLolerCheck, fieldEngineNo, fieldChassisNo, fieldIgnitionKey, fieldTachoUnitLastRead, fieldTachoUnitLastReadLat, fieldTachoUnitLastReadLong, fieldCreated, fieldVin, fieldRegistration, fieldTachoMedia, fieldHidden, fieldVehRule, fieldHasBeenAnalogue, fieldTachoDigitalConvertDate, fieldInitialMatchComplete, fieldCreatedBy, fieldTFirstAct, fieldTFinalAct, fieldFalconData, fieldLastDefectSeed, fieldFlCurfew, fieldFlCurfewDiaryMap, fieldFalconDescript, fieldTerminalLive, fieldPreferredDriver, fieldFuelCorrectionConstant, fieldSoftwareVersionRaw, fieldSoftwareVersionHuman, fieldTachosysFirstUse, fieldRdUnit, fieldRdCompCard, fieldRdLastVuUpload, fieldRdLastAuthenticated, fieldRdRequestCount, fieldRdDownloadDriverOnChange, fieldIsotrakId, fieldIsotrakResourceRef, fieldIsotrakResourceName, fieldIsotrakUserRef, fieldPanicListName, fieldLastVuLogRec, fieldLastVuLogOdo, fieldLastVuLogT, fieldLastVuLogEvent, fieldMicroliseDisplayName, fieldMicroliseGetEvents, fieldLivery, fieldAxels, fieldPlateCertNo, fieldWeightGross, fieldWeightGrossMax, fieldWeightAxel, fieldWeightAxelMax, fieldLoadingHeight, fieldAccessHeight, fieldAccessWidth, fieldIntHeight, fieldIntWidth, fieldIntLenght, fieldExtHeight, fieldExtWidth, fieldExtLength, fieldFuelTankSizeLitres, fieldDeleted, fieldTagMasterVehRtid, fieldTagSlaveCount, fieldLastUnitReadingComment, fieldLastUnitReadingCommentDate, fieldTachoTimeErrorMins, fieldTachoSerial, fieldTachoSerialType, fieldTachoManuCode, fieldTachoManuName, fieldTachoManuDate, fieldTachoPartNo, fieldTachoApprovalNumber, fieldTachoSoftwareVersion, fieldTachoInstallDate, fieldTachoLastLookup, fieldTachosysTachoVersion, fieldTachosysSecondCanProcess, fieldTachosysDlCompatability, fieldTachosysDdsOn, fieldTachosysLastLookup, fieldDdsHitPercentage, fieldDdsHitCount, fieldTmlProcessFalconModes, fieldTmlProcessFalconDds, fieldTmlProcessTachosysModes, fieldTmlProcessTachosysDds, fieldTmlProcessVtModes, fieldTachoDownloadFalcon, fieldTachoDownloadTachosys, fieldTgCustomerContract, fieldRunVuMatch, fieldUser);
                    ret.Add(newObj);
                }
            }
            // The list preserves the order in which the reader returned the rows.
            return ret;
        }
        /// <summary>
        /// Operation values for the dml column. Each Description text equals its member name, and
        /// that text is what the _dml getter returns.
        /// </summary>
        public enum EDml
        {
            [System.ComponentModel.Description("insert")] insert,
            [System.ComponentModel.Description("update")] update,
            [System.ComponentModel.Description("delete")] delete,
        }

        /// <summary>
        /// Values for entity_type, read and written through _entityType. As in the other enums
        /// here, each Description equals its member name.
        /// </summary>
        public enum EEntityType
        {
            [System.ComponentModel.Description("driven")] driven,
            [System.ComponentModel.Description("trailer")] trailer,
            [System.ComponentModel.Description("member")] member,
            [System.ComponentModel.Description("ghost")] ghost,
        }

        /// <summary>
        /// Values for last_vu_log_event. It is the only enum in this class used as a nullable
        /// property.
        /// </summary>
        public enum ELastVuLogEvent
        {
            [System.ComponentModel.Description("begin")] begin,
            [System.ComponentModel.Description("end")] end,
        }

        /// <summary>
        /// Values for odometer_type, handled through _odometerType.
        /// </summary>
        public enum EOdometerType
        {
            [System.ComponentModel.Description("m")] m,
            [System.ComponentModel.Description("k")] k,
        }

        /// <summary>
        /// Values for owner_type, handled through _ownerType.
        /// </summary>
        public enum EOwnerType
        {
            [System.ComponentModel.Description("fleet")] fleet,
            [System.ComponentModel.Description("hire")] hire,
        }

        /// <summary>
        /// Values for tacho_media, handled through _tachoMedia.
        /// </summary>
        public enum ETachoMedia
        {
            [System.ComponentModel.Description("d")] d,
            [System.ComponentModel.Description("a")] a,
            [System.ComponentModel.Description("u")] u,
        }
    }
}
