/*
 * Builds driver card file images with ImageBuilder and reads them back through the TachoDigital
 * readers: the identification files, both generations' application identification, the cyclic
 * activity buffer and the specific conditions. Each reader takes a PackedAlignedReaderStream at
 * the start of its own bytes, so a file holding two structures is sliced and each slice gets its
 * own reader.
 */
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using static TachoFile.Tests.ImageBuilder;
using Gen1 = VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1;
using Gen2 = VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2;

namespace VelvoVex.Tachomaster.TachoUtilities.Tests;

/// <summary>
/// The driver card's files read the way the client's DriverSmartCard reads them from the card.
/// </summary>
public class DriverCardFilesTests
{
    /// <summary>
    /// Every read starts at offset 0 of the bytes it is given.
    /// </summary>
    private static PackedAlignedReaderStream Reader(byte[] data) => new(new MemoryStream(data));

    [Fact]
    public void ReadsIdentificationHolderAndApplicationIdentification()
    {
        var file = Identification("DTEST00000000101", "SMITH", "JOHN");

        // The first 65 bytes hold the card identification; the holder identification follows.
        var card = CardIdentification.Read(Reader(file[..65]), EquipmentTypeCode.Driver);
        var holder = DriverCardHolderIdentification.Read(Reader(file[65..]));
        var gen1 = Gen1.DriverCardApplicationIdentification.Read(Reader(ApplicationIdentification(false)));
        var gen2 = Gen2.DriverCardApplicationIdentification.Read(Reader(ApplicationIdentification(true)));

        Assert.Equal("DTEST00000000101", card.CardNumber.Val);
        Assert.Equal("TEST AUTHORITY", card.CardIssuingAuthorityName.Val);
        Assert.Equal(21u, (uint)card.CardIssuingMemberState.Val);
        Assert.Equal(Utc(2027, 1, 9), card.CardExpiryDate.Time);
        Assert.Equal(("SMITH", "JOHN"), (holder.CardHolderName.HolderSurname.Val, holder.CardHolderName.HolderFirstNames.Val));
        Assert.Equal(("1990-07-15", 1990, 7, 15), (holder.CardHolderBirthDate.Val, holder.CardHolderBirthDate.Year.Val,
            holder.CardHolderBirthDate.Month.Val, holder.CardHolderBirthDate.Day.Val));
        Assert.Equal("en", holder.CardHolderPreferredLanguage);
        Assert.Equal((12, 24, 13776, 84, 112), (gen1.NoEventsPerType, gen1.NoFaultsPerType, gen1.CardActivityLengthRange,
            gen1.NoOfCardVehicleRecords, gen1.NoOfPlaceRecords));
        Assert.Equal((13776, 200, 1120, 2880, 224), (gen2.CardAIFields.ActivityStructureLength, gen2.CardAIFields.NoOfCardVehicleRecords,
            gen2.CardAIFields.NoOfPlaceRecords, gen2.Gen2Fields.NoOfGNSSADRecords, gen2.Gen2Fields.NoOfSpecificConditionRecords));
    }

    [Fact]
    public void ReadsActivityCyclicBufferIntoDailyRecordsAndChanges()
    {
        var day1 = Day(0, Utc(2026, 3, 2), 0x0001, 120, Act(0, 0), Act(3, 480), Act(1, 600, slot: 1, crew: true));
        var day2 = Day(day1.Length, Utc(2026, 3, 3), 0x0002, 0, Act(0, 0, cardOut: true), Act(2, 300, crew: true, cardOut: true));
        // Two 2-byte values, 0 and day1.Length, give the offsets at which the two records start;
        // after these four bytes the records and zero padding fill exactly the 60 bytes passed to
        // Read.
        var file = Cat(U(0, 2), U(day1.Length, 2), day1, day2, Zero(60 - day1.Length - day2.Length));

        var days = CardDriverActivity.Read(Reader(file), 60).ActivityDailyRecords;

        Assert.Equal([Utc(2026, 3, 2), Utc(2026, 3, 3)], days.Select(d => d.ActivityRecordDate.Time));
        // Change 1 was built at minute 480, which reads back as "08:00" and 480 minutes.
        var drive = days[0].ActivityChangeInfoData[1];
        Assert.Equal((ActivityTypeCode.Driving, "08:00", 480u, true, EDrivingCrew.Single, CardSlotNumberCode.Driver),
            (drive.Activity, drive.Time, drive.TimeMins, drive.CardInserted, drive.DrivingCrew, drive.Slot));
        // Built with slot 1 and the crew flag, the third change reads as a co-driver slot in a
        // team crew.
        var coDriver = days[0].ActivityChangeInfoData[2];
        Assert.Equal((ActivityTypeCode.Availability, EDrivingCrew.Team, CardSlotNumberCode.CoDriver, 1u),
            (coDriver.Activity, coDriver.DrivingCrew, coDriver.Slot, coDriver.DrivingStatus));
        // Without a card the driving-status bit tells an unknown period from a manual entry.
        var unknown = days[1].ActivityChangeInfoData[0];
        var manual = days[1].ActivityChangeInfoData[1];
        Assert.Equal((ActivityTypeCode.NoActivity, false, EDrivingCrew.Two, CardSlotNumberCode.NotSet, 1u),
            (unknown.Activity, unknown.CardInserted, unknown.DrivingCrew, unknown.Slot, unknown.CardStatus));
        Assert.Equal((ActivityTypeCode.Work, false, CardSlotNumberCode.NotSet), (manual.Activity, manual.CardInserted, manual.Slot));
    }

    [Fact]
    public void ReadsSpecificConditionsSkippingUnusedRecords()
    {
        var ferry = Utc(2026, 3, 2, 18, 30);
        // Two records of a four-byte time and a one-byte type, then 270 zero bytes: 2 × 5 + 270 =
        // 280 bytes, the 56 five-byte records passed to Read.
        var file = Cat(Time(Utc(2026, 3, 1)), B(1), Time(ferry), B(3), Zero(270));
        var conditions = new SpecificConditions();

        conditions.Read(Reader(file), 56);

        var record = Assert.Single(conditions.SpecificConditionRecords, r => r.SpecificConditionType == SpecificConditionType.FerryTrainCrossing);
        // The 54 all-zero records are skipped, so only the two written ones are kept.
        Assert.Equal(2, conditions.SpecificConditionRecords.Count);
        Assert.Equal(ferry, record.EntryTime.Time);
        // The DIP test keys its flags by entry time.
        Assert.Equal(TimeReal.Read(Reader(Time(ferry)), TimeReal.ETimeLength.FourByte), record.EntryTime);
    }
}
