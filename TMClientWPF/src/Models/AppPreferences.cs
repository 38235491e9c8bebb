/*
 * SQLite row for the AppPreferences table. It stores the theme as an enum name, Dark by default,
 * and an optional time until which the update banner is snoozed.
 */
using SQLite;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Models;

[Table("AppPreferences")]
public class AppPreferences
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Theme { get; set; } = AppTheme.Dark.ToString();
    public DateTime? UpdateBannerSnoozedUntilUtc { get; set; }

    public AppPreferences() { }
}
