using PCSC;

namespace TMClientWPF.Messages;

/// <summary>
/// Fired when a new card reader is detected.
/// </summary>
public class ReaderAttachedMessage
{
}
