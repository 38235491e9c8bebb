using VelvoVex.Core.DAO;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.DriversHours.Base;

namespace VelvoVex.Tachomaster.DriversHours.Tests;

/// <summary>
/// GFP points and value of an alarm, looked up on MariaDB (TM_DB_HOST, TM_DB_USER, TM_DB_PASS) in
/// a database of this class's own. The value cache is process-wide, so all lookups stay here.
/// </summary>
public sealed class GfpTests : IDisposable
{
    static readonly string Host = Environment.GetEnvironmentVariable("TM_DB_HOST") ?? "127.0.0.1";
    static readonly string User = Environment.GetEnvironmentVariable("TM_DB_USER") ?? "tmtest";
    static readonly string Pass = Environment.GetEnvironmentVariable("TM_DB_PASS") ?? "tmtest";
    readonly string _db = "tm_dh_" + Guid.NewGuid().ToString("N").Substring(0, 12);
    readonly Sql _sql;

    public GfpTests()
    {
        using (var admin = new Sql(Host, "mysql", "latin1", User, Pass))
            admin.ExecNon("CREATE DATABASE " + _db);
        _sql = new Sql(Host, _db, "latin1", User, Pass);
        foreach (var create in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gfp.sql")).Split(';').Where(q => q.Contains("CREATE")))
            _sql.ExecNon(create);
        _sql.ExecNon(SqlAtt.GetCreateTableQuery(new TgGfpValue(1, Run.Monday, 0m)));
        var code = (ulong)EAlarm.AlPeriodDriveLimitExpired;
        _sql.ExecNon("INSERT INTO tg_gfp VALUES (@0, @1, @2, @3)", code, "D", 1, 5);
        _sql.ExecNon("INSERT INTO tg_gfp_comp_points VALUES (@0, @1, @2, @3, @4)", "C2", code, "D", 1, 8);
        _sql.ExecNon("INSERT INTO tg_gfp_value VALUES (@0, @1, @2), (@0, @3, @4), (@0, @5, @6)",
            1, new DateTime(2024, 1, 1), 100, Run.At(0, 10, 30), 150, new DateTime(2025, 1, 1), 200);
    }

    public void Dispose()
    {
        _sql.Dispose();
        using var admin = new Sql(Host, "mysql", "latin1", User, Pass);
        admin.ExecNon("DROP DATABASE IF EXISTS " + _db);
    }

    [Fact]
    public void AlarmGetsCompanyOrDefaultPoints_AndTheValueInForceBeforeIt()
    {
        Message Alarm() => Assert.Single(new Run(ERuleType.Eec).Days(1, "D330").Alarms);

        // Four and a half hours are passed at 10:30 by 60 minutes of driving: band 1.
        var m = Alarm();
        Assert.Equal("D", m.Gfp.Type);
        Assert.Equal(1, m.Gfp.Band);
        m.AddGfpPointsValue(_sql, "C1");
        Assert.Equal(5m, m.Gfp.Points);
        Assert.Equal(100m, m.Gfp.Value);
        Assert.Equal("'D',1,5.00,100.000000", m.Gfp.GetTgInfringe_Values());

        m = Alarm();
        m.AddGfpPointsValue(_sql, "C2");
        Assert.Equal(8m, m.Gfp.Points);
        Assert.Equal("D,8.00,100.000000", m.Gfp.GetTgStory_C7());
    }

    [Fact]
    public void MissingPoints_LeaveTheGfpWithoutAmounts()
    {
        var m = new Message(Run.At(0, 10, 30), EAlarm.AlDailyDriveLimitExpired, "D", 2);
        m.AddGfpPointsValue(_sql, "C1");
        Assert.Null(m.Gfp.Points);
        Assert.Null(m.Gfp.Value);

        Assert.Throws<Exception>(() => new Message(Run.Monday, EAlarm.AlNoDayRest).AddGfpPointsValue(_sql, "C1"));
    }
}
