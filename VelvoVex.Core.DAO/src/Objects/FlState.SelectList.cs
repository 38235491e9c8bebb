/*
 * Loads rows of the fl_state table into FlState objects. SelectList builds one fixed SELECT over
 * the table's columns and may append a filter from the caller. It runs the query through the ISql
 * handle and walks the returned reader row by row. For each row it reads the columns by position
 * into typed locals and passes them, in the same order, to the FlState constructor, adding each
 * new object to a list. Three sequences share one order: the column names in the SELECT, the
 * reader calls and the constructor arguments. A change to any one of them has to be made in the
 * other two as well.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using VelvoVex.Foundation.BaseException;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
 public partial class FlState: IDbCrud
 {
	 
	 /// <summary>
	 /// The attribute makes the debugger step over this method instead of into it. A maintainer who
	 /// wants to trace a column mapping should set a breakpoint inside the loop rather than
	 /// stepping in from a caller. SelectList takes an open ISql handle and an optional filter, and
	 /// returns every matching row as a FlState. It does not close or otherwise manage the handle's
	 /// connection; the caller owns it.
	 /// </summary>
	 [System.Diagnostics.DebuggerStepThrough]
	 public static List<FlState> SelectList(ISql sql, string where = null)
	 {
		 // The list is created before the query runs, so a query with no matching rows returns an
		 // empty list, not null. Callers can iterate or count the result without a null check.
		 List<FlState> lst = new List<FlState>();

		 // The SELECT names every column explicitly instead of using an asterisk, so each column's
		 // ordinal is fixed by its place in this string. terminal_id is ordinal 0, ip_addr is 1,
		 // server_name is 2, and so on to dds_hit_count at the end. The reader calls below depend
		 // on those positions. A column added to the table is not read until it is named here and
		 // read at the matching point below. Inserting a name in the middle shifts every later
		 // ordinal by one.
		 string stm = "SELECT terminal_id, ip_addr, server_name, server_pid, version_daemon, version_software, version_protocol, connected, tally, tacho_type, comp_code, veh_code, veh_rtid, mem_code, terminal_type, terminal_type_sub, terminal_type_sub_from_veh, modem_model, service_code, service_sub_code, entity_type, site_no, reset_required, asset_tracker, battery_type, battery_install, battery_reports_max, battery_reports_count, tag_terminal, tag_master_veh_rtid, tag_master_veh_rtid_prev, tag_master_terminal_id, tag_slave_recorded, tag_slave_count, tag_state_pending, tag_state_pending_t, tag_state_pending_lat, tag_state_pending_lon, tag_state_pending_km_h, tag_state_pending_id, tag_state_timeout_start, tag_state_timeout_t, tag_state_pending_trip, tag_slave_last_drop, tag_slave_last_hookup, tag_timeout_low_speed_count, tag_timeout_low_speed_count_max, fl_story_rec, mo_t, mo_odo, mo_fuel, md_t, md_t_from, md_valid_fix, md_ignition, md_ignition_on_t, md_ignition_off_t, md_stationary, md_lights, md_battery, md_panic_active, md_panic_ack, md_panic_active_t, md_panic_cancel_t, md_panic_ack_t, md_stored_frame, md_heading_change, md_power_save, md_gps_ariel_fault, md_reset, md_batt_volts, md_batt_percent, md_upgrade, md_engine_by_volts, md_flag1, md_flag2, md_boot_time, md_up_time, md_tl_rec, md_server_name, mg_t, mg_lat, mg_lon, mg_speed_n_h, mg_speed_km_h, mg_speed_m_h, mg_heading, mg_tl_rec, mg_zero, mg_zero_start, mg_zero_end, mg_zero_tally, mg_server_name, mz_t, mz_town, mz_county, mz_country, mz_pcode, mz_short_description, mz_gaz_rec, mc_t, mc_service_distance, mc_odo, mc_odo_change_t, mc_fuel, mc_fuel_level, mc_temperature, mc_cat_level, mc_axle_1, mc_axle_2, mc_axle_3, mc_axle_4, mc_flag1, mc_flag2, mc_engine_available, mc_ending_on, mc_engine_on, mc_pto, mc_from_trip, mc_tl_rec, mc_server_name, ms_t, ms_flag1, ms_flag2, ms_flag3, ms_speed, ms_card_1, ms_card_2, ms_card_1_null, ms_card_2_null, ms_mem_code_1, ms_mem_code_2, ms_overspeed, ms_time_state_1, ms_time_state_2, ms_card_1_mode, ms_card_2_mode, ms_tl_rec, ms_server_name, mt_t, mt_trip_id, mt_source, mt_trip_start, mt_trip_end, mt_trip_duration, mt_ignition_on_duration, mt_engine_on_duration, mt_motion_duration, mt_total_trip_duration, mt_pto_active_nomotion, mt_pto_active_motion, mt_trip_start_odometer, mt_trip_end_odometer, mt_trip_total_odometer, mt_trip_start_fuel, mt_trip_start_fuel_c, mt_trip_end_fuel, mt_trip_end_fuel_c, mt_trip_total_fuel, mt_trip_total_fuel_c, mt_trip_idle_fuel, mt_trip_idle_fuel_c, mt_trip_fuel_l_100km, mt_trip_fuel_l_100km_c, mt_trip_fuel_l_hr, mt_trip_fuel_l_hr_c, mt_trip_driving_duration, mt_trip_working_duration, mt_trip_rest_duration, mt_trip_available_duration, mt_trip_absolute_km_h, mt_trip_engine_on_km_h, mt_trip_motion_km_h, mt_trip_speed_zone1_cc_off_duration, mt_trip_speed_zone2_cc_off_duration, mt_trip_speed_zone3_cc_off_duration, mt_trip_speed_zone4_cc_off_duration, mt_trip_speed_total_cc_off_duration, mt_trip_speed_zone1_cc_on_duration, mt_trip_speed_zone2_cc_on_duration, mt_trip_speed_zone3_cc_on_duration, mt_trip_speed_zone4_cc_on_duration, mt_trip_speed_total_cc_on_duration, mt_trip_brake_pedal_count, mt_trip_brake_pedal_duration, mt_trip_accel_duration, mt_trip_decel_duration, mt_trip_accel_max_ms2, mt_trip_decel_max_ms2, mt_trip_acc_zone1_duration, mt_trip_acc_zone2_duration, mt_trip_acc_zone3_duration, mt_trip_acc_zone4_duration, mt_trip_acc_zone5_duration, mt_trip_acc_zone6_duration, mt_trip_acc_zone7_duration, mt_trip_throttle_zone1_duration, mt_trip_throttle_zone2_duration, mt_trip_throttle_zone3_duration, mt_trip_throttle_zone4_duration, mt_trip_engine_zone1_duration, mt_trip_engine_zone2_duration, mt_trip_engine_zone3_duration, mt_message_type, mt_time_engine_torque_high, mt_time_in_high_gear, mt_time_high_engine_load, mt_time_low_load_high_throttle, mt_time_kick_down, mt_mean_engine_load, mt_server_name, mw_t, mw_current_mode, mw_current_mode_t, mw_cont_drive, mw_cont_break, mw_two_week_drive, mw_related_state, mw_daily_drive, mw_weekly_drive, created, updated, ignore_pto, cfg_t, cfg_apn, cfg_user, cfg_password, cfg_ignition_off_every, cfg_hd_change_rpt, cfg_can_fitted, cfg_extended_can, cfg_trip_every, cfg_tacho_download_enabled, cfg_can_comms_protocol, cfg_network_sel, cfg_ign_rep, cfg_debug, cfg_every, cfg_on_battery_backup_every, cfg_ign_sen, cfg_auto_reset, cfg_red_pwr_mod, cfg_red_pwr_min, cfg_eng_sense_enabled, cfg_eng_on_offset, cfg_panic_enabled, cfg_logging, cfg_rmt_logging, cfg_rmt_log_period, cfg_reset_fuel, cfg_alarm_time, cfg_dcf, cfg_fuel_cal, cfg_port, cfg_web_address, cfg_dds_enable, cfg_dds_period, cnf_auto_request, cnf_auto_request_t, active_geofence_id, active_geofence_log_id, active_geofence_entered, dead_date, faulty_flag, suspended, imsi, shipping_date, fitted_date, fitted_who, fitted_check, tacho_serial, tacho_serial_type, tacho_manu_code, tacho_manu_name, tacho_manu_date, tacho_part_no, tacho_approval_number, tacho_software_version, tacho_install_date, tacho_last_lookup, tachosys_tacho_version, tachosys_second_can_process, tachosys_dl_compatability, tachosys_dds_on, tachosys_last_lookup, dds_hit_percentage, dds_hit_count FROM fl_state";
		// A null or empty filter leaves the statement without a WHERE clause, so the whole table
		// is read and one FlState is built per row.
		if (!String.IsNullOrEmpty(where))
		{
			// The filter text is appended exactly as given, after the keyword WHERE that is added
			// here. The caller therefore passes only the condition. For example, a filter of
			// terminal_id = 'T1' produces "... FROM fl_state WHERE terminal_id = 'T1'". A filter
			// that already begins with WHERE would produce WHERE twice and the statement would be
			// invalid SQL. Sorting or limiting text can be added after the condition, because
			// nothing is appended after the filter.
			stm += " WHERE " + where;
		}
		// item is the running column ordinal. Each reader call uses its current value and then
		// increments it, so the reads consume the columns strictly left to right.
		int item = 0;
		// The using block disposes the reader when the loop ends or when any read or constructor
		// call throws. No exception is caught here, so a failure from Exec or from a read reaches
		// the caller, and the rows already added to the list are discarded with it.
		using (IRtMySqlDataReader reader = sql.Exec(stm))
		{
			// Each call to Read advances to the next result row. The loop ends once Read reports
			// that no rows remain, and every row read produces exactly one FlState.
			while (reader.Read())
			{
				// The ordinal must be reset to 0 for each row. Without the reset, the second row
				// would start reading at the ordinal one past the last column and fail on its
				// first read.
				item = 0;


// These locals are filled in SELECT order, so terminal_id is read at 0, ip_addr at 1, server_name
// at 2 and server_pid at 3. Swapping two calls on one line would place each value in the wrong
// variable, or would call a getter for the wrong type.
string terminalId = reader.GetString(item++); string ipAddr = reader.GetString(item++); 
string serverName = reader.GetString(item++); int serverPid = reader.GetInt32(item++); 
string versionDaemon = reader.GetString(item++); string versionSoftware = reader.GetString(item++); 
// Getters with an N suffix are paired with nullable locals such as DateTime? or int?, or with
// strings that the constructor takes as possibly absent. The plain getters feed non-nullable
// locals, which means those columns are expected to hold a value on every row.
string versionProtocol = reader.GetString(item++); DateTime? connected = reader.GetDateTimeN(item++); 
int tally = reader.GetInt32(item++); string tachoType = reader.GetStringN(item++); 
string compCode = reader.GetStringN(item++); string vehCode = reader.GetStringN(item++); 
int? vehRtid = reader.GetInt32N(item++); int? memCode = reader.GetInt32N(item++); 
string terminalType = reader.GetStringN(item++); string terminalTypeSub = reader.GetStringN(item++); 
string terminalTypeSubFromVeh = reader.GetStringN(item++); string modemModel = reader.GetString(item++); 
string serviceCode = reader.GetStringN(item++); string serviceSubCode = reader.GetStringN(item++); 
string entityType = reader.GetString(item++); int? siteNo = reader.GetInt32N(item++); 
bool resetRequired = reader.GetBoolean(item++); bool assetTracker = reader.GetBoolean(item++); 
// battery_install is read into a plain DateTime, while many other timestamps in this table use
// DateTime?. Keep the getter and the local type in step with the column's nullability when either
// one changes.
string batteryType = reader.GetString(item++); DateTime batteryInstall = reader.GetDateTime(item++); 
int? batteryReportsMax = reader.GetInt32N(item++); int batteryReportsCount = reader.GetInt32(item++); 
bool tagTerminal = reader.GetBoolean(item++); int? tagMasterVehRtid = reader.GetInt32N(item++); 
int? tagMasterVehRtidPrev = reader.GetInt32N(item++); string tagMasterTerminalId = reader.GetStringN(item++); 
bool tagSlaveRecorded = reader.GetBoolean(item++); int tagSlaveCount = reader.GetInt32(item++); 
// tag_state_pending and tag_state_pending_trip use the plain GetString. The other
// tag_state_pending values, such as the time, position, speed and id, use the N variants.
string tagStatePending = reader.GetString(item++); DateTime? tagStatePendingT = reader.GetDateTimeN(item++); 
decimal? tagStatePendingLat = reader.GetDecimalN(item++); decimal? tagStatePendingLon = reader.GetDecimalN(item++); 
int? tagStatePendingKmH = reader.GetInt32N(item++); int? tagStatePendingId = reader.GetInt32N(item++); 
DateTime? tagStateTimeoutStart = reader.GetDateTimeN(item++); int? tagStateTimeoutT = reader.GetInt32N(item++); 
string tagStatePendingTrip = reader.GetString(item++); DateTime? tagSlaveLastDrop = reader.GetDateTimeN(item++); 
DateTime? tagSlaveLastHookup = reader.GetDateTimeN(item++); int tagTimeoutLowSpeedCount = reader.GetInt32(item++); 
// fl_story_rec and the tl_rec columns later in the row are read as UInt64?, so their values go
// into unsigned 64-bit fields. The constructor parameters in the matching positions must also be
// ulong? for the call to compile.
int tagTimeoutLowSpeedCountMax = reader.GetInt32(item++); UInt64? flStoryRec = reader.GetUInt64N(item++); 
// mo_t and md_t are read as non-nullable DateTime, while most other group timestamps use DateTime?
// (mg_t, mz_t, mc_t, ms_t, mt_t, mw_t and cfg_t among them).
DateTime moT = reader.GetDateTime(item++); decimal? moOdo = reader.GetDecimalN(item++); 
decimal? moFuel = reader.GetDecimalN(item++); DateTime mdT = reader.GetDateTime(item++); 
string mdTFrom = reader.GetString(item++); bool mdValidFix = reader.GetBoolean(item++); 
bool? mdIgnition = reader.GetBooleanN(item++); DateTime? mdIgnitionOnT = reader.GetDateTimeN(item++); 
DateTime? mdIgnitionOffT = reader.GetDateTimeN(item++); bool? mdStationary = reader.GetBooleanN(item++); 
bool? mdLights = reader.GetBooleanN(item++); bool? mdBattery = reader.GetBooleanN(item++); 
bool? mdPanicActive = reader.GetBooleanN(item++); bool? mdPanicAck = reader.GetBooleanN(item++); 
DateTime? mdPanicActiveT = reader.GetDateTimeN(item++); DateTime? mdPanicCancelT = reader.GetDateTimeN(item++); 
DateTime? mdPanicAckT = reader.GetDateTimeN(item++); bool? mdStoredFrame = reader.GetBooleanN(item++); 
bool? mdHeadingChange = reader.GetBooleanN(item++); bool? mdPowerSave = reader.GetBooleanN(item++); 
string mdGpsArielFault = reader.GetStringN(item++); bool? mdReset = reader.GetBooleanN(item++); 
decimal? mdBattVolts = reader.GetDecimalN(item++); decimal? mdBattPercent = reader.GetDecimalN(item++); 
bool? mdUpgrade = reader.GetBooleanN(item++); bool? mdEngineByVolts = reader.GetBooleanN(item++); 
byte? mdFlag1 = reader.GetByteN(item++); byte? mdFlag2 = reader.GetByteN(item++); 
DateTime? mdBootTime = reader.GetDateTimeN(item++); int? mdUpTime = reader.GetInt32N(item++); 
UInt64? mdTlRec = reader.GetUInt64N(item++); string mdServerName = reader.GetStringN(item++); 
DateTime? mgT = reader.GetDateTimeN(item++); decimal? mgLat = reader.GetDecimalN(item++); 
decimal? mgLon = reader.GetDecimalN(item++); decimal? mgSpeedNH = reader.GetDecimalN(item++); 
decimal? mgSpeedKmH = reader.GetDecimalN(item++); decimal? mgSpeedMH = reader.GetDecimalN(item++); 
int? mgHeading = reader.GetInt32N(item++); UInt64? mgTlRec = reader.GetUInt64N(item++); 
// mg_zero, mg_zero_start, mg_zero_end and mg_zero_tally all use non-nullable getters, although the
// other mg_ columns are nullable.
bool mgZero = reader.GetBoolean(item++); DateTime mgZeroStart = reader.GetDateTime(item++); 
DateTime mgZeroEnd = reader.GetDateTime(item++); int mgZeroTally = reader.GetInt32(item++); 
string mgServerName = reader.GetStringN(item++); DateTime? mzT = reader.GetDateTimeN(item++); 
string mzTown = reader.GetStringN(item++); string mzCounty = reader.GetStringN(item++); 
string mzCountry = reader.GetStringN(item++); string mzPcode = reader.GetStringN(item++); 
string mzShortDescription = reader.GetStringN(item++); int? mzGazRec = reader.GetInt32N(item++); 
DateTime? mcT = reader.GetDateTimeN(item++); int? mcServiceDistance = reader.GetInt32N(item++); 
decimal? mcOdo = reader.GetDecimalN(item++); DateTime? mcOdoChangeT = reader.GetDateTimeN(item++); 
decimal? mcFuel = reader.GetDecimalN(item++); decimal? mcFuelLevel = reader.GetDecimalN(item++); 
decimal? mcTemperature = reader.GetDecimalN(item++); decimal? mcCatLevel = reader.GetDecimalN(item++); 
decimal? mcAxle1 = reader.GetDecimalN(item++); decimal? mcAxle2 = reader.GetDecimalN(item++); 
decimal? mcAxle3 = reader.GetDecimalN(item++); decimal? mcAxle4 = reader.GetDecimalN(item++); 
byte? mcFlag1 = reader.GetByteN(item++); byte? mcFlag2 = reader.GetByteN(item++); 
bool? mcEngineAvailable = reader.GetBooleanN(item++); bool? mcEndingOn = reader.GetBooleanN(item++); 
bool? mcEngineOn = reader.GetBooleanN(item++); bool? mcPto = reader.GetBooleanN(item++); 
bool? mcFromTrip = reader.GetBooleanN(item++); UInt64? mcTlRec = reader.GetUInt64N(item++); 
string mcServerName = reader.GetStringN(item++); DateTime? msT = reader.GetDateTimeN(item++); 
byte? msFlag1 = reader.GetByteN(item++); byte? msFlag2 = reader.GetByteN(item++); 
byte? msFlag3 = reader.GetByteN(item++); decimal? msSpeed = reader.GetDecimalN(item++); 
string msCard1 = reader.GetStringN(item++); string msCard2 = reader.GetStringN(item++); 
string msCard1Null = reader.GetStringN(item++); string msCard2Null = reader.GetStringN(item++); 
int? msMemCode1 = reader.GetInt32N(item++); int? msMemCode2 = reader.GetInt32N(item++); 
bool? msOverspeed = reader.GetBooleanN(item++); string msTimeState1 = reader.GetStringN(item++); 
string msTimeState2 = reader.GetStringN(item++); string msCard1Mode = reader.GetStringN(item++); 
string msCard2Mode = reader.GetStringN(item++); UInt64? msTlRec = reader.GetUInt64N(item++); 
// The mt_ trip block starts here and is the longest run of reads in the row. Its zone counters
// (speed, acceleration, throttle and engine) are numbered, and they must stay in ascending order
// to match the SELECT.
string msServerName = reader.GetStringN(item++); DateTime? mtT = reader.GetDateTimeN(item++);
int? mtTripId = reader.GetInt32N(item++); string mtSource = reader.GetStringN(item++); 
DateTime? mtTripStart = reader.GetDateTimeN(item++); DateTime? mtTripEnd = reader.GetDateTimeN(item++); 
int? mtTripDuration = reader.GetInt32N(item++); int? mtIgnitionOnDuration = reader.GetInt32N(item++); 
int? mtEngineOnDuration = reader.GetInt32N(item++); int? mtMotionDuration = reader.GetInt32N(item++); 
int? mtTotalTripDuration = reader.GetInt32N(item++); int? mtPtoActiveNomotion = reader.GetInt32N(item++); 
int? mtPtoActiveMotion = reader.GetInt32N(item++); decimal? mtTripStartOdometer = reader.GetDecimalN(item++); 
decimal? mtTripEndOdometer = reader.GetDecimalN(item++); decimal? mtTripTotalOdometer = reader.GetDecimalN(item++); 
decimal? mtTripStartFuel = reader.GetDecimalN(item++); decimal? mtTripStartFuelC = reader.GetDecimalN(item++); 
decimal? mtTripEndFuel = reader.GetDecimalN(item++); decimal? mtTripEndFuelC = reader.GetDecimalN(item++); 
decimal? mtTripTotalFuel = reader.GetDecimalN(item++); decimal? mtTripTotalFuelC = reader.GetDecimalN(item++); 
decimal? mtTripIdleFuel = reader.GetDecimalN(item++); decimal? mtTripIdleFuelC = reader.GetDecimalN(item++); 
decimal? mtTripFuelL100km = reader.GetDecimalN(item++); decimal? mtTripFuelL100kmC = reader.GetDecimalN(item++); 
decimal? mtTripFuelLHr = reader.GetDecimalN(item++); decimal? mtTripFuelLHrC = reader.GetDecimalN(item++); 
int? mtTripDrivingDuration = reader.GetInt32N(item++); int? mtTripWorkingDuration = reader.GetInt32N(item++); 
int? mtTripRestDuration = reader.GetInt32N(item++); int? mtTripAvailableDuration = reader.GetInt32N(item++); 
decimal? mtTripAbsoluteKmH = reader.GetDecimalN(item++); decimal? mtTripEngineOnKmH = reader.GetDecimalN(item++); 
decimal? mtTripMotionKmH = reader.GetDecimalN(item++); int? mtTripSpeedZone1CcOffDuration = reader.GetInt32N(item++); 
int? mtTripSpeedZone2CcOffDuration = reader.GetInt32N(item++); int? mtTripSpeedZone3CcOffDuration = reader.GetInt32N(item++); 
int? mtTripSpeedZone4CcOffDuration = reader.GetInt32N(item++); int? mtTripSpeedTotalCcOffDuration = reader.GetInt32N(item++); 
int? mtTripSpeedZone1CcOnDuration = reader.GetInt32N(item++); int? mtTripSpeedZone2CcOnDuration = reader.GetInt32N(item++); 
int? mtTripSpeedZone3CcOnDuration = reader.GetInt32N(item++); int? mtTripSpeedZone4CcOnDuration = reader.GetInt32N(item++); 
int? mtTripSpeedTotalCcOnDuration = reader.GetInt32N(item++); int? mtTripBrakePedalCount = reader.GetInt32N(item++); 
int? mtTripBrakePedalDuration = reader.GetInt32N(item++); int? mtTripAccelDuration = reader.GetInt32N(item++); 
// The C versions of the fuel values follow each plain value directly in both the SELECT and the
// reads. Moving one of a pair would shift every ordinal after it.
int? mtTripDecelDuration=reader.GetInt32N(item++); decimal? mtTripAccelMaxMs2 = reader.GetDecimalN(item++); 
decimal? mtTripDecelMaxMs2 = reader.GetDecimalN(item++); int? mtTripAccZone1Duration = reader.GetInt32N(item++); 
int? mtTripAccZone2Duration = reader.GetInt32N(item++); int? mtTripAccZone3Duration = reader.GetInt32N(item++); 
int? mtTripAccZone4Duration = reader.GetInt32N(item++); int? mtTripAccZone5Duration = reader.GetInt32N(item++); 
int? mtTripAccZone6Duration = reader.GetInt32N(item++); int? mtTripAccZone7Duration = reader.GetInt32N(item++); 
int? mtTripThrottleZone1Duration = reader.GetInt32N(item++); int? mtTripThrottleZone2Duration = reader.GetInt32N(item++); 
int? mtTripThrottleZone3Duration = reader.GetInt32N(item++); int? mtTripThrottleZone4Duration = reader.GetInt32N(item++); 
int? mtTripEngineZone1Duration = reader.GetInt32N(item++); int? mtTripEngineZone2Duration = reader.GetInt32N(item++); 
int? mtTripEngineZone3Duration = reader.GetInt32N(item++); string mtMessageType = reader.GetStringN(item++); 
int? mtTimeEngineTorqueHigh = reader.GetInt32N(item++); int? mtTimeInHighGear = reader.GetInt32N(item++); 
int? mtTimeHighEngineLoad = reader.GetInt32N(item++); int? mtTimeLowLoadHighThrottle = reader.GetInt32N(item++); 
int? mtTimeKickDown = reader.GetInt32N(item++); decimal? mtMeanEngineLoad = reader.GetDecimalN(item++); 
string mtServerName = reader.GetStringN(item++); DateTime? mwT = reader.GetDateTimeN(item++); 
// The mw_ duration values are read as uint? through GetUInt32N, and mw_related_state is read as
// byte?. The constructor parameter types must match these widths, since no conversion is applied
// in this method.
string mwCurrentMode = reader.GetStringN(item++); uint? mwCurrentModeT = reader.GetUInt32N(item++); 
uint? mwContDrive = reader.GetUInt32N(item++); uint? mwContBreak = reader.GetUInt32N(item++); 
uint? mwTwoWeekDrive = reader.GetUInt32N(item++); byte? mwRelatedState = reader.GetByteN(item++); 
uint? mwDailyDrive = reader.GetUInt32N(item++); uint? mwWeeklyDrive = reader.GetUInt32N(item++); 
// created and updated are read as non-nullable DateTime. ignore_pto, which comes next, is also
// non-nullable.
DateTime created = reader.GetDateTime(item++); DateTime updated = reader.GetDateTime(item++); 
bool ignorePto = reader.GetBoolean(item++); DateTime? cfgT = reader.GetDateTimeN(item++); 
string cfgApn = reader.GetStringN(item++); string cfgUser = reader.GetStringN(item++); 
string cfgPassword = reader.GetStringN(item++); string cfgIgnitionOffEvery = reader.GetStringN(item++); 
string cfgHdChangeRpt = reader.GetStringN(item++); string cfgCanFitted = reader.GetStringN(item++); 
string cfgExtendedCan = reader.GetStringN(item++); string cfgTripEvery = reader.GetStringN(item++); 
string cfgTachoDownloadEnabled = reader.GetStringN(item++); string cfgCanCommsProtocol = reader.GetStringN(item++); 
string cfgNetworkSel = reader.GetStringN(item++); string cfgIgnRep = reader.GetStringN(item++); 
string cfgDebug = reader.GetStringN(item++); string cfgEvery = reader.GetStringN(item++); 
string cfgOnBatteryBackupEvery = reader.GetStringN(item++); string cfgIgnSen = reader.GetStringN(item++); 
string cfgAutoReset = reader.GetStringN(item++); string cfgRedPwrMod = reader.GetStringN(item++); 
string cfgRedPwrMin = reader.GetStringN(item++); string cfgEngSenseEnabled = reader.GetStringN(item++); 
string cfgEngOnOffset = reader.GetStringN(item++); string cfgPanicEnabled = reader.GetStringN(item++); 
string cfgLogging = reader.GetStringN(item++); string cfgRmtLogging = reader.GetStringN(item++); 
string cfgRmtLogPeriod = reader.GetStringN(item++); string cfgResetFuel = reader.GetStringN(item++); 
string cfgAlarmTime = reader.GetStringN(item++); string cfgDcf = reader.GetStringN(item++); 
string cfgFuelCal = reader.GetStringN(item++); string cfgPort = reader.GetStringN(item++); 
string cfgWebAddress = reader.GetStringN(item++); bool? cfgDdsEnable = reader.GetBooleanN(item++); 
// cnf_auto_request uses the plain GetString, while the cfg_ strings before it use GetStringN.
// cfg_dds_enable and cfg_dds_period are the only cfg_ columns read as types other than string.
int? cfgDdsPeriod = reader.GetInt32N(item++); string cnfAutoRequest = reader.GetString(item++); 
DateTime? cnfAutoRequestT = reader.GetDateTimeN(item++); int? activeGeofenceId = reader.GetInt32N(item++); 
int? activeGeofenceLogId = reader.GetInt32N(item++); DateTime? activeGeofenceEntered = reader.GetDateTimeN(item++); 
DateTime? deadDate = reader.GetDateTimeN(item++); bool faultyFlag = reader.GetBoolean(item++); 
bool suspended = reader.GetBoolean(item++); string imsi = reader.GetStringN(item++); 
DateTime? shippingDate = reader.GetDateTimeN(item++); DateTime? fittedDate = reader.GetDateTimeN(item++); 
// fitted_who and fitted_check use non-nullable getters, unlike shipping_date and fitted_date on
// the previous line.
string fittedWho = reader.GetString(item++); DateTime fittedCheck = reader.GetDateTime(item++); 
string tachoSerial = reader.GetStringN(item++); byte? tachoSerialType = reader.GetByteN(item++); 
byte? tachoManuCode = reader.GetByteN(item++); string tachoManuName = reader.GetStringN(item++); 
DateTime? tachoManuDate = reader.GetDateTimeN(item++); string tachoPartNo = reader.GetStringN(item++); 
string tachoApprovalNumber = reader.GetStringN(item++); string tachoSoftwareVersion = reader.GetStringN(item++); 
DateTime? tachoInstallDate = reader.GetDateTimeN(item++); DateTime? tachoLastLookup = reader.GetDateTimeN(item++); 
// The tachosys_ flag columns are read as signed bytes (sbyte?), while the tacho_ serial type and
// manufacturer code above are unsigned (byte?).
string tachosysTachoVersion = reader.GetStringN(item++); sbyte? tachosysSecondCanProcess = reader.GetSByteN(item++); 
sbyte? tachosysDlCompatability = reader.GetSByteN(item++); sbyte? tachosysDdsOn = reader.GetSByteN(item++); 
DateTime? tachosysLastLookup = reader.GetDateTimeN(item++); decimal? ddsHitPercentage=reader.GetDecimalN(item++); 
// dds_hit_count is the last column named in the SELECT. After this read, item equals the number of
// columns in the statement. The next row then starts again from 0 because of the reset at the top
// of the loop.
int? ddsHitCount = reader.GetInt32N(item++);

// The constructor is called with all the locals in SELECT order. Many neighbouring arguments share
// a type, such as the runs of string?, int? and decimal? values. Swapping two of them still
// compiles and silently stores each value in the other's field, so argument order should be
// checked against the column list whenever either one is edited.
lst.Add(new FlState(terminalId,ipAddr,serverName,serverPid,versionDaemon,versionSoftware,versionProtocol,connected,tally,tachoType,compCode,vehCode,vehRtid,memCode,terminalType,terminalTypeSub,terminalTypeSubFromVeh,modemModel,serviceCode,serviceSubCode,entityType,siteNo,resetRequired,assetTracker,batteryType,batteryInstall,batteryReportsMax, batteryReportsCount, tagTerminal, tagMasterVehRtid, tagMasterVehRtidPrev, tagMasterTerminalId, tagSlaveRecorded, tagSlaveCount, tagStatePending, tagStatePendingT, tagStatePendingLat, tagStatePendingLon, tagStatePendingKmH, tagStatePendingId, tagStateTimeoutStart, tagStateTimeoutT, tagStatePendingTrip, tagSlaveLastDrop, tagSlaveLastHookup, tagTimeoutLowSpeedCount, tagTimeoutLowSpeedCountMax, flStoryRec, moT, moOdo, moFuel, mdT, mdTFrom, mdValidFix, mdIgnition, mdIgnitionOnT, mdIgnitionOffT, mdStationary, mdLights, mdBattery, mdPanicActive, mdPanicAck, mdPanicActiveT, mdPanicCancelT, mdPanicAckT, mdStoredFrame, mdHeadingChange, mdPowerSave, mdGpsArielFault, mdReset, mdBattVolts, mdBattPercent, mdUpgrade, mdEngineByVolts, mdFlag1, mdFlag2, mdBootTime, mdUpTime, mdTlRec, mdServerName, mgT, mgLat, mgLon, mgSpeedNH, mgSpeedKmH, mgSpeedMH, mgHeading, mgTlRec, mgZero, mgZeroStart, mgZeroEnd, mgZeroTally, mgServerName, mzT, mzTown, mzCounty, mzCountry, mzPcode, mzShortDescription, mzGazRec, mcT, mcServiceDistance, mcOdo, mcOdoChangeT, mcFuel, mcFuelLevel, mcTemperature, mcCatLevel, mcAxle1, mcAxle2, mcAxle3, mcAxle4, mcFlag1, mcFlag2, mcEngineAvailable, mcEndingOn, mcEngineOn, mcPto, mcFromTrip, mcTlRec, mcServerName, msT, msFlag1, msFlag2, msFlag3, msSpeed, msCard1, msCard2, msCard1Null, msCard2Null, msMemCode1, msMemCode2, msOverspeed, msTimeState1, msTimeState2, msCard1Mode, msCard2Mode, msTlRec, msServerName, mtT, mtTripId, mtSource, mtTripStart, mtTripEnd, mtTripDuration, mtIgnitionOnDuration, mtEngineOnDuration, mtMotionDuration, mtTotalTripDuration, mtPtoActiveNomotion, mtPtoActiveMotion, mtTripStartOdometer, mtTripEndOdometer, mtTripTotalOdometer, mtTripStartFuel, mtTripStartFuelC, mtTripEndFuel, mtTripEndFuelC, mtTripTotalFuel, mtTripTotalFuelC, mtTripIdleFuel, mtTripIdleFuelC, mtTripFuelL100km, mtTripFuelL100kmC, mtTripFuelLHr, mtTripFuelLHrC, mtTripDrivingDuration, mtTripWorkingDuration, mtTripRestDuration, mtTripAvailableDuration, mtTripAbsoluteKmH, mtTripEngineOnKmH, mtTripMotionKmH, mtTripSpeedZone1CcOffDuration, mtTripSpeedZone2CcOffDuration, mtTripSpeedZone3CcOffDuration, mtTripSpeedZone4CcOffDuration, mtTripSpeedTotalCcOffDuration, mtTripSpeedZone1CcOnDuration, mtTripSpeedZone2CcOnDuration, mtTripSpeedZone3CcOnDuration, mtTripSpeedZone4CcOnDuration, mtTripSpeedTotalCcOnDuration, mtTripBrakePedalCount, mtTripBrakePedalDuration, mtTripAccelDuration, mtTripDecelDuration, mtTripAccelMaxMs2, mtTripDecelMaxMs2, mtTripAccZone1Duration, mtTripAccZone2Duration, mtTripAccZone3Duration, mtTripAccZone4Duration, mtTripAccZone5Duration, mtTripAccZone6Duration, mtTripAccZone7Duration, mtTripThrottleZone1Duration, mtTripThrottleZone2Duration, mtTripThrottleZone3Duration, mtTripThrottleZone4Duration, mtTripEngineZone1Duration, mtTripEngineZone2Duration, mtTripEngineZone3Duration, mtMessageType, mtTimeEngineTorqueHigh, mtTimeInHighGear, mtTimeHighEngineLoad, mtTimeLowLoadHighThrottle, mtTimeKickDown, mtMeanEngineLoad, mtServerName, mwT, mwCurrentMode, mwCurrentModeT, mwContDrive, mwContBreak, mwTwoWeekDrive, mwRelatedState, mwDailyDrive, mwWeeklyDrive, created, updated, ignorePto, cfgT, cfgApn, cfgUser, cfgPassword, cfgIgnitionOffEvery, cfgHdChangeRpt, cfgCanFitted, cfgExtendedCan, cfgTripEvery, cfgTachoDownloadEnabled, cfgCanCommsProtocol, cfgNetworkSel, cfgIgnRep, cfgDebug, cfgEvery, cfgOnBatteryBackupEvery, cfgIgnSen, cfgAutoReset, cfgRedPwrMod, cfgRedPwrMin, cfgEngSenseEnabled, cfgEngOnOffset, cfgPanicEnabled, cfgLogging, cfgRmtLogging, cfgRmtLogPeriod, cfgResetFuel, cfgAlarmTime, cfgDcf, cfgFuelCal, cfgPort, cfgWebAddress, cfgDdsEnable, cfgDdsPeriod, cnfAutoRequest, cnfAutoRequestT, activeGeofenceId, activeGeofenceLogId, activeGeofenceEntered, deadDate, faultyFlag, suspended, imsi, shippingDate, fittedDate, fittedWho, fittedCheck, tachoSerial, tachoSerialType, tachoManuCode, tachoManuName, tachoManuDate, tachoPartNo, tachoApprovalNumber, tachoSoftwareVersion, tachoInstallDate, tachoLastLookup, tachosysTachoVersion, tachosysSecondCanProcess, tachosysDlCompatability, tachosysDdsOn, tachosysLastLookup, ddsHitPercentage,ddsHitCount ));
			}
		}

		// The list holds one FlState per row in the order the reader returned them. No ORDER BY is
		// added here, so any fixed ordering must come from the caller's filter text.
		return lst;
	 }
}
}
