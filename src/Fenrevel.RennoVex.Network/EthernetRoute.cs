/*
 * Base route for network links that carry protocol buffers over a transport, tracking whether the
 * peer is online and reporting that state as signals. Outgoing messages go through MessageHandler
 * into the transport's queue. Incoming ones come back through HandleIncomingMessageAsync, which
 * the Transport setter wires up; they are routed on unless a subclass's MessageHook consumes them
 * or they are heartbeats. Going online is reported at once, but going offline only starts a
 * smoothing stopwatch, which a once-a-second background loop started in the constructor checks
 * before reporting. A one-slot semaphore keeps Close, WaitSent and Dispose from overlapping, and
 * _lock guards the transport reference.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.Localization;

namespace Fenrevel.RennoVex.Network
{
    public abstract class EthernetRoute : Route
    {
        /// <summary>
        /// How long InitialOneshotAsync waits for the peer's initial message before it marks the
        /// route offline and cancels the session.
        /// </summary>
        public static readonly TimeSpan InitialMessageTimeout = TimeSpan.FromSeconds(10.0);

        /// <summary>
        /// DoHeartbeatAsync waits this long before it sends a single heartbeat on a connected
        /// transport.
        /// </summary>
        private static readonly TimeSpan
            _heartbeatTimeoutDelay = TimeSpan.FromSeconds(10); /*Must be less than 15 seconds (3 heartbeats)*/

        /// <summary>
        /// An offline state must last this long before the background loop reports it, so a drop
        /// that recovers sooner never produces an offline signal.
        /// </summary>
        private static readonly TimeSpan
            _onlineSmoothingDelay = TimeSpan.FromSeconds(50); /*Must be longer than 45 seconds (3 heartbeats)*/

        private readonly object _lock = new();
        /// <summary>
        /// Holds the current online state and the time that SendMissing stamps on its signals.
        /// </summary>
        private readonly BooleanWithTime _online = new();
        /// <summary>
        /// Runs only while an offline state is waiting to be reported, and is stopped again when
        /// the report is made or the route comes back online.
        /// </summary>
        private readonly Stopwatch _smoothingTimer = new();
        private bool _disposed;
        /// <summary>
        /// Nulled during Dispose, so a later Close or WaitSent skips waiting on it.
        /// </summary>
        private SemaphoreSlim? _canDispose = new(1);
        private CancellationTokenSource? _cts = new();
        private FenrevelTransport? _transport;
        /// <summary>
        /// Makes the first Online assignment take effect even when it matches the initial true
        /// state.
        /// </summary>
        private bool _first = true;


        /// <summary>
        /// While true, OkToHandleMessage refuses every parsed message except an Initial one; it is
        /// set again each time the route goes offline.
        /// </summary>
        protected bool Disconnected { get; set; } = true;


        protected EthernetRoute(ObjectTypeId objectType, string name, ISignalRequestRouter router, IApplicationExit exiter, string uri)
            : base(objectType, name, router, exiter, uri)
        {
            // Starts online with no offline report pending, so nothing is reported until Online is
            // first assigned.
            _online.State = true;
            _smoothingTimer.Stop();
            // Background loop: once a second it checks whether the route has stayed offline for
            // the whole smoothing delay and, if so, reports it once through HandleMissing. A
            // cancelled delay is swallowed so the check still runs, and on cancellation any
            // pending offline report is sent at once.
            TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
            {
                CancellationToken token = _cts!.Token;
                while (!token.IsCancellationRequested)
                {
                    try
                    {
#pragma warning disable CA1031
                        await Task.Delay(1000, token).ConfigureAwait(false);
#pragma warning restore CA1031
                    }
                    catch (TaskCanceledException)
                    {
                    }

                    if (_smoothingTimer.IsRunning)
                    {
                        if (token.IsCancellationRequested || _smoothingTimer.Elapsed >= _onlineSmoothingDelay)
                        {
                            _smoothingTimer.Stop();
                            HandleMissing();
                        }
                    }
                }
            }), exiter);
        }


        /// <summary>
        /// Waiting on _canDispose keeps the transport from being torn down while WaitSent is
        /// draining it. The transport is cancelled before it is disposed so that its I/O stops
        /// first.
        /// </summary>
        public override bool Close()
        {
            lock (_lock)
            {
                _canDispose?.Wait();
                Transport?.Cancel();
                Transport?.Dispose();
                Transport = null;
                _canDispose?.Release();
            }

            return base.Close();
        }


        public bool IsClientToClient { get; set; }

        public bool BadPassword { get; set; }

        public IPEndPoint? EndPoint { get; set; }

        public bool ReceivedInitialMessage { get; set; }

        /// <summary>
        /// True only when the base allows pumping and a transport exists that reports it can pump.
        /// </summary>
        public override bool CanPump
        {
            get
            {
                lock (_lock)
                {
                    return base.CanPump && (Transport?.CanPump ?? false);
                }
            }
        }

        public FenrevelTransport? Transport
        {
            get => _transport;
            set
            {
                // Each new transport delivers its incoming messages to this route.
                _transport = value;
                if (_transport is not null)
                {
                    _transport.IncomingMessageHandler = HandleIncomingMessageAsync;
                }
            }
        }

        public override bool Online
        {
            get => _online.State;
            set
            {
                if ((value != _online.State) || _first)
                {
                    // We want to send initial messages to the UI.  So, don't return early here when setting the 
                    // initial offline state.
                    _first = false;

                    _online.State = value;
                    // Routes with an empty Uri do not raise the online hook.
                    if (Uri.Length > 0)
                    {
                        RouterInstance.SignalRequest.SignalOnlineHook(this, value);
                    }

                    // Going online is reported at once through HandleMissing and cancels any
                    // pending offline report. Going offline only restarts the smoothing timer, so
                    // the background loop makes the report later.
                    if (value)
                    {
                        HandleMissing();
                        _smoothingTimer.Stop();
                    }
                    else
                    {
                        _smoothingTimer.Restart();
                    }

                    if (!value)
                    {
                        // The next session must open with an Initial message before other messages
                        // are accepted.
                        Disconnected = true;
                    }
                }
            }
        }

        public override string OnlineClarifier(bool alternate = false)
        {
            if (IsActive && ((Name.Length == 0 && Uri.Length == 0) || alternate))
            {
                IPEndPoint? config = RouterInstance.Config.GetEndpointOfNull;

                if (config is not null)
                {
                    byte[] bytes = config.Address.GetAddressBytes();
                    return
                        $"IP Address {bytes[0].ToString("d", CultureInfo.InvariantCulture)}.{bytes[1].ToString("d", CultureInfo.InvariantCulture)}.{bytes[2].ToString("d", CultureInfo.InvariantCulture)}.{bytes[3].ToString("d", CultureInfo.InvariantCulture)}";
                }

                return Resources.Unknown;
            }

            return base.OnlineClarifier(alternate);
        }

        public override bool SendLocalSignals(RoutingInfo? routingInfo)
        {
            return true;
        }

        public override bool SendInternalSignals(bool currentSignal, RoutingInfo? routingInfo)
        {
            // When offline, and not running as a local client, the offline state is signalled
            // before the base sends its internal signals.
            if (!Online && !RouterInstance.LocalRoute.IsLocalClient)
            {
                SendMissing(false, currentSignal, routingInfo);
            }

            return base.SendInternalSignals(currentSignal, routingInfo);
        }

        /// <summary>
        /// Taking the semaphore waits out any Close or WaitSent in progress, and nulling it before
        /// release stops later callers from using it. Cancelling _cts ends the background loop
        /// started in the constructor.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (!_disposed)
            {
                _disposed = true;

                _canDispose!.Wait();
                SemaphoreSlim sem = _canDispose!;
                _canDispose = null;
                sem.Release();
                sem.Dispose();

                _cts?.Cancel();
                _cts?.Dispose();

                lock (_lock)
                {
                    _cts = null;
                    Transport?.Dispose();
                    Transport = null;
                }
            }

            base.Dispose(isDisposing);
        }

        protected override void MessageHandler(ProtocolBuffer message)
        {
            lock (_lock)
            {
                // With no transport attached, outgoing messages are dropped.
                if (Transport is null)
                {
                    return;
                }

                Transport.Enqueue(message);
            }
        }

        /// <summary>
        /// While disconnected, a parsed Initial message reconnects the route and is accepted, and
        /// any other parsed message is refused. A buffer that fails to parse is still accepted.
        /// </summary>
        internal override bool OkToHandleMessage(ProtocolBuffer msg)
        {
            if (Disconnected)
            {
                var imsg = new ReceiveBuffer<ProtocolMessage, RoutingInfo>(msg);

                if (imsg.Success())
                {
                    if (imsg.Message.MessageType is MessageTypes.Initial)
                    {
                        Disconnected = false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the pending priority buffers and waits until the transport has sent its queue.
        /// Holding _canDispose stops Close and Dispose from removing the transport meanwhile, and
        /// _disposed is checked again after the wait because Dispose may have run in between.
        /// </summary>
        internal async Task WaitSent()
        {
            if (_disposed)
            {
                return;
            }

            await _canDispose?.WaitAsync();
            if (!_disposed)
            {
                PriorityBuffers.Clear();
                if (Transport is not null)
                {
                    await Transport.WaitSent();
                }
            }

            _canDispose?.Release();
        }

        internal async Task HandleIncomingMessageAsync(ProtocolBuffer msg, CancellationToken token)
        {
            RouterNetEvents.Instance.MarkTrafficIncoming();

            // Skips the routable header and reads the first field's value into miscValue, which is
            // then compared with the heartbeat message type.
            msg.ReadPosition = RoutableBuffer.RoutableHeaderSize;
            ushort miscValue = 0;
            bool isProtocol = true;
            ValueReader reader = new(msg);
            // Get the value of the first field of the class; typically the signal dest
            reader.GetValue(ref isProtocol, 0, ref miscValue);

            RoutableBuffer buffer = new(msg, 20);

            // A subclass may consume a protocol message here, and then it is not routed.
            if (isProtocol && MessageHook(msg))
            {
                return;
            }

            // Heartbeats stop here; every other message is routed on with the priority bits taken
            // from its flags.
            if (miscValue != MessageTypes.Heartbeat)
            {
                RouteTo(msg, buffer.Flags() & RoutableBuffer.FlagsPriorityMask);
            }
        }

        internal abstract bool MessageHook(ProtocolBuffer msg);

        /// <summary>
        /// Sends a single heartbeat after the delay, but only if the transport is still connected
        /// and the token has not been cancelled; a cancelled delay is swallowed, so only that last
        /// check decides.
        /// </summary>
        internal async Task DoHeartbeatAsync(CancellationToken token)
        {
            try
            {
#pragma warning disable CA1031
                await Task.Delay(_heartbeatTimeoutDelay, token).ConfigureAwait(false);
#pragma warning restore CA1031
            }
            catch (TaskCanceledException)
            {
            }

            bool connected = false;
            lock (_lock)
            {
                connected = Transport?.Connected ?? false;
            }

            if (connected && !token.IsCancellationRequested)
            {
                SendHeartbeat();
            }
        }

        /// <summary>
        /// Owns the token source and disposes it on every path. If the delay ends without an
        /// initial message, the route goes offline and the source is cancelled. Otherwise, a route
        /// that was already online when the session began re-signals that it is online.
        /// </summary>
        internal async Task InitialOneshotAsync(CancellationTokenSource cts)
        {
            bool wasOnline = Online;
            try
            {
                try
                {
#pragma warning disable CA1031
                    await Task.Delay(InitialMessageTimeout, cts.Token).ConfigureAwait(false);
#pragma warning restore CA1031
                }
                catch (TaskCanceledException)
                {
                }

                if (!cts.IsCancellationRequested && !ReceivedInitialMessage)
                {
                    // On timeout, connection is assumed as bad.
                    Online = false;
                    cts.Cancel();
                    return;
                }

                // If this route was online when the session connected, send out a signal that we're "still" online.
                if (wasOnline)
                {
                    RouterInstance.SignalRequest.SignalOnlineHook(this, true);
                }
            }
            finally
            {
                cts.Dispose();
            }
        }

        internal async Task WaitForFirstOnlineAsync(CancellationToken token)
        {
            try
            {
#pragma warning disable CA1031
                await Task.Delay(_heartbeatTimeoutDelay * 1000.0, token).ConfigureAwait(false);
#pragma warning restore CA1031
            }
            catch (TaskCanceledException)
            {
            }


            // If the route is still offline after the wait, its current state is signalled.
            if (!token.IsCancellationRequested && !Online)
            {
                SendMissing(_online.State, false, null);
            }
        }

        /// <summary>
        /// Signals the current online state and, for routes that have a Uri, passes that state to
        /// the router.
        /// </summary>
        internal void HandleMissing()
        {
            Logger.Log($"Missing({_online.State}) {RouterInstance.Uri}");

            SendMissing(_online.State, false, null);

            if (Uri.Length != 0)
            {
                RouterInstance.RoutingOnline(this, _online.State);
            }
        }

        /// <summary>
        /// Under _lock, builds the state text: a password hint when the route is offline with a bad
        /// password, then able or unable wording that names the router, or the local route's Uri
        /// through SkipPrefix when the router has no name, together with OnlineClarifier.
        /// </summary>
        internal void SendMissing(bool online, bool currentSignal, RoutingInfo? routingInfo)
        {
            lock (_lock)
            {
                StringBuilder stateString = new();

                if (!online && BadPassword)
                {
                    stateString.Append(Resources.Check_Password_);
                }

                string? connectionName = RouterInstance.Name.Length > 0
                    ? RouterInstance.Name
                    : SkipPrefix(RouterInstance.LocalRoute.Uri);

                if (online)
                {
                    stateString.Append(Resources.Placeholder0_Is_Able_To_Communicate_With_placeholder1.FormatCurrentCulture(
                        connectionName,
                        OnlineClarifier()));
                }
                else
                {
                    stateString.Append(Resources.Placeholder0_Is_Unable_To_Communicate_With_placeholder1.FormatCurrentCulture(
                        connectionName,
                        OnlineClarifier()));
                }

                bool modifiedUri = false;
                // A route with no Uri briefly takes "/#" plus its clarifier so the signal has an
                // address, and the empty Uri is restored after sending.
                if (string.IsNullOrEmpty(Uri))
                {
                    modifiedUri = true;
                    Uri = "/#" + OnlineClarifier();
                }

                SendSignal(
                    string.Empty,
                    Type,
                    string.Empty,
                    SignalTypeId.UnableToConnect,
                    string.Empty,
                    stateString.ToString(),
                    !online,
                    _online.Time,
                    routingInfo);

                if (modifiedUri)
                {
                    Uri = string.Empty;
                }

                // An online active route also sends a second signal under the alternate,
                // address-based Uri, with the flag false and the current time, then restores its
                // own Uri.
                if (online && this is ActiveRoute)
                {
                    string prevUri = Uri;
                    Uri = "/#" + OnlineClarifier(true);

                    SendSignal(
                        string.Empty,
                        Type,
                        string.Empty,
                        SignalTypeId.UnableToConnect,
                        string.Empty,
                        stateString.ToString(),
                        false,
                        DateTime.Now,
                        routingInfo);

                    Uri = prevUri;
                }
            }
        }

        /// <summary>
        /// Builds a heartbeat with empty source and destination stamped with the local time, and
        /// sends it through MessageHandler, so it is dropped when no transport exists.
        /// </summary>
        private void SendHeartbeat()
        {
            TransmitBuffer<ProtocolMessage, RoutingInfo> message =
                new(0x36, 0);
            message.Message.Heartbeat.LocalTime = DateTime.Now;
            message.Dest = string.Empty;
            message.Source = string.Empty;

            message.Close();
            MessageHandler(message.Buffer);
        }
    }
}
