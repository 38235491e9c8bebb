/*
 * Turns the record blocks of a generation-2 vehicle unit download into five results: an overview,
 * a list of per-day activity sets, events and faults, detailed speed blocks and technical data.
 * Decode walks the TREPs in order and picks one of three paths for each: TREP id 0 yields only the
 * download interface version, a TREP holding any record of type 0x06 is decoded as one whole day,
 * and every other TREP has each block routed by record type into three shared mutable builders and
 * one speed list. One diagnostics list is threaded through every record decode, and each builder
 * turns into null when nothing fed it.
 */
using TachoFile.Model;
using TachoFile.Model.Card;
using TachoFile.Model.Vu;
using TachoFile.Raw;

namespace TachoFile.Decoding;

internal static class VuGen2Decoder
{
    /// <summary>
    /// Returns the tuple in the order overview, day activities, events and faults, detailed speed,
    /// technical data. The two lists are never null but may be empty, while the three sections are
    /// null when no record reached their builder. isG2V2Kind marks every TREP as the later layout,
    /// and it only takes effect where a block's record size does not settle the layout on its own.
    /// </summary>
    internal static (VuOverview?, IReadOnlyList<VuDayActivities>, VuEventsAndFaults?, IReadOnlyList<VuDetailedSpeedBlock>, VuTechnicalData?) Decode(RawTachoFile raw, bool isG2V2Kind, List<TachoDiagnostic> diagnostics)
    {
        var overview = new OverviewBuilder();
        var eventsFaults = new EventsFaultsBuilder();
        var technical = new TechnicalBuilder();
        var detailedSpeed = new List<VuDetailedSpeedBlock>();
        var dayActivities = new List<VuDayActivities>();

        foreach (var trep in raw.Treps)
        {
            // TREP id 0 holds no record blocks worth dispatching; its body is read only for the
            // version, and the continue keeps it out of the day and dispatch paths.
            if (trep.TrepId == 0)
            {
                if (trep.Body.Length >= 2)
                {
                    var span = trep.Body.Span;
                    // The two leading body bytes are joined big-endian, so bytes 0x01, 0x02 give
                    // 0x0102 (258). A body shorter than two bytes leaves the version null and the
                    // TREP is still skipped.
                    overview.DownloadInterfaceVersion = (ushort)((span[0] << 8) | span[1]);
                }
                continue;
            }

            // The layout flag is set per TREP, so a TREP with id 0x31 uses the later layout even
            // when the file kind is not flagged.
            bool trepIsG2V2 = isG2V2Kind || trep.TrepId == 0x31;

            // A single 0x06 block makes the whole TREP a day, so all its blocks go to
            // DecodeDayActivities and none reach DispatchNonDayRecord; each such TREP adds exactly
            // one entry, even when its date decodes to nothing.
            if (trep.RecordBlocks.Any(b => b.RecordType == 0x06))
            {
                dayActivities.Add(DecodeDayActivities(trep, trepIsG2V2, diagnostics));
                continue;
            }

            foreach (var block in trep.RecordBlocks)
            {
                DispatchNonDayRecord(block, trepIsG2V2, overview, eventsFaults, technical, detailedSpeed, diagnostics);
            }
        }

        return (overview.Build(), dayActivities, eventsFaults.Build(), detailedSpeed, technical.Build());
    }

    /// <summary>
    /// Record types not listed here are dropped without a diagnostic. Single-value fields keep only
    /// the first record of the block that was handled last, so a later block of the same type
    /// overwrites an earlier one, even across TREPs. List fields grow across all blocks and TREPs.
    /// </summary>
    private static void DispatchNonDayRecord(RawVuRecordBlock block, bool trepIsG2V2, OverviewBuilder overview, EventsFaultsBuilder eventsFaults, TechnicalBuilder technical, List<VuDetailedSpeedBlock> detailedSpeed, List<TachoDiagnostic> diagnostics)
    {
        switch (block.RecordType)
        {
            case 0x0A:
                // The second argument is the per-record size handed to VuRecordDecoder.Decode; for
                // this type it is 17.
                var vins = VuRecordDecoder.Decode(block, 17, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeVin(ref r), diagnostics);
                if (vins.Count > 0) overview.Vin = vins[0];
                // Present is set even when the block decodes to no records, so an empty block
                // still makes Build return a non-null overview with null fields.
                overview.Present = true;
                break;
            case 0x24:
                var fullRegs = VuRecordDecoder.Decode(block, 15, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeFullRegistration(ref r), diagnostics);
                // Types 0x24 and 0x0B both write Registration through different decoders and sizes
                // (15 and 14), so whichever of them comes last wins.
                if (fullRegs.Count > 0) overview.Registration = fullRegs[0];
                overview.Present = true;
                break;
            case 0x0B:
                var bareRegs = VuRecordDecoder.Decode(block, 14, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeBareRegistration(ref r), diagnostics);
                if (bareRegs.Count > 0) overview.Registration = bareRegs[0];
                overview.Present = true;
                break;
            case 0x03:
                var timeReals = VuRecordDecoder.Decode(block, 4, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeTimeReal(ref r), diagnostics);
                if (timeReals.Count > 0) overview.CurrentDateTime = timeReals[0];
                overview.Present = true;
                break;
            case 0x13:
                var dlPeriods = VuRecordDecoder.Decode(block, 8, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeDownloadablePeriod(ref r), diagnostics);
                if (dlPeriods.Count > 0)
                {
                    overview.DownloadablePeriodMin = dlPeriods[0].Item1;
                    overview.DownloadablePeriodMax = dlPeriods[0].Item2;
                }
                overview.Present = true;
                break;
            case 0x02:
                var cardSlots = VuRecordDecoder.Decode(block, 1, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeCardSlots(ref r), diagnostics);
                if (cardSlots.Count > 0) overview.CardSlots = cardSlots[0];
                overview.Present = true;
                break;
            case 0x14:
                var dlActs = VuRecordDecoder.Decode(block, 59, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeDownloadActivity(ref r), diagnostics);
                if (dlActs.Count > 0) overview.DownloadActivity = dlActs[0];
                overview.Present = true;
                break;
            case 0x10:
                overview.CompanyLocks.AddRange(VuRecordDecoder.Decode(block, 99, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeCompanyLock(ref r), diagnostics));
                overview.Present = true;
                break;
            case 0x11:
                overview.ControlActivities.AddRange(VuRecordDecoder.Decode(block, 32, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeControlActivity(ref r), diagnostics));
                overview.Present = true;
                break;
            case 0x15:
                // Events and faults share DecodeEventOrFault and a record type; the boolean picks
                // the variant, and the sizes differ by one (91 and 90).
                eventsFaults.Events.AddRange(VuRecordDecoder.Decode(block, 91, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeEventOrFault(ref r, true), diagnostics));
                eventsFaults.Present = true;
                break;
            case 0x18:
                eventsFaults.Faults.AddRange(VuRecordDecoder.Decode(block, 90, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeEventOrFault(ref r, false), diagnostics));
                eventsFaults.Present = true;
                break;
            case 0x1A:
                var overSpeedControl = VuRecordDecoder.Decode(block, 9, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeOverSpeedingControl(ref r), diagnostics);
                if (overSpeedControl.Count > 0) eventsFaults.OverSpeedingControl = overSpeedControl[0];
                eventsFaults.Present = true;
                break;
            case 0x1B:
                eventsFaults.OverSpeedingEvents.AddRange(VuRecordDecoder.Decode(block, 32, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeOverSpeedingEvent(ref r), diagnostics));
                eventsFaults.Present = true;
                break;
            case 0x1E:
                eventsFaults.TimeAdjustments.AddRange(VuRecordDecoder.Decode(block, 99, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeTimeAdjustment(ref r), diagnostics));
                eventsFaults.Present = true;
                break;
            case 0x1F:
                eventsFaults.PowerSupplyInterruptions.AddRange(VuRecordDecoder.Decode(block, 87, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodePowerSupplyInterruption(ref r), diagnostics));
                eventsFaults.Present = true;
                break;
            case 0x12:
                // Detailed speed blocks have no Present flag; the list is returned as it stands,
                // empty if no 0x12 block was seen.
                detailedSpeed.AddRange(VuRecordDecoder.Decode(block, 64, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeDetailedSpeedBlock(ref r), diagnostics));
                break;
            case 0x19:
                // The record size comes from the block itself, and the approval field takes
                // whatever exceeds 110, so a RecordSize of 126 gives an approval length of 16.
                int approvalLength = block.RecordSize - 110;
                var identifications = VuRecordDecoder.Decode(block, block.RecordSize, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeIdentification(ref r, approvalLength), diagnostics, true);
                if (identifications.Count > 0)
                {
                    technical.Identification = identifications[0];
                }
                technical.Present = true;
                break;
            case 0x07:
                // Types 0x07 and 0x20 use the same decoder and differ only in its extra argument,
                // 8 versus 16, which matches the gap between the sizes 20 and 28.
                technical.SensorPaired.AddRange(VuRecordDecoder.Decode(block, 20, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeSensorPaired(ref r, 8), diagnostics));
                technical.Present = true;
                break;
            case 0x20:
                technical.SensorPaired.AddRange(VuRecordDecoder.Decode(block, 28, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeSensorPaired(ref r, 16), diagnostics));
                technical.Present = true;
                break;
            case 0x0C:
                // The calibration size is chosen per block: a RecordSize of 252 picks the later
                // layout and 222 the earlier one, and any other size falls back to the TREP flag.
                bool isG2V2Cal = ResolveIsG2V2(block, trepIsG2V2, 222, 252);
                int calSize = isG2V2Cal ? 252 : 222;
                technical.Calibrations.AddRange(VuRecordDecoder.Decode(block, calSize, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeCalibration(ref r), diagnostics, true));
                technical.Present = true;
                break;
            case 0x0E:
                // Outside day TREPs, card records and ITS consent records go to the technical
                // section; inside a day TREP the same types are kept with that day instead.
                technical.CardRecords.AddRange(VuRecordDecoder.Decode(block, 45, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeCardRecord(ref r), diagnostics));
                technical.Present = true;
                break;
            case 0x17:
                technical.ItsConsentRecords.AddRange(VuRecordDecoder.Decode(block, 20, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeItsConsent(ref r), diagnostics));
                technical.Present = true;
                break;
        }
    }

    /// <summary>
    /// Decodes every block of one day TREP into a single day entry. Date and odometer are null when
    /// their block is missing or decodes to nothing, and otherwise come from the first record of
    /// the last such block. Record types not handled in the switch are ignored.
    /// </summary>
    private static VuDayActivities DecodeDayActivities(RawVuTrep trep, bool trepIsG2V2, List<TachoDiagnostic> diagnostics)
    {
        DateTime? date = null;
        uint? odometer = null;
        var iw = new List<VuCardIwRecord>();
        var activities = new List<ActivityChange>();
        var places = new List<VuPlaceRecord>();
        var gnss = new List<VuGnssRecord>();
        var conditions = new List<SpecificConditionRecord>();
        var crossings = new List<VuBorderCrossingRecord>();
        var loads = new List<VuLoadUnloadRecord>();
        var cardRecords = new List<VuCardRecord>();
        var itsConsents = new List<VuItsConsentRecord>();

        foreach (var block in trep.RecordBlocks)
        {
            switch (block.RecordType)
            {
                case 0x06:
                    var dates = VuRecordDecoder.Decode(block, 4, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeTimeReal(ref r), diagnostics);
                    if (dates.Count > 0) date = dates[0];
                    break;

                case 0x05:
                    var odos = VuRecordDecoder.Decode(block, 3, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeOdometer(ref r), diagnostics);
                    if (odos.Count > 0) odometer = odos[0];
                    break;

                case 0x0D:
                    iw.AddRange(VuRecordDecoder.Decode(block, 131, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeCardIw(ref r), diagnostics));
                    break;

                case 0x01:
                    activities.AddRange(VuRecordDecoder.Decode(block, 2, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeActivityChange(ref r), diagnostics));
                    break;

                case 0x1C:
                    // Place and GNSS sizes are resolved for each block, and the same flag is
                    // handed to the decoder, so the record size and the field layout it reads
                    // always agree.
                    bool isG2V2Place = ResolveIsG2V2(block, trepIsG2V2, 40, 41);
                    int placeSize = isG2V2Place ? 41 : 40;
                    places.AddRange(VuRecordDecoder.Decode(block, placeSize, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodePlace(ref r, isG2V2Place), diagnostics, true));
                    break;

                case 0x16:
                    bool isG2V2Gnss = ResolveIsG2V2(block, trepIsG2V2, 56, 57);
                    int gnssSize = isG2V2Gnss ? 57 : 56;
                    gnss.AddRange(VuRecordDecoder.Decode(block, gnssSize, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeGnssCd(ref r, isG2V2Gnss), diagnostics, true));
                    break;

                case 0x09:
                    conditions.AddRange(VuRecordDecoder.Decode(block, 5, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeSpecificCondition(ref r), diagnostics));
                    break;

                case 0x22:
                    crossings.AddRange(VuRecordDecoder.Decode(block, 55, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeBorderCrossing(ref r), diagnostics));
                    break;

                case 0x23:
                    loads.AddRange(VuRecordDecoder.Decode(block, 58, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeLoadUnload(ref r), diagnostics));
                    break;

                case 0x0E:
                    cardRecords.AddRange(VuRecordDecoder.Decode(block, 45, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeCardRecord(ref r), diagnostics));
                    break;

                case 0x17:
                    itsConsents.AddRange(VuRecordDecoder.Decode(block, 20, (ref TachoSpanReader r) => VuGen2RecordDecoders.DecodeItsConsent(ref r), diagnostics));
                    break;
            }
        }

        return new VuDayActivities(date, odometer, iw, activities, places, gnss, conditions, crossings, loads, cardRecords, itsConsents);
    }

    /// <summary>
    /// Lets a block's record size override the TREP-level flag. With sizes 40 and 41, a RecordSize
    /// of 41 returns true, 40 returns false, and 45 returns trepIsG2V2.
    /// </summary>
    private static bool ResolveIsG2V2(RawVuRecordBlock block, bool trepIsG2V2, int g2Size, int g2v2Size)
    {
        // The later-layout size is tested first, so if both sizes were ever equal the result would
        // be true.
        if (block.RecordSize == g2v2Size)
        {
            return true;
        }
        if (block.RecordSize == g2Size)
        {
            return false;
        }
        return trepIsG2V2;
    }

    /// <summary>
    /// Collects overview fields across all non-day TREPs until Decode calls Build once at the end.
    /// </summary>
    private sealed class OverviewBuilder
    {
        public bool Present { get; set; }
        public string? Vin { get; set; }
        public VehicleRegistration? Registration { get; set; }
        public DateTime? CurrentDateTime { get; set; }
        public DateTime? DownloadablePeriodMin { get; set; }
        public DateTime? DownloadablePeriodMax { get; set; }
        public CardSlotsStatus? CardSlots { get; set; }
        public VuDownloadActivityData? DownloadActivity { get; set; }
        public List<VuCompanyLockRecord> CompanyLocks { get; } = new();
        public List<VuControlActivityRecord> ControlActivities { get; } = new();
        public ushort? DownloadInterfaceVersion { get; set; }

        public VuOverview? Build()
        {
            // The version is checked along with Present, so a download holding only TREP 0 still
            // produces an overview that carries nothing but the version.
            if (!Present && DownloadInterfaceVersion == null)
            {
                return null;
            }
            return new VuOverview(Vin, Registration, CurrentDateTime, DownloadablePeriodMin, DownloadablePeriodMax, CardSlots, DownloadActivity, CompanyLocks, ControlActivities, DownloadInterfaceVersion);
        }
    }

    /// <summary>
    /// Gathers event, fault, over-speeding, time adjustment and power interruption records; Present
    /// is set by every type routed here, even when a block yields no records.
    /// </summary>
    private sealed class EventsFaultsBuilder
    {
        public bool Present { get; set; }
        public List<VuEventRecord> Events { get; } = new();
        public List<VuEventRecord> Faults { get; } = new();
        public VuOverSpeedingControlData? OverSpeedingControl { get; set; }
        public List<VuOverSpeedingEventRecord> OverSpeedingEvents { get; } = new();
        public List<VuTimeAdjustmentRecord> TimeAdjustments { get; } = new();
        public List<VuPowerSupplyInterruptionRecord> PowerSupplyInterruptions { get; } = new();

        public VuEventsAndFaults? Build()
        {
            return Present ? new VuEventsAndFaults(Events, Faults, OverSpeedingControl, OverSpeedingEvents, TimeAdjustments, PowerSupplyInterruptions) : null;
        }
    }

    /// <summary>
    /// Gathers identification, sensor pairing, calibration, card and ITS consent records from
    /// non-day TREPs; Identification keeps the first record of the last 0x19 block.
    /// </summary>
    private sealed class TechnicalBuilder
    {
        public bool Present { get; set; }
        public VuIdentificationRecord? Identification { get; set; }
        public List<VuSensorPairedRecord> SensorPaired { get; } = new();
        public List<VuCalibrationRecord> Calibrations { get; } = new();
        public List<VuCardRecord> CardRecords { get; } = new();
        public List<VuItsConsentRecord> ItsConsentRecords { get; } = new();

        public VuTechnicalData? Build()
        {
            return Present ? new VuTechnicalData(Identification, SensorPaired, Calibrations, CardRecords, ItsConsentRecords) : null;
        }
    }
}
