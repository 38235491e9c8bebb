/*
 * Backs the kiosk's settings menu. Most commands only send a KioskNavigationMessage naming a
 * target screen and this class as sender; the screen switch itself is left to whoever receives it.
 * LogOut sends a logout request instead. The class also listens for navigation messages, so
 * arriving on Config refreshes the site name and the time zone picker. CanChangeSite and
 * CanChangeMonitor are recomputed from the configuration and monitor services on every read.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Service;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels.Kiosk
{
    /// <summary>
    /// The kiosk's hidden settings menu: appearance, timezone, site, monitor,
    /// PIN, branding, history, closing the kiosk and logging out.
    /// </summary>
    public partial class KioskConfigViewModel : ObservableObject
    {
        private readonly IConfigurationService _configurationService;
        private readonly IKioskRegisterService _kioskRegisterService;
        private readonly IThemeService _themeService;
        private readonly IMonitorService _monitorService;

        public TimeZonePickerViewModel TimeZonePicker { get; }

        public bool CanChooseTimeZone => true;

        public KioskConfigViewModel(IConfigurationService configurationService,
            IKioskRegisterService kioskRegisterService,
            IThemeService themeService,
            IMonitorService monitorService, IDisplayTimeService displayTime)
        {
            TimeZonePicker = new TimeZonePickerViewModel(displayTime);
            _configurationService = configurationService;
            _kioskRegisterService = kioskRegisterService;
            _themeService = themeService;
            _monitorService = monitorService;

            // Writing the backing field directly sets the starting icon without raising a change
            // notification during construction.
            _themeIcon = ThemeIconFor(_themeService.CurrentTheme);

            // Refresh the site name each time this menu is opened.
            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
        }

        private void OnNavigated(object recipient, KioskNavigationMessage message)
        {
            // The registration receives every navigation message, including the ones this class
            // sends itself, so only arrivals on Config trigger a refresh.
            if (message.Target != KioskScreen.Config)
                return;

            // CurrentSiteName has no stored value, so raising the change by hand is the only way
            // bindings re-read it after a site change.
            OnPropertyChanged(nameof(CurrentSiteName));
            TimeZonePicker.Refresh();
        }

        public string CurrentSiteName => _kioskRegisterService.CurrentSiteName;

        /// <summary>A kiosk the admin has locked to its site cannot change it.</summary>
        public bool CanChangeSite => _configurationService.SiteLockType == SiteLockType.None;

        /// <summary>With one display there is no other monitor to move to.</summary>
        public bool CanChangeMonitor => _monitorService.GetMonitors().Count > 1;

        /// <summary>
        /// Dark maps to "☀"; any other theme maps to "☽". This matches ToggleTheme, which treats
        /// every non-Dark theme as light.
        /// </summary>
        private static string ThemeIconFor(AppTheme theme) =>
            theme == AppTheme.Dark ? "☀" : "☽";

        [ObservableProperty]
        private string _themeIcon;

        [RelayCommand]
        private void ToggleTheme()
        {
            // Any theme other than Dark switches to Dark, so the toggle alternates Light and Dark.
            var next = _themeService.CurrentTheme == AppTheme.Dark ? AppTheme.Light : AppTheme.Dark;
            _themeService.SetTheme(next);
            // Setting the generated property raises change notification. The icon is computed from
            // the requested theme, not re-read from the service.
            ThemeIcon = ThemeIconFor(next);
        }

        [RelayCommand]
        private void ChangeSite() =>
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Site, nameof(KioskConfigViewModel)));

        [RelayCommand]
        private void ChangeMonitor() =>
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Monitor, nameof(KioskConfigViewModel)));

        [RelayCommand]
        private void ChangePin() =>
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.ChangePin, nameof(KioskConfigViewModel)));

        [RelayCommand]
        private void ChangeBranding() =>
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Branding, nameof(KioskConfigViewModel)));

        [RelayCommand]
        private void OpenHistory() =>
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.History, nameof(KioskConfigViewModel)));

        /// <summary>
        /// This only opens the confirmation screen; nothing is stopped here.
        /// </summary>
        [RelayCommand]
        private void CloseApp() =>
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.CloseConfirm, nameof(KioskConfigViewModel)));

        /// <summary>
        /// This uses a different message type, so OnNavigated ignores it and no screen is named.
        /// </summary>
        [RelayCommand]
        private void LogOut() =>
            WeakReferenceMessenger.Default.Send(new KioskLogoutRequestedMessage());

        [RelayCommand]
        private void Back() =>
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskConfigViewModel)));
    }
}
