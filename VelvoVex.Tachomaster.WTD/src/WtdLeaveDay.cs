namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// A leave entry for one date, with its duration in days and its type.
/// </summary>
public sealed record WtdLeaveDay(System.DateOnly Date, decimal DurationDays, WtdLeaveType Type);

/// <summary>The kind of a <see cref="WtdLeaveDay"/>.</summary>
public enum WtdLeaveType { Holiday, Sick, Maternity, RestDay }
