using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

// ReSharper disable once CheckNamespace
namespace VelvoVex.Core.DAO.Objects {
	/// <summary>
	/// This is a single entity in the database, from table: tg_client
	//	ColumnType,IsPK,AllowNull,IsEnum
	//	int(11),true,,false		rec_id: Unique ID. 
	//	enum('tm_client','paragon','roadrunner','timeplan','mapmechanics','tmgw','cm_client','vt'),,,true		client_type: What software is the client running.
	//	varchar(100),,,false		comp_code: Computer name (comp_code.comp_name).
	//	datetime,,,false		created: Date and time the client first connected. (Date and time this record was created).
	//	datetime,,,false		updated: Date and time this record was updated. Default: Created
	//	datetime,,true,false		last_session: Date/time of last session.
	//	int(10),,true,false		mem_code: While in a session the companies employee id (mem_code.mem_code).
	//	varchar(50),,,false		client_version: Client software version.
	//	varchar(100),,,false		os_name: Client OS name.
	//	varchar(50),,,false		os_version: Client OS version.
	//	varchar(30),,,false		ip_address: IP address of client.
	//	varchar(255),,,false		pc_name: Computer name assigned to the PC.
	//	varchar(255),,,false		descript: Description of computer.
	//	int(10),,,false		tally: FTP file count.
	//	datetime,,true,false		last_sync: Date/time of last full FTP sync from the TM client. Default: Created
	//	int(10),,,false		unaudited_chart_count: Count of unaudited charts.
	//	int(10),,true,false		paragon_hash: Paragon code for the machine.
	//	varchar(20),,,false		drive_volume_sn: Hard drive volume serial number.
	//	varchar(50),,,false		timezone: Windows local timezone string.
	//	varchar(255),,,false		pg_server: Paragon server dir to which this session belongs.
	//	tinyint(1),,true,false		multi_company: When this row was created was this in a multi Paragon session that was using VelvoVex company profiles.
	//	int(10),,,false		digital_image_count: Count of digital images on the device.
	//	varchar(255),,,false		rr_comp_name: COMPNAME value for this workstation in Roadrunner.
	//	int(10),,,false		session_error_223_count: Session error 223 encountered cound.
	//	varchar(50),,,false		dot_net_version: .NET version number.
	//	varchar(20),,,false		screen_size: H by W (px).
	//	varchar(255),,,false		scanner_name: Scanner product name.
	//	varchar(255),,,false		card_reader_name: Card reader product name.
	//	int(10),,,false		ram: RAM total in MB.
	//	int(10),,,false		cpu: CPU speed in MHz.
	//	varchar(50),,,false		processor_architecture: Processor architecture, e.g. 32bot
	//	int(10),,,false		scanner_threshold_offset: Scanner threshold offset setting.
	//	varchar(255),,,false		scanner_driver_version: Scanner driver version.
	//	varchar(20),,,false		twain_protocol: TWAIN protocol version.
	//	varchar(255),,,false		ws_domain: Domain office website URL.
	//	varchar(20),,,false		twain_api: TWAIN API, e.g. 32 bit or 64 bit.
	//	varchar(20),,,false		app_mode: How TachoMaster client was launched.
	//	tinyint(1),,true,false		ict_compression: Whether or not to use compression for digital image transfers.
	//	tinyint(1),,true,false		ict_no_proxy: Whether or not to not allow use of proxies.
	//	tinyint(1),,true,false		ict_use_ie: Whether or not to use the Internet Explorer proxy settings based on DRIVERS\Internet\Proxy.
	//	tinyint(1),,true,false		ict_force_keepalive: Whether or not to force all HTTP requests to use keep-alive. This will cause downloads on HTTP servers that do not support keepalive to fail.
	//	varchar(255),,true,false		ict_proxy_server: proxy server if needed.
	//	varchar(255),,true,false		ict_proxy_user: proxy server user if needed, NTDOMAIN\USERPROXY
	//	tinyint(1),,true,false		ict_proxy_ntlm: Whether or not the Proxy_User executes the login request from the application context..
	//	tinyint(1),,true,false		ict_expect_100_continue: Whether or not expect the server to return a 100 confirmation code before uploading image data.
	//	int(10),,true,false		ict_timeout: Timeout value for server requests in milliseconds. 0 means wait forever. Default: 120000
	//	tinyint(1),,,false		active: Active.
	//	varchar(255),,,false		data_path: Data path.
	//	int(10),,,false		port: Connection port.
	//	int(10),,true,false		time_drift_secs: How much time in seconds can elapse from the time a customer purchased a licence for a feature until it is allocated.
	//	varchar(50),,true,false		parameters: JSON string containing variable parameters as necessary.
	/// </summary>
	[SqlName("tg_client", false, true, false, false, false)]
	public class TgClient : IDbCrud {
		
		/// <summary>
		/// The column order here is the order PopRec reads by ordinal. SelectList_WithJoin repeats
		/// the same list, so both must stay identical.
		/// </summary>
		private const string SelectFieldList = "SELECT `tg_client`.`rec_id`, `tg_client`.`client_type`, `tg_client`.`comp_code`, `tg_client`.`created`, `tg_client`.`updated`, `tg_client`.`last_session`, `tg_client`.`mem_code`, `tg_client`.`client_version`, `tg_client`.`os_name`, `tg_client`.`os_version`, `tg_client`.`ip_address`, `tg_client`.`pc_name`, `tg_client`.`descript`, `tg_client`.`tally`, `tg_client`.`last_sync`, `tg_client`.`unaudited_chart_count`, `tg_client`.`paragon_hash`, `tg_client`.`drive_volume_sn`, `tg_client`.`timezone`, `tg_client`.`pg_server`, `tg_client`.`multi_company`, `tg_client`.`digital_image_count`, `tg_client`.`rr_comp_name`, `tg_client`.`session_error_223_count`, `tg_client`.`dot_net_version`, `tg_client`.`screen_size`, `tg_client`.`scanner_name`, `tg_client`.`card_reader_name`, `tg_client`.`ram`, `tg_client`.`cpu`, `tg_client`.`processor_architecture`, `tg_client`.`scanner_threshold_offset`, `tg_client`.`scanner_driver_version`, `tg_client`.`twain_protocol`, `tg_client`.`ws_domain`, `tg_client`.`twain_api`, `tg_client`.`app_mode`, `tg_client`.`ict_compression`, `tg_client`.`ict_no_proxy`, `tg_client`.`ict_use_ie`, `tg_client`.`ict_force_keepalive`, `tg_client`.`ict_proxy_server`, `tg_client`.`ict_proxy_user`, `tg_client`.`ict_proxy_ntlm`, `tg_client`.`ict_expect_100_continue`, `tg_client`.`ict_timeout`, `tg_client`.`active`, `tg_client`.`data_path`, `tg_client`.`port`, `tg_client`.`time_drift_secs`, `tg_client`.`parameters` FROM `tg_client`";


		/// <summary>
		/// Unique ID. 
		/// </summary>
		[SqlName("rec_id", true, true, false, false, true)]
		public int RecId { get; private set; }

		/// <summary>
		/// enum value as string: What software is the client running.
		/// </summary>
		[SqlName("client_type", false, true, false, false, false)]
		public string _clientType {
			// The text written to client_type is the enum member's Description, not its name. For
			// example, tmClient is stored as "tm_client".
			get { return ClientType.GetEnumDescription();}
			// Values loaded from the table pass through EnumExtension.Parse. Every label in the
			// client_type column needs a matching member in EClientType.
			set { ClientType = (EClientType)EnumExtension.Parse(typeof(EClientType), value); }
		} 

		/// <summary>
		/// What software is the client running.
		/// </summary>
		public EClientType ClientType { get; set; }

		/// <summary>
		/// Computer name (comp_code.comp_name).
		/// </summary>
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }

		/// <summary>
		/// Date and time the client first connected. (Date and time this record was created).
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }

		/// <summary>
		/// Date and time this record was updated. Default: Created
		/// </summary>
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; set; }

		/// <summary>
		/// Date/time of last session.
		/// </summary>
		[SqlName("last_session", false, true, false, false, false)]
		public DateTime? LastSession { get; set; }

		/// <summary>
		/// While in a session the companies employee id (mem_code.mem_code).
		/// </summary>
		[SqlName("mem_code", false, true, false, false, false)]
		public int? MemCode { get; set; }

		/// <summary>
		/// Client software version.
		/// </summary>
		[SqlName("client_version", false, true, false, false, false)]
		public string ClientVersion { get; set; }

		/// <summary>
		/// Client OS name.
		/// </summary>
		[SqlName("os_name", false, true, false, false, false)]
		public string OsName { get; set; }

		/// <summary>
		/// Client OS version.
		/// </summary>
		[SqlName("os_version", false, true, false, false, false)]
		public string OsVersion { get; set; }

		/// <summary>
		/// IP address of client.
		/// </summary>
		[SqlName("ip_address", false, true, false, false, false)]
		public string IpAddress { get; set; }

		/// <summary>
		/// Computer name assigned to the PC.
		/// </summary>
		[SqlName("pc_name", false, true, false, false, false)]
		public string PcName { get; set; }

		/// <summary>
		/// Description of computer.
		/// </summary>
		[SqlName("descript", false, true, false, false, false)]
		public string Descript { get; set; }

		/// <summary>
		/// FTP file count.
		/// </summary>
		[SqlName("tally", false, true, false, false, false)]
		public int Tally { get; set; }

		/// <summary>
		/// Date/time of last full FTP sync from the TM client. Default: Created
		/// </summary>
		[SqlName("last_sync", false, true, false, false, false)]
		public DateTime? LastSync { get; set; }

		/// <summary>
		/// Count of unaudited charts.
		/// </summary>
		[SqlName("unaudited_chart_count", false, true, false, false, false)]
		public int UnauditedChartCount { get; set; }

		/// <summary>
		/// Paragon code for the machine.
		/// </summary>
		[SqlName("paragon_hash", false, true, false, false, false)]
		public int? ParagonHash { get; set; }

		/// <summary>
		/// Hard drive volume serial number.
		/// </summary>
		[SqlName("drive_volume_sn", false, true, false, false, false)]
		public string DriveVolumeSn { get; set; }

		/// <summary>
		/// Windows local timezone string.
		/// </summary>
		[SqlName("timezone", false, true, false, false, false)]
		public string Timezone { get; set; }

		/// <summary>
		/// Paragon server dir to which this session belongs.
		/// </summary>
		[SqlName("pg_server", false, true, false, false, false)]
		public string PgServer { get; set; }

		/// <summary>
		/// When this row was created was this in a multi Paragon session that was using VelvoVex company profiles.
		/// </summary>
		[SqlName("multi_company", false, true, false, false, false)]
		public sbyte? MultiCompany { get; set; }

		/// <summary>
		/// Count of digital images on the device.
		/// </summary>
		[SqlName("digital_image_count", false, true, false, false, false)]
		public int DigitalImageCount { get; set; }

		/// <summary>
		/// COMPNAME value for this workstation in Roadrunner.
		/// </summary>
		[SqlName("rr_comp_name", false, true, false, false, false)]
		public string RrCompName { get; set; }

		/// <summary>
		/// Session error 223 encountered cound.
		/// </summary>
		[SqlName("session_error_223_count", false, true, false, false, false)]
		public int SessionError223Count { get; set; }

		/// <summary>
		/// .NET version number.
		/// </summary>
		[SqlName("dot_net_version", false, true, false, false, false)]
		public string DotNetVersion { get; set; }

		/// <summary>
		/// H by W (px).
		/// </summary>
		[SqlName("screen_size", false, true, false, false, false)]
		public string ScreenSize { get; set; }

		/// <summary>
		/// Scanner product name.
		/// </summary>
		[SqlName("scanner_name", false, true, false, false, false)]
		public string ScannerName { get; set; }

		/// <summary>
		/// Card reader product name.
		/// </summary>
		[SqlName("card_reader_name", false, true, false, false, false)]
		public string CardReaderName { get; set; }

		/// <summary>
		/// RAM total in MB.
		/// </summary>
		[SqlName("ram", false, true, false, false, false)]
		public int Ram { get; set; }

		/// <summary>
		/// CPU speed in MHz.
		/// </summary>
		[SqlName("cpu", false, true, false, false, false)]
		public int Cpu { get; set; }

		/// <summary>
		/// Processor architecture, e.g. 32bot
		/// </summary>
		[SqlName("processor_architecture", false, true, false, false, false)]
		public string ProcessorArchitecture { get; set; }

		/// <summary>
		/// Scanner threshold offset setting.
		/// </summary>
		[SqlName("scanner_threshold_offset", false, true, false, false, false)]
		public int ScannerThresholdOffset { get; set; }

		/// <summary>
		/// Scanner driver version.
		/// </summary>
		[SqlName("scanner_driver_version", false, true, false, false, false)]
		public string ScannerDriverVersion { get; set; }

		/// <summary>
		/// TWAIN protocol version.
		/// </summary>
		[SqlName("twain_protocol", false, true, false, false, false)]
		public string TwainProtocol { get; set; }

		/// <summary>
		/// Domain office website URL.
		/// </summary>
		[SqlName("ws_domain", false, true, false, false, false)]
		public string WsDomain { get; set; }

		/// <summary>
		/// TWAIN API, e.g. 32 bit or 64 bit.
		/// </summary>
		[SqlName("twain_api", false, true, false, false, false)]
		public string TwainApi { get; set; }

		/// <summary>
		/// How TachoMaster client was launched.
		/// </summary>
		[SqlName("app_mode", false, true, false, false, false)]
		public string AppMode { get; set; }

		/// <summary>
		/// Whether or not to use compression for digital image transfers.
		/// </summary>
		[SqlName("ict_compression", false, true, false, false, false)]
		public bool? IctCompression { get; set; }

		/// <summary>
		/// Whether or not to not allow use of proxies.
		/// </summary>
		[SqlName("ict_no_proxy", false, true, false, false, false)]
		public bool? IctNoProxy { get; set; }

		/// <summary>
		/// Whether or not to use the Internet Explorer proxy settings based on DRIVERS\Internet\Proxy.
		/// </summary>
		[SqlName("ict_use_ie", false, true, false, false, false)]
		public bool? IctUseIe { get; set; }

		/// <summary>
		/// Whether or not to force all HTTP requests to use keep-alive. This will cause downloads on HTTP servers that do not support keepalive to fail.
		/// </summary>
		[SqlName("ict_force_keepalive", false, true, false, false, false)]
		public bool? IctForceKeepalive { get; set; }

		/// <summary>
		/// proxy server if needed.
		/// </summary>
		[SqlName("ict_proxy_server", false, true, false, false, false)]
		public string IctProxyServer { get; set; }

		/// <summary>
		/// proxy server user if needed, NTDOMAIN\USERPROXY
		/// </summary>
		[SqlName("ict_proxy_user", false, true, false, false, false)]
		public string IctProxyUser { get; set; }

		/// <summary>
		/// Whether or not the Proxy_User executes the login request from the application context..
		/// </summary>
		[SqlName("ict_proxy_ntlm", false, true, false, false, false)]
		public bool? IctProxyNtlm { get; set; }

		/// <summary>
		/// Whether or not expect the server to return a 100 confirmation code before uploading image data.
		/// </summary>
		[SqlName("ict_expect_100_continue", false, true, false, false, false)]
		public bool? IctExpect100Continue { get; set; }

		/// <summary>
		/// Timeout value for server requests in milliseconds. 0 means wait forever. Default: 120000
		/// </summary>
		[SqlName("ict_timeout", false, true, false, false, false)]
		public int? IctTimeout { get; set; }

		/// <summary>
		/// Active.
		/// </summary>
		[SqlName("active", false, true, false, false, false)]
		public bool Active { get; set; }

		/// <summary>
		/// Data path.
		/// </summary>
		[SqlName("data_path", false, true, false, false, false)]
		public string DataPath { get; set; }

		/// <summary>
		/// Connection port.
		/// </summary>
		[SqlName("port", false, true, false, false, false)]
		public int Port { get; set; }

		/// <summary>
		/// How much time in seconds can elapse from the time a customer purchased a licence for a feature until it is allocated.
		/// </summary>
		[SqlName("time_drift_secs", false, true, false, false, false)]
		public int? TimeDriftSecs { get; set; }

		/// <summary>
		/// JSON string containing variable parameters as necessary.
		/// </summary>
		[SqlName("parameters", false, true, false, false, false)]
		public string Parameters { get; set; }



		/// <summary>
		/// For debugging and application logging. Outputs class elements.
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			// Only the primary key is shown, which keeps log lines short when a whole record is
			// not needed.
			return string.Format("[PK RecId='{0}' ]", RecId);
		}

		/// <summary>
		/// For debugging and application logging. Outputs class elements.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString() {
			// Created and Updated are left out of this output, but the two nullable dates are
			// included.
			return string.Format("[TgClient RecId='{0}' ClientType='{1}' CompCode='{2}' LastSession='{3}' MemCode='{4}' ClientVersion='{5}' OsName='{6}' OsVersion='{7}' IpAddress='{8}' PcName='{9}' Descript='{10}' Tally='{11}' LastSync='{12}' UnauditedChartCount='{13}' ParagonHash='{14}' DriveVolumeSn='{15}' Timezone='{16}' PgServer='{17}' MultiCompany='{18}' DigitalImageCount='{19}' RrCompName='{20}' SessionError223Count='{21}' DotNetVersion='{22}' ScreenSize='{23}' ScannerName='{24}' CardReaderName='{25}' Ram='{26}' Cpu='{27}' ProcessorArchitecture='{28}' ScannerThresholdOffset='{29}' ScannerDriverVersion='{30}' TwainProtocol='{31}' WsDomain='{32}' TwainApi='{33}' AppMode='{34}' IctCompression='{35}' IctNoProxy='{36}' IctUseIe='{37}' IctForceKeepalive='{38}' IctProxyServer='{39}' IctProxyUser='{40}' IctProxyNtlm='{41}' IctExpect100Continue='{42}' IctTimeout='{43}' Active='{44}' DataPath='{45}' Port='{46}' TimeDriftSecs='{47}' Parameters='{48}' ]", RecId, ClientType, CompCode, LastSession.MyDt(), MemCode, ClientVersion, OsName, OsVersion, IpAddress, PcName, Descript, Tally, LastSync.MyDt(), UnauditedChartCount, ParagonHash, DriveVolumeSn, Timezone, PgServer, MultiCompany, DigitalImageCount, RrCompName, SessionError223Count, DotNetVersion, ScreenSize, ScannerName, CardReaderName, Ram, Cpu, ProcessorArchitecture, ScannerThresholdOffset, ScannerDriverVersion, TwainProtocol, WsDomain, TwainApi, AppMode, IctCompression, IctNoProxy, IctUseIe, IctForceKeepalive, IctProxyServer, IctProxyUser, IctProxyNtlm, IctExpect100Continue, IctTimeout, Active, DataPath, Port, TimeDriftSecs, Parameters);
		}

		/// <summary>
		/// Helper constructor.
		/// </summary>
		[DebuggerStepThrough]
		public TgClient(EClientType clientType, string compCode, DateTime? lastSession, int? memCode, string clientVersion, string osName, string osVersion, string ipAddress, string pcName, string descript, int tally, DateTime? lastSync, int unauditedChartCount, int? paragonHash, string driveVolumeSn, string timezone, string pgServer, sbyte? multiCompany, int digitalImageCount, string rrCompName, int sessionError223Count, string dotNetVersion, string screenSize, string scannerName, string cardReaderName, int ram, int cpu, string processorArchitecture, int scannerThresholdOffset, string scannerDriverVersion, string twainProtocol, string wsDomain, string twainApi, string appMode, bool? ictCompression, bool? ictNoProxy, bool? ictUseIe, bool? ictForceKeepalive, string ictProxyServer, string ictProxyUser, bool? ictProxyNtlm, bool? ictExpect100Continue, int? ictTimeout, bool active, string dataPath, int port, int? timeDriftSecs, string parameters) {
			// RecId is not set here and stays 0 until Insert assigns it. Created and Updated keep
			// their default DateTime values.
			this.ClientType = clientType;
			this.CompCode = compCode;
			this.LastSession = lastSession;
			this.MemCode = memCode;
			this.ClientVersion = clientVersion;
			this.OsName = osName;
			this.OsVersion = osVersion;
			this.IpAddress = ipAddress;
			this.PcName = pcName;
			this.Descript = descript;
			this.Tally = tally;
			this.LastSync = lastSync;
			this.UnauditedChartCount = unauditedChartCount;
			this.ParagonHash = paragonHash;
			this.DriveVolumeSn = driveVolumeSn;
			this.Timezone = timezone;
			this.PgServer = pgServer;
			this.MultiCompany = multiCompany;
			this.DigitalImageCount = digitalImageCount;
			this.RrCompName = rrCompName;
			this.SessionError223Count = sessionError223Count;
			this.DotNetVersion = dotNetVersion;
			this.ScreenSize = screenSize;
			this.ScannerName = scannerName;
			this.CardReaderName = cardReaderName;
			this.Ram = ram;
			this.Cpu = cpu;
			this.ProcessorArchitecture = processorArchitecture;
			this.ScannerThresholdOffset = scannerThresholdOffset;
			this.ScannerDriverVersion = scannerDriverVersion;
			this.TwainProtocol = twainProtocol;
			this.WsDomain = wsDomain;
			this.TwainApi = twainApi;
			this.AppMode = appMode;
			this.IctCompression = ictCompression;
			this.IctNoProxy = ictNoProxy;
			this.IctUseIe = ictUseIe;
			this.IctForceKeepalive = ictForceKeepalive;
			this.IctProxyServer = ictProxyServer;
			this.IctProxyUser = ictProxyUser;
			this.IctProxyNtlm = ictProxyNtlm;
			this.IctExpect100Continue = ictExpect100Continue;
			this.IctTimeout = ictTimeout;
			this.Active = active;
			this.DataPath = dataPath;
			this.Port = port;
			this.TimeDriftSecs = timeDriftSecs;
			this.Parameters = parameters;
		}

		/// <summary>
		/// Private constructor for cloning.
		/// </summary>
		[DebuggerStepThrough]
		private TgClient(int recId, string clientType, string compCode, DateTime created, DateTime updated, DateTime? lastSession, int? memCode, string clientVersion, string osName, string osVersion, string ipAddress, string pcName, string descript, int tally, DateTime? lastSync, int unauditedChartCount, int? paragonHash, string driveVolumeSn, string timezone, string pgServer, sbyte? multiCompany, int digitalImageCount, string rrCompName, int sessionError223Count, string dotNetVersion, string screenSize, string scannerName, string cardReaderName, int ram, int cpu, string processorArchitecture, int scannerThresholdOffset, string scannerDriverVersion, string twainProtocol, string wsDomain, string twainApi, string appMode, bool? ictCompression, bool? ictNoProxy, bool? ictUseIe, bool? ictForceKeepalive, string ictProxyServer, string ictProxyUser, bool? ictProxyNtlm, bool? ictExpect100Continue, int? ictTimeout, bool active, string dataPath, int port, int? timeDriftSecs, string parameters) {
			// This constructor is used only by PopRec to rebuild a row exactly as stored,
			// including the key and both timestamps.
			this.RecId = recId;
			// Assigning through _clientType rather than ClientType is what converts the stored
			// label into the enum.
			this._clientType = clientType;
			this.CompCode = compCode;
			this.Created = created;
			this.Updated = updated;
			this.LastSession = lastSession;
			this.MemCode = memCode;
			this.ClientVersion = clientVersion;
			this.OsName = osName;
			this.OsVersion = osVersion;
			this.IpAddress = ipAddress;
			this.PcName = pcName;
			this.Descript = descript;
			this.Tally = tally;
			this.LastSync = lastSync;
			this.UnauditedChartCount = unauditedChartCount;
			this.ParagonHash = paragonHash;
			this.DriveVolumeSn = driveVolumeSn;
			this.Timezone = timezone;
			this.PgServer = pgServer;
			this.MultiCompany = multiCompany;
			this.DigitalImageCount = digitalImageCount;
			this.RrCompName = rrCompName;
			this.SessionError223Count = sessionError223Count;
			this.DotNetVersion = dotNetVersion;
			this.ScreenSize = screenSize;
			this.ScannerName = scannerName;
			this.CardReaderName = cardReaderName;
			this.Ram = ram;
			this.Cpu = cpu;
			this.ProcessorArchitecture = processorArchitecture;
			this.ScannerThresholdOffset = scannerThresholdOffset;
			this.ScannerDriverVersion = scannerDriverVersion;
			this.TwainProtocol = twainProtocol;
			this.WsDomain = wsDomain;
			this.TwainApi = twainApi;
			this.AppMode = appMode;
			this.IctCompression = ictCompression;
			this.IctNoProxy = ictNoProxy;
			this.IctUseIe = ictUseIe;
			this.IctForceKeepalive = ictForceKeepalive;
			this.IctProxyServer = ictProxyServer;
			this.IctProxyUser = ictProxyUser;
			this.IctProxyNtlm = ictProxyNtlm;
			this.IctExpect100Continue = ictExpect100Continue;
			this.IctTimeout = ictTimeout;
			this.Active = active;
			this.DataPath = dataPath;
			this.Port = port;
			this.TimeDriftSecs = timeDriftSecs;
			this.Parameters = parameters;
		}

		/// <summary>
		/// Update this row with the current class values.
		/// </summary>
		[DebuggerStepThrough]
		public String Update(ISql sql) {
			// The generated query text is returned as well as executed. This method never touches
			// the cache, so a cached copy of this row keeps its old values until it expires or is
			// replaced.
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		
		/// <summary>
		/// Insert this row with the current class values.
		/// </summary>
		[DebuggerStepThrough]
		public String Insert(ISql sql) {
			return this.Insert(sql, SqlAtt.EInsertOption.InsertStandard);
		}
		
		/// <summary>
		/// Insert this row with the current class values.
		/// </summary>
		[DebuggerStepThrough]
		public String Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			// The false argument lines up with the includePrimaryKey flag that BulkInsert passes
			// to the header builder. rec_id is therefore left for the database to assign, which is
			// why the generated id is read back next.
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID has to be read right after the insert on the same ISql, so that it
			// refers to this row. The cast narrows it to the int that rec_id maps to.
			this.RecId = (int)sql.LastInsertID;
			return query;
		}
		
		/// <summary>
		/// Select a single row into this object instant using the supplied primary key.
		/// </summary>
		[DebuggerStepThrough]
		public static TgClient Select(ISql sql, int recId, bool useCache = false) {
			// With the cache on, the key is "PK_" plus the id, the same key SelectList_Int uses.
			// The object returned is the cached instance itself, so changes made to it are seen by
			// later cached reads until the entry expires.
			if (useCache) {
				string cacheKey = "PK_" + recId;
				var cacheRec = _cache.Get(cacheKey);
				if (cacheRec != null) {
					return cacheRec;
				}
				// This loads with the cache off to avoid recursion. The result is stored even when
				// it is null. A null Item reads back as a miss, so an id with no row is queried
				// again on every call.
				cacheRec = Select(sql, recId, false);
				_cache.Set(cacheKey, cacheRec);
				return cacheRec;
			}
			// Only the id value is escaped. The rest of the statement is fixed text.
			var query = SelectFieldList + " WHERE `tg_client`.`rec_id` = " + sql.Esc(recId);
			using (var r = sql.Exec(query)) {
				// rec_id is the primary key, so at most one row is read. Null means no row has
				// that id.
				if (r.Read()) {
					return PopRec(r);
				}
				return null;
			}
		}
		
		/// <summary>
		/// Select all rows in this table as a list of row objects.
		/// </summary>
		[DebuggerStepThrough]
		public static List<TgClient> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
			// The where text is appended verbatim after " WHERE ", so any values in it must
			// already be escaped with sql.Esc. A null or empty where selects every row in the
			// table. The SqlFieldNames properties give table-qualified column names for building
			// it.
			string query = SelectFieldList;
			if (!String.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		/// <summary>
		/// Select all rows in this table as a list of row objects.
		/// </summary>
		[DebuggerStepThrough]
		public static List<TgClient> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
			// This repeats SelectFieldList column for column, so PopRec's ordinals hold. Only
			// tg_client columns are selected, so joined tables can filter rows but add no fields.
			// The join text follows "JOIN " directly and must carry its own table and ON clause. A
			// join that matches one client several times returns that client several times.
			string query = "SELECT `tg_client`.`rec_id`, `tg_client`.`client_type`, `tg_client`.`comp_code`, `tg_client`.`created`, `tg_client`.`updated`, `tg_client`.`last_session`, `tg_client`.`mem_code`, `tg_client`.`client_version`, `tg_client`.`os_name`, `tg_client`.`os_version`, `tg_client`.`ip_address`, `tg_client`.`pc_name`, `tg_client`.`descript`, `tg_client`.`tally`, `tg_client`.`last_sync`, `tg_client`.`unaudited_chart_count`, `tg_client`.`paragon_hash`, `tg_client`.`drive_volume_sn`, `tg_client`.`timezone`, `tg_client`.`pg_server`, `tg_client`.`multi_company`, `tg_client`.`digital_image_count`, `tg_client`.`rr_comp_name`, `tg_client`.`session_error_223_count`, `tg_client`.`dot_net_version`, `tg_client`.`screen_size`, `tg_client`.`scanner_name`, `tg_client`.`card_reader_name`, `tg_client`.`ram`, `tg_client`.`cpu`, `tg_client`.`processor_architecture`, `tg_client`.`scanner_threshold_offset`, `tg_client`.`scanner_driver_version`, `tg_client`.`twain_protocol`, `tg_client`.`ws_domain`, `tg_client`.`twain_api`, `tg_client`.`app_mode`, `tg_client`.`ict_compression`, `tg_client`.`ict_no_proxy`, `tg_client`.`ict_use_ie`, `tg_client`.`ict_force_keepalive`, `tg_client`.`ict_proxy_server`, `tg_client`.`ict_proxy_user`, `tg_client`.`ict_proxy_ntlm`, `tg_client`.`ict_expect_100_continue`, `tg_client`.`ict_timeout`, `tg_client`.`active`, `tg_client`.`data_path`, `tg_client`.`port`, `tg_client`.`time_drift_secs`, `tg_client`.`parameters` FROM `tg_client` JOIN " + join;
			if (!String.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}
		
		/// <summary>
		/// SelectList and SelectList_WithJoin share this method, so both load rows and fill the
		/// cache in the same way.
		/// </summary>
		private static List<TgClient> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			var rows = new List<TgClient>();
			using (var r = sql.Exec(query)) {
				while (r.Read()) {
					rows.Add(PopRec(r));
				}
			}
			// Caching runs only after the reader has been fully read and disposed. Rows that share
			// a RecId overwrite one another, and the last one read is kept.
			if (addResultToCache) {
				foreach (var row in rows) {
					string cacheKey = "PK_" + row.RecId;
					_cache.Set(cacheKey, row);
				}
			}
			return rows;
		}
		
		private static TgClient PopRec(IRtMySqlDataReader r) {
			// Each ordinal here is the column's position in SelectFieldList and in the join query
			// of SelectList_WithJoin. Reordering, adding or removing a column in either list
			// shifts every later index, so the lists and this call must change together. The N
			// readers are used for the columns that allow NULL. Ordinal 1 is passed as raw text
			// and turned into the enum by the _clientType setter.
			return new TgClient(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetDateTime(3), r.GetDateTime(4), r.GetDateTimeN(5), r.GetInt32N(6), r.GetString(7), r.GetString(8), r.GetString(9), r.GetString(10), r.GetString(11), r.GetString(12), r.GetInt32(13), r.GetDateTimeN(14), r.GetInt32(15), r.GetInt32N(16), r.GetString(17), r.GetString(18), r.GetString(19), r.GetSByteN(20), r.GetInt32(21), r.GetString(22), r.GetInt32(23), r.GetString(24), r.GetString(25), r.GetString(26), r.GetString(27), r.GetInt32(28), r.GetInt32(29), r.GetString(30), r.GetInt32(31), r.GetString(32), r.GetString(33), r.GetString(34), r.GetString(35), r.GetString(36), r.GetBooleanN(37), r.GetBooleanN(38), r.GetBooleanN(39), r.GetBooleanN(40), r.GetStringN(41), r.GetStringN(42), r.GetBooleanN(43), r.GetBooleanN(44), r.GetInt32N(45), r.GetBoolean(46), r.GetString(47), r.GetInt32(48), r.GetInt32N(49), r.GetStringN(50));
		}
		
		/// <summary>
		/// Insert many rows of data. This method has been added for efficiency to help insert
		/// in bulk. When the query grows beyond the bulk insert size limit, it is executed,
		/// cleared, and more rows are added until all rows are inserted.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgClient> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.InsertStandard) {
			// Count() walks the sequence, and the foreach walks it again, so a deferred query is
			// evaluated twice. A null or empty sequence sends no statement at all. Unlike Insert,
			// this method never writes the generated rec_id back onto the items.
			if (items == null || items.Count() == 0) {
				return;
			}
			var sb = new StringBuilder();
			foreach (var item in items) {
				// The header is written whenever the builder is empty: at the start and again
				// after each flush. This makes every chunk a complete INSERT statement. Each
				// chunk's header is built from the first item in that chunk.
				if (sb.Length == 0) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// 1047552 is 1048576 − 1024, one mebibyte less one kibibyte. The check runs after
				// a row is appended, so a statement can end up one row longer than this limit
				// before it is sent.
				if (sb.Length > 1047552) {
					// In case the packet size is too large, then split it up into chunks.
					sql.ExecNon(sb);
					// Clearing the builder here makes the next item start a new header.
					sb.Length = 0;
				}
			}
			// Save the rest if it didn't fall on the bulk insert upper limit.
			if (sb.Length > 0) {
				// This sends the rows left over after the last flush, and also the whole batch
				// when it never reached the limit.
				sql.ExecNon(sb);
			}
		}
		
		/// <summary>
		/// The cache is static and therefore shared by every caller in the process. It holds rows
		/// keyed by "PK_" plus rec_id. The lock on _items is what keeps concurrent Get and Set
		/// calls consistent.
		/// </summary>
		private static readonly Cache _cache = new Cache();
		
		private class Cache : IAutoCache {
			
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();
			
			public IEnumerable<ICacheRec> Items {
				get {
					// The values are copied under the lock, so callers can iterate the result
					// while other threads keep changing the dictionary.
					lock (_items) {
						var ret = new List<ICacheRec>(_items.Count);
						foreach (var rec in _items.Values) {
							ret.Add(rec);
						}
						return ret;
					}
				}
			}
			
			public TimeSpan MaxCacheAge { get; set; }
			
			public Cache() {
				// The maximum age is not fixed here. It is whatever AutoCache returns when this
				// cache registers.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}
			
			public string CacheTableName { get { return "tg_client"; } }
			
			public void Flush() {
				lock (_items) {
					_items.Clear();
				}
			}
			
			public int Count() {
				return _items.Count();
			}
			
			/// <summary>
			/// A miss, an entry cleared by expiry and an expired entry all return null, so callers
			/// cannot tell them apart.
			/// </summary>
			public TgClient Get(string cacheKey) {
				lock (_items) {
	 				if (!_items.ContainsKey(cacheKey)) {
						return null;
					}
					var rec = _items[cacheKey];
					if (rec == null) {
						return null;
					}
					// Age is measured against UtcNow, so local clock changes such as daylight
					// saving do not lengthen or shorten an entry's life. An entry is served only
					// while it is younger than the registered MaxCacheAge. For example, with a
					// five-minute age, a row cached at 10:00:00 UTC is returned until just before
					// 10:05:00.
					if (rec.Age < MaxCacheAge) {
						return rec.Item;
					}
					// An expired entry is overwritten with null rather than removed, so its key
					// stays in the dictionary. Later Gets see the null and report a miss until Set
					// stores a fresh record.
					_items[cacheKey] = null;
					return null;
				}
			}
			
			public void Set(string cacheKey, TgClient rec) {
				// The record is built before taking the lock. Its age counts from this moment, not
				// from when the row was read from the database.
				var recToStore = new CacheRec(cacheKey, rec);
				lock (_items) {
					// Set either adds a new key or replaces the existing entry, including one left
					// as null by an earlier expiry.
					if (!_items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, recToStore);
					} else {
						_items[cacheKey] = recToStore;
					}
				}
			}
			
			public override string ToString() {
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}
		
		private class CacheRec : ICacheRec {
			
			public string CacheKey { get; private set; }
			
			public TgClient Item { get; private set; }
			
			public object ItemAsObject { get { return this.Item; } }
			
			public DateTime Created { get; private set; }
			
			/// <summary>
			/// UtcNow is used to match the Created value set in the constructor.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
			
			public CacheRec(string cacheKey, TgClient rec) {
				this.CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}
			
			public override string ToString() {
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}
				
		
		/// <summary>
		/// The table name is returned backtick-quoted, so it can be placed straight into
		/// hand-written SQL.
		/// </summary>
		public static string SqlTableName {
			get {
				return "`tg_client`";
			}
		}
		
		/// <summary>
		/// Each name is table-qualified and backtick-quoted. This keeps columns unambiguous in the
		/// where and join text passed to SelectList_WithJoin, where other tables may share column
		/// names.
		/// </summary>
		public static class SqlFieldNames {
			public static string RecId {
				get {
					return "`tg_client`.`rec_id`";
				}
			}
			public static string ClientType {
				get {
					return "`tg_client`.`client_type`";
				}
			}
			public static string CompCode {
				get {
					return "`tg_client`.`comp_code`";
				}
			}
			public static string Created {
				get {
					return "`tg_client`.`created`";
				}
			}
			public static string Updated {
				get {
					return "`tg_client`.`updated`";
				}
			}
			public static string LastSession {
				get {
					return "`tg_client`.`last_session`";
				}
			}
			public static string MemCode {
				get {
					return "`tg_client`.`mem_code`";
				}
			}
			public static string ClientVersion {
				get {
					return "`tg_client`.`client_version`";
				}
			}
			public static string OsName {
				get {
					return "`tg_client`.`os_name`";
				}
			}
			public static string OsVersion {
				get {
					return "`tg_client`.`os_version`";
				}
			}
			public static string IpAddress {
				get {
					return "`tg_client`.`ip_address`";
				}
			}
			public static string PcName {
				get {
					return "`tg_client`.`pc_name`";
				}
			}
			public static string Descript {
				get {
					return "`tg_client`.`descript`";
				}
			}
			public static string Tally {
				get {
					return "`tg_client`.`tally`";
				}
			}
			public static string LastSync {
				get {
					return "`tg_client`.`last_sync`";
				}
			}
			public static string UnauditedChartCount {
				get {
					return "`tg_client`.`unaudited_chart_count`";
				}
			}
			public static string ParagonHash {
				get {
					return "`tg_client`.`paragon_hash`";
				}
			}
			public static string DriveVolumeSn {
				get {
					return "`tg_client`.`drive_volume_sn`";
				}
			}
			public static string Timezone {
				get {
					return "`tg_client`.`timezone`";
				}
			}
			public static string PgServer {
				get {
					return "`tg_client`.`pg_server`";
				}
			}
			public static string MultiCompany {
				get {
					return "`tg_client`.`multi_company`";
				}
			}
			public static string DigitalImageCount {
				get {
					return "`tg_client`.`digital_image_count`";
				}
			}
			public static string RrCompName {
				get {
					return "`tg_client`.`rr_comp_name`";
				}
			}
			public static string SessionError223Count {
				get {
					return "`tg_client`.`session_error_223_count`";
				}
			}
			public static string DotNetVersion {
				get {
					return "`tg_client`.`dot_net_version`";
				}
			}
			public static string ScreenSize {
				get {
					return "`tg_client`.`screen_size`";
				}
			}
			public static string ScannerName {
				get {
					return "`tg_client`.`scanner_name`";
				}
			}
			public static string CardReaderName {
				get {
					return "`tg_client`.`card_reader_name`";
				}
			}
			public static string Ram {
				get {
					return "`tg_client`.`ram`";
				}
			}
			public static string Cpu {
				get {
					return "`tg_client`.`cpu`";
				}
			}
			public static string ProcessorArchitecture {
				get {
					return "`tg_client`.`processor_architecture`";
				}
			}
			public static string ScannerThresholdOffset {
				get {
					return "`tg_client`.`scanner_threshold_offset`";
				}
			}
			public static string ScannerDriverVersion {
				get {
					return "`tg_client`.`scanner_driver_version`";
				}
			}
			public static string TwainProtocol {
				get {
					return "`tg_client`.`twain_protocol`";
				}
			}
			public static string WsDomain {
				get {
					return "`tg_client`.`ws_domain`";
				}
			}
			public static string TwainApi {
				get {
					return "`tg_client`.`twain_api`";
				}
			}
			public static string AppMode {
				get {
					return "`tg_client`.`app_mode`";
				}
			}
			public static string IctCompression {
				get {
					return "`tg_client`.`ict_compression`";
				}
			}
			public static string IctNoProxy {
				get {
					return "`tg_client`.`ict_no_proxy`";
				}
			}
			public static string IctUseIe {
				get {
					return "`tg_client`.`ict_use_ie`";
				}
			}
			public static string IctForceKeepalive {
				get {
					return "`tg_client`.`ict_force_keepalive`";
				}
			}
			public static string IctProxyServer {
				get {
					return "`tg_client`.`ict_proxy_server`";
				}
			}
			public static string IctProxyUser {
				get {
					return "`tg_client`.`ict_proxy_user`";
				}
			}
			public static string IctProxyNtlm {
				get {
					return "`tg_client`.`ict_proxy_ntlm`";
				}
			}
			public static string IctExpect100Continue {
				get {
					return "`tg_client`.`ict_expect_100_continue`";
				}
			}
			public static string IctTimeout {
				get {
					return "`tg_client`.`ict_timeout`";
				}
			}
			public static string Active {
				get {
					return "`tg_client`.`active`";
				}
			}
			public static string DataPath {
				get {
					return "`tg_client`.`data_path`";
				}
			}
			public static string Port {
				get {
					return "`tg_client`.`port`";
				}
			}
			public static string TimeDriftSecs {
				get {
					return "`tg_client`.`time_drift_secs`";
				}
			}
			public static string Parameters {
				get {
					return "`tg_client`.`parameters`";
				}
			}
		}
		
		/// <summary>
		/// Each Description must equal a label of the MySQL enum column exactly. The member names
		/// differ from those labels, for example cmClient for "cm_client". A new client type has to
		/// be added to both the column and this enum.
		/// </summary>
		public enum EClientType {
			/// <summary>
			/// tm_client 
			/// </summary>
			[Description("tm_client")]
			tmClient,
			/// <summary>
			/// paragon 
			/// </summary>
			[Description("paragon")]
			paragon,
			/// <summary>
			/// roadrunner 
			/// </summary>
			[Description("roadrunner")]
			roadrunner,
			/// <summary>
			/// timeplan 
			/// </summary>
			[Description("timeplan")]
			timeplan,
			/// <summary>
			/// mapmechanics 
			/// </summary>
			[Description("mapmechanics")]
			mapmechanics,
			/// <summary>
			/// tmgw 
			/// </summary>
			[Description("tmgw")]
			tmgw,
			/// <summary>
			/// cm_client 
			/// </summary>
			[Description("cm_client")]
			cmClient,
			/// <summary>
			/// vt 
			/// </summary>
			[Description("vt")]
			vt,
			
		}
		
	}
	
}
