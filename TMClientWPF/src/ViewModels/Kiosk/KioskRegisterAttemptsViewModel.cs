/*
 * Builds the kiosk's log of today's register attempts from the local outbox. RefreshAsync reads
 * events from the start of the local day and turns each into a display row with
 * RegisterAttemptRow.From. It also counts the pending events and snapshots heartbeat and flusher
 * state for the summary lines, then applies everything on the UI thread in a single callback. A
 * refresh is triggered by the weak messenger on navigation to the Config screen, on any outbox
 * change and on a display timezone change, and by the Clear command after it removes a failed
 * entry.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Resources.Converters;
using TMClientWPF.Service;
using TMClientWPF.Settings;

namespace TMClientWPF.ViewModels.Kiosk
{
    /// <summary>
    /// Immutable display form of one outbox event; the private constructor means only From can
    /// create one.
    /// </summary>
    public sealed class RegisterAttemptRow
    {
        private static readonly SignInStatusToDisplayConverter StatusWords = new();

        /// <summary>
        /// Shared by FailureText as the text for the STALE_PIN_CACHE code.
        /// </summary>
        internal const string StalePinMessage =
            "Not recorded: this PIN was changed since the kiosk last saw it. Please sign in again.";

        private RegisterAttemptRow() {
        }

        public int Seq { get; private init; }

        public string Name { get; private init; } = string.Empty;

        public string MaskedMemCode { get; private init; } = string.Empty;

        public string Action { get; private init; } = string.Empty;

        public string OccurredAtLocal { get; private init; } = string.Empty;

        public string Marker { get; private init; } = string.Empty;

        public string StatusText { get; private init; } = string.Empty;

        public RegisterAttemptTone Tone { get; private init; }

        /// <summary>
        /// True only for Failed events; the Clear command checks it before touching the store.
        /// </summary>
        public bool CanClear { get; private init; }

        internal static RegisterAttemptRow From(
            RegisterOutboxEvent row, bool offline, TimeZoneInfo zone
        ) {
            // The offline flag only affects the text for events that are neither Acked nor Failed.
            var (marker, status, tone) = Describe(row, offline);

            // The status is stored as a string; a name that does not parse shows "Unknown" instead
            // of throwing.
            var action =
                Enum.TryParse(row.SignInStatus, out SignInStatus parsed)
                    ? (string)StatusWords.Convert(
                        parsed, typeof(string), null, CultureInfo.CurrentCulture
                    )
                    : "Unknown";

            return new RegisterAttemptRow {
                Seq = row.Seq,
                Name = string.IsNullOrWhiteSpace(row.SubjectDisplayName)
                    ? "Unknown"
                    : row.SubjectDisplayName,
                MaskedMemCode = Mask(row.MemCode),
                Action = action,
                OccurredAtLocal = TimeZoneInfo.ConvertTime(row.OccurredAt, zone)
                    .ToString("dd/MM HH:mm", CultureInfo.InvariantCulture),
                Marker = marker,
                StatusText = status,
                Tone = tone,
                CanClear = row.StatusValue == RegisterOutboxStatus.Failed,
            };
        }

        /// <summary>
        /// Keeps at most the last two digits; 12345 gives "•••45" and 7 gives "•••7".
        /// </summary>
        internal static string Mask(int memCode) {
            var digits = memCode.ToString(CultureInfo.InvariantCulture);
            var tail = digits.Length <= 2 ? digits : digits[^2..];
            return "•••" + tail;
        }

        /// <summary>
        /// Acked maps to a tick and "Sent", and Failed takes its text and tone from the failure
        /// code. Every other status, Pending included, shows an hourglass with an offline suffix
        /// when no heartbeat is believed online.
        /// </summary>
        private static (string Marker, string Status, RegisterAttemptTone Tone) Describe(
            RegisterOutboxEvent row,
            bool offline
        ) =>
            row.StatusValue switch {
                RegisterOutboxStatus.Acked => ("✔", "Sent", RegisterAttemptTone.Sent),
                RegisterOutboxStatus.Failed => (
                    "✖", FailureText(row.LastCode), FailureTone(row.LastCode)
                ),
                _ => (
                    "⏳",
                    offline ? "Waiting to send (offline)" : "Waiting to send",
                    RegisterAttemptTone.Pending
                ),
            };

        // Clerk-facing text for each failure code.
        private static string FailureText(string code) =>
            code switch {
                "STALE_PIN_CACHE" => StalePinMessage,
                "WRONG_PIN" => "Not recorded: the PIN was not accepted.",
                "EMPLOYEE_NOT_FOUND" or "MEMBER_DELETED" =>
                    "Not recorded: this person is no longer on the register.",
                "PIN_NOT_PROVISIONED" =>
                    "Not recorded: no PIN is set up for this person.",
                "EXPIRED" =>
                    $"Not sent: more than {RegisterOutboxFlusher.MaxReplayAge.TotalDays:0} days old.",
                "PIN_UNREADABLE" =>
                    "Not sent: this attempt could not be read on this kiosk.",
                _ => "Not recorded: the server refused this change.",
            };

        /// <summary>
        /// A stale PIN cache is a warning and expired or unreadable attempts are muted; every other
        /// code, unknown ones included, is an error.
        /// </summary>
        private static RegisterAttemptTone FailureTone(string code) =>
            code switch {
                "STALE_PIN_CACHE" => RegisterAttemptTone.Warning,
                "EXPIRED" or "PIN_UNREADABLE" => RegisterAttemptTone.Muted,
                _ => RegisterAttemptTone.Error,
            };
    }

    public partial class KioskRegisterAttemptsViewModel : ObservableObject
    {
        /// <summary>
        /// The store supplies the rows and also performs the clearing of failed entries.
        /// </summary>
        private readonly IRegisterOutboxStore _store;
        private readonly IRegisterOutboxFlusher _flusher;
        private readonly IHeartbeatService _heartbeatService;
        private readonly TimeProvider _timeProvider;
        private readonly IDisplayTimeService _displayTime;

        /// <summary>
        /// The instance never changes because the property is get-only, so refreshes clear and
        /// refill it on the UI thread.
        /// </summary>
        public ObservableCollection<RegisterAttemptRow> Attempts { get; } = [];

        [ObservableProperty]
        private bool _hasAttempts;

        [ObservableProperty]
        [NotNull]
        private string? _waitingText = string.Empty;

        [ObservableProperty]
        [NotNull]
        private string? _pausedText = string.Empty;

        [ObservableProperty]
        [NotNull]
        private string? _clockText = string.Empty;

        public KioskRegisterAttemptsViewModel(
            IRegisterOutboxStore store,
            IRegisterOutboxFlusher flusher,
            IHeartbeatService heartbeatService,
            TimeProvider timeProvider,
            IDisplayTimeService displayTime
        ) {
            _store = store;
            _flusher = flusher;
            _heartbeatService = heartbeatService;
            _timeProvider = timeProvider;
            _displayTime = displayTime;

            // Refresh on opening the Config screen: the log shows today's
            // attempts, so re-reading on every visit is exact.
            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(
                this,
                static (recipient, message) => {
                    // Only the Config target refreshes. The static lambda reaches the view model
                    // through the recipient argument, so the handler captures nothing and the
                    // registration stays weak; the task is discarded so the handler returns at
                    // once.
                    if (message.Target == KioskScreen.Config)
                        _ = ((KioskRegisterAttemptsViewModel)recipient).RefreshAsync();
                }
            );

            // Also refresh when this device's outbox changes (a new attempt,
            // a confirmation, or a clear), so the kiosk's log updates live.
            WeakReferenceMessenger.Default.Register<RegisterOutboxChangedMessage>(
                this,
                static (recipient, message) =>
                    _ = ((KioskRegisterAttemptsViewModel)recipient).RefreshAsync()
            );

            // A display timezone change refreshes the log rather than waiting for a visit.
            WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(
                this,
                static (recipient, message) =>
                    _ = ((KioskRegisterAttemptsViewModel)recipient).RefreshAsync()
            );
        }

        public async Task RefreshAsync() {
            // A failed read blanks the log rather than showing stale or broken
            // text; the clerk simply sees no rows.
            IReadOnlyList<RegisterOutboxEvent> rows;
            // ConfigureAwait(false) can resume off the UI thread, so later steps only compute
            // values and leave all bound state to OnUiThread.
            try { rows = await _store.GetForDisplayAsync(LocalDay.StartUtcMs(_timeProvider)).ConfigureAwait(false); }
            catch (Exception) { rows = []; }

            // The flag is read once so the row texts and the waiting line agree.
            var offline = !_heartbeatService.IsBelievedOnline;
            var display = rows.Select(r => RegisterAttemptRow.From(r, offline, _displayTime.Zone)).ToList();
            // Counts Pending events only, while Describe shows the hourglass for every status
            // other than Acked and Failed.
            var waiting = rows.Count(r => r.StatusValue == RegisterOutboxStatus.Pending);
            var paused = _flusher.PausedReason;
            var skew = _heartbeatService.LastClockSkew;

            OnUiThread(() => {
                Attempts.Clear();
                foreach (var row in display) Attempts.Add(row);
                HasAttempts = Attempts.Count > 0;

                // Three pending events while offline give "3 waiting (offline)"; with none pending
                // the line is blank.
                WaitingText = waiting > 0
                    ? $"{waiting} waiting" + (offline ? " (offline)" : "")
                    : string.Empty;

                // A pause reason is only shown while something is still waiting to send.
                PausedText = waiting > 0 && !string.IsNullOrEmpty(paused)
                    ? "Sync paused: " + paused
                    : string.Empty;

                // Duration drops the sign, so a clock that runs fast and one that runs slow are
                // both reported. A skew of −6 min 20 s is 6.33 minutes and shows "6 min out",
                // provided it exceeds the threshold.
                ClockText = skew is { } s && s.Duration() > HeartbeatService.ClockSkewAdvisoryThreshold
                    ? $"Kiosk clock looks {Math.Round(s.Duration().TotalMinutes):0} min out"
                    : string.Empty;
            });
        }

        [RelayCommand]
        private async Task Clear(RegisterAttemptRow? row) {
            // Null rows and rows that are not Failed are ignored.
            if (row is null || !row.CanClear) return;
            await _store.ClearFailedAsync(row.Seq).ConfigureAwait(false);
            // Re-reads the store so the list reflects the outbox after the clear.
            await RefreshAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Runs inline when there is no WPF application or the caller is already on the UI thread.
        /// Otherwise the action is queued and not awaited, so RefreshAsync can finish before the UI
        /// is updated.
        /// </summary>
        private static void OnUiThread(Action action) {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher is null || dispatcher.CheckAccess()) action();
            else dispatcher.InvokeAsync(action);
        }
    }
}
