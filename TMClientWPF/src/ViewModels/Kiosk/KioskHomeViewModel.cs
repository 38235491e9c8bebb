using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using System.Windows.Media;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk
{
    /// <summary>
    /// Drives the main kiosk Home screen: navigates to Search for staff and
    /// to Visitor for visitors.
    ///
    /// Holds no kiosk behaviour — just the destinations, the shell's
    /// current site name, the company logo and the reception hours. These
    /// are refreshed when Home is navigated to and after an
    /// <see cref="InstanceConfigUpdatedMessage"/>.
    /// </summary>
    public partial class KioskHomeViewModel : ObservableObject
    {
        private readonly IKioskRegisterService _kioskRegisterService;
        private readonly IBrandingService _brandingService;
        private readonly IConfigurationService _configurationService;

        /// <summary>En dash with a space each side, separating the from and
        /// to times of the reception hours.</summary>
        private const string RECEPTION_HOURS_SEPARATOR = " – ";

        /// <summary>
        /// Has no change notification of its own; the view only re-reads it when OnNavigated raises
        /// it.
        /// </summary>
        public string? CurrentSiteName => _kioskRegisterService.CurrentSiteName;

        public ImageSource? CompanyLogo => _brandingService.CompanyLogo;

        /// <summary>
        /// Derived from CompanyLogo, so it must be raised together with it, as RefreshCompanyLogo
        /// does.
        /// </summary>
        public bool HasCompanyLogo => CompanyLogo != null;

        /// <summary>
        /// "FROM – TO" shown under the logo, or null when either endpoint is
        /// unset/blank — the hours line is hidden unless both endpoints are
        /// present. Both values are trimmed.
        /// </summary>
        public string? ReceptionHours
        {
            get
            {
                string? from = _configurationService.ReceptionHoursFrom;
                string? to = _configurationService.ReceptionHoursTo;
                // Whitespace-only counts as unset. For example, " 08:00 " and "17:30" give "08:00
                // – 17:30", while "08:00" and "  " give null and hide the line.
                if (string.IsNullOrWhiteSpace(from) || string.IsNullOrWhiteSpace(to)) return null;
                return from.Trim() + RECEPTION_HOURS_SEPARATOR + to.Trim();
            }
        }

        public bool HasReceptionHours => ReceptionHours != null;

        public KioskHomeViewModel(
            IKioskRegisterService kioskRegisterService,
            IBrandingService brandingService,
            IConfigurationService configurationService)
        {
            _kioskRegisterService = kioskRegisterService;
            _brandingService = brandingService;
            _configurationService = configurationService;
            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
            WeakReferenceMessenger.Default.Register<InstanceConfigUpdatedMessage>(this, OnInstanceConfigUpdated);
        }

        /// <summary>
        /// Only reacts when Home itself is navigated to, where the shell has
        /// just re-resolved the current site name — so a re-visit shows it
        /// fresh.
        /// </summary>
        private void OnNavigated(object? recipient, KioskNavigationMessage message)
        {
            // Navigation to any other screen is ignored.
            if (message.Target == KioskScreen.Home)
            {
                OnPropertyChanged(nameof(CurrentSiteName));
                RefreshCompanyLogo();
                RefreshReceptionHours();
            }
        }

        /// <summary>
        /// A config update refreshes the logo and hours but not the site name; that is only re-read
        /// on navigation to Home.
        /// </summary>
        private void OnInstanceConfigUpdated(object? recipient, InstanceConfigUpdatedMessage message)
        {
            RefreshCompanyLogo();
            RefreshReceptionHours();
        }

        private void RefreshCompanyLogo()
        {
            OnPropertyChanged(nameof(CompanyLogo));
            OnPropertyChanged(nameof(HasCompanyLogo));
        }

        private void RefreshReceptionHours()
        {
            OnPropertyChanged(nameof(ReceptionHours));
            OnPropertyChanged(nameof(HasReceptionHours));
        }

        [RelayCommand]
        private void GoToEmployee()
        {
            // The staff path goes through Search rather than straight to sign-in.
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Search, nameof(KioskHomeViewModel)));
        }

        [RelayCommand]
        private void GoToVisitor()
        {
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Visitor, nameof(KioskHomeViewModel)));
        }
    }
}
