namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// The per-driver switches the WTD engine needs.
/// </summary>
public sealed record WtdWorkerProfile(
    bool IsMobileWorker,
    int? NightHoursLimit,
    bool MaximumWeeklyOptOut = false,
    bool AnyLeaveDayCompany = false,
    WtdReferencePeriod? ReferencePeriod = null);
