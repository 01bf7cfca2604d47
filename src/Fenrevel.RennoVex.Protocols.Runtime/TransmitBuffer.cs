namespace Fenrevel.RennoVex.Protocols.Runtime
{
    using System;

    /// <summary>
    /// This class manages the setting of routing information.
    /// It encapsulates taking the source from an incoming transmissioning, and placing it in
    /// the outgoing message. It will use the source as the destination of the reply.
    /// Use this when the library is handling the routing.
    /// </summary>
    /// <typeparam name="TMessage">The message type.</typeparam>
    /// <typeparam name="TRouter">The router interface.</typeparam>
    public sealed class TransmitBuffer<TMessage, TRouter>
    {
        private string _source;
        private string _dest;
        private ProtocolBuffer _routingInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransmitBuffer{TMessage, TRouter}"/> class.
        /// </summary>
        /// <param name="type">The type of instance.</param>
        /// <param name="tid">The tid.</param>
        public TransmitBuffer(uint type, uint tid)
        {
            Buffer = new ProtocolBuffer();
            // TMessage must be constructible from a ProtocolBuffer, and it writes into this
            // Buffer.
            Message = (TMessage)Activator.CreateInstance(typeof(TMessage), Buffer);            
            CommonInit(type, tid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransmitBuffer{TMessage, TRouter}"/> class.
        /// </summary>
        /// <param name="type">The type of instance.</param>
        /// <param name="source">The source buffer.</param>
        /// <param name="m1">The message.</param>
        public TransmitBuffer(uint type, ProtocolBuffer source, TMessage m1)
        {
            Message = m1;

            // Get the buffer back.
            Buffer = ReflectProperty<ValueWriter, TMessage>.Get(Message, "Writer").Buffer;
            // A reply keeps the Tid of the message it is built from.
            uint tid = (uint)ReflectProperty<uint, TMessage>.Get(Message, "Tid");
            uint protocolVersion = CommonInit(type, tid);

            // The incoming buffer is parsed for routing info. If it is empty, a blank header is
            // written into it.
            RoutableBuffer rb = new RoutableBuffer(source, protocolVersion);
            // This takes a copy, so later changes do not reach the source buffer.
            _routingInfo = new ProtocolBuffer(rb.RoutingInfo);
            TRouter rif = (TRouter)Activator.CreateInstance(typeof(TRouter), _routingInfo);
            bool success = true;
            ToFrom.From(rif, ref success);
            // On a failed parse, Dest and Source stay unset and no routing info object is created.
            if (success)
            {
                Dest = ReflectProperty<string, TRouter>.Get(rif, "Dest");
                Source = ReflectProperty<string, TRouter>.Get(rif, "Source");
            }
            else
            {
                _routingInfo = null;
            }
        }

        private uint CommonInit(uint type, uint tid)
        {
            // TMessage must expose a public uint field ProtocolVersion and settable MessageType
            // and Tid properties.
            uint protocolVersion = ReflectField<uint, TMessage>.Get(Message, "ProtocolVersion");

            RoutingBuffer = new RoutableBuffer(Buffer, protocolVersion);

            ReflectProperty<ushort, TMessage>.Set(Message, "MessageType", (ushort)type);
            ReflectProperty<uint, TMessage>.Set(Message, "Tid", tid);
            
            return protocolVersion;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public TMessage Message { get; }

        /// <summary>
        /// Gets the buffer containing the message header and routing info.
        /// </summary>
        public ProtocolBuffer Buffer { get; }

        /// <summary>
        /// Gets the routing buffer.
        /// </summary>
        public RoutableBuffer RoutingBuffer { get; set; }

        /// <summary>
        /// Gets/sets the destination.
        /// </summary>
        public string Dest
        {
            get
            {
                return _dest;
            }

            set
            {
                // The first routing assignment creates the routing buffer and sets the other field
                // to empty, so Close never writes null.
                if (_routingInfo == null)
                {
                    _routingInfo = new ProtocolBuffer();
                    _source = String.Empty;
                }

                _dest = value;
            }
        }

        /// <summary>
        /// Gets/sets the source information.
        /// </summary>
        public string Source
        {
            get
            {
                return _source;
            }

            set
            {
                if (_routingInfo == null)
                {
                    _routingInfo = new ProtocolBuffer();
                    _dest = String.Empty;
                }

                _source = value;
            }
        }

        /// <summary>
        /// Reverses the source and destination routing information fields.
        /// </summary>
        public void SwapRoutingInfo()
        {
            // This goes through the setters, so routing is enabled when it was not already.
            string tmp = Source;
            Source = Dest;
            Dest = tmp;
        }

        /// <summary>
        /// Writes the message and routing information to the outgoing buffer and
        /// returns the buffer.
        /// </summary>
        /// <param name="dest">The destination protocol buffer.</param>
        public void Close(ref ProtocolBuffer dest)
        {
            Close();
            dest = Buffer;
        }

        /// <summary>
        /// Writes the message and routing information to the outgoing buffer.
        /// </summary>
        public void Close()
        {
            // Truncate the message to the actual message size.
            Buffer.Trunc(RoutableBuffer.RoutableHeaderSize);
            // Offset 0 makes the routing setter append after the freshly written message.
            Buffer.RoutingInfoOffset = 0;

            bool success = true;
            // The result is ignored. A failed serialize still produces a buffer.
            ToFrom.To(Message, ref success);
            if (_routingInfo != null)
            {
                // The routing info is serialized into _routingInfo, which was new or copied in the
                // constructor; a copy is emptied first so the new values replace the old ones.
                _routingInfo.Trunc(0);
                TRouter instance = (TRouter)Activator.CreateInstance(typeof(TRouter), _routingInfo);
                ReflectProperty<string, TRouter>.Set(instance, "Dest", Dest);
                ReflectProperty<string, TRouter>.Set(instance, "Source", Source);

                success = true;
                ToFrom.To(instance, ref success);
                // This appends the routing bytes and sets the offset and total length words in the
                // header.
                RoutingBuffer.RoutingInfo = _routingInfo;
            }
        }
    }
}
