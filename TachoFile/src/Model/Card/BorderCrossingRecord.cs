/*
 * Immutable record of a border crossing: countries left and entered, GNSS place and odometer.
 */
namespace TachoFile.Model.Card;

public sealed record BorderCrossingRecord(
    NationNumeric CountryLeft,
    NationNumeric CountryEntered,
    GnssPlaceRecord GnssPlace,
    uint Odometer);
