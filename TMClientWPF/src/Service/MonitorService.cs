using System.Windows;
using System.Windows.Forms;

namespace TMClientWPF.Service;

public class MonitorService : IMonitorService, IService
{
    public IReadOnlyList<MonitorDescriptor> GetMonitors()
    {
        Screen[]? screens = Screen.AllScreens;
        var descriptors = new List<MonitorDescriptor>(screens.Length);
        for (var i = 0; i < screens.Length; i++)
        {
            var screen = screens[i];
            // Numbers follow Screen.AllScreens order, so a primary screen listed third becomes
            // "Monitor 3 (Primary)".
            var label = $"Monitor {i + 1}{(screen.Primary ? " (Primary)" : string.Empty)}";
            descriptors.Add(new MonitorDescriptor(screen.DeviceName, label, screen.Primary));
        }
        return descriptors;
    }

    public void MoveWindowToMonitor(Window window, string deviceName)
    {
        // An unknown device name, such as a monitor unplugged since it was chosen, leaves the
        // window where it is.
        var screen = Screen.AllScreens.FirstOrDefault(s => s.DeviceName == deviceName);
        if (screen is null)
        {
            return;
        }

        // DPI-aware: convert device-pixel bounds into device-independent units before
        // placing the window, otherwise the window drifts on monitors at >100% scale.
        var source = PresentationSource.FromVisual(window);
        // Before the window has a presentation source, the identity matrix is used and pixels are
        // taken as device-independent units.
        var toDevice = source?.CompositionTarget?.TransformFromDevice ?? System.Windows.Media.Matrix.Identity;
        var targetPoint = toDevice.Transform(new System.Windows.Point(screen.Bounds.X, screen.Bounds.Y));

        // Reset WindowState before repositioning so the maximized flag is preserved on the
        // destination monitor.
        window.WindowState = WindowState.Normal;
        // Only the position is set; the size comes from maximizing on the destination monitor.
        window.Left = targetPoint.X;
        window.Top = targetPoint.Y;
        window.WindowState = WindowState.Maximized;
    }
}
