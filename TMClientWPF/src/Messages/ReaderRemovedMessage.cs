using PCSC;

namespace TMClientWPF.Messages;

/// <summary>
/// Fired when a card reader is removed.
/// </summary>
public class ReaderRemovedMessage
{
}
