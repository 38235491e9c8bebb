/*
 * Feeds hand-built byte messages to TachosysDdsDetail and TachosysModeSwitch and checks the
 * decoded fields. Message builds the shared head: length byte, type byte, a big-endian seconds
 * count at 2..5, 14 zero-padded card characters at 6..19 and a mode byte at 20, all else 0xFF. The
 * type byte decides which layout the detail uses, so one offset can mean different fields.
 */
using VelvoVex.Core.DAO.BI.Objects;

namespace VelvoVex.Core.DAO.Tests;

public class DecoderTests
{
    /// <summary>A message of `length` bytes of 0xFF with the shared head: 3600 s after 1970, card, mode.</summary>
    static byte[] Message(int length, byte type, string card, byte mode)
    {
        var d = Enumerable.Repeat((byte)0xFF, length).ToArray();
        d[0] = (byte)length;
        d[1] = type;
        // 0x00000E10 is 3600, so T reads as 01:00 on 1 January 1970.
        d[2] = 0; d[3] = 0; d[4] = 0x0E; d[5] = 0x10;
        for (int i = 0; i < 14; i++)
            d[6 + i] = i < card.Length ? (byte)card[i] : (byte)0;
        d[20] = mode;
        return d;
    }

    [Fact]
    public void DdsDetailDecodesVdoAndStoneridgeLayouts()
    {
        byte[] vdo = Message(60, 0x03, "DB1234", 3);
        vdo[21] = 0x01; vdo[22] = 0x2C;   // duration 300
        vdo[24] = 0x00; vdo[25] = 0x5A;   // continuous drive 90
        vdo[34] = 0x00; vdo[35] = 0x1E;   // remaining drive 30
        var v = new TachosysDdsDetail(vdo);
        Assert.Equal(ETachographType.vdo, v.TypeOfTachograph);
        Assert.Equal(new DateTime(1970, 1, 1, 1, 0, 0), v.T);
        Assert.Equal(("DB1234", ETachoMode.drive), (v.CardNo, v.Mode));
        Assert.Equal((ushort?)300, v.Duration);
        Assert.Equal((ushort?)90, v.ContinousDrive);
        Assert.Equal((ushort?)30, v.RemainingDrive);
        // The other fields of this layout stay null; their bytes remain 0xFF.
        Assert.Null(v.TimeRelatedState);
        Assert.Null(v.DailyDrive);
        Assert.Null(v.BitMask);
        Assert.Null(v.CumulativeRest);

        // Type 0x02 is read as Stoneridge; the card number uses all 14 characters.
        byte[] sr = Message(47, 0x02, "ABCDEFGHIJKLMN", 0);
        sr[34] = 0x00; sr[35] = 0x2D;     // cumulative rest 45
        sr[44] = 9;                       // maximum daily drive
        var s = new TachosysDdsDetail(sr);
        Assert.Equal(ETachographType.stoneridge, s.TypeOfTachograph);
        Assert.Equal(("ABCDEFGHIJKLMN", ETachoMode.rest), (s.CardNo, s.Mode));
        // Offsets 34..35 give CumulativeRest here, where the VDO message gave RemainingDrive.
        Assert.Equal((ushort?)45, s.CumulativeRest);
        Assert.Equal((byte?)9, s.MaximumDailyDrive);
        Assert.Null(s.ExtendedDriveUsed);
        Assert.Null(s.RemainingDrive);

        // Unknown type 0x05 and unknown mode 5 both throw; Assert.Throws needs exactly Exception.
        Assert.Throws<Exception>(() => new TachosysDdsDetail(Message(60, 0x05, "X", 1)));
        Assert.Throws<Exception>(() => new TachosysDdsDetail(Message(60, 0x03, "X", 5)));
    }

    [Fact]
    public void ModeSwitchDecodesBothCardsAndOdometer()
    {
        // Mode 2 decodes as work; the zeroed bytes 21..34 and 35 give an empty second card at
        // rest, and 36..39 hold the odometer.
        byte[] data = Message(40, 0, "ABCDEFGHIJKLMN", 2);
        for (int i = 21; i < 35; i++) data[i] = 0;
        data[35] = 0;
        data[36] = 0; data[37] = 0; data[38] = 0; data[39] = 0xC8;
        var ms = new TachosysModeSwitch("T1", "AB12CDE", data);
        Assert.Equal(new DateTime(1970, 1, 1, 1, 0, 0), ms.Detail.T);
        Assert.Equal(("ABCDEFGHIJKLMN", ETachoMode.work, "", ETachoMode.rest), (ms.Detail.Card1, ms.Detail.Mode1, ms.Detail.Card2, ms.Detail.Mode2));
        // Odometer bytes 00 00 00 C8, that is 200, decode to 1.000.
        Assert.Equal(1.000m, ms.Detail.Odo);
        // Without bytes 36..39 Odo is null.
        Assert.Null(new TachosysModeSwitchDetail(data.Take(36).ToArray()).Odo);

        // A deserialised switch has only Data; SetDetail decodes it and cleans the registration.
        var fromWire = new TachosysModeSwitch { Data = data, VehCode = " ab12 cde-" };
        // SetDetail decodes Data and normalises VehCode: spaces and the hyphen go and letters are
        // uppercased.
        fromWire.SetDetail();
        Assert.Equal(("AB12CDE", ETachoMode.work), (fromWire.VehCode, fromWire.Detail.Mode1));

        // SetRepeat flags both the switch and its detail and replaces the detail's time with the
        // given one.
        ms.SetRepeat(new DateTime(2024, 5, 1));
        Assert.True(ms.Repeat && ms.Detail.Repeat);
        Assert.Equal(new DateTime(2024, 5, 1), ms.Detail.T);
    }
}
