using TachoFile;
using TachoFile.Model.Vu;
using TachoFile.Raw;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared
{
    /// <summary>
    /// A VU download read by TachoFile: what Gen1.VU and Gen2.VU share. Each generation makes
    /// TREPs of its own types.
    /// </summary>
    public abstract class VuDownload<TVu, TTrep> where TVu : VuDownload<TVu, TTrep>, new()
    {
        /// <summary>
        /// One entry per TREP in file order. The overview and technical-data TREPs are a
        /// VuTrepOverview and a VuTrepTechnicalData when TachoFile decoded them, a plain VuTrep
        /// otherwise.
        /// </summary>
        public List<TTrep> VuTreps { get; } = new();

        /// <summary>
        /// TachoFile's warnings and errors for the download; empty when it read cleanly.
        /// </summary>
        public string VuNotes { get; private set; }

        internal abstract TTrep NewTrep(byte trepId);
        internal abstract TTrep NewOverview(byte trepId, VuOverview overview);
        internal abstract TTrep NewTechnicalData(byte trepId, VuIdentificationRecord identification);

        /// <summary>
        /// Reads the download from the reader's position to the end; null when it is not a VU
        /// download. The whole image is always read, whatever readAll says.
        /// </summary>
        public static TVu Read(ImageFlags flags, PackedAlignedReader reader, bool readAll)
        {
            if (TachoImage.Parse(reader.ReadBytes(int.MaxValue)) is not VehicleUnitImage image)
            {
                return null;
            }

            // One note per line for each warning and error.
            var vu = new TVu
            {
                VuNotes = string.Join(Environment.NewLine, image.Diagnostics
                    .Where(d => d.Severity != DiagnosticSeverity.Info)
                    .Select(d => d.Message)),
            };
            foreach (var raw in image.Raw.Treps)
            {
                // The TREP's part of the download: 1 overview, 5 technical data (ids 01-05 in
                // Gen1, 21-25 and 31-35 in Gen2).
                vu.VuTreps.Add((raw.TrepId & 0x0F) switch
                {
                    1 when image.Overview is not null => vu.NewOverview(raw.TrepId, image.Overview),
                    5 when image.Technical is not null => vu.NewTechnicalData(raw.TrepId, image.Technical.Identification),
                    _ => vu.NewTrep(raw.TrepId),
                });
            }
            return vu;
        }
    }
}
