using System.Text.RegularExpressions;

namespace TMClientWPF.Helpers;

#nullable enable

/// <summary>
/// Looks up system timezones by id. Bare "+HH:MM" offsets and ids the system
/// does not know are reported as not found instead of throwing.
/// </summary>
public static class TimeZoneIds
{
    private static readonly Regex BareOffset = new(@"^[+-]?\d{2}:\d{2}$", RegexOptions.CultureInvariant);

    public static bool TryFind(string? id, out TimeZoneInfo? zone)
    {
        zone = null;
        // The pattern also matches an offset with no sign, such as "01:00".
        if (string.IsNullOrWhiteSpace(id) || BareOffset.IsMatch(id))
            return false;

        try
        {
            zone = TimeZoneInfo.FindSystemTimeZoneById(id);
            return true;
        }
        catch (Exception ex) when (ex is TimeZoneNotFoundException || ex is InvalidTimeZoneException)
        {
            return false;
        }
    }
}
