using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;

namespace TMClientWPF.Service;

/// <summary>
/// Implementation of an alert service that is built for the WPF platform using the CommunityToolkit.Mvvm MVVM messaging. This allows the
/// service to send messages to views that are subscribed and display the alerts. This implementation is built to user the 
/// messaging service with the WeakReferenceMessenger, which allows the service to unsubscribe automatically when the 
/// view is closed and the object is garbage collected even when the subscriber has not unsubscribed themselves. This is 
/// useful for memory management and preventing memory leaks in the application.
/// </summary>
internal class AlertService : IAlertService
{
    /// <summary>
    /// An entry exists only while its confirmation is being awaited.
    /// </summary>
    private readonly Dictionary<string, TaskCompletionSource<bool>> _awaitingResponses;

    public AlertService()
    {
        _awaitingResponses = new Dictionary<string, TaskCompletionSource<bool>>();
        // The registration is weak, so the messenger alone does not keep this instance alive to
        // receive responses.
        WeakReferenceMessenger.Default.Register<AlertConfirmationMessage>(this, HandleConfirmation);
    }

    /// <summary>
    /// Triggered when the <see cref="AlertConfirmationMessage"/> is published. This method finds the <see cref="TaskCompletionSource"/>
    /// with the given identifier and sets the result of the task to the result of the response picked by the user.
    /// </summary>
    /// <param name="recipient">The instance of the object that is subscribed to the message.</param>
    /// <param name="message">The data sent with the message.</param>
    private void HandleConfirmation(object recipient, AlertConfirmationMessage message)
    {
        // Unknown or already-removed identifiers are ignored. TrySetResult makes a second answer
        // for the same id a no-op instead of an exception.
        if (_awaitingResponses.TryGetValue(message.UniqueIdentifier, out var taskResult))
        {
            taskResult.TrySetResult(message.Response);
        }
    }

    /// <summary>
    /// Sends a message to subscribing objects that displays an alert with the title and message.
    /// </summary>
    /// <param name="title">The alert title.</param>
    /// <param name="message">The alert message.</param>
    /// <param name="acceptText">The text of the acknowledgement button; not passed on with the message.</param>
    public void DisplayAlert(string title, string message, string acceptText = "OK")
    {
        WeakReferenceMessenger.Default.Send(new DisplayAlertMessage(title, message));
    }

    /// <summary>
    /// Sends a message to subscribing objects that displays a confirmation pop-up with the title and message.
    /// The service waits until a response is given. The internal identifier is unique
    /// for each pop-up request, calls do not have to be locked behind each other.
    /// </summary>
    /// <param name="title">The confirmation title.</param>
    /// <param name="message">The confirmation message.</param>
    /// <param name="accept">The text of the accept button; not passed on with the message.</param>
    /// <param name="cancel">The text of the cancel button; not passed on with the message.</param>
    /// <returns>A bool for if the accept button was selected by the user, false if selected cancel.</returns>
    public async Task<bool> DisplayConfirmation(string title, string message, string accept = "Yes", string cancel = "No")
    {
        var uid = Guid.NewGuid().ToString();
        var taskCompletionSource = new TaskCompletionSource<bool>();
        // The entry is added before sending because Send runs handlers synchronously, and a reply
        // made inside them must already find it.
        _awaitingResponses.Add(uid, taskCompletionSource);
        WeakReferenceMessenger.Default.Send(new DisplayConfirmationMessage(title, message, uid));
        // There is no timeout. If no response message arrives, this never completes and the entry
        // stays in the dictionary.
        var result = await taskCompletionSource.Task;
        // The entry is removed only after the answer, so late duplicate responses still reach the
        // completed source and are ignored.
        _awaitingResponses.Remove(uid);
        return result;
    }
}
