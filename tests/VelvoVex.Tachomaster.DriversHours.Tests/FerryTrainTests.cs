using VelvoVex.Core.DAO;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Base.src;
using VelvoVex.Tachomaster.DriversHours.Base.src.FerryTrain;
using VelvoVex.Tachomaster.DriversHours.Main07;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Tachomaster.DriversHours.Tests;

public class FerryTrainTests
{
    const string Day = "D270 R45 D270 W120 R300";

    [Fact]
    public void FlaggedCrossing_KeepsAnInterruptedDailyRestWhole()
    {
        // 11 hours of rest broken by 20 minutes of work: only a ferry/train crossing allows that.
        var run = new Run(ERuleType.Eec).Days(3, Day + " W20~ R340");
        Assert.Empty(run.Alarms);
        Assert.Equal(new[] { DailyRestInterruption.EEvent.start, DailyRestInterruption.EEvent.stop },
            run.Dh.FerryTrainOnsetItems.Take(2).Select(i => i.FerryEvent));
        Assert.Equal(Run.At(0, 22, 45), run.Dh.FerryTrainOnsetItems[0].T);

        Assert.NotEmpty(new Run(ERuleType.Eec).Days(3, Day + " W20 R340").Of(EAlarm.DaysRestTooShort));
    }

    [Fact]
    public void ThirdInterruption_OrOverAnHour_IsAnInfringement()
    {
        var run = new Run(ERuleType.Eec).Days(1, "D270 R45 D270 W120 R200 W10~ R100 W10~ R100 W10~ R90");
        var m = Assert.Single(run.Of(EAlarm.AlRestInterruptTooLong));
        Assert.Equal("too_many_times", m.GetExtraDetails("type"));
        Assert.Equal("3", m.GetExtraDetails("count"));
        // The refused third crossing breaks the rest, which then falls short of nine hours.
        Assert.NotEmpty(run.Of(EAlarm.DaysRestTooShort));

        // The first crossing uses up the hour, so the second is refused.
        run = new Run(ERuleType.Eec).Days(1, "D270 R45 D270 W120 R200 W60~ R100 W10~ R90");
        m = Assert.Single(run.Of(EAlarm.TimeLimitBreak));
        Assert.Equal("no_time_left", m.GetExtraDetails("type"));
        Assert.Equal("60", m.GetExtraDetails("act_time"));
    }

    [Fact]
    public void PrePass_AllowsCrossingsOnlyInsideLongRests_AndLogsBlockedModes()
    {
        var t = Run.Monday.AddHours(6);
        (EDrive act, int mins, bool ferry)[] day =
        {
            (EDrive.Drive, 240, false), (EDrive.Work, 60, true), (EDrive.Rest, 120, false), (EDrive.Drive, 240, false),
            (EDrive.Rest, 300, false), (EDrive.Work, 20, true), (EDrive.Rest, 400, false), (EDrive.Drive, 60, false),
        };
        var acts = new List<IDrivingData>();
        var at = t;
        foreach (var a in day)
        {
            acts.Add(new SmallAct(a.act, at, a.ferry));
            at = at.AddMinutes(a.mins);
        }
        acts.Add(new SmallAct(EDrive.Rest, at));

        // The flagged work at 10:00 only starts a three-hour rest; the night rest from 17:00 to
        // 05:00 takes its crossing as rest and is the one candidate left.
        var candidates = ParseActsToCandidateInterruptableDaileyRest.Parse(acts);
        var rest = Assert.Single(candidates);
        Assert.Equal(t.AddHours(11), rest.TStart);
        Assert.Equal(t.AddHours(23), rest.TEnd);
        Assert.True(rest.ValidForFerryTrain);

        var dh = new DriverHours("C1", 7, t, new DateTime(2023, 1, 1), null, null, candidates);
        foreach (var a in day)
            dh.Activity(a.act, a.mins, ECrew.Single, 0, ERuleType.Eec, a.ferry, "C1", 7, EDutyEvent.none, CardSlotNumberCode.Driver, ETachoMode.Work);

        var blocked = Assert.Single(candidates.GetBlockedModes());
        Assert.Equal(t.AddHours(4), blocked.T);
        Assert.Equal(TgDhBlockedFerryTrainFlag.EMode.other, blocked.Mode);
        Assert.Equal(TgDhBlockedFerryTrainFlag.EReason.notInValidDailyRest, blocked.Reason);
        Assert.Equal(60, blocked.ModeMins);
        Assert.Equal(7, blocked.MemCode);
        Assert.Equal(t.AddHours(16), Assert.Single(dh.FerryTrainOnsetItems, i => i.FerryEvent == DailyRestInterruption.EEvent.start).T);
        Assert.Empty(dh.GetAlarms());

        // The rest at 10:00 shares its time with the next record, so it has no length; the rest
        // from 12:00 still opens a candidate.
        acts = new List<IDrivingData> { new SmallAct(EDrive.Rest, t), new SmallAct(EDrive.Drive, t.AddHours(2)), new SmallAct(EDrive.Rest, t.AddHours(4)),
            new SmallAct(EDrive.Drive, t.AddHours(4)), new SmallAct(EDrive.Rest, t.AddHours(6)), new SmallAct(EDrive.Drive, t.AddHours(19)) };
        Assert.Equal(t.AddHours(6), Assert.Single(ParseActsToCandidateInterruptableDaileyRest.Parse(acts)).TStart);
    }
}
