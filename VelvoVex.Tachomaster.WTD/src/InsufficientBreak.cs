/*
 * Records an infringement for continuous work without enough break. It carries the work and break
 * minutes, the counts of valid and short breaks, the required break minutes and the activity ids
 * at each end of the stretch.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>Continuous work without sufficient break. Code IB.</summary>
public sealed record InsufficientBreak(
    DateTime OccurredAtUtc,
    int WorkMinutes,
    int BreakMinutes,
    int ValidBreaks,
    int ShortBreaks,
    int RequiredBreakMinutes,
    long StartActivityId,
    long EndActivityId)
    : WtdInfringement(WtdInfringementCode.IB, OccurredAtUtc)
{
    /// <summary>
    /// Emits the fields under short keys in a fixed order through the Kv helper. The stretch's
    /// first and last activity ids go under act and act_end.
    /// </summary>
    protected override IEnumerable<KeyValuePair<string, string>> LegacyDetails() => new[]
    {
        Kv("w", WorkMinutes),
        Kv("b", BreakMinutes),
        Kv("v", ValidBreaks),
        Kv("s", ShortBreaks),
        Kv("req", RequiredBreakMinutes),
        Kv("act", StartActivityId),
        Kv("act_end", EndActivityId),
    };
}
