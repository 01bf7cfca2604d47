using Fenrevel.Core.Logging;
using Xunit;

namespace Fenrevel.Tests;

public class LoggingTests
{
    [Fact]
    public void File_log_writes_a_csv_line_and_prunes_files_past_the_retained_days()
    {
        var folder = Path.Combine(TestData.Root, "Logs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        var old = Path.Combine(folder, $"Error{DateTime.Now.AddDays(-31):yyyyMMdd}.log");
        var kept = Path.Combine(folder, $"Error{DateTime.Now.AddDays(-30):yyyyMMdd}.log");
        File.WriteAllText(old, string.Empty);
        File.WriteAllText(kept, string.Empty);

        var writer = new FileLogWriter(folder, "Error");
        using (var logger = new Logger(writer))
        {
            logger.Error("panel\u0007 offline");
        }

        var line = Assert.Single(File.ReadAllLines(writer.CurrentLogFile));
        Assert.Matches(@",Error,LoggingTests.cs,\d+,panel offline$", line);
        Assert.False(File.Exists(old));
        Assert.True(File.Exists(kept));
    }

    [Fact]
    public void Rolling_log_keeps_only_the_newest_lines_across_saved_and_buffered_ones()
    {
        var folder = Path.Combine(TestData.Root, "Logs-" + Guid.NewGuid().ToString("N"));
        var writer = new RollingLogWriter(3, folder, "Network");
        using (var logger = new Logger(writer))
        {
            logger.Info("one");
            logger.Info("two");
        }

        using (var logger = new Logger(writer))
        {
            logger.Info("three");
            logger.Info("four");
        }

        var lines = File.ReadAllLines(writer.CurrentLogFile);
        Assert.Equal(new[] { "two", "three", "four" }, lines.Select(l => l[(l.LastIndexOf(',') + 1)..]));
    }
}

public class ServerLoggingTests
{
    [Fact]
    public void ServerLoggingWritesErrorsAndNetworkTrafficToTheProductsLogs()
    {
        var logs = Path.Combine(Fenrevel.RennoVex.StaticTypes.ProductTypes.Get(Fenrevel.RennoVex.StaticTypes.ProductTypeId.ModbusLink).DataPath, "Logs");

        using (var logging = new Fenrevel.RennoVex.Logging.ServerLogging(Fenrevel.RennoVex.StaticTypes.ProductTypeId.ModbusLink, Fenrevel.Core.App.ApplicationExit.DoNothing))
        {
            logging.Error("disk full");
            var xml = new System.Xml.XmlDocument();
            xml.LoadXml("<ping/>");
            logging.LogNetwork("tx", xml);
        }

        Assert.Contains(Directory.GetFiles(logs, "Error*.log").SelectMany(File.ReadAllLines), l => l.Contains(",Error,") && l.EndsWith(",disk full"));
        Assert.Contains(Directory.GetFiles(logs, "Network*.log").SelectMany(File.ReadAllLines), l => l.EndsWith(",tx,<ping />"));
    }
}
