/*
 * Starts and flushes the register outbox, runs work exclusively with it, and applies an accepted
 * row.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public interface IRegisterOutboxFlusher : IService
{
    string? PausedReason { get; }
    void Start();
    Task FlushAsync();
    Task<T> RunExclusiveAsync<T>(Func<Task<T>> work);
    Task ApplyAcceptedAsync(RegisterOutboxEvent row, string pin);
}
