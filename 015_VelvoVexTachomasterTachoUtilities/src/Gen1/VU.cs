using TachoFile.Model.Vu;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1
{
    /// <summary>
    /// One TREP (transfer response parameter block) of a VU download.
    /// </summary>
    public class VuTrep
    {
        public byte TrepId { get; internal set; }
    }

    public class VuTrepOverview : VuTrep
    {
        public TimeReal CurrentDateTime { get; internal set; }
        internal VuOverview Overview { get; set; }
    }

    public class VuTrepTechnicalData : VuTrep
    {
        internal VuIdentificationRecord Identification { get; set; }
    }

    /// <summary>
    /// A first-generation VU download read by TachoFile.
    /// </summary>
    public class VU
    {
        /// <summary>
        /// One entry per TREP in file order. The overview and technical-data TREPs are a
        /// VuTrepOverview and a VuTrepTechnicalData when TachoFile decoded them, a plain VuTrep
        /// otherwise.
        /// </summary>
        public List<VuTrep> VuTreps { get; } = new();

        /// <summary>
        /// TachoFile's warnings and errors for the download; empty when it read cleanly.
        /// </summary>
        public string VuNotes { get; private set; }

        /// <summary>
        /// Reads the download from the reader's position to the end; null when it is not a VU
        /// download. The whole image is always read, whatever readAll says.
        /// </summary>
        public static VU Read(ImageFlags flags, PackedAlignedReader reader, bool readAll)
        {
            var image = VuImage.Parse(reader);
            if (image is null)
            {
                return null;
            }

            var vu = new VU { VuNotes = VuImage.Notes(image) };
            foreach (var raw in image.Raw.Treps)
            {
                VuTrep trep = VuImage.Part(raw.TrepId) switch
                {
                    1 when image.Overview is not null => new VuTrepOverview
                    {
                        CurrentDateTime = TimeReal.From(image.Overview.CurrentDateTime),
                        Overview = image.Overview,
                    },
                    5 when image.Technical is not null => new VuTrepTechnicalData { Identification = image.Technical.Identification },
                    _ => new VuTrep(),
                };
                trep.TrepId = raw.TrepId;
                vu.VuTreps.Add(trep);
            }
            return vu;
        }
    }
}
