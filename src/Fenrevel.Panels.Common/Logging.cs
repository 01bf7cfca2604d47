/*
 * Provides two logging sinks. `Logger` appends timestamped lines to a fixed file, and `NoLogging`
 * implements `ILogging` with empty methods so that its calls are discarded.
 */
using System.Xml;

namespace Fenrevel.Panels.Common;

internal static class Logger
{
	private static readonly object _lock = new object();
	private static string? _fileName;

	public static void Log(string msg)
	{
		Put((DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString()) + ": " + msg);
	}

	private static void Put(string message)
	{
#pragma warning disable CA1303 // Do not pass literals as localized parameters
		// The path is assigned only on first use; nothing shown changes it afterward.
		_fileName ??= "C:\\users\\public\\tmp.txt"; 
#pragma warning restore CA1303 // Do not pass literals as localized parameters

		// The lock serializes appends from threads within this process.
		lock (_lock)
		{
			File.AppendAllText(_fileName, message + "\r\n");
		}
	}
}

internal sealed class NoLogging() : ILogging
{
	public void Error(string message)
	{
	}

	public void ErrorIf(bool condition, string message)
	{
	}

	public void LogNetwork(string direction, XmlDocument data)
	{
	}
}
