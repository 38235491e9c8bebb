/*
 * Static decoders turn fixed-layout card file payloads into model records. Each method builds a
 * fresh TachoSpanReader over its payload and reads fields strictly in sequence, so every field's
 * offset depends on the widths of all earlier reads. The methods share no state. The caller picks
 * the method that matches the file and, for application identification, says whether the card is
 * second generation.
 */
using TachoFile.Model;
using TachoFile.Model.Card;

namespace TachoFile.Decoding;

/// <summary>ICC + chip + identification + driving licence + last-card + current-use + application identification.</summary>
internal static class CardScalarDecoders
{
    internal static CardIcc DecodeIcc(ReadOnlySpan<byte> payload)
    {
        var r = new TachoSpanReader(payload);
        byte clockStop = (byte)r.ReadUInt(1);
        var serial = r.ReadExtendedSerial();
        string approvalNumber = r.ReadIa5(8);
        byte personaliserId = (byte)r.ReadUInt(1);
        // C# evaluates arguments left to right, so the 5-byte block is read before the 2-byte
        // block; swapping the arguments would swap which bytes land in which field. ToArray copies
        // each span so the record does not hold a view into the payload.
        return new CardIcc(clockStop, serial, approvalNumber,
            personaliserId, r.ReadBytes(5).ToArray(), r.ReadBytes(2).ToArray());
    }

    internal static CardChipIdentification DecodeChipIdentification(ReadOnlySpan<byte> payload)
    {
        var r = new TachoSpanReader(payload);
        // The first 4-byte block is read before the second, following argument order.
        return new CardChipIdentification(
            r.ReadBytes(4).ToArray(), r.ReadBytes(4).ToArray());
    }

    internal static CardIdentification DecodeIdentification(ReadOnlySpan<byte> payload)
    {
        var r = new TachoSpanReader(payload);
        var nation = r.ReadNation();
        string numBase = r.ReadIa5(14);
        string numRep = r.ReadIa5(1);
        string numSeq = r.ReadIa5(1);
        // The three parts are joined with no separator, so a 14-character base and two single
        // characters give a card number of up to 16 characters.
        string cardNumber = numBase + numRep + numSeq;
        string authority = r.ReadName(35);
        // Three consecutive time values are read: issue, start of validity, end of validity. Their
        // order must not change.
        var issued = r.ReadTimeReal();
        var validBegin = r.ReadTimeReal();
        var validEnd = r.ReadTimeReal();
        string holderSurname = r.ReadName(35);
        string holderFirstNames = r.ReadName(35);
        // The birth date uses the reader's BCD date format, not the time format used above.
        var birth = r.ReadBcdDate();
        string preferredLang = r.ReadIa5(2);
        return new CardIdentification(nation, cardNumber, authority,
            issued, validBegin, validEnd, holderSurname, holderFirstNames,
            birth, preferredLang);
    }

    internal static DrivingLicenceInfo DecodeDrivingLicenceInfo(ReadOnlySpan<byte> payload)
    {
        var r = new TachoSpanReader(payload);
        string authority = r.ReadName(35);
        var nation = r.ReadNation();
        string value = r.ReadIa5(16);
        return new DrivingLicenceInfo(authority, nation, value);
    }

    /// <summary>
    /// The payload holds a single time value, returned as the reader yields it, including a null
    /// result.
    /// </summary>
    internal static DateTime? DecodeLastCardDownload(ReadOnlySpan<byte> payload)
    {
        var r = new TachoSpanReader(payload);
        return r.ReadTimeReal();
    }

    internal static CardCurrentUse DecodeCurrentUse(ReadOnlySpan<byte> payload)
    {
        var r = new TachoSpanReader(payload);
        var ts = r.ReadTimeReal();
        var vrn = r.ReadVehicleRegistration(13);
        return new CardCurrentUse(ts, vrn);
    }

    internal static CardApplicationIdentification DecodeApplicationIdentification(
        ReadOnlySpan<byte> payload, bool isGen2)
    {
        var r = new TachoSpanReader(payload);
        // The byte is cast straight to EquipmentType, so an unknown value becomes an undefined
        // enum value rather than an error.
        var equipType = (EquipmentType)(byte)r.ReadUInt(1);
        var structureVersion = r.ReadStructureVersion();
        byte nbEvents = (byte)r.ReadUInt(1);
        byte nbFaults = (byte)r.ReadUInt(1);
        ushort activityStructureLength = (ushort)r.ReadUInt(2);
        ushort vehicleRecords = (ushort)r.ReadUInt(2);
        // Both layouts share the header above. After it, Gen-2 reads four 2-byte counters (8
        // bytes), while Gen-1 reads one byte.
        if (isGen2)
        {
            ushort placeRecords = (ushort)r.ReadUInt(2);
            ushort gnssRecords = (ushort)r.ReadUInt(2);
            ushort specificConditionRecords = (ushort)r.ReadUInt(2);
            ushort vehicleUnitRecords = (ushort)r.ReadUInt(2);
            return new CardApplicationIdentification(equipType, structureVersion,
                nbEvents, nbFaults, activityStructureLength, vehicleRecords,
                placeRecords, gnssRecords, specificConditionRecords,
                vehicleUnitRecords);
        }
        else
        {
            // Gen-1 holds a single 1-byte place records value.
            ushort placeRecords = (ushort)r.ReadUInt(1);
            // The single Gen-1 value goes in the slot Gen-2 uses for place records, and the
            // other three stay zero.
            return new CardApplicationIdentification(equipType, structureVersion,
                nbEvents, nbFaults, activityStructureLength, vehicleRecords,
                placeRecords, default, default, default);
        }
    }

    internal static CardApplicationIdentificationV2 DecodeApplicationIdentificationV2(
        ReadOnlySpan<byte> payload)
    {
        var r = new TachoSpanReader(payload);
        // Five consecutive 2-byte unsigned values (10 bytes in all) are read and passed to the
        // constructor in the same order.
        ushort lengthOfFollowingData = (ushort)r.ReadUInt(2);
        ushort borderCrossingRecords = (ushort)r.ReadUInt(2);
        ushort loadUnloadRecords = (ushort)r.ReadUInt(2);
        ushort loadTypeEntryRecords = (ushort)r.ReadUInt(2);
        ushort vuConfigurationLengthRange = (ushort)r.ReadUInt(2);
        return new CardApplicationIdentificationV2(lengthOfFollowingData, borderCrossingRecords, loadUnloadRecords, loadTypeEntryRecords, vuConfigurationLengthRange);
    }
}
