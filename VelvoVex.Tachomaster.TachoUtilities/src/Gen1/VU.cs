/*
 * Supplies the first-generation factories for VuDownload. Most transfer blocks become a plain
 * VuTrep. Overview and technical data blocks become subclasses that also carry the decoded
 * overview or identification record.
 */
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
        /// <summary>
        /// NewOverview converts this once from the overview's CurrentDateTime. The raw VuOverview
        /// stays internal to this assembly.
        /// </summary>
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
    public class VU : VuDownload<VU, VuTrep>
    {
        /// <summary>
        /// The target-typed new builds a plain VuTrep, because the return type is VuTrep.
        /// </summary>
        internal override VuTrep NewTrep(byte trepId) => new() { TrepId = trepId };

        internal override VuTrep NewOverview(byte trepId, VuOverview overview) =>
            new VuTrepOverview { TrepId = trepId, CurrentDateTime = TimeReal.From(overview.CurrentDateTime), Overview = overview };

        internal override VuTrep NewTechnicalData(byte trepId, VuIdentificationRecord identification) =>
            new VuTrepTechnicalData { TrepId = trepId, Identification = identification };
    }
}
