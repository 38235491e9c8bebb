/*
 * Checks which relaxations an alarm cites under the "rlx" extra detail: the metrics id when one in
 * force covers the alarm, the key with a null value when one is in force but does not cover it,
 * and no key when none is in force. Each case runs a single-alarm day against a cache holding
 * metrics 7.
 */
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Base.Relaxation;

namespace VelvoVex.Tachomaster.DriversHours.Tests;

public class RelaxationTests
{
    /// <summary>
    /// days sets how long metrics 7 lasts from Monday 00:00; days: 0 gives an empty window, so the
    /// continuous-driving check finds nothing in force.
    /// </summary>
    static RelaxationCache Relax(int? periodDrive = null, int? dayDrive = null, int? extDays = null, bool? altBreak = null, int days = 7) =>
        new RelaxationCache(new[]
        {
            new RelaxationMetrics(7, Run.Monday, Run.Monday.AddDays(days), dayDrive, null, null, null, null, periodDrive,
                null, null, null, null, null, altBreak, extDays),
        });

    [Fact]
    public void ContinuousDriving_ListsTheRelaxationsThatCoverIt()
    {
        Message Alarm(RelaxationCache relax) => Assert.Single(new Run(ERuleType.Eec, relax).Days(1, "D330").Alarms);

        // A 360-minute limit covers the 330 minutes driven.
        Assert.Equal("7", Alarm(Relax(periodDrive: 360)).GetExtraDetails("rlx"));
        // A relaxation in force that does not cover the 330 minutes leaves a bare flag.
        var m = Alarm(Relax(periodDrive: 300));
        Assert.True(m.IsExtraDetails("rlx"));
        Assert.Null(m.GetExtraDetails("rlx"));
        Assert.False(Alarm(Relax(periodDrive: 360, days: 0)).IsExtraDetails("rlx"));
        Assert.False(Alarm(null).IsExtraDetails("rlx"));
    }

    [Fact]
    public void DailyDriving_IsCoveredByADayDriveLimitOrExtendedDayCount()
    {
        // Two four-hour stints and three hours give 660 minutes of daily driving: a 660 limit
        // covers it, 630 does not.
        Message Alarm(RelaxationCache relax) => Assert.Single(new Run(ERuleType.Eec, relax).Days(1, "D240 R45 D240 R45 D180").Alarms);

        Assert.Equal("7", Alarm(Relax(dayDrive: 660)).GetExtraDetails("rlx"));
        Assert.False(Alarm(Relax(dayDrive: 630)).IsExtraDetails("rlx"));
        Assert.Equal("7", Alarm(Relax(extDays: 3)).GetExtraDetails("rlx"));
    }

    [Fact]
    public void ThreeQuarterHourBreaks_CiteOnlyRelaxationsAllowingTheAlternativeBreak()
    {
        // 4 h 45 of driving broken only by three 15-minute breaks.
        Message Alarm(RelaxationCache relax) =>
            Assert.Single(new Run(ERuleType.Eec, relax).Act(EDrive.Rest, 54 * 60).Days(1, "D120 R15 D60 R15 D60 R15 D45").Alarms);

        Assert.Equal("7", Alarm(Relax(altBreak: true)).GetExtraDetails("rlx"));
        var m = Alarm(Relax(altBreak: false));
        Assert.True(m.IsExtraDetails("rlx"));
        Assert.Null(m.GetExtraDetails("rlx"));
    }
}
