using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

using TMClientWPF.Models.Dto;
using TMClientWPF.Settings;

namespace TMClientWPF.Service;

/// <summary>
/// Keeps instance-config.json in memory in two forms, raw (InstanceConfig) and translated
/// (InstanceSettings). Every write goes through PersistParametersAsync, which keeps the two in
/// step.
/// </summary>
public class ConfigurationService : IConfigurationService
{
    // Files
    const string INSTANCE_CONFIG_FILE = "instance-config.json";

    /// <summary>
    /// Keys left out of NewerWinsKeys, such as ReceptionHoursFrom/To and
    /// StandardSessionIdleTimeoutMinutes, are always overwritten by a fetched value, whatever its
    /// date.
    /// </summary>
    internal const string KIOSK_EXIT_PIN_KEY = "KioskExitPin";
    internal const string LOGO_URL_KEY = "LogoUrl";
    internal const string SLOGAN_KEY = "Slogan";
    internal const string RECEPTION_HOURS_FROM_KEY = "ReceptionHoursFrom";
    internal const string RECEPTION_HOURS_TO_KEY = "ReceptionHoursTo";
    internal const string ACCENT_COLOUR_KEY = "AccentColour";
    internal const string CHROME_COLOUR_KEY = "ChromeColour";
    internal const string CHROME_TEXT_COLOUR_KEY = "ChromeTextColour";
    internal const string STANDARD_SESSION_IDLE_TIMEOUT_MINUTES_KEY = "StandardSessionIdleTimeoutMinutes";
    internal const string DISPLAY_TIME_ZONE_KEY = "DisplayTimeZone";

    // Keys where an incoming value only replaces the stored one when it is newer.
    private static readonly HashSet<string> NewerWinsKeys = new HashSet<string>(StringComparer.Ordinal)
    {
        KIOSK_EXIT_PIN_KEY,
        LOGO_URL_KEY,
        SLOGAN_KEY,
        ACCENT_COLOUR_KEY,
        CHROME_COLOUR_KEY,
        CHROME_TEXT_COLOUR_KEY,
        DISPLAY_TIME_ZONE_KEY,
    };

    private readonly IConfiguration _configuration;
    private readonly IDirectoryService _directoryService;
    private readonly AppSettings _settings;

    /// <summary>The whole parsed <c>instance-config.json</c>, raw.</summary>
    public InstanceConfig InstanceConfig { get; private set; }

    /// <summary>The instance config translated into strongly-typed settings; see <see cref="InstanceConfigTranslator"/>.</summary>
    public InstanceConfigSettings InstanceSettings { get; private set; }

    public ConfigurationService(IConfiguration configuration, IDirectoryService directoryService)
    {
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _directoryService = directoryService ?? throw new ArgumentNullException(nameof(directoryService));

        // Initialize settings from appsettings.json
        _settings = new AppSettings();
        // Only the ApiSettings and Logging sections are bound; other appsettings sections are not
        // copied into Settings.
        _configuration.GetSection(nameof(AppSettings.ApiSettings)).Bind(_settings.ApiSettings);
        _configuration.GetSection(nameof(AppSettings.Logging)).Bind(_settings.Logging);

        // LoadInstanceConfig falls back to an empty config, so a missing or corrupt file does not
        // make construction fail.
        InstanceConfig = LoadInstanceConfig();
        InstanceSettings = InstanceConfigTranslator.Translate(InstanceConfig);
    }

    public AppSettings Settings => _settings;

    #region Instance runtime configuration
    // Accessors over the translated instance settings.
    public SiteLockType SiteLockType => InstanceSettings.SiteLockType;
    public int? SiteLock => InstanceSettings.SiteLock;
    public string KioskExitPin => InstanceSettings.KioskExitPin;

    public int RestWarningThresholdMinutes => InstanceSettings.RestWarningThresholdMinutes;

    public int StandardSessionIdleTimeoutMinutes => InstanceSettings.StandardSessionIdleTimeoutMinutes;

    public string SiteReference => InstanceSettings.SiteReference;

    public DateTime? LastConfigUpdateTimestamp => InstanceSettings.LastConfigUpdateTimestamp;

    public string PreferredMonitorDeviceName => InstanceSettings.PreferredMonitorDeviceName;

    // Per-instance logo/slogan
    public string LogoUrl => InstanceSettings.LogoUrl;
    public string Slogan => InstanceSettings.Slogan;

    // Per-instance accent/chrome colours
    public string AccentColour => InstanceSettings.AccentColour;
    public string ChromeColour => InstanceSettings.ChromeColour;
    public string ChromeTextColour => InstanceSettings.ChromeTextColour;

    public string DisplayTimeZone => InstanceSettings.DisplayTimeZone;

    // Reception-hours window
    public string ReceptionHoursFrom => InstanceSettings.ReceptionHoursFrom;
    public string ReceptionHoursTo => InstanceSettings.ReceptionHoursTo;
    #endregion

    #region Mandatory-field configuration
    /// <summary>
    /// The mandatory-field configuration for <paramref name="field"/> on <paramref name="page"/>,
    /// or an unconfigured one when the instance holds none for that pair.
    /// </summary>
    public MandatoryFieldConfig GetMandatoryFieldConfig(string page, string field)
    {
        // Both the page and the field must match. A page that is present but lacks the field still
        // gets the unconfigured result.
        if (InstanceSettings.MandatoryFieldsByPage.TryGetValue(page, out Dictionary<string, MandatoryFieldConfig> fields) &&
            fields.TryGetValue(field, out MandatoryFieldConfig config))
        {
            return config;
        }

        return new MandatoryFieldConfig { IsConfigured = false };
    }
    #endregion

    #region API settings
    // Methods to get API URLs and key
    public string GetApiUrl()
    {
        return _settings.ApiSettings.ApiUrl;
    }

    public string GetLoginUrl()
    {
        return _settings.ApiSettings.LoginUrl;
    }

    public string GetApiKey()
    {
        return _settings.ApiSettings.ApiKey;
    }
    #endregion

    #region Instance config file
    // Persist fetched instance config
    public async Task UpdateInstanceConfigAsync(string rawJson)
    {
        // Invalid JSON throws here, before anything in memory or on disk changes. A JSON null or a
        // missing Parameters yields no incoming entries, so the file is rewritten unchanged.
        InstanceConfigParameter[] incoming = JsonSerializer.Deserialize<InstanceConfig>(rawJson)?.Parameters ?? Array.Empty<InstanceConfigParameter>();

        // Merge (not replace), so keys absent from the fetched config are kept
        List<InstanceConfigParameter> merged = InstanceConfig.Parameters?.ToList() ?? new List<InstanceConfigParameter>();
        foreach (InstanceConfigParameter incomingParameter in incoming)
        {
            // Entries are merged in array order. If the fetched array repeats a key, the later
            // entry overwrites the earlier one for ordinary keys. For NewerWinsKeys it only does
            // so when it is dated later.
            Merge(merged, incomingParameter);
        }

        await PersistParametersAsync(merged);
    }

    // For NewerWinsKeys an incoming value that is not newer leaves the existing entry untouched; every other key is always overwritten.
    private static void Merge(List<InstanceConfigParameter> parameters, InstanceConfigParameter incoming)
    {
        // Ties keep the stored value. Example: stored LogoUrl dated 10:00 UTC. An incoming value
        // dated 10:00 UTC is ignored. An incoming Local 11:00 on a UTC+2 machine becomes 09:00 UTC
        // and is ignored too.
        if (NewerWinsKeys.Contains(incoming.Key))
        {
            // Keys are matched with ordinal ==, consistent with the Ordinal set, so differently
            // cased keys are separate entries.
            InstanceConfigParameter? existing = parameters.FirstOrDefault(p => p.Key == incoming.Key);
            // Normalised to UTC first so values of different DateTimeKind compare correctly.
            if (existing != null && AsUtc(incoming.DateUpdated) <= AsUtc(existing.DateUpdated)) return;
        }

        Upsert(parameters, incoming);
    }

    /// <summary>
    /// Example: a Local 12:00 on a UTC+2 machine becomes 10:00 UTC.
    /// </summary>
    private static DateTime AsUtc(DateTime value) => value.Kind switch
    {
        DateTimeKind.Utc => value,
        DateTimeKind.Local => value.ToUniversalTime(),
        // Unspecified is treated as already UTC.
        _ => DateTime.SpecifyKind(value, DateTimeKind.Utc),
    };

    private static void Upsert(List<InstanceConfigParameter> parameters, InstanceConfigParameter parameter)
    {
        // Replacing in place keeps file order stable. Only the first entry with the key is
        // replaced.
        int index = parameters.FindIndex(p => p.Key == parameter.Key);
        if (index >= 0)
        {
            parameters[index] = parameter;
        }
        else
        {
            parameters.Add(parameter);
        }
    }

    // Applies the parameters in memory, writes them to disk and reverts the in-memory copy if the write fails.
    private async Task PersistParametersAsync(List<InstanceConfigParameter> parameters)
    {
        // Translation happens before the write so readers see the new settings at once. previous
        // may be null when the loaded file had no Parameters, and it is restored as such.
        InstanceConfigParameter[] previous = InstanceConfig.Parameters;
        InstanceConfig.Parameters = parameters.ToArray();
        InstanceSettings = InstanceConfigTranslator.Translate(InstanceConfig);

        try
        {
            // Serialization runs inside the try, so a serialization failure rolls back as well.
            string json = JsonSerializer.Serialize(InstanceConfig, new JsonSerializerOptions { WriteIndented = true });
            await File.WriteAllTextAsync(GetInstanceConfigPath(), json);
        }
        catch
        {
            InstanceConfig.Parameters = previous;
            InstanceSettings = InstanceConfigTranslator.Translate(InstanceConfig);

            // Rethrown so the caller sees the failed write.
            throw;
        }
    }

    /// <summary>
    /// Local edits are stamped with the current UTC time. A later fetched value for a NewerWinsKeys
    /// key then replaces the edit only if it is dated after that moment.
    /// </summary>
    public async Task SetConfigValueAsync(string key, string value)
    {
        List<InstanceConfigParameter> parameters = InstanceConfig.Parameters?.ToList() ?? new List<InstanceConfigParameter>();

        Upsert(parameters, new InstanceConfigParameter
        {
            Key = key,
            Value = value,
            DateUpdated = DateTime.UtcNow,
        });

        await PersistParametersAsync(parameters);
    }

    // Falls back to an empty config when instance-config.json is missing or unreadable.
    private InstanceConfig LoadInstanceConfig()
    {
        // Any failure, whether IO, access or bad JSON, yields an empty config. The file itself is
        // left as it is until the next write.
        try
        {
            string instanceConfigPath = GetInstanceConfigPath();
            if (!File.Exists(instanceConfigPath))
            {
                return new InstanceConfig { Parameters = Array.Empty<InstanceConfigParameter>() };
            }

            return JsonSerializer.Deserialize<InstanceConfig>(File.ReadAllText(instanceConfigPath))
                   ?? new InstanceConfig { Parameters = Array.Empty<InstanceConfigParameter>() };
        }
        catch (Exception)
        {
            return new InstanceConfig { Parameters = Array.Empty<InstanceConfigParameter>() };
        }
    }

    private string GetInstanceConfigPath()
    {
        return Path.Combine(_directoryService.GetAppDirectory(), INSTANCE_CONFIG_FILE);
    }
    #endregion

    #region Instance key
    // Get instance key from file storage
    public int? GetInstanceKey()
    {
        try
        {
            // Only the first line is read; text that is not an integer yields null.
            return int.TryParse(File.ReadAllLines(GetInstanceFilePath())[0], out int instanceKey) ? instanceKey : null;
        }
        // A missing or unreadable file means no key is set.
        catch (IOException)
        {
            return null;
        }
    }

    // Save instance key to file storage
    public void SetInstanceKey(int? instanceKey)
    {
        // A null key writes an empty line, which GetInstanceKey reads back as null.
        File.WriteAllLines(GetInstanceFilePath(), new[] { $"{instanceKey}" });
    }
    #endregion

    #region App version
    public Version GetAppVersion()
    {
        // new Version throws unless the string has two to four numeric dot-separated parts.
        return new Version(VersionInfo.GetAppVersion());
    }
    #endregion

    #region Instance file
    private string GetInstanceFilePath()
    {
        return Path.Combine(_directoryService.GetAppDirectory(), "Instance");
    }
    #endregion
}
