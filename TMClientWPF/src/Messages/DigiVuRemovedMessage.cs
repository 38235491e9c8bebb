/*
 * Empty signal message with no data; its type is the whole content.
 */
namespace TMClientWPF.Messages;

public class DigiVuRemovedMessage
{
}
