/*
 * Builds two driver-card download images from ImageBuilder pieces, parses each with
 * TachoImage.Parse and checks the decoded DriverCardImage field by field. Every block is a 5-byte
 * header (FID, block type, length) plus its payload; block type 0 is Gen1 data, 1 a Gen1 signature
 * and 2 Gen2 data. The Gen1 test covers identification, licence, events, faults, the vehicles-used
 * ring, places, conditions and two linked daily records. The Gen2 test covers an activity buffer
 * that wraps, the choice between two identification blocks, and GNSS places; both expect no
 * diagnostics.
 */
using TachoFile.Model;
using static TachoFile.Tests.ImageBuilder;

namespace TachoFile.Tests;

public class DriverCardTests
{
    /// <summary>
    /// Nation 21 (decoded as UnitedKingdom), a code-page byte and 13 padded characters, 15 bytes in
    /// all, reused by the event, fault and vehicle records.
    /// </summary>
    private static readonly byte[] TestReg = Reg(21, "TE57 VEH");

    [Fact]
    public void DecodesGen1DriverCard()
    {
        // A record is 12 header bytes plus 2 per change, so day1 is 20 bytes, and its previous
        // length of 0 marks it as first. The changes fall at 0, 360, 600 and 660 minutes: rest at
        // 00:00, driving at 06:00, work at 10:00, rest at 11:00. The presence counter 0x0101 is
        // BCD for 101.
        var day1 = Day(0, Utc(2026, 3, 2), 0x0101, 250, Act(0, 0), Act(3, 360), Act(2, 600), Act(0, 660));
        // day2 sits at offset 20, so its previous length of 20 points back to day1; its change
        // sets the crew bit and leaves the card-out bit clear.
        var day2 = Day(day1.Length, Utc(2026, 3, 3), 0x0102, 80, Act(3, 420, crew: true));
        // One 31-byte vehicle record: 3-byte odometer begin and end (begin plus 150), first use,
        // last use nine hours later, registration and a 2-byte counter 0x0012.
        byte[] Vehicle(int odo, DateTime first, string reg) =>
            Cat(U(odo, 3), U(odo + 150, 3), Time(first), Time(first.AddHours(9)), Reg(21, reg), U(0x0012, 2));
        // Events, places and conditions each end with an all-zero slot of their record size (24,
        // 10 and 5 bytes), and only the real records come back. The activity block names offsets 0
        // and 20 as oldest and newest over a 64-byte buffer.
        var image = Cat(
            Ef(0x0501, 0, ApplicationIdentification(gen2: false)),
            Ef(0x0520, 0, Identification("TEST000000000100", "TESTER", "ALEX")),
            Ef(0x0520, 1, Zero(128)),
            Ef(0x0521, 0, Name("TEST LICENSING"), [21], Ia5("TESTE907150A99XY", 16)),
            Ef(0xC100, 0, Zero(194)),
            Ef(0x0502, 0, [0x05], Time(Utc(2026, 3, 2, 8)), Time(Utc(2026, 3, 2, 9)), TestReg, Zero(24)),
            Ef(0x0503, 0, [0x35], Time(Utc(2026, 3, 2, 10)), Time(Utc(2026, 3, 2, 11)), TestReg),
            // Ring of three slots, newest at slot 0: slot 1 is the oldest, slot 2 is unused.
            Ef(0x0505, 0, U(0, 2), Vehicle(2000, Utc(2026, 3, 3), "NEWER 1"), Vehicle(1000, Utc(2026, 3, 2), "OLDER 1"), Zero(31)),
            Ef(0x0506, 0, U(0, 1), Time(Utc(2026, 3, 2, 6)), [0], [21], [0], U(1000, 3), Zero(10)),
            Ef(0x0522, 0, Time(Utc(2026, 3, 2, 12)), [3], Zero(5)),
            Ef(0x0504, 0, U(0, 2), U(day1.Length, 2), day1, day2, Zero(30)));

        var card = Assert.IsType<DriverCardImage>(TachoImage.Parse(image));

        Assert.Empty(card.Diagnostics);
        Assert.Equal("TEST000000000100", card.Identification.CardNumber);
        Assert.Equal(("TESTER", "ALEX"), (card.Identification.HolderSurname, card.Identification.HolderFirstNames));
        // The default birth bytes 19 90 07 15 are BCD for 15 July 1990; the expiry is the third
        // timestamp of the card identification.
        Assert.Equal(new DateOnly(1990, 7, 15), card.Identification.DateOfBirth);
        Assert.Equal(Utc(2027, 1, 9), card.Identification.ExpiryDate);
        Assert.Equal(("TEST LICENSING", NationNumeric.UnitedKingdom, "TESTE907150A99XY"),
            (card.DrivingLicenceInfo.IssuingAuthority, card.DrivingLicenceInfo.IssuingNation, card.DrivingLicenceInfo.LicenceNumber));
        var app = card.ApplicationIdentificationGen1;
        // Card type 1 maps to DriverCard, then 12 events per type, 84 vehicle records and a 1-byte
        // place count of 112; Gen1 has no GNSS count, so it is null.
        Assert.Equal((EquipmentType.DriverCard, (byte)12, (ushort)84, (ushort)112, (ushort?)null),
            (app.CardType, app.EventsPerType, app.VehicleRecords, app.PlaceRecords, app.GnssRecords));

        var g1 = card.Primary;
        Assert.Same(card.Gen1, g1);
        Assert.Null(card.Gen2);
        var days = g1.DriverActivity.DailyRecords;
        Assert.Equal(2, days.Count);
        Assert.Equal((Utc(2026, 3, 2), (ushort)101, (ushort)250, 4), (days[0].Date, days[0].DailyPresenceCounter, days[0].DayDistanceKm, days[0].Changes.Count));
        Assert.Equal((TimeSpan.FromHours(6), DriverActivityValue.Driving), (days[0].Changes[1].TimeOfDay, days[0].Changes[1].Activity));
        Assert.Equal(DriverActivityValue.Work, days[0].Changes[2].Activity);
        Assert.True(days[1].Changes[0].Crew);
        Assert.True(days[1].Changes[0].CardInserted);

        var ev = Assert.Single(g1.Events);
        Assert.Equal((EventFaultType.CardInsertionWhileDriving, Utc(2026, 3, 2, 8), "TE57 VEH"), (ev.Type, ev.BeginTime, ev.Vehicle.Number));
        Assert.Equal(EventFaultType.EquipmentFaultSensorFault, Assert.Single(g1.Faults).Type);
        Assert.Equal(["OLDER 1", "NEWER 1"], g1.VehiclesUsed.Select(v => v.Registration.Number));
        // Begin is 1000 and end 1000 + 150; the counter bytes 0x0012 are read as BCD and give 12.
        Assert.Equal((1000u, 1150u, 12u), (g1.VehiclesUsed[0].OdometerBegin, g1.VehiclesUsed[0].OdometerEnd, g1.VehiclesUsed[0].VuDataBlockCounter));
        var place = Assert.Single(g1.Places);
        // Entry type 0 decodes as BeginCardInsertion and country 21 as UnitedKingdom; a Gen1 place
        // has no GNSS part.
        Assert.Equal((EntryType.BeginCardInsertion, NationNumeric.UnitedKingdom, 1000u, (GnssPlaceRecord)null), (place.EntryType, place.Country, place.Odometer, place.GnssPlace));
        Assert.Equal(SpecificConditionType.FerryTrainCrossingBegin, Assert.Single(g1.SpecificConditions).Type);
    }

    [Fact]
    public void DecodesGen2DriverCardAndPrefersItsIdentification()
    {
        // The first record straddles the end of the 40-byte cyclic buffer: 10 bytes at 30..39, 6 at 0..5.
        var rec1 = Day(0, Utc(2026, 4, 1), 0x0001, 10, Act(2, 60), Act(0, 120));
        var rec2 = Day(rec1.Length, Utc(2026, 4, 2), 0x0002, 20, Act(3, 30));
        // Offsets 0..5 hold rec1's last 6 bytes, 6..19 rec2 (14 bytes), 20..29 are unused and
        // 30..39 hold rec1's first 10 bytes. rec2's previous length of 16 steps back from 6 to
        // -10, which wraps to 30.
        var buffer = Cat(rec1[10..], rec2, Zero(10), rec1[..10]);
        // The Gen1 and Gen2 identification blocks carry different surnames, so the assertions can
        // tell which one the card uses.
        var image = Cat(
            Ef(0x0520, 0, Identification("TEST000000000100", "TESTER", "ALEX")),
            Ef(0x0520, 2, Identification("TEST000000000101", "TESTER-TWO", "ALEX")),
            Ef(0x0501, 2, ApplicationIdentification(gen2: true)),
            Ef(0x0504, 2, U(30, 2), U(6, 2), buffer),
            Ef(0x0505, 2, U(0, 2), U(500, 3), U(620, 3), Time(Utc(2026, 4, 1, 7)), Time(Utc(2026, 4, 1, 15)), TestReg, U(1, 2), Ia5("TESTVIN0000000001", 17)),
            // Place with a GNSS fix: latitude 51°34.5' N, longitude 1°03.0' W (tenths of minutes, 24-bit two's complement).
            Ef(0x0506, 2, U(0, 2), Time(Utc(2026, 4, 1, 7)), [0], [21], [0], U(500, 3), Time(Utc(2026, 4, 1, 7)), [3], U(51345, 3), U(-1030, 3)),
            Ef(0x0522, 2, U(0, 2), Time(Utc(2026, 4, 1, 16)), [1], Zero(5)));

        var card = Assert.IsType<DriverCardImage>(TachoImage.Parse(image));

        Assert.Empty(card.Diagnostics);
        Assert.Equal("TESTER-TWO", card.Identification.HolderSurname);
        Assert.Null(card.Gen1);
        var g2 = card.Primary;
        Assert.Equal(2, g2.Generation);
        // After the vehicle count the builder writes 1120, 2880, 224 and 1600; the first, second
        // and fourth become the place, GNSS and vehicle-unit record counts.
        Assert.Equal(((ushort)1120, (ushort?)2880, (ushort?)1600),
            (card.ApplicationIdentificationGen2.PlaceRecords, card.ApplicationIdentificationGen2.GnssRecords, card.ApplicationIdentificationGen2.VehicleUnitRecords));
        var days = g2.DriverActivity.DailyRecords;
        Assert.Equal([Utc(2026, 4, 1), Utc(2026, 4, 2)], days.Select(d => d.Date));
        Assert.Equal([DriverActivityValue.Work, DriverActivityValue.Rest], days[0].Changes.Select(c => c.Activity));
        Assert.Equal("TESTVIN0000000001", Assert.Single(g2.VehiclesUsed).Vin);
        var gnss = Assert.Single(g2.Places).GnssPlace;
        // 51345 is 51 degrees 34.5 minutes, 51 + 34.5/60 = 51.575; -1030 is 1 degree 3.0 minutes
        // west, -(1 + 3/60) = -1.05.
        Assert.Equal(new GeoCoordinates(51.575m, -1.05m), gnss.Position);
        // In Gen2 the condition records follow a 2-byte pointer that the Gen1 block lacks;
        // condition byte 1 decodes as OutOfScopeBegin.
        Assert.Equal(SpecificConditionType.OutOfScopeBegin, Assert.Single(g2.SpecificConditions).Type);
    }
}
