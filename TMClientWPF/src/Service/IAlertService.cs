/*
 * Shows a message with one button, or asks a question whose answer comes back as a bool.
 */
namespace TMClientWPF.Service;

public interface IAlertService : IService
{
    void DisplayAlert(string title, string message, string acceptText = "OK");
    Task<bool> DisplayConfirmation(string title, string message, string accept = "Yes", string cancel = "No");
}
