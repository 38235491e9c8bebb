/*
 * Checks the typed MySQL exception layer. A driver message maps to one of the MySqlExceptionBase
 * subclasses, and each handled failure is logged to mysql_exceptions with a retry status.
 * ProcessRunner reruns the action in a fresh transaction while the error allows a retry and
 * attempts remain, undoing each failed attempt. When no retry is left or the error allows none, it
 * throws the exception. A second connection reads the log, so it sees only committed rows.
 */
using System.Reflection;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.Models.Exceptions;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

public class ExceptionTests : IClassFixture<TestDb>
{
    private readonly TestDb _db;

    public ExceptionTests(TestDb db)
    {
        _db = db;
        using ISql sql = db.Open();
        // Handle writes to this table on the connection it is given; the tests read back status,
        // exception, additional and attempt.
        sql.ExecNon("CREATE TABLE IF NOT EXISTS mysql_exceptions (rec_id INT AUTO_INCREMENT PRIMARY KEY, server VARCHAR(64), t DATETIME, attempt INT, " +
            "status VARCHAR(20), calling_method VARCHAR(255), table_name VARCHAR(64), comp_code VARCHAR(10), exception VARCHAR(100), message TEXT, stack_trace TEXT, additional TEXT)");
        sql.ExecNon("CREATE TABLE IF NOT EXISTS small (v TINYINT)");
    }

    /// <summary>
    /// 1000 lies outside TINYINT's range of -128 to 127, so the server rejects the insert as out of
    /// range.
    /// </summary>
    private static string OutOfRange => "INSERT INTO small VALUES (1000)";

    /// <summary>The typed exception for a driver error carrying this text, as callers catch it.</summary>
    private static MySqlExceptionBase Caught(string text)
    {
        // The exception is thrown and caught so it carries a stack trace, as a caught driver
        // exception would.
        try { throw new Exception(text); }
        catch (Exception e) { return MySqlExceptionManager.GetException(e, "pr"); }
    }

    [Fact]
    public void EachIdentifyingTextMapsToItsClass()
    {
        var types = typeof(MySqlExceptionBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MySqlExceptionBase))).ToList();
        // Each of the fifteen subclasses must expose a static IdentifyingText field.
        Assert.Equal(15, types.Count);
        foreach (Type type in types)
        {
            string text = (string)type.GetField("IdentifyingText")!.GetValue(null)!;
            // The identifying text is found inside a longer message, and the table name and
            // company code are copied onto the result.
            MySqlExceptionBase e = MySqlExceptionManager.GetException(new Exception("MySqlException: " + text + " (x)"), "tbl", "C1", "add");
            Assert.IsType(type, e);
            Assert.Equal("tbl", e.TableName);
            Assert.Equal("C1", e.CompanyCode);
        }
        // A message matching no identifying text gives null.
        Assert.Null(MySqlExceptionManager.GetException(new Exception("Table 'x' doesn't exist"), "tbl"));
    }

    [Fact]
    public void ServerErrorIsTypedAndRecorded()
    {
        using ISql sql = _db.Open();
        var ex = Assert.Throws<MySqlOutOfRangeValueException>(() => sql.ExecNon(OutOfRange));
        // ExecNon fills TableName without being told it; here it must be small.
        Assert.Equal("small", ex.TableName);

        // Attempt 1 of 3 may retry, so retry is true and a row is logged with status retry,
        // attempt 1 and the additional text.
        MySqlExceptionManager.Handle(ex, 1, 3, sql, "more", 0, out bool retry);
        Assert.True(retry);
        Assert.Null(ex.LoggingErrorMessage);
        using (IRtMySqlDataReader r = sql.Exec("SELECT status, exception, additional, attempt FROM mysql_exceptions ORDER BY rec_id DESC LIMIT 1"))
        {
            Assert.True(r.Read());
            Assert.Equal("retry", r.GetString(0));
            Assert.Equal("MySqlOutOfRangeValueException", r.GetString(1));
            Assert.Equal("more", r.GetString(2));
            Assert.Equal(1, r.GetInt32(3));
        }

        // After the second attempt and MarkRetrySuccess, the first row must read retry_fail and
        // the second retry_success.
        MySqlExceptionManager.Handle(ex, 2, 3, sql, "", 0, out retry);
        MySqlExceptionManager.MarkRetrySuccess(3, sql);
        Assert.Equal("retry_fail,retry_success", sql.ExecScString("SELECT GROUP_CONCAT(status ORDER BY rec_id) FROM mysql_exceptions WHERE table_name = 'small'"));

        // The mysql schema has no mysql_exceptions table, so logging through this connection
        // fails.
        using var noLog = new Sql(TestDb.Host, "mysql", "latin1", TestDb.User, TestDb.Pass);
        // On the last attempt retry is false, and the logging failure is kept in
        // LoggingErrorMessage rather than thrown.
        MySqlExceptionManager.Handle(ex, 3, 3, noLog, "", 0, out retry);
        Assert.False(retry);
        Assert.StartsWith("Could not log", ex.LoggingErrorMessage);
    }

    [Fact]
    public void QueryRunnerRunsAndRethrowsWhatItCannotRetry()
    {
        QueryRunner.RunQuery(TestDb.Host, _db.Name, "INSERT INTO small VALUES (1)");
        using (ISql sql = _db.Open())
            Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM small WHERE v = 1"));
        // RunQuery does not retry an out-of-range error; it surfaces as the typed exception.
        Assert.Throws<MySqlOutOfRangeValueException>(() => QueryRunner.RunQuery(TestDb.Host, _db.Name, OutOfRange));
    }

    [Fact]
    public void ProcessRunnerRetriesAndGivesUp()
    {
        using ISql sql = _db.Open();
        using ISql log = _db.Open();
        // The table uses InnoDB so that a failed attempt's insert can be rolled back.
        sql.ExecNon("CREATE TABLE pr (id INT) ENGINE=InnoDB");
        var sqls = new List<ISql> { sql };

        int runs = 0;
        ProcessRunner.RunInTransaction(() =>
        {
            sql.ExecNon("INSERT INTO pr VALUES (@0)", ++runs);
            // The first run's insert of 1 is undone with its transaction, leaving only the retried
            // run's 2, which the log connection then sees.
            if (runs == 1) throw Caught(MySqlDeadlockException.IdentifyingText);
        }, sqls, log, "pr", 3, 0);
        Assert.Equal(2, runs);
        Assert.Equal(2, log.ExecScInt("SELECT GROUP_CONCAT(id) FROM pr"));
        // The logged deadlock row is marked retry_success once the second run commits.
        Assert.Equal("retry_success", log.ExecScString("SELECT status FROM mysql_exceptions WHERE additional = 'pr'"));

        runs = 0;
        Assert.Throws<MySqlLockWaitTimeoutException>(() => ProcessRunner.RunInTransaction(() =>
        {
            runs++;
            throw Caught(MySqlLockWaitTimeoutException.IdentifyingText);
        }, sqls, log, "pr2", 2, 0));
        Assert.Equal(2, runs);
        Assert.Equal("retry_fail,fail", log.ExecScString("SELECT GROUP_CONCAT(status ORDER BY rec_id) FROM mysql_exceptions WHERE additional = 'pr2'"));

        runs = 0;
        Assert.Throws<MySqlOutOfRangeValueException>(() => ProcessRunner.RunInTransaction(() =>
        {
            runs++;
            sql.ExecNon("INSERT INTO pr VALUES (9)");
            sql.ExecNon(OutOfRange);
        }, sqls, log, "pr3", 3, 0));
        // Out of range is not retried: there is one run, and its insert of 9 is rolled back.
        Assert.Equal(1, runs);
        Assert.Equal(0, log.ExecScInt("SELECT COUNT(*) FROM pr WHERE id = 9"));
    }
}
