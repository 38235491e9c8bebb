/*
 * Builds one full Gen1 and one full Gen2 vehicle-unit download and checks the decoded
 * VehicleUnitImage: overview, daily activities, events and faults, detailed speed and technical
 * data. Gen1 TREPs are fixed field sequences where each variable list is preceded by its own 1- or
 * 2-byte count, and each TREP ends in a 128-byte signature. Gen2 TREPs are lists of record arrays
 * giving type, record size and count, closed by a signature array of type 0x08. Both images must
 * parse with no diagnostics, so every declared size and count has to match the bytes that follow.
 */
using TachoFile.Model;
using TachoFile.Raw;
using static TachoFile.Tests.ImageBuilder;

namespace TachoFile.Tests;

public class VehicleUnitTests
{
    /// <summary>
    /// 17 characters, filling the 17-byte VIN field of both the overview and calibration records.
    /// </summary>
    private const string Vin = "TESTVIN0000000001";
    private static readonly DateTime Now = Utc(2026, 5, 4, 12);
    /// <summary>
    /// Sixty bytes 30..89, the speed part of one detailed-speed block after its 4-byte minute
    /// start; both tests expect them back unchanged.
    /// </summary>
    private static readonly byte[] Speeds = Enumerable.Range(30, 60).Select(i => (byte)i).ToArray();

    [Fact]
    public void DecodesGen1VehicleUnit()
    {
        // 18-byte card number: type 1, nation 21 and 16 characters, reused wherever a driver card
        // appears.
        var driver = CardNo("TEST000000000100");
        // TREP 01 holds two certificates, VIN, registration, current time, download period, slot
        // byte and download activity, then 1-byte counts of company locks (0) and controls (1).
        // TREP 02 has the date and midnight odometer, then lists whose counts differ in width:
        // insertions and activity changes use 2 bytes, places 1, conditions 2. TREP 03 lists
        // faults and events, then overspeed control data and overspeeding events, each list behind
        // a 1-byte count, and ends with 0 time adjustments.
        var image = Cat(
            Trep(0x01, Zero(194), Zero(194), Ia5(Vin, 17), Reg(21, "TE57 VEH"), Time(Now), Time(Utc(2026, 1, 1)), Time(Now),
                [0x01], Time(Now), CardNo("CTEST00000000001", type: 4), Name("TEST HAULAGE"),
                U(0, 1), U(1, 1), [0x40], Time(Utc(2026, 5, 1)), CardNo("KTEST00000000001", type: 3), Time(Utc(2026, 4, 1)), Time(Utc(2026, 5, 1)),
                Zero(128)),
            Trep(0x02, Time(Utc(2026, 5, 3)), U(123456, 3),
                U(1, 2), Name("TESTER"), Name("ALEX"), driver, Time(Utc(2027, 1, 9)), Time(Utc(2026, 5, 3, 6)), U(123456, 3), [0],
                Time(Utc(2026, 5, 3, 17)), U(123700, 3), Reg(21, "PREV 1"), Time(Utc(2026, 5, 2, 18)), [0],
                U(2, 2), Act(3, 480), Act(0, 540),
                U(1, 1), driver, Time(Utc(2026, 5, 3, 6)), [0], [21], [0], U(123456, 3),
                U(1, 2), Time(Utc(2026, 5, 3, 9)), [1],
                Zero(128)),
            Trep(0x03, U(1, 1), [0x35], [7], Time(Utc(2026, 5, 3, 10)), Time(Utc(2026, 5, 3, 11)), Zero(72),
                U(1, 1), [0x05], [0], Time(Utc(2026, 5, 3, 8)), Time(Utc(2026, 5, 3, 8, 1)), driver, Zero(54), [2],
                Time(Now), Time(Utc(2026, 5, 3)), [3],
                U(1, 1), [0x07], [0], Time(Utc(2026, 5, 3, 14)), Time(Utc(2026, 5, 3, 14, 2)), [95], [91], driver, [1],
                U(0, 1), Zero(128)),
            Trep(0x04, U(1, 2), Time(Utc(2026, 5, 3, 8)), Speeds, Zero(128)),
            Trep(0x05, Name("TEST VU MAKER"), Name("2 TEST STREET"), Ia5("PART-0001", 16), Serial(4242), Ia5("0102", 4),
                Time(Utc(2024, 6, 1)), Time(Utc(2024, 5, 1)), Ia5("e1-0001", 8),
                Serial(777, type: 7), Ia5("e1-S001", 8), Time(Utc(2024, 7, 1)),
                U(1, 1), Calibration(3, Vin, 100, 120, Utc(2024, 7, 1)), Zero(128)));

        var vu = Assert.IsType<VehicleUnitImage>(TachoImage.Parse(image));

        Assert.Empty(vu.Diagnostics);
        Assert.Equal((TachoFileKind.VuGen1, 1), (vu.Kind, vu.Generation));
        Assert.Equal((Vin, "TE57 VEH", Now), (vu.Overview.Vin, vu.Overview.Registration?.Number, vu.Overview.CurrentDateTime));
        // Slot byte 0x01 decodes to a Driver in the driver slot.
        Assert.Equal(CardSlotOccupant.Driver, vu.Overview.CardSlots?.DriverSlot);
        Assert.Equal(("CTEST00000000001", "TEST HAULAGE"), (vu.Overview.DownloadActivity.Card.Number, vu.Overview.DownloadActivity.CompanyOrWorkshopName));
        // Control type byte 0x40 decodes as a VU download.
        Assert.Equal(ControlType.VuDownload, Assert.Single(vu.Overview.ControlActivities).ControlType);

        var day = Assert.Single(vu.Activities);
        // OdometerMidnight is the 3-byte 123456 written right after the TREP 02 date.
        Assert.Equal((Utc(2026, 5, 3), (uint?)123456), (day.Date, day.OdometerMidnight));
        var iw = Assert.Single(day.CardInsertions);
        // An insertion record holds the names, card, expiry, insertion time and odometer, slot,
        // withdrawal time and odometer (123700), previous registration, its withdrawal time and a
        // manual-input flag.
        Assert.Equal(("TESTER", Utc(2026, 5, 3, 6), 123700u, "PREV 1"), (iw.Surname, iw.InsertionTime, iw.OdometerAtWithdrawal, iw.PreviousVehicleRegistration.Number));
        Assert.Equal([DriverActivityValue.Driving, DriverActivityValue.Rest], day.ActivityChanges.Select(a => a.Activity));
        Assert.Equal("TEST000000000100", Assert.Single(day.Places).Card.Number);
        Assert.Equal(SpecificConditionType.OutOfScopeBegin, Assert.Single(day.SpecificConditions).Type);

        var ef = vu.EventsAndFaults;
        // A fault is type, purpose, begin, end and 72 bytes for four card numbers; purpose 7
        // decodes as an active or ongoing fault.
        Assert.Equal((EventFaultType.EquipmentFaultSensorFault, EventFaultRecordPurpose.ActiveOrOngoingEventOrFault), (ef.Faults[0].Type, ef.Faults[0].Purpose));
        // An event instead has the driver card at begin, 54 bytes for three more cards, then the
        // similar-events count 2.
        Assert.Equal((EventFaultType.CardInsertionWhileDriving, (byte?)2, "TEST000000000100"), (ef.Events[0].Type, ef.Events[0].SimilarEventsCount, ef.Events[0].DriverSlotBegin?.Number));
        // The overspeed control data is last control time, first overspeed since, and the count 3.
        Assert.Equal((byte)3, ef.OverSpeedingControl.NumberOfOverspeedSince);
        // An overspeeding event carries max and average speed bytes 95 and 91 before the driver
        // card and similar count.
        Assert.Equal(((byte)95, (byte)91), (ef.OverSpeedingEvents[0].MaxSpeed, ef.OverSpeedingEvents[0].AverageSpeed));
        Assert.Equal(Speeds, Assert.Single(vu.DetailedSpeed).SpeedsKmh);

        var tech = vu.Technical;
        // The serial's month and year bytes 0x06 and 0x24 are BCD and decode to 6 and 24.
        Assert.Equal((4242u, (byte)6, (byte)24), (tech.Identification.SerialNumber.Serial, tech.Identification.SerialNumber.Month, tech.Identification.SerialNumber.Year));
        Assert.Equal(("PART-0001", "e1-0001"), (tech.Identification.PartNumber, tech.Identification.ApprovalNumber));
        Assert.Equal(777u, Assert.Single(tech.SensorPaired).SensorSerial.Serial);
        var cal = Assert.Single(tech.Calibrations);
        // In Gen1 purpose byte 3 decodes as Installation; odometers 100 and 120 come from the
        // shared 167-byte layout.
        Assert.Equal((CalibrationPurpose.Installation, Vin, 100u, 120u, Utc(2024, 7, 1)), (cal.Purpose, cal.Vin, cal.OldOdometer, cal.NewOdometer, cal.NewTime));
        Assert.Equal(("315/70 R22.5", (byte)90), (cal.TyreSize, cal.AuthorisedSpeed));
    }

    [Fact]
    public void DecodesGen2VehicleUnit()
    {
        // The generation byte makes this the 19-byte card number used throughout Gen2.
        var driver = CardNo("TEST000000000100", generation: 2);
        // Card type 0xFF and 18 zero bytes fill an empty card field and decode as
        // EquipmentType.NoCard.
        var noCard = Cat([0xFF], Zero(18));
        // Fix time, accuracy 2, then the 3-byte latitude and longitude of the card test, 11 bytes
        // in all.
        var gnss = Cat(Time(Utc(2026, 5, 3, 6)), [2], U(51345, 3), U(-1030, 3));
        // Each record size equals the bytes per record: places 19 + 4 + 1 + 1 + 1 + 3 + 11 = 40,
        // GNSS positions 4 + 19 + 19 + 11 + 3 = 56, faults 1 + 1 + 4 + 4 + 76 + 1 + 3 = 90, events
        // 91 with a similar count. Arrays 0x10, 0x11 and 0x0D have a size but no records, so their
        // count is 0.
        var image = Cat(
            Trep(0x21, Records(0x0A, 17, Ia5(Vin, 17)), Records(0x24, 15, Reg(21, "TE57 VEH")), Records(0x03, 4, Time(Now)),
                Records(0x13, 8, Cat(Time(Utc(2026, 1, 1)), Time(Now))), Records(0x02, 1, [0x11]),
                Records(0x14, 59, Cat(Time(Now), CardNo("CTEST00000000001", type: 4, generation: 2), Name("TEST HAULAGE"))),
                Records(0x10, 99), Records(0x11, 32), Records(0x08, 64, Zero(64))),
            Trep(0x22, Records(0x06, 4, Time(Utc(2026, 5, 3))), Records(0x05, 3, U(123456, 3)), Records(0x0D, 131),
                Records(0x01, 2, Act(3, 480, slot: 1), Act(1, 540, slot: 1)),
                Records(0x1C, 40, Cat(driver, Time(Utc(2026, 5, 3, 6)), [0], [21], [0], U(123456, 3), gnss)),
                Records(0x16, 56, Cat(Time(Utc(2026, 5, 3, 9)), driver, noCard, gnss, U(123500, 3))),
                Records(0x09, 5, Cat(Time(Utc(2026, 5, 3, 9)), [3])), Records(0x08, 64, Zero(64))),
            Trep(0x23, Records(0x18, 90, Cat([0x35], [7], Time(Utc(2026, 5, 3, 10)), Time(Utc(2026, 5, 3, 11)), Zero(76), [0x10], B(1, 2, 3))),
                Records(0x15, 91, Cat([0x05], [0], Time(Utc(2026, 5, 3, 8)), Time(Utc(2026, 5, 3, 8, 1)), driver, Zero(57), [3], [0x10], B(4, 5, 6))),
                Records(0x1A, 9, Cat(Time(Now), Time(Utc(2026, 5, 3)), [0])), Records(0x08, 64, Zero(64))),
            Trep(0x24, Records(0x12, 64, Cat(Time(Utc(2026, 5, 3, 8)), Speeds)), Records(0x08, 64, Zero(64))),
            Trep(0x25, Records(0x19, 126, Cat(Name("TEST VU MAKER"), Name("2 TEST STREET"), Ia5("PART-0002", 16), Serial(4343), Ia5("0200", 4),
                    Time(Utc(2024, 6, 1)), Time(Utc(2024, 5, 1)), Ia5("e1-G2-0001", 16), [2], [0])),
                Records(0x20, 28, Cat(Serial(888, type: 7), Ia5("e1-S002", 16), Time(Utc(2024, 7, 1)))),
                Records(0x0C, 246, Cat(Calibration(1, Vin, 0, 15, Utc(2024, 7, 1)), Serial(888, type: 7), Serial(1, type: 8), Serial(2, type: 9), Zero(55))),
                Records(0x08, 64, Zero(64))));

        var vu = Assert.IsType<VehicleUnitImage>(TachoImage.Parse(image));

        Assert.Empty(vu.Diagnostics);
        // The first TREP is 0x21, not 0x31, so the file is VuGen2 and IsGen2V2 is false.
        Assert.Equal((TachoFileKind.VuGen2, 2, false), (vu.Kind, vu.Generation, vu.IsGen2V2));
        Assert.Equal((Vin, "TE57 VEH", Now), (vu.Overview.Vin, vu.Overview.Registration?.Number, vu.Overview.CurrentDateTime));
        // The 19-byte card number carries its generation, so the download card reports 2.
        Assert.Equal((byte?)2, vu.Overview.DownloadActivity.Card.Generation);

        var day = Assert.Single(vu.Activities);
        Assert.Equal((Utc(2026, 5, 3), (uint?)123456), (day.Date, day.OdometerMidnight));
        // Slot bit 1 selects the co-driver; activity 1 is availability and 540 minutes is 09:00.
        Assert.Equal((CardSlot.CoDriver, DriverActivityValue.Availability, TimeSpan.FromMinutes(540)),
            (day.ActivityChanges[1].Slot, day.ActivityChanges[1].Activity, day.ActivityChanges[1].TimeOfDay));
        Assert.Equal(new GeoCoordinates(51.575m, -1.05m), Assert.Single(day.Places).GnssPlace.Position);
        // The co-driver field holds the 0xFF placeholder; the odometer is the 3-byte 123500 at the
        // record's end.
        Assert.Equal((EquipmentType.NoCard, 123500u), (day.GnssPositions[0].CoDriverCard.Type, day.GnssPositions[0].Odometer));
        Assert.Equal(SpecificConditionType.FerryTrainCrossingBegin, Assert.Single(day.SpecificConditions).Type);

        var ev = Assert.Single(vu.EventsAndFaults.Events);
        // Gen2 event records end with the similar-events count 3, manufacturer code 0x10 and three
        // more bytes.
        Assert.Equal((EventFaultType.CardInsertionWhileDriving, (byte?)3, (byte?)0x10, "TEST000000000100"),
            (ev.Type, ev.SimilarEventsCount, ev.ManufacturerCode, ev.DriverSlotBegin?.Number));
        // Fault records have the manufacturer code but no similar-events count, so that property
        // is null.
        Assert.Equal(((byte?)null, EventFaultType.EquipmentFaultSensorFault), (vu.EventsAndFaults.Faults[0].SimilarEventsCount, vu.EventsAndFaults.Faults[0].Type));
        Assert.Equal(Speeds, Assert.Single(vu.DetailedSpeed).SpeedsKmh);

        var tech = vu.Technical;
        // The Gen2 identification widens the approval number to 16 bytes and ends with a
        // generation byte (2) and one more byte.
        Assert.Equal((4343u, "e1-G2-0001", (byte?)2), (tech.Identification.SerialNumber.Serial, tech.Identification.ApprovalNumber, tech.Identification.Generation));
        Assert.Equal("e1-S002", Assert.Single(tech.SensorPaired).ApprovalNumber);
        var cal = Assert.Single(tech.Calibrations);
        // Gen2 purpose byte 1 decodes as Activation. The 246-byte record is the 167 common bytes,
        // three 8-byte serials and 55 zeros, so 24 + 55 = 79 bytes form Trailer.
        Assert.Equal((CalibrationPurpose.Activation, 15u, 79), (cal.Purpose, cal.NewOdometer, cal.Trailer.Length));
    }
}
