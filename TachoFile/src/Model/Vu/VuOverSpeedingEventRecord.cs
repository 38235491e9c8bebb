/*
 * Immutable overspeed event record; unlike its times, its speeds and similar-event count cannot be
 * null.
 */
namespace TachoFile.Model.Vu;

public sealed record VuOverSpeedingEventRecord(
    EventFaultType Type,
    EventFaultRecordPurpose Purpose,
    DateTime? BeginTime,
    DateTime? EndTime,
    byte MaxSpeed,
    byte AverageSpeed,
    FullCardNumber? DriverSlotBegin,
    byte SimilarEventsCount);
