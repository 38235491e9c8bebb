using VelvoVex.Tachomaster.WTD;

namespace TMClientWPF.Helpers.Wtd;

/// <summary>
/// An activity timeline together with the duty periods derived from it.
/// </summary>
public sealed record DerivedDuty(
    IReadOnlyList<WtdActivity> Activities,
    IReadOnlyList<WtdDutyPeriod> Shifts);
