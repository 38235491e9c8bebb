/*
 * FlState is one row of a state record that implements IDbCrud, with each column name given in a
 * SqlName attribute. Column names group the fields by prefix: ms_, mt_, mw_, cfg_, and a cnf_ pair
 * at the end. Enum-valued columns are never exposed through the enum itself. Instead, a string
 * property holds the SqlName attribute and converts between the enum's description text and a
 * typed enum property that has no attribute. Code that wants the typed value reads the enum
 * property, and the column value reaches it only through the string wrapper.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    public partial class FlState :IDbCrud
    {
        
        /// <summary>
        /// The column value passes through this string property. The getter returns null when
        /// MsTimeState2 is unset, and otherwise returns the value's description. The setter maps
        /// null back to null, and otherwise parses the text as an EMsTimeState2. Reading and then
        /// writing the same text therefore round-trips as long as descriptions and parsing agree.
        /// </summary>
        [SqlName("ms_time_state_2")]
        public string? _msTimeState2
        {
            // The null check comes first, so the boxed value is never null here; the ! only
            // silences the nullable warning and changes nothing at run time.
            get => MsTimeState2 == null ? null : (MsTimeState2 as Enum)!.GetEnumDescription();
            set => MsTimeState2 = value == null ? null : (EMsTimeState2)EnumExtension.Parse(typeof(EMsTimeState2), value);
        }

        /// <summary>
        /// This typed property has no SqlName attribute, so it is filled only through
        /// _msTimeState2.
        /// </summary>
        public EMsTimeState2? MsTimeState2 { get; set; }

        [SqlName("ms_card_1_mode")]
        public string? _msCard1Mode
        {
            // The same wrapper shape is used without the !, because 'as Enum' on a non-null
            // nullable enum yields a boxed non-null value.
            get => MsCard1Mode == null ? null : (MsCard1Mode as Enum).GetEnumDescription();
            set => MsCard1Mode = value == null ? null : (EMsCard1Mode)EnumExtension.Parse(typeof(EMsCard1Mode), value);
        }
        public EMsCard1Mode? MsCard1Mode { get; set; }

        /// <summary>
        /// This is another description-to-enum wrapper, following the same null rule as
        /// _msTimeState2.
        /// </summary>
        [SqlName("ms_card_2_mode")] 
        public string? _msCard2Mode
        {
            get => MsCard2Mode == null ? null : (MsCard2Mode as Enum).GetEnumDescription();
            set => MsCard2Mode = value == null ? null : (EMsCard2Mode)EnumExtension.Parse(typeof(EMsCard2Mode), value);
        }

        public EMsCard2Mode? MsCard2Mode { get; set; }

        /// <summary>
        /// Because the type is ulong?, the property cannot hold a negative value.
        /// </summary>
        [SqlName("ms_tl_rec")] public ulong? MsTlRec { get; set; }

        [SqlName("ms_server_name")] public string? MsServerName { get; set; }

        [SqlName("mt_t")] public DateTime? MtT { get; set; }

        [SqlName("mt_trip_id")] public int? MtTripId { get; set; }

        /// <summary>
        /// This wrapper applies the same null-to-null mapping as the others for the EMtSource
        /// column.
        /// </summary>
        [SqlName("mt_source")]
        public string? _mtSource
        {
            get => MtSource == null ? null : (MtSource as Enum).GetEnumDescription();
            set => MtSource = value == null ? null : (EMtSource)EnumExtension.Parse(typeof(EMtSource), value);
        }
        public EMtSource? MtSource { get; set; }

        [SqlName("mt_trip_start")] public DateTime? MtTripStart { get; set; }

        [SqlName("mt_trip_end")] public DateTime? MtTripEnd { get; set; }

        [SqlName("mt_trip_duration")] public int? MtTripDuration { get; set; }

        [SqlName("mt_ignition_on_duration")] public int? MtIgnitionOnDuration { get; set; }

        [SqlName("mt_engine_on_duration")] public int? MtEngineOnDuration { get; set; }

        [SqlName("mt_motion_duration")] public int? MtMotionDuration { get; set; }

        [SqlName("mt_total_trip_duration")] public int? MtTotalTripDuration { get; set; }

        [SqlName("mt_pto_active_nomotion")] public int? MtPtoActiveNomotion { get; set; }

        [SqlName("mt_pto_active_motion")] public int? MtPtoActiveMotion { get; set; }

        [SqlName("mt_trip_start_odometer")] public decimal? MtTripStartOdometer { get; set; }

        [SqlName("mt_trip_end_odometer")] public decimal? MtTripEndOdometer { get; set; }

        [SqlName("mt_trip_total_odometer")] public decimal? MtTripTotalOdometer { get; set; }

        [SqlName("mt_trip_start_fuel")] public decimal? MtTripStartFuel { get; set; }

        /// <summary>
        /// Each fuel figure from here to the fuel-rate columns comes as a pair: a plain column and
        /// a _c column, each held in its own decimal? property with no link between them in this
        /// class.
        /// </summary>
        [SqlName("mt_trip_start_fuel_c")] public decimal? MtTripStartFuelC { get; set; }

        [SqlName("mt_trip_end_fuel")] public decimal? MtTripEndFuel { get; set; }

        [SqlName("mt_trip_end_fuel_c")] public decimal? MtTripEndFuelC { get; set; }

        [SqlName("mt_trip_total_fuel")] public decimal? MtTripTotalFuel { get; set; }

        [SqlName("mt_trip_total_fuel_c")] public decimal? MtTripTotalFuelC { get; set; }

        [SqlName("mt_trip_idle_fuel")] public decimal? MtTripIdleFuel { get; set; }

        [SqlName("mt_trip_idle_fuel_c")] public decimal? MtTripIdleFuelC { get; set; }

        [SqlName("mt_trip_fuel_l_100km")] public decimal? MtTripFuelL100km { get; set; }

        [SqlName("mt_trip_fuel_l_100km_c")] public decimal? MtTripFuelL100kmC { get; set; }

        [SqlName("mt_trip_fuel_l_hr")] public decimal? MtTripFuelLHr { get; set; }

        [SqlName("mt_trip_fuel_l_hr_c")] public decimal? MtTripFuelLHrC { get; set; }

        [SqlName("mt_trip_driving_duration")] public int? MtTripDrivingDuration { get; set; }

        [SqlName("mt_trip_working_duration")] public int? MtTripWorkingDuration { get; set; }

        [SqlName("mt_trip_rest_duration")] public int? MtTripRestDuration { get; set; }

        [SqlName("mt_trip_available_duration")] public int? MtTripAvailableDuration { get; set; }

        [SqlName("mt_trip_absolute_km_h")] public decimal? MtTripAbsoluteKmH { get; set; }

        [SqlName("mt_trip_engine_on_km_h")] public decimal? MtTripEngineOnKmH { get; set; }

        [SqlName("mt_trip_motion_km_h")] public decimal? MtTripMotionKmH { get; set; }

        /// <summary>
        /// There are four speed zones, each recorded once with cc off and once with cc on. The
        /// totals are separate columns, and nothing here sums the zones into them.
        /// </summary>
        [SqlName("mt_trip_speed_zone1_cc_off_duration")]
        public int? MtTripSpeedZone1CcOffDuration { get; set; }

        [SqlName("mt_trip_speed_zone2_cc_off_duration")]
        public int? MtTripSpeedZone2CcOffDuration { get; set; }

        [SqlName("mt_trip_speed_zone3_cc_off_duration")]
        public int? MtTripSpeedZone3CcOffDuration { get; set; }

        [SqlName("mt_trip_speed_zone4_cc_off_duration")]
        public int? MtTripSpeedZone4CcOffDuration { get; set; }

        /// <summary>
        /// Like the other totals, this value is stored as given, not computed from zones 1 to 4.
        /// </summary>
        [SqlName("mt_trip_speed_total_cc_off_duration")]
        public int? MtTripSpeedTotalCcOffDuration { get; set; }

        [SqlName("mt_trip_speed_zone1_cc_on_duration")]
        public int? MtTripSpeedZone1CcOnDuration { get; set; }

        [SqlName("mt_trip_speed_zone2_cc_on_duration")]
        public int? MtTripSpeedZone2CcOnDuration { get; set; }

        [SqlName("mt_trip_speed_zone3_cc_on_duration")]
        public int? MtTripSpeedZone3CcOnDuration { get; set; }

        [SqlName("mt_trip_speed_zone4_cc_on_duration")]
        public int? MtTripSpeedZone4CcOnDuration { get; set; }

        [SqlName("mt_trip_speed_total_cc_on_duration")]
        public int? MtTripSpeedTotalCcOnDuration { get; set; }

        [SqlName("mt_trip_brake_pedal_count")] public int? MtTripBrakePedalCount { get; set; }

        [SqlName("mt_trip_brake_pedal_duration")]
        public int? MtTripBrakePedalDuration { get; set; }

        [SqlName("mt_trip_accel_duration")] public int? MtTripAccelDuration { get; set; }

        [SqlName("mt_trip_decel_duration")] public int? MtTripDecelDuration { get; set; }

        [SqlName("mt_trip_accel_max_ms2")] public decimal? MtTripAccelMaxMs2 { get; set; }

        [SqlName("mt_trip_decel_max_ms2")] public decimal? MtTripDecelMaxMs2 { get; set; }

        /// <summary>
        /// There are seven acceleration zones here, followed by four throttle zones and three
        /// engine zones, each a separate nullable int column.
        /// </summary>
        [SqlName("mt_trip_acc_zone1_duration")]
        public int? MtTripAccZone1Duration { get; set; }

        [SqlName("mt_trip_acc_zone2_duration")]
        public int? MtTripAccZone2Duration { get; set; }

        [SqlName("mt_trip_acc_zone3_duration")]
        public int? MtTripAccZone3Duration { get; set; }

        [SqlName("mt_trip_acc_zone4_duration")]
        public int? MtTripAccZone4Duration { get; set; }

        [SqlName("mt_trip_acc_zone5_duration")]
        public int? MtTripAccZone5Duration { get; set; }

        [SqlName("mt_trip_acc_zone6_duration")]
        public int? MtTripAccZone6Duration { get; set; }

        [SqlName("mt_trip_acc_zone7_duration")]
        public int? MtTripAccZone7Duration { get; set; }

        [SqlName("mt_trip_throttle_zone1_duration")]
        public int? MtTripThrottleZone1Duration { get; set; }

        [SqlName("mt_trip_throttle_zone2_duration")]
        public int? MtTripThrottleZone2Duration { get; set; }

        [SqlName("mt_trip_throttle_zone3_duration")]
        public int? MtTripThrottleZone3Duration { get; set; }

        [SqlName("mt_trip_throttle_zone4_duration")]
        public int? MtTripThrottleZone4Duration { get; set; }

        [SqlName("mt_trip_engine_zone1_duration")]
        public int? MtTripEngineZone1Duration { get; set; }

        [SqlName("mt_trip_engine_zone2_duration")]
        public int? MtTripEngineZone2Duration { get; set; }

        [SqlName("mt_trip_engine_zone3_duration")]
        public int? MtTripEngineZone3Duration { get; set; }

        /// <summary>
        /// This wrapper stores the message type as its description text, following the same null
        /// rule as the other nullable enum wrappers.
        /// </summary>
        [SqlName("mt_message_type")]
        public string? _mtMessageType
        {
            get => MtMessageType == null ? null : (MtMessageType as Enum).GetEnumDescription();
            set => MtMessageType = value == null ? null : (EMtMessageType)EnumExtension.Parse(typeof(EMtMessageType), value);
        }
        public EMtMessageType? MtMessageType { get; set; }

        [SqlName("mt_time_engine_torque_high")]
        public int? MtTimeEngineTorqueHigh { get; set; }

        [SqlName("mt_time_in_high_gear")] public int? MtTimeInHighGear { get; set; }

        [SqlName("mt_time_high_engine_load")]
        public int? MtTimeHighEngineLoad { get; set; }

        [SqlName("mt_time_low_load_high_throttle")]
        public int? MtTimeLowLoadHighThrottle { get; set; }

        [SqlName("mt_time_kick_down")] public int? MtTimeKickDown { get; set; }

        [SqlName("mt_mean_engine_load")] public decimal? MtMeanEngineLoad { get; set; }

        [SqlName("mt_server_name")] public string? MtServerName { get; set; }

        [SqlName("mw_t")] public DateTime? MwT { get; set; }

        /// <summary>
        /// This wrapper handles the current mode; a null string clears MwCurrentMode.
        /// </summary>
        [SqlName("mw_current_mode")]
        public string? _mwCurrentMode
        {
            get => MwCurrentMode == null ? null : (MwCurrentMode as Enum).GetEnumDescription();
            set => MwCurrentMode = value == null ? null : (EMwCurrentMode)EnumExtension.Parse(typeof(EMwCurrentMode), value);
        }
        public EMwCurrentMode? MwCurrentMode { get; set; }

        /// <summary>
        /// The mw_ counters are uint?, so they range from 0 to uint.MaxValue, or null.
        /// </summary>
        [SqlName("mw_current_mode_t")] public uint? MwCurrentModeT { get; set; }

        [SqlName("mw_cont_drive")] public uint? MwContDrive { get; set; }

        [SqlName("mw_cont_break")] public uint? MwContBreak { get; set; }

        [SqlName("mw_two_week_drive")] public uint? MwTwoWeekDrive { get; set; }

        /// <summary>
        /// Byte is System.Byte, so the value range is 0 to 255.
        /// </summary>
        [SqlName("mw_related_state")] public Byte? MwRelatedState { get; set; }

        [SqlName("mw_daily_drive")] public uint? MwDailyDrive { get; set; }

        [SqlName("mw_weekly_drive")] public uint? MwWeeklyDrive { get; set; }

        /// <summary>
        /// Unlike most columns, Created is non-nullable; a new instance holds DateTime.MinValue
        /// until it is assigned.
        /// </summary>
        [SqlName("created")] public DateTime Created { get; set; }

        /// <summary>
        /// This is the only SqlName in the class that passes arguments beyond the column name. Its
        /// five flags set Updated apart from every other column.
        /// </summary>
        [SqlName("updated", false, true, false, true, false)] public DateTime Updated { get; set; }

        /// <summary>
        /// Because IgnorePto is non-nullable, it is false until set, not null.
        /// </summary>
        [SqlName("ignore_pto")] public bool IgnorePto { get; set; }

        /// <summary>
        /// The cfg_ columns are mostly plain strings with no parsing. cfg_dds_enable (bool?) and
        /// cfg_dds_period (int?) are the only typed ones.
        /// </summary>
        [SqlName("cfg_t")] public DateTime? CfgT { get; set; }

        [SqlName("cfg_apn")] public string? CfgApn { get; set; }

        [SqlName("cfg_user")] public string? CfgUser { get; set; }

        [SqlName("cfg_password")] public string? CfgPassword { get; set; }

        [SqlName("cfg_ignition_off_every")] public string? CfgIgnitionOffEvery { get; set; }

        [SqlName("cfg_hd_change_rpt")] public string? CfgHdChangeRpt { get; set; }

        [SqlName("cfg_can_fitted")] public string? CfgCanFitted { get; set; }

        [SqlName("cfg_extended_can")] public string? CfgExtendedCan { get; set; }

        [SqlName("cfg_trip_every")] public string? CfgTripEvery { get; set; }

        [SqlName("cfg_tacho_download_enabled")]
        public string? CfgTachoDownloadEnabled { get; set; }

        [SqlName("cfg_can_comms_protocol")] public string? CfgCanCommsProtocol { get; set; }

        [SqlName("cfg_network_sel")] public string? CfgNetworkSel { get; set; }

        [SqlName("cfg_ign_rep")] public string? CfgIgnRep { get; set; }

        [SqlName("cfg_debug")] public string? CfgDebug { get; set; }

        [SqlName("cfg_every")] public string? CfgEvery { get; set; }

        [SqlName("cfg_on_battery_backup_every")]
        public string? CfgOnBatteryBackupEvery { get; set; }

        [SqlName("cfg_ign_sen")] public string? CfgIgnSen { get; set; }

        [SqlName("cfg_auto_reset")] public string? CfgAutoReset { get; set; }

        [SqlName("cfg_red_pwr_mod")] public string? CfgRedPwrMod { get; set; }

        [SqlName("cfg_red_pwr_min")] public string? CfgRedPwrMin { get; set; }

        [SqlName("cfg_eng_sense_enabled")] public string? CfgEngSenseEnabled { get; set; }

        [SqlName("cfg_eng_on_offset")] public string? CfgEngOnOffset { get; set; }

        [SqlName("cfg_panic_enabled")] public string? CfgPanicEnabled { get; set; }

        [SqlName("cfg_logging")] public string? CfgLogging { get; set; }

        [SqlName("cfg_rmt_logging")] public string? CfgRmtLogging { get; set; }

        [SqlName("cfg_rmt_log_period")] public string? CfgRmtLogPeriod { get; set; }

        [SqlName("cfg_reset_fuel")] public string? CfgResetFuel { get; set; }

        [SqlName("cfg_alarm_time")] public string? CfgAlarmTime { get; set; }

        [SqlName("cfg_dcf")] public string? CfgDcf { get; set; }

        [SqlName("cfg_fuel_cal")] public string? CfgFuelCal { get; set; }

        [SqlName("cfg_port")] public string? CfgPort { get; set; }

        [SqlName("cfg_web_address")] public string? CfgWebAddress { get; set; }

        /// <summary>
        /// The nullable bool lets an unset value stay distinct from false.
        /// </summary>
        [SqlName("cfg_dds_enable")] public bool? CfgDdsEnable { get; set; }

        /// <summary>
        /// The nullable int lets an unset period stay distinct from zero.
        /// </summary>
        [SqlName("cfg_dds_period")] public int? CfgDdsPeriod { get; set; }

        /// <summary>
        /// This wrapper has no null branches, because CnfAutoRequest is not nullable. The getter
        /// therefore always yields a description, and for an instance never assigned it describes
        /// the enum's zero value. The setter always parses the incoming text into ECnfAutoRequest.
        /// </summary>
        [SqlName("cnf_auto_request")]
        public string? _cnfAutoRequest
        {
            get => (CnfAutoRequest as Enum).GetEnumDescription();
            set => CnfAutoRequest = (ECnfAutoRequest)EnumExtension.Parse(typeof(ECnfAutoRequest), value);
        }
        /// <summary>
        /// As a non-nullable enum, this property starts at the underlying value 0 rather than null.
        /// </summary>
        public ECnfAutoRequest CnfAutoRequest { get; set; }

        /// <summary>
        /// This timestamp is nullable, unlike the enum it accompanies, so it can be empty while
        /// CnfAutoRequest still holds a value.
        /// </summary>
        [SqlName("cnf_auto_request_t")] public DateTime? CnfAutoRequestT { get; set; }



    }
    
    
}
