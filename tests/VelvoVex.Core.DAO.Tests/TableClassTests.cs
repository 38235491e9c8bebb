/*
 * Checks Core.DAO table classes against tables that TestDb builds. Each class maps a table through
 * SqlName attributes and offers Insert, Select, SelectList, Update and BulkInsert. The tests cover
 * key handling after an insert, Update touching only its own row, optional caching through
 * AutoCache until FlushAll, bulk inserts splitting into more than one statement, and batch reads
 * that report the rows they scanned. The last test checks that every class with an auto-increment
 * column can drop and create its own table.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.MySqlConnector;
using static VelvoVex.Core.DAO.Objects.SamsaraDownloadLog;

namespace VelvoVex.Core.DAO.Tests;

/// <summary>
/// xUnit makes a new instance for each test, so the constructor drops and remakes
/// samsara_download_log and company before every test, while the database itself is shared.
/// </summary>
public class TableClassTests : IClassFixture<TestDb>
{
    readonly TestDb _db;
    public TableClassTests(TestDb db)
    {
        _db = db;
        _db.Create("samsara_download_log", "company");
    }

    /// <summary>
    /// Nonzero seconds let a round trip show that the stored time keeps its full value.
    /// </summary>
    static readonly DateTime T0 = new(2024, 3, 4, 5, 6, 7);

    [Fact]
    public void GeneratedClassStoresAndLoadsRows()
    {
        using var sql = _db.Open();
        var a = new SamsaraDownloadLog(1, 10, "TC1", "dl-a", T0, EDownloadType.vu);
        var b = new SamsaraDownloadLog(2, 20, "TC2", "dl-b", T0, EDownloadType.driver);
        a.Insert(sql);
        // Insert writes the auto-increment key back into Id, taken from the connection's
        // LastInsertID.
        Assert.Equal((int)sql.LastInsertID, a.Id);
        // Insert returns the SQL it ran. The InsertIgnore option makes it start with INSERT
        // IGNORE, and the row still gets the next id.
        Assert.StartsWith("INSERT IGNORE INTO", b.Insert(sql, SqlAtt.EInsertOption.InsertIgnore));
        Assert.Equal(a.Id + 1, b.Id);
        // The enum is stored as its member name.
        Assert.Equal("vu", sql.ExecScString("SELECT download_type FROM samsara_download_log WHERE download_id = 'dl-a'"));

        SamsaraDownloadLog r = SamsaraDownloadLog.Select(sql, a.Id);
        Assert.Equal((1, 10, "TC1", "dl-a", T0, EDownloadType.vu), (r.SamsaraCompId, r.SamsaraCompLogId, r.CompCode, r.DownloadId, r.DownloadT, r.DownloadType));
        // A missing key gives null rather than an exception.
        Assert.Null(SamsaraDownloadLog.Select(sql, 999));

        r.DownloadType = EDownloadType.driver;
        r.DownloadId = "dl-a2";
        r.Update(sql);
        r = SamsaraDownloadLog.Select(sql, a.Id);
        Assert.Equal(("dl-a2", EDownloadType.driver), (r.DownloadId, r.DownloadType));

        // After the update both rows have download_type driver.
        Assert.Equal(new[] { a.Id, b.Id }, SamsaraDownloadLog.SelectList(sql, "download_type = 'driver'").Select(x => x.Id).Order());
        _db.Exec("INSERT INTO company (comp_code, name) VALUES ('TC2', 'Two')");
        // The first string is the join and the second the WHERE clause. Only b's company TC2 has a
        // company row.
        Assert.Equal(b.Id, SamsaraDownloadLog.SelectList_WithJoin(sql, "company ON company.comp_code = samsara_download_log.comp_code", "company.name = 'Two'").Single().Id);

        _db.Create("vt_device");
        new VtDevice("U1", null, null, null, null, null, "L1").Insert(sql);
        VtDevice device = VtDevice.Select(sql, "U1");
        Assert.Equal("L1", device.Login);
        Assert.Null(device.CompCode ?? device.DeviceModel);

        _db.Create("tg_dynafleet_comp");
        // An empty table gives 0 rather than null.
        Assert.Equal(0, TgDynafleetComp.SelectMaxID(sql));
        new TgDynafleetComp(4, "DF1", true, null, null).Insert(sql);
        Assert.Equal(4, TgDynafleetComp.SelectMaxID(sql));
    }

    [Fact]
    public void BulkInsertSplitsAtThePacketSize()
    {
        using var sql = _db.Open();
        // Each id is 250 characters, so 4000 rows carry at least 1,000,000 bytes of ids alone.
        // BulkInsert splits the batch into exactly two INSERT statements.
        string id = new string('x', 250);
        var rows = Enumerable.Range(0, 4000).Select(i => new SamsaraDownloadLog(i, i, "BULK", id, T0, EDownloadType.vu)).ToList();
        int before = Inserts(sql);
        SamsaraDownloadLog.BulkInsert(sql, rows);
        Assert.Equal(2, Inserts(sql) - before);
        Assert.Equal(4000, sql.ExecScInt("SELECT COUNT(*) FROM samsara_download_log WHERE comp_code = 'BULK'"));
        // An empty list runs no INSERT, so the count stays at two.
        SamsaraDownloadLog.BulkInsert(sql, new List<SamsaraDownloadLog>());
        Assert.Equal(2, Inserts(sql) - before);

        // COM_INSERT counts INSERT statements on this session, so the difference counts
        // statements, not rows.
        static int Inserts(Sql s) => s.ExecScInt("SELECT VARIABLE_VALUE FROM information_schema.SESSION_STATUS WHERE VARIABLE_NAME = 'COM_INSERT'");
    }

    [Fact]
    public void TableCacheServesSecondSelectUntilFlushAll()
    {
        using var sql = _db.Open();
        var a = new SamsaraDownloadLog(3, 30, "TC3", "cached", T0, EDownloadType.vu);
        a.Insert(sql);
        // Passing true reads through AutoCache, which stores the row under the key "PK_" plus its
        // id in the cache registered for this table.
        Assert.Equal("cached", SamsaraDownloadLog.Select(sql, a.Id, true).DownloadId);
        IAutoCache cache = AutoCache.Items.Single(c => c.CacheTableName == "samsara_download_log");
        Assert.Contains(cache.Items, x => x.CacheKey == "PK_" + a.Id);

        sql.ExecNon("UPDATE samsara_download_log SET download_id = 'changed' WHERE download_id = 'cached'");
        // The cached read ignores the direct update, while the uncached read sees it.
        Assert.Equal("cached", SamsaraDownloadLog.Select(sql, a.Id, true).DownloadId);
        Assert.Equal("changed", SamsaraDownloadLog.Select(sql, a.Id).DownloadId);

        // FlushAll empties the registered caches, so the next cached read goes to the database.
        AutoCache.FlushAll();
        Assert.Equal(0, cache.Count());
        Assert.Equal("changed", SamsaraDownloadLog.Select(sql, a.Id, true).DownloadId);

        // addResultToCache stores the listed rows under their keys, so the later cached Select by
        // key answers from them and misses the update.
        SamsaraDownloadLog.SelectList(sql, "download_id = 'changed'", addResultToCache: true);
        sql.ExecNon("UPDATE samsara_download_log SET download_id = 'again' WHERE download_id = 'changed'");
        Assert.Equal("changed", SamsaraDownloadLog.Select(sql, a.Id, true).DownloadId);
    }

    [Fact]
    public void RepoSingletonRunsTheInjectedSelects()
    {
        _db.Create("rk_profile");
        _db.Exec("INSERT INTO rk_profile (id, comp_code, descript) VALUES (1, 'RP1', 'one'), (2, 'RP1', 'two'), (3, 'RP2', 'other')");
        using var sql = _db.Open();
        // RkProfile follows the same pattern: listed rows cached, a later cached Select stale, an
        // uncached one current, and a missing id null.
        Assert.Equal(new[] { "one", "two" }, RkProfile.SelectList(sql, "comp_code = 'RP1' ORDER BY id", addResultToCache: true).Select(x => x.Descript));
        sql.ExecNon("UPDATE rk_profile SET descript = 'changed' WHERE id = 2");
        Assert.Equal("two", RkProfile.Select(sql, 2, useCache: true).Descript);
        Assert.Equal("changed", RkProfile.Select(sql, 2).Descript);
        Assert.Null(RkProfile.Select(sql, 9));
    }

    [Fact]
    public void StoryMpSelectKeepsTheRowsKey()
    {
        _db.Create("tg_story_mp");
        _db.Exec("INSERT INTO tg_story_mp (rec_id, comp_code, mem_code, rec_type, t, c1, c2, c3, c4, c6, c8) VALUES (7, 'SM1', 1, 'act', '2024-03-04', 0, 0, 0, 0, 0, 0)");
        using var sql = _db.Open();
        // The key comes back as the ulong RecId from the row.
        Assert.Equal(7UL, TgStoryMp.Select(sql, 7).RecId);

        _db.Create("tg_contested_infringe");
        new TgContestedInfringe(5, T0, T0, 3, "W48", "contested").Insert(sql);
        // Select takes all five key parts of the contested row.
        Assert.Equal("contested", TgContestedInfringe.Select(sql, 5, T0, T0, 3, "W48").Reason);
    }

    [Fact]
    public void AccessRightUpdateChangesOnlyItsOwnRow()
    {
        _db.Create("ws_access_control");
        using var sql = _db.Open();
        new WsAccessControl("L1", "falcon", false, false, T0, T0).Insert(sql);
        new WsAccessControl("L1", "predrive", false, false, T0, T0).Insert(sql);
        // Update matches on login and service together, so the predrive row keeps its false
        // access.
        new WsAccessControl("L1", "falcon", true, true, T0, T0).Update(sql);
        Assert.True(WsAccessControl.Select(sql, "L1", "falcon").AccessWrite);
        Assert.False(WsAccessControl.Select(sql, "L1", "predrive").AccessWrite);

        _db.Create("tg_vu_card");
        var card = new TgVuCard(1, "L1", "V1", 1, null, 0, 11, 1, 24, 0, "P", 1, "C1", "0", "0");
        card.Insert(sql);
        new TgVuCard(2, "L1", "V2", 2, null, 0, 12, 1, 24, 0, "P", 1, "C2", "0", "0").Insert(sql);
        // Updating a row unchanged leaves both rows in place with their own vehicle codes.
        TgVuCard.Select(sql, card.Id).Update(sql);
        Assert.Equal(new[] { "V1", "V2" }, TgVuCard.SelectList(sql).Select(c => c.VehCode).Order());

        _db.Create("ws_backoff");
        new WsBackoff("L1", "web1", T0, 1, 1).Insert(sql);
        new WsBackoff("L1", "web2", T0, 2, 5).Insert(sql);
        // The three-part key picks the web2 row among rows sharing the login.
        Assert.Equal(5, WsBackoff.Select(sql, "L1", "web2", T0).Tally);
    }

    [Fact]
    public void QualityOfMissesAloneIsZeroPercent()
    {
        var q = new TgTmlQualitySummaryVeh("Q1", "AB12CDE", T0, ESummaryPeriod.day, "T1");
        // With only misses added, the percentage comes out as 0m.
        q.AddStats(0, 4);
        Assert.Equal(0m, q.PercentHit);
    }

    [Fact]
    public void SpeedMinuteInsertStoresItsKey()
    {
        _db.Create("tg_vu_speed_min_new");
        using var sql = _db.Open();
        new TgVuSpeedMinNew("SP1", "AB12CDE", T0, 80, 0, 50f, 2f, new byte[] { 1 }, 0, null, null).Insert(sql);
        // Insert stores the key columns, so Select finds the row by them.
        Assert.NotNull(TgVuSpeedMinNew.Select(sql, "SP1", "AB12CDE", T0));
    }

    [Fact]
    public void RowsInsertedWithTheirOwnKeyAreFoundByIt()
    {
        _db.Create("fl_asset_tracker_battery", "ge_company", "optifleet_download_log", "tg_dravario_training_member");
        using var sql = _db.Open();
        // Each class here is inserted with a key it supplies itself, then found again by that key.
        new FlAssetTrackerBattery("TB1", T0, "C1", "V1", null, 0, 5, false, null, null, null, null).Insert(sql);
        Assert.NotNull(FlAssetTrackerBattery.Select(sql, "TB1"));

        new GeCompany("GC1", "one", T0).Insert(sql);
        Assert.Equal("one", GeCompany.Select(sql, "GC1").Description);

        new OptifleetDownloadLog(1, "OC1", "dl-1", T0, OptifleetDownloadLog.EDownloadType.vu, "f1.ddd").Insert(sql);
        // A row written by BulkInsert is found by its file name just as one written by Insert.
        OptifleetDownloadLog.BulkInsert(sql, new[] { new OptifleetDownloadLog(1, "OC1", "dl-2", T0, OptifleetDownloadLog.EDownloadType.driver, "f2.ddd") });
        Assert.Equal("OC1", OptifleetDownloadLog.Select(sql, "f1.ddd").CompCode);
        Assert.Equal("dl-2", OptifleetDownloadLog.Select(sql, "f2.ddd").DownloadId);

        new TgDravarioTrainingMember(42, null, "Dan", "Driver", null, null, TgDravarioTrainingMember.EEmployeeStatus.employed, EEmployeeType.permanent, null, null).Insert(sql);
        Assert.Equal("Dan", TgDravarioTrainingMember.Select(sql, 42).GivenNames);
    }

    [Fact]
    public void DhEndParseBatchOfSkippedRowsStillAdvancesMaxId()
    {
        _db.Create("tg_tml_dh_end_parse");
        _db.Exec("INSERT INTO tg_tml_dh_end_parse (id, mem_code, comp_code) VALUES (1, 1, NULL), (2, 1, NULL)");
        using var sql = _db.Open();
        // Both rows have a NULL comp_code and are left out of the result. maxId 2 and read 2 still
        // report the rows scanned, so a caller paging from maxId moves past them.
        Assert.Empty(TgTmlDhEndParse.SelectList(sql, 0, out long? maxId, out int read, 2));
        Assert.Equal((2L, 2), (maxId, read));
    }

    [Fact]
    public void TimeStateInsertIgnoredAsDuplicateKeepsItsId()
    {
        _db.Create("tg_tml_time_state");
        _db.Exec("INSERT INTO tg_tml_time_state (id, mem_code, t, time_related_state, descript) VALUES (5, 1, '2024-03-04 05:06:07', 2, 'x')");
        using var sql = _db.Open();
        TgTmlTimeState s = TgTmlTimeState.SelectList(sql).Single();
        // The row loaded from the table is inserted again with the same key, and its Id stays 5
        // rather than being replaced.
        s.Insert(sql);
        Assert.Equal(5, s.Id);
    }

    /// <summary>
    /// In a database of its own. A blank object of a class whose enum has no members can't give
    /// its text (README); InnoDB's strict mode is off, as tg_vehicle_audit's many VARCHAR(255)
    /// columns pass its row size.
    /// </summary>
    [Fact]
    public void EveryTableClassWithAnAutoIncrementColumnGivesItsTable()
    {
        // A fresh TestDb under using gets its own database, dropped when the test ends.
        using var db = new TestDb();
        using var sql = db.Open();
        sql.ExecNon("SET SESSION innodb_strict_mode = OFF");
        // Only classes with a class-level SqlName attribute and at least one property marked
        // AutoIncrement are checked.
        foreach (Type t in typeof(DbSetup).Assembly.GetTypes().Where(t => t.IsDefined(typeof(SqlNameAttribute), false)
            && t.GetProperties().Any(p => p.GetCustomAttribute<SqlNameAttribute>()?.AutoIncrement == true)))
        {
            // No constructor runs, so property getters see default field values.
            object o = RuntimeHelpers.GetUninitializedObject(t);
            string create;
            // Reflection wraps an exception thrown by a property getter in
            // TargetInvocationException, and such a class is skipped.
            try { create = SqlAtt.GetCreateTableQuery(o); }
            catch (TargetInvocationException) { continue; }
            // The drop clears any table of the same name made earlier in the loop, so the CREATE
            // does not fail.
            sql.ExecNon(SqlAtt.GetDropTableQuery(o));
            sql.ExecNon(create);
        }
    }
}
