using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;

namespace TMClientWPF.Helpers;

/// <summary>Shared lifetime for user-initiated device work.</summary>
/// <remarks>
/// Wrap a user command in <c>using UserJob.Begin("Name")</c>. This sends a
/// <see cref="UserJobMessage"/> when the job starts and another when it is
/// disposed; disposing more than once sends the end message only once.
/// </remarks>
public static class UserJob
{
    public static IDisposable Begin(string name)
    {
        // Both messages carry the same JobId, so receivers can pair start and end even when names
        // repeat.
        var lease = new Lease(Guid.NewGuid(), name);
        // If this send throws, no lease is returned, so no end message follows.
        WeakReferenceMessenger.Default.Send(new UserJobMessage(lease.JobId, name, true));
        return lease;
    }

    private sealed class Lease : IDisposable
    {
        private string _name;
        private int _ended;

        public Lease(Guid jobId, string name) { JobId = jobId; _name = name; }

        public Guid JobId { get; }

        public void Dispose()
        {
            // The atomic exchange lets only the first Dispose send the end message, even when
            // calls race across threads.
            if (Interlocked.Exchange(ref _ended, 1) != 0) return;
            WeakReferenceMessenger.Default.Send(new UserJobMessage(JobId, _name, false));
        }
    }
}
