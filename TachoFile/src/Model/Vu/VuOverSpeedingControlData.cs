/*
 * Immutable record of two optional overspeed control times plus a count that cannot be null.
 */
namespace TachoFile.Model.Vu;

public sealed record VuOverSpeedingControlData(
    DateTime? LastOverspeedControl,
    DateTime? FirstOverspeedSince,
    byte NumberOfOverspeedSince);
