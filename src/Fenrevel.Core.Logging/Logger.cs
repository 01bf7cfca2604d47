/*
 * Collects log calls from any thread into a two-queue buffer and hands them to one ILogWriter on a
 * background thread. The first logged entry starts the writer and a thread that drains the queue
 * and calls the writer's Service every 100 ms. TearDown, reached from Dispose, the finalizer or
 * ForEach, stops that thread, drains what is left and stops the writer. Every call into the writer
 * is made under _writerLock, so writer calls never overlap. Entry data is replaced by a filtered,
 * length-limited string before it is written.
 */
using System.Runtime.CompilerServices;
using Fenrevel.Core.Logging.Util;

namespace Fenrevel.Core.Logging;

public sealed class Logger : ILogger
{
    /// <summary>
    /// Longest data string that is written; anything longer is cut to its first 1024 characters in
    /// ProcessQueue.
    /// </summary>
    private const int MaxLogStringSize = 1024;

    /// <summary>
    /// Guards creating and tearing down the background thread, so at most one exists at a time.
    /// </summary>
    private readonly object _backgroundThreadLock = new();
    private readonly ILogWriter _writer;
    /// <summary>
    /// Serializes every call into _writer between the background thread, TearDown and ForEach.
    /// </summary>
    private readonly object _writerLock = new();
    private readonly InterthreadQueue<object> _queue = new();
    /// <summary>
    /// TearDown sets this to make LogTask leave its loop, then resets it after the join so a later
    /// Log call can start a new thread.
    /// </summary>
    private bool _threadExitFlag;
    private Thread? _backgroundThread;

    /// <summary>
    /// Initialize the logging object.
    /// </summary>
    public Logger(ILogWriter writer)
    {
        _writer = writer;
    }

    // In case the programmer forgets to use this object in a using block
    ~Logger()
    {
        TearDown();
    }

    public void Dispose()
    {
        TearDown();
        GC.SuppressFinalize(this);
    }

    public Action<LogEntry>? PrewriteAdapter { get; set; }

    public void Info(object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
        InfoIf(true, data, callerFilePath, callerLineNumber);
    }

    public void Warning(object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
        WarningIf(true, data, callerFilePath, callerLineNumber);
    }

    public void Error(object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
        ErrorIf(true, data, callerFilePath, callerLineNumber);
    }

    public void InfoIf(bool condition, object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
        Log(condition, LogLevel.Info, callerFilePath, callerLineNumber, data);
    }

    public void WarningIf(bool condition, object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
        Log(condition, LogLevel.Warning, callerFilePath, callerLineNumber, data);
    }

    public void ErrorIf(bool condition, object data, [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
    {
        Log(condition, LogLevel.Error, callerFilePath, callerLineNumber, data);
    }

    public void ForEach(Action<LogEntry> action)
    {
        // Writes out the queued entries and stops the writer first, so the read-back includes
        // everything logged so far. The next Log call starts the writer again.
        TearDown();
        lock (_writerLock)
        {
            foreach (var entry in _writer.ToEnumerable())
            {
                action.Invoke(entry);
            }
        }
    }

    private void TearDown()
    {
        lock (_backgroundThreadLock)
        {
            if (_backgroundThread != null)
            {
                _threadExitFlag = true;
                // Waits for the thread to finish its current pass; it may take up to one 100 ms
                // sleep before the thread sees the flag.
                _backgroundThread.Join();
                _threadExitFlag = false;
                _backgroundThread = null;
                // Writes the entries that were enqueued after the thread's last pass, before the
                // writer is stopped.
                ProcessQueue();
                lock (_writerLock)
                {
                    _writer.Stop();
                }
            }
        }
    }

    private void Log(bool condition, LogLevel level, string callerFilePath, int callerLineNumber, object data)
    {
        if (condition)
        {
            lock (_backgroundThreadLock)
            {
                // Starts the writer and the thread on the first entry, and again after a TearDown.
                if (_backgroundThread == null)
                {
                    lock (_writerLock)
                    {
                        _writer.Start();
                    }

                    // Marked as a background thread so it does not keep the process running on
                    // exit.
                    _backgroundThread = new Thread(LogTask)
                    {
                        IsBackground = true,
                    };
                    _backgroundThread.Start();
                }
            }

            // Keeps only the file name from the caller path; an empty path stays empty.
            var fileName = !string.IsNullOrEmpty(callerFilePath) ? Path.GetFileName(callerFilePath) : string.Empty;
            // Only this enqueue runs on the caller's thread; filtering and writing happen later on
            // the background thread.
            _queue.Enqueue(new LogEntry(level, fileName, callerLineNumber, data));
        }
    }

    private void LogTask()
    {
        while (!_threadExitFlag)
        {
            ProcessQueue();
            lock (_writerLock)
            {
                _writer.Service();
            }

            // Entries reach the writer in batches, roughly every 100 ms plus the time spent
            // processing.
            Thread.Sleep(100);
        }
    }

    private void ProcessQueue()
    {
        _queue.Service(o =>
        {
            // A failure for one entry, whether in the adapter, in ToString or in the writer, is
            // swallowed, so the rest of the batch is still written.
            try
            {
                if (o is LogEntry entry)
                {
                    // The adapter sees the entry before filtering, while Data is still the
                    // caller's original object.
                    PrewriteAdapter?.Invoke(entry);

                    // Null data becomes an empty string.
                    var dataString = entry.Data?.ToString() ?? string.Empty;

                    // No one cares about control data client-side, but it may break the logger. Filter it out, and clamp the size.
                    dataString = new string(dataString.Where(c => c < 128 && !char.IsControl(c)).ToArray());
                    // For example, a 3000-character message keeps only characters 0 to 1023.
                    if (dataString.Length > MaxLogStringSize)
                    {
                        dataString = dataString[..MaxLogStringSize];
                    }

                    // Data is replaced in place, so the writer and any later read-back see only
                    // the filtered text.
                    entry.Data = dataString;

                    lock (_writerLock)
                    {
                        _writer.Write(entry);
                    }
                }
            }
            catch (Exception)
            {
            }
        });
    }
}
