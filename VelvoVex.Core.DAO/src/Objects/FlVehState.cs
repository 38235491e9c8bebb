/*
 * Maps rows of the fl_veh_state table to FlVehState objects and back. Each column property carries
 * a SqlName attribute with its column name. SelectList runs one fixed SELECT over all 89 columns
 * and builds an instance per row through the positional constructor, and Select narrows that to
 * one veh_rtid. Update and Insert get SQL text from GetUpdateQuery or GetInsertQuery, run it
 * through ISql.ExecNon and return the text. Three columns hold text but are exposed as enums,
 * through string shadow properties that convert between an enum's Description text and its value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The class-level SqlName names the table, and each property's SqlName names its column. The
    /// SELECT list, the constructor's parameter order and the reader calls in SelectList all follow
    /// the same column order, because values are matched by position only.
    /// </summary>
    [SqlName("fl_veh_state")]
    public class FlVehState
    {
        /// <summary>
        /// Select filters on this column and returns the first matching row. The value can only be
        /// set through the constructor.
        /// </summary>
        [SqlName("veh_rtid")]
        public int VehRtid { get; private set; }
        
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        
        /// <summary>
        /// Besides the three string shadow properties, only VehCode, MdT, MdLat and MdLon have
        /// public setters. Every other column value can be set only when the object is constructed.
        /// </summary>
        [SqlName("veh_code")]
        public string VehCode { get; set; }
        
        [SqlName("fl_story_data")]
        public bool FlStoryData { get; private set; }
        
        [SqlName("fl_story_t")]
        public DateTime? FlStoryT { get; private set; }
        
        [SqlName("fl_story_rec_id")]
        public int? FlStoryRecId { get; private set; }
        
        [SqlName("terminal_log_entry_no")]
        public int? TerminalLogEntryNo { get; private set; }

        [SqlName("terminal_type")]
        public string TerminalType { get; private set; }
        
        [SqlName("terminal_type_sub")]
        public string TerminalTypeSub { get; private set; }
        
        [SqlName("service_sub_code")]
        public string ServiceSubCode { get; private set; }
        
        [SqlName("tag_terminal")]
        public bool TagTerminal { get; private set; }
        
        /// <summary>
        /// The md_, mg_, mz_, mc_ and mb_ column groups each begin with their own nullable _t
        /// timestamp. In SelectList these timestamps are read with GetDateTimeN, so a NULL column
        /// value stays null here.
        /// </summary>
        [SqlName("md_t")]
        public DateTime? MdT { get; set; }
        
        /// <summary>
        /// The md_ group holds latitude, longitude and speeds as double?, while the mg_ group uses
        /// decimal? for the same kinds of values. The reader call for each must match: GetDoubleN
        /// here and GetDecimalN there.
        /// </summary>
        [SqlName("md_lat")]
        public double? MdLat { get; set; }
        
        [SqlName("md_lon")]
        public double? MdLon { get; set; }
        
        /// <summary>
        /// The byte flag columns are not nullable and are read with the plain GetByte, so each
        /// constructed instance always has a byte value here.
        /// </summary>
        [SqlName("md_flag1")]
        public byte MdFlag1 { get; private set; }
        
        [SqlName("md_flag2")]
        public byte MdFlag2 { get; private set; }
        
        [SqlName("md_speed_n_h")]
        public double? MdSpeedNH { get; private set; }
        
        [SqlName("md_speed_km_h")]
        public double? MdSpeedKmH { get; private set; }
        
        [SqlName("md_heading")]
        public short? MdHeading { get; private set; }
        
        [SqlName("md_ignition")]
        public bool? MdIgnition { get; private set; }
        
        [SqlName("md_stationary")]
        public bool? MdStationary { get; private set; }
        
        [SqlName("md_lights")]
        public bool? MdLights { get; private set; }
        
        [SqlName("md_battery")]
        public bool? MdBattery { get; private set; }
        
        [SqlName("md_town")]
        public string MdTown { get; private set; }
        
        [SqlName("md_county")]
        public string MdCounty { get; private set; }
        
        [SqlName("md_country")]
        public string MdCountry { get; private set; }
        
        [SqlName("md_pcode")]
        public string MdPcode { get; private set; }
        
        [SqlName("md_short_description")]
        public string MdShortDescription { get; private set; }
        
        [SqlName("md_panic")]
        public bool MdPanic { get; private set; }

        [SqlName("md_panic_fired")]
        public bool MdPanicFired { get; private set; }
        
        [SqlName("md_panic_fired_t")]
        public DateTime? MdPanicFiredT { get; private set; }
        
        [SqlName("mg_t")]
        public DateTime? MgT { get; private set; }
        
        /// <summary>
        /// The mg_ coordinates and speeds are decimal? and are read with GetDecimalN in SelectList.
        /// Changing their type here also means changing the constructor parameter and the reader
        /// call at the same position.
        /// </summary>
        [SqlName("mg_lat")]
        public decimal? MgLat { get; private set; }
        
        [SqlName("mg_lon")]
        public decimal? MgLon { get; private set; }
        
        [SqlName("mg_speed_n_h")]
        public decimal? MgSpeedNH { get; private set; }
        
        [SqlName("mg_speed_km_h")]
        public decimal? MgSpeedKmH { get; private set; }
        
        [SqlName("mg_speed_m_h")]
        public decimal? MgSpeedMH { get; private set; }
        
        [SqlName("mg_heading")]
        public int? MgHeading { get; private set; }
        
        [SqlName("mg_tl_rec")]
        public long? MgTlRec { get; private set; }
        
        [SqlName("mg_server_name")]
        public string MgServerName { get; private set; }
        
        [SqlName("mz_t")]
        public DateTime? MzT { get; private set; }
        
        [SqlName("mz_town")]
        public string MzTown { get; private set; }
        
        [SqlName("mz_county")]
        public string MzCounty { get; private set; }
        
        [SqlName("mz_country")]
        public string MzCountry { get; private set; }
        
        [SqlName("mz_pcode")]
        public string MzPcode { get; private set; }
        
        [SqlName("mz_short_description")]
        public string MzShortDescription { get; private set; }
        
        [SqlName("mz_gaz_rec")]
        public int? MzGazRec { get; private set; }
        
        [SqlName("mc_t")]
        public DateTime? McT { get; private set; }
        
        [SqlName("mc_odo")]
        public decimal? McOdo { get; private set; }
        
        [SqlName("mc_fuel")]
        public decimal? McFuel { get; private set; }
        
        [SqlName("mc_fuel_level")]
        public decimal? McFuelLevel { get; private set; }
        
        [SqlName("mc_service_distance")]
        public int? McServiceDistance { get; private set; }
        
        [SqlName("mc_temperature")]
        public decimal? McTemperature { get; private set; }
        
        [SqlName("mc_engine_on")]
        public bool? McEngineOn { get; private set; }
        
        [SqlName("mc_pto")]
        public bool? McPto { get; private set; }
        
        [SqlName("mc_flag1")]
        public byte McFlag1 { get; private set; }
        
        [SqlName("mc_flag2")]
        public byte McFlag2 { get; private set; }
        
        [SqlName("mb_t")]
        public DateTime? MbT { get; private set; }
        
        [SqlName("mb_cat_level")]
        public decimal? MbCatLevel { get; private set; }
        
        [SqlName("mb_axle_1")]
        public decimal? MbAxle1 { get; private set; }
        
        [SqlName("mb_axle_2")]
        public decimal? MbAxle2 { get; private set; }
        
        [SqlName("mb_axle_3")]
        public decimal? MbAxle3 { get; private set; }
        
        [SqlName("mb_axle_4")]
        public decimal? MbAxle4 { get; private set; }
        
        [SqlName("mb_tacho_flag_1")]
        public byte MbTachoFlag1 { get; private set; }
        
        [SqlName("mb_tacho_flag_2")]
        public byte MbTachoFlag2 { get; private set; }
        
        [SqlName("mb_tacho_flag_3")]
        public byte MbTachoFlag3 { get; private set; }
        
        [SqlName("mb_tacho_drv_1")]
        public string MbTachoDrv1 { get; private set; }
        
        /// <summary>
        /// The column is stored as text and carried by this string shadow property. The getter
        /// returns the Description text of MbTachoDrv1Null, or null when it is null. The setter
        /// maps null to a null enum and passes any other text to Parse on the enum type. The text
        /// must match one of the Description strings of EMbTachoDrv1Null.
        /// </summary>
        [SqlName("mb_tacho_drv_1_null")]
        public string _mbTachoDrv1Null { get { return MbTachoDrv1Null?.GetEnumDescription(); } set { MbTachoDrv1Null = value == null ? default(EMbTachoDrv1Null? ) : (EMbTachoDrv1Null)typeof(EMbTachoDrv1Null).Parse(value); } }
        /// <summary>
        /// This property has no SqlName, so the column mapping goes only through _mbTachoDrv1Null.
        /// Code reads or compares the enum here.
        /// </summary>
        public EMbTachoDrv1Null? MbTachoDrv1Null { get; private set; }

        [SqlName("mb_mem_code_1")]
        public int? MbMemCode1 { get; private set; }
        
        [SqlName("mb_tacho_drv_2")]
        public string MbTachoDrv2 { get; private set; }
        
        [SqlName("mb_tacho_drv_2_null")]
        public string _mbTachoDrv2Null { get { return MbTachoDrv2Null?.GetEnumDescription(); } set { MbTachoDrv2Null = value == null ? default(EMbTachoDrv2Null? ) : (EMbTachoDrv2Null)typeof(EMbTachoDrv2Null).Parse(value); } }
        public EMbTachoDrv2Null? MbTachoDrv2Null { get; private set; }
        
        [SqlName("mb_mem_code_2")]
        public int? MbMemCode2 { get; private set; }
        
        [SqlName("mb_tacho_speed")]
        public decimal? MbTachoSpeed { get; private set; }
        
        /// <summary>
        /// Created and Updated are non-nullable DateTime values read with the plain GetDateTime.
        /// </summary>
        [SqlName("created")]
        public DateTime Created { get; private set; }

        /// <summary>
        /// Updated is the only property whose SqlName takes extra arguments after the column name.
        /// It is also left out of the ToString output, although it is selected and passed to the
        /// constructor.
        /// </summary>
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        [SqlName("uptime")]
        public int? Uptime { get; private set; }
        
        [SqlName("tag_master_veh_rtid")]
        public int? TagMasterVehRtid { get; private set; }
        
        [SqlName("tag_master_veh_rtid_prev")]
        public int? TagMasterVehRtidPrev { get; private set; }
        
        [SqlName("tag_slave_count")]
        public int TagSlaveCount { get; private set; }
        
        [SqlName("tag_slave_last_drop")]
        public DateTime? TagSlaveLastDrop { get; private set; }
        
        [SqlName("tag_slave_last_hookup")]
        public DateTime? TagSlaveLastHookup { get; private set; }
        
        [SqlName("active_geofence_id")]
        public int? ActiveGeofenceId { get; private set; }
        
        [SqlName("active_geofence_log_id")]
        public int? ActiveGeofenceLogId { get; private set; }
        
        [SqlName("active_geofence_entered")]
        public DateTime? ActiveGeofenceEntered { get; private set; }
        
        [SqlName("asset_tracker")]
        public bool AssetTracker { get; private set; }

        /// <summary>
        /// Like the tacho shadow properties, this converts between the Description text of
        /// EBatteryType and the enum. BatteryType is not nullable, though, so there is no null
        /// branch: any assigned text, including null, goes straight to Parse.
        /// </summary>
        [SqlName("battery_type")]
        public string _batteryType { get { return BatteryType.GetEnumDescription(); } set { BatteryType = (EBatteryType)typeof(EBatteryType).Parse(value); } }
        public EBatteryType BatteryType { get; private set; }

        [SqlName("battery_install")]
        public DateTime BatteryInstall { get; private set; }

        [SqlName("battery_reports_max")]
        public int? BatteryReportsMax { get; private set; }

        [SqlName("battery_reports_count")]
        public int BatteryReportsCount { get; private set; }

        /// <summary>
        /// The Description strings are the texts stored in mb_tacho_drv_1_null. The shadow
        /// property's getter writes them, and the setter parses them back. Renaming a Description
        /// changes which stored values can be read.
        /// </summary>
        public enum EMbTachoDrv1Null
        {
            [Description("not_null")]
            notNull = 0,
            [Description("unsupported_device")]
            unsupportedDevice = 1,
            [Description("no_k_line")]
            noKLine = 2,
            [Description("card_not_inserted")]
            cardNotInserted = 3,
            [Description("driver_unknown")]
            driverUnknown = 4
        }
        /// <summary>
        /// This enum has the same five members, values and Description strings as EMbTachoDrv1Null
        /// but is a separate type, so values of one cannot be assigned to the other without a cast.
        /// </summary>
        public enum EMbTachoDrv2Null
        {
            [Description("not_null")]
            notNull = 0,
            [Description("unsupported_device")]
            unsupportedDevice = 1,
            [Description("no_k_line")]
            noKLine = 2,
            [Description("card_not_inserted")]
            cardNotInserted = 3,
            [Description("driver_unknown")]
            driverUnknown = 4
        }
        /// <summary>
        /// The Description strings are the stored battery_type texts. The member none has value 0,
        /// so an instance built with the parameterless constructor has BatteryType none.
        /// </summary>
        public enum EBatteryType
        {
            [Description("none")]
            none = 0,
            [Description("rechargable")]
            rechargable = 1,
            [Description("one_time")]
            oneTime = 2
        }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this method rather than into it, which
        /// matters because the debugger may call ToString when it shows the object.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // The format string uses placeholders 0 to 87, and the arguments must follow in the
            // same order. string.Format throws FormatException if a placeholder index exceeds the
            // number of arguments. Every date value is passed through MyDt, and enum values appear
            // by their default ToString form, not their Description text.
            return string.Format("[FlVehState VehRtid='{0}' CompCode='{1}' VehCode='{2}' FlStoryData='{3}' FlStoryT='{4}' FlStoryRecId='{5}' TerminalLogEntryNo='{6}' TerminalType='{7}' TerminalTypeSub='{8}' ServiceSubCode='{9}' TagTerminal='{10}' MdT='{11}' MdLat='{12}' MdLon='{13}' MdFlag1='{14}' MdFlag2='{15}' MdSpeedNH='{16}' MdSpeedKmH='{17}' MdHeading='{18}' MdIgnition='{19}' MdStationary='{20}' MdLights='{21}' MdBattery='{22}' MdTown='{23}' MdCounty='{24}' MdCountry='{25}' MdPcode='{26}' MdShortDescription='{27}' MdPanic='{28}' MdPanicFired='{29}' MdPanicFiredT='{30}' MgT='{31}' MgLat='{32}' MgLon='{33}' MgSpeedNH='{34}' MgSpeedKmH='{35}' MgSpeedMH='{36}' MgHeading='{37}' MgTlRec='{38}' MgServerName='{39}' MzT='{40}' MzTown='{41}' MzCounty='{42}' MzCountry='{43}' MzPcode='{44}' MzShortDescription='{45}' MzGazRec='{46}' McT='{47}' McOdo='{48}' McFuel='{49}' McFuelLevel='{50}' McServiceDistance='{51}' McTemperature='{52}' McEngineOn='{53}' McPto='{54}' McFlag1='{55}' McFlag2='{56}' MbT='{57}' MbCatLevel='{58}' MbAxle1='{59}' MbAxle2='{60}' MbAxle3='{61}' MbAxle4='{62}' MbTachoFlag1='{63}' MbTachoFlag2='{64}' MbTachoFlag3='{65}' MbTachoDrv1='{66}' MbTachoDrv1Null='{67}' MbMemCode1='{68}' MbTachoDrv2='{69}' MbTachoDrv2Null='{70}' MbMemCode2='{71}' MbTachoSpeed='{72}' Created='{73}' Uptime='{74}' TagMasterVehRtid='{75}' TagMasterVehRtidPrev='{76}' TagSlaveCount='{77}' TagSlaveLastDrop='{78}' TagSlaveLastHookup='{79}' ActiveGeofenceId='{80}' ActiveGeofenceLogId='{81}' ActiveGeofenceEntered='{82}' AssetTracker='{83}' BatteryType='{84}' BatteryInstall='{85}' BatteryReportsMax='{86}' BatteryReportsCount='{87}' ]", this.VehRtid, this.CompCode, this.VehCode, this.FlStoryData, this.FlStoryT.MyDt(), this.FlStoryRecId, this.TerminalLogEntryNo, this.TerminalType, this.TerminalTypeSub, this.ServiceSubCode, this.TagTerminal, this.MdT.MyDt(), this.MdLat, this.MdLon, this.MdFlag1, this.MdFlag2, this.MdSpeedNH, this.MdSpeedKmH, this.MdHeading, this.MdIgnition, this.MdStationary, this.MdLights, this.MdBattery, this.MdTown, this.MdCounty, this.MdCountry, this.MdPcode, this.MdShortDescription, this.MdPanic, this.MdPanicFired, this.MdPanicFiredT.MyDt(), this.MgT.MyDt(), this.MgLat, this.MgLon, this.MgSpeedNH, this.MgSpeedKmH, this.MgSpeedMH, this.MgHeading, this.MgTlRec, this.MgServerName, this.MzT.MyDt(), this.MzTown, this.MzCounty, this.MzCountry, this.MzPcode, this.MzShortDescription, this.MzGazRec, this.McT.MyDt(), this.McOdo, this.McFuel, this.McFuelLevel, this.McServiceDistance, this.McTemperature, this.McEngineOn, this.McPto, this.McFlag1, this.McFlag2, this.MbT.MyDt(), this.MbCatLevel, this.MbAxle1, this.MbAxle2, this.MbAxle3, this.MbAxle4, this.MbTachoFlag1, this.MbTachoFlag2, this.MbTachoFlag3, this.MbTachoDrv1, this.MbTachoDrv1Null, this.MbMemCode1, this.MbTachoDrv2, this.MbTachoDrv2Null, this.MbMemCode2, this.MbTachoSpeed, this.Created.MyDt(), this.Uptime, this.TagMasterVehRtid, this.TagMasterVehRtidPrev, this.TagSlaveCount, this.TagSlaveLastDrop.MyDt(), this.TagSlaveLastHookup.MyDt(), this.ActiveGeofenceId, this.ActiveGeofenceLogId, this.ActiveGeofenceEntered.MyDt(), this.AssetTracker, this.BatteryType, this.BatteryInstall.MyDt(), this.BatteryReportsMax, this.BatteryReportsCount);
        }

        /// <summary>
        /// Creates an instance with every property at its default value: null for the nullable and
        /// string properties, 0 or false for value types, and DateTime.MinValue for Created,
        /// Updated and BatteryInstall.
        /// </summary>
        public FlVehState() { }

        /// <summary>
        /// The parameters follow the column order of the SELECT in SelectList. Adding or moving a
        /// column means changing this signature, the SELECT list and the reader call at the same
        /// position together. The two tacho null columns and battery_type come in as strings and
        /// are converted to enums during assignment.
        /// </summary>
        public FlVehState(int vehRtid, string compCode, string vehCode, bool flStoryData, DateTime? flStoryT, int? flStoryRecId, int? terminalLogEntryNo, string terminalType, string terminalTypeSub, string serviceSubCode, bool tagTerminal, DateTime? mdT, double? mdLat, double? mdLon, byte mdFlag1, byte mdFlag2, double? mdSpeedNH, double? mdSpeedKmH, short? mdHeading, bool? mdIgnition, bool? mdStationary, bool? mdLights, bool? mdBattery, string mdTown, string mdCounty, string mdCountry, string mdPcode, string mdShortDescription, bool mdPanic, bool mdPanicFired, DateTime? mdPanicFiredT, DateTime? mgT, decimal? mgLat, decimal? mgLon, decimal? mgSpeedNH, decimal? mgSpeedKmH, decimal? mgSpeedMH, int? mgHeading, long? mgTlRec, string mgServerName, DateTime? mzT, string mzTown, string mzCounty, string mzCountry, string mzPcode, string mzShortDescription, int? mzGazRec, DateTime? mcT, decimal? mcOdo, decimal? mcFuel, decimal? mcFuelLevel, int? mcServiceDistance, decimal? mcTemperature, bool? mcEngineOn, bool? mcPto, byte mcFlag1, byte mcFlag2, DateTime? mbT, decimal? mbCatLevel, decimal? mbAxle1, decimal? mbAxle2, decimal? mbAxle3, decimal? mbAxle4, byte mbTachoFlag1, byte mbTachoFlag2, byte mbTachoFlag3, string mbTachoDrv1, string mbTachoDrv1Null, int? mbMemCode1, string mbTachoDrv2, string mbTachoDrv2Null, int? mbMemCode2, decimal? mbTachoSpeed, DateTime created, DateTime updated, int? uptime, int? tagMasterVehRtid, int? tagMasterVehRtidPrev, int tagSlaveCount, DateTime? tagSlaveLastDrop, DateTime? tagSlaveLastHookup, int? activeGeofenceId, int? activeGeofenceLogId, DateTime? activeGeofenceEntered, bool assetTracker, string batteryType, DateTime batteryInstall, int? batteryReportsMax, int batteryReportsCount)
        {
            this.VehRtid = vehRtid;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.FlStoryData = flStoryData;
            this.FlStoryT = flStoryT;
            this.FlStoryRecId = flStoryRecId;
            this.TerminalLogEntryNo = terminalLogEntryNo;
            this.TerminalType = terminalType;
            this.TerminalTypeSub = terminalTypeSub;
            this.ServiceSubCode = serviceSubCode;
            this.TagTerminal = tagTerminal;
            this.MdT = mdT;
            this.MdLat = mdLat;
            this.MdLon = mdLon;
            this.MdFlag1 = mdFlag1;
            this.MdFlag2 = mdFlag2;
            this.MdSpeedNH = mdSpeedNH;
            this.MdSpeedKmH = mdSpeedKmH;
            this.MdHeading = mdHeading;
            this.MdIgnition = mdIgnition;
            this.MdStationary = mdStationary;
            this.MdLights = mdLights;
            this.MdBattery = mdBattery;
            this.MdTown = mdTown;
            this.MdCounty = mdCounty;
            this.MdCountry = mdCountry;
            this.MdPcode = mdPcode;
            this.MdShortDescription = mdShortDescription;
            this.MdPanic = mdPanic;
            this.MdPanicFired = mdPanicFired;
            this.MdPanicFiredT = mdPanicFiredT;
            this.MgT = mgT;
            this.MgLat = mgLat;
            this.MgLon = mgLon;
            this.MgSpeedNH = mgSpeedNH;
            this.MgSpeedKmH = mgSpeedKmH;
            this.MgSpeedMH = mgSpeedMH;
            this.MgHeading = mgHeading;
            this.MgTlRec = mgTlRec;
            this.MgServerName = mgServerName;
            this.MzT = mzT;
            this.MzTown = mzTown;
            this.MzCounty = mzCounty;
            this.MzCountry = mzCountry;
            this.MzPcode = mzPcode;
            this.MzShortDescription = mzShortDescription;
            this.MzGazRec = mzGazRec;
            this.McT = mcT;
            this.McOdo = mcOdo;
            this.McFuel = mcFuel;
            this.McFuelLevel = mcFuelLevel;
            this.McServiceDistance = mcServiceDistance;
            this.McTemperature = mcTemperature;
            this.McEngineOn = mcEngineOn;
            this.McPto = mcPto;
            this.McFlag1 = mcFlag1;
            this.McFlag2 = mcFlag2;
            this.MbT = mbT;
            this.MbCatLevel = mbCatLevel;
            this.MbAxle1 = mbAxle1;
            this.MbAxle2 = mbAxle2;
            this.MbAxle3 = mbAxle3;
            this.MbAxle4 = mbAxle4;
            this.MbTachoFlag1 = mbTachoFlag1;
            this.MbTachoFlag2 = mbTachoFlag2;
            this.MbTachoFlag3 = mbTachoFlag3;
            this.MbTachoDrv1 = mbTachoDrv1;
            // Assigning through the string shadow property, not the enum property, runs the
            // Description-to-enum parsing. So a stored text that matches no Description fails
            // here, while the object is being built.
            this._mbTachoDrv1Null = mbTachoDrv1Null;
            this.MbMemCode1 = mbMemCode1;
            this.MbTachoDrv2 = mbTachoDrv2;
            this._mbTachoDrv2Null = mbTachoDrv2Null;
            this.MbMemCode2 = mbMemCode2;
            this.MbTachoSpeed = mbTachoSpeed;
            this.Created = created;
            this.Updated = updated;
            this.Uptime = uptime;
            this.TagMasterVehRtid = tagMasterVehRtid;
            this.TagMasterVehRtidPrev = tagMasterVehRtidPrev;
            this.TagSlaveCount = tagSlaveCount;
            this.TagSlaveLastDrop = tagSlaveLastDrop;
            this.TagSlaveLastHookup = tagSlaveLastHookup;
            this.ActiveGeofenceId = activeGeofenceId;
            this.ActiveGeofenceLogId = activeGeofenceLogId;
            this.ActiveGeofenceEntered = activeGeofenceEntered;
            this.AssetTracker = assetTracker;
            // battery_type is parsed here with no null branch, so a null or unmatched value passed
            // to the constructor goes to Parse unchanged.
            this._batteryType = batteryType;
            this.BatteryInstall = batteryInstall;
            this.BatteryReportsMax = batteryReportsMax;
            this.BatteryReportsCount = batteryReportsCount;
        }

        #region method UPDATE
        /// <summary>
        /// The SQL text comes from GetUpdateQuery, built from this instance's current values, and
        /// is run through ExecNon. The text is returned only after ExecNon comes back, so an
        /// exception from the query leaves the caller with no return value.
        /// </summary>
        public string Update(ISql sql)
        {
            string qry = this.GetUpdateQuery();
            sql.ExecNon(qry);
            return qry;
        }
        #endregion method UPDATE

        #region method INSERT
        /// <summary>
        /// Works like Update but builds an INSERT with GetInsertQuery. Running it twice for the
        /// same instance issues the same INSERT twice.
        /// </summary>
        public string Insert(ISql sql)
        {
            string qry = this.GetInsertQuery();
            sql.ExecNon(qry);
            return qry;
        }
        #endregion method INSERT

        #region static SELECT methods
        /// <summary>
        /// Selects a record of FlVehState matching the vehrtid
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="vehrtid">unique key</param>
        /// <returns>null if no record found</returns>
        public static FlVehState Select(ISql sql, int vehrtid)
        {
            // Because vehrtid is an int, the condition is always a number after the equals sign.
            // For example, vehrtid 42 gives the condition veh_rtid = 42, and SelectList appends it
            // as WHERE veh_rtid = 42.
            string condition = "veh_rtid = " + vehrtid;
            List<FlVehState> list = SelectList(sql, condition);

            // No match gives null. If more than one row matches, only the first row the reader
            // returns is kept, and the query has no ORDER BY to fix which one that is.
            if (list.Count == 0) return null;
            return list[0];
        }

        /// <summary>
        /// Returns a list of FlVehState matching the where clause. If where is null then all records will be returned.
        /// Use WHERE name LIKE '%xyz%'  to select like
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="where">where criteria. if null all records will be returned</param>
        /// <returns></returns>
        public static List<FlVehState> SelectList(ISql sql, string where = null)
        {
            // Starts empty, so a query that returns no rows gives an empty list rather than null.
            List<FlVehState> FlVehStateList = new List<FlVehState>();

            string qry = "SELECT veh_rtid, comp_code, veh_code, fl_story_data, fl_story_t, fl_story_rec_id, terminal_log_entry_no, terminal_type, terminal_type_sub, service_sub_code, tag_terminal, md_t, md_lat, md_lon, md_flag1, md_flag2, md_speed_n_h, md_speed_km_h, md_heading, md_ignition, md_stationary, md_lights, md_battery, md_town, md_county, md_country, md_pcode, md_short_description, md_panic, md_panic_fired, md_panic_fired_t, mg_t, mg_lat, mg_lon, mg_speed_n_h, mg_speed_km_h, mg_speed_m_h, mg_heading, mg_tl_rec, mg_server_name, mz_t, mz_town, mz_county, mz_country, mz_pcode, mz_short_description, mz_gaz_rec, mc_t, mc_odo, mc_fuel, mc_fuel_level, mc_service_distance, mc_temperature, mc_engine_on, mc_pto, mc_flag1, mc_flag2, mb_t, mb_cat_level, mb_axle_1, mb_axle_2, mb_axle_3, mb_axle_4, mb_tacho_flag_1, mb_tacho_flag_2, mb_tacho_flag_3, mb_tacho_drv_1, mb_tacho_drv_1_null, mb_mem_code_1, mb_tacho_drv_2, mb_tacho_drv_2_null, mb_mem_code_2, mb_tacho_speed, created, updated, uptime, tag_master_veh_rtid, tag_master_veh_rtid_prev, tag_slave_count, tag_slave_last_drop, tag_slave_last_hookup, active_geofence_id, active_geofence_log_id, active_geofence_entered, asset_tracker, battery_type, battery_install, battery_reports_max, battery_reports_count FROM fl_veh_state";
            // A null or empty where string adds no filter, so all rows are returned. Otherwise the
            // text is inserted as given after WHERE, with no parameters or escaping, so any values
            // in it must already be quoted by the caller.
            if (!string.IsNullOrEmpty(where)) qry += " WHERE " + where;
            int colIdx = 0;
            // The using block disposes the reader when the loop ends, even if the constructor
            // throws while a row is being converted.
            using (IRtMySqlDataReader dr = sql.Exec(qry))
            {
                while (dr.Read())
                {
                    // The column index is reset to 0 for each row, because the constructor call
                    // below reads every column by advancing this one counter.
                    colIdx = 0;
                    // Each argument reads the next column by position. The last call reads index
                    // 88 without incrementing, which accounts for all 89 selected columns. The
                    // N-suffixed readers feed the nullable parameters, and the plain readers feed
                    // the non-nullable ones. comp_code, veh_code, terminal_type,
                    // terminal_type_sub, md_country, md_pcode and battery_type are read with the
                    // plain GetString.
                    FlVehState FlVehStateInstance = new FlVehState(dr.GetInt32(colIdx++), dr.GetString(colIdx++), dr.GetString(colIdx++), dr.GetBoolean(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetInt32N(colIdx++), dr.GetInt32N(colIdx++), dr.GetString(colIdx++), dr.GetString(colIdx++), dr.GetStringN(colIdx++), dr.GetBoolean(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetDoubleN(colIdx++), dr.GetDoubleN(colIdx++), dr.GetByte(colIdx++), dr.GetByte(colIdx++), dr.GetDoubleN(colIdx++), dr.GetDoubleN(colIdx++), dr.GetInt16N(colIdx++), dr.GetBooleanN(colIdx++), dr.GetBooleanN(colIdx++), dr.GetBooleanN(colIdx++), dr.GetBooleanN(colIdx++), dr.GetStringN(colIdx++), dr.GetStringN(colIdx++), dr.GetString(colIdx++), dr.GetString(colIdx++), dr.GetStringN(colIdx++), dr.GetBoolean(colIdx++), dr.GetBoolean(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetInt32N(colIdx++), dr.GetInt64N(colIdx++), dr.GetStringN(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetStringN(colIdx++), dr.GetStringN(colIdx++), dr.GetStringN(colIdx++), dr.GetStringN(colIdx++), dr.GetStringN(colIdx++), dr.GetInt32N(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetInt32N(colIdx++), dr.GetDecimalN(colIdx++), dr.GetBooleanN(colIdx++), dr.GetBooleanN(colIdx++), dr.GetByte(colIdx++), dr.GetByte(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDecimalN(colIdx++), dr.GetByte(colIdx++), dr.GetByte(colIdx++), dr.GetByte(colIdx++), dr.GetStringN(colIdx++), dr.GetStringN(colIdx++), dr.GetInt32N(colIdx++), dr.GetStringN(colIdx++), dr.GetStringN(colIdx++), dr.GetInt32N(colIdx++), dr.GetDecimalN(colIdx++), dr.GetDateTime(colIdx++), dr.GetDateTime(colIdx++), dr.GetInt32N(colIdx++), dr.GetInt32N(colIdx++), dr.GetInt32N(colIdx++), dr.GetInt32(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetInt32N(colIdx++), dr.GetInt32N(colIdx++), dr.GetDateTimeN(colIdx++), dr.GetBoolean(colIdx++), dr.GetString(colIdx++), dr.GetDateTime(colIdx++), dr.GetInt32N(colIdx++), dr.GetInt32(colIdx));
                    FlVehStateList.Add(FlVehStateInstance);
                }
            }
            // Rows come back in the order the reader returned them. The SELECT has no ORDER BY
            // unless the caller puts one in the where text.
            return FlVehStateList;
        }

        #endregion static SELECT methods
    }
}
