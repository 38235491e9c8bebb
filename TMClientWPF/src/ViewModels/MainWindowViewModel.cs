using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels;

public partial class MainWindowViewModel : BaseViewModel
{

    private readonly DriverCardReaderViewModel _driverCardReaderViewModel;
    private IBrowserService _browserService;
    private ISessionService _sessionService;
    private IHeartbeatService _heartbeatService;
    private IDriverCardReaderService _driverCardReaderService;

    public ObservableCollection<NavRailItem> NavItems { get; } = [];

    [ObservableProperty]
    private bool _isNotificationVisible;

    [ObservableProperty]
    private string _notificationText;

    /// <summary>
    /// Hosts whether the icon rail is visible. After a successful sign-in
    /// <see cref="Login(object?, LoginMessage)"/> flips it on; logout flips it off.
    /// </summary>
    [ObservableProperty]
    private bool _showNav;

    /// <summary>
    /// Window title composed from the client name and the running version:
    /// "Tachomaster Client — X.Y.Z.W". Falls back to the client name alone when no
    /// version is available.
    /// </summary>
    [ObservableProperty]
    private string _appTitle;

    /// <summary>
    /// Inline label tracking the current theme. Bound to the chrome toggle so the
    /// button reads as the action it will perform ("Light"/"Dark") rather than as a
    /// static brand name. Re-published whenever <see cref="IThemeService.EffectiveThemeChanged"/>
    /// fires.
    /// </summary>
    [ObservableProperty]
    private string _themeToggleLabel;

    /// <summary>
    /// Display name of the signed-in operator (e.g. "Turner, Alex"). Republished whenever
    /// the global <c>CompanySettings.LoggedInUsername</c> changes via
    /// <see cref="HandleCompanySettingsUpdatedMessage"/>.
    /// </summary>
    [ObservableProperty]
    private string _userName;

    /// <summary>
    /// Two-letter monogram derived from <see cref="_userName"/> for the profile avatar
    /// ("TURNER, Alex" → "AT"). Computed alongside the display name.
    /// </summary>
    [ObservableProperty]
    private string _userInitials;

    /// <summary>
    /// Organisation name shown beneath the operator in the chrome header, sourced from
    /// <c>CompanySettings.CompName</c>.
    /// </summary>
    [ObservableProperty]
    private string _orgName;

    /// <summary>
    /// Label describing the current state of the API connection and version check.
    /// Set to "Connecting to API" on start and updated by heartbeat and out-of-date messages.
    /// </summary>
    [ObservableProperty]
    private string _versionApiStatusLabel;

    /// <summary>
    /// Hosts whether the download link should be visible. Hidden when the reported download URL is empty or null,
    /// and only shown once a newer version has been detected by the configuration service's version check.
    /// Clicking the link opens the URL in the system default browser via <see cref="IBrowserService"/>.
    /// </summary>
    [ObservableProperty]
    private bool _showDownloadLink;

    /// <summary>
    /// Hosts the URL to download the client update file from. Populated when the configuration service detects a newer version is
    /// available.
    /// </summary>
    private string _downloadUrl;

    /// <summary>
    /// Hosts whether the running client is out of date.
    /// </summary>
    private bool _appOutOfDate = false;

    [ObservableProperty]
    private RtStatus _versionApiStatus;

    [ObservableProperty]
    private BannerState _bannerState;

    [ObservableProperty]
    private bool _showBanner;

    [ObservableProperty]
    private string _bannerMessage;

    [ObservableProperty]
    private string _bannerDownloadLabel;

    [ObservableProperty]
    private bool _showBannerDownloadAction;

    [ObservableProperty]
    private bool _showBannerSnoozeAction;

    private bool _isBreakingOutOfDate;
    private bool _showUpgradePrompt = true;
    private bool _isApiReachable = true;
    private Version _latestVersion;

    private Version _currentVersion;

    private DateTime? _snoozedUntilUtc;
    private IThemeService _themeService;
    private IConfigurationService _configurationService;
    private IPendingUploadService _pendingUploadService;
    private IAppPreferencesService _appPreferencesService;

    // DefaultSiteUrl is the fallback when the API hasn't surfaced a SiteUrl.
    private const string HelpUrl = "https://clientsite.example/faq/";
    private const string DefaultSiteUrl = "https://www.clientsite.example/";


    public MainWindowViewModel(
        IAlertService alertService,
        INavigationService navigationService,
        ISessionService sessions,
        ILoggingService logger,
        IBrowserService browserService,
        IHeartbeatService heartbeatService,
        IDriverCardReaderService driverCardReaderService,
        IThemeService themeService,
        IConfigurationService configurationService,
        IPendingUploadService pendingUploadService,
        IAppPreferencesService appPreferencesService,
        DriverCardReaderViewModel driverCardReaderViewModel)
        : base(alertService, navigationService, logger, new IService[] { sessions, browserService, heartbeatService, driverCardReaderService, themeService, configurationService, pendingUploadService, appPreferencesService })
    {
        _driverCardReaderViewModel = driverCardReaderViewModel;
    }

    protected override void Initialise(IService[] services)
    {
        _sessionService = services.Get<ISessionService>();
        _browserService = services.Get<IBrowserService>();
        _heartbeatService = services.Get<IHeartbeatService>();
        _driverCardReaderService = services.Get<IDriverCardReaderService>();
        _themeService = services.Get<IThemeService>();
        _configurationService = services.Get<IConfigurationService>();
        _pendingUploadService = services.Get<IPendingUploadService>();
        _appPreferencesService = services.Get<IAppPreferencesService>();

        // Default to connecting state until the heartbeat-driven version check completes so the operator
        // never sees a misleading "up to date" message on first paint.
        VersionApiStatus = RtStatus.Warning;
        VersionApiStatusLabel = "Connecting to API";

        BuildNavItems();
        AppTitle = BuildAppTitle();
        // Read separately from the title so the banner can quote the running version next to the
        // latest one.
        _currentVersion = _configurationService?.GetAppVersion();
        // With no theme service the theme is treated as Light, so the toggle reads "Dark".
        ThemeToggleLabel = LabelForTheme(_themeService?.EffectiveTheme ?? AppTheme.Light);
        if (_themeService != null)
        {
            // Unlike the messenger registrations, this subscription gives the theme service a
            // strong reference to this view model.
            _themeService.EffectiveThemeChanged += OnEffectiveThemeChanged;
        }

        // Load stored preferences in the background so the banner snooze state can be
        // restored.
        _ = LoadStoredPreferencesAsync();

        // WeakReferenceMessenger holds this recipient weakly, and registering the same message
        // type twice for one recipient throws, so Initialise must run only once per instance.
        WeakReferenceMessenger.Default.Register<LoginMessage>(this, Login);
        WeakReferenceMessenger.Default.Register<HeartbeatStatusMessage>(this, HeartbeatStatusChanged);
        WeakReferenceMessenger.Default.Register<AppOutOfDateMessage>(this, AppOutOfDate);
        WeakReferenceMessenger.Default.Register<CompanySettingsUpdatedMessage>(this, HandleCompanySettingsUpdatedMessage);
        WeakReferenceMessenger.Default.Register<NavigationMessage>(this, HandleNavigationMessage);
        WeakReferenceMessenger.Default.Register<FilesUploadedToTGMMessage>(this, HandleFilesUploadedMessage);

        base.Initialise(services);
    }

    protected override void InitialiseForDesigner(IService[] services)
    {
        BuildNavItems();
        AppTitle = "Tachomaster Client";
        ThemeToggleLabel = LabelForTheme(AppTheme.Dark);
        UserName = "Alex Turner";
        UserInitials = "AT";
        OrgName = "Example Transport Ltd";
        ShowNav = true;
        base.InitialiseForDesigner(services);
    }

    private void BuildNavItems()
    {
        // Makes the method idempotent, so calling it again never duplicates the rail entries.
        if (NavItems.Count > 0)
            return;

        NavItems.Add(new NavRailItem("Dashboard", NavigationPage.Home));
        NavItems.Add(new NavRailItem("Driver Card Reader", NavigationPage.DriverCardReader));
        NavItems.Add(new NavRailItem("VU Reader", NavigationPage.VUReader));
        NavItems.Add(new NavRailItem("DigiVu Reader", NavigationPage.DigiVuReader));
        NavItems.Add(new NavRailItem("Uploads Manager", NavigationPage.UploadsManager));
    }

    private string BuildAppTitle()
    {
        var formattedVersion = TachographUtilities.FormatVersion(_configurationService?.GetAppVersion());
        return formattedVersion != null ? $"Tachomaster Client — {formattedVersion}" : "Tachomaster Client";
    }

    /// <summary>
    /// The label names the theme the toggle will switch to, not the current one: Dark → "Light",
    /// Light → "Dark".
    /// </summary>
    private static string LabelForTheme(AppTheme theme) => theme == AppTheme.Dark ? "Light" : "Dark";

    private void OnEffectiveThemeChanged(object? sender, EventArgs e)
    {
        ThemeToggleLabel = LabelForTheme(_themeService.EffectiveTheme);
    }

    [RelayCommand]
    private void Navigate(NavRailItem? item)
    {
        if (item == null)
            return;

        _navigationService.GoToPage(item.Target, "MainWindow.Rail");
    }

    [RelayCommand]
    private void ToggleTheme()
    {
        if (_themeService == null)
            return;

        var next = _themeService.EffectiveTheme == AppTheme.Dark ? AppTheme.Light : AppTheme.Dark;
        _themeService.SetTheme(next);
        // The label is set straight away instead of waiting for EffectiveThemeChanged. The
        // handler, if it fires, writes the same value.
        ThemeToggleLabel = LabelForTheme(next);
    }

    [RelayCommand]
    private void GoToAbout()
    {
        _navigationService.GoToPage(NavigationPage.About, "About");
    }

    [RelayCommand]
    private void GoToSettings()
    {
        _navigationService.GoToPage(NavigationPage.Settings, "Settings");
    }

    [RelayCommand]
    private async void GoToWebsite()
    {
        OpenWebsite();
    }

    [RelayCommand]
    private void GoToHelp()
    {
        _logger.Log(LogLevel.Information, "User clicked Help & FAQ in the navigation rail", nameof(GoToHelp));
        _browserService?.OpenUrl(HelpUrl);
    }

    [RelayCommand]
    private async void GoToLogout()
    {
        Logout();
    }

    [RelayCommand]
    private void DownloadLatestVersion()
    {
        _logger.Log(LogLevel.Information, "User clicked download latest version button in shell screen", nameof(DownloadLatestVersion));

        // With a blank URL the click is only logged and no browser is opened.
        if (!string.IsNullOrWhiteSpace(_downloadUrl))
        {
            _browserService.OpenUrl(_downloadUrl);
        }
    }

    /// <summary>
    /// Opens the configured company website (falling back to <see cref="DefaultSiteUrl"/>)
    /// in the system default browser, then waits briefly.
    /// </summary>
    private async void OpenWebsite()
    {
        // Only null or empty SiteUrl falls back to the default. A whitespace-only value is passed
        // to the browser as is.
        var siteUrl = string.IsNullOrEmpty(Settings.CompanySettings.SiteUrl) ? DefaultSiteUrl : Settings.CompanySettings.SiteUrl;
        _browserService.OpenUrl(siteUrl);

        await Task.Delay(1000);
    }

    private async void Login(object recipient, LoginMessage message)
    {
        ShowNav = true;
        _sessionService.SetSession(message.SessionId, message.Hash);
        // The card reader view model is initialised before CardInserted is read and before
        // ReadCardCommand may be executed.
        _driverCardReaderViewModel.InitialiseService();

        if (_driverCardReaderService.CardInserted)
        {
            // If a card is already inserted (common case for the "logged out → log back in"
            // flow where the smart card stayed in the reader), go straight to the results
            // page and read the card.
            _navigationService.GoToPage(NavigationPage.DriverCardReader, "MainWindow");
            _driverCardReaderViewModel.ReadCardCommand.Execute(this);
        }
        else
        {
            _navigationService.GoToPage(NavigationPage.Home, "MainWindow");
        }
    }

    private void AppOutOfDate(object recipient, AppOutOfDateMessage message)
    {
        // These fields are kept so later heartbeats and banner recomputes can rebuild the same
        // state without the original message.
        _downloadUrl = message.DownloadUrl;
        _appOutOfDate = true;
        _isBreakingOutOfDate = message.IsBreaking;
        _showUpgradePrompt = message.ShowUpgradePrompt;
        _latestVersion = message.LatestVersion;

        // Breaking updates put the client in offline mode until it is updated. Non-breaking
        // updates with an upgrade prompt show the download link; without the prompt the
        // status only mentions that a newer version exists.
        if (message.IsBreaking)
        {
            // The link is shown only when the URL is non-blank. The label still ends with "here:"
            // even when the link is hidden.
            ShowDownloadLink = !string.IsNullOrWhiteSpace(_downloadUrl);
            VersionApiStatusLabel = "Client is out of date. Running in offline mode. Get the latest version here:";
            VersionApiStatus = RtStatus.Error;
        }
        else if (message.ShowUpgradePrompt)
        {
            ShowDownloadLink = !string.IsNullOrWhiteSpace(_downloadUrl);
            VersionApiStatusLabel = "Connected to API. A newer version of this client is available. Get it here:";
            VersionApiStatus = RtStatus.Success;
        }
        else
        {
            ShowDownloadLink = false;
            VersionApiStatusLabel = "Connected to API. A newer version of this client is available.";
            VersionApiStatus = RtStatus.Success;
        }
        RecomputeBanner();
    }

    /// <summary>
    /// Reacts to an API sync event from the heartbeat. Updates the API status indicator and — when the API is
    /// reachable — sends <see cref="ApiSyncSucceededMessage"/> so queued uploads can be flushed.
    /// </summary>
    /// <param name="recipient">WeakReferenceMessenger recipient. Unused.</param>
    /// <param name="message">The heartbeat tick, carrying the reachability status.</param>
    private void HeartbeatStatusChanged(object recipient, HeartbeatStatusMessage message)
    {
        // Reachability is stored before the out-of-date early return so the banner can still
        // switch to OfflineAndOutdated while the out-of-date label is kept.
        _isApiReachable = message.Status;

        if (!_appOutOfDate)
            VersionApiStatus = RtStatus.Info;

        // If the configuration service is asserting the client is out of date, preserve that warning regardless
        // of API reachability — but still fire the sync-succeeded message so the uploads screen can flush.
        if (_appOutOfDate)
        {
            if (message.Status)
            {
                // Sent only when the heartbeat reports the API reachable, so queued uploads are
                // never flushed against an unreachable API. The timestamp is local time, unlike
                // the UTC snooze time.
                WeakReferenceMessenger.Default.Send(new ApiSyncSucceededMessage(DateTime.Now));
            }
            RecomputeBanner();
            return;
        }

        if (message.Status)
        {
            VersionApiStatusLabel = "API is reachable and app is up to date";
            VersionApiStatus = RtStatus.Success;
        }

        // The success label above and this send both depend on the same reachable status. A failed
        // heartbeat overwrites the label with the unreachable text.
        if (message.Status)
        {
            WeakReferenceMessenger.Default.Send(new ApiSyncSucceededMessage(DateTime.Now));
        }
        else
        {
            VersionApiStatusLabel = "API is unreachable";
            VersionApiStatus = RtStatus.Error;
        }

        RecomputeBanner();
    }

    private async Task LoadStoredPreferencesAsync()
    {
        if (_appPreferencesService == null)
        {
            return;
        }

        var prefs = await _appPreferencesService.LoadAsync();
        ApplyStoredPreferences(prefs);
    }

    internal void ApplyStoredPreferences(AppPreferences? prefs)
    {
        // A null preferences object clears any snooze held in memory.
        _snoozedUntilUtc = prefs?.UpdateBannerSnoozedUntilUtc;
        RecomputeBanner();
    }

    internal void RecomputeBanner()
    {
        // Offline-and-outdated needs the client to be out of date as well as offline or breaking.
        // It takes priority over the snooze, so a snoozed operator still sees it. Offline alone,
        // with no out-of-date message yet, falls through to OfflineOnly.
        var offlineAndOutdated = (!_isApiReachable || _isBreakingOutOfDate) && _appOutOfDate;
        var outdatedOnly = _appOutOfDate;
        // The snooze is checked only here, so an expired snooze takes effect at the next recompute
        // (the next heartbeat, out-of-date message or preference load), not at the exact expiry
        // moment.
        var snoozedUntilFuture = _snoozedUntilUtc.HasValue && _snoozedUntilUtc.Value > DateTime.UtcNow;

        BannerState state;
        if (offlineAndOutdated)
        {
            state = BannerState.OfflineAndOutdated;
        }
        else if (outdatedOnly)
        {
            // Reaching this branch means the API is reachable and the update is not breaking, so
            // hiding the banner while snoozed hides no offline warning.
            state = snoozedUntilFuture ? BannerState.None : BannerState.OutdatedOnly;
        }
        else if (!_isApiReachable)
        {
            state = BannerState.OfflineOnly;
        }
        else
        {
            state = BannerState.None;
        }

        BannerState = state;
        ShowBanner = state != BannerState.None;
        BannerMessage = ComposeBannerMessage(state);

        // The action button names the latest version when it is known.
        BannerDownloadLabel = _latestVersion == null
            ? "Download update"
            : $"Download {TachographUtilities.FormatVersion(_latestVersion)}";

        // The download action needs a download URL and a release that is either breaking
        // or asks for the upgrade prompt.
        var downloadable = !string.IsNullOrWhiteSpace(_downloadUrl);
        var shouldPromptClientUpdate = _isBreakingOutOfDate || _showUpgradePrompt;
        // outdatedOnly is simply "out of date", so the download action also appears in the
        // OfflineAndOutdated state. Example: breaking update, API reachable, non-blank URL →
        // banner shown with the download button.
        ShowBannerDownloadAction = outdatedOnly && ShowBanner && downloadable && shouldPromptClientUpdate;
        // Snoozing is offered only for the non-breaking, online case, the same state RemindMeLater
        // accepts.
        ShowBannerSnoozeAction = state == BannerState.OutdatedOnly;
    }

    private string ComposeBannerMessage(BannerState state)
    {
        var currentStr = TachographUtilities.FormatVersion(_currentVersion);
        var latestStr = TachographUtilities.FormatVersion(_latestVersion);

        return state switch
        {
            BannerState.OfflineAndOutdated => latestStr != null
                ? $"Offline mode — this client is version {currentStr}, the current release is {latestStr}. Uploads are queued locally until you update."
                : "Offline mode — this client is out of date. Uploads are queued locally until you update.",
            BannerState.OutdatedOnly => latestStr != null
                ? $"This client is version {currentStr}. Version {latestStr} is available."
                : "A newer version of this client is available.",
            BannerState.OfflineOnly => "Offline mode — the Tachomaster service is unreachable. Uploads are queued locally until the connection returns.",
            _ => string.Empty,
        };
    }

    [RelayCommand]
    private async Task RemindMeLater()
    {
        // Matches ShowBannerSnoozeAction. In any other banner state the command does nothing and
        // stores nothing.
        if (BannerState != BannerState.OutdatedOnly)
        {
            return;
        }

        _logger.Log(LogLevel.Information, "User snoozed the update banner for 24 hours", nameof(RemindMeLater));

        // Local cache is the immediate source of truth so the banner re-evaluates
        // synchronously; the stored preference is updated afterwards.
        var until = DateTime.UtcNow.AddHours(24);
        // The snooze lasts 24 hours from the click and is compared against UtcNow in
        // RecomputeBanner. Example: clicked at 09:00 UTC → hidden until 09:00 UTC the next day,
        // then shown again at the next recompute.
        _snoozedUntilUtc = until;
        RecomputeBanner();

        if (_appPreferencesService != null)
        {
            await _appPreferencesService.UpdateAsync(prefs =>
            {
                prefs.UpdateBannerSnoozedUntilUtc = until;
            });
        }
    }

    /// <summary>
    /// Marks the rail item that matches the broadcast page as active and clears the others.
    /// </summary>
    private void HandleNavigationMessage(object recipient, NavigationMessage message)
    {
        // Exactly one rail item ends up active. A target not on the rail (About, Settings, Login)
        // clears them all.
        foreach (var item in NavItems)
            item.IsActive = item.Target == message.Target;
    }

    /// <summary>
    /// Recounts the Uploads Manager rail badge after files have been uploaded.
    /// </summary>
    private void HandleFilesUploadedMessage(object recipient, FilesUploadedToTGMMessage message)
    {
        RefreshUploadBadge();
    }

    public void RefreshUploadBadge()
    {
        // A missing pending-upload service shows a badge of 0. If the rail has no Uploads Manager
        // item, nothing is updated.
        var count = _pendingUploadService?.GetTotalCount() ?? 0;
        var uploadsItem = NavItems.FirstOrDefault(item => item.Target == NavigationPage.UploadsManager);
        if (uploadsItem != null)
            uploadsItem.BadgeCount = count;
    }

    /// <summary>
    /// Starts the heartbeat loop via the injected service.
    /// </summary>
    /// <param name="reason">Reason passed through to <see cref="IHeartbeatService.StartHeartbeats"/>.</param>
    public void StartHeartbeats(string reason)
    {
        _heartbeatService.StartHeartbeats(reason, false);
    }

    /// <summary>
    /// Refreshes the chrome's operator label and organisation name in response to a
    /// <see cref="CompanySettingsUpdatedMessage"/>, and recounts the upload queue badge.
    /// </summary>
    /// <param name="recipient">WeakReferenceMessenger recipient. Unused.</param>
    /// <param name="message">Sent after the company settings have been updated.</param>
    public void HandleCompanySettingsUpdatedMessage(object recipient, CompanySettingsUpdatedMessage message)
    {
        UserName = Settings.CompanySettings.LoggedInUsername;
        UserInitials = InitialsFrom(Settings.CompanySettings.LoggedInUsername);
        OrgName = Settings.CompanySettings.CompName;
        RefreshUploadBadge();
    }

    /// <summary>
    /// Derives a two-letter monogram from a display name, using the forename and
    /// surname initials ("TURNER, Alex" → "AT"). Falls back to first + last word initials
    /// for a "First Last" string; a single uppercase letter for a one-word name; and an
    /// empty string for blank input.
    /// </summary>
    internal static string InitialsFrom(string name)
    {
        if (string.IsNullOrWhiteSpace(name)) return string.Empty;

        // First is the forename and Second the surname, so initials read forename-first: "Turner,
        // Alex" → "AT", "Turner," → "T".
        var (first, second) = SplitName(name);
        return InitialOf(first) + InitialOf(second);
    }

    private static (string First, string Second) SplitName(string name)
    {
        var comma = name.IndexOf(',');
        if (comma >= 0)
        {
            // "Surname, Forename" — treat the part before the comma as the surname.
            return (name[(comma + 1)..], name[..comma]);
        }

        // TrimEntries together with RemoveEmptyEntries drops runs of spaces, so "Alex  Turner"
        // still splits into two parts.
        var parts = name.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // Middle words are ignored: "Alex J Turner" → ("Alex", "Turner") → "AT". A single word
        // yields one letter: "alex" → "A".
        return parts.Length <= 1 ? (name, string.Empty) : (parts[0], parts[^1]);
    }

    private static string InitialOf(string part)
    {
        // Trimming handles the space after the comma in "Turner, Alex", where the forename part is
        // " Alex".
        var trimmed = part.Trim();
        return trimmed.Length == 0 ? string.Empty : char.ToUpperInvariant(trimmed[0]).ToString();
    }

    private async void Logout()
    {
        var proceedQuestion =
            await _alertService.DisplayConfirmation("Are you sure?", $"You will be logged out.", "Yes", "No");

        if (proceedQuestion)
        {
            // Runs only after the operator confirms. Answering "No" leaves the session and
            // navigation untouched.
            _sessionService.RemoveAll();
            await Task.Delay(1000);
            _navigationService.GoToPage(NavigationPage.Login, "LogoutViewModel.OnNavigatedTo");
            
            // The rail is hidden only after navigating to Login, so it stays visible during the
            // one-second delay.
            ShowNav = false;
        }
    }
}
