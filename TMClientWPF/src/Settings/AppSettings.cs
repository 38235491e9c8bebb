/*
 * Plain settings types that group API endpoints and log levels under one root; every property
 * starts non-null, so an unset value reads as an empty string or an empty map.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
namespace TMClientWPF.Settings
{
    public class AppSettings
    {
        public ApiSettings ApiSettings { get; set; } = new ApiSettings();

        public LoggingSettings Logging { get; set; } = new LoggingSettings();
    }

    public class ApiSettings
    {
        public string ApiUrl { get; set; } = string.Empty;
        public string LoginUrl { get; set; } = string.Empty;
        public string ApiKey { get; set; } = string.Empty;
    }

    public class LoggingSettings
    {
        /// <summary>
        /// Maps a name to a level string and starts empty until entries are added.
        /// </summary>
        public Dictionary<string, string> LogLevel { get; set; } = new Dictionary<string, string>();
    }
}
