// Stand-in for the PC/SC smart-card library (namespace PCSC, not served here): its codes and flags,
// written from the callers in TMClientWPF and SmartCard. The values are the PC/SC ones.
namespace PCSC;

public enum SCardError : uint
{
    Success = 0,
    Cancelled = 0x80100002,
    InvalidHandle = 0x80100003,
    InsufficientBuffer = 0x80100008,
    UnknownReader = 0x80100009,
    NoSmartcard = 0x8010000C,
    SystemCancelled = 0x80100012,
    CardUnsupported = 0x8010001C,
    ResetCard = 0x80100068,
    RemovedCard = 0x80100069,
}

[Flags]
public enum SCardProtocol
{
    T0 = 1,
    T1 = 2,
    Any = T0 | T1,
}

public enum SCardShareMode
{
    Shared = 2,
}

public enum SCardScope
{
    System = 2,
}

/// <summary>State of a card in a reader, as <see cref="SCardReader.Status"/> gives it.</summary>
[Flags]
public enum SCardState
{
    Unknown = 0x0001,
    Absent = 0x0002,
    Present = 0x0004,
    Swallowed = 0x0008,
    Powered = 0x0010,
    Negotiable = 0x0020,
    Specific = 0x0040,
}

/// <summary>State of a reader, as the monitor gives it.</summary>
[Flags]
public enum SCRState
{
    Unknown = 0x0004,
    Empty = 0x0010,
    Present = 0x0020,
}
