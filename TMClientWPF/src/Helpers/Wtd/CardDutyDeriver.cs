/*
 * Turns a card's activity changes, place entries and vehicle uses into numbered, minute-based
 * activities with an on-duty flag, plus a list of chained duty periods. Derive runs a fixed
 * pipeline: activities are built per minute and co-driver availability is split. Several passes
 * then walk one time-ordered stream of activities and duty marks, each pass setting OnDuty flags,
 * adding assumed marks or flagging marks as removed. Later passes read the flags and assumed marks
 * left by earlier ones, so the call order in Derive matters. End marks then split activities, and
 * the surviving marks are paired into duty periods and merged across short gaps.
 */
using TMClientWPF.Models.Wtd;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using VelvoVex.Tachomaster.WTD;

namespace TMClientWPF.Helpers.Wtd;

/// <summary>
/// Derives the engine's inputs (basic activities + duty periods)
/// from a card's raw activity-change, place and vehicle data.
/// </summary>
public static class CardDutyDeriver
{
    /// <summary>
    /// Within one minute the stream places begin places (second 22), end places (26) and marks set
    /// at second 36 before that minute's activity (45), so a mark in an activity's own minute is
    /// handled before the activity.
    /// </summary>
    const int BeginPlaceSecond = 22;
    const int EndPlaceSecond = 26;
    const int AssumedDutySecond = 36;
    const int ActivitySecond = 45;
    const int CoDriverRestMinutes = 45;
    /// <summary>
    /// Used to let drive runs of at least one whole day qualify for night-out correction even when
    /// NightOutRestOnly is set.
    /// </summary>
    const int MinutesPerDay = 1440;

    /// <summary>
    /// Minute-aligned slice of card activity: T is the start minute and Length is whole minutes, so
    /// consecutive slices tile the timeline up to the end minute. The settable fields are rewritten
    /// by the later passes.
    /// </summary>
    private sealed class WorkAct
    {
        public DateTime T { get; set; }
        public int Length { get; set; }
        public ActivityTypeCode Activity { get; set; }
        /// <summary>
        /// Unknown periods are stored as BreakOrRest, so this flag is the only thing that lets
        /// SetDutyFlags end a duty on them.
        /// </summary>
        public bool Unknown { get; init; }
        public bool Manual { get; set; }
        public bool CardInserted { get; init; }
        public bool Crew { get; init; }
        /// <summary>
        /// True only when the card was inserted and the change was recorded in the co-driver slot.
        /// </summary>
        public bool CoDriverSlot { get; init; }
        public bool CoDriverRest { get; set; }
        public bool OnDuty { get; set; }
        public string? Vehicle { get; init; }

        /// <summary>
        /// Shallow copy used when splitting a slice; the copy inherits every flag, including
        /// CoDriverRest and OnDuty.
        /// </summary>
        public WorkAct Clone() => (WorkAct)MemberwiseClone();
    }

    private enum MarkSource { Card, ManualEntry, AssumedByVu, Assumed }

    /// <summary>
    /// Duty begin or end at second resolution. Removed marks stay in the list but are skipped by
    /// the stream, the end-activity split and duty building.
    /// </summary>
    private sealed class DutyMark
    {
        public DateTime T { get; private init; }
        public bool Begin { get; private init; }
        public MarkSource Source { get; private init; }
        public bool Removed { get; set; }

        public bool IsAssumedEnd => Source == MarkSource.Assumed && !Begin;
        public bool IsAssumedBegin => Source == MarkSource.Assumed && Begin;

        /// <summary>
        /// Only the manual-entry and assumed-by-Vu place types get their own source; every other
        /// type counts as Card.
        /// </summary>
        public static DutyMark ForPlace(CardPlaceEntry place) => new()
        {
            T = TruncateToMinute(place.TimeUtc).AddSeconds(place.IsBegin ? BeginPlaceSecond : EndPlaceSecond),
            Begin = place.IsBegin,
            Source = place.Type switch
            {
                CardPlaceEntryType.BeginManualEntry => MarkSource.ManualEntry,
                CardPlaceEntryType.EndManualEntry => MarkSource.ManualEntry,
                CardPlaceEntryType.BeginAssumedByVu => MarkSource.AssumedByVu,
                CardPlaceEntryType.EndAssumedByVu => MarkSource.AssumedByVu,
                _ => MarkSource.Card,
            },
        };

        /// <summary>
        /// Created by the passes themselves, which choose the second offset so the mark sorts just
        /// before or after a given activity.
        /// </summary>
        public static DutyMark Assumed(bool begin, DateTime t) => new()
        {
            T = t,
            Begin = begin,
            Source = MarkSource.Assumed,
        };
    }

    /// <summary>
    /// Exactly one of Act and Mark is set; T is the sort key.
    /// </summary>
    private sealed record StreamItem(DateTime T, WorkAct? Act, DutyMark? Mark);

    public static DerivedDuty Derive(
        IEnumerable<CardActivityChange> changes,
        IEnumerable<CardPlaceEntry> places,
        IEnumerable<CardVehicleUse> vehicles,
        DateTime endUtc,
        DutyDerivationSettings settings)
    {
        ArgumentNullException.ThrowIfNull(changes);
        ArgumentNullException.ThrowIfNull(places);
        ArgumentNullException.ThrowIfNull(vehicles);
        ArgumentNullException.ThrowIfNull(settings);

        // Vehicles are materialized once because VehicleAt scans them for every activity.
        var acts = BuildActs(changes, [.. vehicles], endUtc);
        acts = SplitCoDriverAvailability(acts);

        var marks = places.Select(DutyMark.ForPlace).ToList();

        // SetDutyFlags must come first: both short-off-duty passes look only for its assumed
        // marks, and CorrectNightOut reads its OnDuty flags.
        SetDutyFlags(acts, marks);
        RemoveShortOffDutyWithOneAct(acts, marks);
        RemoveShortOffDutyWithTwoActs(acts, marks);
        CorrectNightOut(acts, marks, settings);
        // Runs after every mark has been added or removed, so splits line up with the final duty
        // ends.
        acts = AddActivityAtEachEnd(acts, marks);

        var duties = ChainShifts(BuildDuties(marks, acts), settings.ShiftGapMinutes);

        // Activities are numbered from 1 in their final order, after all splits.
        var activities = acts.Select((a, i) => new WtdActivity(
            i + 1, a.T, a.Length, ToEngine(a.Activity), a.OnDuty)).ToList();
        return new DerivedDuty(activities, duties);
    }

    // ---------- activities ----------

    private static List<WorkAct> BuildActs(
        IEnumerable<CardActivityChange> changes, List<CardVehicleUse> vehicles, DateTime endUtc)
    {
        // one change per minute
        var startDates = changes
            .OrderBy(c => c.StartUtc)
            .GroupBy(c => TruncateToMinute(c.StartUtc))
            .Select(g => (Date: g.Key, Change: g.Last()))
            .ToList();

        // Ordering by start before grouping makes the latest change in a minute win. The last
        // slice runs to the end minute: a change at 23:10 with endUtc 23:59:30 gets 49 minutes.
        var stopUtc = TruncateToMinute(endUtc);
        var acts = new List<WorkAct>(startDates.Count);
        for (var i = 0; i < startDates.Count; i++)
        {
            var (date, change) = startDates[i];
            var nextDate = i + 1 < startDates.Count ? startDates[i + 1].Date : stopUtc;
            // Spans are clamped to zero when endUtc precedes the last change. The vehicle is
            // looked up only while the card is inserted.
            acts.Add(new WorkAct
            {
                T = date,
                Length = Math.Max(0, (int)(nextDate - date).TotalMinutes),
                Activity = change.IsUnknownPeriod ? ActivityTypeCode.BreakOrRest : change.Activity,
                Unknown = change.IsUnknownPeriod,
                Manual = change.IsManualEntry,
                CardInserted = change.CardInserted,
                Crew = change.Crew,
                CoDriverSlot = change.CardInserted && change.CoDriverSlot,
                Vehicle = change.CardInserted ? VehicleAt(vehicles, date) : null,
            });
        }
        return acts;
    }

    /// <summary>
    /// Picks the use covering t, where a null LastUseUtc means still in use; overlapping uses
    /// resolve to the latest first use, and no match gives null.
    /// </summary>
    private static string? VehicleAt(List<CardVehicleUse> vehicles, DateTime t) =>
        vehicles
            .Where(v => v.FirstUseUtc <= t && (v.LastUseUtc == null || v.LastUseUtc >= t))
            .OrderByDescending(v => v.FirstUseUtc)
            .Select(v => v.Registration)
            .FirstOrDefault();

    /// <summary>
    /// On a crew card in the co-driver slot, availability is split: the first 45
    /// minutes become break/rest, the remainder stays available.
    /// </summary>
    private static List<WorkAct> SplitCoDriverAvailability(List<WorkAct> acts)
    {
        var result = new List<WorkAct>(acts.Count);
        foreach (var act in acts)
        {
            if (!act.Crew || !act.CoDriverSlot || act.Activity != ActivityTypeCode.Available)
            {
                result.Add(act);
                continue;
            }
            // The rest flag is set before cloning, so the available remainder also carries
            // CoDriverRest. Example: 100 minutes available at 02:00 becomes rest at 02:00 for 45
            // minutes and available at 02:45 for 55 minutes; 45 minutes or less stays one rest
            // slice.
            act.Activity = ActivityTypeCode.BreakOrRest;
            act.CoDriverRest = true;
            result.Add(act);
            if (act.Length > CoDriverRestMinutes)
            {
                var available = act.Clone();
                available.T = act.T.AddMinutes(CoDriverRestMinutes);
                available.Length = act.Length - CoDriverRestMinutes;
                available.Activity = ActivityTypeCode.Available;
                act.Length = CoDriverRestMinutes;
                result.Add(available);
            }
        }
        return result;
    }

    // ---------- duty ----------

    private static void SetDutyFlags(List<WorkAct> acts, List<DutyMark> marks)
    {
        // A single on/off state machine over the stream. New marks go to a side list and are
        // appended only after the loop, since the stream was snapshotted from the marks before the
        // walk.
        var isOn = false;
        var added = new List<DutyMark>();
        foreach (var (t, act, mark) in Stream(acts, marks))
        {
            if (mark != null)
            {
                if (mark.Begin)
                {
                    // A begin while already on gets an assumed end one second earlier, splitting
                    // the two periods; an end while off likewise gets an assumed begin one second
                    // earlier.
                    if (isOn)
                        added.Add(DutyMark.Assumed(false, mark.T.AddSeconds(-1))); // practical autocorrection
                    else
                        isOn = true;
                }
                else
                {
                    if (!isOn)
                        added.Add(DutyMark.Assumed(true, mark.T.AddSeconds(-1)));
                    else
                        isOn = false;
                }
                continue;
            }

            if (isOn)
            {
                // an unknown period ends the duty
                if (act.Unknown)
                {
                    isOn = false;
                    // Second 36 sorts the mark just before this activity, so duty ends from this
                    // minute.
                    added.Add(DutyMark.Assumed(false, act.T.AddSeconds(AssumedDutySecond)));
                }
            }
            else
            {
                // A rest slice starts duty only with the card inserted; any available, work or
                // drive slice that is not unknown, or any co-driver rest slice, also starts it.
                var offOnCard = act.Activity == ActivityTypeCode.BreakOrRest && act.CardInserted;
                var workOnCard = act.Activity is ActivityTypeCode.Available
                    or ActivityTypeCode.Work or ActivityTypeCode.Drive && !act.Unknown;
                if (offOnCard || workOnCard || act.CoDriverRest)
                {
                    isOn = true;
                    added.Add(DutyMark.Assumed(true, act.T.AddSeconds(AssumedDutySecond)));
                }
            }
            // Marks set no flags; each activity records the state left after its own checks.
            act.OnDuty = isOn;
        }
        marks.AddRange(added);
    }

    /// <summary>
    /// Matches assumed end, exactly one activity, assumed begin, then the next activity. If that
    /// next activity is not on a different vehicle from the one before the end, and the single off
    /// activity is under 60 minutes, the gap is absorbed: the activity goes back on duty and both
    /// marks are removed. Example: drive, 30 minutes unknown, then drive on the same vehicle ends
    /// up as one duty.
    /// </summary>
    private static void RemoveShortOffDutyWithOneAct(List<WorkAct> acts, List<DutyMark> marks)
    {
        var state = 0;
        DutyMark? end = null, begin = null;
        WorkAct? nextAct = null;
        string? endVehicle = null;
        WorkAct? lastAct = null;
        foreach (var (t, act, mark) in Stream(acts, marks))
        {
            if (act != null)
            {
                switch (state)
                {
                    case 1: state = 2; nextAct = act; break;
                    // A second activity before any begin breaks the one-activity pattern.
                    case 2: state = 0; break;
                    case 3:
                        // An empty or null registration on either side never counts as a different
                        // vehicle.
                        if (!DifferentVehicles(act.Vehicle, endVehicle) && nextAct!.Length < 60)
                        {
                            nextAct.OnDuty = true;
                            end!.Removed = begin!.Removed = true;
                        }
                        state = 0;
                        break;
                }
                lastAct = act;
                continue;
            }

            var m = mark!;
            switch (state)
            {
                case 0: // find OFF period end
                    if (m.IsAssumedEnd) { end = m; endVehicle = lastAct?.Vehicle; state = 1; }
                    break;
                case 1: // find OFF period end, or first activity
                    // For back-to-back assumed ends the later one is kept, while endVehicle stays
                    // from the first.
                    if (m.IsAssumedEnd) end = m;
                    else state = 0;
                    break;
                case 2: // find the OFF period begin, or another OFF period end
                    if (m.IsAssumedBegin) { begin = m; state = 3; break; }
                    if (m.IsAssumedEnd) { end = m; state = 1; break; }
                    state = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// The same pattern, but with exactly two off activities between the assumed end and begin.
    /// Each must be at most 60 minutes, inclusive here and strict in the one-activity pass.
    /// </summary>
    private static void RemoveShortOffDutyWithTwoActs(List<WorkAct> acts, List<DutyMark> marks)
    {
        var state = 0;
        DutyMark? end = null, begin = null;
        WorkAct? firstAct = null, secondAct = null;
        string? endVehicle = null;
        WorkAct? lastAct = null;
        foreach (var (t, act, mark) in Stream(acts, marks))
        {
            if (act != null)
            {
                switch (state)
                {
                    case 1: state = 2; firstAct = act; break;
                    case 2: state = 3; secondAct = act; break;
                    case 4:
                        if (firstAct!.Length <= 60 && secondAct!.Length <= 60
                            && !DifferentVehicles(act.Vehicle, endVehicle))
                        {
                            firstAct.OnDuty = secondAct.OnDuty = true;
                            end!.Removed = begin!.Removed = true;
                        }
                        state = 0;
                        break;
                    // An activity arriving in state 3 would be a third off activity, so the
                    // pattern is dropped.
                    default:
                        state = 0;
                        break;
                }
                lastAct = act;
                continue;
            }

            var m = mark!;
            switch (state)
            {
                case 0: // find OFF period end
                    if (m.IsAssumedEnd) { end = m; endVehicle = lastAct?.Vehicle; state = 1; }
                    break;
                case 1: // find OFF period end, or first activity
                case 2: // find OFF period end, or second activity
                    if (m.IsAssumedEnd) { end = m; state = 1; break; }
                    state = 0;
                    break;
                case 3: // find OFF period begin
                    if (m.IsAssumedBegin) { begin = m; state = 4; break; }
                    if (m.IsAssumedEnd) { end = m; state = 1; break; }
                    state = 0;
                    break;
            }
        }
    }

    private static bool DifferentVehicles(string? a, string? b) =>
        !string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b) && a != b;

    /// <summary>
    /// Collects runs of consecutive activities with the same code as night-out candidates and hands
    /// each closed run to Complete. Complete may turn a run into off-duty rest framed by new
    /// assumed marks. Place marks steer the walk: a manual begin starts manual on-duty tracking, a
    /// manual end discards the open run without completing it, and a card begin completes it.
    /// </summary>
    private static void CorrectNightOut(List<WorkAct> acts, List<DutyMark> marks, DutyDerivationSettings settings)
    {
        var added = new List<DutyMark>();
        NightOutCandidate? candidate = null;
        var isManualOnDuty = false;

        foreach (var (t, act, mark) in Stream(acts, marks))
        {
            if (mark != null)
            {
                switch (mark.Source)
                {
                    case MarkSource.ManualEntry:
                        if (mark.Begin) isManualOnDuty = true;
                        else candidate = null;
                        break;
                    case MarkSource.Assumed:
                        isManualOnDuty = false;
                        break;
                    case MarkSource.Card:
                        if (mark.Begin)
                        {
                            Complete(candidate, settings, added);
                            candidate = null;
                        }
                        else
                        {
                            isManualOnDuty = false;
                        }
                        break;
                    default: // assumed by VU
                        isManualOnDuty = false;
                        break;
                }
                continue;
            }

            // Manual on-duty tracking lasts only while activities remain manual entries.
            if (isManualOnDuty && !act.Manual)
                isManualOnDuty = false;

            // A run breaks when a co-driver-slot activity follows a non-co-driver run, when an
            // off-duty activity arrives, when the code changes, or during manual on-duty unless
            // manual entries may be fixed.
            var newCandidate = act.CoDriverSlot && (candidate == null || !candidate.CoDriver);
            var offDutyStarts = !act.OnDuty;
            var activityChanged = candidate != null && act.Activity != candidate.Activity;
            var over24WithManual = isManualOnDuty && !settings.FixManualEntries;

            if (newCandidate || offDutyStarts || activityChanged || over24WithManual)
            {
                Complete(candidate, settings, added);
                candidate = null;
                // An off-duty activity, or a break caused only by manual on-duty, opens no new
                // run. So while manual on-duty is tracked and fixing is off, only a co-driver
                // start opens one.
                if (!(activityChanged || newCandidate) || !act.OnDuty)
                    continue; // only an on-duty change of activity or co-driver start opens a new candidate here
            }
            if (candidate == null)
                candidate = new NightOutCandidate(act.T, act.Activity, act.CoDriverSlot);
            candidate.Add(act);
        }
        Complete(candidate, settings, added);
        marks.AddRange(added);
    }

    /// <summary>
    /// Only runs reaching NightOutMinutes are considered. Eligible runs become non-manual off-duty
    /// rest, framed by an assumed end at second 44 of the start minute (just before the first
    /// activity) and an assumed begin at second 36 of the minute after the run. Example: a
    /// 600-minute run from 20:00 gives an end at 20:00:44 and a begin at 06:00:36.
    /// </summary>
    private static void Complete(NightOutCandidate? candidate, DutyDerivationSettings settings, List<DutyMark> added)
    {
        if (candidate == null || candidate.Length < settings.NightOutMinutes)
            return;
        // Drive needs a whole day only when NightOutRestOnly is set; runs containing manual
        // entries need FixManualEntries.
        var eligible = settings.NightOutCorrection
            && (candidate.Activity == ActivityTypeCode.BreakOrRest
                || !settings.NightOutRestOnly
                || candidate.Activity == ActivityTypeCode.Drive && candidate.Length >= MinutesPerDay)
            && (!candidate.Manual || settings.FixManualEntries);
        if (!eligible)
            return;

        foreach (var a in candidate.Acts)
        {
            a.Activity = ActivityTypeCode.BreakOrRest;
            a.OnDuty = false;
            a.Manual = false;
        }
        added.Add(DutyMark.Assumed(false, candidate.Start.AddSeconds(ActivitySecond - 1)));
        added.Add(DutyMark.Assumed(true, candidate.Start.AddMinutes(candidate.Length).AddSeconds(AssumedDutySecond)));
    }

    // ---------- activities at duty ends ----------

    private static List<WorkAct> AddActivityAtEachEnd(List<WorkAct> acts, List<DutyMark> marks)
    {
        // For each surviving end mark whose minute has no activity start, the covering activity is
        // split at that minute so the duty end falls on a slice boundary. The new part is on duty
        // only if a begin mark shares the minute; otherwise it becomes off-duty rest. Example: a
        // 60-minute drive at 10:00 with an end at 10:20:26 becomes drive at 10:00 for 20 minutes
        // and rest at 10:20 for 40 minutes.
        var useful = marks.Where(m => !m.Removed).ToList();
        var existing = acts.Select(a => a.T).ToHashSet();
        foreach (var m in useful.Where(x => !x.Begin).OrderBy(x => x.T))
        {
            var minute = TruncateToMinute(m.T);
            if (existing.Contains(minute))
                continue; // activity change exists exactly at the minute
            // Recomputed per mark because inserts shift indexes; ends are handled in time order,
            // so a later end can split a part inserted earlier. A mark before the first activity,
            // or at or past the covering activity's end, is skipped.
            var index = acts.FindLastIndex(a => a.T < minute);
            if (index < 0) continue;
            var act = acts[index];
            var length = (int)(act.T.AddMinutes(act.Length) - minute).TotalMinutes;
            if (length <= 0) continue;
            var hasBegin = useful.Any(x => x.Begin && TruncateToMinute(x.T) == minute);
            var part = act.Clone();
            part.T = minute;
            part.Length = length;
            part.OnDuty = hasBegin;
            if (!hasBegin)
                part.Activity = ActivityTypeCode.BreakOrRest;
            act.Length -= length;
            acts.Insert(index + 1, part);
            existing.Add(minute);
        }
        return acts;
    }

    // ---------- duty period list ----------

    private static List<WtdDutyPeriod> BuildDuties(List<DutyMark> marks, List<WorkAct> acts)
    {
        // Pairs surviving marks in time order: the first begin opens a duty, further begins while
        // open are ignored, an end closes it, and an end with nothing open is ignored. A duty
        // still open afterwards closes at the end of the last activity.
        var duties = new List<WtdDutyPeriod>();
        DateTime? dutyBegin = null;
        foreach (var m in marks.Where(m => !m.Removed).OrderBy(m => m.T))
        {
            if (m.Begin)
                dutyBegin ??= m.T;
            else if (dutyBegin != null)
            {
                AddDuty(duties, dutyBegin.Value, m.T);
                dutyBegin = null;
            }
        }
        if (dutyBegin != null && acts.Count > 0)
        {
            var last = acts[^1];
            AddDuty(duties, dutyBegin.Value, last.T.AddMinutes(last.Length));
        }
        return duties;
    }

    private static void AddDuty(List<WtdDutyPeriod> duties, DateTime start, DateTime end)
    {
        // Both ends are cut to the minute, so a duty lying within a single minute has zero length
        // and is dropped.
        var s = TruncateToMinute(start);
        var e = TruncateToMinute(end);
        if (e > s) // only positive-duration duties count
            duties.Add(new WtdDutyPeriod(s, e));
    }

    /// <summary>
    /// Merges duties separated by a break of at most ShiftGapMinutes.
    /// </summary>
    private static List<WtdDutyPeriod> ChainShifts(List<WtdDutyPeriod> duties, int shiftGapMinutes)
    {
        var result = new List<WtdDutyPeriod>();
        // Overlapping duties give a negative gap, clamped to zero, so they always merge, keeping
        // the later end. Example: 08:00–12:00 and 12:30–17:00 with a 60-minute gap become
        // 08:00–17:00.
        foreach (var d in duties.OrderBy(d => d.StartUtc))
        {
            if (result.Count > 0)
            {
                var last = result[^1];
                var gap = Math.Max(0, (d.StartUtc - last.EndUtc).TotalMinutes);
                if (gap <= shiftGapMinutes)
                {
                    result[^1] = last with { EndUtc = d.EndUtc > last.EndUtc ? d.EndUtc : last.EndUtc };
                    continue;
                }
            }
            result.Add(d);
        }
        return result;
    }

    // ---------- shared ----------

    private static TachoActivity ToEngine(ActivityTypeCode activity) => activity switch
    {
        ActivityTypeCode.BreakOrRest => TachoActivity.BreakOrRest,
        ActivityTypeCode.Work => TachoActivity.Work,
        ActivityTypeCode.Drive => TachoActivity.Drive,
        ActivityTypeCode.Available => TachoActivity.Available,
        _ => TachoActivity.OffDuty,
    };

    /// <summary>
    /// Drops seconds and smaller parts and stamps the result as Utc without converting the input's
    /// kind.
    /// </summary>
    private static DateTime TruncateToMinute(DateTime t) =>
        new(t.Year, t.Month, t.Day, t.Hour, t.Minute, 0, DateTimeKind.Utc);

    /// <summary>
    /// Merges activities (at second 45) and place marks (at seconds 22/26/36) into one
    /// chronological processing list.
    /// </summary>
    private static IEnumerable<StreamItem> Stream(
        List<WorkAct> acts, List<DutyMark> marks) =>
        acts.Select(a => new StreamItem(a.T.AddSeconds(ActivitySecond), a, null))
            .Concat(marks.Where(m => !m.Removed).Select(m => new StreamItem(m.T, null, m)))
            .OrderBy(x => x.T)
            .ToList();

    /// <summary>
    /// Holds one run of same-code activities for CorrectNightOut; Length is the sum of member
    /// minutes and Manual is set if any member was a manual entry.
    /// </summary>
    private sealed class NightOutCandidate
    {
        public NightOutCandidate(DateTime start, ActivityTypeCode activity, bool coDriver)
        {
            Start = start;
            Activity = activity;
            CoDriver = coDriver;
            Acts = [];
        }

        public DateTime Start { get; }
        public ActivityTypeCode Activity { get; }
        public bool CoDriver { get; }
        public int Length { get; private set; }
        public bool Manual { get; private set; }
        public List<WorkAct> Acts { get; }

        public void Add(WorkAct act)
        {
            Length += act.Length;
            Manual |= act.Manual;
            Acts.Add(act);
        }
    }
}
