namespace TachoFile.Model.Vu;

/// <summary>
/// Spec: <c>VuPlaceRecord</c> (Appendix 7).
/// Place context: where a driver activity/event began.
/// </summary>
public sealed record VuPlaceRecord(
    FullCardNumber Card,
    DateTime? EntryTime,
    EntryType EntryType,
    NationNumeric Country,
    byte Region,
    uint Odometer,
    GnssPlaceRecord? GnssPlace);
