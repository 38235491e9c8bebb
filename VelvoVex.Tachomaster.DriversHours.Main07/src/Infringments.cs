/*
 * Turns driver-hours breaches into Message alarms on the shared DriverHours instance, and keeps
 * per-rule latch flags so that a breach that is still running is not reported again on every call.
 * Each report method first checks the rule set with HasRuleTypeOld (Eec, UkPsv or UkDomesticGb)
 * and leaves the alarm list alone when that rule is absent. A latch stays set until the caller
 * invokes the matching _SetValid method. The day-rest and week-rest latches also expire after 24
 * hours or 7 days of _main.CurrentTimeDt. Many alarms get a "D" GFP grade from how far the value
 * exceeds its limit. They can also get an "rlx" detail listing the relaxations that GetRelaxedReg
 * reports for that metric and time. Xml2Class and Class2Xml save and restore part of the latch
 * state so that evaluation can resume later.
 */
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Base.Relaxation;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    /// <summary>
    /// Holds no alarm list of its own. Every alarm goes either into _main.AlarmsItems, into the
    /// DriverHours passed by the caller, or into the provisional domestic duty list.
    /// </summary>
    public class Infringments
    {
        /// <summary>
        /// Supplies the current evaluation time, the rule-type checks, relaxation lookups and the
        /// alarm collections for every method here.
        /// </summary>
        readonly DriverHours _main;
        /// <summary>
        /// Expiry windows for the latches. A day-rest latch set at 10:00 no longer blocks a new
        /// alarm at 10:00 the next day, and a week-rest latch stops blocking after 7 days.
        /// </summary>
        private static readonly TimeSpan ts24h = TimeSpan.FromDays(1.0);
        private static readonly TimeSpan ts7d = TimeSpan.FromDays(7.0);
        /// <summary>
        /// Latch for day-rest alarms. It is set by DayRest_Infringe_int and cleared only by
        /// DayRest_SetValid or by restoring state from XML.
        /// </summary>
        public bool DayRestInfringe { get; private set; }
        /// <summary>
        /// CurrentTimeDt at the moment the day-rest latch was set. IsDayRestInfringeFired measures
        /// the 24-hour window from this value.
        /// </summary>
        private DateTime _dayRestInfringeT = DateTime.MinValue;
        private DateTime _weekRestinfringeT = DateTime.MinValue;
        /// <summary>
        /// Shared by DriveFourHalfHoursExceeded_Infringe and InsufficientPeriodRest_Infringe. Once
        /// either method has run in a period, InsufficientPeriodRest_Infringe returns null until
        /// PeriodRest_SetValid is called.
        /// </summary>
        private bool _periodRestInfringe;
        private DateTime _dayDriveT = DateTime.MinValue;
        private bool _domesticDrivePsv_Period;
        private bool _domesticDuty;
        private Message _domesticDutyM;
        private bool _weekRestInfringe;
        private bool _dayDriveInfringe;
        private bool _restCompensationInfringe;
        private bool _domesticDriveHgv;
        private DateTime dtWeekRestLate = DateTime.MinValue;
        private bool bWeekRestLate;
        /// <summary>
        /// Key names that other code can use for message details. This class itself passes the
        /// "over" and "drive" strings as literals.
        /// </summary>
        public const string OVERKEY = "over";
        public const string DRIVEKEY = "drive";
        private bool bDomesticNoDayRestPsv;

        /// <summary>
        /// Инициализация инфракции
        /// </summary>
        public Infringments(DriverHours main)
        {
            // Starts with the day-rest latch cleared, so the first qualifying day-rest breach
            // produces an alarm.
            _main = main;
            DayRestInfringe = false;
        }

        /// <summary>
        /// Считывание инфракций из файла
        /// </summary>
        public void Xml2Class(DHXmlSerializer xml)
        {
            // Restores latches and their set times from saved state. This must happen before
            // evaluation resumes, or breaches that were already reported would be reported again.
            _dayRestInfringeT = xml.Infringe_dtDayRest;
            DayRestInfringe = xml.Infringe_bDayRest;
            _weekRestinfringeT = xml.Infringe_dtWeekRest;
            _weekRestInfringe = xml.Infringe_bWeekRest;
            _dayDriveT = xml.Infringe_dtDayDrive;
            _dayDriveInfringe = xml.Infringe_bDayDrive;
            _domesticDriveHgv = xml.Infringe_bDomesticDrive;
            _domesticDuty = xml.Infringe_bDomesticDuty;
            _domesticDutyM = xml.Infringe_DomesticDutyM;
            _periodRestInfringe = xml.Infringe_bPeriodRestInfringe;
        }

        public void Class2Xml(DHXmlSerializer xml)
        {
            // Writes the same fields that Xml2Class reads, including the live domestic duty
            // message, so a save followed by a load restores those latches unchanged.
            xml.Infringe_dtDayRest = _dayRestInfringeT;
            xml.Infringe_bDayRest = DayRestInfringe;
            xml.Infringe_dtWeekRest = _weekRestinfringeT;
            xml.Infringe_bWeekRest = _weekRestInfringe;
            xml.Infringe_dtDayDrive = _dayDriveT;
            xml.Infringe_bDayDrive = _dayDriveInfringe;
            xml.Infringe_bDomesticDrive = _domesticDriveHgv;
            xml.Infringe_bDomesticDuty = _domesticDuty;
            xml.Infringe_DomesticDutyM = _domesticDutyM;
            xml.Infringe_bPeriodRestInfringe = _periodRestInfringe;
        }
        public bool IsDayRestInfringeFired()
        {
            // A cleared latch never blocks, whatever time is stored in _dayRestInfringeT.
            if (DayRestInfringe == false) return false;

            // A set latch blocks only while less than 24 hours have passed since it was set. After
            // that a new day-rest alarm can fire even if DayRest_SetValid was never called.
            return (_main.CurrentTimeDt - _dayRestInfringeT) < ts24h;
        }
        public void DayRest_SetValid()
        {
            DayRestInfringe = false;
        }
        public Message DayRest_Infringe_RestTooShort(DateTime dt, int iDriveTime, int iRestTime, long iActExternal, bool bTooManyShortRest, int iRestRequired, DateTime? startDay, int? longestRestInDay)
        {
            // Short-rest variant: it does not mark the rest as taken too late, passes no maximum
            // day work, and forwards longestRestInDay so the relaxation check can run.
            return DayRest_Infringe_int(dt, iDriveTime, iRestTime, iActExternal, false, bTooManyShortRest, 0, iRestRequired, startDay, longestRestInDay);
        }
        public Message DayRest_Infringe_RestTooLate(DateTime dt, int iDriveTime, int iRestTime, long iActExternal, int iMaxDayWork, int iRestRequired, DateTime? startDay)
        {
            // Late-rest variant: it marks the rest as taken too late, which both adds the
            // "taken_too_late" detail and skips relaxation matching further down.
            return DayRest_Infringe_int(dt, iDriveTime, iRestTime, iActExternal, true, false, iMaxDayWork, iRestRequired, startDay, null);
        }
        Message DayRest_Infringe_int(DateTime dt, int iDriveTime, int iRestTime, long iActExternal, bool bTakenTooLate, bool bTooManyShortRest, int iMaxDayWork, int iRestRequired, DateTime? startDay, int? longestRestInDay)
        {
            // A period with no driving never produces a day-rest alarm and leaves the latch
            // unchanged.
            if (iDriveTime == 0) return null;
            // Suppresses a repeat while an earlier day-rest alarm is still within its 24-hour
            // window.
            if (IsDayRestInfringeFired()) return null;
            Message ret = null;

            if (_main.HasRuleTypeOld(ERuleType.Eec))
            {
                // On one fixed calendar day of CurrentTimeDt, and on the first day after a change
                // (bFirstDayAfterChange), no message is built. The latch below is still set, so
                // later calls inside the 24-hour window are silenced as well.
                if (_main.CurrentTimeDt.Year != 2007 || _main.CurrentTimeDt.Month != 4 || _main.CurrentTimeDt.Day != 11)
                {
                    if (_main.bFirstDayAfterChange == false)
                    {
                        ret = new Message(dt, EAlarm.DaysRestTooShort);
                        ret.AddExtraDetail("drive", iDriveTime);
                        ret.AddExtraDetail("rest", iRestTime);
                        ret.AddExtraDetail("act", iActExternal);
                        if (iMaxDayWork != 0) ret.AddExtraDetail("m_day", iMaxDayWork);
                        if (iRestRequired != 0) ret.AddExtraDetail("r_req", iRestRequired);
                        if (bTakenTooLate) ret.AddExtraDetail("taken_too_late", 1);
                        if (bTooManyShortRest) ret.AddExtraDetail("too_many_short_rest", 1);
                        if (startDay != null) ret.AddExtraDetail("sp", startDay.Value);
                        _main.AlarmsItems.Add(ret);
                    }
                }

                // The latch is set whenever the Eec rule applies, even when no message was
                // produced.
                _dayRestInfringeT = _main.CurrentTimeDt;
                DayRestInfringe = true;

                // Relaxations are only matched for an alarm that was actually raised and whose
                // rest was too short rather than too late.
                if (ret != null && bTakenTooLate == false)
                {
                    RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.DayRest, dt);
                    if (rel.Count() != 0)
                    {
                        // A null longestRestInDay counts as 0. If the longest rest in the day is
                        // below cMinDayRestShort, a NoValue marker is attached instead of any
                        // relaxations.
                        if (longestRestInDay.GetValueOrDefault() >= Const.cMinDayRestShort.iValue)
                        {
                            // Keeps relaxations whose value is below the required rest. With
                            // iRestRequired 660, an entry of 540 is kept and one of 660 is
                            // dropped. This is a deferred LINQ query over rel, so it is evaluated
                            // whenever the detail is enumerated.
                            var filteredrlx = rel.Where(x => (x != null) && x.Val.HasValue && iRestRequired > (int)x.Val);
                            ret.AddExtraDetail("rlx", filteredrlx);
                        }
                        else
                        {
                            // Marks the "rlx" detail as present but empty, so that no relaxation
                            // is offered for this alarm.
                            ret.AddExtraDetail("rlx", new Message.NoValue());
                        }
                    }
                }
            }
            return ret;
        }
        public void PeriodRest_SetValid()
        {
            _periodRestInfringe = false;
        }
        public Message DriveFourHalfHoursExceeded_Infringe(DateTime dt, int contDrive, long iAct, DateTime? startPeriod)
        {
            Message ret = null;
            if (_main.HasRuleTypeOld(ERuleType.Eec))
            {
                // This method has no latch check of its own and raises an alarm on every call
                // while Eec applies. It only sets the period latch that
                // InsufficientPeriodRest_Infringe reads.
                ret = new Message(dt, EAlarm.ContDriveExceededInPeriod);
                ret.AddExtraDetail("cont_drive", contDrive);
                if (startPeriod != null) ret.AddExtraDetail("sp", startPeriod.Value);
                _main.AlarmsItems.Add(ret);

                _periodRestInfringe = true;

                // The grade comes from the minutes over cMaxDrivePeriod, using strict comparisons:
                // 121 or more over gives 3, 61 to 120 gives 2, 16 to 60 gives 1, and 15 or less
                // (including negative values) gives 0.
                int overcont = contDrive - Const.cMaxDrivePeriod.iValue;
                if (overcont > 120)
                {
                    ret.AddGfp("D",3);
                }
                else if (overcont > 60)
                {
                    ret.AddGfp("D", 2);
                }
                else if (overcont > 15)
                {
                    ret.AddGfp("D", 1);
                }
                else
                {
                    ret.AddGfp("D", 0);
                }


                // Relaxations are looked up at ret.T, the message's time property, rather than
                // directly at dt.
                RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.DriveFourHours, ret.T);
                if (rel.Count() != 0)
                {
                    // Keeps relaxations whose allowed continuous drive covers the actual drive.
                    // With contDrive 290, an entry of 300 matches and one of 270 does not.
                    var filteredrlx = rel.Where(x => (x != null) && x.Val.HasValue && contDrive <= (int)x.Val);
                    ret.AddExtraDetail("rlx", filteredrlx);
                }
            }
            return ret;
        }
        public Message InsufficientPeriodRest_Infringe(DateTime dt, long iAct, DateTime? startPeriod, bool three15MinsTaken)
        {
            // Returns null without building anything when the period latch is set, including when
            // it was set by DriveFourHalfHoursExceeded_Infringe.
            if (_periodRestInfringe == true)
            {
                return null;
            }
            // Unlike most methods here, this one checks no rule type and does not add the message
            // to AlarmsItems; the caller receives the message and decides where it goes.
            Message msg = new Message(dt, EAlarm.NotSufficientRestInPeriod);
            msg.AddExtraDetail("act", iAct);
            msg.AddExtraDetail("t", 3);
            if (startPeriod != null) msg.AddExtraDetail("sp", startPeriod.Value);
            _periodRestInfringe = true;
            // Relaxations are attached only when the caller reports that three 15-minute breaks
            // were taken.
            if (three15MinsTaken)
            {
                RelaxationMetricValue[] rel = _main.GetRelaxedReg(Base.Relaxation.ERelaxationMetric.PeriodRest, dt);
                if (rel.Count() != 0)
                {
                    // Any relaxation with a value is kept, with no comparison against the actual
                    // rest.
                    var filteredrlx = rel.Where(x => (x != null) && x.Val != null);
                    msg.AddExtraDetail("rlx", filteredrlx);
                }
            }
            return msg;
        }
        public void DomesticDrivePsv_SetValid()
        {
            _domesticDrivePsv_Period = false;
        }
        public void DomesticDrivePsv_PeriodInfringe(DateTime dt, int iDrive, int iRest, long iAct)
        {
            // Latched PSV period breaches are silently ignored until DomesticDrivePsv_SetValid is
            // called.
            if (_domesticDrivePsv_Period) return;
            if (_main.HasRuleTypeOld(ERuleType.UkPsv))
            {
                Message ret = new Message(dt, EAlarm.DomesticPsvContDriveFourHours);
                ret.AddExtraDetail("drive", iDrive);
                ret.AddExtraDetail("rest", iRest);
                ret.AddExtraDetail("act_start", iAct);
                // The end activity is read from _main at the time of the call, while the start
                // activity comes from the caller.
                ret.AddExtraDetail("act_end", _main.activityExternal);
                _main.AlarmsItems.Add(ret);
                _domesticDrivePsv_Period = true;
            }
        }
        public void DomesticDriveHgv_SetValid()
        {
            _domesticDriveHgv = false;
        }
        public void DomesticDriveHgv_Infringe(DateTime dt, int driveTime, DateTime? dutyStart)
        {
            // Only the first HGV domestic driving breach is reported until
            // DomesticDriveHgv_SetValid clears the latch. This latch is also restored from XML.
            if (_domesticDriveHgv) return;
            if (_main.HasRuleTypeOld(ERuleType.UkDomesticGb))
            {
                Message ret = new Message(dt, EAlarm.ContDriveExceededInPeriod_Domestic);
                ret.AddExtraDetail("drive", driveTime);
                ret.AddExtraDetail("max_drive", Const.cDomesticDriveLimit.iValue);
                // The duty start is stored as a formatted minute-precision string, not as a date
                // detail.
                if (dutyStart != null) ret.AddExtraDetail("first_duty_24h", dutyStart.Value.ToString("yyyy-MM-dd HH:mm"));
                _main.AlarmsItems.Add(ret);
                _domesticDriveHgv = true;
                // The grading follows the same bands as the four-and-a-half-hour check, but
                // measured against cDomesticDriveLimit. For example, 70 minutes over gives grade
                // 2.
                int overcont = driveTime - Const.cDomesticDriveLimit.iValue;
                if (overcont > 120)
                {
                    ret.AddGfp("D", 3);
                }
                else if (overcont > 60)
                {
                    ret.AddGfp("D", 2);
                }
                else if (overcont > 15)
                {
                    ret.AddGfp("D", 1);
                }
                else
                {
                    ret.AddGfp("D", 0);
                }

                RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.DomesticGbDriveTime, dt);
                if (rel.Count() != 0)
                {
                    // Keeps relaxations whose drive-time value is at least the actual driving
                    // time. Null entries and null values are skipped.
                    var filteredrlx = rel.Where(x => (x != null) && (x.Val != null) && driveTime <= (int)x.Val);
                    ret.AddExtraDetail("rlx", filteredrlx);
                }
            }
        }
        public void DomesticDuty_SetValid()
        {
            _domesticDuty = false;
            _domesticDutyM = null;
        }
        public void DomesticDuty_Infringe(DateTime dt, int dutyTime, DateTime? dutyStart)
        {
            // While latched, the stored message is updated in place rather than a new alarm being
            // raised. Its "duty" detail is replaced with the latest total and a new GFP grade is
            // added from that total.
            if (_domesticDuty == true)
            {
                if (_domesticDutyM != null)
                {
                    // The old "duty" detail is removed first so the message carries only the
                    // newest duty time.
                    _domesticDutyM.RemoveExtraDetail("duty");
                    _domesticDutyM.AddExtraDetail("duty", dutyTime);

                    // These bands use >=, unlike the other grading in this class. Exactly 60
                    // minutes over gives 2, where the drive checks would give 1.
                    var overcont = dutyTime - Const.cDomesticDutyLimit.iValue;
                    if (overcont >= 120)
                    {
                        _domesticDutyM.AddGfp("D", 3);
                    }
                    else if (overcont >= 60)
                    {
                        _domesticDutyM.AddGfp("D", 2);
                    }
                    else if (overcont >= 15)
                    {
                        _domesticDutyM.AddGfp("D", 1);
                    }
                    else
                    {
                        _domesticDutyM.AddGfp("D", 0);
                    }
                }
                return;
            }
            // The latch is set before the rule check, so a call made without UkDomesticGb still
            // blocks later calls. In that case _domesticDutyM remains as it was before the call.
            _domesticDuty = true;
            if (_main.HasRuleTypeOld(ERuleType.UkDomesticGb))
            {
                var msg = new Message(dt, EAlarm.ContDutyExceededInPeriod_Domestic);
                msg.AddExtraDetail("duty", dutyTime);
                msg.AddExtraDetail("max_duty", Const.cDomesticDutyLimit.iValue);
                if (dutyStart != null) msg.AddExtraDetail("first_duty_24h", dutyStart.Value.ToString("yyyy-MM-dd HH:mm"));

                var overcont = dutyTime - Const.cDomesticDutyLimit.iValue;
                if (overcont >= 120)
                {
                    msg.AddGfp("D", 3);
                }
                else if (overcont >= 60)
                {
                    msg.AddGfp("D", 2);
                }
                else if (overcont >= 15)
                {
                    msg.AddGfp("D", 1);
                }
                else
                {
                    msg.AddGfp("D", 0);
                }
                // The stored reference is what later latched calls update and what Class2Xml
                // saves.
                _domesticDutyM = msg;//сохранение ссылки на мессадж
                // The message becomes a real alarm only if _main.eWeek reports that four hours of
                // domestic driving have been done this week. Otherwise it is parked in
                // domesticHgv.Domestic_ProvisionalDuty.
                if (_main.eWeek.Domestic_FourHoursInWeekDriven() == true) { _main.AlarmsItems.Add(msg); }
                else { _main.domesticHgv.Domestic_ProvisionalDuty.Add(msg); }

                RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.DomesticGbDutyTime, dt);
                if (rel.Count() != 0)
                {
                    var filteredrlx = rel.Where(x => (x != null) && (x.Val != null) && dutyTime <= (int)x.Val);
                    msg.AddExtraDetail("rlx", filteredrlx);
                }
            }
        }
        public void WeekRestLate_SetValid()
        {
            bWeekRestLate = false;
        }
        public void WeekRestLate_Infringe(DateTime dt, int iTimeSinceEndLastWeeklyRest, DateTime? startWeek)
        {
            // Only the first late-weekly-rest alarm is reported until WeekRestLate_SetValid is
            // called. This latch is not saved to XML.
            if (bWeekRestLate) return;
            if (_main.HasRuleTypeOld(ERuleType.Eec))
            {
                Message msg = new Message(dt, EAlarm.IntervalBetweenWeeksTooLong);
                msg.AddExtraDetail("time", iTimeSinceEndLastWeeklyRest);
                if (startWeek != null) msg.AddExtraDetail_date("sp", startWeek.Value);
                _main.AlarmsItems.Add(msg);

                // Relaxations are looked up at the start of the week, so none are attached when
                // startWeek is unknown.
                if (startWeek.HasValue)
                {
                    RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.WeekPresence, startWeek.Value);
                    if (rel.Count() != 0)
                    {
                        // Val is multiplied by 60 before the comparison. A Val of 150 keeps the
                        // entry for times up to 9000.
                        var filteredrlx = rel.Where(x => (x != null) && (x.Val != null) && iTimeSinceEndLastWeeklyRest <= (int)x.Val * 60);
                        msg.AddExtraDetail("rlx", filteredrlx);
                    }
                }

                bWeekRestLate = true;
            }
        }
        public void WeekRest_SetValid()
        {
            _weekRestInfringe = false;
        }
        public void WeekRest_Infringe(DateTime dt, DateTime dtWeek1, int iRegular, int iReduced)
        {
            if (_weekRestInfringe == true)
            {
                // A set latch suppresses alarms only for 7 days after _weekRestinfringeT. After
                // that another alarm can fire without WeekRest_SetValid being called.
                if (_main.CurrentTimeDt - _weekRestinfringeT < ts7d)
                {
                    return;
                }
            }
            //  03.05.2007 На ОТК
            if (dt.Year == 2007 && dt.Month == 4 && dt.Day == 16)
            {
                // On each of three fixed calendar days of dt, the latch is set and its time
                // recorded, but no alarm is raised. The same 7-day suppression then applies.
                _weekRestinfringeT = _main.CurrentTimeDt;
                _weekRestInfringe = true;
                return;
            }
            if (dt.Year == 2007 && dt.Month == 5 && dt.Day == 7)
            {
                _weekRestinfringeT = _main.CurrentTimeDt;
                _weekRestInfringe = true;
                return;
            }
            if (dt.Year == 2007 && dt.Month == 4 && dt.Day == 23)
            {
                _weekRestinfringeT = _main.CurrentTimeDt;
                _weekRestInfringe = true;
                return;
            }
            //Разоовая коррекция

            if (_main.HasRuleTypeOld(ERuleType.Eec))
            {
                Message msg = new Message(dt, EAlarm.WeekRestTooLate);
                msg.AddExtraDetail("week1", dtWeek1.ToString("yyyy-MM-dd"));
                msg.AddExtraDetail("regular", iRegular);
                msg.AddExtraDetail("reduced", iReduced);
                _main.AlarmsItems.Add(msg);
                // The latch and its time are updated only when an alarm was actually added.
                _weekRestinfringeT = _main.CurrentTimeDt;
                _weekRestInfringe = true;
            }
        }
        public Message FortnightDrive_Infringe(DriverHours dh, DateTime dt, int iDriveTime, DateTime? startTwoWeeks)
        {
            Message msg = null;
            if (_main.HasRuleTypeOld(ERuleType.Eec))
            {
                // The excess is the drive minus a fixed 5400, not a value from Const. For example,
                // iDriveTime 5700 gives overhours 300, which falls in grade 3.
                var overhours = iDriveTime - 5400;
                msg = new Message(dt, EAlarm.AccumulatedFortnightContDrive);
                msg.AddExtraDetail("drive", iDriveTime);
                msg.AddExtraDetail("time_over", overhours);
                if (startTwoWeeks != null) msg.AddExtraDetail_date("sp", startTwoWeeks.Value);
                // The alarm goes into the DriverHours passed as dh, while the rule check and the
                // relaxation lookup use _main.
                dh.AlarmsItems.Add(msg);

                if (overhours > 240)
                {
                    msg.AddGfp("D", 3);
                }
                else if (overhours > 180)
                {
                    msg.AddGfp("D", 2);
                }
                else if (overhours > 60)
                {
                    msg.AddGfp("D", 1);
                }
                else
                {
                    msg.AddGfp("D", 0);
                }

                // The threshold uses integer division of cMaxDriveFort, so any remainder is
                // dropped. An excess at or above the threshold marks the message for a road check.
                var overint = Const.cMaxDriveFort.iValue / 4;

                if(overhours >= overint)
                {
                    msg.SetMsi(EMsi.StartRoadCheck);
                }

                RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.FortnightContDrive, dt);
                if (rel.Count() != 0)
                {
                    // Count() forces the filter, and "rlx" is attached only when at least one
                    // relaxation matches, unlike the week check below.
                    var filteredrlx = rel.Where(x => (x != null) && (x.Val != null) && iDriveTime <= (int)x.Val * 60);
                    if(filteredrlx.Count() != 0) msg.AddExtraDetail("rlx", filteredrlx);
                }
            }
            return msg;
        }
        public Message WeekDrive_Infringe(DriverHours dh, DateTime dt, int iDriveTime, DateTime? startWeek)
        {
            Message msg = null;
            if (_main.HasRuleTypeOld(ERuleType.Eec))
            {
                // The excess is measured against cMaxWeekDrive. Grades use strict comparisons:
                // above 180 gives 3, above 120 gives 2, above 60 gives 1, otherwise 0.
                var overhours = iDriveTime - Const.cMaxWeekDrive.iValue;
                msg = new Message(dt, EAlarm.AccumulatedWeekContDrive);
                msg.AddExtraDetail("hours", iDriveTime);
                msg.AddExtraDetail("time_over", overhours);
                if (startWeek != null) msg.AddExtraDetail_date("sp", startWeek.Value);
                dh.AlarmsItems.Add(msg);

                // This method has no latch, so each call while Eec applies adds another alarm to
                // dh.
                if (overhours > 180)
                {
                    msg.AddGfp("D", 3);
                }
                else if (overhours > 120)
                {
                    msg.AddGfp("D", 2);
                }
                else if (overhours > 60)
                {
                    msg.AddGfp("D", 1);
                }
                else
                {
                    msg.AddGfp("D", 0);
                }

                RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.WeekContDrive, dt);
                if (rel.Count() != 0)
                {
                    var filteredrlx = rel.Where(x => (x != null) && (x.Val != null) && iDriveTime <= (int)x.Val * 60);
                    msg.AddExtraDetail("rlx", filteredrlx);
                }
            }
            return msg;
        }
        public void DayDrive_SetValid()
        {
            _dayDriveInfringe = false;
        }
        public Message DailyDrivingLimitExceeded_Infringe(DateTime dt, int iDrive, int iRest, long iActExternal,
            int minsOver, DateTime? startDay, bool mostSeriousInfringement, int extDayCount)
        {
            // Returns null while latched or when Eec does not apply. In both cases no message is
            // built.
            if (_dayDriveInfringe) return null;
            if (!_main.HasRuleTypeOld(ERuleType.Eec)) return null;

            Message msg = new Message(dt, EAlarm.ContDriveExceededInPeriodEx);
            msg.AddExtraDetail("drive", iDrive);
            msg.AddExtraDetail("rest", iRest);
            msg.AddExtraDetail("act", iActExternal);
            // "over" is added through AddAmendExtraDetail, unlike the other details. The GFP grade
            // is then derived from the same minsOver by the message itself rather than by the
            // bands used elsewhere here.
            msg.AddAmendExtraDetail("over", minsOver);
            if (startDay != null)
                msg.AddExtraDetail("sp", startDay.Value);
            _main.AlarmsItems.Add(msg);
            msg.CalculateGfpForDayDriveInfringe(minsOver);
            if (mostSeriousInfringement)
            {
                msg.SetMsi(EMsi.MostSerious);
            }

            // Matches from two metrics are collected into one list. Day-drive-limit entries must
            // cover iDrive, and full-weekly-rest entries must cover extDayCount.
            var filteredrlx = new List<RelaxationMetricValue>();
            RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.DayDriveLimit, dt);
            if (rel.Count() != 0)
            {
                filteredrlx.AddRange(rel.Where(x => (x != null) && (x.Val != null) && iDrive <= (int)x.Val));
            }
            rel = _main.GetRelaxedReg(ERelaxationMetric.FullWeeklyRest, dt);
            if (rel.Count() != 0)
            {
                filteredrlx.AddRange(rel.Where(x => (x != null) && (x.Val != null) && extDayCount <= (int)x.Val));
            }
            if (filteredrlx.Any())
            {
                // Only the distinct RelaxId values are attached. A relaxation matched under both
                // metrics therefore appears once.
                msg.AddExtraDetail("rlx", filteredrlx.GroupBy(x => x.RelaxId).Select(x=>x.Key));
            }
            // The latch is set after the message is complete, so a non-null return always means
            // the latch is now set.
            _dayDriveT = _main.CurrentTimeDt;
            _dayDriveInfringe = true;
            return msg;
        }
        public void RestCompensation_SetValid()
        {
            _restCompensationInfringe = false;
        }
        public void RestCompensation_Infringe(DateTime dt, long act, DateTime startShortRest, int shortRestLen)
        {
            // Only the first uncompensated short weekly rest is reported until
            // RestCompensation_SetValid is called.
            if (_restCompensationInfringe) return;
            if (_main.HasRuleTypeOld(ERuleType.Eec))
            {
                Message msg = new Message(dt, EAlarm.ShortWeekRestNoCompensation);
                msg.AddExtraDetail("act", act);
                // The start of the short rest is written with a '+' between date and time, to the
                // second.
                msg.AddExtraDetail("sr_start", startShortRest.ToString("yyyy-MM-dd+HH:mm:ss"));
                msg.AddExtraDetail("sr_len", shortRestLen);
                _main.AlarmsItems.Add(msg);
                _restCompensationInfringe = true;
            }
        }
        public void DomesticDayDrivePsv_Infringe(DateTime dt, int iDrive, long activityStartDay, long activityEndDay)
        {
            // The PSV daily drive and duty checks have no latch, so each call while UkPsv applies
            // adds another alarm.
            if (_main.HasRuleTypeOld(ERuleType.UkPsv))
            {
                Message msg = new Message(dt, EAlarm.DomesticPsvContDriveOneDayOld);
                msg.AddExtraDetail("drive", iDrive);
                msg.AddExtraDetail("act_start", activityStartDay);
                msg.AddExtraDetail("act_end", activityEndDay);
                _main.AlarmsItems.Add(msg);

                // The excess over cDomesticPsvDayDrive is graded with strict bands. For example,
                // 16 minutes over gives 1 and exactly 15 over gives 0.
                var overcont = iDrive - Const.cDomesticPsvDayDrive.iValue;
                if (overcont > 120)
                {
                    msg.AddGfp("D", 3);
                }
                else if (overcont > 60)
                {
                    msg.AddGfp("D", 2);
                }
                else if (overcont > 15)
                {
                    msg.AddGfp("D", 1);
                }
                else
                {
                    msg.AddGfp("D", 0);
                }
            }
        }
        public void DomesticDutyPsv_Infringe(DateTime dt, int iDuty, long activityStartDay, long activityEndDay)
        {
            if (_main.HasRuleTypeOld(ERuleType.UkPsv))
            {
                Message msg = new Message(dt, EAlarm.DomesticPsvContDutyOneDayOld);
                msg.AddExtraDetail("duty", iDuty);
                msg.AddExtraDetail("act_start", activityStartDay);
                msg.AddExtraDetail("act_end", activityEndDay);
                _main.AlarmsItems.Add(msg);

                // Same grading as the drive check above, but against cDomesticPsvDayDuty.
                var overcont = iDuty - Const.cDomesticPsvDayDuty.iValue;
                if (overcont > 120)
                {
                    msg.AddGfp("D", 3);
                }
                else if (overcont > 60)
                {
                    msg.AddGfp("D", 2);
                }
                else if (overcont > 15)
                {
                    msg.AddGfp("D", 1);
                }
                else
                {
                    msg.AddGfp("D", 0);
                }
            }
        }
        public void DomesticNoDayRestPsv_SetValid()
        {
            bDomesticNoDayRestPsv = false;
        }
        public void DomesticNoDayRestPsv_Infringe(DateTime dt)
        {
            // Only the first missing PSV day rest is reported until DomesticNoDayRestPsv_SetValid
            // is called.
            if (bDomesticNoDayRestPsv) return;
            if (_main.HasRuleTypeOld(ERuleType.UkPsv))
            {
                Message msg = new Message(dt, EAlarm.DomesticPsvNoDayRest);
                _main.AlarmsItems.Add(msg);
                bDomesticNoDayRestPsv = true;
            }
        }
        public void DomesticNoFortnightRestPsv(DateTime dt)
        {
            // This check has no latch, so repeated calls add repeated alarms.
            if (_main.HasRuleTypeOld(ERuleType.UkPsv))
            {
                Message msg = new Message(dt, EAlarm.DomesticPsvNoFortnightRest);
                _main.AlarmsItems.Add(msg);
            }
        }

        public void DailyRestInterruption_TooLong(DateTime dt, int lengthMins)
        {
            // This variant carries no "count" detail and gets no relaxation lookup; it reports
            // only the interruption length against cDailyRestInterruptMaxTime.
            if (_main.HasRuleTypeOld(ERuleType.Eec))
            {
                Message msg = new Message(dt, EAlarm.TimeLimitBreak);
                msg.AddExtraDetail("type", @"no_time_left");
                msg.AddExtraDetail("max_time", Const.cDailyRestInterruptMaxTime.iValue);
                msg.AddExtraDetail("act_time", lengthMins);
                _main.AlarmsItems.Add(msg);
            }
        }
        public void DailyRestInterruption_TooManyTimes(DateTime dt, int restInterruptionCount)
        {
            // Returns before building anything when Eec does not apply, so no alarm and no
            // relaxation lookup happen.
            if (_main.HasRuleTypeOld(ERuleType.Eec) == false) return;
            Message msg = new Message(dt, EAlarm.TimeLimitBreak);
            msg.AddExtraDetail("type", @"too_many_times");
            msg.AddExtraDetail("count", restInterruptionCount);
            msg.AddExtraDetail("max_count", Const.cDailyRestInterruptMaxCount.iValue);
            _main.AlarmsItems.Add(msg);
            #region metrics
            {
                RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.DailyInterruptionsCount, dt);
                if (rel.Count() != 0)
                {
                    // Keeps relaxations whose allowed interruption count is at least the actual
                    // count. With restInterruptionCount 3, an entry of 3 matches and one of 2 does
                    // not.
                    var filteredrlx = rel.Where(x => (x != null) && (x.Val != null) && restInterruptionCount <= (int)x.Val);
                    msg.AddExtraDetail("rlx", filteredrlx);
                }

            }
            #endregion
        }
        public void DailyRestInterruption_Both(DateTime dt, int restInterruptionCount, int lengthMins)
        {
            // Reports both limits in one alarm under type "both". Relaxations are matched on the
            // interruption count only, not on the length.
            if (_main.HasRuleTypeOld(ERuleType.Eec) == false)
                return;

            Message msg = new Message(dt, EAlarm.TimeLimitBreak);
            msg.AddExtraDetail("type", @"both");
            msg.AddExtraDetail("max_count", Const.cDailyRestInterruptMaxCount.iValue);
            msg.AddExtraDetail("max_time", Const.cDailyRestInterruptMaxTime.iValue);
            msg.AddExtraDetail("count", restInterruptionCount);
            msg.AddExtraDetail("act_time", lengthMins);
            _main.AlarmsItems.Add(msg);

            #region metrics
            {
                RelaxationMetricValue[] rel = _main.GetRelaxedReg(ERelaxationMetric.DailyInterruptionsCount, dt);
                if (rel.Count() != 0)
                {
                    var filteredrlx = rel.Where(x => (x != null) && (x.Val != null) && restInterruptionCount <= (int)x.Val);
                    msg.AddExtraDetail("rlx", filteredrlx);
                }

            }
            #endregion
        }
    }
}
