// Stand-in for the DigiVu download device SDK (namespace Tachosys.digiDevice), which no registry
// serves: the attached devices. This stand-in has one device, the folder that the environment
// variable DIGIVU_STUB_FOLDER names; it is attached while that folder exists. The check runs
// every second from one second after first use, and the events come on that timer's thread.
// Written from the client's calls only.
using System.Collections;
using System.Text.Json;

namespace Tachosys.digiDevice;

public static class DeviceManager
{
    public static DeviceCollection Devices { get; } = new();
}

public class DeviceConnectionEventArgs : EventArgs
{
    public DeviceConnectionEventArgs(Device device)
    {
        Device = device;
    }

    public Device Device { get; }
}

public class DeviceCollection : IEnumerable<Device>
{
    internal const string FolderVariable = "DIGIVU_STUB_FOLDER";

    private readonly List<Device> devices = new();
    private readonly Timer timer;

    internal DeviceCollection()
    {
        // A folder that goes while it is read counts as detached at the next check; a digivu.json
        // caught half-written is read again at the next check.
        timer = new Timer(_ => { try { Poll(); } catch (IOException) { } catch (JsonException) { } }, null, 1000, 1000);
    }

    public event EventHandler<DeviceConnectionEventArgs>? DeviceConnected;
    public event EventHandler<DeviceConnectionEventArgs>? DeviceDisconnected;

    public IEnumerator<Device> GetEnumerator()
    {
        lock (devices)
            return devices.ToList().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private void Poll()
    {
        Device? removed = null, added = null;
        lock (devices)
        {
            string? folder = Environment.GetEnvironmentVariable(FolderVariable);
            bool present = !string.IsNullOrEmpty(folder) && Directory.Exists(folder);
            Device? current = devices.FirstOrDefault();
            if (current != null && (!present || current.Folder != folder))
            {
                devices.Remove(current);
                removed = current;
            }
            if (present && devices.Count == 0)
            {
                added = new Device(folder!);
                devices.Add(added);
            }
        }
        if (removed != null)
            DeviceDisconnected?.Invoke(this, new DeviceConnectionEventArgs(removed));
        if (added != null)
            DeviceConnected?.Invoke(this, new DeviceConnectionEventArgs(added));
    }
}
