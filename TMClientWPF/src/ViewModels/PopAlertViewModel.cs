using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels;

public partial class PopAlertViewModel : ObservableObject
{
    /// <summary>
    /// The status of the notification popup, which determines the colour
    /// of the notification display.
    /// </summary>
    [ObservableProperty] RtStatus _status;

    /// <summary>
    /// The message to display to the user to alert them to something notable.
    /// </summary>
    [ObservableProperty] string _message;

    public PopAlertViewModel(RtStatus status, string message)
    {
        _status = status;
        _message = message;
    }

    [RelayCommand]
    void Dismiss()
    {
        // Dismissal goes through the messenger rather than a collection, so every listener removes
        // this alert. The later timed removal then finds nothing.
        WeakReferenceMessenger.Default.Send(new RemoveAlertMessage(this));
    }
}
