using System;
using System.Collections.Generic;
using System.Linq;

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
    /// Values are kept only in this dictionary, and nothing in this class saves them.
    /// </summary>
    private readonly Dictionary<string, string> _preferences;
    /// <summary>
    /// Values set under these names are masked in the log. The match is case-sensitive.
    /// </summary>
    private readonly string[] _protectedPreferences = ["UserName"];

    public PreferencesService(ILoggingService logger, IConfigurationService configurationService)
    {
        _logger = logger;
        _configurationService = configurationService;
        _preferences = new Dictionary<string, string>();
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
