/*
 * Tests the auto-purge DAO against a scratch database. It covers reading each table's retention
 * from im_auto_purge_table, deleting one entity's rows older than that limit, logging each
 * deletion, and the employment-map purge across its related tables. xUnit runs the constructor
 * before every test. Each test therefore starts from freshly rebuilt tables that hold only the
 * customer-shard rows from Shard.Rows, plus any purge rows the test adds itself.
 */
using VelvoVex.Core.DAO.AutoPurge;
using VelvoVex.Core.DAO.EmploymentMap;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Tests;

public class PurgeTests : IClassFixture<TestDb>
{
    readonly TestDb _db;

    public PurgeTests(TestDb db)
    {
        _db = db;
        _db.GrantArchive();
        // Create drops and rebuilds each table, so rows left in this shared database by an earlier
        // test are gone before Shard.Rows runs.
        _db.Create("im_auto_purge_table", "im_auto_purge_entity_purge_log", "db_shard", "tg_not_employ_map", "tg_employ_map_p",
            "tg_employ_map_audit", "tg_employ_map_force", "tg_data_map");
        Shard.Rows(_db);
    }

    [Fact]
    public void MaxAgeAndOldestAgeComeFromImAutoPurgeTable()
    {
        _db.Exec("INSERT INTO im_auto_purge_table (db_host, db_name, table_name, time_field, days_max, three_year_lock) VALUES " +
            "('h1', 'db1', 'tbl_a', 't', 30, 0), ('h1', 'db1', 'tbl_b', 't', 30, 1), ('dbms-04', 'Web_Members', 'tbl_c', 't', 12, 0)");
        using var sql = _db.Open();
        Assert.Equal(TimeSpan.FromDays(30), Purge.GetMaxAge(sql, "h1", "db1", "tbl_a"));
        // Setting three_year_lock to 1 overrides days_max: tbl_b is stored with 30 days yet reads
        // back as 1100.
        Assert.Equal(TimeSpan.FromDays(1100), Purge.GetMaxAge(sql, "h1", "db1", "tbl_b"));
        // The enum overload must resolve dbms04 to host dbms-04 and database Web_Members, because
        // that is the only row naming tbl_c.
        Assert.Equal(TimeSpan.FromDays(12), Purge.GetMaxAge(sql, EDbSystem.dbms04, "tbl_c"));
        Assert.Null(Purge.GetMaxAge(sql, "h1", "db1", "none"));
        Assert.Null(Purge.GetOldestRecAge(sql, "h1", "db1", "none"));
        // The oldest age to keep is now minus days_max. The one-minute lower bound allows for the
        // clock moving between the call and the assertion.
        Assert.InRange(Purge.GetOldestRecAge(sql, "h1", "db1", "tbl_a")!.Value, DateTime.UtcNow.AddDays(-30).AddMinutes(-1), DateTime.UtcNow.AddDays(-30));
        // No row names dbms07, and the only 40-day row for tg_employ_map_p is the customer-shard
        // one, so this lookup reaches it through db_shard.
        Assert.Equal(TimeSpan.FromDays(40), Purge.GetMaxAge(sql, EDbSystem.dbms07, "tg_employ_map_p"));
    }

    [Fact]
    public void CompleteDeletionRemovesOldRowsAndLogsIt()
    {
        // This sets a 30-day limit for tg_not_employ_map under the test database's own host and
        // name. Against it, the 40- and 50-day rows inserted next are past the limit and the 5-day
        // row is not.
        Shard.Purge(_db, TestDb.Host, _db.Name, "tg_not_employ_map", 30);
        _db.Exec("INSERT INTO tg_not_employ_map (mem_code, t) VALUES (7, UTC_DATE() - INTERVAL 40 DAY), (7, UTC_DATE() - INTERVAL 5 DAY), (8, UTC_DATE() - INTERVAL 40 DAY), (8, UTC_DATE() - INTERVAL 50 DAY)");
        using var sql = _db.Open();
        using var arch = Purge.OpenArchiveSql(sql);

        ImAutoPurgeEntityPurgeLog log = Purge.CompleteDeletion(sql, arch, TestDb.Host, _db.Name, "tg_not_employ_map", "mem_code = 7");
        // Only member 7's 40-day row is deleted; its 5-day row stays, as the count below checks.
        Assert.Equal((1, false, "mem_code = 7"), (log.RowsDeleted, log.ChunkedDelete, log.EntityWhere));
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM tg_not_employ_map WHERE mem_code = 7"));
        // With nothing old left for member 7, the call returns null and writes no log row, since
        // the log ends with exactly two rows.
        Assert.Null(Purge.CompleteDeletion(sql, arch, TestDb.Host, _db.Name, "tg_not_employ_map", "mem_code = 7"));

        ImAutoPurgeEntityPurgeLog chunked = Purge.CompleteDeletion_Chunked(sql, arch, TestDb.Host, _db.Name, "tg_not_employ_map", "mem_code = 8", "mem_code");
        // The chunked variant removes both old rows of member 8, flags its log as chunked and
        // records ChunkedDays.
        Assert.Equal((2, true, (int?)7), (chunked.RowsDeleted, chunked.ChunkedDelete, chunked.ChunkedDays));
        Assert.Equal(0, sql.ExecScInt("SELECT COUNT(*) FROM tg_not_employ_map WHERE mem_code = 8"));
        Assert.Equal(2, sql.ExecScInt("SELECT COUNT(*) FROM im_auto_purge_entity_purge_log WHERE table_name = 'tg_not_employ_map'"));

        // Passing the main connection as the archive connection is refused with
        // AutoPurgeException.
        Assert.Throws<AutoPurgeException>(() => Purge.CompleteDeletion(sql, sql, TestDb.Host, _db.Name, "tg_not_employ_map", "mem_code = 7"));
        // A table with no im_auto_purge_table row throws here, whereas GetMaxAge just returns null
        // for it.
        Assert.Throws<AutoPurgeException>(() => Purge.CompleteDeletion(sql, arch, TestDb.Host, _db.Name, "unknown", "mem_code = 7"));
    }

    [Fact]
    public void EmploymentMapPurgeClearsEachMapTableOfTheMember()
    {
        // tg_data_map gets 30 days under dbms-04/Web_Members, while the other map tables use the
        // 40-day customer-shard rows.
        Shard.Purge(_db, "dbms-04", "Web_Members", "tg_data_map", 30);
        _db.Exec("INSERT INTO tg_employ_map_p (mem_code, t) VALUES (9, UTC_DATE() - INTERVAL 60 DAY), (9, UTC_DATE() - INTERVAL 2 DAY), (10, UTC_DATE() - INTERVAL 60 DAY)",
            "INSERT INTO tg_employ_map_audit (mem_code, t_employ, t) VALUES (9, UTC_DATE() - INTERVAL 60 DAY, UTC_TIMESTAMP() - INTERVAL 60 DAY), (9, UTC_DATE(), UTC_TIMESTAMP())",
            "INSERT INTO tg_employ_map_force (mem_code, t) VALUES (9, UTC_DATE() - INTERVAL 60 DAY)",
            "INSERT INTO tg_not_employ_map (mem_code, t) VALUES (9, UTC_DATE() - INTERVAL 60 DAY)",
            "INSERT INTO tg_data_map (d_id, t, comp_code) VALUES (90, UTC_DATE() - INTERVAL 60 DAY, 'P1'), (90, UTC_DATE() - INTERVAL 1 DAY, 'P1')");
        using var sql = _db.Open();
        // DoPurge hands back its logs only with this static flag set, and the count below depends
        // on it.
        EmploymentMap_Purge.ReturnLogResults = true;
        var logs = EmploymentMap_Purge.DoPurge(sql, sql, 9, 90);

        // Five tables each lost rows, and five logs come back.
        Assert.Equal(5, logs.Count);
        // Member 9 keeps its 2-day row. Member 10's 60-day row is untouched because the purge is
        // for member 9 only.
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM tg_employ_map_p WHERE mem_code = 9"));
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM tg_employ_map_p WHERE mem_code = 10"));
        // The audit table's time field is t, so its 60-day row goes and today's row stays.
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM tg_employ_map_audit"));
        Assert.Equal(0, sql.ExecScInt("SELECT COUNT(*) FROM tg_employ_map_force") + sql.ExecScInt("SELECT COUNT(*) FROM tg_not_employ_map"));
        // Entity 90 keeps its 1-day row; the 60-day one is past the 30-day limit.
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM tg_data_map"));
    }
}

/// <summary>
/// The customer shard and its im_auto_purge_table rows. Purge keeps the first shard it finds for
/// the process, so every test class uses the same names here.
/// </summary>
static class Shard
{
    /// <summary>
    /// Every im_auto_purge_table row these tests add for the customer shard uses this host and
    /// database name.
    /// </summary>
    public const string Host = "cust-shard", Db = "cust_db";

    public static void Rows(TestDb testDb)
    {
        // Setting use_cust_shard to 1 marks this pair as the customer shard, which the dbms07
        // lookup in the tests relies on.
        testDb.ExecWith("INSERT INTO db_shard (db_host, db_name, use_cust_shard) VALUES (@0, @1, 1)", Host, Db);
        Purge(testDb, Host, Db, "tg_employ_map_p", 40);
        Purge(testDb, Host, Db, "tg_employ_map_audit", 40, "t");
        Purge(testDb, Host, Db, "tg_employ_map_force", 40);
        Purge(testDb, Host, Db, "tg_not_employ_map", 40);
    }

    /// <summary>
    /// Adds one retention row with three_year_lock left unset; the time field defaults to t.
    /// </summary>
    public static void Purge(TestDb testDb, string host, string db, string table, decimal days, string timeField = "t") =>
        testDb.ExecWith("INSERT INTO im_auto_purge_table (db_host, db_name, table_name, time_field, days_max) VALUES (@0, @1, @2, @3, @4)", host, db, table, timeField, days);
}
