namespace TachoFile.Model.Vu;

/// <summary>
/// Spec: <c>VuGNSSRecord</c> (Appendix 7).
/// Standalone GNSS observation.
/// </summary>
public sealed record VuGnssRecord(
    DateTime? Timestamp,
    FullCardNumber DriverCard,
    FullCardNumber CoDriverCard,
    GnssPlaceRecord GnssPlace,
    uint Odometer);
