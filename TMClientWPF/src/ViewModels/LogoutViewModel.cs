/*
 * Asks the user to confirm logout whenever the page is navigated to. On Yes it removes all session
 * entries, waits one second and goes to the Login page. On No it waits one second and navigates
 * back. The session service is set in the constructor and set again from the services array in
 * Initialise.
 */
using System.Threading.Tasks;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
  public class LogoutViewModel : BaseViewModel
  {
    private ISessionService _sessionService;

    public LogoutViewModel(IAlertService alertService, INavigationService navigationService, ILoggingService logger, ISessionService sessionService) : base(alertService, navigationService, logger, sessionService)
    {
      _sessionService = sessionService;
    }

    protected override void Initialise(IService[] services)
    {
      _sessionService = services.Get<ISessionService>();
      base.Initialise(services);
    }

    protected override void InitialiseForDesigner(IService[] services)
    {
      base.InitialiseForDesigner(services);
    }

    public override async void OnNavigatedTo(string path)
    {
      if (await _alertService.DisplayConfirmation("Are you sure?", "You will be logged out.", "Yes", "No"))
      {
        _sessionService.RemoveAll();

        // The same one-second wait runs on both branches before navigating.
        await Task.Delay(1000);

        _navigationService.GoToPage(NavigationPage.Login, $"{nameof(LogoutViewModel)}.{nameof(OnNavigatedTo)}");
      }
      else
      {
        await Task.Delay(1000);

        _navigationService.NavigateBack($"{nameof(LogoutViewModel)}.{nameof(OnNavigatedTo)}");
      }
    }
  }
}
