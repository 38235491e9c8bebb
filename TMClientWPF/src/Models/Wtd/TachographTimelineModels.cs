/*
 * Describes a driver card's timeline as three lists (activity changes, card-slot place entries and
 * vehicle uses) bundled in CardTimeline.
 */
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace TMClientWPF.Models.Wtd;

public sealed record CardActivityChange(
    DateTime StartUtc,
    ActivityTypeCode Activity,
    bool CardInserted,
    bool Crew,
    bool CoDriverSlot)
{
    /// <summary>
    /// Both flags need the card to be absent, and they split on Incorrect, so every change without
    /// a card is exactly one of the two.
    /// </summary>
    public bool IsUnknownPeriod => !CardInserted && Activity == ActivityTypeCode.Incorrect;
    public bool IsManualEntry => !CardInserted && Activity != ActivityTypeCode.Incorrect;
}

public enum CardPlaceEntryType
{
    BeginCardInsertion,
    EndCardInsertion,
    BeginManualEntry,
    EndManualEntry,
    BeginAssumedByVu,
    EndAssumedByVu,
    Ignored
}

public sealed record CardPlaceEntry(DateTime TimeUtc, CardPlaceEntryType Type)
{
    /// <summary>
    /// End types and Ignored yield false.
    /// </summary>
    public bool IsBegin => Type is CardPlaceEntryType.BeginCardInsertion
        or CardPlaceEntryType.BeginManualEntry
        or CardPlaceEntryType.BeginAssumedByVu;
}

public sealed record CardVehicleUse(DateTime FirstUseUtc, DateTime? LastUseUtc, string Registration);

public sealed record CardTimeline(
    IReadOnlyList<CardActivityChange> Changes,
    IReadOnlyList<CardPlaceEntry> Places,
    IReadOnlyList<CardVehicleUse> Vehicles);
