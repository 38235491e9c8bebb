/*
 * Tests the Earned Recognition logic: the four-ISO-week period calendar, KPI trigger levels read
 * from er_kpi_levels, how sites map to operators under each null-site behaviour, and rebuilding
 * the missing-odometer totals by site, operator and company. The calendar test needs no database.
 * The others seed company MO1 through the shared ErCompany helper or their own rows.
 */
using VelvoVex.Core.DAO.BI;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.EarnedRecognition;
using VelvoVex.Core.DAO.EarnedRecognition.ErDaemon.ParseMissingOdo;

namespace VelvoVex.Core.DAO.Tests;

public class EarnedRecognitionTests : IClassFixture<TestDb>
{
    readonly TestDb _db;
    public EarnedRecognitionTests(TestDb db) => _db = db;

    [Fact]
    public void PeriodsAreFourIsoWeeksAndLongYearPeriod13HasFive()
    {
        // Both years have 53 ISO weeks.
        Assert.True(RTIsoWeek.IsLongYear(2026));
        Assert.True(RTIsoWeek.IsLongYear(2381));
        // ISO week 1 of 2026 starts on Monday 29 Dec 2025.
        Assert.Equal(new DateTime(2025, 12, 29), RTIsoWeek.GetFirstISOWeekOfYear(2026));

        ErPeriod p1 = ErPeriod.GetErPeriod(2026, 1);
        // Period 1 covers ISO weeks 1 to 4, from 29 Dec 2025 through Sunday 25 Jan 2026.
        Assert.Equal((new DateTime(2025, 12, 29), new DateTime(2026, 1, 25)), (p1.PStart, p1.PEnd_Date));
        Assert.Equal(new[] { 1, 2, 3, 4 }, p1.IsoWeeks);

        ErPeriod p13 = ErPeriod.GetErPeriod(2026, 13);
        // In a 53-week year, period 13 absorbs week 53 and runs to 3 Jan 2027.
        Assert.Equal(new[] { 49, 50, 51, 52, 53 }, p13.IsoWeeks);
        Assert.Equal((new DateTime(2026, 11, 30), new DateTime(2027, 1, 3), new DateTime(2027, 2, 1)), (p13.PStart, p13.PEnd_Date, p13.DvsaSubmission));
        // The subject is formatted as p, the period number, y and the year.
        Assert.Equal("p13y2026", p13.DvsaSubject);
        Assert.Equal(4, ErPeriod.GetErPeriod(2025, 13).WeekCount);
        // 2000 is not a long year, so its period 13 ends on 31 Dec 2000.
        Assert.Equal(new DateTime(2000, 12, 31), ErPeriod.GetErPeriod(2000, 13).PEnd_Date);

        // 2 Jan 2027 lies in ISO week 53 of 2026.
        Assert.Equal(new PeriodNoYear(13, 2026), new PeriodNoYear(new DateTime(2027, 1, 2)));
        // 31 Dec 2025 lies in ISO week 1 of 2026.
        Assert.Equal(new PeriodNoYear(1, 2026), new PeriodNoYear(new DateTime(2025, 12, 31)));
        // Periods are shared instances: a date with a time of day, and the + and - operators
        // across the year boundary, all return the same object.
        Assert.Same(p13, ErPeriod.GetErPeriod_ContaingDate(new DateTime(2027, 1, 2, 15, 0, 0)));
        Assert.Same(ErPeriod.GetErPeriod(2027, 1), p13 + 1);
        Assert.Same(p13, ErPeriod.GetErPeriod(2027, 1) - 1);
        // The DateTime overload accepts a period's start date. Any other day, such as 1 Dec 2026,
        // throws.
        Assert.Same(p13, ErPeriod.GetErPeriod(new DateTime(2026, 11, 30)));
        Assert.Throws<Exception>(() => ErPeriod.GetErPeriod(new DateTime(2026, 12, 1)));

        // 1 Feb 2027 is period 13's submission date, so it selects period 13. The day before still
        // selects period 12.
        Assert.Same(p13, ErPeriod.GetSubmittingPeriod(new DateTime(2027, 2, 1)));
        Assert.Same(ErPeriod.GetErPeriod(2026, 12), ErPeriod.GetSubmittingPeriod(new DateTime(2027, 1, 31)));
    }

    [Fact]
    public void KpiTriggerLevelsFromErKpiLevels()
    {
        _db.Create("er_kpi_levels");
        _db.Exec("INSERT INTO er_kpi_levels (infr_type, kpi, t1, t2, t3) VALUES ('band1', 5, 30, 20, 10), ('msi', 2, 0, 0, 0)");
        using var sql = _db.Open();
        // Seeds band1 with kpi 5 and t1/t2/t3 of 30/20/10, and msi with kpi 2 and zero thresholds.
        var levels = ErKpiLevelsCache.Get(sql);
        var band1 = levels.Single(x => x.InfrType == EInfrType.band1);
        var msi = levels.Single(x => x.InfrType == EInfrType.msi);

        // For band1: 5 (at the kpi) is none, 30 (at t1) goes to the scheme manager, 25 is operator
        // high and 15 is operator low. 7 lies between the kpi and t3 and gives null, as does a
        // null value or null levels.
        Assert.Equal(ETriggerLevel.none, ErLogic.CalcTrigger(5m, band1));
        Assert.Equal(ETriggerLevel.toSchemeManager, ErLogic.CalcTrigger(30m, band1));
        Assert.Equal(ETriggerLevel.toOperatorHigh, ErLogic.CalcTrigger(25m, band1));
        Assert.Equal(ETriggerLevel.toOperatorLow, ErLogic.CalcTrigger(15m, band1));
        Assert.Null(ErLogic.CalcTrigger(7m, band1));
        Assert.Null(ErLogic.CalcTrigger(null, band1));
        Assert.Null(ErLogic.CalcTrigger(40m, null));

        // With msi's kpi of 2, a count of 3 is escalated and 2 is not. The odometer and zero
        // checks follow the same pattern.
        Assert.Equal(ETriggerLevel.toSchemeManager, ErLogic.CalcTriggerMsi(3, msi));
        Assert.Equal(ETriggerLevel.none, ErLogic.CalcTriggerMsi(2, msi));
        Assert.Equal(ETriggerLevel.toSchemeManager, ErLogic.CalcTriggerOdo(3L, msi));
        Assert.Equal(ETriggerLevel.none, ErLogic.CalcTriggerZero(0L, msi));
    }

    /// <summary>
    /// Monday 29 Dec 2025, the start of period 1 of 2026, used as p_start.
    /// </summary>
    static readonly DateTime P = new(2025, 12, 29);

    /// <summary>Company MO1: operator 21 linked to site 1; site 2 is linked to no operator.</summary>
    void ErCompany(string nullSite)
    {
        _db.Create("er_company_settings", "er_operator_settings", "er_site_lnk", "site", "er_i_tg_missing_odo",
            "er_i_tg_missing_odo_sum_site", "er_i_tg_missing_odo_sum_operator", "er_i_tg_missing_odo_sum_comp");
        // The argument is stored as the company's null_site_behaviour, alongside default operator
        // 21.
        _db.ExecWith("INSERT INTO er_company_settings (comp_code, default_op_id, null_site_behaviour) VALUES ('MO1', 21, @0)", nullSite);
        _db.Exec("INSERT INTO er_operator_settings (op_id_rt, comp_code, live) VALUES (21, 'MO1', 1)",
            "INSERT INTO er_site_lnk (comp_code_site, site_no, comp_code_op_id, op_id) VALUES ('MO1', 1, 'MO1', 21)",
            "INSERT INTO site (comp_code, site_no) VALUES ('MO1', 1), ('MO1', 2)");
    }

    [Fact]
    public void SiteOperatorLinksFollowTheNullSiteBehaviour()
    {
        ErCompany("exclude_site");
        using var sql = _db.Open();
        // With excludeSite, only the linked site 1 is returned. useDefault adds site 2 under the
        // default operator, and throwException fails because site 2 has no link.
        Assert.Equal(new[] { 1 }, SiteOpId.Select(sql, 21, ENullSiteBehaviour.excludeSite, "MO1").Select(x => x.SiteNo));
        Assert.Equal(new[] { 1, 2 }, SiteOpId.Select(sql, 21, ENullSiteBehaviour.useDefault, "MO1").Select(x => x.SiteNo).Order());
        Assert.Throws<Exception>(() => SiteOpId.Select(sql, 21, ENullSiteBehaviour.throwException, "MO1"));
        // One entry per MO1 site: operator 21 for site 1 and null for the unlinked site 2.
        Assert.Equal(new int?[] { 21, null }, SiteOpId.SelectLocalOpsLinkedToSites(sql, "MO1").Select(x => x.OpId));
    }

    [Fact]
    public void MissingOdoSummariesRebuildSiteOperatorAndCompanyTotals()
    {
        ErCompany("use_default");
        // Site 1 has V1 (odo 10, 08:00 to 08:30) and V2 (odo 5, 09:00 to 09:15). Site 2 has V3
        // (odo 7, 10:00 to 11:00).
        _db.ExecWith("INSERT INTO er_i_tg_missing_odo (rec_id, p_start, comp_code, veh_code, veh_site, diff_odo, begin_t, end_t) VALUES " +
            "(1, @0, 'MO1', 'V1', 1, 10, @1, @2), (2, @0, 'MO1', 'V2', 1, 5, @3, @4), (3, @0, 'MO1', 'V3', 2, 7, @5, @6)",
            P, P.AddHours(8), P.AddHours(8.5), P.AddHours(9), P.AddHours(9.25), P.AddHours(10), P.AddHours(11));
        using var sql = _db.Open();
        var summary = new Summary();
        // Site 3 has no records but is still keyed, so it gets a zero row.
        foreach (int site in new[] { 1, 2, 3 })
            summary.AddKey("MO1", site, "MO1", 21, P);
        summary.BuildSummary(sql, sql);

        string Row(string q) => sql.ExecScString("SELECT CONCAT_WS('|', tally, sum_odo, sum_minutes) FROM " + q);
        // Site 1 gives a tally of 2, odo 10+5=15 and 30+15=45 minutes. Site 2 gives 1, 7 and 60.
        // Operator 21 and the company sum all three records: 3, 22 and 105.
        Assert.Equal("2|15|45", Row("er_i_tg_missing_odo_sum_site WHERE site_no = 1"));
        Assert.Equal("1|7|60", Row("er_i_tg_missing_odo_sum_site WHERE site_no = 2"));
        Assert.Equal("0|0|0", Row("er_i_tg_missing_odo_sum_site WHERE site_no = 3"));
        Assert.Equal("3|22|105", Row("er_i_tg_missing_odo_sum_operator WHERE op_id = 21"));
        Assert.Equal("3|22|105", Row("er_i_tg_missing_odo_sum_comp WHERE comp_code = 'MO1'"));

        // Rebuilding after the delete zeroes site 2, lowers the company totals and keeps a single
        // company row.
        sql.ExecNon("DELETE FROM er_i_tg_missing_odo WHERE rec_id = 3");
        summary.BuildSummary(sql, sql);
        Assert.Equal("0|0|0", Row("er_i_tg_missing_odo_sum_site WHERE site_no = 2"));
        Assert.Equal("2|15|45", Row("er_i_tg_missing_odo_sum_comp WHERE comp_code = 'MO1'"));
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM er_i_tg_missing_odo_sum_comp"));
    }
}
