/*
 * Immutable record of an event type, vehicle, begin time and nullable end time.
 */
namespace TachoFile.Model.Card;

public sealed record CardEventRecord(EventFaultType Type, DateTime BeginTime, DateTime? EndTime, VehicleRegistration Vehicle);
