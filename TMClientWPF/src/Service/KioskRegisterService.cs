using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using System.Windows;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Settings;

namespace TMClientWPF.Service;

public class KioskRegisterService : IKioskRegisterService
{
    private readonly IRestService _restService;
    private readonly IPreferencesService _preferencesService;
    private readonly ILoggingService _loggingService;
    private readonly IRegisterOutboxService _registerOutboxService;
    private readonly IRegisterOutboxStore _registerOutboxStore;
    private readonly IKioskRegisterSnapshotStore _snapshotStore;

    /// <summary>The per-machine preference holding the site shown on the kiosk last time, so a restart opens
    /// where the user left off rather than always at the first site.</summary>
    private const string LastSiteKey = "KioskLastSiteNo";

    /// <summary>
    /// 0 is returned when no sites are defined.
    /// </summary>
    public static int ResolveStartupSite(IPreferencesService preferencesService)
    {
        var sites = CompanySettings.Sites;
        if (sites is null || sites.Count == 0)
            return 0;
        // The remembered site wins, so a restart opens where the user left off. A saved site that is no longer
        // defined falls back to the first.
        var saved = preferencesService.Get(LastSiteKey, null);
        if (saved is not null && int.TryParse(saved, out var savedSiteNo) && IsKnownSite(savedSiteNo))
            return savedSiteNo;
        return sites[0].SiteNo;
    }

    /// <summary>Which site to open the offline register on when the sites cannot be enumerated, so there is no
    /// current site to prefer: the site the company is locked to if it is locked to one (that is the whole
    /// point of locking it), else the site remembered from last time, else none.</summary>
    public static int ResolveOfflineStartupSite(
        IPreferencesService preferencesService, IConfigurationService configurationService)
    {
        // The locked site is returned without checking it against the sites, since they cannot be
        // enumerated here.
        if (configurationService.SiteLockType == SiteLockType.Site && configurationService.SiteLock is { } lockedSite)
            return lockedSite;
        // Here the saved site is not validated either. Any parsable number is used.
        return preferencesService.Get(LastSiteKey, null) is { } saved && int.TryParse(saved, out var savedSiteNo)
            ? savedSiteNo
            : 0;
    }

    /// <summary>True when the company settings define a site with this number.</summary>
    public static bool IsKnownSite(int siteNo)
        => CompanySettings.Sites is { } sites && sites.Any(s => s.SiteNo == siteNo);

    public int CurrentSiteNo { get; private set; }
    public string CurrentSiteName { get; private set; } = string.Empty;
    public KioskRegisterEmployee? SelectedEmployee { get; set; }
    public KioskExpectedVisitor? SelectedVisitor { get; set; }
    public SignInStatus PendingSignInStatus { get; set; }
    public KioskLocationPrompt? PendingLocationPrompt { get; set; }

    /// <summary>True when the last <see cref="PostStatusUpdate"/> was queued rather than delivered. The screen
    /// reads this right after the update returns.</summary>
    public bool LastStatusUpdateQueued { get; private set; }

    // Server registers as last fetched, before local events are folded in.
    private List<KioskRegisterEmployee> _serverEmployees = [];
    private List<KioskRegisterEmployee> _serverAllEmployees = [];
    private int? _serverEmployeesSiteNo;

    // Employees is the register for the site chosen at the kiosk; AllEmployees is the whole company.
    public List<KioskRegisterEmployee> Employees { get; private set; } = [];
    public List<KioskRegisterEmployee> AllEmployees { get; private set; } = [];

    public List<KioskExpectedVisitor> Visitors { get; private set; } = [];
    public List<KioskExpectedCompany> ExpectedCompanies { get; private set; } = [];

    /// <summary>When the register on screen was last updated, from the most recent saved copy. Null means the
    /// screen is showing the live register, i.e. the server has answered the latest request.</summary>
    public DateTimeOffset? SavedRegisterAsOf { get; private set; }

    /// <summary>Live counts derived directly from the employees list.</summary>
    public int OnSiteCount => Employees.Count(e => e.SignInStatus == SignInStatus.WorkingInOffice || e.SignInStatus == SignInStatus.OnBreakInOffice);
    /// <summary>
    /// Any status other than the three absences counts as in, including out-of-office ones, so
    /// StaffOutCount is a subset of this. A null status counts in neither.
    /// </summary>
    public int StaffInCount => Employees.Count(e => e.SignInStatus is
        not null and not SignInStatus.NotWorking and not SignInStatus.AnnualLeave and not SignInStatus.Sick);
    public int StaffOutCount => Employees.Count(e =>
        e.SignInStatus is SignInStatus.WorkingOutOfOffice or SignInStatus.OnBreakOutOfOffice);
    public int VisitorCount => Visitors.Count;

    /// <summary>
    /// Web defaults read camelCase, case-insensitive property names.
    /// </summary>
    private static readonly JsonSerializerOptions RegisterJsonOptions = new(JsonSerializerDefaults.Web);

    private CancellationTokenSource? _pollCts;
    private const int PollIntervalSeconds = 30;

    public KioskRegisterService(
        IRestService restService,
        IPreferencesService preferencesService,
        ILoggingService loggingService,
        IRegisterOutboxService registerOutboxService,
        IRegisterOutboxStore registerOutboxStore,
        IKioskRegisterSnapshotStore snapshotStore)
    {
        _restService = restService;
        _preferencesService = preferencesService;
        _loggingService = loggingService;
        _registerOutboxService = registerOutboxService;
        _registerOutboxStore = registerOutboxStore;
        _snapshotStore = snapshotStore;
    }

    public async Task LoadRegister(int siteNo)
    {
        CurrentSiteNo = siteNo;
        // The name is empty for a site the settings do not define. LoadSnapshotAsync may then fill
        // it from the saved copy.
        CurrentSiteName = CompanySettings.Sites?.FirstOrDefault(s => s.SiteNo == siteNo)?.Name ?? string.Empty;
        // The site is remembered before fetching, so even a load that fails reopens on this site
        // next time.
        _preferencesService.Set(LastSiteKey, siteNo.ToString());

        await Task.WhenAll(
            FetchAndMergeAsync(siteNo),
            FetchAllEmployeesAsync()).ConfigureAwait(false);

        EnsurePolling();
    }

    public async Task RefreshRegister()
        => await Task.WhenAll(
            FetchAndMergeAsync(CurrentSiteNo),
            FetchAllEmployeesAsync()).ConfigureAwait(false);

    public async Task<KioskStatusUpdateOutcome> PostStatusUpdate(string pin)
    {
        // SelectedEmployee must be set before this is called. A null one throws here, before
        // anything is submitted.
        var submission = new RegisterSubmission
        {
            CompCode = CompanySettings.CompCode,
            SiteNo = CurrentSiteNo,
            MemCode = SelectedEmployee!.MemCode,
            SignInStatus = PendingSignInStatus,
            DisplayName = SelectedEmployee.DisplayName
        };

        // The submission goes through the outbox, which reports whether it was delivered or queued.
        var outcome = await _registerOutboxService.SubmitAsync(submission, pin).ConfigureAwait(false);
        // This is set before the refresh, so it still holds when the refresh below throws.
        LastStatusUpdateQueued = outcome == KioskStatusUpdateOutcome.Queued;

        // A delivered update refreshes the register, a queued one is folded in locally; a failure leaves it as is.
        try
        {
            switch (outcome)
            {
                case KioskStatusUpdateOutcome.Success:
                    await RefreshRegister().ConfigureAwait(false);
                    break;
                case KioskStatusUpdateOutcome.Queued:
                    // A queued update is not on the server yet, so refetching would not show it.
                    // Re-projecting folds it in from the outbox instead.
                    await ReprojectAsync().ConfigureAwait(false);
                    break;
            }
        }
        catch (Exception ex)
        {
            // The outcome is still returned. The update was already delivered or queued, and only
            // the redraw failed.
            _loggingService.Log(LogLevel.Warning,
                "Status recorded but the register could not be refreshed. " + ex.Message);
        }

        return outcome;
    }

    public Task<KioskVisitorSignInOutcome> PostVisitorSignIn(KioskExpectedVisitor visitor)
        => PostVisitorStatus(visitor.PeopleId, "in");

    public Task<KioskVisitorSignInOutcome> PostVisitorSignOut(KioskVisitorSignIn visitor)
        => PostVisitorStatus(visitor.PeopleId, "out");

    public async Task<KioskExpectedVisitor?> AddWalkInVisitor(string name, string company)
    {
        var content = JsonContent.Create(new KioskAddVisitorRequest
        {
            CompCode = CompanySettings.CompCode,
            Name = name,
            Company = string.IsNullOrWhiteSpace(company) ? null : company
        });

        const string path = "register/AddVisitor";
        HttpResponseMessage response;
        try
        {
            response = await _restService.GetRequest(path, "POST", content).ConfigureAwait(false);
        }
        catch (TaskCanceledException)
        {
            _loggingService.Log(LogLevel.Warning,
                $"Kiosk walk-in sign-in for '{name}' failed: the request to {path} timed out.");
            // A timeout and an unreachable server both return null, the same as a refusal. Only
            // the log tells them apart.
            return null;
        }
        catch (HttpRequestException ex)
        {
            _loggingService.Log(LogLevel.Warning,
                $"Kiosk walk-in sign-in for '{name}' failed: could not reach {path}. " + ex.Message);
            return null;
        }

        // Only 200 means accepted. Any other code, including another 2xx, is handled as a failure.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            _loggingService.Log(LogLevel.Warning,
                await ProblemDetailsReader.DescribeFailureAsync(response, path).ConfigureAwait(false));
            return null;
        }

        // A read failing after the server accepted the visitor is not a failed sign-in, so the distinction is
        // kept in the log.
        try
        {
            return await response.Content.ReadFromJsonAsync<KioskExpectedVisitor>().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _loggingService.Log(LogLevel.Warning,
                $"Kiosk walk-in sign-in for '{name}' was accepted but its response body could not be read. "
                + ex.Message);
            return null;
        }
    }

    private async Task<KioskVisitorSignInOutcome> PostVisitorStatus(int peopleId, string direction)
    {
        var content = JsonContent.Create(new KioskVisitorStatusUpdateRequest
        {
            CompCode = CompanySettings.CompCode,
            PeopleId = peopleId,
            Direction = direction
        });

        HttpResponseMessage response;
        try
        {
            response = await _restService.GetRequest("register/UpdateVisitorStatus", "POST", content).ConfigureAwait(false);
        }
        catch (TaskCanceledException)
        {
            return KioskVisitorSignInOutcome.Timeout;
        }
        catch (HttpRequestException)
        {
            return KioskVisitorSignInOutcome.ServiceUnavailable;
        }

        // Anything but success logs the server's reason before it is mapped to an outcome.
        if (response.StatusCode != HttpStatusCode.OK)
            _loggingService.Log(LogLevel.Warning,
                await ProblemDetailsReader.DescribeFailureAsync(response, "register/UpdateVisitorStatus").ConfigureAwait(false));

        // Any status not listed, such as 403 or a 5xx, is reported as ServiceUnavailable.
        return response.StatusCode switch
        {
            HttpStatusCode.OK => KioskVisitorSignInOutcome.Success,
            HttpStatusCode.NotFound => KioskVisitorSignInOutcome.VisitorNotFound,
            HttpStatusCode.BadRequest => KioskVisitorSignInOutcome.InvalidRequest,
            HttpStatusCode.Unauthorized => KioskVisitorSignInOutcome.NotAuthenticated,
            _ => KioskVisitorSignInOutcome.ServiceUnavailable
        };
    }

    public void StopPolling()
    {
        _pollCts?.Cancel();
        // Clearing the source lets the next LoadRegister start a fresh loop.
        _pollCts = null;
    }

    private void EnsurePolling()
    {
        // Only one poll loop runs. A later LoadRegister for another site reuses it, because each
        // tick reads CurrentSiteNo afresh.
        if (_pollCts is not null) return;
        _pollCts = new CancellationTokenSource();
        _ = PollAsync(_pollCts.Token);
    }

    private async Task PollAsync(CancellationToken token)
    {
        // The first tick comes one interval after LoadRegister has already fetched. Ticks never
        // overlap: a round longer than the interval is followed straight away by one more, with no
        // further backlog.
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(PollIntervalSeconds));
        try
        {
            while (await timer.WaitForNextTickAsync(token).ConfigureAwait(false))
            {
                try
                {
                    await Task.WhenAll(
                        FetchAndMergeAsync(CurrentSiteNo),
                        FetchAllEmployeesAsync()).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    // One bad round is logged and the loop carries on with the next tick.
                    _loggingService.Log(LogLevel.Warning, "Could not refresh the register on a poll tick. " + ex.Message);
                }
            }
        }
        catch (OperationCanceledException) { /* normal shutdown */ }
    }

    /// <summary>Fetches the server's register for a site, or for the whole company when <paramref name="siteNo"/>
    /// is null. Null is what comes back when the fetch fails, so the caller can fall back to the saved copy.</summary>
    private async Task<KioskRegisterResponse?> FetchSiteRegisterAsync(int? siteNo)
    {
        var path = $"register/GetWTDRegister?compCode={CompanySettings.CompCode}"
            + (siteNo is { } no ? $"&siteNo={no}" : string.Empty);
        // The time is taken before the request is sent, so a saved copy's age is counted from when
        // the request started rather than when the body arrived.
        var requestStartedAt = DateTimeOffset.UtcNow;

        string json;
        try
        {
            // Unauthenticated: this is the kiosk board, which nobody is logged on to when they walk up.
            var response = await _restService.GetRequest(path, "GET", null, false).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                // The reason lives in the problem-details body.
                _loggingService.Log(LogLevel.Warning,
                    await ProblemDetailsReader.DescribeFailureAsync(response, "register/GetWTDRegister").ConfigureAwait(false));
                return null;
            }
            json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            // Caller falls back to the last persisted snapshot when null is returned.
            _loggingService.Log(LogLevel.Warning, "Could not reach register/GetWTDRegister. " + ex.Message);
            return null;
        }

        // Parsing comes before saving, so a body that cannot be deserialized throws here and never
        // replaces the previous saved copy.
        var result = JsonSerializer.Deserialize<KioskRegisterResponse>(json, RegisterJsonOptions);
        await SaveSnapshotAsync(siteNo, json, requestStartedAt).ConfigureAwait(false);
        return result;
    }

    /// <summary>Replaces the persisted copy of a register. The server never remembers what the client last
    /// showed, so this is the only record that survives a restart.</summary>
    private async Task SaveSnapshotAsync(int? siteNo, string json, DateTimeOffset requestStartedAt)
    {
        try
        {
            await _snapshotStore.SaveAsync(new KioskRegisterSnapshot
            {
                Key = SnapshotKey(siteNo),
                CompCode = CompanySettings.CompCode,
                SiteName = siteNo is not null ? CurrentSiteName : null,
                Json = json,
                RequestStartedAtUtcMs = requestStartedAt.ToUnixTimeMilliseconds()
            }).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // A failure here must not fail the register fetch: the server copy already in hand is the fresh one.
            _loggingService.Log(LogLevel.Warning, "Could not persist the register snapshot. " + ex.Message);
        }
    }

    private async Task<(KioskRegisterResponse Register, DateTimeOffset AsOf)?> LoadSnapshotAsync(int? siteNo)
    {
        try
        {
            var snapshot = await _snapshotStore.LoadAsync(SnapshotKey(siteNo), CompanySettings.CompCode)
                .ConfigureAwait(false);
            if (snapshot?.Json is null)
                return null;

            // With no site name known, the one saved with the site's snapshot is taken back.
            if (siteNo is not null && string.IsNullOrEmpty(CurrentSiteName))
                CurrentSiteName = snapshot.SiteName ?? string.Empty;

            var asOf = DateTimeOffset.FromUnixTimeMilliseconds(snapshot.RequestStartedAtUtcMs);
            _loggingService.Log(LogLevel.Information,
                $"Showing the saved register ({snapshot.Key}) from {asOf.ToLocalTime():g}: the server is unreachable.");

            return (JsonSerializer.Deserialize<KioskRegisterResponse>(snapshot.Json, RegisterJsonOptions), asOf);
        }
        catch (Exception ex)
        {
            // Null tells the caller there is nothing saved to show.
            _loggingService.Log(LogLevel.Warning, "Could not read the saved register. " + ex.Message);
            return null;
        }
    }

    private static string SnapshotKey(int? siteNo)
        => siteNo is { } no ? KioskRegisterSnapshot.SiteKey(no) : "all";

    private async Task FetchAndMergeAsync(int siteNo)
    {
        var response = await FetchSiteRegisterAsync(siteNo).ConfigureAwait(false);

        // A failed fetch keeps the register already held for that site, else falls back to the last saved copy
        // for it: marked as saved, not as live.
        if (response is null)
        {
            // Only a fetch for the site whose register is already held can skip the saved copy.
            // After a site change the held list belongs to another site, so the new site's saved
            // copy is loaded instead. On this early return SavedRegisterAsOf keeps whatever it
            // said before.
            if (_serverEmployeesSiteNo == siteNo)
                return;
            var snapshot = await LoadSnapshotAsync(siteNo).ConfigureAwait(false);
            if (snapshot is null)
                return;
            (response, var asOf) = snapshot.Value;
            SavedRegisterAsOf = asOf;
        }
        else
        {
            SavedRegisterAsOf = null;
        }

        var fetched = response.Employees ?? [];

        // Rows the server leaves without a status keep the one last fetched for that employee.
        foreach (var emp in fetched)
        {
            // Only a row that is actually blank counts as missing. A server status of Not Working is not blank
            // and is not overwritten.
            if (emp.SignInStatus is null)
                emp.SignInStatus = _serverEmployees.FirstOrDefault(p => p.MemCode == emp.MemCode)?.SignInStatus;
        }
        _serverEmployees = fetched;
        // The site number is recorded with the list so that a later failed fetch can tell whether
        // the held register belongs to the site being asked for.
        _serverEmployeesSiteNo = siteNo;
        // Visitors and companies are replaced wholesale on every merge. A missing list becomes
        // empty.
        Visitors = response.Visitors ?? [];
        ExpectedCompanies = response.Companies ?? [];
        await ReprojectAsync().ConfigureAwait(false);
    }

    /// <summary>Fetches the whole company's register and folds the local outbox in over it. Best-effort: a
    /// failure keeps the existing AllEmployees list, or falls back to the saved copy when there is none.</summary>
    private async Task FetchAllEmployeesAsync()
    {
        var response = await FetchSiteRegisterAsync(null).ConfigureAwait(false);

        if (response is null)
        {
            // The saved copy is used only when nothing has been fetched for the company in this run.
            if (_serverAllEmployees.Count > 0)
                return;
            var snapshot = await LoadSnapshotAsync(null).ConfigureAwait(false);
            if (snapshot is null)
                return;
            // The company-wide fallback does not touch SavedRegisterAsOf. Only the site register
            // decides whether the screen is marked as saved.
            response = snapshot.Value.Register;
        }

        _serverAllEmployees = response.Employees ?? [];
        AllEmployees = RegisterReconciler.Project(_serverAllEmployees, await ReadLocalEventsAsync().ConfigureAwait(false));
    }

    /// <summary>Re-projects the registers from the server copies plus the outbox, then tells the dashboard to
    /// refresh.</summary>
    private async Task ReprojectAsync()
    {
        var events = await ReadLocalEventsAsync().ConfigureAwait(false);
        // The site projection also gets the company-wide server list. Which copy of that list it
        // sees depends on whether the company fetch has finished.
        Employees = RegisterReconciler.Project(
            _serverEmployees, events, CurrentSiteNo, _serverAllEmployees);
        // The company-wide list takes no site and no other register.
        AllEmployees = RegisterReconciler.Project(_serverAllEmployees, events);

        // Work here runs off the UI thread after ConfigureAwait(false), so the message is posted
        // to the dispatcher. With no Application, for example at shutdown, nothing is sent.
        Application.Current?.Dispatcher?.InvokeAsync(() =>
            WeakReferenceMessenger.Default.Send(new RegisterRefreshedMessage()));
    }

    private async Task<IReadOnlyList<RegisterOutboxEvent>> ReadLocalEventsAsync()
    {
        try
        {
            return await _registerOutboxStore.GetUnfailedAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _loggingService.Log(LogLevel.Warning, "Could not read the register outbox for display. " + ex.Message);
            // When the outbox cannot be read, the registers show the server copy alone.
            return [];
        }
    }
}
