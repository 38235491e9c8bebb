using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using TachoFile;
using TachoFile.Model.Card;
using TMClientWPF.Models.DipTest;
using VelvoVex.Tachomaster.WTD;
using TMClientWPF.Models.Wtd;

namespace TMClientWPF.Helpers.Wtd;

// Builds the WTD engine's input from a driver card: the card's activity changes, places and vehicles are
// read, duty is derived through CardDutyDeriver and the evaluation window is anchored to the week's start.
public static class WtdCardInputBuilder
{
    // The card's own view: the stored activity changes and the records around them, in card time.
    public static CardTimeline ReadCard(CardGenerationData generation)
    {
        ArgumentNullException.ThrowIfNull(generation);
        var timeline = new List<CardActivityChange>();
        foreach (var day in generation.DriverActivity?.DailyRecords ?? [])
        {
            // Change times are minute offsets from the day's midnight, so a day without a date is
            // skipped along with all its changes.
            if (day.Date is not { } midnight)
            {
                continue;
            }
            // The card date is taken as UTC midnight. A change at 510 minutes becomes 08:30 UTC
            // that day.
            var dayUtc = DateTime.SpecifyKind(midnight.Date, DateTimeKind.Utc);
            foreach (var change in day.Changes)
            {
                var bits = ActivityChangeBits.FromCardWord(change.RawValue);
                timeline.Add(new CardActivityChange(dayUtc.AddMinutes(bits.TimeMins), bits.Activity, bits.CardInserted, bits.DrivingCrew == EDrivingCrew.Team, bits.Slot == CardSlotNumberCode.Codriver));
            }
        }
        // Only places with a known entry type are kept.
        var places = (generation.Places ?? []).Where(p => Enum.IsDefined(p.EntryType)).Select(p => new CardPlaceEntry(AsUtc(p.EntryTime), (CardPlaceEntryType)p.EntryType)).ToList();
        // A vehicle use without a first use is left out.
        var vehicles = (generation.VehiclesUsed ?? []).Where(v => v.FirstUse.HasValue).Select(v => new CardVehicleUse(AsUtc(v.FirstUse!.Value), v.LastUse is { } last ? AsUtc(last) : null, v.Registration.Number)).ToList();
        return new CardTimeline(timeline, places, vehicles);
    }

    // The engine's input for one card reading. null when the window holds no activity changes: there is
    // then nothing to evaluate.
    public static WtdCardInput? Build(CardTimeline card, DutyDerivationSettings settings, DateTime asOfUtc, TimeZoneInfo zone, DateTime windowFirstDay, WtdWorkerProfile worker)
    {
        ArgumentNullException.ThrowIfNull(card);
        ArgumentNullException.ThrowIfNull(settings);
        ArgumentNullException.ThrowIfNull(zone);
        ArgumentNullException.ThrowIfNull(worker);

        // Days with activity changes from the window's first day up to asOf.
        var inWindow = card.Changes.Select(c => c.StartUtc.Date).Where(d => d >= windowFirstDay.Date && d <= asOfUtc).ToList();
        if (inWindow.Count == 0)
        {
            return null;
        }
        // Derivation sees every change on the card, not only those in the window. This lets a
        // shift begun before the window be found below.
        var derived = CardDutyDeriver.Derive(card.Changes, card.Places, card.Vehicles, asOfUtc, settings);
        var first = DateTime.SpecifyKind(inWindow.Min(), DateTimeKind.Utc);
        // The evaluation starts at Monday midnight of the first day's week in the zone.
        var from = MondayMidnightUtc(first, zone);
        // It never starts after the first recorded day.
        if (from > first)
        {
            // In a zone behind UTC, Monday midnight local falls after Monday 00:00 UTC. Clamping
            // keeps the first recorded day inside the evaluation.
            from = first;
        }
        // A shift running across the start moves the start back to the shift's own start.
        var carriedShift = derived.Shifts.OrderBy(s => s.StartUtc).FirstOrDefault(s => s.StartUtc < from && s.EndUtc > from);
        if (carriedShift is not null)
        {
            // Shifts are ordered by start, so the earliest shift crossing the start decides it.
            from = carriedShift.StartUtc;
        }
        // No leave days and an empty date set are passed. The last listed shift's end is given, or
        // null when no shift was derived.
        return new WtdCardInput(new WtdEvaluationInput(from, DateOnly.FromDateTime(asOfUtc), asOfUtc, zone, worker, derived.Activities, derived.Shifts, Array.Empty<WtdLeaveDay>(), new HashSet<DateOnly>(), derived.Shifts.Count > 0 ? derived.Shifts[^1].EndUtc : null, new WtdOptions()), first);
    }

    // Monday midnight of the week holding dayUtc in the zone; a midnight inside a DST gap moves one hour on.
    private static DateTime MondayMidnightUtc(DateTime dayUtc, TimeZoneInfo zone)
    {
        var day = DateOnly.FromDateTime(dayUtc);
        // (DayOfWeek + 6) % 7 counts days since Monday: Monday 0, Wednesday 2, Sunday 6.
        var monday = day.AddDays(-(((int)day.DayOfWeek + 6) % 7)).ToDateTime(TimeOnly.MinValue, DateTimeKind.Unspecified);
        // ConvertTimeToUtc throws on a local time inside a DST gap, hence the shift of one hour.
        if (zone.IsInvalidTime(monday))
        {
            monday = monday.AddHours(1);
        }
        return TimeZoneInfo.ConvertTimeToUtc(monday, zone);
    }

    private static DateTime AsUtc(DateTime value) => DateTime.SpecifyKind(value, DateTimeKind.Utc);
}
