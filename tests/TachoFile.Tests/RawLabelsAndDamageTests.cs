/*
 * Tests the low-level reader, the label helpers and how damaged input is reported.
 * RawTachoReader.Read splits an image into card blocks or VU TREPs and their sections without
 * decoding fields, and SniffKind picks the file kind from the first bytes. TachoImage.Parse builds
 * the decoded model and records problems as Diagnostics entries. The damage tests check which
 * codes appear, in what order, and which values are still decoded from the bytes that remain.
 */
using TachoFile.Model;
using TachoFile.Raw;
using static TachoFile.Tests.ImageBuilder;

namespace TachoFile.Tests;

public class RawLabelsAndDamageTests
{
    /// <summary>A Gen1 file starts with TREP 01: certificates, VIN/registration, times, slots, download activity, no locks or controls, signature.</summary>
    private static readonly byte[] BlankGen1Overview = Trep(0x01, Zero(194 + 194 + 32 + 4 + 8 + 1 + 58), U(0, 1), U(0, 1), Zero(128));

    [Fact]
    public void ReadsRawBlockStructure()
    {
        // Each block adds a 5-byte header, so the offsets are 0, 0+5+143 = 148, 148+5+128 = 281
        // and 281+5+143 = 429.
        var card = RawTachoReader.Read(Cat(Ef(0x0520, 0, Zero(143)), Ef(0x0520, 1, Zero(128)), Ef(0x0520, 2, Zero(143)), Ef(0x0520, 1, Zero(128))));
        Assert.Equal([0, 148, 281, 429], card.CardEfs.Select(e => e.Offset));
        // The Gen1 signature block is linked to the Gen1 data block just before it.
        Assert.Same(card.CardEfs[0], card.CardEfs[1].SignedData);
        // A Gen1 signature after a Gen2 data block signs nothing.
        Assert.Null(card.CardEfs[3].SignedData);

        // TREP 04 holds a 2-byte count of 2, two 64-byte speed records and a 128-byte signature.
        var g1 = RawTachoReader.Read(Cat(BlankGen1Overview, Trep(0x04, U(2, 2), Zero(128), Zero(128))));
        Assert.Equal([VuG1SectionKind.MemberStateCertificate, VuG1SectionKind.VuCertificate], g1.Treps[0].Sections.Take(2).Select(s => s.Kind));
        var sections = g1.Treps[1].Sections;
        Assert.Equal((VuG1SectionKind.SpeedBlocks, 2, 64, VuG1SectionKind.Signature),
            (sections[0].Kind, sections[0].RecordCount, sections[0].Record(1).Length, sections[1].Kind));

        // TREP 00 keeps a raw two-byte body; TREP 24 holds two record arrays, each headed by a
        // type, a 2-byte record size and a 2-byte count.
        var g2 = RawTachoReader.Read(Cat(Trep(0x00, B(0x01, 0x02)), Trep(0x24, Records(0x12, 64, Zero(64), Zero(64)), Records(0x08, 64, Zero(64)))));
        Assert.Equal((TachoFileKind.VuGen2, 2), (g2.Kind, g2.Treps.Count));
        Assert.Equal(new byte[] { 1, 2 }, g2.Treps[0].Body.ToArray());
        Assert.Equal(((byte)0x12, 2, 64, (byte)0x08), (g2.Treps[1].RecordBlocks[0].RecordType, g2.Treps[1].RecordBlocks[0].RecordCount,
            g2.Treps[1].RecordBlocks[0].Record(1).Length, g2.Treps[1].RecordBlocks[1].RecordType));
    }

    /// <summary>
    /// The cases show 0x76 then 0x01, 0x21 or 0x31 selecting the three VU kinds, a lone 0x76 still
    /// counted as VuGen2, and both the empty input and a card FID read as DriverCard.
    /// </summary>
    [Theory]
    [InlineData(new byte[0], TachoFileKind.DriverCard)]
    [InlineData(new byte[] { 0x05, 0x20 }, TachoFileKind.DriverCard)]
    [InlineData(new byte[] { 0x76, 0x01 }, TachoFileKind.VuGen1)]
    [InlineData(new byte[] { 0x76, 0x21 }, TachoFileKind.VuGen2)]
    [InlineData(new byte[] { 0x76, 0x31 }, TachoFileKind.VuGen2V2)]
    [InlineData(new byte[] { 0x76 }, TachoFileKind.VuGen2)]
    public void SniffsFileKind(byte[] head, TachoFileKind kind) => Assert.Equal(kind, RawTachoReader.SniffKind(head));

    [Fact]
    public void LabelsNationsEventsAndCodePages()
    {
        // Value 200 has no name and falls back to Unknown.
        Assert.Equal(["No information", "Republic of Moldova", "United Kingdom", "Vatican City", "Europe (rest of)", "Unknown"],
            new[] { NationNumeric.NoInformation, NationNumeric.RepublicOfMoldova, NationNumeric.UnitedKingdom, NationNumeric.VaticanCity,
                NationNumeric.EuropeRestOf, (NationNumeric)200 }.Select(TachoLabels.NationName));
        Assert.Equal("Equipment fault: sensor fault", TachoLabels.EventFaultLabel(EventFaultType.EquipmentFaultSensorFault));
        // Unnamed codes are labelled by range, with the code in two-digit lowercase hex.
        Assert.Equal("Manufacturer specific (0x70)", TachoLabels.EventFaultLabel((EventFaultType)0x70));
        Assert.Equal("Reserved (0x0f)", TachoLabels.EventFaultLabel((EventFaultType)0x0F));
        // The code-page byte picks the text encoding: 2 gives ISO 8859-2 and 7 gives ISO 8859-7.
        Assert.Equal("Łódź", TachoLabels.EncodingForCodePage(2).GetString([0xA3, 0xF3, 0x64, 0xBC]));
        Assert.Equal("Αθ", TachoLabels.EncodingForCodePage(7).GetString([0xC1, 0xE8]));
        Assert.Equal("£", TachoLabels.EncodingForCodePage(12).GetString([0xA3]));

        // A holder name carries its own code page byte.
        var id = Identification("TEST000000000100", "", "ALEX");
        // CardIdentification is 65 bytes, so index 65 is the surname's code-page byte and 66 its
        // first character; the rest stays space padding.
        id[65] = 2;
        id[66] = 0xA3;
        var card = (DriverCardImage)TachoImage.Parse(Ef(0x0520, 0, id));
        Assert.Equal("Ł", card.Identification.HolderSurname);
    }

    [Fact]
    public void DamagedCardGivesDiagnostics()
    {
        // An identification block of only 10 bytes, an unknown FID, an activity block whose record
        // at offset 0 has an own length of 0, and a final events header claiming 100 bytes with
        // only 24 behind it.
        var image = Cat(
            Ef(0x0520, 0, Zero(10)),
            Ef(0x0999, 0, Zero(3)),
            Ef(0x0504, 0, U(0, 2), U(0, 2), Zero(20)),
            U(0x0502, 2), [0], U(100, 2), [0x05], Time(Utc(2026, 3, 2, 8)), Time(Utc(2026, 3, 2, 9)), Reg(21, "TE57 VEH"));

        var card = (DriverCardImage)TachoImage.Parse(image);

        // The truncated 0x0502 block at the end of the image is reported first, ahead of the
        // problems in earlier blocks.
        Assert.Equal(new (DiagnosticCode, ushort?)[] { (DiagnosticCode.TruncatedBlock, 0x0502), (DiagnosticCode.TruncatedBlock, 0x0520),
                (DiagnosticCode.UnknownFid, 0x0999), (DiagnosticCode.MalformedCyclicBuffer, 0x0504) },
            card.Diagnostics.Select(d => (d.Code, d.Fid)));
        Assert.Null(card.Identification);
        Assert.Empty(card.Gen1.DriverActivity.DailyRecords);
        // The over-long block keeps the bytes that are present.
        Assert.Single(card.Gen1.Events);

        // Parse rejects an empty image with an ArgumentException, while the raw reader returns one
        // Error diagnostic.
        Assert.Throws<ArgumentException>(() => TachoImage.Parse(ReadOnlyMemory<byte>.Empty));
        Assert.Equal((DiagnosticSeverity.Error, DiagnosticCode.EmptyFile), RawTachoReader.Read(ReadOnlyMemory<byte>.Empty).Diagnostics.Select(d => (d.Severity, d.Code)).Single());
    }

    [Fact]
    public void DamagedVuGivesDiagnostics()
    {
        // The VIN array declares 18-byte records, type 0x30 is unknown, and the current-time array
        // claims 3 records of 4 bytes but carries one.
        var g2 = (VehicleUnitImage)TachoImage.Parse(Trep(0x21,
            Records(0x0A, 18, Cat(Ia5("TESTVIN0000000001", 17), [0])),
            Records(0x30, 2, B(1, 2)),
            [0x03], U(4, 2), U(3, 2), Time(Utc(2026, 5, 4, 12))));

        // The order is unknown type, truncation, size mismatch, not the order of the arrays in the
        // TREP.
        Assert.Equal([DiagnosticCode.UnknownRecordType, DiagnosticCode.TruncatedBlock, DiagnosticCode.RecordSizeMismatch],
            g2.Diagnostics.Select(d => d.Code));
        // The VIN is still read from the first 17 bytes of its 18-byte record, and the time from
        // the one record present.
        Assert.Equal(("TESTVIN0000000001", Utc(2026, 5, 4, 12)), (g2.Overview.Vin, g2.Overview.CurrentDateTime));

        // TREP 09 is reported as unknown, and TREP 04 claims 3 speed blocks with one 64-byte block
        // and no signature behind it.
        var g1 = (VehicleUnitImage)TachoImage.Parse(Cat(BlankGen1Overview, Trep(0x09, B(1, 2)), Trep(0x04, U(3, 2), Time(Utc(2026, 5, 3)), Zero(60))));

        Assert.Equal([DiagnosticCode.UnknownTrep, DiagnosticCode.TruncatedBlock], g1.Diagnostics.Select(d => d.Code));
        // The one complete speed block is still decoded.
        Assert.Equal(Utc(2026, 5, 3), Assert.Single(g1.DetailedSpeed).MinuteStart);
    }
}
