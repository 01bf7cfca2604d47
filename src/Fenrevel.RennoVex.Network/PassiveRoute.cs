/*
 * Server-side route for one peer session at a time. ProcessAsync checks the peer's opening
 * message, installs the transport, answers with the local initial message and validates the
 * password; if the password is valid it runs the transport's I/O until that ends, then detaches
 * and marks itself for removal. MonitorAsync polls a stopwatch that incoming protocol messages
 * restart through MessageHook, and after 35 seconds without them it closes the route and marks it
 * offline. A one-slot semaphore serialises sessions and makes Close wait until a running session
 * finishes.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Network
{
    public sealed class PassiveRoute : EthernetRoute
    {
        /// <summary>
        /// In seconds; MonitorAsync compares it with elapsed milliseconds, so 35 becomes 35000.
        /// </summary>
        private const int OfflineTimeout = 35;
        private readonly Stopwatch _connected = new();
        private readonly SemaphoreSlim _running = new(1);


        public PassiveRoute(ObjectTypeId objectType, string name, Router router, IApplicationExit exiter, string uri)
            : base(objectType, name, router, exiter, uri)
        {
            Open();
        }

        internal override bool IsActive => false;

        internal override bool IsPassive => true;


        /// <summary>
        /// Waiting on _running makes Close return only after any session has released it.
        /// </summary>
        public override bool Close()
        {
            bool ret = base.Close();
            _running.Wait();
            _running.Release();
            return ret;
        }

        internal override bool MessageHook(ProtocolBuffer msg)
        {
            _connected.Restart();

            return false;
        }

        internal async Task MonitorAsync(CancellationToken token)
        {
            _connected.Restart();
#pragma warning disable CA1508
            while (!token.IsCancellationRequested)
#pragma warning restore CA1508
            {
                try
                {
#pragma warning disable CA1031
                    await Task.Delay(100, token).ConfigureAwait(false);
#pragma warning restore CA1031
                }
                catch (TaskCanceledException)
                {
                }

                // The stopwatch is stopped once it fires, so each silent period closes the route
                // only once; an ObjectDisposedException from Close is ignored.
                if (_connected.IsRunning && (_connected.ElapsedMilliseconds >= OfflineTimeout * 1000))
                {
                    _connected.Stop();

                    try
                    {
                        Close();
                    }
                    catch (ObjectDisposedException)
                    {
                    }

                    Online = false;
                }
            }
        }

        internal async Task ProcessAsync(ProtocolMessage initialMessage, FenrevelTransport transport, CancellationToken token)
        {
            Logger.Log($"Server Start: {RouterInstance.Uri}");

            // A first message that is not Initial rejects the connection, and the transport is
            // closed here.
            if (initialMessage.MessageType != MessageTypes.Initial)
            {
                Online = false;
                transport?.Cancel();
                transport?.Dispose();

                return;
            }

            bool acquired = false;
            try
            {
                await _running.WaitAsync(token).ConfigureAwait(false);
                acquired = true;

                if (token.IsCancellationRequested)
                {
                    // Fall through finally.
                }
                else
                {
                    transport.IncomingMessageHandler = HandleIncomingMessageAsync;
                    ClearBuffers();
                    Transport = transport;

                    InitialMessage.Send(this, RouterInstance);

                    bool passwordValid = InitialMessage.ValidatePassword(initialMessage.InitialMessage);
                    if (!passwordValid)
                    {
                        BadPassword = true;
                    }
                    else
                    {
                        BadPassword = false;
                        ReceivedInitialMessage = true;
                        Online = true;
                    }

                    // Reset stops the stopwatch; incoming messages restart it through MessageHook,
                    // so the silence timeout counts only once traffic flows.
                    _connected.Reset();

                    if (passwordValid)
                    {
#pragma warning disable CA1031
                        // With a bad password no I/O runs, and the session is torn down at once.
                        await (Transport?.DoIO(token) ?? Task.CompletedTask);
#pragma warning restore CA1031
                    }

                    ReceivedInitialMessage = false;
                    Disconnected = true;
                    // Restarting the stopwatch lets MonitorAsync close the route if no new session
                    // arrives within the timeout.
                    _connected.Restart();

                    Transport = null;
                    ClearBuffers();
                    RouterInstance.SignalRequest.MarkForRemove(this);
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Released only if it was taken, because WaitAsync throws when the token is
                // cancelled before it enters.
                if (acquired)
                {
                    _running?.Release();
                }
            }
#pragma warning restore CA1031

            Logger.Log($"Server End: {RouterInstance.Uri}");
        }
    }
}
