using System.Windows;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Serilog;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using VersionInfo = TMClientWPF.VersionInfo;

namespace TMClientWPF.ViewModels.Kiosk;

/// <summary>
/// Per-window ViewModel for KioskWindow (the dedicated kiosk shell). Owns the
/// chrome props (version + client id in the footer) and the live header
/// widgets (clock / on-site count / card-reader health) plus the
/// navigation state.
/// </summary>
public partial class KioskWindowViewModel : ObservableObject
{
    /// <summary>
    /// Shown whenever the configured slogan is null, empty or whitespace.
    /// </summary>
    private const string DefaultSlogan = "Fleetline · Innovate. Integrate. Secure.";

    private readonly IKioskRegisterService _kioskRegisterService;
    private readonly IConfigurationService _configurationService;
    private readonly IDriverCardReaderService _driverCardReaderService;
    private readonly IHeartbeatService _heartbeatService;
    private readonly IDisplayTimeService _displayTime;

    [ObservableProperty] private KioskScreen _currentScreen = KioskScreen.Home;
    [ObservableProperty] private string _version;
    [ObservableProperty] private string _clientId;
    [ObservableProperty] private bool _chromeVisible = true;

    /// <summary>
    /// Live card-reader health for the footer indicator. Updated by the
    /// ReaderAttachedMessage / ReaderRemovedMessage / CardReaderStatusMessage
    /// subscriptions registered in the constructor, so the indicator
    /// reflects the DriverCardReaderService state without polling.
    /// </summary>
    [ObservableProperty,
     NotifyPropertyChangedFor(nameof(CardReaderStatusText))]
    private bool _cardReaderReady;

    /// <summary>Human label rendered next to the card-reader dot in the footer.</summary>
    public string CardReaderStatusText => CardReaderReady ? "Ready" : "Not ready";

    /// <summary>
    /// Currently on site, derived from the last accepted register.
    /// </summary>
    public int OnSiteCount => _kioskRegisterService.OnSiteCount;

    /// <summary>Distinct enrolled employees in the same accepted register snapshot.</summary>
    public int TotalEmployees => _kioskRegisterService.Employees.Count;

    /// <summary>
    /// Header-bar label that appears only when the header is rendering from
    /// a saved register snapshot. Empty when no saved snapshot is in use so
    /// the header looks unchanged.
    /// </summary>
    public string SavedRegisterNote
    {
        get
        {
            // When there is no snapshot timestamp, this returns an empty string, so the header
            // shows no offline text.
            if (_kioskRegisterService.SavedRegisterAsOf is not { } asOf)
            {
                return string.Empty;
            }

            // The timestamp is UTC and is converted for display. The format is day/month then
            // 24-hour time, such as "03/06 15:05".
            return $"Offline · register as of {_displayTime.FromUtc(asOf):dd/MM HH:mm}";
        }
    }

    public DateTime ClockNow => _displayTime.Now;

    /// <summary>True when the offline-snapshot label should be visible.</summary>
    public bool HasSavedRegisterNote => _kioskRegisterService.SavedRegisterAsOf.HasValue;

    /// <summary>
    /// This is re-read on every get. An InstanceConfigUpdatedMessage raises the change so a new
    /// value appears.
    /// </summary>
    public string Slogan => string.IsNullOrWhiteSpace(_configurationService.Slogan)
        ? DefaultSlogan
        : _configurationService.Slogan;

    public KioskWindowViewModel(
        IKioskRegisterService kioskRegisterService,
        IConfigurationService configurationService,
        IDriverCardReaderService driverCardReaderService,
        IHeartbeatService heartbeatService,
        IDisplayTimeService displayTime)
    {
        _displayTime = displayTime;
        _kioskRegisterService = kioskRegisterService;
        _configurationService = configurationService;
        _driverCardReaderService = driverCardReaderService;
        _heartbeatService = heartbeatService;

        Version = VersionInfo.GetAppVersion();
        // Shows "NEW" until an instance key exists. OnInstanceKeyChanged replaces it later.
        ClientId = _configurationService.GetInstanceKey()?.ToString() ?? "NEW";
        // Seeded from the service's current state, so the indicator is right before any reader
        // message arrives.
        CardReaderReady = _driverCardReaderService.ReaderAttached;

        // HeartbeatService surfaces instance-key publishes here so the
        // footer reflects the updated id. Dispatcher-marshalled because
        // InstanceKeyChanged may be raised off the UI thread.
        _heartbeatService.InstanceKeyChanged += OnInstanceKeyChanged;

        // Recipients are weakly referenced, so these subscriptions do not keep the window view
        // model alive.
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);

        // Repaint the header widgets whenever the register is refreshed.
        WeakReferenceMessenger.Default.Register<RegisterRefreshedMessage>(this, OnRegisterRefreshed);

        // Live card-reader health for the footer indicator.
        WeakReferenceMessenger.Default.Register<ReaderAttachedMessage>(this, OnReaderAttached);
        WeakReferenceMessenger.Default.Register<ReaderRemovedMessage>(this, OnReaderRemoved);
        WeakReferenceMessenger.Default.Register<CardReaderStatusMessage>(this, OnReaderStatusChanged);
        WeakReferenceMessenger.Default.Register<InstanceConfigUpdatedMessage>(this, OnInstanceConfigUpdated);

        // Repaint the header labels the moment the display time-zone mode
        // is changed at runtime.
        WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(this,
            (_, _) => UiThread.Post(NotifyHeaderProperties));
    }

    private void OnInstanceKeyChanged(int instanceKey)
    {
        // With no application or dispatcher, or when already on the UI thread, the value is set
        // directly.
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null || dispatcher.CheckAccess())
        {
            ClientId = instanceKey.ToString();
        }
        else
        {
            // Invoke is synchronous. The raising thread waits until the UI thread has set
            // ClientId.
            dispatcher.Invoke(() => ClientId = instanceKey.ToString());
        }
    }

    // Attaching a reader marks it Ready; removal forces "Not ready".
    private void OnReaderAttached(object recipient, ReaderAttachedMessage message)
    {
        CardReaderReady = true;
    }

    private void OnReaderRemoved(object recipient, ReaderRemovedMessage message)
    {
        CardReaderReady = false;
    }

    private void OnReaderStatusChanged(object recipient, CardReaderStatusMessage message)
    {
        // Failures can be transient (one stall); only a confirmed
        // reader-not-ready signal flips the indicator off here.
        if (message.Status == CardReaderStatus.NoReader)
        {
            CardReaderReady = false;
        }
    }

    private void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        // Hide the shared chrome while the dedicated search keyboard is on
        // screen, so the keyboard reads as the focal region.
        ChromeVisible = message.Target != KioskScreen.Search;

        // Returning Home refreshes the header widgets.
        if (message.Target == KioskScreen.Home)
        {
            // The header values read the register service and raise no change themselves. They
            // repaint only on Home navigation, a register refresh or a time-zone change.
            NotifyHeaderProperties();
        }
    }

    private void OnRegisterRefreshed(object recipient, RegisterRefreshedMessage message)
    {
        NotifyHeaderProperties();
    }

    private void OnInstanceConfigUpdated(object recipient, InstanceConfigUpdatedMessage message)
    {
        OnPropertyChanged(nameof(Slogan));
    }

    private void NotifyHeaderProperties()
    {
        // Any new header property that reads the register service must be added here, or it will
        // not repaint.
        OnPropertyChanged(nameof(OnSiteCount));
        OnPropertyChanged(nameof(TotalEmployees));
        OnPropertyChanged(nameof(SavedRegisterNote));
        OnPropertyChanged(nameof(HasSavedRegisterNote));
    }

    // Fired by the kiosk main menu tile: route to the Register screen via the
    // KioskNavigationMessage pattern.
    [RelayCommand]
    private void ViewRegister()
    {
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.Register, nameof(KioskWindowViewModel)));
    }

    [RelayCommand]
    private void OpenConfig()
    {
        // Configuration is reached only through the ExitPin screen.
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.ExitPin, nameof(KioskWindowViewModel)));
    }
}
