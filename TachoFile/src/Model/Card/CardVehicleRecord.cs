namespace TachoFile.Model.Card;

// CardVehicleRecord.
public sealed record CardVehicleRecord(
    // Odometer value at first use.
    uint OdometerBegin,
    // Odometer value at last use.
    uint OdometerEnd,
    // First use of vehicle with this card.
    DateTime? FirstUse,
    // Last use of this card with this vehicle.
    DateTime? LastUse,
    VehicleRegistration Registration,
    // Value of the VuDataBlockCounter when lastly retrieved.
    uint VuDataBlockCounter,
    // Vehicle identification number (VIN) for G2 Smartcard if different from VRN.
    string Vin);
