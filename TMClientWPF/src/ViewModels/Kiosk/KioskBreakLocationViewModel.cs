using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

/// <summary>
/// The "where are you going?" prompt, so a driver can pin the choice to the out-of-office or the
/// in-office location of the pending location prompt.
///
/// <para>Tapping a location records it as the pending sign-in status on
/// <see cref="IKioskRegisterService"/> and continues to the PIN screen. GO BACK returns to
/// Detail.</para>
/// </summary>
public partial class KioskBreakLocationViewModel : ObservableObject
{
    private readonly IKioskRegisterService _kioskRegisterService;

    [ObservableProperty]
    private string _heading = string.Empty;

    public KioskBreakLocationViewModel(IKioskRegisterService kioskRegisterService)
    {
        _kioskRegisterService = kioskRegisterService;
        // Receives every navigation message; the handler reacts only when this page is the target.
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
    }

    /// <summary>
    /// Shows the pending prompt's heading when this page is navigated to.
    /// </summary>
    private void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        if (message.Target == KioskScreen.BreakLocation)
        {
            // With no pending prompt, the heading is blank.
            Heading = _kioskRegisterService.PendingLocationPrompt?.Heading ?? string.Empty;
        }
    }

    /// <summary>
    /// Returns to the Detail screen.
    /// </summary>
    [RelayCommand]
    private void GoBack()
    {
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.Detail, nameof(KioskBreakLocationViewModel)));
    }

    /// <summary>
    /// Records <see cref="KioskLocationPrompt.OutOfOfficeTarget"/> as the pending sign-in status
    /// and continues to the PIN screen.
    /// </summary>
    [RelayCommand]
    private void BreakOutOfOffice() => ChooseLocation(outOfOffice: true);

    /// <summary>
    /// Records <see cref="KioskLocationPrompt.InOfficeTarget"/> as the pending sign-in status
    /// and continues to the PIN screen.
    /// </summary>
    [RelayCommand]
    private void BreakInOffice() => ChooseLocation(outOfOffice: false);

    /// <summary>
    /// Applies the out-of-office or in-office location chosen by the driver, then continues to the
    /// PIN screen to authorise the sign-in.
    /// </summary>
    private void ChooseLocation(bool outOfOffice)
    {
        KioskLocationPrompt? prompt = _kioskRegisterService.PendingLocationPrompt;
        // Without a pending prompt, the tap does nothing and the page stays put.
        if (prompt is null)
        {
            return;
        }

        // The status is set before sending. The messenger delivers synchronously, so handlers of
        // the PIN screen's navigation already see the choice.
        _kioskRegisterService.PendingSignInStatus = outOfOffice ? prompt.OutOfOfficeTarget : prompt.InOfficeTarget;
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.Pin, nameof(KioskBreakLocationViewModel)));
    }
}
