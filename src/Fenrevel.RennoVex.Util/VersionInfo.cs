using System.Reflection;

namespace Fenrevel.RennoVex.Util
{
    /// <summary>
    /// The version of the running program.
    /// </summary>
    public static class VersionInfo
    {
        public static string Get()
        {
            Get(out var major, out var minor, out var revision, out var build);
            return $"{major}.{minor}.{revision}.{build}";
        }

        public static void Get(out int major, out int minor, out int revision, out int build)
        {
            var version = (Assembly.GetEntryAssembly() ?? typeof(VersionInfo).Assembly).GetName().Version ?? new Version();
            major = version.Major;
            minor = version.Minor;
            revision = Math.Max(version.Build, 0);
            build = Math.Max(version.Revision, 0);
        }
    }
}
