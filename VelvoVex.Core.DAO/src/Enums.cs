using System.ComponentModel;

namespace VelvoVex.Core.DAO;

public enum EParseState
{
    [Description("written_count")] writtenCount,
    [Description("written_rate")] writtenRate,
    [Description("written_triggers")] writtenTriggers,
}

public enum EPartOfPilot
{
    [Description("not_using")] notUsing,
    [Description("official")] official,
    [Description("just_playing")] justPlaying,
    [Description("pilot_ended")] pilotEnded,
}

/// <summary>
/// ulong flags. Any is its own bit (1 &lt;&lt; 7 = 128), not the union of the other bits, so
/// HasFlag(Any) tests only bit 7.
/// </summary>
[Flags]
public enum EPaymentProvenance : ulong
{
    None = 0,
    Tachomaster = 1 << 0,
    Falcon = 1 << 1,
    Predrive = 1 << 2,
    Checkmaster = 1 << 3,
    Roadrunner = 1 << 4,
    Risk = 1 << 5,
    Testing = 1 << 6,
    Any = 1 << 7,
}

/// <summary>
/// Same members, values 0 to 3, and Descriptions as EPeriods, so a cast between the two keeps day
/// as day.
/// </summary>
public enum EPeriod
{
    [Description("day")] day,
    [Description("week")] week,
    [Description("month")] month,
    [Description("year")] year,
}

public enum EPeriodStage
{
    period_new,
    break_1,
    break_2,
    PeriodLife0 = period_new,
    PeriodLife1 = break_1,
}

public enum EPeriods
{
    [Description("day")] day,
    [Description("week")] week,
    [Description("month")] month,
    [Description("year")] year,
}

public enum EProvenance
{
    /// <summary>
    /// @ is required because internal is a keyword; ToString still returns internal.
    /// </summary>
    [Description("internal")] @internal,
    [Description("external")] external,
}

public enum ERDSystem
{
    rd1,
    tachosys,
    rd2,
}

public enum ERecType
{
    [Description("act")] act,
    [Description("place")] place,
    [Description("spec")] spec,
    [Description("infringe")] infringe,
    /// <summary>
    /// @ is required because event is a keyword; ToString returns event.
    /// </summary>
    [Description("event")] @event,
    [Description("fault")] fault,
    [Description("warning")] warning,
    [Description("speed")] speed,
    [Description("chart_infringe")] chart_infringe,
    [Description("note")] note,
    [Description("shift")] shift,
    [Description("place_i")] place_i,
    [Description("infringe_m")] infringe_m,
    [Description("warning_m")] warning_m,
    [Description("time_state")] time_state,
}

public enum ERecordWriteState
{
    clean,
    require_insert,
    require_update,
}

public enum ERejectClockingCardReason
{
    pass,
    wrong_card_type,
    card_delete,
    card_not_started,
    card_expired,
    card_clocking_false,
    comp_card_clocking_false,
    card_unknown,
}

public enum ERemoteDownload
{
    Unknown,
    Remote,
    Local,
}

/// <summary>
/// Byte flags; a rule set may combine several. Example: uk_domestic | ec = 1 | 2 = 3.
/// </summary>
[Flags]
public enum ERuleType : byte
{
    none = 0,
    uk_domestic = 1 << 0,
    ec = 1 << 1,
    aetr = 1 << 2,
    uk_domestic_psv = 1 << 3,
    // Names DriversHours.Main07 and the client use for the same values.
    None = none,
    UkDomesticGb = uk_domestic,
    UK_Only = uk_domestic,
    Eec = ec,
    DIV = ec,
    Europe_Only_Driver = ec,
    AETR_Only = aetr,
    UkPsv = uk_domestic_psv,
    UK_PSV_Only = uk_domestic_psv,
}

public enum EScope
{
    normal,
    out_scope,
    /// <summary>UK domestic HGV: driving counts toward neither the EU week nor fortnight (DriversHours.Main07 Ep3_Week).</summary>
    HgvDomestic,
    immediate = normal,
    OutOfScope = out_scope,
    OUT_OF_SCOPE = out_scope,
}

/// <summary>
/// The values are powers of two, but there is no [Flags] attribute, so ToString of a combined value
/// such as 3 returns "3" rather than names.
/// </summary>
public enum EStoryDataSource : byte
{
    digital = 1,
    chart = 2,
    vu = 4,
    wtd = 8,
}

public enum ESummaryPeriod
{
    day,
    week,
    month,
    year,
}

public enum ETachoMedia
{
    [Description("d")] d,
    [Description("a")] a,
    [Description("u")] u,
}

public enum ETachoMode : byte
{
    [Description("rest")] rest,
    [Description("poa")] poa,
    [Description("work")] work,
    [Description("drive")] drive,
    /// <summary>Modes DriversHours.Main07/DriversHours.Base use beside the four card modes: a manual entry and a ferry/train crossing.</summary>
    [Description("manual_entry")] ManualEntry,
    [Description("ferry_train")] MODE_FERRY_TRAIN,
    // Names DriversHours.Main07, DriversHours.Base and the client use for the same values.
    [Description("rest")] Rest = rest, [Description("rest")] Break = rest,
    [Description("poa")] Poa = poa, [Description("poa")] ShowTime = poa,
    [Description("work")] Work = work,
    [Description("drive")] Drive = drive, [Description("drive")] Driver = drive,
    [Description("manual_entry")] Individual = ManualEntry,
}

public enum ETachographType
{
    vdo,
    stoneridge,
    unknown,
    actia,
}

public enum ETerminalType
{
    digiDL,
    falcon,
    microlise,
    falcon_dds,
    digiDL_dds,
    vt,
    card,
    dot,
    unknown,
}

public enum ETgVuLogEvent
{
    [Description("begin")] begin,
    [Description("end")] end,
}

/// <summary>
/// Byte-backed. Members 0 to 12 are consecutive, while Undocumented (64) and OldNull (255) lie
/// outside that range, so a 0–12 range check excludes them.
/// </summary>
public enum ETimeRelatedState : byte
{
    NoTimeRelatedWarningActive = 0,
    ContinuousDrivingTimePreWarningActive15MinBefore4h30 = 1,
    ContinuousDrivingTimeWarningActive4h30Exceeded = 2,
    DailyDrivingTimepre_warningactive = 3,
    DailyDrivingTimeWarningActive = 4,
    DailyWeeklyRestPreWarningActive = 5,
    DailyWeeklyRestWarningActive = 6,
    WeeklyDrivingTimePreWarningActive = 7,
    WeeklyDrivingTimeWarningActive = 8,
    TwoWeekDrivingTimePreWarningSctive = 9,
    TwoWeekDrivingTimeWarningActive = 10,
    DriverCardExpiryWarningActive = 11,
    NextMandatoryDriversCardDownloadWarningActive = 12,
    Undocumented = 64,
    OldNull = 255,
}

/// <summary>
/// Values start at 1, so default (0) is not a defined member.
/// </summary>
public enum ETrep : byte
{
    overview = 1,
    activities = 2,
    eventsFaults = 3,
    detailedSpeed = 4,
    technicalData = 5,
    cardDownload = 6,
}

public enum ETriggerLevel
{
    [Description("none")] none,
    [Description("to_operator_low")] toOperatorLow,
    [Description("to_operator_high")] toOperatorHigh,
    [Description("to_scheme_manager")] toSchemeManager,
}

/// <summary>
/// ushort flags using bits 0 to 5. Example: DriverThreeInf | CountAboveZero = 16 + 32 = 48.
/// </summary>
[Flags]
public enum ETriggerSource : ushort
{
    None = 0,
    MissThreeTimesLessThan1Percent = 1 << 0,
    MissTwiceMoreThan1Percent = 1 << 1,
    AnyMissMoreThan2Percent = 1 << 2,
    RollingAnyMissMoreThanFourTimes = 1 << 3,
    DriverThreeInf = 1 << 4,
    CountAboveZero = 1 << 5,
}

public enum EUnforeseen
{
    [Description("false")] @false,
    [Description("prov")] prov,
    [Description("true")] @true,
}

/// <summary>
/// ushort flags; a worker may hold several roles. Example: DRIVER | TRAINER = 2 + 32 = 34. NONE is
/// 0.
/// </summary>
[Flags]
public enum EWorkerType : ushort
{
    NONE = 0,
    ADMIN = 1 << 0,
    DRIVER = 1 << 1,
    HR = 1 << 2,
    RESTRICT = 1 << 3,
    RT_STAFF = 1 << 4,
    TRAINER = 1 << 5,
    USER = 1 << 6,
    WORKER = 1 << 7,
}

/// <summary>
/// Not a [Flags] enum. Three members are high bits, from 1ul &lt;&lt; 24 = 16777216 upward, and the
/// other two are the small integers 100 and 101, so their values never overlap.
/// </summary>
public enum EWtdMissuseInfringementType : ulong
{
    [Description("tacho_missuse")] tacho_missuse = 1ul << 24,
    [Description("tacho_malfunction")] tacho_malfunction = 1ul << 25,
    [Description("auto_warning")] auto_warning = 1ul << 26,
    [Description("correction_warning")] correction_warning = 100,
    [Description("unforeseen_warning")] unforeseen_warning = 101,
}

/// <summary>
/// A driver's weekly charge state in rk_payment and the child payment tables, stored as its
/// Description (the same texts as RkPaymentAudit.EPayState).
/// </summary>
public enum EPayState
{
    [Description("unpaid")] unpaid = 0,
    [Description("paid")] paid = 1,
    [Description("demo-foc")] demoFoc = 2,
    [Description("data-deleted")] dataDeleted = 3,
    [Description("out-of-scope-foc")] outOfScopeFoc = 4,
    [Description("written-off")] writtenOff = 5,
}

/// <summary>
/// What SiteOpId.Select does with a driver who has no site: give him the default operator's, leave
/// him out, or throw.
/// </summary>
public enum ENullSiteBehaviour
{
    [Description("use_default")] useDefault,
    [Description("exclude_site")] excludeSite,
    [Description("throw_exception")] throwException,
}

/// <summary>
/// Why RiskExclusion leaves a member out of RISK charging; OR-ed onto memberIncluded.
/// </summary>
[Flags]
public enum ERiskExclusion
{
    memberIncluded = 0,
    memberExcluded_NotWorker = 1 << 0,
    memberExcluded_OfficeNonDriver = 1 << 1,
    memberExcluded_LongTermAbsense = 1 << 2,
    memberExcluded_Casual = 1 << 3,
    memberExcluded_Agency = 1 << 4,
}

/// <summary>
/// Where a tachograph mode or member state came from, stored as its Description.
/// </summary>
public enum EVTSource
{
    [Description("card")] card,
    [Description("falcon")] falcon,
    [Description("vt")] vt,
    [Description("wtd")] wtd,
}

/// <summary>
/// The kind of payload a tg_rd2_auth_log row holds, stored by name.
/// </summary>
public enum ERd2LogPayloadType
{
    comment,
    data,
    error,
}

/// <summary>
/// Bits of tg_payment.flags, as its column comment lists them.
/// </summary>
[Flags]
public enum EPaymentFlags : ulong
{
    userAdminIssue = 0x01,
    fuelMerge = 0x02,
    multicardMerge = 0x04,
    smart21Delete = 0x10,
    paymentFailedOnDownloadAttempt = 0x40,
    cardFailedAceAssessment = 0x80,
    notAllCardsCheckedDuringAuthorisation = 0x100,
    externalTruckerFlags = 0x200,
    truckerUserDownloadDelete = 0x300,
}

// Bit sets stored as numbers: the code names none of their bits, and a stored value round-trips
// whole through the cast.
[Flags] public enum ENotUsed : ulong { }
[Flags] public enum EOdoFlags : uint { }
[Flags] public enum ETgParseELogFlags : uint { }

// Enum columns of the rd2 remote download tables, stored by member name; the code names only these.
public enum ERd2DownloadState { pending }
public enum ERd2RequestDownloadState { pending }
public enum ERd2TrepDownloadState { pending }
public enum ERd2TachoState { auth_un }
public enum ERd2Protocol { }
public enum ERd2LogHost { }

/// <summary>
/// tg_unforeseen_infringe.inf_type, stored by name; any selects every type in GetList.
/// </summary>
public enum EUnforeseenInfType { any }

// Enum columns whose values no line of the code names: each is stored as its text and gets its
// members when a caller names one.
public enum ELevelUpTrigger { }
public enum EProcCreated { }
public enum ELinkedToInfType { }
public enum EUsedInLevelChange { }
public enum EUserAction { }
public enum ELuaSystemName { }
public enum EMMName { }
public enum EMemberCardType { }
public enum ENoipStatus { }
public enum ENotificationType { }
public enum EReparseState { }
public enum EReparseStatus { }
public enum ESubmissionType { }
public enum ESubmitted { }
public enum ETgDynafleetImageState { }
public enum ETgInfringePointsAuditInfSourceTable { }
public enum ETgInfringePointsAuditInfType { }
public enum EUnforeseenState { }
public enum EWtdState { }
public enum FlGradingItemCode { }

/// <summary>
/// cm_driver_current_status.tl_status, stored as its Description (the column's enum values).
/// </summary>
public enum ETlStatus
{
    [Description("-1_not_required")] notRequired = -1,
    [Description("1_fl_d_licence")] flDLicence = 1,
    [Description("2_cbc_l_licence")] cbcLLicence = 2,
    [Description("3_not_trained")] notTrained = 3,
    [Description("4_lapsed_licence")] lapsedLicence = 4,
    [Description("5_probationary")] probationary = 5,
    [Description("10_conditional")] conditional = 10,
    [Description("12_conditional_suspended")] conditionalSuspended = 12,
}

/// <summary>
/// cm_driver_current_status.section88, stored as its Description (the column's enum values).
/// </summary>
public enum ESection88
{
    [Description("awaiting_decision")] awaitingDecision,
    [Description("receipt_due")] receiptDue,
    [Description("suspended")] suspended,
    [Description("unsuspended")] unsuspended,
}

/// <summary>
/// er_media.media_type, stored as its Description (the values the table holds).
/// </summary>
public enum EMediaType
{
    [Description("Tacho")] tacho,
    [Description("Harbour CCT")] harbourCct,
    [Description("CCT")] cct,
}
