using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Tachomaster.WTD.Rules;

internal static class NightWorkCheck
{
    private const int WindowMinutes = 1440;

    public static IEnumerable<WtdInfringement> Run(WtdEvaluationInput input, WtdRuleSet rules)
    {
        // A zero default night interval switches this check off for every worker, whatever the
        // worker's own limit.
        if (rules.DefaultNightHours == 0)
        {
            yield break;
        }
        // The limit is in hours and the windows are in minutes, so 8 hours gives 480. A missing or
        // zero limit leaves nothing to check.
        var maxMinutes = (input.Worker.NightHoursLimit ?? 0) * 60;
        if (maxMinutes <= 0)
        {
            yield break; // the worker has no night time limit
        }
        var tz = input.CompanyTimeZone;
        // Id breaks ties between activities that start at the same instant, so the timeline is
        // built the same way on every run.
        var acts = input.Activities.OrderBy(a => a.StartUtc).ThenBy(a => a.Id).ToList();

        var daysWithInfringement = new HashSet<DateOnly>();
        var notBefore = (DateTime?)null; // next infringement must start after this time

        // Compared with midnight of the first day, so a duty starting earlier that day than
        // FromUtc still counts.
        var fromDate = input.FromUtc.Date;
        foreach (var duty in input.DutyPeriods
                     .Where(d => d.StartUtc >= fromDate)
                     .OrderBy(d => d.StartUtc)
                     .Where(d => IsNightDuty(d, tz, rules)))
        {
            var infringement = FindInfringement(duty, acts, maxMinutes);
            if (infringement is null)
            {
                continue;
            }

            var day = DateOnly.FromDateTime(infringement.OccurredAtUtc);
            // At most one infringement is reported per UTC date, and each must fall more than 12
            // hours after the last one reported.
            if (daysWithInfringement.Contains(day) || (notBefore is { } nb && infringement.OccurredAtUtc <= nb))
            {
                continue;
            }

            notBefore = infringement.OccurredAtUtc.AddHours(12);
            daysWithInfringement.Add(day);
            yield return infringement;
        }
    }

    /// <summary>Does this duty period count as working through a night of the rule set's interval?</summary>
    internal static bool IsNightDuty(WtdDutyPeriod duty, TimeZoneInfo tz, WtdRuleSet rules)
    {
        // Night bounds are tested on company-local times, while the over-24-hour length uses the
        // UTC times, so a daylight-saving change doesn't alter it.
        var start = LocalTime.ToLocal(duty.StartUtc, tz);
        var end = LocalTime.ToLocal(duty.EndUtc, tz);
        return InNight(start, rules)
            || InNight(end, rules)
            || CoversNextNight(start, end, rules)
            || SpansOver24Hours(duty, start, end);
    }

    /// <summary>
    /// Matches only when the local time lies within [NightStartHour, NightEndHour) on its own date.
    /// </summary>
    private static bool InNight(DateTime local, WtdRuleSet rules) =>
        local >= local.Date.AddHours(rules.NightStartHour) && local < local.Date.AddHours(rules.NightEndHour);

    /// <summary>A shift from before the night began to after the night end the next day counts as the next night.</summary>
    private static bool CoversNextNight(DateTime start, DateTime end, WtdRuleSet rules) =>
        start.Date != end.Date
        && start <= start.Date.AddDays(1).AddHours(rules.NightStartHour)
        && end > end.Date.AddHours(rules.NightEndHour);

    /// <summary>A duty period of over 24 hours across days always counts as a night duty period.</summary>
    private static bool SpansOver24Hours(WtdDutyPeriod duty, DateTime start, DateTime end) =>
        start.Date != end.Date && (duty.EndUtc - duty.StartUtc).TotalSeconds > 86_400;

    /// <summary>Finds the first 24-hour window with more work than the limit. Window math is in whole minutes.</summary>
    private static NightWorkLimitExceeded? FindInfringement(
        WtdDutyPeriod duty, IReadOnlyList<WtdActivity> acts, int maxMinutes)
    {
        var windowStart = TruncateToMinute(duty.StartUtc);
        var windowEnd = duty.EndUtc.AddHours(24);

        // Whole-minute timeline: point m covers [min, min+1); only on-duty driving and other work
        // count as working time.
        var working = new List<byte>();
        var minutes = new List<DateTime>();
        var actIds = new List<long>();
        DateTime? previousStart = null;
        var previousWorks = false;
        var previousId = 0L;
        foreach (var a in acts)
        {
            // Only activities starting from the duty start up to 24 hours after the duty end build
            // the timeline.
            if (a.StartUtc < windowStart || a.StartUtc > windowEnd)
            {
                continue;
            }
            var start = a.StartUtc;
            if (previousStart is { } prev)
            {
                // An activity's minutes are emitted only when the next start is reached, so the
                // last activity in range adds none. A part minute makes a whole point, so a
                // 90-second gap gives two points.
                for (var m = prev; m < start; m = m.AddMinutes(1))
                {
                    working.Add((byte)(previousWorks ? 1 : 0));
                    minutes.Add(m);
                    actIds.Add(previousId);
                }
            }
            previousStart = start;
            previousWorks = a.OnDuty && a.Activity is TachoActivity.Work or TachoActivity.Drive;
            previousId = a.Id;
        }

        // prefix[i] = working minutes among points [0, i)
        var n = working.Count;
        var prefix = new int[n + 1];
        for (var i = 0; i < n; i++)
        {
            prefix[i + 1] = prefix[i] + working[i];
        }

        // Starts are scanned in order, so the earliest window that goes over is the one returned.
        for (var start = 0; start < n; start++)
        {
            var end = Math.Min(n, start + WindowMinutes);
            var working24 = prefix[end] - prefix[start];
            if (working24 <= maxMinutes)
            {
                continue;
            }
            // Latest point j where the sum is still within the limit - the infringement starts after it
            var lastJ = start;
            // Stops at the first point whose inclusion takes the sum over the limit. It can't run
            // past the window because the window sum exceeds the limit. With 480 allowed, that is
            // the 481st working minute.
            while (prefix[lastJ + 1] - prefix[start] <= maxMinutes)
            {
                lastJ++;
            }
            return new NightWorkLimitExceeded(
                OccurredAtUtc: TruncateToMinute(minutes[lastJ]),
                WorkMinutes: working24,
                MaxMinutes: maxMinutes,
                WindowStartUtc: TruncateToMinute(minutes[start]),
                ActivityId: actIds[start],
                DutyStartUtc: TruncateToMinute(duty.StartUtc),
                DutyEndUtc: TruncateToMinute(duty.EndUtc));
        }

        return null;
    }

    /// <summary>
    /// The result is always marked UTC, whatever kind the input had.
    /// </summary>
    private static DateTime TruncateToMinute(DateTime t) =>
        DateTime.SpecifyKind(t.AddTicks(-(t.Ticks % TimeSpan.TicksPerMinute)), DateTimeKind.Utc);
}
