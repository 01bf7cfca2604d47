using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;
using Fenrevel.Core.Logging;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.Localization;

namespace Fenrevel.RennoVex.Network
{
    public abstract class Route : IDisposable
    {
        // Locker
        readonly object _lock = new object();

        // Semaphore to help with shutting down
        readonly SemaphoreSlim _shutdownSem = new SemaphoreSlim(0);

        readonly BooleanWithTime _invalidProtocol = new BooleanWithTime();
        readonly SemaphoreSlim _messageSemaphore = new SemaphoreSlim(0, int.MaxValue);

        readonly ISignalRequestRouter _routerInstance;

        uint _outgoingTid = 1; // Not 0, because handlers can use 0 for special meaning
        bool _running = true;
        private bool _disposed;

        protected Route(ObjectTypeId objectType, string name, ISignalRequestRouter router, IApplicationExit exiter, string uri)
        {
            Type = objectType;
            Name = name;
            _routerInstance = router;
            RouterInstance = router as Router;
            Uri = uri;
            Exiter = exiter;

            // OnEnqueue is set before Start so every enqueued message releases one count on
            // _messageSemaphore and the pump wakes once per message.
            PriorityBuffers = new PriorityBuffers {OnEnqueue = HandleQueuedMessage};
            PriorityBuffers.Start();

            // Start the message pump.
            var t = new Thread(MessagePump);
            // The pump starts from the base constructor, before a derived constructor has run, so
            // MessageHandler and OkToHandleMessage may be called on a partly built object if
            // messages arrive early.
            t.Start();
        }

        internal PriorityBuffers PriorityBuffers { get; }
        protected IApplicationExit Exiter { get; }

        // Properties
        public Router RouterInstance { get; }
        public string Uri { get; set; }
        public ObjectTypeId Type { get; set; }
        public string Name { get; set; }

        /// Returns true if this route isn't one of ours.
        public bool IsExternal => IsActive || IsPassive;

        public bool DataIsBuffered => !PriorityBuffers.Empty;

        public uint NextTid
        {
            get
            {
                // The pre-increment means the first id handed out is 2; once the counter reaches
                // int.MaxValue the returned id drops back to 1, so 0 is never returned and ids
                // stay below int.MaxValue. The field itself keeps counting upward.
                var tid = ++_outgoingTid;
                if (tid >= int.MaxValue) tid = 1;
                return tid;
            }
        }

        public virtual bool Online { get => true; set {}}

        internal virtual bool IsActive => false;

        internal virtual bool IsPassive => false;

        public virtual bool NoBroadcastRelayExternal => false;
        public virtual bool NoBroadcastExternal => false;

        public virtual bool Deleteable => true;

        public virtual bool IsLocalRoute => false;
        public virtual bool IsLocalClient => false;

        public virtual bool IsRouter => IsExternal;

        public virtual SignalResponseStruct.SignalResponseScopeEnum OffnormalScope => SignalResponseStruct.SignalResponseScopeEnum.SRS_NORMAL;

        // True if the route's message pump is in a consistent state.
        public virtual bool CanPump => true;

        public void Dispose()
        {
            Dispose(true);
            // No need for the finalizer here.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing) {

            if (!_disposed) {
                if (isDisposing) {

                    // Start shutdown of all message handlers
                    _running = false;

                    // Release the all of the threads. Need 1 release for each thread.
                    HandleQueuedMessage();

                    // Wait for the message pump to finish
                    try
                    {
                        // Blocks until the pump thread leaves its loop and releases this
                        // semaphore, so the buffers below are not stopped or disposed while a
                        // message is still being pumped.
                        _shutdownSem.Wait();
                    }
                    catch (OperationCanceledException ) {
                        // may already be cancelled
                    }

                    // Stop comes after the pump has exited and before Clear and Dispose, so
                    // nothing dequeues from buffers that are being emptied.
                    PriorityBuffers.Stop();

                    PriorityBuffers.Clear();
                    PriorityBuffers.Dispose();
                }

                // Close runs for both disposing and finalizer paths; the managed shutdown above
                // only runs when disposing.
                Close();

                _disposed = true;
            }
        }

        public virtual bool Open() {
            return true;
        }

        public virtual bool Close() {
            return true;
        }

        public virtual bool SendLocalSignals(RoutingInfo routingInfo) {
            return true;
        }

        public virtual bool RouteTo(ProtocolBuffer buffer, uint priority) {
            return _routerInstance.RouteTo(this, buffer, priority);
        }

        public virtual bool SendInternalSignals(bool currentSignal, RoutingInfo routingInfo) {

            // Re-sends the current invalid-protocol signal, stamped with the time the state last
            // changed, each time internal signals are requested while the state is set.
            if (_invalidProtocol.State) {
                SendInvalidProtocol(_invalidProtocol.State, routingInfo);
            }

            return true;
        }

        /// Name if there is one, else the internal table name
        /// If alternate is true then alternate first otherwise prefer the name
        public virtual string OnlineClarifier(bool alternate = false) {
            if (Name.Length == 0 || alternate) {
                return SkipPrefix(Uri);
            }

            return Name;
        }

        public virtual void SendSignal(string address, ObjectTypeId objectType, string objectName, SignalTypeId signalType, string signalId, string signalName, bool offNormal, DateTime stamp, RoutingInfo requester = null, bool panelAck = false) {

            // The id is taken from the field directly rather than NextTid, so it starts at 1 and
            // is not wrapped.
            var TxBuff = new TransmitBuffer<ProtocolMessage, RoutingInfo>(35u, _outgoingTid++);

            /// Pack the event into the transmit buffer
            var s = TxBuff.Message.Signal;

            s.ObjectType = (uint) objectType;
            if (string.IsNullOrEmpty(objectName)) {
                s.ObjectName = Name;
            }
            else {
                s.ObjectName = objectName;
            }

            s.SignalType = (uint) signalType;
            s.SignalId = signalId;
            s.SignalName = signalName;
            s.SignalTime = stamp.ToUniversalTime();
            s.OffNormal = offNormal ? (byte) 1 : (byte) 0;
            s.PanelAck = panelAck ? (byte) 1 : (byte) 0;
            s.InWalkTest = 0;

            // A local route sends only "/address", or an empty source when no address is given; an
            // external route prefixes its own Uri, e.g. Uri "/#net" with address "p1" gives
            // "/#net/p1".
            if (IsLocalRoute) {
                // local route is the source
                if (!string.IsNullOrEmpty(address) ) {
                    TxBuff.Source = "/" + address;
                }
                else {
                    TxBuff.Source = string.Empty;
                }
            }
            else {
                // external route is source
                if (!string.IsNullOrEmpty(address) ) {
                    TxBuff.Source = Uri + "/" + address;
                }
                else {
                    TxBuff.Source = Uri;
                }
            }

            if (requester != null) {
                // Should only be sent to the network that requested it
                TxBuff.Dest = requester.Source;
            }
            else {
                // Sent to all networks
                TxBuff.Dest = "/*";
            }

            TxBuff.Close();

            RouteTo(TxBuff.Buffer, Router.EventPriority);
        }

        public void SendBack(ProtocolBuffer message, uint priority) {
            if (message != null) {
                // message is ptr to text sent by real remote panel

                // buffer is switchblade - we re-attach to it via Buffer property when closed
                var buffer = new RoutableBuffer(message, ProtocolMessage.ProtocolVersion);

                // Reverse routing
                var rb = buffer.RoutingInfo;
                // The routing info is copied, source and destination are swapped, and the original
                // routing section is truncated and rewritten, so the reply travels back to the
                // sender.
                var ri = new RoutingInfo(rb);
                bool last = true;
                ri.From(ref last);
                var tmp = ri.Source;
                ri.Source = ri.Dest;
                ri.Dest = tmp;
                rb.Trunc(0);
                ri.To(ref last);

                // The rewritten routing is attached before routing, since the message is sent
                // through the same underlying buffer.
                buffer.RoutingInfo = rb;

                _routerInstance.RouteTo(this, message, priority);
            }
        }

        public void SendSignalClear(string address, bool includeChildren, SignalTypeId signalType = default, string signalId = "") {
            
            var TxBuff = new TransmitBuffer<ProtocolMessage, RoutingInfo>(39u, _outgoingTid++);

            /// Pack the event into the transmit buffer
            var s = TxBuff.Message.SignalClear;

            s.Scope = includeChildren ? SignalClearStruct.SignalClearScopeEnum.SCS_CASCADE : SignalClearStruct.SignalClearScopeEnum.SCS_NORMAL;

            s.SignalType = (uint) signalType;
            s.SignalId = signalId;

            // Unlike SendSignal, a local route uses the address as given, without a leading "/",
            // and an empty address stays empty.
            if (IsLocalRoute) {
                // local route is the source
                TxBuff.Source = address;
            }
            else {
                // external route is source
                if (!string.IsNullOrEmpty(address) ) {
                    TxBuff.Source = Uri + "/" + address;
                }
                else {
                    TxBuff.Source = Uri;
                }
            }

            // Sent to all networks
            TxBuff.Dest = "/*";

            TxBuff.Close();

            RouteTo(TxBuff.Buffer, Router.EventPriority);
        }

        /// Returns the uri without its leading prefix
        public static string SkipPrefix(string uri) {
            // An empty uri is returned unchanged. A uri whose second character is '#' loses two
            // characters, e.g. "/#net" gives "net"; any other uri loses only its first character,
            // e.g. "/net" gives "net".
            if (uri.Length == 0) {
                return uri;
            }

            if (uri.Length > 1 && uri[1] == '#') {
                return uri[2..];
            }

            return uri[1..];
        }

        internal virtual bool OkToHandleMessage(ProtocolBuffer msg) {
            return true;
        }

        internal virtual void ClearBuffers() {
            PriorityBuffers.Clear();
        }

        internal void InvalidProtocol(bool state, RoutingInfo routingInfo) {
            // Only a change of state is sent, so repeated calls with the same state produce no
            // duplicate signals.
            if (state != _invalidProtocol.State) {
                _invalidProtocol.State = state;
                SendInvalidProtocol(state, routingInfo);
            }
        }

        internal void SendSignalSetNormal(string address, bool includeChildren) {
            var TxBuff = new TransmitBuffer<ProtocolMessage, RoutingInfo>(38u, _outgoingTid++);

            /// Pack the event into the transmit buffer
            var s = TxBuff.Message.SignalSetNormal;

            if (includeChildren) {
                s.Scope = SignalSetNormalStruct.SignalSetNormalScopeEnum.SSNS_CASCADE;
            } else {
                s.Scope = SignalSetNormalStruct.SignalSetNormalScopeEnum.SSNS_NORMAL;
            }

            if (IsLocalRoute) {
                // local route is the source
                TxBuff.Source = address;
            }
            else {
                // external route is source
                if (!string.IsNullOrEmpty(address) ) {
                    TxBuff.Source = Uri + "/" + address;
                }
                else {
                    TxBuff.Source = Uri;
                }
            }

            // Sent to all networks
            TxBuff.Dest = "/*";

            TxBuff.Close();

            RouteTo(TxBuff.Buffer, Router.EventPriority);
        }

        internal void EnQueue(ProtocolBuffer message) {
            PriorityBuffers.Enqueue(message);
        }

        /// Thread entrance
        void MessagePump() {
            // Each pass waits for one semaphore count, so a shutdown needs exactly one extra
            // release to wake the thread after _running goes false; that wake-up still runs one
            // PumpOneMessage, which copes with an empty queue via the null check.
            while(_running)
            {
                // When messages arrive - they release 1 semaphore count
                _messageSemaphore.Wait();

                try {
                    PumpOneMessage();
                }
                catch (TaskCanceledException) {
                    // ignore - likely a shutdown race
                }
                catch (InvalidOperationException ) {
                    // some variant of this is related to already being disposed
                }
            }

            // Release to remove the semaphore count maintained for shutdown
            _shutdownSem.Release();
        }

        void PumpOneMessage() {
            var buffer = PriorityBuffers.DequeueBare();

            if (buffer != null && OkToHandleMessage(buffer)) {
                MessageHandler(buffer);
            }

            // Runs whether or not a message was handled, so the buffers are released for the next
            // dequeue even when the buffer was null or filtered out.
            PriorityBuffers.ResetInUse();
        }

        void HandleQueuedMessage() {
            // Release the thread so that it knows a message is available
            _messageSemaphore.Release();
        }

        void SendInvalidProtocol(bool state, RoutingInfo routingInfo) {
            // The lock serialises invalid-protocol sends coming from InvalidProtocol and
            // SendInternalSignals.
            lock (_lock) {
                string msgt = Resources.Once_all_PCs_have_been_upgraded_restart_to_resume_normal_operation;

                SendSignal(string.Empty, Type, string.Empty, SignalTypeId.InvalidProtocol, string.Empty, msgt, state, _invalidProtocol.Time, routingInfo);
            }
        }

        // Description for message handler functions defined in the derived classes
        protected abstract void MessageHandler(ProtocolBuffer message);
    }
}
