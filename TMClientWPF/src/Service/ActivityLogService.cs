using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Messages;
using TMClientWPF.Models;

namespace TMClientWPF.Service;

/// <summary>
/// Local staff-activity journal (see <see cref="ActivityEntry"/>): append on workflow triggers,
/// trim to <see cref="RetentionDays"/>, scoped per company. Persistence failures are logged
/// rather than propagated.
/// </summary>
public class ActivityLogService : IActivityLogService
{
    /// <summary>Retention horizon in days.</summary>
    internal const int RetentionDays = 7;

    private readonly ILoggingService _logger;
    private readonly IDatabaseService _databaseService;
    private readonly IPreferencesService _preferencesService;
    private readonly IDisplayTimeService _displayTime;

    public ActivityLogService(ILoggingService logger, IDatabaseService databaseService,
        IPreferencesService preferencesService, IDisplayTimeService displayTime)
    {
        _logger = logger;
        _databaseService = databaseService;
        _preferencesService = preferencesService;
        _displayTime = displayTime;
    }

    /// <summary>Insert plus a trim, then a change notification. Never throws.</summary>
    public async Task RecordAsync(ActivityLogKind kind, string title, string detail = null)
    {
        // A blank title drops the entry silently and no message is sent.
        if (string.IsNullOrWhiteSpace(title)) return;
        try
        {
            var entry = new ActivityEntry
            {
                OccurredAtUtc = DateTime.UtcNow,
                CompCode = CurrentCompCode(),
                Kind = kind.ToString(),
                Title = title,
                Detail = detail ?? string.Empty,
            };
            // The order is insert, trim, notify. If the insert fails, neither the trim nor the
            // message happens. TrimAsync never throws, so a failed trim still lets the message go
            // out.
            await _databaseService.Database.AddItemAsync(entry);
            await TrimAsync();
            WeakReferenceMessenger.Default.Send(new ActivityRecordedMessage(kind));
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, "Could not record activity '" + title + "'. " + ex.Message);
        }
    }

    /// <summary>Fire-and-forget wrapper around RecordAsync.</summary>
    public void Record(ActivityLogKind kind, string title, string detail = null)
    {
        // The task is discarded. RecordAsync catches everything, so no exception escapes
        // unobserved.
        _ = RecordAsync(kind, title, detail);
    }

    /// <summary>Current company's most recent entries, newest first; empty on any read failure.</summary>
    public async Task<List<ActivityEntry>> GetRecentAsync(int count)
    {
        // A zero or negative count returns an empty list without touching the database.
        if (count <= 0) return new List<ActivityEntry>();
        try
        {
            string compCode = CurrentCompCode();
            // This loads the whole table and filters in memory. Size is held down only by the
            // retention trim.
            IEnumerable<ActivityEntry> all = await _databaseService.Database.GetAllAsync<ActivityEntry>();
            return all
                .Where(entry => entry.CompCode == compCode)
                .OrderByDescending(entry => entry.OccurredAtUtc)
                .Take(count)
                .ToList();
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, "Could not read activity history. " + ex.Message);
            return new List<ActivityEntry>();
        }
    }

    /// <summary>
    /// Current company's entries of one kind whose display-zone date is today, newest first.
    /// Filtered in memory because the stored timestamps are UTC.
    /// </summary>
    public async Task<List<ActivityEntry>> GetTodayAsync(ActivityLogKind kind)
    {
        try
        {
            string compCode = CurrentCompCode();
            IEnumerable<ActivityEntry> all = await _databaseService.Database.GetAllAsync<ActivityEntry>();
            string wanted = kind.ToString();
            // Today is read once so every entry is compared against the same date, even if
            // midnight passes during the query.
            var today = _displayTime.Today;
            return all
                .Where(entry => entry.CompCode == compCode)
                .Where(entry => entry.Kind == wanted)
                .Where(entry => _displayTime.FromUtc(entry.OccurredAtUtc).Date == today)
                .OrderByDescending(entry => entry.OccurredAtUtc)
                .ToList();
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, "Could not read today's activity history. " + ex.Message);
            return new List<ActivityEntry>();
        }
    }

    /// <summary>Deletes every entry older than <see cref="RetentionDays"/> (UTC cutoff); all
    /// companies. Never throws.</summary>
    public async Task TrimAsync()
    {
        try
        {
            // The cutoff is a rolling seven times 24 hours, not calendar days. At 12:00 UTC on a
            // Monday it is 12:00 UTC the previous Monday.
            DateTime cutoff = DateTime.UtcNow.AddDays(-RetentionDays);
            IEnumerable<ActivityEntry> all = await _databaseService.Database.GetAllAsync<ActivityEntry>();
            // ToList snapshots the expired set before any deletes run.
            foreach (ActivityEntry expired in all.Where(entry => entry.OccurredAtUtc < cutoff).ToList())
            {
                await _databaseService.Database.DeleteItemAsync(expired);
            }
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, "Could not trim activity history. " + ex.Message);
        }
    }

    /// <summary>
    /// Entries are stamped with and filtered by the stored "CompCode" preference, so switching
    /// company hides the other company's entries without deleting them.
    /// </summary>
    private string CurrentCompCode()
    {
        return _preferencesService?.Get("CompCode", string.Empty) ?? string.Empty;
    }
}
