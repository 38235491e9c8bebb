using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk
{
    public partial class KioskEmployeeDetailViewModel : ObservableObject
    {
        private readonly IKioskRegisterService _kioskRegisterService;
        private readonly IDisplayTimeService _displayTime;

        [ObservableProperty] private string _employeeName = string.Empty;
        [ObservableProperty] private string _siteName = string.Empty;
        [ObservableProperty] private string _statusText = string.Empty;
        [ObservableProperty] private string _lastActivity = string.Empty;

        // The action buttons are rebuilt from the employee's current
        // SignInStatus every time the screen is entered. WorkButtonLabel is a
        // single Start Work / Finish Work button.
        [ObservableProperty] private string _workButtonLabel = string.Empty;
        [ObservableProperty] private string _breakButtonLabel = string.Empty;
        [ObservableProperty] private string _locationButtonLabel = string.Empty;
        [ObservableProperty] private bool _isBreakVisible;
        [ObservableProperty] private bool _isLocationVisible;

        // Targets resolved for whichever action the labels above are currently
        // showing, since the label and the target always change together.
        private SignInStatus _workTarget;
        private KioskLocationPrompt _breakPrompt;
        private SignInStatus _locationTarget;

        /// <summary>
        /// Both working states share this one prompt, which is given both the in-office and
        /// out-of-office break states. So where the break is taken is chosen on the prompt screen,
        /// not copied from the current location.
        /// </summary>
        private static readonly KioskLocationPrompt StartBreakPrompt = new(
            "STARTING BREAK",
            SignInStatus.OnBreakInOffice,
            SignInStatus.OnBreakOutOfOffice);

        public KioskEmployeeDetailViewModel(
            IKioskRegisterService kioskRegisterService,
            IDisplayTimeService displayTime)
        {
            _kioskRegisterService = kioskRegisterService;
            _displayTime = displayTime;

            // The registration is weak, so the messenger does not keep this view model alive. The
            // handler receives every navigation message and filters them by target.
            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
        }

        private void OnNavigated(object recipient, KioskNavigationMessage message)
        {
            // Every screen change reaches this handler, but only entering the detail screen
            // rebuilds the fields and the action targets.
            if (message.Target != KioskScreen.Detail) return;

            var employee = _kioskRegisterService.SelectedEmployee;
            // If no employee is selected, the fields and action targets keep whatever the previous
            // entry left in them.
            if (employee is null) return;

            EmployeeName = employee.FullName;
            SiteName = _kioskRegisterService.CurrentSiteName;
            StatusText = FormatStatus(employee.SignInStatus);

            // LastStatusChange is stored in UTC; convert it for display.
            LastActivity = employee.LastStatusChange.HasValue
                ? _displayTime.FromUtc(employee.LastStatusChange.Value).ToString("dd/MM/yyyy · HH:mm")
                : "—";

            ResolveActions(employee.SignInStatus);
        }

        /// <summary>
        /// Fills in the single work action, the break action and the location action for the
        /// detail screen, based on where the employee currently is.
        /// </summary>
        private void ResolveActions(SignInStatus? status)
        {
            // Work button: tells you what the next press will do —
            // "Finish Work" while at work, "Start Work" while not.
            if (status == SignInStatus.WorkingInOffice)
            {
                WorkButtonLabel = "Finish Work";
                _workTarget = SignInStatus.NotWorking;

                BreakButtonLabel = "Start Break";
                _breakPrompt = StartBreakPrompt;
                IsBreakVisible = true;

                LocationButtonLabel = "Out of Office";
                _locationTarget = SignInStatus.WorkingOutOfOffice;
                IsLocationVisible = true;
                return;
            }

            if (status == SignInStatus.WorkingOutOfOffice)
            {
                WorkButtonLabel = "Finish Work";
                _workTarget = SignInStatus.NotWorking;

                // Still mid-shift, so a break is still on offer — it asks
                // where the break will be taken, and switching back to the
                // office is offered instead.
                BreakButtonLabel = "Start Break";
                _breakPrompt = StartBreakPrompt;
                IsBreakVisible = true;

                LocationButtonLabel = "In Office";
                _locationTarget = SignInStatus.WorkingInOffice;
                IsLocationVisible = true;
                return;
            }

            if (status == SignInStatus.OnBreakInOffice)
            {
                WorkButtonLabel = "Finish Work";
                _workTarget = SignInStatus.NotWorking;

                BreakButtonLabel = "End Break";
                // A null prompt is what makes the break button end the break instead of opening
                // the location prompt.
                _breakPrompt = null;
                IsBreakVisible = true;

                LocationButtonLabel = "Out of Office";
                _locationTarget = SignInStatus.OnBreakOutOfOffice;
                IsLocationVisible = true;
                return;
            }

            if (status == SignInStatus.OnBreakOutOfOffice)
            {
                WorkButtonLabel = "Finish Work";
                _workTarget = SignInStatus.NotWorking;

                BreakButtonLabel = "End Break";
                _breakPrompt = null;
                IsBreakVisible = true;

                LocationButtonLabel = "In Office";
                _locationTarget = SignInStatus.OnBreakInOffice;
                IsLocationVisible = true;
                return;
            }

            // Any other state, or no state at all, means the employee is not at work.
            WorkButtonLabel = "Start Work";
            _workTarget = SignInStatus.WorkingInOffice;
            // The break and location labels keep their old text here but are hidden.
            // _locationTarget also keeps its previous value.
            _breakPrompt = null;
            IsBreakVisible = false;
            IsLocationVisible = false;
        }

        /// <summary>
        /// AnnualLeave and Sick read as "Not working", the same as the not-at-work branch of
        /// ResolveActions. Null reads as "Unknown" but gets the same Start Work action. Any value
        /// not listed here shows blank.
        /// </summary>
        internal static string FormatStatus(SignInStatus? status) => status switch
        {
            SignInStatus.WorkingInOffice => "Working in office",
            SignInStatus.WorkingOutOfOffice => "Working out of office",
            SignInStatus.AnnualLeave => "Not working",
            SignInStatus.Sick => "Not working",
            SignInStatus.OnBreakInOffice => "On break (in office)",
            SignInStatus.OnBreakOutOfOffice => "On break (out of office)",
            SignInStatus.NotWorking => "Not working",
            null => "Unknown",
            _ => string.Empty
        };

        /// <summary>
        /// Records the chosen work state as the pending action, then hands off
        /// to the PIN screen.
        /// </summary>
        [RelayCommand]
        private void SelectWorkAction()
        {
            // The pending status is set before Send, which runs its handlers synchronously, so it
            // is already in place when the PIN screen is entered.
            _kioskRegisterService.PendingSignInStatus = _workTarget;
            WeakReferenceMessenger.Default.Send(
                new KioskNavigationMessage(KioskScreen.Pin, nameof(KioskEmployeeDetailViewModel)));
        }

        /// <summary>
        /// Records the chosen break state and, for entry into a break, routes
        /// through the location prompt. Ending a break goes straight to the
        /// PIN screen with no prompt.
        /// </summary>
        [RelayCommand]
        private void SelectBreakAction()
        {
            // This check is needed because _breakPrompt is null in the not-at-work state. Without
            // it, a hidden break button would fall through and queue WorkingInOffice.
            if (!IsBreakVisible) return;

            if (_breakPrompt is not null)
            {
                _kioskRegisterService.PendingLocationPrompt = _breakPrompt;
                WeakReferenceMessenger.Default.Send(
                    new KioskNavigationMessage(KioskScreen.BreakLocation, nameof(KioskEmployeeDetailViewModel)));
                return;
            }

            // This line is reached only with a null prompt and a visible button, which means from
            // one of the two on-break states.
            // In those states the location target points at the other break state, so a target of
            // OnBreakInOffice means the break is currently being taken out of office.
            _kioskRegisterService.PendingSignInStatus = _locationTarget == SignInStatus.OnBreakInOffice
                ? SignInStatus.WorkingOutOfOffice
                : SignInStatus.WorkingInOffice;
            WeakReferenceMessenger.Default.Send(
                new KioskNavigationMessage(KioskScreen.Pin, nameof(KioskEmployeeDetailViewModel)));
        }

        /// <summary>
        /// Records the chosen work location (in or out of office, only ever
        /// offered once already at work) as the pending action, then hands off
        /// to the PIN screen — same flow as SelectWorkActionCommand.
        /// </summary>
        [RelayCommand]
        private void SelectLocationAction()
        {
            _kioskRegisterService.PendingSignInStatus = _locationTarget;
            WeakReferenceMessenger.Default.Send(
                new KioskNavigationMessage(KioskScreen.Pin, nameof(KioskEmployeeDetailViewModel)));
        }

        [RelayCommand]
        private void GoBack()
        {
            WeakReferenceMessenger.Default.Send(
                new KioskNavigationMessage(KioskScreen.Search, nameof(KioskEmployeeDetailViewModel)));
        }
    }
}
