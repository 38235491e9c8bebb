/*
 * Groups one-behaviour checks on the client's services, each wired by hand through Client over
 * temporary folders and a handler that records every request. The checks cover session validation,
 * member creation, card-file upload, settings that survive a rebuild of the services, config
 * merging, and database retention and clean-down. Each test builds its own Client, so no state
 * carries between them.
 */
using System.Net;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Tests;

public class SignInTests
{
    [Theory]
    [InlineData(HttpStatusCode.Unauthorized, "Rejected")]
    [InlineData(HttpStatusCode.InternalServerError, "Unavailable")]
    public async Task A_refused_or_failed_check_is_told_apart(HttpStatusCode status, string expected)
    {
        // Each case gets an empty reply and differs only in the status code.
        var client = new Client(_ => new HttpResponseMessage(status));

        var result = await client.TachomasterApi.ValidateSessionAsync("sid-1");

        Assert.Equal(expected, result.Outcome.ToString());
        // Neither outcome stores a company code in the preferences.
        Assert.Equal("", client.Preferences.Get("CompCode", ""));
    }
}

public class CreateDriverTests
{
    /// <summary>
    /// Builds one fixed member request; the two tests differ only in the server's reply to it.
    /// </summary>
    private static MemberCreationResult Create(Client client) =>
        new MemberService(client.TachomasterApi).CreateMember("Ann", "Smith", new DateTime(1980, 1, 2), null, null, null,
            new SiteViewModel("Depot", 3), null, "Permanent", "English", true, false, false, false, new DateTime(2026, 1, 1), null,
            "DB12345678901234", new DateTime(2025, 1, 1), new DateTime(2030, 1, 1), "DVLA", "01/01/2025", 1, 17, null, "", 1234);

    [Fact]
    public void An_unknown_driver_is_created_on_the_server()
    {
        var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.Created));

        // A 201 reply maps to Created; exactly one request is sent, to the new-member path, and
        // its body carries the surname.
        Assert.Equal(MemberCreationOutcome.Created, Create(client).Outcome);
        var (request, body) = client.Api.Requests.Single();
        Assert.Equal("/TmClient/NewMemberFromClient", request.RequestUri!.AbsolutePath);
        Assert.Contains("Smith", body);
    }

    [Fact]
    public void A_refusal_carries_the_servers_detail()
    {
        // A 400 with a title and a detail field; the outcome's Detail is taken from detail, not
        // title.
        var client = new Client(_ => FakeApi.Json(HttpStatusCode.BadRequest, "{\"title\":\"Bad\",\"detail\":\"Card already registered\"}"));

        var result = Create(client);

        Assert.Equal(MemberCreationOutcome.NotCreated, result.Outcome);
        Assert.Equal("Card already registered", result.Detail);
    }
}

public class UploadTests
{
    [Theory]
    [InlineData(HttpStatusCode.Accepted, true, 0)]
    [InlineData(HttpStatusCode.InternalServerError, false, 1)]
    public async Task A_kept_card_file_is_deleted_only_once_the_server_accepts_it(HttpStatusCode status, bool sent, int rowsLeft)
    {
        var client = new Client(_ => new HttpResponseMessage(status));
        // One card image row is stored first, so that the row count afterwards shows whether the
        // upload removed it.
        var image = client.Database.TrySaveToLocalDb("DB123", new byte[] { 1, 2, 3 }, "C_20260101.ddd", "card", "Card Reader", "Ann Smith", false);

        var result = await client.TachomasterApi.PostToTGM("C1", image!.FileReference!, image.FileData!, image.Id);

        Assert.Equal(sent, result);
        // 202 leaves no rows and 500 leaves the one row, so the stored file is removed only when
        // the server accepts it.
        Assert.Equal(rowsLeft, client.Database.Database.GetAll<TgCardImg>().Count());
        Assert.Equal("/PostBox/PostImageFromTMClient", client.Api.Requests.Single().Request.RequestUri!.AbsolutePath);
    }
}

public class SettingsTests
{
    [Fact]
    public async Task The_theme_and_branding_outlive_a_restart()
    {
        var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.NotFound));
        // The theme goes through the preferences kept in the database, and the slogan goes through
        // configuration, two separate stores.
        await new AppPreferencesService(client.Database).UpdateAsync(p => p.Theme = "Light");
        await client.Configuration.SetConfigValueAsync("Slogan", "Safe miles");

        // New service instances over the same folders stand in for a restart, so both values must
        // have been written to disk.
        var restartedPreferences = new AppPreferencesService(new DatabaseService(client.Preferences, client.Directories, client.Configuration));
        // An empty configuration is passed, so the slogan can only come from what was stored under
        // the folders.
        var restartedConfiguration = new ConfigurationService(
            new Microsoft.Extensions.Configuration.ConfigurationBuilder().Build(), client.Directories);

        Assert.Equal("Light", (await restartedPreferences.LoadAsync()).Theme);
        Assert.Equal("Safe miles", restartedConfiguration.Slogan);
    }
}

public class ConfigSyncAndRetentionTests
{
    [Fact]
    public async Task Fetched_config_is_merged_and_an_older_value_does_not_replace_a_newer_one()
    {
        var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.NotFound));
        // The local value is set now, so its timestamp is later than the fetched parameter's
        // DateUpdated.
        await client.Configuration.SetConfigValueAsync("LogoUrl", "http://127.0.0.1/local.png");

        await client.Configuration.UpdateInstanceConfigAsync(
            "{\"Parameters\":[{\"Key\":\"LogoUrl\",\"Value\":\"http://127.0.0.1/old.png\",\"DateUpdated\":\"2020-01-01T00:00:00Z\"}," +
            "{\"Key\":\"StandardSessionIdleTimeoutMinutes\",\"Value\":\"5\",\"DateUpdated\":\"2020-01-01T00:00:00Z\"}," +
            "{\"Key\":\"SiteLockType\",\"Value\":\"Site\",\"DateUpdated\":\"2020-01-01T00:00:00Z\"}]}");

        // The older fetched LogoUrl is dropped and the local value stays.
        Assert.Equal("http://127.0.0.1/local.png", client.Configuration.LogoUrl);
        // SiteLockType has no local value, so the fetched one is taken.
        Assert.Equal(SiteLockType.Site, client.Configuration.SiteLockType);
        // Below the lowest allowed idle timeout, so the lowest is taken.
        Assert.Equal(15, client.Configuration.StandardSessionIdleTimeoutMinutes);
    }

    [Fact]
    public async Task Rows_older_than_three_years_are_swept()
    {
        var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.NotFound));
        var database = client.Database.Database;
        await database.AddItemAsync(new ActivityEntry { OccurredAtUtc = DateTime.UtcNow.AddYears(-4), Title = "old" });
        await database.AddItemAsync(new ActivityEntry { OccurredAtUtc = DateTime.UtcNow.AddDays(-1), Title = "new" });

        // SweepAsync returns how many rows it removed: the four-year-old row goes and the
        // one-day-old row stays.
        var removed = await new DataRetentionService(client.Logger, client.Database).SweepAsync();

        Assert.Equal(1, removed);
        Assert.Equal("new", database.GetAll<ActivityEntry>().Single().Title);
    }

    [Fact]
    public async Task A_clean_down_empties_the_tables_but_keeps_unsent_register_changes()
    {
        var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.NotFound));
        var database = client.Database.Database;
        await database.AddItemAsync(new ActivityEntry { OccurredAtUtc = DateTime.UtcNow, Title = "x" });
        // One outbox event per status, with the status name also used as the event id.
        foreach (var status in new[] { RegisterOutboxStatus.Pending, RegisterOutboxStatus.Acked })
        {
            await database.AddItemAsync(new RegisterOutboxEvent
            {
                EventId = status.ToString(), CompCode = "C1", SignInStatus = nameof(SignInStatus.WorkingInOffice),
                PinGate = nameof(RegisterPinGate.Online), Status = status.ToString(),
            });
        }

        // TruncateAllTablesAsync returns the number of rows it kept, here the single Pending
        // event; the Acked event is removed with everything else.
        var kept = await database.TruncateAllTablesAsync();

        Assert.Equal(1, kept);
        Assert.Empty(database.GetAll<ActivityEntry>());
        Assert.Equal("Pending", database.GetAll<RegisterOutboxEvent>().Single().Status);
    }
}
