/*
 * Logs a message at a level, with the compiler filling in the caller's member and file.
 */
using System.Runtime.CompilerServices;

namespace TMClientWPF.Service;

public interface ILoggingService : IService
{
    void Log(LogLevel level, string message, [CallerMemberName] string callerMember = "", [CallerFilePath] string callerFile = "");
}
