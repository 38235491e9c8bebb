/*
 * Holds a monitor's device name, display label and whether it is primary.
 */
using System.Windows;
using System.Windows.Interop;

namespace TMClientWPF.Service;

public record MonitorDescriptor(string DeviceName, string DisplayName, bool IsPrimary);
