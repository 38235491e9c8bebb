/*
 * Holds one day's activity: optional date, counter, distance and the list of changes.
 */
namespace TachoFile.Model.Card;

public sealed record CardActivityDailyRecord(
	DateTime? Date,
	ushort DailyPresenceCounter,
	ushort DayDistanceKm,
	IReadOnlyList<ActivityChange> Changes
);
