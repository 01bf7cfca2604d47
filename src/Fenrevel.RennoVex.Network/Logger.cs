/*
 * Writes log entries through two lazily built loggers in a logs folder under the client product's
 * data path. Log goes to a plain file logger with the "src_" prefix, and NetworkLog goes to a
 * rolling "net" logger whose entries pass through RollingLogAdapter first. Each method builds its
 * logger on its first call, outside the lock, and only the write itself is serialized on _lock.
 */
using Fenrevel.Core.Files;
using Fenrevel.Core.Logging;
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace Fenrevel.RennoVex.Network;

/// <summary>
/// Handles logging.
/// </summary>
internal static class Logger
{
	private const int RollingLogLength = 1000;
	private static string _fileName;
	private static string _caller;
	private static readonly object _lock = new object();
	private static ILogger _logger;
	private static ILogger _rollingLogger;

	public static void Log(object msg, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
	{
		if (_logger == null)
			_logger = new Fenrevel.Core.Logging.Logger(new FileLogWriter(Path.Combine(ProductTypes.Get(ProductTypeId.Client).DataPath, "logs"), "src_"));

		if (_caller == null)
			_caller = GetCallerName();

		lock (_lock)
			_logger.Info(msg, file, line);
	}

	public static void NetworkLog(object msg, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
	{
		if (_rollingLogger == null)
		{
			string folder = Path.Combine(ProductTypes.Get(ProductTypeId.Client).DataPath, "logs");
			_rollingLogger = new Fenrevel.Core.Logging.Logger(new RollingLogWriter(RollingLogLength, folder, "net"))
			{
				PrewriteAdapter = RollingLogAdapter
			};

			// Building the rolling logger also builds a new file logger, which replaces any one
			// that Log already created.
			_logger = new Fenrevel.Core.Logging.Logger(new FileLogWriter(folder, "src_"));
		}

		if (_caller == null)
			_caller = GetCallerName();

		lock (_lock)
			_rollingLogger.Info(msg, file, line);
	}

	private static string GetCallerName()
	{
		string location = Assembly.GetEntryAssembly()?.Location;

		// With no entry assembly the location is null, so null is returned, _caller stays null,
		// and the lookup runs again on the next call.
		if (location.IsNullOrWhiteSpace())
			return null;

		return Path.GetFileNameWithoutExtension(location);
	}

	private static void RollingLogAdapter(LogEntry l)
	{
		// adapter especially made for networking messages
		if (l.Data is Signal signal)
		{
			var buf = new StringBuilder();

			// Flattens a Signal into its public property name:value pairs, each with a leading
			// comma, so properties A=1 and B=x give ", A:1, B:x".
			foreach (var p in signal.GetType().GetProperties())
				buf.Append($", {p.Name}:{p.GetValue(signal)}");

			l.Data = buf.ToString();
		}
	}
}
