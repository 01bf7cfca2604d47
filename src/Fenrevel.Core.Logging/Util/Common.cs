/*
 * Shared helpers for the file writers: the line format that LogEntry.TryParse reads back, the
 * dated file names, and deletion of dated files outside the retention window.
 */
using System.Globalization;

namespace Fenrevel.Core.Logging.Util;

internal static class Common
{
    public static string CreateLogEntryString(LogEntry entry)
    {
        // Fields go in the order TryParse expects; "o" gives a round-trip timestamp that invariant
        // parsing accepts.
        return string.Join(",",
            entry.UtcTime.ToString("o", CultureInfo.InvariantCulture),
            entry.Level.ToString(),
            entry.CallerFileName,
            entry.CallerLineNumber.ToString(CultureInfo.InvariantCulture),
            entry.Data.ToString());
    }

    public static string CreateLogFileName(string logPath, string prefix, int dayOffset)
    {
        // Uses local time, so the file name changes at local midnight; a dayOffset of 1 names
        // yesterday's file.
        var date = DateTime.Now - TimeSpan.FromDays(dayOffset);
        // Every name lookup also makes sure the folder exists.
        Directory.CreateDirectory(logPath);
        return Path.Combine(logPath, $"{prefix}{date:yyyyMMdd}.log");
    }

    public static void CleanUp(string logPath, string prefix, int daysToRetain)
    {
        if (!Directory.Exists(logPath))
        {
            return;
        }

        var fileList = new Dictionary<string, bool>();
        // Matches the prefix followed by exactly eight characters and ".log".
        foreach (var fileName in Directory.EnumerateFiles(logPath, prefix + "????????.log"))
        {
            fileList.Add(fileName, true);
        }

        // Spares the files for today and the daysToRetain days before it, so 2 keeps three files;
        // every other matching file is deleted.
        for (var i = 0; i <= daysToRetain; ++i)
        {
            var currentFileName = CreateLogFileName(logPath, prefix, i);
            if (fileList.ContainsKey(currentFileName))
            {
                fileList[currentFileName] = false;
            }
        }

        foreach (var kvp in fileList)
        {
            if (kvp.Value)
            {
                File.Delete(kvp.Key);
            }
        }
    }
}
