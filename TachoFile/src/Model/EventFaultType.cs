using System;

namespace TachoFile.Model;

/// <summary>
/// Event and fault type codes per Annex 1B Appendix 7 [3.2.2].
/// </summary>
public enum EventFaultType : byte
{
    /// <summary>
    /// Codes are grouped by their high hex digit: 0x0_ general events, 0x1_ security breaches, 0x2_
    /// sensor security breaches, 0x3_ equipment faults and 0x4_ card faults. For example, 48 is
    /// 0x30, the first equipment fault. Codes between the groups have no member but survive a cast
    /// from the raw byte.
    /// </summary>
    NoFurtherDetails = 0,
    InsertionOfNonValidCard = 1,
    CardConflict = 2,
    TimeOverlap = 3,
    DrivingWithoutAppropriateCard = 4,
    CardInsertionWhileDriving = 5,
    LastCardSessionNotCorrectlyClosed = 6,
    OverSpeeding = 7,
    PowerSupplyInterruption = 8,
    MotionDataError = 9,
    VehicleMotionConflict = 10,
    TimeConflictGnssVsVuClock = 11,
    CommunicationErrorWithRemoteCommunicationFacility = 12,
    AbsenceOfPositionInfoFromGnssReceiver = 13,
    CommunicationErrorWithExternalGnssFacility = 14,

    // Security breach range 0x10..0x18
    SecurityBreachNoFurtherDetails = 16,
    SecurityBreachMotionSensorAuthenticationFailure = 17,
    SecurityBreachTachographCardAuthenticationFailure = 18,
    SecurityBreachUnauthorisedChangeOfMotionSensor = 19,
    SecurityBreachCardDataInputIntegrityError = 20,
    SecurityBreachStoredUserDataIntegrityError = 21,
    SecurityBreachInternalDataTransferError = 22,
    SecurityBreachUnauthorisedCaseOpening = 23,
    SecurityBreachHardwareSabotage = 24,

    // Sensor security breach range 0x20..0x25
    SensorSecurityBreachNoFurtherDetails = 32,
    SensorSecurityBreachAuthenticationFailure = 33,
    SensorSecurityBreachStoredDataIntegrityError = 34,
    SensorSecurityBreachInternalDataTransferError = 35,
    SensorSecurityBreachUnauthorisedCaseOpening = 36,
    SensorSecurityBreachHardwareSabotage = 37,

    // Equipment fault range 0x30..0x38
    EquipmentFaultNoFurtherDetails = 48,
    EquipmentFaultVuInternalFault = 49,
    EquipmentFaultPrinterFault = 50,
    EquipmentFaultDisplayFault = 51,
    EquipmentFaultDownloadingFault = 52,
    EquipmentFaultSensorFault = 53,
    EquipmentFaultInternalGnssReceiver = 54,
    EquipmentFaultExternalGnssFacility = 55,
    EquipmentFaultRemoteCommunicationFacility = 56,

    CardFaultNoFurtherDetails = 64,
    CardFault = 65,
}

/// <summary>
/// Event / fault <b>record purpose</b> codes (Addendum §3.21; same table used by
/// both driver-card events/faults and VU events/faults data).
/// </summary>
public enum EventFaultRecordPurpose : byte
{
    /// <summary>
    /// Values above 8 have no member but survive a cast from the raw byte.
    /// </summary>
    OneOfTenMostRecentOrLastEvents = 0,
    LongestEventOfLast10Days = 1,
    OneOfFiveLongestEventsOver365Days = 2,
    LastEventOfLast10Days = 3,
    MostSeriousEventOfLast10Days = 4,
    OneOfFiveMostSeriousEventsOver365Days = 5,
    FirstEventAfterLastCalibration = 6,
    ActiveOrOngoingEventOrFault = 7,
    RepetitionOfAnEvent = 8,
}

/// <summary>
/// Records why the vehicle unit was calibrated (Addendum §3.6,
/// <c>VuCalibrationData.calibrationPurpose</c>).
/// </summary>
public enum CalibrationPurpose : byte
{
    /// <summary>Values 0, 7-255: RFU.</summary>
    Rfu = 0,

    /// <summary>
    /// Only 0 is named Rfu; 7 to 255 stay as unnamed values after a cast.
    /// </summary>
    Activation = 1,
    FirstInstallation = 2,
    Installation = 3,
    PeriodicInspection = 4,
    EntryOfVrnByCompany = 5,
    TimeAdjustmentWithoutInspection = 6,
}

/// <summary>
/// Records whether a position could be authenticated by the GNSS
/// facility at record generation.
/// </summary>
public enum PositionAuthenticationStatus : byte
{
    NotAuthenticated = 0,
    Authenticated = 1,
}

/// <summary>
/// Specific-condition type (Addendum §3.25).
/// </summary>
public enum SpecificConditionType : byte
{
    /// <summary>Values 0, 5-255: RFU.</summary>
    Rfu = 0,

    OutOfScopeBegin = 1,
    OutOfScopeEnd = 2,
    FerryTrainCrossingBegin = 3,
    FerryTrainCrossingEnd = 4,
}

/// <summary>
/// Operation type for load/unload operations per Addendum §3.2.
/// </summary>
public enum OperationType : byte
{
    Undefined = 0,
    Load = 1,
    Unload = 2,
    SimultaneousLoadAndUnload = 3,
}

/// <summary>
/// Kind of load carried by the vehicle.
/// </summary>
public enum LoadType : byte
{
    Undefined = 0,
    Goods = 1,
    Passengers = 2,
}

/// <summary>
/// Flags sit in the upper four bits, so several can combine. For example, 0x30 is Display plus
/// Printing. The lower four bits have no member.
/// </summary>
[Flags]
public enum ControlType : byte
{
    None = 0,
    Display = 0x10,
    Printing = 0x20,
    VuDownload = 0x40,
    CardDownload = 0x80,
}

/// <summary>
/// Nation numeric codes per Annex 1B ([7.1]).
/// </summary>
public enum NationNumeric : byte
{
    NoInformation = 0,
    Austria = 1,
    Albania = 2,
    Andorra = 3,
    Armenia = 4,
    Azerbaijan = 5,
    Belgium = 6,
    Bulgaria = 7,
    BosniaAndHerzegovina = 8,
    Belarus = 9,
    Switzerland = 10,
    Cyprus = 11,
    CzechRepublic = 12,
    Germany = 13,
    Denmark = 14,
    Spain = 15,
    Estonia = 16,
    France = 17,
    Finland = 18,
    Liechtenstein = 19,
    FaeroeIslands = 20,
    UnitedKingdom = 21,
    Georgia = 22,
    Greece = 23,
    Hungary = 24,
    Croatia = 25,
    Italy = 26,
    Ireland = 27,
    Iceland = 28,
    Kazakhstan = 29,
    Luxembourg = 30,
    Lithuania = 31,
    Latvia = 32,
    Malta = 33,
    Monaco = 34,
    RepublicOfMoldova = 35,
    NorthMacedonia = 36,
    Norway = 37,
    Netherlands = 38,
    Portugal = 39,
    Poland = 40,
    Romania = 41,
    SanMarino = 42,
    RussianFederation = 43,
    Sweden = 44,
    Slovakia = 45,
    Slovenia = 46,
    Turkmenistan = 47,
    Turkey = 48,
    Ukraine = 49,
    VaticanCity = 50,
    SerbiaAndMontenegro = 51,
    Montenegro = 52,
    Serbia = 53,
    Uzbekistan = 54,
    Tajikistan = 55,

    /// <summary>
    /// Codes 56 to 0xFC have no member. Only the top three byte values are named beyond the nation
    /// list.
    /// </summary>
    EuropeanCommunity = 0xFD,
    EuropeRestOf = 0xFE,
    World = 0xFF,
}

public enum CardSlotOccupant : byte
{
    NoCard = 0,
    Driver = 1,
    Workshop = 2,
    Control = 3,
    Company = 4,
}

/// <summary>
/// Card slot of calibration (Addendum §3.8,
/// <c>VuCardIWData.cardSlotNumber</c>).
/// </summary>
public enum CardSlot : byte
{
    /// <summary>
    /// Here 0 is the driver slot, whereas in CardSlotOccupant 0 means no card.
    /// </summary>
    Driver = 0,
    CoDriver = 1,
}

/// <summary>
/// Entry type for a place record: begin or end of a card insertion
/// or of a manual entry.
/// </summary>
public enum EntryType : byte
{
    BeginCardInsertion = 0,
    EndCardWithdrawal = 1,
    BeginManualEntry = 2,
    EndManualEntry = 3,
}

public enum EquipmentType : byte
{
    Reserved = 0,
    DriverCard = 1,
    WorkshopCard = 2,
    ControlCard = 3,
    CompanyCard = 4,
    ManufacturingCard = 5,
    VehicleUnit = 6,
    MotionSensor = 7,
    GnssFacility = 8,
    RemoteCommunicationFacility = 9,
    ItsInterfaceModule = 10,
    Plaque = 11,
    M1N1Adapter = 12,
    EuropeanRootCa = 13,
    MemberStateCa = 14,

    /// <summary>
    /// NoCard uses 0xFF and is distinct from Reserved at 0.
    /// </summary>
    NoCard = 0xFF,
}
