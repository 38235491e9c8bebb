/*
 * Checks the client's date-time and time-span extension methods against fixed inputs, both their
 * text formats and the calendar helpers for week starts, rounding and end of day.
 */
namespace SystemExtensions.Tests;

public class DateTimeAndTimeSpanExtensionsTests
{
    [Fact]
    public void DateTimeTextAndWeekStarts()
    {
        // The 800 milliseconds are there to show that the text forms below drop them and print
        // whole seconds only.
        var t = new DateTime(2026, 12, 16, 9, 5, 7, 800); // a Wednesday
        Assert.Equal("2026-12-16 09:05:07", t.MyDt());
        Assert.Equal("2026-12-16", t.MyDate());
        // A null nullable date gives the literal text "null" rather than throwing.
        Assert.Equal("null", ((DateTime?)null).MyDate());
        Assert.Equal("20261216 0905", t.MyDtShort());

        // GetPrevMonday returns midnight of the Monday on or before the date, so a late hour on
        // the Monday itself stays on that day.
        Assert.Equal(new DateTime(2026, 12, 14), t.GetPrevMonday());
        Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 14, 23, 0, 0).GetPrevMonday());
        // On a Sunday, the week counts as starting six days earlier, not the next day.
        Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 20).GetPrevMonday()); // Sunday
        // From a Monday, GetNextMonday gives the following week's Monday, never the same day.
        Assert.Equal(new DateTime(2026, 12, 21), new DateTime(2026, 12, 14).GetNextMonday());

        // Exactly 30 seconds rounds down and 31 rounds up.
        Assert.Equal(new DateTime(2026, 12, 16, 9, 5, 0), new DateTime(2026, 12, 16, 9, 5, 30).RoundNearestMinute());
        Assert.Equal(new DateTime(2026, 12, 16, 9, 6, 0), new DateTime(2026, 12, 16, 9, 5, 31).RoundNearestMinute());
        Assert.Equal(new DateTime(2026, 12, 16, 23, 59, 59), t.EndOfDay());
    }

    [Fact]
    public void TimeSpanFormats()
    {
        var ts = new TimeSpan(1, 2, 5, 7);
        // The span is 1 day, 2 hours, 5 minutes and 7 seconds, so these formats show 26 hours,
        // counting whole days into the hours.
        Assert.Equal("26:05", ts.HourMin());
        Assert.Equal("2605", ts.HHMM());
        Assert.Equal("0500", TimeSpan.FromHours(5).HHMM());
        Assert.Equal("26:05:07", ts.HourMinSec());
        Assert.Equal("1 02:05:07", ts.MyTime());
        Assert.Equal("-5:07", (-new TimeSpan(0, 5, 7)).MyTime());
        // 45 minutes 59 seconds shows as 45, so the seconds are cut off, not rounded.
        Assert.Equal("45", new TimeSpan(0, 45, 59).MyTimeNoSeconds());
        Assert.Equal("1d 02h 05m 07s", ts.MyTime_DayHourMinSecMilli());
        // 1.6 seconds shows as 2s, so this format rounds.
        Assert.Equal("2s", TimeSpan.FromSeconds(1.6).MyTime_DayHourMinSecMilli());
        Assert.Equal("1d 02h", ts.MyTime_DayHourMinSecMilli(TimeSpanExtensions.EMyTimeFormat.DayHour));
        // AsDecimal counts days, so one and a half days is 1.5, and Decimal2TimeSpan turns that
        // value back into the same span.
        Assert.Equal(1.5m, new TimeSpan(1, 12, 0, 0).AsDecimal());
        Assert.Equal(new TimeSpan(1, 12, 0, 0), TimeSpanExtensions.Decimal2TimeSpan(1.5m));
        Assert.Equal("null", ((TimeSpan?)null).HourMin());
    }
}
