namespace VelvoVex.Tachomaster.WTD.Rules;

/// <summary>
/// Work, break, POA and leave minutes accumulated <em>by day</em> while a period's rules are evaluated, consumed at
/// the end to produce the per-day totals on the result. Pure accumulator.
/// </summary>
internal sealed class DailyBreakdown
{
    /// <summary>
    /// Sorted keys make ToTotals return days in date order.
    /// </summary>
    private readonly SortedDictionary<DateOnly, Day> _days = new();

    private Day For(DateOnly date)
    {
        if (!_days.TryGetValue(date, out var day))
        {
            _days[date] = day = new Day();
        }

        return day;
    }

    /// <summary>
    /// The day is the date part of t, whatever its Kind. Minutes starting at 23:50 are all booked
    /// to that day, even if they run past midnight.
    /// </summary>
    public void AddWork(DateTime t, int minutes) => For(DateOnly.FromDateTime(t)).Work += minutes;

    public void AddBreak(DateTime t, int minutes) => For(DateOnly.FromDateTime(t)).Break += minutes;

    public void AddPoa(DateTime t, int minutes) => For(DateOnly.FromDateTime(t)).Poa += minutes;

    public void AddLeave(DateOnly date, decimal minutes) => For(date).Leave += minutes;

    public IReadOnlyList<WtdDailyTotals> ToTotals(DateOnly floor, DateOnly ceiling, IEnumerable<WtdInfringement> infringements)
    {
        // Infringement counts per day and code.
        var counts = infringements
            .GroupBy(i => DateOnly.FromDateTime(i.OccurredAtUtc))
            .ToDictionary(g => g.Key, g => g.GroupBy(i => i.Code).ToDictionary(c => c.Key, c => c.Count()));

        // Days with infringements but no recorded minutes still get a row, with zeros.
        foreach (var day in counts.Keys)
        {
            For(day);
        }

        // One instance is shared by every day that has no infringements.
        var empty = new Dictionary<WtdInfringementCode, int>();

        // Both floor and ceiling are inclusive.
        return _days.Where(d => d.Key >= floor && d.Key <= ceiling)
            .Select(d => new WtdDailyTotals(
                d.Key,
                d.Value.Work,
                d.Value.Break,
                d.Value.Poa,
                d.Value.Leave,
                counts.TryGetValue(d.Key, out var c) ? c : empty))
            .ToList();
    }

    /// <summary>Sum of minutes worked plus leave in <c>[from, toExclusive)</c>.</summary>
    public decimal WorkAndLeaveMinutes(DateOnly from, DateOnly toExclusive)
        => _days.Where(d => d.Key >= from && d.Key < toExclusive).Sum(d => d.Value.Work + d.Value.Leave);

    private sealed class Day
    {
        public int Work, Break, Poa;
        public decimal Leave;
    }
}
