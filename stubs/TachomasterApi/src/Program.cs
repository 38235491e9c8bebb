// Stand-in for the client's web API and its sign-in page (the maker's server, which can't be had here).
// It answers only the endpoints the client calls, in the shapes the client's own DTOs read, worked
// out from data.json beside it (the company, its members, vehicles and visitors, the sign-in user, the
// instance config, the firmware image or none) and from what the client has sent, which is kept in
// the folder the StateFolder setting names: state.json (sessions, instances, new members, employment
// maps and details, register and visitor changes, walk-in visitors), uploads/ and logs/.
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;

// Requests pass one at a time through the semaphore middleware to handlers that read data.json's
// fixed records and the mutable state object, and each handler that changes state writes all of it
// back to state.json through Save before answering. A session starts at POST /login, which stores
// a random id and hash in state.Sessions and puts them into returnUrl in place of its nnnnn and
// xxxxxxxxx markers; endpoints mapped on signedIn then need both as SessionId and Hash headers.
// Member, visitor and register rows are rebuilt on every call by merging data.json's lists with
// what state holds.
var app = WebApplication.CreateBuilder(args).Build();
var root = app.Environment.ContentRootPath;
var web = new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip };
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(root, "data.json")), web)!;
var company = data.Company;
var companyCode = (string)company["CompCode"]!;
var folder = Path.Combine(root, app.Configuration["StateFolder"]!);
var uploads = Directory.CreateDirectory(Path.Combine(folder, "uploads")).FullName;
var logs = Directory.CreateDirectory(Path.Combine(folder, "logs")).FullName;
var statePath = Path.Combine(folder, "state.json");
var state = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), web)! : new State();
void Save() => File.WriteAllText(statePath, JsonSerializer.Serialize(state, web));

// One request at a time, so that the state is never read while it changes.
var gate = new SemaphoreSlim(1);
app.Use(async (context, next) =>
{
    await gate.WaitAsync();
    try { await next(context); }
    finally { gate.Release(); }
});

static IResult Problem(int status, string detail, string? code = null) =>
    Results.Problem(detail, statusCode: status, extensions: code == null ? null : new Dictionary<string, object?> { ["code"] = code });

// A call that carries the session: none is refused with 401, one not made here with 403.
IResult? Refused(HttpRequest request)
{
    var sessionId = request.Headers["SessionId"].ToString();
    if (sessionId == "") return Problem(401, "Not signed in.");
    return state.Sessions.GetValueOrDefault(sessionId) == request.Headers["Hash"].ToString() ? null : Problem(403, "The session is not known.");
}
// The calls that carry the session are mapped on signedIn.
var signedIn = app.MapGroup("").AddEndpointFilter(async (context, next) => Refused(context.HttpContext.Request) ?? await next(context));

IEnumerable<int> Sites() => company["Sites"]!.AsArray().Select(s => (int)s!["SiteNo"]!);
// The employment details the client last set stand over the member's own.
IEnumerable<Member> Members() => data.Members.Concat(state.NewMembers).Select(m => state.Placements.GetValueOrDefault(m.MemCode) is { } p
    ? m with { AgencyDefault = p.Agency, CustomerContract = p.Contract, Site = p.Site ?? m.Site } : m);
IEnumerable<Visitor> Visitors() => data.Visitors.Concat(state.WalkIns);
// The client sends the first 14 characters of a card number.
static string Short(string cardNo) => cardNo.Length > 14 ? cardNo[..14] : cardNo;
Member? ByCard(string cardNo) => Members().FirstOrDefault(m => cardNo != "" && Short(m.CardNo) == Short(cardNo));
Member? ByCode(int memCode) => Members().FirstOrDefault(m => m.MemCode == memCode);
bool Newer(Device d) => data.Firmware is { } f && (f.Major, f.Minor, f.Edition).CompareTo((d.FirmwareMajor, d.FirmwareMinor, d.FirmwareEdition)) > 0;

Employee Row(Member m)
{
    var last = state.Changes.Where(c => c.MemCode == m.MemCode).OrderBy(c => c.Time).LastOrDefault();
    return new Employee(m.MemCode, m.Forename, m.Surname, m.Name, last?.SiteNo ?? m.Site, last?.Status ?? SignInStatus.NotWorking, last?.Time);
}

object VisitorRow(Visitor v)
{
    var last = state.VisitorChanges.Where(c => c.PeopleId == v.PeopleId).OrderBy(c => c.Time).LastOrDefault();
    return new { v.PeopleId, v.Name, v.Company, v.CompsId, v.HostName, SignedIn = last?.In ?? false, LastStatusChange = last?.Time };
}

// Sign-in page: a right user name and password make a session and go back to returnUrl with it.
static IResult Form(string? returnUrl, string message = "", int status = 200) => Results.Content($"""
    <!DOCTYPE html><html><body><h1>Sign in</h1><p>{WebUtility.HtmlEncode(message)}</p>
    <form method="post" action="/login"><input type="hidden" name="returnUrl" value="{WebUtility.HtmlEncode(returnUrl)}">
    <p><label>User name <input name="userName"></label></p><p><label>Password <input name="password" type="password"></label></p>
    <p><button>Sign in</button></p></form></body></html>
    """, "text/html", statusCode: status);
app.MapGet("/login", (string? returnUrl) => Form(returnUrl));
app.MapPost("/login", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    if (string.IsNullOrEmpty(form["returnUrl"])) return Form(null, "Sign in from the client, which names the page to go back to.", 400);
    if (form["userName"] != data.User.UserName || form["password"] != data.User.Password)
        return Form(form["returnUrl"], "The user name or password is wrong.", 401);
    var (sid, hash) = (Guid.NewGuid().ToString("N"), Convert.ToHexString(RandomNumberGenerator.GetBytes(16)));
    state.Sessions[sid] = hash;
    Save();
    return Results.Redirect(form["returnUrl"].ToString().Replace("nnnnn", sid).Replace("xxxxxxxxx", hash));
});

app.MapGet("/auth/GetInfoFromSession", (string? sessionId) => sessionId != null && state.Sessions.ContainsKey(sessionId)
    ? Results.Json(new { CompCode = companyCode, data.User.UserName, data.User.MemCode, data.User.SiteNo })
    : Problem(401, "The session is not known."));
app.MapGet("/company/GetCompanySettings", (HttpRequest request) =>
    (request.Headers.ContainsKey("SessionId") ? Refused(request) : null) ?? Results.Json(company));

signedIn.MapGet("/Member/GetMemberEmploymentType", (string cardNo) => ByCard(cardNo) is { } m
    ? Results.Json(new { m.MemCode, m.EmploymentType, m.CustomerContract, m.AgencyDefault, m.Site })
    : Problem(404, "No member has this card."));
signedIn.MapGet("/Member/GetDriverAssessment", (int memCode) =>
{
    if (ByCode(memCode) is not { Assessment: { } assessment } m) return Problem(404, "The member has no assessment.");
    var answer = (JsonObject)assessment.DeepClone();
    (answer["MemCode"], answer["Name"], answer["SiteNumber"]) = (m.MemCode, m.Name, m.Site);
    return Results.Json(answer);
});
signedIn.MapGet("/Member/GetDriverWtdSettings", (string cardNo) => ByCard(cardNo) is { } m
    ? Results.Json(new { TimeZone = m.TimeZone ?? (string?)company["Wtd"]?["TimeZone"] })
    : Problem(404, "No member has this card."));
// A day no map has been sent for is not employed ('0').
signedIn.MapGet("/member/SelectMemberEmploymentMap", (int memCode, DateTime dtFrom, DateTime dtTo) => ByCode(memCode) != null
    ? Results.Json(new { MemCode = memCode, DtFrom = dtFrom, DtTo = dtTo, Map = string.Concat(Enumerable.Range(0, Math.Max(0, (dtTo - dtFrom).Days + 1))
        .Select(i => state.Maps.GetValueOrDefault(memCode)?.GetValueOrDefault(dtFrom.AddDays(i).ToString("yyyy-MM-dd")) ?? "0")) })
    : Problem(404, "No such member."));
signedIn.MapPost("/Member/InsertEmploymentMap", (EmploymentMap map) =>
{
    if (ByCode(map.MemCode) == null) return Problem(404, "No such member.");
    var days = state.Maps.TryGetValue(map.MemCode, out var known) ? known : state.Maps[map.MemCode] = new();
    for (var i = 0; i < map.Map.Length; i++) days[map.DtFrom.Date.AddDays(i).ToString("yyyy-MM-dd")] = map.Map[i].ToString();
    Save();
    return Results.Ok();
});
signedIn.MapPost("/Member/SetEmploymentMapInfo", (Placement placement) =>
{
    if (ByCode(placement.MemCode) == null) return Problem(404, "No such member.");
    state.Placements[placement.MemCode] = placement;
    Save();
    return Results.Ok();
});

signedIn.MapPost("/PostBox/PostImageFromTMClient", (Upload upload) =>
{
    if (upload.Comp_code != companyCode || string.IsNullOrWhiteSpace(upload.FileReference) || upload.BufFileImage == null)
        return Problem(400, "The company, file reference and image are required.");
    File.WriteAllBytes(Path.Combine(uploads, Path.GetFileName(upload.FileReference)), upload.BufFileImage);
    return Results.Accepted();
});
signedIn.MapGet("/Vehicle/CheckIfVehicleExists", (string vehCode, DateTime dtCheck) => Results.Json(data.Vehicles.Any(v =>
    string.Equals(v.Reg, vehCode, StringComparison.OrdinalIgnoreCase) && v.From <= dtCheck && (v.To == null || dtCheck <= v.To))));

signedIn.MapPost("/TmClient/NewMemberFromClient", (NewMember n) =>
{
    if (n.CompCode != companyCode || !Sites().Contains(n.SiteNumber) || string.IsNullOrWhiteSpace(n.DriverForename)
        || string.IsNullOrWhiteSpace(n.DriverSurname) || string.IsNullOrWhiteSpace(n.DriverCardNumber))
        return Problem(400, "The company, a known site, both names and the card number are required.");
    if (ByCard(n.DriverCardNumber) != null) return Problem(409, "A member already has this card.");
    // The employment type is kept under the name the client's employment map reads (permanent, casual, agency).
    var member = new Member(Members().Select(m => m.MemCode).DefaultIfEmpty().Max() + 1, n.DriverForename, n.DriverSurname, n.DriverCardNumber,
        n.Pin == 0 ? null : n.Pin.ToString(), n.EmployeeType.ToLowerInvariant(), n.SiteNumber);
    state.NewMembers.Add(member);
    Save();
    return Results.Ok(new { member.MemCode });
});
// The heartbeat: an instance without a key is given a new one; it is asked for its logs until it has sent some,
// and to fetch the instance config when that has changed since the config it holds.
signedIn.MapGet("/TmClient/GetVersion", (string? instanceKey, string? lastConfigUpdateTimestamp) =>
{
    var key = int.TryParse(instanceKey, out var given) ? given : state.Instances.DefaultIfEmpty().Max() + 1;
    if (state.Instances.Add(key)) Save();
    var held = DateTimeOffset.TryParse(lastConfigUpdateTimestamp, out var time) ? time.UtcDateTime : DateTime.MinValue;
    return Results.Json(new
    {
        Version = data.ClientVersion, InstanceKey = key, data.DownloadUrl,
        FetchConfig = data.InstanceConfig.Parameters.Any(p => p.DateUpdated.ToUniversalTime() > held),
        LogsRequested = !Directory.EnumerateFiles(logs, $"Log-{key}-*").Any(),
    });
});
app.MapGet("/TmClient/GetInstanceConfig", (int instanceKey) => state.Instances.Contains(instanceKey)
    ? Results.Json(data.InstanceConfig, JsonSerializerOptions.Default)
    : Problem(404, "No such instance."));
app.MapPost("/TmClient/UploadLog", async (int instanceKey, string fileName, [FromBody] string gzipBase64) =>
{
    if (!state.Instances.Contains(instanceKey)) return Problem(404, "No such instance.");
    using var log = new GZipStream(new MemoryStream(Convert.FromBase64String(gzipBase64)), CompressionMode.Decompress);
    using var file = File.Create(Path.Combine(logs, Path.GetFileName(fileName)));
    await log.CopyToAsync(file);
    return Results.Ok();
});

// The kiosk register. A member's row is at the site of their last change, else their own site.
app.MapGet("/register/GetWTDRegister", (string compCode, int? siteNo) => compCode != companyCode ? Problem(404, "No such company.") : Results.Json(new
{
    Employees = Members().Select(Row).Where(e => siteNo == null || e.SiteNo == siteNo),
    Visitors = Visitors().Select(VisitorRow),
    Companies = Visitors().Where(v => v.CompsId != 0).DistinctBy(v => v.CompsId).Select(v => new { v.CompsId, Name = v.Company }),
}));
app.MapPost("/register/UpdateWTDStatus", (StatusUpdate update) =>
{
    var member = update.CompCode == companyCode ? ByCode(update.MemCode) : null;
    if (member == null) return Problem(404, "No such member in this company.", "EMPLOYEE_NOT_FOUND");
    // A member with no PIN has none that can be right.
    if (string.IsNullOrEmpty(member.Pin) || update.Pin != member.Pin) return Problem(403, "The PIN is wrong.", "WRONG_PIN");
    if (!Sites().Contains(update.SiteNo)) return Problem(400, "No such site.");
    var at = update.OccurredAt.ToUniversalTime();
    state.Changes.Add(new Change(member.MemCode, update.SiteNo, update.SignInStatus, at.AddTicks(-(at.Ticks % TimeSpan.TicksPerMinute))));
    Save();
    return Results.Ok();
});
signedIn.MapPost("/register/UpdateVisitorStatus", (VisitorUpdate update) =>
{
    if (update.Direction is not ("in" or "out")) return Problem(400, "The direction is in or out.");
    if (update.CompCode != companyCode || !Visitors().Any(v => v.PeopleId == update.PeopleId)) return Problem(404, "No such visitor.");
    state.VisitorChanges.Add(new VisitorChange(update.PeopleId, update.Direction == "in", DateTime.UtcNow));
    Save();
    return Results.Ok();
});
// A walk-in visitor is added signed in.
signedIn.MapPost("/register/AddVisitor", (NewVisitor n) =>
{
    if (n.CompCode != companyCode || string.IsNullOrWhiteSpace(n.Name)) return Problem(400, "The company and a name are required.");
    var known = Visitors().ToList();
    var compsId = n.Company == null ? 0 : known.FirstOrDefault(v => v.Company == n.Company)?.CompsId ?? known.Select(v => v.CompsId).DefaultIfEmpty().Max() + 1;
    var visitor = new Visitor(known.Select(v => v.PeopleId).DefaultIfEmpty().Max() + 1, n.Name, n.Company ?? "", compsId, "");
    state.WalkIns.Add(visitor);
    state.VisitorChanges.Add(new VisitorChange(visitor.PeopleId, true, DateTime.UtcNow));
    Save();
    return Results.Json(VisitorRow(visitor));
});
signedIn.MapGet("/register/GetStaffHistory", (string compCode, int siteNo) => compCode != companyCode
    ? Problem(404, "No such company.")
    : Results.Json(state.Changes.Where(c => c.SiteNo == siteNo).Select(c => new
    {
        ByCode(c.MemCode)!.Name, c.Time,
        Action = Regex.Replace(c.Status.ToString(), "\\B[A-Z]", w => " " + w.Value.ToLowerInvariant()),
    })));
// Visitors belong to no site: their history is the company's.
signedIn.MapGet("/register/GetVisitorHistory", (string compCode) => compCode != companyCode
    ? Problem(404, "No such company.")
    : Results.Json(state.VisitorChanges.Select(c => new { Visitors().First(v => v.PeopleId == c.PeopleId).Name, c.Time, Action = c.In ? "Signed in" : "Signed out" })));

// The DigiVu firmware: the image data.json names, for a device whose firmware is older.
signedIn.MapPost("/TMClient/IsFirmwareUpgradeAvailable", (Device device) => Results.Json(Newer(device)));
signedIn.MapPost("/TMClient/GetFirmwareFileName", (Device device) => Results.Json(Newer(device) ? Path.GetFileName(data.Firmware!.File) : ""));
signedIn.MapPost("/TMClient/GetFirmwareFile", (Device device) => Newer(device)
    ? Results.Json(File.ReadAllBytes(Path.Combine(root, data.Firmware!.File)))
    : Problem(404, "No newer firmware for this device."));

app.Run();

enum SignInStatus { NotWorking, WorkingInOffice, WorkingOutOfOffice, OnBreakInOffice, OnBreakOutOfOffice, AnnualLeave, Sick }

record Data(User User, string ClientVersion, string? DownloadUrl, JsonObject Company, List<Member> Members, List<Vehicle> Vehicles,
    List<Visitor> Visitors, InstanceConfig InstanceConfig, Firmware? Firmware);
record User(string UserName, string Password, int MemCode, int? SiteNo);
record Member(int MemCode, string Forename, string Surname, string CardNo, string? Pin, string EmploymentType, int Site,
    int? AgencyDefault = null, int? CustomerContract = null, string? TimeZone = null, JsonObject? Assessment = null)
{
    public string Name => $"{Forename} {Surname}";
}
record Vehicle(string Reg, DateTime From, DateTime? To);
record Visitor(int PeopleId, string Name, string Company, int CompsId, string HostName);
record InstanceConfig(List<InstanceConfigParameter> Parameters);
record InstanceConfigParameter(string Key, string Value, DateTime DateUpdated);
record Firmware(string File, int Major, int Minor, int Edition);

class State
{
    public Dictionary<string, string> Sessions { get; set; } = new();
    public HashSet<int> Instances { get; set; } = new();
    public List<Member> NewMembers { get; set; } = new();
    public Dictionary<int, Placement> Placements { get; set; } = new();
    public Dictionary<int, Dictionary<string, string>> Maps { get; set; } = new();
    public List<Change> Changes { get; set; } = new();
    public List<Visitor> WalkIns { get; set; } = new();
    public List<VisitorChange> VisitorChanges { get; set; } = new();
}
record Change(int MemCode, int SiteNo, SignInStatus Status, DateTime Time);
record VisitorChange(int PeopleId, bool In, DateTime Time);
record Employee(int MemCode, string Forename, string Surname, string FullName, int SiteNo, SignInStatus SignInStatus, DateTime? LastStatusChange);

// Request bodies, as the client sends them.
record EmploymentMap(int MemCode, DateTime DtFrom, DateTime DtTo, string Map);
record Placement(int MemCode, int? Agency, int? Contract, int? Site);
record Upload(string Comp_code, string FileReference, byte[] BufFileImage);
record NewMember(string CompCode, string DriverForename, string DriverSurname, string DriverCardNumber, int SiteNumber, string EmployeeType, int Pin);
record StatusUpdate(string CompCode, int SiteNo, int MemCode, SignInStatus SignInStatus, string Pin, DateTime OccurredAt);
record VisitorUpdate(string CompCode, int PeopleId, string Direction);
record NewVisitor(string CompCode, string Name, string? Company);
record Device(int FirmwareMajor, int FirmwareMinor, int FirmwareEdition);
