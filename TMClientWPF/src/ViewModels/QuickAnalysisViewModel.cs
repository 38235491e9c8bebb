/*
 * Holds bindable drive-time and rest figures through CommunityToolkit-generated properties.
 * Setting the fortnight drive time, the required rest or the weekly-rest flag also raises change
 * notices for the display strings and IsSafeToStartWork that depend on them, so bound views
 * refresh those derived values without extra calls.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace TMClientWPF.ViewModels;

public partial class QuickAnalysisViewModel : ObservableObject
{
    [ObservableProperty]
    private DateTime _lastActivityTime;

    [ObservableProperty]
    private TimeSpan _driveAvailableToday;

    [ObservableProperty]
    private TimeSpan _driveAvailableTomorrow;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DriveAvailableFortnightDisplay))]
    private TimeSpan _driveAvailableFortnight;

    [ObservableProperty]
    private bool _driven910HoursThisWeek;

    [ObservableProperty]
    private int _shortDailyRestsThisWeek;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsSafeToStartWork))]
    [NotifyPropertyChangedFor(nameof(RestRemainingRequiredDisplay))]
    private TimeSpan? _restRemainingRequired;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RestRemainingRequiredDisplay))]
    private bool _weeklyRestDue;

    /// <summary>
    /// Zero shows "N/A"; otherwise whole hours plus leftover minutes, so 1 day 2h 5m reads "26h
    /// 5m".
    /// </summary>
    public string DriveAvailableFortnightDisplay => DriveAvailableFortnight != TimeSpan.Zero
        ? $"{(int)DriveAvailableFortnight.TotalHours}h {DriveAvailableFortnight.Minutes}m"
        : "N/A";

    /// <summary>True when no rest of either kind is still required.</summary>
    public bool IsSafeToStartWork => RestRemainingRequired == null;

    /// <summary>
    /// Null shows "N/A"; 11h 30m with WeeklyRestDue false reads "11h 30m daily rest still
    /// required".
    /// </summary>
    public string RestRemainingRequiredDisplay => RestRemainingRequired != null
        ? $"{(int)RestRemainingRequired.Value.TotalHours}h {RestRemainingRequired.Value.Minutes}m {(WeeklyRestDue ? "weekly" : "daily")} rest still required"
        : "N/A";
}
