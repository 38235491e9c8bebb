/*
 * Gates the way from the kiosk to the config screen behind a PIN. Keypad presses build up Pin, and
 * Confirm is enabled once it holds at least four characters. Confirm compares Pin with the
 * configured kiosk exit PIN: a match navigates to Config, and a mismatch clears the entry and
 * shows an error. Retyping clears that error, and entering the screen resets both fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk
{
    public partial class KioskExitPinViewModel : ObservableObject
    {
        private readonly IConfigurationService _configurationService;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CanConfirm))]
        [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
        private string _pin = string.Empty;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasError))]
        private string _errorMessage = string.Empty;

        /// <summary>
        /// Because Pin notifies ConfirmCommand, the button re-checks this on every keypress.
        /// </summary>
        public bool CanConfirm => Pin.Length >= 4;

        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

        public KioskExitPinViewModel(IConfigurationService configurationService)
        {
            _configurationService = configurationService;

            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
        }

        private void OnNavigated(object recipient, KioskNavigationMessage message)
        {
            // Resets the state on each entry so a previous attempt's digits or error are gone.
            if (message.Target == KioskScreen.ExitPin)
            {
                Pin = string.Empty;
                ErrorMessage = string.Empty;
            }
        }

        [RelayCommand]
        private void PressPinKey(string key)
        {
            if (key == "CLR")
            {
                Pin = string.Empty;
            }
            else if (key == "DEL")
            {
                // Drops the last character, so "1234" becomes "123".
                Pin = Pin.Length > 0 ? Pin[..^1] : string.Empty;
            }
            else if (Pin.Length < 8)
            {
                Pin += key;
            }
        }

        [RelayCommand]
        private void Cancel()
        {
            WeakReferenceMessenger.Default.Send(
                new KioskNavigationMessage(KioskScreen.Home, nameof(KioskExitPinViewModel)));
        }

        [RelayCommand(CanExecute = nameof(CanConfirm))]
        private void Confirm()
        {
            if (Pin == _configurationService.KioskExitPin)
            {
                Pin = string.Empty;
                WeakReferenceMessenger.Default.Send(
                    new KioskNavigationMessage(KioskScreen.Config, nameof(KioskExitPinViewModel)));
            }
            else
            {
                // Clearing Pin before setting the error matters, because OnPinChanged would
                // otherwise wipe the new message straight away.
                Pin = string.Empty;
                ErrorMessage = "Incorrect PIN — please try again.";
            }
        }

        partial void OnPinChanged(string value)
        {
            // Clear any wrong-attempt message as soon as the user starts
            // retyping, rather than leaving a stale error on screen while
            // they are mid-correction.
            if (HasError) ErrorMessage = string.Empty;
        }
    }
}
