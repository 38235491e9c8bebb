namespace TachoFile.Model.Card;

// Provides information on the VU when using the card with a vehicle.
public sealed record CardVehicleUnitRecord(
    DateTime? Timestamp,
    // manufacturerCode_t.
    byte ManufacturerCode,
    byte DeviceId,
    // vuSoftwareVersion_t.
    string VuSoftwareVersion);
