/*
 * Builds the container from the app's own registrations and repeats the start steps that need no
 * WPF. It then sends a login message and checks the stored session and the company code from the
 * reply. The sign-in request is checked for its path, API key and app version.
 */
using System.Net;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using static TMClientWPF.Tests.TestSupport;

namespace TMClientWPF.Tests;

public class StartJobTests
{
    [Fact]
    public async Task The_container_resolves_and_a_url_activation_signs_in()
    {
        // Only the session-info path answers, with company C9; anything else gets 404.
        var api = new FakeApi(r => r.RequestUri!.AbsolutePath.StartsWith("/auth/GetInfoFromSession")
            ? FakeApi.Json(HttpStatusCode.OK, "{\"compCode\":\"C9\",\"userName\":\"ann\",\"memCode\":7,\"siteNo\":2}")
            : new HttpResponseMessage(HttpStatusCode.NotFound));
        using var provider = BuildAsApp(api, new TempDirectories());

        // The start steps of App.OnStartup that run without WPF.
        var preferences = provider.GetRequiredService<IPreferencesService>();
        var config = provider.GetRequiredService<IConfigurationService>();
        var rest = provider.GetRequiredService<IRestService>();
        preferences.Startup();
        // The API key and app version are set on the REST service before any request, which the
        // header checks below depend on.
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
        // The company code is stored only after the session-info reply, so it is polled for up to
        // five seconds.
        await Until(() => preferences.Get("CompCode", "") == "C9");
        Assert.Equal("C9", preferences.Get("CompCode", ""));
        // The first recorded request is the session-info call; key-1 is the key from the test
        // settings.
        var request = api.Requests.First().Request;
        Assert.Equal("/auth/GetInfoFromSession/?SessionId=sid-1", request.RequestUri!.PathAndQuery);
        Assert.Equal("key-1", request.Headers.GetValues("ApiKey").Single());
        Assert.Equal(config.GetAppVersion().ToString(), request.Headers.GetValues("AppVersion").Single());
    }
}
