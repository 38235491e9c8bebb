/*
 * Holds a paired sensor's serial number, with an optional approval number and first-pairing time.
 */
namespace TachoFile.Model.Vu;

public sealed record VuSensorPairedRecord(
    ExtendedSerialNumber SensorSerial,
    string? ApprovalNumber,
    DateTime? FirstPairing
);
