/*
 * Splits logging across two file-backed loggers. Errors and info messages go to a plain file log.
 * Network traffic goes to a size-bounded rolling log, and a prewrite adapter flattens each of its
 * entries to "direction,payload" text before writing. Both logs live in a Logs folder under the
 * product's data path. Both are disposed when the application exit raises Cleanup.
 */
using Fenrevel.Core.App;
using Fenrevel.Core.Logging;
using Fenrevel.Panels.Common;
using Fenrevel.RennoVex.StaticTypes;
using System.Xml;
using Logger = Fenrevel.Core.Logging.Logger;

namespace Fenrevel.RennoVex.Logging;

public sealed class ServerLogging : ILogging, IDisposable
{
    public ServerLogging(ProductTypeId productType, IApplicationExit exiter)
    {
        const string logPath = "Logs";
        const int networkLogLength = 1000000;
        const int networkLogLengthSmall = 50000;
        const string errorLogPrefix = nameof(Error);
        const string networkLogPrefix = "Network";

        const string flagFile = "NetworkLog.flg";
        var flagFilePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Fenrevel"), flagFile);
        var logFolder = Path.Combine(ProductTypes.Get(productType).DataPath, logPath);

        _errorLog = new Logger(new FileLogWriter(logFolder, errorLogPrefix));
        // The rolling length drops from 1000000 to 50000 whenever the flag file exists in the
        // Fenrevel folder under Program Files. The flag is checked once, here, so creating or
        // deleting it later has no effect until a new instance is built.
        _networkLog = new Logger(new RollingLogWriter(File.Exists(flagFilePath) ? networkLogLengthSmall : networkLogLength, logFolder, networkLogPrefix))
        {
            PrewriteAdapter = NetworkLogAdapter
        };

        // Ties disposal of both loggers to application exit cleanup, so the logs are closed even
        // if no caller disposes this object.
        exiter.Cleanup += (_, _) => Dispose();

    }

    private readonly ILogger _errorLog;
    private readonly ILogger _networkLog;


    public void Dispose()
    {
        _networkLog.Dispose();
        _errorLog.Dispose();
        GC.SuppressFinalize(this);
    }

    public void Error(string message)
        => _errorLog.Error(message);

    public void ErrorIf(bool condition, string message)
        => _errorLog.ErrorIf(condition, message);

    public void Info(string message)
        => _errorLog.Info(message);

    public void LogNetwork(string direction, XmlDocument data)
        => _networkLog.Info(new Tuple<string, XmlDocument>(direction, data));

    public void LogNetwork(string direction, string data)
        => _networkLog.Info(new Tuple<string, string>(direction, data));

    /// <summary>
    /// Runs on each network entry before it is written. XML payloads are serialized through
    /// OuterXml, and data of any other type passes through unchanged.
    /// </summary>
    private static void NetworkLogAdapter(LogEntry l)
    {
        if (l.Data is Tuple<string, XmlDocument> xml)
        {
            l.Data = $"{xml.Item1},{xml.Item2.OuterXml}";
        }
        else if (l.Data is Tuple<string, string> str)
        {
            l.Data = $"{str.Item1},{str.Item2}";
        }
    }
}
