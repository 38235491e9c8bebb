namespace TachoFile.Model.Card;

// Card place record.
public sealed record CardPlaceRecord(
    DateTime EntryTime,
    EntryType EntryType,
    // nationNumeric.
    NationNumeric Country,
    // Region or state.
    byte Region,
    // Odometer value in kilometres.
    uint Odometer,
    GnssPlaceRecord GnssPlace);
