// Stand-in for the PC/SC smart-card library (namespace PCSC.Exceptions, not served here),
// written from its callers: the error a context or the monitor reports.
namespace PCSC.Exceptions;

public class PCSCException : Exception
{
    public PCSCException(SCardError error, string message) : base(message)
    {
        SCardError = error;
    }

    public SCardError SCardError { get; }
}
