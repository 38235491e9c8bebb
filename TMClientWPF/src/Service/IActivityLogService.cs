/*
 * Records activity entries by kind with an optional detail, reads the most recent entries or
 * today's entries of one kind, and trims the log.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public interface IActivityLogService : IService
{
    void Record(ActivityLogKind kind, string title, string detail = null);
    Task<List<ActivityEntry>> GetRecentAsync(int count);
    Task<List<ActivityEntry>> GetTodayAsync(ActivityLogKind kind);
    Task TrimAsync();
}
