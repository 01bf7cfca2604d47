/*
 * Maintains an outgoing TLS client connection for a route and turns the peer's initial message
 * into route state. MonitorAsync loops until cancelled. Each pass connects through
 * SslConnection.Client, which hands the session to ProcessAsync, then marks the route for
 * signal-request removal and waits before reconnecting. ProcessAsync installs a fresh transport,
 * sends this side's initial message and runs I/O while holding _running, so Close can block until
 * that I/O has ended. MessageHook consumes the peer's initial message, checks its password and
 * adopts its type and name, and also its URI when none is set.
 */
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.StaticTypes;
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.Network
{
    public sealed class ActiveRoute : EthernetRoute
    {
        /// <summary>
        /// Number of finished sessions MonitorAsync tolerates before it sets Online to false.
        /// </summary>
        private const int MaxRetries = 3;
        /// <summary>
        /// Message type that MessageHook treats as the peer's initial message.
        /// </summary>
        private const ushort InitialMessageType = 2;
        private readonly TimeSpan ClientRestartDelay = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Held by ProcessAsync for as long as DoIO runs; Close takes it and gives it back only to
        /// wait for that I/O to finish.
        /// </summary>
        private readonly SemaphoreSlim _running = new SemaphoreSlim(1);

        public ActiveRoute(ObjectTypeId objectType, bool clientToClient, IPEndPoint endPoint, IApplicationExit exiter,
                           string name, ISignalRequestRouter router, string uri) :
            base(objectType, name, router, exiter, uri)
        {
            IsClientToClient = clientToClient;
            EndPoint = endPoint;
            Open();
        }

        internal override bool IsActive => true;
        internal override bool IsPassive => false;

        public override bool Close()
        {
            var retValue = base.Close();
            _running.Wait(); // Only to wait until clients are done
            // Released at once to restore the count, so a later session can still acquire it.
            _running.Release();
            return retValue;
        }

        internal override bool MessageHook(Protocols.Runtime.ProtocolBuffer msg)
        {
            // The message type sits directly after the routable header, so the type is read there
            // without decoding the whole message.
            msg.ReadPosition = Protocols.Runtime.RoutableBuffer.RoutableHeaderSize;
            ushort messageType = 0;
            var reader = new Protocols.Runtime.ValueReader(msg);
            var valueOk = true;
            reader.GetValue(ref valueOk, 0, ref messageType, false, 0);
            if (messageType == InitialMessageType)
            {
                var temp = new ProtocolMessage(msg);
                // Rewinds to the same offset because reading the type moved the position, and From
                // must decode the body from its start.
                msg.ReadPosition = Protocols.Runtime.RoutableBuffer.RoutableHeaderSize;
                temp.From(ref valueOk);
                if (valueOk)
                {
                    // On a failed password check BadPassword is set and false is returned, so the
                    // message is reported as not consumed and Online is left unchanged.
                    if (!InitialMessage.ValidatePassword(temp.InitialMessage))
                    {
                        BadPassword = true;
                        return false;
                    }
                    BadPassword = false;
                    ReceivedInitialMessage = true;
                    Type = (ObjectTypeId)temp.InitialMessage.Type;
                    Name = temp.InitialMessage.Name;
                    // Only a route with no URI takes the peer's prefix and announces itself online
                    // to the router and the signal requester; a route that already has a URI just
                    // becomes Online.
                    if (Uri.Length == 0)
                    {
                        Uri = temp.InitialMessage.UriPrefix;
                        Online = true;
                        RouterInstance.RoutingOnline(this, true);
                        RouterInstance.SignalRequest.SignalOnlineHook(this, true);
                        RouterInstance.SetRouteUri(this, Uri);
                    }
                    else
                        Online = true;
                }
                else
                    RouterInstance.RoutingError(msg, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
                // Any type-2 message counts as handled, including one that failed to decode and
                // was reported as a routing error.
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Runs until token is cancelled. Each pass waits 500 ms, connects, waits for the session
        /// to end and then waits ClientRestartDelay before trying again.
        /// </summary>
        internal async Task MonitorAsync(string fileName, IApplicationExit exiter, CancellationToken token)
        {
            var count = 0;

            // Stop app on task exception
            TaskExceptionLogger.WithLoggingAndStop(Task.Run(
                async () =>
                {
                    await WaitForFirstOnlineAsync(token);
                }
            ), exiter);

            while (!token.IsCancellationRequested)
            {
                try
                {
                    // Cancellation is swallowed here and checked on the next line, so shutdown
                    // leaves the loop without throwing.
                    await Task.Delay(500, token).ConfigureAwait(false);
                }
                catch (TaskCanceledException) { }

                if (!token.IsCancellationRequested)
                {
                    Logger.Log("Client Connecting: " + RouterInstance.Uri);

                    // Returns only when the session run by ProcessAsync has ended.
                    await SslConnection.Client(fileName, EndPoint.Address.ToString(), EndPoint.Port, ProcessAsync, exiter, token);

                    // Stops any signal request in progress for this route now that its connection
                    // is gone.
                    RouterInstance.SignalRequest.MarkForRemove(this);

                    // Every finished session increments count, whatever its outcome. Sessions 1 to
                    // 3 leave Online alone; the fourth gives 4 > 3, clears Online and restarts
                    // counting at zero.
                    if (++count > MaxRetries)
                    {
                        Online = false;
                        count = 0;
                    }

                    Logger.Log("Client Waiting: " + RouterInstance.Uri);
                    try
                    {
                        // Together with the 500 ms delay at the top, this spaces connection
                        // attempts about 10.5 s apart.
                        await Task.Delay(ClientRestartDelay, token).ConfigureAwait(false);
                    }
                    catch (TaskCanceledException) { }

                    Logger.Log("Client Disconnected: " + RouterInstance.Uri);
                }
            }
        }

        /// <summary>
        /// Called once per established TLS session. It builds a transport whose incoming messages
        /// go to HandleIncomingMessageAsync and drives it until I/O ends or token is cancelled.
        /// </summary>
        private async Task ProcessAsync(Socket socket, SslStream stream, CancellationToken token, IApplicationExit exiter)
        {
            var transport = new FenrevelTransport(socket, stream, exiter)
            {
                IncomingMessageHandler = HandleIncomingMessageAsync
            };

            try
            {
                // Buffers and the initial-message flag are reset before the transport is
                // published, so nothing from an earlier session carries over.
                ClearBuffers();
                Transport = transport;

                ReceivedInitialMessage = false;

                // This side's initial message goes out first; the peer's one is handled by
                // MessageHook.
                InitialMessage.Send(this, RouterInstance);

                if (Transport != null)
                {
                    // The source is linked to token, so monitor cancellation reaches this session.
                    // Passing the source itself, not only its token, lets InitialOneshotAsync
                    // cancel this session's I/O.
                    var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
                    var ctsToken = cts.Token;

                    // Stop app on task exception
                    TaskExceptionLogger.WithLoggingAndStop(Task.Run(
                        async () =>
                        {
                            await InitialOneshotAsync(cts);
                        }
                    ), exiter);

                    Online = true;
                    try
                    {
                        // This hold on _running, kept until DoIO returns, is what Close waits on.
                        await _running.WaitAsync(ctsToken).ConfigureAwait(false);
                        if (!ctsToken.IsCancellationRequested)
                        {
                            await (Transport?.DoIO(ctsToken) ?? Task.CompletedTask);
                        }
                    }
                    catch (OperationCanceledException) { }
                    finally
                    {
                        _running.Release();
                    }
                }
                else
                    Online = false;
                // Transport is cleared before the local transport is disposed, so the route stops
                // exposing it first.
                Transport = null;
            }
            finally
            {
                // Disposes the local variable, even if Transport was replaced or cleared in the
                // meantime.
                transport?.Dispose();
            }
        }
    }
}
