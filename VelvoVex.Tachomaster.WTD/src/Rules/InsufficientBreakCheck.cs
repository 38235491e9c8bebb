/*
 * Walks a week's acts in order, cutting them into periods that each end at a qualifying rest, and
 * reports an InsufficientBreak for each period whose break total falls short of what its work
 * needs. Work, POA and break minutes also go into the shared DailyBreakdown as the loop passes
 * them. The current period, a snapshot taken before each break, the previous act and a flag for
 * whether a qualifying break has already been counted all carry over between iterations. Periods
 * are immutable records updated with `with`, so a snapshot is never changed by later updates.
 */
using VelvoVex.Tachomaster.WTD;

namespace VelvoVex.Tachomaster.WTD.Rules;

internal static class InsufficientBreakCheck
{
    public static List<WtdInfringement> Run(IReadOnlyList<WorkingAct> set, WtdRuleSet rules, DailyBreakdown breakdown)
    {
        var result = new List<WtdInfringement>();
        Period? period = null;
        // The period as it stood before the most recent break was applied. Work and POA clear it,
        // so it is only used when a closing rest comes straight after a break.
        Period? last = null;
        WorkingAct? prior = null;
        // True once a break of at least ValidBreakLength has been counted since the last work or
        // POA act. This can be one break on its own or short breaks merged together.
        bool valid = false;

        for (var i = 0; i < set.Count; i++)
        {
            var act = set[i];

            // Each period records the id of its first act so an
            // infringement can be matched to part of the day.
            period ??= new Period(FirstActId: act.Id);
            var assumed = false;

            switch (act.Kind)
            {
                case ActKind.Work:
                    valid = false;
                    period = period with { Work = period.Work + act.Length };
                    // A work act whose OriginalLength is zero still adds its Length to the period
                    // but goes into the breakdown as zero minutes.
                    breakdown.AddWork(act.T, act.OriginalLength == 0 ? 0 : act.Length);
                    last = null;
                    break;

                case ActKind.Poa:
                    valid = false;
                    period = period with { Poa = period.Poa + act.Length };
                    breakdown.AddPoa(act.T, act.Length);
                    last = null;
                    break;

                // This guarded case must come before the plain Rest case, so only rests that do
                // not close the period fall through to be treated as breaks.
                case ActKind.Rest when EndsPeriod(act, i, set.Count, rules):
                    // A closing rest right after a break rolls the period back to the snapshot.
                    // That drops the preceding break's minutes and its BreaksValid entry.
                    if (prior is { Kind: ActKind.Break } && last is not null)
                    {
                        period = last;
                    }

                    // When the act before the closing rest was a rest, or the tacho recorded it as
                    // rest, the infringement is stamped at that earlier act's start. This only
                    // happens for closing rests after the cut-over timestamp.
                    if (prior is not null && prior.Kind == ActKind.Rest || prior?.Tacho == TachoActivity.Rest)
                    {
                        if (act.T > WtdCutOverDates.IbTimestampMovesToPreviousRest)
                        {
                            act = act with { T = prior.T };
                        }
                    }

                    var inf = Total(act, period, rules);
                    if (inf is not null)
                        result.Add(inf);

                    period = null;
                    valid = false;
                    last = null;
                    break;

                case ActKind.Rest:
                case ActKind.Break:
                    if (act.Kind == ActKind.Rest)
                    {
                        // A rest that does not end the period is counted as a break.
                        assumed = true;
                        act = act with { Kind = ActKind.Break };
                    }

                    // Breaks before any work in the period are ignored. `continue` also skips the
                    // update of `prior`, so the next act still sees the act before this break.
                    if (period.Work == 0)
                    {
                        valid = false;
                        continue;
                    }

                    last = period;
                    var ownLength = act.Length;

                    if (prior?.Kind == ActKind.Break)
                    {
                        if (valid)
                        {
                            period = period with { Break = period.Break + act.Length };
                        }
                        else if (prior!.Length < rules.ValidBreakLength)
                        {
                            // Merging writes the combined length back into `act`, and `prior`
                            // later carries it, so short breaks chain. With ValidBreakLength 15,
                            // three 5-minute breaks give 5, then 10, then 15; only the third adds
                            // 15 minutes and sets valid.
                            act = act with { Length = prior.Length + act.Length };

                            if (act.Length >= rules.ValidBreakLength)
                            {
                                period = period with { Break = period.Break + act.Length };
                                valid = true;
                            }
                        }
                    }
                    else if (act.Length >= rules.ValidBreakLength)
                    {
                        period = period with { Break = period.Break + act.Length };
                        valid = true;
                    }

                    // Rests counted as breaks stay out of the breakdown, and merged breaks enter
                    // it one part at a time, each at its own length.
                    if (!assumed)
                    {
                        breakdown.AddBreak(act.T, ownLength);
                    }

                    // Every break, merged or not, appends whether its length reached
                    // ValidBreakLength. The short parts of a merged break therefore still count
                    // toward ShortBreaks in Total.
                    period = period with { BreaksValid = [.. period.BreaksValid, act.Length >= rules.ValidBreakLength] };
                    break;
            }

            // Holds the act as possibly rewritten: its kind changed to Break, its length merged,
            // or its start moved.
            prior = act;
        }

        return result;
    }

    /// <summary>
    /// Only called for Rest acts; `key` is the act's index. The last act in the list closes the
    /// period whatever its length, and reaching either threshold is enough.
    /// </summary>
    private static bool EndsPeriod(WorkingAct act, int key, int count, WtdRuleSet rules)
    {
        // The final act of the week always closes the period.
        if (key == count - 1)
            return true;

        // A break (or rest) of at least the end-of-duty threshold always
        // closes the period.
        if (act.Length >= rules.EndDutyThreshold)
            return true;

        // A gap of at least the shift-gap length also closes the period.
        if (act.Length >= rules.ShiftGap)
            return true;

        return false;
    }

    private static InsufficientBreak? Total(WorkingAct act, Period period, WtdRuleSet rules)
    {
        // Work up to NoBreakPeriod needs no break. Up to ShortWorkPeriod inclusive, the short
        // requirement applies; above it, the long one. With, say, NoBreakPeriod 360 and
        // ShortWorkPeriod 540, 400 minutes of work needs ShortWorkBreakRequired and 600 needs
        // LongWorkBreakRequired.
        if (period.Work <= rules.NoBreakPeriod)
            return null;

        int required = period.Work <= rules.ShortWorkPeriod
            ? rules.ShortWorkBreakRequired
            : rules.LongWorkBreakRequired;

        if (period.Break >= required)
            return null;

        int validBreaks = period.BreaksValid.Count(v => v);
        return new InsufficientBreak(
            OccurredAtUtc: act.T,
            WorkMinutes: period.Work,
            BreakMinutes: period.Break,
            ValidBreaks: validBreaks,
            ShortBreaks: period.BreaksValid.Count - validBreaks,
            RequiredBreakMinutes: required,
            StartActivityId: period.FirstActId,
            EndActivityId: act.Id);
    }

    private sealed record Period(long FirstActId)
    {
        public long FirstActId { get; init; } = FirstActId;
        public int Work { get; init; }
        public int Break { get; init; }
        public int Poa { get; init; }
        public IReadOnlyList<bool> BreaksValid { get; init; } = [];
    }
}
