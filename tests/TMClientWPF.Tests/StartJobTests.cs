using System.Net;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.Tests;

/// <summary>Tests that send on the process-wide messenger run one after another.</summary>
[CollectionDefinition("Messenger")]
public class MessengerCollection;

[Collection("Messenger")]
public class StartJobTests
{
    /// <summary>App.xaml.cs, found from the test's output folder up to the repository root.</summary>
    private static string AppSource()
    {
        const string app = "005_TMClientWPF/src/App.xaml.cs";
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, app))) dir = dir.Parent!;
        return File.ReadAllText(Path.Combine(dir.FullName, app));
    }

    private static readonly string[] Namespaces = ["", "Service.", "Data.", "ViewModels.", "ViewModels.Kiosk."];

    private static Type? Find(string name) => name == nameof(HttpClient) ? typeof(HttpClient)
        : Namespaces.Select(ns => typeof(RestService).Assembly.GetType("TMClientWPF." + ns + name)).FirstOrDefault(t => t != null)
          ?? Type.GetType(name + ", " + name[..Math.Max(0, name.LastIndexOf('.'))]);

    /// <summary>App.ConfigureServices' registrations (views aside, they are WPF controls), over a fake API and temporary folders.</summary>
    internal static ServiceProvider BuildAsApp(HttpMessageHandler api, TempDirectories directories)
    {
        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ApiSettings:ApiUrl"] = "http://127.0.0.1:5000/", ["ApiSettings:ApiKey"] = "key-1",
        }).Build());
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

    [Fact]
    public async Task The_container_resolves_and_a_url_activation_signs_in()
    {
        var api = new FakeApi(r => r.RequestUri!.AbsolutePath.StartsWith("/auth/GetInfoFromSession")
            ? FakeApi.Json(HttpStatusCode.OK, "{\"compCode\":\"C9\",\"userName\":\"ann\",\"memCode\":7,\"siteNo\":2}")
            : new HttpResponseMessage(HttpStatusCode.NotFound));
        using var provider = BuildAsApp(api, new TempDirectories());

        // The start steps of App.OnStartup that run without WPF.
        var preferences = provider.GetRequiredService<IPreferencesService>();
        var config = provider.GetRequiredService<IConfigurationService>();
        var rest = provider.GetRequiredService<IRestService>();
        preferences.Startup();
        rest.SetApiKey(config.GetApiKey());
        rest.SetAppVersion(config.GetAppVersion());
        provider.GetRequiredService<IConfigSyncService>().Initialize();
        // Standard mode builds the heartbeat (and through it the login service) with the main window's view model.
        provider.GetRequiredService<IHeartbeatService>();

        // tmclient-desktop://…?sid=sid-1&hash=hash-1 reaches the main window as this message.
        WeakReferenceMessenger.Default.Send(new LoginMessage("sid-1", "hash-1"));

        var session = provider.GetRequiredService<ISessionService>();
        Assert.True(session.CheckSession());
        Assert.Equal("hash-1", ((SessionService)session).GetSessionHash());
        for (int i = 0; i < 100 && preferences.Get("CompCode", "") != "C9"; i++) await Task.Delay(20);
        Assert.Equal("C9", preferences.Get("CompCode", ""));
        var request = api.Requests.First().Request;
        Assert.Equal("/auth/GetInfoFromSession/?SessionId=sid-1", request.RequestUri!.PathAndQuery);
        Assert.Equal("key-1", request.Headers.GetValues("ApiKey").Single());
        Assert.Equal(config.GetAppVersion().ToString(), request.Headers.GetValues("AppVersion").Single());
    }
}
