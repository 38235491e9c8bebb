namespace TachoFile.Model.Card;

// LoadUnloadRecord.
public sealed record LoadUnloadRecord(
    DateTime? Timestamp,
    OperationType Operation,
    GnssPlaceRecord GnssPlace,
    uint Odometer);
