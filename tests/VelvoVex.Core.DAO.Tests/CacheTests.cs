/*
 * Runs the Core.DAO caches against the shared throwaway database: each test creates its tables,
 * seeds rows through TestDb.Exec, opens one connection and asserts what the caches return. The
 * key-value test edits rows directly afterwards and shows that cached answers stay stale until the
 * matching Clear call. The other tests check which row a temporal, employment, last-record or
 * vehicle cache holds to be in force at a given time. The caches are reached through static
 * members, so what one test loads can still be there for another; each test therefore uses its own
 * company codes, member numbers and terminal ids.
 */
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.Tests;

/// <summary>
/// xUnit builds one TestDb for the whole class, so all five tests share one database. Create drops
/// and remakes each table a test names, which is why every test lists all the tables its caches
/// read.
/// </summary>
public class CacheTests : IClassFixture<TestDb>
{
    readonly TestDb _db;
    public CacheTests(TestDb db) => _db = db;

    [Fact]
    public void KeyCachesServeFromMemoryUntilCleared()
    {
        // Every table a lookup below reaches is listed, including tg_card_issue, registry and
        // terminal. A cache that finds its table missing would fail rather than return null.
        _db.Create("company", "member", "wtd_worker", "tg_card", "tg_card_comp", "tg_card_issue", "tg_vehicle", "registry",
            "member_type_lnk", "membership", "er_operator_settings", "site", "terminal");
        // The seed rows link up as follows. Member 301 of KC1 sits at site 4 and holds the card
        // that tg_card_comp ties to KC1, which tg_card gives d_id 77 and tg_card_issue gives rrid
        // 900. Vehicle rtid 55 is at the same site, and terminal TERM1 sits on that vehicle. The
        // lookups by card, rrid, rtid and terminal follow these links.
        _db.Exec("INSERT INTO company (comp_code, name, timezone) VALUES ('KC1', 'Kc One', 'Europe/London')",
            "INSERT INTO member (mem_code, comp_code, site_no, c_name, s_name, creation_date) VALUES (301, 'KC1', 4, 'Ann', 'Lee', '2020-01-01')",
            "INSERT INTO wtd_worker (mem_code, employee_type, agency_default, member_state) VALUES (301, 'agency', 12, 3)",
            "INSERT INTO tg_card (d_id, card_no) VALUES (77, 'DB00000001')",
            "INSERT INTO tg_card_comp (card_no, comp_code, mem_code) VALUES ('DB00000001', 'KC1', 301)",
            "INSERT INTO tg_card_issue (rrid, card_no) VALUES (900, 'DB00000001')",
            "INSERT INTO tg_vehicle (comp_code, veh_code, veh_rtid, site_no) VALUES ('KC1', 'AB12CDE', 55, 4)",
            "INSERT INTO registry (key_name, value) VALUES ('kc/key', 'one')",
            "INSERT INTO member_type_lnk VALUES (301, 'DRIVER'), (301, 'HR')",
            "INSERT INTO membership (comp_code, service_code, membership_status, invoice_by) VALUES ('KC1', 'RTD', 'live', 'company')",
            "INSERT INTO er_operator_settings (op_id_rt, comp_code, part_of_pilot, live, four_week_start_date) VALUES (8, 'KC1', 'official', 1, '2024-01-01')",
            "INSERT INTO site (comp_code, site_no, name) VALUES ('KC1', 4, 'Depot')",
            "INSERT INTO terminal (terminal_id, comp_code, vehicle_code, veh_rtid) VALUES ('TERM1', 'KC1', 'AB12CDE', 55)");
        // One connection serves every assert, so the session time zone set through it stays in
        // force for the later reads.
        using var sql = _db.Open();

        Assert.Equal("Kc One", CompanyCache.Get(sql, "KC1").Name);
        // An unknown company code gives null rather than an exception.
        Assert.Null(CompanyCache.Get(sql, "NONE"));
        Member m = MemberCache.Get(sql, 301);
        // One Member carries fields from three tables: site from member, card number from
        // tg_card_comp, and employee type plus agency_default (12) from wtd_worker.
        Assert.Equal(("KC1", 4, "DB00000001", EEmployeeType.agency, 12), (m.CompCode, m.SiteNo, m.CardNoShort, m.EmployeeType, m.AgencyCode));
        Assert.Equal(301, MemberCache.Get(sql, "KC1", "DB00000001").MemCode);
        Assert.Equal(55, TgVehicleCache.Get(sql, "KC1", "AB12CDE").VehRtid);
        Assert.Equal("AB12CDE", TgVehicleCache.Get(sql, 55).VehCode);
        Assert.Equal("Depot", SiteCache.Get(sql, "KC1", 4).Name);
        // Looking up by rtid alone resolves vehicle 55 to its company and site, (KC1, 4).
        Assert.Equal(("KC1", 4), (SiteCache.Get_ByVehRtid(sql, 55).CompCode, SiteCache.Get_ByVehRtid(sql, 55).SiteNo));
        Assert.Equal("TERM1", TerminalCache.Get(sql, "KC1", "AB12CDE").TerminalId);
        Assert.Equal(55, TerminalCache.Get(sql, "TERM1").VehRtid);
        Assert.Equal("one", RegistryCache.GetValue(sql, "kc/key"));
        // Passing true also applies the zone to the connection's session, which the next line
        // reads back from @@session.time_zone.
        Assert.Equal("Europe/London", TimeZoneCache.GetTimeZone(sql, "KC1", true));
        Assert.Equal("Europe/London", sql.ExecScString("SELECT @@session.time_zone"));
        // The two member_type_lnk rows for 301 come back OR-ed into one flags value.
        Assert.Equal(EWorkerType.DRIVER | EWorkerType.HR, WorkerTypeCache.Get(sql, 301));
        // The driver id is reached through the member's card: tg_card_comp gives the card, and
        // tg_card gives its d_id 77.
        Assert.Equal(77, DriverIdCache.Get(sql, 301));
        Assert.Equal(301, RridToMemCode.Get(sql, "KC1", 900));
        // Rrid 901 has no tg_card_issue row, so the lookup gives null rather than throwing.
        Assert.Null(RridToMemCode.Get(sql, "KC1", 901));
        Assert.Equal(301, TgCard2MemCodeCache.GetMember(sql, "KC1", "DB00000001"));
        Assert.Equal(Membership.EMembershipStatus.live, MembershipCache.Get(sql, "KC1", "RTD").MembershipStatus);
        Assert.Null(MembershipCache.Get(sql, "KC1", "XXX"));
        // Operator 8 counts as live from er_operator_settings.live = 1. ErLogic reads the same row
        // for the company code and for four_week_start_date.
        Assert.True(ErOperatorSettingsCache.IsCompLive(sql, 8));
        Assert.Equal("KC1", BI.ErLogic.GetCompanyFromOperator(sql, 8));
        Assert.Equal(new DateTime(2024, 1, 1), BI.ErLogic.GetMinDate(sql, 8));

        // Rows changed behind the caches' backs: the caches still answer from memory.
        _db.Exec("UPDATE company SET name = 'Kc Two', timezone = 'UTC'", "UPDATE member SET site_no = 5", "UPDATE tg_vehicle SET site_no = 6",
            "UPDATE registry SET value = 'two'", "DELETE FROM member_type_lnk WHERE type_code = 'HR'", "UPDATE membership SET membership_status = 'demo'",
            "UPDATE tg_card SET d_id = 78", "UPDATE er_operator_settings SET live = 0", "UPDATE site SET name = 'Yard'", "UPDATE terminal SET veh_rtid = 56");
        // Each of these still returns the value first loaded, even though the table now holds the
        // edits just made.
        Assert.Equal("Kc One", CompanyCache.Get(sql, "KC1").Name);
        Assert.Equal(4, MemberCache.Get(sql, 301).SiteNo);
        Assert.Equal(4, TgVehicleCache.Get(sql, "KC1", "AB12CDE").SiteNo);
        Assert.Equal("one", RegistryCache.GetValue(sql, "kc/key"));
        // Passing false reads the registry table directly and sees the new value, while the plain
        // call just above still answered 'one' from memory.
        Assert.Equal("two", RegistryCache.GetValue(sql, "kc/key", false));
        // The HR link row was deleted, but the cached flags still include HR.
        Assert.Equal(EWorkerType.DRIVER | EWorkerType.HR, WorkerTypeCache.Get(sql, 301));
        Assert.Equal(77, DriverIdCache.Get(sql, 301));
        Assert.True(ErOperatorSettingsCache.IsCompLive(sql, 8));
        Assert.Equal("Depot", SiteCache.Get(sql, "KC1", 4).Name);
        Assert.Equal(55, TerminalCache.Get(sql, "KC1", "AB12CDE").VehRtid);

        // Company and member clears take a key, and the vehicle clear takes the connection and an
        // rtid; registry and operator settings are emptied whole. Between them these five calls
        // refresh every lookup asserted below, including time zone, membership, site and terminal.
        CacheSettings.ClearCompanyCache("KC1");
        CacheSettings.ClearMemberCache(301);
        CacheSettings.ClearVehicleCache(sql, 55);
        RegistryCache.Clear();
        ErOperatorSettingsCache.Clear();
        Assert.Equal("Kc Two", CompanyCache.Get(sql, "KC1").Name);
        Assert.Equal("UTC", TimeZoneCache.GetTimeZone(sql, "KC1", false));
        Assert.Equal(Membership.EMembershipStatus.demo, MembershipCache.Get(sql, "KC1", "RTD").MembershipStatus);
        Assert.Equal(5, MemberCache.Get(sql, 301).SiteNo);
        Assert.Equal(6, TgVehicleCache.Get(sql, "KC1", "AB12CDE").SiteNo);
        Assert.Equal("two", RegistryCache.GetValue(sql, "kc/key"));
        Assert.Equal(EWorkerType.DRIVER, WorkerTypeCache.Get(sql, 301));
        Assert.Equal(78, DriverIdCache.Get(sql, 301));
        Assert.False(ErOperatorSettingsCache.IsCompLive(sql, 8));
        Assert.Equal("Yard", SiteCache.Get(sql, "KC1", 4).Name);
        Assert.Equal(56, TerminalCache.Get(sql, "KC1", "AB12CDE").VehRtid);

        // SetValue writes straight to the registry table, as the raw SELECT that follows confirms.
        RegistryCache.SetValue(sql, "kc/new", "three");
        Assert.Equal("three", sql.ExecScString("SELECT value FROM registry WHERE key_name = 'kc/new'"));
        // An empty value makes SetValue throw a plain Exception. Assert.Throws needs that exact
        // type, not a subclass.
        Assert.Throws<Exception>(() => RegistryCache.SetValue(sql, "kc/new", ""));
    }

    /// <summary>
    /// Probe points at month starts. The audit rows below begin on Jan, Jun or Sep, and Mar falls
    /// between them, so each lookup lands before, on or between rows.
    /// </summary>
    static readonly DateTime Jan = new(2024, 1, 1), Mar = new(2024, 3, 1), Jun = new(2024, 6, 1), Sep = new(2024, 9, 1);

    [Fact]
    public void TemporalCachesGiveTheValueInForceAtADate()
    {
        _db.Create("tg_vehicle", "veh_site_hist", "wtd_company_audit", "dcrs3_profile_audit", "rk_item_training_lnk_audit", "rk_metric_item_profile_audit", "tg_employ_map_audit");
        // Vehicle 61 has a current tg_vehicle row at site 1 and history rows moving it to site 2
        // and then site 3. The rk audit rows are inserted out of time order, with the Mar row
        // last, so the caches must sort by audit time themselves.
        _db.Exec("INSERT INTO tg_vehicle (comp_code, veh_code, veh_rtid, site_no) VALUES ('TP1', 'TPV1', 61, 1)",
            "INSERT INTO veh_site_hist (comp_code, veh_code, t, veh_rtid, site_no) VALUES ('TP1', 'TPV1', '2024-01-01', 61, 2), ('TP1', 'TPV1', '2024-06-01', 61, 3)",
            "INSERT INTO wtd_company_audit (id, online_code, comp_letter, t) VALUES (1, 'TP1', 'A', '2024-01-01'), (2, 'TP1', 'A', '2024-06-01')",
            "INSERT INTO dcrs3_profile_audit (dml, profile_id, comp_code, t, name) VALUES ('insert', 5, 'TP1', '2024-01-01', 'v1'), ('update', 5, 'TP1', '2024-06-01', 'v2'), ('delete', 5, 'TP1', '2024-09-01', 'v2')",
            "INSERT INTO rk_item_training_lnk_audit (audit_t, audit_dml, metric_item_id, training_course_id, profile_id) VALUES " +
            "('2024-01-01', 'insert', 1, 1, 7), ('2024-06-01', 'delete', 1, 1, 7), ('2024-03-01', 'insert', 2, 1, 7)",
            "INSERT INTO rk_metric_item_profile_audit (t, dml, profile_id, metric_item_id, points) VALUES ('2024-01-01', 'insert', 7, 11, 5), ('2024-06-01', 'update', 7, 11, 8), ('2024-09-01', 'delete', 7, 11, 8), ('2024-03-01', 'insert', 7, 12, 1)",
            "INSERT INTO tg_employ_map_audit (mem_code, t_employ, t, dml, is_set) VALUES (601, '2024-05-10', '2024-05-10 08:00', 'insert', 1), (601, '2024-05-10', '2024-05-12 09:00', 'update', 0)");
        using var sql = _db.Open();

        // The date is before the first history row, so the site comes from the tg_vehicle row (1),
        // which no history row holds.
        Assert.Equal(1, VehSiteHistTemporalCache.Get(sql, 61, new DateTime(2023, 6, 1)).SiteNo);
        Assert.Equal(2, VehSiteHistTemporalCache.Get(sql, 61, Mar).SiteNo);
        // Looking up by company and vehicle code reaches the same history as looking up by rtid.
        Assert.Equal(3, VehSiteHistTemporalCache.Get(sql, "TP1", "TPV1", Sep).SiteNo);

        Assert.Equal(1, WtdCompanyTemporalCache.Get(sql, "TP1", "A", Mar).Id);
        Assert.Equal(2, WtdCompanyTemporalCache.Get(sql, "TP1", "A", Sep).Id);
        // A date before the first audit row still gets id 1: the earliest row stands for any
        // earlier date. Dcrs3ProfileTemporalCache below instead gives null before its insert.
        Assert.Equal(1, WtdCompanyTemporalCache.Get(sql, "TP1", "A", new DateTime(2023, 1, 1)).Id);

        // The profile's insert, update and delete rows set its name to v1, then v2, then remove
        // it. A date after the delete or before the insert therefore gives null.
        Assert.Equal("v1", Dcrs3ProfileTemporalCache.Get(sql, "TP1", 5, Mar).Name);
        Assert.Equal("v2", Dcrs3ProfileTemporalCache.Get(sql, "TP1", 5, Jun.AddDays(10)).Name);
        Assert.Null(Dcrs3ProfileTemporalCache.Get(sql, "TP1", 5, Sep.AddDays(1)));
        Assert.Null(Dcrs3ProfileTemporalCache.Get(sql, "TP1", 5, new DateTime(2023, 1, 1)));

        // The keys are joined in sorted order, so a set of links compares as one string. Metric
        // item 1 with course 1 gives "1_1".
        string Links(DateTime t) => string.Join(",", RkItemTrainingLnkTemporalCache.GetTemporalAt(sql, 7, t).Select(x => x.ItemCourseKey()).Order());
        Assert.Equal("1_1", Links(Mar.AddDays(-1)));
        Assert.Equal("1_1,2_1", Links(Mar.AddDays(1)));
        // Link 1_1 was deleted in June, so by Sep only the link inserted in March remains.
        Assert.Equal("2_1", Links(Sep));

        // Item 11 is inserted at Jan, updated from 5 to 8 points at Jun and deleted at Sep; item
        // 12 is inserted at Mar.
        Assert.Equal(new[] { 11, 12 }, RkMetricItemProfileTemporalCache.GetTemporalAt(sql, 7, Mar.AddDays(1)).Select(x => x.MetricItemId).Order());
        Assert.Equal(8, RkMetricItemProfileTemporalCache.GetTemporalAt(sql, 7, Jun.AddDays(1)).Single(x => x.MetricItemId == 11).Points);
        Assert.Equal(new[] { 12 }, RkMetricItemProfileTemporalCache.GetTemporalAt(sql, 7, Sep.AddDays(1)).Select(x => x.MetricItemId));
        // An hour before the update still gives 5 points: a change takes effect only from its own
        // audit time.
        Assert.Equal(5, RkMetricItemProfileTemporalCache.GetTemporalAt_ByItem(sql, 7, Jun.AddHours(-1), 11)!.Points);

        var day = new DateTime(2024, 5, 10);
        // The audit rows for that employment day set it at 08:00 and unset it two days later at
        // 09:00. A window on the day itself sees it set, a window after the unset sees it cleared,
        // and a day with no rows gives false.
        Assert.True(TgEmployMapTemporalCache.IsEmployed_FormalLogic(sql, 601, day, day, day.AddDays(1)));
        Assert.False(TgEmployMapTemporalCache.IsEmployed_FormalLogic(sql, 601, day, day.AddDays(3), day.AddDays(4)));
        Assert.False(TgEmployMapTemporalCache.IsEmployed_FormalLogic(sql, 601, day.AddDays(1), day, day.AddDays(1)));
    }

    [Fact]
    public void EmploymentMemberStateAndSiteCaches()
    {
        _db.Create("member", "wtd_worker", "member_type_lnk", "tg_card_comp", "employment_parsed", "tg_employ_map_p", "tg_site_hist", "registry");
        // Member 801 has a card, a member state and employment rows. 802 has a null state and no
        // card, and 803 is marked deleted.
        _db.Exec("INSERT INTO member (mem_code, comp_code, site_no, deleted) VALUES (801, 'EC1', 3, 0), (802, 'EC1', 3, 0), (803, 'EC1', 3, 1)",
            "INSERT INTO wtd_worker (mem_code, member_state) VALUES (801, 5), (802, NULL)",
            "INSERT INTO member_type_lnk VALUES (801, 'WORKER'), (802, 'WORKER'), (803, 'WORKER')",
            "INSERT INTO tg_card_comp (card_no, comp_code, mem_code) VALUES ('ECCARD', 'EC1', 801)",
            "INSERT INTO employment_parsed (mem_code, comp_code, start_date, finish_date) VALUES (801, 'EC1', '2024-01-01', '2024-02-29'), (801, 'EC1', '2024-04-01', NULL)",
            "INSERT INTO tg_employ_map_p (mem_code, t, is_set) VALUES (801, '2024-05-02', 1), (801, '2024-05-04', 0)",
            "INSERT INTO tg_site_hist (mem_code, t, site) VALUES (801, '2024-05-01 10:00', 4), (801, '2024-05-03 06:00', 4), (801, '2024-05-03 08:00', 5)",
            "INSERT INTO registry (key_name, value) VALUES ('/tg/archive/threshold', '2023-01-01')");
        using var sql = _db.Open();

        // The overload without a connection only reads what is already cached, so it gives null
        // before anything has loaded member 801.
        Assert.Null(EmploymentMapCache.Get(801, new DateTime(2024, 5, 2)));
        // The afternoon time still falls in the day whose row sets employment, so the time of day
        // does not change the answer.
        Assert.True(EmploymentMapCache.Get(sql, 801, new DateTime(2024, 5, 2, 13, 0, 0)));
        Assert.False(EmploymentMapCache.Get(sql, 801, new DateTime(2024, 5, 4)));
        // A later day without its own row also gives false.
        Assert.False(EmploymentMapCache.Get(sql, 801, new DateTime(2024, 5, 5)));
        // The connection overloads above filled the cache, so the same connectionless call now
        // answers true.
        Assert.True(EmploymentMapCache.Get(801, new DateTime(2024, 5, 2)));

        // The two employment periods end and restart with a gap between them, so dates before the
        // first period, inside the gap and inside either period give before, between and employed.
        // The second period has a NULL finish, so it covers any later date.
        Assert.Equal(EmploymentParsedCache.EEmploymentPeriod.before, EmploymentParsedCache.Get_Detail(sql, 801, new DateTime(2023, 12, 1)));
        Assert.Equal(EmploymentParsedCache.EEmploymentPeriod.between, EmploymentParsedCache.Get_Detail(sql, 801, new DateTime(2024, 3, 15)));
        Assert.True(EmploymentParsedCache.Get_IsEmployed(sql, 801, new DateTime(2024, 2, 10)));
        Assert.True(EmploymentParsedCache.Get_IsEmployed(sql, 801, new DateTime(2025, 2, 10)));
        Assert.False(EmploymentParsedCache.Get_IsNewEmployment(sql, 801));
        Assert.Equal(EmploymentParsedCache.EEmploymentPeriod.none, EmploymentParsedCache.Get_Detail(sql, 802, Jan));

        Assert.Equal((byte?)5, WtdWorker_MemberStateCache.Get_AsByte(sql, 801));
        // Set writes the table as well as the cache, as the raw SELECT and the following Get show.
        WtdWorker_MemberStateCache.Set(sql, 801, (byte)7);
        Assert.Equal(7, sql.ExecScInt("SELECT member_state FROM wtd_worker WHERE mem_code = 801"));
        Assert.Equal((byte?)7, WtdWorker_MemberStateCache.Get_AsByte(sql, 801));

        // Member 801 has a card row and a member state; 802 has neither. Deleted member 803 and
        // unknown member 899 both come back invalid.
        Assert.Equal(ValidRiskMembersCache.EValid.valid_driver, ValidRiskMembersCache.Check(sql, 801));
        Assert.Equal(ValidRiskMembersCache.EValid.valid_non_driver, ValidRiskMembersCache.Check(sql, 802));
        Assert.Equal(ValidRiskMembersCache.EValid.invalid, ValidRiskMembersCache.Check(sql, 803));
        Assert.Equal(ValidRiskMembersCache.EValid.invalid, ValidRiskMembersCache.Check(sql, 899));

        Assert.Equal(new DateTime(2023, 1, 1), ArchiveDate.Get(sql));

        // MemberSiteHist takes the member row's site (3) and the last tg_site_hist record before
        // the start (4) as its starting site. Get then walks the changes after the start and
        // throws for times before it.
        var hist = new MemberSiteHist(sql, sql, 801, new DateTime(2024, 5, 2));
        Assert.Equal((3, 4), (hist.MemberRecordSiteNo, hist.StartingSiteNo));
        Assert.Equal(4, hist.Get(new DateTime(2024, 5, 2, 12, 0, 0)));
        Assert.Equal(5, hist.Get(new DateTime(2024, 5, 3, 9, 0, 0)));
        Assert.Throws<DateOutsideCacheException>(() => hist.Get(new DateTime(2024, 5, 1)));
        // The record before the start and the first change both fall on the start day.
        Assert.Equal(5, new MemberSiteHist(sql, sql, 801, new DateTime(2024, 5, 3, 7, 0, 0)).GetAllForDay(new DateTime(2024, 5, 4)).Single().SiteNo);
        // Before any site history record, GetSingle falls back to the member row's site, 3.
        Assert.Equal(3, MemberSiteHist.GetSingle(sql, sql, new DateTime(2024, 5, 1, 9, 0, 0), 801));
        Assert.Equal(4, MemberSiteHist.GetSingle(sql, sql, new DateTime(2024, 5, 2), 801));
    }

    [Fact]
    public void LastRecordCachesKeepTheLatestEarlierRecord()
    {
        _db.Create("tg_tml_dds", "tg_tml_mode_queue");
        _db.Exec("INSERT INTO tg_tml_dds (id, terminal_id, mem_code, mw_t) VALUES (1, 'T9', 901, '2024-05-01 10:00'), (2, 'T9', 901, '2024-05-01 11:00')",
            "INSERT INTO tg_tml_mode_queue (id, terminal_id, t) VALUES (1, 'T9', '2024-05-01 10:00'), (2, 'T9', '2024-05-01 11:00')");
        using var sql = _db.Open();
        DateTime at = new(2024, 5, 1, 10, 30, 0), later = new(2024, 5, 1, 12, 0, 0);

        // At 10:30 the latest earlier record is id 1.
        TgTmlDds dds = TgTmlDdsLastRecordCache.GetByTerminal(sql, "T9", at);
        Assert.Equal(1, dds.Id);
        // A later time returns the same object even though id 2 exists at 11:00: once loaded, the
        // record is kept.
        Assert.Same(dds, TgTmlDdsLastRecordCache.GetByTerminal(sql, "T9", later));
        Assert.Equal(2, TgTmlDdsLastRecordCache.GetByDriver(sql, 901, later, out string from).Id);
        // The out string reports the source: "db" on a first load, "cache" when the stored record
        // answers.
        Assert.Equal("db", from);
        TgTmlDdsLastRecordCache.GetByDriver(sql, 901, later.AddHours(1), out from);
        Assert.Equal("cache", from);

        TgTmlModeQueue q = TgTmlModeQueueLastRecordCache.GetByTerminal(sql, "T9", at);
        Assert.Equal(1, q.Id);
        Assert.Same(q, TgTmlModeQueueLastRecordCache.GetByTerminal(sql, "T9", later));
        // An unknown terminal gives null.
        Assert.Null(TgTmlModeQueueLastRecordCache.GetByTerminal(sql, "T8", later));
    }

    [Fact]
    public void VehicleStoryAndImageStateCaches()
    {
        _db.Create("tg_vu_log", "tg_vu_log_2", "tg_employ_map_p", "tg_story_sum_p", "tg_img_meta");
        _db.Exec("INSERT INTO tg_vu_log (rec_id, mem_code, veh_code, event, t) VALUES (1, 850, 'VC1', 'begin', '2024-05-01 08:00'), (2, 850, 'VC1', 'end', '2024-05-01 12:00')",
            "INSERT INTO tg_vu_log_2 (rec_id, mem_code, veh_code, slot, event, t) VALUES (1, 850, 'VC2', 0, 'begin', '2024-05-01 13:00'), (2, 850, 'VC2', 0, 'end', '2024-05-01 15:00')",
            "INSERT INTO tg_employ_map_p (mem_code, t, is_set) VALUES (850, '2024-05-01', 1), (850, '2024-05-02', 1)",
            "INSERT INTO tg_story_sum_p (mem_code, t, period, rec_type, s0, s8) VALUES (850, '2024-05-01', 'day', 'act', 600, 30), (850, '2024-05-02', 'day', 'act', 1440, 0)",
            "INSERT INTO tg_img_meta (id, tg_card_img_id, member_state) VALUES (31, 41, 2), (32, 42, NULL)");
        using var sql = _db.Open();

        // The collection merges tg_vu_log and tg_vu_log_2 for member 850 on that day, using the
        // same connection for both reads.
        var vehicles = new VehicleCacheCollection(sql, sql, new DateTime(2024, 5, 1), 850, null, "VC");
        // Times inside each logged span give VC1 and VC2. The gap between the spans gives an empty
        // string, not null.
        Assert.Equal(("VC1", "VC2", ""), (vehicles.GetIncFinalTime(new DateTime(2024, 5, 1, 10, 0, 0)), vehicles.GetIncFinalTime(new DateTime(2024, 5, 1, 14, 0, 0)), vehicles.GetIncFinalTime(new DateTime(2024, 5, 1, 12, 30, 0))));
        Assert.Equal(2, vehicles.GetVehicleDataWithinTimeRange(new DateTime(2024, 5, 1), new DateTime(2024, 5, 1, 23, 59, 0)).Count);
        // VcTgVuLog holds only the tg_vu_log spans, and VC1's span is the one with the latest
        // begin in that window.
        Assert.Equal("VC1", vehicles.VcTgVuLog.GetPeriodWithLatestBeginBetween(new DateTime(2024, 5, 1, 7, 0, 0), new DateTime(2024, 5, 1, 9, 0, 0))?.VehCode);
        // A span to 23:59 and the same vehicle's next from midnight come back as one, and the
        // cached span keeps its own end.
        var night = new VehicleCache();
        night.AddEntry(new VehicleCacheRec_BeginEnd(new DateTime(2024, 5, 3, 20, 0, 0), new DateTime(2024, 5, 3, 23, 59, 0), "VC3"));
        night.AddEntry(new VehicleCacheRec_BeginEnd(new DateTime(2024, 5, 4), new DateTime(2024, 5, 4, 6, 0, 0), "VC3"));
        // Called after all entries are added and before the range queries.
        night.PrepareForUse();
        Assert.Equal(new DateTime(2024, 5, 4, 6, 0, 0), night.GetAllPeriodsWithinTimeRange(new DateTime(2024, 5, 3), new DateTime(2024, 5, 5)).Single().DtEnd);
        Assert.Equal(new DateTime(2024, 5, 3, 23, 59, 0), night.GetVehicleMatchingEndTime(new DateTime(2024, 5, 3, 23, 59, 0))?.DtEnd);

        // Member 850 is set in the employment map on both days, but the story sums differ, and
        // only the first day gives true.
        Assert.True(EmploymentMap_WithStorySum_Cache.Get(sql, 850, new DateTime(2024, 5, 1)));
        Assert.False(EmploymentMap_WithStorySum_Cache.Get(sql, 850, new DateTime(2024, 5, 2)));
        // The connectionless overload answers from what the call above cached.
        Assert.True(EmploymentMap_WithStorySum_Cache.Get(850, new DateTime(2024, 5, 1)));

        Assert.Equal((byte?)2, TgImgMeta_MemberStateCache.Get_AsByte(sql, 31));
        // Set_CacheAndDb writes the new state to tg_img_meta as well as the cache.
        TgImgMeta_MemberStateCache.Set_CacheAndDb(sql, 32, (byte)9);
        Assert.Equal(9, sql.ExecScInt("SELECT member_state FROM tg_img_meta WHERE id = 32"));
        // Lookups by tg_card_img_id reach the same tg_img_meta rows and return the state cast to
        // NationNumericCode. The array overload gives a result indexed by card image id.
        Assert.Equal((NationNumericCode)2, TgCardImg_MemberStateCache.Get_TgCardImg(sql, 41L));
        Assert.Equal((NationNumericCode)9, TgCardImg_MemberStateCache.Get_TgCardImg(sql, new long[] { 41, 42 })[42]);
    }
}
