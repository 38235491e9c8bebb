using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Foundation.BaseException.Tests;

public class VeldeLioTests
{
    [Fact]
    public void AddsByLevelMergesRepeatsCountsAndClears()
    {
        VeldeLio.ClearAll();

        _ = new VeldeLio("disk full");
        _ = new VeldeLio("slow query", EExceptLevel.warning);
        _ = new VeldeLio("started", EExceptLevel.info);
        _ = new VeldeLio("not logged", false);

        Assert.Equal(1, VeldeLio.CountError);
        Assert.Equal(1, VeldeLio.CountWarning);
        Assert.Equal(1, VeldeLio.Count(EExceptLevel.info));
        Assert.Equal(3, VeldeLio.CountAll);

        // A repeat of the same text within the same second merges into the first entry's trace,
        // even when it comes at another level (retried should the two calls straddle a second).
        TException first = null;
        for (int i = 0; i < 3 && VeldeLio.CountAll != 1; i++)
        {
            VeldeLio.ClearAll();
            VeldeLio.AddException("repeat", EExceptLevel.error, "first");
            VeldeLio.AddException("repeat", EExceptLevel.warning, "second");
            first = VeldeLio.GetExceptionItems(EExceptLevel.error).Single();
        }
        Assert.Equal(1, VeldeLio.CountAll);
        Assert.Equal(0, VeldeLio.CountWarning);
        Assert.Contains("first", first.sTraceback);
        Assert.Contains("second", first.sTraceback);

        // The plain-message overload never merges.
        VeldeLio.AddException("plain");
        VeldeLio.AddException("plain");
        Assert.Equal(2, VeldeLio.GetExceptionItems(EExceptLevel.error).Count(e => e.sMessage == "plain"));

        VeldeLio.Clear(EExceptLevel.error);
        Assert.Equal(0, VeldeLio.CountError);
        VeldeLio.ClearAll();
        Assert.Equal(0, VeldeLio.CountAll);
        Assert.Empty(VeldeLio.GetExceptionItems());
    }
}
