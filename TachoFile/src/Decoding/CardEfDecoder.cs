/*
 * Turns the card EFs of a raw tachograph file into one driver card image in a single pass over
 * raw.CardEfs. Each non-signature EF is routed by its FID. Identification-style EFs land in local
 * variables kept per generation, while record arrays go into a GenerationBuilder chosen by the
 * EF's generation. The byte parsing is delegated to CardScalarDecoders, CardRecordDecoders or
 * CardCyclicActivityDecoder. Diagnostics from the raw file and from every decoder collect in one
 * shared list. After the loop the scalar values are merged, the two builders are built and all
 * results go to the DriverCardImage constructor.
 */
using TachoFile.Model.Card;
using TachoFile.Raw;

namespace TachoFile.Decoding;

/// <summary>
/// Decodes the raw object-record forms of a <see cref="RawTachoFile"/> into a <see cref="DriverCardImage"/>.
/// </summary>
/// <remarks>
/// <para>Generation 1 and generation 2 EFs are collected into separate per-generation builders. For the identification,
/// driving licence and last card download EFs the generation 2 value is preferred over the generation 1 value.</para>
/// <para>FIDs that are neither decoded nor known raw-only FIDs produce an informational diagnostic; raw-only FIDs are
/// skipped silently.</para>
/// </remarks>
internal static class CardEfDecoder
{
    /// <summary>
    /// FIDs that have a case in the switch inside Decode; the two lists match one for one. A new
    /// case must also be added here, or its EF is stopped by the membership test before it reaches
    /// the switch.
    /// </summary>
    private static readonly HashSet<ushort> DecodedFids =
    [
        0x0002, 0x0005,
        0x0501, 0x0502, 0x0503, 0x0504, 0x0505, 0x0506, 0x0507, 0x0508,
        0x050E,
        0x0520, 0x0521, 0x0522, 0x0523, 0x0524, 0x0525, 0x0526, 0x0527, 0x0528, 0x0529,
        0x0530,
    ];

    /// <summary>FIDs that are recognised but kept raw-only by this decoder.</summary>
    private static readonly HashSet<ushort> RawOnlyFids =
    [
        0x2F00,
        0x2F01,
        0x0006,
        0x0540,
        0xC100,
        0xC101,
        0xC108,
        0xC109,
    ];

    /// <summary>
    /// Never throws for a truncated EF: each EF is decoded inside its own try, so one bad EF loses
    /// only its own value and the loop goes on with the next.
    /// </summary>
    internal static DriverCardImage Decode(RawTachoFile raw)
    {
        // A copy of the raw file's diagnostics, so the entries added here and by the record
        // decoders grow this list rather than raw.Diagnostics.
        var diag = new List<TachoDiagnostic>(raw.Diagnostics);
        CardIcc? icc = null;
        CardChipIdentification? chipId = null;
        CardIdentification? identification = null;
        CardIdentification? identificationGen2 = null;
        DrivingLicenceInfo? drivingLicence = null;
        DrivingLicenceInfo? drivingLicenceGen2 = null;
        DateTime? lastDownload = null;
        DateTime? lastDownloadGen2 = null;
        CardApplicationIdentification? appId = null;
        CardApplicationIdentification? appIdGen2 = null;
        CardApplicationIdentificationV2? appIdV2 = null;

        var gen1 = new GenerationBuilder(generation: 1);
        var gen2 = new GenerationBuilder(generation: 2);

        // The EFs are handled in file order, so when the same FID and generation appear twice, a
        // plain assignment keeps the later value and a ??= assignment keeps the earlier one.
        foreach (var ef in raw.CardEfs)
        {
            // Signature EFs are skipped before the FID test, so they never produce an unknown-FID
            // diagnostic.
            if (ef.IsSignature)
            {
                continue;
            }

            // Anything outside DecodedFids never reaches the switch; only FIDs in neither set are
            // reported.
            if (!DecodedFids.Contains(ef.Fid))
            {
                // Unknown FIDs are only informational: the EF is still skipped, and its offset,
                // FID and block type are recorded so it can be found in the file.
                if (!RawOnlyFids.Contains(ef.Fid))
                {
                    diag.Add(new TachoDiagnostic(
                        DiagnosticSeverity.Info,
                        DiagnosticCode.UnknownFid,
                        $"Unrecognised card EF FID 0x{ef.Fid:X4}.",
                        ef.Offset,
                        ef.Fid,
                        (byte)ef.BlockType));
                }

                continue;
            }

            var data = ef.Payload.Span;
            // Any generation value other than 1 goes to the gen2 builder.
            var gen = ef.Generation == 1 ? gen1 : gen2;

            try
            {
                switch (ef.Fid)
                {
                    case 0x0002:
                        // ??= keeps the first ICC and chip identification EF found, whatever its
                        // generation.
                        icc ??= CardScalarDecoders.DecodeIcc(data);
                        break;
                    case 0x0005:
                        chipId ??= CardScalarDecoders.DecodeChipIdentification(data);
                        break;
                    case 0x0501:
                    {
                        // The decoder is told whether the layout is generation 2, and the result
                        // is kept per generation; the image receives both values rather than one
                        // preferred value.
                        var parsed = CardScalarDecoders.DecodeApplicationIdentification(data, isGen2: ef.Generation == 2);
                        if (ef.Generation == 1)
                        {
                            appId = parsed;
                        }
                        else
                        {
                            appIdGen2 = parsed;
                        }

                        break;
                    }
                    case 0x0525:  // EF_Application_Identification_V2
                        // Stored regardless of the EF's generation; a later occurrence replaces an
                        // earlier one.
                        appIdV2 = CardScalarDecoders.DecodeApplicationIdentificationV2(data);
                        break;
                    case 0x0520:  // EF_Identification
                    {
                        var parsed = CardScalarDecoders.DecodeIdentification(data);
                        if (ef.Generation == 1)
                        {
                            identification = parsed;
                        }
                        else
                        {
                            identificationGen2 = parsed;
                        }

                        break;
                    }
                    case 0x0521:  // EF_Driving_Licence_Info
                    {
                        var parsed = CardScalarDecoders.DecodeDrivingLicenceInfo(data);
                        if (ef.Generation == 1)
                        {
                            drivingLicence = parsed;
                        }
                        else
                        {
                            drivingLicenceGen2 = parsed;
                        }

                        break;
                    }
                    case 0x050E:  // EF_Card_Download
                    {
                        var parsed = CardScalarDecoders.DecodeLastCardDownload(data);
                        if (ef.Generation == 1)
                        {
                            lastDownload = parsed;
                        }
                        else
                        {
                            lastDownloadGen2 = parsed;
                        }

                        break;
                    }
                    case 0x0507:  // EF_Current_Usage
                        gen.CurrentUse = CardScalarDecoders.DecodeCurrentUse(data);
                        // Present is set only after the decoder returns, so a generation whose
                        // record EFs all throw TachoTruncatedException is built as null.
                        gen.Present = true;
                        break;
                    case 0x0502:  // EF_Events_Data
                        // The EF and the shared diagnostic list are passed through so the record
                        // decoders can report problems inside the array and keep decoding.
                        gen.Events = CardRecordDecoders.DecodeEvents(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0503:  // EF_Faults_Data
                        gen.Faults = CardRecordDecoders.DecodeFaults(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0504:  // EF_Driver_Activity_Data
                        gen.DriverActivity = CardCyclicActivityDecoder.Decode(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0505:  // EF_Vehicles_Used
                        // Generation 2 vehicle records carry a VIN, so the record layout is chosen
                        // from the EF's generation.
                        gen.VehiclesUsed = CardRecordDecoders.DecodeVehiclesUsed(data, hasVin: ef.Generation == 2, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0506:  // EF_Places
                        gen.Places = CardRecordDecoders.DecodePlaces(data, hasGnss: ef.Generation == 2, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0508:  // EF_Control_Activity_Data
                        gen.ControlActivity = CardRecordDecoders.DecodeControlActivity(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0522:  // EF_Specific_Conditions
                        // Only generation 2 stores specific conditions as a ring with a pointer;
                        // generation 1 is read as a plain array.
                        gen.SpecificConditions = CardRecordDecoders.DecodeSpecificConditions(data, hasPointer: ef.Generation == 2, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0523:  // EF_Vehicle_Units_Used
                        gen.VehicleUnitsUsed = CardRecordDecoders.DecodeVehicleUnitsUsed(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0524:  // EF_GNSS_Places
                        gen.GnssPlaces = CardRecordDecoders.DecodeGnssPlaces(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0526:  // EF_Places_Authentication
                        gen.PlacesAuthentication = CardRecordDecoders.DecodePlacesAuthentication(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0527:  // EF_GNSS_Places_Authentication
                        gen.GnssPlacesAuthentication = CardRecordDecoders.DecodeGnssPlacesAuthentication(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0528:  // EF_Border_Crossings
                        gen.BorderCrossings = CardRecordDecoders.DecodeBorderCrossings(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0529:  // EF_Load_Unload_Operations
                        gen.LoadUnloadOperations = CardRecordDecoders.DecodeLoadUnload(data, ef, diag);
                        gen.Present = true;
                        break;
                    case 0x0530:  // EF_Load_Type_Entries
                        gen.LoadTypeEntries = CardRecordDecoders.DecodeLoadTypeEntries(data, ef, diag);
                        gen.Present = true;
                        break;
                }
            }
            catch (TachoTruncatedException)
            {
                // The assignment never ran, so the variable or builder property keeps its earlier
                // value. Any diagnostics the decoder added before throwing stay in the list.
                diag.Add(new TachoDiagnostic(
                    DiagnosticSeverity.Warning,
                    DiagnosticCode.TruncatedBlock,
                    $"EF 0x{ef.Fid:X4} (gen {ef.Generation}) truncated during decode; value discarded.",
                    ef.Offset,
                    ef.Fid,
                    (byte)ef.BlockType));
            }
        }

        // Generation 2 wins over generation 1 for identification, licence and last download. For
        // example, if the gen 2 EF_Identification was truncated, identificationGen2 stays null and
        // the gen 1 value is used.
        return new DriverCardImage(
            raw,
            diag,
            icc: icc,
            chipIdentification: chipId,
            identification: identificationGen2 ?? identification,
            drivingLicenceInfo: drivingLicenceGen2 ?? drivingLicence,
            lastCardDownload: lastDownloadGen2 ?? lastDownload,
            applicationIdentificationGen1: appId,
            applicationIdentificationGen2: appIdGen2,
            applicationIdentificationV2: appIdV2,
            gen1: gen1.Build(),
            gen2: gen2.Build());
    }

    /// <summary>
    /// Collects the record-array EFs of one generation so they can be turned into a single
    /// CardGenerationData, or null when none were decoded.
    /// </summary>
    private sealed class GenerationBuilder
    {
        /// <summary>
        /// Set only by the record-array cases; the scalar EFs such as identification never set it,
        /// so a generation with only those EFs still builds to null.
        /// </summary>
        public bool Present { get; set; }

        /// <summary>
        /// List properties start empty, so a present generation lacking an EF reports an empty
        /// list, while DriverActivity and CurrentUse stay null.
        /// </summary>
        public List<CardEventRecord> Events { get; set; } = [];

        public List<CardFaultRecord> Faults { get; set; } = [];

        public CardDriverActivity? DriverActivity { get; set; }

        public List<CardVehicleRecord> VehiclesUsed { get; set; } = [];

        public List<CardPlaceRecord> Places { get; set; } = [];

        public CardCurrentUse? CurrentUse { get; set; }

        public List<CardControlActivityRecord> ControlActivity { get; set; } = [];

        public List<SpecificConditionRecord> SpecificConditions { get; set; } = [];

        public List<CardVehicleUnitRecord> VehicleUnitsUsed { get; set; } = [];

        public List<CardGnssPlaceRecord> GnssPlaces { get; set; } = [];

        public List<BorderCrossingRecord> BorderCrossings { get; set; } = [];

        public List<LoadUnloadRecord> LoadUnloadOperations { get; set; } = [];

        public List<LoadTypeEntryRecord> LoadTypeEntries { get; set; } = [];

        public List<PlaceAuthenticationRecord> PlacesAuthentication { get; set; } = [];

        public List<GnssAuthenticationRecord> GnssPlacesAuthentication { get; set; } = [];

        /// <summary>
        /// The generation number is fixed at construction and written into the built data
        /// unchanged.
        /// </summary>
        public GenerationBuilder(int generation) => Generation = generation;

        private readonly int Generation;

        /// <summary>
        /// The constructor receives the builder's own lists, not copies.
        /// </summary>
        public CardGenerationData? Build() => !Present
            ? null
            : new(
                Generation,
                Events,
                Faults,
                DriverActivity,
                VehiclesUsed,
                Places,
                CurrentUse,
                ControlActivity,
                SpecificConditions,
                VehicleUnitsUsed,
                GnssPlaces,
                BorderCrossings,
                LoadUnloadOperations,
                LoadTypeEntries,
                PlacesAuthentication,
                GnssPlacesAuthentication);
    }
}
