namespace VelvoVex.Core.SmartCard.Pcscsharp.Model;

/// <summary>Card states as the Windows resource manager numbers them (SCARD_UNKNOWN … SCARD_SPECIFIC).</summary>
public enum SCardStateWindows
{
    Unknown = 0,
    Absent = 1,
    Present = 2,
    Swallowed = 3,
    Powered = 4,
    Negotiable = 5,
    Specific = 6,
}
