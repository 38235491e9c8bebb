/*
 * Exercises SqlAtt, which builds CREATE TABLE, INSERT, SELECT, UPDATE and WHERE text from the
 * SqlName attributes on a class and its properties, and fills objects back from a reader. The
 * round-trip test runs each generated statement against a database opened through the TestDb
 * fixture. The other tests check reserved-word quoting, insert options and the exceptions thrown
 * for unknown input. A property without SqlName, such as NotMapped, appears in none of the
 * statements.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

[SqlName("att_rec")]
public class AttRec
{
    /// <summary>
    /// Its second argument, true, puts id in the PRIMARY KEY clause and makes it the WHERE column
    /// of SELECT and UPDATE.
    /// </summary>
    [SqlName("id", true)] public int Id { get; set; }
    [SqlName("name")] public string Name { get; set; }
    [SqlName("key")] public int Key { get; set; }
    [SqlName("flag")] public bool Flag { get; set; }
    [SqlName("data")] public byte[] Data { get; set; }
    /// <summary>
    /// These flags give created a fixed default, fill it with NOW(3) on insert and keep it out of
    /// UPDATE.
    /// </summary>
    [SqlName("created", false, true, false, true)] public DateTime Created { get; set; }
    public string NotMapped { get; set; }
}

[SqlName("att_kw")]
public class AttKeyword
{
    /// <summary>
    /// Both order and desc are MySQL reserved words, so every statement must quote them.
    /// </summary>
    [SqlName("order", true)] public string Order { get; set; }
    [SqlName("desc")] public string Desc { get; set; }
}

public class SqlAttTests : IClassFixture<TestDb>
{
    private readonly TestDb _db;

    public SqlAttTests(TestDb db) => _db = db;

    [Fact]
    public void QueryTextFromAttributesRoundTrips()
    {
        using ISql sql = _db.Open();
        // The apostrophe in Name and the zero and 255 bytes in Data check that the insert escapes
        // both text and binary data.
        var rec = new AttRec { Id = 7, Name = "it's", Key = 3, Flag = true, Data = new byte[] { 1, 0, 255 } };

        string create = SqlAtt.GetCreateTableQuery(rec);
        // The reserved word key is backtick-quoted, string maps to nullable VARCHAR(255), value
        // types get NOT NULL and byte[] maps to BLOB.
        Assert.Equal("CREATE TABLE att_rec (id INT NOT NULL, name VARCHAR(255), `key` INT NOT NULL, flag BOOLEAN NOT NULL, data BLOB, " +
            "created TIMESTAMP NOT NULL DEFAULT '2000-01-01', PRIMARY KEY (id)) ENGINE=InnoDB DEFAULT CHARSET=Latin1", create);
        sql.ExecNon(create);

        string insert = SqlAtt.GetInsertQuery(rec);
        Assert.StartsWith("INSERT INTO att_rec (id, name, `key`, flag, data, created) VALUES (", insert);
        Assert.EndsWith(" NOW(3) )", insert);
        sql.ExecNon(insert);

        var read = new AttRec { Id = 7 };
        // SELECT lists every mapped column except the key, and the key is compared as a quoted
        // string.
        Assert.Equal("SELECT name, `key`, flag, data, created FROM att_rec WHERE id =  '7' ", SqlAtt.GetSelectQuery(read));
        using (var r = sql.Exec(SqlAtt.GetSelectQuery(read)))
            Assert.True(SqlAtt.PopulateSingle(read, r));
        Assert.Equal(("it's", 3, true), (read.Name, read.Key, read.Flag));
        Assert.Equal(new byte[] { 1, 0, 255 }, read.Data);
        // The server set created with NOW(3), so the value must be recent.
        Assert.True(read.Created > DateTime.UtcNow.AddMinutes(-5));

        // Setting Name to null checks that UPDATE writes NULL.
        rec.Name = null;
        rec.Data = new byte[] { 9 };
        string update = SqlAtt.GetUpdateQuery(rec);
        Assert.DoesNotContain("created", update);
        Assert.EndsWith("WHERE id =  '7' ", update);
        sql.ExecNon(update);
        using (var r = sql.Exec(SqlAtt.GetSelectQuery(read)))
            Assert.True(SqlAtt.PopulateSingle(read, r));
        Assert.Null(read.Name);
        Assert.Equal(new byte[] { 9 }, read.Data);

        using (var r = sql.Exec(SqlAtt.GetSelectQuery(new AttRec { Id = 8 })))
            Assert.False(SqlAtt.PopulateSingle(new AttRec(), r));
    }

    [Fact]
    public void ReservedWordColumnsAreQuotedInTheKeyAndInNullTests()
    {
        using ISql sql = _db.Open();
        sql.ExecNon(SqlAtt.GetCreateTableQuery(new AttKeyword()));
        sql.ExecNon(SqlAtt.GetInsertQuery(new AttKeyword { Order = "a" }));
        // Only Order was inserted, so desc is NULL; one matching row shows both the IS NULL test
        // and the quoting of desc.
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM att_kw WHERE " + SqlAtt.GetWhere(new AttKeyword(), "desc")));
    }

    [Fact]
    public void InsertOptionsAndUnknownTypes()
    {
        var rec = new AttRec { Id = 1 };
        // With false, the key column id is left out of the column list, which therefore starts
        // with name.
        Assert.StartsWith("INSERT IGNORE INTO att_rec (name,", SqlAtt.GetInsertQuery(rec, false, SqlAtt.EInsertOption.InsertIgnore));
        Assert.StartsWith("REPLACE INTO att_rec (id,", SqlAtt.GetInsertHeader(rec, true, SqlAtt.EInsertOption.Replace));
        // Name is null, so it gets IS NULL; it comes first although "key" was passed first.
        Assert.Equal("name IS NULL AND `key` =  '0' ", SqlAtt.GetWhere(rec, "key", "name"));
        // An unknown column name throws a plain Exception.
        Assert.Throws<Exception>(() => SqlAtt.GetNameValueExpression(rec, "nope"));
        // Guid has no column-type mapping, so CREATE TABLE throws.
        Assert.Throws<Exception>(() => SqlAtt.GetCreateTableQuery(new Unmappable()));
    }

    [SqlName("bad")]
    private class Unmappable
    {
        [SqlName("g")] public Guid G { get; set; }
    }
}
