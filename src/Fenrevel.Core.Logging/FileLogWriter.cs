namespace Fenrevel.Core.Logging;

/// <inheritdoc />
/// <remarks>
/// This writer appends log entries to a daily log file ("{prefix}yyyyMMdd.log").
/// Log files older than the given days-to-retain value are deleted.
/// </remarks>
public sealed class FileLogWriter : LogWriterBase
{
    /// <summary>
    /// Used when DaysToRetain is not set; CleanUp keeps today's file plus this many earlier days,
    /// so 30 keeps 31 files.
    /// </summary>
    private const int DefaultDaysToRetain = 30;

    private readonly string _filePrefix;
    private readonly string _logPath;
    /// <summary>
    /// Day of month of the last write; null until the first write so that the first write always
    /// runs CleanUp.
    /// </summary>
    private int? _lastLogDay;

    /// <summary>
    /// Constructs a flat file log writer.
    /// </summary>
    /// <param name="logPath">The path to save the log files.</param>
    public FileLogWriter(string logPath)
        : this(logPath, null)
    {
    }

    /// <summary>
    /// The number of days to retain the log files.
    /// </summary>
    public int DaysToRetain { get; set; } = DefaultDaysToRetain;

    /// <summary>
    /// Constructs a flat file log writer.
    /// </summary>
    /// <param name="logPath">The path to save the log files.</param>
    /// <param name="filePrefix">An optional prefix for the log file name.</param>
    public FileLogWriter(string logPath, string filePrefix)
    {
        _logPath = logPath;
        _filePrefix = filePrefix ?? string.Empty;
    }

    /// <summary>
    /// Recomputed on every access from the local date, so entries written after midnight go to a
    /// new file.
    /// </summary>
    public string CurrentLogFile => CreateLogFileName();

    /// <summary>
    /// Reads only today's file; lines that fail to parse are skipped rather than ending the read.
    /// </summary>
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

        return list;
    }

    public override void Write(LogEntry entry)
    {
        // Only the day of month is compared, so CleanUp runs once per calendar day, on the first
        // write of that day.
        if (_lastLogDay == null || _lastLogDay.Value != DateTime.Now.Day)
        {
            _lastLogDay = DateTime.Now.Day;
            CleanUp();
        }

        // The file is opened and closed for each entry, so nothing is buffered if the process
        // ends.
        using (var file = File.AppendText(CurrentLogFile))
        {
            file.WriteLine(Util.Common.CreateLogEntryString(entry));
        }
    }

    private void CleanUp()
    {
        Util.Common.CleanUp(_logPath, _filePrefix, DaysToRetain);
    }

    private string CreateLogFileName(int dayOffset = 0)
    {
        return Util.Common.CreateLogFileName(_logPath, _filePrefix, dayOffset);
    }
}
