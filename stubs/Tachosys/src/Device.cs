// Stand-in for the DigiVu download device SDK (namespace Tachosys.digiDevice), which no registry
// serves: one DigiVu download device. Its files are the files of its folder; what it knows of
// them, its identity, firmware version, download log and settings are kept in digivu.json in that
// folder. It runs no firmware: an uploaded image only sets the versions it reports. Files are
// described with the project's own tachograph reader (TachoFile). Written from the client's calls.
using System.Text.Json;
using TachoFile;
using Tachosys.digiDevice.Files;

namespace Tachosys.digiDevice;

public class Device
{
    private const string SettingsFile = "digivu.json";
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };

    private readonly DeviceState state;

    internal Device(string folder)
    {
        Folder = folder;
        string path = Path.Combine(folder, SettingsFile);
        state = File.Exists(path)
            ? JsonSerializer.Deserialize<DeviceState>(File.ReadAllText(path), JsonOptions)!
            : new DeviceState();
        if (string.IsNullOrEmpty(state.SerialNumber))
            state.SerialNumber = Path.GetFileName(Path.TrimEndingDirectorySeparator(folder));
    }

    internal string Folder { get; }

    public DeviceIdentity Identity => new(state.SerialNumber, state.DeviceType);
    public FirmwareVersion FirmwareVersion => state.FirmwareVersion;
    public LanguagesVersion LanguagesVersion => state.LanguagesVersion;
    public DownloadLog DownloadLog => new(this);

    public DeviceConfiguration DeviceConfiguration
    {
        get => state.Configuration;
        set { state.Configuration = value; Save(); }
    }

    public VUDownloadOptions VUDownloadOptions
    {
        get => state.VUDownloadOptions;
        set { state.VUDownloadOptions = value; Save(); }
    }

    /// <summary>The files in the folder; one that is new to the device is listed as New.</summary>
    public IReadOnlyList<DirectoryListItem> DirectoryList
    {
        get
        {
            lock (state)
            {
                Scan();
                return state.Files.Select(f => new DirectoryListItem(f)).ToList();
            }
        }
    }

    public byte[] DownloadFile(DirectoryListItem item) => File.ReadAllBytes(PathOf(Entry(item.FileID)));

    public void FileStatus(ushort fileId, Status status)
    {
        Entry(fileId).Status = status;
        Save();
    }

    public void DeleteFile(ushort fileId)
    {
        FileEntry entry = Entry(fileId);
        File.Delete(PathOf(entry));
        state.Files.Remove(entry);
        Save();
    }

    public void DeleteAllFiles()
    {
        foreach (FileEntry entry in state.Files)
            File.Delete(PathOf(entry));
        state.Files.Clear();
        Save();
    }

    /// <summary>Copies the file onto the device and returns its file number.</summary>
    public ushort UploadFile(string path)
    {
        string name = Path.GetFileName(path);
        File.Copy(path, Path.Combine(Folder, name), true);
        lock (state)
        {
            Scan();
            return state.Files.First(f => f.File == name).Id;
        }
    }

    /// <summary>Keeps a copy of the settings for Restore.</summary>
    public void Backup()
    {
        state.Backup = JsonSerializer.Serialize(state.Configuration);
        Save();
    }

    /// <summary>Takes on the firmware image held as file number fileId, and the settings kept by Backup.</summary>
    public void Restore(ushort fileId)
    {
        Firmware firmware = new DeviceFile(PathOf(Entry(fileId))).Firmware;
        if (!firmware.IsChecksumCorrect())
            throw new InvalidDataException("Firmware image checksum is wrong.");
        state.FirmwareVersion = firmware.FirmwareVersion;
        state.LanguagesVersion = firmware.LanguagesVersion;
        if (state.Backup != null)
            state.Configuration = JsonSerializer.Deserialize<DeviceConfiguration>(state.Backup)!;
        Save();
    }

    internal void ClearDownloadLog()
    {
        state.DownloadLog.Clear();
        Save();
    }

    private FileEntry Entry(ushort fileId) =>
        state.Files.FirstOrDefault(f => f.Id == fileId) ?? throw new ArgumentException($"No file {fileId} on the device.");

    private string PathOf(FileEntry entry) => Path.Combine(Folder, entry.File);

    private void Save()
    {
        lock (state)
            File.WriteAllText(Path.Combine(Folder, SettingsFile), JsonSerializer.Serialize(state, JsonOptions));
    }

    // Matches the device's list to the folder: files gone are dropped, new files described and logged.
    private void Scan()
    {
        var names = Directory.GetFiles(Folder).Select(Path.GetFileName).Where(n => n != SettingsFile).ToHashSet();
        bool changed = state.Files.RemoveAll(f => !names.Contains(f.File)) > 0;
        foreach (string name in names.Order(StringComparer.Ordinal))
        {
            if (state.Files.Any(f => f.File == name))
                continue;
            FileEntry entry = Describe(name, File.ReadAllBytes(Path.Combine(Folder, name)));
            entry.Id = (ushort)(state.Files.Count == 0 ? 1 : state.Files.Max(f => f.Id) + 1);
            entry.DownloadDate = File.GetLastWriteTime(Path.Combine(Folder, name));
            state.Files.Add(entry);
            state.DownloadLog.Add($"{entry.DownloadDate:yyyy-MM-dd HH:mm} {entry.Type} {entry.Name}");
            changed = true;
        }
        if (changed)
            Save();
    }

    private static FileEntry Describe(string file, byte[] data)
    {
        var entry = new FileEntry { File = file, Name = Path.GetFileNameWithoutExtension(file), Length = data.Length };
        TachoImage? image = Tachosys.Files.TachographFile.Recognise(data);
        if (image is DriverCardImage card)
        {
            entry.Type = Types.DriverCard;
            entry.Name = $"{card.Identification.HolderFirstNames} {card.Identification.HolderSurname}".Trim();
            entry.Identification = card.Identification.CardNumber;
            entry.DaysOfActivity = card.Primary?.DriverActivity?.DailyRecords.Count ?? 0;
        }
        else if (image is VehicleUnitImage vu)
        {
            entry.Type = Types.VehicleUnit;
            entry.Name = vu.Overview?.Registration?.Number ?? entry.Name;
            entry.Identification = vu.Overview?.Vin;
            entry.DaysOfActivity = vu.Activities.Count;
            // One slot per record kind 1 to 5 (overview, activities, events and faults, speed,
            // technical data), holding the record code found for it.
            foreach (var trep in image.Raw.Treps)
                if ((trep.TrepId & 0x0F) is >= 1 and <= 5 and var part)
                    entry.TREPs[part - 1] = trep.TrepId;
        }
        else
        {
            // Empty, unreadable or of no known kind.
            return entry;
        }
        entry.Blocks = image.Raw.CardEfs.Count + image.Raw.Treps.Count;
        return entry;
    }
}

public class DeviceIdentity
{
    internal DeviceIdentity(string serialNumber, string deviceType)
    {
        SerialNumber = serialNumber;
        DeviceType = deviceType;
    }

    public string SerialNumber { get; }
    public string DeviceType { get; }
}

public readonly record struct FirmwareVersion(int Major, int Minor, int Edition)
{
    private int CompareTo(FirmwareVersion other) =>
        (Major, Minor, Edition).CompareTo((other.Major, other.Minor, other.Edition));

    public static bool operator >(FirmwareVersion a, FirmwareVersion b) => a.CompareTo(b) > 0;
    public static bool operator <(FirmwareVersion a, FirmwareVersion b) => a.CompareTo(b) < 0;

    public override string ToString() => $"{Major}.{Minor}.{Edition}";
}

public readonly record struct LanguagesVersion(int Major, int Minor)
{
    public override string ToString() => $"{Major}.{Minor}";
}

/// <summary>The device's record of the vehicle units and cards it downloaded.</summary>
public class DownloadLog
{
    private readonly Device device;

    internal DownloadLog(Device device)
    {
        this.device = device;
    }

    public void Clear() => device.ClearDownloadLog();
}

/// <summary>One file of the device's directory.</summary>
public class DirectoryListItem
{
    internal DirectoryListItem(FileEntry entry)
    {
        FileID = entry.Id;
        Name = entry.Name;
        Identification = entry.Identification;
        Type = entry.Type;
        Status = entry.Status;
        DownloadDate = entry.DownloadDate;
        Length = entry.Length;
        Blocks = entry.Blocks;
        DaysOfActivity = entry.DaysOfActivity;
        TREPs = entry.TREPs;
    }

    public ushort FileID { get; }
    /// <summary>The driver's name or the vehicle registration.</summary>
    public string Name { get; }
    /// <summary>The card number or the VIN.</summary>
    public string? Identification { get; }
    public Types Type { get; }
    public Status Status { get; }
    public DateTime? DownloadDate { get; }
    public int Length { get; }
    public int Blocks { get; }
    public int DaysOfActivity { get; }
    /// <summary>For a vehicle unit, the record code found for each record kind 1 to 5, else 0.</summary>
    public byte[] TREPs { get; }
}

internal class FileEntry
{
    public ushort Id { get; set; }
    public string File { get; set; } = "";
    public string Name { get; set; } = "";
    public string? Identification { get; set; }
    public Types Type { get; set; }
    public Status Status { get; set; }
    public DateTime DownloadDate { get; set; }
    public int Length { get; set; }
    public int Blocks { get; set; }
    public int DaysOfActivity { get; set; }
    public byte[] TREPs { get; set; } = new byte[5];
}

internal class DeviceState
{
    public string SerialNumber { get; set; } = "";
    public string DeviceType { get; set; } = "DigiVu";
    public FirmwareVersion FirmwareVersion { get; set; }
    public LanguagesVersion LanguagesVersion { get; set; }
    public DeviceConfiguration Configuration { get; set; } = new();
    public VUDownloadOptions VUDownloadOptions { get; set; } = new();
    public string? Backup { get; set; }
    public List<string> DownloadLog { get; set; } = new();
    public List<FileEntry> Files { get; set; } = new();
}
