/*
 * Forwards a message at a given level to the Microsoft logging abstraction and attaches the
 * calling file name and member name as Serilog context properties, which stay in scope for that
 * one write only.
 */
using System.Runtime.CompilerServices;
using Serilog.Context;

namespace TMClientWPF.Service;

public class LoggingService : ILoggingService, IService
{
    private readonly ILogger<LoggingService> _logger;

    public LoggingService(ILogger<LoggingService> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// callerMember and callerFile are filled in at the call site when left out, so callers
    /// normally pass just the level and the message.
    /// </summary>
    public void Log(LogLevel level, string message, [CallerMemberName] string callerMember = "", [CallerFilePath] string callerFile = "")
    {
        if (!string.IsNullOrWhiteSpace(callerFile))
        {
            // Keeps only the part after the last backslash, so a\b\Foo.cs becomes Foo.cs; a path
            // that uses forward slashes is kept whole.
            callerFile = callerFile.Split('\\').Last();
        }

        using (LogContext.PushProperty("File", callerFile))
        {
            using (LogContext.PushProperty("Caller Member Name", callerMember))
            {
                switch (level)
                {
                    case LogLevel.Trace:
                        _logger.LogTrace(message);
                        break;
                    case LogLevel.Debug:
                        _logger.LogDebug(message);
                        break;
                    case LogLevel.Information:
                        _logger.LogInformation(message);
                        break;
                    case LogLevel.Warning:
                        _logger.LogWarning(message);
                        break;
                    case LogLevel.Error:
                        _logger.LogError(message);
                        break;
                    case LogLevel.Critical:
                        _logger.LogCritical(message);
                        break;

                    // Any other level, such as LogLevel.None, writes nothing.
                    default:
                        break;
                }
            }
        }
    }
}
