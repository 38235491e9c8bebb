/*
 * Read-only access to the typed instance settings plus the API and login addresses, the API key,
 * the instance key and the app version; UpdateInstanceConfigAsync takes the raw config JSON, and
 * SetConfigValueAsync writes one setting by key.
 */
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

public interface IConfigurationService : IService
{
    SiteLockType SiteLockType { get; }
    int? SiteLock { get; }
    string KioskExitPin { get; }
    int RestWarningThresholdMinutes { get; }
    int StandardSessionIdleTimeoutMinutes { get; }
    string SiteReference { get; }
    DateTime? LastConfigUpdateTimestamp { get; }
    string PreferredMonitorDeviceName { get; }
    string LogoUrl { get; }
    string Slogan { get; }
    string AccentColour { get; }
    string ChromeColour { get; }
    string ChromeTextColour { get; }
    string DisplayTimeZone { get; }
    string ReceptionHoursFrom { get; }
    string ReceptionHoursTo { get; }
    /// <summary>
    /// Looks up the rule for one field on one page.
    /// </summary>
    MandatoryFieldConfig GetMandatoryFieldConfig(string page, string field);
    string GetApiUrl();
    string GetLoginUrl();
    string GetApiKey();
    Task UpdateInstanceConfigAsync(string rawJson);
    Task SetConfigValueAsync(string key, string value);
    int? GetInstanceKey();
    void SetInstanceKey(int? instanceKey);
    Version GetAppVersion();
}
