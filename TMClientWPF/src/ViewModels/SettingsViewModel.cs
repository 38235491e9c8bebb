/*
 * Backs the settings screen by copying theme, device, version, update-reminder, log folder and
 * branding values from the injected services into observable properties the view binds to, and by
 * sending edits back to those services. Initialise resolves the services, builds five fixed
 * navigation sections and runs every refresh once. OnNavigatedTo re-reads devices, updates,
 * branding and the time zone picker each time the page is shown. Theme events and a
 * time-zone-changed message refresh their own parts in between. Changing the theme calls the theme
 * service, and editing a branding field saves it to configuration and reapplies branding or
 * colours, with most paths skipping or showing placeholder text when a service is null.
 */
namespace TMClientWPF.ViewModels;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.ViewModelResources;

public partial class SettingsViewModel : BaseViewModel
{
    /// <summary>
    /// Service fields are assigned in Initialise and stay null in designer mode, which is why every
    /// use goes through a null check or null-conditional call.
    /// </summary>
    private ISettingsService? _settingsService;
    private IThemeService? _themeService;
    private IDriverCardReaderService? _driverCardReaderService;
    private IDigiVuReaderService? _digiVuReaderService; 
    private IConfigurationService? _configurationService;
    private IAppPreferencesService? _appPreferencesService;
    private IDirectoryService? _directoryService;
    private IBrowserService? _browserService;
    private IBrandingService? _brandingService;
    private IAccentService? _accentService;
    private IDisplayTimeService? _displayTime;

    /// <summary>
    /// True only while RefreshBranding copies configuration into the branding properties, so the
    /// change hooks do not write those same values straight back to configuration.
    /// </summary>
    private bool _isPopulatingBranding;

    /// <summary>
    /// Kept in step by OnSectionPropertyChanged, which sets it to the first section whose
    /// IsSelected is true.
    /// </summary>
    [ObservableProperty]
    private SettingsSection _selectedSection = null!;

    /// <summary>
    /// Also raises change notifications for the three bool theme properties, so radio buttons bound
    /// to them update whenever the theme changes.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsDarkTheme)), NotifyPropertyChangedFor(nameof(IsLightTheme)), NotifyPropertyChangedFor(nameof(IsSystemTheme))]
    private AppTheme _selectedTheme;

    [ObservableProperty]
    private string _systemThemeDescription = null!;

    [ObservableProperty]
    private string _cardReaderName = null!;

    [ObservableProperty]
    private string _cardReaderState = null!;

    [ObservableProperty]
    private string _digiVuName = null!;

    [ObservableProperty]
    private string _digiVuState = null!;

    [ObservableProperty]
    private string _currentVersion = null!;

    /// <summary>
    /// Re-evaluates ClearUpdateReminderCommand's CanExecute so the button is enabled only while a
    /// snooze is active.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ClearUpdateReminderCommand))]
    private bool _updateReminderSnoozed;

    /// <summary>
    /// Starts with the same text ApplySnooze uses for the not-snoozed case, so the screen reads
    /// correctly before preferences finish loading.
    /// </summary>
    [ObservableProperty]
    private string _updateReminderDescription = "You are not currently hiding the update reminder.";

    [ObservableProperty]
    private string _logFolder = null!;

    [ObservableProperty]
    private string _logoUrl = string.Empty;

    [ObservableProperty]
    private string _slogan = string.Empty;

    [ObservableProperty]
    private string _accentColour = string.Empty;

    [ObservableProperty]
    private string _chromeColour = string.Empty;

    [ObservableProperty]
    private string _chromeTextColour = string.Empty;

    /// <summary>
    /// Created only in Initialise, so it is null in designer mode; OnNavigatedTo calls it through a
    /// null-conditional.
    /// </summary>
    [ObservableProperty]
    private TimeZonePickerViewModel? _timeZonePicker;

    /// <summary>
    /// Radio-button style: only a true value acts, and false is ignored because checking another
    /// button sets that button's own property instead.
    /// </summary>
    public bool IsDarkTheme
    {
        get => SelectedTheme is AppTheme.Dark;
        set { if (value && SelectedTheme is not AppTheme.Dark) SelectedTheme = AppTheme.Dark; }
    }

    public bool IsLightTheme
    {
        get => SelectedTheme is AppTheme.Light;
        set { if (value && SelectedTheme is not AppTheme.Light) SelectedTheme = AppTheme.Light; }
    }

    public bool IsSystemTheme
    {
        get => SelectedTheme is AppTheme.System;
        set { if (value && SelectedTheme is not AppTheme.System) SelectedTheme = AppTheme.System; }
    }

    public string TimeZoneDescription =>
        "Every time in the client is shown in this time zone, in the office client and the kiosk " +
        "on this PC. Your Tachomaster administrator can also set it. Times are still stored and " +
        "sent in UTC.";

    /// <summary>
    /// Filled once by BuildSections with five sections, the first one selected.
    /// </summary>
    public ObservableCollection<SettingsSection> Sections { get; } = [];

    public SettingsViewModel(IAlertService? alertService, ISettingsService? settings, IThemeService? themeService, INavigationService? navigationService, ILoggingService? logger, 
        IDriverCardReaderService? driverCardReaderService, IDigiVuReaderService? digiVuReaderService, IConfigurationService? configurationService, IAppPreferencesService? appPreferencesService, 
        IDirectoryService? directoryService, IBrowserService? browserService, IBrandingService? brandingService, IAccentService? accentService, IDisplayTimeService? displayTime)
        : base(alertService, navigationService, logger, settings, themeService, driverCardReaderService, digiVuReaderService, configurationService, appPreferencesService, directoryService, browserService, brandingService, accentService, displayTime)
    { }

    /// <summary>
    /// Services must be resolved before the refresh calls, because each refresh reads from them.
    /// </summary>
    protected override void Initialise(IService[] services)
    {
        _settingsService = services.Get<ISettingsService>();
        _themeService = services.Get<IThemeService>();
        _driverCardReaderService = services.Get<IDriverCardReaderService>();
        _digiVuReaderService = services.Get<IDigiVuReaderService>();
        _configurationService = services.Get<IConfigurationService>();
        _appPreferencesService = services.Get<IAppPreferencesService>();
        _directoryService = services.Get<IDirectoryService>();
        _browserService = services.Get<IBrowserService>();
        _brandingService = services.Get<IBrandingService>();
        _accentService = services.Get<IAccentService>();
        _displayTime = services.Get<IDisplayTimeService>();

        BuildSections();
        // Assigns the backing field rather than the property, so OnSelectedThemeChanged does not
        // run and the current theme is not pushed back into the theme service during start-up.
        _selectedTheme = _themeService?.CurrentTheme ?? AppTheme.Dark;
        RefreshAppearance();
        RefreshDevices();
        RefreshUpdates();
        RefreshDiagnostics();

        RefreshBranding();

        TimeZonePicker = new TimeZonePickerViewModel(_displayTime);
        // Only version and snooze text are refreshed, because the snooze description is formatted
        // in the display time zone; the handler is marshalled to the UI thread since it sets bound
        // properties.
        WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(this, (_, _) => OnUiThreadAsync(RefreshUpdates));

        // Lets the "Windows is currently set to" text follow the system theme while System is
        // selected.
        if (_themeService is not null)
            _themeService.EffectiveThemeChanged += OnEffectiveThemeChanged;

        base.Initialise(services);
    }

    /// <summary>
    /// Designer mode uses fixed sample text and resolves no services, so none of the refresh or
    /// save paths can run.
    /// </summary>
    protected override void InitialiseForDesigner(IService[] services)
    {
        BuildSections();
        _selectedTheme = AppTheme.Dark;
        SystemThemeDescription = "Windows is currently set to dark";
        CardReaderName = "ACS ACR39U ICC Reader";
        CardReaderState = "Connected · no card";
        DigiVuName = "DigiVu DV123456";
        DigiVuState = "Connected · firmware 3.14";
        CurrentVersion = "5.2.1";
        LogFolder = @"C:\ProgramData\Tachomaster\logs";
        LogoUrl = string.Empty;
        Slogan = string.Empty;
        AccentColour = string.Empty;
        ChromeColour = string.Empty;
        ChromeTextColour = string.Empty;

        base.InitialiseForDesigner(services);
    }

    private void BuildSections()
    {
        // Guard against a second call adding duplicate sections and attaching the handler twice.
        if (Sections.Count > 0) return;
        Sections.Add(new SettingsSection("Appearance"));
        Sections.Add(new SettingsSection("Devices"));
        Sections.Add(new SettingsSection("Branding"));
        Sections.Add(new SettingsSection("Updates"));
        Sections.Add(new SettingsSection("Diagnostics"));

        foreach (var section in Sections)
            section.PropertyChanged += OnSectionPropertyChanged;

        // Handlers are attached first, so this selection raises PropertyChanged and sets
        // SelectedSection to Appearance.
        Sections[0].IsSelected = true;
    }

    private void OnSectionPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(SettingsSection.IsSelected)) return;
        // If no section is selected this yields null despite the null-forgiving operator.
        SelectedSection = Sections.FirstOrDefault(section => section.IsSelected)!;
    }

    /// <summary>
    /// Appearance and diagnostics are not re-read here; appearance follows theme events and the log
    /// folder is read once in Initialise.
    /// </summary>
    public override void OnNavigatedTo(string path)
    {
        base.OnNavigatedTo(path);
        RefreshDevices();
        RefreshUpdates();
        RefreshBranding();
        TimeZonePicker?.Refresh();
    }

    private void OnEffectiveThemeChanged(object? sender, EventArgs e) => RefreshAppearance();

    /// <summary>
    /// Runs after the generated setter changes the value, so SetTheme is only called for a real
    /// change.
    /// </summary>
    partial void OnSelectedThemeChanged(AppTheme value)
    {
        _themeService?.SetTheme(value);
        RefreshAppearance();
    }

    private void RefreshAppearance()
    {
        // With System selected and an effective theme of Light, the description reads "Windows is
        // currently set to light"; with no theme service, Dark is assumed.
        var effective = _themeService?.EffectiveTheme ?? AppTheme.Dark;
        SystemThemeDescription = SelectedTheme is AppTheme.System
            ? $"Windows is currently set to {effective.ToString().ToLowerInvariant()}"
            : "Match the Windows light or dark setting automatically";
    }

    private void RefreshDevices()
    {
        CardReaderName = DescribeCardReaderName();
        CardReaderState = DescribeCardReaderState();
        DigiVuName = DescribeDigiVuName();
        DigiVuState = DescribeDigiVuState();
    }

    private string DescribeCardReaderName()
    {
        // A reader must be both attached and have a non-blank name; an attached reader without a
        // name is still reported as not detected.
        if (_driverCardReaderService?.ReaderAttached != true || string.IsNullOrWhiteSpace(_driverCardReaderService.ReaderName))
            return "No reader detected";

        return _driverCardReaderService.ReaderName;
    }

    private string DescribeCardReaderState()
    {
        // CardInserted is only consulted once the reader is known to be attached.
        if (_driverCardReaderService?.ReaderAttached != true) return "Plug a PC/SC card reader into a USB port";
        return _driverCardReaderService.CardInserted ? "Connected · card inserted" : "Connected · no card";
    }

    private string DescribeDigiVuName()
    {
        // A non-blank serial number is the only test for a connected DigiVu; the name shows the
        // device type and serial joined by a space.
        var serial = _digiVuReaderService?.DeviceSerialNumber;
        if (string.IsNullOrWhiteSpace(serial)) return "No DigiVu detected";
        return $"{_digiVuReaderService!.DeviceType} {serial}";
    }

    private string DescribeDigiVuState()
    {
        if (string.IsNullOrWhiteSpace(_digiVuReaderService?.DeviceSerialNumber))
            return "Connect a DigiVu to this PC to read vehicle files from it";
        return $"Connected · firmware {_digiVuReaderService!.DeviceVersion}";
    }

    private void RefreshUpdates()
    {
        // Falls back to "unknown" when the formatted version is null.
        CurrentVersion = (_configurationService?.GetAppVersion()).FormatVersion() ?? "unknown";
        // Not awaited: the snooze properties update whenever the preferences finish loading.
        _ = RefreshSnoozeAsync();
    }

    private async Task RefreshSnoozeAsync()
    {
        if (_appPreferencesService is null) return;

        var prefs = await _appPreferencesService.LoadAsync();
        ApplySnooze(prefs?.UpdateBannerSnoozedUntilUtc);
    }

    internal void ApplySnooze(DateTime? snoozedUntilUtc)
    {
        // A snooze counts only when its end lies in the future; null or a past time both read as
        // not snoozed, so an expired snooze disables the clear command.
        UpdateReminderSnoozed = snoozedUntilUtc.HasValue && snoozedUntilUtc.Value > DateTime.UtcNow;
        // The stored UTC time is converted with the display time service, so the text changes when
        // the time zone changes.
        UpdateReminderDescription = UpdateReminderSnoozed
            ? $"Hidden until {_displayTime!.FromUtc(snoozedUntilUtc!.Value):dd MMM yyyy HH:mm}."
            : "You are not currently hiding the update reminder.";
    }

    /// <summary>
    /// May leave LogFolder null when no directory service exists; OpenLogFolder handles the blank
    /// case.
    /// </summary>
    private void RefreshDiagnostics() => LogFolder = _directoryService?.GetLogDirectory()!;

    private void RefreshBranding()
    {
        // The flag brackets all five assignments so none of the On...Changed hooks save during the
        // reload.
        _isPopulatingBranding = true;
        LogoUrl = _configurationService?.LogoUrl ?? string.Empty;
        Slogan = _configurationService?.Slogan ?? string.Empty;
        AccentColour = _configurationService?.AccentColour ?? string.Empty;
        ChromeColour = _configurationService?.ChromeColour ?? string.Empty;
        ChromeTextColour = _configurationService?.ChromeTextColour ?? string.Empty;
        _isPopulatingBranding = false;
    }

    /// <summary>
    /// Each branding hook saves the edit without awaiting and maps a null value to an empty string.
    /// </summary>
    partial void OnLogoUrlChanged(string value)
    {
        if (_isPopulatingBranding) return;
        _ = SaveLogoUrlAsync(value ?? string.Empty);
    }

    /// <summary>
    /// Branding is reapplied only after the new logo URL is stored, so the apply step reads the
    /// saved value.
    /// </summary>
    private async Task SaveLogoUrlAsync(string value)
    {
        if (_configurationService is null) return;
        await _configurationService.SetConfigValueAsync("LogoUrl", value);
        if (_brandingService is not null) await _brandingService.ApplyBrandingAsync();
    }

    partial void OnSloganChanged(string value)
    {
        if (_isPopulatingBranding) return;
        _ = SaveSloganAsync(value ?? string.Empty);
    }

    /// <summary>
    /// The slogan is only stored; unlike the logo, nothing is reapplied here.
    /// </summary>
    private async Task SaveSloganAsync(string value)
    {
        if (_configurationService is null) return;
        await _configurationService.SetConfigValueAsync("Slogan", value);
    }

    partial void OnAccentColourChanged(string value)
    {
        if (_isPopulatingBranding) return;
        _ = SaveAccentColourAsync(value ?? string.Empty);
    }

    private async Task SaveAccentColourAsync(string value)
    {
        if (_configurationService is null) return;

        // The entered colour is normalised before saving, and a null result from normalising is
        // stored as an empty string.
        var stored = AccentService.NormaliseAccent(value) ?? string.Empty;
        await _configurationService.SetConfigValueAsync("AccentColour", stored);
        _accentService?.ApplyAccent();
    }

    partial void OnChromeColourChanged(string value)
    {
        if (_isPopulatingBranding) return;
        _ = SaveChromeColourAsync(value ?? string.Empty);
    }

    private async Task SaveChromeColourAsync(string value)
    {
        if (_configurationService is null) return;

        var stored = AccentService.NormaliseAccent(value) ?? string.Empty;
        await _configurationService.SetConfigValueAsync("ChromeColour", stored);
        _accentService?.ApplyChrome();
    }

    partial void OnChromeTextColourChanged(string value)
    {
        if (_isPopulatingBranding) return;
        _ = SaveChromeTextColourAsync(value ?? string.Empty);
    }

    private async Task SaveChromeTextColourAsync(string value)
    {
        if (_configurationService is null) return;

        var stored = AccentService.NormaliseAccent(value) ?? string.Empty;
        await _configurationService.SetConfigValueAsync("ChromeTextColour", stored);
        _accentService?.ApplyChromeText();
    }

    /// <summary>
    /// Enabled only while UpdateReminderSnoozed is true.
    /// </summary>
    [RelayCommand(CanExecute = nameof(UpdateReminderSnoozed))]
    private async Task ClearUpdateReminder()
    {
        _logger?.Log(LogLevel.Information, "User cleared the update reminder snooze from Settings");

        // The stored snooze is cleared first; ApplySnooze(null) then resets the text and disables
        // this command, even with no preferences service.
        if (_appPreferencesService is not null)
            await _appPreferencesService.UpdateAsync(prefs => prefs.UpdateBannerSnoozedUntilUtc = null);

        ApplySnooze(null);
    }

    [RelayCommand]
    private void RefreshDevicesNow()
    {
        _logger?.Log(LogLevel.Information, "User refreshed the device list from Settings");
        // Asks the reader service to probe again before the device text is re-read.
        _driverCardReaderService?.CheckReader();
        RefreshDevices();
    }

    [RelayCommand]
    private void OpenLogFolder()
    {
        _logger?.Log(LogLevel.Information, "User opened the log folder from Settings");

        // A blank folder shows an alert instead of passing an empty path to the browser service.
        if (string.IsNullOrWhiteSpace(LogFolder))
        {
            _alertService?.DisplayAlert("No log folder", "The log folder could not be located on this PC.", "OK");
            return;
        }

        // The folder path is handed to the browser service to open.
        _browserService?.OpenUrl(LogFolder);
    }
}
