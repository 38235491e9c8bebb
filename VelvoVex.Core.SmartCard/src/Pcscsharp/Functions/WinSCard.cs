/*
 * Each public method checks OperatingSystem.IsWindows and only then forwards to the matching
 * import in Native. It returns the raw response code for the caller to test.
 */
using System.Runtime.InteropServices;
using VelvoVex.Core.SmartCard.Pcscsharp.Model;

namespace VelvoVex.Core.SmartCard.Pcscsharp.Functions;

/// <summary>SCARD_IO_REQUEST: the protocol control information sent with a command.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct SCardIORequest
{
    public uint Protocol;
    public uint PciLength;
}

/// <summary>
/// Direct calls into the Windows smart-card resource manager (winscard.dll). Where there is none
/// (not Windows), they answer SCARD_E_NO_SERVICE.
/// </summary>
public static class WinSCard
{
    private const uint NoService = (uint)SmartCardResponseCode.SCARD_E_NO_SERVICE;

    public static uint SCardDisconnect(uint hCard, int dwDisposition) =>
        OperatingSystem.IsWindows() ? Native.SCardDisconnect(hCard, dwDisposition) : NoService;

    public static uint SCardTransmit(uint hCard, ref SCardIORequest pioSendPci, byte[] pbSendBuffer, uint cbSendLength,
        IntPtr pioRecvPci, byte[] pbRecvBuffer, out uint pcbRecvLength)
    {
        // winscard reads this value as the receive buffer's capacity and overwrites it with the
        // number of bytes received. On other systems it is still set to pbRecvBuffer.Length while
        // the result is NoService, so the length means nothing until the code has been checked.
        pcbRecvLength = (uint)pbRecvBuffer.Length;
        return OperatingSystem.IsWindows()
            ? Native.SCardTransmit(hCard, ref pioSendPci, pbSendBuffer, cbSendLength, pioRecvPci, pbRecvBuffer, ref pcbRecvLength)
            : NoService;
    }

    private static class Native
    {
        [DllImport("winscard.dll")]
        public static extern uint SCardDisconnect(uint hCard, int dwDisposition);

        [DllImport("winscard.dll")]
        public static extern uint SCardTransmit(uint hCard, ref SCardIORequest pioSendPci, byte[] pbSendBuffer, uint cbSendLength,
            IntPtr pioRecvPci, byte[] pbRecvBuffer, ref uint pcbRecvLength);
    }
}
