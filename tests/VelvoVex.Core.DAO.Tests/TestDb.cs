using System.Reflection;
using System.Runtime.CompilerServices;
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Tests;

/// <summary>
/// A uniquely named database on the test server, dropped on Dispose. Tables come from
/// Core.DAO's schema/tables.sql where it holds them, else from the table class through
/// SqlAtt.GetCreateTableQuery.
/// </summary>
public class TestDb : IDisposable
{
    public static readonly string Host = Environment.GetEnvironmentVariable("TM_DB_HOST") ?? "127.0.0.1";
    public static readonly string User = Environment.GetEnvironmentVariable("TM_DB_USER") ?? "tmtest";
    public static readonly string Pass = Environment.GetEnvironmentVariable("TM_DB_PASS") ?? "tmtest";

    public string Name { get; }

    static TestDb()
    {
        DbSetup.DoSetup(Host);
        SqlConnections.MySqlUser = User;
        SqlConnections.MySqlPass = Pass;
        TimeSpan age = TimeSpan.FromHours(1);
        CacheSettings.MaxCompanyCacheAge = CacheSettings.MaxSiteCacheAge = CacheSettings.MaxMemberCacheAge = age;
        CacheSettings.MaxTgVehicleCacheAge = CacheSettings.MaxMembershipCacheAge = CacheSettings.MaxTerminalCacheAge = age;
        CacheSettings.MaxErCompSettingsAge = CacheSettings.MaxRiskCacheAge = CacheSettings.MaxDcrs3CacheAge = age;
        CacheSettings.MaxTgCardIssueCacheAge = CacheSettings.MaxMemberCardAge = CacheSettings.MaxCompCardCacheAge = age;
        CacheSettings.MaxTgAccountCodeCacheAge = CacheSettings.MaxMemberMetricsCacheAge = CacheSettings.MaxTachosysCacheCacheAge = age;
        CacheSettings.MaxFlGeofenceAge = CacheSettings.MaxRkMetricTypeCacheAge = CacheSettings.MaxCmDriverCurrentStatusCacheAge = age;
        CacheSettings.MaxSidLifespanCacheAge = CacheSettings.MaxFalsonCacheAge = CacheSettings.MaxTgVuTachoPartGeoCacheAge = age;
    }

    public TestDb() : this("tm_dao_" + Guid.NewGuid().ToString("N").Substring(0, 12)) { }

    protected TestDb(string name)
    {
        Name = name;
        using var sql = Admin();
        sql.ExecNon("CREATE DATABASE IF NOT EXISTS " + Name);
    }

    static Sql Admin() => new Sql(Host, "mysql", "latin1", User, Pass);

    /// <summary>
    /// A connection to this database. The tables made from table classes have no column
    /// defaults (the real schema has them), so the session runs with sql_mode ''.
    /// </summary>
    public Sql Open()
    {
        var sql = new Sql(Host, Name, "latin1", User, Pass);
        sql.ExecNon("SET SESSION sql_mode = ''");
        return sql;
    }

    /// <summary>Creates the named tables (dropping any older copy).</summary>
    public void Create(params string[] tables)
    {
        using var sql = Open();
        foreach (string t in tables)
        {
            sql.ExecNon("DROP TABLE IF EXISTS `" + t + "`");
            if (Schema.TryGetValue("CREATE TABLE " + t, out string q))
            {
                sql.ExecNon(q);
                continue;
            }
            object o = TableObject(t);
            sql.ExecNon(SqlAtt.GetCreateTableQuery(o));
            if (Schema.TryGetValue("ALTER TABLE " + t, out q))
                sql.ExecNon(q);
            // The class gives no column defaults. A string column takes what its property gives on
            // a blank object (an enum column: its first member), or '' where the property takes it.
            foreach (PropertyInfo p in o.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)))
                if (p.GetCustomAttribute<SqlNameAttribute>() is SqlNameAttribute a && Default(o, p) is string d)
                    sql.ExecNon($"ALTER TABLE `{t}` ALTER COLUMN `{a.SqlName}` SET DEFAULT @0", d);
        }
    }

    public void Exec(params string[] statements)
    {
        using var sql = Open();
        foreach (string s in statements)
            sql.ExecNon(s);
    }

    /// <summary>Runs one statement whose @0, @1, … take the values as parameters.</summary>
    public void ExecWith(string statement, params object[] values)
    {
        using var sql = Open();
        sql.ExecNon(statement, values);
    }

    /// <summary>
    /// The user that Core.DAO's Purge.OpenArchiveSql logs in as, given this database.
    /// </summary>
    public void GrantArchive()
    {
        using var sql = Admin();
        foreach (string host in new[] { "localhost", "127.0.0.1", "%" })
        {
            sql.ExecNon($"CREATE USER IF NOT EXISTS 'archive'@'{host}' IDENTIFIED BY '<archive_password>'");
            sql.ExecNon($"GRANT ALL ON `{Name}`.* TO 'archive'@'{host}'");
        }
    }

    public virtual void Dispose()
    {
        using var sql = Admin();
        sql.ExecNon("DROP DATABASE IF EXISTS " + Name);
        sql.ExecNon("DELETE FROM mysql.db WHERE User = 'archive' AND Db = @0", Name);
        sql.ExecNon("FLUSH PRIVILEGES");
    }

    static string Default(object o, PropertyInfo p)
    {
        try
        {
            if (p.GetValue(o) is string v)
                return v;
            p.SetValue(o, "");
            return "";
        }
        catch
        {
            return null;
        }
    }

    static readonly Dictionary<string, string> Schema = string.Join("\n", File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "tables.sql")).Where(l => !l.StartsWith("--")))
        .Split(";\n", StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.StartsWith("CREATE TABLE") || s.StartsWith("ALTER TABLE"))
        .ToDictionary(s => string.Join(' ', s.Split(' ', 4).Take(3)));

    /// <summary>The widest class of Core.DAO whose class-level SqlName is the table.</summary>
    static object TableObject(string table)
    {
        Type t = typeof(DbSetup).Assembly.GetTypes()
            .Where(x => x.IsClass && !x.IsAbstract && !x.ContainsGenericParameters && x.GetCustomAttributes(typeof(SqlNameAttribute), false).Cast<SqlNameAttribute>().Any(a => a.SqlName == table))
            .OrderByDescending(x => x.GetProperties().Count(p => p.IsDefined(typeof(SqlNameAttribute))))
            .FirstOrDefault() ?? throw new Exception("No table class or schema for " + table);
        return RuntimeHelpers.GetUninitializedObject(t);
    }
}

/// <summary>
/// A database whose name the code holds (SqlConnections.OpenMain: Web_Members, OpenBlob:
/// analogue_tacho, OpenNdb: ndb). Only the tables made here are dropped at the end.
/// </summary>
public class FixedDb : TestDb
{
    readonly List<string> _made = new();

    public FixedDb(string name) : base(name) { }

    public new void Create(params string[] tables)
    {
        _made.AddRange(tables);
        base.Create(tables);
    }

    public override void Dispose()
    {
        using var sql = Open();
        foreach (string t in _made)
            sql.ExecNon("DROP TABLE IF EXISTS `" + t + "`");
    }
}

/// <summary>The three fixed databases, shared by the test classes of the "Web_Members" collection.</summary>
public sealed class MainDb : IDisposable
{
    public readonly FixedDb Main = new("Web_Members"), Blob = new("analogue_tacho"), Ndb = new("ndb");

    public void Dispose()
    {
        Main.Dispose();
        Blob.Dispose();
        Ndb.Dispose();
    }
}

[CollectionDefinition("Web_Members")]
public class MainCollection : ICollectionFixture<MainDb> { }
