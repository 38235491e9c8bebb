/*
 * Extension methods that turn TimeSpan and TimeSpan? values into text in several layouts, and
 * convert between a TimeSpan and a decimal count of days. Each nullable overload returns the text
 * "null", or null for AsDecimal, when there is no value, and otherwise gives the same result as
 * the non-nullable version. Most formatters show total hours or days in the leading field, so the
 * leading unit is not wrapped at 24 hours. AsDecimal and Decimal2TimeSpan convert in opposite
 * directions at whole-second precision.
 */
using System;
using System.Diagnostics;

namespace System
{
    public static class TimeSpanExtensions
    {
        [DebuggerStepThrough]
        public static string HourMin(this TimeSpan? ts)
        {
            return (ts.HasValue) ? HourMin(ts.Value) : "null";
        }
        [DebuggerStepThrough]
        public static string HourMin(this TimeSpan ts)
        {
            // TotalHours is truncated, not wrapped: 26h 5m gives "26:05".
            return string.Format("{0}:{1:00}", (int)ts.TotalHours, ts.Minutes);
        }

        [DebuggerStepThrough]
        public static string HHMM(this TimeSpan? ts)
        {
            return (ts.HasValue) ? HHMM(ts.Value) : "null";
        }
        [DebuggerStepThrough]
        public static string HHMM(this TimeSpan ts)
        {
            // Both fields are padded to two digits with no separator: 5h 7m gives "0507", and 100h
            // 0m gives "10000".
            return string.Format("{0:00}{1:00}", (int)ts.TotalHours, ts.Minutes);
        }

        [DebuggerStepThrough]
        public static string TotalMinutesAsString(this TimeSpan ts)
        {
            // Partial minutes are truncated, so 90.9 minutes gives "90".
            return ((int)ts.TotalMinutes).ToString();
        }




        [DebuggerStepThrough]
        public static decimal AsDecimal(this TimeSpan ts)
        {
            int days = (int)ts.TotalDays;
            // Milliseconds are not counted, so the fraction has whole-second precision.
            int seconds = (ts.Hours * 3600) + (ts.Minutes * 60) + ts.Seconds;

            // Example: 1 day 12h gives 43200 seconds, so 1 + 43200 / 86400 = 1.5.
            return days + (decimal)(seconds / 86400.0);
        }

        [DebuggerStepThrough]
        public static decimal? AsDecimal(this TimeSpan? ts)
        {
            if (!ts.HasValue)
                return null;

            int days = (int)ts.Value.TotalDays;
            int seconds = (ts.Value.Hours * 3600) + (ts.Value.Minutes * 60) + ts.Value.Seconds;

            return days + (decimal)(seconds / 86400.0);
        }


        /// <summary>
        /// Not an extension method; it is called as TimeSpanExtensions.Decimal2TimeSpan and turns
        /// AsDecimal's day count back into a TimeSpan.
        /// </summary>
        [DebuggerStepThrough]
        public static TimeSpan Decimal2TimeSpan(decimal d)
        {
            // The cast drops the fraction toward zero, keeping whole days.
            int intPart = (int)d;
            // The day fraction is held in decimal, and the seconds are truncated. Example: 1.5 gives
            // 1 day plus 43200 seconds, which is 1 day 12h.
            decimal reststd = d - intPart;
            reststd *= 24 * 60 * 60;
            // The TimeSpan constructor carries seconds into hours and minutes, so 43200 seconds
            // becomes 12h.
            return new TimeSpan(intPart, 0, 0, (int)(reststd));
        }











        [DebuggerStepThrough]
        public static string HourMinSec(this TimeSpan? ts)
        {
            return (ts.HasValue) ? HourMinSec(ts.Value) : "null";
        }
        [DebuggerStepThrough]
        public static string HourMinSec(this TimeSpan ts)
        {
            // Hours are the truncated total: 90061 seconds gives "25:01:01".
            return string.Format("{0}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }

        [DebuggerStepThrough]
        public static string MyTime(this TimeSpan? ts)
        {
            return (ts.HasValue) ? MyTime(ts.Value) : "null";
        }
        
        [DebuggerStepThrough]
        public static string MyTime(this TimeSpan ts)
        {
            // Negative spans are negated first so every component is positive, and a single "-" is
            // put in front.
            bool neg = ts < new TimeSpan();
            if (neg)
                ts = -ts;

            // At one day or more the layout is days then HH:MM:SS: 1d 2h 3m 4s gives "1 02:03:04".
            if (ts.TotalDays >= 1)
                return string.Format("{0}{1} {2:00}:{3:00}:{4:00}", (neg) ? "-" : "", (int)ts.TotalDays, ts.Hours, ts.Minutes, ts.Seconds);
            else if (ts.TotalHours >= 1)
                return string.Format("{0}{1}:{2:00}:{3:00}", (neg) ? "-" : "", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
            // Under one hour only minutes and seconds are shown, with minutes not padded: 5m 7s
            // gives "5:07".
            return string.Format("{0}{1}:{2:00}", (neg) ? "-" : "", ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// Chooses the smallest unit that MyTime_DayHourMinSecMilli shows; larger units are added
        /// as the span grows.
        /// </summary>
        public enum EMyTimeFormat
        {
            Day,        //5d
            DayHour,    //5d 08h
            DayHourMin, //5d 08h 45m
            DayHourMinSec, //5d 08h 45m 12s
            DayHourMinSecMilli //5d 08h 45m 12s 123ms
        }

        [DebuggerStepThrough]
        public static string MyTime_DayHourMinSecMilli(this TimeSpan? ts, EMyTimeFormat format = EMyTimeFormat.DayHourMinSec)
        {
            return (ts.HasValue) ? MyTime_DayHourMinSecMilli(ts.Value, format) : "null";
        }

        [DebuggerStepThrough]
        public static string MyTime_DayHourMinSecMilli(this TimeSpan ts, EMyTimeFormat format = EMyTimeFormat.DayHourMinSec)
        {
            // The absolute total seconds pick the band: under 1 second, 1 minute, 1 hour or 1 day.
            double nSec = ts.TotalSeconds;
            bool bNeg = false;
            if (nSec < 0)
            {
                nSec = -nSec;
                ts = -ts;
                bNeg = true;
            }

            switch (format)
            {
                case EMyTimeFormat.DayHourMinSecMilli:
                    if (nSec < 1)
                        return string.Format("{0}{1:0}ms", (bNeg) ? "-" : "", ts.TotalMilliseconds);
                    else if (nSec < 60)
                        return string.Format("{0}{1:0}s {2:000}ms", (bNeg) ? "-" : "", ts.Seconds, ts.Milliseconds);
                    else if (nSec < 60 * 60)
                        return string.Format("{0}{1:0}m {2:00}s {3:000}ms", (bNeg) ? "-" : "", ts.Minutes, ts.Seconds, ts.Milliseconds);
                    else if (nSec < 24 * 60 * 60)
                        return string.Format("{0}{1:0}h {2:00}m {3:00}s {4:000}ms", (bNeg) ? "-" : "", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
                    // Example: 90061.123 seconds gives "1d 01h 01m 01s 123ms".
                    return string.Format("{0}{1:0}d {2:00}h {3:00}m {4:00}s {5:000}ms", (bNeg) ? "-" : "", ts.Days, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
                case EMyTimeFormat.DayHourMinSec:
                    if (nSec < 60)
                        return string.Format("{0}{1:0}s", (bNeg) ? "-" : "", nSec);
                    else if (nSec < 60 * 60)
                        return string.Format("{0}{1:0}m {2:00}s", (bNeg) ? "-" : "", ts.Minutes, ts.Seconds);
                    else if (nSec < 24 * 60 * 60)
                        return string.Format("{0}{1:0}h {2:00}m {3:00}s", (bNeg) ? "-" : "", ts.Hours, ts.Minutes, ts.Seconds);
                    return string.Format("{0}{1:0}d {2:00}h {3:00}m {4:00}s", (bNeg) ? "-" : "", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
                case EMyTimeFormat.DayHourMin:
                    // Units below the chosen format are truncated, so 3h 59m 59s gives "3h 59m"
                    // here and "3h" with DayHour.
                    if (nSec < 60 * 60)
                        return string.Format("{0}{1:0}m", (bNeg) ? "-" : "", ts.Minutes);
                    else if (nSec < 24 * 60 * 60)
                        return string.Format("{0}{1:0}h {2:00}m", (bNeg) ? "-" : "", ts.Hours, ts.Minutes);
                    return string.Format("{0}{1:0}d {2:00}h {3:00}m", (bNeg) ? "-" : "", ts.Days, ts.Hours, ts.Minutes);
                case EMyTimeFormat.DayHour:
                    if (nSec < 24 * 60 * 60)
                        return string.Format("{0}{1:0}h", (bNeg) ? "-" : "", ts.Hours);
                    return string.Format("{0}{1:0}d {2:00}h", (bNeg) ? "-" : "", ts.Days, ts.Hours);
                case EMyTimeFormat.Day:
                    return string.Format("{0}{1:0}d", (bNeg) ? "-" : "", ts.Days);
                default:
                    // Reached only for an integer cast to EMyTimeFormat that matches none of the
                    // named values.
                    throw new Exception("Unknown Format: " + format.ToString());
            }
        }


        [DebuggerStepThrough]
        public static string MyTimeNoSeconds(this TimeSpan? ts)
        {
            return (ts.HasValue) ? MyTimeNoSeconds(ts.Value) : "null";
        }
        [DebuggerStepThrough]
        public static string MyTimeNoSeconds(this TimeSpan ts)
        {
            bool neg = ts < new TimeSpan();
            if (neg)
                ts = -ts;

            if (ts.TotalDays >= 1)
                return string.Format("{0}{1} {2:00}:{3:00}", (neg) ? "-" : "", (int)ts.TotalDays, ts.Hours, ts.Minutes);
            else if (ts.TotalHours >= 1)
                return string.Format("{0}{1}:{2:00}", (neg) ? "-" : "", (int)ts.TotalHours, ts.Minutes);
            // Under one hour only the minutes remain, unpadded: 45m 30s gives "45".
            return string.Format("{0}{1}", (neg) ? "-" : "", ts.Minutes);
        }


    }
}
