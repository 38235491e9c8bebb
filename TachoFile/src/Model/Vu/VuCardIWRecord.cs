namespace TachoFile.Model.Vu;

/// <summary>
/// Spec: <c>VuCardIWRecord</c> (Appendix 7).
/// Context for a card insertion/withdrawal event.
/// </summary>
public sealed record VuCardIwRecord(
    string Surname,
    string FirstNames,
    FullCardNumber CardNumber,
    DateTime? CardExpiry,
    DateTime? InsertionTime,
    uint OdometerAtInsertion,
    CardSlot Slot,
    DateTime? WithdrawalTime,
    uint OdometerAtWithdrawal,
    VehicleRegistration PreviousVehicleRegistration,
    DateTime? PreviousVehicleWithdrawalTime,
    byte? PreviousVehicleGeneration,
    byte ManualInputFlag);
