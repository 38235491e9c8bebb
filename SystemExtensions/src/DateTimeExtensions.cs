/*
 * Extension methods on DateTime and DateTime? that truncate or round a value to a unit, move it to
 * a Monday or to the bounds of its day, and format it with fixed patterns. Each nullable overload
 * returns null, or the text "null" when formatting, if it has no value, and otherwise gives the
 * same result as the non-nullable version. The tick-based truncations subtract a remainder with
 * AddTicks and so keep the value's Kind, while methods that build a new DateTime from its fields
 * return Kind Unspecified.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace System {
    public static class DateTimeExtensions
    {

        [DebuggerStepThrough]
        public static DateTime ZeroMilliseconds(this DateTime t)
        {
            long ticks = t.Ticks;
            // The remainder is every tick below a whole second, sub-millisecond ticks included, so
            // 12:34:56.789 becomes 12:34:56.000.
            long ms = ticks % TimeSpan.TicksPerSecond;
            return t.AddTicks(-ms);
        }
        [DebuggerStepThrough]
        public static DateTime? ZeroMilliseconds(this DateTime? t)
        {
            if (!t.HasValue)
                return null;

            return t.Value.ZeroMilliseconds();
        }

        [DebuggerStepThrough]
        public static DateTime ZeroSeconds(this DateTime t)
        {
            long ticks = t.Ticks;
            // The remainder modulo one minute covers seconds and their fraction: 12:34:56.789
            // becomes 12:34:00.
            long ms = ticks % TimeSpan.TicksPerMinute;
            return t.AddTicks(-ms);
        }
        [DebuggerStepThrough]
        public static DateTime? ZeroSeconds(this DateTime? t)
        {
            if (!t.HasValue)
                return null;

            return t.Value.ZeroSeconds();
        }
        [DebuggerStepThrough]
        public static DateTime ZeroMinutes(this DateTime t)
        {
            // Seconds and any fraction are dropped too, because the value is rebuilt from its
            // fields.
            return new DateTime(t.Year, t.Month, t.Day, t.Hour, 0, 0);
        }

        [DebuggerStepThrough]
        public static string MyDt(this DateTime t)
        {
            // This uses the current culture, so the ':' placeholders follow its time separator.
            return t.ToString("yyyy-MM-dd HH:mm:ss");
        }
        [DebuggerStepThrough]
        public static string MyUtcIso8601(this DateTime t)
        {
            // The fields are written as they stand with no conversion, so the trailing Z only
            // holds if the caller passes a UTC value.
            return t.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }
        [DebuggerStepThrough]
        public static string MyDt(this DateTime? t)
        {
            return (t.HasValue)? t.Value.MyDt() : "null";
        }
        [DebuggerStepThrough]
        public static string MyDtMin(this DateTime t)
        {
            return t.ToString("yyyy-MM-dd HH:mm");
        }
        [DebuggerStepThrough]
        public static string MyDtMin(this DateTime? t)
        {
            // The lifted ?. gives null for an empty value, which ?? turns into the text "null".
            return t?.ToString("yyyy-MM-dd HH:mm")?? "null";
        }
        [DebuggerStepThrough]
        public static string MyDtShort(this DateTime t)
        {
            return t.ToString("yyyyMMdd HHmm");
        }
        [DebuggerStepThrough]
        public static string MyDate(this DateTime t)
        {
            return t.ToString("yyyy-MM-dd");
        }
        [DebuggerStepThrough]
        public static string MyDate(this DateTime? t)
        {
            return (t.HasValue) ? t.Value.MyDate() : "null";
        }
        [DebuggerStepThrough]
        public static string MyTime(this DateTime t)
        {
            return t.ToString("HH:mm:ss");
        }
        [DebuggerStepThrough]
        public static string MyTime(this DateTime? t)
        {
            return (t.HasValue) ? t.Value.MyTime() : "null";
        }
        [DebuggerStepThrough]
        public static string MyTimeNoSeconds(this DateTime t)
        {
            return t.ToString("HH:mm");
        }
        [DebuggerStepThrough]
        public static string MyTimeNoSeconds(this DateTime? t)
        {
            return (t.HasValue) ? t.Value.MyTimeNoSeconds() : "null";
        }



        /// <summary>
        /// gets the next monday; if today is monday -> returns next monday; sunday -> returns next day (monday)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static DateTime GetNextMonday(this DateTime dt)
        {
            // The time of day is dropped, so the result is always midnight.
            var dt2 = new DateTime(dt.Year, dt.Month, dt.Day);

            // This is the count of days since the last Monday, 0 to 6; Sunday gives -1, which is
            // wrapped to 6.
            int nUntilNextMonday = (int)dt2.DayOfWeek - (int)DayOfWeek.Monday;
            if (nUntilNextMonday < 0)
                nUntilNextMonday += 7;

            // Adding 7 minus that count always moves forward 1 to 7 days: Wednesday adds 5, Monday
            // adds 7, Sunday adds 1.
            dt2 = dt2.AddDays(7 - nUntilNextMonday);
            return dt2;
        }
        /// <summary>
        /// gets the prev monday; if today is monday -> returns today, sunday -> returns the monday before
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static DateTime GetPrevMonday(this DateTime dt)
        {
            var dt2 = new DateTime(dt.Year, dt.Month, dt.Day);

            int nSinceLastMonday = (int)dt2.DayOfWeek - (int)DayOfWeek.Monday;
            if (nSinceLastMonday < 0)
                nSinceLastMonday += 7;

            // Monday subtracts 0 and stays on the same date; Sunday subtracts 6.
            dt2 = dt2.AddDays(-nSinceLastMonday);
            return dt2;
        }






        [DebuggerStepThrough]
        public static DateTime RoundNearestMinute(this DateTime t)
        {
            long kLimit = TimeSpan.TicksPerSecond * 30;
            long ticks = t.Ticks;
            long ms = ticks % TimeSpan.TicksPerMinute;
            // Only a remainder strictly over 30 seconds rounds up: 12:00:45 becomes 12:01:00,
            // while 12:00:30 rounds down to 12:00:00.
            if (ms > kLimit)
            {
                return t.AddTicks(TimeSpan.TicksPerMinute - ms);
            }
            else
            {
                return t.AddTicks(-ms);
            }
        }
        [DebuggerStepThrough]
        public static DateTime ZeroSecondsMins(this DateTime t)
        {
            long ticks = t.Ticks;
            // The remainder modulo one hour covers minutes, seconds and their fraction: 12:34:56
            // becomes 12:00:00.
            long ms = ticks % TimeSpan.TicksPerHour;
            return t.AddTicks(-ms);
        }
        [DebuggerStepThrough]
        public static DateTime StartOfDay(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
        }

        [DebuggerStepThrough]
        public static DateTime EndOfDay(this DateTime dateTime)
        {
            // The result has no sub-second part, so 23:59:59.5 on the same day compares greater
            // than it.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 23, 59, 59);
        }
        [DebuggerStepThrough]
        public static DateTime? StartOfDay(this DateTime? dateTime)
        {
            if (!dateTime.HasValue)
                return null;

            return new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, 0, 0, 0);
        }

        [DebuggerStepThrough]
        public static DateTime? EndOfDay(this DateTime? dateTime)
        {
            if (!dateTime.HasValue)
                return null;
            return new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, 23, 59, 59);
        }

    }
}
