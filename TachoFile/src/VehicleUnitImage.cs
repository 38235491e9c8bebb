using TachoFile.Model.Vu;
using TachoFile.Raw;

namespace TachoFile;

/// <summary>
/// The decoded shape of a vehicle unit (VU) data file. One concrete type covers all VU formats
/// (Gen1 / Gen2 v1 / Gen2 v2); <see cref="Generation"/> and <see cref="IsGen2V2"/> capture the
/// format, <see cref="TachoImage.Kind"/> the exact <see cref="TachoFileKind"/>.
/// </summary>
public sealed class VehicleUnitImage : TachoImage
{
    /// <summary>
    /// Private, so instances are built only through Create.
    /// </summary>
    private VehicleUnitImage(
        RawTachoFile raw,
        IReadOnlyList<TachoDiagnostic> diagnostics,
        int generation,
        bool isGen2V2,
        VuOverview overview,
        IReadOnlyList<VuDayActivities> activities,
        VuEventsAndFaults eventsAndFaults,
        IReadOnlyList<VuDetailedSpeedBlock> detailedSpeed,
        VuTechnicalData? technical)
        : base(raw.Kind, raw, diagnostics)
    {
        Generation = generation;
        IsGen2V2 = isGen2V2;
        Overview = overview;
        Activities = activities;
        EventsAndFaults = eventsAndFaults;
        DetailedSpeed = detailedSpeed;
        Technical = technical;

        // Collected once during construction: all card-record/ITS-consent records, day-block arrays
        // first (file order), then the technical data's records.
        AllCardRecords = Union(
            activities.SelectMany(d => d.CardRecords),
            technical?.CardRecords);
        // Built once here because the SelectMany sources are lazy. Each property then returns the
        // same list on every access, without repeating the flattening.
        AllItsConsentRecords = Union(
            activities.SelectMany(d => d.ItsConsentRecords),
            technical?.ItsConsentRecords);
    }

    /// <summary>Union of a day-block source and a technical-data source (which may be null):
    /// day-scoped first, file-level appended, never rematerializing a list that is already one.</summary>
    private static IReadOnlyList<T> Union<T>(IEnumerable<T> dayScoped, IReadOnlyList<T>? fileLevel)
    {
        // A SelectMany result is not a list, so this normally copies; the cast only avoids a copy
        // for sources that already are lists.
        IReadOnlyList<T> day = dayScoped as IReadOnlyList<T> ?? dayScoped.ToList();
        if (day.Count == 0)
        {
            // With no day-scoped records, the technical data's own list is returned rather than a
            // copy. The property may then share that instance with Technical.
            return fileLevel ?? Array.Empty<T>();
        }

        if (fileLevel is null || fileLevel.Count == 0)
        {
            return day;
        }

        // Capacity is the exact total, so neither AddRange has to grow the list.
        List<T> combined = new(day.Count + fileLevel.Count);
        combined.AddRange(day);
        combined.AddRange(fileLevel);
        return combined;
    }

    /// <summary>The VU data-format generation: <c>1</c> or <c>2</c> (includes v2 files).</summary>
    public int Generation { get; }

    /// <summary>
    /// <c>true</c> for Gen2 v2 files (<see cref="TachoFileKind.VuGen2V2"/>).
    /// </summary>
    public bool IsGen2V2 { get; }

    /// <summary>The VU overview.</summary>
    public VuOverview Overview { get; }

    /// <summary>The VU activities: one object per day block, in file order, each carrying its own
    /// day-scoped record arrays.</summary>
    public IReadOnlyList<VuDayActivities> Activities { get; }

    /// <summary>The VU events and faults.</summary>
    public VuEventsAndFaults EventsAndFaults { get; }

    /// <summary>The detailed speed blocks; empty when the file carries none.</summary>
    public IReadOnlyList<VuDetailedSpeedBlock> DetailedSpeed { get; }

    /// <summary>The VU technical data.</summary>
    public VuTechnicalData? Technical { get; }

    /// <summary>Every <see cref="VuCardRecord"/> in the file: all day-block arrays first (file order),
    /// then those of the technical data.</summary>
    public IReadOnlyList<VuCardRecord> AllCardRecords { get; }

    /// <summary>Every <see cref="VuItsConsentRecord"/>, with the same sources and ordering as
    /// <see cref="AllCardRecords"/>.</summary>
    public IReadOnlyList<VuItsConsentRecord> AllItsConsentRecords { get; }

    /// <summary>
    /// Derives the generation from the file kind and dispatches to the VU decoder.
    /// </summary>
    internal static VehicleUnitImage Create(RawTachoFile raw)
    {
        // Every kind except VuGen1 counts as generation 2, including VuGen2V2. Parse never passes
        // DriverCard here.
        int generation = raw.Kind == TachoFileKind.VuGen1 ? 1 : 2;
        bool isGen2V2 = raw.Kind == TachoFileKind.VuGen2V2;
        (VuOverview overview, IReadOnlyList<VuDayActivities> activities, VuEventsAndFaults eventsAndFaults,
         IReadOnlyList<VuDetailedSpeedBlock> detailedSpeed, VuTechnicalData? technical, IReadOnlyList<TachoDiagnostic> diagnostics) =
            TachoFile.Decoding.VuDecoder.Decode(raw);
        return new VehicleUnitImage(raw, diagnostics, generation, isGen2V2, overview, activities, eventsAndFaults, detailedSpeed, technical);
    }
}
