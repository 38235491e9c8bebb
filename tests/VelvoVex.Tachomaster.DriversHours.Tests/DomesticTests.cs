using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Main07;

namespace VelvoVex.Tachomaster.DriversHours.Tests;

public class DomesticTests
{
    [Fact]
    public void UkHgv_DrivingOverTenHoursAndDutyOverElevenHours_SinceDutyStart()
    {
        var run = new Run(ERuleType.UkDomesticGb).Days(1, "W30! D300 R30 D360 W60");

        var drive = Assert.Single(run.Of(EAlarm.AlDomesticDriveLimitExpired));
        Assert.Equal(Run.At(0, 17), drive.T);
        Assert.Equal("660", drive.GetExtraDetails("drive"));
        Assert.Equal("2024-09-02 06:00", drive.GetExtraDetails("first_duty_24h"));
        var duty = Assert.Single(run.Of(EAlarm.AlDomesticDriveDutyExpired));
        Assert.Equal(Run.At(0, 17, 30), duty.T);
        Assert.Equal(2, run.Alarms.Count);

        Assert.Empty(new Run(ERuleType.UkDomesticGb).Days(2, "W30! D300 R30 D240 W60").Alarms);
        // Without a duty start nothing is measured.
        Assert.Empty(new Run(ERuleType.UkDomesticGb).Days(1, "W30 D300 R30 D360 W60").Alarms);
    }

    [Fact]
    public void UkPsv_PeriodAndDayDriving()
    {
        var run = new Run(ERuleType.UkPsv).Days(1, "D540");
        var m = Assert.Single(run.Alarms);
        Assert.Equal(EAlarm.AlDomesticPsvPeriodDriveExpired, m.Code);
        Assert.Equal(Run.At(0, 14, 30), m.T);
        Assert.Equal("540", m.GetExtraDetails("drive"));

        // Day driving over ten hours is raised when the day ends.
        run = new Run(ERuleType.UkPsv).Days(1, "D300 R45 D300 R45 D60");
        Assert.Empty(run.Alarms);
        m = Assert.Single(run.End().Alarms);
        Assert.Equal(EAlarm.AlDomesticPsvDayDriveExpired, m.Code);
        Assert.Equal(Run.At(0, 17, 30), m.T);
        Assert.Equal("660", m.GetExtraDetails("drive"));

        Assert.Empty(new Run(ERuleType.UkPsv).Days(5, "W30 D300 R45 D240 W60").End().Alarms);
    }

    [Fact]
    public void UkPsv_FirstActivityAfterADailyRest_CountsInTheNewDay()
    {
        // After a 54-hour rest, 5 h + 5 h 30 of driving passes ten hours at 16:30.
        var m = Assert.Single(new Run(ERuleType.UkPsv).Act(EDrive.Rest, 54 * 60).Days(1, "D300 R30 D330").End().Alarms);
        Assert.Equal(EAlarm.AlDomesticPsvDayDriveExpired, m.Code);
        Assert.Equal(Run.At(2, 16, 30), m.T);

        // A 17-hour spreadover passes sixteen hours at 22:00.
        m = Assert.Single(new Run(ERuleType.UkPsv).Act(EDrive.Rest, 54 * 60).Days(1, "D240 R45 D240 R420 D75").End().Alarms);
        Assert.Equal(EAlarm.AlDomesticPsvDayDutyExpired, m.Code);
        Assert.Equal(Run.At(2, 22), m.T);
    }

    [Fact]
    public void UkPsv_TwoWeeksWithoutA24HourRest()
    {
        // Checked at each week start over the two weeks before it; the run has no history, so
        // its first week start already finds none.
        var run = new Run(ERuleType.UkPsv).Days(14, "W30 D240 R45 D240 W60");
        Assert.All(run.Alarms, m => Assert.Equal(EAlarm.AlDomesticPsvNoFortnightRest, m.Code));
        Assert.Equal(new[] { Run.At(7, 0), Run.At(14, 0) }, run.Alarms.Select(m => m.T));

        // One 24-hour rest in the first week covers both checks.
        Assert.Empty(new Run(ERuleType.UkPsv).Act(EDrive.Rest, 360 + 1440).Days(13, "W30 D240 R45 D240 W60").Alarms);

        // A 25-hour rest taken as one activity while a day is open is one whole day of rest, also
        // when the state is saved and reloaded during it.
        int Count(Run r) => DHXmlSerializer.ReadString(r.Act(EDrive.Drive, 60).Dh.State2String()).DomesticPsv.i24HourRest;
        Assert.Equal(1, Count(new Run(ERuleType.UkPsv).Act(EDrive.Rest, 360).Act(EDrive.Drive, 60).Act(EDrive.Rest, 1500)));
        Assert.Equal(1, Count(new Run(ERuleType.UkPsv).Act(EDrive.Rest, 360).Act(EDrive.Drive, 60).Act(EDrive.Rest, 1500).Resume()));
    }
}
