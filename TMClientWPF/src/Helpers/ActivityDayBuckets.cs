/*
 * Turns driver card activity days into per-local-day display rows, each a list of activity spans
 * in minutes. Card records are laid out on a UTC timeline, and each card day also gives a coverage
 * range from its UTC midnight to the next. Both are cut at a cutoff time. The result is then
 * regrouped into local calendar days of the given time zone. Inside each local day, the gaps
 * between activities are filled as Rest where a card day covers them and as Other where none does.
 */
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using TMClientWPF.Models.DipTest;

namespace TMClientWPF.Helpers;

public static class ActivityDayBuckets
    {
        private static readonly TimeSpan OneDay = TimeSpan.FromDays(1);
        private static readonly TimeSpan OneMinute = TimeSpan.FromMinutes(1);

        public static IReadOnlyList<DisplayActivityDay> Build(
            IEnumerable<DriverCardActivityDay> cardDays,
            TimeZoneInfo zone,
            DateTime nowUtc,
            int maxDays)
        {
            ArgumentNullException.ThrowIfNull(cardDays);
            ArgumentNullException.ThrowIfNull(zone);

            var now = DateTime.SpecifyKind(nowUtc, DateTimeKind.Utc);
            // Null days are dropped, and where several days share a date only the first one in
            // input order is kept.
            var days = cardDays
                .Where(d => d != null)
                .GroupBy(d => d.ActivityRecordDate.Date)
                .Select(g => g.First())
                .OrderBy(d => d.ActivityRecordDate)
                .ToList();

            // The cutoff trims ranges that run past the present, so today's coverage and last
            // activity stop at the cutoff instead of at midnight.
            var cut = CutOff(days, now);
            var coverage = Clip(days.Select(d => new Range(UtcMidnight(d), UtcMidnight(d) + OneDay)), cut);
            var activities = Clip(days.SelectMany(Timeline), cut);
            if (coverage.Count == 0)
                return Array.Empty<DisplayActivityDay>();

            var from = LocalDate(coverage[0].Start, zone);
            // The tick is taken off so that a coverage range ending exactly at local midnight does
            // not add an extra empty day.
            var to = LocalDate(coverage[^1].End.AddTicks(-1), zone);
            var result = new List<DisplayActivityDay>();

            for (var date = from; date <= to; date = date.AddDays(1))
            {
                var start = MidnightUtc(date, zone);
                var end = MidnightUtc(date.AddDays(1), zone);
                // Local days that no card day touches are skipped, so gaps between card days
                // produce no rows.
                if (!coverage.Any(c => c.Start < end && c.End > start))
                    continue;

                // The minute count follows the real UTC length, so a 23-hour daylight-saving day
                // gives 1380.
                result.Add(new DisplayActivityDay(date, start, (int)Math.Round((end - start).TotalMinutes),
                    Spans(start, end, activities, coverage)));
            }

            // Only the newest maxDays rows are kept; a maxDays of zero or less returns an empty
            // list.
            return result.Skip(Math.Max(0, result.Count - maxDays)).ToList();
        }

        /// <summary>
        /// Each record's TimeMins is its start in minutes after UTC midnight, and it runs until the
        /// next record starts or the day ends. For example, starts of 30, 480 and 600 give 30–480,
        /// 480–600 and 600–1440, plus an unrecorded Rest range from 0 to 30.
        /// </summary>
        private static IEnumerable<Range> Timeline(DriverCardActivityDay day)
        {
            var midnight = UtcMidnight(day);
            var records = day.Activities ?? new List<DriverCardActivity>();
            if (records.Count == 0)
                yield break;

            if (records[0].TimeMins > 0)
                yield return new Range(midnight, midnight.AddMinutes(records[0].TimeMins), ActivityTypeCode.Rest);

            for (var i = 0; i < records.Count; i++)
            {
                var start = midnight.AddMinutes(records[i].TimeMins);
                // Zero-length or backwards ranges, such as two records with the same start, are
                // dropped here.
                var end = i < records.Count - 1 ? midnight.AddMinutes(records[i + 1].TimeMins) : midnight + OneDay;
                if (end > start)
                    yield return new Range(start, end, records[i].Activity, true);
            }
        }

        /// <summary>
        /// The activities are walked in start order, and Fill covers each gap before an activity. A
        /// day with no card-recorded activity returns no spans, even if it has coverage or a
        /// leading Rest range.
        /// </summary>
        private static List<DisplayActivitySpan> Spans(
            DateTime start,
            DateTime end,
            List<Range> activities,
            List<Range> coverage)
        {
            var spans = new List<DisplayActivitySpan>();
            var recorded = false;
            var from = start;

            foreach (var activity in activities.Where(a => a.Start < end && a.End > start))
            {
                var cs = Max(activity.Start, start);
                var ce = Min(activity.End, end);
                Fill(spans, from, cs, coverage);
                Add(spans, activity.Activity, cs, ce);
                recorded |= activity.Recorded;
                from = ce;
            }

            Fill(spans, from, end, coverage);
            return recorded ? spans : new List<DisplayActivitySpan>();
        }

        /// <summary>
        /// Inside [from, to), the parts covered by a card day become Rest and the uncovered parts
        /// become Other.
        /// </summary>
        private static void Fill(
            List<DisplayActivitySpan> spans,
            DateTime from,
            DateTime to,
            List<Range> coverage)
        {
            var pos = from;
            foreach (var c in coverage.Where(c => c.Start < to && c.End > from))
            {
                Add(spans, ActivityTypeCode.Other, pos, Max(c.Start, pos));
                Add(spans, ActivityTypeCode.Rest, Max(c.Start, pos), Min(c.End, to));
                pos = Min(c.End, to);
            }

            Add(spans, ActivityTypeCode.Other, pos, to);
        }

        /// <summary>
        /// Lengths are rounded to whole minutes, and anything that rounds to zero or less is
        /// dropped.
        /// </summary>
        private static void Add(
            List<DisplayActivitySpan> spans,
            ActivityTypeCode activity,
            DateTime from,
            DateTime to)
        {
            var minutes = (int)Math.Round((to - from).TotalMinutes);
            if (minutes > 0)
                spans.Add(new DisplayActivitySpan(activity, minutes));
        }

        /// <summary>
        /// The cutoff is the later of now and one minute after the latest recorded activity start.
        /// For example, with the last start at 14:30 and now at 10:00 it is 14:31, so that activity
        /// still shows one minute.
        /// </summary>
        private static DateTime CutOff(IEnumerable<DriverCardActivityDay> days, DateTime nowUtc)
        {
            var last = days.SelectMany(Timeline).Where(r => r.Recorded).Select(r => (DateTime?)r.Start).Max();
            return last.HasValue ? Max(nowUtc, last.Value + OneMinute) : nowUtc;
        }

        /// <summary>
        /// Ranges that start at or after the cutoff are removed, and any that run past it are
        /// shortened to end there.
        /// </summary>
        private static List<Range> Clip(IEnumerable<Range> ranges, DateTime cut) =>
            ranges.Where(r => r.Start < cut)
                .Select(r => r.End > cut ? r with { End = cut } : r)
                .OrderBy(r => r.Start)
                .ToList();

        private static DateTime UtcMidnight(DriverCardActivityDay day) =>
            DateTime.SpecifyKind(day.ActivityRecordDate.Date, DateTimeKind.Utc);

        private static DateTime LocalDate(DateTime utc, TimeZoneInfo zone) =>
            TimeZoneInfo.ConvertTimeFromUtc(utc, zone).Date;

        private static DateTime MidnightUtc(DateTime date, TimeZoneInfo zone)
        {
            var local = DateTime.SpecifyKind(date.Date, DateTimeKind.Unspecified);
            // If local midnight falls in a skipped daylight-saving hour, an hour is added so the
            // conversion does not fail.
            if (zone.IsInvalidTime(local))
                local = local.AddHours(1);

            return TimeZoneInfo.ConvertTimeToUtc(local, zone);
        }

        private static DateTime Max(DateTime a, DateTime b) => a > b ? a : b;
        private static DateTime Min(DateTime a, DateTime b) => a < b ? a : b;

        /// <summary>
        /// Recorded is true only for ranges taken from card records, not for the leading Rest or
        /// coverage ranges.
        /// </summary>
        private sealed record Range(
            DateTime Start,
            DateTime End,
            ActivityTypeCode Activity = ActivityTypeCode.Other,
            bool Recorded = false);
    }

    public sealed record DisplayActivityDay(
        DateTime Date,
        DateTime StartUtc,
        int Minutes,
        IReadOnlyList<DisplayActivitySpan> Spans);

    public sealed record DisplayActivitySpan(ActivityTypeCode Activity, int Minutes);
