#nullable enable

using System;
using System.Linq;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// Resolves the time zone id configured for a Tachomaster company to a <see cref="TimeZoneInfo"/>.
///
/// A null, blank, unrecognised or invalid value does not fail: <see cref="Resolve"/> falls back to
/// <see cref="Default"/> (UK time).
/// </summary>
public static class CompanyTimeZone
{
    /// <summary>The default zone id (UK).</summary>
    public const string DefaultId = "Europe/London";

    /// <summary>
    /// The resolved UK default. Throws <see cref="TimeZoneNotFoundException"/> if this host cannot
    /// supply the zone at all (for example when ICU/tzdata is missing).
    /// </summary>
    public static TimeZoneInfo Default => FindOrNull(DefaultId)
        ?? throw new TimeZoneNotFoundException($"{DefaultId} is not available on this host (ICU/tzdata missing?).");

    /// <summary>
    /// The <see cref="TimeZoneInfo"/> for a stored zone id, or <see cref="Default"/> when the
    /// stored value is absent or cannot be resolved.
    /// </summary>
    public static TimeZoneInfo Resolve(string? id)
    {
        // A null or blank id never reaches FindOrNull.
        TimeZoneInfo? zone = string.IsNullOrWhiteSpace(id) ? null : FindOrNull(id);
        // Resolve can still throw, because Default throws instead of returning null when the UK
        // zone itself is unavailable.
        return zone ?? Default;
    }

    private static TimeZoneInfo? FindOrNull(string id)
    {
        // A zone id is a short identifier. Reject an anomalous value before asking the OS to
        // resolve it: control characters and quoting are the cheap discriminators.
        if (id.Length > 64 || id.Any(c => char.IsControl(c) || c is ' ' or '"' or '\'' or ';' or '\\'))
            return null;

        try
        {
            return TimeZoneInfo.FindSystemTimeZoneById(id);
        }
        catch (Exception ex) when (ex is TimeZoneNotFoundException or InvalidTimeZoneException or ArgumentException)
        {
            // Only lookup failures turn into null and fall back to the default. Any other
            // exception reaches the caller.
            return null;
        }
    }
}
