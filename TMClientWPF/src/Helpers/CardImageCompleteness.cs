using System.Linq;
using TachoFile;
using TachoFile.Model;
using TachoFile.Model.Card;
using TachoFile.Raw;

namespace TMClientWPF.Helpers;

/// <summary>
/// Completeness gate for uploaded driver cards: the structural EFs the back-office needs to process a
/// driver card, judged from the decoded image alone.
/// </summary>
public static class CardImageCompleteness
{
    // EF identifiers, the same on Gen1 and Gen2.
    private const ushort DriverActivityFid = 0x0504; // 1284 — full-DDD ring buffer of a driver card's activity

    /// <summary>
    /// Every FID here must be present as a non-signature Gen1 EF. Missing ones are reported in this
    /// list's order.
    /// </summary>
    internal static readonly IReadOnlyList<ushort> RequiredGen1Fids = new ushort[]
    {
        0x0501, // 1281 Application_Identification
        0x0520, // 1312 Identification
        0x0521, // 1313 Driving_Licence_Info
        0x0502, // 1282 Events_Data
        0x0503, // 1283 Faults_Data
        0x0504, // 1284 Driver_Activity_Data
        0x0505, // 1285 Vehicles_Used
        0x0506, // 1286 Places
        0x0507, // 1287 Current_Usage
        0x0508, // 1288 Control_Activity_Data
        0x0522, // 1314
    };

    /// <summary>
    /// Checked only when Gen2 is expected, and in addition to the Gen1 list, so a Gen2 card must
    /// carry both sets.
    /// </summary>
    internal static readonly IReadOnlyList<ushort> RequiredGen2Fids = new ushort[]
    {
        0x0501, // 1281 Application_Identification
        0x0520, // 1312 Identification
        0x050E, // 1294
        0x0521, // 1313 Driving_Licence_Info
        0x0502, // 1282 Events_Data
        0x0503, // 1283 Faults_Data
        0x0504, // 1284 Driver_Activity_Data
        0x0505, // 1285 Vehicles_Used
        0x0506, // 1286 Places
        0x0507, // 1287 Current_Usage
        0x0508, // 1288 Control_Activity_Data
        0x0522, // 1314
        0x0523, // 1315
        0x0524, // 1316
        0xC101, // 49409
        0xC108, // 49416
    };

    // Raw-layer diagnostics that mean the container or area walk hit damaged data.
    private static readonly HashSet<DiagnosticCode> DamageCodes = new()
    {
        DiagnosticCode.DamagedDataStructure,
        DiagnosticCode.BadCompression,
        DiagnosticCode.ContainerTruncated,
    };

    /// <summary>
    /// Cards downloaded before activity has ever been recorded carry a full-area activity file the card
    /// never wrote, filled with zeros. The decoder reports such a file as truncated; a buffer holding
    /// nothing but zeros is expected, not a truncated download.
    /// </summary>
    private static bool IsNeverWrittenActivityBuffer(DriverCardImage card, TachoDiagnostic diagnostic)
    {
        // Only a truncation reported on the activity file can be excused. Any other code or file
        // still counts as damage.
        if (diagnostic.Code != DiagnosticCode.ContainerTruncated || diagnostic.Fid != DriverActivityFid)
        {
            return false;
        }

        // A card can hold an activity EF per generation, so the offset ties the diagnostic to the
        // EF it was raised for.
        var activityEf = card.Raw.CardEfs.FirstOrDefault(e => e.Offset == diagnostic.Offset && e.Fid == DriverActivityFid);
        // An empty or missing payload is not excused. IndexOfAnyExcept returns -1 only when every
        // byte is zero.
        return activityEf is { Payload.IsEmpty: false } && activityEf.Payload.Span.IndexOfAnyExcept((byte)0) < 0;
    }

    /// <returns>Human-readable reasons; empty when the image is complete. Non-card images are a reason
    /// too - the gate reading a vehicle or control-card download is a caller bug, not a pass.</returns>
    public static IReadOnlyList<string> Evaluate(TachoImage image, bool expectGen2)
    {
        var problems = new List<string>();
        // A null image also fails this match. Nothing further can be checked, so return at once.
        if (image is not DriverCardImage card)
        {
            problems.Add(image is null ? "no image could be decoded" : $"image is a {image.Kind} download, not a driver card");
            return problems;
        }

        // The Gen2 application identification wins when both generations carry one.
        var app = card.ApplicationIdentificationGen2 ?? card.ApplicationIdentificationGen1;
        EquipmentType? cardType = app?.CardType;
        if (cardType is null)
        {
            problems.Add("no Application_Identification EF");
        }
        else if (cardType != EquipmentType.DriverCard)
        {
            problems.Add($"card type is {cardType}, not a driver card");
        }

        // Identification carries the holder's card number; without it nothing downstream can match an
        // employee to the card.
        if (string.IsNullOrWhiteSpace(card.Identification?.CardNumber))
        {
            problems.Add("no card identification");
        }

        // Gen1 EFs are required even when Gen2 is expected.
        AddMissingFids(problems, card, generation: 1, RequiredGen1Fids);
        if (expectGen2)
        {
            AddMissingFids(problems, card, generation: 2, RequiredGen2Fids);
        }

        // Error severity, or a damage code at any severity, counts. Never-written activity buffers
        // are dropped afterwards.
        var damage = card.Diagnostics
            .Where(d => d.Severity == DiagnosticSeverity.Error || DamageCodes.Contains(d.Code))
            .Where(d => !IsNeverWrittenActivityBuffer(card, d))
            .ToList();
        if (damage.Count > 0)
        {
            // The count includes every diagnostic, but each code is listed once, e.g. "3
            // structural diagnostic(s): BadCompression, ContainerTruncated".
            problems.Add($"{damage.Count} structural diagnostic(s): {string.Join(", ", damage.Select(d => d.Code).Distinct())}");
        }

        return problems;
    }

    private static void AddMissingFids(List<string> problems, DriverCardImage card, int generation, IReadOnlyList<ushort> required)
    {
        // Signature EFs and EFs of the other generation don't count, so a Gen2 copy can't satisfy
        // a Gen1 requirement.
        var present = card.Raw.CardEfs.Where(ef => !ef.IsSignature && ef.Generation == generation).Select(ef => ef.Fid).ToHashSet();
        var missing = required.Where(fid => !present.Contains(fid)).ToList();
        if (missing.Count > 0)
        {
            // FIDs print as four uppercase hex digits, e.g. "Gen1 EF(s) missing: 0505, 0506".
            problems.Add($"Gen{generation} EF(s) missing: {string.Join(", ", missing.Select(fid => fid.ToString("X4")))}");
        }
    }
}
