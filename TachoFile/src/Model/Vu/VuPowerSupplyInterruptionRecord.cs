/*
 * Describes one power supply interruption event, with its timing and the cards present in each
 * slot.
 */
namespace TachoFile.Model.Vu;

public sealed record VuPowerSupplyInterruptionRecord(
    EventFaultType Type,
    EventFaultRecordPurpose Purpose,
    DateTime? BeginTime,
    DateTime? EndTime,
    FullCardNumber? DriverSlotBegin,
    FullCardNumber? DriverSlotEnd,
    FullCardNumber? CoDriverSlotBegin,
    FullCardNumber? CoDriverSlotEnd,
    byte SimilarEventsCount);
