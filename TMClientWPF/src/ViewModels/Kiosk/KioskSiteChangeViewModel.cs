/*
 * Lets a clerk choose the site the kiosk register loads. The site list is read from
 * CompanySettings.Sites on each access. Navigating to the Site screen sends a site-locked kiosk
 * straight back Home; on an unlocked kiosk it raises a change notification so the list is re-read.
 * Selecting a site awaits LoadRegister for that site number, then navigates Home.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Threading.Tasks;
using TMClientWPF.Messages;
using TMClientWPF.Settings;
using TMClientWPF.Service;
using System.Collections.Generic;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.ViewModels.Kiosk
{
    public partial class KioskSiteChangeViewModel : ObservableObject
    {
        private readonly IKioskRegisterService _kioskRegisterService;
        private readonly IConfigurationService _configurationService;

        /// <summary>
        /// A null settings list shows as empty; with no backing field, each notification re-reads
        /// the current settings.
        /// </summary>
        public List<Site> Sites => CompanySettings.Sites ?? [];

        public KioskSiteChangeViewModel(IKioskRegisterService kioskRegisterService, IConfigurationService configurationService)
        {
            _kioskRegisterService = kioskRegisterService;
            _configurationService = configurationService;
            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
        }

        private void OnNavigated(object recipient, KioskNavigationMessage message) {
            // Navigation messages aimed at other screens are ignored.
            if (message.Target != TMClientWPF.Messages.KioskScreen.Site) return;

            // A locked kiosk never shows the site picker; bounce back to the
            // register rather than let the clerk change the siteNo the PIN
            // verification is checked against.
            if (_configurationService.SiteLockType != TMClientWPF.Service.SiteLockType.None) {
                WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(
                    TMClientWPF.Messages.KioskScreen.Home, "KioskSiteChangeViewModel"));
                return;
            }

            // Asks bindings to re-read Sites, since the settings may have changed since the last
            // visit.
            OnPropertyChanged(nameof(Sites));
        }

        [RelayCommand]
        private void GoBack()
        {
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(TMClientWPF.Messages.KioskScreen.Home, "KioskSiteChangeViewModel"));
        }

        [RelayCommand]
        private async Task SelectSite(Site site)
        {
            if (site == null) return;

            // Navigation waits for the load, so an exception here leaves the kiosk on the site
            // screen.
            await _kioskRegisterService.LoadRegister(site.SiteNo);
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(TMClientWPF.Messages.KioskScreen.Home, "KioskSiteChangeViewModel"));
        }
    }
}
