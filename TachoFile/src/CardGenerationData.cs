/*
 * Holds one card data generation's decoded content as get-only properties, each assigned once by
 * the constructor. A DriverCardImage keeps up to two of these instances, as Gen1 and Gen2. Its
 * Primary property returns Gen2 when present and otherwise Gen1. The Generation value is the only
 * thing that tells the two instances apart.
 */
using TachoFile.Model.Card;

namespace TachoFile;

/// <summary>
/// Everything the decoder can read for one driver-card data generation (Gen1 or Gen2). A driver card
/// image carries up to two of these; consumers should prefer <see cref="DriverCardImage.Primary"/>.
/// </summary>
public sealed class CardGenerationData
{
    /// <summary>
    /// Stores every argument as the matching property, exactly as passed, with no null checks,
    /// range checks or copying. A caller that wants an empty section must pass an empty list rather
    /// than null, because consumers get back whatever reference was handed in. Argument order
    /// matters: the section lists share few element types, but CardDriverActivity and
    /// CardCurrentUse are single objects.
    /// </summary>
    public CardGenerationData(
        int generation,
        IReadOnlyList<CardEventRecord> events,
        IReadOnlyList<CardFaultRecord> faults,
        CardDriverActivity driverActivity,
        IReadOnlyList<CardVehicleRecord> vehiclesUsed,
        IReadOnlyList<CardPlaceRecord> places,
        CardCurrentUse currentUse,
        IReadOnlyList<CardControlActivityRecord> controlActivity,
        IReadOnlyList<SpecificConditionRecord> specificConditions,
        IReadOnlyList<CardVehicleUnitRecord> vehicleUnitsUsed,
        IReadOnlyList<CardGnssPlaceRecord> gnssPlaces,
        IReadOnlyList<BorderCrossingRecord> borderCrossings,
        IReadOnlyList<LoadUnloadRecord> loadUnloadOperations,
        IReadOnlyList<LoadTypeEntryRecord> loadTypeEntries,
        IReadOnlyList<PlaceAuthenticationRecord> placesAuthentication,
        IReadOnlyList<GnssAuthenticationRecord> gnssPlacesAuthentication)
    {
        // Generation is not checked here, so any int is kept; this class does not enforce the 1 or
        // 2 stated on the property.
        Generation = generation;
        Events = events;
        Faults = faults;
        DriverActivity = driverActivity;
        VehiclesUsed = vehiclesUsed;
        Places = places;
        CurrentUse = currentUse;
        ControlActivity = controlActivity;
        SpecificConditions = specificConditions;
        VehicleUnitsUsed = vehicleUnitsUsed;
        GnssPlaces = gnssPlaces;
        BorderCrossings = borderCrossings;
        LoadUnloadOperations = loadUnloadOperations;
        LoadTypeEntries = loadTypeEntries;
        PlacesAuthentication = placesAuthentication;
        GnssPlacesAuthentication = gnssPlacesAuthentication;
    }

    /// <summary>The data-format generation this data was read from: <c>1</c> or <c>2</c>.</summary>
    public int Generation { get; }

    /// <summary>
    /// Events and faults are separate lists of separate record types, and each keeps the order its
    /// caller passed in.
    /// </summary>
    public IReadOnlyList<CardEventRecord> Events { get; }
    public IReadOnlyList<CardFaultRecord> Faults { get; }

    /// <summary>Activity-change records plus per-day presence counters and distances.</summary>
    public CardDriverActivity DriverActivity { get; }

    /// <summary>Vehicle records.</summary>
    public IReadOnlyList<CardVehicleRecord> VehiclesUsed { get; }

    /// <summary>Place records.</summary>
    public IReadOnlyList<CardPlaceRecord> Places { get; }

    /// <summary>
    /// CurrentUse is a single object rather than a list, so it needs no empty case; any null passed
    /// in is kept as is.
    /// </summary>
    public CardCurrentUse CurrentUse { get; }
    public IReadOnlyList<CardControlActivityRecord> ControlActivity { get; }
    public IReadOnlyList<SpecificConditionRecord> SpecificConditions { get; }
    public IReadOnlyList<CardVehicleUnitRecord> VehicleUnitsUsed { get; }
    public IReadOnlyList<CardGnssPlaceRecord> GnssPlaces { get; }
    public IReadOnlyList<BorderCrossingRecord> BorderCrossings { get; }
    public IReadOnlyList<LoadUnloadRecord> LoadUnloadOperations { get; }
    public IReadOnlyList<LoadTypeEntryRecord> LoadTypeEntries { get; }
    public IReadOnlyList<PlaceAuthenticationRecord> PlacesAuthentication { get; }
    public IReadOnlyList<GnssAuthenticationRecord> GnssPlacesAuthentication { get; }
}
