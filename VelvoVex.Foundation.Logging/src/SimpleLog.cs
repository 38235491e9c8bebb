using System;
using System.IO;

namespace VelvoVex.Foundation.Logging
{
    public class SimpleLog
    {
        public SimpleLog(string logFile, bool echoToConsole, bool timestampEntries)
        {
            _logFile = logFile;
            _echoToConsole = echoToConsole;
            _timestampEntries = timestampEntries;
        }

        /// <summary>
        /// This object is used to ensure only one thread gets to its logFile
        /// at a time. Since multiple instances of this class may exist in different
        /// threads, a thread-safe mechanism is needed to ensure correct eventing.
        /// </summary>
        private static Object _logFileThreadLock = new Object();

        /// <summary>
        /// This method will append text to the log file.
        /// </summary>
        /// <param name="text">Text to be appended to the log file.</param>
        public void Append(string text)
        {
            string appendix;

            if (_timestampEntries)
            {
                // Timestamps are in UTC, unlike Log, which uses local time.
                var now = DateTime.Now.ToUniversalTime();
                appendix = now.ToString("yyyy-MM-dd HH:mm:ss: ") + text + Environment.NewLine;

            }
            else
            {
                appendix = text + Environment.NewLine;
            }

            // The lock covers only the file write. Console echoes from several threads may appear
            // in a different order than in the file.
            lock (_logFileThreadLock)
            {
                // Each call opens, appends to and closes the file, creating it if it is missing.
                File.AppendAllText(_logFile, appendix);
            }

            if (_echoToConsole)
                Console.Write(appendix);
        }

        public void Append(string text, params object[] args)
        {
            // The text is a composite format string, so literal braces must be doubled.
            Append(string.Format(text, args));
        }

        private string _logFile;
        private bool _timestampEntries;
        private bool _echoToConsole;
    }
}
