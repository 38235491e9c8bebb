/*
 * Runs the Sql client against a database opened through the TestDb fixture. The tests cover
 * escaping values into statement text, reading typed values and scalars, culture-independent
 * number output, time-ranged deletes and zero dates. They also cover transactions as seen from a
 * second connection, reconnection, and the factory and SqlConnections helpers that choose which
 * database to open. Each test creates its own tables on its own connection.
 */
using System.Globalization;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.Models.Exceptions;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

public class SqlTests : IClassFixture<TestDb>
{
    private readonly TestDb _db;

    public SqlTests(TestDb db) => _db = db;

    [Fact]
    public void ExecEscAndScalarsRoundTrip()
    {
        using ISql sql = _db.Open();
        // The table has one column for each kind of value Esc must write: text, datetime, nullable
        // int, boolean, decimal and blob.
        sql.ExecNon("CREATE TABLE q (id INT AUTO_INCREMENT PRIMARY KEY, s VARCHAR(40), t DATETIME, n INT NULL, b TINYINT(1), d DECIMAL(6,2), data BLOB)");
        // The string holds a single quote, a backslash and double quotes, all of which Esc must
        // escape for the text to read back unchanged.
        string s = "O'Brien \\ \"x\"";
        var t = new DateTime(2024, 2, 29, 13, 14, 15);
        sql.ExecNon("INSERT INTO q (s, t, n, b, d, data) VALUES (" + sql.Esc(s) + "," + sql.Esc(t) + "," + sql.Esc((int?)null) + "," + sql.Esc(true) + "," + sql.Esc(12.5m) + "," + sql.Esc(new byte[] { 0, 0xFF, 7 }) + ")");
        // The table is new, so the first auto-increment id is 1.
        long id = sql.LastInsertID;
        Assert.Equal(1, id);

        using (IRtMySqlDataReader r = sql.Exec("SELECT s, t, n, b, d, data FROM q WHERE id = 1"))
        {
            Assert.True(r.Read());
            Assert.Equal(s, r.GetString(0));
            Assert.Equal(t, r.GetDateTime(1));
            Assert.Null(r.GetInt32N(2));
            Assert.True(r.GetBoolean(3));
            Assert.Equal(12.5m, r.GetDecimalN(4));
            Assert.Equal(new byte[] { 0, 0xFF, 7 }, r.GetBlob(5));
            Assert.False(r.Read());
        }
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM q"));
        // For a NULL scalar, ExecScIntN gives null, ExecScInt gives 0 and ExecScBool gives false.
        Assert.Null(sql.ExecScIntN("SELECT n FROM q"));
        Assert.Equal(0, sql.ExecScInt("SELECT n FROM q"));
        Assert.False(sql.ExecScBool("SELECT n FROM q"));
        // ExecCommandReader returns null when the query yields no row.
        Assert.Null(((Sql)sql).ExecCommandReader("SELECT s FROM q WHERE id = 99"));
        Assert.Equal(s, sql.ExecScString("SELECT s FROM q"));
        Assert.Equal(t, sql.ExecScDateTime("SELECT t FROM q"));
        // With no row, ExecScDateTimeN gives null and ExecScDateTime gives DateTime.MinValue.
        Assert.Null(sql.ExecScDateTimeN("SELECT t FROM q WHERE id = 99"));
        Assert.Equal(DateTime.MinValue, sql.ExecScDateTime("SELECT t FROM q WHERE id = 99"));
        Assert.True(sql.ExecScBool("SELECT b FROM q"));
        Assert.Equal(12.5m, sql.ExecScDecimal("SELECT d FROM q"));
        // Connections from this client run with the session time zone set to UTC.
        Assert.Equal("UTC", sql.ExecScString("SELECT @@session.time_zone"));
    }

    [Fact]
    public void NumbersAreWrittenWithAPointInACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal separator, so a culture-dependent format would write
        // 12,5 and split the SELECT list.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using ISql sql = _db.Open();
            // 12.5 + 0.25 = 12.75 only if both the decimal and the double overloads of Esc write a
            // point.
            Assert.Equal(12.75m, sql.ExecScDecimal("SELECT " + sql.Esc(12.5m) + " + " + sql.Esc(0.25)));
            Assert.Equal(12.5m, sql.ExecScDecimal("SELECT " + SqlBase.esc((object)12.5m) + " + 0"));
        }
        finally
        {
            // CurrentCulture is restored even when an assertion fails, so later tests on the
            // thread are unaffected.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TimeRangedDeleteKeepsAnOrStubInsideTheRange()
    {
        using ISql sql = _db.Open();
        sql.ExecNon("CREATE TABLE trq (id INT PRIMARY KEY, m INT, t DATETIME)");
        // Rows 1 and 2 are in January, 3 and 4 in March and 5 and 6 in May, with m alternating
        // between 1 and 2.
        sql.ExecNon("INSERT INTO trq VALUES (1, 1, '2024-01-01'), (2, 2, '2024-01-01'), (3, 1, '2024-03-01'), (4, 2, '2024-03-01'), (5, 1, '2024-05-01'), (6, 2, '2024-05-01')");
        // The first call deletes the May rows and the second the March rows. The condition has a
        // bare OR, and rows 1 and 2 surviving shows it is held inside the time range.
        SqlHelper.ExecuteTimeRangedQuery(sql, "DELETE FROM trq", "m = 1 OR m = 2", "t", new DateTime(2024, 4, 1), null, "id");
        SqlHelper.ExecuteTimeRangedQuery(sql, "DELETE FROM trq", "m = 1 OR m = 2", "t", new DateTime(2024, 2, 1));
        Assert.Equal("1,2", sql.ExecScString("SELECT GROUP_CONCAT(id ORDER BY id) FROM trq"));
    }

    [Fact]
    public void ZeroDateReadsBackAsNotValid()
    {
        using ISql sql = _db.Open();
        sql.ExecNon("CREATE TABLE zd (d DATE NOT NULL)");
        // A zero date reads back as an invalid MySqlDateTime instead of a DateTime, and ORDER BY
        // puts it first.
        sql.ExecNon("INSERT INTO zd VALUES ('0000-00-00'), ('2024-02-29')");
        using IRtMySqlDataReader r = sql.Exec("SELECT d FROM zd ORDER BY d");
        Assert.True(r.Read());
        Assert.False(r.GetMySqlDateTime(0).IsValidDateTime);
        Assert.True(r.Read());
        Assert.Equal(new DateTime(2024, 2, 29), r.GetMySqlDateTime(0).GetDateTime());
    }

    [Fact]
    public void TransactionsCommitAndRollBack()
    {
        using ISql sql = _db.Open();
        using ISql other = _db.Open();
        sql.ExecNon("CREATE TABLE tr (id INT PRIMARY KEY) ENGINE=InnoDB");

        sql.TransactionStart();
        sql.ExecNon("INSERT INTO tr VALUES (1)");
        // The second connection cannot see the uncommitted insert.
        Assert.Equal(0, other.ExecScInt("SELECT COUNT(*) FROM tr"));
        sql.TransactionRollback();
        Assert.Equal(0, sql.ExecScInt("SELECT COUNT(*) FROM tr"));

        sql.TransactionStart();
        sql.ExecNon("INSERT INTO tr VALUES (2)");
        sql.TransactionCommit();
        // After the commit, the second connection sees row 2.
        Assert.Equal(2, other.ExecScInt("SELECT id FROM tr"));
    }

    [Fact]
    public void ReconnectsUnlessInTransaction()
    {
        using Sql sql = _db.Open();
        // EnsureConnected returns true and the server connection id changes, so a new connection
        // was opened.
        ulong id = sql.ConnectionId;
        Assert.True(sql.EnsureConnected());
        Assert.NotEqual(id, sql.ConnectionId);
        Assert.Equal(1, sql.ExecScInt("SELECT 1"));
        // FlakySql's first open goes to port 1, so EnsureConnected must retry and still succeed.
        using (var flaky = new FlakySql(_db.Name) { Fails = 1 })
            Assert.True(flaky.EnsureConnected());
        sql.TransactionStart();
        // A reconnect inside a transaction would lose it, so EnsureConnected throws instead.
        Assert.Throws<ReconnectionOccurredDuringTransactionException>(() => sql.EnsureConnected());
    }

    /// <summary>Its next Fails opens go to a port where no server listens.</summary>
    private sealed class FlakySql(string database) : Sql(TestDb.Host, database, "latin1", TestDb.User, TestDb.Pass)
    {
        /// <summary>
        /// Counts down on each SetConnection: with Fails = 1 the first call uses port 1 and drops
        /// Fails to 0, and the next call uses the real string.
        /// </summary>
        public int Fails;
        protected override void SetConnection(string connectionString)
            => base.SetConnection(Fails-- > 0 ? connectionString.Replace("port=" + DefaultPort, "port=1") : connectionString);
    }

    [Fact]
    public void FactoryAndSqlConnectionsOpenMainAndPar()
    {
        // The factory opens exactly the database it is given.
        using (ISql f = new SqlConnectionFactory().GetConnection(TestDb.Host, _db.Name, "latin1", TestDb.User, TestDb.Pass))
        {
            Assert.Equal(_db.Name, f.Database);
            Assert.Equal(1, f.ExecScInt("SELECT 1"));
        }

        using (ISql admin = _db.Open())
        {
            admin.ExecNon("CREATE DATABASE IF NOT EXISTS Web_Members");
            // The company table lives in the test database, and OpenPar reads it through the
            // sqlMain connection passed to it; the row maps C1 to this same host and database.
            admin.ExecNon("CREATE TABLE company (comp_code VARCHAR(10) PRIMARY KEY, db_host VARCHAR(64), db_name VARCHAR(64))");
            admin.ExecNon("INSERT INTO company VALUES ('C1', @0, @1)", TestDb.Host, _db.Name);
        }
        // These settings are static, so they stay in force for later tests in the process.
        SqlConnections.HostDbms04 = TestDb.Host;
        SqlConnections.MySqlUser = TestDb.User;
        SqlConnections.MySqlPass = TestDb.Pass;
        using ISql main = SqlConnections.OpenMain();
        Assert.Equal("Web_Members", main.Database);

        using ISql sqlMain = _db.Open();
        using ISql par = SqlConnections.OpenPar(sqlMain, "C1");
        Assert.Equal(_db.Name, par.Database);
        Assert.Equal(TestDb.Host, par.Server);
    }
}
