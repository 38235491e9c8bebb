/*
 * Checks BulkQuery, which collects values and sends them as batched statements. It covers inserts
 * that send batches on their own once a capacity or item-count limit is reached, inserts with a
 * footer after the value list, and reader queries built from an IN list. The fixture's database
 * outlives each test, so bq is created only if missing and is emptied before use.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Models;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

public class BulkQueryTests : IClassFixture<TestDb>
{
    private readonly TestDb _db;

    public BulkQueryTests(TestDb db)
    {
        _db = db;
        using ISql sql = db.Open();
        sql.ExecNon("CREATE TABLE IF NOT EXISTS bq (a INT)");
    }

    [Fact]
    public void RowsAreRunInBatchesSplitByCapacity()
    {
        using ISql sql = _db.Open();
        sql.ExecNon("DELETE FROM bq");
        var bq = new BulkQuery(BulkQueryType.ExecuteNonQuery, BulkQueryWhereClauseType.ListOfValueSets, sql, "INSERT INTO bq (a) VALUES", 16, true);
        // With splitting by capacity at 64, Add sends batches itself, so some but not all of the
        // 40 values reach the table before Execute.
        bq.SetSplitByCapacity(true, 64);
        for (int i = 1; i <= 40; i++)
            bq.Add(i.ToString());

        int sent = sql.ExecScInt("SELECT COUNT(*) FROM bq");
        Assert.InRange(sent, 1, 39);
        Assert.Equal(40 - sent, bq.Items);
        bq.Execute();
        // A second Execute with nothing pending adds no rows. The table ends with 40 rows summing
        // to 820 (1 through 40).
        bq.Execute();
        Assert.Equal(0, bq.Items);
        Assert.Equal("40 820", sql.ExecScString("SELECT CONCAT(COUNT(*), ' ', SUM(a)) FROM bq"));

        var byItems = new BulkQuery(BulkQueryType.ExecuteNonQuery, BulkQueryWhereClauseType.ListOfValueSets, sql, "INSERT INTO bq (a) VALUES", false);
        byItems.SetSplitByItems(true, 3);
        // Split by 3 items, the seven values go out as two full batches of three, and one value
        // stays pending.
        byItems.Add(new List<string> { "100", "100", "100", "100", "100", "100", "100" });
        Assert.Equal(6, sql.ExecScInt("SELECT COUNT(*) FROM bq WHERE a = 100"));
        Assert.Equal(1, byItems.Items);
    }

    [Fact]
    public void InsertEndsWithItsFooter()
    {
        using ISql sql = _db.Open();
        sql.ExecNon("CREATE TABLE bqf (k INT PRIMARY KEY, v INT)");
        var bq = new BulkQuery(BulkQueryType.ExecuteNonQuery, BulkQueryWhereClauseType.ListOfValueSets, sql, "INSERT INTO bqf (k, v) VALUES", "ON DUPLICATE KEY UPDATE v = VALUES(v)", false);
        // Add with true runs at once. The second row hits key 1 and, through the footer, updates v
        // to 20 instead of failing.
        bq.Add("1, 10", true);
        bq.Add("1, 20", true);
        Assert.Equal(20, sql.ExecScInt("SELECT v FROM bqf"));
    }

    [Fact]
    public void ReaderQueryCollectsAnInListAndIsNeverSplit()
    {
        using ISql sql = _db.Open();
        // This construction throws; a reader built as on the next line is accepted.
        Assert.Throws<Exception>(() => new BulkQuery(BulkQueryType.ExecuteReader, BulkQueryWhereClauseType.InList, sql, "SELECT 1", true));

        var bq = new BulkQuery(BulkQueryType.ExecuteReader, BulkQueryWhereClauseType.InList, sql, "SELECT x FROM (SELECT 1 x UNION SELECT 2 UNION SELECT 3) t WHERE x IN", "ORDER BY x DESC", false);
        // A reader query refuses splitting and Execute; it runs only through ExecuteReader.
        Assert.Throws<Exception>(() => bq.SetSplitByItems(true, 1));
        Assert.Throws<Exception>(() => bq.Execute());
        // With no values collected, ExecuteReader still returns a reader, which has no rows.
        using (var empty = bq.ExecuteReader())
            Assert.False(empty.Read());
        bq.Add("1");
        bq.Add("3");
        var seen = new List<int>();
        using (var r = bq.ExecuteReader())
            while (r.Read())
                seen.Add(r.GetInt32(0));
        // Only 1 and 3 were in the IN list, and the footer orders them descending.
        Assert.Equal(new[] { 3, 1 }, seen);
    }
}
