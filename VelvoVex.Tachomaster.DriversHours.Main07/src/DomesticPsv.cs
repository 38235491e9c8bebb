/*
 * Keeps the running domestic PSV day, period and fortnight counters for one DriverHours instance,
 * fed one activity at a time through Activity. A day opens on the first non-rest activity and
 * closes when a non-rest follows a rest that is long enough, after which the new day starts at
 * once; rest taken while no day is open only adds to BetweenDaysRestThisWeek. Periods restart on a
 * long enough rest or as soon as period driving passes its limit, which also raises an
 * infringement. Day drive and duty overruns are held as PsvAlarm objects and only reported when
 * the day ends. getXml and setXml copy the counters to and from DomesticPsvXml for persistence,
 * and DoWeekStart rolls the weekly 24-hour rest counts.
 */
using System;
using System.Diagnostics;
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    /// <summary>
    /// Every method reads the clock, activity ids, previous mode and activity lengths from the
    /// DriverHours instance and reports through its Infringe object.
    /// </summary>
    class DomesticPsv
    {
        #region Variables

        private DriverHours main;

        private PsvAlarm alarmDrive;
        private PsvAlarm alarmDuty;

        private int iDrive;
        private int iDuty;
        private int iPeriodRest;
        private int iPeriodDrive;
        /// <summary>
        /// Whole 24-hour blocks of rest seen since the last DoWeekStart.
        /// </summary>
        public int Period_24Hour_Rest_Count;

        /// <summary>
        /// Rest minutes taken while no day is open; reset by any activity inside a day and by
        /// DoWeekStart.
        /// </summary>
        public int BetweenDaysRestThisWeek;

        private DateTime dtStartOfDay = DateTime.MinValue;
        private DateTime dtPeriodStart = DateTime.MinValue;
        /// <summary>
        /// Zero means no day is open, which routes Activity into the between-days branch.
        /// </summary>
        private Int64 activityStartDay; // this is the id of the start day

        /// <summary>
        /// Short rests that have ended a day since the last DoWeekStart.
        /// </summary>
        private int iShortDayRestCount;
        private int iRestDaysCounted;   // whole days of the current rest already counted in Activity

        private int iWeek1_24HourRest;
        private int iWeek2_24HourRest;

        #endregion

        #region Constuctor

        public DomesticPsv(DriverHours main)
        {
            this.main = main;
        }

        #endregion

        public DomesticPsvXml getXml()
        {
            var x = new DomesticPsvXml();
            x.iDrive = iDrive;
            x.iDuty = iDuty;
            x.iPeriodRest = iPeriodRest;
            x.iPeriodDrive = iPeriodDrive;
            x.activityStartDay = activityStartDay;
            x.iShortDayRestCount = iShortDayRestCount;
            x.iRestDaysCounted = iRestDaysCounted;
            x.dtStartOfDay = dtStartOfDay;
            x.iWeek1_24HourRest = iWeek1_24HourRest;
            x.iWeek2_24HourRest = iWeek2_24HourRest;
            x.i24HourRest = Period_24Hour_Rest_Count;
            x.dtPeriodStart = dtPeriodStart;

            x.BetweenDaysRestThisWeek = BetweenDaysRestThisWeek;

            return x;
        }

        /// <summary>
        /// A null argument leaves every counter as it is.
        /// </summary>
        public void setXml(DomesticPsvXml x)
        {
            if(null == x)
            {
                return;
            }

            iDrive = x.iDrive;
            iDuty = x.iDuty;
            iPeriodRest = x.iPeriodRest;
            iPeriodDrive = x.iPeriodDrive;
            activityStartDay = x.activityStartDay;
            iShortDayRestCount = x.iShortDayRestCount;
            iRestDaysCounted = x.iRestDaysCounted;
            dtStartOfDay = x.dtStartOfDay;
            iWeek1_24HourRest = x.iWeek1_24HourRest;
            iWeek2_24HourRest = x.iWeek2_24HourRest;
            Period_24Hour_Rest_Count = x.i24HourRest;
            dtPeriodStart = x.dtPeriodStart;

            BetweenDaysRestThisWeek = x.BetweenDaysRestThisWeek;
        }

        #region Periods and Days

        public void Activity(EDrive mode, int minutes, ECrew crew, DateTime dt)
        {
            #region Between Day Start
            // Between days, a non-rest opens a day through DoBetweenDays and carries on; a rest
            // adds its minutes here and stops, so it touches neither period nor day totals.
            if(activityStartDay == 0)   
            {
                if(DoBetweenDays(mode))
                {
                    if (mode == EDrive.eRest)
                    {
                        BetweenDaysRestThisWeek += minutes;
                    }

                    return;     //No post activity due to end day
                }
            }
            else
            {
                // Any activity while a day is open clears the between-days rest, so only rest
                // after the latest day end counts toward DoWeekStart.
                BetweenDaysRestThisWeek = 0;
            }
            #endregion


            #region Between Day End
            
            // On the first non-rest after a qualifying rest, the day is closed and this activity
            // opens the next one, so its minutes count there.
            if(DoEndRest(mode))
            {
                StartDay();
            }
            

            #endregion

            // Runs before the switch, so the current rest's minutes are not yet in iPeriodRest
            // when the period-end test reads it.
            DoEndPeriod(mode);

            switch(mode)
            {
                case EDrive.eRest:
                    // iDuty sums rest, drive and load minutes since StartDay; modes outside these
                    // three add nothing.
                    iDuty += minutes;
                    iPeriodRest += minutes;

                    if(minutes >= 1440)
                    {
                        // Counts whole days, e.g. a single 3000-minute rest adds 2;
                        // iRestDaysCounted records them so DoEndRest does not count them again.
                        Period_24Hour_Rest_Count += (minutes / 1440);
                        iRestDaysCounted += (minutes / 1440);
                    }

                    break;

                case EDrive.eDrive:
                    iDrive += minutes;
                    iDuty += minutes;
                    iPeriodDrive += minutes;
                    break;

                case EDrive.eLoad:
                    iDuty += minutes;
                    break;
            }

            CheckDayLength(mode, minutes);
            CheckPeriodLength(mode, minutes);
        }

        private void CheckPeriodLength(EDrive drive, int minutes)
        {
            if (iPeriodDrive > Const.cDomesticPsvPeriodLongDrive.iValue)
            {
                int timeOver = iPeriodDrive - Const.cDomesticPsvPeriodLongDrive.iValue;
                // Dated when the limit was passed, e.g. 20 minutes over gives this activity's end
                // minus 20 minutes. The period then restarts, so another infringement needs a full
                // limit of fresh driving.
                main.Infringe.DomesticDrivePsv_PeriodInfringe(main.CurrentTimeDt.AddMinutes(minutes - timeOver), iPeriodDrive, iPeriodRest, main.activityExternal);

                StartPeriod();  // restart period
            }

        }

        private void DoEndPeriod(EDrive drive)
        {
            // Needs the current rest to be at least the period-end length; a period with drive
            // above the short limit also needs the accumulated period rest to reach the long rest,
            // while a shorter drive restarts the period outright.
            if ((drive == EDrive.eRest) && (main.activityLengthThis.Normal >= Const.cDomesticPsvPeriodEndRest.iValue))
            {
                // Drive above the long limit is left to CheckPeriodLength, which restarts the
                // period itself.
                if (iPeriodDrive <= Const.cDomesticPsvPeriodLongDrive.iValue)
                {
                    if (iPeriodDrive > Const.cDomesticPsvPeriodShortDrive.iValue)
                    {
                        if (iPeriodRest >= Const.cDomesticPsvPeriodLongRest.iValue)
                        {
                            StartPeriod();
                        }
                    }
                    else
                    {
                        StartPeriod();
                    }
                }
            }
        }

        private void StartPeriod()
        {
            dtPeriodStart = main.CurrentTimeDt;
            iPeriodRest = 0;
            iPeriodDrive = 0;
        }

        private bool DoBetweenDays(EDrive drive)
        {
            if (drive != EDrive.eRest)
            {
                StartDay();
                return false;
            }
            return true;    //drive == rest
        }

        private void StartDay()
        {
            // The new day is tied to the current external activity id, and a new period always
            // starts with it.
            activityStartDay = main.activityExternal;
            iDuty = 0;
            iDrive = 0;

            dtStartOfDay = main.CurrentTimeDt;

            StartPeriod();
        }

        /// <summary>
        /// They have just moved from work\load into a rest, we know how much they have rested until now
        /// so test the previous rest
        /// 
        /// If it is 11 hours - end day
        /// If it is 9+ hours and have only taken 3 reduced rest this week - end day
        /// If it is less than 9 hours - dont end day
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        private bool DoEndRest(EDrive drive)
        {
            // Acts only on a switch from rest to non-rest; a rest following rest or work returns
            // false.
            if ((drive == EDrive.eRest) || (main.modePrev.eNormal != EDrive.eRest))
            {
                return false;
            }

            int iPrevRest = main.activityLengthPrev.Normal;

            if (iPrevRest >= 1440)   //ONLY PREV counts ... less the days Activity already counted
            {
                // Credits whole days of the finished rest not already counted by Activity, e.g.
                // rest pieces of 1000 and 2000 minutes counted 0 and 1, and a previous rest length
                // of 3000 gives 3000 / 1440 - 1 = 1 more.
                Period_24Hour_Rest_Count += (iPrevRest / 1440) - iRestDaysCounted;
            }
            iRestDaysCounted = 0;

            if (iPrevRest >= Const.cDomesticPsvDayRestLong.iValue)
            {
                EndDay(iPrevRest);
                return true;
            }

            // A count below 4 lets four short rests end days before DoWeekStart resets the count.
            if ((iPrevRest >= Const.cDomesticPsvDayRestShort.iValue) && (iShortDayRestCount < 4))
            {
                EndDay(iPrevRest);
                ++iShortDayRestCount;
                return true;
            }

            return false;   // Activity length not long enough - or unqualified short rest
        }

        private void CheckDayLength(EDrive drive, int minutes)
        {
            if (drive == EDrive.eRest)  // Only driving\working can generate the alarm
            {
                return;
            }

            // Each alarm is created once per day and raised only by FireOutstandingAlarms. Both
            // are dated when the limit was passed: this activity's end less the overage.
            if (iDrive > Const.cDomesticPsvDayDrive.iValue && alarmDrive == null)
            {
                int timeOver = iDrive - Const.cDomesticPsvDayDrive.iValue;
                DateTime dt = main.CurrentTimeDt.AddMinutes(minutes - timeOver);
                alarmDrive = new PsvAlarm(dt);
            }

            if (iDuty > Const.cDomesticPsvDayDuty.iValue && alarmDuty == null)
            {
                int timeOver = iDuty - Const.cDomesticPsvDayDuty.iValue;
                DateTime dt = main.CurrentTimeDt.AddMinutes(minutes - timeOver);
                alarmDuty = new PsvAlarm(dt);
            }

        }
        //Called by DoEndRest(...) and Domestic_DriverCardRemoveEnd
        public void EndDay(int iRest)   
        {
            FireOutstandingAlarms();

            iDrive = 0;
            iDuty = 0;
            activityStartDay = 0;

            main.Infringe.DomesticNoDayRestPsv_SetValid();

        }
        public void FireOutstandingAlarms()     // also Called by Domestic_DriverCardRemoveEnd
        {
            if (alarmDrive != null)
            {
                main.Infringe.DomesticDayDrivePsv_Infringe(alarmDrive.dt, iDrive, activityStartDay, main.activityExternal);
            }
            if (alarmDuty != null)
            {
                main.Infringe.DomesticDutyPsv_Infringe(alarmDuty.dt, iDuty, activityStartDay, main.activityExternal);
            }

            // Clearing both lets the next day create its own alarms.
            alarmDrive = alarmDuty = null;
        }

        #endregion

        public void DoWeekStart()
        {
            iWeek1_24HourRest = iWeek2_24HourRest;
            iWeek2_24HourRest = Period_24Hour_Rest_Count;
            Period_24Hour_Rest_Count = 0;

            // Needs at least one whole day of rest across the two weeks, counting between-days
            // rest in whole days, e.g. counts 0 and 0 with 1500 between-days minutes gives 1 and
            // passes, while 1400 minutes gives 0 and infringes.
            if (iWeek1_24HourRest + iWeek2_24HourRest + (BetweenDaysRestThisWeek / 1440) < 1)
            {
                main.Infringe.DomesticNoFortnightRestPsv(main.CurrentTimeDt);
            }

            iShortDayRestCount = 0;

            BetweenDaysRestThisWeek = 0;
        }


        #region Debug


        private static void log()
        {
        }
        private static void log(string format, params Object[] args)
        {
        }

        /// <summary>
        /// Holds only the time a day limit was passed, until FireOutstandingAlarms reports it.
        /// </summary>
        class PsvAlarm
        {
            public DateTime dt { get; private set; }

            public PsvAlarm(DateTime dt)
            {
                this.dt = dt;
            }

            public override string ToString()
            {
                return dt.MyDtMin();
            }
        }
        #endregion
    }

    /// <summary>
    /// Field-for-field copy of DomesticPsv's counters for XML storage; i24HourRest carries
    /// Period_24Hour_Rest_Count.
    /// </summary>
    public class DomesticPsvXml
    {
        public int iDrive;
        public int iDuty;

        public int iPeriodRest;
        public int iPeriodDrive;
        public long activityStartDay;
        public int iShortDayRestCount;
        public int iRestDaysCounted;

        public int iWeek1_24HourRest;
        public int iWeek2_24HourRest;

        public int i24HourRest;

        public DateTime dtStartOfDay = DateTime.MinValue;
        public DateTime dtPeriodStart = DateTime.MinValue;


        public int BetweenDaysRestThisWeek;
    }
}
