/*
 * SQLite row for the ActivityLog table. The database assigns Id on insert, and the other columns
 * are a timestamp and plain strings.
 */
using SQLite;

namespace TMClientWPF.Models;

[Table("ActivityLog")]
public class ActivityEntry
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    public DateTime OccurredAtUtc { get; set; }
    public string CompCode { get; set; }
    public string Kind { get; set; }
    public string Title { get; set; }
    public string Detail { get; set; }

    public ActivityEntry() { }
}
