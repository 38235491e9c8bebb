/*
 * Immutable identification data for a Vu; every member except the serial number is nullable, so
 * absent values stay null.
 */
namespace TachoFile.Model.Vu;

public sealed record VuIdentificationRecord(
    string? ManufacturerName,
    string? ManufacturerAddress,
    string? PartNumber,
    ExtendedSerialNumber SerialNumber,
    string? SoftwareVersion,
    DateTime? SoftwareInstallDate,
    DateTime? ManufacturingDate,
    string? ApprovalNumber,
    byte? Generation,
    byte? Ability
);
