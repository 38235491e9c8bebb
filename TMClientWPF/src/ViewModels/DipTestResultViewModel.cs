using System;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using TMClientWPF.Helpers;

namespace TMClientWPF.ViewModels;

/// <summary>
/// One per-ruleset result of the Dip Test: a driver readout (tiles, a stacked day-bars chart
/// and a detail strip) followed by the infringement list for the same ruleset.
/// </summary>
public partial class DipTestResultViewModel : ObservableObject, System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// EC daily and fortnightly driving limits. They are used only in the "of …" captions, and only
    /// when IsEcRuleset; they never change the remaining values shown.
    /// </summary>
    private const int EcDailyDriveHours = 9;
    private const int EcFortnightDriveHours = 90;

    [ObservableProperty]
    private bool _isSelected;

    // --- Detail strip ---
    [ObservableProperty]
    private string _dateOfBirth;

    [ObservableProperty]
    private string _language;

    [ObservableProperty]
    private string _lastActivity;

    [ObservableProperty]
    private string _daysOnCard;

    [ObservableProperty]
    private string _shortDailyRests;

    // --- Driver readout (analysis panel) ---
    public DeviceTileViewModel DriveTodayTile { get; } =
        new("DRIVE LEFT TODAY");
    public DeviceTileViewModel DriveTomorrowTile { get; } =
        new("DRIVE TOMORROW");
    public DeviceTileViewModel FortnightTile { get; } =
        new("FORTNIGHT LEFT");
    public DeviceTileViewModel RestTile { get; } =
        new("REST STATUS");
    public DeviceTileViewModel AssessmentTile { get; } =
        new("ASSESSMENT");
    public DeviceTileViewModel CpcTile { get; } = new("CPC");
    [ObservableProperty]
    private System.Collections.Generic.List<DayActivityBarViewModel> _dayBars = new();

    /// <summary>
    /// Every property the Build methods read is assigned before they run. AnalysisRuleset must be
    /// set before BuildAnalysisTiles, because IsEcRuleset reads it to choose the tile captions.
    /// </summary>
    public DipTestResultViewModel(string ruleset,
        QuickAnalysisViewModel? quickAnalysis,
        DriverDetailsViewModel driverDetails,
        System.Collections.Generic.List<InfringementViewModel>? infringements,
        System.Collections.Generic.List<TmActivityChartItemViewModel>? chartDays,
        DriverAssessmentViewModel? assessment,
        System.DateTime? cpcExpiry = null,
        string? analysisRuleset = null,
        string? workingTimeNotice = null)
    {
        Ruleset = ruleset;
        // Falls back to the result's own rule set when no separate analysis rule set is given.
        AnalysisRuleset = analysisRuleset ?? ruleset;
        WorkingTimeNotice = workingTimeNotice;
        QuickAnalysis  = quickAnalysis;
        DriverDetails  = driverDetails;
        // Null lists become empty, so counts, labels and ShowChart need no null checks.
        Infringements  = infringements ?? new();
        Assessment     = assessment;
        CpcExpiry      = cpcExpiry;
        ChartDays      = chartDays ?? new();
        BuildAnalysisTiles();
        BuildAssessmentTile();
        BuildCpcTile();
        BuildDayBars();
        BuildDetailStrip();
    }

    /// <summary>
    /// Rule set this result was produced for.
    /// </summary>
    public string Ruleset { get; }

    /// <summary>
    /// Rule set the quick analysis readout / chart was computed for.
    /// </summary>
    public string AnalysisRuleset { get; }

    /// <summary>
    /// Optional working-time message for this result; null when there is none.
    /// </summary>
    public string? WorkingTimeNotice { get; }

    /// <summary>
    /// True when <see cref="WorkingTimeNotice"/> has a message to display.
    /// </summary>
    public bool HasWorkingTimeNotice => !string.IsNullOrEmpty(WorkingTimeNotice);

    public QuickAnalysisViewModel? QuickAnalysis { get; }

    public DriverDetailsViewModel DriverDetails { get; }

    public DriverAssessmentViewModel? Assessment { get; }

    public System.DateTime? CpcExpiry { get; }

    public System.Collections.Generic.List<InfringementViewModel> Infringements { get; }

    public System.Collections.Generic.List<TmActivityChartItemViewModel> ChartDays { get; }

    // --- Header identity ---------------------------------------------------------

    /// <summary>Tab header, e.g. "EC".</summary>
    public string Title => Ruleset;

    /// <summary>Header label, e.g. "EC [2]".</summary>
    public string DisplayName => $"{Ruleset} [{Infringements.Count}]";

    /// <summary>Bold heading of the infringements list, e.g. "Infringements (EC)".</summary>
    public string InfringementsTitle => $"Infringements ({Title})";

    /// <summary>Bold heading of the quick-analysis block, e.g. "Quick Analysis (EC)".</summary>
    public string QuickAnalysisTitle => $"Quick Analysis ({Title})";

    /// <summary>True when there are chart days to show.</summary>
    public bool ShowChart => ChartDays.Count > 0;

    // --- Assessment ---------------------------------------------------------------

    public AssessmentStatus AssessmentStatus => DetermineAssessmentStatus(Assessment);

    public string AssessmentLevel => Blank(Assessment?.Category);

    public string AssessmentGrade => Blank(Assessment?.Grade);

    public string AssessmentDataSource => Blank(Assessment?.DataSource);

    public string AssessmentName => Blank(Assessment?.Name);

    public string AssessmentDateText => FormatDate(Assessment?.Date);

    public string AssessmentExpiryText => FormatDate(Assessment?.Expiry);

    // --- Infringements --------------------------------------------------------------

    public string InfringementCountLabel => ComposeInfringementCount(Infringements.Count);

    public bool HasInfringements => Infringements.Count > 0;

    /// <summary>True when the analysis rule set is EC/EU.</summary>
    internal bool IsEcRuleset =>
        (AnalysisRuleset?.StartsWith("EC", StringComparison.OrdinalIgnoreCase) ?? false)
        || (AnalysisRuleset?.StartsWith("EU", StringComparison.OrdinalIgnoreCase) ?? false);

    private void BuildAnalysisTiles()
    {
        // With no analysis, the four drive and rest tiles all show "NO DATA". The assessment and
        // CPC tiles are still built from their own data.
        if (QuickAnalysis == null)
        {
            DriveTodayTile.Set(DeviceTileStatus.Absent, "NO DATA", "—", "No analysis for this rule set");
            DriveTomorrowTile.Set(DeviceTileStatus.Absent, "NO DATA", "—", string.Empty);
            FortnightTile.Set(DeviceTileStatus.Absent, "NO DATA", "—", string.Empty);
            RestTile.Set(DeviceTileStatus.Absent, "NO DATA", "—", string.Empty);
            return;
        }

        DriveTodayTile.Set(
            StatusForRemaining(QuickAnalysis.DriveAvailableToday),
            string.Empty,
            TachographUtilities.FormatDuration(QuickAnalysis.DriveAvailableToday),
            IsEcRuleset ? $"of {EcDailyDriveHours}h 00m" : string.Empty);
        // Always Ok: unlike today and the fortnight, tomorrow's allowance is not graded by
        // StatusForRemaining.
        DriveTomorrowTile.Set(
            DeviceTileStatus.Ok,
            string.Empty,
            TachographUtilities.FormatDuration(QuickAnalysis.DriveAvailableTomorrow),
            QuickAnalysis.Driven910HoursThisWeek ? "Extended days already used this week" : "No extended days used this week");
        FortnightTile.Set(
            StatusForRemaining(QuickAnalysis.DriveAvailableFortnight),
            string.Empty,
            QuickAnalysis.DriveAvailableFortnight == TimeSpan.Zero ? "—" : TachographUtilities.FormatDuration(QuickAnalysis.DriveAvailableFortnight),
            IsEcRuleset ? $"of {EcFortnightDriveHours}h 00m" : string.Empty);

        // Null means no rest is owed. Any value, zero included, marks the tile DUE.
        if (QuickAnalysis.RestRemainingRequired.HasValue)
        {
            var kind = QuickAnalysis.WeeklyRestDue ? "weekly" : "daily";
            RestTile.Set(
                DeviceTileStatus.Warn,
                "DUE",
                TachographUtilities.FormatDuration(QuickAnalysis.RestRemainingRequired.Value),
                $"{kind} rest still required");
        }
        else
        {
            RestTile.Set(DeviceTileStatus.Ok, "OK", "None due", "Safe to start work now");
        }
    }

    private void BuildAssessmentTile()
    {
        switch (AssessmentStatus)
        {
            case AssessmentStatus.Pass:
                AssessmentTile.Set(
                    DeviceTileStatus.Ok,
                    Assessment?.Date is { } passDate ? $"Passed {passDate:dd MMM yyyy}" : "Passed",
                    string.Empty, string.Empty);
                break;
            case AssessmentStatus.Failed:
                AssessmentTile.Set(DeviceTileStatus.Error, "Failed", string.Empty, string.Empty);
                break;
            case AssessmentStatus.Expired:
                AssessmentTile.Set(
                    DeviceTileStatus.Warn,
                    Assessment?.Expiry is { } expiry ? $"Expired {expiry:dd MMM yyyy}" : "Expired",
                    string.Empty, string.Empty);
                break;
            default:
                AssessmentTile.Set(DeviceTileStatus.Warn, "No record", string.Empty, string.Empty);
                break;
        }
    }

    private void BuildCpcTile()
    {
        if (CpcExpiry is not { } expiry)
        {
            CpcTile.Set(DeviceTileStatus.Warn, "No CPC record", string.Empty, string.Empty);
            return;
        }

        CpcTile.Set(
            expiry.Date < DateTime.Now.Date ? DeviceTileStatus.Error : DeviceTileStatus.Ok,
            expiry.Date < DateTime.Now.Date ? $"Expired {expiry:dd MMM yyyy}" : $"Expires {expiry:dd MMM yyyy}",
            string.Empty, string.Empty);
    }

    /// <summary>
    /// Zero or less is Error, up to and including one hour is Warn, more is Ok. For example, 0:45
    /// and 1:00 give Warn, and 1:01 gives Ok.
    /// </summary>
    private static DeviceTileStatus StatusForRemaining(TimeSpan remaining) => remaining <= TimeSpan.Zero
        ? DeviceTileStatus.Error
        : remaining <= TimeSpan.FromHours(1)
            ? DeviceTileStatus.Warn
            : DeviceTileStatus.Ok;

    // --- Chart + detail ----------------------------------------------------------

    private void BuildDayBars()
    {
        DayBars = ChartDays.Select(BuildDayBar).ToList();
    }

    /// <summary>
    /// Builds one chart row's display view-model.
    /// </summary>
    internal static DayActivityBarViewModel BuildDayBar(TmActivityChartItemViewModel day) =>
        new(FormatDayLabel(day.DayLabelText),
            BuildSegments(day.Data, day.DayMinutes, day.ClockAt));

    /// <summary>
    /// Turns the day's decoded activity records into ordered stack segments:
    /// <see cref="TmActivityChartItemViewModel.Data"/> is back-to-back from midnight
    /// with each record's length as a percentage of the day, and any remainder to the
    /// end of the day is added as rest.
    /// </summary>
    internal static System.Collections.Generic.List<ActivitySegmentViewModel> BuildSegments(
        System.Collections.Generic.List<ActivityViewModel>? records,
        double dayMinutes = 1440,
        System.Func<double, string>? clockAt = null)
    {
        var segments = new System.Collections.Generic.List<ActivitySegmentViewModel>();
        if (records == null || records.Count == 0)
            return segments;

        double start = 0;
        foreach (var record in records)
        {
            // Length is a percentage of the day, so 25 on a 1440-minute day gives 360 minutes.
            // Records are laid end to end, so each start is the sum of the lengths before it.
            double minutes = record.Length / 100d * dayMinutes;
            segments.Add(new ActivitySegmentViewModel(record.Activity, start, minutes, clockAt));
            start += minutes;
        }

        double remainder = dayMinutes - start;
        // A gap of half a minute or less is dropped as rounding; a larger gap to the end of the
        // day is filled as rest. If the lengths add up past 100, the remainder is negative and
        // nothing is added.
        if (remainder > 0.5)
            segments.Add(new ActivitySegmentViewModel(ActivityType.Rest, start, remainder, clockAt));

        return segments;
    }

    /// <summary>
    /// The timeline row label: a dd-MM-yyyy key is reflowed to e.g. "Sun 18 Jun".
    /// Unparseable keys show unchanged.
    /// </summary>
    internal static string FormatDayLabel(string? rawLabel)
    {
        if (string.IsNullOrWhiteSpace(rawLabel))
            return string.Empty;

        // Only the exact dd-MM-yyyy form parses; anything else is shown as given.
        if (!DateTime.TryParseExact(rawLabel, "dd-MM-yyyy", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var date))
            return rawLabel;

        // No culture is passed, so day and month names follow the current culture.
        return date.ToString("ddd dd MMM"); // "Sun 18 Jun"
    }

    private void BuildDetailStrip()
    {
        DateOfBirth = Blank(TachographUtilities.FormatCardDate(DriverDetails?.DriverDoB));
        Language = Blank(DriverDetails?.PreferredLanguage);

        // A default LastActivityTime is treated as no activity and shown as "—".
        LastActivity = QuickAnalysis is { LastActivityTime: var last } && last != default
            ? last.ToString("dd MMM yyyy HH:mm")
            : "—";

        // Days with null or empty Data count toward the total but not toward "with activity".
        int daysWithActivity = ChartDays.Count(d => (d.Data?.Count ?? 0) > 0);
        DaysOnCard = ChartDays.Count == 0
            ? "—"
            : $"{ChartDays.Count} · {daysWithActivity} with activity";
        ShortDailyRests = QuickAnalysis == null
            ? "—"
            : $"{QuickAnalysis.ShortDailyRestsThisWeek} this week";
    }

    // --- Pure helpers ------------------------------------------------------------

    /// <summary>
    /// Label for the infringement list header, e.g. "N IN 28 DAYS".
    /// </summary>
    internal static string ComposeInfringementCount(int count) => $"{count} IN 28 DAYS";

    /// <summary>
    /// Classifies an assessment the way the reader does: no record when nothing is
    /// dated, failed when the pass result is zero or missing, expired once the expiry
    /// date has passed, otherwise a pass.
    /// </summary>
    internal static AssessmentStatus DetermineAssessmentStatus(DriverAssessmentViewModel? assessment)
    {
        // Order matters: a missing date wins over everything, and a failed pass wins over expiry,
        // so an expired record whose Pass is zero or null shows Failed, not Expired.
        if (assessment?.Date is null) return AssessmentStatus.NoRecord;
        if (assessment.Pass.GetValueOrDefault() == 0) return AssessmentStatus.Failed;
        // Compared by calendar date, so an assessment expiring today still passes. A null expiry
        // never expires.
        if (assessment.Expiry is { } expiry && expiry.Date < DateTime.Now.Date) return AssessmentStatus.Expired;
        return AssessmentStatus.Pass;
    }

    /// <summary>
    /// Null, empty or whitespace-only text shows as "—".
    /// </summary>
    private static string Blank(string? value) => string.IsNullOrWhiteSpace(value) ? "—" : value!;

    private static string FormatDate(DateTime? value) => value?.ToString("dd MMM yyyy") ?? "—";

    public override string ToString() => Title;
}

/// <summary>Design-time stand-in for the designer.</summary>
internal class DipTestResultViewModelDT : DipTestResultViewModel
{
    /// <summary>
    /// EU rule set, empty infringement and chart lists, and no assessment or CPC date, so the
    /// assessment and CPC tiles show their no-record states.
    /// </summary>
    public DipTestResultViewModelDT() : base("EU",
        new QuickAnalysisViewModelDT(),
        new DriverDetailsViewModel(),
        new(),
        new(),
        null)
    { }
}
