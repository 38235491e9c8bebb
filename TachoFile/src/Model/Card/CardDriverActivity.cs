/*
 * Wraps the daily records; record equality compares the list reference, not its individual items.
 */
namespace TachoFile.Model.Card;

public sealed record CardDriverActivity(
	IReadOnlyList<CardActivityDailyRecord> DailyRecords
);
