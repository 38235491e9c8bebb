/*
 * Immutable record of five ushort fields, with value equality comparing all five in order.
 */
namespace TachoFile.Model.Card;

public sealed record CardApplicationIdentificationV2(
	ushort LengthOfFollowingData,
	ushort BorderCrossingRecords,
	ushort LoadUnloadRecords,
	ushort LoadTypeEntryRecords,
	ushort VuConfigurationLengthRange
);
