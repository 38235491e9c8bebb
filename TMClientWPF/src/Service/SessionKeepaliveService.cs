using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;

namespace TMClientWPF.Service;

/// <summary>
/// Keeps the server-side session alive for as long as the technician is working in standard mode.
/// </summary>
/// <remarks>
/// While there is a session and the technician has been active within the configured idle window,
/// <c>GetCompanySettings</c> is called on a timer. The keepalive pauses once the technician is idle
/// and stops when the session is gone or the server refuses it.
/// </remarks>
public sealed class SessionKeepaliveService : ISessionKeepaliveService, IService
{
    internal const string PokeUri = "company/GetCompanySettings";

    /// <summary>How often <c>GetCompanySettings</c> is called while the technician is within the idle window.</summary>
    internal static readonly TimeSpan PokeInterval = TimeSpan.FromMinutes(5);

    /// <summary>How often the loop body runs; deliberately much shorter than <see cref="PokeInterval"/>.</summary>
    internal static readonly TimeSpan TickInterval = TimeSpan.FromSeconds(30);

    /// <summary>
    /// How long to wait for a poke's response before treating it as unanswered.
    /// </summary>
    internal static readonly TimeSpan PokeTimeout = TimeSpan.FromSeconds(30);

    private readonly IRestService _restService;
    private readonly ISessionService _sessionService;
    private readonly IConfigurationService _configurationService;
    private readonly IUserActivityMonitor _activityMonitor;
    private readonly ILoggingService _logger;
    private readonly TimeProvider _timeProvider;
    /// <summary>
    /// Guards _enabled, _lastPokeUtc and _pausedPastIdleWindow, which are touched both by Start,
    /// run from the sign-in message, and by ticks on the loop.
    /// </summary>
    private readonly object _gate = new();
    private readonly RestartableTickLoop _loop;

    private bool _enabled;
    private DateTimeOffset _lastPokeUtc;

    // Set while the technician is past the idle window, so the pause is logged only once.
    private bool _pausedPastIdleWindow;

    public SessionKeepaliveService(
        IRestService restService,
        ISessionService sessionService,
        IConfigurationService configurationService,
        IUserActivityMonitor activityMonitor,
        ILoggingService logger,
        TimeProvider timeProvider)
    {
        _restService = restService;
        _sessionService = sessionService;
        _configurationService = configurationService;
        _activityMonitor = activityMonitor;
        _logger = logger;
        _timeProvider = timeProvider;
        _loop = new RestartableTickLoop(TickInterval, timeProvider, logger, "Session keepalive");
    }

    internal bool IsRunning => _loop.IsRunning;

    /// <inheritdoc />
    public void EnableForStandardMode()
    {
        lock (_gate)
        {
            // A repeat call returns here, so Attach and the LoginMessage registration happen once
            // per service.
            if (_enabled)
                return;
            _enabled = true;
        }

        // The messenger holds this service only weakly, so sign-ins start the keepalive only while
        // something else keeps the service alive.
        _activityMonitor.Attach();

        // The keepalive starts on each sign-in.
        WeakReferenceMessenger.Default.Register<LoginMessage>(this, (_, _) => Start());

        _logger.Log(LogLevel.Information, "Session keepalive enabled for standard mode; it starts on sign-in.");
    }

    /// <summary>Starts the keepalive loop.</summary>
    internal void Start()
    {
        lock (_gate)
        {
            if (!_enabled)
            {
                _logger.Log(LogLevel.Warning, "Session keepalive not started: it is only enabled in standard mode.");
                return;
            }

            // Counting from now puts the first poke a full PokeInterval after sign-in. With 30 s
            // ticks, the gap between pokes is 5 to 5.5 min.
            _lastPokeUtc = _timeProvider.GetUtcNow();
            // A fresh session logs its own pause again.
            _pausedPastIdleWindow = false;
        }

        // The idle window counts from sign-in, so an old activity time cannot pause the new
        // session on its first tick.
        _activityMonitor.NotifyActivity();
        _logger.Log(LogLevel.Information,
            $"Session keepalive started: refreshing every {PokeInterval.TotalMinutes:0} min until {_configurationService.StandardSessionIdleTimeoutMinutes} min idle.");
        _loop.Start(TickAsync);
    }

    /// <summary>Stops the keepalive loop.</summary>
    internal void Stop() => _loop.Stop();

    /// <summary>
    /// One keepalive step. Returns <see langword="false"/> to let the loop end.
    /// </summary>
    internal async Task<bool> TickAsync(CancellationToken cancellationToken)
    {
        // Turns false after SessionService.RemoveAll, which is what sign-out leaves behind.
        if (!_sessionService.CheckSession())
        {
            // Without a session there is nothing left to keep alive.
            _logger.Log(LogLevel.Information, "Session keepalive stopping: there is no session any more.");
            return false;
        }

        DateTimeOffset now = _timeProvider.GetUtcNow();
        int idleMinutes = _configurationService.StandardSessionIdleTimeoutMinutes;
        // Strict less-than: with 20 min configured, 19:59 since activity is within the window and
        // exactly 20:00 is idle. A value of 0 or less keeps the keepalive always paused.
        bool withinIdleWindow = now - _activityMonitor.LastActivityUtc < TimeSpan.FromMinutes(idleMinutes);

        // One lock for both the idle check and the poke interval.
        lock (_gate)
        {
            if (!withinIdleWindow)
            {
                if (!_pausedPastIdleWindow)
                    _logger.Log(LogLevel.Information,
                        $"Session keepalive paused: idle for {idleMinutes} min, leaving the session to the server's own idle timeout.");

                _pausedPastIdleWindow = true;
                // The loop keeps running, so activity resumes pokes. If the server expired the
                // session meanwhile, the next poke's 403 ends the loop.
                return true;
            }

            _pausedPastIdleWindow = false;

            if (now - _lastPokeUtc < PokeInterval)
                return true;

            // Stamped before the await and under the lock so overlapping ticks cannot both poke. A
            // timed-out or unanswered poke also waits a full interval.
            _lastPokeUtc = now;
        }

        // Kept and Unanswered both keep the loop going.
        if (await PokeAsync(cancellationToken).ConfigureAwait(false) == PokeOutcome.Refused)
        {
            _logger.Log(LogLevel.Information, "Session keepalive stopping: the server no longer accepts the session.");
            return false;
        }

        return true;
    }

    private enum PokeOutcome
    {
        Kept,
        Refused,
        Unanswered
    }

    /// <summary>
    /// Calls <c>GetCompanySettings</c> to refresh the server-side session.
    /// </summary>
    private async Task<PokeOutcome> PokeAsync(CancellationToken cancellationToken)
    {
        using CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // Linked to the loop's token, so stopping the loop also cancels a poke in flight.
        timeout.CancelAfter(PokeTimeout);

        try
        {
            System.Net.Http.HttpResponseMessage response = await _restService
                .GetAsync(PokeUri, timeout.Token)
                .ConfigureAwait(false);

            if (response is null)
            {
                _logger.Log(LogLevel.Information, "Session keepalive: GetCompanySettings went unanswered, leaving the session to the server's own timeout.");
                return PokeOutcome.Unanswered;
            }

            // Only a 403 is treated as the server refusing the session.
            return response.StatusCode == System.Net.HttpStatusCode.Forbidden
                ? PokeOutcome.Refused
                : PokeOutcome.Kept;
        }
        catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
        {
            // The poke timeout, not a shutdown; treated like any unanswered poke.
            _logger.Log(LogLevel.Information, "Session keepalive: GetCompanySettings timed out.");
            return PokeOutcome.Unanswered;
        }
    }
}
