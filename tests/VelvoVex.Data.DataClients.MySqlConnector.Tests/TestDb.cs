/*
 * Gives each test class its own database on the server named by TM_DB_HOST, logging in as
 * TM_DB_USER with TM_DB_PASS or the local defaults; CREATE and DROP go through a connection to the
 * mysql database, because the new database cannot be used to create or drop itself.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

/// <summary>
/// A uniquely named database on the test server, dropped on Dispose.
/// </summary>
public sealed class TestDb : IDisposable
{
    public static readonly string Host = Environment.GetEnvironmentVariable("TM_DB_HOST") ?? "127.0.0.1";
    public static readonly string User = Environment.GetEnvironmentVariable("TM_DB_USER") ?? "tmtest";
    public static readonly string Pass = Environment.GetEnvironmentVariable("TM_DB_PASS") ?? "tmtest";

    public string Name { get; } = "tm_dc_" + Guid.NewGuid().ToString("N").Substring(0, 12);

    public TestDb()
    {
        using var sql = new Sql(Host, "mysql", "latin1", User, Pass);
        sql.ExecNon("CREATE DATABASE " + Name);
    }

    public Sql Open() => new Sql(Host, Name, "latin1", User, Pass);

    public void Dispose()
    {
        using var sql = new Sql(Host, "mysql", "latin1", User, Pass);
        sql.ExecNon("DROP DATABASE IF EXISTS " + Name);
    }
}
