using TachoFile.Decoding;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2
{
    /// <summary>
    /// The sizes a second-generation card shares with the first generation.
    /// </summary>
    public class CardAIFields
    {
        public int NoEventsPerType { get; internal set; }
        public int NoFaultsPerType { get; internal set; }
        /// <summary>
        /// Bytes in the activity cyclic buffer.
        /// </summary>
        public int ActivityStructureLength { get; internal set; }
        public int NoOfCardVehicleRecords { get; internal set; }
        public int NoOfPlaceRecords { get; internal set; }
    }

    /// <summary>
    /// The sizes of the files only a second-generation card has.
    /// </summary>
    public class Gen2Fields
    {
        public int NoOfGNSSADRecords { get; internal set; }
        public int NoOfSpecificConditionRecords { get; internal set; }
    }

    /// <summary>
    /// EF Application_Identification of a second-generation driver card (17 bytes).
    /// </summary>
    public class DriverCardApplicationIdentification
    {
        public CardAIFields CardAIFields { get; } = new();
        public Gen2Fields Gen2Fields { get; } = new();

        public static DriverCardApplicationIdentification Read(PackedAlignedReader reader)
        {
            var decoded = CardScalarDecoders.DecodeApplicationIdentification(reader.ReadBytes(17), true);
            var appId = new DriverCardApplicationIdentification();
            appId.CardAIFields.NoEventsPerType = decoded.EventsPerType;
            appId.CardAIFields.NoFaultsPerType = decoded.FaultsPerType;
            appId.CardAIFields.ActivityStructureLength = decoded.ActivityStructureLength;
            appId.CardAIFields.NoOfCardVehicleRecords = decoded.VehicleRecords;
            appId.CardAIFields.NoOfPlaceRecords = decoded.PlaceRecords;
            appId.Gen2Fields.NoOfGNSSADRecords = decoded.GnssRecords ?? 0;
            appId.Gen2Fields.NoOfSpecificConditionRecords = decoded.SpecificConditionRecords ?? 0;
            return appId;
        }
    }
}
