namespace TMClientWPF.Messages;

/// <summary>
/// Fired when a card is removed from the reader.
/// </summary>
public class CardRemovedMessage
{
}
