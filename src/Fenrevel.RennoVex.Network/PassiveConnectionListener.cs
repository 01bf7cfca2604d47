/*
 * Runs listen cycles for incoming SSL connections. Each cycle closes the router, reapplies the
 * configured routes, starts the server, reopens the router and hands each accepted socket, wrapped
 * in a new transport, to the router as a passive route. Refresh cancels the current cycle's token
 * source and blocks on a semaphore until the loop has reapplied routes for the next cycle, so the
 * caller knows its configuration was picked up. _lock guards replacement of that token source. In
 * local-client mode the loop first waits until shutdown or a refresh cancels it.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;

namespace Fenrevel.RennoVex.Network
{
    internal sealed class PassiveConnectionListener : IDisposable
    {
        private readonly object _lock = new();
        private readonly string _keyPath;
        private readonly Router _router;
        private readonly IApplicationExit _exiter;
        private readonly DeviceConfiguration _config;
        /// <summary>
        /// Starts empty with a maximum of one; only DoWorkAsync releases it, and only Refresh waits
        /// on it.
        /// </summary>
        private readonly SemaphoreSlim _refreshSem = new(0, 1);
        private CancellationTokenSource? _refreshTokenSource;


        public PassiveConnectionListener(Router router, DeviceConfiguration config, IApplicationExit exiter,
            string keyPath)
        {
            _router = router;
            _config = config;
            _exiter = exiter;
            _keyPath = keyPath;
            // There from the start, so a Refresh before the first cycle is not lost.
            _refreshTokenSource = new CancellationTokenSource();
        }


        public void Dispose()
        {
            lock (_lock)
            {
                _refreshTokenSource?.Dispose();
                _refreshTokenSource = null;
            }
        }


        /// <summary>
        /// Blocks the calling thread until DoWorkAsync has applied routes for the cycle this
        /// cancellation starts.
        /// </summary>
        internal void Refresh()
        {
            lock (_lock)
            {
                _refreshTokenSource?.Cancel();
            }

            _refreshSem.Wait();
        }

        internal async Task DoWorkAsync(CancellationToken incomingToken)
        {
            if (_router.LocalRoute.IsLocalClient)
            {
                using CancellationTokenSource linkedSource =
                    CancellationTokenSource.CreateLinkedTokenSource(incomingToken, _refreshTokenSource.Token);
                try
                {
#pragma warning disable CA1031
                    await Task.WhenAny(Task.Delay(Timeout.Infinite, linkedSource.Token));
#pragma warning restore CA1031
                }
                finally
                {
                    // Released in finally so that a Refresh which ended this wait returns.
                    _refreshSem.Release();
                }
            }

            bool first = true;
            while (!incomingToken.IsCancellationRequested)
            {
                _router.Close();
                // The cycle's token comes before the routes are applied, so a Refresh for a
                // configuration stored after ApplyRoutes restarts this cycle instead of being lost.
                bool refreshed;
                lock (_lock)
                {
                    // A Refresh that came before the first cycle is answered by this one.
                    refreshed = first && !_router.LocalRoute.IsLocalClient && _refreshTokenSource?.IsCancellationRequested == true;
                    _refreshTokenSource?.Dispose();
                    _refreshTokenSource = new CancellationTokenSource();
                }

                _config.ApplyRoutes(true);

                // Nobody is waiting on the first pass unless a Refresh came before it; later passes
                // exist only because of Refresh, which is waiting here.
                if (!first || refreshed)
                {
                    _refreshSem.Release();
                }

                first = false;

                using CancellationTokenSource linkedSource =
                    CancellationTokenSource.CreateLinkedTokenSource(incomingToken, _refreshTokenSource.Token);
                Task executing = StartAsync(_keyPath, _router.Port, linkedSource.Token);
                _router.Open(true);
                try
                {
#pragma warning disable CA1031
                    await Task.WhenAll(TaskExceptionLogger.WithLoggingAndStop(executing, _exiter));
#pragma warning restore CA1031
                }
                catch (TaskCanceledException)
                {
                    // Allow another listen cycle.
                }
            }
        }

        private Task StartAsync(string? fileName, int listenPort, CancellationToken token)
        {
            return SslConnection.Server(fileName, listenPort, ProcessAsync, _exiter, token);
        }

        /// <summary>
        /// The transport is disposed once ConnectToPassiveRoute returns, and any exception is
        /// logged and exits the application.
        /// </summary>
        private async Task ProcessAsync(Socket? socket, SslStream? sslStream, CancellationToken token)
        {
            try
            {
                using var transport = new FenrevelTransport(socket, sslStream, _exiter);

                await _router.ConnectToPassiveRoute(_router, transport, token);
            }
            catch (Exception e)
            {
                TaskExceptionLogger.Log(e);
                _exiter.Exit();
            }
        }
    }
}
