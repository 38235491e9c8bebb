/*
 * Covers the BusinessIntelligence helpers: mode-switch parsing and mode events, site encoding, the
 * company registry with its dictionary fallback, the linked-day flags built from company columns
 * and registry keys, and EmploymentTester's view of parsed employment periods. The database tests
 * set up their tables and rows through the shared TestDb fixture and then read them back with the
 * helpers.
 */
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.Tests;

public class BusinessIntelligenceTests : IClassFixture<TestDb>
{
    readonly TestDb _db;
    public BusinessIntelligenceTests(TestDb db) => _db = db;

    [Fact]
    public void ModeSwitchesEventsStoriesAndSiteEncoding()
    {
        var minute = new DateTime(2024, 5, 1, 10, 15, 33);
        // Each token is a mode letter followed by a seconds offset within the minute. R40 at
        // 10:15:33 gives 10:15:40, and the upper-case letter marks a repeat; 'd' is drive and 'a'
        // is poa.
        List<ModeSwitch> sw = ModeTranslation.ModeSwitchStringList2ModeSwitchList("R40,d5,a07", minute, CardSlotNumberCode.CoDriver, ECrew.duel, 12.5m, ETerminalType.digiDL, 7);
        Assert.Equal((ETachoMode.rest, true, new DateTime(2024, 5, 1, 10, 15, 40)), (sw[0].Mode, sw[0].Repeat, sw[0].T));
        Assert.Equal((ETachoMode.drive, false, 5), (sw[1].Mode, sw[1].Repeat, sw[1].Seconds));
        Assert.Equal(ETachoMode.poa, sw[2].Mode);
        sw.Sort();
        // Sorting orders the switches by seconds, and the leading zero of "a07" is not written
        // back.
        Assert.Equal("d5,a7,R40", ModeTranslation.ModeSwitchList2RawStringList(sw));
        // An unknown mode character throws.
        Assert.Throws<Exception>(() => ModeTranslation.ModeChar2ModeEnum('x', out _));

        var t0 = new DateTime(2024, 5, 1, 10, 15, 20);
        var ev = new ModeEvent(ETachoMode.drive, t0, null, CardSlotNumberCode.CoDriver, ECrew.duel, null, 1.5m, 42, false, ETerminalType.digiDL, 9L, 0, 0);
        // StartMinute truncates the start to the minute, and Length stays zero until SetEnd is
        // called.
        Assert.Equal(new DateTime(2024, 5, 1, 10, 15, 0), ev.StartMinute);
        Assert.Equal(TimeSpan.Zero, ev.Length);
        ev.SetEnd(t0.AddSeconds(90.7));
        // LengthSecs keeps whole seconds only: an end 90.7 s later gives 90.
        Assert.Equal((90, "d", "1", 1), (ev.LengthSecs, ev.C0, ev.C1, ev.C2));
        Assert.Equal(ev.End, ev.Clone().End);
        // Clone keeps the end, while the copy constructor leaves End null.
        Assert.Null(new ModeEvent(ev).End);
        // The two events differ in mode, slot, crew, speed and more, yet still compare equal, so
        // equality does not depend on those fields.
        Assert.Equal(ev, new ModeEvent(ETachoMode.rest, t0, null, CardSlotNumberCode.Driver, ECrew.single, null, null, 1, false, ETerminalType.digiDL, null, 0, 0));

        var story = new ModeActivityStory(ev);
        Assert.Equal((ETachoMode.drive, t0, "1", "1", (byte)1), (story.Mode, story.T, story.C5, story.C1, story.C2));

        // The logic, source and act are packed into one int with the act in the low bits. Decoding
        // the int gives the three parts back, and an act of 0x10000 does not fit and throws.
        var en = new SiteEn(ELogic.by_default, ESource.card, 0x34);
        Assert.Equal(0x120034, en.siteEn);
        var back = new SiteEn(0x120034);
        Assert.Equal((ELogic.by_default, ESource.card, 0x34), (back.logic, back.source, back.siteAct));
        Assert.Throws<Exception>(() => new SiteEn(ELogic.by_client, ESource.chart, 0x10000));
    }

    [Fact]
    public void CompanyRegistryFallsBackToDictionaryAndFeedsLinkedDayFlags()
    {
        _db.Create("company", "company_reg", "company_reg_dict");
        _db.Exec("INSERT INTO company (comp_code, tg_auto_correct_night_out, tg_auto_correct_act_length) VALUES ('BI1', 1, 20)",
            "INSERT INTO company_reg_dict (key_name, default_value) VALUES ('tm/parse/linked_day_warning', '0'), ('tm/parse/night_out_rest_only', 'true'), ('tm/parse/fix_manual_entries', 'yes'), ('k/int', '30')",
            "INSERT INTO company_reg (comp_code, key_name, value) VALUES ('BI1', 'tm/parse/linked_day_warning', 'T')");
        using var sql = _db.Open();

        // A company_reg row overrides the dictionary. A key found only in company_reg_dict reports
        // FromDefault, and a key missing from both throws.
        Assert.False(CompReg.Get(sql, "BI1", "tm/parse/linked_day_warning").FromDefault);
        Assert.True(CompReg.Get(sql, "BI1", "k/int").FromDefault);
        Assert.Equal(30, CompReg.Get_i(sql, "BI1", "k/int"));
        Assert.Throws<Exception>(() => CompReg.Get(sql, "BI1", "no/such/key"));

        // Set writes the value as text into company_reg.
        CompReg.Set(sql, "BI1", "k/int", 45, 7);
        Assert.Equal(45, CompReg.Get_i(sql, "BI1", "k/int"));
        Assert.Equal("45", sql.ExecScString("SELECT value FROM company_reg WHERE comp_code = 'BI1' AND key_name = 'k/int'"));
        CompReg.Set(sql, "BI1", "tm/parse/night_out_rest_only", true);   // equal to the default: nothing written
        Assert.Equal(0, sql.ExecScInt("SELECT COUNT(*) FROM company_reg WHERE key_name = 'tm/parse/night_out_rest_only'"));

        // The flags merge company columns with registry values: 20 becomes 20 minutes, 'T' and
        // 'true' read as true, and 'yes' reads as false. An unknown company throws.
        LinkedDaysFlags f = LinkedDaysFlags.Get(sql, "BI1");
        Assert.Equal((true, TimeSpan.FromMinutes(20), true, true, false), (f.CorrectLinkedDays, f.CorrectActLength, f.LinkDaysWarnings, f.FireOnRestOnly, f.FixManualEntries));
        Assert.Throws<Exception>(() => LinkedDaysFlags.Get(sql, "NONE"));
    }

    [Fact]
    public void EmploymentTesterReadsParsedPeriods()
    {
        _db.Create("employment_parsed");
        _db.Exec("INSERT INTO employment_parsed (mem_code, comp_code, start_date, start_date_presentation, finish_date) VALUES " +
            "(5, 'BI1', '2024-03-01', '2024-02-02', '2024-03-31'), (5, 'BI1', '2024-05-01', '2024-05-01', NULL), (6, 'BI1', '2020-01-01', NULL, NULL), " +
            "(7, 'BI1', '2024-01-01', '2024-01-01', '2024-12-31'), (7, 'BI1', '2024-03-01', '2024-03-01', '2024-04-30')");
        using var sql = _db.Open();
        var inc = new EmploymentTester(sql, 5, EmploymentTester.EIncludePresentation.includePresentation);
        var exc = new EmploymentTester(sql, 5, EmploymentTester.EIncludePresentation.excludePresentation);

        Assert.Equal(2, inc.Count());
        // The first presentation start and the first start come from the earliest period, and the
        // open second period leaves the last finish null.
        Assert.Equal((new DateTime(2024, 2, 2), new DateTime(2024, 3, 1), (DateTime?)null), (inc.StartFirstEmploymentPresentation, inc.StartFirstEmployment, inc.FinishLastEmployment));
        // 10 February falls between the presentation start and the real start. It counts as
        // employed only when presentation is included, and then inPresentation is set.
        Assert.Equal(EmploymentTester.EEmployed.yes_Employed, inc.IsEmployed(new DateTime(2024, 2, 10), out bool inPresentation));
        Assert.True(inPresentation);
        Assert.Equal(EmploymentTester.EEmployed.no_Before, exc.IsEmployed(new DateTime(2024, 2, 10)));
        // 15 April lies between the 31 March finish and the 1 May restart.
        Assert.Equal(EmploymentTester.EEmployed.no_Between, exc.IsEmployed(new DateTime(2024, 4, 15)));
        Assert.Equal(EmploymentTester.EEmployed.yes_Employed, exc.IsEmployed(new DateTime(2025, 1, 1)));
        // A member with no rows reports no_NoEmployment.
        Assert.Equal(EmploymentTester.EEmployed.no_NoEmployment, new EmploymentTester(sql, 99, EmploymentTester.EIncludePresentation.includePresentation).IsEmployed(DateTime.Today));

        // The latest start on or before 1 June is 1 May, which is 31 days earlier.
        Assert.Equal(new DateTime(2024, 5, 1), exc.StartEmploymentBefore(new DateTime(2024, 6, 1)));
        Assert.Equal(31, exc.DaysSinceStartEmploymentBefore(new DateTime(2024, 6, 1)));
        // The latest finish before 10 April is 31 March.
        Assert.Equal(new DateTime(2024, 3, 31), exc.FinishEmploymentBefore(new DateTime(2024, 4, 10)));

        // A period that ends later than the latest-starting one still covers the day after that one's finish.
        Assert.Equal(EmploymentTester.EEmployed.yes_Employed, new EmploymentTester(sql, 7, EmploymentTester.EIncludePresentation.excludePresentation).IsEmployed(new DateTime(2024, 6, 1)));
        // Without a presentation start, the presentation mode falls back to the start.
        Assert.Equal(EmploymentTester.EEmployed.no_Before, new EmploymentTester(sql, 6, EmploymentTester.EIncludePresentation.includePresentation).IsEmployed(new DateTime(2019, 12, 1)));
    }
}
