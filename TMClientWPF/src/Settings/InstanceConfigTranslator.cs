/*
 * Builds typed instance settings from key/value parameters. The parameters go into one lookup,
 * each setting reads its own key through small text and integer helpers, the numbers and the site
 * lock type fall back to fixed defaults, and the mandatory-field JSON is parsed into page and
 * field dictionaries.
 */
using System.Globalization;
using System.Text.Json;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.Settings;

/// <summary>
/// Turns the raw instance config into typed settings. Each setting is the parameter of the same
/// name; a missing or unreadable value leaves its default. "MandatoryFields" holds the per-page
/// field rules as JSON: { "page": { "field": { "IsMandatory": true, ... } } }.
/// </summary>
public static class InstanceConfigTranslator
{
    /// <summary>
    /// Unlike the other keys, this one is not the name of a settings property.
    /// </summary>
    private const string MANDATORY_FIELDS_KEY = "MandatoryFields";
    private const int DEFAULT_REST_WARNING_THRESHOLD_MINUTES = 60;

    public static InstanceConfigSettings Translate(InstanceConfig config)
    {
        var values = new Dictionary<string, string>(StringComparer.Ordinal);
        // A null config or a null parameter array gives an empty lookup, so every setting takes
        // its default.
        foreach (var parameter in config?.Parameters ?? Array.Empty<InstanceConfigParameter>())
        {
            // Keys are matched case-sensitively, and a later parameter with the same key
            // overwrites an earlier one.
            values[parameter.Key] = parameter.Value;
        }
        string? Get(string key) => values.TryGetValue(key, out var value) ? value : null;
        // Parses with the invariant culture and the integer style, so " 45 " gives 45, while
        // "1,000" or "45.5" give null and the setting keeps its default; for example,
        // RestWarningThresholdMinutes becomes 60.
        int? GetInt(string key) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : null;

        // SiteLockType is parsed ignoring case, so "site" gives Site, and unreadable text gives
        // None. The idle timeout is defaulted first and then clamped, so a value outside the
        // min–max range becomes the nearer bound.
        return new InstanceConfigSettings
        {
            SiteLockType = Enum.TryParse(Get(nameof(InstanceConfigSettings.SiteLockType)), true, out SiteLockType lockType) ? lockType : SiteLockType.None,
            SiteLock = GetInt(nameof(InstanceConfigSettings.SiteLock)),
            KioskExitPin = Get(nameof(InstanceConfigSettings.KioskExitPin)),
            RestWarningThresholdMinutes = GetInt(nameof(InstanceConfigSettings.RestWarningThresholdMinutes)) ?? DEFAULT_REST_WARNING_THRESHOLD_MINUTES,
            StandardSessionIdleTimeoutMinutes = Math.Clamp(
                GetInt(nameof(InstanceConfigSettings.StandardSessionIdleTimeoutMinutes)) ?? InstanceConfigSettings.DefaultStandardSessionIdleTimeoutMinutes,
                InstanceConfigSettings.MinStandardSessionIdleTimeoutMinutes, InstanceConfigSettings.MaxStandardSessionIdleTimeoutMinutes),
            SiteReference = Get(nameof(InstanceConfigSettings.SiteReference)),
            // The newest change of any setting, which the heartbeat reports so the server knows what this instance holds.
            LastConfigUpdateTimestamp = config?.Parameters?.Length > 0 ? config.Parameters.Max(p => p.DateUpdated) : null,
            PreferredMonitorDeviceName = Get(nameof(InstanceConfigSettings.PreferredMonitorDeviceName)),
            MandatoryFieldsByPage = ReadMandatoryFields(Get(MANDATORY_FIELDS_KEY)),
            LogoUrl = Get(nameof(InstanceConfigSettings.LogoUrl)),
            Slogan = Get(nameof(InstanceConfigSettings.Slogan)),
            ReceptionHoursFrom = Get(nameof(InstanceConfigSettings.ReceptionHoursFrom)),
            ReceptionHoursTo = Get(nameof(InstanceConfigSettings.ReceptionHoursTo)),
            AccentColour = Get(nameof(InstanceConfigSettings.AccentColour)),
            ChromeColour = Get(nameof(InstanceConfigSettings.ChromeColour)),
            ChromeTextColour = Get(nameof(InstanceConfigSettings.ChromeTextColour)),
            DisplayTimeZone = Get(nameof(InstanceConfigSettings.DisplayTimeZone)),
        };
    }

    private static Dictionary<string, Dictionary<string, MandatoryFieldConfig>> ReadMandatoryFields(string? json)
    {
        var result = new Dictionary<string, Dictionary<string, MandatoryFieldConfig>>();
        // Blank or whitespace text gives an empty map, never null.
        if (string.IsNullOrWhiteSpace(json)) return result;
        try
        {
            // A JSON literal null deserialises to null, which keeps the empty map.
            result = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, MandatoryFieldConfig>>>(json) ?? result;
        }
        catch (JsonException)
        {
            // Malformed JSON is dropped as a whole, leaving no rules for any page.
            return result;
        }
        // Marks every rule read from the JSON as configured, which sets these rules apart from
        // ones built with defaults.
        foreach (var config in result.Values.SelectMany(fields => fields.Values))
        {
            config.IsConfigured = true;
        }
        return result;
    }
}
