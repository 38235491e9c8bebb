/*
 * Opens a website in the browser when this page is navigated to, then navigates back. The URL
 * comes from CompanySettings.SiteUrl, or a fixed default when that setting is empty or whitespace.
 */
using TMClientWPF.Service;
using TMClientWPF.Settings;

namespace TMClientWPF.ViewModels
{
    public class GoToWebsiteViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only in Initialise, so OnNavigatedTo relies on Initialise having run first.
        /// </summary>
        private IBrowserService _browserService;

        public GoToWebsiteViewModel(IAlertService alertService, INavigationService navigationService, ILoggingService logger, IBrowserService browserService) 
            : base(alertService, navigationService, logger, browserService)
        {
        }

        protected override void Initialise(IService[] services)
        {
            _browserService = services.Get<IBrowserService>();

            base.Initialise(services);
        }

        /// <summary>
        /// Only forwards to the base, so _browserService stays unset on this path.
        /// </summary>
        protected override void InitialiseForDesigner(IService[] services)
        {
            base.InitialiseForDesigner(services);
        }

        public override async void OnNavigatedTo(string path) 
        {
            // Use configured URL from settings, falling back to default if not set
            var siteUrl = string.IsNullOrWhiteSpace(CompanySettings.SiteUrl) ? "https://www.vendor-site.example/" : CompanySettings.SiteUrl;
            _browserService.OpenUrl(siteUrl);

            // Give a moment for the URL to open before navigating back
            await System.Threading.Tasks.Task.Delay(1000);
            // Runs one second after OpenUrl, because the method awaits that delay first.
            _navigationService.NavigateBack("GoToWebsiteViewModel.OnNavigatedTo");
        }
    }
}
