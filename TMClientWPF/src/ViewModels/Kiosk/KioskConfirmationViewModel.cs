using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Service;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.ViewModels.Kiosk
{
    /// <summary>
    /// The shell's in-frame confirmation step. A confirming act — a sign-in
    /// status change, or a pending visitor's arrival — shows for four seconds
    /// and returns to a fresh idle kiosk.
    /// </summary>
    public partial class KioskConfirmationViewModel : ObservableObject
    {
        private readonly IKioskRegisterService _kioskRegisterService;
        private CancellationTokenSource? _autoReturnCts;

        internal const string QueuedNote =
            "Recorded — will sync when the connection returns.";

        public KioskConfirmationViewModel(IKioskRegisterService kioskRegisterService)
        {
            _kioskRegisterService = kioskRegisterService;
            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
        }

        [ObservableProperty]
        private string _confirmationMessage = string.Empty;

        /// <summary>The signed-in person's first name, shown prominently.</summary>
        [ObservableProperty]
        private string _employeeFirstName = string.Empty;

        /// <summary>Secondary note shown when the status update was queued
        /// for a later sync; hidden on the ordinary path.</summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasSyncNote))]
        private string _syncNote = string.Empty;

        public bool HasSyncNote => !string.IsNullOrEmpty(SyncNote);

        private void OnNavigated(object recipient, KioskNavigationMessage message)
        {
            if (message.Target != KioskScreen.Confirm)
                return;

            var visitor = _kioskRegisterService.SelectedVisitor;

            // A selected visitor takes precedence over the employee. It is cleared here so a later
            // employee confirmation does not show the visitor again.
            if (visitor != null)
            {
                // A pending visitor arriving: no sync status.
                _kioskRegisterService.SelectedVisitor = null;
                EmployeeFirstName = FirstNameOf(visitor.Name);
                ConfirmationMessage = "You're signed in.";
                SyncNote = string.Empty;
            }
            else
            {
                var employee = _kioskRegisterService.SelectedEmployee;

                // A null employee gives an empty first name rather than throwing.
                EmployeeFirstName = FirstNameOf(employee);
                ConfirmationMessage = ResolveMessage(_kioskRegisterService.PendingSignInStatus);
                SyncNote = _kioskRegisterService.LastStatusUpdateQueued ? QueuedNote : string.Empty;
            }

            // Arm the timer so every confirmation returns to a fresh idle kiosk on its own.
            ArmAutoReturn();
        }

        /// <summary>Re-arm the idle timer every time this screen appears, so a
        /// back-to-back confirmation cancels the previous timer rather than
        /// leaving two racing.</summary>
        private void ArmAutoReturn()
        {
            // Cancelling makes the earlier delay end early, so only the newest timer can send the
            // kiosk home.
            _autoReturnCts?.Cancel();
            _autoReturnCts?.Dispose();
            _autoReturnCts = new CancellationTokenSource();
            _ = AutoReturnAsync(_autoReturnCts.Token);
        }

        private async Task AutoReturnAsync(CancellationToken token)
        {
            try
            {
                // Resumes on the captured context, so ReturnHome's navigation is sent from the
                // thread that armed the timer, normally the UI thread.
                await Task.Delay(TimeSpan.FromSeconds(4), token).ConfigureAwait(true);
            }
            catch (OperationCanceledException)
            {
                return; // taken over (manual Return, or a newer confirmation)
            }

            // Covers a cancellation that lands after the delay completed but before this
            // continuation ran.
            if (!token.IsCancellationRequested)
                ReturnHome();
        }

        private static string FirstNameOf(KioskRegisterEmployee? employee)
        {
            // Prefer the forename; fall back to the full name's first token.
            if (!string.IsNullOrWhiteSpace(employee?.Forename))
                return employee.Forename.Trim();
            return FirstNameOf(employee?.FullName);
        }

        private static string FirstNameOf(string? fullName)
        {
            if (string.IsNullOrWhiteSpace(fullName))
                return string.Empty;

            // "Ann Lee" gives "Ann", and a single-word name is returned whole.
            return fullName.Split(' ')[0];
        }

        /// <summary>
        /// Both break states share one text, and any unmapped status gives an empty message.
        /// </summary>
        private static string ResolveMessage(SignInStatus status) => status switch
        {
            SignInStatus.WorkingInOffice => "You're signed in.",
            SignInStatus.WorkingOutOfOffice => "You're signed in remotely.",
            SignInStatus.OnBreakInOffice => "Enjoy your break!",
            SignInStatus.OnBreakOutOfOffice => "Enjoy your break!",
            SignInStatus.NotWorking => "See you next time!",
            _ => string.Empty
        };

        [RelayCommand]
        private void ReturnHome()
        {
            // Pressing Return cancels a pending auto-return. When the timer itself calls this, the
            // cancel has no effect. The source is disposed on the next arm.
            _autoReturnCts?.Cancel();
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskConfirmationViewModel)));
        }
    }
}
