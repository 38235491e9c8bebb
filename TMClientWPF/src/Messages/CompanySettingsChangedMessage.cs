/*
 * Empty signal message: receiving the type is the whole event, with no data.
 */
namespace TMClientWPF.Messages
{
    public class CompanySettingsChangedMessage
    {
    }
}
