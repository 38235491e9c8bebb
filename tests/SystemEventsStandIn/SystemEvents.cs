// Stand-in for Windows' system event notifications (Microsoft.Win32.SystemEvents), which throw off
// Windows: lets the client's tests build services that subscribe to them. No event is ever raised.
namespace Microsoft.Win32;

public enum SessionSwitchReason { ConsoleConnect = 1, ConsoleDisconnect, RemoteConnect, RemoteDisconnect, SessionLock = 7, SessionUnlock }

public enum PowerModes { Resume = 1, Suspend = 3 }

public class SessionSwitchEventArgs(SessionSwitchReason reason) : EventArgs
{
    public SessionSwitchReason Reason { get; } = reason;
}

public class PowerModeChangedEventArgs(PowerModes mode) : EventArgs
{
    public PowerModes Mode { get; } = mode;
}

public delegate void SessionSwitchEventHandler(object sender, SessionSwitchEventArgs e);

public delegate void PowerModeChangedEventHandler(object sender, PowerModeChangedEventArgs e);

#pragma warning disable CS0067
public static class SystemEvents
{
    public static event SessionSwitchEventHandler? SessionSwitch;
    public static event PowerModeChangedEventHandler? PowerModeChanged;
}
