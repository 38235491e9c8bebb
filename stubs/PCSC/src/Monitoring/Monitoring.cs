// Stand-in for the PC/SC smart-card library's reader monitor (namespace PCSC.Monitoring, not served
// here), written from its callers. It watches the stand-in's one reader (see StandInCard) and raises
// CardInserted / CardRemoved when the card image appears or goes.
using PCSC.Exceptions;

namespace PCSC.Monitoring;

public class CardStatusEventArgs : EventArgs
{
    public CardStatusEventArgs(string readerName)
    {
        ReaderName = readerName;
    }

    public string ReaderName { get; }
}

public interface ISCardMonitor : IDisposable
{
    event EventHandler<CardStatusEventArgs> CardInserted;
    event EventHandler<CardStatusEventArgs> CardRemoved;
    event EventHandler<PCSCException> MonitorException;
    void Start(string[] readerNames);
    SCRState GetCurrentState(int index);
    void Cancel();
}

public interface IMonitorFactory
{
    ISCardMonitor Create(SCardScope scope);
    void Release(ISCardMonitor monitor);
}

public class MonitorFactory : IMonitorFactory
{
    public static IMonitorFactory Instance { get; } = new MonitorFactory();

    /// <summary>
    /// The scope argument is ignored in this stub; the library's factory establishes a context in
    /// that scope for the monitor.
    /// </summary>
    public ISCardMonitor Create(SCardScope scope) => new SCardMonitor();

    public void Release(ISCardMonitor monitor) => monitor.Cancel();
}

internal sealed class SCardMonitor : ISCardMonitor
{
    private string[] readers = [];
    private bool present;
    private Timer? timer;

    public event EventHandler<CardStatusEventArgs> CardInserted;
    public event EventHandler<CardStatusEventArgs> CardRemoved;
#pragma warning disable CS0067 // watching a file has no failure to report
    public event EventHandler<PCSCException> MonitorException;
#pragma warning restore CS0067

    public void Start(string[] readerNames)
    {
        readers = readerNames;
        present = StandInCard.Present;
        // This stub checks the image file every 250 ms, where the library waits on reader status
        // changes from the resource manager.
        timer = new Timer(_ => Poll(), null, 250, 250);
    }

    public SCRState GetCurrentState(int index) =>
        index >= readers.Length || readers[index] != StandInCard.ReaderName ? SCRState.Unknown
        : StandInCard.Present ? SCRState.Present : SCRState.Empty;

    private void Poll()
    {
        bool now = StandInCard.Present;
        if (now == present) return;
        present = now;
        foreach (var name in readers.Where(r => r == StandInCard.ReaderName))
            (now ? CardInserted : CardRemoved)?.Invoke(this, new CardStatusEventArgs(name));
    }

    public void Cancel()
    {
        timer?.Dispose();
        timer = null;
    }

    public void Dispose() => Cancel();
}
