using TachoFile;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital
{
    public enum EImageType
    {
        DriverCard = 1,
        VU = 2,
    }

    public enum EGen
    {
        Gen1 = 1,
        Gen2 = 2,
    }

    /// <summary>
    /// What ImageFactory found: the kind of image and its generation.
    /// </summary>
    public struct ImageFlags
    {
        public EImageType ImageType { get; set; }
        public EGen Generation { get; set; }
    }

    public static class ImageFactory
    {
        /// <summary>
        /// Parses the image from the reader's position to its end with TachoFile and sets the image
        /// type and generation in flags. The reader is left at the end.
        /// </summary>
        public static TachoImage CreatePOCO(PackedAlignedReader reader, ref ImageFlags flags)
        {
            var image = TachoImage.Parse(reader.ReadBytes(int.MaxValue));
            flags.ImageType = image is VehicleUnitImage ? EImageType.VU : EImageType.DriverCard;
            flags.Generation = image is VehicleUnitImage { Generation: 1 } or DriverCardImage { Gen2: null } ? EGen.Gen1 : EGen.Gen2;
            return image;
        }
    }
}
