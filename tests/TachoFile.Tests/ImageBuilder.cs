using System.Text;

namespace TachoFile.Tests;

/// <summary>
/// Builds tachograph download images byte by byte from the Annex 1B/1C layouts: big-endian integers,
/// TimeReal as seconds since 1970 UTC, names as a code-page byte plus padded text. All values are made up.
/// </summary>
public static class ImageBuilder
{
    public static byte[] Cat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

    public static byte[] B(params byte[] bytes) => bytes;

    public static byte[] Zero(int count) => new byte[count];

    /// <summary>Unsigned big-endian integer of <paramref name="bytes"/> bytes.</summary>
    public static byte[] U(long value, int bytes)
    {
        var b = new byte[bytes];
        for (int i = bytes - 1; i >= 0; i--, value >>= 8) b[i] = (byte)value;
        return b;
    }

    public static DateTime Utc(int y, int mo, int d, int h = 0, int mi = 0) => new(y, mo, d, h, mi, 0, DateTimeKind.Utc);

    public static byte[] Time(DateTime utc) => U(new DateTimeOffset(utc).ToUnixTimeSeconds(), 4);

    public static byte[] Ia5(string text, int length) => Encoding.Latin1.GetBytes(text.PadRight(length));

    /// <summary>Name/Address: code page (1 = ISO 8859-1) + <paramref name="length"/> bytes of text.</summary>
    public static byte[] Name(string text, int length = 35, byte codePage = 1) => Cat([codePage], Ia5(text, length));

    /// <summary>VehicleRegistrationIdentification: nation + code page + 13 bytes (15 bytes).</summary>
    public static byte[] Reg(byte nation, string number) => Cat([nation], Name(number, 13));

    /// <summary>FullCardNumber (18 bytes), or FullCardNumberAndGeneration (19) when <paramref name="generation"/> is set.</summary>
    public static byte[] CardNo(string number, byte type = 1, byte nation = 21, byte? generation = null) =>
        Cat([type, nation], Ia5(number, 16), generation is byte g ? [g] : []);

    /// <summary>ExtendedSerialNumber (8 bytes): serial, month and year as BCD, type, manufacturer code.</summary>
    public static byte[] Serial(uint serial, byte monthBcd = 0x06, byte yearBcd = 0x24, byte type = 6, byte manufacturer = 0x10) =>
        Cat(U(serial, 4), [monthBcd, yearBcd, type, manufacturer]);

    /// <summary>ActivityChangeInfo 'scpaattttttttttt'. Activity: 0 rest, 1 availability, 2 work, 3 driving.</summary>
    public static byte[] Act(int activity, int minutes, int slot = 0, bool crew = false, bool cardOut = false) =>
        U((slot << 15) | (crew ? 1 << 14 : 0) | (cardOut ? 1 << 13 : 0) | (activity << 11) | minutes, 2);

    /// <summary>CardActivityDailyRecord: previous length, own length, date, BCD presence counter, km, changes.</summary>
    public static byte[] Day(int previousLength, DateTime date, int presenceBcd, int km, params byte[][] changes)
    {
        var body = Cat(changes);
        return Cat(U(previousLength, 2), U(12 + body.Length, 2), Time(date), U(presenceBcd, 2), U(km, 2), body);
    }

    /// <summary>Card download block: FID, block type (0 Gen1 data, 1 Gen1 signature, 2 Gen2 data, 3 Gen2 signature), length, payload.</summary>
    public static byte[] Ef(int fid, int type, params byte[][] payload)
    {
        var p = Cat(payload);
        return Cat(U(fid, 2), [(byte)type], U(p.Length, 2), p);
    }

    /// <summary>EF_Identification: CardIdentification (65 bytes) + DriverCardHolderIdentification (78 bytes).</summary>
    public static byte[] Identification(string cardNumber, string surname, string firstNames, byte nation = 21,
        string authority = "TEST AUTHORITY", byte[]? birthBcd = null) =>
        Cat([nation], Ia5(cardNumber, 16), Name(authority), Time(Utc(2022, 1, 10)), Time(Utc(2022, 1, 10)), Time(Utc(2027, 1, 9)),
            Name(surname), Name(firstNames), birthBcd ?? B(0x19, 0x90, 0x07, 0x15), Ia5("en", 2));

    /// <summary>EF_Application_Identification: Gen1 is 10 bytes; Gen2 widens the place count and adds three counts (17 bytes).</summary>
    public static byte[] ApplicationIdentification(bool gen2, int cardType = 1) => gen2
        ? Cat([(byte)cardType, 0x01, 0x00, 12, 24], U(13776, 2), U(200, 2), U(1120, 2), U(2880, 2), U(224, 2), U(1600, 2))
        : Cat([(byte)cardType, 0x00, 0x01, 12, 24], U(13776, 2), U(84, 2), [112]);

    /// <summary>VU TREP: tag 76, id, body (Gen1 sections or Gen2 record arrays).</summary>
    public static byte[] Trep(int id, params byte[][] body) => Cat([0x76, (byte)id], Cat(body));

    /// <summary>Gen2 record array: type, record size, number of records, records.</summary>
    public static byte[] Records(int type, int size, params byte[][] records) =>
        Cat([(byte)type], U(size, 2), U(records.Length, 2), Cat(records));

    /// <summary>Calibration fields common to Gen1 and Gen2 (167 bytes); Gen2 appends sensor, GNSS, RCM serials and seals.</summary>
    public static byte[] Calibration(byte purpose, string vin, uint oldOdometer, uint newOdometer, DateTime newTime) =>
        Cat([purpose], Name("TEST WORKSHOP"), Name("1 TEST ROAD"), CardNo("WTEST00000000001", type: 2), Time(Utc(2026, 1, 1)),
            Ia5(vin, 17), Reg(21, "TE57 VEH"), U(8000, 2), U(8000, 2), U(3200, 2), Ia5("315/70 R22.5", 15), [90],
            U(oldOdometer, 3), U(newOdometer, 3), Time(newTime.AddMinutes(-5)), Time(newTime), Time(newTime.AddYears(2)));
}
