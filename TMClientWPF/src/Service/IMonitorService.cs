/*
 * Lists the monitors and moves a window to one named by its device.
 */
using System.Windows;

namespace TMClientWPF.Service;

public interface IMonitorService : IService
{
    IReadOnlyList<MonitorDescriptor> GetMonitors();
    void MoveWindowToMonitor(Window window, string deviceName);
}
