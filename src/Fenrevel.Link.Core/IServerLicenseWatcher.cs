using System;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Server license watcher
    /// </summary>
    public interface IServerLicenseWatcher<T>
    {
        /// <summary>
        /// Gets or sets the license update handler.
        /// </summary>
        Func<ServerLicenseData, bool> OnUpdate { get; set; }
        /// <summary>
        /// Gets or sets the panel count provider.
        /// </summary>
        Func<ushort> GetPanelCount { get; set; }
        /// <summary>
        /// Watches the license.
        /// </summary>
        /// <param name="tokenSource">The token source.</param>
        Task WatchAsync(CancellationTokenSource tokenSource);
        /// <summary>
        /// Determines whether this instance is licensed.
        /// </summary>
        bool IsLicensed();
    }
}
