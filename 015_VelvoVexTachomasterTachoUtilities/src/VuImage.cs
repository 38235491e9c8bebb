using TachoFile;
using TachoFile.Raw;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital
{
    /// <summary>
    /// The TachoFile parse behind Gen1.VU.Read and Gen2.VU.Read.
    /// </summary>
    internal static class VuImage
    {
        /// <summary>
        /// Parses from the reader's position to the end; null when the image is not a VU download.
        /// </summary>
        internal static VehicleUnitImage Parse(PackedAlignedReader reader)
        {
            return TachoImage.Parse(reader.ReadBytes(int.MaxValue)) as VehicleUnitImage;
        }

        /// <summary>
        /// The parse's warnings and errors, one per line; empty when there are none.
        /// </summary>
        internal static string Notes(VehicleUnitImage image)
        {
            return string.Join(Environment.NewLine, image.Diagnostics
                .Where(d => d.Severity != DiagnosticSeverity.Info)
                .Select(d => d.Message));
        }

        /// <summary>
        /// The TREP's part of the download: 1 overview, 5 technical data (ids 01-05 in Gen1, 21-25
        /// and 31-35 in Gen2).
        /// </summary>
        internal static int Part(byte trepId)
        {
            return trepId & 0x0F;
        }
    }
}
