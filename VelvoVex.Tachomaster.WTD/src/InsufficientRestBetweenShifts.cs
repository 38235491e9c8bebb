/*
 * Records an infringement for a rest between two shifts that was shorter than the rule. It keeps
 * the shift length, the rest achieved, the rule minutes, the local end and start of the shifts
 * around that rest, the allowed local time and the shortfall.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>Daily rest between shifts too short. Code IB.</summary>
public sealed record InsufficientRestBetweenShifts(
    DateTime OccurredAtUtc,
    int ShiftMinutes,
    decimal RestMinutes,
    int RuleMinutes,
    DateTime PreviousShiftEndLocal,
    DateTime NextShiftStartLocal,
    DateTime AllowedLocal,
    decimal ShortByMinutes)
    : WtdInfringement(WtdInfringementCode.IB, OccurredAtUtc)
{
    /// <summary>
    /// The local times are passed as DateTime values under s_end, s_start and allowed. Rest and
    /// shortfall are passed as decimals.
    /// </summary>
    protected override IEnumerable<KeyValuePair<string, string>> LegacyDetails() => new[]
    {
        Kv("shift", ShiftMinutes),
        Kv("rest", RestMinutes),
        Kv("rule", RuleMinutes),
        Kv("s_end", PreviousShiftEndLocal),
        Kv("s_start", NextShiftStartLocal),
        Kv("allowed", AllowedLocal),
        Kv("by", ShortByMinutes),
    };
}
