/*
 * Records a kiosk member's sign-in status change and decides whether the server confirms it now,
 * refuses it, or leaves it waiting in the outbox. SubmitAsync stamps the change and then works
 * inside the flusher's exclusive section. There it stores the change and sends it live when the
 * heartbeat says online and nothing older is pending. Otherwise it checks the PIN offline and
 * leaves the change queued. PrepareForCompanyAsync refuses a company switch while another company
 * has pending changes, and otherwise clears other companies' cached data.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

public class RegisterOutboxService : IRegisterOutboxService, IService
{
    private readonly IRegisterOutboxStore _store;
    private readonly IRegisterOutboxFlusher _flusher;
    private readonly IRegisterStatusSender _sender;
    private readonly IPinVerifier _pinVerifier;
    private readonly IHeartbeatService _heartbeatService;
    private readonly IKioskRegisterSnapshotStore _snapshotStore;
    private readonly ILoggingService _logger;
    private readonly TimeProvider _timeProvider;

    public RegisterOutboxService(
        IRegisterOutboxStore store,
        IRegisterOutboxFlusher flusher,
        IRegisterStatusSender sender,
        IPinVerifier pinVerifier,
        IHeartbeatService heartbeatService,
        IKioskRegisterSnapshotStore snapshotStore,
        ILoggingService logger,
        TimeProvider timeProvider)
    {
        _store = store;
        _flusher = flusher;
        _sender = sender;
        _pinVerifier = pinVerifier;
        _heartbeatService = heartbeatService;
        _snapshotStore = snapshotStore;
        _logger = logger;
        _timeProvider = timeProvider;
    }

    public async Task<KioskStatusUpdateOutcome> SubmitAsync(RegisterSubmission submission, string pin)
    {
        var now = _timeProvider.GetUtcNow();

        // TimeZoneId is the zone's IANA id: a Windows id such as Eastern Standard Time becomes
        // America/New_York, and a zone with no mapping gives null.
        var outboxEvent = new RegisterOutboxEvent
        {
            CompCode = submission.CompCode,
            SiteNo = submission.SiteNo,
            MemCode = submission.MemCode,
            SignInStatusValue = submission.SignInStatus,
            SubjectDisplayName = submission.DisplayName,
            OccurredAtUtcMs = now.ToUnixTimeMilliseconds(),
            TimeZoneId = ResolveIanaTimeZone(_timeProvider.LocalTimeZone),
        };

        _logger.Log(LogLevel.Information, $"mem:{outboxEvent.MemCode} Updating status to: {outboxEvent.SignInStatus}");

        // The insert, the live send and the offline gate run as one unit, so the flusher's own
        // work cannot run between these steps.
        var outcome = await _flusher.RunExclusiveAsync(() => SubmitUnderLockAsync(outboxEvent, pin)).ConfigureAwait(false);

        if (outcome == KioskStatusUpdateOutcome.Success)
        {
            // Not awaited, so the caller gets its outcome at once; only a Success triggers it.
            _flusher.FlushAsync();
        }

        return outcome;
    }

    public async Task<CompanySwitchCheck> PrepareForCompanyAsync(string compCode)
    {
        // Example: pending rows for companies A and B with compCode A give blocking B; with only A
        // pending, blocking is null.
        var pendingCompCodes = await _store.GetPendingCompCodesAsync().ConfigureAwait(false);
        var blocking = pendingCompCodes.FirstOrDefault(c => c != compCode);
        if (blocking != null)
        {
            var pending = await _store.CountPendingAsync().ConfigureAwait(false);
            _logger.Log(LogLevel.Warning, $"Kiosk sign-in for company {compCode} refused: {pending} register change(s) for {blocking} have not been sent yet.");
            return new CompanySwitchCheck(blocking, pending);
        }

        // Reached only when no other company has pending rows, so this cleanup cannot discard an
        // unsent change.
        await _pinVerifier.ForgetOtherCompaniesAsync(compCode).ConfigureAwait(false);
        await _store.DeleteSettledForOtherCompaniesAsync(compCode).ConfigureAwait(false);
        await _snapshotStore.DeleteOtherCompaniesAsync(compCode).ConfigureAwait(false);

        return new CompanySwitchCheck(null, 0);
    }

    private async Task<KioskStatusUpdateOutcome> SubmitUnderLockAsync(RegisterOutboxEvent row, string pin)
    {
        try
        {
            // Stored first, as Pending with the encrypted PIN, so the change is kept whatever the
            // send below returns.
            await _store.AddPendingAsync(row, pin).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Could not write the register change for mem:{row.MemCode} to the local outbox; sending without it. {ex.Message}");
            // With no stored row nothing can retry the change, so a transient or paused send maps
            // to ServiceUnavailable rather than Queued.
            return MapLiveOnly(await _sender.SendAsync(row, pin).ConfigureAwait(false));
        }

        // Sending live while older rows are pending would let this change overtake them. Example:
        // rows 5 and 6 are pending and this is row 7; HasPendingBeforeAsync is true, so row 7
        // takes the offline gate.
        var goLive = _heartbeatService.IsBelievedOnline
            && !await _store.HasPendingBeforeAsync(row.Seq).ConfigureAwait(false);

        if (goLive)
        {
            var result = await _sender.SendAsync(row, pin).ConfigureAwait(false);
            switch (result.Verdict)
            {
                case RegisterSendVerdict.Accepted:
                    await _flusher.ApplyAcceptedAsync(row, pin).ConfigureAwait(false);
                    return KioskStatusUpdateOutcome.Success;

                case RegisterSendVerdict.Rejected:
                    // A refused change is never retried, so its row is removed.
                    await _store.DeleteAsync(row).ConfigureAwait(false);
                    await ForgetIfStaleAsync(row, pin, result.Code).ConfigureAwait(false);
                    return MapRejection(result.Code);

                case RegisterSendVerdict.Invalid:
                    await _store.DeleteAsync(row).ConfigureAwait(false);
                    return KioskStatusUpdateOutcome.InvalidRequest;
            }
            // Transient / paused, fall to offline gate
        }

        // Reached when offline, when older rows are pending, or when the live send was Transient
        // or Paused.
        return await ApplyLocalGateAsync(row, pin).ConfigureAwait(false);
    }

    // The server refused a PIN that the offline cache still accepts: the cached verifier is stale, so forget it.
    private async Task ForgetIfStaleAsync(RegisterOutboxEvent row, string pin, string? code)
    {
        // Only a wrong-PIN refusal says anything about the cached PIN.
        if (code != "WRONG_PIN")
        {
            return;
        }

        try
        {
            // Forget only when the cache still accepts the PIN the server has just refused.
            if (await _pinVerifier.MatchesAsync(row.CompCode, row.MemCode, pin).ConfigureAwait(false))
            {
                await _pinVerifier.ForgetAsync(row.MemCode).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, $"Could not check the offline PIN verifier for mem:{row.MemCode}. {ex.Message}");
        }
    }

    private async Task<KioskStatusUpdateOutcome> ApplyLocalGateAsync(RegisterOutboxEvent row, string pin)
    {
        PinGateResult gate;
        try
        {
            gate = await _pinVerifier.CheckAsync(row.CompCode, row.MemCode, pin).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, $"Offline PIN check for mem:{row.MemCode} could not run; treating it as no cache. {ex.Message}");
            // A failed check counts as no cache, so the change is queued as Unverified rather than
            // refused.
            gate = PinGateResult.NoCache;
        }

        // Only a definite mismatch refuses the change offline, and the stored row is deleted so it
        // is never sent.
        if (gate == PinGateResult.Mismatch)
        {
            await _store.DeleteAsync(row).ConfigureAwait(false);
            _logger.Log(LogLevel.Warning, $"Kiosk sign-in for mem:{row.MemCode} refused offline: the PIN does not match the last confirmed PIN (or the member is locked out).");
            return KioskStatusUpdateOutcome.WrongPin;
        }

        // Replaces the Online gate set at insert: Match gives Local, and any other result gives
        // Unverified.
        await _store.SetGateAsync(row, gate == PinGateResult.Match ? RegisterPinGate.Local : RegisterPinGate.Unverified).ConfigureAwait(false);
        _logger.Log(LogLevel.Information, $"Kiosk sign-in for mem:{row.MemCode} queued offline (outbox #{row.Seq}, gate {gate}).");
        return KioskStatusUpdateOutcome.Queued;
    }

    /// <summary>
    /// Unknown codes and a null code map to InvalidRequest.
    /// </summary>
    private static KioskStatusUpdateOutcome MapRejection(string? code) => code switch
    {
        "WRONG_PIN" => KioskStatusUpdateOutcome.WrongPin,
        "EMPLOYEE_NOT_FOUND" => KioskStatusUpdateOutcome.EmployeeNotFound,
        _ => KioskStatusUpdateOutcome.InvalidRequest,
    };

    // Used when the local row could not even be written, so the outbox cannot take the work.
    private static KioskStatusUpdateOutcome MapLiveOnly(RegisterSendResult result) => result.Verdict switch
    {
        RegisterSendVerdict.Accepted => KioskStatusUpdateOutcome.Success,
        RegisterSendVerdict.Rejected => MapRejection(result.Code),
        RegisterSendVerdict.Invalid => KioskStatusUpdateOutcome.InvalidRequest,
        _ => KioskStatusUpdateOutcome.ServiceUnavailable,
    };

    // Windows zone id -> IANA.
    internal static string? ResolveIanaTimeZone(TimeZoneInfo zone)
        => zone.HasIanaId
            ? zone.Id
            : TimeZoneInfo.TryConvertWindowsIdToIanaId(zone.Id, out var iana) ? iana : null;
}
