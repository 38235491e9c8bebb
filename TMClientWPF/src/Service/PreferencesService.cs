using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.Json;

namespace TMClientWPF.Service;

/// <summary>
/// Controls preferences for the application
/// <remarks>Currently used to contain simple key value pair strings.</remarks>
/// </summary>
public class PreferencesService : IPreferencesService
{
    private readonly ILoggingService _logger;
    private readonly IConfigurationService _configurationService;
    /// <summary>
    /// Values are kept in this dictionary. Only those named in _persistedPreferences are also saved,
    /// and only when a directory service is given.
    /// </summary>
    private readonly Dictionary<string, string> _preferences;
    /// <summary>
    /// Values set under these names are masked in the log. The match is case-sensitive.
    /// </summary>
    private readonly string[] _protectedPreferences = ["UserName"];
    /// <summary>
    /// Values set under these names are written to preferences.json in the app folder and read back
    /// on construction, so the kiosk's offline start finds the last company, member and site after a
    /// restart.
    /// </summary>
    private readonly string[] _persistedPreferences = ["CompCode", "LoggedInMemCode", "KioskLastSiteNo"];
    private readonly string? _persistedPath;

    public PreferencesService(ILoggingService logger, IConfigurationService configurationService, IDirectoryService? directoryService = null)
    {
        _logger = logger;
        _configurationService = configurationService;
        _preferences = new Dictionary<string, string>();
        if (directoryService == null) return;

        _persistedPath = Path.Combine(directoryService.GetAppDirectory(), "preferences.json");
        try
        {
            if (File.Exists(_persistedPath))
            {
                var saved = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_persistedPath)) ?? [];
                foreach (var pair in saved.Where(p => _persistedPreferences.Contains(p.Key)))
                    _preferences[pair.Key] = pair.Value;
            }
        }
        catch (Exception ex)
        {
            _logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"Could not read the saved preferences. {ex.Message}");
        }
    }

    /// <summary>
    /// Sets the preference value
    /// </summary>
    /// <param name="preferenceName">The name of the preference</param>
    /// <param name="preferenceValue">The value to store under the preference</param>
    public void Set(string preferenceName, string preferenceValue)
    {
        if (_protectedPreferences.Contains(preferenceName))
            _logger.Log(Microsoft.Extensions.Logging.LogLevel.Information, $"Setting Preference: {preferenceName} : [PROTECTED]");
        else
            _logger.Log(Microsoft.Extensions.Logging.LogLevel.Information, $"Setting Preference: {preferenceName} : {preferenceValue}");

        if (_preferences.ContainsKey(preferenceName))
        {
            _preferences[preferenceName] = preferenceValue;
        }
        else
        {
            _preferences.Add(preferenceName, preferenceValue);
        }

        if (_persistedPath != null && _persistedPreferences.Contains(preferenceName))
            Save();
    }

    private void Save()
    {
        try
        {
            lock (_persistedPreferences)
            {
                var saved = _preferences.Where(p => _persistedPreferences.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
                File.WriteAllText(_persistedPath!, JsonSerializer.Serialize(saved));
            }
        }
        catch (Exception ex)
        {
            _logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"Could not save the preferences. {ex.Message}");
        }
    }


    /// <summary>
    /// Gets the preference value
    /// </summary>
    /// <param name="preferenceName">The name of the preference to get</param>
    /// <param name="defaultValue">The default value to default to</param>
    /// <returns></returns>
    public string Get(string preferenceName, string defaultValue)
    {
        // A stored null or empty value is returned as it is. The default applies only to names
        // that were never set.
        if (_preferences.ContainsKey(preferenceName))
        {
            return _preferences[preferenceName];
        }
        return defaultValue;
    }

    /// <summary>
    /// This must run before anything reads "ApiUrl", or that reader gets its default.
    /// </summary>
    public void Startup()
    { 
        // Set the apiurl from the config
        Set("ApiUrl", _configurationService.GetApiUrl());
    }
}
