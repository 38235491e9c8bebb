using System.Diagnostics;
using System.Reflection;

namespace VelvoVex.Core.DAO.Helpers;

/// <summary>
/// Facts about the running process that daemon_processing records.
/// </summary>
public static class Environ
{
    public static string ServerName => Environment.MachineName;

    public static int ProcessId => Environment.ProcessId;

    public static DateTime StartTime { get; } = Process.GetCurrentProcess().StartTime;

    /// <summary>
    /// Write time of the entry assembly's file, or null where there is none.
    /// </summary>
    public static DateTime? BuildTime
    {
        get
        {
            string path = Assembly.GetEntryAssembly()?.Location;
            return string.IsNullOrEmpty(path) ? null : File.GetLastWriteTime(path);
        }
    }
}
