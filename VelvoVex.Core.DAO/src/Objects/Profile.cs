/*
 * Declares enums for profile settings, each member carrying a Description with its text form; the
 * four band trigger enums repeat a single member list.
 */
namespace VelvoVex.Core.DAO.Objects;

public enum EClockState
{
    /// <summary>
    /// nameof makes each Description equal its member name, so renaming a member also changes its
    /// text (Off, Out, In).
    /// </summary>
    [System.ComponentModel.Description(nameof(Off))] Off = 0,
    [System.ComponentModel.Description(nameof(Out))] Out = 1,
    [System.ComponentModel.Description(nameof(In))] In = 2,
}

public enum EClockingCard
{
    [System.ComponentModel.Description("true")] @true = 0,
    [System.ComponentModel.Description("false")] @false = 1,
    [System.ComponentModel.Description("comp_default")] compDefault = 2,
}

public enum ECleanPolicy
{
    /// <summary>
    /// Same descriptions and values as EDcrs3CleanPointsPolicy; here the member names are already
    /// snake_case, so ToString() and Description agree.
    /// </summary>
    [System.ComponentModel.Description("clean_when_no_points")] clean_when_no_points,
    [System.ComponentModel.Description("clean_when_some_points")] clean_when_some_points,
}


/// <summary>
/// EBand1Trigger to EBand4Trigger each repeat ETriggerLevel's members, values 0 to 3 and
/// descriptions, so any one converts to another by number or by text.
/// </summary>
public enum EBand1Trigger
{
    [System.ComponentModel.Description("none")] none,
    [System.ComponentModel.Description("to_operator_low")] toOperatorLow,
    [System.ComponentModel.Description("to_operator_high")] toOperatorHigh,
    [System.ComponentModel.Description("to_scheme_manager")] toSchemeManager,
}

public enum EBand2Trigger
{
    [System.ComponentModel.Description("none")] none,
    [System.ComponentModel.Description("to_operator_low")] toOperatorLow,
    [System.ComponentModel.Description("to_operator_high")] toOperatorHigh,
    [System.ComponentModel.Description("to_scheme_manager")] toSchemeManager,
}

public enum EBand3Trigger
{
    [System.ComponentModel.Description("none")] none,
    [System.ComponentModel.Description("to_operator_low")] toOperatorLow,
    [System.ComponentModel.Description("to_operator_high")] toOperatorHigh,
    [System.ComponentModel.Description("to_scheme_manager")] toSchemeManager,
}

public enum EBand4Trigger
{
    [System.ComponentModel.Description("none")] none,
    [System.ComponentModel.Description("to_operator_low")] toOperatorLow,
    [System.ComponentModel.Description("to_operator_high")] toOperatorHigh,
    [System.ComponentModel.Description("to_scheme_manager")] toSchemeManager,
}

public enum ECodePrefix
{
    [System.ComponentModel.Description("MW")] MW,
    [System.ComponentModel.Description("MI")] MI,
    [System.ComponentModel.Description("MN")] MN,
    [System.ComponentModel.Description("MP")] MP,
    [System.ComponentModel.Description("MG")] MG,
    [System.ComponentModel.Description("MC")] MC,
}
