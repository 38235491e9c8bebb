using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk
{
    /// <summary>
    /// One row in the kiosk History tables: who signed in or out and
    /// when. The same shape serves both the staff and visitor tables, so a
    /// single row type keeps the two tables in lockstep.
    /// </summary>
    public sealed record KioskHistoryRow(string Name, string Time, string Action);

    /// <summary>
    /// Drives the kiosk History screen: two categories — Staff and
    /// Visitors — each loading its own event list and showing who
    /// signed in or out and when.
    ///
    /// Failures surface as a calm message; nothing in here can be a crash.
    /// A stale response from an earlier category is dropped so a slow Staff
    /// fetch can never overwrite a Visitors table the operator has already
    /// switched to. Timestamps are rendered in the configured display
    /// timezone — the endpoint returns UTC — with an invariant "ddd dd/MM
    /// HH:mm".
    /// </summary>
    public partial class KioskHistoryViewModel : ObservableObject
    {
        /// <summary>
        /// Invariant table timestamp: abbreviated English day-of-week plus
        /// zero-padded day and month, e.g. "Wed 15/01 09:42".
        /// </summary>
        private const string TimeFormat = "ddd dd/MM HH:mm";

        private readonly IKioskRegisterHistoryService _historyService;
        private readonly IDisplayTimeService _displayTime;

        /// <summary>
        /// Monotonic guard against a stale response overwriting the table once
        /// the operator has switched category: two loads can overlap.
        /// </summary>
        private int _loadVersion;

        /// <summary>
        /// Selecting a category (or navigating in) reloads the table for it.
        /// </summary>
        [ObservablePropertyAttribute]
        [NotifyPropertyChangedFor(nameof(IsStaffActive))]
        [NotifyPropertyChangedFor(nameof(IsVisitorsActive))]
        private HistoryCategory _activeCategory = HistoryCategory.Staff;

        /// <summary>
        /// The event rows for the active category, newest first.
        /// </summary>
        public ObservableCollection<KioskHistoryRow> Rows { get; } = new ObservableCollection<KioskHistoryRow>();

        [ObservablePropertyAttribute]
        private bool _isLoading;

        [ObservablePropertyAttribute]
        private bool _loadFailed;

        [ObservablePropertyAttribute]
        private bool _isEmpty;

        /// <summary>Drives the pressed-state highlight of the Staff segment.</summary>
        public bool IsStaffActive
        {
            get { return ActiveCategory == HistoryCategory.Staff; }
        }

        /// <summary>Drives the pressed-state highlight of the Visitors segment.</summary>
        public bool IsVisitorsActive
        {
            get { return ActiveCategory == HistoryCategory.Visitors; }
        }

        public KioskHistoryViewModel(
            IKioskRegisterHistoryService historyService,
            IDisplayTimeService displayTime)
        {
            _historyService = historyService;
            _displayTime = displayTime;

            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
        }

        /// <summary>
        /// Reloads the table each time the History screen is navigated to;
        /// resets to Staff.
        /// </summary>
        private void OnNavigated(object? recipient, KioskNavigationMessage message)
        {
            if (message.Target != KioskScreen.History) return;

            // Set before LoadAsync because LoadAsync reads ActiveCategory. Arriving always
            // reloads, even if Staff was already active.
            ActiveCategory = HistoryCategory.Staff;
            _ = LoadAsync();
        }

        [RelayCommand]
        private void SelectCategory(HistoryCategory category)
        {
            // Re-tapping the active segment neither reloads nor clears the table.
            if (category == ActiveCategory) return;
            ActiveCategory = category;
            _ = LoadAsync();
        }

        [RelayCommand]
        private void Back()
        {
            // Back leaves History for the Config screen.
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Config, nameof(KioskHistoryViewModel)));
        }

        /// <summary>
        /// Clears to loading, fetches the active category's history off the
        /// UI thread, and renders it — or the failure / none-recorded state.
        /// A failed fetch shows the failure note; only a successful empty
        /// result shows the empty state. Safe to call when idle; ignores
        /// stale responses.
        /// </summary>
        public async System.Threading.Tasks.Task LoadAsync()
        {
            // Each call takes a new version, and only the latest call may write the table. For
            // example, a Staff load takes 1 and a Visitors load then takes 2. When Staff finishes,
            // 1 != 2, so its rows are dropped.
            int version = System.Threading.Interlocked.Increment(ref _loadVersion);
            // Read before the first await so the fetch is for the category this version belongs
            // to, even if the operator switches tabs mid-flight.
            HistoryCategory category = ActiveCategory;

            // The awaits use ConfigureAwait(false) and may resume off the UI
            // thread, so OnUiThread marshals every ObservableCollection/state
            // step below.
            OnUiThread(delegate
            {
                // Cleared up front so the previous category's rows never sit under the newly
                // highlighted segment while loading.
                Rows.Clear();
                IsLoading = true;
                LoadFailed = false;
                IsEmpty = false;
            });

            IReadOnlyList<KioskHistoryEvent>? events;
            try
            {
                if (category == HistoryCategory.Staff)
                {
                    events = await _historyService.GetStaffHistoryAsync().ConfigureAwait(false);
                }
                else
                {
                    events = await _historyService.GetVisitorHistoryAsync().ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                // Any exception becomes null, which is how a failed fetch is told apart from a
                // successful empty list below.
                events = null;
            }

            // Rows are shaped off the UI thread. On failure there is nothing to shape, so the list
            // is empty.
            List<KioskHistoryRow> rows = events == null
                ? new List<KioskHistoryRow>()
                : ToRows(events, _displayTime.Zone);

            OnUiThread(delegate
            {
                // A superseded load touches nothing, not even IsLoading; the newer load owns all
                // the state.
                if (version != System.Threading.Volatile.Read(ref _loadVersion)) return;

                foreach (KioskHistoryRow row in rows)
                {
                    Rows.Add(row);
                }

                IsLoading = false;
                // LoadFailed and IsEmpty are never both true; an empty table after a failure shows
                // the failure note, not "none recorded".
                LoadFailed = events == null;
                IsEmpty = events != null && rows.Count == 0;
            });
        }

        /// <summary>
        /// Pure shaping step, presentation-free so it is directly unit-testable:
        /// newest first (by the true UTC instant — the endpoint makes no
        /// ordering guarantee), the given zone applied, the invariant
        /// "ddd dd/MM HH:mm" used. The endpoint's timestamps are
        /// UTC-anchored; <see cref="AsUtc"/> makes that robust to a bare
        /// unspecified value so the conversion can never shift by the offset.
        /// </summary>
        internal static List<KioskHistoryRow> ToRows(
            IEnumerable<KioskHistoryEvent> events, TimeZoneInfo zone)
        {
            // Null events are skipped, a blank name shows as "Unknown" and a null action as empty.
            // OrderByDescending is stable, so events at the same instant keep the endpoint's
            // order.
            return events
                .Where(e => e != null)
                .Select(e => (Event: e, Instant: AsUtc(e.Time)))
                .OrderByDescending(x => x.Instant)
                .Select(x => new KioskHistoryRow(
                    string.IsNullOrWhiteSpace(x.Event.Name) ? "Unknown" : x.Event.Name.Trim(),
                    TimeZoneInfo.ConvertTimeFromUtc(x.Instant, zone).ToString(TimeFormat, System.Globalization.CultureInfo.InvariantCulture),
                    x.Event.Action ?? string.Empty))
                .ToList();
        }

        /// <summary>
        /// Normalises a timestamp to an explicit UTC instant: already-UTC is
        /// kept, local is converted exactly, and an unspecified value is
        /// assumed to be UTC rather than relabelled local, which would shift
        /// the conversion by the offset.
        /// </summary>
        private static DateTime AsUtc(DateTime time) => time.Kind switch
        {
            DateTimeKind.Utc => time,
            DateTimeKind.Local => time.ToUniversalTime(),
            _ => DateTime.SpecifyKind(time, DateTimeKind.Utc),
        };

        /// <summary>
        /// Without a dispatcher (no running Application), the action runs inline. On the UI thread
        /// it runs synchronously. Otherwise it is queued without waiting, so the clear posted first
        /// runs before the render.
        /// </summary>
        private static void OnUiThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess()) action();
            else dispatcher.InvokeAsync(action);
        }
    }
}
