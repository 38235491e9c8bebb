/*
 * Holds the terminal and device columns of one FlState record, each property tagged with SqlName
 * to give the column it maps to. The columns fall into prefixed groups (md_, mg_, mz_, mc_, ms_)
 * that sit side by side here, and nothing in this part of the class links or checks values across
 * groups. Enum-typed columns are never mapped directly: the SqlName goes on a string property
 * whose getter and setter convert to and from a typed enum property. Code that reads or writes
 * rows therefore sees strings, while the rest of the program uses the enum properties.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using System;

namespace VelvoVex.Core.DAO.Objects
{
  public partial class FlState : IDbCrud
  {
    #region FlState
    /// <summary>
    /// terminal_id is the only column in this file whose SqlName carries a second argument of true;
    /// every other mapping passes just the column name.
    /// </summary>
    [SqlName("terminal_id", true)]
    public string TerminalId { get; set; }
    [SqlName("ip_addr")]
    public string IpAddr { get; set; }
    [SqlName("server_name")]
    public string ServerName { get; set; }
    [SqlName("server_pid")]
    public int ServerPid { get; set; }
    [SqlName("version_daemon")]
    public string VersionDaemon { get; set; }
    [SqlName("version_software")]
    public string VersionSoftware { get; set; }
    [SqlName("version_protocol")]
    public string VersionProtocol { get; set; }
    [SqlName("connected")]
    public DateTime? Connected { get; set; }
    [SqlName("tally")]
    public int Tally { get; set; }
    [SqlName("tacho_type")]
    public string TachoType { get; set; }
    [SqlName("comp_code")]
    public string CompCode { get; set; }
    [SqlName("veh_code")]
    public string VehCode { get; set; }
    [SqlName("veh_rtid")]
    public int? VehRtid { get; set; }
    [SqlName("mem_code")]
    public int? MemCode { get; set; }
    [SqlName("terminal_type")]
    public string TerminalType { get; set; }
    [SqlName("terminal_type_sub")]
    public string TerminalTypeSub { get; set; }
    [SqlName("terminal_type_sub_from_veh")]
    public string TerminalTypeSubFromVeh { get; set; }
    [SqlName("modem_model")]
    public string ModemModel { get; set; }
    [SqlName("service_code")]
    public string ServiceCode { get; set; }
    [SqlName("service_sub_code")]
    public string ServiceSubCode { get; set; }

    #region Extension
    /// <summary>
    /// The column name sits on this string wrapper, not on EntityType, so the mapper reads and
    /// writes the text form while callers work with the enum.
    /// </summary>
    [SqlName("entity_type")]
    public string _entityType
    {
      // Returns the enum's description text; if EntityType was never set, this describes the
      // enum's zero value.
      get { return EntityType.GetEnumDescription(); }
      // Every non-null string read for the column is turned back into the enum through
      // EnumExtension.Parse. Unlike the nullable wrappers further down, there is no null check
      // before parsing.
      set { EntityType = (EEntityType)EnumExtension.Parse(typeof(EEntityType), value); }
    }
    /// <summary>
    /// Has no SqlName of its own, so it only reaches the database through _entityType.
    /// </summary>
    public EEntityType EntityType { get; set; }
    #endregion

    [SqlName("site_no")]
    public int? SiteNo { get; set; }
    [SqlName("reset_required")]
    public bool ResetRequired { get; set; }
    [SqlName("asset_tracker")]
    public bool AssetTracker { get; set; }
    /// <summary>
    /// The #region directive after this attribute is a preprocessor line, so the attribute still
    /// attaches to _batteryType below.
    /// </summary>
    [SqlName("battery_type")]
    #region Extension
    public string _batteryType
    {
      // Same round trip as _entityType: the getter gives the description of BatteryType, and the
      // setter parses the column text back into EBatteryType.
      get { return BatteryType.GetEnumDescription(); }
      set { BatteryType = (EBatteryType)EnumExtension.Parse(typeof(EBatteryType), value); }
    }
    public EBatteryType BatteryType { get; set; }
    #endregion

    /// <summary>
    /// Non-nullable, so an unset install time shows up as DateTime.MinValue, not null.
    /// </summary>
    [SqlName("battery_install")]
    public DateTime BatteryInstall { get; set; }
    [SqlName("battery_reports_max")]
    public int? BatteryReportsMax { get; set; }
    [SqlName("battery_reports_count")]
    public int BatteryReportsCount { get; set; }
    [SqlName("tag_terminal")]
    public bool TagTerminal { get; set; }
    [SqlName("tag_master_veh_rtid")]
    public int? TagMasterVehRtid { get; set; }
    [SqlName("tag_master_veh_rtid_prev")]
    public int? TagMasterVehRtidPrev { get; set; }
    [SqlName("tag_master_terminal_id")]
    public string TagMasterTerminalId { get; set; }
    [SqlName("tag_slave_recorded")]
    public bool TagSlaveRecorded { get; set; }
    [SqlName("tag_slave_count")]
    public int TagSlaveCount { get; set; }
    /// <summary>
    /// Same wrapper pattern: the column text is parsed into TagStatePending, and reading the column
    /// gives that enum's description.
    /// </summary>
    [SqlName("tag_state_pending")]
    public string _tagStatePending
    {
      get { return TagStatePending.GetEnumDescription(); }
      set { TagStatePending = (ETagStatePending)EnumExtension.Parse(typeof(ETagStatePending), value); }
    }
    public ETagStatePending TagStatePending { get; set; }

    [SqlName("tag_state_pending_t")]
    public DateTime? TagStatePendingT { get; set; }
    [SqlName("tag_state_pending_lat")]
    public decimal? TagStatePendingLat { get; set; }
    [SqlName("tag_state_pending_lon")]
    public decimal? TagStatePendingLon { get; set; }
    [SqlName("tag_state_pending_km_h")]
    public int? TagStatePendingKmH { get; set; }
    [SqlName("tag_state_pending_id")]
    public int? TagStatePendingId { get; set; }
    [SqlName("tag_state_timeout_start")]
    public DateTime? TagStateTimeoutStart { get; set; }
    [SqlName("tag_state_timeout_t")]
    public int? TagStateTimeoutT { get; set; }
    /// <summary>
    /// Non-nullable wrapper, so it parses every value it is given, just as the tag_state_pending
    /// wrapper does.
    /// </summary>
    [SqlName("tag_state_pending_trip")]
    public string _tagStatePendingTrip
    {
      get { return TagStatePendingTrip.GetEnumDescription(); }
      set { TagStatePendingTrip = (ETagStatePendingTrip)EnumExtension.Parse(typeof(ETagStatePendingTrip), value); }
    }
    public ETagStatePendingTrip TagStatePendingTrip { get; set; }
    [SqlName("tag_slave_last_drop")]
    public DateTime? TagSlaveLastDrop { get; set; }
    [SqlName("tag_slave_last_hookup")]
    public DateTime? TagSlaveLastHookup { get; set; }
    [SqlName("tag_timeout_low_speed_count")]
    public int TagTimeoutLowSpeedCount { get; set; }
    [SqlName("tag_timeout_low_speed_count_max")]
    public int TagTimeoutLowSpeedCountMax { get; set; }
    /// <summary>
    /// Record references in this file (fl_story_rec and the *_tl_rec columns) use ulong?, so they
    /// can hold unsigned 64-bit values or null.
    /// </summary>
    [SqlName("fl_story_rec")]
    public ulong? FlStoryRec { get; set; }
    /// <summary>
    /// MoT, MdT, MgZeroStart and MgZeroEnd are the non-nullable timestamps among the groups; each
    /// defaults to DateTime.MinValue.
    /// </summary>
    [SqlName("mo_t")]
    public DateTime MoT { get; set; }
    [SqlName("mo_odo")]
    public decimal? MoOdo { get; set; }
    [SqlName("mo_fuel")]
    public decimal? MoFuel { get; set; }
    [SqlName("md_t")]
    public DateTime MdT { get; set; }
    /// <summary>
    /// Non-nullable wrapper for MdTFrom: reading always gives a description, and writing always
    /// goes through Parse.
    /// </summary>
    [SqlName("md_t_from")]
    public string _mdTFrom
    {
      get { return MdTFrom.GetEnumDescription(); }
      set { MdTFrom = (EMdTFrom)EnumExtension.Parse(typeof(EMdTFrom), value); }
    }
    public EMdTFrom MdTFrom { get; set; }
    [SqlName("md_valid_fix")]
    public bool MdValidFix { get; set; }
    [SqlName("md_ignition")]
    public bool? MdIgnition { get; set; }
    [SqlName("md_ignition_on_t")]
    public DateTime? MdIgnitionOnT { get; set; }
    [SqlName("md_ignition_off_t")]
    public DateTime? MdIgnitionOffT { get; set; }
    [SqlName("md_stationary")]
    public bool? MdStationary { get; set; }
    [SqlName("md_lights")]
    public bool? MdLights { get; set; }
    [SqlName("md_battery")]
    public bool? MdBattery { get; set; }
    [SqlName("md_panic_active")]
    public bool? MdPanicActive { get; set; }
    [SqlName("md_panic_ack")]
    public bool? MdPanicAck { get; set; }
    [SqlName("md_panic_active_t")]
    public DateTime? MdPanicActiveT { get; set; }
    [SqlName("md_panic_cancel_t")]
    public DateTime? MdPanicCancelT { get; set; }
    [SqlName("md_panic_ack_t")]
    public DateTime? MdPanicAckT { get; set; }
    [SqlName("md_stored_frame")]
    public bool? MdStoredFrame { get; set; }
    [SqlName("md_heading_change")]
    public bool? MdHeadingChange { get; set; }
    [SqlName("md_power_save")]
    public bool? MdPowerSave { get; set; }
    [SqlName("md_gps_ariel_fault")]
    public string _mdGpsArielFault
    {
      // The null check returns null for an absent fault instead of describing a default value, so
      // the column can round-trip as null.
      get { return null == MdGpsArielFault ? null : MdGpsArielFault.GetEnumDescription(); }
      // The null guard runs first, so a null column value sets MdGpsArielFault to null without
      // calling Parse. Any other string is parsed and cast to the enum.
      set { MdGpsArielFault = null == value ? (EMdGpsArielFault?)null : (EMdGpsArielFault)EnumExtension.Parse(typeof(EMdGpsArielFault), value); }
    }
    /// <summary>
    /// Nullable, unlike the earlier enum properties, which is why its wrapper needs the null checks
    /// above.
    /// </summary>
    public EMdGpsArielFault? MdGpsArielFault { get; set; }

    [SqlName("md_reset")]
    public bool? MdReset { get; set; }
    [SqlName("md_batt_volts")]
    public decimal? MdBattVolts { get; set; }
    [SqlName("md_batt_percent")]
    public decimal? MdBattPercent { get; set; }
    [SqlName("md_upgrade")]
    public bool? MdUpgrade { get; set; }
    [SqlName("md_engine_by_volts")]
    public bool? MdEngineByVolts { get; set; }
    /// <summary>
    /// The md_ and mc_ flag columns are raw bytes (0 to 255); this class keeps them as they are and
    /// does not interpret any bit.
    /// </summary>
    [SqlName("md_flag1")]
    public byte? MdFlag1 { get; set; }
    [SqlName("md_flag2")]
    public byte? MdFlag2 { get; set; }
    [SqlName("md_boot_time")]
    public DateTime? MdBootTime { get; set; }
    [SqlName("md_up_time")]
    public int? MdUpTime { get; set; }
    [SqlName("md_tl_rec")]
    public ulong? MdTlRec { get; set; }
    [SqlName("md_server_name")]
    public string MdServerName { get; set; }
    [SqlName("mg_t")]
    public DateTime? MgT { get; set; }
    [SqlName("mg_lat")]
    public decimal? MgLat { get; set; }
    [SqlName("mg_lon")]
    public decimal? MgLon { get; set; }
    /// <summary>
    /// Speed is stored in three separate columns (n_h, km_h, m_h); nothing in this class converts
    /// between them, so whoever sets one must set the others.
    /// </summary>
    [SqlName("mg_speed_n_h")]
    public decimal? MgSpeedNH { get; set; }
    [SqlName("mg_speed_km_h")]
    public decimal? MgSpeedKmH { get; set; }
    [SqlName("mg_speed_m_h")]
    public decimal? MgSpeedMH { get; set; }
    [SqlName("mg_heading")]
    public int? MgHeading { get; set; }
    [SqlName("mg_tl_rec")]
    public ulong? MgTlRec { get; set; }
    /// <summary>
    /// MgZero and MgZeroTally are non-nullable, so an unset record reads as false and 0 instead of
    /// null.
    /// </summary>
    [SqlName("mg_zero")]
    public bool MgZero { get; set; }
    [SqlName("mg_zero_start")]
    public DateTime MgZeroStart { get; set; }
    /// <summary>
    /// Nothing here checks that MgZeroEnd is later than MgZeroStart; both are plain settable
    /// values.
    /// </summary>
    [SqlName("mg_zero_end")]
    public DateTime MgZeroEnd { get; set; }
    [SqlName("mg_zero_tally")]
    public int MgZeroTally { get; set; }
    [SqlName("mg_server_name")]
    public string MgServerName { get; set; }
    [SqlName("mz_t")]
    public DateTime? MzT { get; set; }
    [SqlName("mz_town")]
    public string MzTown { get; set; }
    [SqlName("mz_county")]
    public string MzCounty { get; set; }
    [SqlName("mz_country")]
    public string MzCountry { get; set; }
    [SqlName("mz_pcode")]
    public string MzPcode { get; set; }
    [SqlName("mz_short_description")]
    public string MzShortDescription { get; set; }
    [SqlName("mz_gaz_rec")]
    public int? MzGazRec { get; set; }
    [SqlName("mc_t")]
    public DateTime? McT { get; set; }
    [SqlName("mc_service_distance")]
    public int? McServiceDistance { get; set; }
    [SqlName("mc_odo")]
    public decimal? McOdo { get; set; }
    [SqlName("mc_odo_change_t")]
    public DateTime? McOdoChangeT { get; set; }
    [SqlName("mc_fuel")]
    public decimal? McFuel { get; set; }
    [SqlName("mc_fuel_level")]
    public decimal? McFuelLevel { get; set; }
    [SqlName("mc_temperature")]
    public decimal? McTemperature { get; set; }
    [SqlName("mc_cat_level")]
    public decimal? McCatLevel { get; set; }
    [SqlName("mc_axle_1")]
    public decimal? McAxle1 { get; set; }
    [SqlName("mc_axle_2")]
    public decimal? McAxle2 { get; set; }
    [SqlName("mc_axle_3")]
    public decimal? McAxle3 { get; set; }
    [SqlName("mc_axle_4")]
    public decimal? McAxle4 { get; set; }
    [SqlName("mc_flag1")]
    public byte? McFlag1 { get; set; }
    [SqlName("mc_flag2")]
    public byte? McFlag2 { get; set; }
    [SqlName("mc_engine_available")]
    public bool? McEngineAvailable { get; set; }
    [SqlName("mc_ending_on")]
    public bool? McEndingOn { get; set; }
    [SqlName("mc_engine_on")]
    public bool? McEngineOn { get; set; }
    [SqlName("mc_pto")]
    public bool? McPto { get; set; }
    [SqlName("mc_from_trip")]
    public bool? McFromTrip { get; set; }
    [SqlName("mc_tl_rec")]
    public ulong? McTlRec { get; set; }
    [SqlName("mc_server_name")]
    public string McServerName { get; set; }
    /// <summary>
    /// The ms_ group follows the same layout as the other groups: a nullable timestamp first, then
    /// its values.
    /// </summary>
    [SqlName("ms_t")]
    public DateTime? MsT { get; set; }
    [SqlName("ms_flag1")]
    public byte? MsFlag1 { get; set; }
    [SqlName("ms_flag2")]
    public byte? MsFlag2 { get; set; }
    [SqlName("ms_flag3")]
    public byte? MsFlag3 { get; set; }
    [SqlName("ms_speed")]
    public decimal? MsSpeed { get; set; }
    [SqlName("ms_card_1")]
    public string MsCard1 { get; set; }
    [SqlName("ms_card_2")]
    public string MsCard2 { get; set; }
    /// <summary>
    /// Null-aware wrapper with the same pattern as _mdGpsArielFault: null maps to a null
    /// MsCard1Null, and any other text is parsed into EMsCard1Null.
    /// </summary>
    [SqlName("ms_card_1_null")]
    public string _msCard1Null
    {
      get { return null == MsCard1Null ? null : MsCard1Null.GetEnumDescription(); }
      set { MsCard1Null = null == value ? (EMsCard1Null?)null : (EMsCard1Null)EnumExtension.Parse(typeof(EMsCard1Null), value); }
    }
    public EMsCard1Null? MsCard1Null { get; set; }
    /// <summary>
    /// Mirrors ms_card_1_null for the second card, with its own enum type EMsCard2Null.
    /// </summary>
    [SqlName("ms_card_2_null")]
    public string _msCard2Null
    {
      get { return null == MsCard2Null ? null : MsCard2Null.GetEnumDescription(); }
      set { MsCard2Null = null == value ? (EMsCard2Null?)null : (EMsCard2Null)EnumExtension.Parse(typeof(EMsCard2Null), value); }
    }
    public EMsCard2Null? MsCard2Null { get; set; }
    [SqlName("ms_mem_code_1")]
    public int? MsMemCode1 { get; set; }
    [SqlName("ms_mem_code_2")]
    public int? MsMemCode2 { get; set; }
    [SqlName("ms_overspeed")]
    public bool? MsOverspeed { get; set; }
    /// <summary>
    /// Same null-aware round trip for MsTimeState1. A null column leaves the property null, and a
    /// null property writes null back, so nothing is lost in either direction.
    /// </summary>
    [SqlName("ms_time_state_1")]
    public string _msTimeState1
    {
      get { return null == MsTimeState1 ? null : MsTimeState1.GetEnumDescription(); }
      set { MsTimeState1 = null == value ? (EMsTimeState1?)null : (EMsTimeState1)EnumExtension.Parse(typeof(EMsTimeState1), value); }
    }
    public EMsTimeState1? MsTimeState1 { get; set; }
    #endregion
  }
}
