/*
 * Collects a PIN of up to eight keys and submits it through PostStatusUpdate to confirm the
 * selected employee's status change. Showing the Pin screen clears the PIN and any error. While a
 * submit is in flight, IsProcessing disables Confirm. A Success or Queued outcome navigates to
 * Confirm; any other outcome, and any exception, shows one generic message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

public partial class KioskPinEntryViewModel : ObservableObject
{
    private const string AuthenticationFailedMessage = "Authentication failed. Please try again.";

    private readonly IKioskRegisterService _kioskRegisterService;
    private readonly ILoggingService _logger;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanConfirm))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    private string _pin = string.Empty;

    /// <summary>
    /// Pin and IsProcessing both notify this value and re-query ConfirmCommand, so the button stays
    /// in step with the input and the request.
    /// </summary>
    public bool CanConfirm => Pin.Length > 0 && !IsProcessing;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasError))]
    private string _errorMessage = string.Empty;

    public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanConfirm))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    private bool _isProcessing;

    public KioskPinEntryViewModel(IKioskRegisterService kioskRegisterService, ILoggingService logger)
    {
        _kioskRegisterService = kioskRegisterService;
        _logger = logger;

        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
    }

    private void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        if (message.Target == KioskScreen.Pin)
        {
            Pin = string.Empty;
            ErrorMessage = string.Empty;
        }
    }

    /// <summary>
    /// Any PIN edit hides a shown error, so typing again clears the last failure.
    /// </summary>
    partial void OnPinChanged(string value)
    {
        if (HasError)
            ErrorMessage = string.Empty;
    }

    [RelayCommand]
    private void PressPinKey(string key)
    {
        if (key == "CLR")
            Pin = string.Empty;
        else if (key == "DEL")
            Pin = Pin.Length > 0 ? Pin[..^1] : string.Empty;
        else if (Pin.Length < 8)
            Pin += key;
    }

    [RelayCommand]
    private void Cancel() => WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Detail, nameof(KioskPinEntryViewModel)));

    [RelayCommand(CanExecute = nameof(CanConfirm))]
    private async Task Confirm()
    {
        // Blocks a second submit while the request is awaited.
        IsProcessing = true;
        KioskStatusUpdateOutcome outcome;
        try
        {
            // Resumes on the captured context so the property updates below run on the UI thread.
            outcome = await _kioskRegisterService.PostStatusUpdate(Pin).ConfigureAwait(true);
        }
        catch (Exception e)
        {
            _logger.Log(LogLevel.Error, $"Kiosk status update failed unexpectedly. {e.Message}");
            // Thrown errors are mapped to ServiceUnavailable, so the user sees the same error as
            // for a rejected PIN.
            outcome = KioskStatusUpdateOutcome.ServiceUnavailable;
        }
        finally
        {
            IsProcessing = false;
        }

        // Cleared before ErrorMessage is set, because OnPinChanged would otherwise wipe the new
        // error at once.
        Pin = string.Empty;

        if (outcome == KioskStatusUpdateOutcome.Success ||
            outcome == KioskStatusUpdateOutcome.Queued)
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Confirm, nameof(KioskPinEntryViewModel)));
        else
            ErrorMessage = AuthenticationFailedMessage;
    }
}
