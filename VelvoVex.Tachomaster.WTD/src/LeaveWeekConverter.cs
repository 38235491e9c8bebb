#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// One leave row: a leave day (<see cref="Day"/>) and the number of leave days it stands for
/// (<see cref="DurationDays"/>; may be fractional).
/// </summary>
public sealed record LeaveEntry(DayOfWeek Day, decimal DurationDays);

/// <summary>
/// The outcome of converting one weekly reference period's leave days: the period's total leave
/// length in minutes and its per-day leave durations, in entry order. <see cref="Converted"/>
/// says whether the conversion applied.
/// </summary>
public sealed record LeaveWeek(bool Converted, decimal LengthMinutes, IReadOnlyList<decimal> Durations);

/// <summary>
/// Converts a weekly reference period's leave days into an equivalent converted week.
///
/// When the conversion applies, the last leave day's duration is overwritten and the length is
/// <see cref="ConvertedWeekMinutes"/>; otherwise the durations are returned unchanged and the
/// length is the stored sum × <see cref="MinutesPerLeaveDay"/>.
/// </summary>
public static class LeaveWeekConverter
{
    /// <summary>Minutes per leave day (480 minutes).</summary>
    public const int MinutesPerLeaveDay = 480;

    /// <summary>Length of a converted week in minutes.</summary>
    public const int ConvertedWeekMinutes = 2880;

    /// <summary>
    /// Converts one weekly reference period. <paramref name="restDays"/> and
    /// <paramref name="hasWork"/> are each invoked at most once, and only when a test needs them.
    /// A week counts as rest-padded when none of its rest days is a leave day and the leave days
    /// plus the rest days make up seven days.
    /// </summary>
    public static LeaveWeek ConvertWeek(
        IReadOnlyList<LeaveEntry> entries,
        Func<IEnumerable<DayOfWeek>> restDays,
        Func<bool> hasWork,
        bool anyLeaveDay)
    {
        int fridayEndDuration = 2;
        ArgumentNullException.ThrowIfNull(entries);
        ArgumentNullException.ThrowIfNull(restDays);
        ArgumentNullException.ThrowIfNull(hasWork);

        int count = entries.Count;
        // This is a fresh array, so overwriting the last duration never changes the caller's
        // entries.
        decimal[] durations = [.. entries.Select(e => e.DurationDays)];
        // For example, durations 1, 1 and 0.5 give 2.5 × 480 = 1200 minutes.
        decimal storedTotal = durations.Sum() * MinutesPerLeaveDay;
        // This returns before days[0] and days[count - 1] are read.
        if (count == 0) return new LeaveWeek(false, storedTotal, durations); // no leave days → no conversion

        var days = entries.Select(e => e.Day).ToList();
        // Caching the results keeps restDays and hasWork to one call each.
        bool? padded = null;
        bool? work = null;
        decimal? lastDuration = null;
        if (count >= 5)
        {
            // This gives 7 − count: five entries give 2, six give 1 and seven give 0.
            if (restPadded() && !worked())
                lastDuration = 6 - count + 1;
            else if (days[0] == DayOfWeek.Monday && !worked())
            {
                // A Sunday end converts only when all seven entries are present, and then to 0. A
                // Friday end gets fridayEndDuration. Any other last day gets no duration from this
                // branch.
                DayOfWeek lastDay = days[count - 1];
                if (lastDay == DayOfWeek.Sunday && count == 7)
                    lastDuration = 0;
                else if (lastDay == DayOfWeek.Friday)
                    lastDuration = fridayEndDuration;
            }
        }
        // anyLeaveDay and the count are checked first, so the delegates run here only for three to
        // five entries. Three entries give 4 and four give 3.
        if (lastDuration is null
            && anyLeaveDay
            && count >= 3 && count <= 5
            && restPadded()
            && !worked())
            lastDuration = 6 - count + 1;

        if (lastDuration is not decimal last)
            return new LeaveWeek(false, storedTotal, durations);

        // Only the last entry changes. The length is fixed at 2880 whatever the durations add up
        // to.
        durations[count - 1] = last;
        return new LeaveWeek(true, ConvertedWeekMinutes, durations);

        bool restPadded()
        {
            if (padded.HasValue) return padded.Value;
            bool result = true;
            int extraRestDays = 0;
            foreach (DayOfWeek day in restDays())
            {
                if (days.Contains(day))
                    result = false;
                else
                    extraRestDays++;
            }
            // For example, five leave days plus two other rest days make seven. One rest day fewer
            // fails the test.
            if (count + extraRestDays != 7)
                result = false;
            padded = result;
            return result;
        }

        bool worked()
        {
            work ??= hasWork();
            return work.Value;
        }
    }
}
