/*
 * Builds an FlState in one call by assigning each argument, unchanged, to the property with the
 * matching name. The constructor does no validation, parsing, conversion or derivation. Any
 * agreement between related values, such as start, end and total readings, must already hold in
 * what the caller passes. The properties fall into groups that share a name prefix (Tag, Md, Mg,
 * Mz, Mc, Ms, Mt, Mw, Cfg, Tacho, Tachosys), and the assignments follow the parameter order group
 * by group. Every parameter is required and positional, so adding or removing a property means
 * changing this signature, its assignment and every call site together.
 */
using System;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

public partial class FlState : IDbCrud
{
    #region Constructor
    
    /// <summary>
    /// The attribute only changes debugger stepping: stepping into a new FlState(...) expression
    /// passes over this body, and runtime behaviour is unchanged. Many neighbouring parameters
    /// share a type, such as several adjacent decimal? or int? values. A positional call that swaps
    /// two of them still compiles and stores each value in the wrong property.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public FlState
    (
        string                  terminalId,
        string                  ipAddr,
        string                  serverName,
        int                     serverPid,
        string                  versionDaemon,
        string                  versionSoftware,
        string                  versionProtocol,
        DateTime?               connected,
        int                     tally,
        string                  tachoType,
        string                  compCode,
        string                  vehCode,
        int?                    vehRtid,
        int?                    memCode,
        string                  terminalType,
        string                  terminalTypeSub,
        string                  terminalTypeSubFromVeh,
        string                  modemModel,
        string                  serviceCode,
        string                  serviceSubCode,
        EEntityType             entityType,
        int?                    siteNo,
        bool                    resetRequired,
        bool                    assetTracker,
        EBatteryType            batteryType,
        DateTime                batteryInstall,
        int?                    batteryReportsMax,
        int                     batteryReportsCount,
        bool                    tagTerminal,
        int?                    tagMasterVehRtid,
        int?                    tagMasterVehRtidPrev,
        string                  tagMasterTerminalId,
        bool                    tagSlaveRecorded,
        int                     tagSlaveCount,
        ETagStatePending        tagStatePending,
        DateTime?               tagStatePendingT,
        decimal?                tagStatePendingLat,
        decimal?                tagStatePendingLon,
        int?                    tagStatePendingKmH,
        int?                    tagStatePendingId,
        DateTime?               tagStateTimeoutStart,
        int?                    tagStateTimeoutT,
        ETagStatePendingTrip    tagStatePendingTrip,
        DateTime?               tagSlaveLastDrop,
        DateTime?               tagSlaveLastHookup,
        int                     tagTimeoutLowSpeedCount,
        int                     tagTimeoutLowSpeedCountMax,
        ulong?                  flStoryRec,
        DateTime                moT,
        decimal?                moOdo,
        decimal?                moFuel,
        DateTime                mdT,
        EMdTFrom                mdTFrom,
        bool                    mdValidFix,
        bool?                   mdIgnition,
        DateTime?               mdIgnitionOnT,
        DateTime?               mdIgnitionOffT,
        bool?                   mdStationary,
        bool?                   mdLights,
        bool?                   mdBattery,
        bool?                   mdPanicActive,
        bool?                   mdPanicAck,
        DateTime?               mdPanicActiveT,
        DateTime?               mdPanicCancelT,
        DateTime?               mdPanicAckT,
        bool?                   mdStoredFrame,
        bool?                   mdHeadingChange,
        bool?                   mdPowerSave,
        EMdGpsArielFault?       mdGpsArielFault,
        bool?                   mdReset,
        decimal?                mdBattVolts,
        decimal?                mdBattPercent,
        bool?                   mdUpgrade,
        bool?                   mdEngineByVolts,
        byte?                   mdFlag1,
        byte?                   mdFlag2,
        DateTime?               mdBootTime,
        int?                    mdUpTime,
        ulong?                  mdTlRec,
        string                  mdServerName,
        DateTime?               mgT,
        decimal?                mgLat,
        decimal?                mgLon,
        decimal?                mgSpeedNH,
        decimal?                mgSpeedKmH,
        decimal?                mgSpeedMH,
        int?                    mgHeading,
        ulong?                  mgTlRec,
        bool                    mgZero,
        DateTime                mgZeroStart,
        DateTime                mgZeroEnd,
        int                     mgZeroTally,
        string                  mgServerName,
        DateTime?               mzT,
        string                  mzTown,
        string                  mzCounty,
        string                  mzCountry,
        string                  mzPcode,
        string                  mzShortDescription,
        int?                    mzGazRec,
        DateTime?               mcT,
        int?                    mcServiceDistance,
        decimal?                mcOdo,
        DateTime?               mcOdoChangeT,
        decimal?                mcFuel,
        decimal?                mcFuelLevel,
        decimal?                mcTemperature,
        decimal?                mcCatLevel,
        decimal?                mcAxle1,
        decimal?                mcAxle2,
        decimal?                mcAxle3,
        decimal?                mcAxle4,
        byte?                   mcFlag1,
        byte?                   mcFlag2,
        bool?                   mcEngineAvailable,
        bool?                   mcEndingOn,
        bool?                   mcEngineOn,
        bool?                   mcPto,
        bool?                   mcFromTrip,
        ulong?                  mcTlRec,
        string                  mcServerName,
        DateTime?               msT,
        byte?                   msFlag1,
        byte?                   msFlag2,
        byte?                   msFlag3,
        decimal?                msSpeed,
        string                  msCard1,
        string                  msCard2,
        EMsCard1Null?           msCard1Null,
        EMsCard2Null?           msCard2Null,
        int?                    msMemCode1,
        int?                    msMemCode2,
        bool?                   msOverspeed,
        EMsTimeState1?          msTimeState1,
        EMsTimeState2?          msTimeState2,
        EMsCard1Mode?           msCard1Mode,
        EMsCard2Mode?           msCard2Mode,
        ulong?                  msTlRec,
        string                  msServerName,
        DateTime?               mtT,
        int?                    mtTripId,
        EMtSource?              mtSource,
        DateTime?               mtTripStart,
        DateTime?               mtTripEnd,
        int?                    mtTripDuration,
        int?                    mtIgnitionOnDuration,
        int?                    mtEngineOnDuration,
        int?                    mtMotionDuration,
        int?                    mtTotalTripDuration,
        int?                    mtPtoActiveNomotion,
        int?                    mtPtoActiveMotion,
        decimal?                mtTripStartOdometer,
        decimal?                mtTripEndOdometer,
        decimal?                mtTripTotalOdometer,
        decimal?                mtTripStartFuel,
        decimal?                mtTripStartFuelC,
        decimal?                mtTripEndFuel,
        decimal?                mtTripEndFuelC,
        decimal?                mtTripTotalFuel,
        decimal?                mtTripTotalFuelC,
        decimal?                mtTripIdleFuel,
        decimal?                mtTripIdleFuelC,
        decimal?                mtTripFuelL100km,
        decimal?                mtTripFuelL100kmC,
        decimal?                mtTripFuelLHr,
        decimal?                mtTripFuelLHrC,
        int?                    mtTripDrivingDuration,
        int?                    mtTripWorkingDuration,
        int?                    mtTripRestDuration,
        int?                    mtTripAvailableDuration,
        decimal?                mtTripAbsoluteKmH,
        decimal?                mtTripEngineOnKmH,
        decimal?                mtTripMotionKmH,
        int?                    mtTripSpeedZone1CcOffDuration,
        int?                    mtTripSpeedZone2CcOffDuration,
        int?                    mtTripSpeedZone3CcOffDuration,
        int?                    mtTripSpeedZone4CcOffDuration,
        int?                    mtTripSpeedTotalCcOffDuration,
        int?                    mtTripSpeedZone1CcOnDuration,
        int?                    mtTripSpeedZone2CcOnDuration,
        int?                    mtTripSpeedZone3CcOnDuration,
        int?                    mtTripSpeedZone4CcOnDuration,
        int?                    mtTripSpeedTotalCcOnDuration,
        int?                    mtTripBrakePedalCount,
        int?                    mtTripBrakePedalDuration,
        int?                    mtTripAccelDuration,
        int?                    mtTripDecelDuration,
        decimal?                mtTripAccelMaxMs2,
        decimal?                mtTripDecelMaxMs2,
        int?                    mtTripAccZone1Duration,
        int?                    mtTripAccZone2Duration,
        int?                    mtTripAccZone3Duration,
        int?                    mtTripAccZone4Duration,
        int?                    mtTripAccZone5Duration,
        int?                    mtTripAccZone6Duration,
        int?                    mtTripAccZone7Duration,
        int?                    mtTripThrottleZone1Duration,
        int?                    mtTripThrottleZone2Duration,
        int?                    mtTripThrottleZone3Duration,
        int?                    mtTripThrottleZone4Duration,
        int?                    mtTripEngineZone1Duration,
        int?                    mtTripEngineZone2Duration,
        int?                    mtTripEngineZone3Duration,
        EMtMessageType?         mtMessageType,
        int?                    mtTimeEngineTorqueHigh,
        int?                    mtTimeInHighGear,
        int?                    mtTimeHighEngineLoad,
        int?                    mtTimeLowLoadHighThrottle,
        int?                    mtTimeKickDown,
        decimal?                mtMeanEngineLoad,
        string                  mtServerName,
        DateTime?               mwT,
        EMwCurrentMode?         mwCurrentMode,
        uint?                   mwCurrentModeT,
        uint?                   mwContDrive,
        uint?                   mwContBreak,
        uint?                   mwTwoWeekDrive,
        byte?                   mwRelatedState,
        uint?                   mwDailyDrive,
        uint?                   mwWeeklyDrive,
        DateTime                created,
        bool                    ignorePto,
        DateTime?               cfgT,
        string                  cfgApn,
        string                  cfgUser,
        string                  cfgPassword,
        string                  cfgIgnitionOffEvery,
        string                  cfgHdChangeRpt,
        string                  cfgCanFitted,
        string                  cfgExtendedCan,
        string                  cfgTripEvery,
        string                  cfgTachoDownloadEnabled,
        string                  cfgCanCommsProtocol,
        string                  cfgNetworkSel,
        string                  cfgIgnRep,
        string                  cfgDebug,
        string                  cfgEvery,
        string                  cfgOnBatteryBackupEvery,
        string                  cfgIgnSen,
        string                  cfgAutoReset,
        string                  cfgRedPwrMod,
        string                  cfgRedPwrMin,
        string                  cfgEngSenseEnabled,
        string                  cfgEngOnOffset,
        string                  cfgPanicEnabled,
        string                  cfgLogging,
        string                  cfgRmtLogging,
        string                  cfgRmtLogPeriod,
        string                  cfgResetFuel,
        string                  cfgAlarmTime,
        string                  cfgDcf,
        string                  cfgFuelCal,
        string                  cfgPort,
        string                  cfgWebAddress,
        bool?                   cfgDdsEnable,
        int?                    cfgDdsPeriod,
        ECnfAutoRequest         cnfAutoRequest,
        DateTime?               cnfAutoRequestT,
        int?                    activeGeofenceId,
        int?                    activeGeofenceLogId,
        DateTime?               activeGeofenceEntered,
        DateTime?               deadDate,
        bool                    faultyFlag,
        bool                    suspended,
        string                  imsi,
        DateTime?               shippingDate,
        DateTime?               fittedDate,
        string                  fittedWho,
        DateTime                fittedCheck,
        string                  tachoSerial,
        byte?                   tachoSerialType,
        byte?                   tachoManuCode,
        string                  tachoManuName,
        DateTime?               tachoManuDate,
        string                  tachoPartNo,
        string                  tachoApprovalNumber,
        string                  tachoSoftwareVersion,
        DateTime?               tachoInstallDate,
        DateTime?               tachoLastLookup,
        string                  tachosysTachoVersion,
        sbyte?                  tachosysSecondCanProcess,
        sbyte?                  tachosysDlCompatability,
        sbyte?                  tachosysDdsOn,
        DateTime?               tachosysLastLookup,
        decimal?                ddsHitPercentage,
        int?                    ddsHitCount
    )
    {
        // Each line writes one argument to one property and reads no other argument. The body has
        // no branch, default or fallback, so null strings, null nullables and out-of-range numbers
        // all arrive in the properties exactly as passed.
        TerminalId                      = terminalId;
        IpAddr                          = ipAddr;
        ServerName                      = serverName;
        // ServerPid is a plain int, so zero or a negative value is accepted and stored; only null
        // is ruled out, by the type.
        ServerPid                       = serverPid;
        VersionDaemon                   = versionDaemon;
        VersionSoftware                 = versionSoftware;
        VersionProtocol                 = versionProtocol;
        // Connected is nullable, so null is stored as null and stays distinct from any real time,
        // including DateTime.MinValue.
        Connected                       = connected;
        Tally                           = tally;
        TachoType                       = tachoType;
        CompCode                        = compCode;
        VehCode                         = vehCode;
        // VehRtid is an int? and VehCode is a string; the constructor does not check that the two
        // refer to the same thing, or that either is present when the other is.
        VehRtid                         = vehRtid;
        MemCode                         = memCode;
        TerminalType                    = terminalType;
        TerminalTypeSub                 = terminalTypeSub;
        TerminalTypeSubFromVeh          = terminalTypeSubFromVeh;
        ModemModel                      = modemModel;
        ServiceCode                     = serviceCode;
        ServiceSubCode                  = serviceSubCode;
        // EntityType is a non-nullable enum, so it always holds a value. Passing
        // default(EEntityType) stores the enum's zero value even if no named member has that
        // value.
        EntityType                      = entityType;
        SiteNo                          = siteNo;
        ResetRequired                   = resetRequired;
        AssetTracker                    = assetTracker;
        BatteryType                     = batteryType;
        // BatteryInstall is a non-nullable DateTime, so a caller with no known time must still
        // pass one; passing default stores DateTime.MinValue rather than null.
        BatteryInstall                  = batteryInstall;
        // BatteryReportsMax may be null while BatteryReportsCount cannot, and nothing here
        // compares them: a max of 10 with a count of 12 is stored as 10 and 12.
        BatteryReportsMax               = batteryReportsMax;
        BatteryReportsCount             = batteryReportsCount;
        TagTerminal                     = tagTerminal;
        // TagMasterVehRtid and TagMasterVehRtidPrev are adjacent int? parameters, so a positional
        // call that swaps them compiles and stores the current and previous values reversed.
        TagMasterVehRtid                = tagMasterVehRtid;
        TagMasterVehRtidPrev            = tagMasterVehRtidPrev;
        TagMasterTerminalId             = tagMasterTerminalId;
        TagSlaveRecorded                = tagSlaveRecorded;
        TagSlaveCount                   = tagSlaveCount;
        // TagStatePending always holds an enum value, but the TagStatePendingT, Lat, Lon, KmH and
        // Id values that follow are each nullable. The constructor does not tie whether they are
        // null to which enum value is passed.
        TagStatePending                 = tagStatePending;
        TagStatePendingT                = tagStatePendingT;
        TagStatePendingLat              = tagStatePendingLat;
        TagStatePendingLon              = tagStatePendingLon;
        TagStatePendingKmH              = tagStatePendingKmH;
        TagStatePendingId               = tagStatePendingId;
        // TagStateTimeoutStart and TagStateTimeoutT are stored separately; no end time is computed
        // from them here.
        TagStateTimeoutStart            = tagStateTimeoutStart;
        TagStateTimeoutT                = tagStateTimeoutT;
        TagStatePendingTrip             = tagStatePendingTrip;
        TagSlaveLastDrop                = tagSlaveLastDrop;
        TagSlaveLastHookup              = tagSlaveLastHookup;
        // Both the low-speed count and its maximum are non-nullable ints, and neither is clamped
        // against the other, so a count above the maximum is kept as given.
        TagTimeoutLowSpeedCount         = tagTimeoutLowSpeedCount;
        TagTimeoutLowSpeedCountMax      = tagTimeoutLowSpeedCountMax;
        // FlStoryRec is a ulong?, like the TlRec values in the later groups. A signed source value
        // needs an explicit cast at the call site, where a negative number wraps to a large
        // positive one under unchecked arithmetic or throws under checked arithmetic.
        FlStoryRec                      = flStoryRec;
        // MoT is a non-nullable DateTime while MoOdo and MoFuel are nullable, so this group always
        // carries a time even when both readings are null.
        MoT                             = moT;
        MoOdo                           = moOdo;
        MoFuel                          = moFuel;
        // MdT and MdTFrom are both non-nullable, so every instance has a time and an enum value
        // for it, whatever the other Md values hold.
        MdT                             = mdT;
        MdTFrom                         = mdTFrom;
        // MdValidFix is a plain bool, but MdIgnition and the flags after it are bool?. Those can
        // be true, false or null, and null is kept distinct from false.
        MdValidFix                      = mdValidFix;
        MdIgnition                      = mdIgnition;
        // MdIgnitionOnT and MdIgnitionOffT are independent nullable times; no check that one comes
        // before the other, or that either matches MdIgnition.
        MdIgnitionOnT                   = mdIgnitionOnT;
        MdIgnitionOffT                  = mdIgnitionOffT;
        MdStationary                    = mdStationary;
        MdLights                        = mdLights;
        MdBattery                       = mdBattery;
        MdPanicActive                   = mdPanicActive;
        MdPanicAck                      = mdPanicAck;
        MdPanicActiveT                  = mdPanicActiveT;
        MdPanicCancelT                  = mdPanicCancelT;
        MdPanicAckT                     = mdPanicAckT;
        MdStoredFrame                   = mdStoredFrame;
        MdHeadingChange                 = mdHeadingChange;
        MdPowerSave                     = mdPowerSave;
        // MdGpsArielFault is a nullable enum, so null is a separate state from every member of
        // EMdGpsArielFault.
        MdGpsArielFault                 = mdGpsArielFault;
        MdReset                         = mdReset;
        // MdBattVolts and MdBattPercent are stored without range checks; a percent of 150 or a
        // negative voltage is kept as passed.
        MdBattVolts                     = mdBattVolts;
        MdBattPercent                   = mdBattPercent;
        MdUpgrade                       = mdUpgrade;
        MdEngineByVolts                 = mdEngineByVolts;
        // MdFlag1 and MdFlag2 are byte?, so each holds null or a value from 0 to 255; the bits are
        // stored whole and not split into the separate bool flags above.
        MdFlag1                         = mdFlag1;
        MdFlag2                         = mdFlag2;
        // MdBootTime and MdUpTime are stored separately; neither is worked out from the other or
        // from MdT.
        MdBootTime                      = mdBootTime;
        MdUpTime                        = mdUpTime;
        // MdTlRec and MdServerName close the Md group. The Mg, Mc and Ms groups end with the same
        // TlRec and ServerName pair, while Mt ends with a server name only.
        MdTlRec                         = mdTlRec;
        MdServerName                    = mdServerName;
        MgT                             = mgT;
        // MgLat and MgLon are adjacent decimal? values with no range check, so a swapped or
        // out-of-range pair compiles and is stored as given.
        MgLat                           = mgLat;
        MgLon                           = mgLon;
        // The three speed values are independent inputs, and none is converted from another.
        // Passing 10 for mgSpeedKmH and null for the other two stores exactly 10, null and null.
        MgSpeedNH                       = mgSpeedNH;
        MgSpeedKmH                      = mgSpeedKmH;
        MgSpeedMH                       = mgSpeedMH;
        // MgHeading is an int? with no normalisation, so 370 or -10 is stored unchanged.
        MgHeading                       = mgHeading;
        MgTlRec                         = mgTlRec;
        // MgZero, MgZeroStart, MgZeroEnd and MgZeroTally are all non-nullable, so they carry
        // values even when MgZero is false. Nothing checks that MgZeroStart is not after
        // MgZeroEnd.
        MgZero                          = mgZero;
        MgZeroStart                     = mgZeroStart;
        MgZeroEnd                       = mgZeroEnd;
        MgZeroTally                     = mgZeroTally;
        MgServerName                    = mgServerName;
        // The Mz strings are stored as given, so null and an empty string are both accepted and
        // remain different values.
        MzT                             = mzT;
        MzTown                          = mzTown;
        MzCounty                        = mzCounty;
        MzCountry                       = mzCountry;
        MzPcode                         = mzPcode;
        MzShortDescription              = mzShortDescription;
        MzGazRec                        = mzGazRec;
        // McT opens the Mc group and, like the other group times, is nullable and not compared
        // with the other group times.
        McT                             = mcT;
        McServiceDistance               = mcServiceDistance;
        // McOdo and McOdoChangeT are separate inputs; the change time is not set or updated here
        // when the reading changes.
        McOdo                           = mcOdo;
        McOdoChangeT                    = mcOdoChangeT;
        McFuel                          = mcFuel;
        McFuelLevel                     = mcFuelLevel;
        McTemperature                   = mcTemperature;
        McCatLevel                      = mcCatLevel;
        // Exactly four axle slots exist as separate decimal? properties, so a fifth would need a
        // new parameter, property and assignment.
        McAxle1                         = mcAxle1;
        McAxle2                         = mcAxle2;
        McAxle3                         = mcAxle3;
        McAxle4                         = mcAxle4;
        // McFlag1 and McFlag2 are byte? values kept whole, apart from the bool? values that
        // follow.
        McFlag1                         = mcFlag1;
        McFlag2                         = mcFlag2;
        McEngineAvailable               = mcEngineAvailable;
        // McEndingOn and McEngineOn are adjacent bool? parameters, so swapping them in a
        // positional call compiles without error.
        McEndingOn                      = mcEndingOn;
        McEngineOn                      = mcEngineOn;
        McPto                           = mcPto;
        McFromTrip                      = mcFromTrip;
        McTlRec                         = mcTlRec;
        McServerName                    = mcServerName;
        // MsT opens the Ms group; its three flag bytes are byte? and stored whole, each null or 0
        // to 255.
        MsT                             = msT;
        MsFlag1                         = msFlag1;
        MsFlag2                         = msFlag2;
        MsFlag3                         = msFlag3;
        MsSpeed                         = msSpeed;
        // Each card string has a companion nullable enum (MsCard1Null, MsCard2Null), and the two
        // are not kept in step here. A null card with a null companion, or a set card with a set
        // companion, is stored as passed.
        MsCard1                         = msCard1;
        MsCard2                         = msCard2;
        MsCard1Null                     = msCard1Null;
        MsCard2Null                     = msCard2Null;
        // MsMemCode1 and MsMemCode2 are separate from the top-level MemCode, and no value is
        // copied between them.
        MsMemCode1                      = msMemCode1;
        MsMemCode2                      = msMemCode2;
        MsOverspeed                     = msOverspeed;
        // The time-state and card-mode values are nullable enums, so each can be null apart from
        // any member value.
        MsTimeState1                    = msTimeState1;
        MsTimeState2                    = msTimeState2;
        MsCard1Mode                     = msCard1Mode;
        MsCard2Mode                     = msCard2Mode;
        MsTlRec                         = msTlRec;
        MsServerName                    = msServerName;
        // MtTripId is an int? and can be null, so an instance can carry trip values with no trip
        // id.
        MtT                             = mtT;
        MtTripId                        = mtTripId;
        MtSource                        = mtSource;
        // The trip duration is not computed from MtTripStart and MtTripEnd. Start and end one hour
        // apart with a duration of 0 store exactly those three values.
        MtTripStart                     = mtTripStart;
        MtTripEnd                       = mtTripEnd;
        MtTripDuration                  = mtTripDuration;
        MtIgnitionOnDuration            = mtIgnitionOnDuration;
        MtEngineOnDuration              = mtEngineOnDuration;
        MtMotionDuration                = mtMotionDuration;
        MtTotalTripDuration             = mtTotalTripDuration;
        MtPtoActiveNomotion             = mtPtoActiveNomotion;
        MtPtoActiveMotion               = mtPtoActiveMotion;
        // The odometer total is an input, not end minus start. Start 1000, end 1050 and total 60
        // are stored as 1000, 1050 and 60.
        MtTripStartOdometer             = mtTripStartOdometer;
        MtTripEndOdometer               = mtTripEndOdometer;
        MtTripTotalOdometer             = mtTripTotalOdometer;
        // Each fuel value has a separate C-suffixed twin passed in alongside it, and neither
        // member of a pair is derived from the other.
        MtTripStartFuel                 = mtTripStartFuel;
        MtTripStartFuelC                = mtTripStartFuelC;
        MtTripEndFuel                   = mtTripEndFuel;
        MtTripEndFuelC                  = mtTripEndFuelC;
        MtTripTotalFuel                 = mtTripTotalFuel;
        MtTripTotalFuelC                = mtTripTotalFuelC;
        MtTripIdleFuel                  = mtTripIdleFuel;
        MtTripIdleFuelC                 = mtTripIdleFuelC;
        // The L100km and LHr values, with their C twins, are stored as given and not worked out
        // from the distance, fuel or duration values in this group.
        MtTripFuelL100km                = mtTripFuelL100km;
        MtTripFuelL100kmC               = mtTripFuelL100kmC;
        MtTripFuelLHr                   = mtTripFuelLHr;
        MtTripFuelLHrC                  = mtTripFuelLHrC;
        MtTripDrivingDuration           = mtTripDrivingDuration;
        MtTripWorkingDuration           = mtTripWorkingDuration;
        MtTripRestDuration              = mtTripRestDuration;
        MtTripAvailableDuration         = mtTripAvailableDuration;
        MtTripAbsoluteKmH               = mtTripAbsoluteKmH;
        MtTripEngineOnKmH               = mtTripEngineOnKmH;
        MtTripMotionKmH                 = mtTripMotionKmH;
        // Speed zones 1 to 4 and the total are separate inputs for both the CcOff and CcOn sets.
        // Zones of 10, 20, 30 and 40 with a total of 0 are kept as given.
        MtTripSpeedZone1CcOffDuration   = mtTripSpeedZone1CcOffDuration;
        MtTripSpeedZone2CcOffDuration   = mtTripSpeedZone2CcOffDuration;
        MtTripSpeedZone3CcOffDuration   = mtTripSpeedZone3CcOffDuration;
        MtTripSpeedZone4CcOffDuration   = mtTripSpeedZone4CcOffDuration;
        MtTripSpeedTotalCcOffDuration   = mtTripSpeedTotalCcOffDuration;
        MtTripSpeedZone1CcOnDuration    = mtTripSpeedZone1CcOnDuration;
        MtTripSpeedZone2CcOnDuration    = mtTripSpeedZone2CcOnDuration;
        MtTripSpeedZone3CcOnDuration    = mtTripSpeedZone3CcOnDuration;
        MtTripSpeedZone4CcOnDuration    = mtTripSpeedZone4CcOnDuration;
        MtTripSpeedTotalCcOnDuration    = mtTripSpeedTotalCcOnDuration;
        // MtTripBrakePedalCount and MtTripBrakePedalDuration are both int? and independent; a
        // count of 0 with a nonzero duration is stored unchanged.
        MtTripBrakePedalCount           = mtTripBrakePedalCount;
        MtTripBrakePedalDuration        = mtTripBrakePedalDuration;
        MtTripAccelDuration             = mtTripAccelDuration;
        MtTripDecelDuration             = mtTripDecelDuration;
        // The maximum acceleration and deceleration values are decimal? with no sign
        // normalisation, so whatever sign the caller uses is kept.
        MtTripAccelMaxMs2               = mtTripAccelMaxMs2;
        MtTripDecelMaxMs2               = mtTripDecelMaxMs2;
        // The zone counts are fixed by the parameter list at seven acceleration, four throttle and
        // three engine zones. A change in any count means editing this signature and the body.
        MtTripAccZone1Duration          = mtTripAccZone1Duration;
        MtTripAccZone2Duration          = mtTripAccZone2Duration;
        MtTripAccZone3Duration          = mtTripAccZone3Duration;
        MtTripAccZone4Duration          = mtTripAccZone4Duration;
        MtTripAccZone5Duration          = mtTripAccZone5Duration;
        MtTripAccZone6Duration          = mtTripAccZone6Duration;
        MtTripAccZone7Duration          = mtTripAccZone7Duration;
        MtTripThrottleZone1Duration     = mtTripThrottleZone1Duration;
        MtTripThrottleZone2Duration     = mtTripThrottleZone2Duration;
        MtTripThrottleZone3Duration     = mtTripThrottleZone3Duration;
        MtTripThrottleZone4Duration     = mtTripThrottleZone4Duration;
        MtTripEngineZone1Duration       = mtTripEngineZone1Duration;
        MtTripEngineZone2Duration       = mtTripEngineZone2Duration;
        MtTripEngineZone3Duration       = mtTripEngineZone3Duration;
        // MtMessageType is a nullable enum, stored without regard to which Mt values are null.
        MtMessageType                   = mtMessageType;
        MtTimeEngineTorqueHigh          = mtTimeEngineTorqueHigh;
        MtTimeInHighGear                = mtTimeInHighGear;
        MtTimeHighEngineLoad            = mtTimeHighEngineLoad;
        MtTimeLowLoadHighThrottle       = mtTimeLowLoadHighThrottle;
        MtTimeKickDown                  = mtTimeKickDown;
        // MtMeanEngineLoad is a decimal? with no range check.
        MtMeanEngineLoad                = mtMeanEngineLoad;
        MtServerName                    = mtServerName;
        // MwT opens the Mw group, which has no TlRec or server-name value, unlike the Md, Mg, Mc
        // and Ms groups.
        MwT                             = mwT;
        MwCurrentMode                   = mwCurrentMode;
        // The Mw durations are uint?, so negative values cannot be represented; a signed source
        // needs an explicit cast at the call site.
        MwCurrentModeT                  = mwCurrentModeT;
        MwContDrive                     = mwContDrive;
        MwContBreak                     = mwContBreak;
        MwTwoWeekDrive                  = mwTwoWeekDrive;
        // MwRelatedState is a byte? stored as a raw number rather than as an enum.
        MwRelatedState                  = mwRelatedState;
        MwDailyDrive                    = mwDailyDrive;
        MwWeeklyDrive                   = mwWeeklyDrive;
        // Created is a non-nullable DateTime, so every instance has one; default stores
        // DateTime.MinValue.
        Created                         = created;
        // IgnorePto is a plain bool, so it is always true or false, separate from the nullable
        // McPto.
        IgnorePto                       = ignorePto;
        // Nearly all Cfg values are strings, including CfgPort and CfgRmtLogPeriod. Nothing is
        // parsed here, so any text, empty or null, is stored as given.
        CfgT                            = cfgT;
        CfgApn                          = cfgApn;
        CfgUser                         = cfgUser;
        CfgPassword                     = cfgPassword;
        CfgIgnitionOffEvery             = cfgIgnitionOffEvery;
        CfgHdChangeRpt                  = cfgHdChangeRpt;
        CfgCanFitted                    = cfgCanFitted;
        CfgExtendedCan                  = cfgExtendedCan;
        CfgTripEvery                    = cfgTripEvery;
        CfgTachoDownloadEnabled         = cfgTachoDownloadEnabled;
        CfgCanCommsProtocol             = cfgCanCommsProtocol;
        CfgNetworkSel                   = cfgNetworkSel;
        CfgIgnRep                       = cfgIgnRep;
        CfgDebug                        = cfgDebug;
        CfgEvery                        = cfgEvery;
        CfgOnBatteryBackupEvery         = cfgOnBatteryBackupEvery;
        CfgIgnSen                       = cfgIgnSen;
        CfgAutoReset                    = cfgAutoReset;
        CfgRedPwrMod                    = cfgRedPwrMod;
        CfgRedPwrMin                    = cfgRedPwrMin;
        CfgEngSenseEnabled              = cfgEngSenseEnabled;
        CfgEngOnOffset                  = cfgEngOnOffset;
        CfgPanicEnabled                 = cfgPanicEnabled;
        CfgLogging                      = cfgLogging;
        CfgRmtLogging                   = cfgRmtLogging;
        CfgRmtLogPeriod                 = cfgRmtLogPeriod;
        CfgResetFuel                    = cfgResetFuel;
        CfgAlarmTime                    = cfgAlarmTime;
        CfgDcf                          = cfgDcf;
        CfgFuelCal                      = cfgFuelCal;
        CfgPort                         = cfgPort;
        CfgWebAddress                   = cfgWebAddress;
        // CfgDdsEnable and CfgDdsPeriod are the only typed Cfg values, a bool? and an int?, so
        // null is allowed for both and no range check applies to the period.
        CfgDdsEnable                    = cfgDdsEnable;
        CfgDdsPeriod                    = cfgDdsPeriod;
        // CnfAutoRequest is a non-nullable enum while CnfAutoRequestT is nullable, so a request
        // value can be present with no time.
        CnfAutoRequest                  = cnfAutoRequest;
        CnfAutoRequestT                 = cnfAutoRequestT;
        // The geofence id, log id and entered time are independent nullables; any mix of null and
        // set values is accepted.
        ActiveGeofenceId                = activeGeofenceId;
        ActiveGeofenceLogId             = activeGeofenceLogId;
        ActiveGeofenceEntered           = activeGeofenceEntered;
        // DeadDate is nullable while FaultyFlag and Suspended are plain bools, and none of the
        // three is set from another here.
        DeadDate                        = deadDate;
        FaultyFlag                      = faultyFlag;
        Suspended                       = suspended;
        // Imsi is stored as an unchecked string, so its length and characters are whatever the
        // caller passes.
        Imsi                            = imsi;
        ShippingDate                    = shippingDate;
        FittedDate                      = fittedDate;
        FittedWho                       = fittedWho;
        // FittedCheck is a non-nullable DateTime even though FittedDate can be null, so a value
        // must be supplied for it in every call.
        FittedCheck                     = fittedCheck;
        TachoSerial                     = tachoSerial;
        // TachoSerialType and TachoManuCode are byte? numbers, stored apart from the TachoManuName
        // string and not looked up against it.
        TachoSerialType                 = tachoSerialType;
        TachoManuCode                   = tachoManuCode;
        TachoManuName                   = tachoManuName;
        TachoManuDate                   = tachoManuDate;
        TachoPartNo                     = tachoPartNo;
        TachoApprovalNumber             = tachoApprovalNumber;
        TachoSoftwareVersion            = tachoSoftwareVersion;
        TachoInstallDate                = tachoInstallDate;
        TachoLastLookup                 = tachoLastLookup;
        TachosysTachoVersion            = tachosysTachoVersion;
        // The Tachosys numeric values are sbyte?, so each holds null or a value from -128 to 127.
        // TachosysLastLookup is kept separate from TachoLastLookup.
        TachosysSecondCanProcess        = tachosysSecondCanProcess;
        TachosysDlCompatability         = tachosysDlCompatability;
        TachosysDdsOn                   = tachosysDdsOn;
        TachosysLastLookup              = tachosysLastLookup;
        // DdsHitPercentage and DdsHitCount are independent inputs: neither is computed from the
        // other or from CfgDdsPeriod.
        DdsHitPercentage                = ddsHitPercentage;
        DdsHitCount                     = ddsHitCount;
    }
    #endregion
}
