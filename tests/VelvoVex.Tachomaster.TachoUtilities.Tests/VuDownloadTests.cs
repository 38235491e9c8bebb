/*
 * Builds VU download images from TREP blocks, sniffs each with ImageFactory.CreatePOCO to learn
 * its image type and generation, then reads it with the matching Gen1 or Gen2 VU reader. The
 * checks go through VehicleUnitIssueManager for registration and serial number and through the
 * overview's current time, so one VuIdentification helper with serial 4711 serves both
 * generations.
 */
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using static TachoFile.Tests.ImageBuilder;
using Gen1 = VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1;
using Gen2 = VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2;

namespace VelvoVex.Tachomaster.TachoUtilities.Tests;

/// <summary>
/// VU downloads sniffed and read the way the client's VUReaderService does.
/// </summary>
public class VuDownloadTests
{
    /// <summary>
    /// Written as the overview's current time and expected back unchanged.
    /// </summary>
    private static readonly DateTime Now = Utc(2026, 3, 4, 9, 15);

    /// <summary>VuIdentification (Gen1 116 bytes; Gen2 126 with a 16-byte approval field).</summary>
    private static byte[] VuIdentification(bool gen2) =>
        Cat(Name("TEST MAKER"), Name("1 TEST STREET"), Ia5("PART-1", 16), Serial(4711), Ia5("0101", 4), Time(Utc(2024, 6, 1)),
            Time(Utc(2024, 7, 1)), gen2 ? Cat(Ia5("e1 84", 16), B(0, 0)) : Ia5("e1 84", 8));

    /// <summary>
    /// CreatePOCO reads from the stream to fill the flags, so the position is set back to 0 for
    /// VU.Read to start at the first byte.
    /// </summary>
    private static (ImageFlags Flags, PackedAlignedReaderStream Reader) Sniff(byte[] image)
    {
        ImageFlags flags = default;
        var reader = new PackedAlignedReaderStream(new MemoryStream(image));
        ImageFactory.CreatePOCO(reader, ref flags);
        reader.Position = 0;
        return (flags, reader);
    }

    [Fact]
    public void ReadsGen1OverviewAndTechnicalData()
    {
        // The Gen1 overview and technical data are flat runs of fields; only the current time,
        // registration and serial are checked.
        var overview = Trep(0x01, Zero(388), Ia5("VIN00000000000001", 17), Reg(21, "AB12 CDE"), Time(Now), Time(Utc(2026, 1, 1)), Time(Now),
            B(0), Time(Now), CardNo("DTEST00000000101"), Name("SMITH"), B(0), B(0), Zero(128));
        var technical = Trep(0x05, VuIdentification(false), Serial(99), Ia5("e1 85", 8), Time(Utc(2024, 6, 1)), B(0), Zero(128));

        var (flags, reader) = Sniff(Cat(overview, technical));
        var vu = Gen1.VU.Read(flags, reader, true);

        Assert.Equal((EImageType.VU, EGen.Gen1), (flags.ImageType, flags.Generation));
        Assert.Equal(string.Empty, vu.VuNotes);
        var trep = Assert.IsType<Gen1.VuTrepOverview>(vu.VuTreps[0]);
        Assert.Equal(Now, trep.CurrentDateTime.Time);
        Assert.Equal("AB12 CDE", VehicleUnitIssueManager.GetVURegistration(trep));
        Assert.Equal("4711", VehicleUnitIssueManager.GetSerialNumber(Assert.IsType<Gen1.VuTrepTechnicalData>(vu.VuTreps[1])));
    }

    [Fact]
    public void ReadsGen2OverviewAndTechnicalData()
    {
        // Gen2 TREPs hold record arrays; each Records call gets a record size, and 126 matches the
        // Gen2 VuIdentification length.
        var overview = Trep(0x21, Records(0x03, 4, Time(Now)), Records(0x24, 15, Reg(21, "AB12 CDE")));
        var technical = Trep(0x25, Records(0x19, 126, VuIdentification(true)));

        var (flags, reader) = Sniff(Cat(overview, technical));
        var vu = Gen2.VU.Read(flags, reader, true);

        Assert.Equal((EImageType.VU, EGen.Gen2), (flags.ImageType, flags.Generation));
        Assert.Equal(2, vu.VuTreps.Count);
        var trep = Assert.IsType<Gen2.VuTrepOverview>(vu.VuTreps[0]);
        Assert.Equal(Now, trep.CurrentDateTimeRecordArray.Records[0].Time);
        Assert.Equal("AB12 CDE", VehicleUnitIssueManager.GetVURegistration(trep));
        Assert.Equal("4711", VehicleUnitIssueManager.GetSerialNumber(Assert.IsType<Gen2.VuTrepTechnicalData>(vu.VuTreps[1])));
    }

    [Fact]
    public void CardImageIsNotAVuAndOneTrepDownloadHasOneTrep()
    {
        // Wrapped as a card file, the identification bytes sniff as a driver card rather than a
        // VU.
        var (cardFlags, _) = Sniff(Ef(0x0520, 0, Identification("DTEST00000000101", "SMITH", "JOHN")));
        var (flags, reader) = Sniff(Trep(0x21, Records(0x03, 4, Time(Now))));
        // An image of one TREP still reads, giving one overview.
        var vu = Gen2.VU.Read(flags, reader, true);

        Assert.Equal(EImageType.DriverCard, cardFlags.ImageType);
        // The client warns about a single-TREP download instead of uploading it.
        Assert.IsType<Gen2.VuTrepOverview>(Assert.Single(vu.VuTreps));
    }
}
