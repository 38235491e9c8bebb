/*
 * Holds two heartbeat shapes. HeartbeatResult is an immutable outcome built through its primary
 * constructor, with only ServerDate settable at initialisation. Heartbeat is a mutable object
 * carrying a VersionMini version and a non-nullable instance key. Both default ShowUpgradePrompt
 * to true when it is not given.
 */
namespace TMClientWPF.Models;

public class HeartbeatResult(
    bool success, 
    string message, 
    Version version, 
    bool logsRequested, 
    int? instanceKey, 
    bool cleanDown, 
    string downloadUrl, 
    bool fetchConfig,
    bool showUpgradePrompt = true)
{
    public string Message { get; } = message;
    
    public Version Version { get; } = version;
    
    public bool LogsRequested { get; } = logsRequested;
    
    public bool Success { get; } = success;
    
    public int? InstanceKey { get; } = instanceKey;

    public bool CleanDown { get; } = cleanDown;
    public string DownloadUrl { get; } = downloadUrl;

    public bool FetchConfig { get; } = fetchConfig;

    public bool ShowUpgradePrompt { get; } = showUpgradePrompt;

    /// <summary>
    /// Server's current date/time carried on the heartbeat response.
    /// </summary>
    public DateTimeOffset? ServerDate { get; init; }
}

public class Heartbeat
{
    /// <summary>
    /// Starts null despite the non-nullable type and stays null until assigned.
    /// </summary>
    public VersionMini Version { get; set; } = null!;
    public bool LogsRequested { get; set; }

    public int InstanceKey { get; set; }
    
    public bool ShowUpgradePrompt { get; set; } = true;

    public bool CleanDown { get; set; }
    public string DownloadUrl { get; set; } = null!;

    public bool FetchConfig { get; set; }
}
