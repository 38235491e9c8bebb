// Stand-in for the PC/SC smart-card library (namespace PCSC, not served here): a connection to the
// card in a reader. Commands go to the stand-in's card (see StandInCard).
namespace PCSC;

public class SCardReader : IDisposable
{
    private readonly ISCardContext context;
    private StandInCard? card;
    private SCardProtocol protocol;

    public SCardReader(ISCardContext context)
    {
        this.context = context;
    }

    public string ReaderName { get; private set; }

    public SCardError Connect(string readerName, SCardShareMode mode, SCardProtocol preferredProtocols)
    {
        card = null;
        if (context == null || !context.IsValid()) return SCardError.InvalidHandle;
        if (readerName != StandInCard.ReaderName) return SCardError.UnknownReader;

        ReaderName = readerName;
        card = StandInCard.Current;
        protocol = preferredProtocols.HasFlag(SCardProtocol.T1) ? SCardProtocol.T1 : SCardProtocol.T0;
        return card == null ? SCardError.NoSmartcard : SCardError.Success;
    }

    public SCardError Status(out string[] readerNames, out SCardState state, out SCardProtocol activeProtocol, out byte[] atr)
    {
        readerNames = [ReaderName];
        activeProtocol = protocol;
        atr = StandInCard.Atr;
        var error = Check();
        state = error == SCardError.Success ? SCardState.Specific : SCardState.Absent;
        return error;
    }

    /// <summary>Sends one command APDU; <paramref name="receiveBuffer"/> comes back holding the response, status word last.</summary>
    public SCardError Transmit(byte[] sendBuffer, ref byte[] receiveBuffer)
    {
        var error = Check();
        if (error != SCardError.Success) return error;

        var response = card!.Process(sendBuffer);
        if (response.Length > receiveBuffer.Length) return SCardError.InsufficientBuffer;
        receiveBuffer = response;
        return SCardError.Success;
    }

    // A card taken out (or swapped) since Connect leaves this connection dead.
    private SCardError Check() =>
        card == null ? SCardError.InvalidHandle
        : !ReferenceEquals(card, StandInCard.Current) ? SCardError.RemovedCard
        : SCardError.Success;

    public void Dispose() => card = null;
}
