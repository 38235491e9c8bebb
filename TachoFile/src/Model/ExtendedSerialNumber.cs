/*
 * Value record holding a serial number with its month, year, type and manufacturer code bytes.
 */
namespace TachoFile.Model;

public readonly record struct ExtendedSerialNumber(uint Serial, byte Month, byte Year, byte Type, byte ManufacturerCode);
