/*
 * Checks Shard.Load, Shard.GetDBHost, ServerParams and SqlConnections.OpenRrid against rows seeded
 * in the class fixture's database. xUnit builds a new instance for every test while the fixture
 * database lasts for the whole class, so the constructor reseeds the same tables before each test.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

public class ShardTests : IClassFixture<TestDb>
{
    private readonly TestDb _db;
    private readonly string _comp;

    public ShardTests(TestDb db)
    {
        _db = db;
        // The last eight characters of the database name, hex digits from its GUID, serve as a
        // company code that fits comp_code's VARCHAR(10).
        _comp = db.Name.Substring(db.Name.Length - 8);
        using ISql sql = db.Open();
        // IF NOT EXISTS and REPLACE INTO let the reseeding run again: existing tables are kept and
        // rows are overwritten by primary key instead of failing as duplicates.
        sql.ExecNon("CREATE TABLE IF NOT EXISTS tg_valid_db (db_host VARCHAR(64), db_name VARCHAR(64), server VARCHAR(64), server_sec VARCHAR(64), is_live BOOLEAN, PRIMARY KEY (db_host, db_name))");
        sql.ExecNon("CREATE TABLE IF NOT EXISTS company (comp_code VARCHAR(10) PRIMARY KEY, db_host VARCHAR(64), db_name VARCHAR(64))");
        sql.ExecNon("CREATE TABLE IF NOT EXISTS member (mem_code INT PRIMARY KEY, comp_code VARCHAR(10))");
        sql.ExecNon("CREATE TABLE IF NOT EXISTS tg_card_issue (rrid INT PRIMARY KEY, shard_state VARCHAR(20), db_host VARCHAR(64), db_name VARCHAR(64))");
        // h2 is inserted first, so the h1-first order asserted below comes from Load; 'old' is not
        // live and must be left out.
        sql.ExecNon("REPLACE INTO tg_valid_db VALUES ('h2', 'par_b', 's2', NULL, TRUE), ('h1', 'par_a', 's1', 's1b', TRUE), ('h1', 'old', 's0', '', FALSE)");
        sql.ExecNon("REPLACE INTO company VALUES (@0, 'h1', 'par_a'), ('LONE', 'h9', 'par_z')", _comp);
        sql.ExecNon("REPLACE INTO member VALUES (5, @0), (6, NULL)", _comp);
        sql.ExecNon("REPLACE INTO tg_card_issue VALUES (41, 'setup_using', @0, @1), (42, 'not_setup', NULL, NULL)", TestDb.Host, db.Name);
    }

    [Fact]
    public void LoadAndGetDbHostReadValidDbAndCompany()
    {
        using ISql sql = _db.Open();
        List<Shard> live = Shard.Load(sql);
        Assert.Equal(new[] { "h1.par_a", "h2.par_b" }, live.Select(s => s.Label));
        Assert.Equal(("s1", "s1b"), (live[0].ServerPrimary, live[0].ServerSecondary));
        Assert.Null(live[1].ServerSecondary);

        Shard one = Assert.Single(Shard.Load(sql, _comp));
        Assert.Equal(("h1", "par_a", "s1"), (one.DbHost, one.DbName, one.ServerPrimary));
        // LONE's h9.par_z has no tg_valid_db row, yet it still yields one shard, with an empty
        // primary server.
        Assert.Equal("", Assert.Single(Shard.Load(sql, "LONE")).ServerPrimary);
        Assert.Equal(new[] { _comp }, one.GetCompanyList(sql));

        Assert.Equal("h1", Shard.GetDBHost(sql, _comp));
        sql.ExecNon("UPDATE company SET db_host = 'h7' WHERE comp_code = @0", _comp);
        // The changed row is not seen: the first host found for a code is kept.
        Assert.Equal("h1", Shard.GetDBHost(sql, _comp));
        Assert.Equal("", Shard.GetDBHost(sql, ""));
        sql.ExecNon("UPDATE company SET db_host = 'h1' WHERE comp_code = @0", _comp);
    }

    [Fact]
    public void ServerParamsFindCompanyDatabase()
    {
        using ISql sql = _db.Open();
        var byMember = new ServerParams(sql, 5);
        Assert.Equal(("h1", "par_a", _comp, 5), (byMember.DBHost, byMember.DBName, byMember.CompCode, byMember.MemCode));
        Assert.Throws<Exception>(() => new ServerParams(sql, 6));
        Assert.Throws<Exception>(() => new ServerParams(sql, "NONE"));
        Assert.Throws<Exception>(() => new ServerParams(sql, _comp).MemCode);
    }

    [Fact]
    public void OpenRridConnectsToTheRridShard()
    {
        // OpenRrid logs in with these static credentials, so they are set before it is called.
        SqlConnections.MySqlUser = TestDb.User;
        SqlConnections.MySqlPass = TestDb.Pass;
        using ISql sqlMain = _db.Open();
        using (ISql rrid = SqlConnections.OpenRrid(sqlMain, 41))
        {
            Assert.Equal(_db.Name, rrid.Database);
            Assert.Equal(1, rrid.ExecScInt("SELECT COUNT(*) FROM tg_card_issue WHERE rrid = 41"));
        }
        // A not_setup row and an unknown rrid both give null instead of throwing.
        Assert.Null(SqlConnections.OpenRrid(sqlMain, 42));
        Assert.Null(SqlConnections.OpenRrid(sqlMain, 43));
    }
}
