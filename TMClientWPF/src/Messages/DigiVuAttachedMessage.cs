/*
 * Empty signal message; the type alone tells receivers what happened.
 */
namespace TMClientWPF.Messages;

public class DigiVuAttachedMessage
{
}
