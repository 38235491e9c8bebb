using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using TMClientWPF.Service;

// The client's services share one process-wide messenger, card reader and settings, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TMClientWPF.Tests;

internal static class TestSupport
{
    /// <summary>In place of appsettings.json: the API on this machine, and its key.</summary>
    public static IConfiguration Settings() => new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
    {
        ["ApiSettings:ApiUrl"] = "http://127.0.0.1:5000/",
        ["ApiSettings:ApiKey"] = "key-1",
    }).Build();

    /// <summary>App.xaml.cs, found from the test's output folder up to the repository root.</summary>
    private static string AppSource()
    {
        const string app = "TMClientWPF/src/App.xaml.cs";
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, app))) dir = dir.Parent!;
        return File.ReadAllText(Path.Combine(dir.FullName, app));
    }

    private static readonly string[] Namespaces = ["", "Service.", "Data.", "ViewModels.", "ViewModels.Kiosk."];

    private static Type? Find(string name) => name == nameof(HttpClient) ? typeof(HttpClient)
        : Namespaces.Select(ns => typeof(RestService).Assembly.GetType("TMClientWPF." + ns + name)).FirstOrDefault(t => t != null)
          ?? Type.GetType(name + ", " + name[..Math.Max(0, name.LastIndexOf('.'))]);

    /// <summary>App.ConfigureServices' registrations (views aside, they are WPF controls), over a fake API and temporary folders.</summary>
    public static ServiceProvider BuildAsApp(HttpMessageHandler api, TempDirectories directories)
    {
        var services = new ServiceCollection();
        services.AddSingleton(Settings());
        services.AddLogging();
        services.AddSingleton(TimeProvider.System);
        foreach (Match m in Regex.Matches(AppSource(), @"services\.AddSingleton<([\w.]+)(?:,\s*([\w.]+))?>\(\);"))
        {
            if (Regex.IsMatch(m.Value, @"(View|Window)>")) continue;
            Type service = Find(m.Groups[1].Value) ?? throw new Xunit.Sdk.XunitException("Not found: " + m.Groups[1].Value);
            Type implementation = m.Groups[2].Success ? Find(m.Groups[2].Value) ?? throw new Xunit.Sdk.XunitException("Not found: " + m.Groups[2].Value) : service;
            services.AddSingleton(service, implementation);
        }
        services.AddSingleton(new HttpClient(api));
        services.AddSingleton<IDirectoryService>(directories);
        return services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true });
    }

    /// <summary>Waits up to five seconds for <paramref name="done"/>; tells whether it came.</summary>
    public static async Task<bool> Until(Func<bool> done)
    {
        for (var i = 0; i < 200 && !done(); i++) await Task.Delay(25);
        return done();
    }
}

/// <summary>A clock that stands where it is set.</summary>
internal sealed class Clock(DateTimeOffset now) : TimeProvider
{
    public DateTimeOffset Now { get; set; } = now;
    public override DateTimeOffset GetUtcNow() => Now;
}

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
internal class Client
{
    public FakeApi Api { get; }
    public TempDirectories Directories { get; }
    public IConfiguration Settings { get; }
    public ILoggingService Logger { get; } = new LoggingService(NullLogger<LoggingService>.Instance);
    public ConfigurationService Configuration { get; }
    public PreferencesService Preferences { get; }
    public RestService Rest { get; }
    public DatabaseService Database { get; }
    public TachomasterApiService TachomasterApi { get; }

    /// <param name="directories">The folders of an earlier run, for a restart; else fresh ones.</param>
    public Client(Func<HttpRequestMessage, HttpResponseMessage> answer, TempDirectories? directories = null)
    {
        Api = new FakeApi(answer);
        Directories = directories ?? new TempDirectories();
        Settings = TestSupport.Settings();
        Configuration = new ConfigurationService(Settings, Directories);
        // With the folders, as App's container builds it: the last company, member and site are kept in the app folder.
        Preferences = new PreferencesService(Logger, Configuration, Directories);
        Preferences.Startup();
        Rest = new RestService(new HttpClient(Api), Preferences);
        Rest.SetApiKey(Configuration.GetApiKey());
        Database = new DatabaseService(Preferences, Directories, Configuration);
        TachomasterApi = new TachomasterApiService(Rest, Logger, Preferences, Database, Directories, Configuration);
    }

    /// <summary>A display-time service on the system clock; it listens on the messenger from the start.</summary>
    public DisplayTimeService NewDisplayTime() => new(Configuration, TimeProvider.System, NullLogger<DisplayTimeService>.Instance);
}
