/*
 * Maps rows of the at_chart_img table to objects and writes them back. SelectList runs one fixed
 * SELECT over all 62 columns and reads each row by position into the full constructor, which sets
 * every property. Four columns hold enum text and pass through string bridge properties that turn
 * text into enum values and back. Insert and Update give the whole object to SqlAtt for the SQL
 * text and run it on the caller's ISql connection. The column list in the SELECT, the order of
 * reader calls and the constructor's parameter order must always change together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
// ReSharper disable All
// Ignore Spelling: YS Lhd

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// The table name here is the same one that SelectList's SELECT text names in its FROM clause.
	/// </summary>
	[SqlName("at_chart_img")]
	public class AtChartImg
	{
		#region Properties
	
		/// <summary>
		/// Primary key of the row. Insert sets it from the connection after the row is written.
		/// Select and the one-argument constructor take an int, so they only reach ids in int
		/// range.
		/// </summary>
		[SqlName("rec_id", PrimaryKey: true)]
		public long RecId { get; private set; }
	
		[SqlName("rrid")]
		public int? Rrid { get; private set; }
	
		[SqlName("scanned")]
		public DateTime Scanned { get; private set; }
	
		[SqlName("scanned_by")]
		public string ScannedBy { get; private set; }
	
		[SqlName("scanned_by_mem_code")]
		public int? ScannedByMemCode { get; private set; }
	
		[SqlName("scanner_comp_code")]
		public string ScannerCompCode { get; private set; }
	
		[SqlName("file_format")]
		public string FileFormat { get; private set; }
	
		[SqlName("file_size")]
		public uint FileSize { get; private set; }
	
		[SqlName("uploaded")]
		public DateTime? Uploaded { get; private set; }
	
		[SqlName("posted")]
		public DateTime Posted { get; private set; }
	
		/// <summary>
		/// The only property whose SqlName has four extra positional flags; what they mean is
		/// defined by SqlName, so read that before copying them onto another column.
		/// </summary>
		[SqlName("last_update", false, true, false, true)]
		public DateTime LastUpdate { get; private set; }
	
		/// <summary>
		/// String bridge for the parse_state column. The getter returns the Description text of
		/// ParseState, and the setter passes the text to EnumExtension.Parse and casts the result.
		/// Renaming a Description therefore changes the text this property produces.
		/// </summary>
		[SqlName("parse_state")]
		public string _parseState
		{
			get { return (ParseState.GetEnumDescription()); }
			set { ParseState = (EParseState) EnumExtension.Parse(typeof(EParseState), value); }
		}
		/// <summary>
		/// Typed view of parse_state with no SqlName of its own. Until a value is set it holds
		/// `not`, the member at value 0.
		/// </summary>
		public EParseState ParseState { get; private set; }
		
	
		[SqlName("veh_code")]
		public string VehCode { get; private set; }
	
		[SqlName("veh_code_2")]
		public string VehCode2 { get; private set; }
	
		[SqlName("veh_code_3")]
		public string VehCode3 { get; private set; }
	
		[SqlName("veh_code_4")]
		public string VehCode4 { get; private set; }
	
		[SqlName("veh_code_5")]
		public string VehCode5 { get; private set; }
	
		[SqlName("start_place")]
		public string StartPlace { get; private set; }
	
		[SqlName("end_place")]
		public string EndPlace { get; private set; }
	
		[SqlName("start_duty")]
		public DateTime StartDuty { get; private set; }
	
		[SqlName("end_duty")]
		public DateTime EndDuty { get; private set; }
	
		[SqlName("start_odometer")]
		public uint StartOdometer { get; private set; }
	
		[SqlName("end_odometer")]
		public uint EndOdometer { get; private set; }
	
		[SqlName("actual_distance")]
		public uint ActualDistance { get; private set; }
	
		[SqlName("analysed")]
		public DateTime? Analysed { get; private set; }
	
		[SqlName("centre_field_populated")]
		public DateTime? CentreFieldPopulated { get; private set; }
	
		[SqlName("audited")]
		public DateTime? Audited { get; private set; }
	
		[SqlName("submitted_tachomaster")]
		public DateTime? SubmittedTachomaster { get; private set; }
	
		[SqlName("submitted_fleetmaster")]
		public DateTime? SubmittedFleetmaster { get; private set; }
	
		[SqlName("analysed_by")]
		public string AnalysedBy { get; private set; }
	
		[SqlName("analysed_by_mem_code")]
		public int? AnalysedByMemCode { get; private set; }
	
		[SqlName("centre_field_populated_by")]
		public string CentreFieldPopulatedBy { get; private set; }
	
		[SqlName("centre_field_populated_by_mem_code")]
		public int? CentreFieldPopulatedByMemCode { get; private set; }
	
		[SqlName("audited_by")]
		public string AuditedBy { get; private set; }
	
		[SqlName("audited_by_mem_code")]
		public int? AuditedByMemCode { get; private set; }
	
		[SqlName("submitted_tachomaster_by")]
		public string SubmittedTachomasterBy { get; private set; }
	
		[SqlName("submitted_tachomaster_by_mem_code")]
		public int? SubmittedTachomasterByMemCode { get; private set; }
	
		[SqlName("submitted_fleetmaster_by")]
		public string SubmittedFleetmasterBy { get; private set; }
	
		[SqlName("submitted_fleetmaster_by_mem_code")]
		public int? SubmittedFleetmasterByMemCode { get; private set; }
	
		[SqlName("centre_point_x")]
		public int? CentrePointX { get; private set; }
	
		[SqlName("centre_point_y")]
		public int? CentrePointY { get; private set; }
	
		[SqlName("disk_angle")]
		public decimal? DiskAngle { get; private set; }
	
		[SqlName("got_back")]
		public sbyte GotBack { get; private set; }
	
		[SqlName("client_version")]
		public string ClientVersion { get; private set; }
	
		/// <summary>
		/// Bridge for data_source, like _parseState. Here the Description text is not always the
		/// member name: cardReader gives "card_reader".
		/// </summary>
		[SqlName("data_source")]
		public string _dataSource
		{
			get { return (DataSource.GetEnumDescription()); }
			set { DataSource = (EDataSource) EnumExtension.Parse(typeof(EDataSource), value); }
		}
		public EDataSource DataSource { get; private set; }
		
	
		[SqlName("scanner_name")]
		public string ScannerName { get; private set; }
	
		[SqlName("server")]
		public string Server { get; private set; }
	
		[SqlName("mem_code")]
		public int? MemCode { get; private set; }
	
		[SqlName("comp_code")]
		public string CompCode { get; private set; }
	
		[SqlName("site")]
		public int? Site { get; private set; }
	
		[SqlName("fm_code")]
		public string FmCode { get; private set; }
	
		[SqlName("bureau_comp_code")]
		public string BureauCompCode { get; private set; }
	
		[SqlName("country_code")]
		public string CountryCode { get; private set; }
	
		/// <summary>
		/// Bridge for analysis_method; for EAnalysisMethod the Description text and the member
		/// names are the same.
		/// </summary>
		[SqlName("analysis_method")]
		public string _analysisMethod
		{
			get { return (AnalysisMethod.GetEnumDescription()); }
			set { AnalysisMethod = (EAnalysisMethod) EnumExtension.Parse(typeof(EAnalysisMethod), value); }
		}
		public EAnalysisMethod AnalysisMethod { get; private set; }
		
	
		[SqlName("chart_timezone")]
		public string ChartTimezone { get; private set; }
	
		[SqlName("deleted")]
		public sbyte Deleted { get; private set; }
	
		/// <summary>
		/// Bridge for client_progression; multi-word members come out in underscore form, so
		/// pendingClient gives "pending_client".
		/// </summary>
		[SqlName("client_progression")]
		public string _clientProgression
		{
			get { return (ClientProgression.GetEnumDescription()); }
			set { ClientProgression = (EClientProgression) EnumExtension.Parse(typeof(EClientProgression), value); }
		}
		public EClientProgression ClientProgression { get; private set; }
		
	
		[SqlName("client_mem_code_last_edit")]
		public int? ClientMemCodeLastEdit { get; private set; }
	
		[SqlName("client_private_chart")]
		public bool ClientPrivateChart { get; private set; }
	
		[SqlName("client_comment")]
		public string ClientComment { get; private set; }
	
		[SqlName("client_id_last_edit")]
		public int? ClientIdLastEdit { get; private set; }
	
		[SqlName("client_id")]
		public int ClientId { get; private set; }
	
		#endregion Properties
	
		#region Constructors
	
		/// <summary>
		/// The debugger steps over this method. Both nullable and plain dates go through MyDt, and
		/// the enum properties show their member names, not their Description text.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[AtChartImg RecId='{RecId}' Rrid='{Rrid}' Scanned='{Scanned.MyDt()}' ScannedBy='{ScannedBy}' ScannedByMemCode='{ScannedByMemCode}' ScannerCompCode='{ScannerCompCode}' FileFormat='{FileFormat}' FileSize='{FileSize}' Uploaded='{Uploaded.MyDt()}' Posted='{Posted.MyDt()}' ParseState='{ParseState}' VehCode='{VehCode}' VehCode2='{VehCode2}' VehCode3='{VehCode3}' VehCode4='{VehCode4}' VehCode5='{VehCode5}' StartPlace='{StartPlace}' EndPlace='{EndPlace}' StartDuty='{StartDuty.MyDt()}' EndDuty='{EndDuty.MyDt()}' StartOdometer='{StartOdometer}' EndOdometer='{EndOdometer}' ActualDistance='{ActualDistance}' Analysed='{Analysed.MyDt()}' CentreFieldPopulated='{CentreFieldPopulated.MyDt()}' Audited='{Audited.MyDt()}' SubmittedTachomaster='{SubmittedTachomaster.MyDt()}' SubmittedFleetmaster='{SubmittedFleetmaster.MyDt()}' AnalysedBy='{AnalysedBy}' AnalysedByMemCode='{AnalysedByMemCode}' CentreFieldPopulatedBy='{CentreFieldPopulatedBy}' CentreFieldPopulatedByMemCode='{CentreFieldPopulatedByMemCode}' AuditedBy='{AuditedBy}' AuditedByMemCode='{AuditedByMemCode}' SubmittedTachomasterBy='{SubmittedTachomasterBy}' SubmittedTachomasterByMemCode='{SubmittedTachomasterByMemCode}' SubmittedFleetmasterBy='{SubmittedFleetmasterBy}' SubmittedFleetmasterByMemCode='{SubmittedFleetmasterByMemCode}' CentrePointX='{CentrePointX}' CentrePointY='{CentrePointY}' DiskAngle='{DiskAngle}' GotBack='{GotBack}' ClientVersion='{ClientVersion}' DataSource='{DataSource}' ScannerName='{ScannerName}' Server='{Server}' MemCode='{MemCode}' CompCode='{CompCode}' Site='{Site}' FmCode='{FmCode}' BureauCompCode='{BureauCompCode}' CountryCode='{CountryCode}' AnalysisMethod='{AnalysisMethod}' ChartTimezone='{ChartTimezone}' Deleted='{Deleted}' ClientProgression='{ClientProgression}' ClientMemCodeLastEdit='{ClientMemCodeLastEdit}' ClientPrivateChart='{ClientPrivateChart}' ClientComment='{ClientComment}' ClientIdLastEdit='{ClientIdLastEdit}' ClientId='{ClientId}' ]";
		}
		/// <summary>
		/// Leaves every property at its default: numbers at zero, strings and nullables at null,
		/// and each enum at the member with value 0.
		/// </summary>
		public AtChartImg() { }
		/// <summary>
		/// Sets only the key. The int is widened to the long RecId, and every other property keeps
		/// its default.
		/// </summary>
		public AtChartImg(int recId)
		{
			RecId = recId;
		}
		/// <summary>
		/// Full row constructor. Its parameter order is the column order of SelectList's SELECT,
		/// because SelectList fills it by position. The four enum columns come in as strings.
		/// </summary>
		public AtChartImg(long recId, int? rrid, DateTime scanned, string scannedBy, int? scannedByMemCode, string scannerCompCode, string fileFormat, uint fileSize, DateTime? uploaded, DateTime posted, DateTime lastUpdate, string parseState, string vehCode, string vehCode2, string vehCode3, string vehCode4, string vehCode5, string startPlace, string endPlace, DateTime startDuty, DateTime endDuty, uint startOdometer, uint endOdometer, uint actualDistance, DateTime? analysed, DateTime? centreFieldPopulated, DateTime? audited, DateTime? submittedTachomaster, DateTime? submittedFleetmaster, string analysedBy, int? analysedByMemCode, string centreFieldPopulatedBy, int? centreFieldPopulatedByMemCode, string auditedBy, int? auditedByMemCode, string submittedTachomasterBy, int? submittedTachomasterByMemCode, string submittedFleetmasterBy, int? submittedFleetmasterByMemCode, int? centrePointX, int? centrePointY, decimal? diskAngle, sbyte gotBack, string clientVersion, string dataSource, string scannerName, string server, int? memCode, string compCode, int? site, string fmCode, string bureauCompCode, string countryCode, string analysisMethod, string chartTimezone, sbyte deleted, string clientProgression, int? clientMemCodeLastEdit, bool clientPrivateChart, string clientComment, int? clientIdLastEdit, int clientId)
		{
			RecId = recId;
			Rrid = rrid;
			Scanned = scanned;
			ScannedBy = scannedBy;
			ScannedByMemCode = scannedByMemCode;
			ScannerCompCode = scannerCompCode;
			FileFormat = fileFormat;
			FileSize = fileSize;
			Uploaded = uploaded;
			Posted = posted;
			LastUpdate = lastUpdate;
			// Assigning through the bridge rather than ParseState turns the column text into the
			// enum value. The same holds for _dataSource, _analysisMethod and _clientProgression
			// below.
			_parseState = parseState;
			VehCode = vehCode;
			VehCode2 = vehCode2;
			VehCode3 = vehCode3;
			VehCode4 = vehCode4;
			VehCode5 = vehCode5;
			StartPlace = startPlace;
			EndPlace = endPlace;
			StartDuty = startDuty;
			EndDuty = endDuty;
			StartOdometer = startOdometer;
			EndOdometer = endOdometer;
			ActualDistance = actualDistance;
			Analysed = analysed;
			CentreFieldPopulated = centreFieldPopulated;
			Audited = audited;
			SubmittedTachomaster = submittedTachomaster;
			SubmittedFleetmaster = submittedFleetmaster;
			AnalysedBy = analysedBy;
			AnalysedByMemCode = analysedByMemCode;
			CentreFieldPopulatedBy = centreFieldPopulatedBy;
			CentreFieldPopulatedByMemCode = centreFieldPopulatedByMemCode;
			AuditedBy = auditedBy;
			AuditedByMemCode = auditedByMemCode;
			SubmittedTachomasterBy = submittedTachomasterBy;
			SubmittedTachomasterByMemCode = submittedTachomasterByMemCode;
			SubmittedFleetmasterBy = submittedFleetmasterBy;
			SubmittedFleetmasterByMemCode = submittedFleetmasterByMemCode;
			CentrePointX = centrePointX;
			CentrePointY = centrePointY;
			DiskAngle = diskAngle;
			GotBack = gotBack;
			ClientVersion = clientVersion;
			_dataSource = dataSource;
			ScannerName = scannerName;
			Server = server;
			MemCode = memCode;
			CompCode = compCode;
			Site = site;
			FmCode = fmCode;
			BureauCompCode = bureauCompCode;
			CountryCode = countryCode;
			_analysisMethod = analysisMethod;
			ChartTimezone = chartTimezone;
			Deleted = deleted;
			_clientProgression = clientProgression;
			ClientMemCodeLastEdit = clientMemCodeLastEdit;
			ClientPrivateChart = clientPrivateChart;
			ClientComment = clientComment;
			ClientIdLastEdit = clientIdLastEdit;
			ClientId = clientId;
		}
		#endregion Constructors
	
		#region Public Methods
	
		/// <summary>
		/// SqlAtt builds the UPDATE from the object's current property values, the connection runs
		/// it as a non-query, and the method returns the SQL text that was run.
		/// </summary>
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
	
		/// <summary>
		/// Runs the INSERT built by SqlAtt. It then reads LastInsertID straight away from the same
		/// connection, so RecId holds the id of this new row and not one from a later statement.
		/// The SQL text is returned.
		/// </summary>
		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(query);
			RecId = sql.LastInsertID;
			return query;
		}
	
	
		#endregion Public Methods
	
		#region Public Static Methods
	
		/// <summary>
		/// Builds a filter such as "rec_id = 42" and hands it to SelectList. Returns null when no
		/// row matches, otherwise the first row of the list.
		/// </summary>
		public static AtChartImg Select(ISql sql, int recId)
		{
			var where = "rec_id = "+recId;
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}
	
		/// <summary>
		/// Reads rows from at_chart_img into a list. `where` is raw SQL text placed after WHERE
		/// exactly as given; null or empty reads the whole table.
		/// </summary>
		public static List<AtChartImg> SelectList(ISql sql, string where = null)
		{
			var list = new List<AtChartImg>();
			var query = @"SELECT rec_id, rrid, scanned, scanned_by, scanned_by_mem_code, scanner_comp_code, file_format, file_size, uploaded, posted, last_update, parse_state, veh_code, veh_code_2, veh_code_3, veh_code_4, veh_code_5, start_place, end_place, start_duty, end_duty, start_odometer, end_odometer, actual_distance, analysed, centre_field_populated, audited, submitted_tachomaster, submitted_fleetmaster, analysed_by, analysed_by_mem_code, centre_field_populated_by, centre_field_populated_by_mem_code, audited_by, audited_by_mem_code, submitted_tachomaster_by, submitted_tachomaster_by_mem_code, submitted_fleetmaster_by, submitted_fleetmaster_by_mem_code, centre_point_x, centre_point_y, disk_angle, got_back, client_version, data_source, scanner_name, server, mem_code, comp_code, site, fm_code, bureau_comp_code, country_code, analysis_method, chart_timezone, deleted, client_progression, client_mem_code_last_edit, client_private_chart, client_comment, client_id_last_edit, client_id FROM at_chart_img";
			// For example, a where of "deleted = 0" gives "... FROM at_chart_img WHERE deleted =
			// 0".
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			// Column cursor shared by all the reader calls in one constructor call; it is reset to
			// 0 at the start of each row.
			var i = 0;
			// The using block disposes the reader when the loop ends or when reading or building a
			// row throws.
			using (var rdr = sql.Exec(query))
			{
      			while (rdr.Read())
				{
					i = 0;
					// C# evaluates arguments left to right, so each `i++` reads column i and then
					// moves on. Index 0 is rec_id and index 61 is client_id. Inserting or removing
					// a call shifts every later column onto the wrong parameter.
					AtChartImg obj = new AtChartImg(
						rdr.GetInt64(i++),// recId
						rdr.GetInt32N(i++),// rrid
						rdr.GetDateTime(i++),// scanned
						rdr.GetString(i++),// scannedBy
						rdr.GetInt32N(i++),// scannedByMemCode
						rdr.GetStringN(i++),// scannerCompCode
						rdr.GetString(i++),// fileFormat
						rdr.GetUInt32(i++),// fileSize
						rdr.GetDateTimeN(i++),// uploaded
						rdr.GetDateTime(i++),// posted
						rdr.GetDateTime(i++),// lastUpdate
						rdr.GetString(i++),// parseState
						rdr.GetString(i++),// vehCode
						rdr.GetString(i++),// vehCode2
						rdr.GetString(i++),// vehCode3
						rdr.GetString(i++),// vehCode4
						rdr.GetString(i++),// vehCode5
						rdr.GetString(i++),// startPlace
						rdr.GetString(i++),// endPlace
						rdr.GetDateTime(i++),// startDuty
						rdr.GetDateTime(i++),// endDuty
						rdr.GetUInt32(i++),// startOdometer
						rdr.GetUInt32(i++),// endOdometer
						rdr.GetUInt32(i++),// actualDistance
						rdr.GetDateTimeN(i++),// analysed
						rdr.GetDateTimeN(i++),// centreFieldPopulated
						rdr.GetDateTimeN(i++),// audited
						rdr.GetDateTimeN(i++),// submittedTachomaster
						rdr.GetDateTimeN(i++),// submittedFleetmaster
						rdr.GetString(i++),// analysedBy
						rdr.GetInt32N(i++),// analysedByMemCode
						rdr.GetString(i++),// centreFieldPopulatedBy
						rdr.GetInt32N(i++),// centreFieldPopulatedByMemCode
						rdr.GetString(i++),// auditedBy
						rdr.GetInt32N(i++),// auditedByMemCode
						rdr.GetString(i++),// submittedTachomasterBy
						rdr.GetInt32N(i++),// submittedTachomasterByMemCode
						rdr.GetString(i++),// submittedFleetmasterBy
						rdr.GetInt32N(i++),// submittedFleetmasterByMemCode
						rdr.GetInt32N(i++),// centrePointX
						rdr.GetInt32N(i++),// centrePointY
						rdr.GetDecimalN(i++),// diskAngle
						rdr.GetSByte(i++),// gotBack
						rdr.GetString(i++),// clientVersion
						rdr.GetString(i++),// dataSource
						rdr.GetString(i++),// scannerName
						rdr.GetString(i++),// server
						rdr.GetInt32N(i++),// memCode
						rdr.GetStringN(i++),// compCode
						rdr.GetInt32N(i++),// site
						rdr.GetStringN(i++),// fmCode
						rdr.GetStringN(i++),// bureauCompCode
						rdr.GetString(i++),// countryCode
						rdr.GetString(i++),// analysisMethod
						rdr.GetString(i++),// chartTimezone
						rdr.GetSByte(i++),// deleted
						rdr.GetString(i++),// clientProgression
						rdr.GetInt32N(i++),// clientMemCodeLastEdit
						rdr.GetBoolean(i++),// clientPrivateChart
						rdr.GetString(i++),// clientComment
						rdr.GetInt32N(i++),// clientIdLastEdit
						rdr.GetInt32(i++)// clientId
					);
					// Rows are added in the order the reader returns them; the query has no ORDER
					// BY.
					list.Add(obj);
				}
			}
			// Gives an empty list, not null, when no row matches; Select relies on this when it
			// checks Count.
			return list;
		}

		#endregion Public Static Methods
	
		#region Public Enums

		/// <summary>
		/// Values of analysis_method; each Description text matches its member name.
		/// </summary>
		public enum EAnalysisMethod
		{
			[Description("auto")] auto,
			[Description("manual")] manual
		}
		
		/// <summary>
		/// Values of client_progression. The Description text uses underscores where the member
		/// name uses camel case, for example centreFieldPopulated and "centre_field_populated". An
		/// object built with the parameterless constructor holds `scanned`.
		/// </summary>
		public enum EClientProgression
		{
			[Description("scanned")] scanned,
			[Description("analysed")] analysed,
			[Description("audited")] audited,
			[Description("centre_field_populated")] centreFieldPopulated,
			[Description("rejected")] rejected,
			[Description("disputed")] disputed,
			[Description("pending_driver")] pendingDriver,
			[Description("pending_client")] pendingClient,
			[Description("pending_other")] pendingOther,
			[Description("posted")] posted,
			[Description("unknown")] unknown
		}
		
		/// <summary>
		/// Values of data_source. The underlying numbers are cardReader 0, scanner 1, file 2,
		/// unknown 3 and bureau 4, so an object made by the parameterless constructor holds
		/// cardReader, not unknown.
		/// </summary>
		public enum EDataSource
		{
			[Description("card_reader")] cardReader,
			[Description("scanner")] scanner,
			[Description("file")] file,
			[Description("unknown")] unknown,
			[Description("bureau")] bureau
		}
		
		/// <summary>
		/// Values of parse_state. `not` is value 0, so it is what an unset ParseState holds.
		/// </summary>
		public enum EParseState
		{
			[Description("not")] not,
			[Description("ok")] ok,
			[Description("error")] error
		}
		
		#endregion Public Enums
	}
}
