/*
 * Exercises the BI helpers against the shared TestDb fixture. Each test creates only the tables it
 * needs, opens a connection, calls the helper and then checks the resulting rows with scalar
 * queries. The tests cover daemon logging, registry-driven flags and the image-location cache,
 * membership and unknown-driver inserts, parser positions, risk scores, lifetimes, API references
 * and memory use. Mail sending is checked with and without a failing insert, and event mail is
 * checked by capturing a whole SMTP dialogue on a loopback listener.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using VelvoVex.Core.DAO.BI;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.Tests;

public class BiRecordTests : IClassFixture<TestDb>
{
    readonly TestDb _db;
    public BiRecordTests(TestDb db) => _db = db;

    [Fact]
    public void DaemonLoggingWritesItsRowAndMarksStaleOnes()
    {
        _db.Create("daemon_processing", "daemon_processing_audit");
        // The 'old' row was last touched an hour ago and fails after 60 seconds, so 3600 > 60 and
        // WriteLog is expected to flag it stale.
        _db.Exec("INSERT INTO daemon_processing (daemon, comp_code, process, t_last, seconds_to_fail) VALUES ('old', 'x', 'p', NOW() - INTERVAL 1 HOUR, 60)");
        using var sql = _db.Open();
        DaemonLogging.WriteLog(sql, "parser", "ALL", "main", "1.2");
        // The second write for the same daemon must update the existing row rather than add one,
        // so one row remains and it carries version 1.3 and this process's id.
        DaemonLogging.WriteLog(sql, "parser", "ALL", "main", "1.3");

        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM daemon_processing WHERE daemon = 'parser'"));
        Assert.Equal("1.3", sql.ExecScString("SELECT version FROM daemon_processing WHERE daemon = 'parser'"));
        Assert.Equal(Environment.ProcessId, sql.ExecScInt("SELECT server_pid FROM daemon_processing WHERE daemon = 'parser'"));
        Assert.True(sql.ExecScBool("SELECT stale FROM daemon_processing WHERE daemon = 'old'"));
        // Two writes are expected to leave exactly one audit row.
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM daemon_processing_audit"));
        // A comp_code of 21 characters must make WriteLog throw.
        Assert.Throws<Exception>(() => DaemonLogging.WriteLog(sql, "parser", new string('e', 21), "main", "1"));
    }

    [Fact]
    public void RegistrySwitchesMembershipAndUnknownDrivers()
    {
        _db.Create("registry", "membership", "tg_unknown_drivers");
        using var sql = _db.Open();

        // With no registry row the flag reads false, and the very next call sees the inserted '1'
        // without any cache being cleared.
        Assert.False(MaintenanceFlag.AreWeOnMaintenance(sql, null, false, false));
        _db.Exec("INSERT INTO registry (key_name, value) VALUES ('rt/maintenance_flag', '1')");
        Assert.True(MaintenanceFlag.AreWeOnMaintenance(sql, null, false, false));

        // The cache is cleared before every read here so that each call reflects the registry row
        // as it was just set or updated.
        WriteImgLocationCache.Clear();
        // With no registry row, dbms05 is returned and also written back to the registry, as the
        // next assertion shows.
        Assert.Equal(EImgLocation.dbms05, WriteImgLocationCache.GetImgLocation(sql));
        Assert.Equal("dbms05", sql.ExecScString("SELECT value FROM registry WHERE key_name = '/tgm/img_storage_location'"));
        sql.ExecNon("UPDATE registry SET value = 'dbms04' WHERE key_name = '/tgm/img_storage_location'");
        WriteImgLocationCache.Clear();
        Assert.Equal(EImgLocation.dbms04, WriteImgLocationCache.GetImgLocation(sql));
        sql.ExecNon("UPDATE registry SET value = 'nowhere' WHERE key_name = '/tgm/img_storage_location'");
        WriteImgLocationCache.Clear();
        // A registry value that is not a known location makes GetImgLocation throw.
        Assert.Throws<Exception>(() => WriteImgLocationCache.GetImgLocation(sql));

        // Calling the check twice must still leave a single row with status live and country GBR.
        BI.Membership.CheckMembership(sql, "BR1", "DIG");
        BI.Membership.CheckMembership(sql, "BR1", "DIG");
        Assert.Equal("live", sql.ExecScString("SELECT membership_status FROM membership WHERE comp_code = 'BR1' AND service_code = 'DIG' AND country_code = 'GBR'"));
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM membership"));

        var drivers = new TgUnknownDriversCollection();
        // Names are expected to be trimmed, with the first letter upper-cased and the rest
        // lower-cased: "  jOHN  " becomes "John". A '?' is dropped but an apostrophe is kept, so
        // "o'neil?" becomes "O'neil".
        drivers.Add("DB1", "  jOHN  ", "o'neil?");
        drivers.Add(new TgUnknownDrivers("DB2", "ann", "lee"));
        using var par = _db.Open();
        // Insert takes two connections, so a second one is opened for it.
        drivers.Insert(sql, par);
        Assert.Equal("John", sql.ExecScString("SELECT c_name FROM tg_unknown_drivers WHERE card_no_short = 'DB1'"));
        Assert.Equal("O'neil", sql.ExecScString("SELECT s_name FROM tg_unknown_drivers WHERE card_no_short = 'DB1'"));
        Assert.Equal(2, sql.ExecScInt("SELECT COUNT(*) FROM tg_unknown_drivers"));
        // Every word is capitalised, not only the first.
        Assert.Equal("Mary Ann", TgUnknownDrivers.GetNiceName("MARY ANN"));
    }

    [Fact]
    public void ParserPositionsAreReadSetAndDeleted()
    {
        _db.Create("parser_pos", "daemon_processing");
        _db.Exec("INSERT INTO daemon_processing (daemon, comp_code, process) VALUES ('a', 'x', 'p'), ('b', 'x', 'p'), ('c', 'x', 'p')");
        using var sql = _db.Open();
        // With no stored position, the value comes from the id column of the named table (three
        // rows give 3) and is persisted in parser_pos.
        ParserPos pos = ParserPosManager.GetPositionAtEndOfLastRead(sql, sql, "mod", "i1", "daemon_processing", "id");
        Assert.Equal(3, pos.EndLastParseValue);
        Assert.Equal(3, sql.ExecScInt("SELECT end_last_parse_value FROM parser_pos WHERE module = 'mod'"));

        pos.EndLastParseValue = 10;
        // SetPosition overwrites the existing row, so a fresh read gives 10 and the row count
        // stays at 1.
        ParserPosManager.SetPosition(sql, pos);
        Assert.Equal(10, ParserPosManager.GetPositionAtEndOfLastRead(sql, sql, "mod", "i1", "daemon_processing", "id").EndLastParseValue);
        Assert.Equal(1, sql.ExecScInt("SELECT COUNT(*) FROM parser_pos"));
        ParserPosManager.Delete(sql, pos);
        Assert.Equal(0, sql.ExecScInt("SELECT COUNT(*) FROM parser_pos"));
        // SetPosition after a Delete inserts the row again.
        ParserPosManager.SetPosition(sql, pos);
        Assert.Equal(10, sql.ExecScInt("SELECT end_last_parse_value FROM parser_pos WHERE module = 'mod'"));
    }

    [Fact]
    public void ScoresLifeTimesReferencesAndMemory()
    {
        // By default the score is clamped to 0..100: 120 gives 100 and -3 gives 0. A third
        // argument of false keeps 120.
        Assert.Equal(100m, new RiskScore(120, false).Score);
        Assert.Equal(120m, new RiskScore(120, false, false).Score);
        Assert.Equal(0m, new RiskScore(-3, false).Score);
        // Bound rounds to one decimal place, so 12.35 becomes 12.4.
        Assert.Equal(12.4m, RiskScore.Bound(12.35m));
        Assert.True(RiskScore.ScoreIllegal > RiskScore.ScoreMax);
        // The illegal flag yields ScoreIllegal whatever the value. It compares above ScoreMax, so
        // sorting puts it last, yet its displayed Score is 100.
        Assert.Equal(RiskScore.ScoreIllegal, new RiskScore(5, true));
        Assert.NotEqual(RiskScore.ScoreMax, RiskScore.ScoreIllegal);
        var sorted = new List<RiskScore> { RiskScore.ScoreIllegal, new RiskScore(40, false), RiskScore.ScoreZero };
        sorted.Sort();
        Assert.Equal(new[] { 0m, 40m, 100m }, sorted.Select(x => x.Score));

        var t = new DateTime(2024, 1, 31);
        // A lower-case 'm' means months and clamps to the month's end (31 January plus one month
        // is 29 February 2024). 'w' means weeks, so 2w is 14 days, and 'H' means hours.
        Assert.Equal(new DateTime(2024, 2, 29), RtLifeTime.Add(t, "1m"));
        Assert.Equal(new DateTime(2024, 2, 14), RtLifeTime.Add(t, "2w"));
        Assert.Equal(t.AddHours(36), RtLifeTime.Add(t, "36H"));
        // The 'i' unit and TimeSpan.MaxValue both give DateTime.MaxValue instead of overflowing.
        Assert.Equal(DateTime.MaxValue, RtLifeTime.Add(t, "1i"));
        Assert.Equal(DateTime.MaxValue, RtLifeTime.Add(t, new RtLifeTime(TimeSpan.MaxValue).LifeTime));
        Assert.Equal(t.AddDays(2), new RtLifeTime(TimeSpan.FromDays(2)).Add(t));
        // A non-numeric amount such as "xd" throws.
        Assert.Throws<Exception>(() => RtLifeTime.Add(t, "xd"));
        // Formatting uses the largest unit that fits whole: 3 days gives "3d", 90 minutes gives
        // "90M" (upper-case M for minutes) and MaxValue gives "i".
        Assert.Equal(("3d", "90M", "i"), (new RtLifeTime(TimeSpan.FromDays(3)).LifeTime, new RtLifeTime(TimeSpan.FromMinutes(90)).LifeTime, new RtLifeTime(TimeSpan.MaxValue).LifeTime));

        // A JSON round trip keeps all four fields and leaves audit_id null.
        ApiReference api = ApiReference.Get_FromJson(ApiReference.Get_FromAPI("name", "acc", "vendor", "ref").ToJson());
        Assert.Equal(("name", "acc", "vendor", "ref", (string)null), (api.api_name, api.api_account, api.api_vendor, api.api_reference, api.audit_id));
        // A string that isn't JSON becomes the audit_id, with a "Parent_" prefix removed when
        // present.
        Assert.Equal("123", ApiReference.Get_FromJson("Parent_123").audit_id);
        Assert.Equal("abc", ApiReference.Get_FromJson("abc").audit_id);
        // An anonymous reference built with true carries kiosk "1".
        Assert.Equal("1", ApiReference.Get_FromJson(ApiReference.Get_FromRTWSAnonymous(true).ToJson()).kiosk);

#pragma warning disable CS0612
        // CS0612 is the warning for an [Obsolete] member, so it is switched off just around this
        // call.
        MemoryUse mu = MemoryUse.GetMemoryUse();
#pragma warning restore CS0612
        Assert.Equal(Environment.ProcessId, mu.ProcessID);
        Assert.True(mu.ResidentBytes > 0 && mu.TotalBytes >= mu.ResidentBytes);
    }

    [Fact]
    public void SendRtMailWritesMailAndTextOrRollsBack()
    {
        _db.Create("rt_mail", "rt_mail_text");
        using var sql = _db.Open();
        // The vars are expected as an ordered, URL-encoded query string ("a b" becomes a%20b). The
        // mail row is expected to land in folder inbox with state new.
        SendRtMail.Send(sql, "FROMC", "TOC", "Card", RtMail.EService.tachomaster, "Office", "The card is corrupt", fromMem: 5, toMem: 6,
            tokenBody: SendRtMail.ETextToken.CORRUPT_DRIVERS_CARD_MESSAGE,
            vars: SendRtMail.GetVars(new SendRtMail.VarNameValue(SendRtMail.EVarName.mem_code, 6), new SendRtMail.VarNameValue(SendRtMail.EVarName.image, "a b")),
            useTransactions: true);
        Assert.Equal("mem_code=6&image=a%20b", sql.ExecScString("SELECT vars FROM rt_mail_text WHERE text_content = 'The card is corrupt'"));
        Assert.Equal("CORRUPT_DRIVERS_CARD_MESSAGE", sql.ExecScString("SELECT token FROM rt_mail_text WHERE text_content = 'The card is corrupt'"));
        Assert.Equal("TOC|6|inbox|FROMC|5|tachomaster|new", sql.ExecScString("SELECT CONCAT_WS('|', to_comp, to_mem, folder, from_comp, from_mem, service, state) FROM rt_mail " +
            "WHERE text_id = (SELECT text_id FROM rt_mail_text WHERE text_content = 'The card is corrupt')"));

        // Dropping rt_mail makes the second insert fail. With transactions on, the already-written
        // text row is rolled back, and the error is recorded in RTException's items instead of
        // being thrown.
        sql.ExecNon("DROP TABLE rt_mail");
        SendRtMail.Send(sql, "FROMC", "TOC", "Lost", RtMail.EService.tachomaster, "Office", "never stored", useTransactions: true);
        Assert.Equal(0, sql.ExecScInt("SELECT COUNT(*) FROM rt_mail_text WHERE text_content = 'never stored'"));
        Assert.Contains(RTException.GetExceptionItems(), x => x.sMessage.Contains("rt_mail"));
    }

    [Fact]
    public async Task EventMailGoesThroughSmtpToTheConfiguredServer()
    {
        // The mailer type is reached by reflection, and its static SmtpServer field is pointed at
        // loopback so that the mail reaches the local listener.
        Type mailer = typeof(EventBase).Assembly.GetType("VelvoVex.Core.DAO.BI.SendMailExternal")!;
        mailer.GetField("SmtpServer")!.SetValue(null, "127.0.0.1");
        var listener = new TcpListener(IPAddress.Loopback, 25);
        listener.Start();
        try
        {
            // Receive starts before the mail is sent, so an accept is already pending when the
            // client connects.
            Task<string> received = Receive(listener);
            new EventBase("EV1", 1, 2, 3, "detail", "text", Interface.EService.dcrs3, default, DateTime.UtcNow, "").SendEventMail("hello-event");
            // The timeout makes the test fail rather than hang if no message arrives.
            string dialogue = await received.WaitAsync(TimeSpan.FromSeconds(30));
            Assert.Contains("RCPT TO:<events@mail.example>", dialogue);
            Assert.Contains("Subject: DCRS3 Event", dialogue);
            // The body may arrive as plain text or Base64-encoded, depending on the transfer
            // encoding chosen.
            Assert.True(dialogue.Contains("hello-event") || dialogue.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("hello-event"))));
        }
        finally
        {
            listener.Stop();
        }
    }

    /// <summary>A one-message SMTP receiver: answers each command and returns all it was sent up to the message's end.</summary>
    static async Task<string> Receive(TcpListener listener)
    {
        using TcpClient client = await listener.AcceptTcpClientAsync();
        using NetworkStream stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        // Replies use CRLF line endings and AutoFlush, so each response reaches the client before
        // the next command is read.
        var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
        var all = new StringBuilder();
        await writer.WriteLineAsync("220 test");
        // Once DATA has been accepted, lines are message content rather than commands, until a
        // line holding a single dot ends the message.
        bool data = false;
        string line;
        while ((line = await ReadLine(reader)) != null)
        {
            all.AppendLine(line);
            if (data)
            {
                if (line == ".") { await writer.WriteLineAsync("250 queued"); break; }
                continue;
            }
            // Commands are compared case-insensitively, and every command other than DATA is
            // answered 250.
            string cmd = line.ToUpperInvariant();
            if (cmd.StartsWith("DATA")) { data = true; await writer.WriteLineAsync("354 go on"); }
            else await writer.WriteLineAsync("250 ok");
        }
        return all.ToString();

        // The client may close the connection early.
        static async Task<string> ReadLine(StreamReader r)
        {
            // An IOException from an early close ends the loop like end of stream, so the dialogue
            // gathered so far is still returned.
            try { return await r.ReadLineAsync(); }
            catch (IOException) { return null; }
        }
    }
}
