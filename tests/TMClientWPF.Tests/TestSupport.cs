using System.Net;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using TMClientWPF.Service;

// The client's services share one process-wide messenger, card reader and settings, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TMClientWPF.Tests;

/// <summary>Answers the client's requests in place of the API and keeps what was sent.</summary>
internal sealed class FakeApi : HttpMessageHandler
{
    private readonly Func<HttpRequestMessage, HttpResponseMessage> _answer;
    public List<(HttpRequestMessage Request, string Body)> Requests { get; } = new();

    public FakeApi(Func<HttpRequestMessage, HttpResponseMessage> answer) => _answer = answer;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var body = request.Content == null ? string.Empty : await request.Content.ReadAsStringAsync(cancellationToken);
        lock (Requests) Requests.Add((request, body));
        return _answer(request);
    }

    public static HttpResponseMessage Json(HttpStatusCode status, string json) =>
        new(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
}

/// <summary>The client's folders under a fresh temporary folder.</summary>
internal sealed class TempDirectories : IDirectoryService
{
    public string Root { get; } = Directory.CreateTempSubdirectory("tmclient-").FullName;
    private string Dir(string name) => Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
    public string GetDigiVuFirmwareUpgradesDirectory() => Dir("DigiVu");
    public string GetDatabaseDirectory() => Dir("Data");
    public string GetDatabaseFilePath() => Path.Combine(GetDatabaseDirectory(), "TMClientDB.db3");
    public string GetWebCacheDirectory() => Dir("Web Cache");
    public string GetLogDirectory() => Dir("Logs");
    public string GetAppDirectory() => Root;
    public string GetLogoCacheDirectory() => Dir("LogoCache");
}

/// <summary>The client's own services joined as the program joins them, over a fake API and temporary folders.</summary>
internal sealed class Client
{
    public FakeApi Api { get; }
    public TempDirectories Directories { get; } = new();
    public ILoggingService Logger { get; } = new LoggingService(NullLogger<LoggingService>.Instance);
    public ConfigurationService Configuration { get; }
    public PreferencesService Preferences { get; }
    public RestService Rest { get; }
    public DatabaseService Database { get; }
    public TachomasterApiService TachomasterApi { get; }

    public Client(Func<HttpRequestMessage, HttpResponseMessage> answer)
    {
        Api = new FakeApi(answer);
        var settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ApiSettings:ApiUrl"] = "http://127.0.0.1:5000/",
            ["ApiSettings:ApiKey"] = "key-1",
        }).Build();
        Configuration = new ConfigurationService(settings, Directories);
        Preferences = new PreferencesService(Logger, Configuration);
        Preferences.Startup();
        Rest = new RestService(new HttpClient(Api), Preferences);
        Rest.SetApiKey(Configuration.GetApiKey());
        Database = new DatabaseService(Preferences, Directories, Configuration);
        TachomasterApi = new TachomasterApiService(Rest, Logger, Preferences, Database, Directories, Configuration);
    }
}
