/*
 * Runs the working-time evaluator over one week of synthetic tachograph activities and checks its
 * infringements, their legacy detail strings and the daily totals. Acts places activities by hour
 * offset from Monday, Duty builds duty periods the same way, and Run wraps both with a worker
 * profile into one WtdEvaluationInput in UTC. Every test reads the result's Infringements list,
 * and some also read DailyTotals or the reference-period average.
 */
using VelvoVex.Tachomaster.WTD;
using static VelvoVex.Tachomaster.WTD.TachoActivity;

namespace VelvoVex.Tachomaster.WTD.Tests;

public class WtdEvaluatorTests
{
    // Monday 2024-01-08; each evaluation covers that week, as of the next Monday noon.
    private static readonly DateTime Mon = new(2024, 1, 8, 0, 0, 0, DateTimeKind.Utc);

    // Activities at hours from Monday midnight, ids 1..n in order.
    private static List<WtdActivity> Acts(params (double H, int Min, TachoActivity A, bool On)[] acts) =>
        acts.Select((a, i) => new WtdActivity(i + 1, Mon.AddMinutes(Math.Round(a.H * 60)), a.Min, a.A, a.On)).ToList();

    /// <summary>
    /// Hour offsets from Monday midnight for start and end.
    /// </summary>
    private static WtdDutyPeriod Duty(double fromH, double toH) => new(Mon.AddHours(fromH), Mon.AddHours(toH));

    /// <summary>
    /// Defaults: no duties, no leave, an empty date set and no latest shift end, with the range
    /// running from Monday to the Sunday six days later.
    /// </summary>
    private static WtdEvaluationResult Run(bool mobile, List<WtdActivity> acts, WtdDutyPeriod[]? duties = null, int? nightHours = null,
        WtdReferencePeriod? rp = null, bool optOut = false, WtdLeaveDay[]? leave = null, DateTime? from = null, DateTime? latestShiftEnd = null) =>
        new WtdEvaluator().Evaluate(new WtdEvaluationInput(from ?? Mon, DateOnly.FromDateTime((from ?? Mon).AddDays(6)), (from ?? Mon).AddDays(7.5), TimeZoneInfo.Utc,
            new WtdWorkerProfile(mobile, nightHours, optOut, false, rp), acts, duties ?? [], leave ?? [], new HashSet<DateOnly>(), latestShiftEnd, new WtdOptions()));

    [Fact]
    public void LongWorkWithoutBreak_ReportsWorkPeriodExpiredAndInsufficientBreak()
    {
        // 420 minutes of work from 06:00 with no break, then rest.
        var result = Run(true, Acts((6, 420, Work, true), (13, 600, Rest, false)));

        Assert.Equal([WtdInfringementCode.WPE, WtdInfringementCode.IB], result.Infringements.Select(i => i.Code));
        // Raised at the 361st minute, the first minute past six hours of work.
        Assert.Equal(Mon.AddHours(6).AddMinutes(361), result.Infringements[0].OccurredAtUtc);
        Assert.Equal("length=420&start=2024-01-08 06:00:00&end=2024-01-08 13:00:00&act=1&act_end=2", result.Infringements[0].ToLegacyDetails());
        // 420 minutes worked with no break, against 30 minutes required.
        Assert.Equal("w=420&b=0&v=0&s=0&req=30&act=1&act_end=2", result.Infringements[1].ToLegacyDetails());
        var day = Assert.Single(result.DailyTotals);
        Assert.Equal((420, 0, 1, 1), (day.WorkMinutes, day.BreakMinutes, day.InfringementCounts[WtdInfringementCode.WPE], day.InfringementCounts[WtdInfringementCode.IB]));
        // Findings more than a minute after the latest shift end are dropped.
        Assert.Equal([WtdInfringementCode.WPE], Run(true, Acts((6, 420, Work, true), (13, 600, Rest, false)), latestShiftEnd: Mon.AddHours(12)).Infringements.Select(i => i.Code));
    }

    [Fact]
    public void CleanPeriod_ReportsNone_WithDailyTotalsAndReferenceAverage()
    {
        // 5 h work, a 45-minute break on duty, 3 h work: no period over 6 h and enough break.
        var result = Run(true, Acts((6, 300, Work, true), (11, 45, Rest, true), (11.75, 180, Drive, true), (14.75, 600, Rest, false)), rp: new WtdReferencePeriod(7));

        Assert.Empty(result.Infringements);
        var day = Assert.Single(result.DailyTotals);
        Assert.Equal((DateOnly.FromDateTime(Mon), 480, 45), (day.Date, day.WorkMinutes, day.BreakMinutes));
        Assert.Equal(8.00m, result.AverageWeeklyHoursInReferencePeriod);
    }

    [Fact]
    public void ShortBreaksMergeIntoOneValidBreak()
    {
        // 5-minute breaks are short alone; three in a row make the 15 minutes a valid break needs.
        var result = Run(true, Acts((6, 300, Work, true), (11, 5, Rest, true), (11 + 5 / 60.0, 5, Rest, true), (11 + 10 / 60.0, 5, Rest, true),
            (11.25, 100, Work, true), (13, 600, Rest, false)));

        var ib = Assert.IsType<InsufficientBreak>(Assert.Single(result.Infringements));
        // 300 + 100 = 400 minutes of work need 30 minutes of break, but the merged breaks give
        // only 15.
        Assert.Equal((400, 15, 1, 2, 30), (ib.WorkMinutes, ib.BreakMinutes, ib.ValidBreaks, ib.ShortBreaks, ib.RequiredBreakMinutes));
        // The day's break total counts each part once.
        Assert.Equal(15, Assert.Single(result.DailyTotals).BreakMinutes);
    }

    [Fact]
    public void ShortRestBetweenShifts_ReportedForNonMobileWorkersFromCutOver()
    {
        var acts = Acts((8, 300, Work, true), (13, 45, Rest, true), (13.75, 255, Work, true), (18, 480, Rest, false), (26, 300, Work, true), (31, 600, Rest, false));
        var duties = new[] { Duty(8, 18), Duty(26, 31) };

        var rest = Assert.IsType<InsufficientRestBetweenShifts>(Assert.Single(Run(false, acts, duties).Infringements));
        // The 600-minute shift ends at 18:00 and the next starts at 02:00 after 480 minutes of
        // rest. The 660-minute rule allows a start from 05:00, so the rest is 180 minutes short.
        Assert.Equal("shift=600&rest=480&rule=660&s_end=2024-01-08 18:00:00&s_start=2024-01-09 02:00:00&allowed=2024-01-09 05:00:00&by=180", rest.ToLegacyDetails());
        // Mobile workers have no rest-between-shifts rule.
        Assert.Empty(Run(true, acts, duties).Infringements);

        // The same shifts before the rule's start date give nothing.
        var old = new DateTime(2013, 4, 1, 0, 0, 0, DateTimeKind.Utc);
        // The same week moved to start on 2013-04-01.
        var oldActs = acts.Select(a => a with { StartUtc = old + (a.StartUtc - Mon) }).ToList();
        var oldDuties = duties.Select(d => new WtdDutyPeriod(old + (d.StartUtc - Mon), old + (d.EndUtc - Mon))).ToArray();
        // Even the second shift, 26 hours in, falls before the rule's cut-over date.
        Assert.True(old.AddHours(26) < WtdCutOverDates.RestBetweenShiftStart);
        Assert.Empty(Run(false, oldActs, oldDuties, from: old).Infringements);
    }

    [Fact]
    public void NightWorkOverTheWorkersLimit_ReportsTfe()
    {
        // Tuesday 02:00–04:00 work in a night duty, with a one-hour night limit.
        var acts = Acts((26, 120, Work, true), (28, 600, Rest, false));
        var duties = new[] { Duty(26, 29) };

        var tfe = Assert.IsType<NightWorkLimitExceeded>(Assert.Single(Run(true, acts, duties, nightHours: 1).Infringements));
        // Work starts at 02:00 and passes the 60-minute night limit at 03:00.
        Assert.Equal(Mon.AddHours(27), tfe.OccurredAtUtc);
        Assert.Equal("work=120&max=60&start=2024-01-09 02:00&end=2024-01-10 02:00&act=1&ss=2024-01-09 02:00&se=2024-01-09 05:00&_v=2", tfe.ToLegacyDetails());
        // A two-hour limit covers the 120 minutes worked.
        Assert.Empty(Run(true, acts, duties, nightHours: 2).Infringements);
    }

    [Fact]
    public void WeeklyWorkWithLeaveOverTheLimit_ReportsMwwUnlessOptedOut()
    {
        // Monday to Thursday 06:00 for 790 minutes (with a valid break each), plus a Friday holiday of 480.
        var list = new List<(double, int, TachoActivity, bool)>();
        for (var d = 0; d < 4; d++)
            list.AddRange([(24 * d + 6, 300, Work, true), (24 * d + 11, 45, Rest, true), (24 * d + 11.75, 300, Work, true), (24 * d + 16.75, 60, Rest, true), (24 * d + 17.75, 190, Work, true), (24 * d + 20 + 55 / 60.0, 545, Rest, false)]);
        var leave = new[] { new WtdLeaveDay(new DateOnly(2024, 1, 12), 1m, WtdLeaveType.Holiday) };

        var result = Run(true, Acts([.. list]), leave: leave);

        var mww = Assert.IsType<MaximumWeeklyWorkExceeded>(Assert.Single(result.Infringements, i => i.Code == WtdInfringementCode.MWW));
        // Raised when Thursday's work ends at 20:55.
        Assert.Equal(new DateTime(2024, 1, 11, 20, 55, 0, DateTimeKind.Utc), mww.OccurredAtUtc);
        // Four days of 790 make 3160 minutes, plus the 480 minutes of the leave day, giving 3640.
        Assert.Equal("work=3640&sunday=2024-01-14&leave=480", mww.ToLegacyDetails());
        // One full holiday counts as 480 minutes on its day.
        Assert.Equal(480m, result.DailyTotals.Single(t => t.Date == new DateOnly(2024, 1, 12)).LeaveMinutes);
        // An opted-out worker gets no MWW for the same week.
        Assert.DoesNotContain(Run(true, Acts([.. list]), optOut: true, leave: leave).Infringements, i => i.Code == WtdInfringementCode.MWW);
    }
}
