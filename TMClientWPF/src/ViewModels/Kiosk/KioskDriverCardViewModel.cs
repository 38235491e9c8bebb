/*
 * Reads a driver card at a kiosk and shows the driver's hours analysis for a chosen ruleset. The
 * constructor initialises the reader service, starts a loop that polls the reader once a second,
 * and subscribes to messenger messages. A card insert resets the screen and starts a read. Reader
 * status messages report progress, and a finished full read starts the DIP test. The DIP result is
 * stored in `_dipTestResult`, which feeds the chart and the ruleset list, and `ApplyRuleset` fills
 * in the drive times and infringements. Removing the card or going home calls `Reset`, and a
 * time-zone change re-derives the display from the stored result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.DipTest;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

public partial class KioskDriverCardViewModel : ObservableObject
{
    private readonly IDriverCardReaderService _driverCardReaderService;
    private readonly IDisplayTimeService _displayTime;
    /// <summary>
    /// Column width passed to `ActivityChartDays.Present` each time the chart is rebuilt.
    /// </summary>
    private const double _dateWidth = 80;
    /// <summary>
    /// Set by `ProcessResult` and cleared by `Reset`. `ApplyRuleset` and `OnDisplayTimeZoneChanged`
    /// read it, so a ruleset can be re-applied without reading the card again.
    /// </summary>
    private DipTestResult? _dipTestResult;
    private RulesetView? _selectedRuleset;

    /// <summary>
    /// Maps each key found in a raw infringement description to a display label. The flag says
    /// whether the value is a minute count to format as hours and minutes (true) or a plain number
    /// (false). The keys `length` and `work` share the same label.
    /// </summary>
    private static readonly Dictionary<string, (string Label, bool Time)> _infringementDescriptionMap = new()
    {
        ["too_many_short_rest"] = ("Too Many Short Rests: ", false),
        ["taken_too_late"] = ("Late By: ", true),
        ["cont_drive"] = ("Continuous Drive Time: ", true),
        ["max_drive"] = ("Max drive: ", true),
        ["time_over"] = ("Over Limit By: ", true),
        ["r_short"] = ("Rest Short By: ", true),
        ["length"] = ("Total work time: ", true),
        ["drive"] = ("Drive time: ", true),
        ["over"] = ("Over by: ", true),
        ["rest"] = ("Rest time: ", true),
        ["work"] = ("Total work time: ", true),
        ["duty"] = ("Duty time: ", true),
        ["req"] = ("Break required: ", true),
        ["max"] = ("Max work allowed: ", true),
    };

    [ObservableProperty]
    private bool _isReading = false;

    [ObservableProperty]
    private bool _showResult = false;

    [ObservableProperty]
    [NotNull]
    private string? _driverName = string.Empty;

    [ObservableProperty]
    [NotNull]
    private string? _cardNumber = string.Empty;

    [ObservableProperty]
    private double _readProgress = 0;

    [ObservableProperty]
    [NotNull]
    private string? _statusMessage = "Insert driver card to begin";

    [ObservableProperty]
    [NotNull]
    private List<TmActivityChartItemViewModel>? _chartDays = new();

    [ObservableProperty]
    [NotNull]
    private string? _driveAvailableToday = string.Empty;

    [ObservableProperty]
    [NotNull]
    private string? _driveAvailableTomorrow = string.Empty;

    [ObservableProperty]
    private bool _drivenNineToTenHoursThisWeek = false;

    [ObservableProperty]
    private int _shortDailyRestsThisWeek = 0;

    [ObservableProperty]
    private int _infringementCount = 0;

    [ObservableProperty]
    private bool _hasInfringements = false;

    [ObservableProperty]
    [NotNull]
    private List<InfringementViewModel>? _infringements = new();

    /// <summary>
    /// Set by `ApplyRuleset` when drive time available today is under four hours.
    /// </summary>
    [ObservableProperty]
    private bool _lowDriveTime = false;

    [ObservableProperty]
    [NotNull]
    private string? _rulesetName = string.Empty;

    [ObservableProperty]
    private bool _showRulesetPicker = false;

    [ObservableProperty]
    [NotNull]
    private List<RulesetView>? _availableRulesets = new();

    /// <summary>
    /// Working-time notice for the selected ruleset. Null when there is nothing to show.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private string? _workingTimeNotice;

    public KioskDriverCardViewModel(IDriverCardReaderService driverCardReaderService, IDisplayTimeService displayTime)
    {
        _driverCardReaderService = driverCardReaderService;
        _displayTime = displayTime;
        // Initialised before the polling loop below starts calling `PollCardReader`.
        driverCardReaderService.Initialise();

        // Poll card reader continuously
        _ = Task.Run(async () =>
        {
            // Runs for as long as the process does, on a thread-pool thread. Reader events come
            // back through the messenger rather than from this loop.
            while (true)
            {
                _driverCardReaderService.PollCardReader();
                await Task.Delay(1000);
            }
        });

        // Register for messages
        WeakReferenceMessenger.Default.Register<CardInsertedMessage>(this, OnCardInserted);
        WeakReferenceMessenger.Default.Register<CardRemovedMessage>(this, OnCardRemoved);
        WeakReferenceMessenger.Default.Register<CardReaderStatusMessage>(this, OnReaderStatusChanged);
        WeakReferenceMessenger.Default.Register<DipTestCompleteMessage>(this, OnDipTestCompleted);
        // Only the time-zone handler is posted to the UI thread; the other handlers run on
        // whichever thread sends their message.
        WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(this, (_, _) => UiThread.Post(OnDisplayTimeZoneChanged));
    }

    /// <summary>
    /// Re-derives the displayed result (times, chart, infringements) for the new zone from the
    /// held DIP result, without re-reading the card. No-op when no result is displayed yet.
    /// </summary>
    internal void OnDisplayTimeZoneChanged()
    {
        // Without a held result there is nothing to re-derive.
        if (_dipTestResult is null) return;
        ChartDays = ActivityChartDays.Present(_dipTestResult.Days, _displayTime, _dateWidth);
        // Re-applying the ruleset converts the infringement times into the new zone.
        if (_selectedRuleset is not null) ApplyRuleset(_selectedRuleset);
    }

    [RelayCommand]
    private void GoHome()
    {
        // Reset runs before navigating, so the next visit to this screen starts blank.
        Reset();
        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskDriverCardViewModel)));
    }

    [RelayCommand]
    private void ToggleRulesetPicker() => ShowRulesetPicker = !ShowRulesetPicker;

    [RelayCommand]
    private void SelectRuleset(RulesetView view)
    {
        // Remembered so that a later time-zone change re-applies the same ruleset.
        _selectedRuleset = view;
        ApplyRuleset(view);
        ShowRulesetPicker = false;
    }

    private void OnCardInserted(object recipient, CardInsertedMessage message)
    {
        // Clears any previous driver's result before the new read begins.
        Reset();
        IsReading = true;
        StatusMessage = "Reading card...";
        _driverCardReaderService.ReadCard();
        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.DriverCard, nameof(KioskDriverCardViewModel)));
    }

    private void OnCardRemoved(object recipient, CardRemovedMessage message)
    {
        // Removing a card while the screen is idle does nothing, so no navigation is sent from
        // other screens.
        if (IsReading || ShowResult)
        {
            Reset();
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskDriverCardViewModel)));
        }
    }

    private void OnReaderStatusChanged(object recipient, CardReaderStatusMessage message)
    {
        ReadProgress = message.ReadProgress;
        // A non-blank message text overrides the status, but the cases below can replace it again.
        if (!string.IsNullOrWhiteSpace(message.Message))
            StatusMessage = message.Message;

        switch (message.Status)
        {
            // The DIP test's result arrives later as a `DipTestCompleteMessage`, handled by
            // `OnDipTestCompleted`.
            case CardReaderStatus.FinishFullRead:
                StatusMessage = "Analysing...";
                _driverCardReaderService.DoDIPTest();
                break;

            // `ShowResult` is left as it is; the user is told to re-insert the card, which
            // triggers a fresh reset.
            case CardReaderStatus.Failed:
                IsReading = false;
                StatusMessage = "Read failed. Please remove and re-insert the card.";
                break;

            case CardReaderStatus.NoReader:
                IsReading = false;
                StatusMessage = "No card reader detected.";
                break;
        }
    }

    private void OnDipTestCompleted(object recipient, DipTestCompleteMessage message)
    {
        // Results are filled in before `ShowResult` is set, so the result view never shows empty
        // values.
        ProcessResult(message.Result);
        IsReading = false;
        ShowResult = true;
        // The reader's card data is cleared once analysed; the displayed values come from
        // `_dipTestResult`.
        _driverCardReaderService.ClearCardData();
    }

    private void ProcessResult(DipTestResult result)
    {
        _dipTestResult = result;

        DriverName = result.DriverDetails?.Name ?? string.Empty;
        CardNumber = result.DriverDetails?.CardNumber ?? string.Empty;
        ChartDays = ActivityChartDays.Present(result.Days, _displayTime, _dateWidth);

        // Keeps only rulesets that have an analysis entry. For example, if `For` yields three
        // views and `Analysis` has keys for two of them, the picker offers two. A null `Analysis`
        // gives an empty list.
        AvailableRulesets = RulesetView.For(result.DefaultRuleSet)
            .Where(v => result.Analysis?.ContainsKey(v.AnalysisRuleSet) == true)
            .ToList();

        // The first available ruleset becomes the default. With none, the drive times and
        // infringements keep the empty values set by `Reset`.
        _selectedRuleset = AvailableRulesets.FirstOrDefault();
        if (_selectedRuleset is not null)
            ApplyRuleset(_selectedRuleset);
    }

    private void ApplyRuleset(RulesetView view)
    {
        RulesetName = view.Label;

        // If `Analysis` is null, `a` is null and the drive-time fields keep their previous values.
        var a = _dipTestResult?.Analysis?[view.AnalysisRuleSet];
        if (a != null)
        {
            DriveAvailableToday = FormatTimeSpan(a.DriveAvailableToday);
            DriveAvailableTomorrow = FormatTimeSpan(a.DriveAvailableTomorrow);
            DrivenNineToTenHoursThisWeek = a.Driven910HoursThisWeek;
            ShortDailyRestsThisWeek = a.ShortDailyRestsThisWeek;
            // For example, 3h 59m available sets the low-drive flag, while exactly 4h does not.
            LowDriveTime = a.DriveAvailableToday < TimeSpan.FromHours(4);
        }

        // Infringements are keyed by the view's `DriversHours`; a null key or a missing entry
        // yields an empty list. `TimeOfInfringement` is converted for display, while `OrderTime`
        // keeps the UTC value marked as UTC.
        var raw = view.DriversHours is { } hours && _dipTestResult?.Infringements?.ContainsKey(hours) == true
            ? _dipTestResult.Infringements[hours].Select(i => new InfringementViewModel
            {
                Name = GetInfringementName(i.Name),
                Description = GetInfringementDescription(i.Description),
                TimeOfInfringement = _displayTime.FromUtc(i.TimeOfInfringement),
                OrderTime = DateTime.SpecifyKind(i.TimeOfInfringement, DateTimeKind.Utc),
                GFP = i.GFP,
            }).ToList()
            : new List<InfringementViewModel>();

        // `Compose` combines the raw list with the working-time data for this view, so the count
        // below reflects the composed list rather than `raw`.
        Infringements = RulesetInfringements.Compose(view, raw, _dipTestResult?.WorkingTime, _displayTime);

        WorkingTimeNotice = RulesetInfringements.NoticeFor(view, _dipTestResult?.WorkingTime);

        InfringementCount = Infringements.Count;
        HasInfringements = InfringementCount > 0;
    }

    private void Reset()
    {
        _dipTestResult = null;
        _selectedRuleset = null;
        WorkingTimeNotice = null;
        IsReading = false;
        ShowResult = false;
        ShowRulesetPicker = false;
        ReadProgress = 0;
        StatusMessage = "Insert driver card to begin";
        ChartDays = new List<TmActivityChartItemViewModel>();
        DriverName = string.Empty;
        CardNumber = string.Empty;
        Infringements = new List<InfringementViewModel>();
        InfringementCount = 0;
        HasInfringements = false;
        DriveAvailableToday = string.Empty;
        DriveAvailableTomorrow = string.Empty;
        LowDriveTime = false;
        AvailableRulesets = new List<RulesetView>();
    }

    /// <summary>
    /// `TotalHours` is truncated, so whole days roll into the hour count. For example, 1 day 2h 5m
    /// gives "26h 5m", 45 minutes gives "45m", exactly 9h gives "9h", and zero gives "0m".
    /// </summary>
    private static string FormatTimeSpan(TimeSpan t)
    {
        int hours = (int)t.TotalHours;
        int minutes = t.Minutes;
        if (hours == 0) return $"{minutes}m";
        if (minutes == 0) return $"{hours}h";
        return $"{hours}h {minutes}m";
    }

    /// <summary>
    /// Converts the raw description string from the infringement analysis into a readable sentence.
    /// The raw format is &amp;-delimited key=value pairs, e.g.:
    /// "cont_drive=17550&amp;taken_too_late=23100" or "req=540".
    /// Values that represent durations in minutes are formatted as hours and minutes.
    /// </summary>
    private static string GetInfringementDescription(string? raw)
    {
        // Null, empty or whitespace input is returned unchanged.
        if (string.IsNullOrWhiteSpace(raw)) return raw;

        // Translated parts are joined with two spaces. A part with no '=' or with an unknown key
        // is kept verbatim. For example, "req=540" becomes "Break required: 9h", and
        // "too_many_short_rest=3" becomes "Too Many Short Rests: 3".
        return string.Join("  ", raw.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(part =>
        {
            int eq = part.IndexOf('=');
            if (eq < 0) return part;

            string key   = part[..eq];
            string value = part[(eq + 1)..];

            if (!_infringementDescriptionMap.TryGetValue(key, out var mapping)) return part;

            // The map's flag decides whether the value goes through `FormatMinutes` or is shown as
            // it stands.
            return mapping.Label + (mapping.Time ? FormatMinutes(value) : value);
        }));
    }

    /// <summary>
    /// A value that is not an integer is returned unchanged. Unlike `FormatTimeSpan`, there is no
    /// space between the parts: 135 becomes "2h15m", 120 becomes "2h", and 45 becomes "45m".
    /// </summary>
    private static string FormatMinutes(string value) =>
        int.TryParse(value, out int m)
            ? (m / 60) is var h && (m % 60) is var min
                ? h == 0 ? $"{min}m" : min == 0 ? $"{h}h" : $"{h}h{min}m"
                : value
            : value;

    /// <summary>
    /// Known analysis codes get readable titles. Any other value, including null, passes through
    /// unchanged.
    /// </summary>
    private static string GetInfringementName(string? raw) => raw switch
    {
        "AlPeriodDriveLimitExpired"          => "Continuous Drive Limit Exceeded",
        "AlDailyDriveLimitExpired"           => "Daily drive time limit exceeded",
        "AlCompulsoryPeriodRestDue"          => "Insufficient Breaks in Driving Period",
        "AlNoDayRest"                        => "Insufficient Daily Rest",
        "AlFortnightlyDrivePeriodExpired"    => "Fortnightly Drive Limit Exceeded",
        "AlWeeklyDriveDaysExpired"           => "Weekly Rest Overdue",
        "AlWeekRestCompensationNotTaken"     => "Compensation for Short Weekly Rest Missed",
        "AlWeeklyRestNotTaken"               => "Insufficient Weekly Rest",
        "AlDrivePeriodExpired"               => "Exceeded 4h30m Drive Without Break",
        "AlWeeklyDriveLimitExpired"          => "Weekly Drive Limit Exceeded",
        "AlRestInterruptTooLong"             => "Daily Rest Interruptions Exceeded",
        "AlDomesticDriveLimitExpired"        => "Domestic Daily Driving Limit Exceeded",
        "AlDomesticDriveDutyExpired"         => "Domestic Daily Duty Limit Exceeded",
        "AlDomesticDriveNoDayRest"           => "UK Domestic, No Day Rest",
        "AlWrongCardOrder"                   => "Driver has used a replaced card",
        _ => raw,
    };
}
