namespace TMClientWPF.Messages;

/// <summary>
/// Fired when a valid smart card is inserted but hasn't been read yet (dipTest).
/// </summary>
public class CardInsertedMessage
{
}
