/*
 * Runs a background heartbeat loop that starts a beat every 60 seconds. Each beat sends a GET to
 * TmClient/GetVersion with the instance, member and company details, then acts on the reply. That
 * handling reports online/offline transitions and clock skew, and captures a newly issued instance
 * key. It also signals app updates, and carries out server requests for logs, a clean-down of
 * local tables, or a config fetch. The loop and the beats share _instanceKey, _lastBeat and
 * _previousHeartbeatResult. StartHeartbeats bumps a generation counter so any older loop exits,
 * and StopHeartbeats sets a flag that the loop checks once per interval. A newly issued key
 * releases a semaphore that cuts short the current wait.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Settings;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.Diagnostics;
using System.Windows;

namespace TMClientWPF.Service
{
    public class HeartbeatService : IHeartbeatService, IService
    {
        // A difference from the server's clock larger than this is logged as a warning.
        internal static readonly TimeSpan ClockSkewAdvisoryThreshold = TimeSpan.FromMinutes(2);

        // Always beat on the same timer, whether the box is online or offline.
        internal static readonly TimeSpan HeartbeatInterval = TimeSpan.FromSeconds(60);
        private readonly ILoggingService _logger;
        private readonly IRestService _restService;
        private readonly ILoginService _loginService;
        private readonly IDatabaseService _databaseService;
        private readonly IConfigurationService _configurationService;
        private readonly IRegisterOutboxFlusher _registerOutboxFlusher;
        private bool _stopBeating;
        // Bumped by each StartHeartbeats call; a loop exits once it no longer matches.
        private volatile int _loopGeneration;
        /// <summary>
        /// Stays null until the first beat has been handled, so the first result always counts as a
        /// transition and is reported.
        /// </summary>
        private bool? _previousHeartbeatResult;
        /// <summary>
        /// Loaded from configuration when the loop starts, then captured from the server's reply if
        /// still null. Until then it goes out as an empty query value.
        /// </summary>
        private int? _instanceKey;
        private bool _isKiosk;

        // Outcome of the last beat:
        //   0  = no beat yet
        //   1  = last beat succeeded
        //  -1  = last beat failed
        private const int BeatUnknown = 0;
        private const int BeatSucceeded = 1;
        private const int BeatFailed = -1;
        private volatile int _lastBeat;

        // Raised when the server issues an instance key for the first time.
        public event Action<int> InstanceKeyChanged;

        /// <summary>
        /// Before any beat has completed, _lastBeat is BeatUnknown, so the service counts as online
        /// until a beat fails.
        /// </summary>
        public bool IsBelievedOnline => _lastBeat != BeatFailed;
        public TimeSpan? LastClockSkew { get; private set; }

        // Released when a fresh instance key is issued, so the next beat is sent without
        // waiting the full interval.
        private readonly SemaphoreSlim _immediateBeatRequested = new SemaphoreSlim(0, 1);

        public HeartbeatService(ILoggingService logger, IRestService restService, ILoginService loginService,
            IDatabaseService databaseService,
            IConfigurationService configurationService,
            IRegisterOutboxFlusher registerOutboxFlusher)
        {
            _logger = logger;
            _restService = restService;
            _loginService = loginService;
            _databaseService = databaseService;
            _configurationService = configurationService;
            _registerOutboxFlusher = registerOutboxFlusher;
        }

        public void StartHeartbeats(string reason, bool isKiosk = false)
        {
            _logger.Log(LogLevel.Information, "starting the API heartbeat monitor. Reason: " + reason);
            _isKiosk = isKiosk;
            _stopBeating = false;
            // Any loop that is already running reads a different generation at its next check and
            // exits. So calling StartHeartbeats again does not leave two loops beating. Clearing
            // _stopBeating alone would not stop an older loop.
            _loopGeneration++;
            // Not awaited. The loop keeps running until StopHeartbeats sets the flag or a newer
            // loop is started.
            MonitorHeartbeats();
        }

        public void StopHeartbeats(string reason)
        {
            _logger.Log(LogLevel.Information, "Stopping the API heartbeat monitor. Reason: " + reason);
            // The loop only reads this flag between waits, so it can take up to one interval to
            // stop. A beat already in flight still completes.
            _stopBeating = true;
        }

        private async Task MonitorHeartbeats()
        {
            if (_instanceKey == null)
                _instanceKey = _configurationService.GetInstanceKey();

            var generation = _loopGeneration;
            // Each loop keeps the generation it started with and exits as soon as StartHeartbeats
            // bumps the counter or the stop flag is set.
            while (!_stopBeating && generation == _loopGeneration)
            {
                using (var cancellationTokenSource = new CancellationTokenSource())
                {
                    // Get cancellation token
                    var cancellationToken = cancellationTokenSource.Token;

                    try
                    {
                        // The beat is started but not awaited, so the interval is counted from
                        // when the beat starts. A beat slower than the interval can overlap the
                        // next one. Exceptions inside Heartbeat are caught there, not here.
                        Task.Factory.StartNew(Heartbeat, cancellationToken);

                    }
                    catch (OperationCanceledException)
                    {
                        _logger.Log(LogLevel.Error, "Heartbeat timed out");
                        WeakReferenceMessenger.Default.Send(new HeartbeatStatusMessage(false));
                    }

                    // Wait for the interval, or less when a freshly issued instance key
                    // asks for an immediate follow-up beat.
                    if (await WaitForNextBeatAsync(HeartbeatInterval).ConfigureAwait(false))
                        _logger.Log(LogLevel.Information,
                            "Instance newly registered; sending the follow-up heartbeat now rather than waiting for the next interval.");

                    cancellationTokenSource.Cancel();
                }
            }
        }

        internal Task<bool> WaitForNextBeatAsync(TimeSpan interval)
        {
            // WaitAsync with a timeout returns false when the interval passes with no release, and
            // true when it takes a pending request.
            return _immediateBeatRequested.WaitAsync(interval);
        }

        private void RequestImmediateBeat()
        {
            try
            {
                // Release throws SemaphoreFullException when the count is already 1, which means
                // an earlier request has not yet been consumed.
                _immediateBeatRequested.Release();
            }
            catch (SemaphoreFullException)
            {
                // A request is already pending.
            }
        }

        private void Heartbeat()
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;

            // CheckAccess is true only on the dispatcher's own thread. The value is only logged.
            bool uiThreadAccess = Application.Current.Dispatcher.CheckAccess();

            _logger.Log(LogLevel.Information, $"HEARTBEAT. ThreadId: {threadId} (UI thread: {uiThreadAccess})");
            using (Process proc = Process.GetCurrentProcess())
            {
                // The PrivateMemorySize64 returns bytes, so convert
                // it to megabytes (or gigabytes if you prefer)
                double memUsageInMb = Math.Round(proc.PrivateMemorySize64 / 1048576.0, 2);
                _logger.Log(LogLevel.Information, $"Memory usage: {memUsageInMb}MB");
            }

            try
            {
                var loggedInMemCode = CompanySettings.LoggedInMemCode;
                var compCode = CompanySettings.CompCode;
                var currentVersion = _configurationService.GetAppVersion();

                var heartbeatResult = HeartbeatTMClientApi(_instanceKey, loggedInMemCode, compCode,
                    currentVersion.ToString(), _configurationService.LastConfigUpdateTimestamp,
                    _configurationService.SiteReference);
                // A null result means there is no company code or logged-in member. The beat then
                // ends without changing any state or sending any message.
                if (heartbeatResult == null)
                    return;

                ProcessHeartbeatResponse(heartbeatResult, currentVersion);
            }
            catch (Exception e)
            {
                // This also catches exceptions thrown by ProcessHeartbeatResponse, so a failure
                // partway through handling is recorded as an offline beat.
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {e.Message}");
                WeakReferenceMessenger.Default.Send(new HeartbeatStatusMessage(false));
                // Counts as a failed beat for IsBelievedOnline and records the offline state for
                // the transition checks.
                _previousHeartbeatResult = false;
                PublishBeat(false, null);
            }
        }

        private HeartbeatResult HeartbeatTMClientApi(int? instanceKey, int memCode, string compCode, string currentVersion,
            DateTime? lastConfigUpdateTimestamp, string siteReference)
        {
            if (compCode == null || memCode == 0)
                return null;
            
            
            var endpointUri = BuildHeartbeatUri(instanceKey, memCode, compCode, currentVersion, lastConfigUpdateTimestamp, siteReference, _isKiosk);
            // Blocks this background thread until the response arrives.
            var response = _restService.GetRequest(endpointUri, "GET", null, true).Result;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // If the reply carries no version, each of its parts defaults to 0. The server's
                // clock is taken from the response Date header and used later for the skew check.
                var heartbeat = response.Content.ReadFromJsonAsync<Heartbeat>().Result;
                return new HeartbeatResult(true, string.Empty,
                    new Version(heartbeat.Version?._Major ?? 0, heartbeat.Version?._Minor ?? 0,
                        heartbeat.Version?._Build ?? 0, heartbeat.Version?._Revision ?? 0), heartbeat.LogsRequested,
                    heartbeat.InstanceKey, heartbeat.CleanDown, heartbeat.DownloadUrl, heartbeat.FetchConfig, heartbeat.ShowUpgradePrompt)
                { ServerDate = response.Headers.Date };
            }

            // The failure is labelled with the endpoint path without its query string. The
            // returned result carries no version, so the version check below never reads it.
            var failureReason = ProblemDetailsReader.DescribeFailureAsync(response, "TmClient/GetVersion").GetAwaiter().GetResult();
            _logger.Log(LogLevel.Warning, failureReason);
            return new HeartbeatResult(false, failureReason, null, false, null, false, null, false, true);
        }

        // Builds the heartbeat query string.
        internal static string BuildHeartbeatUri(int? instanceKey, int memCode, string compCode, string currentVersion,
            DateTime? lastConfigUpdateTimestamp, string siteReference, bool isKiosk)
        {
            var uri = $"TmClient/GetVersion?instanceKey={instanceKey}&memberCode={memCode}&companyCode={Uri.EscapeDataString(compCode)}&version={Uri.EscapeDataString(currentVersion)}";
            if (lastConfigUpdateTimestamp.HasValue)
                uri += $"&lastConfigUpdateTimestamp={Uri.EscapeDataString(lastConfigUpdateTimestamp.Value.ToString("o"))}";
            if (!string.IsNullOrEmpty(siteReference))
                uri += $"&siteReference={Uri.EscapeDataString(siteReference)}";

            uri += $"&machineName={Uri.EscapeDataString(Environment.MachineName)}";
            if (isKiosk)
                uri += "&isKiosk=true";

            return uri;
        }

        // Records this beat's outcome for IsBelievedOnline and broadcasts it.
        private void PublishBeat(bool success, TimeSpan? clockSkew)
        {
            _lastBeat = success ? BeatSucceeded : BeatFailed;

            // A beat without a measured skew leaves the previous LastClockSkew in place, so that
            // value can be older than the last beat.
            if (clockSkew.HasValue)
                LastClockSkew = clockSkew;

            WeakReferenceMessenger.Default.Send(new HeartbeatBeatMessage(success, clockSkew));
        }

        // null when the server gave us no Date header; a large skew is only logged as a warning.
        private TimeSpan? MeasureClockSkew(DateTimeOffset? serverDate)
        {
            if (!serverDate.HasValue)
                return null;

            // A positive skew means the local clock is ahead. For example, local 12:05 against
            // server 12:00 gives +5 minutes, which exceeds the 2-minute threshold and is logged as
            // "5 min". Duration() makes a −3 minute skew warn as well.
            var skew = DateTimeOffset.UtcNow - serverDate.Value;
            if (skew.Duration() > ClockSkewAdvisoryThreshold)
                _logger.Log(LogLevel.Warning,
                    $"Kiosk clock looks {skew.TotalMinutes:0} min out from the server's.");

            return skew;
        }

        internal void ProcessHeartbeatResponse(HeartbeatResult heartbeatResult, Version currentVersion)
        {
            bool isOnline = heartbeatResult.Success;

            // Only report transitions between online and offline.
            if (!isOnline && _previousHeartbeatResult != heartbeatResult.Success)
            {
                _logger.Log(LogLevel.Warning, "Connection to API lost");
                WeakReferenceMessenger.Default.Send(new HeartbeatStatusMessage(isOnline));
            }

            if (isOnline && _previousHeartbeatResult != heartbeatResult.Success)
            {
                _logger.Log(LogLevel.Information, "Connection to API regained");
                WeakReferenceMessenger.Default.Send(new HeartbeatStatusMessage(isOnline));
            }

            if (heartbeatResult.LogsRequested)
                WeakReferenceMessenger.Default.Send(new LogsRequestedMessage());

            // Capture the instance key on first hand-out, ready for the heartbeats that
            // follow.
            var instanceKeyWasFreshlyIssued = false;
            // The key is taken only while none is held. A later key from the server is ignored for
            // the life of this service. The event runs synchronously on the thread handling the
            // beat.
            if (_instanceKey == null && heartbeatResult.InstanceKey != null)
            {
                _instanceKey = heartbeatResult.InstanceKey;
                _configurationService.SetInstanceKey(_instanceKey);
                InstanceKeyChanged?.Invoke(_instanceKey.Value);
                instanceKeyWasFreshlyIssued = true;
            }

            // This must be updated after the transition checks above, which compare against the
            // previous value.
            _previousHeartbeatResult = heartbeatResult.Success;

            // A failed beat has no server date to measure against.
            var clockSkew = isOnline ? MeasureClockSkew(heartbeatResult.ServerDate) : null;

            PublishBeat(isOnline, clockSkew);

            if (isOnline) // I.e. we can connect to the API
            {
                var apiVersion = heartbeatResult.Version;
                var apiDownloadUrl = heartbeatResult.DownloadUrl;

                // The Unsold TAchomaster version needs updating, it's old
                var fatalAppUpdateRequired = currentVersion.Major < apiVersion.Major ||
                                             (currentVersion.Major == apiVersion.Major &&
                                              currentVersion.Minor < apiVersion.Minor);

                // The Unsold TAchomaster version needs updating, down the line BUT IS OK FOR NOW
                var appUpdateAvailable =
                    !fatalAppUpdateRequired && currentVersion.Major == apiVersion.Major &&
                    currentVersion.Minor == apiVersion.Minor && (currentVersion.Build < apiVersion.Build ||
                                                                 (currentVersion.Build == apiVersion.Build &&
                                                                  currentVersion.Revision <
                                                                  apiVersion.Revision));

                if (fatalAppUpdateRequired)
                    WeakReferenceMessenger.Default.Send(
                        new AppOutOfDateMessage(true, apiDownloadUrl, heartbeatResult.ShowUpgradePrompt, apiVersion));
                else if (appUpdateAvailable)
                    WeakReferenceMessenger.Default.Send(
                        new AppOutOfDateMessage(false, apiDownloadUrl, heartbeatResult.ShowUpgradePrompt, apiVersion));
            }

            if (heartbeatResult.CleanDown)
            {
                _logger.Log(LogLevel.Warning,
                    "CleanDown flag received from server. Sending any unsent register changes, then truncating all local database tables.");

                // Send unsent register changes before truncating, so none are lost.
                _registerOutboxFlusher.FlushAsync().GetAwaiter().GetResult();
                var keptRowCount = _databaseService.Database.TruncateAllTablesAsync().GetAwaiter().GetResult();
                if (keptRowCount > 0)
                    _logger.Log(LogLevel.Warning,
                        $"CleanDown kept {keptRowCount} unsent register change(s); they will be sent when the server accepts them.");
            }

            if (heartbeatResult.FetchConfig)
            {
                _logger.Log(LogLevel.Information,
                    "FetchConfig flag received from server. Requesting config fetch.");

                WeakReferenceMessenger.Default.Send(new ConfigFetchRequestedMessage());
            }

            // The request is made last, so the key is already saved and the next beat, sent early,
            // carries it.
            if (instanceKeyWasFreshlyIssued)
                RequestImmediateBeat();
        }
    }
}
