/*
 * Maps a group of fl_state columns onto properties of FlState and gives the class two text forms.
 * Each property carries a SqlName attribute holding the column name string, which ties property to
 * column by attribute rather than by property name. ToString flattens the object into one
 * bracketed line of Name='value' pairs, and ToString_PrimaryKey prints only TerminalId under a PK
 * label. Neither method writes to any property, so they can be called in any order, even on a
 * freshly created object.
 */
using System;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// [TABLE] 'fl_state' 
    /// </summary>

public partial class FlState : IDbCrud 
{

        /// <summary>
        /// Nullable, so a row with no geofence value stays null rather than 0, and ToString then
        /// prints ActiveGeofenceId='' because a null in string interpolation becomes an empty
        /// string.
        /// </summary>
        [SqlName("active_geofence_id", false, true)]
        public int? ActiveGeofenceId { set; get; }

        /// <summary>
        /// A separate nullable column from ActiveGeofenceId, so either can be null without the
        /// other; nothing in this class keeps the two in step.
        /// </summary>
        [SqlName("active_geofence_log_id", false, true)]
        public int? ActiveGeofenceLogId { set; get; }

        /// <summary>
        /// Nullable DateTime, like most dates here; ToString passes it through MyDt in the same way
        /// as the non-nullable FittedCheck.
        /// </summary>
        [SqlName("active_geofence_entered", false, true)]
        public DateTime? ActiveGeofenceEntered { set; get; }

        /// <summary>
        /// Being nullable, this can say "no date" outright instead of falling back to a default
        /// date as FittedCheck does.
        /// </summary>
        [SqlName("dead_date", false, true)]
        public DateTime? DeadDate { set; get; }

        /// <summary>
        /// Plain bool with no null state: a new object reports false until a value is assigned, so
        /// false alone does not show whether the column was ever read.
        /// </summary>
        [SqlName("faulty_flag", false, true)]
        public bool FaultyFlag { set; get; }

        /// <summary>
        /// Also non-nullable; interpolation prints it through bool's own text, so ToString shows
        /// Suspended='True' or Suspended='False'.
        /// </summary>
        [SqlName("suspended", false, true)]
        public bool Suspended { set; get; }

        /// <summary>
        /// Reference-type string, so a null here and an empty string print the same way in
        /// ToString, as Imsi=''.
        /// </summary>
        [SqlName("imsi", false, true)]
        public string Imsi { set; get; }

        /// <summary>
        /// Nullable, and unrelated to FittedDate in this class; no ordering between the two dates
        /// is checked.
        /// </summary>
        [SqlName("shipping_date", false, true)]
        public DateTime? ShippingDate { set; get; }

        /// <summary>
        /// Nullable fitting date; its null state is independent of FittedWho.
        /// </summary>
        [SqlName("fitted_date", false, true)]
        public DateTime? FittedDate { set; get; }

        /// <summary>
        /// May be null; ToString then prints FittedWho=''.
        /// </summary>
        [SqlName("fitted_who", false, true)]
        public string FittedWho { set; get; }

        /// <summary>
        /// The only non-nullable DateTime among these columns, so an unset value is
        /// default(DateTime), which is DateTime.MinValue, and that is what MyDt receives in
        /// ToString.
        /// </summary>
        [SqlName("fitted_check", false, true)]
        public DateTime FittedCheck { set; get; }

        /// <summary>
        /// Stored as text, so any formatting of the serial is kept as it was assigned.
        /// </summary>
        [SqlName("tacho_serial", false, true)]
        public string TachoSerial { set; get; }

        /// <summary>
        /// Nullable byte, so any value must fit in 0 to 255.
        /// </summary>
        [SqlName("tacho_serial_type", false, true)]
        public byte? TachoSerialType { set; get; }

        /// <summary>
        /// Same byte range as TachoSerialType; a stored value above 255 cannot be held here.
        /// </summary>
        [SqlName("tacho_manu_code", false, true)]
        public byte? TachoManuCode { set; get; }

        /// <summary>
        /// Text column alongside the numeric TachoManuCode; nothing here checks that the two agree.
        /// </summary>
        [SqlName("tacho_manu_name", false, true)]
        public string TachoManuName { set; get; }

        /// <summary>
        /// Nullable date rendered through MyDt in ToString.
        /// </summary>
        [SqlName("tacho_manu_date", false, true)]
        public DateTime? TachoManuDate { set; get; }

        /// <summary>
        /// Text column, null when not set.
        /// </summary>
        [SqlName("tacho_part_no", false, true)]
        public string TachoPartNo { set; get; }

        /// <summary>
        /// Text column, null when not set.
        /// </summary>
        [SqlName("tacho_approval_number", false, true)]
        public string TachoApprovalNumber { set; get; }

        /// <summary>
        /// Kept as text, so ToString prints it exactly as stored.
        /// </summary>
        [SqlName("tacho_software_version", false, true)]
        public string TachoSoftwareVersion { set; get; }

        /// <summary>
        /// Nullable date rendered through MyDt in ToString.
        /// </summary>
        [SqlName("tacho_install_date", false, true)]
        public DateTime? TachoInstallDate { set; get; }

        /// <summary>
        /// Nullable; separate from TachosysLastLookup, and the two can hold different times.
        /// </summary>
        [SqlName("tacho_last_lookup", false, true)]
        public DateTime? TachoLastLookup { set; get; }

        /// <summary>
        /// Text column, distinct from TachoSoftwareVersion; both appear in ToString.
        /// </summary>
        [SqlName("tachosys_tacho_version", false, true)]
        public string TachosysTachoVersion { set; get; }

        /// <summary>
        /// Nullable signed byte, so values must fit in -128 to 127.
        /// </summary>
        [SqlName("tachosys_second_can_process", false, true)]
        public sbyte? TachosysSecondCanProcess { set; get; }

        /// <summary>
        /// Same sbyte range as TachosysSecondCanProcess; the name is used here as it stands.
        /// </summary>
        [SqlName("tachosys_dl_compatability", false, true)]
        public sbyte? TachosysDlCompatability { set; get; }

        /// <summary>
        /// Nullable sbyte rather than bool, so values other than 0 and 1 can be held.
        /// </summary>
        [SqlName("tachosys_dds_on", false, true)]
        public sbyte? TachosysDdsOn { set; get; }

        /// <summary>
        /// Nullable date rendered through MyDt in ToString.
        /// </summary>
        [SqlName("tachosys_last_lookup", false, true)]
        public DateTime? TachosysLastLookup { set; get; }

        /// <summary>
        /// Nullable decimal; no range such as 0 to 100 is enforced in this class.
        /// </summary>
        [SqlName("dds_hit_percentage", false, true)]
        public decimal? DdsHitPercentage { set; get; }

        /// <summary>
        /// Nullable int, independent of DdsHitPercentage; nothing here derives one from the other.
        /// </summary>
        [SqlName("dds_hit_count", false, true)]
        public int? DdsHitCount { set; get; }
        /// <summary>
        /// Makes the debugger step over this method instead of into it, so stepping through a call
        /// does not open this single long line.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Holes are evaluated left to right in a fixed order. Date values go through MyDt,
            // while numbers, bools and strings use default formatting under the current culture,
            // so a DdsHitPercentage of 12.5 may print as 12.5 or 12,5. For example, TerminalId 42
            // with a null Imsi gives text holding TerminalId='42' and Imsi=''. A new column shows
            // up here only once its Name='{Prop}' pair is added by hand.
            return $"[FlState TerminalId='{TerminalId}' IpAddr='{IpAddr}' ServerName='{ServerName}' ServerPid='{ServerPid}' VersionDaemon='{VersionDaemon}' VersionSoftware='{VersionSoftware}' VersionProtocol='{VersionProtocol}' Connected='{Connected.MyDt()}' Tally='{Tally}' TachoType='{TachoType}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' MemCode='{MemCode}' TerminalType='{TerminalType}' TerminalTypeSub='{TerminalTypeSub}' TerminalTypeSubFromVeh='{TerminalTypeSubFromVeh}' ModemModel='{ModemModel}' ServiceCode='{ServiceCode}' ServiceSubCode='{ServiceSubCode}' EntityType='{EntityType}' SiteNo='{SiteNo}' ResetRequired='{ResetRequired}' AssetTracker='{AssetTracker}' BatteryType='{BatteryType}' BatteryInstall='{BatteryInstall.MyDt()}' BatteryReportsMax='{BatteryReportsMax}' BatteryReportsCount='{BatteryReportsCount}' TagTerminal='{TagTerminal}' TagMasterVehRtid='{TagMasterVehRtid}' TagMasterVehRtidPrev='{TagMasterVehRtidPrev}' TagMasterTerminalId='{TagMasterTerminalId}' TagSlaveRecorded='{TagSlaveRecorded}' TagSlaveCount='{TagSlaveCount}' TagStatePending='{TagStatePending}' TagStatePendingT='{TagStatePendingT.MyDt()}' TagStatePendingLat='{TagStatePendingLat}' TagStatePendingLon='{TagStatePendingLon}' TagStatePendingKmH='{TagStatePendingKmH}' TagStatePendingId='{TagStatePendingId}' TagStateTimeoutStart='{TagStateTimeoutStart.MyDt()}' TagStateTimeoutT='{TagStateTimeoutT}' TagStatePendingTrip='{TagStatePendingTrip}' TagSlaveLastDrop='{TagSlaveLastDrop.MyDt()}' TagSlaveLastHookup='{TagSlaveLastHookup.MyDt()}' TagTimeoutLowSpeedCount='{TagTimeoutLowSpeedCount}' TagTimeoutLowSpeedCountMax='{TagTimeoutLowSpeedCountMax}' FlStoryRec='{FlStoryRec}' MoT='{MoT.MyDt()}' MoOdo='{MoOdo}' MoFuel='{MoFuel}' MdT='{MdT.MyDt()}' MdTFrom='{MdTFrom}' MdValidFix='{MdValidFix}' MdIgnition='{MdIgnition}' MdIgnitionOnT='{MdIgnitionOnT.MyDt()}' MdIgnitionOffT='{MdIgnitionOffT.MyDt()}' MdStationary='{MdStationary}' MdLights='{MdLights}' MdBattery='{MdBattery}' MdPanicActive='{MdPanicActive}' MdPanicAck='{MdPanicAck}' MdPanicActiveT='{MdPanicActiveT.MyDt()}' MdPanicCancelT='{MdPanicCancelT.MyDt()}' MdPanicAckT='{MdPanicAckT.MyDt()}' MdStoredFrame='{MdStoredFrame}' MdHeadingChange='{MdHeadingChange}' MdPowerSave='{MdPowerSave}' MdGpsArielFault='{MdGpsArielFault}' MdReset='{MdReset}' MdBattVolts='{MdBattVolts}' MdBattPercent='{MdBattPercent}' MdUpgrade='{MdUpgrade}' MdEngineByVolts='{MdEngineByVolts}' MdFlag1='{MdFlag1}' MdFlag2='{MdFlag2}' MdBootTime='{MdBootTime.MyDt()}' MdUpTime='{MdUpTime}' MdTlRec='{MdTlRec}' MdServerName='{MdServerName}' MgT='{MgT.MyDt()}' MgLat='{MgLat}' MgLon='{MgLon}' MgSpeedNH='{MgSpeedNH}' MgSpeedKmH='{MgSpeedKmH}' MgSpeedMH='{MgSpeedMH}' MgHeading='{MgHeading}' MgTlRec='{MgTlRec}' MgZero='{MgZero}' MgZeroStart='{MgZeroStart.MyDt()}' MgZeroEnd='{MgZeroEnd.MyDt()}' MgZeroTally='{MgZeroTally}' MgServerName='{MgServerName}' MzT='{MzT.MyDt()}' MzTown='{MzTown}' MzCounty='{MzCounty}' MzCountry='{MzCountry}' MzPcode='{MzPcode}' MzShortDescription='{MzShortDescription}' MzGazRec='{MzGazRec}' McT='{McT.MyDt()}' McServiceDistance='{McServiceDistance}' McOdo='{McOdo}' McOdoChangeT='{McOdoChangeT.MyDt()}' McFuel='{McFuel}' McFuelLevel='{McFuelLevel}' McTemperature='{McTemperature}' McCatLevel='{McCatLevel}' McAxle1='{McAxle1}' McAxle2='{McAxle2}' McAxle3='{McAxle3}' McAxle4='{McAxle4}' McFlag1='{McFlag1}' McFlag2='{McFlag2}' McEngineAvailable='{McEngineAvailable}' McEndingOn='{McEndingOn}' McEngineOn='{McEngineOn}' McPto='{McPto}' McFromTrip='{McFromTrip}' McTlRec='{McTlRec}' McServerName='{McServerName}' MsT='{MsT.MyDt()}' MsFlag1='{MsFlag1}' MsFlag2='{MsFlag2}' MsFlag3='{MsFlag3}' MsSpeed='{MsSpeed}' MsCard1='{MsCard1}' MsCard2='{MsCard2}' MsCard1Null='{MsCard1Null}' MsCard2Null='{MsCard2Null}' MsMemCode1='{MsMemCode1}' MsMemCode2='{MsMemCode2}' MsOverspeed='{MsOverspeed}' MsTimeState1='{MsTimeState1}' MsTimeState2='{MsTimeState2}' MsCard1Mode='{MsCard1Mode}' MsCard2Mode='{MsCard2Mode}' MsTlRec='{MsTlRec}' MsServerName='{MsServerName}' MtT='{MtT.MyDt()}' MtTripId='{MtTripId}' MtSource='{MtSource}' MtTripStart='{MtTripStart.MyDt()}' MtTripEnd='{MtTripEnd.MyDt()}' MtTripDuration='{MtTripDuration}' MtIgnitionOnDuration='{MtIgnitionOnDuration}' MtEngineOnDuration='{MtEngineOnDuration}' MtMotionDuration='{MtMotionDuration}' MtTotalTripDuration='{MtTotalTripDuration}' MtPtoActiveNomotion='{MtPtoActiveNomotion}' MtPtoActiveMotion='{MtPtoActiveMotion}' MtTripStartOdometer='{MtTripStartOdometer}' MtTripEndOdometer='{MtTripEndOdometer}' MtTripTotalOdometer='{MtTripTotalOdometer}' MtTripStartFuel='{MtTripStartFuel}' MtTripStartFuelC='{MtTripStartFuelC}' MtTripEndFuel='{MtTripEndFuel}' MtTripEndFuelC='{MtTripEndFuelC}' MtTripTotalFuel='{MtTripTotalFuel}' MtTripTotalFuelC='{MtTripTotalFuelC}' MtTripIdleFuel='{MtTripIdleFuel}' MtTripIdleFuelC='{MtTripIdleFuelC}' MtTripFuelL100km='{MtTripFuelL100km}' MtTripFuelL100kmC='{MtTripFuelL100kmC}' MtTripFuelLHr='{MtTripFuelLHr}' MtTripFuelLHrC='{MtTripFuelLHrC}' MtTripDrivingDuration='{MtTripDrivingDuration}' MtTripWorkingDuration='{MtTripWorkingDuration}' MtTripRestDuration='{MtTripRestDuration}' MtTripAvailableDuration='{MtTripAvailableDuration}' MtTripAbsoluteKmH='{MtTripAbsoluteKmH}' MtTripEngineOnKmH='{MtTripEngineOnKmH}' MtTripMotionKmH='{MtTripMotionKmH}' MtTripSpeedZone1CcOffDuration='{MtTripSpeedZone1CcOffDuration}' MtTripSpeedZone2CcOffDuration='{MtTripSpeedZone2CcOffDuration}' MtTripSpeedZone3CcOffDuration='{MtTripSpeedZone3CcOffDuration}' MtTripSpeedZone4CcOffDuration='{MtTripSpeedZone4CcOffDuration}' MtTripSpeedTotalCcOffDuration='{MtTripSpeedTotalCcOffDuration}' MtTripSpeedZone1CcOnDuration='{MtTripSpeedZone1CcOnDuration}' MtTripSpeedZone2CcOnDuration='{MtTripSpeedZone2CcOnDuration}' MtTripSpeedZone3CcOnDuration='{MtTripSpeedZone3CcOnDuration}' MtTripSpeedZone4CcOnDuration='{MtTripSpeedZone4CcOnDuration}' MtTripSpeedTotalCcOnDuration='{MtTripSpeedTotalCcOnDuration}' MtTripBrakePedalCount='{MtTripBrakePedalCount}' MtTripBrakePedalDuration='{MtTripBrakePedalDuration}' MtTripAccelDuration='{MtTripAccelDuration}' MtTripDecelDuration='{MtTripDecelDuration}' MtTripAccelMaxMs2='{MtTripAccelMaxMs2}' MtTripDecelMaxMs2='{MtTripDecelMaxMs2}' MtTripAccZone1Duration='{MtTripAccZone1Duration}' MtTripAccZone2Duration='{MtTripAccZone2Duration}' MtTripAccZone3Duration='{MtTripAccZone3Duration}' MtTripAccZone4Duration='{MtTripAccZone4Duration}' MtTripAccZone5Duration='{MtTripAccZone5Duration}' MtTripAccZone6Duration='{MtTripAccZone6Duration}' MtTripAccZone7Duration='{MtTripAccZone7Duration}' MtTripThrottleZone1Duration='{MtTripThrottleZone1Duration}' MtTripThrottleZone2Duration='{MtTripThrottleZone2Duration}' MtTripThrottleZone3Duration='{MtTripThrottleZone3Duration}' MtTripThrottleZone4Duration='{MtTripThrottleZone4Duration}' MtTripEngineZone1Duration='{MtTripEngineZone1Duration}' MtTripEngineZone2Duration='{MtTripEngineZone2Duration}' MtTripEngineZone3Duration='{MtTripEngineZone3Duration}' MtMessageType='{MtMessageType}' MtTimeEngineTorqueHigh='{MtTimeEngineTorqueHigh}' MtTimeInHighGear='{MtTimeInHighGear}' MtTimeHighEngineLoad='{MtTimeHighEngineLoad}' MtTimeLowLoadHighThrottle='{MtTimeLowLoadHighThrottle}' MtTimeKickDown='{MtTimeKickDown}' MtMeanEngineLoad='{MtMeanEngineLoad}' MtServerName='{MtServerName}' MwT='{MwT.MyDt()}' MwCurrentMode='{MwCurrentMode}' MwCurrentModeT='{MwCurrentModeT}' MwContDrive='{MwContDrive}' MwContBreak='{MwContBreak}' MwTwoWeekDrive='{MwTwoWeekDrive}' MwRelatedState='{MwRelatedState}' MwDailyDrive='{MwDailyDrive}' MwWeeklyDrive='{MwWeeklyDrive}' Created='{Created.MyDt()}' IgnorePto='{IgnorePto}' CfgT='{CfgT.MyDt()}' CfgApn='{CfgApn}' CfgUser='{CfgUser}' CfgPassword='{CfgPassword}' CfgIgnitionOffEvery='{CfgIgnitionOffEvery}' CfgHdChangeRpt='{CfgHdChangeRpt}' CfgCanFitted='{CfgCanFitted}' CfgExtendedCan='{CfgExtendedCan}' CfgTripEvery='{CfgTripEvery}' CfgTachoDownloadEnabled='{CfgTachoDownloadEnabled}' CfgCanCommsProtocol='{CfgCanCommsProtocol}' CfgNetworkSel='{CfgNetworkSel}' CfgIgnRep='{CfgIgnRep}' CfgDebug='{CfgDebug}' CfgEvery='{CfgEvery}' CfgOnBatteryBackupEvery='{CfgOnBatteryBackupEvery}' CfgIgnSen='{CfgIgnSen}' CfgAutoReset='{CfgAutoReset}' CfgRedPwrMod='{CfgRedPwrMod}' CfgRedPwrMin='{CfgRedPwrMin}' CfgEngSenseEnabled='{CfgEngSenseEnabled}' CfgEngOnOffset='{CfgEngOnOffset}' CfgPanicEnabled='{CfgPanicEnabled}' CfgLogging='{CfgLogging}' CfgRmtLogging='{CfgRmtLogging}' CfgRmtLogPeriod='{CfgRmtLogPeriod}' CfgResetFuel='{CfgResetFuel}' CfgAlarmTime='{CfgAlarmTime}' CfgDcf='{CfgDcf}' CfgFuelCal='{CfgFuelCal}' CfgPort='{CfgPort}' CfgWebAddress='{CfgWebAddress}' CfgDdsEnable='{CfgDdsEnable}' CfgDdsPeriod='{CfgDdsPeriod}' CnfAutoRequest='{CnfAutoRequest}' CnfAutoRequestT='{CnfAutoRequestT.MyDt()}' ActiveGeofenceId='{ActiveGeofenceId}' ActiveGeofenceLogId='{ActiveGeofenceLogId}' ActiveGeofenceEntered='{ActiveGeofenceEntered.MyDt()}' DeadDate='{DeadDate.MyDt()}' FaultyFlag='{FaultyFlag}' Suspended='{Suspended}' Imsi='{Imsi}' ShippingDate='{ShippingDate.MyDt()}' FittedDate='{FittedDate.MyDt()}' FittedWho='{FittedWho}' FittedCheck='{FittedCheck.MyDt()}' TachoSerial='{TachoSerial}' TachoSerialType='{TachoSerialType}' TachoManuCode='{TachoManuCode}' TachoManuName='{TachoManuName}' TachoManuDate='{TachoManuDate.MyDt()}' TachoPartNo='{TachoPartNo}' TachoApprovalNumber='{TachoApprovalNumber}' TachoSoftwareVersion='{TachoSoftwareVersion}' TachoInstallDate='{TachoInstallDate.MyDt()}' TachoLastLookup='{TachoLastLookup.MyDt()}' TachosysTachoVersion='{TachosysTachoVersion}' TachosysSecondCanProcess='{TachosysSecondCanProcess}' TachosysDlCompatability='{TachosysDlCompatability}' TachosysDdsOn='{TachosysDdsOn}' TachosysLastLookup='{TachosysLastLookup.MyDt()}' DdsHitPercentage='{DdsHitPercentage}' DdsHitCount='{DdsHitCount}' ]";
        }
        /// <summary>
        /// Short form for messages that only need the row key; it has the same step-over attribute
        /// as ToString.
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            // For example, TerminalId 42 gives [PK TerminalId='42' ], with the same space before
            // the closing bracket that ToString leaves.
            return $"[PK TerminalId='{TerminalId}' ]";
        }
    }
}
