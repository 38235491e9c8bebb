/*
 * Integration tests for jobs that open their own connections, run against seeded databases. MainDb
 * supplies the main and ndb databases, and TestDb a per-company database whose host and name go
 * into the company row. Each test creates only the tables it needs, inserts rows, then checks what
 * the job returns or writes. The constructor resets the static CompRegDefault.MaxAge to zero
 * before every test.
 */
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Core.DAO.EarnedRecognition;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Tests;

/// <summary>Jobs that open their own connections through SqlConnections.OpenMain/OpenNdb/OpenPar.</summary>
[Collection("Web_Members")]
public class MainDbTests : IClassFixture<TestDb>
{
    readonly MainDb _fixed;
    readonly TestDb _par;

    public MainDbTests(MainDb fixedDbs, TestDb par)
    {
        _fixed = fixedDbs;
        _par = par;
        CompRegDefault.MaxAge = TimeSpan.Zero;
    }

    [Fact]
    public void RtConfigFallsBackToTheGlobalEntry()
    {
        _fixed.Main.Create("rt_config", "rt_config_dict");
        _fixed.Main.Exec("INSERT INTO rt_config_dict (item_key, dotnet_type) VALUES ('x/days', 'System.Int32'), ('x/name', 'System.String')",
            "INSERT INTO rt_config (comp_code, level_key, level_value, item_key, item_value) VALUES ('RC1', 'site', '4', 'x/days', '30'), ('', 'global', '', 'x/days', '14'), ('', 'global', '', 'x/name', 'abc')");
        // Site 4 has its own x/days of 30, site 5 has none and gets the global 14, and x/name
        // exists only globally; rt_config_dict types them as Int32 and String.
        Assert.Equal(30, RtConfigLogic.Get("RC1", "site", "4", "x/days"));
        Assert.Equal(14, RtConfigLogic.Get("RC1", "site", "5", "x/days"));
        Assert.Equal("abc", RtConfigLogic.Get("RC1", "site", "4", "x/name"));
    }

    [Fact]
    public void ModeAlgorithmFromStateCalibrationOrRegistration()
    {
        _fixed.Main.Create("tg_vehicle", "tg_vu_calibration");
        _fixed.Ndb.Create("rd_state");
        _fixed.Main.Exec("INSERT INTO tg_vehicle (comp_code, veh_code) VALUES ('MA1', 'AB09CAL'), ('MA1', 'AB62CDE'), ('MA1', 'LONGREG1')",
            "INSERT INTO tg_vu_calibration (comp_code, veh_code, calibration_purpose, odom_new_time) VALUES ('MA1', 'AB09CAL', 'Installation', '2010-05-01 08:00:00'), ('MA1', 'AB09CAL', 'Repair', '2015-01-01')");
        _fixed.Ndb.Exec("INSERT INTO rd_state (comp_code, veh_code) VALUES ('MA1', 'AB09CAL'), ('MA1', 'AB62CDE')");
        using var sqlMain = _fixed.Main.Open();
        // A null registration skips the vehicle lookup and passes null to the factory.
        ModeAlgorithm Algo(string veh) => ModeAlgorithmFactory.GetAlgoritm(sqlMain, veh == null ? null : TgVehicle.Select(sqlMain, "MA1", veh));

        ModeAlgorithm cal = Algo("AB09CAL");
        // Of the two calibration rows, the Installation one gives the activation time 2010-05-01
        // 08:00, hence ec2002 from calibration.
        Assert.Equal((EModeAlgorithm.ec2002, new DateTime(2010, 5, 1, 8, 0, 0), EModeAlgorithmSource.calibration), (cal.Algorithm, cal.ActivationT, cal.ActivationSource));
        // The factory also writes the chosen algorithm into the vehicle's rd_state row in ndb.
        Assert.Equal("ec2002", _fixed.Ndb.Open().ExecScString("SELECT mode_switch_algorithm FROM rd_state WHERE veh_code = 'AB09CAL'"));
        sqlMain.ExecNon("DELETE FROM tg_vu_calibration");
        // With the calibration rows deleted the source is still calibration, so later calls no
        // longer depend on tg_vu_calibration.
        Assert.Equal(EModeAlgorithmSource.calibration, Algo("AB09CAL").ActivationSource);

        ModeAlgorithm reg = Algo("AB62CDE");
        // The UK age identifier 62 marks a September 2012 registration, giving activation
        // 2012-09-01 and ec2011.
        Assert.Equal((EModeAlgorithm.ec2011, new DateTime(2012, 9, 1), EModeAlgorithmSource.reg_no), (reg.Algorithm, reg.ActivationT, reg.ActivationSource));
        // LONGREG1 does not follow that registration pattern and has no rd_state row: ec2011 with
        // an unknown source.
        Assert.Equal((EModeAlgorithm.ec2011, EModeAlgorithmSource.unknown), (Algo("LONGREG1").Algorithm, Algo("LONGREG1").ActivationSource));
        Assert.Equal(EModeAlgorithmSource.unknown, Algo(null).ActivationSource);
    }

    [Fact]
    public void HarshBrakeRateFromRegistryAndCompanyRegistry()
    {
        _fixed.Main.Create("registry", "company_reg", "company_reg_dict");
        // Global keys are harsh_break_rate and harsh_break_time; HB1's company key is
        // harsh_brake_rate.
        _fixed.Main.Exec("INSERT INTO registry (key_name, value) VALUES ('tg/metric/harsh_break_rate', '9'), ('tg/metric/harsh_break_time', '4')",
            "INSERT INTO company_reg (comp_code, key_name, value) VALUES ('HB1', 'tg/metric/harsh_brake_rate', '6.5')");
        using var sqlMain = _fixed.Main.Open();
#pragma warning disable CS0612
        // CS0612 is the obsolete-member warning; these static properties give the global registry
        // values 9 and 4.
        Assert.Equal((9d, 4d), (HarshBrakeMetrics.HarshBrakeRate, HarshBrakeMetrics.HarshBrakeTime));
#pragma warning restore CS0612
        HarshBrakeMetrics.DecellerationRate r = HarshBrakeMetrics.GetRate(sqlMain, "HB1");
        // HB1's company rate 6.5 replaces the global 9, while the time is HarshBrakeTime_Default
        // seconds, not the registry's 4.
        Assert.Equal((6.5, TimeSpan.FromSeconds(HarshBrakeMetrics.HarshBrakeTime_Default)), (r.Rate, r.Time));
    }

    [Fact]
    public void ChargeDriverTakesOneWeeklyPaymentForAnEmployedErDriver()
    {
        // Yesterday in UTC and the Monday of its week; m is that Monday as the expected date
        // string.
        DateTime day = DateTime.UtcNow.Date.AddDays(-1), monday = day.GetPrevMonday();
        string m = monday.ToString("yyyy-MM-dd");
        _fixed.Main.Create("company", "membership", "member", "site", "tg_vehicle", "tg_payment_object", "tg_payment", "tg_child_payment");
        _fixed.Main.ExecWith("INSERT INTO company (comp_code, service_country, db_host, db_name) VALUES ('PY1', 'GBR', @0, @1)", TestDb.Host, _par.Name);
        _fixed.Main.Exec("INSERT INTO membership (comp_code, service_code, membership_status, invoice_by, demo_expiry) VALUES ('PY1', 'ER', 'live', 'company', '2020-01-01')",
            "INSERT INTO member (mem_code, comp_code, site_no) VALUES (501, 'PY1', 2), (502, 'PY1', 2)",
            "INSERT INTO site (comp_code, site_no, tg_account_code) VALUES ('PY1', 2, 'ACC')",
            "INSERT INTO tg_vehicle (comp_code, veh_code, veh_rule) VALUES ('PY1', 'ERV1', 'eu'), ('PY1', 'NOER', 'none')",
            "INSERT INTO tg_payment_object (o_id, o_type, mem_code, comp_code) VALUES (71, 'member', 501, 'PY1')");
        // Payment object 71 belongs to member 501 and already has a tg_payment row for this week.
        _fixed.Main.ExecWith("INSERT INTO tg_payment (o_id, week_monday) VALUES (71, @0)", monday);
        _par.Create("tg_employ_map_p", "tg_vu_log");
        // Both drivers are employed on the day; 501 is logged in ERV1 (rule eu), 502 only in NOER
        // (rule none).
        _par.ExecWith("INSERT INTO tg_employ_map_p (mem_code, t, is_set) VALUES (501, @0, 1), (502, @0, 1)", day);
        _par.ExecWith("INSERT INTO tg_vu_log (comp_code, veh_code, mem_code, t) VALUES ('PY1', 'ERV1', 501, @0), ('PY1', 'NOER', 502, @0)", day.AddHours(10));

        var pay = new Payment("PY1", Payment.EPaymentOutOfScope.ValidOutOfScope, DateTime.MinValue);
        // With a live ER membership whose demo expiry is long past, the payment is not a demo.
        Assert.False(pay.Demo);
        // Four calls: 501 twice for the same day, 502 whose only vehicle has rule none, and 501
        // with the first date three years ahead; only one weekly charge results.
        pay.ChargeDriver(501, day, day);
        pay.ChargeDriver(501, day, day);
        pay.ChargeDriver(502, day, day);
        pay.ChargeDriver(501, day.AddDays(3 * 365), day);

        using var sqlMain = _fixed.Main.Open();
        Assert.Equal(1, pay.WeeksCharged);
        // The one child row holds service ER, object 71, the week's Monday, company PY1 and the
        // member's site 2.
        Assert.Equal($"ER|71|{m}|PY1|2", sqlMain.ExecScString("SELECT CONCAT_WS('|', service_code, o_id, DATE(week_monday), comp_code, site_no) FROM tg_child_payment"));
        Assert.Equal(1, sqlMain.ExecScInt("SELECT COUNT(*) FROM tg_child_payment"));
    }
}
