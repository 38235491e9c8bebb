/*
 * Has the same fields as the event record, but as a separate type the two never compare equal.
 */
namespace TachoFile.Model.Card;

public sealed record CardFaultRecord(EventFaultType Type, DateTime BeginTime, DateTime? EndTime, VehicleRegistration Vehicle);
