using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Card;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;
using TMClientWPF.Settings;

namespace TMClientWPF.ViewModels;

public partial class EmploymentMapViewModel : BaseViewModel
{
    private IEmploymentMapService _employmentMapService;
    private IConfigurationService _configurationService;

    /// <summary>
    ///     Whether or not the user can select their site during the employment processing.
    /// </summary>
    public bool SitePickerEnabled => _configurationService == null || _configurationService.SiteLockType == SiteLockType.None;


    /// <summary>
    ///     The employment type determined by the last employment map read from card, if it exists.
    /// </summary>
    public EmploymentTypes? EmploymentType { get; set; }
        
    [ObservableProperty]
    private CalendarPickerViewModel _monthLeft = null!;
    [ObservableProperty]
    private CalendarPickerViewModel _monthRight = null!;

    /// <summary>
    /// These seed the state properties below. The toggle and tooltip dictionaries are built from
    /// those properties once, in Initialise, so later changes to the properties do not reach them.
    /// </summary>
    private const CalendarPickerButtonState ALREADY_NOT_EMPLOYED = CalendarPickerButtonState.GreyOnRed;
    private const CalendarPickerButtonState ALREADY_EMPLOYED = CalendarPickerButtonState.GreyOnGreen;
    private const CalendarPickerButtonState NEWLY_SELECTED = CalendarPickerButtonState.BlackOnFill;
    private const CalendarPickerButtonState NO_ACTIVITIES = CalendarPickerButtonState.GreyOnWhite;
    private const CalendarPickerButtonState ACTIVITIES_ON_THIS_DAY = CalendarPickerButtonState.BlackOnWhite;
    private const CalendarPickerButtonState EMPLOYED_VEHICLE_MATCH = CalendarPickerButtonState.WhiteOnFill;
    private const CalendarPickerButtonState OUT_OF_SCOPE = CalendarPickerButtonState.GreyOnMidGrey;

    [ObservableProperty]
    private CalendarPickerButtonState _alreadyEmployedState = ALREADY_EMPLOYED;
    [ObservableProperty]
    private CalendarPickerButtonState _alreadyNotEmployedState = ALREADY_NOT_EMPLOYED;
    [ObservableProperty]
    private CalendarPickerButtonState _newlySelectedState = NEWLY_SELECTED;
    [ObservableProperty]
    private CalendarPickerButtonState _noActivitiesState = NO_ACTIVITIES;
    [ObservableProperty]
    private CalendarPickerButtonState _activitiesOnThisDayState = ACTIVITIES_ON_THIS_DAY;
    [ObservableProperty]
    private CalendarPickerButtonState _employedVehicleMatchState = EMPLOYED_VEHICLE_MATCH;
    [ObservableProperty]
    private CalendarPickerButtonState _outOfScopeState = OUT_OF_SCOPE;

    [ObservableProperty]
    private List<AgencyViewModel> _agencies;
    [ObservableProperty]
    private AgencyViewModel? _selectedAgency;

    [ObservableProperty]
    private List<SiteViewModel> _sites;
    [ObservableProperty]
    private SiteViewModel? _selectedSite;
    [ObservableProperty]
    private List<ContractViewModel> _contracts;
    [ObservableProperty]
    private ContractViewModel? _selectedContract;

    [ObservableProperty]
    private string _title = "Employment Map : NAME";

    [ObservableProperty]
    private string _guide = "The calendar below will higlight any days that have been recorded as working for you between STARTDATE and ENDDATE.\r\nTo change the status of any day simply click on the date and the highlight will toggle on and off.";

    [ObservableProperty]
    private string? _subtitle;

    [ObservableProperty]
    private string? _periodLabel;

    [ObservableProperty]
    private string? _leftMonthName;

    [ObservableProperty]
    private string? _rightMonthName;

    [ObservableProperty]
    private string _saveLabel = "Save";

    [ObservableProperty]
    private bool _hasChanges;

    [ObservableProperty]
    private string _footerSummary = "Nothing is sent to the server until you save.";

    /// <summary>
    /// According to the legacy code base it was possible for users to get hear without a BLOB stored against them in our DB.
    /// This is fairly unlikely to happen but apparently possible. To handle it, when false we just ignore
    /// the employment map save
    /// </summary>
    public bool HasData = false;
    
    /// <summary>
    /// Certain conditions could cause the employment map calculation to fail.
    /// We catch these and handle gracefully.
    /// </summary>
    public bool MapLoadFailed = false;

    private TgCardImg _image;
    private CardEmployMap _cardEmployMap;

    public EmploymentMapViewModel(
        IEmploymentMapService employmentMapService,
        IAlertService alertService,
        INavigationService navigationService,
        ILoggingService logger,
        IConfigurationService configurationService) : base(alertService, navigationService, logger, employmentMapService, configurationService)
    {
    }

    protected override void Initialise(IService[] services)
    {
        _employmentMapService = services.Get<IEmploymentMapService>();
        _configurationService = services.Get<IConfigurationService>();

        // Both calendars are given the same dictionary and mapping instances.
        var dayToStateMap = new SortedList<DateTime, CalendarPickerButtonState>();
        var stateToNewStateMap = new Dictionary<CalendarPickerButtonState, CalendarPickerButtonState>();
        var stateToToolTipMap = new Dictionary<CalendarPickerButtonState, string>();
        InitialiseStateToggleMapping(stateToNewStateMap);
        InitialiseStateToolTipMapping(stateToToolTipMap);
        MonthLeft = new CalendarPickerViewModel(dayToStateMap, stateToNewStateMap, stateToToolTipMap);
        MonthRight = new CalendarPickerViewModel(dayToStateMap, stateToNewStateMap, stateToToolTipMap);
        base.Initialise(services);
    }

    protected override void InitialiseForDesigner(IService[] services)
    {
        base.InitialiseForDesigner(services);
    }

    /// <summary>
    ///     Sets the mapping between a calendar button that is to be selected, and the state that button changes
    ///     to in response. This method could be done by initialising wrapper class for Brush etc to encapsulated
    ///     change states, however doesn't follow the development practices of the existing system.
    /// </summary>
    /// <param name="mapping"></param>
    public void InitialiseStateToggleMapping(Dictionary<CalendarPickerButtonState, CalendarPickerButtonState> mapping)
    {
        // Dictionary.Add throws on a repeated key, so every state property here must hold a
        // distinct value. ActivitiesOnThisDay and NewlySelected are the only pair that toggles
        // back and forth. EmployedVehicleMatch drops to ActivitiesOnThisDay, and self-mapped
        // states stay as they are.
        mapping.Add(ActivitiesOnThisDayState, NewlySelectedState);
        mapping.Add(NewlySelectedState, ActivitiesOnThisDayState);
        mapping.Add(OutOfScopeState, OutOfScopeState);
        mapping.Add(NoActivitiesState, NoActivitiesState);
        mapping.Add(AlreadyEmployedState, AlreadyEmployedState);
        mapping.Add(EmployedVehicleMatchState, ActivitiesOnThisDayState);
        mapping.Add(CalendarPickerButtonState.Magenta, CalendarPickerButtonState.Magenta);
    }

    /// <summary>
    ///     The backwards compatible permutations
    /// </summary>
    /// <param name="mapping"></param>
    public void InitialiseStateToolTipMapping(Dictionary<CalendarPickerButtonState, string> mapping)
    {
        mapping.Add(AlreadyEmployedState, "Already marked as employed");
        mapping.Add(NewlySelectedState, "Newly selected employment");
        mapping.Add(NoActivitiesState, "No activities");
        mapping.Add(ActivitiesOnThisDayState, "Activities on this day");
        mapping.Add(EmployedVehicleMatchState, "Employed - Vehicle match");
        mapping.Add(OutOfScopeState, "Out of scope");
        mapping.Add(CalendarPickerButtonState.Magenta, "DEBUG");
    }

    /// <summary>
    ///     Creates the internal employment map model based upon the card image, populates drop downs and calculates all
    ///     calendar button states for display.
    /// </summary>
    /// <param name="driverCardImage"></param>
    /// <param name="driverName"></param>
    /// <param name="driverDob"></param>
    public void LoadData(TgCardImg driverCardImage, string driverName, DateTime driverDob)
    {
        // Reset first so flags from a previous load never carry over.
        HasData = false;
        MapLoadFailed = false;

        // Built before the defaults are matched. Each list starts with a single "None" entry whose
        // Id is null, and the Single fallbacks below rely on it.
        InitialiseDropDowns();
        _image = driverCardImage;
        _cardEmployMap = _employmentMapService.CreateDriversEmploymentMap(_image, driverName, driverDob);
        // When no map is built, nothing below runs, so the calendars, title and labels keep
        // whatever they held before.
        if (_cardEmployMap == null)
        {
            MapLoadFailed = true;
            return;
        }
        // SingleOrDefault throws if two entries share the id. Single, in the fallback, throws
        // unless exactly one entry has a null Id.
        var defaultAgency = Agencies.SingleOrDefault(agency => agency.Id == _cardEmployMap.EmploymentType.AgencyDefault);
        var defaultContract =
            Contracts.SingleOrDefault(contract => contract.Id == _cardEmployMap.EmploymentType.CustomerContract);
        var defaultSite = Sites.SingleOrDefault(site => site.Id == _cardEmployMap.EmploymentType.Site);

        if (defaultAgency != null)
            SelectedAgency = defaultAgency;
        else
            SelectedAgency = Agencies.Single(agency => agency.Id is null);

        if (defaultContract != null)
            SelectedContract = defaultContract;
        else
            SelectedContract = Contracts.Single(contract => contract.Id is null);

        if (defaultSite != null)
            SelectedSite = defaultSite;
        else
            SelectedSite = Sites.Single(site => site.Id is null);


        // Read after CreateDriversEmploymentMap, which is the call that sets it.
        EmploymentType = _employmentMapService.LastReadEmploymentType;
        var longStartDate = "STARTDATE";
        var longEndDate = "ENDDATE";
        if (_cardEmployMap?.GotDays ?? false)
        {
            HasData = true;
            longStartDate = _cardEmployMap.FirstDay.ToString("yyyy-MM-dd");
            longEndDate = _cardEmployMap.LastDay.ToString("yyyy-MM-dd");
            var leftMonthNo = _cardEmployMap.FirstDay.Month;
            // Wraps December to January: 12 % 12 + 1 = 1, and 5 % 12 + 1 = 6. Days outside these
            // two month numbers are not shown.
            var rightMonthNo = leftMonthNo % 12 + 1;
            var firstMonthStates = new SortedList<DateTime, CalendarPickerButtonState>();
            var secondMonthStates = new SortedList<DateTime, CalendarPickerButtonState>();
            // If no day is employed, the key is default(DateTime) (0001-01-01). No day is on or
            // before it, so none is shown as already not employed.
            var employmentMostRecentSetDay =
                _cardEmployMap.LastOrDefault(t => t.Value.Employed).Key;
            foreach (var pair in _cardEmployMap)
            {
                var day = pair.Key;
                var employed = pair.Value.Employed;
                var data = pair.Value.TachoData;
                var vehicleMatch = pair.Value.VehicleMatch;
                if (pair.Key.Month == leftMonthNo)
                {
                    // An unemployed day on or before the latest employed day is shown as already
                    // not employed rather than by its activity.
                    firstMonthStates.Add(day, CalculateState(employed, data, vehicleMatch, day <= employmentMostRecentSetDay));
                }
                else if (pair.Key.Month == rightMonthNo)
                {
                    secondMonthStates.Add(day, CalculateState(employed, data, vehicleMatch, day <= employmentMostRecentSetDay));
                }
            }
            // Padded days get the out-of-scope state, and on save they fall through to
            // EmploymentState.OutOfScope.
            PadStates(firstMonthStates);
            PadStates(secondMonthStates);
            MonthLeft.SetFullState(firstMonthStates);
            MonthRight.SetFullState(secondMonthStates);
        }

        Title = "Employment Map : " + driverName;
        Guide = $"The calendar below will higlight any days that have been recorded as working for you between {longStartDate} and {longEndDate}.\r\nTo change the status of any day simply click on the date and the highlight will toggle on and off.";

        // Header subtitle (driver) and the period label shown at the very top right of the content column
        Subtitle = driverName + " · mark the days this driver worked for you so the server can reconcile the card data";
        // With no days, both arguments are null and the label is empty.
        PeriodLabel = ComposePeriodLabel(_cardEmployMap?.GotDays ?? false ? _cardEmployMap.FirstDay : null,
                                         _cardEmployMap?.GotDays ?? false ? _cardEmployMap.LastDay : null);

        // Cache the month captions so the XAML binds a plain string. Then wire change tracking and compute the
        // initial counts / labels.
        LeftMonthName = MonthLeft?.Name;
        RightMonthName = MonthRight?.Name;
        // Runs after SetFullState so the current cells are the ones watched. Removing the handler
        // before adding it keeps a repeated LoadData from attaching it twice.
        WatchCellsForChanges();
        RefreshCounts();
    }

    /// <summary>
    ///     Builds the little header line for the displayed period, eg. "MAR 2026" or "DEC 2025 – MAR 2026".
    /// </summary>
    internal static string ComposePeriodLabel(DateTime? from, DateTime? to)
    {
        if (from == null || to == null)
            return string.Empty;
        var fromDate = from.Value;
        var toDate = to.Value;
        // Uses the current culture's month abbreviations. For example, 2025-12-05 to 2026-01-10
        // gives "Dec 2025 – Jan 2026", while 2026-03-01 to 2026-04-30 gives "Mar – Apr 2026".
        if (fromDate.Year != toDate.Year)
            return $"{fromDate:MMM yyyy} – {toDate:MMM yyyy}";
        if (fromDate.Month != toDate.Month)
            return $"{fromDate:MMM} – {toDate:MMM yyyy}";
        return $"{fromDate:MMM yyyy}";
    }

    /// <summary>
    ///     Subscribes to every cell's <see cref="CalendarPickerButtonViewModel.State"/> change so the
    ///     "N days employed" / "N unsaved changes" summary stays live. Safe to call repeatedly.
    /// </summary>
    private void WatchCellsForChanges()
    {
        foreach (var cell in AllCells())
        {
            // Removing a handler that was never attached does nothing, so this pair leaves exactly
            // one subscription.
            cell.PropertyChanged -= OnCellChanged;
            cell.PropertyChanged += OnCellChanged;
        }
    }

    private bool _suspendCounts;

    private void OnCellChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // While a bulk change is running, per-cell recounts are skipped and InBulk recounts once
        // at the end.
        if (_suspendCounts)
            return; // several cells are changing inside a loop - one recount will follow
        if (e.PropertyName == nameof(CalendarPickerButtonViewModel.State))
            RefreshCounts();
    }

    /// <summary>
    ///     Applies a batch of cell changes without recomputing the summary after each individual cell,
    ///     then recounts once at the end.
    /// </summary>
    private void InBulk(Action changeCells)
    {
        // The finally block always clears the flag. If changeCells throws, the exception passes
        // out and the single recount does not run.
        _suspendCounts = true;
        try
        {
            changeCells();
        }
        finally
        {
            _suspendCounts = false;
        }
        RefreshCounts();
    }

    /// <summary>
    ///     Clears displayed data.
    /// </summary>
    public void Cleardown()
    {
        MonthLeft.Cleardown();
        MonthRight.Cleardown();
        SelectedAgency = null;
        SelectedSite = null;
        SelectedContract = null;
        Title = null;
    }

    /// <summary>
    ///     Initialises the drop downs using static settings. The current system started connecting to the DB as part
    ///     of the company update function at windows startup, and hence holds a representation of the agencies,
    ///     sites and contracts for the company. So we will use this and amend accordingly.
    /// </summary>
    private void InitialiseDropDowns()
    {
        var agencyDropDownValues = new List<AgencyViewModel>
        {
            // Allow for none selected value
            new AgencyViewModel("None", null)
        };
        if (CompanySettings.Agencies != null)
            agencyDropDownValues.AddRange(
                CompanySettings.Agencies.Select(agency => new AgencyViewModel(agency.Name, agency.RecId)));

        var contractDropdownValues = new List<ContractViewModel>
        {
            new ContractViewModel("None", null)
        };
        if (CompanySettings.CustomerContracts != null)
            contractDropdownValues.AddRange(CompanySettings.CustomerContracts.Select(contract => new ContractViewModel(contract.Name, contract.RecId)));

        var siteDropdownValues = new List<SiteViewModel>
        {
            new SiteViewModel("None", null)
        };
        if (CompanySettings.Sites != null)
            siteDropdownValues.AddRange(CompanySettings.Sites.Select(site => new SiteViewModel(site.Name, site.SiteNo)));
        
        Agencies = agencyDropDownValues;
        Contracts = contractDropdownValues;
        Sites = siteDropdownValues;
    }

    /// <summary>
    ///     Fills the days of the month before the first and after the last given day with the out of scope state.
    /// </summary>
    /// <param name="states"></param>
    private void PadStates(SortedList<DateTime, CalendarPickerButtonState> states)
    {
        var keysToAdd = new List<DateTime>();
        // A month with no days from the card stays empty.
        if (!states.Keys.Any())
            return;
        // SortedList keeps keys in date order, so Keys[0] is the earliest day and Last() is the
        // latest. For example, days 10 to 20 of a 30-day month add days 1 to 9 and 21 to 30. Gaps
        // between given days are not filled.
        var firstDayOfMonth = states.Keys[0];
        var daysInThisMonth = DateTime.DaysInMonth(firstDayOfMonth.Year, firstDayOfMonth.Month);
        if (firstDayOfMonth.Day > 1)
            for (var counter = 1; counter < firstDayOfMonth.Day; counter++)
                keysToAdd.Add(new DateTime(firstDayOfMonth.Year, firstDayOfMonth.Month, counter));
        if (states.Keys.Last().Day < daysInThisMonth)
        {
            for (var counter = states.Keys.Last().Day + 1; counter <= daysInThisMonth; counter++)
                keysToAdd.Add(new DateTime(firstDayOfMonth.Year, firstDayOfMonth.Month, counter));
        }

        foreach (var day in keysToAdd)
        {
            states.Add(day, OutOfScopeState);
        }
    }

    private CalendarPickerButtonState CalculateState(bool employed, bool hasdata, bool vehiclematch, bool employmentSetAfterThisDay)
    {
        // Precedence: employed comes first, with vehicle match as a variant of it, then days
        // already settled as not employed, then days with activity.
        if (employed)
        {
            if (vehiclematch)
                return EmployedVehicleMatchState;
            return AlreadyEmployedState;
        }

        if (employmentSetAfterThisDay)
            return AlreadyNotEmployedState;
        if (hasdata)
            return ActivitiesOnThisDayState;
        return NoActivitiesState;
    }

    [RelayCommand]
    private void SelectDaysWithActivity()
    {
        _logger.Log(LogLevel.Information, "User clicked select days with activity in employment map screen.");
        // One bulk pass and a single recount, instead of one per cell inside the ToggleAtState loop
        InBulk(() =>
        {
            // Only cells currently in the activities state are toggled.
            MonthLeft.ToggleAtState(ActivitiesOnThisDayState);
            MonthRight.ToggleAtState(ActivitiesOnThisDayState);
        });
    }

    [RelayCommand]
    private void ClearAll()
    {
        _logger.Log(LogLevel.Information, "User clicked clear all button in employment map screen.");
        InBulk(() =>
        {
            MonthLeft.ToggleAtState(NewlySelectedState);
            MonthRight.ToggleAtState(NewlySelectedState);
            MonthLeft.ToggleAtState(AlreadyEmployedState);
            MonthRight.ToggleAtState(AlreadyEmployedState);
        });
    }

    [RelayCommand]
    private void Reset()
    {
        _logger.Log(LogLevel.Information, "User clicked reset button in employment map screen.");
        InBulk(() =>
        {
            // Revert to the as-read baseline
            MonthLeft.ResetAll();
            MonthRight.ResetAll();
        });
    }

    /// <summary>
    ///     Recounts how many days are currently marked employed, and how many cells have been changed since the map
    ///     was loaded, then refreshes the header summary and the Save button label. The update runs on the UI thread.
    /// </summary>
    internal void RefreshCounts()
    {
        OnUiThread(() =>
        {
            var employed = 0;
            var changes = 0;
            foreach (var cell in AllCells())
            {
                if (cell.IsEmployed) employed++;
                if (cell.IsChanged) changes++;
            }

            HasChanges = changes > 0;
            SaveLabel = ComposeSaveLabel(changes);
            FooterSummary = ComposeFooterSummary(employed, changes);
        });
    }

    private IEnumerable<CalendarPickerButtonViewModel> AllCells()
    {
        var left = MonthLeft?.ButtonsFlat ?? new List<CalendarPickerButtonViewModel>();
        var right = MonthRight?.ButtonsFlat ?? new List<CalendarPickerButtonViewModel>();
        // Grid cells without a date are left out of the counts and the change subscriptions.
        return left.Concat(right).Where(cell => cell.DateTime != null);
    }

    internal static string ComposeSaveLabel(int changes) => changes switch
    {
        0 => "Confirm",
        1 => "Save 1 change",
        _ => $"Save {changes} changes"
    };

    internal static string ComposeFooterSummary(int employed, int changes)
    {
        var employedPart = employed == 1 ? "1 day employed" : $"{employed} days employed";
        var changesPart = changes == 1 ? "1 unsaved change" : $"{changes} unsaved changes";
        return $"{employedPart} · {changesPart} · nothing is sent to the server until you save.";
    }

    [RelayCommand]
    private void Save()
    {
        _logger.Log(LogLevel.Information, "User clicked save button in employment map screen.");
        // Loop over the two months to build the employment states
        var newStates = new SortedList<DateTime, EmploymentState>();
        foreach (var pair in MonthLeft.GetState())
        {
            // Add throws on a repeated date. The two months always hold different month numbers,
            // so their dates do not overlap.
            newStates.Add(pair.Key, GetEmploymentState(pair.Value));
        }
        foreach (var pair in MonthRight.GetState())
        {
            newStates.Add(pair.Key, GetEmploymentState(pair.Value));
        }
        
        // Update the employment map, the card dir and save to server
        _employmentMapService.UpdateEmploymentMap(_cardEmployMap, newStates);
        _employmentMapService.SaveToLocalDb(_cardEmployMap);
        _employmentMapService.SaveToServer(_cardEmployMap, _cardEmployMap.MemCode, SelectedAgency?.Id, SelectedContract?.Id, SelectedSite?.Id);


        // Fire message to listeners containing the result
        WeakReferenceMessenger.Default.Send(new EmploymentMapFinishedMessage(EmploymentMapFinishedState.Saved));
    }

    private EmploymentState GetEmploymentState(CalendarPickerButtonState state)
    {
        switch (state)
        {
            // These cases use the raw enum values rather than the state properties, so they must
            // be kept in step with the constants at the top of the class. Magenta and any other
            // unlisted state are saved as OutOfScope.
            case CalendarPickerButtonState.GreyOnGreen:
                return EmploymentState.AlreadyEmployed;
            case CalendarPickerButtonState.GreyOnRed:
                return EmploymentState.AlreadyNotEmployed;
            case CalendarPickerButtonState.BlackOnFill:
                return EmploymentState.NewlySelected;
            case CalendarPickerButtonState.GreyOnWhite:
                return EmploymentState.NoActivities;
            case CalendarPickerButtonState.BlackOnWhite:
                return EmploymentState.ActivitiesOnThisDay;
            case CalendarPickerButtonState.WhiteOnFill:
                return EmploymentState.EmployedVehicleMatch;
            default:
                return EmploymentState.OutOfScope;

        }
    }

    [RelayCommand]
    private void Cancel()
    {
        _logger.Log(LogLevel.Information, "User clicked cancel button in employment map screen.");
        WeakReferenceMessenger.Default.Send(new EmploymentMapFinishedMessage(EmploymentMapFinishedState.Cancelled));
    }
}
