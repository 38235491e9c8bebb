/*
 * Turns the parsed transfer blocks of a Gen1 vehicle-unit download into model objects: the
 * overview, per-day activities, events and faults, detailed speed blocks and technical data.
 * Decode walks each transfer block in file order. It hands that block's sections to a per-kind
 * routine, which picks sections by kind with Find. That routine then reads them with
 * TryDecodeFixed for single records or DecodeArray for repeated ones. Overview, events and
 * technical data are gathered in accumulators shared across all blocks of the same kind, so
 * repeated blocks merge. Truncated data never throws out of here; it becomes a warning in the
 * caller's diagnostics list and decoding goes on.
 */
using TachoFile.Model;
using TachoFile.Model.Card;
using TachoFile.Model.Vu;
using TachoFile.Raw;

namespace TachoFile.Decoding;

/// <summary>
/// VU Gen1 decoder.
/// </summary>
internal static class VuGen1Decoder
{
    /// <summary>
    /// Activities and Speed are always returned as lists, possibly empty, while the other three
    /// parts are null when no matching section was seen in any block. A transfer block id outside 1
    /// to 5 matches no case and is skipped without a diagnostic.
    /// </summary>
    internal static (VuOverview? Overview,
        IReadOnlyList<VuDayActivities> Activities,
        VuEventsAndFaults? Events,
        IReadOnlyList<VuDetailedSpeedBlock> Speed,
        VuTechnicalData? Technical) Decode(RawTachoFile raw,
                                           List<TachoDiagnostic> diagnostics)
    {
        // The three accumulators live for the whole loop. For example, two overview blocks both
        // add their company locks to one list, and the second block's current date-time replaces
        // the first one's.
        var overview = new OverviewAccumulator();
        var events = new EventsFaultsAccumulator();
        var technical = new TechnicalAccumulator();
        // Speed blocks from every detailed-speed transfer block are flattened into this one list,
        // in file order.
        var speed = new List<VuDetailedSpeedBlock>();
        // Unlike the accumulated parts, each daily-activity block yields its own VuDayActivities
        // entry, so three such blocks give three entries.
        var activities = new List<VuDayActivities>();

        foreach (var trep in raw.Treps)
        {
            switch (trep.TrepId)
            {
                case 1 /* Overview */:
                    DecodeOverview(trep.Sections, overview, diagnostics);
                    break;
                case 2 /* DailyActivity */:
                    activities.Add(DecodeDayActivities(trep.Sections, diagnostics));
                    break;
                case 3 /* EventsAndFaults */:
                    DecodeEventsFaults(trep.Sections, events, diagnostics);
                    break;
                case 4 /* DetailedSpeed */:
                    // If the block has no speed section, Find returns null and DecodeArray returns
                    // an empty list, so nothing is added.
                    speed.AddRange(DecodeArray(Find(trep.Sections, VuG1SectionKind.SpeedBlocks),
                                               (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeDetailedSpeedBlock(ref r),
                                               diagnostics));
                    break;
                case 5 /* TechnicalData */:
                    DecodeTechnical(trep.Sections, technical, diagnostics);
                    break;
            }
        }

        return (overview.Build(), activities, events.Build(),
                speed, technical.Build());
    }

    private static void DecodeOverview(IReadOnlyList<RawVuG1Section> sections,
                                       OverviewAccumulator overview,
                                       List<TachoDiagnostic> diagnostics)
    {
        // Present is set as soon as a section of a relevant kind exists, before decoding it. A
        // section that is present but truncated still makes Build return an overview, with that
        // section's fields left at their earlier or default values.
        var vrSec = Find(sections, VuG1SectionKind.VinAndRegistration);
        if (vrSec != null)
        {
            overview.Present = true;
            if (TryDecodeFixed(vrSec, (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeVinAndRegistration(ref r),
                               diagnostics, out var vrValue))
            {
                overview.Vin = vrValue.Item1;
                overview.Registration = vrValue.Item2;
            }
        }

        var cdtSec = Find(sections, VuG1SectionKind.CurrentDateTime);
        if (cdtSec != null)
        {
            overview.Present = true;
            // The lambdas take the reader by ref to match the VuRecordReader delegate, which lets
            // each decoder advance the reader's position as it reads.
            if (TryDecodeFixed(cdtSec, (ref TachoSpanReader r) => r.ReadTimeReal(), diagnostics, out var cdtValue))
            {
                overview.CurrentDateTime = cdtValue;
            }
        }

        var dpSec = Find(sections, VuG1SectionKind.DownloadablePeriod);
        if (dpSec != null)
        {
            overview.Present = true;
            // The tuple elements are read left to right, so the first time value becomes the
            // minimum and the second the maximum of the downloadable period.
            if (TryDecodeFixed(dpSec, (ref TachoSpanReader r) => (r.ReadTimeReal(), r.ReadTimeReal()), diagnostics,
                               out var dpValue))
            {
                overview.DownloadablePeriodMin = dpValue.Item1;
                overview.DownloadablePeriodMax = dpValue.Item2;
            }
        }

        var slotSec = Find(sections, VuG1SectionKind.CardSlotsStatus);
        if (slotSec != null)
        {
            overview.Present = true;
            if (TryDecodeFixed(slotSec, (ref TachoSpanReader r) => r.ReadCardSlots(),
                               diagnostics, out var slots))
            {
                overview.CardSlots = slots;
            }
        }

        var dlSec = Find(sections, VuG1SectionKind.DownloadActivity);
        if (dlSec != null)
        {
            overview.Present = true;
            if (TryDecodeFixed(dlSec, (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeDownloadActivity(ref r),
                               diagnostics, out var dl))
            {
                overview.DownloadActivity = dl;
            }
        }

        var lockSec = Find(sections, VuG1SectionKind.CompanyLocks);
        if (lockSec != null)
        {
            overview.Present = true;
            overview.CompanyLocks.AddRange(DecodeArray(lockSec,
                (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeCompanyLock(ref r), diagnostics));
        }

        var ctrlSec = Find(sections, VuG1SectionKind.ControlActivity);
        if (ctrlSec != null)
        {
            overview.Present = true;
            overview.ControlActivities.AddRange(DecodeArray(ctrlSec,
                (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeControlActivity(ref r), diagnostics));
        }
    }

    /// <summary>
    /// Builds one day's record from one daily-activity block. A missing or truncated date or
    /// odometer section leaves that value null. Only truncation adds a diagnostic; a missing
    /// section adds none.
    /// </summary>
    private static VuDayActivities DecodeDayActivities(IReadOnlyList<RawVuG1Section> sections,
                                                       List<TachoDiagnostic> diagnostics)
    {
        DateTime? date = null;
        var dateSec = Find(sections, VuG1SectionKind.DateOfDay);
        if (dateSec != null)
        {
            if (TryDecodeFixed(dateSec, (ref TachoSpanReader r) => r.ReadTimeReal(), diagnostics, out var d))
            {
                date = d;
            }
        }

        uint? odo = null;
        var odoSec = Find(sections, VuG1SectionKind.OdometerMidnight);
        if (odoSec != null)
        {
            if (TryDecodeFixed(odoSec, (ref TachoSpanReader r) => r.ReadOdometer(), diagnostics, out var o))
            {
                odo = o;
            }
        }

        var cardIwSec = Find(sections, VuG1SectionKind.CardIw);
        var cardIw = DecodeArray(cardIwSec,
            (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeCardIw(ref r), diagnostics);

        var changesSec = Find(sections, VuG1SectionKind.ActivityChanges);
        var changes = DecodeArray(changesSec,
            (ref TachoSpanReader r) => r.ReadActivityChange(), diagnostics);

        var placesSec = Find(sections, VuG1SectionKind.Places);
        var places = DecodeArray(placesSec,
            (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodePlace(ref r), diagnostics);

        var conditionsSec = Find(sections, VuG1SectionKind.SpecificConditions);
        var conditions = DecodeArray(conditionsSec,
            (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeSpecificCondition(ref r), diagnostics);

        // The GNSS, border-crossing, load/unload, card and ITS-consent slots of the shared model
        // get empty arrays, because this decoder reads no sections for them.
        return new VuDayActivities(date, odo, cardIw, changes, places,
                                   Array.Empty<VuGnssRecord>(),
                                   conditions,
                                   Array.Empty<VuBorderCrossingRecord>(),
                                   Array.Empty<VuLoadUnloadRecord>(),
                                   Array.Empty<VuCardRecord>(),
                                   Array.Empty<VuItsConsentRecord>());
    }

    /// <summary>
    /// Faults and events go through the same record decoder. The boolean argument is false for
    /// faults and true for events, and the results land in separate lists.
    /// </summary>
    private static void DecodeEventsFaults(IReadOnlyList<RawVuG1Section> sections,
                                           EventsFaultsAccumulator eventsFaults,
                                           List<TachoDiagnostic> diagnostics)
    {
        var faultsSec = Find(sections, VuG1SectionKind.Faults);
        if (faultsSec != null)
        {
            eventsFaults.Present = true;
            eventsFaults.Faults.AddRange(DecodeArray(faultsSec,
                (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeEventOrFault(ref r, false), diagnostics));
        }

        var eventsSec = Find(sections, VuG1SectionKind.Events);
        if (eventsSec != null)
        {
            eventsFaults.Present = true;
            eventsFaults.Events.AddRange(DecodeArray(eventsSec,
                (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeEventOrFault(ref r, true), diagnostics));
        }

        var overspeedCtrlSec = Find(sections, VuG1SectionKind.OverSpeedingControl);
        if (overspeedCtrlSec != null)
        {
            eventsFaults.Present = true;
            // Over-speeding control is a single record, so a later events block overwrites it,
            // while the over-speeding event list keeps growing across blocks.
            if (TryDecodeFixed(overspeedCtrlSec, (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeOverSpeedingControl(ref r),
                               diagnostics, out var oc))
            {
                eventsFaults.OverSpeedingControl = oc;
            }
        }

        var overspeedSec = Find(sections, VuG1SectionKind.OverSpeedingEvents);
        if (overspeedSec != null)
        {
            eventsFaults.Present = true;
            eventsFaults.OverSpeedingEvents.AddRange(DecodeArray(overspeedSec,
                (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeOverSpeedingEvent(ref r), diagnostics));
        }

        var adjSec = Find(sections, VuG1SectionKind.TimeAdjustments);
        if (adjSec != null)
        {
            eventsFaults.Present = true;
            eventsFaults.TimeAdjustments.AddRange(DecodeArray(adjSec,
                (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeTimeAdjustment(ref r), diagnostics));
        }
    }

    /// <summary>
    /// Fills the shared technical accumulator. Identification is one record that a later block
    /// overwrites, while sensor pairings and calibrations append across blocks.
    /// </summary>
    private static void DecodeTechnical(IReadOnlyList<RawVuG1Section> sections,
                                        TechnicalAccumulator technical,
                                        List<TachoDiagnostic> diagnostics)
    {
        var idSec = Find(sections, VuG1SectionKind.VuIdentification);
        if (idSec != null)
        {
            technical.Present = true;
            if (TryDecodeFixed(idSec, (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeIdentification(ref r),
                               diagnostics, out var id))
            {
                technical.Identification = id;
            }
        }

        var sensorSec = Find(sections, VuG1SectionKind.SensorPaired);
        if (sensorSec != null)
        {
            technical.Present = true;
            // Each block contributes at most one sensor pairing, read as a fixed record, yet it is
            // stored in a list so pairings from several technical blocks add up.
            if (TryDecodeFixed(sensorSec, (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeSensorPaired(ref r),
                               diagnostics, out var s))
            {
                technical.SensorPaired.Add(s);
            }
        }

        var calSec = Find(sections, VuG1SectionKind.Calibrations);
        if (calSec != null)
        {
            technical.Present = true;
            technical.Calibrations.AddRange(DecodeArray(calSec,
                (ref TachoSpanReader r) => VuGen1RecordDecoders.DecodeCalibration(ref r), diagnostics));
        }
    }

    /// <summary>
    /// Linear search that returns the first section of the given kind, or null. A second section of
    /// the same kind in one block is never read.
    /// </summary>
    private static RawVuG1Section? Find(IReadOnlyList<RawVuG1Section> sections, VuG1SectionKind kind)
    {
        foreach (var s in sections)
        {
            if (s.Kind == kind)
            {
                return s;
            }
        }

        return null;
    }

    /// <summary>
    /// Decodes a single record from the whole section payload. Callers must check the section for
    /// null first, because the null-forgiving access here assumes a value.
    /// </summary>
    private static bool TryDecodeFixed<T>(RawVuG1Section? section,
                                          VuRecordReader<T> decode,
                                          List<TachoDiagnostic> diagnostics,
                                          out T value)
    {
        // The reader spans the section's full payload. Any bytes past what the decoder consumes
        // are ignored without a diagnostic.
        var reader = new TachoSpanReader(section!.Payload.Span);
        try
        {
            value = decode(ref reader);
            return true;
        }
        catch (TachoTruncatedException)
        {
            // The diagnostic carries the section's offset, so the warning points at the start of
            // the section and not at the byte where reading stopped.
            diagnostics.Add(new TachoDiagnostic(DiagnosticSeverity.Warning,
                                               DiagnosticCode.TruncatedBlock,
                                               $"VU Gen1 section {section.Kind} truncated mid-decode.",
                                               section.Offset));
            // On failure value is default, which is null for reference types, and callers must
            // ignore it. All callers test the return value before assigning.
            value = default!;
            return false;
        }
    }

    /// <summary>
    /// Decodes up to RecordCount fixed-size records, giving each its own reader over its own slice.
    /// An overrun in one record therefore cannot shift where the next one starts. The records
    /// decoded before a failure are kept.
    /// </summary>
    private static List<T> DecodeArray<T>(RawVuG1Section? section,
                                          VuRecordReader<T> decode,
                                          List<TachoDiagnostic> diagnostics)
    {
        var list = new List<T>();
        // A missing section is treated as zero records, which is why the daily-activity code can
        // pass Find's result straight in without checking it.
        if (section == null)
        {
            return list;
        }

        for (var i = 0; i < section.RecordCount; i++)
        {
            var record = section.Record(i);
            // With a positive record size, an empty slice means the payload holds fewer records
            // than the count claims, so the loop ends quietly without a diagnostic. With a record
            // size of zero, an empty slice is still handed to the decoder.
            if (record.IsEmpty && section.RecordSize > 0)
            {
                break;
            }

            var reader = new TachoSpanReader(record.Span);
            try
            {
                list.Add(decode(ref reader));
            }
            catch (TachoTruncatedException)
            {
                // For example, with RecordCount 5 and record #3 truncated, the list holds records
                // 0 to 2 and one warning names record #3. Record 4 is not attempted.
                diagnostics.Add(new TachoDiagnostic(DiagnosticSeverity.Warning,
                                                   DiagnosticCode.TruncatedBlock,
                                                   $"VU Gen1 section {section.Kind} record #{i} truncated mid-decode.",
                                                   section.Offset));
                break;
            }
        }

        return list;
    }

    /// <summary>
    /// Mutable collector for overview data across all overview blocks. The list properties are
    /// get-only and created up front, so the decode routines can always call AddRange on them.
    /// </summary>
    private sealed class OverviewAccumulator
    {
        public bool Present { get; set; }
        public string Vin { get; set; } = null!;
        public VehicleRegistration? Registration { get; set; }
        public DateTime? CurrentDateTime { get; set; }
        public DateTime? DownloadablePeriodMin { get; set; }
        public DateTime? DownloadablePeriodMax { get; set; }
        public CardSlotsStatus? CardSlots { get; set; }
        public VuDownloadActivityData DownloadActivity { get; set; } = null!;
        public List<VuCompanyLockRecord> CompanyLocks { get; } = new();
        public List<VuControlActivityRecord> ControlActivities { get; } = new();

        public VuOverview? Build()
        {
            // Present stays false only when no overview section of any kind was found, so a
            // download without an overview block yields null and not an empty overview.
            if (!Present)
            {
                return null;
            }

            // The last constructor argument is always null here, since no section read in this
            // file supplies it.
            return new VuOverview(Vin, Registration, CurrentDateTime,
                DownloadablePeriodMin, DownloadablePeriodMax,
                CardSlots, DownloadActivity, CompanyLocks, ControlActivities, null);
        }
    }

    /// <summary>
    /// Collects events, faults, over-speeding and time-adjustment data across all events-and-faults
    /// blocks.
    /// </summary>
    private sealed class EventsFaultsAccumulator
    {
        public bool Present { get; set; }
        public List<VuEventRecord> Events { get; } = new();
        public List<VuEventRecord> Faults { get; } = new();
        public VuOverSpeedingControlData? OverSpeedingControl { get; set; }
        public List<VuOverSpeedingEventRecord> OverSpeedingEvents { get; } = new();
        public List<VuTimeAdjustmentRecord> TimeAdjustments { get; } = new();

        public VuEventsAndFaults? Build()
        {
            if (!Present)
            {
                return null;
            }

            // Power-supply interruptions are passed as an empty array because no section of that
            // kind is decoded here.
            return new VuEventsAndFaults(Events, Faults, OverSpeedingControl,
                                          OverSpeedingEvents, TimeAdjustments,
                                          Array.Empty<VuPowerSupplyInterruptionRecord>());
        }
    }

    /// <summary>
    /// Collects identification, sensor pairing and calibration data across all technical-data
    /// blocks.
    /// </summary>
    private sealed class TechnicalAccumulator
    {
        public bool Present { get; set; }
        public VuIdentificationRecord? Identification { get; set; }
        public List<VuSensorPairedRecord> SensorPaired { get; } = new();
        public List<VuCalibrationRecord> Calibrations { get; } = new();

        public VuTechnicalData? Build()
        {
            if (!Present)
            {
                return null;
            }

            // The card and ITS-consent arguments of the technical model are always empty for this
            // decoder.
            return new VuTechnicalData(Identification, SensorPaired, Calibrations,
                                        Array.Empty<VuCardRecord>(),
                                        Array.Empty<VuItsConsentRecord>());
        }
    }
}
