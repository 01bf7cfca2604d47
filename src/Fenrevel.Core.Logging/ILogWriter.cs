/*
 * Contract for a log sink that Logger starts, services, stops, writes to and reads back.
 */
namespace Fenrevel.Core.Logging;

public interface ILogWriter
{
    void Start();

    void Service();

    void Stop();

    void Write(LogEntry entry);

    IEnumerable<LogEntry> ToEnumerable();
}
