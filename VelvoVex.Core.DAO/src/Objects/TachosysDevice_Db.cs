/*
 * Maps rows of the tachosys_device table to objects and writes them back. Each mapped property
 * carries a SqlName attribute naming its column, and SqlAtt reads these to build insert and update
 * statements. Reading does not use the attributes: it goes through a hand-written SELECT in
 * SelectList, whose column order feeds the private constructor by position. Every Select variant
 * funnels through SelectList, and every write method runs its SQL on the ISql the caller passes
 * in. The enum SiteAllocation is persisted through the string property _siteAllocation, which
 * converts between text and enum on each get and set.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// SqlAtt-built statements take their table from this attribute, but SelectList names
    /// tachosys_device in its own query text, so renaming the table means changing both places.
    /// </summary>
    [SqlName("tachosys_device")]
    public class TachosysDevice : IDbCrud
    {
		/// <summary>
		/// SerialNumber is the value Select matches on and the only one ToString_PrimaryKey prints.
		/// Its setter is private, so only a constructor can assign it.
		/// </summary>
		[SqlName("serial_number", true)]
		public string SerialNumber { get; private set; }

		[SqlName("unit_type")]
		public string UnitType { get; set; }

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("site_no")]
		public int? SiteNo { get; set; }

		[SqlName("descript")]
		public string Descript { get; set; }

		[SqlName("card_upload_interval")]
		public int CardUploadInterval { get; set; }

		[SqlName("clocking_enabled")]
		public bool ClockingEnabled { get; set; }

		[SqlName("first_use")]
		public DateTime FirstUse { get; set; }

		[SqlName("last_accessed")]
		public DateTime LastAccessed { get; set; }

		[SqlName("last_veh_access")]
		public DateTime? LastVehAccess { get; set; }

		[SqlName("authorised")]
		public bool Authorised { get; set; }

		/// <summary>
		/// Created is marked ReadOnly and has a private setter. In the shown code only the private
		/// constructor used by SelectList sets it, so an object built with a public constructor
		/// carries default(DateTime) here until it is loaded from the table.
		/// </summary>
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }

		[SqlName("imsi")]
		public string Imsi { get; set; }

		[SqlName("card_upload_count")]
		public int CardUploadCount { get; set; }

		[SqlName("card_upload_t")]
		public DateTime? CardUploadT { get; set; }

		[SqlName("veh_upload_count")]
		public int VehUploadCount { get; set; }

		[SqlName("veh_upload_t")]
		public DateTime? VehUploadT { get; set; }

		[SqlName("vu_rd_count")]
		public int VuRdCount { get; set; }

		[SqlName("ip_address")]
		public string IpAddress { get; set; }

		[SqlName("firmware_version")]
		public string FirmwareVersion { get; set; }

		[SqlName("firmware_language")]
		public string FirmwareLanguage { get; set; }

		[SqlName("network_info")]
		public string NetworkInfo { get; set; }

		[SqlName("driver_card_number")]
		public string DriverCardNumber { get; set; }

		[SqlName("mem_code")]
		public int? MemCode { get; set; }

		[SqlName("driver_card_number_2")]
		public string DriverCardNumber2 { get; set; }

		[SqlName("mem_code_2")]
		public int? MemCode2 { get; set; }

		[SqlName("registration")]
		public string Registration { get; set; }

		/// <summary>
		/// ClockAdjust is unsigned and SelectList reads it with GetUInt32, so the column and this
		/// property have to stay unsigned together.
		/// </summary>
		[SqlName("clock_adjust")]
		public uint ClockAdjust { get; set; }

		[SqlName("firmware_upgrade_id")]
		public int? FirmwareUpgradeId { get; set; }

		[SqlName("firmware_upgrade_start")]
		public DateTime? FirmwareUpgradeStart { get; set; }

		[SqlName("firmware_upgrade_recived")]
		public DateTime? FirmwareUpgradeRecived { get; set; }

		[SqlName("firmware_upgrade_sent")]
		public DateTime? FirmwareUpgradeSent { get; set; }

		[SqlName("firmware_wait_on_command")]
		public int? FirmwareWaitOnCommand { get; set; }


		/// <summary>
		/// _siteAllocation is the column-facing form of SiteAllocation and stores nothing itself.
		/// The getter turns the current enum member into text with GetEnumDescription, and the
		/// setter parses text back into the enum. Reads and writes therefore always reflect the
		/// single value held in SiteAllocation.
		/// </summary>
		[SqlName("site_allocation")]
		public string _siteAllocation { get { return SiteAllocation.GetEnumDescription(); } set { SiteAllocation = (ESiteAllocation)EnumExtension.Parse(typeof(ESiteAllocation), value); } }                    // device|member

        /// <summary>
        /// SiteAllocation has no SqlName attribute and holds the actual value; it reaches the table
        /// only through _siteAllocation. When no constructor sets it, it holds device, the enum's
        /// zero value.
        /// </summary>
        public ESiteAllocation SiteAllocation { get; set; }

		[SqlName("digidl_bad_odo")]
		public string DigidlBadOdo { get; set; }

		[SqlName("dead")]
		public bool Dead { get; set; }

		[SqlName("dead_reason")]
		public string DeadReason { get; set; }

		[SqlName("last_provisioned")]
		public DateTime? LastProvisioned { get; set; }

		[SqlName("conf_last_request")]
		public DateTime? ConfLastRequest { get; set; }

		[SqlName("conf_last_returned")]
		public DateTime? ConfLastReturned { get; set; }

		[SqlName("conf_send_modes")]
		public bool ConfSendModes { get; set; }

		[SqlName("conf_send_dds")]
		public bool ConfSendDds { get; set; }

		/// <summary>
		/// ConfCheckTasks, ConfWakeFromSleep, ConfSendLogs and ConfCanAddress are bytes read with
		/// GetByte, so each holds 0 to 255.
		/// </summary>
		[SqlName("conf_check_tasks")]
		public byte ConfCheckTasks { get; set; }

		[SqlName("conf_wake_from_sleep")]
		public byte ConfWakeFromSleep { get; set; }

		[SqlName("conf_send_logs")]
		public byte ConfSendLogs { get; set; }

		[SqlName("conf_can_address")]
		public byte ConfCanAddress { get; set; }

		[SqlName("conf_apn_name")]
		public string ConfApnName { get; set; }

		[SqlName("conf_apn_user")]
		public string ConfApnUser { get; set; }

		[SqlName("conf_apn_pass")]
		public string ConfApnPass { get; set; }

		[SqlName("imsi_from_unit")]
		public string ImsiFromUnit { get; set; }

		[SqlName("imei_from_unit")]
		public string ImeiFromUnit { get; set; }

		[SqlName("last_auth_comp_card")]
		public string LastAuthCompCard { get; set; }

		[SqlName("last_auth_comp_card_name")]
		public string LastAuthCompCardName { get; set; }

		[SqlName("last_auth_t")]
		public DateTime? LastAuthT { get; set; }

		[SqlName("last_vu_img_rec_id")]
		public long? LastVuImgRecId { get; set; }

		[SqlName("last_vu_img_lock_fail")]
		public bool? LastVuImgLockFail { get; set; }

		[SqlName("last_vu_img_comp_card")]
		public string LastVuImgCompCard { get; set; }

		[SqlName("last_vu_img_comp_card_name")]
		public string LastVuImgCompCardName { get; set; }

		[SqlName("dpp2_use_clocking")]
		public bool? Dpp2UseClocking { get; set; }

		[SqlName("dc_to_dc_forwarding")]
		public bool? DcToDcForwarding { get; set; }

		[SqlName("comp_card_miss")]
		public bool? CompCardMiss { get; set; }

		[SqlName("latency_mode_switch_sec")]
		public int? LatencyModeSwitchSec { get; set; }

		[SqlName("latency_dds_sec")]
		public int? LatencyDdsSec { get; set; }

		[SqlName("parked_veh")]
		public int? ParkedVeh { get; set; }

		#region ToString
		/// <summary>
		/// Lists the mapped properties in SELECT order, leaving out Created. Both plain and
		/// nullable dates go through MyDt, and SiteAllocation prints as the enum member name rather
		/// than through _siteAllocation.
		/// </summary>
		public override string ToString()
        {
            return $"[TachosysDevice SerialNumber='{SerialNumber}' UnitType='{UnitType}' CompCode='{CompCode}' SiteNo='{SiteNo}' Descript='{Descript}' CardUploadInterval='{CardUploadInterval}' ClockingEnabled='{ClockingEnabled}' FirstUse='{FirstUse.MyDt()}' LastAccessed='{LastAccessed.MyDt()}' LastVehAccess='{LastVehAccess.MyDt()}' Authorised='{Authorised}' Imsi='{Imsi}' CardUploadCount='{CardUploadCount}' CardUploadT='{CardUploadT.MyDt()}' VehUploadCount='{VehUploadCount}' VehUploadT='{VehUploadT.MyDt()}' VuRdCount='{VuRdCount}' IpAddress='{IpAddress}' FirmwareVersion='{FirmwareVersion}' FirmwareLanguage='{FirmwareLanguage}' NetworkInfo='{NetworkInfo}' DriverCardNumber='{DriverCardNumber}' MemCode='{MemCode}' DriverCardNumber2='{DriverCardNumber2}' MemCode2='{MemCode2}' Registration='{Registration}' ClockAdjust='{ClockAdjust}' FirmwareUpgradeId='{FirmwareUpgradeId}' FirmwareUpgradeStart='{FirmwareUpgradeStart.MyDt()}' FirmwareUpgradeRecived='{FirmwareUpgradeRecived.MyDt()}' FirmwareUpgradeSent='{FirmwareUpgradeSent.MyDt()}' FirmwareWaitOnCommand='{FirmwareWaitOnCommand}' SiteAllocation='{SiteAllocation}' DigidlBadOdo='{DigidlBadOdo}' Dead='{Dead}' DeadReason='{DeadReason}' LastProvisioned='{LastProvisioned.MyDt()}' ConfLastRequest='{ConfLastRequest.MyDt()}' ConfLastReturned='{ConfLastReturned.MyDt()}' ConfSendModes='{ConfSendModes}' ConfSendDds='{ConfSendDds}' ConfCheckTasks='{ConfCheckTasks}' ConfWakeFromSleep='{ConfWakeFromSleep}' ConfSendLogs='{ConfSendLogs}' ConfCanAddress='{ConfCanAddress}' ConfApnName='{ConfApnName}' ConfApnUser='{ConfApnUser}' ConfApnPass='{ConfApnPass}' ImsiFromUnit='{ImsiFromUnit}' ImeiFromUnit='{ImeiFromUnit}' LastAuthCompCard='{LastAuthCompCard}' LastAuthCompCardName='{LastAuthCompCardName}' LastAuthT='{LastAuthT.MyDt()}' LastVuImgRecId='{LastVuImgRecId}' LastVuImgLockFail='{LastVuImgLockFail}' LastVuImgCompCard='{LastVuImgCompCard}' LastVuImgCompCardName='{LastVuImgCompCardName}' Dpp2UseClocking='{Dpp2UseClocking}' DcToDcForwarding='{DcToDcForwarding}' CompCardMiss='{CompCardMiss}' LatencyModeSwitchSec='{LatencyModeSwitchSec}' LatencyDdsSec='{LatencyDdsSec}' ParkedVeh='{ParkedVeh}' ]";
        }

        /// <summary>
        /// Prints only the serial number: for SerialNumber A1 the result is [PK SerialNumber='A1'
        /// ].
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK SerialNumber='{SerialNumber}' ]";
        }
		#endregion ToString

		// Constructors
		#region Constructors
		public TachosysDevice(string serialNumber, string unitType, string compCode, int? siteNo, string descript, int cardUploadInterval, bool clockingEnabled, DateTime firstUse, DateTime lastAccessed, DateTime? lastVehAccess, bool authorised, string imsi, int cardUploadCount, DateTime? cardUploadT, int vehUploadCount, DateTime? vehUploadT, int vuRdCount, string ipAddress, string firmwareVersion, string firmwareLanguage, string networkInfo, string driverCardNumber, int? memCode, string driverCardNumber2, int? memCode2, string registration, uint clockAdjust, int? firmwareUpgradeId, DateTime? firmwareUpgradeStart, DateTime? firmwareUpgradeRecived, DateTime? firmwareUpgradeSent, int? firmwareWaitOnCommand, ESiteAllocation siteAllocation, string digidlBadOdo, bool dead, string deadReason, DateTime? lastProvisioned, DateTime? confLastRequest, DateTime? confLastReturned, bool confSendModes, bool confSendDds, byte confCheckTasks, byte confWakeFromSleep, byte confSendLogs, byte confCanAddress, string confApnName, string confApnUser, string confApnPass, string imsiFromUnit, string imeiFromUnit, string lastAuthCompCard, string lastAuthCompCardName, DateTime? lastAuthT, long? lastVuImgRecId, bool? lastVuImgLockFail, string lastVuImgCompCard, string lastVuImgCompCardName, bool? dpp2UseClocking, bool? dcToDcForwarding, bool? compCardMiss, int? latencyModeSwitchSec, int? latencyDdsSec, int? parkedVeh)
        {
			// Public constructor for building a device in code. It takes SiteAllocation as the
			// enum and has no created parameter, so Created keeps default(DateTime) on objects
			// made here.
			SerialNumber = serialNumber;
			UnitType = unitType;
			CompCode = compCode;
			SiteNo = siteNo;
			Descript = descript;
			CardUploadInterval = cardUploadInterval;
			ClockingEnabled = clockingEnabled;
			FirstUse = firstUse;
			LastAccessed = lastAccessed;
			LastVehAccess = lastVehAccess;
			Authorised = authorised;
			Imsi = imsi;
			CardUploadCount = cardUploadCount;
			CardUploadT = cardUploadT;
			VehUploadCount = vehUploadCount;
			VehUploadT = vehUploadT;
			VuRdCount = vuRdCount;
			IpAddress = ipAddress;
			FirmwareVersion = firmwareVersion;
			FirmwareLanguage = firmwareLanguage;
			NetworkInfo = networkInfo;
			DriverCardNumber = driverCardNumber;
			MemCode = memCode;
			DriverCardNumber2 = driverCardNumber2;
			MemCode2 = memCode2;
			Registration = registration;
			ClockAdjust = clockAdjust;
			FirmwareUpgradeId = firmwareUpgradeId;
			FirmwareUpgradeStart = firmwareUpgradeStart;
			FirmwareUpgradeRecived = firmwareUpgradeRecived;
			FirmwareUpgradeSent = firmwareUpgradeSent;
			FirmwareWaitOnCommand = firmwareWaitOnCommand;
			// The enum is assigned directly. _siteAllocation needs no assignment of its own
			// because its getter derives from this value.
			SiteAllocation = siteAllocation;
			DigidlBadOdo = digidlBadOdo;
			Dead = dead;
			DeadReason = deadReason;
			LastProvisioned = lastProvisioned;
			ConfLastRequest = confLastRequest;
			ConfLastReturned = confLastReturned;
			ConfSendModes = confSendModes;
			ConfSendDds = confSendDds;
			ConfCheckTasks = confCheckTasks;
			ConfWakeFromSleep = confWakeFromSleep;
			ConfSendLogs = confSendLogs;
			ConfCanAddress = confCanAddress;
			ConfApnName = confApnName;
			ConfApnUser = confApnUser;
			ConfApnPass = confApnPass;
			ImsiFromUnit = imsiFromUnit;
			ImeiFromUnit = imeiFromUnit;
			LastAuthCompCard = lastAuthCompCard;
			LastAuthCompCardName = lastAuthCompCardName;
			LastAuthT = lastAuthT;
			LastVuImgRecId = lastVuImgRecId;
			LastVuImgLockFail = lastVuImgLockFail;
			LastVuImgCompCard = lastVuImgCompCard;
			LastVuImgCompCardName = lastVuImgCompCardName;
			Dpp2UseClocking = dpp2UseClocking;
			DcToDcForwarding = dcToDcForwarding;
			CompCardMiss = compCardMiss;
			LatencyModeSwitchSec = latencyModeSwitchSec;
			LatencyDdsSec = latencyDdsSec;
			ParkedVeh = parkedVeh;
        }

        /// <summary>
        /// Called only by SelectList in the shown code, with arguments in the same order as the
        /// SELECT columns. It takes created as a twelfth parameter and site_allocation as a string,
        /// which keeps it distinct from the public overload.
        /// </summary>
        private TachosysDevice(string serialNumber, string unitType, string compCode, int? siteNo, string descript, int cardUploadInterval, bool clockingEnabled, DateTime firstUse, DateTime lastAccessed, DateTime? lastVehAccess, bool authorised, DateTime created, string imsi, int cardUploadCount, DateTime? cardUploadT, int vehUploadCount, DateTime? vehUploadT, int vuRdCount, string ipAddress, string firmwareVersion, string firmwareLanguage, string networkInfo, string driverCardNumber, int? memCode, string driverCardNumber2, int? memCode2, string registration, uint clockAdjust, int? firmwareUpgradeId, DateTime? firmwareUpgradeStart, DateTime? firmwareUpgradeRecived, DateTime? firmwareUpgradeSent, int? firmwareWaitOnCommand, string siteAllocation, string digidlBadOdo, bool dead, string deadReason, DateTime? lastProvisioned, DateTime? confLastRequest, DateTime? confLastReturned, bool confSendModes, bool confSendDds, byte confCheckTasks, byte confWakeFromSleep, byte confSendLogs, byte confCanAddress, string confApnName, string confApnUser, string confApnPass, string imsiFromUnit, string imeiFromUnit, string lastAuthCompCard, string lastAuthCompCardName, DateTime? lastAuthT, long? lastVuImgRecId, bool? lastVuImgLockFail, string lastVuImgCompCard, string lastVuImgCompCardName, bool? dpp2UseClocking, bool? dcToDcForwarding, bool? compCardMiss, int? latencyModeSwitchSec, int? latencyDdsSec, int? parkedVeh)
        {
            SerialNumber = serialNumber;
            UnitType = unitType;
            CompCode = compCode;
            SiteNo = siteNo;
            Descript = descript;
            CardUploadInterval = cardUploadInterval;
            ClockingEnabled = clockingEnabled;
            FirstUse = firstUse;
            LastAccessed = lastAccessed;
            LastVehAccess = lastVehAccess;
            Authorised = authorised;
            // The only assignment of Created in the shown code; the value comes from the created
            // column.
            Created = created;
            Imsi = imsi;
            CardUploadCount = cardUploadCount;
            CardUploadT = cardUploadT;
            VehUploadCount = vehUploadCount;
            VehUploadT = vehUploadT;
            VuRdCount = vuRdCount;
            IpAddress = ipAddress;
            FirmwareVersion = firmwareVersion;
            FirmwareLanguage = firmwareLanguage;
            NetworkInfo = networkInfo;
            DriverCardNumber = driverCardNumber;
            MemCode = memCode;
            DriverCardNumber2 = driverCardNumber2;
            MemCode2 = memCode2;
            Registration = registration;
            ClockAdjust = clockAdjust;
            FirmwareUpgradeId = firmwareUpgradeId;
            FirmwareUpgradeStart = firmwareUpgradeStart;
            FirmwareUpgradeRecived = firmwareUpgradeRecived;
            FirmwareUpgradeSent = firmwareUpgradeSent;
            FirmwareWaitOnCommand = firmwareWaitOnCommand;
            // Assigning the column text through _siteAllocation runs its parse, so SiteAllocation
            // ends up holding the matching enum member.
            _siteAllocation = siteAllocation;
            DigidlBadOdo = digidlBadOdo;
            Dead = dead;
            DeadReason = deadReason;
            LastProvisioned = lastProvisioned;
            ConfLastRequest = confLastRequest;
            ConfLastReturned = confLastReturned;
            ConfSendModes = confSendModes;
            ConfSendDds = confSendDds;
            ConfCheckTasks = confCheckTasks;
            ConfWakeFromSleep = confWakeFromSleep;
            ConfSendLogs = confSendLogs;
            ConfCanAddress = confCanAddress;
            ConfApnName = confApnName;
            ConfApnUser = confApnUser;
            ConfApnPass = confApnPass;
            ImsiFromUnit = imsiFromUnit;
            ImeiFromUnit = imeiFromUnit;
            LastAuthCompCard = lastAuthCompCard;
            LastAuthCompCardName = lastAuthCompCardName;
            LastAuthT = lastAuthT;
            LastVuImgRecId = lastVuImgRecId;
            LastVuImgLockFail = lastVuImgLockFail;
            LastVuImgCompCard = lastVuImgCompCard;
            LastVuImgCompCardName = lastVuImgCompCardName;
            Dpp2UseClocking = dpp2UseClocking;
            DcToDcForwarding = dcToDcForwarding;
            CompCardMiss = compCardMiss;
            LatencyModeSwitchSec = latencyModeSwitchSec;
            LatencyDdsSec = latencyDdsSec;
            ParkedVeh = parkedVeh;
        }

		#endregion Constructors

		#region DB Methods
		/// <summary>
		/// SqlAtt.GetUpdateQuery builds the statement from this object's attributed properties.
		/// ExecNon runs it, and the same SQL text is then returned to the caller.
		/// </summary>
		public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

		/// <summary>
		/// Delegates with EInsertOption.Insert and returns the executed SQL text.
		/// </summary>
		public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Insert);
        }

        /// <summary>
        /// includePrimaryKey is always true here, so the caller-supplied SerialNumber is written as the key.
        /// insertOption is passed through to the insert query builder.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The statement is executed first and only then returned as text.
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true, insertOption: insertOption);
            sql.ExecNon(query);
            return query;
        }

		/// <summary>
		/// The serial number goes through sql.Esc before it is joined into the WHERE text handed to
		/// SelectList. Returns null when no row matches, otherwise the first row in reader order.
		/// </summary>
		public static TachosysDevice Select(ISql sql, string serialNumber)
        {
            string where = @"serial_number = " + sql.Esc(serialNumber);
            var items = SelectList(sql, where);
            if (items.Count == 0) { return null; }
            return items[0];
        }

		/// <summary>
		/// The device fitted to a company's vehicle, or null when none is.
		/// </summary>
		public static TachosysDevice Select(ISql sql, string compCode, string registration)
		{
			// SelectList is called without a filter, so every row is read and the match happens in
			// memory. C# string == is ordinal and case-sensitive, and two nulls compare equal, so
			// null compCode and null registration match a device whose two columns are both NULL.
			// The work grows with the size of the whole table.
			return SelectList(sql).FirstOrDefault(d => d.CompCode == compCode && d.Registration == registration);
		}

		/// <summary>
		/// A device known only by its serial number, for SqlAtt.PopulateSingle to fill.
		/// </summary>
		public TachosysDevice(string serialNumber)
		{
			// Only SerialNumber is set. Everything else keeps its default: null strings and
			// nullables, false, 0, DateTime.MinValue, and device for SiteAllocation.
			SerialNumber = serialNumber;
		}

		/// <summary>
		/// Filters on the imsi column, not imsi_from_unit, escaping the value with sql.Esc first.
		/// Returns null when nothing matches, otherwise the first row in reader order.
		/// </summary>
		public static TachosysDevice Select_ByImse(ISql sql, string imsi)
		{
			string where = @"imsi = " + sql.Esc(imsi);
			var items = SelectList(sql, where);
			if (items.Count == 0) { return null; }
			return items[0];
		}

 
		/// <summary>
		/// where is raw SQL appended after WHERE, so any value inside it must already be escaped,
		/// as Select and Select_ByImse do with sql.Esc. A null or empty where returns every row,
		/// and no matching rows gives an empty list rather than null.
		/// </summary>
		public static List<TachosysDevice> SelectList(ISql sql, string? where = null)
        {
            List<TachosysDevice> retVal = new List<TachosysDevice>();
            // This column order sets the reader indexes. It must match both the private
            // constructor's parameter order and the j++ sequence below, so a new column has to go
            // into all three at the same position.
            string query = @"SELECT serial_number, unit_type, comp_code, site_no, descript, card_upload_interval, clocking_enabled, first_use, last_accessed, last_veh_access, authorised, created, imsi, card_upload_count, card_upload_t, veh_upload_count, veh_upload_t, vu_rd_count, ip_address, firmware_version, firmware_language, network_info, driver_card_number, mem_code, driver_card_number_2, mem_code_2, registration, clock_adjust, firmware_upgrade_id, firmware_upgrade_start, firmware_upgrade_recived, firmware_upgrade_sent, firmware_wait_on_command, site_allocation, digidl_bad_odo, dead, dead_reason, last_provisioned, conf_last_request, conf_last_returned, conf_send_modes, conf_send_dds, conf_check_tasks, conf_wake_from_sleep, conf_send_logs, conf_can_address, conf_apn_name, conf_apn_user, conf_apn_pass, imsi_from_unit, imei_from_unit, last_auth_comp_card, last_auth_comp_card_name, last_auth_t, last_vu_img_rec_id, last_vu_img_lock_fail, last_vu_img_comp_card, last_vu_img_comp_card_name, dpp2_use_clocking, dc_to_dc_forwarding, comp_card_miss, latency_mode_switch_sec, latency_dds_sec, parked_veh FROM tachosys_device";
            if (!string.IsNullOrEmpty(where)) { query += $" WHERE {where}"; }
            // j is the running column index. C# evaluates arguments left to right, so each j++
            // advances one column: serial_number is read at 0, unit_type at 1 and created at 11.
            int j = 0;
            // The using disposes the reader when the loop ends or when a read throws.
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                {
                    // Reset for each row so every row's reads start at column 0.
                    j = 0;
                    // Each column is read with the method whose type matches its constructor
                    // parameter. The N variants feed nullable parameters and the plain ones feed
                    // non-nullable parameters, so making a column nullable means changing the read
                    // here as well as the parameter and property.
                    TachosysDevice item = new TachosysDevice(
						r.GetString(j++)                                // serial_number - string 
						, r.GetString(j++)                                // unit_type - string 
						, r.GetStringN(j++)                                // comp_code - string 
						, r.GetInt32N(j++)                                // site_no - int 
						, r.GetString(j++)                                // descript - string 
						, r.GetInt32(j++)                                // card_upload_interval - int 
						, r.GetBoolean(j++)                                // clocking_enabled - bool 
						, r.GetDateTime(j++)                                // first_use - DateTime 
						, r.GetDateTime(j++)                                // last_accessed - DateTime 
						, r.GetDateTimeN(j++)                                // last_veh_access - DateTime 
						, r.GetBoolean(j++)                                // authorised - bool 
						, r.GetDateTime(j++)                                // created - DateTime 
						, r.GetStringN(j++)                                // imsi - string 
						, r.GetInt32(j++)                                // card_upload_count - int 
						, r.GetDateTimeN(j++)                                // card_upload_t - DateTime 
						, r.GetInt32(j++)                                // veh_upload_count - int 
						, r.GetDateTimeN(j++)                                // veh_upload_t - DateTime 
						, r.GetInt32(j++)                                // vu_rd_count - int 
						, r.GetString(j++)                                // ip_address - string 
						, r.GetString(j++)                                // firmware_version - string 
						, r.GetStringN(j++)                                // firmware_language - string 
						, r.GetStringN(j++)                                // network_info - string 
						, r.GetStringN(j++)                                // driver_card_number - string 
						, r.GetInt32N(j++)                                // mem_code - int 
						, r.GetStringN(j++)                                // driver_card_number_2 - string 
						, r.GetInt32N(j++)                                // mem_code_2 - int 
						, r.GetStringN(j++)                                // registration - string 
						, r.GetUInt32(j++)                                // clock_adjust - UInt32 
						, r.GetInt32N(j++)                                // firmware_upgrade_id - int 
						, r.GetDateTimeN(j++)                                // firmware_upgrade_start - DateTime 
						, r.GetDateTimeN(j++)                                // firmware_upgrade_recived - DateTime 
						, r.GetDateTimeN(j++)                                // firmware_upgrade_sent - DateTime 
						, r.GetInt32N(j++)                                // firmware_wait_on_command - int 
						, r.GetString(j++)                          // site_allocation - string [device|member]
						, r.GetStringN(j++)                                // digidl_bad_odo - string 
						, r.GetBoolean(j++)                                // dead - bool 
						, r.GetStringN(j++)                                // dead_reason - string 
						, r.GetDateTimeN(j++)                                // last_provisioned - DateTime 
						, r.GetDateTimeN(j++)                                // conf_last_request - DateTime 
						, r.GetDateTimeN(j++)                                // conf_last_returned - DateTime 
						, r.GetBoolean(j++)                                // conf_send_modes - bool 
						, r.GetBoolean(j++)                                // conf_send_dds - bool 
						, r.GetByte(j++)                                // conf_check_tasks - byte 
						, r.GetByte(j++)                                // conf_wake_from_sleep - byte 
						, r.GetByte(j++)                                // conf_send_logs - byte 
						, r.GetByte(j++)                                // conf_can_address - byte 
						, r.GetStringN(j++)                                // conf_apn_name - string 
						, r.GetStringN(j++)                                // conf_apn_user - string 
						, r.GetStringN(j++)                                // conf_apn_pass - string 
						, r.GetStringN(j++)                                // imsi_from_unit - string 
						, r.GetStringN(j++)                                // imei_from_unit - string 
						, r.GetStringN(j++)                                // last_auth_comp_card - string 
						, r.GetStringN(j++)                                // last_auth_comp_card_name - string 
						, r.GetDateTimeN(j++)                                // last_auth_t - DateTime 
						, r.GetInt64N(j++)                                // last_vu_img_rec_id - long 
						, r.GetBooleanN(j++)                                // last_vu_img_lock_fail - bool 
						, r.GetStringN(j++)                                // last_vu_img_comp_card - string 
						, r.GetStringN(j++)                                // last_vu_img_comp_card_name - string 
						, r.GetBooleanN(j++)                                // dpp2_use_clocking - bool 
						, r.GetBooleanN(j++)                                // dc_to_dc_forwarding - bool 
						, r.GetBooleanN(j++)                                // comp_card_miss - bool 
						, r.GetInt32N(j++)                                // latency_mode_switch_sec - int 
						, r.GetInt32N(j++)                                // latency_dds_sec - int 
						, r.GetInt32N(j++)                                // parked_veh - int 
						);
                    // Rows are added in reader order; there is no ORDER BY, so that order is not
                    // fixed by this query.
                    retVal.Add(item);
                }
            }
            return retVal;
        }

		/// <summary>
		/// A null or empty sequence does nothing. Count() enumerates the items once before foreach
		/// enumerates them again, so a lazily built sequence is run twice. The same
		/// includePrimaryKey flag goes to both header and row builders, keeping the column list and
		/// the values aligned.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<TachosysDevice>? items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
        {
            if (items == null || items.Count() == 0) { return; }
            StringBuilder query = new StringBuilder();
            foreach (TachosysDevice item in items)
            {
                // A header is appended whenever the builder is empty, which happens at the start
                // and after each flush, so every executed batch is a complete statement. Later
                // rows in the same batch are joined with ", ".
                if (query.Length == 0) { query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption)); }
                else { query.Append(@", "); }
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The length, counted in characters, is checked after each row. Above 1047552 the
                // batch runs and the builder is cleared. Because the check comes after appending,
                // a batch can pass the threshold by one row: at 1047500 characters, a
                // 100-character row brings it to 1047600, the batch runs, and the next item starts
                // a new header.
                if (query.Length > 1047552) { sql.ExecNon(query); query.Length = 0; }
            }
            // Runs the last partial batch. When the final row has just triggered a flush the
            // builder is empty, so no empty statement is sent.
            if (query.Length > 0)
            {
                sql.ExecNon(query);
            }
        }
        #endregion DB Methods



        /// <summary>
        /// device is the zero member, so it is the value SiteAllocation holds when no constructor
        /// sets it. Each member carries a Description attribute holding the same text as its name.
        /// </summary>
        public enum ESiteAllocation {
                    [Description("device"    )] device ,
                    [Description("member"    )] member ,
                }

        }
}
