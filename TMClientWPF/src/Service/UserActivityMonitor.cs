/*
 * Tracks when the user last interacted with the application, as a UTC tick count that WPF input
 * events, card and device messages, and job stop messages refresh. Attach wires those sources
 * once. NotifyActivity stamps the current time from the injected TimeProvider. LastActivityUtc
 * reports that stamp, or the present time while any job is registered as running.
 */
using System.Collections.Concurrent;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;

namespace TMClientWPF.Service;

public sealed class UserActivityMonitor : IUserActivityMonitor, IService
{
    private readonly TimeProvider _timeProvider;
    /// <summary>
    /// Kept as raw ticks in a long so Interlocked can write and read it atomically across threads.
    /// </summary>
    private long _lastActivityUtcTicks;
    private bool _attached;
    private readonly ConcurrentDictionary<Guid, string> _runningJobs = new();

    public UserActivityMonitor(TimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
        _lastActivityUtcTicks = timeProvider.GetUtcNow().UtcTicks;
    }

    public DateTimeOffset LastActivityUtc =>
        _runningJobs.IsEmpty
            ? new DateTimeOffset(Interlocked.Read(ref _lastActivityUtcTicks), TimeSpan.Zero)
            : _timeProvider.GetUtcNow();

    public void Attach()
    {
        // The guard stops a second call from subscribing the input handler and the messenger
        // registrations again.
        if (_attached) return;
        _attached = true;

        System.Windows.Input.InputManager.Current.PostProcessInput += OnPostProcessInput;
        WeakReferenceMessenger.Default.Register<CardInsertedMessage>(this, (_, _) => NotifyActivity());
        WeakReferenceMessenger.Default.Register<DigiVuAttachedMessage>(this, (_, _) => NotifyActivity());
        WeakReferenceMessenger.Default.Register<UserJobMessage>(this, (_, m) => OnUserJob(m));
    }

    public void NotifyActivity() =>
        Interlocked.Exchange(ref _lastActivityUtcTicks, _timeProvider.GetUtcNow().UtcTicks);

    /// <summary>
    /// Only key, mouse button, wheel, touch and stylus-down events count, so plain mouse movement
    /// does not refresh the stamp.
    /// </summary>
    internal static bool IsUserInput(System.Windows.Input.InputEventArgs input) =>
        input is System.Windows.Input.KeyEventArgs
            or System.Windows.Input.MouseButtonEventArgs
            or System.Windows.Input.MouseWheelEventArgs
            or System.Windows.Input.TouchEventArgs
            or System.Windows.Input.StylusDownEventArgs;

    // Running jobs pin the clock (LastActivityUtc returns "now"); when a job ends we stamp activity
    // so the countdown restarts from zero.
    private void OnUserJob(UserJobMessage message)
    {
        if (message.Running)
        {
            _runningJobs[message.JobId] = message.Name;
        }
        else
        {
            // The stamp is taken before removal, so once the last job leaves the dictionary the
            // stored time is already fresh and a reader does not see an empty job set with an old
            // stamp.
            NotifyActivity();
            _runningJobs.TryRemove(message.JobId, out _);
        }
    }

    private void OnPostProcessInput(
        object sender, System.Windows.Input.ProcessInputEventArgs e)
    {
        if (IsUserInput(e.StagingItem.Input))
        {
            NotifyActivity();
        }
    }
}
