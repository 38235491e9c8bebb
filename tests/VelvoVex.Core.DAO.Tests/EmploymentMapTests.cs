/*
 * Tests employment-map building for a member: setting each day from its evidence, the unattended
 * agency variant, the default date range, and parsing employment rows. Each test seeds a member on
 * TestDb. The first also writes a chart image to the MainDb blob database and reads both back
 * through BuildEmploymentMap. Dates in the map tests are relative to today, so they stay inside
 * the windows the code works from.
 */
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.EmploymentMap;

namespace VelvoVex.Core.DAO.Tests;

/// <summary>Charts are read from analogue_tacho (SqlConnections.OpenBlob), hence the collection.</summary>
[Collection("Web_Members")]
public class EmploymentMapTests : IClassFixture<TestDb>
{
    /// <summary>
    /// Holds the blob database where at_chart_img rows are written.
    /// </summary>
    readonly MainDb _fixed;
    readonly TestDb _db;

    public EmploymentMapTests(MainDb fixedDbs, TestDb db)
    {
        _fixed = fixedDbs;
        _db = db;
    }

    /// <summary>
    /// Formats a date as yyyy-MM-dd to compare with SQL DATE output.
    /// </summary>
    static string D(DateTime t) => t.ToString("yyyy-MM-dd");

    [Fact]
    public void DefaultMapSetsEachDayByItsEvidence()
    {
        // The map range runs from s (20 days ago) to e (s+6). The days processed are s through
        // s+5, and e is excluded.
        DateTime today = DateTime.UtcNow.Date, s = today.AddDays(-20), e = s.AddDays(6);
        _db.GrantArchive();
        _db.Create("company", "member", "wtd_worker", "employment", "employment_parsed", "membership", "service", "registry", "tg_card",
            "tg_card_comp", "tg_tacho_plan", "tg_employ_map_force", "tg_story_p", "tg_vu_log", "tg_vu_log_2", "tg_vehicle", "tg_data_map",
            "tg_employ_map_p", "tg_employ_map_audit", "tg_not_employ_map", "tg_driver_count_mem", "im_auto_purge_table", "im_auto_purge_entity_purge_log", "db_shard");
        _fixed.Blob.Create("at_chart_img");
        Shard.Rows(_db);
        _db.Exec("INSERT INTO company (comp_code, service_country) VALUES ('EM1', 'GBR')",
            "INSERT INTO service VALUES ('RTD', 'GBR', 'RTD')",
            "INSERT INTO membership (comp_code, service_code, membership_status, invoice_by, demo_expiry) VALUES ('EM1', 'RTD', 'live', 'company', '2020-01-01')",
            "INSERT INTO member (mem_code, comp_code, site_no, creation_date) VALUES (701, 'EM1', 1, '2020-01-01')",
            "INSERT INTO wtd_worker (mem_code, employee_type) VALUES (701, 'permanent')",
            "INSERT INTO registry (key_name, value) VALUES ('tg/max_d_force_map', '0')",
            "INSERT INTO tg_card (d_id, card_no) VALUES (88, 'EMCARD')",
            "INSERT INTO tg_card_comp (card_no, comp_code, mem_code) VALUES ('EMCARD', 'EM1', 701)",
            "INSERT INTO tg_vehicle (comp_code, veh_code) VALUES ('EM1', 'EMV1')");
        _db.ExecWith("INSERT INTO employment (mem_code, creation_date, start_date, created) VALUES (701, @0, @0, NOW())", today.AddDays(-30));
        // One kind of evidence per day: s tacho plan, s+1 forced, s+2 activity, s+3 chart, s+4
        // vehicle log and s+5 card data under another company (EMX). The note on s+6 falls outside
        // the first run.
        _db.ExecWith("INSERT INTO tg_tacho_plan VALUES (701, @0)", s);
        _db.ExecWith("INSERT INTO tg_employ_map_force VALUES (701, @0)", s.AddDays(1));
        _db.ExecWith("INSERT INTO tg_story_p (rec_id, mem_code, rec_type, t) VALUES (1, 701, 'act', @0), (2, 701, 'note', @1), (3, 701, 'act', @2)",
            s.AddDays(2).AddHours(10), s.AddDays(6).AddHours(9), today.AddDays(-2).AddHours(11));
        _db.ExecWith("INSERT INTO tg_vu_log (comp_code, veh_code, mem_code, t) VALUES ('EM1', 'EMV1', 701, @0)", s.AddDays(4).AddHours(7));
        _db.ExecWith("INSERT INTO tg_data_map (d_id, t, comp_code) VALUES (88, @0, 'EMX')", s.AddDays(5));
        _fixed.Blob.ExecWith("INSERT INTO at_chart_img (rec_id, comp_code, mem_code, deleted, start_duty, end_duty) VALUES (1, 'EM1', 701, 0, @0, @1)", s.AddDays(3).AddHours(6), s.AddDays(3).AddHours(16));
        using var sql = _db.Open();

        Assert.False(BuildEmploymentMap.IsDemo(sql, "EM1"));
        Assert.False(BuildEmploymentMap.IsDemo(sql, 701));

        List<DayRecord> days = BuildEmploymentMap.SetMap_Default_ReturnFullRecords(sql, sql, 701, 'T', s, e);
        // Each letter lines up with the evidence seeded for that day, from s to s+5.
        Assert.Equal("poacvn", new string(days.Select(x => x.Logic).ToArray()));
        // The EMX data-map row on s+5 records the day as not employed, with reason
        // work_other_company.
        Assert.Equal(s.AddDays(5), sql.ExecScDateTime("SELECT t FROM tg_not_employ_map WHERE mem_code = 701"));
        Assert.Equal("work_other_company", sql.ExecScString("SELECT reason FROM tg_not_employ_map WHERE mem_code = 701"));
        Assert.Equal(6, sql.ExecScInt("SELECT COUNT(*) FROM tg_employ_map_p WHERE mem_code = 701 AND is_set"));
        Assert.Equal(6, sql.ExecScInt("SELECT COUNT(*) FROM tg_data_map WHERE d_id = 88 AND comp_code = 'EM1'"));
        Assert.Equal(6, sql.ExecScInt("SELECT COUNT(*) FROM tg_driver_count_mem WHERE mem_code = 701"));
        // The last processed day, e-1, is stored as the defaults date.
        Assert.Equal(e.AddDays(-1), sql.ExecScDateTime("SELECT tg_last_employ_set_defaults_date FROM member WHERE mem_code = 701"));
        // today-58 is 28 days before the employment start of today-30.
        Assert.Equal(today.AddDays(-58), sql.ExecScDateTime("SELECT start_date_presentation FROM member WHERE mem_code = 701"));

        // Unlike the run above, this read includes both ends, giving 7 days.
        EmployMapDayCollection map = BuildEmploymentMap.GetEmployMap(sql, 701, s, e);
        Assert.Equal(7, map.Count);
        Assert.True(map.Get(s) && !map.Get(s.AddDays(5)));

        // From the day after the last run up to tomorrow: the note of s+6 and the activity two days ago.
        List<DateTime> set = BuildEmploymentMap.SetMap_Default(sql, sql, 701, 'T', today.AddDays(-3));
        // The run starts after the stored defaults date and finishes by moving that date to today.
        Assert.Equal(new[] { e, today.AddDays(-2) }, set);
        Assert.Equal(today, sql.ExecScDateTime("SELECT tg_last_employ_set_defaults_date FROM member WHERE mem_code = 701"));
    }

    [Fact]
    public void UnattendedAgencyMapSetsOnlyVehicleDays()
    {
        DateTime today = DateTime.UtcNow.Date;
        _db.Create("member", "wtd_worker", "employment", "employment_parsed", "tg_card", "tg_card_comp", "tg_vu_log", "tg_vu_log_2", "tg_vehicle",
            "tg_employ_map_p", "tg_not_employ_map", "tg_data_map", "tg_driver_count_mem");
        // The member's defaults date is today-5, and the only vehicle-log day is today-3.
        _db.ExecWith("INSERT INTO member (mem_code, comp_code, site_no, creation_date, tg_last_employ_set_defaults_date, max_driver_data) VALUES (702, 'EM2', 1, '2020-01-01', @0, @1)",
            today.AddDays(-5), today.AddDays(-1));
        _db.Exec("INSERT INTO wtd_worker (mem_code, employee_type) VALUES (702, 'agency')",
            "INSERT INTO tg_card (d_id, card_no) VALUES (89, 'EMCARD2')",
            "INSERT INTO tg_card_comp (card_no, comp_code, mem_code) VALUES ('EMCARD2', 'EM2', 702)",
            "INSERT INTO tg_vehicle (comp_code, veh_code) VALUES ('EM2', 'EMV2')");
        _db.ExecWith("INSERT INTO tg_vu_log (comp_code, veh_code, mem_code, t) VALUES ('EM2', 'EMV2', 702, @0)", today.AddDays(-3).AddHours(7));
        using var sql = _db.Open();

        BuildEmploymentMap.SetMap_UnattendedAgency(sql, sql, 702, 'U');

        // Only the vehicle day is set, with source U and logic v.
        Assert.Equal($"{D(today.AddDays(-3))}|U|v", sql.ExecScString("SELECT CONCAT_WS('|', DATE(t), source, logic) FROM tg_employ_map_p WHERE mem_code = 702 AND is_set"));
        // Four days in the run are written as not employed.
        Assert.Equal(4, sql.ExecScInt("SELECT COUNT(*) FROM tg_not_employ_map WHERE mem_code = 702"));
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM tg_data_map WHERE d_id = 89 AND comp_code = 'EM2'"));
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM tg_driver_count_mem WHERE mem_code = 702 AND period = 'day'"));
        // The data date becomes today-2, the day after the vehicle day.
        Assert.Equal(today.AddDays(-2), sql.ExecScDateTime("SELECT tg_last_employ_data_date FROM member WHERE mem_code = 702"));
    }

    [Fact]
    public void ZeroCreationDateStartsTheRangeFromToday()
    {
        DateTime today = DateTime.UtcNow.Date;
        _db.Create("company", "member", "wtd_worker", "tg_card_comp", "membership", "service", "im_auto_purge_table", "db_shard");
        Shard.Rows(_db);
        _db.Exec("INSERT INTO company (comp_code, service_country) VALUES ('EM3', 'GBR')",
            "INSERT INTO service VALUES ('RTD', 'GBR', 'RTD')",
            "INSERT INTO membership (comp_code, service_code, membership_status, invoice_by, demo_expiry) VALUES ('EM3', 'RTD', 'live', 'company', '2020-01-01')",
            "INSERT INTO member (mem_code, comp_code, site_no, creation_date) VALUES (703, 'EM3', 1, '0000-00-00')");
        using var sql = _db.Open();

        var range = new EmploymentMap_DateRange(sql, 703);
        // The range runs from 28 days before today to tomorrow.
        Assert.Equal((today.AddDays(-28), today.AddDays(1)), (range.DateStart, range.DateEnd));
        // The zero date is replaced with today in the member row.
        Assert.Equal(today, sql.ExecScDateTime("SELECT creation_date FROM member WHERE mem_code = 703"));
    }

    [Fact]
    public void ParserOpensAPeriodForAnEntryWithoutStart()
    {
        _db.Create("member", "wtd_worker", "tg_card_comp", "employment", "employment_parsed", "tm_audit_log");
        _db.Exec("INSERT INTO member (mem_code, comp_code, site_no, creation_date) VALUES (704, 'EM4', 1, '2024-03-10')",
            "INSERT INTO employment (mem_code, creation_date, start_date, finish_date, created) VALUES (704, '2024-03-10', NULL, '2024-05-31', NOW())");
        using var sql = _db.Open();

        // The employment row has no start date, a finish of 31 May 2024 and a creation date of 10
        // Mar 2024.
        new EmploymentParser(sql, 704).ParseData(sql);

        // The opened period starts 11 Feb 2024, which is 28 days before the 10 Mar creation date,
        // and keeps the 31 May finish.
        Assert.Equal("2024-02-11|2024-05-31", sql.ExecScString("SELECT GROUP_CONCAT(CONCAT_WS('|', DATE(start_date), DATE(finish_date))) FROM employment_parsed WHERE mem_code = 704"));
    }
}
