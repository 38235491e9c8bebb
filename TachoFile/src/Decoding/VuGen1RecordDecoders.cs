/*
 * Decodes fixed-layout Gen1 vehicle-unit records, one record per call, by reading each field in
 * layout order from a TachoSpanReader passed by ref. Because the reader is passed by ref, each
 * read moves the caller's own position, so the next call starts on the following record. The
 * methods share no state. Each one expects the reader to sit on the first byte of its record and
 * leaves it just past the last. Fields the Gen1 layouts do not carry are filled with null or empty
 * memory when the model records are built, and several enum fields are cast from raw bytes without
 * range checks.
 */
namespace TachoFile.Decoding;

using TachoFile.Model;
using TachoFile.Model.Card;
using TachoFile.Model.Vu;

/// <summary>Per-record decoders for Gen1 VU Type 7765 elementary files. Pure decoding only — no IO.</summary>
internal static class VuGen1RecordDecoders
{
    /// <summary>VIN + vehicle registration, 17+13 bytes.</summary>
    internal static (string Vin, VehicleRegistration Registration) DecodeVinAndRegistration(ref TachoSpanReader r)
    {
        // Consumes 17 + 13 = 30 bytes in total, and the VIN must be read first because the
        // registration begins right after its 17th byte.
        string vin = r.ReadIa5(17);
        VehicleRegistration reg = r.ReadVehicleRegistration(13);
        return (vin, reg);
    }

    /// <summary>Gen1 download activity (Type 7765): TimeReal + FullCardNumber + Name.</summary>
    internal static VuDownloadActivityData DecodeDownloadActivity(ref TachoSpanReader r)
    {
        DateTime? downloadingTime = r.ReadTimeReal();
        FullCardNumber fullCardNumber = r.ReadFullCardNumber();
        string? name = r.ReadName(35);
        return new VuDownloadActivityData(downloadingTime, fullCardNumber, name);
    }

    /// <summary>Gen1 company lock/unlock record (Type 7765): two TimeReal + two Name + FullCardNumber.</summary>
    internal static VuCompanyLockRecord DecodeCompanyLock(ref TachoSpanReader r)
    {
        // Entry precedes exit and name precedes address, and each pair shares one type and width,
        // so a swapped pair of reads would decode without error but store the values under the
        // wrong fields.
        DateTime? entryTime = r.ReadTimeReal();
        DateTime? exitTime = r.ReadTimeReal();
        string? companyName = r.ReadName(35);
        string? companyAddress = r.ReadName(35);
        FullCardNumber fullCardNumber = r.ReadFullCardNumber();
        return new VuCompanyLockRecord(entryTime, exitTime, companyName, companyAddress, fullCardNumber);
    }

    /// <summary>Gen1 control activity (Type 7765): ControlType + TimeReal + FullCardNumber + two TimeReal.</summary>
    internal static VuControlActivityRecord DecodeControlActivity(ref TachoSpanReader r)
    {
        ControlType controlType = r.ReadControlType();
        DateTime? controlTimeField = r.ReadTimeReal();
        // The controller card number sits between the control time and the download period, so
        // both period times are correct only after it has been consumed.
        FullCardNumber controllerCardNumber = r.ReadFullCardNumber();
        DateTime? downloadPeriodBegin = r.ReadTimeReal();
        DateTime? downloadPeriodEnd = r.ReadTimeReal();
        return new VuControlActivityRecord(controlType, controlTimeField, controllerCardNumber, downloadPeriodBegin, downloadPeriodEnd);
    }

    /// <summary>Gen1 card ins/withdrawal (Gen1 layout): 2 Name + FullCardNumber + 2 TimeReal + Odometer + CardSlotNumber + TimeReal + Odometer + VRN + TimeReal + ManualInputFlag.</summary>
    internal static VuCardIwRecord DecodeCardIw(ref TachoSpanReader r)
    {
        string? cardHolderSurname = r.ReadName(35);
        string? cardHolderFirstNames = r.ReadName(35);
        FullCardNumber fullCardNumber = r.ReadFullCardNumber();
        DateTime? cardExpiryDate = r.ReadTimeReal();
        DateTime? cardInsertionTime = r.ReadTimeReal();
        uint insertionOdometerValue = r.ReadOdometer();
        // Casting the byte to CardSlot performs no validation, so a value outside the defined
        // members still yields a CardSlot.
        CardSlot cardSlotNumber = (CardSlot)r.ReadUInt(1);
        DateTime? cardWithdrawalTime = r.ReadTimeReal();
        uint withdrawalOdometerValue = r.ReadOdometer();
        VehicleRegistration previousVehicleRegistration = r.ReadVehicleRegistration(13);
        DateTime? previousVehicleWithdrawalTime = r.ReadTimeReal();
        byte manualInputFlag = (byte)r.ReadUInt(1);
        // The null fills a VuCardIwRecord field that this Gen1 layout has no bytes for, while the
        // other arguments keep layout order.
        return new VuCardIwRecord(cardHolderSurname, cardHolderFirstNames, fullCardNumber, cardExpiryDate, cardInsertionTime,
            insertionOdometerValue, cardSlotNumber, cardWithdrawalTime, withdrawalOdometerValue,
            previousVehicleRegistration, previousVehicleWithdrawalTime, null, manualInputFlag);
    }

    /// <summary>Gen1 Place record: FullCardNumber + TimeReal + EntryType + Nation + Region + Odometer.</summary>
    internal static VuPlaceRecord DecodePlace(ref TachoSpanReader r)
    {
        FullCardNumber fullCardNumber = r.ReadFullCardNumber();
        DateTime? entryTime = r.ReadTimeReal();
        EntryType entryTypeDailyWorkPeriod = (EntryType)r.ReadUInt(1);
        NationNumeric dailyWorkPeriodCountry = r.ReadNation();
        byte dailyWorkPeriodRegion = (byte)r.ReadUInt(1);
        uint vehicleOdometerValue = r.ReadOdometer();
        // The cast gives the null argument the GnssPlaceRecord? type, and Gen1 place records carry
        // no GNSS position.
        return new VuPlaceRecord(fullCardNumber, entryTime, entryTypeDailyWorkPeriod, dailyWorkPeriodCountry, dailyWorkPeriodRegion, vehicleOdometerValue, (GnssPlaceRecord?)null);
    }

    /// <summary>SpecificConditionRecord = TimeReal + SpecificConditionType = 5 bytes.</summary>
    internal static SpecificConditionRecord DecodeSpecificCondition(ref TachoSpanReader r)
    {
        // The 5-byte total in the summary means TimeReal takes 4 bytes here, leaving 1 byte for
        // the condition type.
        DateTime? entryTime = r.ReadTimeReal();
        SpecificConditionType conditionType = (SpecificConditionType)r.ReadUInt(1);
        return new SpecificConditionRecord(entryTime, conditionType);
    }

    /// <summary>
    /// Gen1 VuEventData / VuFaultData record:
    ///   EventFaultType    1
    ///   EventFaultRecordPurpose 1
    ///   EventBeginTime (TimeReal)
    ///   EventEndTime (TimeReal)
    ///   Driver/Co-driver card numbers: 4 × FullCardNumber
    ///   SimilarEvents (1 byte, only when present)
    /// </summary>
    internal static VuEventRecord DecodeEventOrFault(ref TachoSpanReader r, bool hasSimilarEvents)
    {
        // The type byte is kept raw and cast to EventFaultType only when the record is built, with
        // no range check.
        byte typeVal = (byte)r.ReadUInt(1);
        EventFaultRecordPurpose purpose = (EventFaultRecordPurpose)r.ReadUInt(1);
        DateTime? beginTime = r.ReadTimeReal();
        DateTime? endTime = r.ReadTimeReal();
        // The four card numbers come in the order driver begin, co-driver begin, driver end,
        // co-driver end, and reading them in any other order would attach each number to the wrong
        // slot or moment.
        FullCardNumber driverSlotBegin = r.ReadFullCardNumber();
        FullCardNumber coDriverSlotBegin = r.ReadFullCardNumber();
        FullCardNumber driverSlotEnd = r.ReadFullCardNumber();
        FullCardNumber coDriverSlotEnd = r.ReadFullCardNumber();
        // Only the caller knows whether SimilarEvents is stored. When the flag is false, no byte
        // is consumed and the value stays null, so a wrong flag shifts every following record by
        // one byte.
        byte? similar = hasSimilarEvents ? (byte?)r.ReadUInt(1) : null;
        // The trailing null and empty memory fill model fields that this Gen1 layout does not
        // contain.
        return new VuEventRecord((EventFaultType)typeVal, purpose, beginTime, endTime,
            driverSlotBegin, coDriverSlotBegin, driverSlotEnd, coDriverSlotEnd, similar, null, System.ReadOnlyMemory<byte>.Empty);
    }

    /// <summary>
    /// Reads 4 + 4 + 1 = 9 bytes: two TimeReal values and a one-byte check count, so at most 255
    /// checks can be represented.
    /// </summary>
    internal static VuOverSpeedingControlData DecodeOverSpeedingControl(ref TachoSpanReader r)
    {
        DateTime? lastCheckTime = r.ReadTimeReal();
        DateTime? firstCheckAfterSince = r.ReadTimeReal();
        byte numberOfChecks = (byte)r.ReadUInt(1);
        return new VuOverSpeedingControlData(lastCheckTime, firstCheckAfterSince, numberOfChecks);
    }

    /// <summary>
    /// Unlike DecodeEventOrFault, this layout always ends with a SimilarEvents byte and holds a
    /// single card number after the two one-byte speeds, each limited to 0–255.
    /// </summary>
    internal static VuOverSpeedingEventRecord DecodeOverSpeedingEvent(ref TachoSpanReader r)
    {
        byte etype = (byte)r.ReadUInt(1);
        EventFaultRecordPurpose purpose = (EventFaultRecordPurpose)r.ReadUInt(1);
        DateTime? beginTime = r.ReadTimeReal();
        DateTime? endTime = r.ReadTimeReal();
        byte maxSpeed = (byte)r.ReadUInt(1);
        byte avgSpeed = (byte)r.ReadUInt(1);
        FullCardNumber cardNum = r.ReadFullCardNumber();
        byte similarEvents = (byte)r.ReadUInt(1);
        return new VuOverSpeedingEventRecord((EventFaultType)etype, purpose,
            beginTime, endTime, maxSpeed, avgSpeed, cardNum, similarEvents);
    }

    /// <summary>
    /// Same two-time, two-name, card-number shape as DecodeCompanyLock, read in the order old time,
    /// new time, workshop name, workshop address, card.
    /// </summary>
    internal static VuTimeAdjustmentRecord DecodeTimeAdjustment(ref TachoSpanReader r)
    {
        DateTime? oldTime = r.ReadTimeReal();
        DateTime? newTime = r.ReadTimeReal();
        string? workshopName = r.ReadName(35);
        string? workshopAddress = r.ReadName(35);
        FullCardNumber cardNum = r.ReadFullCardNumber();
        return new VuTimeAdjustmentRecord(oldTime, newTime, workshopName, workshopAddress, cardNum);
    }

    /// <summary>
    /// Each block is a 4-byte TimeReal followed by 60 speed bytes, 64 bytes in all.
    /// </summary>
    internal static VuDetailedSpeedBlock DecodeDetailedSpeedBlock(ref TachoSpanReader r)
    {
        DateTime? speedBlockTime = r.ReadTimeReal();
        // ToArray copies the 60 bytes, so the block's speeds no longer depend on the reader's
        // underlying buffer once decoding moves on.
        byte[] speeds = r.ReadBytes(60).ToArray();
        return new VuDetailedSpeedBlock(speedBlockTime, speeds);
    }

    /// <summary>Gen1 identification (Type 7765): 2 Name + IA5(16) + ExtendedSerialNumber + IA5(4) + 2 TimeReal + IA5(8).</summary>
    internal static VuIdentificationRecord DecodeIdentification(ref TachoSpanReader r)
    {
        string? manufacturerName = r.ReadName(35);
        string? manufacturerAddress = r.ReadName(35);
        string? partNumber = r.ReadIa5(16);
        ExtendedSerialNumber serialNum = r.ReadExtendedSerial();
        string? softwareVersion = r.ReadIa5(4);
        DateTime? softwareInstallDate = r.ReadTimeReal();
        DateTime? manufacturingDate = r.ReadTimeReal();
        string? approvalNumber = r.ReadIa5(8);
        // The two trailing nulls fill model fields that this layout has no bytes for.
        return new VuIdentificationRecord(manufacturerName, manufacturerAddress, partNumber,
            serialNum, softwareVersion, softwareInstallDate, manufacturingDate, approvalNumber, null, null);
    }

    /// <summary>VuSensorPairedRecord: ExtendedSerialNumber + ApprovalNumber + FirstPairingTime.</summary>
    internal static VuSensorPairedRecord DecodeSensorPaired(ref TachoSpanReader r)
    {
        ExtendedSerialNumber serial = r.ReadExtendedSerial();
        // The approval number is an 8-character IA5 field, the same width DecodeIdentification
        // reads for its approval number.
        string? approval = r.ReadIa5(8);
        DateTime? pairingTime = r.ReadTimeReal();
        return new VuSensorPairedRecord(serial, approval, pairingTime);
    }

    /// <summary>Gen1 calibration (Type 7765).</summary>
    internal static VuCalibrationRecord DecodeCalibration(ref TachoSpanReader r)
    {
        // The purpose byte is cast to CalibrationPurpose only at construction, without a range
        // check.
        byte purpose = (byte)r.ReadUInt(1);
        string? workshopName = r.ReadName(35);
        string? workshopAddress = r.ReadName(35);
        FullCardNumber workshopCard = r.ReadFullCardNumber();
        DateTime? cardExpiry = r.ReadTimeReal();
        string? vin = r.ReadIa5(17);
        VehicleRegistration reg = r.ReadVehicleRegistration(13);
        // Each of the three 2-byte values is read as an unsigned integer and narrowed to ushort,
        // which holds any 2-byte value without loss.
        ushort wVehicleCharacteristic = (ushort)r.ReadUInt(2);
        ushort kConstant = (ushort)r.ReadUInt(2);
        ushort lTyreCircumference = (ushort)r.ReadUInt(2);
        string? tyreSize = r.ReadIa5(15);
        byte authorisedSpeed = (byte)r.ReadUInt(1);
        // The old odometer value precedes the new one in the layout. Swapping these reads would
        // silently exchange the two values, since both have the same type and size.
        uint oldOdometer = r.ReadOdometer();
        uint newOdometer = r.ReadOdometer();
        // These three times follow both odometers, in the order old, new, next.
        DateTime? oldTime = r.ReadTimeReal();
        DateTime? newTime = r.ReadTimeReal();
        DateTime? nextCalibration = r.ReadTimeReal();
        // The trailing empty memory fills a model field that this Gen1 calibration layout does not
        // contain.
        return new VuCalibrationRecord((CalibrationPurpose)purpose, workshopName, workshopAddress,
            workshopCard, cardExpiry, vin, reg, wVehicleCharacteristic, kConstant, lTyreCircumference,
            tyreSize, authorisedSpeed, oldOdometer, newOdometer, oldTime, newTime, nextCalibration, System.ReadOnlyMemory<byte>.Empty);
    }
}
