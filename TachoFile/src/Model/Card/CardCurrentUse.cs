/*
 * Both fields are nullable, so either the session open time or vehicle may be missing.
 */
namespace TachoFile.Model.Card;

public sealed record CardCurrentUse(
	DateTime? SessionOpenTime,
	VehicleRegistration? SessionOpenVehicle
);
