/*
 * Runs two restartable supervision loops over a Router's routing table. One starts MonitorAsync
 * for each active or passive route, and the other starts DoHeartbeatAsync for each. Each pass
 * creates a fresh CancellationTokenSource under _lock, links it with the caller's token, starts
 * one task per route and waits. Refresh cancels both current sources, so the waits end and the
 * next pass rebuilds the tasks from the table as it then stands. The loops end when the incoming
 * token is cancelled or an ObjectDisposedException escapes.
 */
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Util;

namespace Fenrevel.RennoVex.Network.Routing {

    internal sealed class ExternalConnectionManager(IApplicationExit exiter) : IDisposable {

        /// <summary>
        /// Disposes and clears both refresh sources under the same lock the loops use. A loop that
        /// reaches its next pass creates a new source, so Dispose alone does not stop the loops;
        /// cancelling the incoming token does.
        /// </summary>
        public void Dispose() {
            lock (_lock) {
                _refreshTokenSource?.Dispose();
                _refreshTokenSource = null;
                _refreshTokenSource2?.Dispose();
                _refreshTokenSource2 = null;
            }
        }

        /// <summary>
        /// 中斷所有 Routes 迴圈並重新建立
        /// </summary>
        internal void Refresh() {
            // A null source, before the first pass or after Dispose, is skipped. Cancelling ends
            // the linked token of the current pass in both loops.
            lock (_lock) {
                _refreshTokenSource?.Cancel();
                _refreshTokenSource2?.Cancel();
            }
        }

        /// <summary>
        /// Routes 迴圈
        /// </summary>
        /// <param name="router"></param>
        /// <param name="fileName"></param>
        /// <param name="incomingToken"></param>
        /// <returns></returns>
        internal async Task MonitorAsync(Router router, string fileName, CancellationToken incomingToken) {
            try {
                // 執行到結束前不會離開迴圈 - 結束讓意外時結束迴圈
                // 【被迫結束】
                while (!incomingToken.IsCancellationRequested) {
                    var routesTasks = new List<Task>();
                    lock (_lock) {
                        // 每次迴圈都重新建立
                        _refreshTokenSource?.Dispose();
                        _refreshTokenSource = new CancellationTokenSource();
                    }
                    // The linked token fires when either the caller cancels or Refresh runs, and a
                    // new link is made on every pass.
                    using var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(incomingToken, _refreshTokenSource.Token);
                    // 每次 Refresh 時都重新連線
                    lock (router.RoutingTable) {
                        foreach (var sender in router.RoutingTable) {
                            // A route that is neither active nor passive gets no task in this
                            // pass.
                            if (sender.Value.IsActive) {
                                var activeRoute = (ActiveRoute)sender.Value;
                                routesTasks.Add(TaskExceptionLogger.WithLoggingAndStop(activeRoute.MonitorAsync(fileName, _exiter, linkedSource.Token), _exiter));
                            } else if (sender.Value.IsPassive) {
                                var passiveRoute = (PassiveRoute)sender.Value;
                                routesTasks.Add(TaskExceptionLogger.WithLoggingAndStop(passiveRoute.MonitorAsync(linkedSource.Token), _exiter));
                            }
                        }
                    }
                    // 沒連線是 incomingToken 被取消了嗎?
                    if (routesTasks.Count > 0) {
                        // The pass ends only after every route task has finished. A Refresh
                        // therefore takes effect once the routes respond to the cancelled linked
                        // token.
                        await Task.WhenAll(routesTasks.ToArray());
                    } else {
                        // 平時睡覺，除非：
                        // .手動按下【強制重新連線】，會觸發 RoutesAsync 的 routeCts.Cancel 重新連線。
                        await Task.WhenAny(new[] { Task.Delay(-1, linkedSource.Token) });
                    }
                }
            } catch (ObjectDisposedException) {
                // RestartRoutingAsync 連續按多次【重新連線】手動按鈕時正常
                // _cts 釋放後，卻還要求 Cancel
                // 不輸出
            }
        }

        /// <summary>
        /// Has the same structure as MonitorAsync, with three differences. Every route is cast to
        /// EthernetRoute for DoHeartbeatAsync. Cancellation from the waits is swallowed. With no
        /// routes it polls every second, so routes added later are picked up within about a second
        /// without a Refresh.
        /// </summary>
        internal async Task MonitorHeartbeatAsync(Router router, CancellationToken incomingToken) {
            try {
                // 執行到結束前不會離開迴圈 - 結束讓意外時結束迴圈
                // 【被迫結束】
                while (!incomingToken.IsCancellationRequested) {
                    var routesTasks = new List<Task>();
                    lock (_lock) {
                        // 每次迴圈都重新建立
                        _refreshTokenSource2?.Dispose();
                        _refreshTokenSource2 = new CancellationTokenSource();
                    }
                    using var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(incomingToken, _refreshTokenSource2.Token);
                    // 每次 Refresh 時都重新連線
                    lock (router.RoutingTable) {
                        foreach (var sender in router.RoutingTable) {
                            if (sender.Value.IsActive) {
                                var activeRoute = (EthernetRoute)sender.Value;

                                routesTasks.Add(TaskExceptionLogger.WithLoggingAndStop(activeRoute.DoHeartbeatAsync(linkedSource.Token), _exiter));
                            } else if (sender.Value.IsPassive) {
                                var passiveRoute = (EthernetRoute)sender.Value;
                                routesTasks.Add(TaskExceptionLogger.WithLoggingAndStop(passiveRoute.DoHeartbeatAsync(linkedSource.Token), _exiter));
                            }
                        }
                    }
                    // 沒連線是 incomingToken 被取消了嗎?
                    if (routesTasks.Count > 0) {
                        Task[] tasks = routesTasks.ToArray();
                        try {
                            // Catching TaskCanceledException lets a Refresh start a new pass
                            // instead of ending the loop.
                            await Task.WhenAll(tasks);
                        } catch (TaskCanceledException) {
                        }
                    } else {
                        // 平時睡覺，除非：
                        // .手動按下【強制重新連線】，會觸發 RoutesAsync 的 routeCts.Cancel 重新連線。
                        try {
                            await Task.Delay(1000, linkedSource.Token).ConfigureAwait(false);
                        } catch (TaskCanceledException) {
                        }
                    }
                }
            } catch (ObjectDisposedException) {
                // RestartRoutingAsync 連續按多次【重新連線】手動按鈕時正常
                // _cts 釋放後，卻還要求 Cancel
                // 不輸出
            }
        }

        #region Private Fields

        private readonly object _lock = new();
        private readonly IApplicationExit _exiter = exiter;
        private CancellationTokenSource? _refreshTokenSource;
        private CancellationTokenSource? _refreshTokenSource2;
        #endregion

    }

}
