using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;
using TMClientWPF.Settings;

namespace TMClientWPF.ViewModels.Kiosk
{
    public partial class KioskLoginViewModel : ObservableObject
    {
        private readonly IConfigurationService _configurationService;
        private readonly ISessionService _sessionService;
        private readonly ITachomasterApiService _tachomasterApiService;
        private readonly IKioskRegisterService _kioskRegisterService;
        private readonly IPreferencesService _preferencesService;
        private readonly IKioskSessionStore _kioskSessionStore;
        private readonly IRegisterOutboxService _registerOutboxService;
        private readonly ILoggingService _logger;

        // Cancels the background session retry loop (only alive while offline).
        private CancellationTokenSource? _offlineRetryCts;

        // Retry interval for the offline session/compcode reconnect loop. Internal so unit tests can
        // shrink the delay instead of waiting out the production interval.
        internal static TimeSpan OfflineRetryInterval { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// True when there is a login-blocked message to show. Raised alongside
        /// <see cref="LoginBlockedMessage"/> so the view's Notice banner appears/disappears.
        /// </summary>
        public bool HasLoginBlockedMessage => !string.IsNullOrEmpty(LoginBlockedMessage);

        [ObservableProperty]
        private bool _showLoginSpinner;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasLoginBlockedMessage))]
        private string _loginBlockedMessage = string.Empty;

        public KioskLoginViewModel(
            IConfigurationService configurationService,
            ISessionService sessionService,
            ITachomasterApiService tachomasterApiService,
            IKioskRegisterService kioskRegisterService,
            IPreferencesService preferencesService,
            IKioskSessionStore kioskSessionStore,
            IRegisterOutboxService registerOutboxService,
            ILoggingService logger)
        {
            _configurationService = configurationService;
            _sessionService = sessionService;
            _tachomasterApiService = tachomasterApiService;
            _kioskRegisterService = kioskRegisterService;
            _preferencesService = preferencesService;
            _kioskSessionStore = kioskSessionStore;
            _registerOutboxService = registerOutboxService;
            _logger = logger;

            WeakReferenceMessenger.Default.Register<LoginMessage>(this, OnLoginMessage);

            // Raised from the kiosk Settings page's "Sign out" button: the operator logs out while
            // this app keeps running, so clear the persisted + in-memory session and return to the
            // sign-in banner without restarting.
            WeakReferenceMessenger.Default.Register<KioskLogoutRequestedMessage>(this, OnLogoutRequested);
        }

        /// <summary>
        /// Stopping the retry loop first keeps a pending background validation from navigating back
        /// to Home after the operator has signed out. Clearing the blocked message keeps the banner
        /// from showing a previous company's notice on the fresh sign-in screen.
        /// </summary>
        private void OnLogoutRequested(object recipient, KioskLogoutRequestedMessage message)
        {
            _logger.Log(LogLevel.Information,
                "Kiosk operator logged out from Settings; ending the kiosk session.");
            StopOfflineRetry();
            LoginBlockedMessage = string.Empty;
            FallBackToSignIn();
        }

        private async void OnLoginMessage(object recipient, LoginMessage message)
        {
            // A fresh login supersedes any in-flight offline retry loop.
            StopOfflineRetry();

            // Seed the in-memory session so the validation call (and everything after) carries it.
            _sessionService.SetSession(message.SessionId, message.Hash);

            // The call yields three outcomes: Unavailable starts offline mode, Rejected returns to
            // sign-in, and any other outcome must carry Info.
            var validation = await _tachomasterApiService.ValidateSessionAsync(message.SessionId);

            if (validation.Outcome == SessionValidationOutcome.Unavailable)
            {
                await ResumeOfflineAsync(message);
                return;
            }

            if (validation.Outcome == SessionValidationOutcome.Rejected)
            {
                FallBackToSignIn();
                return;
            }

            SessionInfo info = validation.Info!;

            // Refuse to switch company while another company still has unsent register punches.
            if (!await AllowCompanyAsync(info.CompCode))
            {
                return;
            }

            // Persist only after validation confirms the session is genuine.
            _kioskSessionStore.Save(message.SessionId, message.Hash);

            // A locked site is used only when KioskRegisterService knows it. Otherwise the
            // preference-based startup site applies.
            int startupSite = ResolveLockedStartupSite()
                ?? KioskRegisterService.ResolveStartupSite(_preferencesService);

            // The register is loaded before the Home navigation is sent, so Home opens on
            // populated data.
            await _kioskRegisterService.LoadRegister(startupSite);

            ShowLoginSpinner = false;
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskLoginViewModel)));
        }

        /// <summary>
        /// Checks whether the kiosk is allowed to run <paramref name="compCode"/>, replaying the
        /// saved company's unsent register punches first if needed. Returns true when signing in to
        /// <paramref name="compCode"/> may proceed; false when blocked (and the sign-in screen has
        /// been shown with an explanatory message). Errors from the outbox check are logged but
        /// treated as "allowed" — a transient problem must not strand a legitimate operator.
        /// </summary>
        private async Task<bool> AllowCompanyAsync(string? compCode)
        {
            // Any exception from the outbox check counts as allowed, but a check that completes
            // with Allowed false always blocks.
            CompanySwitchCheck check;
            try
            {
                check = await _registerOutboxService.PrepareForCompanyAsync(compCode);
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Warning,
                    $"Could not check the register outbox before sign-in. {ex.Message}");
                return true;
            }

            if (check.Allowed)
            {
                LoginBlockedMessage = string.Empty;
                return true;
            }

            // Only the in-memory session is dropped here. On a first login, Save has not run yet,
            // so the blocked company's session is never persisted.
            _sessionService.RemoveAll();
            ShowLoginSpinner = false;
            // For example, PendingCount 3 and BlockingCompCode "ABC" give "This kiosk still has 3
            // unsent sign-in change(s) for ABC."
            LoginBlockedMessage =
                $"This kiosk still has {check.PendingCount} unsent sign-in change(s) for {check.BlockingCompCode}. " +
                $"Sign in to {check.BlockingCompCode} so they can be sent before switching company.";
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Login, nameof(KioskLoginViewModel)));
            return false;
        }

        /// <summary>
        /// Clears both the persisted store and the in-memory session, so a rejected or logged-out
        /// session cannot be picked up again from the store.
        /// </summary>
        private void FallBackToSignIn()
        {
            _kioskSessionStore.Clear();
            _sessionService.RemoveAll();
            ShowLoginSpinner = false;
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Login, nameof(KioskLoginViewModel)));
        }

        /// <summary>
        /// The server can't be reached to validate the session (and hence to resolve CompCode).
        /// Degrades to the offline experience: the kiosk keeps working on the locally persisted
        /// CompCode/LoggedInMemCode, and <see cref="RetryOnlineAsync"/> reconciles once the
        /// connection returns.
        /// </summary>
        private async Task ResumeOfflineAsync(LoginMessage message)
        {
            _logger.Log(LogLevel.Warning,
                "Could not validate the kiosk session with the server; starting offline on the saved register.");

            // Fall back to the persisted CompCode/LoggedInMemCode.
            if (string.IsNullOrEmpty(CompanySettings.CompCode))
            {
                // Saved values fill in only when nothing is set in memory, so codes already set
                // during this run take precedence.
                CompanySettings.CompCode = _preferencesService.Get(nameof(CompanySettings.CompCode), string.Empty);
            }
            // If the saved value is empty or not a number, TryParse fails and LoggedInMemCode
            // stays 0.
            if (CompanySettings.LoggedInMemCode == 0 &&
                int.TryParse(_preferencesService.Get(nameof(CompanySettings.LoggedInMemCode), string.Empty), out var memCode))
            {
                CompanySettings.LoggedInMemCode = memCode;
            }

            await _kioskRegisterService.LoadRegister(
                KioskRegisterService.ResolveOfflineStartupSite(_preferencesService, _configurationService));

            ShowLoginSpinner = false;
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskLoginViewModel)));

            // The loop starts only after the offline register is shown, so its first retry runs
            // one interval after the kiosk reaches Home.
            StartOfflineRetry(message);
        }

        // ---- Offline session retry ----------------------------------------------------------

        private void StartOfflineRetry(LoginMessage message)
        {
            var cts = new CancellationTokenSource();
            _offlineRetryCts = cts;
            // Fire-and-forget: RetryOnlineAsync catches its own exceptions, so nothing needs to
            // observe the task.
            _ = RetryOnlineAsync(message, cts.Token);
        }

        private void StopOfflineRetry()
        {
            _offlineRetryCts?.Cancel();
            _offlineRetryCts = null;
        }

        /// <summary>
        /// Background loop, alive only while offline: re-validates the persisted session every
        /// <see cref="OfflineRetryInterval"/> until the server answers. On first success the company
        /// is checked and the register refreshed.
        /// </summary>
        private async Task RetryOnlineAsync(LoginMessage message, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // The delay comes before the check, so a failed validation is not retried
                    // immediately.
                    await Task.Delay(OfflineRetryInterval, token);

                    var validation = await _tachomasterApiService.ValidateSessionAsync(message.SessionId);
                    // ValidateSessionAsync takes no token, so cancellation is checked again once
                    // it returns. A logout or new login during the call then wins over this
                    // result.
                    if (token.IsCancellationRequested) break;

                    if (validation.Outcome == SessionValidationOutcome.Unavailable)
                    {
                        continue; // still offline; try again later
                    }

                    // Reachable — stop regardless of outcome before any further awaits.
                    _offlineRetryCts = null;

                    if (validation.Outcome == SessionValidationOutcome.Rejected)
                    {
                        FallBackToSignIn();
                        break;
                    }

                    _logger.Log(LogLevel.Information,
                        "Server reachable again; kiosk session validated.");

                    SessionInfo info = validation.Info!;

                    // Stay on the stale offline company if switching isn't allowed yet.
                    if (await AllowCompanyAsync(info.CompCode))
                    {
                        // Reconcile: refresh the register from the now-known company/member codes.
                        await _kioskRegisterService.RefreshRegister();
                    }

                    break;
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // If AllowCompanyAsync or RefreshRegister throws, the loop continues and
                    // validates again on the next interval.
                    _logger.Log(LogLevel.Warning,
                        $"Offline session retry failed; trying again. {ex.GetBaseException().Message}");
                }
            }
        }

        /// <summary>
        /// A User lock uses the logged-in site and a Site lock uses the configured site. Any other
        /// lock type, or an unknown site id, returns null.
        /// </summary>
        private int? ResolveLockedStartupSite()
        {
            var siteId = _configurationService.SiteLockType switch
            {
                SiteLockType.User => CompanySettings.LoggedInSiteNo,
                SiteLockType.Site => _configurationService.SiteLock,
                _ => (int?)null
            };

            return siteId.HasValue && KioskRegisterService.IsKnownSite(siteId.Value)
                ? siteId
                : null;
        }

        [RelayCommand]
        private void Login()
        {
            // The spinner stays on until OnLoginMessage or the sign-in fallback turns it off.
            ShowLoginSpinner = true;

            // The return URL is percent-encoded so that it travels as one query value. For
            // example, "://" becomes "%3A%2F%2F" and "&" becomes "%26".
            var returnUrl = Uri.EscapeDataString("tmclient-desktop://auth/complete-signin?sid=nnnnn&hash=xxxxxxxxx");
            var loginUrl = _configurationService.GetLoginUrl() + "?returnUrl=" + returnUrl;

            // UseShellExecute must be true for .NET to open a URL with the default browser instead
            // of treating it as an executable path.
            Process.Start(new ProcessStartInfo
            {
                FileName = loginUrl,
                UseShellExecute = true
            });
        }
    }
}
