/*
 * Gathers the overview data of one vehicle unit download into a single record that compares by
 * value.
 */
namespace TachoFile.Model.Vu;

/// <summary>
/// Vin, DownloadActivity and both lists are declared non-nullable, unlike the other members.
/// </summary>
public sealed record VuOverview(
    string Vin,
    VehicleRegistration? Registration,
    DateTime? CurrentDateTime,
    DateTime? DownloadablePeriodMin,
    DateTime? DownloadablePeriodMax,
    CardSlotsStatus? CardSlots,
    VuDownloadActivityData DownloadActivity,
    IReadOnlyList<VuCompanyLockRecord> CompanyLocks,
    IReadOnlyList<VuControlActivityRecord> ControlActivities,
    ushort? DownloadInterfaceVersion);
