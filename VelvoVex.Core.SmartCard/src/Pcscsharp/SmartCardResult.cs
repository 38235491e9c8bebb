using PCSC;

namespace VelvoVex.Core.SmartCard.Pcscsharp;

/// <summary>
/// The outcome of one smart-card call: the value on success, else the PC/SC error and what went wrong.
/// </summary>
public class SmartCardResult<T>
{
    public SmartCardResult(T value)
    {
        Success = true;
        Value = value;
    }

    public SmartCardResult(SCardError error, string errorMessage)
    {
        Error = error;
        ErrorMessage = errorMessage;
    }

    public bool Success { get; }

    public T Value { get; }

    public SCardError Error { get; }

    public string ErrorMessage { get; }

    /// <summary>The PC/SC description of <see cref="Error"/>.</summary>
    public string ErrorString => Error switch
    {
        SCardError.Success => "No error was encountered.",
        SCardError.InvalidHandle => "The supplied handle was invalid.",
        SCardError.UnknownReader => "The specified reader name is not recognized.",
        SCardError.NoSmartcard => "The operation requires a smart card, but no smart card is currently in the device.",
        SCardError.CardUnsupported => "The smart card does not meet minimal requirements for support.",
        SCardError.ResetCard => "The smart card has been reset, so any shared state information is invalid.",
        SCardError.RemovedCard => "The smart card has been removed, so that further communication is not possible.",
        _ => Error.ToString(),
    };
}
