/*
 * Seeds GFP tables in a TestDb and checks how a Message gets points and a value for an alarm. The
 * database is created in a field initializer, so every test gets its own; gfp.sql supplies the
 * table definitions, and tg_gfp_value is built from TgGfpValue's attributes. The seed rows give
 * AlPeriodDriveLimitExpired type D band 1 five points by default and eight for company C2.
 */
using VelvoVex.Core.DAO;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.DriversHours.Base;

namespace VelvoVex.Tachomaster.DriversHours.Tests;

/// <summary>
/// GFP points and value of an alarm, looked up on MariaDB in a database of this class's own
/// (TestDb). The value cache is process-wide, so all lookups stay here.
/// </summary>
public sealed class GfpTests : IDisposable
{
    readonly TestDb _db = new();
    readonly Sql _sql;

    public GfpTests()
    {
        _sql = _db.Open();
        // The script is split at semicolons and only the parts holding CREATE are run.
        foreach (var create in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gfp.sql")).Split(';').Where(q => q.Contains("CREATE")))
            _sql.ExecNon(create);
        _sql.ExecNon(SqlAtt.GetCreateTableQuery(new TgGfpValue(1, Run.Monday, 0m)));
        var code = (ulong)EAlarm.AlPeriodDriveLimitExpired;
        _sql.ExecNon("INSERT INTO tg_gfp VALUES (@0, @1, @2, @3)", code, "D", 1, 5);
        _sql.ExecNon("INSERT INTO tg_gfp_comp_points VALUES (@0, @1, @2, @3, @4)", "C2", code, "D", 1, 8);
        // Values take effect at set times: 100 before the alarm, 150 exactly at its 10:30 and 200
        // later; the test expects 100, so a value starting at the alarm time is not used.
        _sql.ExecNon("INSERT INTO tg_gfp_value VALUES (@0, @1, @2), (@0, @3, @4), (@0, @5, @6)",
            1, new DateTime(2024, 1, 1), 100, Run.At(0, 10, 30), 150, new DateTime(2025, 1, 1), 200);
    }

    public void Dispose()
    {
        _sql.Dispose();
        _db.Dispose();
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
        // Band 2 has no points row.
        var m = new Message(Run.At(0, 10, 30), EAlarm.AlDailyDriveLimitExpired, "D", 2);
        m.AddGfpPointsValue(_sql, "C1");
        Assert.Null(m.Gfp.Points);
        Assert.Null(m.Gfp.Value);

        Assert.Throws<Exception>(() => new Message(Run.Monday, EAlarm.AlNoDayRest).AddGfpPointsValue(_sql, "C1"));
    }
}
