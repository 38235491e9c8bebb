/*
 * Decodes the card EFs that hold arrays of records into model record lists. Each public method
 * supplies a per-record lambda that reads fields in order from a TachoSpanReader. The method hands
 * that lambda to CardArrayDecoder, either DecodeArray or DecodeRingArray, together with numeric
 * layout arguments, the EF and the shared diagnostic list. The field order inside each lambda
 * fixes the byte layout, so reordering reads changes what every later field decodes.
 * Generation-dependent layouts are selected by a bool flag that the lambda captures, which is why
 * those two lambdas cannot be static.
 */
using TachoFile.Model;
using TachoFile.Model.Card;
using TachoFile.Raw;

namespace TachoFile.Decoding;

/// <summary>
/// Body decoders for the card EFs that hold arrays of fixed-size records, reading each record with a
/// <see cref="TachoSpanReader"/>.
/// </summary>
internal static class CardRecordDecoders
{
    /// <summary>Unwraps a nullable real time, falling back to <see cref="DateTime.MinValue"/> for the
    /// <c>MinValue</c>-sentinel policy of <see cref="CardEventRecord"/> and siblings.</summary>
    private static DateTime RequireTimeReal(DateTime? value) => value ?? DateTime.MinValue;

    /// <summary>
    /// Events and faults share the same record reader shape and numeric layout arguments; they
    /// differ only in the model type produced.
    /// </summary>
    internal static List<CardEventRecord> DecodeEvents(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<CardEventRecord>(payload, 0, 24, 1, 4, static (ref TachoSpanReader r) =>
        {
            // The type byte is cast to the enum without a range check, so unknown codes survive as
            // unnamed enum values.
            var type = (EventFaultType)(byte)r.ReadUInt(1);
            var start = r.ReadTimeReal();
            var end = r.ReadTimeReal();
            var vehicle = r.ReadVehicleRegistration(13);
            // Only the start time is forced to non-null via RequireTimeReal; the end time and
            // vehicle stay as read, so a missing end remains null.
            return new CardEventRecord(type, RequireTimeReal(start), end, vehicle);
        }, ef, diagnostics);

    internal static List<CardFaultRecord> DecodeFaults(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<CardFaultRecord>(payload, 0, 24, 1, 4, static (ref TachoSpanReader r) =>
        {
            var type = (EventFaultType)(byte)r.ReadUInt(1);
            var start = r.ReadTimeReal();
            var end = r.ReadTimeReal();
            var vehicle = r.ReadVehicleRegistration(13);
            return new CardFaultRecord(type, RequireTimeReal(start), end, vehicle);
        }, ef, diagnostics);

    /// <summary>
    /// Read as a ring array. The two record size values differ by 17, which is the IA5 VIN length
    /// read only when hasVin is true.
    /// </summary>
    internal static List<CardVehicleRecord> DecodeVehiclesUsed(
        System.ReadOnlySpan<byte> payload, bool hasVin, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeRingArray<CardVehicleRecord>(payload, 2, hasVin ? 48 : 31, 6, 4, (ref TachoSpanReader r) =>
        {
            var odoBegin = r.ReadOdometer();
            var odoEnd = r.ReadOdometer();
            var first = r.ReadTimeReal();
            var last = r.ReadTimeReal();
            var vehicle = r.ReadVehicleRegistration(13);
            // The block counter is stored as two BCD bytes and converted to an integer, not read
            // as a binary value.
            var vuDataBlockCounter = CardBcdHelper.DecodeBcdUInt(r.ReadBytes(2));
            // Without a VIN the record omits those bytes entirely, and the field is null rather
            // than empty.
            var vin = hasVin ? r.ReadIa5(17) : null;
            return new CardVehicleRecord(odoBegin, odoEnd, first, last, vehicle, vuDataBlockCounter, vin);
        }, ef, diagnostics);

    /// <summary>
    /// hasGnss switches both the second and third layout arguments, and the GNSS place is read
    /// after the odometer only in that layout.
    /// </summary>
    internal static List<CardPlaceRecord> DecodePlaces(
        System.ReadOnlySpan<byte> payload, bool hasGnss, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeRingArray<CardPlaceRecord>(payload, hasGnss ? 2 : 1, hasGnss ? 21 : 10, 0, 4, (ref TachoSpanReader r) =>
        {
            var time = r.ReadTimeReal();
            var entryType = (EntryType)(byte)r.ReadUInt(1);
            var country = r.ReadNation();
            var region = (byte)r.ReadUInt(1);
            var odometer = r.ReadOdometer();
            // Place GNSS data is read with authenticated set to false, like EF_GNSS_Places and
            // unlike border crossings.
            var gnss = hasGnss ? r.ReadGnssPlace(false) : null;
            return new CardPlaceRecord(RequireTimeReal(time), entryType, country, region, odometer, gnss);
        }, ef, diagnostics);

    internal static List<CardControlActivityRecord> DecodeControlActivity(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<CardControlActivityRecord>(payload, 0, 46, 1, 4, static (ref TachoSpanReader r) =>
        {
            // Unlike events and places, none of these times pass through RequireTimeReal, so null
            // times reach the record unchanged.
            var type = r.ReadControlType();
            var time = r.ReadTimeReal();
            var card = r.ReadFullCardNumber();
            var vehicle = r.ReadVehicleRegistration(13);
            var downloadPeriodBegin = r.ReadTimeReal();
            var downloadPeriodEnd = r.ReadTimeReal();
            return new CardControlActivityRecord(type, time, card, vehicle, downloadPeriodBegin, downloadPeriodEnd);
        }, ef, diagnostics);

    internal static List<SpecificConditionRecord> DecodeSpecificConditions(
        System.ReadOnlySpan<byte> payload, bool hasPointer, RawCardEf ef, List<TachoDiagnostic> diagnostics)
    {
        // One reader object serves both layouts, because the record bytes are the same and only
        // the array framing differs.
        var reader = new CardRecordReader<SpecificConditionRecord>(static (ref TachoSpanReader r) =>
        {
            var time = r.ReadTimeReal();
            var type = (SpecificConditionType)(byte)r.ReadUInt(1);
            return new SpecificConditionRecord(time, type);
        });
        // With a pointer the array is read as a ring starting from the stored position; without
        // one it is read in stored order.
        return hasPointer
            ? CardArrayDecoder.DecodeRingArray(payload, 2, 5, 0, 4, reader, ef, diagnostics)
            : CardArrayDecoder.DecodeArray(payload, 0, 5, 0, 4, reader, ef, diagnostics);
    }

    /// <summary>
    /// Each record is a TimeReal, manufacturer and device id bytes, and a 4-character IA5 software version: 4 + 1
    /// + 1 + 4 = 10 bytes.
    /// </summary>
    internal static List<CardVehicleUnitRecord> DecodeVehicleUnitsUsed(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<CardVehicleUnitRecord>(payload, 2, 10, 0, 4, static (ref TachoSpanReader r) =>
        {
            // The manufacturer and device id are kept as raw bytes with no enum mapping.
            var time = r.ReadTimeReal();
            var manufacturer = (byte)r.ReadUInt(1);
            var deviceId = (byte)r.ReadUInt(1);
            var softwareVersion = r.ReadIa5(4);
            return new CardVehicleUnitRecord(time, manufacturer, deviceId, softwareVersion);
        }, ef, diagnostics);

    /// <summary>
    /// GNSS places on this EF are read without the authentication status byte, unlike border crossings and
    /// load/unload operations.
    /// </summary>
    internal static List<CardGnssPlaceRecord> DecodeGnssPlaces(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<CardGnssPlaceRecord>(payload, 2, 18, 0, 4, static (ref TachoSpanReader r) =>
        {
            var time = r.ReadTimeReal();
            // Named argument form of the same flag passed positionally below; false reads the
            // shorter place layout.
            var gnss = r.ReadGnssPlace(authenticated: false);
            var odometer = r.ReadOdometer();
            return new CardGnssPlaceRecord(time, gnss, odometer);
        }, ef, diagnostics);

    /// <summary>
    /// The nations are read before the GNSS place, so the record starts with country data rather
    /// than a time.
    /// </summary>
    internal static List<BorderCrossingRecord> DecodeBorderCrossings(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<BorderCrossingRecord>(payload, 2, 17, 2, 4, static (ref TachoSpanReader r) =>
        {
            var countryLeft = r.ReadNation();
            var countryEntered = r.ReadNation();
            var place = r.ReadGnssPlace(true);
            var odometer = r.ReadOdometer();
            return new BorderCrossingRecord(countryLeft, countryEntered, place, odometer);
        }, ef, diagnostics);

    /// <summary>
    /// The operation type byte comes between the time and the place, so the place is read one byte
    /// later than in border crossings.
    /// </summary>
    internal static List<LoadUnloadRecord> DecodeLoadUnload(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<LoadUnloadRecord>(payload, 2, 20, 0, 4, static (ref TachoSpanReader r) =>
        {
            var time = r.ReadTimeReal();
            var op = (OperationType)(byte)r.ReadUInt(1);
            var place = r.ReadGnssPlace(true);
            var odometer = r.ReadOdometer();
            return new LoadUnloadRecord(time, op, place, odometer);
        }, ef, diagnostics);

    /// <summary>
    /// Same numeric layout arguments as both authentication EFs; only the meaning of the second
    /// field differs.
    /// </summary>
    internal static List<LoadTypeEntryRecord> DecodeLoadTypeEntries(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<LoadTypeEntryRecord>(payload, 2, 5, 0, 4, static (ref TachoSpanReader r) =>
        {
            var time = r.ReadTimeReal();
            var loadType = (LoadType)(byte)r.ReadUInt(1);
            return new LoadTypeEntryRecord(time, loadType);
        }, ef, diagnostics);

    /// <summary>
    /// The status byte is cast straight to PositionAuthenticationStatus, so unknown values are kept
    /// unnamed rather than rejected.
    /// </summary>
    internal static List<PlaceAuthenticationRecord> DecodePlacesAuthentication(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<PlaceAuthenticationRecord>(payload, 2, 5, 0, 4, static (ref TachoSpanReader r) =>
        {
            var time = r.ReadTimeReal();
            var status = (PositionAuthenticationStatus)(byte)r.ReadUInt(1);
            return new PlaceAuthenticationRecord(time, status);
        }, ef, diagnostics);

    /// <summary>
    /// Identical layout to DecodePlacesAuthentication, producing a separate record type for the
    /// GNSS places EF.
    /// </summary>
    internal static List<GnssAuthenticationRecord> DecodeGnssPlacesAuthentication(
        System.ReadOnlySpan<byte> payload, RawCardEf ef, List<TachoDiagnostic> diagnostics) =>
        CardArrayDecoder.DecodeArray<GnssAuthenticationRecord>(payload, 2, 5, 0, 4, static (ref TachoSpanReader r) =>
        {
            var time = r.ReadTimeReal();
            var status = (PositionAuthenticationStatus)(byte)r.ReadUInt(1);
            return new GnssAuthenticationRecord(time, status);
        }, ef, diagnostics);
}
