using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Tachomaster.WTD.Rules;

internal static class RestBetweenShiftsCheck
{
    private sealed class Bucket
    {
        public int Shift;
        public decimal Rest;
        public DateTime? T;
        public DateTime SEnd;
        public DateTime SEndUtc;
        public DateTime SStart;
    }

    /// <summary>
    /// Measures the rest period between consecutive shifts: the minutes from the end of one shift to the
    /// start of the next, grouped by the local date on which the earlier shift ends, from cut-over onwards.
    /// Evaluation stops at the end of the period's last day.
    /// </summary>
    public static IEnumerable<WtdInfringement> Run(WtdEvaluationInput input, WtdRuleSet rules)
    {
        if (rules.RestBetweenShifts is not { } rule)
        {
            yield break;
        }
        // Shifts starting up to the last whole second of the To date, in UTC, are taken.
        var toEnd = input.To.ToDateTime(new TimeOnly(23, 59, 59), DateTimeKind.Utc);

        var shifts = input.DutyPeriods
            .Where(s => s.StartUtc >= input.FromUtc && s.StartUtc <= toEnd)
            .OrderBy(s => s.StartUtc).ToList();

        var buckets = new Dictionary<DateOnly, Bucket>();
        var order = new List<DateOnly>();
        var tz = input.CompanyTimeZone;

        for (var i = 1; i < shifts.Count; i++)
        {
            var prev = shifts[i - 1];
            var next = shifts[i];
            // Only pairs whose later shift starts after the cut-over count; the earlier shift may
            // still lie before it.
            if (next.StartUtc <= WtdCutOverDates.RestBetweenShiftStart)
            {
                continue;
            }
            // Fractional minutes are kept, so 90 seconds is 1.5.
            var restMinutes = (decimal)(next.StartUtc - prev.EndUtc).TotalSeconds / 60m;
            var rest = restMinutes > 0 ? restMinutes : 0; // overlapping shift data counts as zero rest
            var prevEnd = LocalTime.ToLocal(prev.EndUtc, tz);
            var day = DateOnly.FromDateTime(prevEnd);
            if (!buckets.TryGetValue(day, out var bucket))
            {
                buckets[day] = bucket = new Bucket();
                order.Add(day);
            }
            // The earlier shift's length is added for every pair ending that day before the
            // comparison below, so pairs with a shorter rest still count towards it.
            bucket.Shift += prev.LengthMinutes;
            // A rest replaces the stored one only if strictly longer, so ties keep the earlier
            // pair and a zero rest is never recorded.
            if (rest <= bucket.Rest)
            {
                continue; // keep the first shift pair with the longest rest period
            }
            bucket.T = next.StartUtc;
            bucket.Rest = rest;
            bucket.SEnd = prevEnd;
            bucket.SEndUtc = prev.EndUtc;
            bucket.SStart = LocalTime.ToLocal(next.StartUtc, tz);
        }

        // Days are reported in first-seen order, which follows shift start order.
        foreach (var day in order)
        {
            var bucket = buckets[day];
            if (bucket.Shift > 0 && bucket.Rest < rule)
            {
                // T stays null when no rest in the bucket was above zero, and such days produce
                // nothing.
                if (bucket.T is not { } t)
                {
                    continue;
                }
                // The rest should have ended at the earlier shift's end plus the required minutes.
                // The shortfall for a 660 rule and 540 of rest is 120.
                yield return new InsufficientRestBetweenShifts(
                    t, bucket.Shift, bucket.Rest, rule, bucket.SEnd, bucket.SStart,
                    LocalTime.ToLocal(bucket.SEndUtc.AddMinutes(rule), tz),
                    rule - bucket.Rest);
            }
        }
    }
}
