/*
 * Runs the kiosk's jobs end to end: operator sign-in, staff status changes through PIN and outbox,
 * visitors, the site register, the exit PIN, settings and background work. Each test builds a
 * Kiosk, which extends the test Client and wires the real services in the same dependency order as
 * the app, over a fake API that answers by path. Screen changes are observed through the shared
 * WeakReferenceMessenger, so every view model and service a test creates is added to the Kiosk and
 * unregistered on dispose. CompanySettings is static and shared by all tests, so a test that needs
 * a company sets it with UseCompany first.
 */
using System.Net;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;
using TMClientWPF.Settings;
using TMClientWPF.ViewModels.Kiosk;
using static TMClientWPF.Tests.TestSupport;

namespace TMClientWPF.Tests;

/// <summary>
/// The kiosk's jobs (--kiosk), through its own services and view models joined as App joins them,
/// over a fake API and a temporary folder.
/// </summary>
public class KioskJobTests
{
    /// <summary>
    /// One register answer used by several tests: one employee (member 12 at site 4), one expected
    /// visitor (peopleId 5) and one company. A snapshot test checks that exactly this text is
    /// saved.
    /// </summary>
    private const string Register = """
        {"employees":[{"memCode":12,"forename":"Ann","surname":"Lee","fullName":"Ann Lee","siteNo":4,"signInStatus":1,"lastStatusChange":"2026-01-05T08:00:00Z"}],
         "visitors":[{"peopleId":5,"name":"Vera Stone","company":"Acme","signedIn":false}],"companies":[{"compsId":3,"name":"Acme"}]}
        """;
    /// <summary>
    /// Session answer for company C1, operator member 7 and site 4. Once validated, preferences
    /// hold C1 and 7, which the restart test reads back.
    /// </summary>
    private const string Session = """{"compCode":"C1","userName":"op","memCode":7,"siteNo":4}""";

    /// <summary>
    /// Path only, without the query string, so answers and asserts don't depend on the parameters.
    /// </summary>
    private static string Path(HttpRequestMessage request) => request.RequestUri!.AbsolutePath;

    private static HttpResponseMessage Status(HttpStatusCode status) => new(status);

    /// <summary>
    /// The register's redraw is posted to the WPF dispatcher, whose assemblies this test host can't
    /// load; on Windows it runs. Everything the load does before it is checked.
    /// </summary>
    private static async Task WithoutDispatcher(Func<Task> work)
    {
        // Only a missing WindowsBase or Presentation assembly is swallowed; any other error still
        // fails the test.
        try { await work(); }
        catch (FileNotFoundException e) when (e.FileName?.StartsWith("WindowsBase") == true || e.FileName?.StartsWith("Presentation") == true) { }
    }

    private static void UseCompany(params Site[] sites)
    {
        // Static, so these values stay in place for later tests in the process until something
        // changes them.
        CompanySettings.CompCode = "C1";
        CompanySettings.Sites = sites.ToList();
    }

    /// <summary>Every kiosk screen change sent while it lives.</summary>
    private sealed class Screens : IDisposable
    {
        /// <summary>
        /// Locked because navigation messages may arrive on other threads while a test reads the
        /// list.
        /// </summary>
        public List<(KioskScreen Target, string Source)> Shown { get; } = [];
        public Screens() => WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, (_, m) => { lock (Shown) Shown.Add((m.Target, m.Source)); });
        /// <summary>
        /// Waits through Until for a change to the given screen from the given sender, and fails
        /// the test if it never comes.
        /// </summary>
        public async Task WaitFor(KioskScreen target, string source) => Assert.True(await Until(() => { lock (Shown) return Shown.Contains((target, source)); }));
        public void Dispose() => WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>The outbox store with each PIN kept in memory: the store encrypts it with DPAPI, which only Windows has.</summary>
    private sealed class OutboxWithoutDpapi(RegisterOutboxStore store, Kiosk kiosk) : IRegisterOutboxStore
    {
        /// <summary>
        /// PINs by EventId, held only in this object's memory.
        /// </summary>
        private readonly Dictionary<string, string> _pins = [];
        /// <summary>
        /// Stamps a new event id, Pending status and the Online gate on the row and keeps its PIN.
        /// It then inserts the row through the kiosk's database, so the real store's queries see
        /// it.
        /// </summary>
        public async Task<RegisterOutboxEvent> AddPendingAsync(RegisterOutboxEvent row, string pin)
        {
            row.EventId = Guid.NewGuid().ToString("N");
            row.StatusValue = RegisterOutboxStatus.Pending;
            row.PinGateValue = RegisterPinGate.Online;
            _pins[row.EventId] = pin;
            await kiosk.Database.Database.AddItemAsync(row);
            return row;
        }
        /// <summary>
        /// A PIN is returned only while its row is still Pending; acked or failed rows give null.
        /// </summary>
        public string? RecoverPin(RegisterOutboxEvent row) => row.StatusValue == RegisterOutboxStatus.Pending ? _pins.GetValueOrDefault(row.EventId) : null;
        /// <summary>
        /// Lets a test pair a PIN with a row it inserted directly, which never went through
        /// AddPendingAsync.
        /// </summary>
        public void Remember(RegisterOutboxEvent row, string pin) => _pins[row.EventId] = pin;
        /// <summary>
        /// Every other member goes to the real store unchanged.
        /// </summary>
        public Task<RegisterOutboxEvent?> GetAsync(int seq) => store.GetAsync(seq);
        public Task<RegisterOutboxEvent?> GetOldestPendingAsync() => store.GetOldestPendingAsync();
        public Task<bool> HasPendingBeforeAsync(int seq) => store.HasPendingBeforeAsync(seq);
        public Task<int> CountPendingAsync() => store.CountPendingAsync();
        public Task<IReadOnlyList<string>> GetPendingCompCodesAsync() => store.GetPendingCompCodesAsync();
        public Task<IReadOnlyList<RegisterOutboxEvent>> GetUnfailedAsync() => store.GetUnfailedAsync();
        public Task<IReadOnlyList<RegisterOutboxEvent>> GetForDisplayAsync(long sinceUtcMs) => store.GetForDisplayAsync(sinceUtcMs);
        public Task SetGateAsync(RegisterOutboxEvent row, RegisterPinGate gate) => store.SetGateAsync(row, gate);
        public Task MarkAckedAsync(RegisterOutboxEvent row) => store.MarkAckedAsync(row);
        public Task MarkFailedAsync(RegisterOutboxEvent row, string? code, string reason) => store.MarkFailedAsync(row, code, reason);
        public Task RecordAttemptAsync(RegisterOutboxEvent row, string? code, string? reason) => store.RecordAttemptAsync(row, code, reason);
        public Task DeleteAsync(RegisterOutboxEvent row) => store.DeleteAsync(row);
        public Task<int> DeleteAckedBeforeAsync(long utcMs) => store.DeleteAckedBeforeAsync(utcMs);
        public Task<bool> ClearFailedAsync(int seq) => store.ClearFailedAsync(seq);
        public Task<int> DeleteSettledForOtherCompaniesAsync(string compCode) => store.DeleteSettledForOtherCompaniesAsync(compCode);
    }

    /// <summary>The kiosk's services over the client's, built as App.ConfigureServices builds them.</summary>
    private sealed class Kiosk : Client, IDisposable
    {
        /// <summary>
        /// Messenger recipients, all unregistered together on dispose.
        /// </summary>
        private readonly List<object> _recipients = [];
        public SessionService Session { get; }
        public OutboxWithoutDpapi Outbox { get; }
        public KioskRegisterSnapshotStore Snapshots { get; }
        public RegisterOutboxFlusher Flusher { get; }
        public HeartbeatService Heartbeat { get; }
        public RegisterOutboxService OutboxService { get; }
        public KioskRegisterService Register { get; }
        public KioskVisitorService Visitors { get; }
        public DisplayTimeService DisplayTime { get; }

        /// <summary>
        /// Services are built in dependency order: the outbox and PIN verifier feed the flusher,
        /// the flusher feeds the heartbeat, and these feed the outbox service that the register
        /// uses. The outbox wrapper gets this kiosk, and in the code above it uses only Database,
        /// which the base constructor has already set up.
        /// </summary>
        public Kiosk(Func<HttpRequestMessage, HttpResponseMessage> answer, TempDirectories? directories = null) : base(answer, directories)
        {
            Session = new SessionService(Rest);
            var time = TimeProvider.System;
            Outbox = new OutboxWithoutDpapi(new RegisterOutboxStore(Database, time), this);
            Snapshots = new KioskRegisterSnapshotStore(Database);
            var pins = new PinVerifier(Database, time);
            var sender = new RegisterStatusSender(Rest, Configuration, Logger);
            // Added, so Dispose unregisters it from the messenger.
            Flusher = Add(new RegisterOutboxFlusher(Outbox, sender, pins, Logger, time));
            var login = new LoginService(Session, Preferences, Logger, new BrowserService(Directories), TachomasterApi, Directories, Configuration);
            Heartbeat = new HeartbeatService(Logger, Rest, login, Database, Configuration, Flusher);
            OutboxService = new RegisterOutboxService(Outbox, Flusher, sender, pins, Heartbeat, Snapshots, Logger, time);
            Register = new KioskRegisterService(Rest, Preferences, Logger, OutboxService, Outbox, Snapshots);
            Visitors = new KioskVisitorService(Database);
            DisplayTime = Add(NewDisplayTime());
        }

        /// <summary>A view model or service that the messenger reaches; unregistered when the test ends.</summary>
        public T Add<T>(T recipient) where T : class
        {
            // Returns the same object, so building and registering fit in one expression.
            _recipients.Add(recipient);
            return recipient;
        }

        /// <summary>
        /// Each call makes a new login view model and registers it for cleanup.
        /// </summary>
        public KioskLoginViewModel Login() =>
            Add(new KioskLoginViewModel(Configuration, Session, TachomasterApi, Register, Preferences, new KioskSessionStore(Database, Logger), OutboxService, Logger));

        /// <summary>One heartbeat answer, as the heartbeat loop hands it on.</summary>
        public void Beat(bool success, bool fetchConfig = false)
        {
            // A successful beat carries the app's own version, a failed one null; fetchConfig sets
            // the flag the config-sync test uses to start a config download.
            var version = Configuration.GetAppVersion();
            Heartbeat.ProcessHeartbeatResponse(new HeartbeatResult(success, "", success ? version : null!, false, null, false, null!, fetchConfig), version);
        }

        /// <summary>
        /// Builds an outbox row directly, without AddPendingAsync: the given member at site 4,
        /// status, gate and time as Unix milliseconds, with status and gate stored as their names.
        /// </summary>
        public static RegisterOutboxEvent Row(string compCode, int memCode, RegisterOutboxStatus status, DateTimeOffset occurred, RegisterPinGate gate = RegisterPinGate.Online) => new()
        {
            EventId = Guid.NewGuid().ToString("N"), CompCode = compCode, SiteNo = 4, MemCode = memCode, SignInStatus = nameof(SignInStatus.WorkingInOffice),
            SubjectDisplayName = "Ann Lee", Status = status.ToString(), PinGate = gate.ToString(), OccurredAtUtcMs = occurred.ToUnixTimeMilliseconds(),
        };

        public void Dispose()
        {
            Register.StopPolling();
            foreach (var recipient in _recipients) WeakReferenceMessenger.Default.UnregisterAll(recipient);
        }
    }

    // Job 1: operator sign-in and resume.
    [Fact]
    public async Task A_sign_in_is_refused_while_another_company_still_has_unsent_changes()
    {
        // Session validation answers with company C1, while the outbox already holds a pending
        // change for company OLD.
        using var kiosk = new Kiosk(r => Path(r) == "/auth/GetInfoFromSession/" ? FakeApi.Json(HttpStatusCode.OK, Session) : Status(HttpStatusCode.NotFound));
        await kiosk.Database.Database.AddItemAsync(Kiosk.Row("OLD", 12, RegisterOutboxStatus.Pending, DateTimeOffset.UtcNow));
        var login = kiosk.Login();
        using var screens = new Screens();

        // The login message starts the session check. The kiosk must refuse to open C1's register
        // while OLD's change is unsent.
        WeakReferenceMessenger.Default.Send(new LoginMessage("sid-1", "hash-1"));

        // A navigation back to the login screen from the login view model marks the refusal.
        await screens.WaitFor(KioskScreen.Login, nameof(KioskLoginViewModel));
        Assert.StartsWith("This kiosk still has 1 unsent sign-in change(s) for OLD.", login.LoginBlockedMessage);
        // No register request is made, and OLD's pending change is neither sent nor dropped.
        Assert.DoesNotContain(kiosk.Api.Requests, r => Path(r.Request).StartsWith("/register/"));
        Assert.Equal(1, await kiosk.Outbox.CountPendingAsync());
    }

    [Fact]
    public async Task After_a_restart_the_offline_kiosk_opens_the_saved_register_of_its_last_company_and_site()
    {
        // Both kiosks share these folders, so the second finds the preferences, database and
        // snapshot the first left, as after a process restart.
        var directories = new TempDirectories();
        using (var online = new Kiosk(r => Path(r) switch
        {
            "/auth/GetInfoFromSession/" => FakeApi.Json(HttpStatusCode.OK, Session),
            "/register/GetWTDRegister" => FakeApi.Json(HttpStatusCode.OK, Register),
            _ => Status(HttpStatusCode.NotFound),
        }, directories))
        {
            // Validating the session writes company C1 and member 7 into preferences, which the
            // offline kiosk reads back.
            Assert.Equal(SessionValidationOutcome.Valid, (await online.TachomasterApi.ValidateSessionAsync("sid-1")).Outcome);
            UseCompany(new Site { SiteNo = 4, Name = "Depot" }, new Site { SiteNo = 1, Name = "Yard" });
            // Loading site 4 online saves its register snapshot along with the site name Depot.
            await WithoutDispatcher(() => online.Register.LoadRegister(4));
        }

        // A new process: nothing in memory, and the server can't be reached.
        CompanySettings.CompCode = null;
        CompanySettings.Sites = null;
        // Every request throws, so anything the offline kiosk shows must come from storage.
        using var offline = new Kiosk(_ => throw new HttpRequestException("offline"), directories);
        Assert.Equal("C1", offline.Preferences.Get(nameof(CompanySettings.CompCode), ""));
        Assert.Equal("7", offline.Preferences.Get(nameof(CompanySettings.LoggedInMemCode), ""));
        // The site comes from preferences and configuration alone; it is 4, the last site loaded.
        var site = KioskRegisterService.ResolveOfflineStartupSite(offline.Preferences, offline.Configuration);
        Assert.Equal(4, site);

        // The company code goes back into the static settings first, because snapshots are looked
        // up by company.
        CompanySettings.CompCode = offline.Preferences.Get(nameof(CompanySettings.CompCode), "");
        await WithoutDispatcher(() => offline.Register.LoadRegister(site));

        // SavedRegisterAsOf shows that the register came from the snapshot. The site name comes
        // from there too, since the static site list is now null.
        Assert.NotNull(offline.Register.SavedRegisterAsOf);
        Assert.Equal("Depot", offline.Register.CurrentSiteName);
        Assert.Equal("Vera Stone", Assert.Single(offline.Register.Visitors).Name);
        Assert.Equal(12, Assert.Single(offline.Register.AllEmployees).MemCode);
    }

    // Job 2: staff sign in and out.
    [Fact]
    public async Task A_staff_change_goes_from_the_search_through_the_PIN_to_the_server_or_waits_in_the_outbox()
    {
        using var kiosk = new Kiosk(r => Path(r) switch
        {
            "/register/GetWTDRegister" => FakeApi.Json(HttpStatusCode.OK, Register),
            "/register/UpdateWTDStatus" => Status(HttpStatusCode.OK),
            _ => Status(HttpStatusCode.NotFound),
        });
        // Started, so changes written to the outbox are sent.
        kiosk.Flusher.Start();
        UseCompany(new Site { SiteNo = 4, Name = "Depot" });
        await WithoutDispatcher(() => kiosk.Register.LoadRegister(4));
        // The view models share the register service, so the employee selected and the status
        // chosen in one screen carry into the next.
        var search = kiosk.Add(new KioskNameSearchViewModel(kiosk.Register));
        var detail = kiosk.Add(new KioskEmployeeDetailViewModel(kiosk.Register, kiosk.DisplayTime));
        var location = kiosk.Add(new KioskBreakLocationViewModel(kiosk.Register));
        var pin = kiosk.Add(new KioskPinEntryViewModel(kiosk.Register, kiosk.Logger));
        using var screens = new Screens();

        // A number finds the member by MemCode across the company.
        search.SearchText = "12";
        // Single shows that the bare number matches one member only.
        search.SelectEmployeeCommand.Execute(Assert.Single(search.Results));
        Assert.Equal("Finish Work", detail.WorkButtonLabel);
        detail.SelectBreakActionCommand.Execute(null);
        Assert.Equal("STARTING BREAK", location.Heading);
        location.BreakOutOfOfficeCommand.Execute(null);
        // Each digit is pressed as a one-character string.
        foreach (var key in "2468") pin.PressPinKeyCommand.Execute(key.ToString());
        await pin.ConfirmCommand.ExecuteAsync(null);

        await screens.WaitFor(KioskScreen.Confirm, nameof(KioskPinEntryViewModel));
        // The change was sent online with the member, the new status and the PIN in the body.
        var body = Assert.Single(kiosk.Api.Requests, r => Path(r.Request) == "/register/UpdateWTDStatus").Body;
        Assert.Contains("\"memCode\":12", body);
        Assert.Contains($"\"signInStatus\":{(int)SignInStatus.OnBreakOutOfOffice}", body);
        Assert.Contains("\"pin\":\"2468\"", body);
        var sent = Assert.Single(await kiosk.Database.Database.GetAllAsync<RegisterOutboxEvent>());
        // Even an online change passes through the outbox, where it ends as Acked.
        Assert.Equal(RegisterOutboxStatus.Acked, sent.StatusValue);

        // Offline: the change is queued and the next good heartbeat sends it.
        kiosk.Beat(false);
        // The same member and view models are reused, and the work action now queues NotWorking.
        detail.SelectWorkActionCommand.Execute(null);
        foreach (var key in "2468") pin.PressPinKeyCommand.Execute(key.ToString());
        await pin.ConfirmCommand.ExecuteAsync(null);
        Assert.True(kiosk.Register.LastStatusUpdateQueued);
        var queued = (await kiosk.Outbox.GetOldestPendingAsync())!;
        Assert.Equal(SignInStatus.NotWorking, queued.SignInStatusValue);
        // A change queued while offline carries a gate other than Online.
        Assert.NotEqual(RegisterPinGate.Online, queued.PinGateValue);
        // Still only one UpdateWTDStatus request: nothing is sent while the last beat has failed.
        Assert.Single(kiosk.Api.Requests, r => Path(r.Request) == "/register/UpdateWTDStatus");

        // A good beat and then a flush send the queued change, giving two requests in all and an
        // empty outbox.
        kiosk.Beat(true);
        await kiosk.Flusher.FlushAsync();
        Assert.Equal(2, kiosk.Api.Requests.Count(r => Path(r.Request) == "/register/UpdateWTDStatus"));
        Assert.Equal(0, await kiosk.Outbox.CountPendingAsync());
    }

    [Fact]
    public void Ending_a_break_taken_out_of_office_goes_back_to_working_out_of_office()
    {
        // Every call gets 404; the test checks only the pending status that the break action
        // chooses.
        using var kiosk = new Kiosk(_ => Status(HttpStatusCode.NotFound));
        var detail = kiosk.Add(new KioskEmployeeDetailViewModel(kiosk.Register, kiosk.DisplayTime));
        // The employee is set directly on the register service, and the Detail navigation makes
        // the view model pick it up.
        kiosk.Register.SelectedEmployee = new KioskRegisterEmployee { MemCode = 12, FullName = "Ann Lee", SignInStatus = SignInStatus.OnBreakOutOfOffice };
        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Detail, "test"));
        Assert.Equal("End Break", detail.BreakButtonLabel);

        detail.SelectBreakActionCommand.Execute(null);

        Assert.Equal(SignInStatus.WorkingOutOfOffice, kiosk.Register.PendingSignInStatus);
    }

    // Job 3: visitors.
    [Fact]
    public async Task Expected_and_walk_in_visitors_sign_in_and_out()
    {
        using var kiosk = new Kiosk(r => Path(r) switch
        {
            "/register/UpdateVisitorStatus" => Status(HttpStatusCode.OK),
            "/register/AddVisitor" => FakeApi.Json(HttpStatusCode.OK, """{"peopleId":9,"name":"Walt Reed"}"""),
            _ => Status(HttpStatusCode.NotFound),
        });
        // No sites, only the company code C1, which appears in the AddVisitor body.
        UseCompany();
        var list = kiosk.Add(new KioskVisitorListViewModel(kiosk.Register, kiosk.Visitors));
        var walkIn = kiosk.Add(new KioskVisitorPlusOneViewModel(kiosk.Register, kiosk.Visitors));
        var visitors = kiosk.Add(new KioskVisitorViewModel(kiosk.Register, kiosk.Visitors));
        using var screens = new Screens();

        await list.SelectVisitorCommand.ExecuteAsync(new KioskExpectedVisitor { PeopleId = 5, Name = "Vera Stone", Company = "Acme" });
        await screens.WaitFor(KioskScreen.Confirm, nameof(KioskVisitorListViewModel));

        walkIn.Name = "Walt Reed";
        // The walk-in's company is picked from the company list; the server returns peopleId 9 for
        // the new visitor.
        walkIn.SelectCompanyCommand.Execute(new KioskExpectedCompany { CompsId = 3, Name = "Acme" });
        await walkIn.SignInCommand.ExecuteAsync(null);
        await screens.WaitFor(KioskScreen.Confirm, nameof(KioskVisitorPlusOneViewModel));

        // Booked-in visitors are worked out from the local visitor records against the register's
        // visitor list.
        var bookedIn = await kiosk.Visitors.GetBookedInVisitorsAsync(kiosk.Register.Visitors);
        Assert.Equal(new[] { 5, 9 }, bookedIn.Select(v => v.PeopleId).Order());
        await visitors.SignOutCommand.ExecuteAsync(bookedIn.Single(v => v.PeopleId == 9));
        // After the walk-in signs out, only the expected visitor is still booked in.
        Assert.Equal("Vera Stone", Assert.Single(visitors.BookedInVisitors).Name);

        var sent = kiosk.Api.Requests.Select(r => $"{Path(r.Request)} {r.Body}").ToList();
        // Exactly three requests, in order: visitor 5 signs in, the walk-in is created, and
        // visitor 9 signs out.
        Assert.Equal(3, sent.Count);
        Assert.Contains("\"peopleId\":5,\"direction\":\"in\"", sent[0]);
        Assert.Contains("/register/AddVisitor {\"compCode\":\"C1\",\"name\":\"Walt Reed\",\"company\":\"Acme\"}", sent[1]);
        Assert.Contains("\"peopleId\":9,\"direction\":\"out\"", sent[2]);
    }

    [Fact]
    public async Task A_visitor_signed_in_twice_today_still_shows_as_booked_in()
    {
        // Every call gets 404, so both sign-ins touch the local records only.
        using var kiosk = new Kiosk(_ => Status(HttpStatusCode.NotFound));
        var vera = new KioskExpectedVisitor { PeopleId = 5, Name = "Vera Stone", Company = "Acme" };
        await kiosk.Visitors.SignInAsync(vera);
        // A second sign-in must not toggle the visitor back out.
        await kiosk.Visitors.SignInAsync(vera);

        Assert.Contains(await kiosk.Visitors.GetBookedInVisitorsAsync([vera]), v => v.PeopleId == 5);
    }

    // Job 4: site register and fire roll (the printed sheet is a WPF FlowDocument).
    [Fact]
    public async Task The_site_register_filters_and_pages_twelve_rows_at_a_time()
    {
        using var kiosk = new Kiosk(_ => Status(HttpStatusCode.NotFound));
        UseCompany();
        // Thirteen visitors on site, one more than a page holds.
        for (var i = 1; i <= 13; i++)
            await kiosk.Visitors.SignInAsync(new KioskExpectedVisitor { PeopleId = i, Name = $"Visitor {i:00}", Company = "Acme" });
        var register = kiosk.Add(new KioskSiteRegisterViewModel(kiosk.Register, kiosk.Visitors, kiosk.Logger, kiosk.DisplayTime));

        // Navigating to the register screen makes the view model load its rows.
        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Register, "test"));
        Assert.True(await Until(() => register.TotalRows == 13));

        Assert.Equal(RegisterStatusFilter.OnSite, register.ActiveFilter);
        Assert.Equal(12, register.PagedRows.Count);
        register.ScrollDownCommand.Execute(null);
        // Page start and end count from 1, so the second page holds only row 13.
        Assert.Equal((13, 13), (register.PageStart, register.PageEnd));
        Assert.Equal("Visitor 13", Assert.Single(register.PagedRows).DisplayName);
        Assert.False(register.CanScrollDown);

        register.ToggleFilterCommand.Execute(RegisterStatusFilter.StaffWorkingOffSite);
        // No staff are working off site, so that filter shows no rows and the page offset goes
        // back to 0.
        Assert.Equal((0, 0), (register.PageOffset, register.TotalRows));
        // Toggling the active filter again clears it and returns to the OnSite default.
        register.ToggleFilterCommand.Execute(RegisterStatusFilter.StaffWorkingOffSite);
        Assert.Equal(RegisterStatusFilter.OnSite, register.ActiveFilter);
        Assert.Equal(13, register.VisitorCount);
    }

    // Job 5: exit PIN and its change.
    [Fact]
    public async Task The_exit_PIN_opens_the_settings_and_a_changed_PIN_is_kept_in_the_instance_config()
    {
        using var kiosk = new Kiosk(_ => Status(HttpStatusCode.NotFound));
        await kiosk.Configuration.SetConfigValueAsync("KioskExitPin", "2468");
        var exit = kiosk.Add(new KioskExitPinViewModel(kiosk.Configuration));
        var change = kiosk.Add(new KioskChangePinViewModel(kiosk.Configuration));
        using var screens = new Screens();
        // Presses each character of keys as a separate PIN key.
        void Type(Action<string> press, string keys) { foreach (var key in keys) press(key.ToString()); }

        Type(exit.PressPinKeyCommand.Execute, "1111");
        // A wrong PIN sets HasError and causes no navigation.
        exit.ConfirmCommand.Execute(null);
        Assert.True(exit.HasError);
        Type(exit.PressPinKeyCommand.Execute, "2468");
        exit.ConfirmCommand.Execute(null);
        await screens.WaitFor(KioskScreen.Config, nameof(KioskExitPinViewModel));

        Type(change.PressPinKeyCommand.Execute, "135");
        // Three digits are too few to continue; the fourth digit enables Continue.
        Assert.False(change.ContinueCommand.CanExecute(null));
        Type(change.PressPinKeyCommand.Execute, "7");
        await change.ContinueCommand.ExecuteAsync(null);
        Type(change.PressPinKeyCommand.Execute, "135799999");
        // The PIN stops at eight digits, so the ninth key is dropped.
        Assert.Equal("13579999", change.Pin);
        await change.ContinueCommand.ExecuteAsync(null);
        // The confirmation must match the first entry, and 13579999 against 1357 gives the
        // mismatch message.
        Assert.Equal("PINs did not match — please try again.", change.ErrorMessage);
        // After a mismatch the change starts over, so the new PIN is typed twice.
        foreach (var entry in new[] { "1357", "1357" })
        {
            Type(change.PressPinKeyCommand.Execute, entry);
            await change.ContinueCommand.ExecuteAsync(null);
        }

        await screens.WaitFor(KioskScreen.Config, nameof(KioskChangePinViewModel));
        // A new ConfigurationService over the same settings and folders reads the new PIN, so it
        // was saved and not only held in memory.
        Assert.Equal("1357", new ConfigurationService(kiosk.Settings, kiosk.Directories).KioskExitPin);
    }

    // Job 6: kiosk settings.
    [Fact]
    public async Task A_site_locked_kiosk_keeps_its_site_and_signing_out_returns_to_the_sign_in_screen()
    {
        using var kiosk = new Kiosk(_ => Status(HttpStatusCode.NotFound));
        // The Site lock type holds the kiosk to its site.
        await kiosk.Configuration.SetConfigValueAsync("SiteLockType", "Site");
        // Created and registered but not kept; it acts only through messages.
        kiosk.Add(new KioskSiteChangeViewModel(kiosk.Register, kiosk.Configuration));
        kiosk.Login();
        // A session is set so that the logout has one to clear.
        kiosk.Session.SetSession("sid-1", "hash-1");
        using var screens = new Screens();

        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Site, "test"));
        // Checked right after Send, so the site change view model must answer the navigation with
        // Home before Send returns.
        Assert.Contains((KioskScreen.Home, "KioskSiteChangeViewModel"), screens.Shown);

        WeakReferenceMessenger.Default.Send(new KioskLogoutRequestedMessage());
        Assert.Contains((KioskScreen.Login, nameof(KioskLoginViewModel)), screens.Shown);
        // Logging out also clears the session.
        Assert.False(kiosk.Session.CheckSession());
    }

    [Fact]
    public async Task The_send_log_shows_today_and_what_is_unsent_or_refused_and_the_history_is_fetched_for_the_site()
    {
        using var kiosk = new Kiosk(r => Path(r) switch
        {
            "/register/GetWTDRegister" => FakeApi.Json(HttpStatusCode.OK, Register),
            "/register/GetStaffHistory" => FakeApi.Json(HttpStatusCode.OK,
                """[{"name":"Ann Lee","time":"2026-01-05T08:00:00Z","action":"Signed in"},{"name":" ","time":"2026-01-05T17:30:00Z","action":"Signed out"}]"""),
            _ => Status(HttpStatusCode.NotFound),
        });
        var db = kiosk.Database.Database;
        var now = DateTimeOffset.UtcNow;
        var old = now.AddDays(-2);
        // Four rows for company C1: member 1 acked two days ago, member 2 acked now, member 3
        // refused and member 4 pending, the last two both two days ago.
        await db.AddItemAsync(Kiosk.Row("C1", 1, RegisterOutboxStatus.Acked, old));
        await db.AddItemAsync(Kiosk.Row("C1", 2, RegisterOutboxStatus.Acked, now));
        var refused = Kiosk.Row("C1", 3, RegisterOutboxStatus.Failed, old);
        var waiting = Kiosk.Row("C1", 4, RegisterOutboxStatus.Pending, old);
        await db.AddItemAsync(refused);
        await db.AddItemAsync(waiting);

        // The log holds rows from the start of the local day plus failed and pending rows of any
        // age, so only member 1's old acked row is left out.
        var log = await kiosk.Outbox.GetForDisplayAsync(Helpers.LocalDay.StartUtcMs(TimeProvider.System));
        Assert.Equal(new[] { 2, 3, 4 }, log.Select(r => r.MemCode).Order());
        // Clearing works only on failed rows: the pending row gives false and the refused row
        // gives true.
        Assert.False(await kiosk.Outbox.ClearFailedAsync(waiting.Seq));
        Assert.True(await kiosk.Outbox.ClearFailedAsync(refused.Seq));

        UseCompany(new Site { SiteNo = 4, Name = "Depot" });
        await WithoutDispatcher(() => kiosk.Register.LoadRegister(4));
        var events = await new KioskRegisterHistoryService(kiosk.Rest, kiosk.Register).GetStaffHistoryAsync();
        // History is fetched for the company and for the site of the loaded register.
        Assert.Equal("?compCode=C1&siteNo=4", kiosk.Api.Requests.Last().Request.RequestUri!.Query);
        var rows = KioskHistoryViewModel.ToRows(events, TimeZoneInfo.Utc);
        // Rows come newest first, a blank name shows as Unknown, and times are shown in the zone
        // given, here UTC.
        Assert.Equal(new[] { new KioskHistoryRow("Unknown", "Mon 05/01 17:30", "Signed out"), new KioskHistoryRow("Ann Lee", "Mon 05/01 08:00", "Signed in") }, rows);
    }

    // Job 7: background work.
    [Fact]
    public async Task A_heartbeat_asking_for_config_fetches_it_the_register_is_saved_and_old_rows_are_purged()
    {
        using var kiosk = new Kiosk(r => Path(r) switch
        {
            "/TmClient/GetInstanceConfig" => FakeApi.Json(HttpStatusCode.OK,
                """{"Parameters":[{"Key":"KioskExitPin","Value":"8642","DateUpdated":"2026-01-05T08:00:00Z"}]}"""),
            "/register/GetWTDRegister" => FakeApi.Json(HttpStatusCode.OK, Register),
            _ => Status(HttpStatusCode.NotFound),
        });
        // The instance key is set so the config request can name this instance.
        kiosk.Configuration.SetInstanceKey(31);
        // Added, so the config-sync service can react to the heartbeat and is unregistered on
        // dispose.
        kiosk.Add(new ConfigSyncService(kiosk.Configuration, kiosk.TachomasterApi,
            new BrandingService(kiosk.Configuration, kiosk.Directories, new HttpClient(kiosk.Api), kiosk.Logger), new AccentService(kiosk.Configuration, kiosk.Logger), kiosk.Logger));

        kiosk.Beat(true, fetchConfig: true);
        // The fetched KioskExitPin replaces the local value.
        Assert.True(await Until(() => kiosk.Configuration.KioskExitPin == "8642"));
        // The config download is the only request so far, and it carries the instance key.
        Assert.Equal("?instanceKey=31", kiosk.Api.Requests.Single().Request.RequestUri!.Query);

        UseCompany(new Site { SiteNo = 4, Name = "Depot" });
        await WithoutDispatcher(() => kiosk.Register.LoadRegister(4));
        var saved = await kiosk.Snapshots.LoadAsync(KioskRegisterSnapshot.SiteKey(4), "C1");
        // The snapshot keeps the server's register text exactly, and the site name comes from
        // CompanySettings.
        Assert.Equal(Register, saved!.Json);
        Assert.Equal("Depot", saved.SiteName);

        var db = kiosk.Database.Database;
        await db.AddItemAsync(Kiosk.Row("C1", 1, RegisterOutboxStatus.Acked, DateTimeOffset.UtcNow.AddYears(-3).AddDays(-1)));
        await db.AddItemAsync(Kiosk.Row("C1", 2, RegisterOutboxStatus.Acked, DateTimeOffset.UtcNow.AddYears(-3).AddDays(1)));
        // Two acked rows sit one day either side of three years old. The sweep removes only the
        // older row, so the retention cutoff falls between them.
        Assert.Equal(1, await new DataRetentionService(kiosk.Logger, kiosk.Database).SweepAsync());
        Assert.Equal(2, Assert.Single(await db.GetAllAsync<RegisterOutboxEvent>()).MemCode);
    }

    // The PIN gate a queued row carries decides what a later WRONG_PIN means.
    [Theory]
    [InlineData(RegisterPinGate.Local, "STALE_PIN_CACHE")]
    [InlineData(RegisterPinGate.Unverified, "WRONG_PIN")]
    public async Task A_replayed_change_refused_for_its_PIN_marks_a_locally_matched_PIN_cache_stale(RegisterPinGate gate, string code)
    {
        // Every send is refused with 403 and code WRONG_PIN.
        using var kiosk = new Kiosk(_ => FakeApi.Json(HttpStatusCode.Forbidden, """{"code":"WRONG_PIN","reason":"PIN"}"""));
        var row = Kiosk.Row("C1", 12, RegisterOutboxStatus.Pending, DateTimeOffset.UtcNow, gate);
        await kiosk.Database.Database.AddItemAsync(row);
        // The row was inserted directly, so its PIN is remembered by hand; without this,
        // RecoverPin would return null.
        kiosk.Outbox.Remember(row, "2468");

        // One flush sends the pending row and records the refusal.
        await kiosk.Flusher.FlushAsync();

        var failed = Assert.Single(await kiosk.Database.Database.GetAllAsync<RegisterOutboxEvent>());
        // Both cases fail the row. A row whose PIN was matched locally records STALE_PIN_CACHE
        // instead of WRONG_PIN.
        Assert.Equal((RegisterOutboxStatus.Failed, code), (failed.StatusValue, failed.LastCode));
    }
}
