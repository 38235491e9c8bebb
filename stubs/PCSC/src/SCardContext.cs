// Stand-in for the PC/SC smart-card library (namespace PCSC, not served here): the resource-manager
// context. It knows one reader, the stand-in's (see StandInCard).
using PCSC.Exceptions;

namespace PCSC;

public interface ISCardContext
{
    string[] GetReaders();
    bool IsValid();
}

public class SCardContext : ISCardContext, IDisposable
{
    private bool established;

    public void Establish(SCardScope scope) => established = true;

    public bool IsValid() => established;

    public string[] GetReaders()
    {
        if (!established)
            throw new PCSCException(SCardError.InvalidHandle, "The context is not established.");
        return [StandInCard.ReaderName];
    }

    public void Dispose() => established = false;
}
