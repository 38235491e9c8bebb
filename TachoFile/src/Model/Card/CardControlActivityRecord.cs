/*
 * Describes one control event; every field except ControlType is nullable and may be absent.
 */
namespace TachoFile.Model.Card;

public sealed record CardControlActivityRecord(
	ControlType ControlType,
	DateTime? ControlTime,
	FullCardNumber? ControlCardNumber,
	VehicleRegistration? Vehicle,
	DateTime? DownloadPeriodBegin,
	DateTime? DownloadPeriodEnd
);
