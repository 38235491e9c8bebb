using System.Runtime.CompilerServices;

namespace TMClientWPF
{
    public static class Constants
    {
        /// <summary>The path of the source file that calls this, for log lines.</summary>
        public static string SourceFilePath([CallerFilePath] string path = "") => path;
    }
}
