using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Base.Relaxation;
using VelvoVex.Tachomaster.DriversHours.Base.src;
using VelvoVex.Tachomaster.DriversHours.Main07;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Tachomaster.DriversHours.Tests;

/// <summary>
/// Feeds one driver's activities into a DriverHours engine, the way the client's DIP test does,
/// and keeps every alarm and period end it reports. The run starts on Monday 2024-09-02 00:00.
/// </summary>
internal sealed class Run
{
    public static readonly DateTime Monday = new DateTime(2024, 9, 2);

    public DriverHours Dh { get; private set; }
    public readonly List<Message> Alarms = new();
    public readonly List<DhPeriod> Periods = new();
    readonly ERuleType _rule;
    long _id;

    public Run(ERuleType rule, RelaxationCache relax = null, ForcePeriodStarts fps = null)
    {
        _rule = rule;
        Attach(new DriverHours("C1", 1, Monday, new DateTime(2023, 1, 1), relax, fps));
    }

    void Attach(DriverHours dh)
    {
        Dh = dh;
        Dh.PeriodEndEvent += (s, e) => Periods.Add(e.DhPeriod);
    }

    /// <summary>Saves the state as XML and carries on in a new engine built from it.</summary>
    public Run Resume()
    {
        Attach(new DriverHours("C1", 1, Dh.State2String(), null, new DateTime(2023, 1, 1)));
        return this;
    }

    public Run Act(EDrive drive, int mins, EDutyEvent duty = EDutyEvent.none, bool ferry = false)
    {
        var mode = drive == EDrive.Drive ? ETachoMode.Drive : drive == EDrive.Rest ? ETachoMode.Rest : ETachoMode.Work;
        Dh.Activity(drive, mins, ECrew.Single, _id++, _rule, ferry, "C1", 1, duty, CardSlotNumberCode.Driver, mode);
        Alarms.AddRange(Dh.GetAlarms());
        return this;
    }

    /// <summary>
    /// Each day runs from 06:00: tokens such as "D270" (drive), "W30" (work), "R45" (rest), a
    /// trailing '!' marks the start of duty and '~' the ferry/train flag; rest fills the day to
    /// 24 hours. A first call starts with six hours of rest up to Monday 06:00.
    /// </summary>
    public Run Days(int n, string pattern)
    {
        if (_id == 0) Act(EDrive.Rest, 360);
        for (int i = 0; i < n; i++)
        {
            int used = 0;
            foreach (var token in pattern.Split(' '))
            {
                var t = token.TrimEnd('!', '~');
                var mins = int.Parse(t.Substring(1));
                used += mins;
                Act(t[0] == 'D' ? EDrive.Drive : t[0] == 'R' ? EDrive.Rest : EDrive.Work, mins,
                    token.EndsWith('!') ? EDutyEvent.start : EDutyEvent.none, token.EndsWith('~'));
            }
            Act(EDrive.Rest, 1440 - used);
        }
        return this;
    }

    public Run End()
    {
        Dh.EndRun();
        Alarms.AddRange(Dh.GetAlarms());
        return this;
    }

    public Message[] Of(EAlarm code) => Alarms.Where(m => m.Code == code).ToArray();

    public static DateTime At(int day, int hour, int min = 0) => Monday.AddDays(day).AddHours(hour).AddMinutes(min);
}
