/*
 * Wraps the blocking ping helper in Task.Run so it can be awaited; Retries is public because the
 * ping step compares the returned value with it.
 */
using Fenrevel.RennoVex.Util;

// ReSharper disable once CheckNamespace
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    internal static class Diagnostics
    {
        public const int Retries = 4;
        private const int PingTimeout = 1000;

        public static Task<int> PingAsync(string ipAddress)
        {
            return Task.Run(() => IPUtilities.Ping(ipAddress, Retries, PingTimeout));
        }
    }
}
