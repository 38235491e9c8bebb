/*
 * Holds one event or fault entry as an immutable record whose times, card numbers and counts may
 * each be null.
 */
namespace TachoFile.Model.Vu;

public sealed record VuEventRecord(
    EventFaultType Type,
    EventFaultRecordPurpose Purpose,
    DateTime? BeginTime,
    DateTime? EndTime,
    FullCardNumber? DriverSlotBegin,
    FullCardNumber? CoDriverSlotBegin,
    FullCardNumber? DriverSlotEnd,
    FullCardNumber? CoDriverSlotEnd,
    byte? SimilarEventsCount,
    byte? ManufacturerCode,
    ReadOnlyMemory<byte> ManufacturerSpecificErrorCode);
