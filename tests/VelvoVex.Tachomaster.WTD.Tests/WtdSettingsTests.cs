/*
 * Checks the WTD settings helpers without a database. The night-hours limit resolves from worker
 * to department to company to default. A leave week is converted only when its rest days pad it
 * and nothing was worked. Unusable company time zone ids fall back to a default. The evaluation
 * range is rewound to an earlier Monday and widened over duties that straddle its ends.
 */
using VelvoVex.Tachomaster.WTD;

namespace VelvoVex.Tachomaster.WTD.Tests;

public class WtdSettingsTests
{
    [Fact]
    public void NightHoursLimit_FallsBackFromWorkerToDepartmentToCompanyToDefault()
    {
        Assert.Same(WtdRuleSet.NonMobile, WtdRuleSet.For(false));
        // A non-mobile worker gets 0 from NotMobile whatever the settings hold.
        Assert.Equal((0, NightHoursSource.NotMobile), NightHoursLimitResolver.Resolve(false, new(8, 1, 9, true, 7)));
        Assert.Equal((8, NightHoursSource.Worker), NightHoursLimitResolver.Resolve(true, new(8, 1, 9, true, 7)));
        // A worker value of 0 falls through to the department value, as null does.
        Assert.Equal((9, NightHoursSource.Department), NightHoursLimitResolver.Resolve(true, new(0, 1, 9, true, 7)));
        Assert.Equal((7, NightHoursSource.Company), NightHoursLimitResolver.Resolve(true, new(null, null, 9, true, 7)));
        // With the company flag true but no company value, the limit is 0 from CompanyOff; with
        // the flag false it is the default of 10.
        Assert.Equal((0, NightHoursSource.CompanyOff), NightHoursLimitResolver.Resolve(true, new(null, null, null, true, null)));
        Assert.Equal((10, NightHoursSource.Default), NightHoursLimitResolver.Resolve(true, new(null, null, null, false, null)));
    }

    [Fact]
    public void LeaveWeek_ConvertsOnlyRestPaddedUnworkedWeeks()
    {
        LeaveEntry[] Days(params DayOfWeek[] days) => [.. days.Select(d => new LeaveEntry(d, 1m))];
        var weekdays = Days(DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday);
        DayOfWeek[] weekend = [DayOfWeek.Saturday, DayOfWeek.Sunday];

        var converted = LeaveWeekConverter.ConvertWeek(weekdays, () => weekend, () => false, false);
        // Five 480-minute days become six, 2880 minutes, by stretching Friday over the weekend.
        Assert.Equal((true, 2880m), (converted.Converted, converted.LengthMinutes));
        Assert.Equal([1m, 1m, 1m, 1m, 2m], converted.Durations);

        var worked = LeaveWeekConverter.ConvertWeek(weekdays, () => weekend, () => true, false);
        // A worked week is not converted and stays at 5 × 480 = 2400.
        Assert.Equal((false, 2400m), (worked.Converted, worked.LengthMinutes));
        Assert.Equal([1m, 1m, 1m, 1m, 1m], worked.Durations);

        // Three leave days and four rest days convert only for an any-leave-day company.
        var three = Days(DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday);
        DayOfWeek[] rest = [DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday];
        Assert.Equal([1m, 1m, 4m], LeaveWeekConverter.ConvertWeek(three, () => rest, () => false, true).Durations);
        // Left unconverted, three leave days are 3 × 480 = 1440 minutes.
        Assert.Equal(1440m, LeaveWeekConverter.ConvertWeek(three, () => rest, () => false, false).LengthMinutes);
    }

    [Fact]
    public void CompanyTimeZone_FallsBackToUkTime()
    {
        // A known zone id resolves to itself, while null, unknown or malformed ids fall back to
        // DefaultId.
        Assert.Equal("Europe/Paris", CompanyTimeZone.Resolve("Europe/Paris").Id);
        Assert.Equal(CompanyTimeZone.DefaultId, CompanyTimeZone.Resolve(null).Id);
        Assert.Equal(CompanyTimeZone.DefaultId, CompanyTimeZone.Resolve("Nowhere/Atlantis").Id);
        Assert.Equal(CompanyTimeZone.DefaultId, CompanyTimeZone.Resolve("Europe/Paris;x").Id);
    }

    [Fact]
    public void Range_RewindsToTheMondayAWeekEarlierAndOverStraddlingDuties()
    {
        static DateTime At(int y, int m, int d, int h) => new(y, m, d, h, 0, 0, DateTimeKind.Utc);
        // From Monday 2024-01-08 the range rewinds to Monday 2023-12-25.
        Assert.Equal(new DateOnly(2023, 12, 25), WtdRange.RewoundFromDate(new DateOnly(2024, 1, 8)));

        var duties = new[] { new WtdDutyPeriod(At(2024, 1, 13, 23), At(2024, 1, 15, 3)), new WtdDutyPeriod(At(2023, 12, 31, 22), At(2024, 1, 1, 6)) };
        // The duty from 22:00 on 31 December crosses into 1 January, so the start moves back to
        // 22:00. The duty ending on the 15th at 03:00 moves To to the 15th.
        Assert.Equal((At(2023, 12, 31, 22), new DateOnly(2024, 1, 15)), WtdRange.Rewind(new DateOnly(2024, 1, 10), new DateOnly(2024, 1, 14), duties));
        // With no duties the start is Monday 1 January at midnight and To is unchanged.
        Assert.Equal((At(2024, 1, 1, 0), new DateOnly(2024, 1, 14)), WtdRange.Rewind(new DateOnly(2024, 1, 10), new DateOnly(2024, 1, 14), []));
        // A duty from the evening of To past its midnight moves To to the day it ends.
        Assert.Equal(new DateOnly(2024, 1, 15), WtdRange.Rewind(new DateOnly(2024, 1, 10), new DateOnly(2024, 1, 14), [new WtdDutyPeriod(At(2024, 1, 14, 20), At(2024, 1, 15, 4))]).To);
    }
}
