using System;
using System.IO;

namespace VelvoVex.Foundation.Logging
{
	public class Log
	{
		/// <summary>
		/// A log sink in format-and-arguments form; callers hand one to the data-access jobs.
		/// </summary>
		public delegate void LogDelegate(string format, params object[] args);

		private DateTime _dtLastEvent = DateTime.Now;

		private const string DefaultLogDirectory = "/var/log/sdi/";

		private StreamWriter _swLogFile;
		private FileStream _fs;

		/// <summary>
		/// Gets or sets whether this instance is logging or not.
		/// </summary>
		public bool LogToFile { get => _logOpen; set { if (_logOpen == value) return; if (_logOpen) CloseLog(); else InitializeFileLog(_sLogFile, true, _logDirectory); } }
		private bool _logOpen;
		private string _sLogFile = string.Empty;
		private string _logDirectory;

		/// <summary>
		/// logEvent does nothing until this shared instance is assigned.
		/// </summary>
		public static Log log = null;   // used with global logging "logEvent". See below.
		public static void logEvent(string s)
		{
			if (log == null)
				return;

			log.logEventInt(s);
		}

		/// <summary>
		/// Initializes instance log.
		/// </summary>
		/// <param name="logToFile">if true, writes events to file</param>
		public Log(bool logToFile)
		{
			if (logToFile)
				InitializeFileLog(true);
		}
		/// <summary>
		/// Initializes instance log.
		/// </summary>
		/// <param name="logToFile">if true, writes events to file</param>
		/// <param name="bHeader">if true, writes a header line at top of file</param>
		public Log(bool logToFile, bool bHeader)
		{
			if (logToFile)
				InitializeFileLog(bHeader);
		}
		/// <summary>
		/// Initializes instance log.
		/// </summary>
		/// <param name="logToFile">if true, writes events to file</param>
		/// <param name="sLogFile">Name of storage file (preceeding with the default log directory /var/log/sdi/</param>
		public Log(bool logToFile, string sLogFile)
		{
			if (logToFile)
				InitializeFileLog(sLogFile, true);
		}
		/// <summary>
		/// Initializes instance log.
		/// </summary>
		/// <param name="logToFile">if true, writes events to file</param>
		/// <param name="sLogFile">Name of storage file (preceeding with the default log directory /var/log/sdi/</param>
		/// <param name="bHeader">if true, writes a header line at top of file</param>
		public Log(bool logToFile, string sLogFile, bool bHeader)
		{
			if (logToFile)
				InitializeFileLog(sLogFile, bHeader);
		}
		/// <summary>
		/// Initializes instance log.
		/// </summary>
		/// <param name="logToFile">if true, writes events to file</param>
		/// <param name="bHeader">if true, writes a header line at top of file</param>
		/// <param name="logDirectory">Directory storage for file. If null, the default log directory (/var/log/sdi/)</param>
		public Log(bool logToFile, bool bHeader, string logDirectory)
		{
			if (logToFile) InitializeFileLog(bHeader, logDirectory);
		}
		/// <summary>
		/// Initializes instance log.
		/// </summary>
		/// <param name="logToFile">if true, writes events to file</param>
		/// <param name="sLogFile">Name of storage file (preceeding with the default log directory /var/log/sdi/</param>
		/// <param name="logDirectory">Directory storage for file. If null, the default log directory (/var/log/sdi/)</param>
		public Log(bool logToFile, string sLogFile, string logDirectory)
		{
			if (logToFile)
				InitializeFileLog(sLogFile, true, logDirectory);
		}
		/// <summary>
		/// Initializes instance log.
		/// </summary>
		/// <param name="logToFile">if true, writes events to file</param>
		/// <param name="sLogFile">Name of storage file (preceeding with the default log directory)</param>
		/// <param name="bHeader">if true, writes a header line at top of file</param>
		/// <param name="logDirectory">Directory storage for file. If null, the default log directory (/var/log/sdi/)</param>
		public Log(bool logToFile, string sLogFile, bool bHeader, string logDirectory)
		{
			if (logToFile)
				InitializeFileLog(sLogFile, bHeader, logDirectory);
		}

		private void InitializeFileLog(bool bHeader)
		{
			InitializeFileLog(string.Empty, bHeader, null);
		}

		private void InitializeFileLog(bool bHeader, string logDirectory)
		{
			InitializeFileLog(string.Empty, bHeader, logDirectory);
		}

		private void InitializeFileLog(string sInFile, bool bHeader)
		{
			InitializeFileLog(sInFile, bHeader, null);
		}

		private void InitializeFileLog(string sInFile, bool bHeader, string logDirectory)
		{
			// A log that is already open is kept, so a second call never switches to another file.
			if (_logOpen)
				return;

			_sLogFile = sInFile;
			_logDirectory = logDirectory;
			string sWorkingFile;

			// The directory is joined to the file name without a separator, so it must end in '/'.
			// For example, "/tmp/logs" + "a.log" gives "/tmp/logsa.log".
			string logPath = logDirectory ?? DefaultLogDirectory;

			// An empty name selects "ws.log" in the log directory.
			if (sInFile == string.Empty)
				sWorkingFile = logPath + "ws.log";
			else
				sWorkingFile = logPath + sInFile;

			if (_fs != null)
				_fs.Close();

			// Append creates the file if it is missing and writes at its end. It is only valid
			// with write access. ReadWrite sharing lets other handles read or write the file while
			// it stays open.
			_fs = new FileStream(sWorkingFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

			_swLogFile = new StreamWriter(_fs);

			_logOpen = true;

			if (bHeader)
				logEventInt("=================File Log Started=================");
		}

		/// <summary>
		/// Closes Log file. No more data will be stored to the file until the Log is reinitialized with a file.
		/// </summary>
		public void CloseLog()
		{
			if (_logOpen)
			{
				logEventInt("File Log Ended");
				// The writer is closed before the stream so its buffered text is written into the
				// stream first.
				_swLogFile.Close();
				_fs.Close();
				_logOpen = false;
			}
		}

		/// <summary>
		/// Adds event text to log file.
		/// </summary>
		/// <param name="eventMessage">Text to be stored in the log file.</param>
		private void logEventInt(string eventMessage)
		{
			string outText;

			try
			{
				// The timestamp is in local time with second precision.
				outText = $"{DateTime.Now.ToString("yyyy-MM-dd_HH:mm:ss")}: {eventMessage}";

				if (_logOpen)
				{
					_swLogFile.WriteLine(outText);

					// Each line is flushed so it reaches the file without waiting for CloseLog.
					_swLogFile.Flush();
				}
			}
			catch
			{
				// Suppress exception if log fails.
			}
		}

		private string EventTime()
		{
			DateTime time = DateTime.Now;
			TimeSpan span = time.Subtract(_dtLastEvent);

			_dtLastEvent = time;

			return time.ToString("HH:mm:ss.fffffff") + "\t" + span.TotalMilliseconds.ToString() + "\t" + span.Ticks.ToString();
		}
	}
}
