using System.Linq;
using TachoFile.Model;

namespace TachoFile;

/// <summary>
/// A forward-only, bounds-checked big-endian reader over a <see cref="ReadOnlySpan{T}"/> of tachograph
/// record data. Every read advances the position; every read checks there are enough bytes left.
/// </summary>
/// <remarks>
/// Byte order is most-significant-first throughout. Absent-data values (empty string fields, absent
/// times and dates, unavailable GNSS coordinates) return <c>null</c>.
/// </remarks>
public ref struct TachoSpanReader
{
    /// <summary>
    /// Every read is bounded by this span; nothing outside it is ever touched.
    /// </summary>
    private readonly ReadOnlySpan<byte> _data;
    /// <summary>
    /// Only Take advances this value, and only after its bounds check, so it never exceeds the span
    /// length.
    /// </summary>
    private int _pos;

    /// <summary>
    /// As a ref struct holding a span, the reader cannot be boxed, captured or stored on the heap.
    /// Passing it by value copies the position, so pass it by ref when a callee's reads must
    /// advance the caller.
    /// </summary>
    public TachoSpanReader(ReadOnlySpan<byte> data)
    {
        _data = data;
        _pos = 0;
    }

    /// <summary>Current byte offset from the start of the underlying span.</summary>
    public readonly int Position => _pos;

    /// <summary>Bytes left between the current position and the end of the span.</summary>
    public readonly int Remaining => _data.Length - _pos;

    /// <summary>
    /// Reads a big-endian unsigned integer of <paramref name="byteCount"/> (1-4) bytes, most-significant
    /// byte first.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="byteCount"/> is not between 1 and 4.</exception>
    /// <exception cref="TachoTruncatedException">Fewer than <paramref name="byteCount"/> bytes remain.</exception>
    public uint ReadUInt(int byteCount)
    {
        // Capped at 4 because the result builds up in a 32-bit uint; a fifth byte would shift the
        // first one out.
        if (byteCount is < 1 or > 4)
        {
            throw new ArgumentOutOfRangeException(nameof(byteCount), byteCount, "ReadUInt supports 1-4 bytes.");
        }

        // Take throws before advancing, so a short buffer leaves the position where it was.
        ReadOnlySpan<byte> bytes = Take(byteCount);
        uint value = 0;
        foreach (byte b in bytes)
        {
            // Example: bytes 01 02 03 give 0x010203 = 66051.
            value = (value << 8) | b;
        }

        return value;
    }

    /// <summary>
    /// Reads a 4-byte <c>TimeReal</c> and converts seconds since the Unix epoch to UTC. The values
    /// <c>0</c> and <c>0xFFFFFFFF</c> return <c>null</c>; the value is still consumed.
    /// </summary>
    public DateTime? ReadTimeReal()
    {
        uint value = ReadUInt(4);
        // The check comes after the read, so all four bytes are consumed even for the absent
        // values.
        if (value == 0 || value == uint.MaxValue)
        {
            return null;
        }

        // The long overload cannot throw for any uint magnitude (max instant ~ year 2106).
        return DateTimeOffset.FromUnixTimeSeconds(value).UtcDateTime;
    }

    /// <summary>
    /// Reads a 4-byte BCD date (YYYY MM DD). All-zero bytes are an absent date; bytes holding a BCD digit
    /// above 9, or digits that do not form a real date, also yield <c>null</c>.
    /// </summary>
    public DateOnly? ReadBcdDate()
    {
        ReadOnlySpan<byte> raw = Take(4);
        // The documented absent value is tested first. Without this test it would still reach
        // null, but only through the exception path.
        if (raw is [0, 0, 0, 0])
        {
            return null;
        }

        if (!TryBcdByte(raw[0], out int d0) || !TryBcdByte(raw[1], out int d1) ||
            !TryBcdByte(raw[2], out int d2) || !TryBcdByte(raw[3], out int d3))
        {
            return null;
        }

        // The first two BCD bytes give the century and the year within it. Example: 0x19 0x99
        // gives 19 * 100 + 99.
        int year = (d0 * 100) + d1;
        try
        {
            // DateOnly rejects year 0, month 0 or 13, and day 31 in a 30-day month. The catch
            // turns all of these into null.
            return new DateOnly(year, d2, d3);
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
    }

    /// <summary>
    /// Reads a name <c>codePage(1) + name(length)</c>. The code-page byte selects the encoding through
    /// <see cref="TachoLabels.EncodingForCodePage"/>. Trailing <c>0x00</c>, <c>0xFF</c> and <c>0x20</c>
    /// bytes are stripped; a fully padded field yields <c>null</c>.
    /// </summary>
    public string? ReadName(int length)
    {
        // The code-page byte belongs to the field, so a name of length n consumes n + 1 bytes.
        ReadOnlySpan<byte> raw = Take(1 + length);
        byte codePage = raw[0];
        return DecodeString(raw[1..], codePage);
    }

    /// <summary>
    /// Reads a fixed-length IA5 (ISO-8859-1) string field with no code-page byte, with the same trailing
    /// strip rules as <see cref="ReadName"/>.
    /// </summary>
    public string? ReadIa5(int length) => DecodeString(Take(length), 0);

    /// <summary>
    /// Reads a 1-byte <see cref="NationNumeric"/>. Undefined codes cast straight through; the decoder keeps
    /// the value and <see cref="TachoLabels.NationName"/> labels it "Unknown".
    /// </summary>
    public NationNumeric ReadNation() => (NationNumeric)Take(1)[0];

    /// <summary>
    /// Reads a 2-byte <c>StructureVersion</c>, each byte read as two BCD digits (e.g. a <c>0x20</c> byte
    /// reads as 20, not 32).
    /// </summary>
    public StructureVersion ReadStructureVersion()
    {
        // Uses the unchecked conversion, so a nibble above 9 still gives a number rather than
        // null. Example: 0x1A reads as 1 * 10 + 10 = 20.
        ReadOnlySpan<byte> raw = Take(2);
        return new StructureVersion((byte)BcdByteToInt(raw[0]), (byte)BcdByteToInt(raw[1]));
    }

    /// <summary>
    /// Reads a 3-byte odometer as unsigned big-endian.
    /// </summary>
    public uint ReadOdometer() => ReadUInt(3);

    /// <summary>
    /// Reads a packed 2-byte activity change and splits it: slot bit 15, driving-status bit 14,
    /// card-status bit 13, 2-bit activity at bits 11-12, and minutes since midnight in the low 11 bits.
    /// The combined value is kept verbatim on <see cref="ActivityChange.Raw"/>.
    /// </summary>
    public ActivityChange ReadActivityChange()
    {
        // Example: 0x8A3C gives slot 1, driving status 0, card status 0, activity 1, and 0x23C =
        // 572 minutes.
        uint raw = ReadUInt(2);
        uint slot = (raw >> 15) & 0x1;
        uint drivingStatus = (raw >> 14) & 0x1;
        uint cardStatus = (raw >> 13) & 0x1;
        uint activity = (raw >> 11) & 0x3;
        return new ActivityChange(
            TimeSpan.FromMinutes(raw & 0x07FF),
            (DriverActivityValue)activity,
            (CardSlot)slot,
            drivingStatus == 1,
            cardStatus == 0,
            (ushort)raw);
    }

    /// <summary>
    /// Reads a vehicle registration: a <see cref="NationNumeric"/> byte followed by a code-page prefixed
    /// registration number of <paramref name="regLen"/> bytes.
    /// </summary>
    public VehicleRegistration ReadVehicleRegistration(int regLen = 13)
    {
        NationNumeric nation = ReadNation();
        // A fully padded registration becomes an empty string here, never null.
        string number = ReadName(regLen) ?? string.Empty;
        return new VehicleRegistration(nation, number);
    }

    /// <summary>
    /// Reads a latitude and a longitude, each a 3-byte sign-extended coordinate (tenths of minutes).
    /// The sentinel <c>0x7FFFFF</c> means positional data not available and returns <c>null</c>; all
    /// other values sign-extend (bit 23 set → subtract 2^24).
    /// </summary>
    public GeoCoordinates? ReadGeoCoordinates()
    {
        // Both coordinates are read before either is checked, so six bytes are consumed even when
        // only one is unavailable.
        int? latitude = ReadSignExtended24();
        int? longitude = ReadSignExtended24();
        if (latitude is null || longitude is null)
        {
            return null;
        }

        return new GeoCoordinates(ToDecimalDegrees(latitude.Value), ToDecimalDegrees(longitude.Value));
    }

    /// <summary>
    /// Reads a GNSS place: <c>TimeReal</c>(4) + <c>gnssAccuracy</c>(1) + the 3-byte signed
    /// coordinates, followed by <c>positionAuthenticationStatus</c>(1) when <paramref name="authenticated"/>.
    /// </summary>
    public GnssPlaceRecord ReadGnssPlace(bool authenticated)
    {
        DateTime? timestamp = ReadTimeReal();
        byte accuracy = (byte)ReadUInt(1);
        GeoCoordinates? position = ReadGeoCoordinates();
        // The status byte exists only in the authenticated layout. Reading it for the other layout
        // would shift every later field by one byte.
        PositionAuthenticationStatus? authenticationStatus =
            authenticated ? (PositionAuthenticationStatus)(byte)ReadUInt(1) : null;
        return new GnssPlaceRecord(timestamp, accuracy, position, authenticationStatus);
    }

    /// <summary>Reads a 1-byte <see cref="ControlType"/> as stored.</summary>
    public ControlType ReadControlType() => (ControlType)Take(1)[0];

    /// <summary>
    /// Reads a <see cref="FullCardNumber"/>: equipment type(1) + nation(1) + the 16-byte IA5 identifier.
    /// No generation byte.
    /// </summary>
    public FullCardNumber ReadFullCardNumber()
    {
        byte equipmentType = Take(1)[0];
        NationNumeric nation = ReadNation();
        string identifier = ReadIa5(16) ?? string.Empty;
        return new FullCardNumber((EquipmentType)equipmentType, nation, identifier, null);
    }

    /// <summary>
    /// Reads a <see cref="FullCardNumber"/> followed by a generation byte.
    /// </summary>
    public FullCardNumber ReadFullCardNumberAndGeneration()
    {
        byte equipmentType = Take(1)[0];
        NationNumeric nation = ReadNation();
        string identifier = ReadIa5(16) ?? string.Empty;
        // This byte is the only difference from ReadFullCardNumber: 19 bytes here against 18.
        byte generation = Take(1)[0];
        return new FullCardNumber((EquipmentType)equipmentType, nation, identifier, generation);
    }

    /// <summary>
    /// Reads a 6-byte <see cref="ExtendedSerialNumber"/>: 4-byte big-endian serial, then one byte each for
    /// the two BCD date digits pairs, a month byte and a type byte. The two BCD bytes are converted to
    /// their decimal values; the month and type bytes are kept raw.
    /// </summary>
    public ExtendedSerialNumber ReadExtendedSerial()
    {
        // Six bytes in all: 4 + 1 + 1 + 1 + 1.
        uint serialNumber = ReadUInt(4);
        byte yearHigh = Take(1)[0];
        byte yearLow = Take(1)[0];
        byte month = Take(1)[0];
        byte type = Take(1)[0];
        return new ExtendedSerialNumber(
            serialNumber,
            (byte)BcdByteToInt(yearHigh),
            (byte)BcdByteToInt(yearLow),
            month,
            type);
    }

    /// <summary>
    /// Reads a 1-byte <see cref="CardSlotsStatus"/>: the low nibble is the driver slot and the high nibble
    /// the co-driver slot. Undefined nibble values are kept verbatim.
    /// </summary>
    public CardSlotsStatus ReadCardSlots()
    {
        byte b = Take(1)[0];
        // Example: 0x21 gives driver occupant 1 and co-driver occupant 2.
        CardSlotOccupant driver = (CardSlotOccupant)(byte)(b & 0x0f);
        CardSlotOccupant codriver = (CardSlotOccupant)(byte)((b >> 4) & 0x0f);
        return new CardSlotsStatus(driver, codriver);
    }

    /// <summary>Reads a raw, uninterpreted span of <paramref name="count"/> bytes.</summary>
    public ReadOnlySpan<byte> ReadBytes(int count) => Take(count);

    /// <summary>Advances the position by <paramref name="count"/> bytes without interpreting them.</summary>
    public void Skip(int count) => Take(count);

    /// <summary>
    /// Checks whether the <paramref name="length"/> bytes at <c>Position + skip</c> are all <c>0x00</c>,
    /// without advancing the position. Out-of-range windows return <c>false</c>.
    /// </summary>
    public readonly bool PeekZeroRange(int skip, int length)
    {
        // The checks run before Slice, so a bad window returns false instead of throwing. The
        // start < 0 test also catches _pos + skip wrapping past int.MaxValue.
        int start = _pos + skip;
        if (skip < 0 || length < 0 || start < 0 || start + length > _data.Length)
        {
            return false;
        }

        ReadOnlySpan<byte> window = _data.Slice(start, length);
        foreach (byte b in window)
        {
            if (b != 0)
            {
                return false;
            }
        }

        return true;
    }

    private ReadOnlySpan<byte> Take(int count)
    {
        // A negative count gets the same exception as a short buffer. The position moves only
        // after the check passes.
        if (count < 0 || count > Remaining)
        {
            throw new TachoTruncatedException(_pos, count);
        }

        ReadOnlySpan<byte> slice = _data.Slice(_pos, count);
        _pos += count;
        return slice;
    }

    private int? ReadSignExtended24()
    {
        ReadOnlySpan<byte> raw = Take(3);
        int value = (raw[0] << 16) | (raw[1] << 8) | raw[2];
        // Tested before sign extension because 0x7FFFFF is also the largest positive value, and
        // otherwise it would read as a real coordinate.
        if (value == 0x7FFFFF)
        {
            return null; // positional data not available
        }

        if ((value & 0x800000) != 0)
        {
            // Example: 0xFFFFFF becomes -1, and 0x800000 becomes -8388608.
            value -= 0x1000000;
        }

        return value;
    }

    /// <summary>
    /// Converts a signed DDMM.M value stored in tenths of minutes to decimal degrees: the whole degrees
    /// plus the remaining minutes divided by 60, with the sign of the input.
    /// </summary>
    private static decimal ToDecimalDegrees(int signedTenthMinutes)
    {
        // Example: -51345 tenths gives abs 5134.5, which splits into 51 degrees and 34.5 minutes,
        // so the result is -(51 + 34.5 / 60) = -51.575.
        decimal abs = (decimal)Math.Abs(signedTenthMinutes) / 10m;
        decimal degrees = Math.Floor(abs / 100m);
        decimal minutes = abs - (degrees * 100m);
        decimal decimalDegrees = degrees + (minutes / 60m);
        // The sign is applied after the split, so negative inputs split into degrees and minutes
        // the same way as positive ones.
        return signedTenthMinutes >= 0 ? decimalDegrees : -decimalDegrees;
    }

    private static bool TryBcdByte(byte b, out int value)
    {
        int high = b >> 4;
        int low = b & 0x0f;
        // Nibbles A-F are rejected here, so a date byte such as 0x1A yields null instead of a
        // wrong number.
        if (high > 9 || low > 9)
        {
            value = 0;
            return false;
        }

        value = (high * 10) + low;
        return true;
    }

    /// <summary>
    /// Converts a BCD byte to its decimal value: high nibble times ten plus low nibble. Nibbles above 9
    /// are not rejected.
    /// </summary>
    private static int BcdByteToInt(byte b) => ((b >> 4) * 10) + (b & 15);

    private static string? DecodeString(ReadOnlySpan<byte> raw, byte codePage)
    {
        int end = raw.Length;
        // Only trailing padding is trimmed; padding bytes inside the text are decoded as they
        // stand.
        while (end > 0 && raw[end - 1] is 0 or 0xFF or 0x20)
        {
            end--;
        }

        // Checked before decoding, so a fully padded field never reaches the encoding lookup.
        if (end == 0)
        {
            return null;
        }

        string text = TachoLabels.EncodingForCodePage(codePage).GetString(raw[..end]);
        // Empty decoded text also maps to null, so callers see a single absent value.
        return text.Length == 0 ? null : text;
    }
}
