using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.Settings;

/// <summary>
/// This terminal's configuration as last synced from the server.
/// </summary>
public class InstanceConfigSettings
{
    public SiteLockType SiteLockType { get; set; }

    public int? SiteLock { get; set; }

    public string KioskExitPin { get; set; }

    public int RestWarningThresholdMinutes { get; set; }

    /// <summary>Idle timeout in minutes.</summary>
    public int StandardSessionIdleTimeoutMinutes { get; set; }

    /// <summary>
    /// These are bounds for StandardSessionIdleTimeoutMinutes: 15 minutes up to 1440 (24 hours),
    /// with the default of 60 inside them. The property itself is not clamped here.
    /// </summary>
    public const int DefaultStandardSessionIdleTimeoutMinutes = 60;
    public const int MinStandardSessionIdleTimeoutMinutes = 15;
    public const int MaxStandardSessionIdleTimeoutMinutes = 1440;

    public string SiteReference { get; set; }

    public DateTime? LastConfigUpdateTimestamp { get; set; }

    /// <summary>The display this instance was last placed on.</summary>
    public string PreferredMonitorDeviceName { get; set; }

    /// <summary>
    /// Per-page field-name -> rule map.
    /// </summary>
    public Dictionary<string, Dictionary<string, MandatoryFieldConfig>> MandatoryFieldsByPage { get; set; } = new();

    public string LogoUrl { get; set; }

    public string Slogan { get; set; }

    public string ReceptionHoursFrom { get; set; }

    public string ReceptionHoursTo { get; set; }

    /// <summary>Brand accent colour as a hex string.</summary>
    public string AccentColour { get; set; }

    /// <summary>Chrome (navigation surfaces) colour as a hex string.</summary>
    public string ChromeColour { get; set; }

    /// <summary>Text/icon colour used on the chrome surfaces, as a hex string.</summary>
    public string ChromeTextColour { get; set; }

    /// <summary>The company's preferred display timezone.</summary>
    public string DisplayTimeZone { get; set; }
}
