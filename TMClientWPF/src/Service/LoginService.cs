/*
 * Handles sign-in for the client. The constructor subscribes to LoginMessage on the default weak
 * messenger, and Login shows a modal LoginWindow. When a LoginMessage arrives, its session id and
 * hash are stored in the session service before session info is requested from the API.
 * IsAuthenticated then reports whether the session service holds a session.
 */
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Views;

namespace TMClientWPF.Service
{
    internal class LoginService : ILoginService, IService
    {
        private readonly ISessionService _sessionService;
        private readonly IPreferencesService _preferencesService;
        private readonly ILoggingService _logger;
        private readonly IBrowserService _browserService;
        private readonly ITachomasterApiService _tachomasterApiService;
        private readonly IDirectoryService _directoryService;
        private readonly IConfigurationService _configurationService;

        public LoginService(ISessionService sessionService, IPreferencesService preferencesService, ILoggingService logger, IBrowserService browserService, ITachomasterApiService tachomasterApiService, IDirectoryService directoryService, IConfigurationService configurationService)
        {
            _sessionService = sessionService;
            _preferencesService = preferencesService;
            _logger = logger;
            _browserService = browserService;
            _tachomasterApiService = tachomasterApiService;
            _directoryService = directoryService;
            _configurationService = configurationService;

            // Weak registration keeps this instance listening only while something else still
            // holds a reference to it.
            WeakReferenceMessenger.Default.Register<LoginMessage>(this, HandleLogin);
        }

        /// <summary>
        /// The session is stored first, and then session info is fetched for that same id.
        /// </summary>
        private async void HandleLogin(object recipient, LoginMessage message)
        {
            _sessionService.SetSession(message.SessionId, message.Hash);
            await _tachomasterApiService.GetSessionInfo(message.SessionId);
        }

        public async Task Login()
        {
            LoginWindow loginWindow = new LoginWindow(_directoryService, _configurationService, _logger, _browserService);
            // ShowDialog blocks until the window closes, so Login completes only after the dialog
            // has been dismissed.
            loginWindow.ShowDialog();
        }

        public async Task<bool> IsAuthenticated()
        {
            // The fixed two-second wait runs on every call before the session is checked.
            await Task.Delay(2000);
            return _sessionService.CheckSession();
        }
    }
}
