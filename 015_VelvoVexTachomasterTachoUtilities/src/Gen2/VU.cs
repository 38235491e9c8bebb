using TachoFile.Model.Vu;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2
{
    /// <summary>
    /// One TREP (transfer response parameter block) of a VU download.
    /// </summary>
    public class VuTrep
    {
        public byte TrepId { get; internal set; }
    }

    /// <summary>
    /// A Gen2 record array: the records of one type in a TREP.
    /// </summary>
    public class RecordArray<T>
    {
        public List<T> Records { get; } = new();
    }

    public class VuTrepOverview : VuTrep
    {
        /// <summary>
        /// Holds the VU's current time, or no record when the download has none.
        /// </summary>
        public RecordArray<TimeReal> CurrentDateTimeRecordArray { get; } = new();
        internal VuOverview Overview { get; set; }
    }

    public class VuTrepTechnicalData : VuTrep
    {
        internal VuIdentificationRecord Identification { get; set; }
    }

    /// <summary>
    /// A second-generation VU download read by TachoFile.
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
                    1 when image.Overview is not null => NewOverview(image.Overview),
                    5 when image.Technical is not null => new VuTrepTechnicalData { Identification = image.Technical.Identification },
                    _ => new VuTrep(),
                };
                trep.TrepId = raw.TrepId;
                vu.VuTreps.Add(trep);
            }
            return vu;
        }

        private static VuTrepOverview NewOverview(VuOverview overview)
        {
            var trep = new VuTrepOverview { Overview = overview };
            if (overview.CurrentDateTime is not null)
            {
                trep.CurrentDateTimeRecordArray.Records.Add(TimeReal.From(overview.CurrentDateTime));
            }
            return trep;
        }
    }
}
