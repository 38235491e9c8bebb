/*
 * Supplies the application version string, preferring the version stamped on the assembly over the
 * FullVersion constant.
 */
using System.Reflection;

namespace TMClientWPF
{
    public static class VersionInfo
    {
        public const string Major = "4";
        public const string Minor = "0";
        public const string Build = "20";
        public const string Revision = "0";

        public static string FullVersion => "4.0.20.0";

        public static string GetAppVersion()
        {
            try
            {
                var version = Assembly.GetExecutingAssembly()?.GetName()?.Version;
                if (version != null && version.ToString() != "1.0.0.0")
                    return version.ToString();
            }
            catch { }
            return FullVersion;
        }
    }
}
