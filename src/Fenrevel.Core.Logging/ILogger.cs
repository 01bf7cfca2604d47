/*
 * Contract for the logging front end, which is disposable: each level has a plain method and a
 * conditional method, and ForEach replays the stored entries through a callback.
 */
using System.Runtime.CompilerServices;

namespace Fenrevel.Core.Logging;

public interface ILogger : IDisposable
{
    /// <summary>
    /// Optional hook that is given each entry before it is written.
    /// </summary>
    Action<LogEntry>? PrewriteAdapter { get; set; }

    /// <summary>
    /// The compiler fills in the caller's source path and line number when a call leaves these
    /// arguments out.
    /// </summary>
    void Info(object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0);

    void Warning(object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0);

    void Error(object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0);

    void InfoIf(bool condition, object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0);

    void WarningIf(bool condition, object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0);

    void ErrorIf(bool condition, object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0);

    void ForEach(Action<LogEntry> action);
}
