/*
 * Checks the EU drivers' hours engine through the Run helper. Run feeds one activity string per
 * day, collects alarms and closed driving periods, and exposes the engine as Dh. Run.At(day, hour,
 * minute) names times, and days start at 06:00. For example, a D330 day raises its alarm at 10:30,
 * when 270 minutes of driving have passed. Each alarm's times and extra details are checked
 * against that clock.
 */
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Base.src;

namespace VelvoVex.Tachomaster.DriversHours.Tests;

public class EuRulesTests
{
    /// <summary>
    /// One day of 540 minutes of driving in two 270-minute periods, separated by a 45-minute break.
    /// </summary>
    const string LegalDay = "W30 D270 R45 D270 W30";

    [Fact]
    public void LegalWeek_GivesNoAlarms_AndReportsMetricsAndPeriodEnds()
    {
        var run = new Run(ERuleType.Eec).Days(5, LegalDay);

        Assert.Empty(run.Alarms);
        Assert.Equal(540, run.Dh.Metric_MinsDrivenDay);
        Assert.Equal(5 * 540, run.Dh.Metric_MinsDrivenWeek);
        // The 56-hour weekly allowance of 3360 minutes minus the 2700 driven leaves 660.
        Assert.Equal(56 * 60 - 5 * 540, run.Dh.Metric_DriveAvailableThisWeek);
        Assert.Equal(Run.At(4, 6), run.Dh.Metric_StartOfDay);
        // Two driving periods a day, each closed by its 45-minute break. A fresh engine holds no
        // period record until its first period ends, so that one is not reported.
        Assert.Equal(9, run.Periods.Count);
        Assert.All(run.Periods, p => Assert.Equal(DhPeriod.EEndBy.BreakAfter4_5HourDrive, p.EndBy));
        Assert.All(run.Periods, p => Assert.Equal(270, p.DriveSum));
        // Periods[1] is day 1's first period: 06:00, W30 to 06:30, D270 to 11:00, then R45 to
        // 11:45.
        Assert.Equal(Run.At(1, 11, 45), run.Periods[1].TEndAfterBreak);

        // A two-day rest followed by another five legal days still raises nothing.
        run.Act(EDrive.Rest, 2 * 1440).Days(5, LegalDay).End();
        Assert.Empty(run.Alarms);
    }

    [Fact]
    public void DailyDriving_OverTenHours_AndThirdExtendedDay()
    {
        var run = new Run(ERuleType.Eec).Days(1, "D240 R45 D240 R45 D180");
        var m = Assert.Single(run.Alarms);
        Assert.Equal(EAlarm.AlDailyDriveLimitExpired, m.Code);
        // Driving and breaks reach 15:30, then 120 more minutes of driving hit the ten-hour mark
        // at 17:30; the day's total of 660 is 60 over.
        Assert.Equal(Run.At(0, 17, 30), m.T);
        Assert.Equal("60", m.GetExtraDetails("over"));

        // Two ten-hour days a week are allowed; the third is held to nine hours.
        run = new Run(ERuleType.Eec).Days(3, "D240 R45 D240 R45 D120");
        m = Assert.Single(run.Alarms);
        // On the third day, 15:30 plus 60 minutes of driving reaches nine hours at 16:30; the 600
        // minutes driven are 60 over.
        Assert.Equal(Run.At(2, 16, 30), m.T);
        Assert.Equal("60", m.GetExtraDetails("over"));
    }

    [Fact]
    public void ContinuousDriving_NeedsA45MinuteBreakOrA15And30Split()
    {
        var run = new Run(ERuleType.Eec).Days(1, "D330");
        var m = Assert.Single(run.Alarms);
        Assert.Equal(EAlarm.AlPeriodDriveLimitExpired, m.Code);
        // 06:00 plus the 270 allowed minutes of driving gives 10:30.
        Assert.Equal(Run.At(0, 10, 30), m.T);
        Assert.Equal("330", m.GetExtraDetails("cont_drive"));

        // A 15-minute break followed later by a 30-minute break makes a valid split, so 200
        // minutes after it is a new period.
        Assert.Empty(new Run(ERuleType.Eec).Days(1, "D150 R15 D100 R30 D200").Alarms);
        // A single 30-minute break is only the first half of a split: 150 + 150 is too long, and
        // the alarm is raised when the period closes.
        m = Assert.Single(new Run(ERuleType.Eec).Days(1, "D150 R30 D150").Alarms);
        Assert.Equal(EAlarm.AlCompulsoryPeriodRestDue, m.Code);
        // 06:00 + 150 + 30 + 150 gives 11:00, with 300 minutes driven.
        Assert.Equal(Run.At(0, 11), m.T);
        Assert.Equal("300", m.GetExtraDetails("drive"));
    }

    [Fact]
    public void ForcedPeriodStart_ClosesThePeriodAndReportsTheRestTakenBeforeIt()
    {
        var fps = new ForcePeriodStarts();
        fps.Add(Run.At(0, 11, 10));
        var run = new Run(ERuleType.Eec, null, fps).Days(1, "D150 R30 D150 R20 D60");
        var m = Assert.Single(run.Alarms);
        Assert.Equal(EAlarm.AlCompulsoryPeriodRestDue, m.Code);
        Assert.Equal("30", m.GetExtraDetails("rest"));
        // The last period starts exactly at the forced start time.
        Assert.Equal(Run.At(0, 11, 10), run.Periods.Last().TStart);

        // A start added out of order counts too: from 07:00 the driving stays within 4 h 30.
        fps.Add(Run.At(0, 7));
        run = new Run(ERuleType.Eec, null, fps).Days(1, "D150 R30 D150 R20 D60");
        Assert.Empty(run.Alarms);
        // The first period now begins at the 07:00 forced start.
        Assert.Equal(Run.At(0, 7), run.Periods[0].TStart);
    }

    [Fact]
    public void DailyRest_ShorterThanNineHours_IsAnInfringement()
    {
        var run = new Run(ERuleType.Eec).Days(2, "D240 R45 D240 W420");
        // With W420 the day ends at 21:45, leaving 8 h 15 before the next 06:00 start, which is
        // under nine hours.
        Assert.NotEmpty(run.Of(EAlarm.DaysRestTooShort));
        // With W180 the day ends at 17:45, leaving 12 h 15 of rest.
        Assert.Empty(new Run(ERuleType.Eec).Days(2, "D240 R45 D240 W180").Of(EAlarm.DaysRestTooShort));
    }

    [Fact]
    public void WeeklyRest_MustStartWithinSixDaysOfTheLastOne()
    {
        var run = new Run(ERuleType.Eec).Act(EDrive.Rest, 360 + 2 * 1440).Days(9, "D240");
        var m = Assert.Single(run.Of(EAlarm.IntervalBetweenWeeksTooLong));
        // The alarm is raised at 06:00 on day 8.
        Assert.Equal(Run.At(8, 6), m.T);
    }

    [Fact]
    public void TwoWeeksWithOneRegularWeeklyRest_ReportItAsRegular()
    {
        // Weeks 2 and 3, checked as week 5 starts, hold one weekly rest: 54 hours from Friday
        // 10:30.
        var run = new Run(ERuleType.Eec).Act(EDrive.Rest, 54 * 60).Days(9, LegalDay)
            .Act(EDrive.Drive, 270).Act(EDrive.Rest, 54 * 60).Days(16, LegalDay);
        var m = Assert.Single(run.Of(EAlarm.WeekRestTooLate));
        Assert.Equal(Run.At(21, 0), m.T);
        Assert.Equal("1", m.GetExtraDetails("regular"));
        Assert.Equal("0", m.GetExtraDetails("reduced"));
    }

    [Fact]
    public void WeeklyAndFortnightlyDriving_Limits()
    {
        // Seven days of 540 minutes exceed 3360; six days make 3240, so the limit is reached 120
        // minutes into day 6, at 08:00.
        var run = new Run(ERuleType.Eec).Days(7, "D270 R45 D270");
        var w = Assert.Single(run.Alarms);
        Assert.Equal(EAlarm.AlWeeklyDriveLimitExpired, w.Code);
        Assert.Equal(Run.At(6, 8), w.T);

        // Twelve days of 540 give 6480 minutes over the fortnight.
        run = new Run(ERuleType.Eec).Days(6, "D270 R45 D270").Act(EDrive.Rest, 2 * 1440).Days(6, "D270 R45 D270");
        var f = Assert.Single(run.Alarms);
        Assert.Equal(EAlarm.AlFortnightlyDrivePeriodExpired, f.Code);
        Assert.Equal(Run.At(12, 6), f.T);
    }

    [Fact]
    public void OtherRuleSets_GiveNoEuAlarms()
    {
        // 660 minutes of driving in one day raise no alarm under the UK PSV rule set.
        Assert.Empty(new Run(ERuleType.UkPsv).Days(1, "D330 R45 D330").Alarms);
    }
}
