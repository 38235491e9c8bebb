/*
 * Builds model objects for VU data file records by reading each record's fields, in a fixed order,
 * from a TachoSpanReader passed by ref, which moves forward as each field is read. The order of
 * reads is the byte layout, so moving or dropping one read shifts every field after it. The
 * one-argument methods have the shape of the VuRecordReader<T> delegate that
 * VuRecordDecoder.Decode takes. The methods with an extra bool or int argument pick a layout
 * variant, so that argument has to be bound before they fit the delegate.
 */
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

    /// <summary>
    /// The VIN is read as 17 IA5 characters, and the nullable return type lets a missing value
    /// through as null.
    /// </summary>
    internal static string? DecodeVin(ref TachoSpanReader r) => r.ReadIa5(17);

    /// <summary>
    /// Reads the registration through ReadVehicleRegistration with a 13-character name, unlike
    /// DecodeBareRegistration below, which reads the name alone.
    /// </summary>
    internal static VehicleRegistration DecodeFullRegistration(ref TachoSpanReader r) => r.ReadVehicleRegistration(13);

    /// <summary>
    /// Reads only a 13-character name and no other field, so the nation is fixed to NoInformation
    /// and a null name becomes an empty string.
    /// </summary>
    internal static VehicleRegistration DecodeBareRegistration(ref TachoSpanReader r) =>
        new(NationNumeric.NoInformation, r.ReadName(13) ?? string.Empty);

    /// <summary>
    /// Reads two timestamps back to back and returns them in read order as From then To, with no
    /// check that From comes before To.
    /// </summary>
    internal static (DateTime? From, DateTime? To) DecodeDownloadablePeriod(ref TachoSpanReader r)
    {
        var from = r.ReadTimeReal();
        var to = r.ReadTimeReal();
        return (from, to);
    }

    internal static CardSlotsStatus DecodeCardSlots(ref TachoSpanReader r) => r.ReadCardSlots();

    internal static ActivityChange DecodeActivityChange(ref TachoSpanReader r) => r.ReadActivityChange();

    /// <summary>
    /// The one-byte type is cast straight to SpecificConditionType without a range check, so a byte
    /// such as 5 comes through as an unnamed enum value rather than failing.
    /// </summary>
    internal static SpecificConditionRecord DecodeSpecificCondition(ref TachoSpanReader r)
    {
        var t = r.ReadTimeReal();
        var type = (SpecificConditionType)r.ReadUInt(1);
        return new SpecificConditionRecord(t, type);
    }

    /// <summary>
    /// The download timestamp comes first, then the downloading card with its generation, then a
    /// 35-byte company name.
    /// </summary>
    internal static VuDownloadActivityData DecodeDownloadActivity(ref TachoSpanReader r)
    {
        var download = r.ReadTimeReal();
        var downloaderCard = r.ReadFullCardNumberAndGeneration();
        var company = r.ReadName(35);
        return new VuDownloadActivityData(download, downloaderCard, company);
    }

    /// <summary>
    /// Lock-in and lock-out times come first, then the company's name and address as 35 bytes each,
    /// then the company card.
    /// </summary>
    internal static VuCompanyLockRecord DecodeCompanyLock(ref TachoSpanReader r)
    {
        var lockIn = r.ReadTimeReal();
        var lockOut = r.ReadTimeReal();
        var companyName = r.ReadName(35);
        var companyAddress = r.ReadName(35);
        var companyCard = r.ReadFullCardNumberAndGeneration();
        return new VuCompanyLockRecord(lockIn, lockOut, companyName, companyAddress, companyCard);
    }

    /// <summary>
    /// Unlike the other records, the control-type byte comes before the timestamp, followed by the
    /// controller card and the two bounds of the downloaded period.
    /// </summary>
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
    /// The similar-events byte exists only when hasSimilarEvents is true; when it is false nothing
    /// is read and the field is null. So for the same data the true layout uses one byte more, and
    /// the manufacturer code and 3-byte error code are read one byte later.
    /// </summary>
    internal static VuEventRecord DecodeEventOrFault(ref TachoSpanReader r, bool hasSimilarEvents)
    {
        var eventFaultType = (EventFaultType)r.ReadUInt(1);
        var purpose = (EventFaultRecordPurpose)r.ReadUInt(1);
        var start = r.ReadTimeReal();
        var end = r.ReadTimeReal();
        var driverSlotBegin = r.ReadFullCardNumberAndGeneration();
        var coDriverSlotBegin = r.ReadFullCardNumberAndGeneration();
        var driverSlotEnd = r.ReadFullCardNumberAndGeneration();
        var coDriverSlotEnd = r.ReadFullCardNumberAndGeneration();
        byte? similar = hasSimilarEvents ? (byte?)r.ReadUInt(1) : null;
        var manufacturerCode = (byte)r.ReadUInt(1);
        var manufacturerSpecificErrorCode = r.ReadBytes(3).ToArray();
        return new VuEventRecord(
            eventFaultType, purpose, start, end, driverSlotBegin, coDriverSlotBegin, driverSlotEnd, coDriverSlotEnd, similar, manufacturerCode, manufacturerSpecificErrorCode);
    }

    /// <summary>
    /// The last control time is read before the first overspeed time, and one byte after them holds
    /// the overspeed count.
    /// </summary>
    internal static VuOverSpeedingControlData DecodeOverSpeedingControl(ref TachoSpanReader r)
    {
        var last = r.ReadTimeReal();
        var first = r.ReadTimeReal();
        var numberOfOverspeedSince = (byte)r.ReadUInt(1);
        return new VuOverSpeedingControlData(last, first, numberOfOverspeedSince);
    }

    /// <summary>
    /// Unlike DecodeEventOrFault, this layout has only one card, two one-byte speeds before it, and
    /// a similar-events byte that is always present.
    /// </summary>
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

    /// <summary>
    /// Old and new times come first, then the workshop's name and address as 35 bytes each, then
    /// the workshop card.
    /// </summary>
    internal static VuTimeAdjustmentRecord DecodeTimeAdjustment(ref TachoSpanReader r)
    {
        var oldTime = r.ReadTimeReal();
        var newTime = r.ReadTimeReal();
        var workshopName = r.ReadName(35);
        var workshopAddress = r.ReadName(35);
        var workshopCard = r.ReadFullCardNumberAndGeneration();
        return new VuTimeAdjustmentRecord(oldTime, newTime, workshopName, workshopAddress, workshopCard);
    }

    /// <summary>
    /// The slot cards come in the order driver begin, driver end, co-driver begin, co-driver end.
    /// This differs from DecodeEventOrFault, where both begin cards come before both end cards.
    /// </summary>
    internal static VuPowerSupplyInterruptionRecord DecodePowerSupplyInterruption(ref TachoSpanReader r)
    {
        var eventFaultType = (EventFaultType)r.ReadUInt(1);
        var purpose = (EventFaultRecordPurpose)r.ReadUInt(1);
        var start = r.ReadTimeReal();
        var end = r.ReadTimeReal();
        var driverSlotBegin = r.ReadFullCardNumberAndGeneration();
        var driverSlotEnd = r.ReadFullCardNumberAndGeneration();
        var coDriverSlotBegin = r.ReadFullCardNumberAndGeneration();
        var coDriverSlotEnd = r.ReadFullCardNumberAndGeneration();
        var similarEvents = (byte)r.ReadUInt(1);
        return new VuPowerSupplyInterruptionRecord(
            eventFaultType, purpose, start, end, driverSlotBegin, driverSlotEnd, coDriverSlotBegin, coDriverSlotEnd, similarEvents);
    }

    /// <summary>
    /// The 60 speed bytes after the minute's start time are kept raw, with no conversion.
    /// </summary>
    internal static VuDetailedSpeedBlock DecodeDetailedSpeedBlock(ref TachoSpanReader r)
    {
        var minuteStart = r.ReadTimeReal();
        var rawSpeeds = r.ReadBytes(60).ToArray();
        return new VuDetailedSpeedBlock(minuteStart, rawSpeeds);
    }

    internal static VuIdentificationRecord DecodeIdentification(ref TachoSpanReader r, int approvalLength)
    {
        var manufacturerName = r.ReadName(35);
        var manufacturerAddress = r.ReadName(35);
        var partNumber = r.ReadIa5(16);
        var serial = r.ReadExtendedSerial();
        var softwareVersion = r.ReadIa5(4);
        var softwareInstallDate = r.ReadTimeReal();
        var manufacturingDate = r.ReadTimeReal();
        // Math.Max keeps the approval read at least one character long: an approvalLength of 0 or
        // less still reads 1 byte, and 8 reads 8.
        var approval = r.ReadIa5(Math.Max(1, approvalLength));
        var generation = (byte)r.ReadUInt(1);
        var ability = (byte)r.ReadUInt(1);

        return new VuIdentificationRecord(
            manufacturerName, manufacturerAddress, partNumber, serial, softwareVersion,
            softwareInstallDate, manufacturingDate, approval,
            generation, ability);
    }

    internal static VuSensorPairedRecord DecodeSensorPaired(ref TachoSpanReader r, int approvalLength)
    {
        var serial = r.ReadExtendedSerial();
        // Here the approval length is used exactly as the caller gives it.
        var approval = r.ReadIa5(approvalLength);
        var time = r.ReadTimeReal();
        return new VuSensorPairedRecord(serial, approval, time);
    }

    internal static VuCalibrationRecord DecodeCalibration(ref TachoSpanReader r)
    {
        var purpose = (CalibrationPurpose)r.ReadUInt(1);
        var workshopName = r.ReadName(35);
        var workshopAddress = r.ReadName(35);
        // The workshop card is read with ReadFullCardNumber, without a generation, unlike the card
        // fields of the other records here.
        var workshopCard = r.ReadFullCardNumber();
        var workshopCardExpiry = r.ReadTimeReal();
        var vin = r.ReadIa5(17);
        var vehicleReg = r.ReadVehicleRegistration(13);
        var wVehicle = (ushort)r.ReadUInt(2);
        var kConstant = (ushort)r.ReadUInt(2);
        var lTyreCircumference = (ushort)r.ReadUInt(2);
        var tyreSize = r.ReadIa5(15);
        var authorisedSpeed = (byte)r.ReadUInt(1);
        var oldOdometer = r.ReadOdometer();
        var newOdometer = r.ReadOdometer();
        var oldTime = r.ReadTimeReal();
        var newTime = r.ReadTimeReal();
        var nextCalibration = r.ReadTimeReal();
        // Any bytes left in the reader after nextCalibration are kept in rest, and rest is an
        // empty array when none are left. For example, if the slice holds 4 bytes more than the
        // fields above, rest has length 4. This also leaves the reader at the end of its slice.
        var rest = r.Remaining > 0 ? r.ReadBytes(r.Remaining).ToArray() : Array.Empty<byte>();

        return new VuCalibrationRecord(
            purpose, workshopName, workshopAddress, workshopCard,
            workshopCardExpiry, vin, vehicleReg,
            wVehicle, kConstant, lTyreCircumference, tyreSize, authorisedSpeed,
            oldOdometer, newOdometer,
            oldTime, newTime, nextCalibration, rest);
    }

    internal static VuCardIwRecord DecodeCardIw(ref TachoSpanReader r)
    {
        var surname = r.ReadName(35);
        var firstNames = r.ReadName(35);
        var cardNumber = r.ReadFullCardNumberAndGeneration();
        var expiryDate = r.ReadTimeReal();
        var insertion = r.ReadTimeReal();
        var odometerAtInsertion = r.ReadOdometer();
        // The slot byte is cast without a check; 0 maps to Driver and 1 to CoDriver.
        var slot = (CardSlot)r.ReadUInt(1);
        var withdrawal = r.ReadTimeReal();
        var odometerAtWithdrawal = r.ReadOdometer();
        var previousVehicleRegistration = r.ReadVehicleRegistration(13);
        var previousVehicleWithdrawalTime = r.ReadTimeReal();
        var previousVehicleGeneration = (byte)r.ReadUInt(1);
        var manualInputFlag = (byte)r.ReadUInt(1);

        return new VuCardIwRecord(
            surname, firstNames, cardNumber,
            expiryDate, insertion, odometerAtInsertion,
            slot, withdrawal, odometerAtWithdrawal,
            previousVehicleRegistration, previousVehicleWithdrawalTime,
            previousVehicleGeneration, manualInputFlag);
    }

    /// <summary>
    /// authenticatedGnss is passed on to ReadGnssPlace, which chooses the GNSS place layout; all
    /// the other fields are the same either way.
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

    /// <summary>
    /// Here the GNSS place comes before the odometer, while in DecodePlace the odometer comes
    /// first.
    /// </summary>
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
        var countryLeft = r.ReadNation();
        var countryEntered = r.ReadNation();
        // Border-crossing records always read the authenticated GNSS place form.
        var gnssPlace = r.ReadGnssPlace(true);
        var odometer = r.ReadOdometer();
        return new VuBorderCrossingRecord(driverCard, coDriverCard, countryLeft, countryEntered, gnssPlace, odometer);
    }

    internal static VuLoadUnloadRecord DecodeLoadUnload(ref TachoSpanReader r)
    {
        var timestamp = r.ReadTimeReal();
        var operationType = (OperationType)r.ReadUInt(1);
        var driverCard = r.ReadFullCardNumberAndGeneration();
        var coDriverCard = r.ReadFullCardNumberAndGeneration();
        // Load and unload records always read the authenticated GNSS place form, as border
        // crossings do.
        var gnssPlace = r.ReadGnssPlace(true);
        var odometer = r.ReadOdometer();
        return new VuLoadUnloadRecord(timestamp, operationType, driverCard, coDriverCard, gnssPlace, odometer);
    }

    internal static VuCardRecord DecodeCardRecord(ref TachoSpanReader r)
    {
        var card = r.ReadFullCardNumberAndGeneration();
        var serial = r.ReadExtendedSerial();
        var version = r.ReadStructureVersion();
        var cardNumber = r.ReadIa5(16);
        return new VuCardRecord(card, serial, version, cardNumber);
    }

    internal static VuItsConsentRecord DecodeItsConsent(ref TachoSpanReader r)
    {
        var card = r.ReadFullCardNumberAndGeneration();
        // Any non-zero byte counts as granted, so both 0x01 and 0xFF give true and only 0x00 gives
        // false.
        var granted = r.ReadUInt(1) != 0;
        return new VuItsConsentRecord(card, granted);
    }
}
