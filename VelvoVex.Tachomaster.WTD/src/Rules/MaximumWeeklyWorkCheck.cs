/*
 * Totals closed work acts per ISO week in the company's local time, starting each week at its paid
 * leave minutes. It yields one MaximumWeeklyWorkExceeded for each week over MaxPerWeek, in the
 * order weeks were first reached. The local Add function shares the week table with the loop and
 * records when each week first passed the limit. A week with leave but no work is never created,
 * so it is never reported.
 */
namespace VelvoVex.Tachomaster.WTD.Rules;

/// <summary>
/// Weekly working time limit, aggregated by ISO calendar week in the
/// company's local time.
///
/// Each week is totalled on its own, starting from its paid leave minutes.
/// </summary>
internal static class MaximumWeeklyWorkCheck
{
    public static IEnumerable<WtdInfringement> Run(
        IReadOnlyList<WorkingAct> set, WtdEvaluationInput input, WtdRuleSet rules,
        IReadOnlyDictionary<LeaveWeeks.IsoWeek, decimal> leave)
    {
        // Disabled by rule set (no limit set) or per-worker opt-out.
        if (input.Worker.MaximumWeeklyOptOut || rules.MaxPerWeek is not { } max)
            yield break;

        var tz = input.CompanyTimeZone;
        var weeks = new Dictionary<LeaveWeeks.IsoWeek, Week>();
        var order = new List<LeaveWeeks.IsoWeek>();

        void Add(DateTime pieceStartUtc, int length)
        {
            var localStart = LocalTime.ToLocal(pieceStartUtc, tz);
            var iso = LeaveWeeks.IsoWeek.Of(localStart);

            if (!weeks.TryGetValue(iso, out var week))
            {
                // The week runs Monday 00:00 → Sunday 23:59 in local time.
                var local = DateOnly.FromDateTime(localStart);
                // The Sunday closing the week is the date itself if it is a Sunday, otherwise date
                // + (7 − day); for example, a Wednesday (3) moves ahead 4 days.
                var offset = (int)local.DayOfWeek == 0 ? local : local.AddDays(7 - (int)local.DayOfWeek);
                var paid = leave.TryGetValue(iso, out var v) ? v : 0m;
                weeks[iso] = week = new Week { Sunday = offset, Leave = paid, Total = paid };
                order.Add(iso);
            }

            week.Total += length;

            // The stamp is set only once, at the end of the piece that first takes the total over
            // the limit. If the total is 2850 against a max of 2880, a 60-minute piece from 10:00
            // stamps 11:00.
            if (week.StampUtc is null && week.Total > max)
            {
                // The moment the limit was crossed, for system attribution.
                week.StampUtc = pieceStartUtc.AddMinutes(length);
            }
        }

        foreach (var act in set)
        {
            if (act.Kind != ActKind.Work || act.Open)
                continue;

            var startLocal = LocalTime.ToLocal(act.T, tz);
            var endLocal = LocalTime.ToLocal(act.T.AddMinutes(act.Length), tz);

            // An act is split only when its start and end fall on different local dates in
            // different ISO weeks. Otherwise it all counts toward the start's week.
            if (LeaveWeeks.IsoWeek.Of(startLocal) == LeaveWeeks.IsoWeek.Of(endLocal) || startLocal.Date == endLocal.Date)
            {
                Add(act.T, act.Length);
                continue;
            }

            // Spans local midnight — split per day.
            var cursor = act.T;
            var endUtc = act.T.AddMinutes(act.Length);
            var day = DateOnly.FromDateTime(startLocal);
            var last = DateOnly.FromDateTime(endLocal);

            do
            {
                var nextMidnight = LocalTime.MidnightUtc(day.AddDays(1), tz);
                var pieceEnd = nextMidnight > endUtc ? endUtc : nextMidnight;

                // Pieces run from the cursor to the next local midnight, or to the act's end,
                // rounded to whole minutes.
                Add(cursor, (int)Math.Round((pieceEnd - cursor).TotalMinutes));

                day = day.AddDays(1);
                cursor = LocalTime.MidnightUtc(day, tz);
            } while (day <= last);
        }

        foreach (var iso in order)
        {
            var week = weeks[iso];
            if (week.Total <= max || week.StampUtc is not { } stamp)
                continue;

            // A stamp at exactly 00:00 on a Monday is moved back one minute so it falls on the
            // preceding Sunday.
            if (stamp.DayOfWeek == DayOfWeek.Monday && stamp.Hour == 0 && stamp.Minute == 0)
                stamp = stamp.AddMinutes(-1);

            yield return new MaximumWeeklyWorkExceeded(stamp, week.Total, week.Sunday, week.Leave);
        }
    }

    /// <summary>
    /// A class rather than a struct, so changes made through `week` in Add update the entry held in
    /// the dictionary.
    /// </summary>
    private sealed class Week
    {
        public decimal Total;
        public DateTime? StampUtc;
        public DateOnly Sunday;
        public decimal Leave;
    }
}
