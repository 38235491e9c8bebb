using TachoFile.Decoding;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1
{
    /// <summary>
    /// EF Application_Identification of a first-generation driver card (10 bytes): the sizes of
    /// the card's other files.
    /// </summary>
    public class DriverCardApplicationIdentification
    {
        public int NoEventsPerType { get; private set; }
        public int NoFaultsPerType { get; private set; }
        /// <summary>
        /// Bytes in the activity cyclic buffer.
        /// </summary>
        public int CardActivityLengthRange { get; private set; }
        public int NoOfCardVehicleRecords { get; private set; }
        public int NoOfPlaceRecords { get; private set; }

        public static DriverCardApplicationIdentification Read(PackedAlignedReader reader)
        {
            var decoded = CardScalarDecoders.DecodeApplicationIdentification(reader.ReadBytes(10), false);
            return new DriverCardApplicationIdentification
            {
                NoEventsPerType = decoded.EventsPerType,
                NoFaultsPerType = decoded.FaultsPerType,
                CardActivityLengthRange = decoded.ActivityStructureLength,
                NoOfCardVehicleRecords = decoded.VehicleRecords,
                NoOfPlaceRecords = decoded.PlaceRecords,
            };
        }
    }
}
