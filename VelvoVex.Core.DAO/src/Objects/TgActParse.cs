/*
 * Maps one row of the tg_act_parse table, keyed by member code, to an object whose setters are
 * private and which the full constructor fills. SelectList builds a fixed SELECT over all thirty
 * columns, appends an optional raw WHERE text, and passes each reader row by position into the
 * full constructor. Select narrows this to one mem_code and returns the first match or null.
 * Update and Insert go the other way: they hand the instance to SqlAtt, which builds the statement
 * from the SqlName attributes on the properties, then run it and return the SQL text.
 */
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// SqlAtt reads this table name and the property-level SqlName attributes to build Update and
    /// Insert statements, while SelectList uses its own hand-written column list, so renaming a
    /// column means changing both places.
    /// </summary>
    [SqlName("tg_act_parse")]
    public class TgActParse
    {
        /// <summary>
        /// mem_code carries its own set of extra attribute flags, and last_update, created and
        /// updated share a different set; Select uses this column alone as the lookup key.
        /// </summary>
        [SqlName("mem_code", true, true, false, false)]
        public int MemCode { get; private set; }
        [SqlName("end_parse_time")]
        public DateTime EndParseTime { get; private set; }
        [SqlName("parser_image_xml")]
        public string ParserImageXml { get; private set; }
        [SqlName("daily_drive_periods_available")]
        public int DailyDrivePeriodsAvailable { get; private set; }
        [SqlName("daily_drive_days_available")]
        public int DailyDriveDaysAvailable { get; private set; }
        [SqlName("drive_available_period")]
        public int DriveAvailablePeriod { get; private set; }
        [SqlName("drive_available_today")]
        public int DriveAvailableToday { get; private set; }
        [SqlName("drive_available_week")]
        public int DriveAvailableWeek { get; private set; }
        [SqlName("drive_available_tomorrow")]
        public int DriveAvailableTomorrow { get; private set; }
        /// <summary>
        /// This is a separate column, drive_avaiable_week, with its own property, constructor
        /// argument and SELECT position alongside drive_available_week, so the two are read and
        /// written independently.
        /// </summary>
        [SqlName("drive_avaiable_week")]
        public int DriveAvaiableWeek { get; private set; }
        [SqlName("drive_available_fortnight")]
        public int DriveAvailableFortnight { get; private set; }
        [SqlName("week_rest_required_this_week")]
        public int WeekRestRequiredThisWeek { get; private set; }
        [SqlName("long_days_worked_this_week")]
        public int LongDaysWorkedThisWeek { get; private set; }
        [SqlName("short_day_rest_taken_this_week")]
        public int ShortDayRestTakenThisWeek { get; private set; }
        [SqlName("last_update", false, true, false, true)]
        public DateTime LastUpdate { get; private set; }
        [SqlName("mean_week_rest_length")]
        public int MeanWeekRestLength { get; private set; }
        [SqlName("mean_week_rest_interval")]
        public int MeanWeekRestInterval { get; private set; }
        /// <summary>
        /// The nullable DateTime properties are the ones read with GetDateTimeN in SelectList, and
        /// ToString passes them to the same MyDt formatter as the non-null dates.
        /// </summary>
        [SqlName("start_of_day")]
        public DateTime? StartOfDay { get; private set; }
        [SqlName("start_of_period")]
        public DateTime? StartOfPeriod { get; private set; }
        [SqlName("mins_driven_period")]
        public int MinsDrivenPeriod { get; private set; }
        [SqlName("mins_driven_day")]
        public int MinsDrivenDay { get; private set; }
        [SqlName("dh_day_today_max")]
        public int DhDayTodayMax { get; private set; }
        [SqlName("dh_day_today_taken")]
        public int DhDayTodayTaken { get; private set; }
        [SqlName("current_act")]
        public string CurrentAct { get; private set; }
        [SqlName("current_act_t")]
        public DateTime? CurrentActT { get; private set; }
        [SqlName("current_act_t_end")]
        public DateTime? CurrentActTEnd { get; private set; }
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }
        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }
        [SqlName("extended_daily_driving_items_prev")]
        public string Extended_Daily_Driving_Items_Prev { get; private set; }
        [SqlName("extended_daily_driving_items_this")]
        public string Extended_Daily_Driving_Items_This { get; private set; }
        /// <summary>
        /// Builds a one-line dump of the row for logs or the debugger; LastUpdate, Created and
        /// Updated are not included, and string fields, including the XML image, are printed in
        /// full.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[TgActParse MemCode='{MemCode}'"
                    + $" EndParseTime='{EndParseTime.MyDt()}'"
                    + $" ParserImageXml='{ParserImageXml}'"
                    + $" DailyDrivePeriodsAvailable='{DailyDrivePeriodsAvailable}'"
                    + $" DailyDriveDaysAvailable='{DailyDriveDaysAvailable}'"
                    + $" DriveAvailablePeriod='{DriveAvailablePeriod}'"
                    + $" DriveAvailableToday='{DriveAvailableToday}'"
                    + $" DriveAvailableWeek='{DriveAvailableWeek}'"
                    + $" DriveAvailableTomorrow='{DriveAvailableTomorrow}'"
                    + $" DriveAvaiableWeek='{DriveAvaiableWeek}'"
                    + $" DriveAvailableFortnight='{DriveAvailableFortnight}'"
                    + $" WeekRestRequiredThisWeek='{WeekRestRequiredThisWeek}'"
                    + $" LongDaysWorkedThisWeek='{LongDaysWorkedThisWeek}'"
                    + $" ShortDayRestTakenThisWeek='{ShortDayRestTakenThisWeek}'"
                    + $" MeanWeekRestLength='{MeanWeekRestLength}'"
                    + $" MeanWeekRestInterval='{MeanWeekRestInterval}'"
                    + $" StartOfDay='{StartOfDay.MyDt()}'"
                    + $" StartOfPeriod='{StartOfPeriod.MyDt()}'"
                    + $" MinsDrivenPeriod='{MinsDrivenPeriod}'"
                    + $" MinsDrivenDay='{MinsDrivenDay}'"
                    + $" DhDayTodayMax='{DhDayTodayMax}'"
                    + $" DhDayTodayTaken='{DhDayTodayTaken}'"
                    + $" CurrentAct='{CurrentAct}'"
                    + $" CurrentActT='{CurrentActT.MyDt()}'"
                    + $" CurrentActTEnd='{CurrentActTEnd.MyDt()}'"
                    + $" Extended_Daily_Driving_Items_Prev='{Extended_Daily_Driving_Items_Prev}'"
                    + $" Extended_Daily_Driving_Items_This='{Extended_Daily_Driving_Items_This}']";
        }
        /// <summary>
        /// Leaves every property at its default; because the setters are private, code outside the
        /// class cannot fill it through the properties.
        /// </summary>
        public TgActParse() { }
		/// <summary>
		/// Parameters follow exactly the column order of the SELECT in SelectList, which calls this
		/// constructor positionally, so adding, removing or reordering a parameter needs the same
		/// change in the SELECT text and in the reader calls.
		/// </summary>
		public TgActParse(int memCode, DateTime endParseTime, string parserImageXml, int dailyDrivePeriodsAvailable, int dailyDriveDaysAvailable, int driveAvailablePeriod, int driveAvailableToday, int driveAvailableWeek, int driveAvailableTomorrow, int driveAvaiableWeek, int driveAvailableFortnight, int weekRestRequiredThisWeek, int longDaysWorkedThisWeek, int shortDayRestTakenThisWeek, DateTime lastUpdate, int meanWeekRestLength, int meanWeekRestInterval, DateTime? startOfDay, DateTime? startOfPeriod, int minsDrivenPeriod, int minsDrivenDay, int dhDayTodayMax, int dhDayTodayTaken, string currentAct, DateTime? currentActT, DateTime? currentActTEnd, DateTime created, DateTime updated, string extended_Daily_Driving_Items_Prev, string extended_Daily_Driving_Items_This)
		{
				MemCode = memCode;
				EndParseTime = endParseTime;
				ParserImageXml = parserImageXml;
				DailyDrivePeriodsAvailable = dailyDrivePeriodsAvailable;
				DailyDriveDaysAvailable = dailyDriveDaysAvailable;
				DriveAvailablePeriod = driveAvailablePeriod;
				DriveAvailableToday = driveAvailableToday;
				DriveAvailableWeek = driveAvailableWeek;
				DriveAvailableTomorrow = driveAvailableTomorrow;
				DriveAvaiableWeek = driveAvaiableWeek;
				DriveAvailableFortnight = driveAvailableFortnight;
				WeekRestRequiredThisWeek = weekRestRequiredThisWeek;
				LongDaysWorkedThisWeek = longDaysWorkedThisWeek;
				ShortDayRestTakenThisWeek = shortDayRestTakenThisWeek;
				LastUpdate = lastUpdate;
				MeanWeekRestLength = meanWeekRestLength;
				MeanWeekRestInterval = meanWeekRestInterval;
				StartOfDay = startOfDay;
				StartOfPeriod = startOfPeriod;
				MinsDrivenPeriod = minsDrivenPeriod;
				MinsDrivenDay = minsDrivenDay;
				DhDayTodayMax = dhDayTodayMax;
				DhDayTodayTaken = dhDayTodayTaken;
				CurrentAct = currentAct;
				CurrentActT = currentActT;
				CurrentActTEnd = currentActTEnd;
				Created = created;
				Updated = updated;
				Extended_Daily_Driving_Items_Prev = extended_Daily_Driving_Items_Prev;
				Extended_Daily_Driving_Items_This = extended_Daily_Driving_Items_This;
		}
        /// <summary>
        /// SqlAtt builds the UPDATE from this instance's attributed properties, and the text is
        /// returned only after ExecNon has run it.
        /// </summary>
        public string Update(ISql sql)
        {
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }
        /// <summary>
        /// Passes true to GetInsertQuery, as TgActParseMark does, and reads no generated id back,
        /// since MemCode is already set on the instance before the insert.
        /// </summary>
        public string Insert(ISql sql)
        {
            var q = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(q);
            return q;
        }
        public static TgActParse? Select(ISql sql, int memCode)
        {
            // The int goes straight into the filter text; for example, memCode 42 gives mem_code =
            // 42.
            var w = "mem_code = "+memCode;
            var list = SelectList(sql, w);
            // No match yields null; if several rows matched, only the first one the reader
            // returned is kept.
            if (list.Count == 0) return null;
            return list[0];
        }
        public static List<TgActParse> SelectList(ISql sql, string? where = null)
        {
            var list = new List<TgActParse>();
            // This column order is the contract with the constructor call below, because the
            // reader is indexed by position and not by column name.
            var q = "SELECT mem_code, end_parse_time, parser_image_xml, daily_drive_periods_available, daily_drive_days_available, drive_available_period, drive_available_today, drive_available_week, drive_available_tomorrow, drive_avaiable_week, drive_available_fortnight, week_rest_required_this_week, long_days_worked_this_week, short_day_rest_taken_this_week, last_update, mean_week_rest_length, mean_week_rest_interval, start_of_day, start_of_period, mins_driven_period, mins_driven_day, dh_day_today_max, dh_day_today_taken, current_act, current_act_t, current_act_t_end, created, updated, extended_daily_driving_items_prev, extended_daily_driving_items_this FROM tg_act_parse";
            // A null or empty filter selects the whole table; any other text is appended verbatim
            // after WHERE.
            if (!string.IsNullOrEmpty(where)) q += " WHERE " + where;
            // i is reset to 0 for each row and post-incremented once per argument, and C#
            // evaluates arguments left to right, so index 0 maps to memCode and index 29 to
            // extended_Daily_Driving_Items_This. The N-suffixed readers sit at the positions of
            // the nullable dates, current_act and the two extended items. The using block disposes
            // the reader when the loop ends or an exception leaves it.
            int i = 0; using (var reader = sql.Exec(q)) { while (reader.Read()) { i = 0; var dao = new TgActParse(reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetString(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetDateTimeN(i++), reader.GetDateTimeN(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetStringN(i++), reader.GetDateTimeN(i++), reader.GetDateTimeN(i++), reader.GetDateTime(i++), reader.GetDateTime(i++), reader.GetStringN(i++), reader.GetStringN(i++)); list.Add(dao); } }
            return list;
        }
    }
}
