/*
 * Immutable records for small values shared across the model, compared by value rather than by
 * reference.
 */
using System;

namespace TachoFile.Model;

public readonly record struct FullCardNumber(EquipmentType Type, NationNumeric Nation, string Number, byte? Generation);

public readonly record struct VehicleRegistration(NationNumeric Nation, string Number);

public readonly record struct GeoCoordinates(decimal Latitude, decimal Longitude);

/// <summary>
/// Unlike its neighbours this is a class record; timestamp, position and authentication status may
/// each be absent.
/// </summary>
public sealed record GnssPlaceRecord(DateTime? Timestamp, byte Accuracy, GeoCoordinates? Position, PositionAuthenticationStatus? AuthStatus);

public readonly record struct StructureVersion(byte Generation, byte Version);
