using PCSC;
using PCSC.Exceptions;

namespace VelvoVex.Core.SmartCard.Pcscsharp;

/// <summary>
/// The program's calls to the smart-card reader over PC/SC: context, readers, connection, the card's
/// ATR and its EF ICC / EF IC files, and raw command APDUs.
/// </summary>
public static class Logic
{
    private static readonly byte[] FileIcc = [0x00, 0x02];
    private static readonly byte[] FileIc = [0x00, 0x05];
    private const int IccLength = 25;
    private const int IcLength = 8;

    /// <summary>Room for 256 bytes of data and the status word.</summary>
    private const int MaxResponseLength = 258;

    public static SCardContext GetContext()
    {
        var context = new SCardContext();
        context.Establish(SCardScope.System);
        return context;
    }

    public static SmartCardResult<List<string>> GetReaders(ISCardContext context) =>
        Run(() => new SmartCardResult<List<string>>(context.GetReaders().ToList()));

    /// <summary>A reader on <paramref name="context"/> (a new one when null), connected to its card when asked.</summary>
    public static SmartCardResult<SCardReader> GetReader(string name, ISCardContext context, bool connect) => Run(() =>
    {
        var reader = new SCardReader(context ?? GetContext());
        var error = connect ? reader.Connect(name, SCardShareMode.Shared, SCardProtocol.Any) : SCardError.Success;
        if (error == SCardError.Success)
            return new SmartCardResult<SCardReader>(reader);

        reader.Dispose();
        return new SmartCardResult<SCardReader>(error, $"Could not connect to the card in reader '{name}'.");
    });

    /// <summary>EF ICC of the card in the named reader, over a connection of its own.</summary>
    public static SmartCardResult<byte[]> GetCardICCFromReader(string name, ISCardContext context)
    {
        var reader = GetReader(name, context, true);
        if (!reader.Success)
            return new SmartCardResult<byte[]>(reader.Error, reader.ErrorMessage);

        using (reader.Value)
            return ReadCardFile(reader.Value, FileIcc, IccLength);
    }

    /// <summary>EF IC of the connected card.</summary>
    public static SmartCardResult<byte[]> GetCardIC(SCardReader reader) => ReadCardFile(reader, FileIc, IcLength);

    public static SmartCardResult<byte[]> GetAtr(SCardReader reader) => Run(() =>
    {
        var error = reader.Status(out _, out _, out _, out var atr);
        return error == SCardError.Success
            ? new SmartCardResult<byte[]>(atr)
            : new SmartCardResult<byte[]>(error, "Could not read the card's ATR.");
    });

    /// <summary>Sends a command APDU; the value is the card's response with its status word last.</summary>
    public static SmartCardResult<byte[]> SendData(SCardReader reader, byte[] data) => Run(() =>
    {
        var response = new byte[MaxResponseLength];
        var error = reader.Transmit(data, ref response);
        return error == SCardError.Success
            ? new SmartCardResult<byte[]>(response)
            : new SmartCardResult<byte[]>(error, $"Could not send the command {BitConverter.ToString(data)}.");
    });

    /// <summary>SELECT the elementary file by id, then READ BINARY from its start; the value has no status word.</summary>
    private static SmartCardResult<byte[]> ReadCardFile(SCardReader reader, byte[] fileId, int length)
    {
        var select = SendData(reader, [0x00, 0xA4, 0x02, 0x0C, (byte)fileId.Length, .. fileId]);
        if (!Answered(select, out var failed))
            return failed;

        var read = SendData(reader, [0x00, 0xB0, 0x00, 0x00, (byte)length]);
        if (!Answered(read, out failed))
            return failed;

        return new SmartCardResult<byte[]>(read.Value[..^2]);
    }

    private static bool Answered(SmartCardResult<byte[]> result, out SmartCardResult<byte[]> failed)
    {
        failed = result;
        if (!result.Success)
            return false;

        var value = result.Value;
        if (value.Length >= 2 && value[^2] == 0x90 && value[^1] == 0x00)
            return true;

        failed = new SmartCardResult<byte[]>(SCardError.CardUnsupported, $"The card answered {BitConverter.ToString(value)}.");
        return false;
    }

    private static SmartCardResult<T> Run<T>(Func<SmartCardResult<T>> call)
    {
        try
        {
            return call();
        }
        catch (PCSCException ex)
        {
            return new SmartCardResult<T>(ex.SCardError, ex.Message);
        }
    }
}
