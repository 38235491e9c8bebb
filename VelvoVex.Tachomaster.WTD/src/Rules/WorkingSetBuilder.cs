using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Tachomaster.WTD.Rules;

/// <summary>How an activity counts for the working-time rules.</summary>
internal enum ActKind { Work, Poa, Break, Rest, Unknown }

/// <summary>Internal working activity used during one evaluation.</summary>
internal sealed record WorkingAct
{
    public required long Id { get; init; }
    public required DateTime T { get; init; }
    public required int Length { get; init; }
    public required TachoActivity Tacho { get; init; }
    public required bool OnDuty { get; init; }
    public required ActKind Kind { get; init; }
    public bool WasZero { get; init; } // true zero-length events are evaluated as 1 minute
    public bool Open { get; init; } // last event: open, not counted
    public int? OriginalLength { get; init; }

    public DateTime End => T.AddMinutes(Length);

    public static ActKind Map(TachoActivity activity, bool onDuty) =>
        !onDuty ? ActKind.Rest : activity switch
        {
            TachoActivity.Drive or TachoActivity.Work => ActKind.Work,
            TachoActivity.Rest => ActKind.Break,
            TachoActivity.Availability => ActKind.Poa,
            _ => ActKind.Unknown,
        };
}

internal static class WorkingSetBuilder
{
    private const int OpenEventWindowDays = 7;

    public static List<WorkingAct> Build(WtdEvaluationInput input)
    {
        var toEnd = input.To.ToDateTime(new TimeOnly(23, 59, 59), DateTimeKind.Utc);
        // Uses the same period window as the shift checks, with ties on start ordered by Id.
        var set = input.Activities
            .Where(a => a.StartUtc >= input.FromUtc && a.StartUtc <= toEnd)
            .OrderBy(a => a.StartUtc).ThenBy(a => a.Id)
            .Select(a => new WorkingAct
            {
                Id = a.Id, T = a.StartUtc, Length = a.LengthMinutes,
                Tacho = a.Activity, OnDuty = a.OnDuty, Kind = WorkingAct.Map(a.Activity, a.OnDuty),
            })
            .ToList();

        // Empty input is returned as is, because the later steps index the last element.
        if (set.Count == 0)
        {
            return set;
        }

        // true zero-length event at the end of the data set: evaluated as 1 minute
        var last = set[^1];
        // Only the final event is changed; a zero-length rest there stays zero.
        if (last.Length == 0 && last.Tacho != TachoActivity.Rest)
        {
            set[^1] = last with { Length = 1, WasZero = true };
        }

        // Order matters: the zero fix sees the raw last event, and open marking sees the merged
        // last element.
        set = MergeConsecutiveRest(set);
        MarkOpenLastEvent(set, input);
        return set;
    }

    /// <summary>Consecutive rest periods after the cut-over count as one.</summary>
    private static List<WorkingAct> MergeConsecutiveRest(List<WorkingAct> set)
    {
        var merged = new List<WorkingAct>(set.Count);
        int? previous = null;
        foreach (var a in set)
        {
            // Every off-duty entry maps to Rest, so consecutive off-duty events merge whatever
            // their tacho activity. Merging happens only when both sides are after the cut-over.
            if (a.T > WtdCutOverDates.MergeConsecutiveRest && previous is { } p
                && a.Kind == ActKind.Rest && merged[p].Kind == ActKind.Rest)
            {
                // The merged entry keeps the first event's Id, start and activity, and any gap
                // between the two is not counted.
                merged[p] = merged[p] with { Length = merged[p].Length + a.Length };
                continue;
            }
            merged.Add(a);
            if (a.T > WtdCutOverDates.MergeConsecutiveRest)
            {
                previous = merged.Count - 1;
            }
        }
        return merged;
    }

    /// <summary>Last event that's still open: On Duty and within 7 days of the period end, length = minutes from open event to the as-of time.</summary>
    private static void MarkOpenLastEvent(List<WorkingAct> set, WtdEvaluationInput input)
    {
        var last = set[^1];
        var toDate = input.To.ToDateTime(default, DateTimeKind.Utc);
        // The last start may lie up to 7 days on either side of midnight at the start of the To
        // date.
        var isRecent = System.Math.Abs((toDate - last.T).TotalSeconds) < OpenEventWindowDays * 86_400;
        if (!last.OnDuty || !isRecent)
        {
            return;
        }
        // Rounded half away from zero and never negative, so 90.5 minutes gives 91. An event that
        // was zero-length gets 0.
        var length = last.WasZero ? 0 : System.Math.Max(0, (int)System.Math.Round((input.AsOfUtc - last.T).TotalMinutes, System.MidpointRounding.AwayFromZero));
        // OriginalLength keeps the recorded length that is replaced here.
        set[^1] = last with { OriginalLength = last.Length, Open = true, Length = length };
    }
}
