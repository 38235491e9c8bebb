// Stand-in for the DigiVu download device SDK (namespace Tachosys.digiDevice.Files), which no
// registry serves: file states and kinds of the device's directory, and the firmware image the
// client uploads. Written from the client's calls only.
//
// Firmware image of this stand-in: "DVFW", firmware major, minor, edition, languages major,
// minor (one byte each), a length byte and that many ASCII bytes of the serial-number prefix the
// image is for (none: any device), any body, then a two-byte big-endian sum of all bytes before it.
using System.Text;

namespace Tachosys.digiDevice.Files;

public enum Status
{
    New,
    Archived,
    Overwritten,
    Remote,
    RemoteArchived,
    Analysed,
}

/// <summary>Card and Vu name the same kinds as DriverCard/SmartCard and VehicleUnit/DriverActivity.</summary>
public enum Types
{
    Unknown,
    DriverCard,
    Card = DriverCard,
    SmartCard = DriverCard,
    VehicleUnit,
    Vu = VehicleUnit,
    DriverActivity = VehicleUnit,
}

/// <summary>A file as handed to the device.</summary>
public class DeviceFile
{
    private readonly byte[] data;

    public DeviceFile(string path)
    {
        data = File.ReadAllBytes(path);
    }

    /// <summary>Throws InvalidDataException when the file is no firmware image.</summary>
    public Firmware Firmware => new(data);
}

public class Firmware
{
    private readonly byte[] data;
    private readonly string serialPrefix;

    internal Firmware(byte[] data)
    {
        if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "DVFW" || data.Length < 12 + data[9])
            throw new InvalidDataException("Not a DigiVu firmware image.");
        this.data = data;
        FirmwareVersion = new FirmwareVersion(data[4], data[5], data[6]);
        LanguagesVersion = new LanguagesVersion(data[7], data[8]);
        serialPrefix = Encoding.ASCII.GetString(data, 10, data[9]);
    }

    public FirmwareVersion FirmwareVersion { get; }
    internal LanguagesVersion LanguagesVersion { get; }

    public bool IsChecksumCorrect()
    {
        int sum = 0;
        for (int i = 0; i < data.Length - 2; i++)
            sum += data[i];
        return (ushort)sum == (data[^2] << 8 | data[^1]);
    }

    public bool IsUpgradeAllowed(string serialNumber) =>
        serialNumber != null && serialNumber.StartsWith(serialPrefix, StringComparison.Ordinal);
}
