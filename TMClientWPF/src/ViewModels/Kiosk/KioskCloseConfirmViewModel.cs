using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk
{
    /// <summary>
    /// The shell's close-kiosk confirmation.
    /// <see cref="ConfirmCommand"/> publishes <see cref="KioskExitConfirmedMessage"/>
    /// and lets the host stop the public kiosk. <see cref="CancelCommand"/>
    /// returns to Config.
    /// </summary>
    public partial class KioskCloseConfirmViewModel : ObservableObject
    {
        [RelayCommand]
        private void Confirm() =>
            WeakReferenceMessenger.Default.Send(new KioskExitConfirmedMessage());

        [RelayCommand]
        private void Cancel() =>
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Config, nameof(KioskCloseConfirmViewModel)));
    }
}
