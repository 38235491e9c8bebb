/*
 * Persists register outbox rows and moves them through their statuses. AddPendingAsync inserts a
 * Pending row holding the PIN encrypted with Windows DPAPI, MarkAckedAsync and MarkFailedAsync
 * settle the row and drop the PIN, and the delete methods remove rows. Every write sends a
 * RegisterOutboxChangedMessage, except bulk deletes that removed nothing.
 */
using CommunityToolkit.Mvvm.Messaging;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using TMClientWPF.Messages;
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public class RegisterOutboxStore : IRegisterOutboxStore, IService
{
    /// <summary>
    /// Enum names are cached as strings because the queries compare them with the string Status
    /// column inside the filter expressions.
    /// </summary>
    private static readonly string Pending = RegisterOutboxStatus.Pending.ToString();
    private static readonly string Acked = RegisterOutboxStatus.Acked.ToString();
    private static readonly string Failed = RegisterOutboxStatus.Failed.ToString();

    private readonly IDatabaseService _databaseService;
    private readonly TimeProvider _timeProvider;

    public RegisterOutboxStore(IDatabaseService databaseService, TimeProvider timeProvider)
    {
        _databaseService = databaseService;
        _timeProvider = timeProvider;
    }

    private long NowMs => _timeProvider.GetUtcNow().ToUnixTimeMilliseconds();

    public async Task<RegisterOutboxEvent> AddPendingAsync(RegisterOutboxEvent row, string pin)
    {
        // A fresh id for every insert, 32 hex digits with no hyphens. It also serves as the DPAPI
        // entropy, so it must be set before ProtectPin runs and never changed afterwards, or
        // RecoverPin can no longer decrypt the PIN.
        row.EventId = Guid.NewGuid().ToString("N");
        row.StatusValue = RegisterOutboxStatus.Pending;
        // New rows start with the Online gate; the service may later set Local or Unverified.
        row.PinGateValue = RegisterPinGate.Online;
        row.EncryptedPin = ProtectPin(pin, row.EventId);

        await _databaseService.Database.AddItemAsync(row).ConfigureAwait(false);
        NotifyChanged();
        return row;
    }

    public async Task<RegisterOutboxEvent?> GetAsync(int seq)
        => (await _databaseService.Database.WhereAsync<RegisterOutboxEvent>(r => r.Seq == seq).ConfigureAwait(false)).FirstOrDefault();

    public async Task<RegisterOutboxEvent?> GetOldestPendingAsync()
        => (await _databaseService.Database.WhereAsync<RegisterOutboxEvent>(r => r.Status == Pending).ConfigureAwait(false))
            .OrderBy(r => r.Seq).FirstOrDefault();

    /// <summary>
    /// True when any pending row has a smaller Seq. For seq 7, a pending row 5 gives true, while
    /// pending rows 8 and 9 do not count.
    /// </summary>
    public async Task<bool> HasPendingBeforeAsync(int seq)
        => await _databaseService.Database.CountAsync<RegisterOutboxEvent>(r => r.Status == Pending && r.Seq < seq).ConfigureAwait(false) > 0;

    public Task<int> CountPendingAsync()
        => _databaseService.Database.CountAsync<RegisterOutboxEvent>(r => r.Status == Pending);

    public async Task<IReadOnlyList<string>> GetPendingCompCodesAsync()
        => (await _databaseService.Database.WhereAsync<RegisterOutboxEvent>(r => r.Status == Pending).ConfigureAwait(false))
            .Select(r => r.CompCode).Distinct().ToList();

    public async Task<IReadOnlyList<RegisterOutboxEvent>> GetUnfailedAsync()
        => (await _databaseService.Database.WhereAsync<RegisterOutboxEvent>(r => r.Status != Failed).ConfigureAwait(false))
            .OrderBy(r => r.Seq).ToList();

    /// <summary>
    /// Rows from sinceUtcMs onwards, plus every Failed or Pending row however old, newest first,
    /// with Seq breaking ties between equal timestamps.
    /// </summary>
    public async Task<IReadOnlyList<RegisterOutboxEvent>> GetForDisplayAsync(long sinceUtcMs)
        => (await _databaseService.Database.WhereAsync<RegisterOutboxEvent>(
                r => r.OccurredAtUtcMs >= sinceUtcMs || r.Status == Failed || r.Status == Pending).ConfigureAwait(false))
            .OrderByDescending(r => r.OccurredAtUtcMs).ThenByDescending(r => r.Seq).ToList();

    public string? RecoverPin(RegisterOutboxEvent row)
    {
        // Null once MarkAckedAsync or MarkFailedAsync has dropped the PIN.
        if (row.EncryptedPin is null)
        {
            return null;
        }

        // Needs the same machine and the row's EventId as entropy; Unprotect throws
        // CryptographicException if the data cannot be decrypted.
        var plain = ProtectedData.Unprotect(row.EncryptedPin, Entropy(row.EventId), DataProtectionScope.LocalMachine);
        return Encoding.UTF8.GetString(plain);
    }

    public Task SetGateAsync(RegisterOutboxEvent row, RegisterPinGate gate)
    {
        row.PinGateValue = gate;
        return UpdateAsync(row);
    }

    // Delivered -> discard encrypted pin.
    public Task MarkAckedAsync(RegisterOutboxEvent row)
    {
        var now = NowMs;
        row.StatusValue = RegisterOutboxStatus.Acked;
        row.EncryptedPin = null;
        row.AckedAtUtcMs = now;
        row.LastAttemptAtUtcMs = now;
        // The successful send counts as an attempt, and the previous error code and reason are
        // cleared.
        row.AttemptCount++;
        row.LastCode = null;
        row.LastReason = null;
        return UpdateAsync(row);
    }

    // Dead letter, encrypted PIN immediately dropped.
    public Task MarkFailedAsync(RegisterOutboxEvent row, string? code, string reason)
    {
        var now = NowMs;
        // AttemptCount is left as is, and the code and reason are stored with the row.
        row.StatusValue = RegisterOutboxStatus.Failed;
        row.EncryptedPin = null;
        row.FailedAtUtcMs = now;
        row.LastCode = code;
        row.LastReason = reason;
        return UpdateAsync(row);
    }

    /// <summary>
    /// Records a try without changing status or PIN, so a Pending row stays Pending and keeps its
    /// PIN.
    /// </summary>
    public Task RecordAttemptAsync(RegisterOutboxEvent row, string? code, string? reason)
    {
        var now = NowMs;
        row.LastAttemptAtUtcMs = now;
        row.AttemptCount++;
        row.LastCode = code;
        row.LastReason = reason;
        return UpdateAsync(row);
    }

    public async Task DeleteAsync(RegisterOutboxEvent row)
    {
        await _databaseService.Database.DeleteItemAsync(row).ConfigureAwait(false);
        NotifyChanged();
    }

    public async Task<int> DeleteAckedBeforeAsync(long utcMs)
    {
        // Age is judged by OccurredAtUtcMs, not AckedAtUtcMs; Pending and Failed rows are never
        // removed here.
        var removed = await _databaseService.Database.DeleteWhereAsync<RegisterOutboxEvent>(
            r => r.Status == Acked && r.OccurredAtUtcMs < utcMs).ConfigureAwait(false);
        if (removed > 0)
        {
            NotifyChanged();
        }
        return removed;
    }

    public async Task<bool> ClearFailedAsync(int seq)
    {
        // Removes the row only if it is Failed; returns false for a Pending or Acked row or an
        // unknown seq.
        var removed = await _databaseService.Database.DeleteWhereAsync<RegisterOutboxEvent>(
            r => r.Seq == seq && r.Status == Failed).ConfigureAwait(false);
        if (removed > 0)
        {
            NotifyChanged();
        }
        return removed > 0;
    }

    public async Task<int> DeleteSettledForOtherCompaniesAsync(string compCode)
    {
        // Removes every non-Pending row of other companies; Pending rows of every company are
        // kept.
        var removed = await _databaseService.Database.DeleteWhereAsync<RegisterOutboxEvent>(
            r => r.Status != Pending && r.CompCode != compCode).ConfigureAwait(false);
        if (removed > 0)
        {
            NotifyChanged();
        }
        return removed;
    }

    private async Task UpdateAsync(RegisterOutboxEvent row)
    {
        await _databaseService.Database.UpdateItemAsync(row).ConfigureAwait(false);
        NotifyChanged();
    }

    private static void NotifyChanged() => WeakReferenceMessenger.Default.Send(new RegisterOutboxChangedMessage());

    /// <summary>
    /// LocalMachine scope: the bytes decrypt on this machine under any account, but not on another
    /// machine.
    /// </summary>
    private static byte[] ProtectPin(string pin, string eventId)
        => ProtectedData.Protect(Encoding.UTF8.GetBytes(pin), Entropy(eventId), DataProtectionScope.LocalMachine);

    private static byte[] Entropy(string eventId) => Encoding.UTF8.GetBytes(eventId);
}
