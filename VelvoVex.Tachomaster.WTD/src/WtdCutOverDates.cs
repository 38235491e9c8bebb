/*
 * Holds the instants at which evaluation behaviour changes as static read-only UTC values, each at
 * midnight, listed in date order up to TfeV2.
 */
namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// Dates from which changes in the WTD rule behaviour take effect.
/// </summary>
public static class WtdCutOverDates
{
    /// <summary>
    /// Created with DateTimeKind.Utc, as are all the others, so comparing them with UTC timestamps
    /// involves no local-time offset.
    /// </summary>
    public static readonly DateTime RestBetweenShiftStart = new(2013, 4, 23, 0, 0, 0, DateTimeKind.Utc);

    public static readonly DateTime EmploymentMapForcing = new(2014, 2, 24, 0, 0, 0, DateTimeKind.Utc);

    public static readonly DateTime IbTimestampMovesToPreviousRest = new(2014, 5, 7, 0, 0, 0, DateTimeKind.Utc);

    public static readonly DateTime PeriodEndClause = new(2014, 12, 5, 0, 0, 0, DateTimeKind.Utc);

    public static readonly DateTime MwwLocalWeekFrom = new(2015, 6, 5, 0, 0, 0, DateTimeKind.Utc);

    public static readonly DateTime MwwUtcStampFrom = new(2015, 9, 3, 0, 0, 0, DateTimeKind.Utc);

    public static readonly DateTime TfeV1SecondsTruncation = new(2016, 5, 10, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The last dated cut-over before TfeV2.
    /// </summary>
    public static readonly DateTime MergeConsecutiveRest = new(2018, 4, 16, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Future-dated (<c>2200-12-01</c>).
    /// </summary>
    public static readonly DateTime TfeV2 = new(2200, 12, 1, 0, 0, 0, DateTimeKind.Utc);
}
