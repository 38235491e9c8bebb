/*
 * Records an infringement for work inside a one-day window that went over the night-time limit. It
 * keeps the window start, the activity id and the duty start and end in UTC.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>Night-time work limit exceeded. Code TFE.</summary>
/// <list type="bullet">
/// <item><see cref="WindowEndUtc"/> (derived) is one day after <see cref="WindowStartUtc"/>.</item>
/// </list>
public sealed record NightWorkLimitExceeded(
    DateTime OccurredAtUtc,
    int WorkMinutes,
    int MaxMinutes,
    DateTime WindowStartUtc,
    long ActivityId,
    DateTime DutyStartUtc,
    DateTime DutyEndUtc)
    : WtdInfringement(WtdInfringementCode.TFE, OccurredAtUtc)
{
    /// <summary>
    /// Computed on each read rather than stored, so it follows WindowStartUtc in copies made with
    /// with. For example, a start of 22:00 on one day gives 22:00 on the next.
    /// </summary>
    public DateTime WindowEndUtc => WindowStartUtc.AddDays(1);

    /// <summary>
    /// All four instants pass through LegacyFormat.Minute, unlike the other fields. A constant _v
    /// of 2, typed as long, is appended last.
    /// </summary>
    protected override IEnumerable<KeyValuePair<string, string>> LegacyDetails() => new[]
    {
        Kv("work", WorkMinutes),
        Kv("max", MaxMinutes),
        Kv("start", LegacyFormat.Minute(WindowStartUtc)),
        Kv("end", LegacyFormat.Minute(WindowEndUtc)),
        Kv("act", ActivityId),
        Kv("ss", LegacyFormat.Minute(DutyStartUtc)),
        Kv("se", LegacyFormat.Minute(DutyEndUtc)),
        Kv("_v", 2L),
    };
}
