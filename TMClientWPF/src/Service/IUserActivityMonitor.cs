/*
 * Tracks the time of the last user activity in UTC; activity is picked up once attached or
 * reported directly.
 */
namespace TMClientWPF.Service;

public interface IUserActivityMonitor : IService
{
    DateTimeOffset LastActivityUtc { get; }
    void Attach();
    void NotifyActivity();
}
