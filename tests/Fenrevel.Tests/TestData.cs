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
}
