/*
 * Persists register outbox rows. It adds a pending row with its PIN, finds the oldest pending row
 * and whether any earlier one remains, marks rows acked, failed or attempted, and sets their PIN
 * gate. It deletes acked rows older than a time, and settled rows of other companies.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public interface IRegisterOutboxStore : IService
{
    Task<RegisterOutboxEvent> AddPendingAsync(RegisterOutboxEvent row, string pin);
    Task<RegisterOutboxEvent?> GetAsync(int seq);
    Task<RegisterOutboxEvent?> GetOldestPendingAsync();
    Task<bool> HasPendingBeforeAsync(int seq);
    Task<int> CountPendingAsync();
    Task<IReadOnlyList<string>> GetPendingCompCodesAsync();
    Task<IReadOnlyList<RegisterOutboxEvent>> GetUnfailedAsync();
    Task<IReadOnlyList<RegisterOutboxEvent>> GetForDisplayAsync(long sinceUtcMs);
    /// <summary>
    /// May return null, so callers must handle a row with no PIN.
    /// </summary>
    string? RecoverPin(RegisterOutboxEvent row);
    Task SetGateAsync(RegisterOutboxEvent row, RegisterPinGate gate);
    Task MarkAckedAsync(RegisterOutboxEvent row);
    Task MarkFailedAsync(RegisterOutboxEvent row, string? code, string reason);
    Task RecordAttemptAsync(RegisterOutboxEvent row, string? code, string? reason);
    Task DeleteAsync(RegisterOutboxEvent row);
    Task<int> DeleteAckedBeforeAsync(long utcMs);
    Task<bool> ClearFailedAsync(int seq);
    Task<int> DeleteSettledForOtherCompaniesAsync(string compCode);
}
