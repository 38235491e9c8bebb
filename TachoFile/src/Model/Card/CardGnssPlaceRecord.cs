/*
 * Immutable record of a GNSS position, an unsigned odometer value and an optional timestamp.
 */
namespace TachoFile.Model.Card;

public sealed record CardGnssPlaceRecord(DateTime? Timestamp, GnssPlaceRecord Position, uint Odometer);
