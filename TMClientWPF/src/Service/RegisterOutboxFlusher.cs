using System.Net.Http;
using System.Security.Cryptography;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

/// <summary>
/// Drains the register outbox log and sends pending sign-in/out events to the server in order.
/// Each event is sent while holding <see cref="_sendLock"/>, the same lock taken by
/// <see cref="RunExclusiveAsync{T}"/>, so a replayed event and a live send never run at the same time.
/// </summary>
public class RegisterOutboxFlusher : IRegisterOutboxFlusher
{
    /// <summary>Age beyond which an event is marked failed instead of being sent.</summary>
    internal static readonly TimeSpan MaxReplayAge = TimeSpan.FromDays(14);
    public const string ExpiredCode = "EXPIRED";
    public const string StalePinCacheCode = "STALE_PIN_CACHE";
    public const string InvalidCode = "INVALID";
    public const string PinUnreadableCode = "PIN_UNREADABLE";
    public const string WrongPinCode = "WRONG_PIN";

    private readonly IRegisterOutboxStore _store;
    private readonly IRegisterStatusSender _sender;
    private readonly IPinVerifier _pinVerifier;
    private readonly ILoggingService _logger;
    private readonly TimeProvider _timeProvider;
    private readonly SemaphoreSlim _sendLock = new(1, 1);
    private readonly object _drainGate = new();
    private Task? _currentDrain;
    private bool _started;

    public RegisterOutboxFlusher(IRegisterOutboxStore store, IRegisterStatusSender sender,
        IPinVerifier pinVerifier, ILoggingService logger, TimeProvider timeProvider)
    {
        _store = store;
        _sender = sender;
        _pinVerifier = pinVerifier;
        _logger = logger;
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// The reason replay is currently paused, or null when replay is not blocked. Cleared as soon as
    /// an event is accepted, rejected or found invalid, or the queue is empty.
    /// </summary>
    public string? PausedReason { get; private set; }

    /// <inheritdoc />
    public void Start()
    {
        // Repeat calls do nothing, so the heartbeat handler is registered only once.
        if (_started)
            return;
        _started = true;

        // Piggy-back on the heartbeat cadence to replay pending events while the screen is idle.
        WeakReferenceMessenger.Default.Register<HeartbeatBeatMessage>(this, (_, message) =>
        {
            // Replay is only attempted after a heartbeat that succeeded, when the server is known
            // to be reachable.
            if (message.Success)
                _ = FlushAsync();
        });

        _ = FlushAsync();
    }

    /// <inheritdoc />
    public Task FlushAsync()
    {
        // One drain is in flight at a time; a flush requested while one is running reuses it.
        // The work runs on a thread pool thread so this call returns at once.
        //
        // DrainSafelyAsync swallows everything, because this task is also dropped when it is returned
        // from a messenger callback and an exception must not disappear unobserved.
        lock (_drainGate)
        {
            // A caller arriving mid-drain awaits the running drain. Events queued after it checked
            // for work wait for the next flush.
            if (_currentDrain is { IsCompleted: false } draining)
                return draining;
            return _currentDrain = Task.Run(DrainSafelyAsync);
        }
    }

    /// <summary>
    /// Runs <paramref name="work" /> while holding the same lock as each replayed send, so the work
    /// and a replayed send never overlap.
    /// </summary>
    public async Task<T> RunExclusiveAsync<T>(Func<Task<T>> work)
    {
        await _sendLock.WaitAsync().ConfigureAwait(false);
        try
        {
            return await work().ConfigureAwait(false);
        }
        finally
        {
            _sendLock.Release();
        }
    }

    /// <summary>
    /// Records that an event was accepted and refreshes this kiosk's offline-PIN verifier for the
    /// driver from the PIN that was sent.
    /// </summary>
    public async Task ApplyAcceptedAsync(RegisterOutboxEvent row, string pin)
    {
        // The event is marked acknowledged first, so a failure to refresh the verifier can never
        // cause it to be resent.
        await _store.MarkAckedAsync(row).ConfigureAwait(false);
        PausedReason = null;

        // A failure to refresh the verifier does not undo the accepted event; it is only logged.
        try
        {
            await _pinVerifier.RememberAsync(row.CompCode, row.MemCode, pin).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.Log(LogLevel.Warning,
                $"Could not refresh the offline PIN verifier for mem:{row.MemCode}. {e.Message}");
        }
    }

    private async Task DrainSafelyAsync()
    {
        try
        {
            await DrainAsync().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.Log(LogLevel.Error, $"Register outbox drain stopped unexpectedly. {e.Message}");
        }
    }

    private async Task DrainAsync()
    {
        // Acknowledged rows from before the start of today's local day are pruned on every drain,
        // and today's are kept.
        await _store.DeleteAckedBeforeAsync(LocalDay.StartUtcMs(_timeProvider)).ConfigureAwait(false);

        // The send lock is taken per event, so live sends can run between replayed events.
        while (await RunExclusiveAsync<bool>(SendOldestAsync).ConfigureAwait(false))
        {
        }
    }

    private async Task<bool> SendOldestAsync()
    {
        var row = await _store.GetOldestPendingAsync().ConfigureAwait(false);
        if (row == null)
        {
            PausedReason = null;
            return false;
        }

        // Age is measured from when the event happened, not when it was queued. An event from 15
        // days ago is retired here; one from 13 days ago is still sent.
        if (_timeProvider.GetUtcNow() - row.OccurredAt > MaxReplayAge)
        {
            // Far too old to transmit safely: the week it belongs to may already be invoiced.
            _logger.Log(LogLevel.Warning,
                $"Register outbox #{row.Seq} (mem:{row.MemCode}) is older than {MaxReplayAge.TotalDays:0} days; marked failed without sending so it cannot charge an invoiced week.");
            await _store.MarkFailedAsync(row, ExpiredCode,
                $"Not sent: older than {MaxReplayAge.TotalDays:0} days.").ConfigureAwait(false);
            // Returning true moves straight on to the next event.
            return true;
        }

        string? pin = null;
        try
        {
            pin = _store.RecoverPin(row);
        }
        catch (CryptographicException e)
        {
            // The PIN cannot be read back on this profile, so replaying the event can never succeed
            // and it is retired below rather than left to retry forever.
            _logger.Log(LogLevel.Warning,
                $"Register outbox #{row.Seq} (mem:{row.MemCode}) PIN cannot be decrypted on this machine. {e.Message}");
        }

        // A null from RecoverPin is retired the same way as a decryption failure.
        if (pin == null)
        {
            await _store.MarkFailedAsync(row, PinUnreadableCode,
                "The PIN for this attempt could not be read on this kiosk.").ConfigureAwait(false);
            return true;
        }

        var result = await _sender.SendAsync(row, pin).ConfigureAwait(false);
        return await ApplyReplayResultAsync(row, pin, result).ConfigureAwait(false);
    }

    /// <summary>
    /// Applies the outcome of a replay send and returns whether draining should continue with the
    /// next event.
    /// </summary>
    private async Task<bool> ApplyReplayResultAsync(RegisterOutboxEvent row, string pin, RegisterSendResult result)
    {
        switch (result.Verdict)
        {
            case RegisterSendVerdict.Accepted:
                await ApplyAcceptedAsync(row, pin).ConfigureAwait(false);
                return true;
            case RegisterSendVerdict.Rejected:
                // A WRONG_PIN for an event that had matched the offline cache means the cache
                // disagrees with the server, so the cache has gone stale and is dropped.
                var stale = result.Code == WrongPinCode && row.PinGateValue == RegisterPinGate.Local;
                // The rejection code is stored as given unless the cache was found stale.
                await _store.MarkFailedAsync(row, stale ? StalePinCacheCode : result.Code!, result.Reason).ConfigureAwait(false);
                if (stale)
                    await ForgetVerifierAsync(row.MemCode).ConfigureAwait(false);
                PausedReason = null;
                return true;
            case RegisterSendVerdict.Invalid:
                await _store.MarkFailedAsync(row, InvalidCode, result.Reason).ConfigureAwait(false);
                PausedReason = null;
                return true;
            // The event stays pending and draining stops, so later events wait behind it and order
            // is kept. The next successful heartbeat retries.
            case RegisterSendVerdict.Paused:
                await _store.RecordAttemptAsync(row, result.Code, result.Reason).ConfigureAwait(false);
                PausedReason = DescribePause(result.HttpStatus);
                _logger.Log(LogLevel.Warning,
                    $"Register outbox sync paused: {PausedReason} (HTTP {result.HttpStatus}).");
                return false;
            default:
                // Any other outcome also stops the drain without setting PausedReason, leaving the
                // event first in line for the next flush.
                await _store.RecordAttemptAsync(row, result.Code, result.Reason).ConfigureAwait(false);
                return false;
        }
    }

    /// <summary>
    /// Removes this kiosk's offline PIN cache for the driver. A failure to remove it is logged and
    /// does not fail the replay, because the rejected event has already been recorded.
    /// </summary>
    private async Task ForgetVerifierAsync(int memCode)
    {
        try
        {
            await _pinVerifier.ForgetAsync(memCode).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.Log(LogLevel.Warning,
                $"Could not drop the offline PIN verifier for mem:{memCode}. {e.Message}");
        }
    }

    /// <summary>
    /// For example, HTTP 403 gives "the server refused this kiosk for this company". A null or
    /// unlisted status gives the generic text.
    /// </summary>
    private static string DescribePause(int? status) => status switch
    {
        401 => "the kiosk's session or client version was refused",
        403 => "the server refused this kiosk for this company",
        404 => "the server did not recognise the request",
        _ => "the server refused the request"
    };
}
