/*
 * Severity of an entry; its name is written into each log line.
 */
namespace Fenrevel.Core.Logging;

public enum LogLevel
{
    Info = 0,
    Warning = 1,
    Error = 2,
}
