/*
 * Drives signal requests across routes. Each route gets a SignalRequestState machine that either
 * sends signal start, internal or local signals and signal stop, or waits for an external router
 * to finish. Add and the hooks put routes into a shared table. Service, started on a new thread at
 * construction, polls the table every 50 ms, runs only the states that are Ready and removes those
 * whose Run returns true. When the table empties, it sends router-stop and router-done responses
 * to the last removed route and clears InRequest, whose transitions are reported through OnChange.
 */
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.Network
{
    /// <summary>
    /// Per-route state machine stepped by Service. It goes from Initial to Started, then on to
    /// Internal and Local, to External, or straight to Done. From Done it repeats the sequence
    /// while Counter stays above zero.
    /// </summary>
    internal sealed class SignalRequestState
    {
        /// <summary>
        /// Upper bound on how long a state stays in External waiting for the remote router to
        /// report done.
        /// </summary>
        private readonly TimeSpan MaximumWait = TimeSpan.FromMinutes(2);
        /// <summary>
        /// Run is not called until this long after construction; Ready checks it.
        /// </summary>
        private readonly TimeSpan OnlineDelayPeriod = TimeSpan.FromSeconds(5);

        private readonly Stopwatch _routerWait = new Stopwatch();
        private readonly Stopwatch _timer = new Stopwatch();
        private readonly Stopwatch _onlineDelay = new Stopwatch();

        public SignalRequestState(SignalRequester requester, ISignalRequestRouter router, Route route)
        {
            Route = route;
            Requester = requester;
            Counter = 1;
            Source = "/*";
            if (route.IsLocalRoute)
                Destination = router.Uri;
            else
                Destination = router.Uri + route.Uri;
            // Starts the Ready countdown.
            _onlineDelay.Restart();
        }

        public bool Ready => _onlineDelay.ElapsedMilliseconds > OnlineDelayPeriod.TotalMilliseconds;
        public int Counter { get; set; }
        public bool Started { get; private set; }
        public bool Stop { get; set; }
        public bool RouterFinished { get; set; }
        public Route Route { get; }
        public string Source { get; }
        public string Destination { get; }

        private int Delay { get; set; }
        private SignalRequester Requester { get; }
        private SignalRequestStateEnum State { get; set; }

        /// <summary>
        /// Advances at most one state per call, and only once _timer has reached Delay; returns
        /// true when the state can be removed. _timer is not running before the first call, so its
        /// zero elapsed time meets the initial zero Delay and Initial runs at once.
        /// </summary>
        public bool Run()
        {
            // Stop on an offline route ends the state immediately. On an online route, Delay drops
            // to zero so the remaining steps run on consecutive calls and finish with a signal
            // stop where one is due.
            if (Stop)
            {
                if (!Route.Online)
                    return true;
                Delay = 0;
            }
            if (_timer.ElapsedMilliseconds >= Delay)
            {
                switch (State)
                {
                    case SignalRequestStateEnum.Initial:
                        State = SignalRequestStateEnum.Started;
                        // Half a second passes between Initial and Started.
                        Delay = 500;
                        _timer.Restart();
                        break;
                    case SignalRequestStateEnum.Started:
                        Started = true;
                        // Non-external routes, and external routes that are offline, get their
                        // signals sent directly. An online external route waits for its router
                        // instead, unless it is a RennoVex server, which finishes at once.
                        if (!Route.IsExternal || !Route.Online)
                        {
                            Requester.SendSignalStart(Source, Destination, Route);
                            State = SignalRequestStateEnum.Internal;
                        }
                        else
                        {
                            if (Route.Type != Fenrevel.RennoVex.StaticTypes.ObjectTypeId.RennoVexServer)
                            {
                                _routerWait.Restart();
                                State = SignalRequestStateEnum.External;
                            }
                            else
                                State = SignalRequestStateEnum.Done;
                        }
                        break;
                    case SignalRequestStateEnum.Internal:
                        // SendInternalSignals is called every 200 ms until it returns true; Stop
                        // skips it and goes straight to the stop message.
                        if (Stop || Route.SendInternalSignals(true, null))
                        {
                            if (Route.Online && !Stop)
                                State = SignalRequestStateEnum.Local;
                            else
                            {
                                Requester.SendSignalStop(Source, Destination, Route);
                                State = SignalRequestStateEnum.Done;
                            }
                        }
                        Delay = 200;
                        _timer.Restart();
                        break;
                    case SignalRequestStateEnum.Local:
                        // Local signals are polled the same way, and the stop message then closes
                        // the request.
                        if (Stop || Route.SendLocalSignals(null))
                        {
                            Requester.SendSignalStop(Source, Destination, Route);
                            State = SignalRequestStateEnum.Done;
                        }
                        Delay = 200;
                        _timer.Restart();
                        break;
                    case SignalRequestStateEnum.External:
                        // Ends when the route stops, when the router reports done through
                        // AddFinishedRouter, or after two minutes.
                        if (Stop || RouterFinished || _routerWait.Elapsed.TotalMilliseconds >= MaximumWait.TotalMilliseconds)
                            State = SignalRequestStateEnum.Done;
                        Delay = 200;
                        _timer.Restart();
                        break;
                    case SignalRequestStateEnum.Done:
                        // Counter holds the remaining runs. With Counter 2, the first Done leaves
                        // 1 and restarts from Initial once the last 200 ms Delay has passed; the
                        // second leaves 0 and the state is removed.
                        if (--Counter <= 0 || Stop)
                            return true;
                        State = SignalRequestStateEnum.Initial;
                        break;
                }
            }
            return false;
        }
    }

    public sealed class SignalRequester: IDisposable
    {
        /// <summary>
        /// Message types of signal requests and responses, matched in SignalMessageHook.
        /// </summary>
        private const int SignalRequestType = 36;
        private const int SignalResponseType = 37;

        private readonly ISignalRequestRouter _router;

        private readonly IApplicationExit _exiter;

        /// <summary>
        /// Backing field for InRequest; true while the table has entries being serviced.
        /// </summary>
        private bool _inRequest;

        private readonly object _lock = new object();
        private readonly Dictionary<Route, SignalRequestState> _routeTable = new Dictionary<Route, SignalRequestState>();

        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        public SignalRequester(ISignalRequestRouter router, IApplicationExit exiter)
        {
            _router = router;
            _exiter = exiter;
            // The thread only starts Service; after Service's first await, the loop continues on
            // thread-pool threads.
            new Thread(
                async () =>
                        {
                            await Service();
                        }
            ).Start();
        }

        public Action<bool> OnChange { get; set; }

        public bool IsRunning => _inRequest;

        private bool InRequest
        {
            get => _inRequest;
            set
            {
                if (_inRequest != value)
                {
                    _inRequest = value;
                    OnChange?.Invoke(_inRequest);
                }
            }
        }

        /// <summary>
        /// Adds a route that is not yet in the table. For a state already started that is not yet
        /// set to repeat, raising Counter to 2 makes it run the sequence once more. The first entry
        /// into an empty table raises OnChange with true.
        /// </summary>
        public void Add(Route source, bool _)
        {
            lock (_routeTable)
            {
                if (_routeTable.ContainsKey(source))
                {
                    if (_routeTable[source].Started && _routeTable[source].Counter < 2)
                        _routeTable[source].Counter = 2;
                }
                else
                {
                    _routeTable.Add(source, new SignalRequestState(this, _router, source));
                    if (_routeTable.Count == 1)
                        InRequest = true;
                }
            }
        }

        /// <summary>
        /// Adds every other route in the router's table except local clients. _lock keeps this
        /// whole scan from interleaving with Clear and with the end-of-service check.
        /// </summary>
        public void Add(Route source, RoutingInfo routingInfo)
        {
            lock (_lock)
            {
                lock (_router.RoutingTable)
                {
                    foreach (var pair in _router.RoutingTable)
                    {
                        if (!ReferenceEquals(pair.Value, source) && !pair.Value.IsLocalClient)
                            Add(pair.Value, true);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for a route coming online; local clients and client-to-client routes are
        /// ignored. External routes are also sent an SR_SIGNAL_REQUEST addressed to the same
        /// destination that a SignalRequestState would use.
        /// </summary>
        public void Add(Route route)
        {
            var isClientToClient = false;
            if (route is EthernetRoute)
            {
                isClientToClient = (route as EthernetRoute).IsClientToClient;
            }
            if (!route.IsLocalClient && !isClientToClient)
            {
                Add(route, true);
                if (route.IsExternal)
                {
                    var source = "/*";
                    string destination;
                    if (route.IsLocalRoute)
                        destination = _router.Uri;
                    else
                        destination = _router.Uri + route.Uri;
                    SendSignalRequestMessage(SignalRequestStruct.SignalRequestEnum.SR_SIGNAL_REQUEST, source, destination, route);
                }
            }
        }

        /// <summary>
        /// Only flags the state; Service removes it on a later Run, after any signal stop that is
        /// due.
        /// </summary>
        public void MarkForRemove(Route route)
        {
            lock (_routeTable)
            {
                if (_routeTable.ContainsKey(route))
                {
                    _routeTable[route].Stop = true;
                }
            }
        }

        /// <summary>
        /// Locks are taken in the same order, _lock then _routeTable, as in Service's final check.
        /// </summary>
        public void Clear()
        {
            lock (_lock)
            {
                lock (_routeTable)
                {
                    _routeTable.Clear();
                }
                InRequest = false;
            }
        }

        /// <summary>
        /// The outer loop idles in 200 ms steps until the table has entries. The inner loop then
        /// runs until the table is empty or cancellation is requested.
        /// </summary>
        private async Task Service()
        {
            while (!_cts.IsCancellationRequested)
            {
                // lastRoute starts as the first entry, so the closing responses have a target even
                // if the loop ends before any state is removed.
                SignalRequestState lastRoute = null;
                lock (_routeTable)
                {
                    if (_routeTable.Count > 0)
                        lastRoute = _routeTable.First().Value;
                }
                if (lastRoute != null)
                {
                    Logger.Log("Signal Request Start(" + _routeTable.Count + ") for " + _router.Uri);
                    var running = true;
                    while (running && !_cts.IsCancellationRequested)
                    {
                        // States are copied under the lock and run outside it. Run's sends
                        // therefore do not hold _routeTable, and Add or MarkForRemove can proceed
                        // meanwhile.
                        var copy = new Dictionary<Route, SignalRequestState>();
                        var delete = new List<SignalRequestState>();

                        lock (_routeTable)
                        {
                            foreach (var pair in _routeTable)
                            {
                                if (pair.Value.Ready)
                                    copy.Add(pair.Key, pair.Value);
                            }
                        }

                        foreach (var pair in copy)
                        {
                            // Once cancellation is requested, every remaining copied state is
                            // dropped without running.
                            if (_cts.IsCancellationRequested || pair.Value.Run())
                            {
                                delete.Add(pair.Value);
                            }
                        }

                        lock (_routeTable)
                        {
                            foreach (var state in delete)
                            {
                                _routeTable.Remove(state.Route);
                                // The last state removed in a pass becomes the target of the
                                // closing router responses.
                                lastRoute = state;
                            }
                        }

                        lock (_routeTable)
                        {
                            running = _routeTable.Count > 0;
                        }
                        await Task.Delay(50).ConfigureAwait(false);
                    }
                    // Router stop and router done go out once per service run, after every state
                    // has finished, not once per route.
                    SendRouterSignalStop(lastRoute.Source, lastRoute.Destination, lastRoute.Route);
                    SendRouterSignalDone(lastRoute.Source, lastRoute.Destination, lastRoute.Route);
                    lock (_lock)
                    {
                        lock (_routeTable)
                        {
                            // Rechecked under both locks because Add may have inserted a route
                            // after the inner loop ended. In that case InRequest stays true and
                            // the next outer pass services the new route.
                            if (_routeTable.Count == 0)
                            {
                                Clear();
                                InRequest = false;
                            }
                        }
                    }
                    Logger.Log("Signal Request End for " + _router.Uri);
                }
                await Task.Delay(200).ConfigureAwait(false);
                lastRoute = null;
            }
        }

        private void SendSignalRequestMessage(SignalRequestStruct.SignalRequestEnum code, string source, string dest, Route route)
        {
            // Each message takes the route's next transaction id.
            var txb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(SignalRequestType, route.NextTid);
            txb.Message.SignalRequest.RequestCode = code;
            txb.Source = source;
            txb.Dest = dest;
            txb.Close();
            if (route != null)
            {
                lock (_lock)
                    route.RouteTo(txb.Buffer, Router.RefreshPriority);
            }
        }

        /// <summary>
        /// Responses are addressed back to the requester: the request's destination becomes the
        /// source, and its source becomes the destination. Every response carries the route's
        /// off-normal scope.
        /// </summary>
        private void SendSignalResponseMessage(SignalResponseStruct.SignalResponseEnum code, string source, string dest, Route route, uint priority)
        {
            var txb = new TransmitBuffer<ProtocolMessage, RoutingInfo>(SignalResponseType, route.NextTid);
            txb.Message.SignalResponse.ResponseCode = code;
            txb.Message.SignalResponse.Scope = route.OffnormalScope;
            txb.Source = dest;
            txb.Dest = source;
            txb.Close();
            if (route != null)
            {
                lock (_lock)
                    route.RouteTo(txb.Buffer, priority);
            }
        }

        /// <summary>
        /// Signal start and stop go out at event priority; the router stop and done responses below
        /// use refresh priority.
        /// </summary>
        public void SendSignalStart(string source, string dest, Route request)
        {
            SendSignalResponseMessage(SignalResponseStruct.SignalResponseEnum.SR_SIGNAL_START, source, dest, request, Router.EventPriority);
        }

        public void SendSignalStop(string source, string dest, Route request)
        {
            SendSignalResponseMessage(SignalResponseStruct.SignalResponseEnum.SR_SIGNAL_STOP, source, dest, request, Router.EventPriority);
        }

        public void SendRouterSignalStop(string source, string dest, Route request)
        {
            SendSignalResponseMessage(SignalResponseStruct.SignalResponseEnum.SR_ROUTER_STOP, source, dest, request, Router.RefreshPriority);
        }

        public void SendRouterSignalDone(string source, string dest, Route request)
        {
            SendSignalResponseMessage(SignalResponseStruct.SignalResponseEnum.SR_ROUTER_DONE, source, dest, request, Router.RefreshPriority);
        }

        /// <summary>
        /// Lets a state waiting in External finish on its next step; a route without a state is
        /// ignored.
        /// </summary>
        public void AddFinishedRouter(Route route)
        {
            lock (_routeTable)
            {
                if (_routeTable.ContainsKey(route))
                {
                    _routeTable[route].RouterFinished = true;
                }
            }
        }

        /// <summary>
        /// Decodes the message from the routable header. Only a router-done response returns true,
        /// which consumes it. A signal request from a passive route fans out to the other routes
        /// but still returns false.
        /// </summary>
        public bool SignalMessageHook(Route route, ProtocolBuffer message, RoutingInfo routingInfo)
        {
            var routableBuffer = new RoutableBuffer(message, ProtocolMessage.ProtocolVersion);
            var msg = new ProtocolMessage(message);
            message.ReadPosition = RoutableBuffer.RoutableHeaderSize;
            var OK = true;
            msg.From(ref OK);
            if (OK)
            {
                switch (msg.MessageType)
                {
                    case SignalRequestType:
                        if (route.IsPassive)
                            Add(route, routingInfo);
                        return false;
                    case SignalResponseType:
                        if (msg.SignalResponse.ResponseCode == SignalResponseStruct.SignalResponseEnum.SR_ROUTER_DONE)
                        {
                            AddFinishedRouter(route);
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        public void SignalOnlineHook(Route source, bool state)
        {
            if (state)
                Add(source);
            else
            {
                // A non-server route going offline counts as a finished router, which ends any
                // External wait.
                if (source.Type != Fenrevel.RennoVex.StaticTypes.ObjectTypeId.RennoVexServer)
                    AddFinishedRouter(source);
            }
        }

        public void Dispose()
        {
            // Service leaves its loops at the next check. A pass in progress drops its remaining
            // states, and the closing router responses are still sent.
            _cts.Cancel();
        }
    }
}
