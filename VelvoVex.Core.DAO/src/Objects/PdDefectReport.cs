/*
 * Represents one row of pd_defect_report and moves it between the database and code. SqlName
 * attributes tie the class and each mapped property to the table and its columns. Update and
 * Insert hand the object to SqlAtt to build their SQL text, run it through the ISql handle and
 * return that text. SelectList reads rows by column position into the full constructor, and Select
 * narrows that to one report_id. State and ReportSource are enums in code, while their columns are
 * mapped to the string companions _state and _reportSource, which convert in both directions.
 */
using System;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
	// ReSharper disable All
    [SqlName("pd_defect_report", false, true, false, false, false)]
    public class PdDefectReport
    {   
        /// <summary>
        /// The key is set only by the constructors and by Insert, because the setter is private.
        /// </summary>
        [SqlName("report_id", true, true, false, false, false)]
        public int ReportId { get; private set; }
        [SqlName("report_ref")]
        public string ReportRef { get; private set; }
        /// <summary>
        /// CompCode and MemCode have public setters, as do the string companions _state and
        /// _reportSource, so callers can change these on a loaded report before calling Update.
        /// Every other property can only be set inside the class.
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; set; }
        [SqlName("mem_code")]
        public int MemCode { get; set; }
        [SqlName("veh_rtid")]
        public int? VehRtid { get; private set; }
        [SqlName("trailer_rtid")]
        public int? TrailerRtid { get; private set; }
        [SqlName("created")]
        public DateTime? Created { get; private set; }
        [SqlName("report_date")]
        public DateTime ReportDate { get; private set; }
        [SqlName("report_date_end")]
        public DateTime ReportDateEnd { get; private set; }
        [SqlName("title")]
        public string Title { get; private set; }
        [SqlName("descript")]
        public string Descript { get; private set; }
        [SqlName("declaration")]
        public string Declaration { get; private set; }
        [SqlName("odo")]
        public int? Odo { get; private set; }
        [SqlName("fuel")]
        public string Fuel { get; private set; }
        [SqlName("oil")]
        public string Oil { get; private set; }
        [SqlName("lat")]
        public double? Lat { get; private set; }
        [SqlName("lon")]
        public double? Lon { get; private set; }
        [SqlName("defect")]
        public bool? Defect { get; private set; }
        [SqlName("damage")]
        public bool? Damage { get; private set; }
        [SqlName("vehicle_image_id")]
        public int VehicleImageId { get; private set; }
        [SqlName("vehicle_image_height")]
        public int VehicleImageHeight { get; private set; }
        [SqlName("vehicle_image_width")]
        public int VehicleImageWidth { get; private set; }
        [SqlName("report_comment")]
        public string ReportComment { get; private set; }
        [SqlName("trailer_code")]
        public string TrailerCode { get; private set; }
        /// <summary>
        /// The state column maps to this string rather than to State. Reading gives null when State
        /// is null and the enum's description text otherwise. Writing parses the text back into
        /// EState, and writing null clears State.
        /// </summary>
        [SqlName("state")]
        public string _state 
        {
          get { return State == null ? (string)null : State.GetEnumDescription(); } 
          set 
          { 
            if (value == null) State = null; 
            else State = (EState)EnumExtension.Parse(typeof(EState), value); 
          }
        }
        /// <summary>
        /// This property has no SqlName of its own and is stored through _state. Code outside the
        /// class changes it through that public string setter.
        /// </summary>
        public EState? State { get; private set; }
        /// <summary>
        /// This is the same string-to-enum bridge as _state, applied to the report_source column
        /// and EReportSource.
        /// </summary>
        [SqlName("report_source")]
        public string _reportSource 
        {
          get { return ReportSource == null ? (string)null : ReportSource.GetEnumDescription(); } 
          set 
          { 
            if (value == null) ReportSource = null; 
            else ReportSource = (EReportSource)EnumExtension.Parse(typeof(EReportSource), value); 
          }
        }
        public EReportSource? ReportSource { get; private set; }
        [SqlName("report_source_version")]
        public string ReportSourceVersion { get; private set; }
        [SqlName("last_trailer_mot_date")]
        public DateTime? LastTrailerMotDate { get; private set; }
        [SqlName("last_vehicle_mot_date")]
        public DateTime? LastVehicleMotDate { get; private set; }
        [SqlName("next_trailer_safety_inspection_iso_week")]
        public short? NextTrailerSafetyInspectionIsoWeek { get; private set; }
        [SqlName("vehicle_height_cm")]
        public short? VehicleHeightCm { get; private set; }
        [SqlName("next_trailer_safety_inspection_date")]
        public DateTime? NextTrailerSafetyInspectionDate { get; private set; }

        /// <summary>
        /// Dates go through MyDt, while the other values use their default formatting. Placeholders
        /// 0 to 31 must stay in step with the argument list, so adding a column means extending
        /// both.
        /// </summary>
        public override string ToString()
        {
          return string.Format("[PdDefectReport " + 
						"ReportId='{0}' " + 
						"ReportRef='{1}' " + 
						"CompCode='{2}' " + 
						"MemCode='{3}' " + 
						"VehRtid='{4}' " + 
						"TrailerRtid='{5}' " + 
						"Created='{6}' " + 
						"ReportDate='{7}' " + 
						"ReportDateEnd='{8}' " + 
						"Title='{9}' " + 
						"Descript='{10}' " + 
						"Declaration='{11}' " + 
						"Odo='{12}' " + 
						"Fuel='{13}' " + 
						"Oil='{14}' " + 
						"Lat='{15}' " + 
						"Lon='{16}' " + 
						"Defect='{17}' " + 
						"Damage='{18}' " + 
						"VehicleImageId='{19}' " + 
						"VehicleImageHeight='{20}' " + 
						"VehicleImageWidth='{21}' " + 
						"ReportComment='{22}' " + 
						"TrailerCode='{23}' " + 
						"State='{24}' " + 
						"ReportSource='{25}' " + 
						"ReportSourceVersion='{26}' " + 
						"LastTrailerMotDate='{27}' " + 
						"LastVehicleMotDate='{28}' " + 
						"NextTrailerSafetyInspectionIsoWeek='{29}' " + 
						"VehicleHeightCm='{30}' " + 
						"NextTrailerSafetyInspectionDate='{31}' " + 
		 "]", ReportId, ReportRef, CompCode, MemCode, VehRtid, TrailerRtid, Created.MyDt(), ReportDate.MyDt(), ReportDateEnd.MyDt(), Title, Descript, Declaration, Odo, Fuel, Oil, Lat, Lon, Defect, Damage, VehicleImageId, VehicleImageHeight, VehicleImageWidth, ReportComment, TrailerCode, State, ReportSource, ReportSourceVersion, LastTrailerMotDate.MyDt(), LastVehicleMotDate.MyDt(), NextTrailerSafetyInspectionIsoWeek, VehicleHeightCm, NextTrailerSafetyInspectionDate.MyDt() );
        }                   

		/// <summary>
		/// Every property keeps its default, so ReportId stays 0 until something assigns it.
		/// </summary>
		public PdDefectReport()
		{
		}

		/// <summary>
		/// Sets only ReportId; every other property keeps its default.
		/// </summary>
		public PdDefectReport( int reportId )
		{
          ReportId = reportId;
		}

		/// <summary>
		/// ReportId stays 0 until Insert assigns it from the last insert id. The nullable
		/// properties stay null and the remaining ones keep their defaults.
		/// </summary>
		public PdDefectReport( string compCode, int memCode, int? vehRtid, DateTime reportDate, DateTime reportDateEnd )
		{
          CompCode = compCode;
          MemCode = memCode;
          VehRtid = vehRtid;
          ReportDate = reportDate;
          ReportDateEnd = reportDateEnd;
    }

        /// <summary>
        /// SelectList uses this constructor, and its parameter order matches the SELECT column
        /// order. State and report source arrive as strings and are assigned through _state and
        /// _reportSource, so those setters do the parsing and turn a null column into a null enum.
        /// </summary>
        public PdDefectReport( int reportId, string reportRef, string compCode, int memCode,
				int? vehRtid, int? trailerRtid, DateTime? created, DateTime reportDate,
				DateTime reportDateEnd, string title, string descript, string declaration,
				int? odo, string fuel, string oil, double? lat, double? lon,
				bool? defect, bool? damage, int vehicleImageId, int vehicleImageHeight,
				int vehicleImageWidth, string reportComment, string trailerCode, string state,
				string reportSource, string reportSourceVersion, DateTime? lastTrailerMotDate,
				DateTime? lastVehicleMotDate, short? nextTrailerSafetyInspectionIsoWeek,
				short? vehicleHeightCm, DateTime? nextTrailerSafetyInspectionDate)
      {
          ReportId = reportId;
          ReportRef = reportRef;
          CompCode = compCode;
          MemCode = memCode;
          VehRtid = vehRtid;
          TrailerRtid = trailerRtid;
          Created = created;
          ReportDate = reportDate;
          ReportDateEnd = reportDateEnd;
          Title = title;
          Descript = descript;
          Declaration = declaration;
          Odo = odo;
          Fuel = fuel;
          Oil = oil;
          Lat = lat;
          Lon = lon;
          Defect = defect;
          Damage = damage;
          VehicleImageId = vehicleImageId;
          VehicleImageHeight = vehicleImageHeight;
          VehicleImageWidth = vehicleImageWidth;
          ReportComment = reportComment;
          TrailerCode = trailerCode;
          _state = state;
          _reportSource = reportSource;
          ReportSourceVersion = reportSourceVersion;
          LastTrailerMotDate = lastTrailerMotDate;
          LastVehicleMotDate = lastVehicleMotDate;
          NextTrailerSafetyInspectionIsoWeek = nextTrailerSafetyInspectionIsoWeek;
          VehicleHeightCm = vehicleHeightCm;
          NextTrailerSafetyInspectionDate = nextTrailerSafetyInspectionDate;
      }

		// ********************  UPDATE  ********************
		public string Update( ISql sql )
		{
			// SqlAtt builds the UPDATE text from this object. The text is run on the given
			// connection and then returned to the caller.
			string query = SqlAtt.GetUpdateQuery( this );
			sql.ExecNon( query );
			return query;
		}
		
		// ********************  INSERT  ********************
		public string Insert( ISql sql )
		{
			// SqlAtt builds the INSERT text from this object, and the text is executed before the
			// key is read back.
			string query = SqlAtt.GetInsertQuery( this );
			sql.ExecNon( query );
			// After the insert, the connection's LastInsertID is cast to int and stored, so this
			// object carries the key the database assigned.
			ReportId = (int)sql.LastInsertID;  // AUHTO INCREMENET Primary Key or is Char Key
			return query;
		}

		#region SELECTS
		// ********************  SELECT WHERE PRIMARY KEY  ********************
		public static PdDefectReport Select( ISql sql, int id )
		{
          // The id is an int, so concatenating it gives a plain condition such as report_id = 42.
          // The first matching row is returned, or null when none matches.
          string where = "report_id = " + id;
          var list = SelectList( sql, where );
			if( list.Count == 0 ) return null;
			return list[ 0 ];
		}

      /// <summary>
      /// The Description texts label each member with its column text, for example android.
      /// _reportSource converts between these texts and the enum.
      /// </summary>
      public enum EReportSource
      {
        [Description("web")] web,
        [Description("android")] android,
        [Description("ios")] ios,
        [Description("windows")] windows,
      }
      /// <summary>
      /// The labels follow the column's spelling, so allClearComments is labelled
      /// all_clear_comments.
      /// </summary>
      public enum EState
      {
        [Description("all_clear")] allClear,
        [Description("all_clear_comments")] allClearComments,
        [Description("fail")] fail
      }

		// ********************  SELECT ALL FIELDS  ********************
		public static List<PdDefectReport> SelectList( ISql sql, string where = null )
		{
      var list = new List<PdDefectReport>( );

      // This column order is the contract with the reader below. Each value is read by position,
      // so this list, the getter calls and the full constructor's parameters must change together.
      string query = "SELECT report_id, report_ref, comp_code, mem_code, veh_rtid, trailer_rtid, created, report_date, report_date_end, title, descript, declaration, odo, fuel, oil, lat, lon, defect, damage, vehicle_image_id, vehicle_image_height, vehicle_image_width, report_comment, trailer_code, state, report_source, report_source_version, last_trailer_mot_date, last_vehicle_mot_date, next_trailer_safety_inspection_iso_week, vehicle_height_cm, next_trailer_safety_inspection_date FROM pd_defect_report";

        // where is appended as raw SQL text after WHERE. A null or empty value returns every row
        // in the table.
        if( !string.IsNullOrEmpty( where ) ) 
          query += " WHERE " + where;
				int i=0;
        using( var rdr = sql.Exec( query ) )
          while( rdr.Read( ) )
          {
            // i is declared outside the loop, so it must be reset for each row. The 32 i++ reads
            // are evaluated left to right and walk columns 0 to 31 in order.
            i = 0;
            // Getters ending in N read columns that may be null and feed the nullable parameters.
            // The plain getters read the rest, such as comp_code, title, descript and the three
            // vehicle image numbers.
            PdDefectReport item = new PdDefectReport( rdr.GetInt32(i++), rdr.GetStringN(i++), rdr.GetString(i++), rdr.GetInt32(i++), rdr.GetInt32N(i++), rdr.GetInt32N(i++), rdr.GetDateTimeN(i++), rdr.GetDateTime(i++), rdr.GetDateTime(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetInt32N(i++), rdr.GetStringN(i++), rdr.GetStringN(i++), rdr.GetDoubleN(i++), rdr.GetDoubleN(i++), rdr.GetBooleanN(i++), rdr.GetBooleanN(i++), rdr.GetInt32(i++), rdr.GetInt32(i++), rdr.GetInt32(i++), rdr.GetStringN(i++), rdr.GetStringN(i++), rdr.GetStringN(i++), rdr.GetStringN(i++), rdr.GetStringN(i++), rdr.GetDateTimeN(i++), rdr.GetDateTimeN(i++), rdr.GetInt16N(i++), rdr.GetInt16N(i++), rdr.GetDateTimeN(i++) );
            list.Add( item );
          }
			// The result is an empty list, not null, when nothing matches. The reader is disposed
			// by the using block before the return.
			return list;
		}
		#endregion SELECTS
	}
}
