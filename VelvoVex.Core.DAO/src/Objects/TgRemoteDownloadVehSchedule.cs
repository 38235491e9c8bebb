/*
 * Maps one row of tg_remote_download_veh_schedule to an object and back through the SqlName
 * attributes. Instance methods write the row, and static methods read rows. Three columns hold
 * text that the code turns into enums. For each, a string-typed underscore property reads the
 * enum's Description text and writes by passing the text to EnumExtension.Parse, so the enum
 * property is what the rest of the object uses. The public constructor builds an unsaved schedule
 * whose RecId stays 0 until Insert stores the id the database generated. SelectList builds saved
 * rows through the private constructor, reading columns by position in the order its SELECT lists
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName( "tg_remote_download_veh_schedule" )]
	public class TgRemoteDownloadVehSchedule
	{
		#region "enums"

		/// <summary>
		/// The Description text of each member, not its name, is what _frequencyType returns, so
		/// monthlyDate comes out as "monthly_date" and monthlyFirstDay as "monthly_first_day".
		/// </summary>
		public enum EFrequencyType : int
		{
			[Description("once")]
			once = 0,
			[Description("daily")]
			daily = 1,
			[Description("weekly")]
			weekly = 2,
			[Description("monthly_date")]
			monthlyDate = 3,
			[Description("monthly_first_day")]
			monthlyFirstDay = 4,
		}

		public enum EFrequencyTimeOfDayType : int
		{
			[Description("any")]
			any = 0,
			[Description("specified")]
			specified = 1,
		}

		/// <summary>
		/// The member new needs the @ prefix because new is a C# keyword; its Description is the
		/// plain "new".
		/// </summary>
		public enum EActivityRange : int
		{
			[Description("all")]
			all = 0,
			[Description("new")]
			@new = 1,
			[Description("range")]
			range = 2,
			[Description("none")]
			none = 3,
		}

		#endregion

		/// <summary>
		/// Set only by Insert, from the connection's last insert id, or by the private constructor
		/// from a row that was read; a schedule built with the public constructor has 0 here until
		/// it is inserted.
		/// </summary>
		[SqlName("rec_id", true, true, false, false, false)]
		public int RecId { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		[SqlName("veh_code")]
		public string VehCode { get; private set; }

		[SqlName("veh_rtid")]
		public int VehRtid { get; private set; }

		/// <summary>
		/// Nullable and read with GetDateTimeN, unlike NextRequest, which is read with GetDateTime
		/// and always holds a value.
		/// </summary>
		[SqlName("last_request")]
		public DateTime? LastRequest { get; private set; }

		[SqlName("next_request")]
		public DateTime NextRequest { get; private set; }

		[SqlName("tachosys_response_1")]
		public string TachosysResponse1 { get; private set; }

		[SqlName("tachosys_response_2")]
		public string TachosysResponse2 { get; private set; }

		[SqlName("tachosys_message")]
		public string TachosysMessage { get; private set; }

		/// <summary>
		/// Holds no value of its own. The getter yields the Description of the current
		/// FrequencyType member, so weekly gives "weekly". The setter casts the result of
		/// EnumExtension.Parse on the given text into FrequencyType, so both properties always
		/// describe the same value.
		/// </summary>
		[SqlName("frequency_type")]
		public string _frequencyType
		{
			get => this.FrequencyType.GetEnumDescription();
			set => this.FrequencyType = (EFrequencyType)EnumExtension.Parse( typeof( EFrequencyType ), value );
		}
		public EFrequencyType FrequencyType { get; private set; }

		[SqlName("frequency_interval")]
		public int? FrequencyInterval { get; private set; }

		[SqlName("frequency_week_day")]
		public int? FrequencyWeekDay { get; private set; }

		[SqlName("frequency_month_day")]
		public int? FrequencyMonthDay { get; private set; }

		/// <summary>
		/// Same two-way mapping for the time-of-day choice: any gives "any" and specified gives
		/// "specified".
		/// </summary>
		[SqlName("frequency_time_of_day_type")]
		public string _frequencyTimeOfDayType
		{
			get => this.FrequencyTimeOfDayType.GetEnumDescription();
			set => this.FrequencyTimeOfDayType = (EFrequencyTimeOfDayType)EnumExtension.Parse( typeof( EFrequencyTimeOfDayType ), value );
		}
		public EFrequencyTimeOfDayType FrequencyTimeOfDayType { get; private set; }

		/// <summary>
		/// Same two-way mapping for the activity range; its start and end dates are separate
		/// nullable columns read with GetDateTimeN.
		/// </summary>
		[SqlName("activity_range")]
		public string _activityRange
		{
			get => this.ActivityRange.GetEnumDescription();
			set => this.ActivityRange = (EActivityRange)EnumExtension.Parse( typeof( EActivityRange ), value );
		}
		public EActivityRange ActivityRange { get; private set; }

		[SqlName("activity_range_start")]
		public DateTime? ActivityRangeStart { get; private set; }

		[SqlName("activity_range_end")]
		public DateTime? ActivityRangeEnd { get; private set; }

		[SqlName("trep_overview")]
		public bool TrepOverview { get; private set; }

		[SqlName("trep_technical")]
		public bool TrepTechnical { get; private set; }

		[SqlName("trep_events_faults")]
		public bool TrepEventsFaults { get; private set; }

		[SqlName("trep_speed")]
		public bool TrepSpeed { get; private set; }

		/// <summary>
		/// The five custom columns are nullable bytes read with GetByteN, so a NULL column stays
		/// null rather than becoming 0.
		/// </summary>
		[SqlName("trep_custom_01")]
		public byte? TrepCustom01 { get; private set; }

		[SqlName("trep_custom_02")]
		public byte? TrepCustom02 { get; private set; }

		[SqlName("trep_custom_03")]
		public byte? TrepCustom03 { get; private set; }

		[SqlName("trep_custom_04")]
		public byte? TrepCustom04 { get; private set; }

		[SqlName("trep_custom_05")]
		public byte? TrepCustom05 { get; private set; }

		[SqlName("driver_card")]
		public bool DriverCard { get; private set; }

		[SqlName("deleted")]
		public bool Deleted { get; private set; }

		[SqlName("created")]
		public DateTime Created { get; private set; }

		/// <summary>
		/// Updated is set only when a row is read through the private constructor; the public
		/// constructor and ToString never touch it.
		/// </summary>
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		[SqlName("tmgw_encrypt")]
		public bool TmgwEncrypt { get; private set; }

		#region "Constructors"

		/// <summary>
		/// Builds a one-line text of the record that lists every column but Updated. Enums show
		/// their member names, such as monthlyDate rather than "monthly_date", because the enum
		/// properties themselves are interpolated; dates pass through MyDt.
		/// </summary>
		public override string ToString()
		{
			return $@"[TgRemoteDownloadVehSchedule RecId='{this.RecId}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' VehRtid='{this.VehRtid}' LastRequest='{this.LastRequest.MyDt()}' NextRequest='{this.NextRequest.MyDt()}' TachosysResponse1='{this.TachosysResponse1}' TachosysResponse2='{this.TachosysResponse2}' TachosysMessage='{this.TachosysMessage}' FrequencyType='{this.FrequencyType}' FrequencyInterval='{this.FrequencyInterval}' FrequencyWeekDay='{this.FrequencyWeekDay}' FrequencyMonthDay='{this.FrequencyMonthDay}' FrequencyTimeOfDayType='{this.FrequencyTimeOfDayType}' ActivityRange='{this.ActivityRange}' ActivityRangeStart='{this.ActivityRangeStart.MyDt()}' ActivityRangeEnd='{this.ActivityRangeEnd.MyDt()}' TrepOverview='{this.TrepOverview}' TrepTechnical='{this.TrepTechnical}' TrepEventsFaults='{this.TrepEventsFaults}' TrepSpeed='{this.TrepSpeed}' TrepCustom01='{this.TrepCustom01}' TrepCustom02='{this.TrepCustom02}' TrepCustom03='{this.TrepCustom03}' TrepCustom04='{this.TrepCustom04}' TrepCustom05='{this.TrepCustom05}' DriverCard='{this.DriverCard}' Deleted='{this.Deleted}' Created='{this.Created.MyDt()}' TmgwEncrypt='{this.TmgwEncrypt}' ]";
		}

		/// <summary>
		/// Builds a schedule that is not yet stored, taking the enums directly. It sets neither
		/// RecId nor Updated, which keep their defaults of 0 and DateTime.MinValue.
		/// </summary>
		public TgRemoteDownloadVehSchedule(string compCode, string vehCode, int vehRtid, DateTime? lastRequest, DateTime nextRequest, string tachosysResponse1, string tachosysResponse2, string tachosysMessage, EFrequencyType frequencyType, int? frequencyInterval, int? frequencyWeekDay, int? frequencyMonthDay, EFrequencyTimeOfDayType frequencyTimeOfDayType, EActivityRange activityRange, DateTime? activityRangeStart, DateTime? activityRangeEnd, bool trepOverview, bool trepTechnical, bool trepEventsFaults, bool trepSpeed, byte? trepCustom01, byte? trepCustom02, byte? trepCustom03, byte? trepCustom04, byte? trepCustom05, bool driverCard, bool deleted, DateTime created, bool tmgwEncrypt)
		{
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.VehRtid = vehRtid;
			this.LastRequest = lastRequest;
			this.NextRequest = nextRequest;
			this.TachosysResponse1 = tachosysResponse1;
			this.TachosysResponse2 = tachosysResponse2;
			this.TachosysMessage = tachosysMessage;
			this.FrequencyType = frequencyType;
			this.FrequencyInterval = frequencyInterval;
			this.FrequencyWeekDay = frequencyWeekDay;
			this.FrequencyMonthDay = frequencyMonthDay;
			this.FrequencyTimeOfDayType = frequencyTimeOfDayType;
			this.ActivityRange = activityRange;
			this.ActivityRangeStart = activityRangeStart;
			this.ActivityRangeEnd = activityRangeEnd;
			this.TrepOverview = trepOverview;
			this.TrepTechnical = trepTechnical;
			this.TrepEventsFaults = trepEventsFaults;
			this.TrepSpeed = trepSpeed;
			this.TrepCustom01 = trepCustom01;
			this.TrepCustom02 = trepCustom02;
			this.TrepCustom03 = trepCustom03;
			this.TrepCustom04 = trepCustom04;
			this.TrepCustom05 = trepCustom05;
			this.DriverCard = driverCard;
			this.Deleted = deleted;
			this.Created = created;
			this.TmgwEncrypt = tmgwEncrypt;
		}

		/// <summary>
		/// Used by SelectList for each row. The three enum columns arrive as raw text and are
		/// assigned through the underscore properties, so EnumExtension.Parse runs here once per
		/// column for every row read.
		/// </summary>
		private TgRemoteDownloadVehSchedule(int recId, string compCode, string vehCode, int vehRtid, DateTime? lastRequest, DateTime nextRequest, string tachosysResponse1, string tachosysResponse2, string tachosysMessage, string frequencyType, int? frequencyInterval, int? frequencyWeekDay, int? frequencyMonthDay, string frequencyTimeOfDayType, string activityRange, DateTime? activityRangeStart, DateTime? activityRangeEnd, bool trepOverview, bool trepTechnical, bool trepEventsFaults, bool trepSpeed, byte? trepCustom01, byte? trepCustom02, byte? trepCustom03, byte? trepCustom04, byte? trepCustom05, bool driverCard, bool deleted, DateTime created, DateTime updated, bool tmgwEncrypt)
		{
			this.RecId = recId;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.VehRtid = vehRtid;
			this.LastRequest = lastRequest;
			this.NextRequest = nextRequest;
			this.TachosysResponse1 = tachosysResponse1;
			this.TachosysResponse2 = tachosysResponse2;
			this.TachosysMessage = tachosysMessage;
			this._frequencyType = frequencyType;
			this.FrequencyInterval = frequencyInterval;
			this.FrequencyWeekDay = frequencyWeekDay;
			this.FrequencyMonthDay = frequencyMonthDay;
			this._frequencyTimeOfDayType = frequencyTimeOfDayType;
			this._activityRange = activityRange;
			this.ActivityRangeStart = activityRangeStart;
			this.ActivityRangeEnd = activityRangeEnd;
			this.TrepOverview = trepOverview;
			this.TrepTechnical = trepTechnical;
			this.TrepEventsFaults = trepEventsFaults;
			this.TrepSpeed = trepSpeed;
			this.TrepCustom01 = trepCustom01;
			this.TrepCustom02 = trepCustom02;
			this.TrepCustom03 = trepCustom03;
			this.TrepCustom04 = trepCustom04;
			this.TrepCustom05 = trepCustom05;
			this.DriverCard = driverCard;
			this.Deleted = deleted;
			this.Created = created;
			this.Updated = updated;
			this.TmgwEncrypt = tmgwEncrypt;
		}

		#endregion

		#region "Query methods"

		/// <summary>
		/// Builds the UPDATE text with GetUpdateQuery, runs it on sql without reading results, and
		/// returns the text it ran to the caller.
		/// </summary>
		public string Update( ISql sql )
		{
			string sqlUpdate = this.GetUpdateQuery();
			sql.ExecNon( commandText: sqlUpdate );
			return sqlUpdate;
		}

		/// <summary>
		/// Runs the INSERT built by GetInsertQuery, then reads sql.LastInsertID and narrows it to
		/// int. The read has to follow ExecNon on the same sql, because the id wanted is the one
		/// from this insert.
		/// </summary>
		public string Insert( ISql sql )
		{
			string sqlInsert = this.GetInsertQuery();
			sql.ExecNon( commandText: sqlInsert );
			this.RecId = (int)sql.LastInsertID;
			return sqlInsert;
		}

		/// <summary>
		/// Looks up one schedule by key through SelectList with an rec_id condition; returns null
		/// when no row matches and the first row if several come back.
		/// </summary>
		public static TgRemoteDownloadVehSchedule Select( ISql sql, int recId )
		{
			string where = $@"rec_id = {sql.Esc(recId)}";
			List<TgRemoteDownloadVehSchedule> l = SelectList( sql, @where: @where );
			if ( l.Count == 0 )
			{
				return null;
			}

			return l[0];
		}

		/// <summary>
		/// Reads every matching row. The where argument is a bare condition appended after WHERE
		/// exactly as given, and a null or empty value reads the whole table, deleted rows
		/// included, since nothing here filters on the deleted column.
		/// </summary>
		public static List<TgRemoteDownloadVehSchedule> SelectList( ISql sql, string @where = null )
		{
			List<TgRemoteDownloadVehSchedule> l = new List<TgRemoteDownloadVehSchedule>();

			string sqlSelect = @"SELECT rec_id, comp_code, veh_code, veh_rtid, last_request, next_request, tachosys_response_1, tachosys_response_2, tachosys_message, frequency_type, frequency_interval, frequency_week_day, frequency_month_day, frequency_time_of_day_type, activity_range, activity_range_start, activity_range_end, trep_overview, trep_technical, trep_events_faults, trep_speed, trep_custom_01, trep_custom_02, trep_custom_03, trep_custom_04, trep_custom_05, driver_card, deleted, created, updated, tmgw_encrypt FROM tg_remote_download_veh_schedule";

			if ( !string.IsNullOrEmpty( @where ) )
			{
				sqlSelect = $@"{sqlSelect} WHERE {@where}";
			}

			int ord = 0;
			using ( IRtMySqlDataReader r = sql.Exec( commandText: sqlSelect ) )
			{
				while ( r.Read() )
				{
					// Each getter takes ord++, so ord restarts at 0 for every row and the
					// arguments below must stay in the SELECT's column order. C# evaluates named
					// arguments in the order written, so swapping two lines would read each value
					// from the other's column. For example, lastRequest reads column 4 and
					// nextRequest reads column 5.
					ord = 0;
					TgRemoteDownloadVehSchedule dummy = new TgRemoteDownloadVehSchedule(
						recId: r.GetInt32( ord: ord++ ),
						compCode: r.GetString( ord: ord++ ),
						vehCode: r.GetString( ord: ord++ ),
						vehRtid: r.GetInt32( ord: ord++ ),
						lastRequest: r.GetDateTimeN( ord: ord++ ),
						nextRequest: r.GetDateTime( ord: ord++ ),
						tachosysResponse1: r.GetString( ord: ord++ ),
						tachosysResponse2: r.GetString( ord: ord++ ),
						tachosysMessage: r.GetString( ord: ord++ ),
						frequencyType: r.GetString( ord: ord++ ),
						frequencyInterval: r.GetInt32N( ord: ord++ ),
						frequencyWeekDay: r.GetInt32N( ord: ord++ ),
						frequencyMonthDay: r.GetInt32N( ord: ord++ ),
						frequencyTimeOfDayType: r.GetString( ord: ord++ ),
						activityRange: r.GetString( ord: ord++ ),
						activityRangeStart: r.GetDateTimeN( ord: ord++ ),
						activityRangeEnd: r.GetDateTimeN( ord: ord++ ),
						trepOverview: r.GetBoolean( ord: ord++ ),
						trepTechnical: r.GetBoolean( ord: ord++ ),
						trepEventsFaults: r.GetBoolean( ord: ord++ ),
						trepSpeed: r.GetBoolean( ord: ord++ ),
						trepCustom01: r.GetByteN( ord: ord++ ),
						trepCustom02: r.GetByteN( ord: ord++ ),
						trepCustom03: r.GetByteN( ord: ord++ ),
						trepCustom04: r.GetByteN( ord: ord++ ),
						trepCustom05: r.GetByteN( ord: ord++ ),
						driverCard: r.GetBoolean( ord: ord++ ),
						deleted: r.GetBoolean( ord: ord++ ),
						created: r.GetDateTime( ord: ord++ ),
						updated: r.GetDateTime( ord: ord++ ),
						tmgwEncrypt: r.GetBoolean( ord: ord++ )
					);
					l.Add( item: dummy );
				}
			}

			// An empty list, not null, when nothing matches.
			return l;
		}
		#endregion
	}
}
