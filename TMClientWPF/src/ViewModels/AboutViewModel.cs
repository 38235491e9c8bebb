/*
 * Fills the About screen's release, account and environment facts from the configuration service,
 * company settings and runtime information, and keeps them current. Initialise picks the services
 * out of the array the constructor gives the base class, populates build and account facts, then
 * registers for out-of-date and company-settings messages. An out-of-date message records the
 * latest version and download link and decides whether the download action shows. Each navigation
 * re-reads account facts and, unless an update was reported, replaces "Checking…" with the local
 * version. Copying diagnostics joins these facts with card-reader and DigiVu status as text for
 * the clipboard.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using System.Runtime.InteropServices; // RuntimeInformation
using System.Text;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.Settings;

namespace TMClientWPF.ViewModels
{
    /// <summary>
    /// Shows the release, account and support facts on the About screen and lets the
    /// user download an update or copy diagnostics for support.
    /// </summary>
    public partial class AboutViewModel : BaseViewModel
    {
        // ---- marketing destinations ----
        public const string RoadrunnerUrl = "https://www.vendor.example/products/roadrunner/";
        public const string CheckmasterUrl = "https://www.checks.example";
        public const string PredriveUrl = "https://www.drivertraining.example";
        public const string DotTrackingUrl = "https://www.tracking.example";

        // ---- services ----
        private IAboutService _aboutService;
        /// <summary>
        /// Set in Initialise, not the constructor; the methods below reach these through ?. or a
        /// null check, so a missing service gives a fallback text instead of an exception.
        /// </summary>
        private IConfigurationService _configurationService;
        private IBrowserService _browserService;
        private IClipboardService _clipboardService;
        private IDriverCardReaderService _driverCardReaderService;
        private IDigiVuReaderService _digiVuReaderService;

        // ---- release facts ----
        [ObservableProperty]
        private string _version;

        [ObservableProperty]
        private string _build;

        /// <summary>
        /// Stays "Checking…" until an out-of-date message or the first navigation replaces it.
        /// </summary>
        [ObservableProperty]
        private string _latestRelease = "Checking…";

        /// <summary>
        /// Only OnAppOutOfDate sets this, and nothing in this class sets it back to false, so once
        /// an update is reported navigation no longer overwrites LatestRelease.
        /// </summary>
        [ObservableProperty]
        private bool _updateAvailable;

        /// <summary>
        /// True only when a download link exists and the message was breaking or asked for an
        /// upgrade prompt.
        /// </summary>
        [ObservableProperty]
        private bool _showDownloadAction;

        [ObservableProperty]
        private string _downloadLabel = "Download update";

        // ---- account facts ----
        [ObservableProperty]
        private string _licensedTo;

        [ObservableProperty]
        private string _signedInAs;

        [ObservableProperty]
        private string _installedAt;

        [ObservableProperty]
        private string _instanceKey;

        [ObservableProperty]
        private string _operatingSystem;

        [ObservableProperty]
        private string _supportTelephone = "01632 960000";

        /// <summary>
        /// SupportEmailMailto is computed, so setting this field must also raise its change
        /// notification.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(SupportEmailMailto))]
        private string _supportEmail = "feedback@support.example";

        /// <summary>The support address as a mail link, or null when there is none.</summary>
        public string? SupportEmailMailto =>
            !string.IsNullOrWhiteSpace(SupportEmail) ? "mailto:" + SupportEmail : null;

        [ObservableProperty]
        private string _copyright;

        // URL the latest release can be downloaded from
        private string? _downloadUrl;
        /// <summary>
        /// Overwritten together with _downloadUrl by each out-of-date message; only the latest one
        /// counts.
        /// </summary>
        private Version? _latestVersion;

        /// <summary>
        /// The services go to the base class as one array and are only picked out in Initialise, so
        /// the constructor body is empty.
        /// </summary>
        public AboutViewModel(IAboutService aboutService,
                              IAlertService alertService, INavigationService navigationService,
                              ILoggingService logger, IConfigurationService configurationService,
                              IBrowserService browserService, IClipboardService clipboardService,
                              IDriverCardReaderService driverCardReaderService,
                              IDigiVuReaderService digiVuReaderService)
            : base(alertService, navigationService, logger, new IService[] { aboutService, configurationService,
                   browserService, clipboardService, driverCardReaderService, digiVuReaderService })
        {
        }

        /// <summary>
        /// Services are assigned first because both Populate methods read _configurationService;
        /// facts are filled before registering so a message handler never meets empty fields.
        /// </summary>
        protected override void Initialise(IService[] services)
        {
            _aboutService = services.Get<IAboutService>();
            _configurationService = services.Get<IConfigurationService>();
            _browserService = services.Get<IBrowserService>();
            _clipboardService = services.Get<IClipboardService>();
            _driverCardReaderService = services.Get<IDriverCardReaderService>();
            _digiVuReaderService = services.Get<IDigiVuReaderService>();

            PopulateBuildFacts();
            PopulateAccountFacts();

            // The messenger holds this recipient weakly, so registration alone does not keep the
            // view model alive.
            WeakReferenceMessenger.Default.Register<AppOutOfDateMessage>(this, OnAppOutOfDate);
            WeakReferenceMessenger.Default.Register<CompanySettingsUpdatedMessage>(this, OnCompanySettingsUpdated);

            base.Initialise(services);
        }

        /// <summary>
        /// Fixed sample values for the designer; no service is consulted.
        /// </summary>
        protected override void InitialiseForDesigner(IService[] services)
        {
            Version = "5.2.1";
            Build = "5.2.1.4418 · .NET 8.0";
            LatestRelease = "5.4.0";
            UpdateAvailable = true;
            ShowDownloadAction = true;
            DownloadLabel = "Download 5.4.0";
            LicensedTo = "Example Transport Ltd · account 44127";
            SignedInAs = "Alex Turner";
            InstalledAt = @"C:\Program Files\Velvovex\Tachomaster Client";
            OperatingSystem = "Windows 10 Pro 10.0.19045";
            InstanceKey = "114796";
            Copyright = $"© {System.DateTime.Now.Year} Velvovex Computer Systems Ltd. Tachomaster is a registered trade mark.";
            base.InitialiseForDesigner(services);
        }

        // ---------------------------------------------------------------- facts

        private void PopulateBuildFacts()
        {
            // version is null when the service is missing or returns none; FormatVersion is then
            // given null and "unknown" covers a null result.
            var version = _configurationService?.GetAppVersion();
            Version = version.FormatVersion() ?? "unknown";
            // E.g. version 5.2.1.4418 gives "5.2.1.4418 · .NET 8.0…"; with no version only the
            // framework description shows.
            Build = version != null
                ? $"{version} · {RuntimeInformation.FrameworkDescription}"
                : RuntimeInformation.FrameworkDescription;

            OperatingSystem = RuntimeInformation.OSDescription;
            // BaseDirectory normally ends with a separator; trimming turns "C:\App\" into
            // "C:\App".
            InstalledAt = System.AppContext.BaseDirectory?.TrimEnd(System.IO.Path.DirectorySeparatorChar);
            Copyright = $"© {System.DateTime.Now.Year} Velvovex Computer Systems Ltd. Tachomaster is a registered trade mark.";
            // Reset here because this runs at Initialise, before any version check could have
            // answered.
            LatestRelease = "Checking…";
        }

        private void PopulateAccountFacts()
        {
            // No account code gives the company name alone; otherwise e.g. "Example Transport Ltd
            // · account 44127".
            LicensedTo = string.IsNullOrWhiteSpace(CompanySettings.CompCode)
                ? CompanySettings.CompName
                : $"{CompanySettings.CompName} · account {CompanySettings.CompCode}";

            SignedInAs = CompanySettings.LoggedInUsername;

            // "NEW" when there is no instance key or no configuration service.
            InstanceKey = _configurationService?.GetInstanceKey()?.ToString() ?? "NEW";

            SupportTelephone = CompanySettings.SupportTelOrDefault;
            SupportEmail = CompanySettings.SupportEmailOrDefault;
        }

        /// <summary>
        /// Only account facts depend on company settings, so build facts are left alone.
        /// </summary>
        private void OnCompanySettingsUpdated(object recipient, CompanySettingsUpdatedMessage message)
            => PopulateAccountFacts();

        private void OnAppOutOfDate(object recipient, AppOutOfDateMessage message)
        {
            _latestVersion = message.LatestVersion;
            _downloadUrl = message.DownloadUrl;

            UpdateAvailable = true;
            // With no LatestVersion the text stays generic and the label falls back to "Download
            // update".
            LatestRelease = _latestVersion.FormatVersion() ?? "A newer version is available";
            DownloadLabel = _latestVersion != null ? $"Download {_latestVersion.FormatVersion()}" : "Download update";
            // An update can be flagged with no download button: UpdateAvailable is true but this
            // stays false without a link or a breaking/prompt flag.
            ShowDownloadAction = !string.IsNullOrWhiteSpace(_downloadUrl)
                && (message.IsBreaking || message.ShowUpgradePrompt);
        }

        /// <summary>Refresh the page's facts each time it is shown, since the user's account or server settings may have changed.</summary>
        public override void OnNavigatedTo(string path)
        {
            base.OnNavigatedTo(path);
            // Account facts are re-read on every visit because company settings can change while
            // the page is not shown.
            PopulateAccountFacts();

            // The latest-release fact is only decided by the version check; without one, fall back
            // to what we know locally rather than leaving the "Checking…" text stuck on screen.
            if (!UpdateAvailable)
            {
                // E.g. "5.2.1 — up to date"; a later out-of-date message overwrites this.
                LatestRelease = Version + " — up to date";
            }
        }

        // --------------------------------------------------------------- commands

        [RelayCommand]
        private void Download()
        {
            // Logged on every click, even when no link was recorded.
            _logger?.Log(LogLevel.Information, "User clicked the download update button on the About screen");

            // With no link from an out-of-date message the click does nothing further.
            if (!string.IsNullOrWhiteSpace(_downloadUrl))
            {
                _browserService?.OpenUrl(_downloadUrl);
            }
        }

        [RelayCommand]
        private void OpenUrl(string url)
        {
            // Blank URLs are ignored rather than passed to the browser service.
            if (!string.IsNullOrWhiteSpace(url))
            {
                _browserService?.OpenUrl(url);
            }
        }

        [RelayCommand]
        private void CopyDiagnostics()
        {
            _logger?.Log(LogLevel.Information, "User copied diagnostics from the About screen");

            // A missing clipboard service counts as failure via ?? false, so the user always gets
            // one of the two alerts when the alert service exists.
            if (_clipboardService?.SetText(BuildDiagnostics()) ?? false)
            {
                _alertService?.DisplayAlert("Copied",
                    "Diagnostics have been copied to the clipboard. Paste them into your email or chat with support.", "OK");
            }
            else
            {
                _alertService?.DisplayAlert("Could not copy",
                    "The clipboard was unavailable. Another program may be holding it open — try again in a moment.", "OK");
            }
        }

        /// <summary>The environment facts support needs when diagnosing a report, as plain text.</summary>
        internal string BuildDiagnostics()
        {
            // Reads the current property values, so the text matches what the screen shows at that
            // moment; labels are padded so values line up.
            var builder = new StringBuilder();
            builder.AppendLine("Tachomaster Client diagnostics");
            builder.AppendLine($"Version:      {Version}");
            builder.AppendLine($"Build:        {Build}");
            builder.AppendLine($"Latest:       {LatestRelease}");
            builder.AppendLine($"OS:           {OperatingSystem}");
            builder.AppendLine($"Installed at: {InstalledAt}");
            builder.AppendLine($"Instance key: {InstanceKey}");
            builder.AppendLine($"Licensed to:  {LicensedTo}");
            builder.AppendLine($"Signed in as: {SignedInAs}");
            builder.AppendLine($"Card reader:  {DescribeCardReader()}");
            builder.AppendLine($"DigiVu:       {DescribeDigiVu()}");
            return builder.ToString();
        }

        private string DescribeCardReader()
        {
            // A missing service and a detached reader both read as "not connected".
            if (_driverCardReaderService == null || !_driverCardReaderService.ReaderAttached)
            {
                return "not connected";
            }

            // An attached reader without a name is described as "connected".
            var name = string.IsNullOrWhiteSpace(_driverCardReaderService.ReaderName)
                ? "connected"
                : _driverCardReaderService.ReaderName;

            // E.g. a reader named "R1" holding a card gives "R1 (card inserted)".
            return _driverCardReaderService.CardInserted ? name + " (card inserted)" : name;
        }

        private string DescribeDigiVu()
        {
            // A device counts as connected only when it reports a non-blank serial number.
            var serial = _digiVuReaderService?.DeviceSerialNumber;
            if (string.IsNullOrWhiteSpace(serial))
            {
                return "not connected";
            }

            // Gives "<type> <serial> (firmware <version>)" from the device's own properties.
            return $"{_digiVuReaderService.DeviceType} {serial} (firmware {_digiVuReaderService.DeviceVersion})";
        }
    }

    /// <summary>A design-time-only default-constructible About view model for the XAML designer.</summary>
    internal class AboutViewModelDT : AboutViewModel
    {
        /// <summary>
        /// All nine services are null; every consumer in this class tolerates a null service.
        /// </summary>
        public AboutViewModelDT() : base(null, null, null, null, null, null, null, null, null) { }
    }
}
