namespace TMClientWPF.Messages;

/// <summary>Kiosk manager picked a new target monitor; main window must relocate.</summary>
public class KioskMonitorChangedMessage
{
    /// <summary>
    /// A null DeviceName is accepted; subscribers decide what a missing monitor name means.
    /// </summary>
    public KioskMonitorChangedMessage(string? deviceName) { DeviceName = deviceName; }
    public string? DeviceName { get; }
}

/// <summary>User dismissed a "Leave Kiosk Mode" HID hold; cancels any in-flight 1-second hold timer.</summary>
public class KioskExitConfirmedMessage { }

/// <summary>Request to log out of the kiosk session.</summary>
public class KioskLogoutRequestedMessage { }
