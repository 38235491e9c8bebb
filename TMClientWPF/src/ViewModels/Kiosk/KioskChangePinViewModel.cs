using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

/// <summary>
/// Changes the Kiosk's exit PIN. Entering is a two-step flow: the first 4–8 digit PIN must be
/// confirmed by re-entering the same digits before it is saved to the <c>KioskExitPin</c> CONFIG key
/// via <see cref="IConfigurationService"/>.
///
/// <para>Mid-entry edits clear any validation error — pressing a key fixes a mismatch or too-short
/// attempt, so the driver isn't left staring at a stale message.</para>
/// </summary>
public partial class KioskChangePinViewModel : ObservableObject
{
    /// <summary>
    /// The accepted PIN length is 4 to 8 digits inclusive. The primary action needs at least 4, and
    /// key presses past 8 are dropped.
    /// </summary>
    private const int MinPinLength = 4;
    private const int MaxPinLength = 8;

    private readonly IConfigurationService _configurationService;

    /// <summary>
    /// The first PIN entry, held while asking the driver to re-enter it to confirm. Empty until
    /// the first entry is accepted.
    /// </summary>
    private string _firstEntry = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanContinue))]
    [NotifyCanExecuteChangedFor(nameof(ContinueCommand))]
    private string _pin = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasError))]
    private string _errorMessage = string.Empty;

    /// <summary>
    /// True once the first PIN has been entered and the keypad is asking the driver to
    /// re-enter it to confirm, false while still taking the first entry.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Prompt))]
    [NotifyPropertyChangedFor(nameof(ContinueLabel))]
    private bool _isConfirming;

    /// <summary>
    /// The prompt shown above the PIN dots — asks for the new PIN first, then for it to be
    /// re-entered to confirm once the first entry is held.
    /// </summary>
    public string Prompt => IsConfirming
        ? "Re-enter new PIN"
        : "Enter new PIN";

    /// <summary>
    /// The primary action label — "NEXT" while taking the first entry, switching to "SAVE"
    /// once confirmation is in progress.
    /// </summary>
    public string ContinueLabel => IsConfirming
        ? "SAVE"
        : "NEXT";

    /// <summary>
    /// True when at least <see cref="MinPinLength"/> digits have been entered, so the primary
    /// action is enabled.
    /// </summary>
    public bool CanContinue => Pin.Length >= MinPinLength;

    /// <summary>
    /// True when there's a validation error to display, driving the error message's visibility.
    /// </summary>
    public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

    /// <summary>
    /// Clears any stale validation error whenever the entry changes.
    /// </summary>
    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Must match the OnXChanged(value) partial-method signature the CommunityToolkit source generator emits.")]
    partial void OnPinChanged(string value)
    {
        if (HasError)
        {
            ErrorMessage = string.Empty;
        }
    }

    public KioskChangePinViewModel(
        IConfigurationService configurationService)
    {
        _configurationService = configurationService;
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
    }

    /// <summary>
    /// Clears any entry and error left over from a previous visit to this screen each
    /// time it's opened, so it always starts fresh.
    /// </summary>
    private void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        if (message.Target == KioskScreen.ChangePin)
        {
            // Every visit starts on the first step and discards any held first entry.
            Reset();
        }
    }

    /// <summary>
    /// Feeds a pressed keypad key into the PIN entry.
    /// </summary>
    [RelayCommand]
    private void PressPinKey(string key)
    {
        if (key == "CLR")
        {
            Pin = string.Empty;
        }
        else if (key == "DEL")
        {
            // DEL on an empty entry leaves it empty. Otherwise it drops the last key, so "1234"
            // becomes "123".
            Pin = Pin.Length > 0
                ? Pin[..^1]
                : string.Empty;
        }
        else if (Pin.Length < MaxPinLength)
        {
            Pin += key;
        }
    }

    /// <summary>
    /// Returns to the Config screen.
    /// </summary>
    [RelayCommand]
    private void Cancel()
    {
        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Config, nameof(KioskChangePinViewModel)));
    }

    /// <summary>
    /// First entry: holds it and asks for the confirmation entry. Confirmation: if the two entries
    /// match, saves the PIN and returns to Config; otherwise clears both and shows a mismatch error.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanContinue))]
    private async Task Continue()
    {
        if (!IsConfirming)
        {
            _firstEntry = Pin;
            // Clearing the entry drops CanContinue to false. The action stays disabled until at
            // least 4 digits are re-entered.
            Pin = string.Empty;
            IsConfirming = true;
            return;
        }

        // Entries of different lengths never match, for example "1234" then "12345".
        if (Pin == _firstEntry)
        {
            // If the write throws, the navigation below is skipped and the screen stays on the
            // confirm step.
            await _configurationService.SetConfigValueAsync("KioskExitPin", Pin);

            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Config, nameof(KioskChangePinViewModel)));
        }
        else
        {
            // A mismatch discards both entries and goes back to the first step.
            _firstEntry = string.Empty;
            // Pin must be cleared before the error is set. Clearing it runs OnPinChanged, which
            // would wipe an error already shown.
            Pin = string.Empty;
            IsConfirming = false;
            ErrorMessage = "PINs did not match — please try again.";
        }
    }

    /// <summary>
    /// Clears the entry and any mismatch error back to the start (first) step.
    /// </summary>
    private void Reset()
    {
        _firstEntry = string.Empty;
        Pin = string.Empty;
        IsConfirming = false;
        ErrorMessage = string.Empty;
    }
}
