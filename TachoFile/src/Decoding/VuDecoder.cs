/*
 * Sends a raw VU file to the Gen-1 or Gen-2 decoder according to its kind. Returns the decoded
 * sections together with one diagnostics list that holds the raw file's entries plus any the
 * decoder adds.
 */
using TachoFile.Model.Vu;
using TachoFile.Raw;

namespace TachoFile.Decoding;

internal static class VuDecoder
{
    internal static (VuOverview? Overview, IReadOnlyList<VuDayActivities> DailyActivities,
        VuEventsAndFaults? EventsAndFaults, IReadOnlyList<VuDetailedSpeedBlock> DetailedSpeed,
        VuTechnicalData? TechnicalData, IReadOnlyList<TachoDiagnostic> Diagnostics)
        Decode(RawTachoFile raw)
    {
        // The List constructor copies the entries, so diagnostics added by the decoders go into
        // this list and raw.Diagnostics stays unchanged.
        var allDiag = new List<TachoDiagnostic>(raw.Diagnostics);
        // Every kind other than VuGen1 goes to the Gen-2 decoder. Its flag is true only for
        // VuGen2V2.
        var (overview, dailyActivities, eventsAndFaults, detailedSpeed, technicalData) = raw.Kind == TachoFileKind.VuGen1
            ? VuGen1Decoder.Decode(raw, allDiag)
            : VuGen2Decoder.Decode(raw, raw.Kind == TachoFileKind.VuGen2V2, allDiag);
        return (overview, dailyActivities, eventsAndFaults,
            detailedSpeed, technicalData, allDiag);
    }
}
