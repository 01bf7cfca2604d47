/*
 * Holds one log record and turns a line from a log file back into a record. TryParse reads four
 * comma-separated fields (time, level, caller file and line) through Parse, which advances a
 * shared position. It keeps the rest of the line as data, so the data may itself contain commas. A
 * line is accepted only when the time and line number parse and the level and file fields are not
 * empty.
 */
using System.Globalization;

namespace Fenrevel.Core.Logging;

public sealed class LogEntry
{
    public LogEntry(DateTime utcTime, LogLevel level, string callerFileName, int callerLineNumber, object data)
    {
        UtcTime = utcTime;
        Level = level;
        CallerFileName = callerFileName;
        CallerLineNumber = callerLineNumber;
        Data = data;
    }

    /// <summary>
    /// Stamps the entry with the current UTC time.
    /// </summary>
    public LogEntry(LogLevel level, string callerFileName, int callerLineNumber, object data)
        : this(DateTime.UtcNow, level, callerFileName, callerLineNumber, data)
    {
    }

    public static bool TryParse(string lineFromFile, out LogEntry? result)
    {
        var didParse = default(bool);

        result = null;

        var parsePoint = 0;
        var utcTimeString = Parse(ref parsePoint, lineFromFile);
        var levelString = Parse(ref parsePoint, lineFromFile);
        var fileName = Parse(ref parsePoint, lineFromFile);
        var lineString = Parse(ref parsePoint, lineFromFile);
        // For example, a line whose fields are a time, Warning, Foo.cs, 42 and then "a,b" gives
        // the data "a,b". A line that ends after the fourth field gives empty data.
        var dataString = parsePoint < lineFromFile.Length ? lineFromFile.Substring(parsePoint) : string.Empty;

        // A time without an offset is read as UTC, and the result is kept in UTC.
        if (DateTime.TryParse(utcTimeString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var utcTime) &&
            !string.IsNullOrEmpty(levelString) &&
            !string.IsNullOrEmpty(fileName) &&
            int.TryParse(lineString, out var lineNumber))
        {
            didParse = true;
            // Data comes back as a string, not as the object that was first logged.
            result = new LogEntry(utcTime, LogLevelFromString(levelString), fileName, lineNumber, dataString);
        }

        return didParse;
    }

    /// <summary>
    /// Returns the text from parsePoint up to the next delimiter and moves parsePoint past that
    /// delimiter. With no delimiter left it returns the rest of the line. Once parsePoint reaches
    /// the end, every further call returns an empty string.
    /// </summary>
    private static string Parse(ref int parsePoint, string line, char delimiter = ',')
    {
        var result = string.Empty;

        var newParsePoint = line.IndexOf(delimiter, parsePoint);
        if (parsePoint < line.Length)
        {
            // If the delimiter is found, use the detected value for PP, otherwise drain the string and place PP at the end
            if (newParsePoint != -1)
            {
                result = line.Substring(parsePoint, newParsePoint - parsePoint);
                parsePoint = newParsePoint + 1;
            }
            else
            {
                result = line.Substring(parsePoint);
                parsePoint = line.Length;
            }
        }

        return result;
    }

    private static LogLevel LogLevelFromString(string logLevelString)
    {
        foreach (var level in (LogLevel[])Enum.GetValues(typeof(LogLevel)))
        {
            if (level.ToString() == logLevelString)
            {
                return level;
            }
        }

        // A level name that matches no LogLevel member falls back to Info.
        return LogLevel.Info;
    }

    public DateTime UtcTime { get; set; }
    public LogLevel Level { get; set; }
    public string CallerFileName { get; set; }
    public int CallerLineNumber { get; set; }
    public object? Data { get; set; }
}
