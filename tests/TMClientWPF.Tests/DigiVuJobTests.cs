using System.Net;
using System.Text;
using System.Text.Json;
using Tachosys.digiDevice;
using TMClientWPF.Service;
using static TachoFile.Tests.ImageBuilder;

namespace TMClientWPF.Tests;

/// <summary>
/// The DigiVu jobs through the client's DigiVuReaderService and DigiVuConfigViewModel, over the DigiVu stand-in
/// (stubs/Tachosys), whose one device is the folder DIGIVU_STUB_FOLDER names. One class, so the tests run one by one.
/// </summary>
public class DigiVuJobTests
{
    /// <summary>
    /// This card download is recognised as a driver card because it parses with an identification
    /// block, so the device lists it as the one tachograph file.
    /// </summary>
    private static readonly byte[] CardImage = Cat(
        Ef(0x0501, 0, ApplicationIdentification(gen2: false)),
        Ef(0x0520, 0, Identification("TEST000000000100", "TESTER", "ALEX")),
        Ef(0x0520, 1, Zero(128)));

    private static string Folder(Client client, string serial) => Path.Combine(client.Directories.Root, serial);

    /// <summary>Attaches a device (the folder named by the serial) holding a card file, a stray file and its settings.</summary>
    private static DigiVuReaderService Attach(Client client, string serial, string settings)
    {
        var service = new DigiVuReaderService(client.Logger, new AlertService(), client.Rest, client.TachomasterApi,
            client.Database, client.Preferences, client.Directories, null);
        // All files are written before the environment variable is set, so the first poll that
        // sees the folder already reads these settings and files.
        var folder = Directory.CreateDirectory(Folder(client, serial)).FullName;
        File.WriteAllText(Path.Combine(folder, "digivu.json"), settings);
        File.WriteAllBytes(Path.Combine(folder, "card.ddd"), CardImage);
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a tachograph file");
        Environment.SetEnvironmentVariable("DIGIVU_STUB_FOLDER", folder);
        Assert.True(SpinWait.SpinUntil(() => service.DigiVuTachoFiles.Count == 1, 10000));
        return service;
    }

    [Fact]
    public void An_attached_device_shows_its_serial_and_firmware_and_its_removal_clears_them()
    {
        var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.NotFound));

        // The settings give a type and a version but no serial, so the serial comes from the
        // folder name, and 3.14.2 comes from the version's Major.Minor.Edition text.
        var service = Attach(client, "DV-1001", "{\"DeviceType\":\"DigiVu+\",\"FirmwareVersion\":{\"Major\":3,\"Minor\":14,\"Edition\":2}}");

        Assert.True(service.DigiVuReaderAttached);
        Assert.Equal(("DV-1001", "DigiVu+", "3.14.2"), (service.DeviceSerialNumber, service.DeviceType, service.DeviceVersion));
        // Once the folder is deleted, Directory.Exists is false at the next poll, which removes
        // the device and raises DeviceDisconnected.
        Directory.Delete(Folder(client, "DV-1001"), true);
        Assert.True(SpinWait.SpinUntil(() => !service.DigiVuReaderAttached, 10000));
        Assert.Equal("No device detected", service.DeviceSerialNumber);
    }

    [Fact]
    public void A_new_file_is_uploaded_archived_saved_and_deleted()
    {
        var client = new Client(r => new HttpResponseMessage(HttpStatusCode.Accepted));
        var service = Attach(client, "DV-2001", "{}");
        var file = Assert.Single(service.LoadTachoFilesModel());
        Assert.False(file.Uploaded); // shown under the New filter

        Assert.True(service.Upload(file.FileId));

        // Exactly one request is expected, and its body has to carry the file's bytes as base64.
        var (request, body) = client.Api.Requests.Single();
        Assert.Equal("/PostBox/PostImageFromTMClient", request.RequestUri!.AbsolutePath);
        Assert.Contains(Convert.ToBase64String(CardImage), body);
        // After the upload the device file is set to Archived, and both the model list and the
        // service's own list reflect it.
        Assert.Equal(("Archived", true), (service.LoadTachoFilesModel().Single().StatusText, service.DigiVuTachoFiles.Single().Uploaded));
        var copy = Path.Combine(client.Directories.Root, "copy.ddd");
        Assert.True(service.WriteImageToPath(file.FileId, copy));
        Assert.Equal(CardImage, File.ReadAllBytes(copy));
        Assert.True(service.DeleteFiles(file.FileId));
        Assert.Empty(service.LoadTachoFilesModel());
        Assert.False(File.Exists(Path.Combine(Folder(client, "DV-2001"), "card.ddd")));
    }

    [Fact]
    public void Download_settings_are_read_and_written_and_the_history_cleared()
    {
        var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.NotFound));
        // Trep02 254 is 0xFE, which is DATE_RANGE, and the Start seconds are read back as 1 May
        // 2026 below.
        var service = Attach(client, "DV-3001", "{\"Configuration\":{\"DownloadControl\":{\"Standard\":{\"Value\":true},\"DriverCard\":{\"Value\":true}}," +
            "\"StandardDownloadProfile\":{\"Trep02\":254,\"TREPs\":\"AwAAAA==\"},\"DateRange\":{\"Start\":{\"Seconds\":1777593600},\"End\":{\"Seconds\":1778198400}}}}");

        var config = service.GetConfiguration();
        Assert.Equal((true, true, true, false, true, false), (config.VehicleUnitSelected, config.ActRangeSelected, config.EventsFaultsSelected,
            config.SpeedSelected, config.DriverCardSelected, config.VdoDataSelected));
        Assert.Equal(new DateTime(2026, 5, 1), config.StartRange);
        // Switching from a date range to the last 28 days, and swapping speed data in for the
        // driver card.
        config.ActRangeSelected = false;
        config.ActLastDays = 28;
        config.SpeedSelected = true;
        config.DriverCardSelected = false;
        config.StartRange = new DateTime(2026, 6, 1);
        config.SaveConfigCommand.Execute(null);

        // A fresh GetConfiguration reads from the device's saved settings rather than from the
        // first view model, so these asserts prove the save.
        var again = service.GetConfiguration();
        Assert.Equal((true, 28, true, true, false), (again.ActLastDaysSelected, again.ActLastDays, again.EventsFaultsSelected, again.SpeedSelected, again.DriverCardSelected));
        Assert.Equal(new DateTime(2026, 6, 1), again.StartRange);

        // Counts the DownloadLog entries in digivu.json, which are not zero here because Scan
        // logged each new file when the device was first listed.
        int History() => JsonDocument.Parse(File.ReadAllText(Path.Combine(Folder(client, "DV-3001"), "digivu.json")))
            .RootElement.GetProperty("DownloadLog").GetArrayLength();
        Assert.NotEqual(0, History());
        again.ClearActivityHistoryCommand.Execute(null);
        Assert.Equal(0, History());
    }

    [Fact]
    public void A_device_without_download_control_takes_vu_options_and_extended_options()
    {
        var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.NotFound));
        // With DownloadControl null, saving must write VUDownloadOptions instead, and
        // ExtendedOptions starts as CardDownloadApproved.
        var service = Attach(client, "DV-3002", "{\"Configuration\":{\"DownloadControl\":null,\"ExtendedOptions\":1}}");

        var config = service.GetConfiguration();
        config.ActivitiesSelected = true;
        config.ActRangeSelected = true;
        config.StartRange = new DateTime(2026, 5, 1);
        config.EventsFaultsSelected = true;
        config.VdoDataSelected = true;
        config.SaveConfigCommand.Execute(null);

        var options = service.Device!.VUDownloadOptions;
        Assert.Equal((VUDownloadOptions.TREP02.DATE_RANGE, true, false, true), (options.Custom.TREP02, (bool)options.Custom.TREP03, (bool)options.Custom.TREP04, (bool)options.Custom.TREP05));
        Assert.Equal(new DateTime(2026, 5, 1), (DateTime)options.DownloadDateRange.Start);
        // After the save, the extended options are SkipMotionSensorTest alone, so the
        // CardDownloadApproved read from the settings is not kept.
        Assert.Equal(ExtendedOptions.SkipMotionSensorTest, service.Device.DeviceConfiguration.ExtendedOptions);
    }

    /// <summary>A firmware image of the stand-in: "DVFW", versions, serial prefix, body, big-endian sum.</summary>
    private static byte[] FirmwareImage(byte minor, string serialPrefix)
    {
        // Lays out firmware major 3, the given minor, edition 0, languages 2.1, the prefix length
        // and the prefix, then a single body byte.
        var data = Cat(Encoding.ASCII.GetBytes("DVFW"), [3, minor, 0, 2, 1, (byte)serialPrefix.Length], Encoding.ASCII.GetBytes(serialPrefix), [0xAA]);
        // Appends the byte sum in two bytes, which Firmware.IsChecksumCorrect compares against the
        // low 16 bits of its own sum.
        return Cat(data, U(data.Sum(b => b), 2));
    }

    /// <summary>
    /// Only the three firmware endpoints answer, and any other path gets 404.
    /// </summary>
    private static Client FirmwareServer(byte[] image) => new(r => r.RequestUri!.AbsolutePath switch
    {
        "/TMClient/IsFirmwareUpgradeAvailable" => FakeApi.Json(HttpStatusCode.OK, "true"),
        "/TMClient/GetFirmwareFileName" => FakeApi.Json(HttpStatusCode.OK, "\"digivu-3.x.fw\""),
        "/TMClient/GetFirmwareFile" => FakeApi.Json(HttpStatusCode.OK, $"\"{Convert.ToBase64String(image)}\""),
        _ => new HttpResponseMessage(HttpStatusCode.NotFound),
    });

    private const string Firmware314 = "{\"FirmwareVersion\":{\"Major\":3,\"Minor\":14,\"Edition\":0},\"LanguagesVersion\":{\"Major\":2,\"Minor\":0}}";

    [Fact]
    public async Task An_available_firmware_is_fetched_backed_up_uploaded_restored_and_the_device_rebooted()
    {
        // The prefix DV-4 matches the serial DV-4001, so IsUpgradeAllowed lets this image onto the
        // device.
        var client = FirmwareServer(FirmwareImage(15, "DV-4"));
        var service = Attach(client, "DV-4001", Firmware314);

        Assert.True(await service.IsFirmwareUpgradeAvailable(service.Device));
        Assert.True(service.Upgrade(), service.UpgradeMsg);

        Assert.Equal("Firmware upgrade completed", service.UpgradeMsg);
        Assert.Equal(new FirmwareVersion(3, 15, 0), service.Device!.FirmwareVersion);
        // Every request must report the serial and the old version 3.14, so all of them were made
        // before the restore changed it.
        Assert.All(client.Api.Requests, r => Assert.Contains("\"SerialNumber\":\"DV-4001\",\"FirmwareMajor\":3,\"FirmwareMinor\":14", r.Body));
        Assert.True(File.Exists(Path.Combine(client.Directories.GetDigiVuFirmwareUpgradesDirectory(), "digivu-3.x.fw")));
        // The image is kept in the client's firmware upgrades folder but no longer on the device.
        Assert.False(File.Exists(Path.Combine(Folder(client, "DV-4001"), "digivu-3.x.fw")));
    }

    [Fact]
    public void A_firmware_of_the_same_version_is_not_applied()
    {
        // With an empty prefix, any device is allowed, and 3.14.0 equals the device's version, so
        // only the version comparison can refuse the upgrade.
        var client = FirmwareServer(FirmwareImage(14, ""));
        var service = Attach(client, "DV-50014", Firmware314);

        Assert.False(service.Upgrade());

        Assert.Equal(new FirmwareVersion(3, 14, 0), service.Device!.FirmwareVersion);
    }
}
