/*
 * Builds first- and second-generation driver card images from the image builder's parts and points
 * PCSC_STUB_CARD_IMAGE at a file holding one, so the card reader service reads that file as the
 * inserted card. Each test wires the client's services over a fake API, waits for their messenger
 * messages through an Inbox, then checks the upload requests, database rows, activity log, the
 * stamp written to the card and the dip-test results. The messenger, the environment variable and
 * the reader are shared by the whole process, so the order is Initialise, then wait for
 * CardInsertedMessage, then ReadCard.
 */
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Service;
using VelvoVex.Core.SmartCard.Pcscsharp;
using VelvoVex.Tachomaster.WTD;
using static TachoFile.Tests.ImageBuilder;

namespace TMClientWPF.Tests;

/// <summary>Driver cards as the stand-in reader holds them: a download image, files with their signature blocks.</summary>
internal static class Cards
{
    /// <summary>
    /// Taken once for the type, so every image built in one run carries the same day dates.
    /// </summary>
    private static readonly DateTime Today = DateTime.UtcNow.Date;

    /// <summary>
    /// A data block followed by a zeroed signature block with the same FID, e.g. Signed(false,
    /// 0x0520, x) gives Ef(0x0520, 0, x) then Ef(0x0520, 1, 128 zero bytes); Gen2 uses types 2 and
    /// 3 and a 64-byte signature.
    /// </summary>
    private static byte[] Signed(bool gen2, int fid, params byte[][] payload) =>
        Cat(Ef(fid, gen2 ? 2 : 0, payload), Ef(fid, gen2 ? 3 : 1, Zero(gen2 ? 64 : 128)));

    /// <summary>Two days ago rest, then driving in blocks with 45-minute breaks: 7 hours on a clean day, 11 on a long one.</summary>
    private static byte[] Activity(bool longDay)
    {
        // Minutes from midnight: driving 360–600 and 645–825 is 240 + 180 = 420 minutes (7 h); on
        // the long day 645–885, 930–1110 add up to 240 + 240 + 180 = 660 minutes (11 h), the
        // drive=660 the dip test expects.
        var day = Day(0, Today.AddDays(-2), 1, 500, Act(0, 0), Act(3, 360), Act(0, 600), Act(3, 645),
            longDay ? Cat(Act(0, 885), Act(3, 930), Act(0, 1110)) : Act(0, 825));
        // Today: an hour's driving from midnight.
        var today = Day(day.Length, Today, 2, 80, Act(3, 0), Act(0, 60));
        // The two pointers give the offsets of the oldest record (0) and the newest (today's, just
        // after the first day); the records are then zero-padded to 13776 bytes, the activity
        // structure length declared in EF Application_Identification.
        return Cat(U(0, 2), U(day.Length, 2), day, today, Zero(13776 - day.Length - today.Length));
    }

    /// <summary>The application's files in the order the client reads them; Gen2 also downloads EF Card_Download.</summary>
    private static byte[] Files(bool gen2, bool longDay) => Cat(
        Signed(gen2, 0x0520, Identification("DTEST00000000101", "SMITH", "JOHN")),
        gen2 ? Signed(true, 0x050E, Zero(4)) : [],
        Signed(gen2, 0x0521, Name("TEST LICENSING"), [21], Ia5("SMITH907150J99XY", 16)),
        Signed(gen2, 0x0502, Zero(gen2 ? 3168 : 1728)),
        Signed(gen2, 0x0503, Zero(1152)),
        Signed(gen2, 0x0504, Activity(longDay)),
        Signed(gen2, 0x0505, Zero(gen2 ? 9602 : 2606)),
        Signed(gen2, 0x0506, Zero(gen2 ? 2354 : 1121)),
        Signed(gen2, 0x0507, Zero(19)),
        // Left unsigned: the card answers the signature request with a bare status word.
        Ef(0x0508, gen2 ? 2 : 0, Zero(46)),
        // Gen2: 102 records make a file of exactly 512 bytes.
        Signed(gen2, 0x0522, Zero(gen2 ? 512 : 280)));

    /// <summary>The download image the client assembles from the card.</summary>
    public static byte[] Download(bool gen2, bool longDay = false) => Cat(
        Ef(0x0002, 0, Zero(25)), Ef(0x0005, 0, Zero(8)),
        Signed(false, 0x0501, ApplicationIdentification(gen2: false)),
        Ef(0xC100, 0, Zero(194)), Ef(0xC108, 0, Zero(194)),
        Files(false, longDay),
        gen2
            ? Cat(Signed(true, 0x0501, [1, 1, 0, 12, 24], U(13776, 2), U(200, 2), U(112, 2), U(336, 2), U(102, 2), U(200, 2)),
                Files(true, longDay), Signed(true, 0x0523, Zero(2002)), Signed(true, 0x0524, Zero(6050)))
            : []);

    /// <summary>The card: its download, and the first-generation EF Card_Download that the client stamps.</summary>
    public static byte[] Image(bool gen2, bool longDay = false) => Cat(Download(gen2, longDay), Signed(false, 0x050E, Zero(4)));
}

/// <summary>Keeps the card and DIP messages the client sends.</summary>
internal sealed class Inbox : IDisposable
{
    /// <summary>
    /// Handlers may run on the reader's threads while WaitFor polls from the test thread; messages
    /// are never removed, so a wait can match one sent before it began.
    /// </summary>
    private readonly ConcurrentQueue<object> _messages = new();

    public Inbox()
    {
        // Registered on the process-wide default messenger, so messages from any service in the
        // process land here until Dispose.
        WeakReferenceMessenger.Default.Register<CardReaderStatusMessage>(this, (_, m) => _messages.Enqueue(m));
        WeakReferenceMessenger.Default.Register<DipTestCompleteMessage>(this, (_, m) => _messages.Enqueue(m));
        WeakReferenceMessenger.Default.Register<CardInsertedMessage>(this, (_, m) => _messages.Enqueue(m));
        WeakReferenceMessenger.Default.Register<VuReaderServiceStatusMessage>(this, (_, m) => _messages.Enqueue(m));
    }

    /// <summary>
    /// A snapshot of the kept messages of type T, in the order they arrived.
    /// </summary>
    public IEnumerable<T> All<T>() => _messages.OfType<T>();

    /// <summary>
    /// Polls every 50 ms for up to 30 seconds and returns the first kept T that matches, or the
    /// first T when no match is given.
    /// </summary>
    public T WaitFor<T>(Func<T, bool>? match = null, bool failOnError = true)
    {
        for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until; Thread.Sleep(50))
        {
            if (_messages.OfType<T>().FirstOrDefault(m => match?.Invoke(m) ?? true) is { } found) return found;
            // A Failed card status ends the wait at once with its message; tests that expect the
            // failure pass failOnError false.
            if (failOnError && _messages.OfType<CardReaderStatusMessage>().FirstOrDefault(m => m.Status == CardReaderStatus.Failed) is { } failed)
                throw new Xunit.Sdk.XunitException("Failed: " + failed.Message);
        }
        // On timeout the message lists everything received, with status and text for card status
        // messages.
        throw new TimeoutException(typeof(T).Name + " not among: " + string.Join(", ",
            _messages.Select(m => m is CardReaderStatusMessage s ? $"{s.Status} {s.Message}" : m.GetType().Name)));
    }

    public void Dispose() => WeakReferenceMessenger.Default.UnregisterAll(this);
}

internal sealed class Alerts : IAlertService
{
    public List<string> Asked { get; } = new();
    public void DisplayAlert(string title, string message, string acceptText = "OK") { }
    /// <summary>
    /// Records the title and answers yes, so a prompted upload still goes ahead and a test can
    /// count the prompts.
    /// </summary>
    public Task<bool> DisplayConfirmation(string title, string message, string accept = "Yes", string cancel = "No")
    {
        Asked.Add(title);
        return Task.FromResult(true);
    }
}

public class CardJobTests
{
    /// <summary>The API: an employee with the given assessment, uploads answered with <paramref name="upload"/>.</summary>
    private static Client Api(HttpStatusCode upload, int prohibited = 0) => new(r => r.RequestUri!.AbsolutePath switch
    {
        "/Member/GetMemberEmploymentType" => FakeApi.Json(HttpStatusCode.OK, "{\"memCode\":7,\"employmentType\":\"Permanent\"}"),
        "/Member/GetDriverAssessment" => FakeApi.Json(HttpStatusCode.OK, $"{{\"memCode\":7,\"prohibited\":{prohibited}}}"),
        "/PostBox/PostImageFromTMClient" => new HttpResponseMessage(upload),
        _ => new HttpResponseMessage(HttpStatusCode.NotFound),
    });

    /// <summary>
    /// The session and company code are set before the service is built, as the read and upload
    /// steps need them.
    /// </summary>
    private static DriverCardReaderService Reader(Client client, IAlertService alerts)
    {
        var session = new SessionService(client.Rest);
        session.SetSession("sid-1", "hash-1");
        client.Preferences.Set("CompCode", "C1");
        return new DriverCardReaderService(client.Logger, client.TachomasterApi, client.Preferences, null!, client.Database, session,
            new CardImageDecoder(client.Logger), alerts, new WorkingTimeCheckService(new WtdEvaluator(), client.TachomasterApi, client.Logger),
            TimeProvider.System);
    }

    /// <summary>
    /// Returns the path so a test can rewrite or delete the file the reader takes the card from.
    /// </summary>
    private static string Insert(Client client, byte[] image)
    {
        var path = Path.Combine(client.Directories.Root, "card.ddd");
        File.WriteAllBytes(path, image);
        Environment.SetEnvironmentVariable("PCSC_STUB_CARD_IMAGE", path);
        return path;
    }

    /// <summary>
    /// Gen1 with a failing upload and a prohibited driver, and Gen2 with an accepted upload and no
    /// prohibition.
    /// </summary>
    [Theory]
    [InlineData(false, HttpStatusCode.InternalServerError, 1)]
    [InlineData(true, HttpStatusCode.Accepted, 0)]
    public void A_driver_card_is_read_stamped_and_uploaded_or_kept(bool gen2, HttpStatusCode upload, int prohibited)
    {
        var client = Api(upload, prohibited);
        var activityLog = new ActivityLogService(client.Logger, client.Database, client.Preferences, client.NewDisplayTime());
        using var inbox = new Inbox();
        Insert(client, Cards.Image(gen2));
        var alerts = new Alerts();
        // Disposed at the end, so its reader monitor does not read the next test's card.
        using var reader = Reader(client, alerts);
        // With the prompt on, a prohibited driver (prohibited 1) raises one confirmation before
        // the upload; Alerts answers yes, so the request is sent in both cases.
        reader.EnableProhibitedUploadPrompt();
        // Logs the card reads into the activity log, checked at the end of the test.
        new ActivityLogRecorder(activityLog, reader).Start();

        reader.Initialise();
        // ReadCard is only called once the reader has reported the card.
        inbox.WaitFor<CardInsertedMessage>();
        reader.ReadCard();
        inbox.WaitFor<CardReaderStatusMessage>(m => m.Status == CardReaderStatus.FinishFullRead);

        Assert.Equal(("JOHN SMITH", "DTEST00000000101"), (reader.DriverName, reader.CardNumber));
        Assert.Equal(prohibited, alerts.Asked.Count);
        var sent = Newtonsoft.Json.Linq.JObject.Parse(client.Api.Requests.Single(r => r.Request.RequestUri!.AbsolutePath == "/PostBox/PostImageFromTMClient").Body);
        var image = sent["BufFileImage"]!.ToObject<byte[]>()!;
        // What is uploaded is the card's download without the trailing first-generation EF
        // Card_Download blocks that Image adds.
        Assert.Equal(Cards.Download(gen2), image);
        // Kept for the pending-uploads job only when the upload failed.
        Assert.True(SpinWait.SpinUntil(() => client.Database.Database.GetAll<TgCardImg>().Any(), 5000));
        var row = client.Database.Database.GetAll<TgCardImg>().Single();
        Assert.Equal(upload == HttpStatusCode.Accepted, row.UploadedToTGM);
        // The image is kept in the row only when the upload failed; an uploaded row holds null.
        Assert.Equal(row.UploadedToTGM ? null : image, row.FileData);
        // The last download is written back to EF Card_Download.
        using var card = Logic.GetReader(Logic.GetReaders(Logic.GetContext()).Value[0], null!, true).Value;
        // ISO 7816-4 commands: SELECT the application by name, SELECT EF 050E by file identifier,
        // READ BINARY of its four bytes.
        Logic.SendData(card, [0x00, 0xA4, 0x04, 0x0C, 6, 0xFF, 0x54, 0x41, 0x43, 0x48, 0x4F]);
        Logic.SendData(card, [0x00, 0xA4, 0x02, 0x0C, 2, 0x05, 0x0E]);
        var stamp = Logic.SendData(card, [0x00, 0xB0, 0, 0, 4]).Value;
        // The four bytes are read as big-endian Unix seconds and must fall within the last five
        // minutes, the time the client wrote back.
        Assert.InRange(DateTimeOffset.FromUnixTimeSeconds(BinaryPrimitives.ReadUInt32BigEndian(stamp)), DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow);
        Assert.True(SpinWait.SpinUntil(() => client.Database.Database.GetAll<ActivityEntry>().Any(e => e.Title == "Read card — JOHN SMITH"), 5000));
    }

    [Fact]
    public void A_gen1_card_read_after_a_gen2_file_import_is_read_as_gen1()
    {
        var client = Api(HttpStatusCode.Accepted);
        using var inbox = new Inbox();
        // The inserted card is first-generation, while the file imported before the read is
        // second-generation.
        Insert(client, Cards.Image(gen2: false));
        using var reader = Reader(client, new Alerts());
        reader.Initialise();
        inbox.WaitFor<CardInsertedMessage>();
        Assert.NotNull(reader.ImportCardFile(Cards.Image(gen2: true), "C_card.ddd"));

        reader.ReadCard();

        inbox.WaitFor<CardReaderStatusMessage>(m => m.Status == CardReaderStatus.FinishFullRead);
        var sent = Newtonsoft.Json.Linq.JObject.Parse(client.Api.Requests.Single(r => r.Request.RequestUri!.AbsolutePath == "/PostBox/PostImageFromTMClient").Body);
        // The read must rebuild the Gen1 download alone, with no Gen2 part carried over from the
        // import.
        Assert.Equal(Cards.Download(gen2: false), sent["BufFileImage"]!.ToObject<byte[]>());
    }

    /// <summary>The first-generation card with the data of EF <paramref name="fid"/> left out (<paramref name="keep"/> -1) or cut to <paramref name="keep"/> bytes.</summary>
    private static byte[] Damaged(int fid, int keep)
    {
        // Walks the image's blocks, each a 5-byte header (2-byte FID, type, 2-byte length) and its
        // payload; only the Gen1 data block (type 0) of the FID is touched, its signature block is
        // kept.
        var image = Cards.Image(gen2: false);
        var records = new List<byte[]>();
        for (int i = 0, length; i < image.Length; i += 5 + length)
        {
            // E.g. EF 0522 in Gen1 has a length of 280, so the next block starts 285 bytes on.
            length = image[i + 3] << 8 | image[i + 4];
            // With keep 200 the block is rebuilt with its first 200 bytes, and its header length
            // becomes 200.
            if ((image[i] << 8 | image[i + 1]) != fid || image[i + 2] != 0) records.Add(image[i..(i + 5 + length)]);
            else if (keep >= 0) records.Add(Ef(fid, 0, image[(i + 5)..(i + 5 + keep)]));
        }
        return Cat([.. records]);
    }

    [Theory]
    // EF Places missing: the card refuses to select it, while EF Vehicles_Used, read before it, is long enough to fill it.
    [InlineData(0x0506, -1)]
    // EF Specific_Conditions 200 of 280 bytes: the card answers 62 82 with the 200, then 6B 00 past its end.
    [InlineData(0x0522, 200)]
    public void A_card_file_not_read_whole_fails_the_read_and_uploads_nothing(int fid, int keep)
    {
        var client = Api(HttpStatusCode.Accepted);
        using var inbox = new Inbox();
        Insert(client, Damaged(fid, keep));
        using var reader = Reader(client, new Alerts());
        reader.Initialise();
        inbox.WaitFor<CardInsertedMessage>();

        reader.ReadCard();

        // Waits for either end state, so a read that wrongly finishes fails the assertion below
        // instead of timing out.
        var end = inbox.WaitFor<CardReaderStatusMessage>(m => m.Status is CardReaderStatus.Failed or CardReaderStatus.FinishFullRead, false);
        Assert.Equal((CardReaderStatus.Failed, "Card read incomplete — please re-insert the card and read again."), (end.Status, end.Message));
        Assert.DoesNotContain(client.Api.Requests, r => r.Request.RequestUri!.AbsolutePath == "/PostBox/PostImageFromTMClient");
    }

    [Fact]
    public async Task A_card_file_is_decoded_and_kept_when_the_upload_fails_and_a_vu_file_is_refused()
    {
        // Every upload answers 500, so the imported card file must be kept in the database.
        var client = Api(HttpStatusCode.InternalServerError);
        using var inbox = new Inbox();
        var reader = Reader(client, new Alerts());
        var buffer = Cards.Image(gen2: true);

        Assert.NotNull(reader.ImportCardFile(buffer, "C_card.ddd"));
        // Upload returns false because the API answered 500.
        Assert.False(await reader.UploadImportedCardFileAsync(reader.DriverCardImageData!.CardOrRegNo!, buffer, "C_card.ddd", reader.DriverName!));
        // A Gen2 VU TREP with one 4-byte time record, which the card import must refuse.
        Assert.Null(reader.ImportCardFile(Trep(0x21, Records(0x03, 4, Time(DateTime.UtcNow))), "vu.ddd"));

        // The refused VU file leaves the card file's decoded driver, card number and format in
        // place.
        Assert.Equal(("JOHN SMITH", "DTEST00000000101", "ddd"), (reader.DriverName, reader.DriverCardImageData.CardOrRegNo, reader.DriverCardImageData.FileFormat));
        Assert.True(SpinWait.SpinUntil(() => client.Database.Database.GetAll<TgCardImg>().Any(), 5000));
        var row = client.Database.Database.GetAll<TgCardImg>().Single();
        Assert.Equal("File explorer", row.DataSource);
        // The whole imported buffer is kept, EF Card_Download blocks included.
        Assert.Equal(buffer, row.FileData);
        Assert.Equal("Not a driver card file", inbox.WaitFor<CardReaderStatusMessage>(m => m.Status == CardReaderStatus.Failed, false).Message);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void A_dip_test_finds_an_over_long_driving_day_and_nothing_on_a_clean_card(bool longDay)
    {
        // prohibited 1 comes back in the dip-test result's assessment.
        var client = Api(HttpStatusCode.Accepted, prohibited: 1);
        using var inbox = new Inbox();
        var reader = Reader(client, new Alerts());
        reader.ImportCardFile(Cards.Image(gen2: false, longDay), "C_card.ddd");

        reader.DIPTestCard();

        var result = inbox.WaitFor<DipTestCompleteMessage>().Result;
        // The result holds an entry for every rule set, even ones with no infringements.
        Assert.Equal(Enum.GetValues<DriversHoursRuleSet>(), result.Infringements.Keys.Order());
        // Eleven hours of driving, an hour over the EC extended and the UK domestic daily limits; breaks and rest are not work.
        foreach (var ruleSet in new[] { DriversHoursRuleSet.EC, DriversHoursRuleSet.UK_Domestic })
            Assert.Equal(longDay ? ["drive=660"] : [], result.Infringements[ruleSet].Select(i => i.Description.Split('&')[0]));
        Assert.Equal(!longDay, result.Infringements.Values.All(i => i.Count == 0));
        // Today's record has one hour of driving, leaving eight under EC's nine-hour daily limit.
        Assert.Equal(TimeSpan.FromHours(8), result.Analysis[DriversHoursRuleSet.EC].DriveAvailableToday);
        // The driver name comes as "SMITH, JOHN " and the part after the comma is trimmed.
        Assert.Equal((1, "JOHN"), (result.Assessment.Prohibited, result.DriverDetails.Name.Split(", ")[1].Trim()));
        Assert.True(result.WorkingTime.Available);
    }

    [Fact]
    public void A_dropped_vu_file_is_checked_read_and_kept_and_a_card_file_refused()
    {
        var client = Api(HttpStatusCode.InternalServerError);
        using var inbox = new Inbox();
        var activityLog = new ActivityLogService(client.Logger, client.Database, client.Preferences, client.NewDisplayTime());
        // A fixed time, so the VU file's dates do not depend on when the test runs.
        var now = Utc(2026, 3, 4, 9, 15);
        // The vehicle unit identification part of the technical data, with serial 4711, which the
        // activity log shows as the detail.
        var identification = Cat(Name("TEST MAKER"), Name("1 TEST STREET"), Ia5("PART-1", 16), Serial(4711), Ia5("0101", 4),
            Time(Utc(2024, 6, 1)), Time(Utc(2024, 7, 1)), Ia5("e1 84", 8));
        var vu = Path.Combine(client.Directories.Root, "M_vu.ddd");
        // TREP 01 carries the VIN and registration AB12 CDE; TREP 05 the identification and a
        // second serial.
        File.WriteAllBytes(vu, Cat(
            Trep(0x01, Zero(388), Ia5("VIN00000000000001", 17), Reg(21, "AB12 CDE"), Time(now), Time(Utc(2026, 1, 1)), Time(now),
                B(0), Time(now), CardNo("DTEST00000000101"), Name("SMITH"), B(0), B(0), Zero(128)),
            Trep(0x05, identification, Serial(99), Ia5("e1 85", 8), Time(Utc(2024, 6, 1)), B(0), Zero(128))));
        var card = Path.Combine(client.Directories.Root, "C_card.ddd");
        File.WriteAllBytes(card, Cards.Image(gen2: false));

        // The card file comes first, so it is refused before the VU file is read.
        var message = new VUReaderService(client.Logger, client.TachomasterApi, client.Database, client.Preferences, activityLog)
            .ReadVuFiles([card, vu]);

        // The count is 1 though the API answered 500: it counts the VU file that was sent.
        Assert.Equal("Number of files uploaded:1", message);
        Assert.Equal(["C_card.ddd is not a VU file", "Error in File upload to TM"], inbox.All<VuReaderServiceStatusMessage>().Select(m => m.Message));
        Assert.Single(client.Api.Requests, r => r.Request.RequestUri!.AbsolutePath == "/PostBox/PostImageFromTMClient");
        Assert.True(SpinWait.SpinUntil(() => client.Database.Database.GetAll<TgCardImg>().Any(), 5000));
        // The VU row is keyed by registration, with type VU and the dropped file's name as its
        // reference.
        Assert.Equal(("AB12 CDE", "VU", "M_vu.ddd"), client.Database.Database.GetAll<TgCardImg>().Select(r => (r.CardOrRegNo, r.FileType, r.FileReference)).Single());
        Assert.True(SpinWait.SpinUntil(() => client.Database.Database.GetAll<ActivityEntry>().Any(e => e.Title == "VU download — AB12 CDE" && e.Detail == "serial 4711"), 5000));
    }

    [Fact]
    public void The_kiosk_reads_an_inserted_card_and_shows_its_dip_test()
    {
        var client = Api(HttpStatusCode.Accepted, prohibited: 1);
        using var inbox = new Inbox();
        // The file is created and then deleted, so the reader starts with no card and sees one
        // only when the file is written below.
        var path = Insert(client, []);
        File.Delete(path);
        var displayTime = client.NewDisplayTime();
        using var reader = Reader(client, new Alerts());
        var kiosk = new ViewModels.Kiosk.KioskDriverCardViewModel(reader, displayTime);

        // The reader's monitor sees the card go in.
        File.WriteAllBytes(path, Cards.Image(gen2: false, longDay: true));

        // No ReadCard is called: the read and dip test follow from the kiosk view model seeing the
        // card go in.
        var result = inbox.WaitFor<DipTestCompleteMessage>().Result;
        Assert.True(SpinWait.SpinUntil(() => kiosk.ShowResult, 5000));
        Assert.Equal(("SMITH, JOHN ", "DTEST00000000101", 1), (kiosk.DriverName, kiosk.CardNumber, result.Assessment.Prohibited));
        // One chart day for each of the card's two daily activity records.
        Assert.Equal(2, kiosk.ChartDays.Count);
        Assert.True(kiosk.HasInfringements);
        // The view model stays registered on the shared messenger unless removed, and would react
        // to later tests' messages.
        WeakReferenceMessenger.Default.UnregisterAll(kiosk);
    }
}
