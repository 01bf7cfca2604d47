using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace Fenrevel.Tests;

/// <summary>
/// Points the product's data root at a temporary folder before any test runs, so nothing is written outside it.
/// </summary>
internal static class TestData
{
    public static string Root { get; } = Path.Combine(Path.GetTempPath(), "fenrevel-tests-" + Environment.ProcessId);

    [ModuleInitializer]
    internal static void Initialize()
    {
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("FenrevelAlternateFolder", Root);

        // Servers under test run blocking loops on pool threads; tests running side by side must not starve them.
        ThreadPool.SetMinThreads(64, 64);
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The router's settings.pfx, made by the stand-in script (Certificate.cs makes it through the Windows crypto API).
    /// </summary>
    public static void MakeCertificate(string path)
    {
        if (File.Exists(path))
        {
            return;
        }

        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Fenrevel.sln")))
        {
            root = Path.GetDirectoryName(root);
        }

        var start = new ProcessStartInfo("dotnet", ["run", "--file", Path.Combine(root, "stubs", "make-settings-pfx.cs"), "--", path]) { WorkingDirectory = root };
        using var process = Process.Start(start);
        process.WaitForExit();
        Xunit.Assert.Equal(0, process.ExitCode);
    }
}
