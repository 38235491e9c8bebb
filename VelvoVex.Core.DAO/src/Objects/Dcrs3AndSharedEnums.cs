/*
 * Declares the enums used by the Dcrs3 code and beside it: policies, triggers, states, and four
 * [Flags] bit sets. Most members carry a Description with snake_case text. Code that reads the
 * attribute therefore gets a different string from ToString() wherever the member name is
 * camelCase; for example, justReparse gives "just_reparse". Enums without a Description yield only
 * their member name as text.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects;

public enum ECleardownType
{
    [System.ComponentModel.Description("full")] full,
    [System.ComponentModel.Description("just_reparse")] justReparse,
}

public enum EDcrsPointsPolicy
{
    [System.ComponentModel.Description("use_tm")] useTm,
    [System.ComponentModel.Description("use_dcrs3")] useDcrs3,
}

/// <summary>
/// Every Description here equals its member name, so the attribute text and ToString() agree for
/// all three members.
/// </summary>
public enum EDcrs3RefNoValidation
{
    [System.ComponentModel.Description("none")] none,
    [System.ComponentModel.Description("numerical_6")] numerical_6,
    [System.ComponentModel.Description("numerical_6_hyphen_6")] numerical_6_hyphen_6,
}

public enum EDcrs3ProcType
{
    [System.ComponentModel.Description("none")] none,
    [System.ComponentModel.Description("simple")] simple,
    [System.ComponentModel.Description("train_intent")] trainIntent,
    [System.ComponentModel.Description("train_schedule")] trainSchedule,
}

/// <summary>
/// Unlike EPeriod there is no day member, so week is 0 here but 1 in EPeriod; a numeric cast
/// between the two shifts each value by one.
/// </summary>
public enum EDcrs3SummaryPeriod
{
    [System.ComponentModel.Description("week")] week,
    [System.ComponentModel.Description("month")] month,
    [System.ComponentModel.Description("year")] year,
}

public enum EDcrs3ActionPolicy
{
    [System.ComponentModel.Description("use_points")] usePoints,
    [System.ComponentModel.Description("use_level")] useLevel,
}

public enum EDcrs3InfringeType
{
    [System.ComponentModel.Description("wtd")] wtd,
    [System.ComponentModel.Description("driver_hours")] driverHours,
    [System.ComponentModel.Description("chart")] chart,
    [System.ComponentModel.Description("manual")] manual,
    [System.ComponentModel.Description("predrive")] predrive,
    [System.ComponentModel.Description("msi")] msi,
}

/// <summary>
/// Bits combine: PointsClearDown | LevelChange is 1 + 4 = 5, and HasFlag(Infringe) on 5 is false
/// because bit 1 is clear.
/// </summary>
[Flags]
public enum EFlags: uint
{
    None = 0,
    PointsClearDown = 1 << 0,
    Infringe = 1 << 1,
    LevelChange = 1 << 2,
}

public enum ELevelChange
{
    [System.ComponentModel.Description("up")] up,
    [System.ComponentModel.Description("down")] down,
}

/// <summary>
/// Descriptions and values match ECleanPolicy member for member (0 clean_when_no_points, 1
/// clean_when_some_points), so the two enums convert by number or by text.
/// </summary>
public enum EDcrs3CleanPointsPolicy
{
    [System.ComponentModel.Description("clean_when_no_points")] cleanWhenNoPoints,
    [System.ComponentModel.Description("clean_when_some_points")] cleanWhenSomePoints,
}

/// <summary>
/// These four descriptions reappear as the first four members of ELevelDownTrigger at the same
/// values 0 to 3, so those members convert between the two enums by number or by text.
/// </summary>
public enum EDcrs3CleanTimePolicy
{
    [System.ComponentModel.Description("clean_months")] cleanMonths,
    [System.ComponentModel.Description("clean_weeks")] cleanWeeks,
    [System.ComponentModel.Description("clean_days")] cleanDays,
    [System.ComponentModel.Description("clean_days_any")] cleanDaysAny,
}

public enum EDcrs3CalendarMonthsCleanDrivingPolicy
{
    [System.ComponentModel.Description("allow")] allow,
    [System.ComponentModel.Description("dissable")] dissable,
}

/// <summary>
/// The three reject_*_employment members mirror the names in EEmploymentPeriod but not its numbers:
/// rejectBeforeEmployment is 3 here, while before_employment is 1 there.
/// </summary>
public enum EDcrs3LedgerEditSuccess
{
    [System.ComponentModel.Description("pending")] pending,
    [System.ComponentModel.Description("complete")] complete,
    [System.ComponentModel.Description("reject_member_already_on_level")] rejectMemberAlreadyOnLevel,
    [System.ComponentModel.Description("reject_before_employment")] rejectBeforeEmployment,
    [System.ComponentModel.Description("reject_between_employment")] rejectBetweenEmployment,
    [System.ComponentModel.Description("reject_after_employment")] rejectAfterEmployment,
    [System.ComponentModel.Description("reject_miss")] rejectMiss,
    [System.ComponentModel.Description("reject_duplicate")] rejectDuplicate,
}

public enum EDcrs3CleardownStartLevelPolicy
{
    [System.ComponentModel.Description("use_start_level")] useStartLevel,
    [System.ComponentModel.Description("use_lowest_level")] useLowestLevel,
    [System.ComponentModel.Description("use_dcrs2_level_on_date")] useDcrs2LevelOnDate,
    [System.ComponentModel.Description("use_dcrs2_level_on_prev_date")] useDcrs2LevelOnPrevDate,
}

/// <summary>
/// completeProc (4) and userEdit (5) have no counterpart in EDcrs3CleanTimePolicy, so casting
/// either into that enum by number gives an unnamed value.
/// </summary>
public enum ELevelDownTrigger
{
    [System.ComponentModel.Description("clean_months")] cleanMonths,
    [System.ComponentModel.Description("clean_weeks")] cleanWeeks,
    [System.ComponentModel.Description("clean_days")] cleanDays,
    [System.ComponentModel.Description("clean_days_any")] cleanDaysAny,
    [System.ComponentModel.Description("complete_proc")] completeProc,
    [System.ComponentModel.Description("user_edit")] userEdit,
}

public enum EDcrs3ProcedureAllocationPolicy
{
    [System.ComponentModel.Description("where_level_change")] whereLevelChange,
    [System.ComponentModel.Description("always")] always,
    [System.ComponentModel.Description("always_with_template")] alwaysWithTemplate,
}

public enum EDcrs3PointsToNextPolicy
{
    [System.ComponentModel.Description("equal_greater_points")] equalGreaterPoints,
    [System.ComponentModel.Description("any_infringement")] anyInfringement,
}

/// <summary>
/// unknown is 9, not 0, so default(EDcrs3ReparseTrigger) is infringement; levelEdit follows unknown
/// at 10.
/// </summary>
public enum EDcrs3ReparseTrigger
{
    [System.ComponentModel.Description("infringement")] infringement,
    [System.ComponentModel.Description("employ_map")] employMap,
    [System.ComponentModel.Description("procedure_complete")] procedureComplete,
    [System.ComponentModel.Description("training_complete")] trainingComplete,
    [System.ComponentModel.Description("manual_call")] manualCall,
    [System.ComponentModel.Description("ledger_edit")] ledgerEdit,
    [System.ComponentModel.Description("employment")] employment,
    [System.ComponentModel.Description("testing")] testing,
    [System.ComponentModel.Description("profile_cleardown")] profileCleardown,
    [System.ComponentModel.Description("unknown")] unknown,
    [System.ComponentModel.Description("level_edit")] levelEdit,
}

public enum EDcrs3LevelLockPolicy
{
    [System.ComponentModel.Description("not")] not,
    [System.ComponentModel.Description("until_allocated")] untilAllocated,
    [System.ComponentModel.Description("until_complete")] untilComplete,
}

public enum EDcrs3LevelLockTrigger
{
    [System.ComponentModel.Description("level_up")] levelUp,
    [System.ComponentModel.Description("level_down")] levelDown,
}

public enum EDcrs3OpenState
{
    [System.ComponentModel.Description("open")] open,
    [System.ComponentModel.Description("allocated")] allocated,
    [System.ComponentModel.Description("complete")] complete,
    [System.ComponentModel.Description("cancelled")] cancelled,
}

public enum EAction
{
    [System.ComponentModel.Description("null_inf")] nullInf,
    [System.ComponentModel.Description("set_points")] setPoints,
    [System.ComponentModel.Description("add_points")] addPoints,
    [System.ComponentModel.Description("change_level")] changeLevel,
}

/// <summary>
/// Uses the short [Description] form through the using directive; it is the same
/// System.ComponentModel attribute that the other enums name in full.
/// </summary>
public enum EAuthorised
{
    [Description("na")] na,
    [Description("waiting")] waiting,
    [Description("confirmed")] confirmed,
    [Description("rejected")] rejected,
}

/// <summary>
/// Used is the empty set, so a value counts as used only when no reason bit is set. Reasons
/// combine; for example, NoEmploy | InfDeleted = 3. The highest bit, ConfigError, is 1 &lt;&lt; 18
/// = 262144.
/// </summary>
[Flags]
public enum EFlagsNotUsed : uint
{
    Used = 0,
    NoEmploy = 1 << 0,
    InfDeleted = 1 << 1,
    InfNotOnProfile = 1 << 2,
    InfAdditionLate = 1 << 3,
    InfUnforeseen = 1 << 4,
    EmployMapInsertLate = 1 << 5,
    MemberOnProbation = 1 << 6,
    BetweenEmployment = 1 << 7,
    LevelLocked = 1 << 8,
    RemovedByLedgerEdit = 1 << 9,
    LevelEditTargetNotHigher = 1 << 10,
    InfLevelTargetNotHigher = 1 << 11,
    SiteExcludedFromProfile = 1 << 12,
    InfNotOnDcrs3Profile = 1 << 13,
    InfZeroPoints = 1 << 14,
    InfRelaxedReg = 1 << 15,
    ForcedMI = 1 << 16,
    MemberStuckOnHighestLevel = 1 << 17,
    ConfigError = 1 << 18,
}

/// <summary>
/// ForcedMI and ConfigError share names with EFlagsNotUsed but sit at bits 0 and 1 rather than 16
/// and 18, so a numeric cast between the two enums does not carry them across.
/// </summary>
[Flags]
public enum EFlagsInfo : uint
{
    None = 0,
    ForcedMI = 1 << 0,
    ConfigError = 1 << 1,
}

/// <summary>
/// NotUsed (0) has no bit set; ForceMI is spelt differently from ForcedMI in the enums above and is
/// bit 3, value 8.
/// </summary>
[Flags]
public enum EFlagsIsUsed : uint
{
    NotUsed = 0,
    NormalInf = 1 << 0,
    InfDeleteLate = 1 << 1,
    EmployMapDeleteLate = 1 << 2,
    ForceMI = 1 << 3,
}

public enum EDml
{
    [Description("insert")] insert,
    [Description("update")] update,
    [Description("delete")] delete,
}

/// <summary>
/// unknown is 0, so an unset EInfringeSource reads as unknown. With no Description, each member's
/// text is its own name, such as driver_hours.
/// </summary>
public enum EInfringeSource
{
    unknown,
    wtd,
    driver_hours,
    chart,
    manual,
}

public enum EDhMetricsFrom
{
    card,
    tml,
    dds,
}

/// <summary>
/// Bits combine; for example, FinishBeforeStart | FinishIgnored = 1 + 4 = 5, while None (0) has no
/// bit set.
/// </summary>
[Flags]
public enum EEmploymentParsedFlags : uint
{
    None = 0,
    FinishBeforeStart = 1 << 0,
    FinishSetToDateOfEntry = 1 << 1,
    FinishIgnored = 1 << 2,
    FinishSetToStartDate = 1 << 3,
}

/// <summary>
/// Values start at 1, so default(EFlStreamDevice) is 0, names no member, and Enum.IsDefined returns
/// false for it.
/// </summary>
public enum EFlStreamDevice
{
    falson_raw = 1,
    falcon_squ = 2,
    falcon_can = 3,
    vt = 4,
    tm_app = 5,
    dot = 6,
    rr_drv = 7,
    rtws = 8,
    digidl = 9,
    digidlex = 10,
    digipost = 11,
}

public enum EFlStreamType
{
    [Description("s_gps")] sGps,
    [Description("s_can")] sCan,
    [Description("s_trips")] sTrips,
    [Description("s_tacho_drivers")] sTachoDrivers,
    [Description("s_tacho_modes")] sTachoModes,
    [Description("s_tacho_dds")] sTachoDds,
    [Description("s_tacho_rd")] sTachoRd,
    [Description("s_wtd")] sWtd,
}

/// <summary>
/// act_work is 0 and so the default, while unknown sits last at 11; an unset value therefore reads
/// as act_work, not unknown.
/// </summary>
public enum EChartActivity
{
    act_work,
    act_rest,
    act_drive,
    act_poa,
    duty_start,
    duty_end,
    oos_start,
    oos_end,
    oos_train_ferry,
    veh_end,
    veh_start,
    unknown,
}

public enum EGroupStage
{
    [Description("unpopulated")] unpopulated,
    [Description("populated")] populated,
    [Description("in_progress")] inProgress,
    [Description("complete")] complete
}
