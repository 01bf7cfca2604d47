using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;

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

    public static int FreePort(SocketType type = SocketType.Stream)
    {
        using var socket = new Socket(AddressFamily.InterNetwork, type, type == SocketType.Dgram ? ProtocolType.Udp : ProtocolType.Tcp);
        socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)socket.LocalEndPoint).Port;
    }

    public static async Task Until(Func<bool> condition, string what, int tries = 600)
    {
        for (var i = 0; i < tries && !condition(); i++)
        {
            await Task.Delay(100);
        }

        Xunit.Assert.True(condition(), what);
    }

    public static object Field(object source, string name) =>
        source?.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(source);

    /// <summary>
    /// Makes the router's certificate and the shared folder that the client's file-system route lists (both made by
    /// the install), then starts the router and waits for its listener: a configuration refreshes the listener, which
    /// must have started first, or the refresh waits on it for good.
    /// </summary>
    public static T Started<T>(ProductTypeId product, Func<T> create, Func<T, ClientComms> comms)
    {
        MakeCertificate(Path.Combine(ProductTypes.Get(product).DataPath, "settings.pfx"));
        Directory.CreateDirectory(Path.Combine(ProductTypes.Get(ProductTypeId.RennoVexServer).DataPath, "Global"));
        var started = create();
        var listener = Field(Field(Field(comms(started), "_client"), "_router"), "_passiveConnectionListener");
        Xunit.Assert.True(SpinWait.SpinUntil(() => Field(listener, "_refreshTokenSource") != null, 30000), "router listening");
        return started;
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
