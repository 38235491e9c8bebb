/*
 * Sends heartbeats, reports the believed online state and clock skew, and raises an event when the
 * instance key changes.
 */
namespace TMClientWPF.Service;

public interface IHeartbeatService : IService
{
    event Action<int> InstanceKeyChanged;
    bool IsBelievedOnline { get; }
    TimeSpan? LastClockSkew { get; }
    void StartHeartbeats(string reason, bool isKiosk = false);
}
