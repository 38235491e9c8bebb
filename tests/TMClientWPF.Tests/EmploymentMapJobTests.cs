/*
 * Tests the employment map: a driver's per-day map built from a card image, merged with the map
 * the server already holds, saved to the server and the local database, plus the vehicle lookup
 * cache. CardWithActivityOn makes a minimal Gen1 image with one driving record per given day.
 * ReadCard runs the service over a fake API and a fixed clock and returns the client, service and
 * map, which each test then edits or saves.
 */
using System.Net;
using TMClientWPF.Models;
using TMClientWPF.Models.Card;
using TMClientWPF.Service;
using static TachoFile.Tests.ImageBuilder;
using static TMClientWPF.Tests.TestSupport;

namespace TMClientWPF.Tests;

public class EmploymentMapJobTests
{
    /// <summary>A Gen1 driver card image holding driving on the given days (EF 0501 and 0504 only).</summary>
    private static byte[] CardWithActivityOn(params DateTime[] days)
    {
        var records = new List<byte>();
        // previous is the length of the record before the one being added, 0 for the first; newest
        // ends as the offset of the last record added.
        int previous = 0, newest = 0;
        foreach (var day in days)
        {
            newest = records.Count;
            // Presence counter 1, 50 km, one change: driving from 06:00.
            records.AddRange(Day(previous, day, 1, 50, Act(3, 360)));
            // Every record here holds one activity change, so each later record takes 14 as the
            // length of the record before it.
            previous = 14;
        }
        // The activity file starts with the oldest record's offset (0) and the newest record's
        // offset, followed by the records and 30 zero bytes; neither file has a signature block.
        return [.. Ef(0x0501, 0, ApplicationIdentification(gen2: false)),
                .. Ef(0x0504, 0, U(0, 2), U(newest, 2), records.ToArray(), Zero(30))];
    }

    /// <summary>
    /// The client's employment-map service over an API that knows member 7 and its map of 2-5 March 2026,
    /// and the map it makes of a card driven on the 2nd and the 5th.
    /// </summary>
    private static (Client Client, EmploymentMapService Service, CardEmployMap Map) ReadCard()
    {
        // Paths are matched exactly, including case, so the map request must use the lower-case
        // /member prefix. Every other path, the saves included, gets an empty 200.
        var client = new Client(r => r.RequestUri!.AbsolutePath switch
        {
            "/Member/GetMemberEmploymentType" => FakeApi.Json(HttpStatusCode.OK, "{\"memCode\":7,\"employmentType\":\"agency\",\"agencyDefault\":3}"),
            "/member/SelectMemberEmploymentMap" => FakeApi.Json(HttpStatusCode.OK,
                "{\"memCode\":7,\"dtFrom\":\"2026-03-02T00:00:00\",\"dtTo\":\"2026-03-05T00:00:00\",\"map\":\"0v10\"}"),
            _ => new HttpResponseMessage(HttpStatusCode.OK),
        });
        // The fixed clock keeps the service's idea of now independent of when the test runs.
        var service = new EmploymentMapService(client.Logger, client.TachomasterApi, client.Rest, client.Database,
            new CardImageDecoder(client.Logger), new Clock(new DateTimeOffset(2026, 3, 10, 12, 0, 0, TimeSpan.Zero)));
        var image = new TgCardImg { Id = 1, CardOrRegNo = "DB12345678901234", FileData = CardWithActivityOn(new DateTime(2026, 3, 2, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 3, 5, 0, 0, 0, DateTimeKind.Utc)) };
        // The map comes from the two driving days and the server's map; the ! relies on the
        // service returning one for this card.
        return (client, service, service.CreateDriversEmploymentMap(image, "Ann Smith", new DateTime(1980, 1, 2))!);
    }

    [Fact]
    public async Task Card_days_are_merged_with_the_servers_map_and_saved_to_server_and_locally()
    {
        var (client, service, map) = ReadCard();

        Assert.Equal(EmploymentTypes.agency, service.LastReadEmploymentType);
        // The map is asked for the span from the first card day to the last, so it also covers the
        // two days without card activity.
        Assert.Equal("/member/SelectMemberEmploymentMap?memCode=7&dtFrom=2026-03-02&dtTo=2026-03-05",
            client.Api.Requests.Last().Request.RequestUri!.PathAndQuery);
        // The server's map decides the days it knows: 2nd not employed, 3rd a vehicle match, 4th employed, 5th not.
        Assert.Equal([false, false, true, false], map.Values.Select(d => d.Employed));
        // The 3rd has no driving on the card but is a vehicle match according to the server's map.
        Assert.True(map.Values[1].VehicleMatch);

        // The operator marks the 5th as worked and saves.
        Assert.True(service.UpdateEmploymentMap(map, new SortedList<DateTime, EmploymentState> { [new DateTime(2026, 3, 5)] = EmploymentState.NewlySelected }));
        service.SaveToLocalDb(map);
        // The arguments after the member code end up in the SetEmploymentMapInfo body as agency 3,
        // contract null and site 2.
        service.SaveToServer(map, map.MemCode, 3, null, 2);

        var saved = client.Api.Requests.Single(r => r.Request.RequestUri!.AbsolutePath == "/Member/InsertEmploymentMap").Body;
        // InsertEmploymentMap gets the member code as a string, but SetEmploymentMapInfo gets it
        // as a number. The map string sent must include the newly selected 5th.
        Assert.Contains("\"memCode\":\"7\"", saved);
        Assert.Contains("\"map\":\"0v11\"", saved);
        Assert.Equal("{\"memCode\":7,\"agency\":3,\"contract\":null,\"site\":2}",
            client.Api.Requests.Single(r => r.Request.RequestUri!.AbsolutePath == "/Member/SetEmploymentMapInfo").Body);
        var database = client.Database.Database;
        await Until(() => database.GetAll<TgCardEmployMap>().Count() >= 4);
        var rows = database.GetAll<TgCardEmployMap>().OrderBy(r => r.MapDay).ToList();
        // ServerStates keep what the server said, so the 5th stays NotEmployed there even though
        // its Employed flag is now true.
        Assert.Equal([MapServerStates.NotEmployed, MapServerStates.NotEmployed, MapServerStates.Employed, MapServerStates.NotEmployed], rows.Select(r => r.ServerStates));
        // rows[0] is the 2nd, the day with driving on the card.
        Assert.True(rows.All(r => r.MemCode == 7) && rows[3].Employed && rows[0].TachoData);
    }

    [Fact]
    public async Task Saving_a_cards_map_again_replaces_the_days_saved_before()
    {
        var (client, service, map) = ReadCard();
        var database = client.Database.Database;
        service.SaveToLocalDb(map);
        // Four rows, one for each day from the 2nd to the 5th.
        Assert.True(await Until(() => database.GetAll<TgCardEmployMap>().Count() == 4));

        // The operator marks the 5th as worked and saves again.
        service.UpdateEmploymentMap(map, new SortedList<DateTime, EmploymentState> { [new DateTime(2026, 3, 5)] = EmploymentState.NewlySelected });
        service.SaveToLocalDb(map);

        Assert.True(await Until(() => database.GetAll<TgCardEmployMap>().Any(r => r.MapDay.Day == 5 && r.Employed)));
        // Still one row per day: a second save replaces the rows instead of adding to them, and
        // the 5th now shows as employed.
        Assert.Equal([false, false, true, true], database.GetAll<TgCardEmployMap>().OrderBy(r => r.MapDay).Select(r => r.Employed));
    }

    [Fact]
    public void A_vehicle_found_on_one_day_is_found_again_on_a_later_day()
    {
        // Every request is answered with true, and the same registration must be found on both
        // days.
        var client = new Client(_ => FakeApi.Json(HttpStatusCode.OK, "true"));

        Assert.True(Cache.VehicleExists("EMAP01", client.Rest, new DateTime(2026, 3, 2)));
        Assert.True(Cache.VehicleExists("EMAP01", client.Rest, new DateTime(2026, 3, 4)));
    }
}
