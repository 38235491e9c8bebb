/*
 * Holds the driver-hours limits in minutes, first as compile-time integers and then as named Const
 * instances built on ConstBase. ActivityDay reads the instances' iValue for daily-rest and
 * split-rest checks, and reads the long-rest integer directly. Several integers are derived from
 * others, so changing a base value also moves every value built from it. Each instance pairs a
 * lowercase key with one of these minute values.
 */
using VelvoVex.Tachomaster.DriversHours.Base;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    public class Const : ConstBase
    {
        // gobal
        public const int CONST_MIN_PERIOD_BREAK_1 = 15;                    // minimum rest period duration for 4:30h rule
        /// <summary>
        /// Twice the first break, which is 30 minutes.
        /// </summary>
        public const int CONST_MIN_PERIOD_BREAK_2 = (2 * CONST_MIN_PERIOD_BREAK_1);
        /// <summary>
        /// 15 × 15 + 45 = 270 minutes, which is the 4:30 in the comment.
        /// </summary>
        public const int CONST_MAX_DRIVER_PERIOD = CONST_MIN_PERIOD_BREAK_1 * 15 + 45; // 4:30
        /// <summary>
        /// 270 / 6 = 45 minutes. This is integer division, so a base not divisible by 6 rounds
        /// down.
        /// </summary>
        public const int CONST_MIN_VALID_BREAK_PERIOD = CONST_MAX_DRIVER_PERIOD / 6;

        // day drive
        public const int CONST_MAX_DRIVE_DAY = 9 * 60;                     // 9 hours in minutes
        /// <summary>
        /// 600 minutes.
        /// </summary>
        public const int CONST_MAX_DRIVE_DAY_EXT = 10 * 60;                   // 10 hours in minutes

        // 24h left
        public const int CONST_MAX_DRIVE_FORT = 90 * 60; // 90 hours in minutes

        /// <summary>
        /// 660 minutes. ActivityDay uses this integer to limit how far a valid rest tail extends
        /// the 24-hour window, and uses the cMinDayRestLong instance for daily-rest detection.
        /// </summary>
        public const int CONST_MIN_DAY_REST_LONG = 11 * 60;
        public const int CONST_MIN_DAY_REST_SHORT = 9 * 60;
        public const int CONST_MULTI_MAN_MIN_DAY_REST = 9 * 60;
        /// <summary>
        /// 180 minutes for the first split part and 540 minutes for the second. ActivityDay's
        /// three-hour POA threshold is a separate 180 constant.
        /// </summary>
        public const int CONST_MIN_SPLIT_REST_1 = 3 * 60;
        public const int CONST_MIN_SPLIT_REST_2 = 9 * 60;
        public const int CONST_MAX_SHORT_DAY_REST_COUNT = 3;                  // maximum consequent short day rests in row
        public const int CONST_MAX_EXT_DRIVE_COUNT = 2;
        public const int CONST_MAX_DAY_COUNT_WEEK = 6;                        // maximum daily driving periods  in a row
        public const int CONST_MIN_WEEKLY_REST = 45 * 60;                     // minimum weekly rest

        /// <summary>
        /// 1440 minutes.
        /// </summary>
        public const int CONST_MIN_WEEKLY_REST_REDUCED = 24 * 60;
        public const int CONST_MAX_WEEK_DRIVE = 56 * 60;                      // 56 hours in minutes
        /// <summary>
        /// 1800 minutes.
        /// </summary>
        public const int CONST_MULTI_MAN_MAX_DAY = 30 * 60;

        // domestic
        public const int CONST_DOMESTIC_DRIVE_LIMIT = 10 * 60;
        public const int CONST_DOMESTIC_DUTY_LIMIT = 11 * 60;
        public const int CONST_DOMESTIC_PSV_PERIOD_END_REST = 30;
        public const int CONST_DOMESTIC_PSV_PERIOD_SHORT_DRIVE = 5 * 60 + 30;
        public const int CONST_DOMESTIC_PSV_PERIOD_LONG_DRIVE = 8 * 60 + 30;
        public const int CONST_DOMESTIC_PSV_PERIOD_LONG_REST = 45;
        public const int CONST_DOMESTIC_PSV_DAY_DRIVE = 10 * 60;
        public const int CONST_DOMESTIC_PSV_DAY_DUTY = 16 * 60;
        public const int CONST_DOMESTIC_PSV_DAY_REST_SHORT = 8 * 60 + 30;
        public const int CONST_DOMESTIC_PSV_DAY_REST_LONG = 10 * 60;

        // daily rest split
        public const int CONST_DAILY_REST_INTERRUPT_MAX_COUNT = 2;
        public const int CONST_DAILY_REST_INTERRUPT_MAX_TIME = 60;

        /// <summary>
        /// Passes the key and the minute value to ConstBase.
        /// </summary>
        public Const(string name, int iValue)
            : base(name, iValue)
        {
        }

        // mezi-bloky podmínka
        public static Const cMinValidBreakPeriod = new Const("min_valid_rest_period", CONST_MIN_VALID_BREAK_PERIOD);

        // maximální časovaná jízda
        public static Const cMaxDrivePeriod = new Const("max_driver_period", CONST_MAX_DRIVER_PERIOD);

        // přestávky pro 4 hodiny a 30 minut
        public static Const cMinPeriodBread1 = new Const("min_period_break_1", CONST_MIN_PERIOD_BREAK_1);
        /// <summary>
        /// Built from the derived 30-minute value.
        /// </summary>
        public static Const cMinPeriodBread2 = new Const("min_period_break_2", CONST_MIN_PERIOD_BREAK_2);

        // denní odpočinek a jízda
        public static Const cMaxDriveDay = new Const("max_drive_day", CONST_MAX_DRIVE_DAY);
        public static Const cMaxDriveDayExt = new Const("max_drive_day_ext", CONST_MAX_DRIVE_DAY_EXT);

        /// <summary>
        /// 5400 minutes.
        /// </summary>
        public static Const cMaxDriveFort = new Const("max_drive_fort", CONST_MAX_DRIVE_FORT);

        // denní odpočinek
        public static Const cMinDayRestLong = new Const("min_day_rest_long", CONST_MIN_DAY_REST_LONG);
        public static Const cMinDayRestShort = new Const("min_day_rest_short", CONST_MIN_DAY_REST_SHORT);
        public static Const cMaxShortDayRestCount = new Const("max_short_day_rest_count", CONST_MAX_SHORT_DAY_REST_COUNT);
        public static Const cMaxExtDriveCount = new Const("max_ext_drive_count", CONST_MAX_EXT_DRIVE_COUNT);

        // týdenní odpočinek
        public static Const cMaxDayCountWeek = new Const("max_day_count_week", CONST_MAX_DAY_COUNT_WEEK);
        public static Const cMinWeeklyRest = new Const("min_weekly_rest", CONST_MIN_WEEKLY_REST);
        public static Const cMinWeeklyRestReduced = new Const("min_weekly_rest_reduced", CONST_MIN_WEEKLY_REST_REDUCED);
        public static Const cMaxWeekDrive = new Const("max_week_drive", CONST_MAX_WEEK_DRIVE);
        public static Const cMultiManMaxDay = new Const("multi_man_max_day", CONST_MULTI_MAN_MAX_DAY);
        /// <summary>
        /// The value comes from CONST_MIN_DAY_REST_SHORT, which is 540 minutes.
        /// </summary>
        public static Const cMultiManMinDayRest = new Const("multi_man_min_day_rest", CONST_MIN_DAY_REST_SHORT);

        // odpočinek rozdělený minimálně na dvě části
        public static Const cMinSplitRest1 = new Const("min_split_rest_1", CONST_MIN_SPLIT_REST_1);
        /// <summary>
        /// These are the split-rest instances that ActivityDay compares against original and
        /// working rest lengths.
        /// </summary>
        public static Const cMinSplitRest2 = new Const("min_split_rest_2", CONST_MIN_SPLIT_REST_2);

        // for domestic
        public static Const cDomesticDriveLimit = new Const("domestic_drive_limit", CONST_DOMESTIC_DRIVE_LIMIT);
        public static Const cDomesticDutyLimit = new Const("domestic_duty_limit", CONST_DOMESTIC_DUTY_LIMIT);

        public static Const cDomesticPsvPeriodEndRest = new Const("domestic_psv_period_end_rest", CONST_DOMESTIC_PSV_PERIOD_END_REST);
        public static Const cDomesticPsvPeriodShortDrive = new Const("domestic_psv_period_short_drive", CONST_DOMESTIC_PSV_PERIOD_SHORT_DRIVE);
        public static Const cDomesticPsvPeriodLongDrive = new Const("domestic_psv_period_long_drive", CONST_DOMESTIC_PSV_PERIOD_LONG_DRIVE);
        public static Const cDomesticPsvPeriodLongRest = new Const("domestic_psv_period_long_resr", CONST_DOMESTIC_PSV_PERIOD_LONG_REST);
        /// <summary>
        /// The value comes from CONST_MAX_DRIVE_DAY_EXT, which is 600 minutes.
        /// </summary>
        public static Const cDomesticPsvDayDrive = new Const("domestic_psv_day_drive", CONST_MAX_DRIVE_DAY_EXT); // 10 h
        public static Const cDomesticPsvDayDuty = new Const("domestic_psv_day_duty", CONST_DOMESTIC_PSV_DAY_DUTY); // 16 h
        public static Const cDomesticPsvDayRestShort = new Const("domestic_psv_day_rest_short", CONST_DOMESTIC_PSV_DAY_REST_SHORT); // 8:30 h
        public static Const cDomesticPsvDayRestLong = new Const("domestic_psv_day_rest_long", CONST_DOMESTIC_PSV_DAY_REST_LONG);

        // Daily rest split
        public static Const cDailyRestInterruptMaxCount = new Const("daily_rest_interrupt_max_count", CONST_DAILY_REST_INTERRUPT_MAX_COUNT);
        /// <summary>
        /// 60 minutes, paired with the interrupt count limit of 2.
        /// </summary>
        public static Const cDailyRestInterruptMaxTime = new Const("daily_rest_interrupt_max_time", CONST_DAILY_REST_INTERRUPT_MAX_TIME);
    }
}
