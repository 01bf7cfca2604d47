/*
 * Default ILogWriter with empty Start, Service and Stop and an empty ToEnumerable; subclasses must
 * supply Write.
 */
namespace Fenrevel.Core.Logging;

public abstract class LogWriterBase : ILogWriter
{
    public abstract void Write(LogEntry entry);

    public virtual void Start()
    {
    }

    public virtual void Service()
    {
    }

    public virtual void Stop()
    {
    }

    public virtual IEnumerable<LogEntry> ToEnumerable()
    {
        return new List<LogEntry>();
    }
}
