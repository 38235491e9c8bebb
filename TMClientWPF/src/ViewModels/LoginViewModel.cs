/*
 * Signs the user in by opening the configured login page in the default browser and waiting for a
 * LoginMessage sent through the weak-reference messenger. Initialise takes the services from the
 * array, formats the version text and registers the message handler. Login shows the spinner and
 * awaits StartLoginProcessAsync, which stores a fresh TaskCompletionSource in a field. Either the
 * message handler completes it with success, the session id and the hash, or a five-minute timeout
 * completes it with failure. Both paths use TrySetResult, so whichever runs first decides the
 * result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
  using Serilog;
  using System.Diagnostics.CodeAnalysis;

  public partial class LoginViewModel : BaseViewModel
  {
    private ILoginService _loginService;
    private IDirectoryService _directoryService;
    private IConfigurationService _configurationService;
    private IBrowserService _browserService;
    private const string HelpUrl = "https://help.example/faq/";

    /// <summary>
    /// Null until the first login attempt and replaced on each one; HandleLoginMessage and the
    /// timeout callback read it when they run.
    /// </summary>
    private TaskCompletionSource<LoginResult> _loginTaskCompletionSource;

    [ObservableProperty]
    private bool _loginTypeIsUser;

    [ObservableProperty]
    private bool _loginTypeIsWorker;

    [ObservableProperty]
    private string _email;
    [ObservableProperty]
    private string _password;

    [ObservableProperty]
    private bool _showLoginSpinner;

    [ObservableProperty]
    private string _version;

    [ObservableProperty]
    private string _supportTelephone = "01632 960000";

    public LoginViewModel(IAlertService alertService, ILoginService loginService, INavigationService navigationService, ILoggingService logger, IDirectoryService directoryService, IConfigurationService configurationService, IBrowserService browserService) : base(alertService, navigationService, logger, loginService, directoryService, configurationService, browserService)
    {
    }
    protected override void Initialise(IService[] services)
    {
      // These fields are filled here from the services array, not from the constructor arguments.
      _loginService = services.Get<ILoginService>();
      _directoryService = services.Get<IDirectoryService>();
      _configurationService = services.Get<IConfigurationService>();
      _browserService = services.Get<IBrowserService>();
      // The ?? fallback leaves Version empty when FormatVersion returns null.
      Version = TachographUtilities.FormatVersion(_configurationService?.GetAppVersion()) ?? string.Empty;

      // The handler has to be registered before any browser sign-in returns, or the pending
      // attempt would only end by timeout.
      WeakReferenceMessenger.Default.Register<LoginMessage>(this, HandleLoginMessage);

      base.Initialise(services);
    }

    private void HandleLoginMessage(object recipient, LoginMessage message)
    {
      ShowLoginSpinner = false;
      // TrySetResult leaves an attempt that is already completed unchanged, so a message arriving
      // after the timeout only hides the spinner.
      _loginTaskCompletionSource?.TrySetResult(new LoginResult { IsSuccess = true, SessionId = message.SessionId, Token = message.Hash });
    }

    protected override void InitialiseForDesigner(IService[] services)
    {
      // Fixed version text, so the view has something to show without a configuration service.
      this.Version = "5.2.1";
      base.InitialiseForDesigner(services);
    }

    [RelayCommand]
    private void OpenHelp()
    {
      _logger?.Log(LogLevel.Information, "User clicked Help & FAQ on the login screen");
      // Does nothing when no browser service was resolved.
      _browserService?.OpenUrl(HelpUrl);
    }

    [RelayCommand]
    protected void Back()
    {
      _logger.Log(LogLevel.Information, "User clicked back button in login screen.");
      // Back ends the whole application rather than navigating to another page.
      Application.Current.Shutdown();
    }

    [RelayCommand]
    private async void Login()
    {
      // The LoginMessage handler hides the spinner; a failed or timed-out attempt hides it below.
      this.ShowLoginSpinner = true;
      _logger.Log(LogLevel.Information, "User clicked login button in login screen.");
      var result = await StartLoginProcessAsync();
      // Only failure hides the spinner here; on success the message handler has already hidden it.
      if (result == null || !result.IsSuccess)
      {
        _logger.Log(LogLevel.Warning, "Login did not complete successfully.");
        this.ShowLoginSpinner = false;
      }
    }

    private async Task<LoginResult> StartLoginProcessAsync()
    {
      _loginTaskCompletionSource = new TaskCompletionSource<LoginResult>(); // Create a TaskCompletionSource to manage the async result

      var requestId = Guid.NewGuid().ToString("N");

      // The return address is URI-escaped so it can be passed as the value of the returnUrl query
      // parameter.
      var loginRedirect = Uri.EscapeDataString("tmclient-desktop://auth/complete-signin?sid=nnnnn&hash=xxxxxxxxx");

      var loginUrl = _configurationService.GetLoginUrl() + $"?returnUrl=" + loginRedirect;

      // Open the login URL in the default browser
      Process.Start(new ProcessStartInfo
      {
        FileName = loginUrl,
        UseShellExecute = true
      });

      // Set a timeout for the login process (optional)
      var timeoutCts = new System.Threading.CancellationTokenSource(TimeSpan.FromMinutes(5));
      // After five minutes this completes the attempt with IsSuccess false, unless a LoginMessage
      // completed it first.
      timeoutCts.Token.Register(() => _loginTaskCompletionSource?.TrySetResult(new LoginResult { IsSuccess = false }));

      // Wait for login completion
      return await _loginTaskCompletionSource.Task;
    }
  }

  /// <summary>
  /// SessionId and Token are set only on success, from the message's SessionId and Hash.
  /// </summary>
  public class LoginResult
  {
    public bool IsSuccess { get; set; }
    public string SessionId { get; set; }
    public string Token { get; set; }
  }
}
