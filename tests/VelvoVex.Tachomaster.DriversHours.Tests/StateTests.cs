/*
 * Runs the same activity sequence straight through and with two save-and-resume points, for three
 * rule sets, and requires identical alarms and metrics; it also checks that the XML state document
 * reads back unchanged.
 */
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Main07;

namespace VelvoVex.Tachomaster.DriversHours.Tests;

public class StateTests
{
    /// <summary>
    /// Each alarm becomes its time, numeric code and extra details, so the two runs compare as
    /// string arrays.
    /// </summary>
    static string[] Story(Run run) => run.Alarms.Select(m => $"{m.T:yyMMddHHmm} {(ulong)m.Code} {m.ExtraDetails}").ToArray();

    // Saved where no UK PSV day alarm is pending: those are held in memory only until the day ends.
    static Run Feed(ERuleType rule, bool resume)
    {
        var run = new Run(rule).Days(2, "W30! D240 R45 D240 R45 D180");
        run.Act(EDrive.Drive, 200);
        // Saved between 200 and 130 minutes of one drive, so the stint spans the save.
        if (resume) run.Resume();
        run.Act(EDrive.Drive, 130).Act(EDrive.Rest, 500).Days(6, "W30! D330 R30 D240");
        if (resume) run.Resume();
        return run.Days(4, "D240 W420").End();
    }

    [Theory]
    [InlineData(ERuleType.Eec)]
    [InlineData(ERuleType.UkDomesticGb)]
    [InlineData(ERuleType.UkPsv)]
    public void SavedAndResumed_GivesTheSameAlarmsAsOneThatNeverStopped(ERuleType rule)
    {
        var straight = Feed(rule, false);
        var resumed = Feed(rule, true);

        Assert.NotEmpty(straight.Alarms);
        Assert.Equal(Story(straight), Story(resumed));
        Assert.Equal(straight.Dh.Metric_MinsDrivenWeek, resumed.Dh.Metric_MinsDrivenWeek);
        Assert.Equal(straight.Dh.Metric_StartOfDay, resumed.Dh.Metric_StartOfDay);
    }

    [Fact]
    public void StateDocument_RoundTripsThroughXml()
    {
        var run = new Run(ERuleType.Eec).Days(1, "D270 R45 D100");
        var doc = DHXmlSerializer.ReadString(run.Dh.State2String());

        Assert.Equal(run.Dh.CurrentTimeDt, doc.Main_DateTime);
        Assert.Equal(EDrive.Rest, doc.Main_ThisDrive);
        // 270 plus 100 minutes driven.
        Assert.Equal(370, doc.Day_Drive);
        // Writing, reading and writing again must give the same text.
        Assert.Equal(doc.WriteString(), DHXmlSerializer.ReadString(doc.WriteString()).WriteString());
    }
}
