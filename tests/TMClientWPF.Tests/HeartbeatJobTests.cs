/*
 * Drives one heartbeat service, resolved from the container as the app builds it, through three
 * replies in turn and checks each effect through the configuration, the messenger, the recorded
 * requests and the local database. The first reply sets instance key 42 and the online state. The
 * second asks for logs, a config fetch and a clean-down, whose results arrive later and are polled
 * for. The third, a failed reply, turns the state offline and sends a false status message.
 */
using System.Net;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Service;
using static TMClientWPF.Tests.TestSupport;

namespace TMClientWPF.Tests;

public class HeartbeatJobTests
{
    [Fact]
    public async Task A_heartbeat_reply_drives_online_state_update_notice_logs_config_and_clean_down()
    {
        // Only the config fetch gets a parameter list; every other path, the log upload included,
        // gets an empty 200 reply.
        var api = new FakeApi(r => r.RequestUri!.AbsolutePath == "/TmClient/GetInstanceConfig"
            ? FakeApi.Json(HttpStatusCode.OK, "{\"Parameters\":[{\"Key\":\"Slogan\",\"Value\":\"From server\",\"DateUpdated\":\"2030-01-01T00:00:00Z\"}]}")
            : new HttpResponseMessage(HttpStatusCode.OK));
        var directories = new TempDirectories();
        // Writes a log file named with today's date into the log folder, ahead of the second
        // reply's log request.
        File.WriteAllText(Path.Combine(directories.GetLogDirectory(), $"Log{DateTime.Today:yyyyMMdd}.txt"), "today");
        using var provider = BuildAsApp(api, directories);
        provider.GetRequiredService<IPreferencesService>().Startup();
        provider.GetRequiredService<IConfigSyncService>().Initialize();
        var config = provider.GetRequiredService<IConfigurationService>();
        var database = provider.GetRequiredService<IDatabaseService>().Database;
        // One activity row is stored so that the clean-down asked for by the second reply has
        // something to remove; the empty table is checked afterwards.
        await database.AddItemAsync(new ActivityEntry { OccurredAtUtc = DateTime.UtcNow, Title = "x" });
        // The concrete type is used to call ProcessHeartbeatResponse directly and to read
        // IsBelievedOnline and LastClockSkew.
        var heartbeat = (HeartbeatService)provider.GetRequiredService<IHeartbeatService>();
        var seen = new List<object>();
        // The list is the recipient for both message types, so messages land in arrival order for
        // seen[0] and seen[1]; the finally block unregisters it from the process-wide default
        // messenger.
        WeakReferenceMessenger.Default.Register<AppOutOfDateMessage>(seen, (_, m) => seen.Add(m));
        WeakReferenceMessenger.Default.Register<HeartbeatStatusMessage>(seen, (_, m) => seen.Add(m));
        var current = new Version(4, 1, 0, 0);
        try
        {
            // First reply: an instance key is handed out, a newer minor release exists and the server's clock is 5 min behind.
            heartbeat.ProcessHeartbeatResponse(new HeartbeatResult(true, "", new Version(4, 2, 0, 0), false, 42, false, "http://127.0.0.1/dl", false)
                { ServerDate = DateTimeOffset.UtcNow.AddMinutes(-5) }, current);

            Assert.Equal(42, config.GetInstanceKey());
            Assert.True(heartbeat.IsBelievedOnline);
            // A server clock 5 minutes behind gives a skew of about +5 minutes; the 4.9 to 5.1
            // window absorbs the time between building the reply and processing it.
            Assert.InRange(heartbeat.LastClockSkew!.Value.TotalMinutes, 4.9, 5.1);
            Assert.True(Assert.IsType<HeartbeatStatusMessage>(seen[0]).Status);
            var outOfDate = Assert.IsType<AppOutOfDateMessage>(seen[1]);
            // The minor step from 4.1 to 4.2 is asserted to count as breaking.
            Assert.True(outOfDate.IsBreaking);
            Assert.Equal((new Version(4, 2, 0, 0), "http://127.0.0.1/dl"), (outOfDate.LatestVersion, outOfDate.DownloadUrl));

            // Second reply: the server asks for the logs, a config fetch and a clean-down.
            heartbeat.ProcessHeartbeatResponse(new HeartbeatResult(true, "", current, true, 42, true, null, true), current);

            // The fetch and the upload are not finished when ProcessHeartbeatResponse returns, so
            // this polls for up to five seconds until the slogan changes and two requests have
            // arrived.
            await Until(() => config.Slogan == "From server" && api.Requests.Count >= 2);
            Assert.Equal("From server", config.Slogan);
            var upload = api.Requests.Single(r => r.Request.RequestUri!.AbsolutePath == "/TmClient/UploadLog");
            // The uploaded file name carries instance key 42.
            Assert.StartsWith("?instanceKey=42&fileName=Log-42-", upload.Request.RequestUri!.Query);
            Assert.StartsWith("\"", upload.Body);
            Assert.Empty(database.GetAll<ActivityEntry>());

            // A failed reply turns the client offline.
            heartbeat.ProcessHeartbeatResponse(new HeartbeatResult(false, "down", null, false, null, false, null, false), current);
            Assert.False(heartbeat.IsBelievedOnline);
            // seen[^1] is the newest message, the status sent for the failed reply.
            Assert.False(Assert.IsType<HeartbeatStatusMessage>(seen[^1]).Status);
        }
        finally
        {
            WeakReferenceMessenger.Default.UnregisterAll(seen);
        }
    }
}
