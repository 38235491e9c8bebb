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
    public class VU : VuDownload<VU, VuTrep>
    {
        internal override VuTrep NewTrep(byte trepId) => new() { TrepId = trepId };

        internal override VuTrep NewOverview(byte trepId, VuOverview overview)
        {
            var trep = new VuTrepOverview { TrepId = trepId, Overview = overview };
            if (overview.CurrentDateTime is not null)
            {
                trep.CurrentDateTimeRecordArray.Records.Add(TimeReal.From(overview.CurrentDateTime));
            }
            return trep;
        }

        internal override VuTrep NewTechnicalData(byte trepId, VuIdentificationRecord identification) =>
            new VuTrepTechnicalData { TrepId = trepId, Identification = identification };
    }
}
