/*
 * A view model for a DigiVu configuration screen: toolkit-generated observable fields hold the
 * user's download choices, and four relay commands pass save, cancel, clear-history and
 * show-defaults requests to the reader service. Each command logs the click before doing anything
 * else. Save and cancel end by invoking NavigateBack when a handler is set, so the host must
 * assign it for the screen to close.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels;

public partial class DigiVuConfigViewModel : ObservableObject
{
    private readonly IDigiVuReaderService _digiVuReaderService;
    private readonly IAlertService _alertService;
    private readonly ILoggingService _logger;

    public DigiVuConfigViewModel(IDigiVuReaderService digiVuReaderService, IAlertService alertService, ILoggingService logger)
    {
        _digiVuReaderService = digiVuReaderService;
        _alertService        = alertService;
        _logger              = logger;
    }

    [ObservableProperty]
    private bool _vehicleUnitSelected;

    [ObservableProperty]
    private bool _overviewSelected;

    [ObservableProperty]
    private bool _activitiesSelected;

    [ObservableProperty]
    private bool _actAllSelected;

    [ObservableProperty]
    private bool _actSinceLastSelected;

    /// <summary>
    /// Raising a change for LastDaysInputEnabled lets the bound days input enable or disable as
    /// soon as this option is toggled.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LastDaysInputEnabled))]
    private bool _actLastDaysSelected;

    /// <summary>
    /// Gets a value indicating whether the last days input is enabled.
    /// </summary>
    public bool LastDaysInputEnabled => ActLastDaysSelected;

    [ObservableProperty]
    private bool _actVULastSelected;

    [ObservableProperty]
    private bool _actRangeSelected;

    /// <summary>
    /// Gets or sets which vu download option is selected when downloading VU data.
    /// </summary>
    [ObservableProperty]
    private string _vuDownloadOptionsTrep;

    [ObservableProperty]
    private int _actLastDays;

    [ObservableProperty]
    private bool _eventsFaultsSelected;

    [ObservableProperty]
    private bool _speedSelected;

    [ObservableProperty]
    private bool _technicalDataSelected;

    [ObservableProperty]
    private bool _driverCardSelected;

    [ObservableProperty]
    private bool _vdoDataSelected;

    [ObservableProperty]
    private DateTime _startRange;

    [ObservableProperty]
    private DateTime _endRange;

    /// <summary>
    /// DtMin and DtMax are set once, when the view model is created, to two months either side of
    /// that day; nothing here moves them later.
    /// </summary>
    [ObservableProperty]
    private DateTime _dtMin = DateTime.Today.AddMonths(-2);

    [ObservableProperty]
    private DateTime _dtMax = DateTime.Today.AddMonths(2);

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LastDaysInputEnabled))]
    private DateTime _dtToday = DateTime.Today;

    [RelayCommand]
    private void SaveConfig()
    {
        _logger.Log(LogLevel.Information, "User clicked Save Config button in digivu config.", nameof(SaveConfig), Constants.SourceFilePath());
        // Saving comes before the alert, so the confirmation appears only after SaveConfiguration
        // returns; if it throws, neither the alert nor navigation runs.
        _digiVuReaderService.SaveConfiguration();
        _alertService.DisplayAlert("Config", "Configuration changes saved", "OK");
        // Navigate back to digivu list
        NavigateBack?.Invoke();
    }

    [RelayCommand]
    private void CancelConfig()
    {
        _logger.Log(LogLevel.Information, "User clicked Cancel button in digivu config.", nameof(CancelConfig), Constants.SourceFilePath());
        // Unlike save, cancel also switches the service from the config view back to the list view
        // itself after discarding the changes.
        _digiVuReaderService.CancelConfiguration();
        _digiVuReaderService.ShowConfig = false;
        _digiVuReaderService.ShowList   = true;
        // Navigate back to digivu list
        NavigateBack?.Invoke();
    }

    [RelayCommand]
    private void ClearActivityHistory()
    {
        _logger.Log(LogLevel.Information, "User clicked clear activity history button in digivu config.", nameof(ClearActivityHistory), Constants.SourceFilePath());
        // The alert appears only when the service reports success; a false result gives the user
        // no message.
        if (_digiVuReaderService.ClearActivityHistory())
        {
            _alertService.DisplayAlert("Activities", "History cleared", "OK");
        }
    }

    [RelayCommand]
    private void ShowDefaults()
    {
        _logger.Log(LogLevel.Information, "User clicked show defaults button in digivu config.", nameof(ShowDefaults), Constants.SourceFilePath());
        // Only the service acts here; no alert or navigation follows.
        _digiVuReaderService.ShowDefaultConfig();
    }

    /// <summary>
    /// Gets or sets the navigate back.
    /// </summary>
    public Action NavigateBack { get; set; }
}

/// <summary>
/// Passes null for every service, so it is suited only to showing property defaults; its commands
/// need real services.
/// </summary>
internal class DigiVuConfigViewModelDT : DigiVuConfigViewModel
{
    public DigiVuConfigViewModelDT() : base(null, null, null)
    {
    }
}
