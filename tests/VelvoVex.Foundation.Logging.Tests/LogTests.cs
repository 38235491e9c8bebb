/*
 * Checks that Log writes a start line, timestamped entries and an end line into the chosen folder,
 * that closing it stops writing until LogToFile is set again, and that SimpleLog appends plain or
 * timestamped lines with format arguments expanded.
 */
using VelvoVex.Foundation.Logging;

namespace VelvoVex.Foundation.Logging.Tests;

public class LogTests
{
    [Fact]
    public void LogAndSimpleLogWriteTheirLinesIntoTheChosenFolder()
    {
        var dir = Directory.CreateTempSubdirectory("tmlog").FullName + "/";

        Log.log = new Log(true, "app.log", true, dir);
        Log.logEvent("hello");
        Log.log.CloseLog();
        // After CloseLog this entry is not written, so the file keeps three lines.
        Log.logEvent("after close");
        var lines = File.ReadAllLines(dir + "app.log");
        Assert.Equal(3, lines.Length);
        Assert.EndsWith(": =================File Log Started=================", lines[0]);
        Assert.Matches(@"^\d{4}-\d\d-\d\d_\d\d:\d\d:\d\d: hello$", lines[1]);
        Assert.EndsWith(": File Log Ended", lines[2]);
        Log.log.LogToFile = true;
        Log.logEvent("again");
        Log.log.LogToFile = false;
        // Once LogToFile is back on, writing resumes; "again" lands at index 4, after the three
        // lines above and one more.
        Assert.EndsWith(": again", File.ReadAllLines(dir + "app.log")[4]);

        // The last argument, false, leaves lines unstamped; the stamped.log case below passes
        // true.
        var simple = new SimpleLog(dir + "simple.log", false, false);
        simple.Append("one");
        simple.Append("{0} and {1}", 2, 3);
        Assert.Equal(new[] { "one", "2 and 3" }, File.ReadAllLines(dir + "simple.log"));

        new SimpleLog(dir + "stamped.log", false, true).Append("x");
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d: x$", File.ReadAllText(dir + "stamped.log").TrimEnd());
        Directory.Delete(dir, true);
    }
}
