/*
 * Buffers entries in memory and merges them into today's log file on the logger's periodic Service
 * call or on Stop, keeping at most maxLength lines in that file. Each flush counts the file's
 * lines, then copies the surviving newest file lines plus the buffer into a temporary file in the
 * same folder. It then swaps that file in for the original, retrying up to three times. Before
 * writing, it deletes older dated files that share the prefix. ToEnumerable returns the file's
 * parsed lines followed by the entries still in the buffer.
 */
using Fenrevel.Core.Logging.Util;

namespace Fenrevel.Core.Logging;

public sealed class RollingLogWriter : LogWriterBase
{
    private const int DefaultSecondsBetweenSave = 60;
    /// <summary>
    /// Zero keeps only today's file when a flush runs cleanup.
    /// </summary>
    private const int DefaultDaysToRetain = 0;

    private readonly List<LogEntry> _buffer = new();
    private readonly string _filePrefix;
    private readonly string _logPath;
    /// <summary>
    /// Upper bound on the lines in one day's file after a flush; the oldest lines are dropped
    /// first.
    /// </summary>
    private readonly int _maxLength;
    private bool _dirty;
    private DateTime _lastSave;

    /// <summary>
    /// Constructs a flat file log writer.
    /// </summary>
    /// <param name="maxLength">The maximum number of lines written to a file before lines are dropped.</param>
    /// <param name="logPath">The path to save the log files.</param>
    public RollingLogWriter(int maxLength, string logPath)
        : this(maxLength, logPath, null)
    {
    }

    /// <summary>
    /// Minimum gap between the timed flushes in Service; Stop flushes regardless of this value.
    /// </summary>
    public int SecondsBetweenSave { get; set; } = DefaultSecondsBetweenSave;

    /// <summary>
    /// Constructs a flat file log writer.
    /// </summary>
    /// <param name="maxLength">The maximum number of lines written to a file before lines are dropped.</param>
    /// <param name="logPath">The path to save the log files.</param>
    /// <param name="filePrefix">A optional file name prefix.</param>
    public RollingLogWriter(int maxLength, string logPath, string filePrefix)
    {
        _maxLength = maxLength;
        _logPath = logPath;
        _filePrefix = filePrefix;
        _lastSave = DateTime.UtcNow;
    }

    public string CurrentLogFile => CreateLogFileName();

    public int DaysToRetain { get; set; } = DefaultDaysToRetain;

    public override IEnumerable<LogEntry> ToEnumerable()
    {
        var list = new List<LogEntry>();
        if (File.Exists(CurrentLogFile))
        {
            string[] lines = File.ReadAllLines(CurrentLogFile);

            foreach (string line in lines)
            {
                if (LogEntry.TryParse(line, out var lo))
                {
                    list.Add(lo!);
                }
            }
        }

        // Unflushed entries come after the file's lines, which keeps the order in which they were
        // logged.
        list.AddRange(_buffer);

        return list;
    }

    public override void Write(LogEntry entry)
    {
        // Only buffers the entry; nothing reaches the disk until Service or Stop flushes.
        _dirty = true;
        _buffer.Add(entry);
    }

    public override void Service()
    {
        // An empty log path turns off timed flushing. With the default 60 s and Service called
        // every 100 ms, about one call in 600 flushes.
        if (!string.IsNullOrEmpty(_logPath) && DateTime.UtcNow > _lastSave + TimeSpan.FromSeconds(SecondsBetweenSave))
        {
            _lastSave = DateTime.UtcNow;
            Flush();
        }

        base.Service();
    }

    public override void Stop()
    {
        // Writes whatever is buffered, ignoring SecondsBetweenSave, so buffered entries reach the
        // file when the logger tears down.
        Flush();

        base.Stop();
    }

    private string CreateLogFileName(int dayOffset = 0)
    {
        return Util.Common.CreateLogFileName(_logPath, _filePrefix, dayOffset);
    }

    private void Flush()
    {
        if (_dirty)
        {
            if (!string.IsNullOrEmpty(_logPath))
            {
                // Cleanup runs only on flushes that have new entries.
                Util.Common.CleanUp(_logPath, _filePrefix, DaysToRetain);

                var currentLogPath = CreateLogFileName();

                // This first pass only counts lines, to learn how many old lines must be dropped.
                var currentNumLines = default(int);
                if (File.Exists(currentLogPath))
                {
                    using (var _stream = new StreamReader(currentLogPath))
                    {
                        while (!_stream.EndOfStream)
                        {
                            currentNumLines++;
                            _stream.ReadLine();
                        }
                    }
                }

                // Number of oldest lines to drop. With maxLength 100, a 90-line file and 20
                // buffered entries, 10 file lines are skipped. With a 5-line file and 120 buffered
                // entries it is 25: all 5 file lines, then the first 20 buffered entries.
                var newNumLines = Math.Max(currentNumLines + _buffer.Count - _maxLength, 0);

                var tempFile = TempFileName(currentLogPath);

                // StreamReader.Null reads as already at its end, so a missing file behaves like an
                // empty one.
                using (var readFile = File.Exists(currentLogPath) ? new StreamReader(currentLogPath) : StreamReader.Null)
                {
                    using (var writeFile = new StreamWriter(tempFile))
                    {
                        // Dropping takes file lines first, then buffered entries once the file has
                        // no lines left.
                        for (var i = 0; i < newNumLines; ++i)
                        {
                            if (!readFile.EndOfStream)
                            {
                                readFile.ReadLine();
                            }
                            else if (_buffer.Count > 0)
                            {
                                _buffer.RemoveAt(0);
                            }
                        }

                        while (!readFile.EndOfStream)
                        {
                            var line = readFile.ReadLine();
                            writeFile.WriteLine(line);
                        }

                        // The buffer is emptied as it is copied, so it never holds entries already
                        // written to the temp file.
                        while (_buffer.Count > 0)
                        {
                            var line = Util.Common.CreateLogEntryString(_buffer[0]);
                            writeFile.WriteLine(line);
                            _buffer.RemoveAt(0);
                        }
                    }
                }

                const int maxIterations = 3;
                const int delayMilliseconds = 2000;

                // Up to three attempts, with a 2 second pause after each failure; the loop stops
                // at the first attempt that throws no exception.
                for (var i = 0; i < maxIterations; ++i)
                {
                    try
                    {
                        if (File.Exists(currentLogPath))
                        {
                            File.Delete(currentLogPath);
                        }

                        File.Move(tempFile, currentLogPath);
                    }
                    // We need to make sure that both the deletion of the existing file and move are successful
#pragma warning disable CA1031 // Do not catch general exception types
                    catch
                    {
                        Thread.Sleep(delayMilliseconds);
                        continue;
                    }
#pragma warning restore CA1031 // Do not catch general exception types

                    // If we reached here there were no exceptions
                    break;
                }

                _dirty = false;
            }
        }
    }

    private static string TempFileName(string logFileName)
    {
        var dirName = Path.GetDirectoryName(logFileName);

        // The temp file sits beside the log file, and new GUIDs are drawn until the name is
        // unused.
        var tmp = Path.Combine(dirName!, Guid.NewGuid().ToString());
        while (File.Exists(tmp))
        {
            tmp = Path.Combine(dirName!, Guid.NewGuid().ToString());
        }

        return tmp;
    }
}
