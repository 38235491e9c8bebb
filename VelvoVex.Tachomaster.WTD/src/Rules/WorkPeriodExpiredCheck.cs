using System.Collections.Generic;

namespace VelvoVex.Tachomaster.WTD.Rules;

internal static class WorkPeriodExpiredCheck
{
    /// <summary>
    /// Work period expired: Working Time within one uninterrupted work period (split by a valid break
    /// or rest) exceeds the maximum work period.
    /// </summary>
    public static IEnumerable<WtdInfringement> Run(IReadOnlyList<WorkingAct> set, WtdRuleSet rules)
    {
        var total = 0; // Working Time in the current work period
        var poaTotal = 0; // PoA time in the period, before the cap has been reached
        WorkingAct? workStart = null;
        var periodFinished = false;
        WorkingAct? prev = null;

        for (var i = 0; i < set.Count; i++)
        {
            var a = set[i];
            // Evaluation ends at an open event, so the last-element close below is never reached
            // and a period still running then is not reported.
            if (a.Open)
            {
                break;
            }
            var current = a;
            var validBreak = false;
            switch (current.Kind)
            {
                case ActKind.Work:
                    total += current.Length;
                    workStart ??= current;
                    break;
                case ActKind.Poa:
                    // PoA counts only after work has started and while working time is below the
                    // maximum.
                    if (workStart is not null && total < rules.MaxWorkPeriod)
                    {
                        poaTotal += current.Length; // once the maximum has been reached, PoA doesn't add up
                    }
                    break;
                case ActKind.Break or ActKind.Rest:
                    if (current.Length >= rules.ValidBreakLength)
                    {
                        validBreak = true;
                    }
                    else if (prev is { } p && (p.Kind == ActKind.Break
                        || (p.Kind == ActKind.Rest && p.Length <= rules.EndDutyThreshold)))
                    {
                        // A short break following a break or a short rest adds up
                        if (p.Length + current.Length >= rules.ValidBreakLength)
                        {
                            validBreak = true;
                        }
                        // The combined length is carried forward, so a run of short breaks keeps
                        // adding up. With 30 minutes required, 10+10+10 becomes valid on the third
                        // break.
                        current = a with { Length = current.Length + p.Length };
                    }
                    break;
            }

            // The final element also closes the period.
            var periodEnds = validBreak || i == set.Count - 1;
            if (total > rules.MaxWorkPeriod && !periodFinished && periodEnds)
            {
                // Infringement starts one minute after the maximum work period, counted from the start of
                // work and extended by the PoA recorded before the cap was reached
                var workEnd = current.Kind is ActKind.Break or ActKind.Rest ? current.T : current.End;
                // For example, a start of 06:00 with 30 minutes of PoA and a maximum of 360 gives
                // 06:00 plus 391 minutes, which is 12:31.
                var endsAt = workStart!.T.AddMinutes(poaTotal + rules.MaxWorkPeriod + 1);
                yield return new WorkPeriodExpired(endsAt, total, workStart.T, workEnd, workStart.Id, current.Id);
                periodFinished = true;
            }

            if (validBreak)
            {
                // A valid break starts a new period from zero.
                total = 0;
                poaTotal = 0;
                workStart = null;
                periodFinished = false;
            }
            prev = current;
        }
    }
}
