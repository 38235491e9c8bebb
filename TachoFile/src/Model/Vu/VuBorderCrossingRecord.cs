namespace TachoFile.Model.Vu;

/// <summary>
/// Spec: <c>BorderCrossingRecord</c> (Appendix 7).
/// Border transition record.
/// </summary>
public sealed record VuBorderCrossingRecord(
    FullCardNumber DriverCard,
    FullCardNumber CoDriverCard,
    NationNumeric CountryLeft,
    NationNumeric CountryEntered,
    GnssPlaceRecord GnssPlace,
    uint Odometer);
