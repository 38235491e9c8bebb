/*
 * Immutable calibration record; nullable members hold optional card, registration and time values,
 * and Trailer holds raw bytes.
 */
namespace TachoFile.Model.Vu;

/// <summary>
/// Record equality compares Trailer by memory identity, not by byte content.
/// </summary>
public sealed record VuCalibrationRecord(
    CalibrationPurpose Purpose,
    string WorkshopName,
    string WorkshopAddress,
    FullCardNumber? WorkshopCard,
    DateTime? WorkshopCardExpiry,
    string Vin,
    VehicleRegistration? Registration,
    ushort WVehicleCharacteristic,
    ushort KConstant,
    ushort LTyreCircumference,
    string TyreSize,
    byte AuthorisedSpeed,
    uint OldOdometer,
    uint NewOdometer,
    DateTime? OldTime,
    DateTime? NewTime,
    DateTime? NextCalibration,
    ReadOnlyMemory<byte> Trailer);
