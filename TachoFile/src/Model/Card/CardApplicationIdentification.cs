/*
 * Immutable record of card type, structure version and record counts; the three nullable counts
 * are null when absent.
 */
namespace TachoFile.Model.Card;

public sealed record CardApplicationIdentification(
    EquipmentType CardType,
    StructureVersion StructureVersion,
    byte EventsPerType,
    byte FaultsPerType,
    ushort ActivityStructureLength,
    ushort VehicleRecords,
    ushort PlaceRecords,
    ushort? GnssRecords,
    ushort? SpecificConditionRecords,
    ushort? VehicleUnitRecords);
