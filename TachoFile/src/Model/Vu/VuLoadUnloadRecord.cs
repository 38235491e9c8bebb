namespace TachoFile.Model.Vu;

/// <summary>
/// VU load/unload operation record.
/// </summary>
public sealed record VuLoadUnloadRecord(
    DateTime? Timestamp,
    OperationType Operation,
    FullCardNumber DriverCard,
    FullCardNumber CoDriverCard,
    GnssPlaceRecord GnssPlace,
    uint Odometer);
