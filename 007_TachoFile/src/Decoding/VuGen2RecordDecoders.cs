using System;
using TachoFile.Model;
using TachoFile.Model.Card;
using TachoFile.Model.Vu;
using TachoFile.Raw;

namespace TachoFile.Decoding;

/// <summary>
/// Shared, stateless per-record-type decoders for VU data file records.
/// They must stay free of I/O and file-wide state.
/// </summary>
internal static class VuGen2RecordDecoders
{
    internal static DateTime? DecodeTimeReal(ref TachoSpanReader r) => r.ReadTimeReal();

    internal static uint DecodeOdometer(ref TachoSpanReader r) => r.ReadOdometer();

    internal static string? DecodeVin(ref TachoSpanReader r) => r.ReadIa5(17);

    internal static VehicleRegistration DecodeFullRegistration(ref TachoSpanReader r) => r.ReadVehicleRegistration(13);

    /// <summary>
    /// Reads only the 13-byte name, with no nation before it. The nation is therefore fixed at
    /// NoInformation, and a null name becomes an empty string.
    /// </summary>
    internal static VehicleRegistration DecodeBareRegistration(ref TachoSpanReader r) =>
        new(NationNumeric.NoInformation, r.ReadName(13) ?? string.Empty);

    /// <summary>
    /// The begin time comes before the end time in the record. Swapping the two reads would swap
    /// the tuple fields.
    /// </summary>
    internal static (DateTime? From, DateTime? To) DecodeDownloadablePeriod(ref TachoSpanReader r)
    {
        var from = r.ReadTimeReal();
        var to = r.ReadTimeReal();
        return (from, to);
    }

    internal static CardSlotsStatus DecodeCardSlots(ref TachoSpanReader r) => r.ReadCardSlots();

    internal static ActivityChange DecodeActivityChange(ref TachoSpanReader r) => r.ReadActivityChange();

    internal static SpecificConditionRecord DecodeSpecificCondition(ref TachoSpanReader r)
    {
        var t = r.ReadTimeReal();
        // Casting a raw byte to an enum keeps values that have no named member, so unknown codes
        // pass through without error.
        var type = (SpecificConditionType)r.ReadUInt(1);
        return new SpecificConditionRecord(t, type);
    }

    internal static VuDownloadActivityData DecodeDownloadActivity(ref TachoSpanReader r)
    {
        var download = r.ReadTimeReal();
        var downloaderCard = r.ReadFullCardNumberAndGeneration();
        var company = r.ReadName(35);
        return new VuDownloadActivityData(download, downloaderCard, company);
    }

    internal static VuCompanyLockRecord DecodeCompanyLock(ref TachoSpanReader r)
    {
        var lockIn = r.ReadTimeReal();
        var lockOut = r.ReadTimeReal();
        var company = r.ReadName(35);
        var workshop = r.ReadName(35);
        var workshopCard = r.ReadFullCardNumberAndGeneration();
        return new VuCompanyLockRecord(lockIn, lockOut, company, workshop, workshopCard);
    }

    internal static VuControlActivityRecord DecodeControlActivity(ref TachoSpanReader r)
    {
        var controlType = r.ReadControlType();
        var time = r.ReadTimeReal();
        var controllerCard = r.ReadFullCardNumberAndGeneration();
        var downloadPeriodBegin = r.ReadTimeReal();
        var downloadPeriodEnd = r.ReadTimeReal();
        return new VuControlActivityRecord(controlType, time, controllerCard, downloadPeriodBegin, downloadPeriodEnd);
    }

    /// <summary>
    /// The layout depends on hasSimilarEvents. When it is false, no similar-events byte is read,
    /// the record is one byte shorter and the similar value is null. Every read advances the
    /// reader, so the order of reads here is the byte order of the record.
    /// </summary>
    internal static VuEventRecord DecodeEventOrFault(ref TachoSpanReader r, bool hasSimilarEvents)
    {
        var eventFaultType = (EventFaultType)r.ReadUInt(1);
        var purpose = (EventFaultRecordPurpose)r.ReadUInt(1);
        var start = r.ReadTimeReal();
        var end = r.ReadTimeReal();
        // All four card fields are always read, whether or not a card was involved.
        var c1 = r.ReadFullCardNumberAndGeneration();
        var c2 = r.ReadFullCardNumberAndGeneration();
        var c3 = r.ReadFullCardNumberAndGeneration();
        var c4 = r.ReadFullCardNumberAndGeneration();
        byte? similar = hasSimilarEvents ? (byte?)r.ReadUInt(1) : null;
        var eventInfo = (byte)r.ReadUInt(1);
        // The last three bytes are kept raw and are not interpreted.
        var unexpected = r.ReadBytes(3).ToArray();
        return new VuEventRecord(
            eventFaultType, purpose, start, end, c1, c2, c3, c4, similar, eventInfo, unexpected);
    }

    internal static VuOverSpeedingControlData DecodeOverSpeedingControl(ref TachoSpanReader r)
    {
        // The last control time comes before the first overspeeding time in the record, so this
        // read order must not be swapped.
        var last = r.ReadTimeReal();
        var first = r.ReadTimeReal();
        var limit = (byte)r.ReadUInt(1);
        return new VuOverSpeedingControlData(last, first, limit);
    }

    internal static VuOverSpeedingEventRecord DecodeOverSpeedingEvent(ref TachoSpanReader r)
    {
        var eventFaultType = (EventFaultType)r.ReadUInt(1);
        var purpose = (EventFaultRecordPurpose)r.ReadUInt(1);
        var start = r.ReadTimeReal();
        var end = r.ReadTimeReal();
        var maxSpeed = (byte)r.ReadUInt(1);
        var avgSpeed = (byte)r.ReadUInt(1);
        var card = r.ReadFullCardNumberAndGeneration();
        var similar = (byte)r.ReadUInt(1);
        return new VuOverSpeedingEventRecord(eventFaultType, purpose, start, end, maxSpeed, avgSpeed, card, similar);
    }

    internal static VuTimeAdjustmentRecord DecodeTimeAdjustment(ref TachoSpanReader r)
    {
        var oldTime = r.ReadTimeReal();
        var newTime = r.ReadTimeReal();
        var oldName = r.ReadName(35);
        var newName = r.ReadName(35);
        var card = r.ReadFullCardNumberAndGeneration();
        return new VuTimeAdjustmentRecord(oldTime, newTime, oldName, newName, card);
    }

    internal static VuPowerSupplyInterruptionRecord DecodePowerSupplyInterruption(ref TachoSpanReader r)
    {
        var eventFaultType = (EventFaultType)r.ReadUInt(1);
        var purpose = (EventFaultRecordPurpose)r.ReadUInt(1);
        var start = r.ReadTimeReal();
        var end = r.ReadTimeReal();
        var c1 = r.ReadFullCardNumberAndGeneration();
        var c2 = r.ReadFullCardNumberAndGeneration();
        var c3 = r.ReadFullCardNumberAndGeneration();
        var c4 = r.ReadFullCardNumberAndGeneration();
        var unexpected = (byte)r.ReadUInt(1);
        return new VuPowerSupplyInterruptionRecord(
            eventFaultType, purpose, start, end, c1, c2, c3, c4, unexpected);
    }

    internal static VuDetailedSpeedBlock DecodeDetailedSpeedBlock(ref TachoSpanReader r)
    {
        var oldestSequence = r.ReadTimeReal();
        var rawSpeeds = r.ReadBytes(60).ToArray();
        return new VuDetailedSpeedBlock(oldestSequence, rawSpeeds);
    }

    /// <summary>
    /// approvalLength sets the width of the approval field, so it must match the layout of the
    /// record being decoded. Every later field shifts with it.
    /// </summary>
    internal static VuIdentificationRecord DecodeIdentification(ref TachoSpanReader r, int approvalLength)
    {
        var manufacturerName = r.ReadName(35);
        var manufacturerAddress = r.ReadName(35);
        var partNumber = r.ReadIa5(16);
        var serial = r.ReadExtendedSerial();
        var software = r.ReadIa5(4);
        var calibrationDate = r.ReadTimeReal();
        var firstUse = r.ReadTimeReal();
        // A length of zero or less is read as one byte. For example, approvalLength 0 reads a
        // one-byte approval field.
        var approval = r.ReadIa5(Math.Max(1, approvalLength));
        var cardDownload = (byte)r.ReadUInt(1);
        var approvalPad = (byte)r.ReadUInt(1);

        return new VuIdentificationRecord(
            manufacturerName, manufacturerAddress, partNumber, serial, software,
            calibrationDate, firstUse, approval,
            cardDownload, approvalPad);
    }

    internal static VuSensorPairedRecord DecodeSensorPaired(ref TachoSpanReader r, int approvalLength)
    {
        var serial = r.ReadExtendedSerial();
        var approval = r.ReadIa5(approvalLength);
        var time = r.ReadTimeReal();
        return new VuSensorPairedRecord(serial, approval, time);
    }

    internal static VuCalibrationRecord DecodeCalibration(ref TachoSpanReader r)
    {
        var purpose = (CalibrationPurpose)r.ReadUInt(1);
        var workshopName = r.ReadName(35);
        var workshopAddress = r.ReadName(35);
        // Unlike the other decoders here, the workshop card is read without its generation.
        var workshopCard = r.ReadFullCardNumber();
        var calibrationTime = r.ReadTimeReal();
        var vin = r.ReadIa5(17);
        var vehicleReg = r.ReadVehicleRegistration(13);
        var wVehicle = (ushort)r.ReadUInt(2);
        var wConst = (ushort)r.ReadUInt(2);
        var kConst = (ushort)r.ReadUInt(2);
        var lTyre = r.ReadIa5(15);
        var tyreSizePad = (byte)r.ReadUInt(1);
        var authentication = r.ReadOdometer();
        var userOldest = r.ReadOdometer();
        var outAfter = r.ReadTimeReal();
        var inAfter = r.ReadTimeReal();
        var nextCalibration = r.ReadTimeReal();
        // Bytes beyond the known fields are kept, for example when the block's record size is
        // larger than expected. A record that was consumed exactly yields an empty array.
        var rest = r.Remaining > 0 ? r.ReadBytes(r.Remaining).ToArray() : Array.Empty<byte>();

        return new VuCalibrationRecord(
            purpose, workshopName, workshopAddress, workshopCard,
            calibrationTime, vin, vehicleReg,
            wVehicle, wConst, kConst, lTyre, tyreSizePad,
            authentication, userOldest,
            outAfter, inAfter, nextCalibration, rest);
    }

    internal static VuCardIwRecord DecodeCardIw(ref TachoSpanReader r)
    {
        var holder = r.ReadName(35);
        var holderTitle = r.ReadName(35);
        var cardNumber = r.ReadFullCardNumberAndGeneration();
        var expiryDate = r.ReadTimeReal();
        var insertion = r.ReadTimeReal();
        var wVehicle = r.ReadOdometer();
        var slot = (CardSlot)r.ReadUInt(1);
        var withdrawal = r.ReadTimeReal();
        var recordedDistance = r.ReadOdometer();
        var vehicleReg = r.ReadVehicleRegistration(13);
        var vuLastDownload = r.ReadTimeReal();
        var driverLastDownload = (byte)r.ReadUInt(1);
        var iwPad = (byte)r.ReadUInt(1);

        return new VuCardIwRecord(
            holder, holderTitle, cardNumber,
            expiryDate, insertion, wVehicle,
            slot, withdrawal, recordedDistance,
            vehicleReg, vuLastDownload,
            driverLastDownload, iwPad);
    }

    /// <summary>
    /// authenticatedGnss selects the GNSS place layout. The caller must pass the form its record
    /// type uses, or every field after it is misread.
    /// </summary>
    internal static VuPlaceRecord DecodePlace(ref TachoSpanReader r, bool authenticatedGnss)
    {
        var card = r.ReadFullCardNumberAndGeneration();
        var timestamp = r.ReadTimeReal();
        var entryType = (EntryType)r.ReadUInt(1);
        var nation = r.ReadNation();
        var region = (byte)r.ReadUInt(1);
        var odometer = r.ReadOdometer();
        var gnssPlace = r.ReadGnssPlace(authenticatedGnss);
        return new VuPlaceRecord(card, timestamp, entryType, nation, region, odometer, gnssPlace);
    }

    internal static VuGnssRecord DecodeGnssCd(ref TachoSpanReader r, bool authenticatedGnss)
    {
        var time = r.ReadTimeReal();
        var driverCard = r.ReadFullCardNumberAndGeneration();
        var coDriverCard = r.ReadFullCardNumberAndGeneration();
        var gnssPlace = r.ReadGnssPlace(authenticatedGnss);
        var odometer = r.ReadOdometer();
        return new VuGnssRecord(time, driverCard, coDriverCard, gnssPlace, odometer);
    }

    internal static VuBorderCrossingRecord DecodeBorderCrossing(ref TachoSpanReader r)
    {
        var driverCard = r.ReadFullCardNumberAndGeneration();
        var coDriverCard = r.ReadFullCardNumberAndGeneration();
        var entrying = r.ReadNation();
        var leaving = r.ReadNation();
        // Border crossings always use the authenticated GNSS place form.
        var gnssPlace = r.ReadGnssPlace(true);
        var odometer = r.ReadOdometer();
        return new VuBorderCrossingRecord(driverCard, coDriverCard, entrying, leaving, gnssPlace, odometer);
    }

    internal static VuLoadUnloadRecord DecodeLoadUnload(ref TachoSpanReader r)
    {
        var timestamp = r.ReadTimeReal();
        var operationType = (OperationType)r.ReadUInt(1);
        var driverCard = r.ReadFullCardNumberAndGeneration();
        var coDriverCard = r.ReadFullCardNumberAndGeneration();
        // Load and unload records also always use the authenticated GNSS place form.
        var gnssPlace = r.ReadGnssPlace(true);
        var odometer = r.ReadOdometer();
        return new VuLoadUnloadRecord(timestamp, operationType, driverCard, coDriverCard, gnssPlace, odometer);
    }

    internal static VuCardRecord DecodeCardRecord(ref TachoSpanReader r)
    {
        var card = r.ReadFullCardNumberAndGeneration();
        var serial = r.ReadExtendedSerial();
        var version = r.ReadStructureVersion();
        var unexpectedPartNumber = r.ReadIa5(16);
        return new VuCardRecord(card, serial, version, unexpectedPartNumber);
    }

    internal static VuItsConsentRecord DecodeItsConsent(ref TachoSpanReader r)
    {
        var card = r.ReadFullCardNumberAndGeneration();
        // Any nonzero byte counts as consent granted; only zero means not granted.
        var granted = r.ReadUInt(1) != 0;
        return new VuItsConsentRecord(card, granted);
    }
}
